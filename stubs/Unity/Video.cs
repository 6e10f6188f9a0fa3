// Stands in for the UnityEngine.Video namespace: the app imports it and uses none of its types,
// so only the namespace is needed.
namespace UnityEngine.Video
{
    internal static class VideoNamespace { }
}
