// Stands in for UnityEngine's Animator, AnimatorStateInfo, RuntimeAnimatorController and
// StateMachineBehaviour. The controllers (data) are absent: every clip is nominally one second long
// and loops, so a state's normalizedTime grows one per second of game time; an Animator starts in
// "idle" and Play enters a state at the Animator's next update as Unity does. As the controllers'
// transitions do: the walk "move" lasts while "idle_stat" is 100 (the code's walking value) and any
// other value ends it; the talk-back's "listen" and "talk" last until the code plays "idle"; from any
// other state, setting "idle_stat" to 0 enters "idle", and a played state goes back to "idle" by
// itself after three loops (3 s, its exit time).
// A scene's controller carries the state machine behaviours on its states; here the host or a test
// hands them over with AddBehaviour(behaviour, states...), and they get OnStateEnter /
// OnStateUpdate / OnStateExit in those states (in every state when none are named).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController() { }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
        public float normalizedTime { get; }
        public bool IsName(string name) => state != null && (name == state || name == "Base Layer." + state);
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static readonly string[] EndedByCode = { "move", "listen", "talk" };  // no exit time
        const float ExitTime = 3f;
        readonly List<KeyValuePair<StateMachineBehaviour, string[]>> behaviours = new List<KeyValuePair<StateMachineBehaviour, string[]>>();
        string state = "idle", pending = "idle";
        float time, pendingTime;
        bool entered;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        // Animators update once a frame, at the frame's start.
        public Animator() { Engine.BeforeFrame += Tick; }

        // Stand-in only: what the scene's controller would carry.
        public void AddBehaviour(StateMachineBehaviour behaviour, params string[] states) =>
            behaviours.Add(new KeyValuePair<StateMachineBehaviour, string[]>(behaviour, states));

        public T GetBehaviour<T>() where T : StateMachineBehaviour => behaviours.Select(b => b.Key).OfType<T>().FirstOrDefault();

        // Without a time, playing the state it is in (or about to enter) changes nothing.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == (pending ?? state)) return;
                normalizedTime = 0;
            }
            pending = stateName;
            pendingTime = normalizedTime;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
            string now = pending ?? state;
            if (name == "idle_stat" && (now == "move" ? value != 100 : value == 0 && !EndedByCode.Contains(now))) Play("idle");
        }

        // In playback mode the recorder's data drives the animator and game time does not: nothing is
        // ever recorded here, so it stays in the state it is in until StopPlayback.
        bool playback;
        public void StartPlayback() { playback = true; }
        public void StopPlayback() { playback = false; }

        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, time);

        void Tick()
        {
            if (destroyed) { Engine.BeforeFrame -= Tick; return; }
            if (!isActiveAndEnabled || playback) return;
            if (pending == null)
            {
                time += Time.deltaTime;
                Each((b, info) => b.OnStateUpdate(this, info, 0));
                if (time >= ExitTime && state != "idle" && !EndedByCode.Contains(state)) { pending = "idle"; pendingTime = 0; }
                return;
            }
            if (entered) Each((b, info) => b.OnStateExit(this, info, 0));
            state = pending;
            time = pendingTime;
            pending = null;
            entered = true;
            Each((b, info) => b.OnStateEnter(this, info, 0));
        }

        // A behaviour's exception is logged, as Unity does, and the frame goes on.
        void Each(System.Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            foreach (var b in behaviours.Where(b => b.Value.Length == 0 || b.Value.Contains(state)).Select(b => b.Key).ToArray())
                try { call(b, GetCurrentAnimatorStateInfo(0)); }
                catch (System.Exception e) { Engine.Report(e); }
        }
    }
}
