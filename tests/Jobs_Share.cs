// Jobs 6, 7 and 8 in the scan screen with a page in view, through the main scene as the host builds it:
// the photo and its share, the recording with its upload and link share, the DIY order page.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using cn.sharerec;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class Jobs_Share : EngineTest
{
    const string Serial = "1234567812345678";

    static T Field<T>(ARPaint_status st, string name)
    {
        return (T)typeof(ARPaint_status).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(st);
    }

    string Shares { get { string f = Path.Combine(Data, "shares.log"); return File.Exists(f) ? File.ReadAllText(f) : ""; } }
    string Posts { get { string f = Path.Combine(ServerState, "posts.jsonl"); return File.Exists(f) ? File.ReadAllText(f) : ""; } }

    // Registered, the servers answered, the scan screen with banma painted and its model in view.
    ARPaint_status Scan()
    {
        StartServer();
        PlayerPrefs.SetString("REG_ID_SAVE", Serial);
        ARPaint_status st = StartMainScene();
        st.bu_hide_pop_up();
        st.enter_scan_ui();
        TrackerStandIn.Show("banma");
        Until(() => File.Exists(Path.Combine(Data, "TEX_banma")) && st.banma.scan_obj.activeSelf && st.mob_sdk.activeSelf
            && Field<int[]>(st, "obj_has_diy")[1] > 0, "banma painted, the share SDK and the DIY pictures ready");
        return st;
    }

    [Fact]
    public void PhotoIsSharedToTheInstalledAppSavedToTheGalleryAndUploaded()
    {
        Environment.SetEnvironmentVariable("PHONE_APPS", "com.tencent.mm");
        ARPaint_status st = Scan();
        st.bu_scan_ScrShot();
        Until(() => st.share_panel.activeSelf, "the share panel");
        string photo = Field<string>(st, "photo_path");
        try
        {
            Assert.True(st.share_photo_item.activeSelf);
            Assert.True(st.ScanUI.bu_weixin.activeSelf);
            Assert.False(st.ScanUI.bu_qq.activeSelf);
            Assert.Equal(Screen.width * 2 / 5, st.panel_shot.GetComponent<Image>().sprite.texture.width);

            st.share_wechat();
            Until(() => Posts.Contains("\"file_name\":\"pub" + Serial + "-"), "the photo posted");
            Assert.Contains("\"platform\":\"WeChat\"", Shares);
            Assert.Contains("\"imagePath\":\"" + photo + "\"", Shares);
            string name = Posts.Split("\"file_name\":\"")[1].Split('"')[0];
            Assert.Equal(File.ReadAllBytes(photo), File.ReadAllBytes(Path.Combine(ServerState, "cos", "10000000", "arpic", name)));
            Until(() => File.Exists(Path.Combine(Data, "Gallery", Path.GetFileName(photo))), "the photo in the gallery");
        }
        finally { File.Delete(photo); }
    }

    [Fact]
    public void WithoutShareAppsThePanelOnlyNotesAndLeavingItKeepsOrDeletesThePhoto()
    {
        ARPaint_status st = Scan();
        st.bu_scan_ScrShot();
        Until(() => st.share_panel.activeSelf, "the share panel");
        string photo = Field<string>(st, "photo_path"), kept = photo;
        try
        {
            Assert.False(st.share_photo_item.activeSelf);
            Assert.True(st.share_photo_text.activeSelf);
            st.share_exit();
            Until(() => File.Exists(Path.Combine(Data, "Gallery", Path.GetFileName(photo))), "the photo in the gallery");
            Assert.False(st.panel_shot.activeSelf);

            st.bu_scan_ScrShot();
            Until(() => st.share_panel.activeSelf, "the share panel again");
            photo = Field<string>(st, "photo_path");
            st.share_exit_only();
            Assert.False(File.Exists(photo));
            Assert.Equal("", Shares);
        }
        finally { File.Delete(photo); File.Delete(kept); }
    }

    [Fact]
    public void RecordingStopsFromFourSecondsWithItsCoverAndItsLinkIsSharedToWeChat()
    {
        Environment.SetEnvironmentVariable("PHONE_APPS", "com.tencent.mm");
        ARPaint_status st = Scan();
        string video = ShareREC.GetLocalVideoPath(1);
        st.bu_scan_rec_start();
        Until(() => File.Exists(video + ".part") && File.Exists(Path.Combine(Data, "tmptmp.jpg")), "recording, with its cover");
        Until(() => st.cur_time_value.text == "2", "the timer at 2");
        st.bu_scan_rec_start();                     // under four seconds: it goes on
        Until(() => st.cur_time_value.text == "4", "the timer at 4");
        Assert.False(File.Exists(video));
        st.bu_scan_rec_start();
        Assert.True(File.Exists(video));
        Assert.False(st.cur_time_value.gameObject.activeSelf);
        Assert.True(st.share_video_panel.activeSelf);

        st.bu_share_video(1);
        Until(() => Shares.Contains("\"platform\":\"WeChat\""), "the link shared");
        Assert.Contains("\"url\":\"http://ar.arshare.example/Ar/Video/index?file_name=" + Serial + "-", Shares);
        Assert.Contains("\"imageUrl\":\"http://gz.file.myqcloud.com/files/v2/10000000/arcover/" + Serial + "-cover-", Shares);
        Assert.Contains("\"what\":\"postVideo\"", Posts);
        Until(() => Directory.GetFiles(Path.Combine(ServerState, "cos"), "*.mjpeg", SearchOption.AllDirectories)
            .Any(f => File.ReadAllBytes(f).SequenceEqual(File.ReadAllBytes(video))), "the video stored");

        st.bu_show_center();
        Assert.True(ShareREC.VideoCenterOpen);
        Assert.True(st.uiSets.ui_share.activeSelf);
        ShareREC.CloseVideoCenter();
        Assert.False(st.uiSets.ui_share.activeSelf);
    }

    [Fact]
    public void LinkShareWithoutNetworkSaysSoAndClosesThePanel()
    {
        Environment.SetEnvironmentVariable("PHONE_APPS", "com.tencent.mm");
        ARPaint_status st = Scan();
        st.bu_scan_rec_start();
        Until(() => st.cur_time_value.text == "4", "the timer at 4");
        st.bu_scan_rec_start();
        StopServer();
        st.bu_share_video(2);
        Assert.Equal("请检查网络", st.bu_msg.GetComponentInChildren<Text>().text);
        Assert.False(st.share_video_panel.activeSelf);
        Assert.False(Field<bool>(st, "vodUpLoading"));
        Assert.Equal("", Shares);
    }

    [Fact]
    public void DiyUploadsTheSavedTexturePostsItAndOpensTheOrderPageUntilClosed()
    {
        ARPaint_status st = Scan();
        st.bu_diy_func();
        Until(() => InAppBrowser.CurrentURL != null, "the order page");
        string url = InAppBrowser.CurrentURL, name = url.Split("file_name=")[1].Split('&')[0];
        Assert.StartsWith("http://ar.arshare.example/Ar/Diy/index?version=", url);
        Assert.EndsWith("&role_type=1&user_id=" + Serial, url);
        Assert.Equal(File.ReadAllBytes(Path.Combine(Data, "TEX_banma")),
            File.ReadAllBytes(Path.Combine(ServerState, "cos", "10000000", "ardiy", name)));
        Assert.Contains("\"file_name\":\"" + name + "\"", Posts);
        Assert.False(st.banma.scan_obj.activeSelf);

        InAppBrowser.UserClosed();
        Assert.True(st.banma.scan_obj.activeSelf);
        Assert.True(st.ScanUI.bu_scan_diy.gameObject.activeSelf);
    }

    [Fact]
    public void DiyUploadThatFailsCanBeTriedAgain()
    {
        ARPaint_status st = Scan();
        StopServer();
        st.bu_diy_func();
        Engine.Frames(30);
        Assert.Null(InAppBrowser.CurrentURL);
        Assert.True(st.banma.scan_obj.activeSelf);

        StartServer();
        st.bu_diy_func();
        Until(() => InAppBrowser.CurrentURL != null, "the order page");
    }
}
