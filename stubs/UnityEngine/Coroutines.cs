// Stand-in for UnityEngine's coroutine types: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation (engine not available here).
namespace UnityEngine
{
    public class YieldInstruction
    {
        protected internal virtual bool KeepWaiting => false;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
        protected internal override bool KeepWaiting => !done;
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only 0 or 1, and allowSceneActivation is never read, unlike Unity's
        /// fractional progress and its holding back of a load while that flag is false.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        protected internal override bool KeepWaiting => !isDone;
    }
}
