// Stands in for ShareREC (cn.sharerec), the screen recorder of the share SDK: the frames the
// screen shows (the device camera's frame) between StartRecorder and StopRecorder go as JPEG
// images, one after another (a motion-JPEG stream), into <id>.mjpeg under
// Application.persistentDataPath/ShareREC. The video centre is open until the user leaves it
// (CloseVideoCenter, stand-in only, said by the host).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace cn.sharerec
{
    public static class ShareREC
    {
        public static Action OnRecorderStoppedHandler;
        public static Action OnReturnFromVideoCenterHandler;

        static string recording;        // the file being written, null when not recording
        static Texture2D lastFrame;
        static byte[] lastJpg;

        // Stand-in only: whether the video centre is showing.
        public static bool VideoCenterOpen { get; private set; }

        static ShareREC()
        {
            Engine.Resetting += () =>
            {
                recording = null;
                lastFrame = null;
                VideoCenterOpen = false;
                OnRecorderStoppedHandler = null;
                OnReturnFromVideoCenterHandler = null;
            };
        }

        static string Folder { get { return Path.Combine(Application.persistentDataPath, "ShareREC"); } }

        // The recorder runs on the phone.
        public static bool IsAvailable() { return Application.platform == RuntimePlatform.Android; }

        public static void StartRecorder()
        {
            if (recording != null) return;
            Directory.CreateDirectory(Folder);
            long[] ids = ListLocalVideos();
            long id = ids.Length > 0 ? ids[ids.Length - 1] + 1 : 1;
            recording = GetLocalVideoPath(id) + ".part";
            File.WriteAllBytes(recording, new byte[0]);
            Debug.Log("ShareREC: recording " + id);
            Capture();
            Engine.BeforeFrame += Capture;
        }

        static void Capture()
        {
            if (recording == null) return;
            Texture2D frame = DeviceCamera.Frame;
            if (frame != lastFrame || lastJpg == null) { lastJpg = frame.EncodeToJPG(); lastFrame = frame; }
            using (FileStream f = new FileStream(recording, FileMode.Append))
                f.Write(lastJpg, 0, lastJpg.Length);
        }

        public static void StopRecorder()
        {
            if (recording == null) return;
            Engine.BeforeFrame -= Capture;
            string done = recording.Substring(0, recording.Length - ".part".Length);
            File.Move(recording, done, true);
            recording = null;
            Debug.Log("ShareREC: recorded " + done);
            if (OnRecorderStoppedHandler != null) OnRecorderStoppedHandler();
        }

        // The ids of the finished videos, oldest first.
        public static long[] ListLocalVideos()
        {
            if (!Directory.Exists(Folder)) return new long[0];
            long id;
            return Directory.GetFiles(Folder, "*.mjpeg")
                .Select(p => long.TryParse(Path.GetFileNameWithoutExtension(p), out id) ? id : -1)
                .Where(i => i >= 0).OrderBy(i => i).ToArray();
        }

        public static string GetLocalVideoPath(long videoId)
        {
            return Path.Combine(Folder, videoId + ".mjpeg");
        }

        public static void ShowVideoCenter()
        {
            VideoCenterOpen = true;
            Debug.Log("ShareREC: video centre open, videos: " + string.Join(",", ListLocalVideos()));
        }

        // Stand-in only: the user leaves the video centre.
        public static void CloseVideoCenter()
        {
            if (!VideoCenterOpen) return;
            VideoCenterOpen = false;
            if (OnReturnFromVideoCenterHandler != null) OnReturnFromVideoCenterHandler();
        }
    }
}
