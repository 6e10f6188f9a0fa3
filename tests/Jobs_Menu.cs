// Jobs 2, 3, 12 and 13 through the main scene as the host builds it: the menu's start-up, the
// registration pop-up, the settings page and the eye rest.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Jobs_Menu : EngineTest
{
    static void Press(ARPaint_status st, string button) { typeof(ARPaint_status).GetMethod(button).Invoke(st, null); }

    static void TypeSerial(ARPaint_status st, string serial) { foreach (char c in serial) Press(st, "bu_reg_in_" + c); }

    void SetService(string key, string value)
    {
        string file = Path.Combine(ServerState, "service.json");
        JsonNode s = JsonNode.Parse(File.ReadAllText(file));
        s[key] = value;
        File.WriteAllText(file, s.ToJsonString());
    }

    [Fact]
    public void MenuStartFetchesFromTheServerWarnsWhenMutedAndExits()
    {
        Environment.SetEnvironmentVariable("PHONE_VOLUME", "0");
        StartServer();
        ARPaint_status st = StartMainScene();
        Until(() => File.Exists(Path.Combine(Data, "diypic30-1")) && File.Exists(Path.Combine(Data, "logo2"))
            && PlayerPrefs.GetString("TITLE_truck", "") == "AR video 30" && PlayerPrefs.GetInt("FX_ENABLE", 2) == 1, "the server's answers");
        Assert.NotNull(st.mat_logo.mainTexture);
        Assert.True(st.bu_fx_on2off.activeSelf);          // no saved FX setting: the device list turned it on
        Assert.True(st.menu_bu.reg_group.activeSelf);     // unregistered: the pop-up
        Assert.True(st.menu_bu.bu_notes.activeSelf);       // muted: the warning
        Assert.Equal("loud_ui", st.menu_bu.bu_notes.GetComponent<Image>().sprite.name);

        st.bu_notes_hide();
        st.bu_hide_pop_up();
        Engine.Frames(60);
        Assert.False(st.menu_bu.bu_notes.activeSelf);
        Assert.True(st.UIAudio.the_music.isPlaying);
        Assert.Equal("main_music", st.UIAudio.the_music.clip.name);

        Input.PressKey(KeyCode.Escape);
        Engine.Frames(2);
        Assert.True(st.uiSets.ui_esc.gameObject.activeSelf);
        st.hide_ui_esc();
        Assert.False(st.uiSets.ui_esc.gameObject.activeSelf);
        Input.PressKey(KeyCode.Escape);
        Engine.Frames(2);
        st.exit_app();
        Until(() => Engine.QuitRequested, "the app quits");
    }

    [Fact]
    public void RegistrationFromThePopUpAsksTheLicenceServerOnceAndStaysLocked()
    {
        StartServer();
        ARPaint_status st = StartMainScene();
        st.enter_about_ui();                              // the menu waits for the pop-up
        Assert.False(st.uiSets.ui_about.activeSelf);

        st.bu_reg_show_input();
        Assert.False(st.menu_bu.reg_group.activeSelf);
        Assert.True(st.menu_bu.reg_input_group.activeSelf && st.menu_bu.hand_ico.activeSelf);
        TypeSerial(st, "8765432187654321");
        Assert.False(st.menu_bu.hand_ico.activeSelf);
        st.bu_reg_check_sn();
        st.bu_reg_check_sn();                             // pressed twice while the first is under way
        Until(() => st.uiSets.main_note.text != "" && !st.upload_spinner.activeSelf, "the licence server's answer");
        Assert.Equal("序列号无效：8765432187654321", st.uiSets.main_note.text);
        Assert.Single(File.ReadAllLines(Path.Combine(ServerState, "posts.jsonl")), l => l.Contains("\"licence\""));

        st.bu_reg_hide_input();
        Assert.False(st.menu_bu.reg_input_group.activeSelf);
        Assert.Equal("", st.uiSets.main_note.text);
        Assert.False(st.RegDone || st.reg_title.activeSelf || st.vod_get.activeSelf);
        Assert.Equal("0000", PlayerPrefs.GetString("REG_ID_SAVE", "0000"));
    }

    [Fact]
    public void SerialCheckWithoutNetworkSaysSoAndCanBeRetried()
    {
        ARPaint_status st = StartMainScene();
        Until(() => st.uiSets.main_note.text == "请检查网络连接", "the start-up's network note");
        st.bu_reg_show_input();
        TypeSerial(st, "1111222233334444");
        st.bu_reg_check_sn();
        Assert.Equal("", st.uiSets.main_note.text);
        Until(() => st.uiSets.main_note.text == "请检查网络连接" && !st.upload_spinner.activeSelf, "the failed check");
        st.bu_reg_check_sn();
        Assert.True(st.upload_spinner.activeSelf);
    }

    [Fact]
    public void SettingsPageOffersTheUpgradeAndOpensTheLinks()
    {
        StartServer();
        SetService("upgrade_version", "2.1");
        SetService("upgrade_url", "http://ar.service.example/static/app-2.1.apk");
        ARPaint_status st = StartMainScene();
        st.bu_hide_pop_up();
        st.enter_about_ui();
        Assert.True(st.uiSets.ui_about.activeSelf);
        Until(() => st.bu_upgrade.activeSelf && st.flag_upgrade.activeSelf && st.mob_sdk.activeSelf, "the upgrade offer and the ping");

        st.bu_real_uv_off2on();
        Assert.Equal(1, PlayerPrefs.GetInt("CFG_REAL_UV", 0));
        st.bu_fx_func(false);
        Assert.True(st.bu_fx_off2on.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("FX_ENABLE", -1));
        st.bu_upgrade_goto();
        Until(() => Application.OpenedUrls.Contains("http://ar.service.example/static/app-2.1.apk"), "the upgrade page");
        Assert.False(st.bu_upgrade.activeSelf);
        st.bu_link_to_home_url();
        Assert.Equal("http://www.homepage.example", InAppBrowser.CurrentURL);
        st.bu_share_pellador2wechat();
        Assert.Contains("WeChatMoments", File.ReadAllText(Path.Combine(Data, "shares.log")));

        st.exit_about_ui();
        Assert.False(st.uiSets.ui_about.activeSelf);
        Assert.Null(st.uiSets.ui_about.GetComponent<Image>().material.mainTexture);
    }

    [Fact]
    public void UpgradeAddressThatIsNoWebAddressIsNotOffered()
    {
        StartServer();
        SetService("upgrade_version", "2.1");
        SetService("upgrade_url", "market://details?id=app");
        ARPaint_status st = StartMainScene();
        Until(() => File.Exists(Path.Combine(Data, "logo2")), "the start-up's requests");
        for (DateTime end = DateTime.UtcNow.AddSeconds(1); DateTime.UtcNow < end; System.Threading.Thread.Sleep(10)) Engine.Frame();
        Assert.False(st.bu_upgrade.activeSelf);
    }

    [Fact]
    public void EyeRestShowsTheQuizAndTheRightAnswerResumes()
    {
        PlayerPrefs.SetInt("EYETimeIndex", 0);            // 10 minutes
        ARPaint_status st = StartMainScene();
        st.bu_hide_pop_up();
        Engine.Frames(600 * 30);
        Until(() => st.ui_ending.activeSelf && st.for_parents_eye.home_panel.activeSelf, "the ending screen and quiz");
        st.enter_about_ui();
        Assert.False(st.uiSets.ui_about.activeSelf);

        st.test_end(1);                                   // no product of the quiz
        Assert.True(st.ui_ending.activeSelf);
        Until(() => st.for_parents_eye.home_panel.activeSelf, "the next quiz");
        Button[] bu = st.for_parents_eye.bu_array;
        int answer = Digit(bu[0]) * Digit(bu[1]);
        st.test_end(answer);
        Assert.False(st.ui_ending.activeSelf);
        st.enter_about_ui();
        Assert.True(st.uiSets.ui_about.activeSelf);
    }

    [Fact]
    public void EyeRestResumesByItselfAfterFiveMinutes()
    {
        PlayerPrefs.SetInt("EYETimeIndex", 0);
        ARPaint_status st = StartMainScene();
        Engine.Frames(600 * 30);
        Until(() => st.ui_ending.activeSelf, "the ending screen");
        Engine.Frames(60);
        Assert.True(st.ui_ending.activeSelf);
        st.test_end(1);                                   // a wrong answer just before: the quiz is hidden
        // the rest is timed by the wall clock: move its start five minutes back
        FieldInfo begin = typeof(ARPaint_status).GetField("sleep_begin", BindingFlags.NonPublic | BindingFlags.Instance);
        begin.SetValue(st, ((TimeSpan)begin.GetValue(st)).Subtract(TimeSpan.FromSeconds(301)));
        Until(() => !st.ui_ending.activeSelf, "the screen resumes");
        Engine.Frames(60);
        Assert.False(st.for_parents_eye.home_panel.activeSelf);       // and no quiz over the resumed app
    }

    static int Digit(Button b) { return int.Parse(b.image.sprite.name.Substring("digit_".Length)); }
}
