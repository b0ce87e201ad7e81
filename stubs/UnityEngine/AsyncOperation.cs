// Stand-in for the Unity engine: AsyncOperation (base of scene loads, web requests, asset bundle loads) and ResourceRequest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        internal bool m_IsDone;

        public AsyncOperation()
        {
            allowSceneActivation = true;
            lock (s_Pending) s_Pending.Add(this);
        }

        public bool isDone { get { return m_IsDone; } }
        public bool allowSceneActivation { get; set; }

        // Subclasses: the player loop calls this once a frame on the main thread until the operation is done.
        protected internal virtual void Update() { }

        // Marks the operation done. Main thread only (from a worker: StandIn.Player.Post).
        protected internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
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
}
