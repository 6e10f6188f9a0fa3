// Stands in for UnityEngine.GUI.DrawTexture. Nothing is drawn (the screen is the device
// camera's frame); the last texture drawn and where are kept (stand-in only: LastTexture, LastRect).
namespace UnityEngine
{
    public static class GUI
    {
        public static Texture LastTexture { get; private set; }
        public static Rect LastRect { get; private set; }

        public static void DrawTexture(Rect position, Texture image) { LastRect = position; LastTexture = image; }
    }
}
