// The talking-back microphone (job 5): the mic hears a wav with speech between silences; the
// scene's ARPaint_tomcat (or SoundEffect) records the spoken part and plays it back, with its
// Messenger events, and its button turns it off.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TalkBackTests : EngineTest
{
    const int Rate = 44100;

    // Mono PCM16 wav: silence, with a 440 Hz tone of amplitude 0.3 over each [from, to) second span.
    static byte[] Wav(float seconds, params (float from, float to)[] tones)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        int n = (int)(seconds * Rate);
        w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(Rate); w.Write(Rate * 2); w.Write((short)2); w.Write((short)16);
        w.Write("data".ToCharArray()); w.Write(n * 2);
        for (int i = 0; i < n; i++)
        {
            float t = (float)i / Rate;
            bool on = tones.Any(s => t >= s.from && t < s.to);
            w.Write((short)(on ? 0.3 * 32767 * Math.Sin(2 * Math.PI * 440 * t) : 0));
        }
        return ms.ToArray();
    }

    [Theory]
    [InlineData(typeof(ARPaint_tomcat))]
    [InlineData(typeof(SoundEffect))]
    public void SpeechIsPlayedBackUntilTheButtonTurnsItOff(Type script)
    {
        string wav = Path.Combine(Root, "mic.wav");
        Directory.CreateDirectory(Root);
        File.WriteAllBytes(wav, Wav(16, (1f, 2.5f), (12f, 13f)));
        Environment.SetEnvironmentVariable("MIC_INPUT", wav);

        var uiman = new GameObject("uiman") { tag = "uiman" };
        var mic = uiman.AddComponent(script);
        Func<string, object> field = name => script.GetField(name).GetValue(mic);
        var source = (AudioSource)field("m_AudioSource");
        var events = new List<(string name, float time)>();
        float[] played = null;
        foreach (string e in new[] { "MIC_VOC_REC_EBGIN", "MIC_VOC_PLAY_EBGIN", "MIC_VOC_IS_ON", "MIC_VOC_IS_OFF" })
            Messenger.AddListener(e, () => events.Add((e, Time.time)));
        Messenger.AddListener("MIC_VOC_PLAY_END", () =>
        {
            events.Add(("MIC_VOC_PLAY_END", Time.time));
            played = new float[source.clip.samples];
            source.clip.GetData(played, 0);
        });
        Engine.Frame();

        Messenger.Broadcast(ARPaintEvent.MIC_VOC_CAN);
        uiman.SendMessage("bu_mic_func");
        float on = Time.time;
        Image button = ((GameObject)field("bu_mic")).GetComponent<Image>();
        Assert.Same(field("mat_mic_enabled"), button.material);

        Until(() => played != null, "played back");
        Assert.Equal(new[] { "MIC_VOC_IS_ON", "MIC_VOC_REC_EBGIN", "MIC_VOC_PLAY_EBGIN", "MIC_VOC_PLAY_END" }, events.Select(e => e.name));
        Assert.InRange(events[1].time - on, 1f, 1.2f);                 // speech heard as it starts
        // The playback holds the whole 1.5 s tone (mean |0.3 sin| is 0.191), from just before it starts,
        // then the second of quiet that ended the capture and one more second.
        Assert.InRange(played.Sum(Math.Abs), 0.95 * 0.191 * 1.5 * Rate, 1.05 * 0.191 * 1.5 * Rate);
        int first = Array.FindIndex(played, x => Math.Abs(x) > 0.01f);
        Assert.InRange(first, 1, (int)(0.2f * Rate));
        Assert.InRange((float)played.Length / Rate, 3.4f, 4f);
        Assert.InRange(events[3].time - events[2].time, played.Length / (float)Rate, played.Length / (float)Rate + 0.4f);

        uiman.SendMessage("bu_mic_func");
        Assert.Equal("MIC_VOC_IS_OFF", events.Last().name);
        Assert.Same(field("mat_mic_disabled"), button.material);
        Engine.Frames((int)((14f - (Time.time - on)) * 30));   // past the second burst of speech
        Assert.Equal(5, events.Count);
        Assert.Empty(Engine.Errors);
    }
}
