using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for objects that may be hidden or destroyed before the coroutine ends; lives
/// across scene loads.
/// </summary>
public class CoroutineRunner : MonoBehaviour
{
    static CoroutineRunner instance;

    public static CoroutineRunner Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("CoroutineRunner");
                instance = go.AddComponent<CoroutineRunner>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public Coroutine StartCoroutineRunner(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
    }

}
