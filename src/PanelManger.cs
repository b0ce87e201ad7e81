using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Panel helpers shared by the phone and PC views: whether the pointer is on the UI, loading a
/// panel prefab, and the record of which phone panel flow is showing.
/// </summary>
public static class PanelManger
{
    /// <summary>
    /// One entry per CombineInfo call: the panel type, its data and its step.
    /// </summary>
    public class PanelInfo
    {
        public int type;
        public object data;
        public int index;
    }

    public static readonly List<PanelInfo> infos = new List<PanelInfo>();

    /// <summary>
    /// The pointer, or any touch, is over a UI element.
    /// </summary>
    public static bool IsClickOnUGUI
    {
        get
        {
            EventSystem es = EventSystem.current;
            if (es == null)
            {
                return false;
            }
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (es.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                {
                    return true;
                }
            }
            return es.IsPointerOverGameObject();
        }
    }

    /// <summary>
    /// Instantiates the Resources prefab at path under MobileCanvas (PCCanvas on the PC).
    /// </summary>
    public static GameObject LoadPanel(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            return null;
        }
        GameObject canvas = GameObject.Find("MobileCanvas");
        if (canvas == null)
        {
            canvas = GameObject.Find("PCCanvas");
        }
        GameObject go = canvas != null ? UnityEngine.Object.Instantiate(prefab, canvas.transform) : UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        return go;
    }

    public static void CombineInfo(MobilePanelType type, object data, int index, Action callBack)
    {
        CombineInfo((int)type, data, index, callBack);
    }

    /// <summary>
    /// Records that a panel flow of this type reached step index (-1 when it has no steps), writes
    /// it to the diagnosis log and runs callBack.
    /// </summary>
    public static void CombineInfo(int type, object data, int index, Action callBack)
    {
        PanelInfo info = infos.Find(i => i.type == type);
        if (info == null)
        {
            info = new PanelInfo { type = type };
            infos.Add(info);
        }
        info.data = data;
        info.index = index;
        if (ShareMethods.shareMethods != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("PanelManger.CombineInfo type = " + type + " index = " + index, false);
        }
        if (callBack != null)
        {
            callBack();
        }
    }
}
