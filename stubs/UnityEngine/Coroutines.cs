// Stand-in for the Unity engine: coroutines and yield instructions, with the scheduler the player loop drives.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal bool m_Stepping;
        internal Coroutines.Wait m_Wait;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal AsyncOperation m_Operation;
        internal Coroutine m_Child;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntilTime = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) m_WaitUntilTime = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    // The scheduler: each running coroutine waits for one of the frame's phases.
    internal static class Coroutines
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Child, Operation }

        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            owner.m_Coroutines.Add(co);
            s_All.Add(co);
            Step(co);
            return co;
        }

        // Runs the routine up to its next yield and decides what it waits for.
        static void Step(Coroutine co)
        {
            if (co.m_Done) return;
            bool more;
            co.m_Stepping = true;
            try
            {
                more = co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                more = false;
            }
            co.m_Stepping = false;
            if (co.m_Done) return;
            if (!more) { Finish(co); return; }
            Yield(co, co.m_Routine.Current);
        }

        static void Yield(Coroutine co, object y)
        {
            co.m_Wait = Wait.NextFrame;
            co.m_ResumeFrame = Time.frameCount + 1;
            co.m_Operation = null;
            co.m_Child = null;
            if (y == null) return;
            if (y is WaitForSeconds) { co.m_Wait = Wait.Seconds; co.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds; return; }
            if (y is WaitForEndOfFrame) { co.m_Wait = Wait.EndOfFrame; return; }
            if (y is WaitForFixedUpdate) { co.m_Wait = Wait.FixedUpdate; return; }
            Coroutine child = y as Coroutine;
            if (child != null)
            {
                if (child.m_Done) return;
                co.m_Wait = Wait.Child;
                co.m_Child = child;
                child.m_Waiters.Add(co);
                return;
            }
            AsyncOperation op = y as AsyncOperation;
            if (op != null)
            {
                if (op.isDone) return;
                co.m_Wait = Wait.Operation;
                co.m_Operation = op;
                return;
            }
            IEnumerator nested = y as IEnumerator;
            if (nested != null)
            {
                Coroutine c = new Coroutine { m_Owner = co.m_Owner, m_Routine = nested };
                co.m_Owner.m_Coroutines.Add(c);
                s_All.Add(c);
                co.m_Wait = Wait.Child;
                co.m_Child = c;
                c.m_Waiters.Add(co);
                co.m_Stepping = true;
                Step(c);
                co.m_Stepping = false;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_All.Remove(co);
            co.m_Owner.m_Coroutines.Remove(co);
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w.m_Done || w.m_Child != co) continue;
                w.m_Child = null;
                // A nested routine that ended at its first step lets its caller go on next frame (no endless loop in one frame).
                if (w.m_Stepping) { w.m_Wait = Wait.NextFrame; w.m_ResumeFrame = Time.frameCount + 1; }
                else Step(w);
            }
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            if (owner.m_Coroutines.Count == 0) return;
            foreach (Coroutine co in owner.m_Coroutines.ToArray())
                if (!co.m_Done && which(co)) Kill(co);
        }

        static void Kill(Coroutine co)
        {
            co.m_Done = true;
            s_All.Remove(co);
            co.m_Owner.m_Coroutines.Remove(co);
            if (co.m_Child != null && !co.m_Child.m_Done && co.m_Child.m_Owner == co.m_Owner) Kill(co.m_Child);
            foreach (Coroutine w in co.m_Waiters)
                if (!w.m_Done && w.m_Child == co) { w.m_Child = null; w.m_Wait = Wait.NextFrame; w.m_ResumeFrame = Time.frameCount + 1; }
            co.m_Waiters.Clear();
        }

        // Resumes every coroutine whose wait of this phase is over.
        internal static void RunPhase(Wait phase)
        {
            if (s_All.Count == 0) return;
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                bool go;
                switch (co.m_Wait)
                {
                    case Wait.NextFrame: go = phase == Wait.NextFrame && Time.frameCount >= co.m_ResumeFrame; break;
                    case Wait.Seconds: go = phase == Wait.NextFrame && Time.frameCount >= co.m_ResumeFrame && Time.time >= co.m_ResumeTime; break;
                    case Wait.Operation: go = phase == Wait.NextFrame && co.m_Operation.isDone; break;
                    case Wait.EndOfFrame: go = phase == Wait.EndOfFrame; break;
                    case Wait.FixedUpdate: go = phase == Wait.FixedUpdate; break;
                    default: go = false; break;
                }
                if (go) Step(co);
            }
        }

        internal static void Clear() { s_All.Clear(); }
    }
}
