// Stands in for UnityEngine.Microphone: one device that hears the wav file named by MIC_INPUT
// (silence without it, and after its end). The file plays on in game time from the first Start
// after Engine.Reset; a recording clip fills with what is heard as game time passes.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Microphone
    {
        static AudioClip clip, heard;
        static float startTime, heardFrom = float.NaN;
        static bool recording, looping;
        static int filled;

        static Microphone() { Engine.Resetting += () => { recording = false; heardFrom = float.NaN; }; }

        public static string[] devices => new[] { "Microphone" };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string path = Environment.GetEnvironmentVariable("MIC_INPUT");
            heard = string.IsNullOrEmpty(path) ? null : AudioClip.FromWav(File.ReadAllBytes(path), Path.GetFileName(path));
            clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            clip.BeforeRead = Fill;
            startTime = Time.time;
            if (float.IsNaN(heardFrom)) heardFrom = startTime;
            recording = true;
            looping = loop;
            filled = 0;
            return clip;
        }

        // Samples heard since Start; a full non-looping clip ends the recording.
        static void Fill()
        {
            if (!recording) return;
            long now = (long)Math.Max(0, (Time.time - startTime) * clip.frequency);
            if (!looping && now >= clip.samples) { now = clip.samples; recording = false; }
            float[] d = clip.Data, h = heard?.Data;
            for (long i = filled; i < now; i++)
            {
                long src = h == null ? 0 : (long)((startTime - heardFrom + (double)i / clip.frequency) * heard.frequency);  // first channel
                d[i % clip.samples] = h != null && src < heard.samples ? h[src * heard.channels] : 0f;
            }
            filled = (int)now;
        }

        public static int GetPosition(string deviceName)
        {
            Fill();
            return recording ? filled % clip.samples : 0;
        }

        public static bool IsRecording(string deviceName)
        {
            Fill();
            return recording;
        }

        public static void End(string deviceName)
        {
            Fill();
            recording = false;
        }
    }
}
