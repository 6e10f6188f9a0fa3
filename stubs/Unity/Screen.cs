// Stands in for UnityEngine.Screen: a 1280x720 landscape screen unless set.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        internal static void Reset() { width = 1280; height = 720; orientation = ScreenOrientation.LandscapeLeft; }
    }
}
