// Stands in for UnityEngine's SystemInfo, Handheld, AndroidJavaClass and AndroidJavaObject on an
// Android phone. The Java calls that the app makes are answered here: installed packages from
// PHONE_APPS (comma list), the media volume from PHONE_VOLUME (0..15, 10 when unset), the process calls, and the
// gallery plug-in, which copies a picture into <persistentDataPath>/Gallery.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in Android phone";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static string operatingSystem => "Android OS 7.1.2 / API-25";
    }

    public static class Handheld
    {
        // Stand-in only: the movie last asked for.
        public static string LastMovie { get; private set; }

        public static void PlayFullScreenMovie(string path)
        {
            LastMovie = path;
            Debug.Log("Handheld: play full screen movie " + path);
        }

        public static void ClearShaderCache() { }
    }

    public class AndroidJavaObject
    {
        protected readonly string className;

        internal AndroidJavaObject(string className) { this.className = className; }

        public T Call<T>(string methodName, params object[] args) => (T)Answer(methodName, args);

        public T GetStatic<T>(string fieldName) => (T)Answer(fieldName, new object[0]);

        public T CallStatic<T>(string methodName, params object[] args) => (T)Answer(methodName, args);

        public void CallStatic(string methodName, params object[] args) => Answer(methodName, args);

        object Answer(string member, object[] args)
        {
            switch (className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getApplicationInfo":
                    var apps = (Environment.GetEnvironmentVariable("PHONE_APPS") ?? "").Split(',').Select(a => a.Trim());
                    if (apps.Contains((string)args[0])) return new AndroidJavaObject("android.content.pm.ApplicationInfo");
                    throw new Exception("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
                case "android.app.Activity.getSystemService" when (string)args[0] == "audio":
                    return new AndroidJavaObject("android.media.AudioManager");
                case "android.media.AudioManager.getStreamVolume":
                    return int.TryParse(Environment.GetEnvironmentVariable("PHONE_VOLUME"), out int v) ? Math.Clamp(v, 0, 15) : 10;
                case "android.media.AudioManager.getStreamMaxVolume":
                    return 15;
                case "android.os.Process.myPid":
                    return Environment.ProcessId;
                case "android.os.Process.killProcess":
                    Debug.Log("Android: killProcess " + args[0]);
                    Application.Quit();
                    return null;
                case "com.secondfury.galleryscreenshot.MainActivity.addImageToGallery":
                    // 1 saved, 0 not saved (no such picture yet)
                    string pic = (string)args[0];
                    if (!File.Exists(pic)) return 0;
                    string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
                    Directory.CreateDirectory(gallery);
                    File.Copy(pic, Path.Combine(gallery, Path.GetFileName(pic)), true);
                    return 1;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
