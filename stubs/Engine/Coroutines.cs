// Stand-in for Unity's engine (not the real UnityEngine): coroutines and what they may yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits that much game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Waits that much time; the host has no other clock than game time, so it counts that.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine. Yielding null waits for the next frame, WaitForSeconds(Realtime) for
    /// game time, a Coroutine or an IEnumerator until that one has finished. It stops when its
    /// script is destroyed or its object deactivated.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        private bool done;
        private int resumeFrame;
        private double resumeTime;
        private Coroutine waitingFor;

        private Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!OwnerActive(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            running.Add(c);
            c.Step();
            return c;
        }

        private static bool OwnerActive(MonoBehaviour owner)
        {
            return !owner.destroyed && owner.gameObject != null && !owner.gameObject.destroyed && owner.gameObject.activeInHierarchy;
        }

        // Runs up to the next yield and notes what to wait for.
        private void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || done)
            {
                bool finished = !done;
                done = true;
                if (finished)
                {
                    // Those waiting for it go on in the same frame.
                    foreach (Coroutine c in running.ToArray())
                    {
                        if (ReferenceEquals(c.waitingFor, this) && !c.done && OwnerActive(c.owner))
                        {
                            c.Step();
                        }
                    }
                }
                return;
            }
            object yielded = routine.Current;
            resumeFrame = Time.frameCount + 1;
            resumeTime = 0.0;
            waitingFor = null;
            switch (yielded)
            {
                case WaitForSeconds w:
                    resumeTime = Time.now + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    resumeTime = Time.now + w.seconds;
                    break;
                case Coroutine other:
                    waitingFor = other;
                    break;
                case IEnumerator nested:
                    waitingFor = Begin(owner, nested, null);
                    break;
            }
        }

        /// <summary>After the Updates: every coroutine whose wait is over runs to its next yield.</summary>
        internal static void AdvanceAll()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (!OwnerActive(c.owner))
                {
                    c.done = true;
                    continue;
                }
                if (Time.frameCount < c.resumeFrame || Time.now + 1e-6 < c.resumeTime || (c.waitingFor != null && !c.waitingFor.done))
                {
                    continue;
                }
                c.Step();
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running)
            {
                if (match(c))
                {
                    c.done = true;
                }
            }
        }

        /// <summary>Stops the coroutines whose object is no longer active.</summary>
        internal static void StopInactive()
        {
            StopWhere(c => !OwnerActive(c.owner));
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }
}
