// Stands in for UnityEngine.Application on an Android phone: the data folder is UNITY_DATA (default ./data),
// Quit ends the host's loop, OpenURL logs and remembers the address.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }



    public static class Application
    {
        /// <summary>Stand-in only: the addresses OpenURL was asked to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_DATA") ?? "./data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static string version { get { return "1.0"; } }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitCallbacks();
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            OpenedUrls.Add(url);
        }

        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        internal static void Reset() { OpenedUrls.Clear(); targetFrameRate = -1; backgroundLoadingPriority = ThreadPriority.BelowNormal; }
    }
}
