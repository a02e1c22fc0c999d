// Stand-in for Unity (UnityEngine): coroutines — YieldInstruction, WaitForSeconds, CustomYieldInstruction, AsyncOperation, Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Resumes once this much game time (scaled) has passed, never in the same frame.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Resumes when keepWaiting turns false (checked at once, then every frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    /// <summary>Resumes when isDone (checked at once, then every frame).</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is true here unless a subclass overrides it, so a coroutine that yields a plain
        /// AsyncOperation goes on at once; Unity's reports whether the real operation has finished.
        /// </summary>
        public virtual bool isDone => true;
    }

    /// <summary>A running routine; yielding it resumes the caller when it has ended.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Custom, Async, Inner }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Wait kind;
        internal object target;
        internal int resumeFrame;
        internal double resumeAt;
        internal List<Coroutine> waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    internal static class CoroutineRunner
    {
        static List<Coroutine> _all;

        static List<Coroutine> All => _all ??= new List<Coroutine>();

        internal static void Clear() => _all = null;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (IsDead(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            All.Add(co);
            Advance(co);
            return co;
        }

        // A coroutine ends with its object (destroyed or inactive); a MonoBehaviour made with new has none.
        static bool IsDead(MonoBehaviour owner)
        {
            GameObject go = owner._go;
            return owner.destroyed || (!(go is null) && (go.destroyed || !go.activeInHierarchy));
        }

        // Runs the routine up to its next wait that is not already over.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                try
                {
                    if (!co.routine.MoveNext())
                    {
                        End(co, true);
                        return;
                    }
                    if (co.done)
                        return;
                    object y = co.target = co.routine.Current;
                    co.kind = Coroutine.Wait.Frame;
                    co.resumeFrame = Host.frame + 1;
                    if (y is CustomYieldInstruction custom)
                    {
                        if (!custom.keepWaiting)
                            continue;
                        co.kind = Coroutine.Wait.Custom;
                    }
                    else if (y is AsyncOperation op)
                    {
                        if (op.isDone)
                            continue;
                        co.kind = Coroutine.Wait.Async;
                    }
                    else if (y is WaitForSeconds w)
                    {
                        co.kind = Coroutine.Wait.Seconds;
                        co.resumeAt = Host.gameTime + w.seconds;
                    }
                    else
                    {
                        Coroutine inner = y is IEnumerator nested ? Start(co.owner, nested) : y as Coroutine;
                        // One that has already ended resumes the caller next frame.
                        if (inner != null && !inner.done)
                        {
                            co.kind = Coroutine.Wait.Inner;
                            co.target = inner;
                            (inner.waiters ??= new List<Coroutine>()).Add(co);
                        }
                    }
                    return;
                }
                catch (Exception e)
                {
                    Life.LogException(e);
                    End(co, false);
                    return;
                }
            }
        }

        // One that ran to its end resumes its waiters at once; a stopped one, next frame.
        static void End(Coroutine co, bool finished)
        {
            co.done = true;
            List<Coroutine> waiters = co.waiters;
            co.waiters = null;
            foreach (Coroutine w in waiters ?? new List<Coroutine>())
            {
                if (w.done || !ReferenceEquals(w.target, co))
                    continue;
                if (finished)
                    Advance(w);
                else
                {
                    w.kind = Coroutine.Wait.Frame;
                    w.resumeFrame = Host.frame + 1;
                }
            }
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in All.ToArray())
            {
                if (!co.done && match(co))
                    End(co, false);
            }
        }

        internal static void StopDead() => StopWhere(co => IsDead(co.owner));

        /// <summary>Once per frame, after Update: resumes every coroutine whose wait is over.</summary>
        internal static void Tick()
        {
            StopDead();
            foreach (Coroutine co in All.ToArray())
            {
                bool ready = false;
                try
                {
                    switch (co.done ? Coroutine.Wait.Inner : co.kind)
                    {
                        case Coroutine.Wait.Frame:
                            ready = Host.frame >= co.resumeFrame;
                            break;
                        case Coroutine.Wait.Seconds:
                            ready = Host.frame >= co.resumeFrame && Host.gameTime >= co.resumeAt - 1e-5;
                            break;
                        case Coroutine.Wait.Custom:
                            ready = !((CustomYieldInstruction)co.target).keepWaiting;
                            break;
                        case Coroutine.Wait.Async:
                            ready = ((AsyncOperation)co.target).isDone;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Life.LogException(e);
                    End(co, false);
                }
                if (ready)
                    Advance(co);
            }
            All.RemoveAll(c => c.done);
        }
    }
}
