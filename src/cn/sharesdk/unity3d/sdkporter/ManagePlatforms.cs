/*
 * Empty MonoBehaviour whose Start does nothing, so attaching it has no effect.
 */
using UnityEngine;

namespace cn.sharesdk.unity3d.sdkporter
{
    public class ManagePlatforms : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

    }
}
