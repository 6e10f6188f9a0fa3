// The models' own scripts (job 14), each added to an object as its scene carries it, with the
// fields the scene would set, run through engine frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ModelsTests : EngineTest
{
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static GameObject At(string name, float x, float z)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    [Fact]
    public void WalkAroundWalksItsWaypointsHoldingEachPose()
    {
        var dog = new GameObject("dog");
        var ani = dog.AddComponent<Animation>();
        var walk = dog.AddComponent<walk_around>();
        walk.tar_1 = At("t1", 1, 0); walk.tar_2 = At("t2", 1, 1); walk.tar_3 = At("t3", 0, 1); walk.tar_4 = At("t4", 0, 0);
        walk.flag_obj.SetActive(false);
        var targets = new[] { walk.tar_1, walk.tar_2, walk.tar_3, walk.tar_4 };
        string[] poses = { "Fall Dog", "Sleep Dog", "Idle Dog", "Walk Dog" };

        var stops = new List<string>();
        for (int f = 0; f < 30 * 32; f++)
        {
            Engine.Frame();
            int at = Array.FindIndex(targets, t => Vector3.Distance(t.transform.position, dog.transform.position) < 1e-3f);
            string pose = poses.FirstOrDefault(ani.IsPlaying);
            string stop = at < 0 || pose == null || pose == "Walk Dog" ? null : (at + 1) + " " + pose;
            if (stop != null && stops.LastOrDefault() != stop) stops.Add(stop);
            if (Time.time < 3) Assert.Equal(Vector3.zero, dog.transform.position);   // only turns to tar_1 first
        }
        Assert.Equal(new[] { "1 Fall Dog", "2 Sleep Dog", "3 Sleep Dog", "4 Idle Dog", "1 Fall Dog" }, stops);
        Assert.Equal(0.6f, ani["Walk Dog"].speed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MoveCurveCurvesIntoItsTarget()
    {
        var shot = new GameObject("shot");
        var move = shot.AddComponent<move_curve>();
        move.target.transform.position = new Vector3(0, 0, 10);
        move.speed = 5;
        float widest = 0;
        Engine.RunUntil(() => { widest = Math.Max(widest, Math.Abs(shot.transform.position.x)); return false; }, 150);
        Assert.True(Vector3.Distance(shot.transform.position, move.target.transform.position) < 0.5f);
        Assert.True(widest > 1, "went straight");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RotateItTurnsTheShortWayAndStopsFacing()
    {
        var turner = new GameObject("turner");
        var rot = turner.AddComponent<rotate_it>();
        rot.t1.position = new Vector3(0, 0, -1);   // right vector must swing from +x to -z
        Engine.Frames(30 * 12);
        Assert.True(Vector3.Angle(turner.transform.right, rot.t1.position) <= 1);
        float yaw = turner.transform.eulerAngles.y;
        Assert.InRange(yaw, 88f, 91f);
        Engine.Frames(30);
        Assert.Equal(yaw, turner.transform.eulerAngles.y);
    }

    [Fact]
    public void ShortLivedEffectsBlinkDriftAndHide()
    {
        var star = new GameObject("star").AddComponent<star_spark>();
        var note = new GameObject("note").AddComponent<random_move>();
        var step = new GameObject("step").AddComponent<step_show>();
        var blinks = new HashSet<float>();
        for (int f = 0; f < 30 * 6; f++)
        {
            Engine.Frame();
            blinks.Add(star.transform.localScale.x);
            if (Time.time > 2.4f && Time.time < 2.45f)
            {
                Assert.True(step.gameObject.activeSelf);
                Assert.InRange(step.transform.localScale.x, 0.45f, 0.5f);   // 0.99 a frame
            }
            if (Time.time > 2.6f) Assert.False(step.gameObject.activeSelf);
            if (Time.time > 4.9f && Time.time < 4.95f) Assert.True(note.gameObject.activeSelf);
        }
        Assert.Equal(new HashSet<float> { 0f, 1f }, blinks);
        Assert.False(note.gameObject.activeSelf);
        Assert.InRange(note.transform.localPosition.y, 0.099f, 0.101f);   // 0.02 a second for 5 s
    }

    [Fact]
    public void PlayFxSizesItsEffectsFromTheGroundOrTheModelAndStartsThem()
    {
        var model = new GameObject("model");
        model.transform.localScale = Vector3.one * 3;
        var fxHolder = new GameObject("fx_ctl");
        fxHolder.transform.SetParent(model.transform, false);
        var fx = fxHolder.AddComponent<play_fx>();
        var main = (GameObject)typeof(play_fx).GetField("fx", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fx);
        var ground = (GameObject)typeof(play_fx).GetField("ground", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fx);
        var extra = new GameObject("rain", typeof(ParticleSystem));
        Set(fx, "fxs", new List<GameObject> { extra });
        main.SetActive(false);
        ground.transform.localScale = new Vector3(2, 1, 2);
        Engine.Frame();

        fx.f1();
        Assert.Equal(Vector3.one, main.transform.localScale);          // ground x 2 * 0.5
        Assert.True(main.GetComponent<ParticleSystem>().isPlaying && extra.GetComponent<ParticleSystem>().isPlaying);

        fx.f0();
        Assert.False(main.activeSelf || extra.activeSelf || main.GetComponent<ParticleSystem>().isPlaying);
        ground.SetActive(false);
        fx.f1();
        Assert.Equal(Vector3.one * 1.5f, extra.transform.localScale);  // model x 3 * 0.5
        Assert.True(main.activeSelf && extra.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PropsHideAtStartAndShowOnTheirAnimationEvents()
    {
        var model = new GameObject("model");
        var ctl = model.AddComponent<ani_events_ctl>();
        var props = new[] { new GameObject("a"), new GameObject("b"), new GameObject("c") };
        ctl.daoju.AddRange(props);
        var food = model.AddComponent<eat_ctl>().food;
        var spray = model.AddComponent<ani_event>().spry_ani;
        Engine.Frame();
        Assert.DoesNotContain(props.Append(food).Append(spray), p => p.activeSelf);

        model.SendMessage("djshow", 1);
        Assert.Equal(new[] { false, true, false }, props.Select(p => p.activeSelf));
        model.SendMessage("djshow", 99);
        model.SendMessage("djhide", 5);
        Assert.All(props, p => Assert.True(p.activeSelf));
        model.SendMessage("djhide", 99);
        Assert.All(props, p => Assert.False(p.activeSelf));
        model.SendMessage("eat_begin");
        model.SendMessage("start_spry_ani");
        Assert.True(food.activeSelf && spray.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(typeof(SoundStateMachineBehaviour))]
    [InlineData(typeof(Sound100StateMachineBehaviour))]
    public void StateSoundsPlayTheirClipsAtTheirTimesInEachLoop(Type behaviour)
    {
        var uiman = new GameObject("uiman") { tag = "uiman" };
        var audio = new GameObject("audio").AddComponent<CommonAudio>();
        audio.transform.SetParent(uiman.transform, false);
        AudioSource source = audio.au;

        var model = new GameObject("model");
        var sub = model.AddComponent<sub_anis>();
        var anim = sub.the_obj.GetComponent<Animator>();
        var sounds = (StateMachineBehaviour)Activator.CreateInstance(behaviour);
        var step = AudioClip.Create("step", 4410, 1, 44100, false);
        var roar = AudioClip.Create("roar", 4410, 1, 44100, false);
        Set(sounds, "m_PlayTimes", new[] { 0.2f, 0.7f });
        Set(sounds, "m_PlayClips", new[] { step, roar });
        Set(sounds, "m_NeedPlay", new bool[2]);
        anim.AddBehaviour(sounds, "act");
        behaviour.GetMethod("loud_it").Invoke(sounds, null);
        Engine.Frames(10);
        Assert.Null(source.LastPlayed);

        sub.sub1();
        var played = new List<string>();
        float entered = float.NaN;
        for (int f = 0; f < 60; f++)
        {
            AudioClip before = source.LastPlayed;
            Engine.Frame();
            if (float.IsNaN(entered) && anim.GetCurrentAnimatorStateInfo(0).IsName("act")) entered = Time.time;
            if (source.LastPlayed != before) played.Add(source.LastPlayed.name + "@" + Math.Round(Time.time - entered, 1).ToString(CultureInfo.InvariantCulture));
        }
        Assert.Equal(new[] { "step@0.2", "roar@0.7", "step@1.2", "roar@1.7" }, played);
        Assert.Equal(1f, source.volume);

        anim.Play("idle");
        Engine.Frame();
        Assert.False(source.isPlaying);
        Assert.Equal(0.01f, source.volume);
        Assert.Empty(Engine.Errors);
    }

    // The object tagged "uiman" carries ARPaint_status; its Start (the whole menu) is not needed here.
    static ARPaint_status Status()
    {
        var status = new GameObject("uiman") { tag = "uiman" }.AddComponent<ARPaint_status>();
        status.enabled = false;
        return status;
    }

    [Fact]
    public void ShowYinfuSpawnsNotesAtThePianoTempoAndClearsThem()
    {
        var status = Status();
        status.piano_tempo = 0.6f;
        var player = new GameObject("piano_player");
        var notes = player.AddComponent<show_yinfu>();
        var parent = new GameObject("notes");
        parent.SetActive(false);
        var prefabs = new List<GameObject> { new GameObject("n1", typeof(random_move)), new GameObject("n2", typeof(random_move)) };
        prefabs.ForEach(p => p.SetActive(false));
        Set(notes, "uiMan", status.gameObject);
        Set(notes, "t_parent", parent);
        Set(notes, "yf_array", prefabs);

        player.SendMessage("y1");
        Engine.Frames(87);                                   // 2.9 s: notes at 0, 0.6, ... 2.4
        Assert.Equal(5, parent.transform.childCount);
        Transform first = parent.transform.GetChild(0);
        Assert.True(first.gameObject.activeSelf);
        Assert.InRange(first.localPosition.y, 0.09f * 2.8f, 0.09f * 2.95f);   // (1.5 - 0.6) * 0.1 a second

        player.SendMessage("y0");
        Engine.Frames(30);
        Assert.Equal(0, parent.transform.childCount);

        player.SendMessage("y1");
        Engine.Frames(9);
        player.SendMessage("y0");                            // off and on again within a wait
        player.SendMessage("y1");
        Engine.Frames(33);                                   // 1.1 s: notes at 0 and 0.6 only
        Assert.Equal(2, parent.transform.childCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StepCtlPlacesFootstepsThatFade()
    {
        var status = Status();
        var ground = new GameObject("ground");
        var model = new GameObject("banma");
        model.transform.SetParent(ground.transform, false);
        model.transform.localScale = Vector3.one * 88;       // twice its base size (2.2 * 20)
        Set(status, "scan_obj", model);
        Set(status, "tmp_ar_obj", status.banma);
        status.step_obj = new GameObject("foot", typeof(MeshRenderer), typeof(step_show));
        var steps = model.AddComponent<step_ctl>();
        Set(steps, "uiMan", status.gameObject);
        var left = (Transform)typeof(step_ctl).GetField("t_l", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(steps);
        left.position = new Vector3(1, 5, 2);

        model.SendMessage("sl");
        var placed = ground.transform.GetChild(1).gameObject;
        Assert.True(placed.activeSelf);
        Assert.Equal(new Vector3(1, 0.02f, 2), placed.transform.position);   // on the land, raised by size
        Assert.Equal(Vector3.one * 2.4f, placed.transform.localScale);
        Assert.Same(typeof(step_ctl).GetField("mat_l", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(steps),
            placed.GetComponent<Renderer>().sharedMaterial);
        Engine.Frames(80);
        Assert.False(placed.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnimationSoundsRestartFromTheBeginningAndStopTogether()
    {
        var model = new GameObject("model");
        var sounds = model.AddComponent<play_anis_sound>();   // the scene's sources carry one-second clips
        Engine.Frame();
        sounds.aup1(0);
        Engine.Frames(15);
        sounds.aup1(0);                                      // half way: starts again
        sounds.aup1(7);                                      // any index but 0 is the second sound
        Engine.Frames(21);
        Assert.True(sounds.the_sound.isPlaying && sounds.the_sound2.isPlaying);
        Engine.Frames(12);
        Assert.False(sounds.the_sound.isPlaying);
        sounds.aup1(0);
        model.SendMessage("aup0");
        Assert.False(sounds.the_sound.isPlaying || sounds.the_sound2.isPlaying);
    }

    [Fact]
    public void GuiAnimationFlipsItsFramesAtMostTenTimesASecondAndWraps()
    {
        var gui = new GameObject("loading").AddComponent<gui_animation>();
        gui.ani = new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
        var shown = new List<int>();
        for (int f = 0; f < 30; f++)
        {
            Engine.Frame();
            int i = Array.IndexOf(gui.ani, GUI.LastTexture);
            if (shown.Count == 0 || shown.Last() != i) shown.Add(i);
        }
        Assert.InRange(shown.Count, 8, 11);
        Assert.Equal(Enumerable.Range(0, shown.Count).Select(i => i % 3), shown);
        Assert.Equal(new Rect(100, 100, 40, 60), GUI.LastRect);
    }
}
