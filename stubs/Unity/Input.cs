// Stands in for UnityEngine.Input: touches, mouse and keys are fed by the host or a test
// (SetTouches, SetMouse, PressKey) and seen by the code in the next frame. As on a phone, the first touch
// also moves the mouse and holds its left button.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default(Vector2))
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase; this.deltaPosition = deltaPosition;
            deltaTime = Engine.FrameTime; tapCount = 1;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static Touch[] fedTouches = new Touch[0], frameTouches = new Touch[0];
        static Vector3 fedMouse, mouse;
        static bool fedDown, down, wasDown;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        // ---- the feed (stand-in only) ----
        /// <summary>The touches of the next frame (one frame only).</summary>
        public static void SetTouches(params Touch[] touches) { fedTouches = touches ?? new Touch[0]; }
        /// <summary>Mouse position and left button from the next frame on.</summary>
        public static void SetMouse(Vector3 position, bool buttonDown) { fedMouse = position; fedDown = buttonDown; }
        /// <summary>Key down in the next frame, up the frame after.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        internal static void Reset()
        {
            fedTouches = frameTouches = new Touch[0];
            fedMouse = mouse = Vector3.zero;
            fedDown = down = wasDown = false;
            pressed.Clear(); keysDown.Clear(); keysUp.Clear();
        }

        internal static void NextFrame()
        {
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            keysDown.UnionWith(pressed);
            pressed.Clear();
            frameTouches = fedTouches;
            fedTouches = new Touch[0];
            wasDown = down;
            if (frameTouches.Length > 0)
            {
                mouse = frameTouches[0].position;
                down = frameTouches[0].phase != TouchPhase.Ended && frameTouches[0].phase != TouchPhase.Canceled;
            }
            else { mouse = fedMouse; down = fedDown; }
        }

        // ---- what the code reads ----
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return frameTouches.ToArray(); } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
    }
}
