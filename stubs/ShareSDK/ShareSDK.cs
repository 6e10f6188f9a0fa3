// Stands in for the ShareSDK share services (cn.sharesdk.unity3d): the ShareSDK component on the
// "mob_sdk" object, ShareContent and its enums. A share is written to the log and as one line to
// shares.log in Application.persistentDataPath, then reported back as done.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, QZone, WeChat, WeChatMoments, QQ }

    public enum ResponseState { Success, Fail, Cancel }

    // The numbers the callers also pass as plain ints (6 with a video link, 4 with a page link).
    public static class ContentType
    {
        public const int Image = 2;
        public const int Webpage = 4;
        public const int Video = 6;
    }

    // What to share; each setter fills one field of the table handed to the platform.
    public class ShareContent
    {
        internal readonly Hashtable fields = new Hashtable();

        public void SetText(string v) { fields["text"] = v; }
        public void SetTitle(string v) { fields["title"] = v; }
        public void SetTitleUrl(string v) { fields["titleUrl"] = v; }
        public void SetUrl(string v) { fields["url"] = v; }
        public void SetImageUrl(string v) { fields["imageUrl"] = v; }
        public void SetImagePath(string v) { fields["imagePath"] = v; }
        public void SetComment(string v) { fields["comment"] = v; }
        public void SetShareType(int v) { fields["type"] = v; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public const int CONTENT_TYPE_IMAGE = ContentType.Image;
        public const int CONTENT_TYPE_VIDEO = ContentType.Video;

        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);
        public EventHandler shareHandler;

        int lastReqID;

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++lastReqID;
            Hashtable shared = new Hashtable(content.fields);
            shared["platform"] = platform.ToString();
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + MiniJSON.jsonEncode(shared);
            Debug.Log("ShareSDK: share " + line);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "shares.log"), line + "\n");
            if (shareHandler != null) shareHandler(reqID, ResponseState.Success, platform, shared);
            return reqID;
        }

        public int GetUserInfo(PlatformType platform)
        {
            Debug.Log("ShareSDK: user info asked of " + platform + " (no account here)");
            return ++lastReqID;
        }
    }
}
