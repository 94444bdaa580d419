// Stand-in for the Unity engine: coroutines and the yield instructions, resumed by the frame loop (Engine.Step).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running routine. What it waits for decides when Engine.Step resumes it.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Operation,
        }

        static readonly List<Coroutine> running = new List<Coroutine>();

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly List<Coroutine> waiters = new List<Coroutine>();
        Wait _wait;
        int _frame;
        float _until;
        AsyncOperation _operation;
        Coroutine _nested;
        bool _done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            running.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            Finish(false);
        }

        void Finish(bool resumeWaiters)
        {
            if (_done)
            {
                return;
            }
            _done = true;
            if (_nested != null)
            {
                _nested.Finish(false);
            }
            owner.coroutines.Remove(this);
            running.Remove(this);
            if (resumeWaiters)
            {
                foreach (Coroutine w in waiters.ToArray())
                {
                    w.Advance();
                }
            }
            waiters.Clear();
        }

        /// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
        void Advance()
        {
            while (!_done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    Finish(false);
                    return;
                }
                if (_done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(true);
                    return;
                }
                object current = routine.Current;
                _nested = null;
                if (current is IEnumerator)
                {
                    // A nested routine belongs to this one: stopping this one stops it too.
                    _nested = Start(owner, (IEnumerator)current);
                    current = _nested;
                }
                if (current is Coroutine)
                {
                    Coroutine inner = (Coroutine)current;
                    if (inner._done)
                    {
                        continue;
                    }
                    _wait = Wait.Routine;
                    inner.waiters.Add(this);
                    return;
                }
                _frame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    _wait = Wait.Seconds;
                    _until = Time.time + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    _wait = Wait.EndOfFrame;
                    if (!Engine.InStep || Engine.AtEndOfFrame)
                    {
                        _frame++;
                    }
                }
                else if (current is AsyncOperation)
                {
                    _wait = Wait.Operation;
                    _operation = (AsyncOperation)current;
                }
                else
                {
                    _wait = Wait.NextFrame;
                }
                return;
            }
        }

        /// <summary>Resumes, in start order, the routines whose wait is over (endOfFrame: those waiting for the frame's end).</summary>
        internal static void ResumeAll(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c._done || c._wait == Wait.Routine)
                {
                    continue;
                }
                bool ready;
                if (endOfFrame)
                {
                    ready = c._wait == Wait.EndOfFrame && Time.frameCount >= c._frame;
                }
                else
                {
                    ready = (c._wait == Wait.NextFrame && Time.frameCount > c._frame)
                        || (c._wait == Wait.Seconds && Time.frameCount > c._frame && Time.time >= c._until)
                        || (c._wait == Wait.Operation && c._operation.isDone);
                }
                if (ready)
                {
                    c.Advance();
                }
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine c in running.ToArray())
            {
                c.Stop();
            }
            running.Clear();
        }
    }
}
