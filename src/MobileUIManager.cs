using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI监听
/// </summary>
public class MobileUIManager : MonoBehaviour
{
    /// <summary>
    /// 所有管理
    /// </summary>
    private MobileUIBase[] mobileUIBase;
    private static MobileUIManager _instance;
    private Dictionary<System.Type, MobileUIBase> dict = new Dictionary<Type, MobileUIBase>();
    private List<MobileUIBase> _listPop = new List<MobileUIBase>();
    public static MobileUIManager Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // A second manager destroys its own object and leaves _instance pointing at the
        // existing manager.
        if (MobileUIManager.Instance != null)
        {
            GameObject.DestroyImmediate(gameObject);
            return;
        }
        _instance = this;
    }
    void Start()
    {
        mobileUIBase = transform.GetComponentsInChildren<MobileUIBase>(true);
        for (int i = 0; i < mobileUIBase.Length; i++)
        {
            // Keyed by concrete type, so two windows of the same class under this object make Add
            // throw.
            dict.Add(mobileUIBase[i].GetType(), mobileUIBase[i]);
            mobileUIBase[i].Init();
        }
    }
    /// <summary>
    /// 传入UI基类子类类型
    /// </summary>
    /// <typeparam name="T">窗口基类子类类型</typeparam>
    /// <returns></returns>
    public static T GetWindow<T>() where T : MobileUIBase
    {
        // Throws if no window of type T was registered, or if called before Start has filled the
        // dictionary.
        return MobileUIManager._instance.dict[typeof(T)] as T;
    }

}
