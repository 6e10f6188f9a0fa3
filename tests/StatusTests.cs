// ARPaint_status in the main scene as the host builds it: start-up settings, the serial keypad, the
// pages the tracker sees (registered and trial) and the settings buttons.
using System.IO;
using UnityEngine;
using Vuforia;
using Xunit;

public class StatusTests : EngineTest
{
    const string Serial = "1234567812345678";

    [Fact]
    public void StartRestoresSavedSettings()
    {
        PlayerPrefs.SetInt("FX_ENABLE", 1);
        PlayerPrefs.SetInt("LOGO_ENABLE", 0);
        PlayerPrefs.SetInt("RECTimeIndex", 2);
        PlayerPrefs.SetInt("EYETimeIndex", 0);
        PlayerPrefs.SetString("REG_ID_SAVE", Serial);
        ARPaint_status st = StartMainScene();

        Assert.True(st.bu_fx_on2off.activeSelf);
        Assert.False(st.bu_fx_off2on.activeSelf);
        Assert.True(st.bu_logo_off2on.activeSelf);
        Assert.Equal("90", st.cfg_time_value.text);
        Assert.Equal("10", st.eye_cfg_value.text);
        Assert.True(st.RegDone);
        Assert.Equal(Serial, st.reg_value.text);
        Assert.True(st.vod_get.activeSelf);
    }

    [Fact]
    public void KeypadGroupsTheSerialByFourAndDeletes()
    {
        ARPaint_status st = StartMainScene();
        st.bu_reg_show_input();
        Assert.True(st.menu_bu.reg_input_group.activeSelf);
        st.bu_reg_in_1(); st.bu_reg_in_2(); st.bu_reg_in_3(); st.bu_reg_in_4(); st.bu_reg_in_5();
        Assert.Equal("1234 5", st.menu_bu.Input_SN.text);
        st.bu_reg_in_del();
        Assert.Equal("1234", st.menu_bu.Input_SN.text);
        st.bu_reg_in_del();
        st.bu_reg_in_9();
        Assert.Equal("1239", st.menu_bu.Input_SN.text);
    }

    [Fact]
    public void PageInViewIsPaintedAndFreezesWhenLost()
    {
        PlayerPrefs.SetString("REG_ID_SAVE", Serial);
        ARPaint_status st = StartMainScene();
        st.enter_scan_ui();
        TrackerStandIn.Show("banma");
        string tex = Path.Combine(Application.persistentDataPath, "TEX_banma");
        Until(() => File.Exists(tex) && st.banma.scan_obj.activeSelf, "banma painted");
        Assert.False(st.daxiang.scan_obj.activeSelf);

        TrackerStandIn.Hide("banma");
        Until(() => st.freeze_cam.depth == 3f, "the frozen view");
        Assert.True(st.banma.scan_obj.activeSelf);
    }

    [Fact]
    public void VehicleCarriesItsPassengersSavedColours()
    {
        PlayerPrefs.SetString("REG_ID_SAVE", Serial);
        Texture2D saved = new Texture2D(4, 4, TextureFormat.RGB24, false);
        saved.SetPixel(1, 1, Color.red);
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "TEX_kuaidi"), saved.EncodeToJPG());
        ARPaint_status st = StartMainScene();
        st.enter_scan_ui();
        TrackerStandIn.Show("bus");
        Until(() => File.Exists(Path.Combine(Application.persistentDataPath, "TEX_bus")) && st.bus.scan_obj.activeSelf, "bus painted");

        Texture2D worn = (Texture2D)st.kuaidi_uv_parts[0].GetComponent<Renderer>().sharedMaterial.mainTexture;
        Assert.Equal(4, worn.width);
        Assert.Same(worn, st.UVMaterials.person_mat.mainTexture);
        Assert.Null(st.huajia_uv_parts[0].GetComponent<Renderer>().sharedMaterial.mainTexture);
    }

    [Fact]
    public void UnregisteredOnlyTheTrialPagesScan()
    {
        ARPaint_status st = StartMainScene();
        st.bu_hide_pop_up();
        st.enter_scan_ui();
        TrackerStandIn.Show("banma");
        Until(() => st.menu_bu.reg_input_group.activeSelf, "the serial input");
        Engine.Frames(60);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "TEX_banma")));

        TrackerStandIn.Hide("banma");
        st.bu_reg_hide_input();
        Engine.Frames(30);
        TrackerStandIn.Show("daxiang");
        Until(() => File.Exists(Path.Combine(Application.persistentDataPath, "TEX_daxiang")), "daxiang painted");
        Assert.False(st.menu_bu.reg_input_group.activeSelf);
    }

    [Fact]
    public void SettingsButtonsStepThroughTheirTablesAndSave()
    {
        ARPaint_status st = StartMainScene();
        st.bu_hide_pop_up();
        st.enter_about_ui();
        Assert.True(st.uiSets.ui_about.activeSelf);
        st.bu_rec_time_add(); st.bu_rec_time_add();
        Assert.Equal("90", st.cfg_time_value.text);
        Assert.Equal(2, PlayerPrefs.GetInt("RECTimeIndex", -1));
        st.bu_rec_time_reduce(); st.bu_rec_time_reduce(); st.bu_rec_time_reduce();
        Assert.Equal("30", st.cfg_time_value.text);
        Assert.Equal(0, PlayerPrefs.GetInt("RECTimeIndex", -1));

        st.bu_eye_time_add(); st.bu_eye_time_add(); st.bu_eye_time_add(); st.bu_eye_time_add();
        Assert.Equal("60", st.eye_cfg_value.text);
        Assert.Equal(4, PlayerPrefs.GetInt("EYETimeIndex", -1));

        int fx = PlayerPrefs.GetInt("FX_ENABLE", 0);
        st.bu_fx_bg();
        Assert.Equal(1 - fx, PlayerPrefs.GetInt("FX_ENABLE", -1));
        Assert.Equal(fx == 0, st.bu_fx_on2off.activeSelf);
        st.bu_logo_bg();
        Assert.Equal(0, PlayerPrefs.GetInt("LOGO_ENABLE", -1));
        Assert.True(st.bu_logo_off2on.activeSelf);
    }
}
