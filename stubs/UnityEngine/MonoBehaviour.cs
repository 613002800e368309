// Stand-in for the game engine's MonoBehaviour and coroutines (UnityEngine); not the engine's code.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; live: OnEnable ran and OnDisable not since; started: Start ran.
        internal bool awoken, live, started;

        // Runs the routine at once up to its first yield, as the engine does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { it = routine, owner = this, frame = Player.FrameCount };
            Player.coroutines.Add(co);
            Player.Step(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Player.coroutines) if (ReferenceEquals(co.owner, this)) co.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator it;
        internal MonoBehaviour owner;
        internal int frame;                     // frame of the last yield
        internal double until = double.NaN;     // game time a WaitForSeconds waits for
        internal bool eof, done;
        internal Coroutine inner;               // a coroutine this one waits for
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}
