// Stands in for UnityEngine.GUI.DrawTexture and Event.current (the event OnGUI is called for: the
// engine calls OnGUI once for Layout and once for Repaint each frame). Nothing is drawn (the screen
// is the device camera's frame); the last texture drawn and where are kept (stand-in only:
// LastTexture, LastRect).
namespace UnityEngine
{
    public enum EventType { Layout = 8, Repaint = 7 }

    public class Event
    {
        public static Event current { get; internal set; } = new Event();
        public EventType type { get; internal set; }
    }

    public static class GUI
    {
        public static Texture LastTexture { get; private set; }
        public static Rect LastRect { get; private set; }

        public static void DrawTexture(Rect position, Texture image) { LastRect = position; LastTexture = image; }
    }
}
