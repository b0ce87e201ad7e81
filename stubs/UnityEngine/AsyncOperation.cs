// Stand-in for the Unity engine: AsyncOperation (base of scene loads, web requests, asset bundle loads) and ResourceRequest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        internal bool m_IsDone;
        internal float m_Progress;
        Action<AsyncOperation> m_Completed;

        public AsyncOperation()
        {
            allowSceneActivation = true;
            lock (s_Pending) s_Pending.Add(this);
        }

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : m_Progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; }

        // Raised on the main thread when the operation completes; added after completion, it runs at once.
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        // Subclasses: the player loop calls this once a frame on the main thread until the operation is done.
        protected internal virtual void Update() { }

        protected internal void SetProgress(float value) { m_Progress = value; }

        // Marks the operation done and raises completed. Main thread only (from a worker: StandIn.Player.Post).
        protected internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            if (c != null)
            {
                try { c(this); } catch (Exception e) { Engine.LogException(e); }
            }
        }

        internal static void UpdateAll()
        {
            AsyncOperation[] ops;
            lock (s_Pending) ops = s_Pending.ToArray();
            foreach (AsyncOperation op in ops)
            {
                if (!op.m_IsDone)
                {
                    try { op.Update(); } catch (Exception e) { Engine.LogException(e); }
                }
                if (op.m_IsDone) lock (s_Pending) s_Pending.Remove(op);
            }
        }

        internal static void ClearAll() { lock (s_Pending) s_Pending.Clear(); }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
}
