// Stand-in for Unity's coroutine types and yield instructions, run by the stand-in loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// No isDone or completed event here, unlike Unity's AsyncOperation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        internal float progressField;
        public bool allowSceneActivation = true;
        public float progress { get { return progressField; } }
    }
}
