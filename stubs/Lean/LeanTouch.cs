// Replaces the Lean Touch gestures library (namespace Lean): fingers, drag, pinch and twist taken
// from the engine's Input.touches, frame to frame, and the helpers that move, rotate and scale an
// object by them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition;
        public Vector2 LastScreenPosition;
    }

    public static class LeanTouch
    {
        static readonly List<LeanFinger> fingers = new List<LeanFinger>();
        static int frame = -1;

        static LeanTouch() { Engine.Resetting += () => { fingers.Clear(); frame = -1; }; }

        // The touches of this frame, each with where it was the frame before (read from the
        // touch's own delta when nobody looked last frame).
        public static List<LeanFinger> Fingers { get { Refresh(); return fingers; } }

        static void Refresh()
        {
            if (frame == Time.frameCount) return;
            bool lastFrameSeen = frame == Time.frameCount - 1;
            frame = Time.frameCount;
            List<LeanFinger> now = new List<LeanFinger>();
            foreach (Touch t in Input.touches)
            {
                LeanFinger f = fingers.Find(x => x.Index == t.fingerId);
                if (t.phase == TouchPhase.Began) f = null;
                Vector2 last = f != null && lastFrameSeen ? f.ScreenPosition : t.position - t.deltaPosition;
                if (f == null) f = new LeanFinger { Index = t.fingerId };
                f.LastScreenPosition = t.phase == TouchPhase.Began ? t.position : last;
                f.ScreenPosition = t.position;
                now.Add(f);
            }
            fingers.Clear();
            fingers.AddRange(now);
        }

        static Vector2 Center(bool last)
        {
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in Fingers) sum += last ? f.LastScreenPosition : f.ScreenPosition;
            return fingers.Count > 0 ? sum / fingers.Count : sum;
        }

        // How far the fingers moved on the screen this frame, on average.
        public static Vector2 DragDelta { get { return Center(false) - Center(true); } }

        // How much farther apart the fingers are than last frame (1 when fewer than two).
        public static float PinchScale
        {
            get
            {
                if (Fingers.Count < 2) return 1f;
                Vector2 c = Center(false), lc = Center(true);
                float now = 0f, before = 0f;
                foreach (LeanFinger f in fingers)
                {
                    now += Vector2.Distance(f.ScreenPosition, c);
                    before += Vector2.Distance(f.LastScreenPosition, lc);
                }
                return before > 0f ? now / before : 1f;
            }
        }

        // How many degrees the fingers turned about their centre this frame, anticlockwise on the
        // screen (0 when fewer than two).
        public static float TwistDegrees
        {
            get
            {
                if (Fingers.Count < 2) return 0f;
                Vector2 c = Center(false), lc = Center(true);
                float sum = 0f;
                foreach (LeanFinger f in fingers)
                {
                    float a = Angle(f.ScreenPosition - c), la = Angle(f.LastScreenPosition - lc);
                    float d = (a - la) % 360f;
                    if (d > 180f) d -= 360f;
                    if (d < -180f) d += 360f;
                    sum += d;
                }
                return sum / fingers.Count;
            }
        }

        static float Angle(Vector2 v) { return (float)(Math.Atan2(v.y, v.x) * Mathf.Rad2Deg); }

        // Whether the touch is on the user interface rather than the scene.
        public static bool GuiInUse
        {
            get { return Fingers.Count > 0 && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(); }
        }

        // Moves the object so that it stays under the dragging finger as the camera sees it.
        public static void MoveObject(Transform transform, Vector2 deltaScreen, Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            if (transform == null || camera == null || deltaScreen == Vector2.zero) return;
            Vector3 p = camera.WorldToScreenPoint(transform.position);
            p.x += deltaScreen.x;
            p.y += deltaScreen.y;
            transform.position = camera.ScreenToWorldPoint(p);
        }

        // Turns the object about the camera's line of sight (anticlockwise on the screen).
        public static void RotateObject(Transform transform, float degrees, Camera camera = null)
        {
            if (transform == null || degrees == 0f) return;
            if (camera == null) camera = Camera.main;
            Vector3 axis = camera != null ? camera.transform.forward : Vector3.forward;
            transform.rotation = Quaternion.AngleAxis(degrees, axis) * transform.rotation;
        }

        public static void ScaleObject(Transform transform, float scale)
        {
            if (transform == null) return;
            transform.localScale = transform.localScale * scale;
        }
    }
}
