/*
 * Concrete Vuforia word behaviour that adds nothing to WordAbstractBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
    public class WordBehaviour :
        WordAbstractBehaviour

    {
    }
}
