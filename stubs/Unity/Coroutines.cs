// Stands in for Unity's yield instructions, Coroutine, AsyncOperation and the coroutine scheduler.
// A coroutine runs at once up to its first yield, then resumes as Unity does: null after next frame's Update,
// WaitForSeconds on game time, WaitForEndOfFrame at the frame's end, a nested IEnumerator or Coroutine when
// it ends, CustomYieldInstruction (WaitUntil/WaitWhile, WWW) when keepWaiting is false, AsyncOperation when isDone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly DateTime until;
        public WaitForSecondsRealtime(float time) { until = DateTime.UtcNow.AddSeconds(time); }
        public override bool keepWaiting { get { return DateTime.UtcNow < until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        public virtual bool isDone { get { return done; } }
        public virtual float progress { get { return isDone ? 1f : progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; progressValue = 1; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal Engine.Phase yieldPhase;
        internal bool done;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() { running = new List<Coroutine>(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) running.Add(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == (object)owner && which(c)) { c.done = true; running.Remove(c); }
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(top is CustomYieldInstruction)) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.yieldFrame = Time.frameCount;
                co.yieldPhase = Engine.phase;
                if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Engine.Phase phase)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame)
                return phase == Engine.Phase.EndOfFrame && (Time.frameCount > co.yieldFrame || co.yieldPhase != Engine.Phase.EndOfFrame);
            if (phase != Engine.Phase.Update || Time.frameCount <= co.yieldFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-4f;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        internal static void Resume(Engine.Phase phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
                if (!Ready(co, phase)) continue;
                Step(co);
                if (co.done) running.Remove(co);
            }
        }
    }
}
