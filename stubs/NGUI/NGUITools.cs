// Stand-in for NGUI's NGUITools: adding a child object under a parent.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Instantiates the prefab (or makes an empty object when there is none) as a child of parent,
    /// with an identity local transform and the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject("GameObject");
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}
