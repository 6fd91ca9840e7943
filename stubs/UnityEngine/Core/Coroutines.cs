// Stand-in for Unity's coroutine scheduler and yield instructions, and MonoBehaviour.Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();   // nested IEnumerators, innermost on top
        internal object waitFor;
        internal double resumeAt;
        internal long yieldedIn;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();

        // Runs the routine up to its first yield at once, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // Unity refuses with an error to start a coroutine when the owner's GameObject is
            // inactive. This stub starts it anyway and runs it to its first yield, and the next
            // coroutine step then ends it.
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner)) c.done = true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, EngineLoop.now + time));

        // Once a frame, after Update: resume every coroutine whose wait is over (never in the frame it yielded).
        internal static void Step()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.yieldedIn < EngineLoop.frame && Ready(c)) Advance(c);
            }
            running.RemoveAll(c => c.done);

            foreach (var i in invokes.FindAll(i => i.time <= EngineLoop.now + 1e-6))
            {
                invokes.Remove(i);
                // A method name that matches no method does nothing here, where Unity logs an
                // error for the failed Invoke.
                if (i.owner) EngineLoop.Send(i.owner, i.method);
            }
        }

        static bool Ready(Coroutine c) => Ready(c, c.waitFor);

        static bool Ready(Coroutine c, object waitFor)
        {
            try
            {
                switch (waitFor)
                {
                    case WaitForSeconds _: return EngineLoop.now >= c.resumeAt - 1e-6;
                    case WaitUntil w: return w.predicate();
                    case Coroutine inner: return inner.done;
                    default: return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return false;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.stack.Clear();
                }
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                // A WaitUntil (in Unity a nested CustomYieldInstruction) whose condition already holds does not wait.
                if (top.Current is WaitUntil until && Ready(c, until)) continue;
                c.waitFor = top.Current;
                c.yieldedIn = EngineLoop.frame;
                if (c.waitFor is WaitForSeconds s) c.resumeAt = EngineLoop.now + s.seconds;
                return;
            }
        }
    }
}
