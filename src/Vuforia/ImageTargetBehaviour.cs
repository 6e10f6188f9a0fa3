/*
 * Adds nothing, giving ImageTargetAbstractBehaviour a concrete class that Unity can attach.
 */
namespace Vuforia
{
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {
    }
}
