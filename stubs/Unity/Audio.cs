// Stands in for UnityEngine's AudioClip and AudioSource: a clip holds real float samples
// (interleaved by channel) and a length; a source keeps isPlaying true for its clip's length in
// game time (Time.time). No sound is output.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data;
        int lengthSamples = 44100, channelCount = 1, freq = 44100;  // a blank clip lasts one second
        internal Action BeforeRead;  // lets the microphone fill the clip up to now before it is read

        AudioClip() { }

        public int samples => lengthSamples;
        public int channels => channelCount;
        public int frequency => freq;
        public float length => (float)lengthSamples / freq;
        internal float[] Data => data ??= new float[lengthSamples * channelCount];

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, lengthSamples = lengthSamples, channelCount = channels, freq = frequency };
        }

        // Both copy data.Length values starting at sample offsetSamples, wrapping round the clip's end.
        public bool GetData(float[] data, int offsetSamples)
        {
            BeforeRead?.Invoke();
            var d = Data;
            for (int i = 0; i < data.Length; i++) data[i] = d[(offsetSamples * channelCount + i) % d.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            var d = Data;
            for (int i = 0; i < data.Length; i++) d[(offsetSamples * channelCount + i) % d.Length] = data[i];
            return true;
        }

        // A PCM 16-bit wav file's samples.
        public static AudioClip FromWav(byte[] wav, string name)
        {
            var r = new BinaryReader(new MemoryStream(wav));
            if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "RIFF") throw new InvalidDataException(name + ": not a wav file");
            r.ReadBytes(8);
            int channels = 1, rate = 44100, bits = 16;
            while (r.BaseStream.Position + 8 <= wav.Length)
            {
                string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                int size = r.ReadInt32();
                long next = r.BaseStream.Position + size + (size & 1);
                if (id == "fmt ")
                {
                    r.ReadInt16();
                    channels = r.ReadInt16();
                    rate = r.ReadInt32();
                    r.ReadBytes(6);
                    bits = r.ReadInt16();
                    if (bits != 16) throw new InvalidDataException(name + ": only 16-bit PCM wav is read");
                }
                else if (id == "data")
                {
                    size = Math.Min(size, wav.Length - (int)r.BaseStream.Position);
                    var clip = Create(name, size / 2 / channels, channels, rate, false);
                    var d = clip.Data;
                    for (int i = 0; i < d.Length; i++) d[i] = r.ReadInt16() / 32768f;
                    return clip;
                }
                r.BaseStream.Position = next;
            }
            throw new InvalidDataException(name + ": wav file without data");
        }
    }

    public class AudioSource : Behaviour
    {
        float playEnd;
        bool looping;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        // Stand-in only: the clip that Play or PlayOneShot last started, for tests.
        public AudioClip LastPlayed { get; private set; }

        // A source on a placeholder object stands for a scene source with a clip: a blank one of one second.
        float Length(AudioClip c) => c != null ? c.length : (gameObject.IsPlaceholder ? 1f : 0f);

        public bool isPlaying => (loop && looping) || Time.time < playEnd;

        public void Play()
        {
            float len = Length(clip);
            LastPlayed = clip;
            playEnd = Time.time + len;
            looping = len > 0;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            LastPlayed = clip;
            playEnd = Math.Max(playEnd, Time.time + clip.length);
        }

        public void Stop()
        {
            playEnd = 0;
            looping = false;
        }
    }
}
