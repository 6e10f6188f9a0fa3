// Stands in for the in-app browser plug-in: OpenURL logs and remembers the page it was asked to
// show; the user closing it (UserClosed, stand-in only, said by the host) reaches the app's
// OnInAppBrowseClose, as the scene's browser bridge does.
using UnityEngine;

public static class InAppBrowser
{
    public class DisplayOptions
    {
        public bool displayURLAsPageTitle = true;
        public string pageTitle;
    }

    // Stand-in only: the page being shown (null when closed) and its options.
    public static string CurrentURL { get; private set; }
    public static DisplayOptions CurrentOptions { get; private set; }

    static InAppBrowser() { Engine.Resetting += CloseBrowser; }

    public static void OpenURL(string url, DisplayOptions options)
    {
        Debug.Log("InAppBrowser: open " + url + (options != null && options.pageTitle != null ? " [" + options.pageTitle + "]" : ""));
        CurrentURL = url;
        CurrentOptions = options;
    }

    public static void CloseBrowser()
    {
        if (CurrentURL != null) Debug.Log("InAppBrowser: closed " + CurrentURL);
        CurrentURL = null;
        CurrentOptions = null;
    }

    public static void ClearCache()
    {
        Debug.Log("InAppBrowser: cache cleared");
    }

    // Stand-in only: the user closes the browser; the bridge tells the object tagged "uiman".
    public static void UserClosed()
    {
        if (CurrentURL == null) return;
        CloseBrowser();
        GameObject man = GameObject.FindWithTag("uiman");
        if (man != null) man.SendMessage("OnInAppBrowseClose");
    }
}
