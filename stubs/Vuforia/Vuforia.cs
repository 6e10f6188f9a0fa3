// Stands in for the Vuforia AR tracker and device camera: CameraDevice, the object tracker, the
// started callback, the recommended frame rate, trackables and their event handlers, and the
// abstract behaviours the app's Vuforia/*Behaviour.cs derive from. Printed pages are shown to the
// camera by the host (TrackerStandIn.Show/Hide); each frame the tracker reports every trackable
// whose page is in view while the camera and the tracker run, and places it before the camera.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        string trackableName;
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        // The name of the printed page this target stands for (the object's name unless set).
        public string TrackableName
        {
            get { return trackableName ?? name; }
            set { trackableName = value; }
        }

        public Status CurrentStatus { get; private set; }

        protected TrackableBehaviour() { TrackerStandIn.Hook(); }

        // A handler that comes while the page is tracked hears so at once.
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (handlers.Contains(handler)) return;
            handlers.Add(handler);
            if (CurrentStatus != Status.NOT_FOUND) handler.OnTrackableStateChanged(CurrentStatus, CurrentStatus);
        }

        internal void Report(Status status)
        {
            if (status == CurrentStatus) return;
            Status previous = CurrentStatus;
            CurrentStatus = status;
            foreach (ITrackableEventHandler h in handlers.ToArray())
                h.OnTrackableStateChanged(previous, status);
        }
    }

    public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class WordAbstractBehaviour : TrackableBehaviour { }
    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
    public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour { }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_CONTINUOUSAUTO }

        static CameraDevice instance;
        public static CameraDevice Instance { get { TrackerStandIn.Hook(); return instance ?? (instance = new CameraDevice()); } }

        // Vuforia opens the back camera and starts it with the AR scene.
        CameraDirection direction = CameraDirection.CAMERA_BACK;
        bool initialized = true;
        internal bool Running { get; private set; } = true;

        public bool Init(CameraDirection cameraDirection)
        {
            if (initialized) return false;
            direction = cameraDirection;
            initialized = true;
            return true;
        }

        public bool Deinit()
        {
            if (!initialized) return false;
            Running = false;
            initialized = false;
            return true;
        }

        public bool Start()
        {
            if (!initialized) return false;
            Running = true;
            Debug.Log("Vuforia: camera " + direction + " started");
            VuforiaARController.Instance.Started();
            return true;
        }

        public bool Stop()
        {
            if (!Running) return false;
            Running = false;
            return true;
        }

        public bool SetFocusMode(FocusMode mode)
        {
            if (!initialized) return false;
            Debug.Log("Vuforia: focus mode " + mode);
            return true;
        }

        public CameraDirection GetCameraDirection() { return direction; }

        internal static void Reset() { instance = null; }
    }

    public class ObjectTracker
    {
        internal bool IsActive { get; private set; } = true;
        public bool Start() { IsActive = true; return true; }
        public void Stop() { IsActive = false; }
    }

    public class TrackerManager
    {
        static TrackerManager instance;
        public static TrackerManager Instance { get { TrackerStandIn.Hook(); return instance ?? (instance = new TrackerManager()); } }

        readonly ObjectTracker objectTracker = new ObjectTracker();
        public T GetTracker<T>() where T : ObjectTracker { return (T)objectTracker; }

        internal static void Reset() { instance = null; }
    }

    public static class VuforiaRuntimeUtilities
    {
        public static bool IsVuforiaEnabled() { return true; }
    }

    public class VuforiaARController
    {
        static VuforiaARController instance;
        public static VuforiaARController Instance { get { TrackerStandIn.Hook(); return instance ?? (instance = new VuforiaARController()); } }

        readonly List<Action> pending = new List<Action>();

        // Called back at once when the camera runs, else when it next starts.
        public void RegisterVuforiaStartedCallback(Action callback)
        {
            if (CameraDevice.Instance.Running) callback();
            else pending.Add(callback);
        }

        internal void Started()
        {
            Action[] calls = pending.ToArray();
            pending.Clear();
            foreach (Action a in calls) a();
        }

        internal static void Reset() { instance = null; }
    }

    public class VuforiaRenderer
    {
        public enum FpsHint { NONE }

        static readonly VuforiaRenderer instance = new VuforiaRenderer();
        public static VuforiaRenderer Instance { get { return instance; } }

        // The camera delivers one frame per engine frame.
        public int GetRecommendedFps(FpsHint hint) { return Mathf.RoundToInt(1f / Engine.FrameTime); }
    }

    // Stand-in only: the printed pages held before the camera (by target name); at the start of
    // each frame the tracker reports what it sees. Engine.Reset takes every page away and brings
    // the camera and the tracker back to their first state.
    public static class TrackerStandIn
    {
        static readonly HashSet<string> shown = new HashSet<string>();
        static bool hooked;

        public static void Show(string targetName) { Hook(); shown.Add(targetName); }
        public static void Hide(string targetName) { Hook(); shown.Remove(targetName); }

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.BeforeFrame += Track;
            Engine.Resetting += () =>
            {
                shown.Clear();
                CameraDevice.Reset();
                TrackerManager.Reset();
                VuforiaARController.Reset();
                Engine.BeforeFrame += Track;
            };
        }

        static void Track()
        {
            bool seeing = CameraDevice.Instance.Running && TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive;
            foreach (TrackableBehaviour t in UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>())
            {
                if (!t.isActiveAndEnabled) continue;
                bool seen = seeing && shown.Contains(t.TrackableName);
                if (seen) Place(t.transform);
                t.Report(seen ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
            }
        }

        // Lies flat facing the camera (its up towards the camera, its top up the screen), far
        // enough that the page's width fills 60% of the view's height.
        static void Place(Transform target)
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Transform c = cam.transform;
            float width = Mathf.Abs(target.lossyScale.x);
            if (width <= 0f) width = 1f;
            float distance = width / (0.6f * 2f * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad));
            target.position = c.position + c.forward * distance;
            target.rotation = Quaternion.LookRotation(c.up, -c.forward);
        }
    }
}
