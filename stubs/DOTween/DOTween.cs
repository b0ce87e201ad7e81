// Stand-in for DOTween's DOTween class: its settings and the hidden runner that advances every tween by
// Time.deltaTime each Update of the player loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        Default,
        ErrorsOnly,
    }

    public static class DOTween
    {
        // In safe mode a tween that fails (its target destroyed, a callback throwing) is killed and logged
        // instead of breaking the frame.
        static bool useSafeMode = true;
        static LogBehaviour logBehaviour = LogBehaviour.Default;

        static TweenRunner runner;
        static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween()
        {
            UnityEngine.StandIn.Player.Resetting += () => tweens.Clear();
        }

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
            if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
            if (DOTween.logBehaviour != LogBehaviour.ErrorsOnly) Debug.Log("DOTween initialized");
            EnsureRunner();
        }

        internal static void Add(Tweener t)
        {
            EnsureRunner();
            tweens.Add(t);
        }

        static void EnsureRunner()
        {
            if (runner != null) return;
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TweenRunner>();
        }

        internal static void Step(float dt)
        {
            // Tweens added by a callback start in the next frame.
            Tweener[] current = tweens.ToArray();
            foreach (Tweener t in current)
            {
                bool done;
                try
                {
                    done = t.Advance(dt);
                }
                catch (System.Exception e)
                {
                    if (!useSafeMode) throw;
                    Debug.LogError("DOTween: a tween failed and was killed: " + e.Message);
                    done = true;
                }
                if (done) tweens.Remove(t);
            }
        }
    }

    class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
