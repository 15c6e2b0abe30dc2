// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines and Invoke, and the yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.StartRoutine(this, routine);
            return new Coroutine();
        }

        public void StopAllCoroutines() { Host.StopRoutines(this); }

        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Call(this, methodName, Host.time + time)); }

        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(call => call.owner == this && call.method == methodName); }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
