// Stands in for Animator.StartPlayback (asked for by ARPaint_status, area D, until Animator.cs has it):
// playback replays what the animator's recorder holds, and nothing is ever recorded here, so the
// animator keeps running as it was.
namespace UnityEngine
{
    public static class Needs_D
    {
        public static void StartPlayback(this Animator animator) { }
    }
}
