// Stand-in for UnityEngine.MonoBehaviour and its coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Only StartCoroutine exists here, unlike Unity's MonoBehaviour, which also has StopCoroutine
    /// and Invoke.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal bool stopped;
        internal bool done;
        internal int frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
