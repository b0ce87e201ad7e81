/*
 * Defines logging wrappers around Unity's Debug calls that compile only in builds defining
 * VERBOSE. Elsewhere, calls to them and their argument expressions are removed entirely.
 */
using UnityEngine;

using System.Diagnostics;
using Debug = UnityEngine.Debug;

public static class DebugEx
{
    [Conditional("VERBOSE")]
    public static void Log(object message, Object obj = null)
    {
        Debug.Log(message, obj);
    }

    [Conditional("VERBOSE")]
    public static void LogWarning(object message, Object obj = null)
    {
        Debug.LogWarning(message, obj);
    }

    [Conditional("VERBOSE")]
    public static void LogError(object message, Object obj = null)
    {
        Debug.LogError(message, obj);
    }
}
