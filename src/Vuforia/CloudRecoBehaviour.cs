/*
 * Adds nothing, giving CloudRecoAbstractBehaviour a concrete class that Unity can attach.
 */
namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    }
}
