using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs work on a worker thread and hands actions back to the main thread, where Update runs them.
/// The object lives in the current scene; initialized is cleared before a scene change so the next
/// call makes it again.
/// </summary>
public class Loom : MonoBehaviour
{
    public static bool initialized;
    public static int maxThreads = 8;
    static int numThreads;
    static Loom _current;
    static readonly List<Action> _actions = new List<Action>();
    readonly List<Action> _currentActions = new List<Action>();

    /// <summary>
    /// Must first run on the main thread, since it makes the scene object.
    /// </summary>
    public static void Initialize()
    {
        if (!initialized || _current == null)
        {
            initialized = true;
            GameObject go = new GameObject("Loom");
            _current = go.AddComponent<Loom>();
        }
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (_actions)
        {
            _actions.Add(action);
        }
    }

    /// <summary>
    /// Starts the action on a pool thread; waits while maxThreads are already busy.
    /// </summary>
    public static void RunAsync(Action a)
    {
        Initialize();
        while (numThreads >= maxThreads)
        {
            Thread.Sleep(1);
        }
        Interlocked.Increment(ref numThreads);
        ThreadPool.QueueUserWorkItem(RunAction, a);
    }

    static void RunAction(object action)
    {
        try
        {
            ((Action)action)();
        }
        catch (Exception e)
        {
            QueueOnMainThread(() => Debug.LogError("Loom: " + e));
        }
        finally
        {
            Interlocked.Decrement(ref numThreads);
        }
    }

    void Awake()
    {
        _current = this;
        initialized = true;
    }

    void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
            initialized = false;
        }
    }

    void Update()
    {
        lock (_actions)
        {
            _currentActions.Clear();
            _currentActions.AddRange(_actions);
            _actions.Clear();
        }
        for (int i = 0; i < _currentActions.Count; i++)
        {
            _currentActions[i]();
        }
    }
}
