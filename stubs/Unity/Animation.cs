// Stands in for UnityEngine's legacy Animation and AnimationState. The clips (data) are absent, so
// every clip name the code asks for exists; Play(name) plays it and stops the others, as Unity's
// default play mode does, without rewinding a clip that is already playing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationState
    {
        internal bool playing;
        internal AnimationState(string name) { this.name = name; }
        public string name { get; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState(name);

        public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.playing;

        // The default clip: the first one named, as the scene's would be.
        public bool Play() => Play(states.Keys.FirstOrDefault() ?? "default");

        public bool Play(string animation)
        {
            var playing = this[animation];
            foreach (var s in states.Values) s.playing = s == playing;
            return true;
        }

        public void Stop(string name) => this[name].playing = false;
    }
}
