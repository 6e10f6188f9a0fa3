/*
 * Adds nothing, giving CylinderTargetAbstractBehaviour a concrete class that Unity can attach.
 */
namespace Vuforia
{
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    }
}
