// Stands in for UnityEngine.Time: game time advances a fixed 1/30 s per frame that the host runs.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }

        internal static void Reset() { time = 0; deltaTime = 0; unscaledTime = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = Engine.FrameTime; }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += Engine.FrameTime;
        }
    }
}
