// Stand-in for Unity's engine (not the real UnityEngine): coroutines and what they may yield.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

// Waits that much game time.
public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// The host has no other clock than game time, so this counts that too.
public class WaitForSecondsRealtime : WaitForSeconds
{
    public WaitForSecondsRealtime(float seconds) : base(seconds)
    {
    }
}

// yield null waits a frame, WaitForSeconds game time, a Coroutine or IEnumerator its end; it stops with its object.
public sealed class Coroutine
{
    internal static readonly List<Coroutine> running = new();

    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string methodName;
    private bool done;
    private int resumeFrame;
    private double resumeTime;
    private Coroutine waitingFor;

    private Coroutine()
    {
    }

    internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string methodName)
    {
        if (routine == null)
        {
            throw new NullReferenceException("routine is null");
        }
        if (!Active(owner))
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        Coroutine c = new() { owner = owner, routine = routine, methodName = methodName };
        running.Add(c);
        c.Step();
        return c;
    }

    private static bool Active(MonoBehaviour owner) => owner != null && owner.gameObject != null && owner.gameObject.activeInHierarchy;

    // Runs up to the next yield and notes what to wait for.
    private void Step()
    {
        bool more = false;
        try
        {
            more = routine.MoveNext();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        if (!more || done)
        {
            if (!done)
            {
                done = true;
                // Those waiting for it go on in the same frame.
                foreach (Coroutine c in running.ToArray().Where(c => c.waitingFor == this && !c.done && Active(c.owner)))
                {
                    c.Step();
                }
            }
            return;
        }
        object yielded = routine.Current;
        resumeFrame = Time.frameCount + 1;
        resumeTime = yielded is WaitForSeconds w ? Time.now + w.seconds : 0.0;
        waitingFor = yielded as Coroutine ?? (yielded is IEnumerator nested ? Begin(owner, nested, null) : null);
    }

    // After the Updates: each coroutine whose wait is over runs to its next yield.
    internal static void AdvanceAll()
    {
        foreach (Coroutine c in running.ToArray())
        {
            if (!c.done && !Active(c.owner))
            {
                c.done = true;
            }
            else if (!c.done && Time.frameCount >= c.resumeFrame && Time.now + 1e-6 >= c.resumeTime && (c.waitingFor == null || c.waitingFor.done))
            {
                c.Step();
            }
        }
        running.RemoveAll(c => c.done);
    }

    internal static void StopWhere(Predicate<Coroutine> match) => running.FindAll(match).ForEach(c => c.done = true);

    // Stops the coroutines whose object is no longer active.
    internal static void StopInactive() => StopWhere(c => !Active(c.owner));
}
