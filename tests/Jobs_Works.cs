// Jobs 9-11 from the main scene as the host builds it: the saved works (model, video address, word page,
// delete, team paging), the videos screen with the gallery's items, and the help pages with their audio.
using System.IO;
using UnityEngine;
using Xunit;

public class Jobs_Works : EngineTest
{
    const string Serial = "1234567812345678";

    // a saved work, as the scan writes it: the page's colours as a jpg named TEX_<page>
    string SaveWork(string page)
    {
        Texture2D t = new Texture2D(8, 8);
        for (int x = 0; x < 8; x++) for (int y = 0; y < 8; y++) t.SetPixel(x, y, Color.red);
        string path = Path.Combine(Application.persistentDataPath, "TEX_" + page);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(path, t.EncodeToJPG());
        return path;
    }

    ARPaint_status Works()
    {
        ARPaint_status st = StartMainScene();
        st.bu_hide_pop_up();
        st.enter_works_ui();
        Engine.Frames(2);
        Assert.True(st.uiSets.ui_works.activeSelf);
        return st;
    }

    [Fact]
    public void SavedWorkShowsItsModelPlaysItsVideoAndIsDeleted()
    {
        PlayerPrefs.SetString("REG_ID_SAVE", Serial);   // registered; the gallery lists nothing: the default address
        string tex = SaveWork("banma");
        ARPaint_status st = Works();
        st.bu_works_item(1);
        Until(() => st.banma.scan_obj.activeSelf, "the saved zebra shown");

        st.bu_works_video_func();
        Assert.Equal("http://ar.arshare.example/Ar/Video/banma.mp4", Handheld.LastMovie);
        st.bu_works_open_web();
        Assert.StartsWith("http://ar.arshare.example/Ar/Word/", InAppBrowser.CurrentURL);

        st.bu_works_show_del_win();
        Assert.True(st.works_del_select_win.activeSelf);
        st.bu_works_del_saved_pic();
        Assert.False(File.Exists(tex));
        Assert.False(st.banma.scan_obj.activeSelf);

        st.exit_works_ui();
        Engine.Frames(2);
        Assert.False(st.uiSets.ui_works.activeSelf);
        Assert.True(st.uiSets.ui_home.activeSelf);
    }

    [Fact]
    public void VideoAddressIsTheLastOneTheGalleryGave()
    {
        PlayerPrefs.SetString("REG_ID_SAVE", Serial);
        PlayerPrefs.SetString("banma", "http://vod.example/banma-preload.mp4");
        SaveWork("banma");
        ARPaint_status st = Works();
        st.bu_works_item(1);
        Until(() => st.banma.scan_obj.activeSelf, "the saved zebra shown");
        st.bu_works_video_func();
        Assert.Equal("http://vod.example/banma-preload.mp4", Handheld.LastMovie);
    }

    [Fact]
    public void TeamsPageWithinTheirThreeGroups()
    {
        ARPaint_status st = Works();
        st.bu_works_show_prev_team();
        Assert.True(st.works_item[0].team.activeSelf);
        for (int i = 0; i < 3; i++) st.bu_works_show_next_team();
        Assert.True(st.works_item[2].team.activeSelf);
        Assert.False(st.works_item[0].team.activeSelf || st.works_item[1].team.activeSelf);
        st.bu_works_show_prev_team();
        Assert.True(st.works_item[1].team.activeSelf);
        Assert.False(st.works_item[2].team.activeSelf);
    }

    [Fact]
    public void VideosScreenOpensWithTheGalleryAndBackLeavesIt()
    {
        StartServer();
        PlayerPrefs.SetString("REG_ID_SAVE", Serial);
        string video = Path.Combine(Root, "rec.mp4");
        Directory.CreateDirectory(Root);
        File.WriteAllBytes(video, new byte[3000]);
        ARPaint_status st = StartMainScene();
        VodCosUpload up = st.GetComponent<VodCosUpload>();
        up.UploadVodFile(video, null, 1, true);
        VodGalleryController gallery = st.vod_get.GetComponent<VodGalleryController>();
        Until(() => gallery.GetVodUrlByName(up.GetUpladFileName() ?? "") != null, "the gallery lists the upload", 20000);

        st.enter_videos_ui();
        Assert.True(st.uiSets.ui_videos.activeSelf);
        Assert.False(st.uiSets.ui_home.activeSelf);
        Input.PressKey(KeyCode.Escape);
        Engine.Frames(2);
        Assert.False(st.uiSets.ui_videos.activeSelf);
        Assert.True(st.uiSets.ui_home.activeSelf);
    }

    [Fact]
    public void HelpPagesStepForwardAndBackWithTheirAudio()
    {
        ARPaint_status st = StartMainScene();
        st.bu_hide_pop_up();
        st.enter_des_ui();
        Assert.True(st.uiSets.ui_des.activeSelf);
        Assert.False(st.bu_des_up.activeSelf);
        Assert.Equal("des_1", st.m_bu_des_audio.LastPlayed.name);

        for (int i = 0; i < 3; i++) st.bu_des_next_func();
        Assert.Equal("des_4", st.m_bu_des_audio.LastPlayed.name);
        Assert.Equal("接下来就是见证奇迹的时刻", st.text_des_des.text);
        for (int i = 0; i < 3; i++) st.bu_des_next_func();
        Assert.False(st.uiSets.ui_des.activeSelf);
        Assert.True(st.uiSets.ui_des_bu3.activeSelf);
        Assert.Equal("des_6", st.m_bu_des_audio.LastPlayed.name);
        st.bu_des_next_func();
        Assert.True(st.uiSets.ui_des_bu3.activeSelf);   // the last page

        for (int i = 0; i < 3; i++) st.bu_des_up_func();
        Assert.True(st.uiSets.ui_des.activeSelf);
        Assert.False(st.uiSets.ui_des_bu1.activeSelf);
        Assert.Equal("des_4", st.m_bu_des_audio.LastPlayed.name);

        st.exit_des_ui();
        Assert.False(st.uiSets.ui_des.activeSelf);
        Assert.True(st.uiSets.ui_home.activeSelf);
        Assert.False(st.m_bu_des_audio.isPlaying);
    }
}
