// Jobs 4 and 5 from the main scene as the host builds it: a photo of a coloured page as the camera
// frame, the page shown to the tracker, taps at the model's screen point, the scan screen's buttons,
// a wav as what the microphone hears.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vuforia;
using Xunit;

public class Jobs_Scan : EngineTest
{
    static readonly Color32 Red = new Color32(220, 30, 30, 255), Green = new Color32(30, 200, 40, 255),
        Blue = new Color32(30, 60, 220, 255), Yellow = new Color32(240, 220, 20, 255);

    // The screen-sized photo: a grey desk, and the page where the tracker sees it (centred, its side
    // 60% of the view's height), coloured red and green at the top, blue and yellow at the bottom.
    string PagePhoto()
    {
        var t = new Texture2D(1280, 720, TextureFormat.RGB24, false);
        for (int y = 0; y < 720; y++)
            for (int x = 0; x < 1280; x++)
            {
                bool page = x >= 424 && x < 856 && y >= 144 && y < 576, top = y >= 360, left = x < 640;
                t.SetPixel(x, y, !page ? new Color32(128, 128, 128, 255) : top ? (left ? Red : Green) : (left ? Blue : Yellow));
            }
        string path = Path.Combine(Root, "page.png");
        Directory.CreateDirectory(Root);
        File.WriteAllBytes(path, t.EncodeToPNG());
        return path;
    }

    static T Field<T>(ARPaint_status st, string name) =>
        (T)typeof(ARPaint_status).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(st);

    static void Near(Color32 want, Color got)
    {
        Color32 g = got;
        Assert.True(System.Math.Abs(g.r - want.r) < 40 && System.Math.Abs(g.g - want.g) < 40 && System.Math.Abs(g.b - want.b) < 40,
            $"want {want}, got {g}");
    }

    // A registered app, in the scan screen, with the page painted onto its model.
    ARPaint_status Scanned(string page)
    {
        PlayerPrefs.SetString("REG_ID_SAVE", "1234567812345678");
        ARPaint_status st = StartMainScene();
        DeviceCamera.SetFrame(PagePhoto());
        st.enter_scan_ui();
        TrackerStandIn.Show(page);
        return st;
    }

    [Fact]
    public void ScanCapturesThePagesColoursOntoTheModel()
    {
        ARPaint_status st = Scanned("banma");
        Until(() => st.SuccessPlane_Image.activeSelf && st.UIAudio.audio_scan_true.isPlaying, "the in-area frame and sound");
        string tex = Path.Combine(Data, "TEX_banma");
        Until(() => File.Exists(tex) && st.banma.scan_obj.activeSelf, "banma painted");

        var saved = new Texture2D(2, 2);
        saved.LoadImage(File.ReadAllBytes(tex));
        Near(Red, saved.GetPixelBilinear(0.42f, 0.65f));
        Near(Green, saved.GetPixelBilinear(0.58f, 0.65f));
        Near(Blue, saved.GetPixelBilinear(0.42f, 0.35f));
        Near(Yellow, saved.GetPixelBilinear(0.58f, 0.35f));
        Assert.Same(Field<Texture2D>(st, "TextureShot"), st.uv_plane.GetComponent<Renderer>().material.mainTexture);
        Assert.True(Field<bool>(st, "IsShowing"));                          // the first show plays
        Until(() => st.helps_plane.activeSelf, "the help tips");

        TrackerStandIn.Hide("banma");
        Until(() => st.freeze_cam.depth == 3f, "frozen");
        TrackerStandIn.Show("banma");
        Until(() => st.freeze_cam.depth == -3f, "unfrozen by the page in view");

        File.Delete(tex);
        st.bu_scan_reset();
        Until(() => !st.banma.scan_obj.activeSelf, "the model cleared");
        Until(() => File.Exists(tex) && st.banma.scan_obj.activeSelf, "scanned again");

        st.exit_scan_ui();
        Until(() => st.uiSets.main_canvas.activeSelf && !st.uiSets.scan_canvas.activeSelf, "back in the main menu");
        Until(() => st.banma.image_target.GetComponent<ImageTargetBehaviour>().CurrentStatus == TrackableBehaviour.Status.NOT_FOUND,
            "the camera off: the page no longer seen");
        Assert.Empty(Engine.Errors);
    }

    static void Tap(Vector2 at)
    {
        Input.SetTouches(new Touch(0, at, TouchPhase.Began)); Engine.Frame();
        Input.SetTouches(new Touch(0, at, TouchPhase.Ended)); Engine.Frame();
        Input.SetTouches();
    }

    // Painted, in the shown place, and idle after its first show.
    static ARPaint_status.AR_OBJ Obj(ARPaint_status st, string page) => (ARPaint_status.AR_OBJ)typeof(ARPaint_status).GetField(page).GetValue(st);

    ARPaint_status ReadyInPlace(string page)
    {
        ARPaint_status st = Scanned(page);
        ARPaint_status.AR_OBJ a = Obj(st, page);
        Until(() => a.scan_obj.activeSelf && File.Exists(Path.Combine(Data, "TEX_" + page)), page + " painted");
        Until(() => !Field<bool>(st, "IsShowing"), "the first show over");
        return st;
    }

    [Fact]
    public void PlayWalksTurnsHuntsSpeaksAndSwitchesCamera()
    {
        ARPaint_status st = ReadyInPlace("lion");
        ARPaint_status.AR_OBJ lion = st.lion;
        Vector3 model = st.ARCam.WorldToScreenPoint(lion.scan_obj.transform.position);
        Assert.True(Vector2.Distance(new Vector2(640, 360), model) < 1f);      // the page's centre, mid-screen

        Tap(new Vector2(model.x + 300, model.y));                              // the land beside it: it walks there
        Assert.False(Field<bool>(st, "isOver"));
        Until(() => Field<bool>(st, "isOver"), "the walk over");
        Assert.True(lion.scan_obj.transform.position.x > 2f);
        Assert.Equal(1, PlayerPrefs.GetInt("TOUCH", 0));

        float y = lion.scan_obj.transform.eulerAngles.y;                       // a drag turns it
        Input.SetTouches(new Touch(0, new Vector2(400, 200), TouchPhase.Began)); Engine.Frame();
        for (int i = 1; i <= 5; i++) { Input.SetTouches(new Touch(0, new Vector2(400 + 60 * i, 200), TouchPhase.Moved, new Vector2(60, 0))); Engine.Frame(); }
        Input.SetTouches(); Engine.Frame();
        Assert.NotEqual(y, lion.scan_obj.transform.eulerAngles.y);

        Animator anim = lion.scan_obj.GetComponentInChildren<Animator>();
        foreach (bool clip in new[] { false, true })                           // an eat (no food here), then a play of a clip:
        {                                                                       // each ends by the app's own test, idle after 4.5 s
            st.bu_play_ani();
            float played = Time.time;
            Engine.Frames(2);
            Assert.True(Field<bool>(st, "IsShowing"));
            Assert.Equal(clip, !anim.GetCurrentAnimatorStateInfo(0).IsName("idle"));
            Until(() => !Field<bool>(st, "IsShowing"), "the play over");
            Assert.InRange(Time.time - played, 2.5f, 5f);                      // not the 40 s fallback
        }

        st.bu_scan_show_env();                                                  // the place shows: the lion hunts the zebra
        Until(() => lion.obj_groud.activeSelf && !Field<bool>(st, "env_changing"), "the place shown");
        st.bu_play_ani();
        Until(() => Field<GameObject>(st, "tmp_prey") == st.banma.scan_obj && st.banma.scan_obj.activeSelf, "the prey out");
        Vector3 from = st.banma.scan_obj.transform.position;
        Until(() => st.banma.scan_obj.transform.position != from && lion.scan_obj.transform.position != Vector3.zero, "the chase");
        Until(() => Field<int>(st, "hunting_stat") == 0 && !st.banma.scan_obj.activeSelf, "the hunt over");

        st.bu_scan_change_language_new(1);                                      // English, then its reading
        Assert.Same(st.UIMaterial.pic_en_p, st.ScanUI.bu_scan_language_en.GetComponent<UnityEngine.UI.Image>().material);
        st.bu_scan_speak_func();
        Assert.True(st.speak_audio.isPlaying);
        st.bu_scan_speak_func();
        Assert.False(st.speak_audio.isPlaying);

        st.bu_collect_all_buttons();
        Until(() => st.ScanUI.bu_collect_bg.transform.localPosition.x >= 1200f, "buttons collected");
        Engine.Frames(2);
        st.bu_spread_all_buttons();
        Until(() => st.ScanUI.bu_collect_bg.transform.localPosition.x == 0f, "buttons spread");

        st.bu_scan_switch_camera();
        Assert.Contains("Vuforia: camera CAMERA_FRONT started", Log.ToString());
        Assert.Same(st.UIMaterial.mat_cam_front, st.ScanUI.bu_switch.GetComponent<UnityEngine.UI.Image>().material);
        Assert.Empty(Engine.Errors);
    }

    // Which hunter chases which prey: the lion the zebra, giraffe and ostrich in turn; wolf, tiger and bear the monkey.
    [Theory]
    [InlineData("lion", "banma", "changjinlu")]
    [InlineData("lang", "houzi", "houzi")]
    [InlineData("laohu", "houzi", "houzi")]
    [InlineData("xiong", "houzi", "houzi")]
    public void HuntersChaseTheirPrey(string hunter, string first, string second)
    {
        ARPaint_status st = ReadyInPlace(hunter);
        ARPaint_status.AR_OBJ a = Obj(st, hunter);
        st.bu_scan_show_env();
        Until(() => a.obj_groud.activeSelf, "the place shown");
        var prey = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 30 && prey.Count < 2; i++)
        {
            Until(() => !Field<bool>(st, "IsShowing") && Field<int>(st, "hunting_stat") == 0 && Field<bool>(st, "isOver")
                && Field<int>(st, "going_drink") == 0 && !Field<bool>(st, "is_eating"), "idle");
            st.bu_play_ani();
            if (Field<int>(st, "hunting_stat") != 0) prey.Add(Field<GameObject>(st, "tmp_prey").name);
        }
        Assert.Equal(new[] { first, second }, prey);
    }

    // Mono PCM16 wav at 44100 Hz: silence, with a 440 Hz tone of amplitude 0.3 over each [from, to) second span.
    static byte[] Wav(float seconds, params (float from, float to)[] tones)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        int n = (int)(seconds * 44100);
        w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(44100 * 2); w.Write((short)2); w.Write((short)16);
        w.Write("data".ToCharArray()); w.Write(n * 2);
        for (int i = 0; i < n; i++)
        {
            float t = i / 44100f;
            w.Write((short)(tones.Any(s => t >= s.from && t < s.to) ? 0.3 * 32767 * Math.Sin(2 * Math.PI * 440 * t) : 0));
        }
        return ms.ToArray();
    }

    // The talk-back: the painted model listens while the child speaks and talks while the scene's
    // ARPaint_tomcat plays the speech back, from just before it starts to a second after its end.
    [Fact]
    public void TheModelListensToSpeechAndTalksItBackUntilTheScanIsLeft()
    {
        ARPaint_status st = ReadyInPlace("lion");
        File.WriteAllBytes(Path.Combine(Root, "mic.wav"), Wav(16, (1f, 2.5f), (12f, 13f)));
        Environment.SetEnvironmentVariable("MIC_INPUT", Path.Combine(Root, "mic.wav"));
        var mic = st.GetComponent<ARPaint_tomcat>();
        var button = mic.bu_mic.GetComponent<UnityEngine.UI.Image>();
        Animator anim = st.lion.scan_obj.GetComponentInChildren<Animator>();
        var states = new List<string> { "idle" };
        var events = new List<(string name, float time)>();
        float[] played = null;
        bool recordingWhilePlaying = false;
        foreach (string e in new[] { "MIC_VOC_REC_EBGIN", "MIC_VOC_PLAY_EBGIN", "MIC_VOC_PLAY_END" })
            Messenger.AddListener(e, () => events.Add((e, Time.time)));
        Messenger.AddListener("MIC_VOC_PLAY_END", () => { played = new float[mic.m_AudioSource.clip.samples]; mic.m_AudioSource.clip.GetData(played, 0); recordingWhilePlaying = Microphone.IsRecording(null); });

        st.gameObject.SendMessage("bu_mic_func");
        float on = Time.time;
        Assert.Same(mic.mat_mic_enabled, button.material);
        st.gameObject.SendMessage("bu_mic_func");                                 // off and on again at once: still one listening loop
        st.gameObject.SendMessage("bu_mic_func");
        Until(() =>
        {
            string now = new[] { "idle", "listen", "talk" }.FirstOrDefault(n => anim.GetCurrentAnimatorStateInfo(0).IsName(n));
            if (now != states.Last()) states.Add(now);
            return played != null && states.Last() == "idle";
        }, "played back, and idle again");
        Assert.Equal(new[] { "idle", "listen", "talk", "idle" }, states);
        Assert.False(recordingWhilePlaying);
        Assert.Equal(new[] { "MIC_VOC_REC_EBGIN", "MIC_VOC_PLAY_EBGIN", "MIC_VOC_PLAY_END" }, events.Select(e => e.name));
        Assert.InRange(events[0].time - on, 1f, 1.2f);                 // speech heard as it starts (above 0.03)
        // The whole 1.5 s tone (mean |0.3 sin| is 0.191) from just before it starts, then the second of
        // quiet (below 0.018) that ended the capture and one more second.
        Assert.InRange(played.Sum(Math.Abs), 0.95 * 0.191 * 1.5 * 44100, 1.05 * 0.191 * 1.5 * 44100);
        Assert.InRange(Array.FindIndex(played, x => Math.Abs(x) > 0.01f), 1, (int)(0.2f * 44100));
        Assert.InRange(played.Length / 44100f, 3.4f, 4f);
        Assert.InRange(events[2].time - events[1].time, played.Length / 44100f, played.Length / 44100f + 0.4f);

        st.gameObject.SendMessage("bu_mic_func");                                 // the button turns it off: the second speech is not heard
        Assert.Same(mic.mat_mic_disabled, button.material);
        Assert.False(Microphone.IsRecording(null));
        Engine.Frames((int)((14f - (Time.time - on)) * 30));
        Assert.Equal(3, events.Count);

        st.gameObject.SendMessage("bu_mic_func");
        Assert.Same(mic.mat_mic_enabled, button.material);
        st.exit_scan_ui();                                              // leaving the scan turns it off until a model is painted again
        Until(() => st.uiSets.main_canvas.activeSelf, "back in the main menu");
        Assert.Same(mic.mat_mic_disabled, button.material);
        st.gameObject.SendMessage("bu_mic_func");
        Assert.Same(mic.mat_mic_disabled, button.material);
        Assert.Empty(Engine.Errors);
    }
}
