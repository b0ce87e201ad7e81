using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls the registered functions every frame with the frame time; lives across scene loads.
/// </summary>
public class Updater : MonoBehaviour
{
    static Updater instance;
    readonly List<Action<float>> funs = new List<Action<float>>();

    public static Updater Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Updater");
                instance = go.AddComponent<Updater>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    /// <summary>
    /// A function already registered is not added twice.
    /// </summary>
    public void AddFun(Action<float> fun)
    {
        if (fun != null && !funs.Contains(fun))
        {
            funs.Add(fun);
        }
    }

    public void RemoveFun(Action<float> fun)
    {
        funs.Remove(fun);
    }

    void Update()
    {
        // A copy, so a function may remove itself or add another while running.
        Action<float>[] current = funs.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            if (funs.Contains(current[i]))
            {
                current[i](Time.deltaTime);
            }
        }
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
