/*
 * Adds nothing, giving BackgroundPlaneAbstractBehaviour a concrete class that Unity can attach.
 */
namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
