/*
 * Adds nothing, giving HideExcessAreaAbstractBehaviour a concrete class that Unity can attach.
 */
namespace Vuforia
{  
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {
    }
}
