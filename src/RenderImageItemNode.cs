/*
 * Holds one light-package list item's image, label, toggle and assigned RenderLightPackage.
 */
using UnityEngine;
using UnityEngine.UI;

/// 渲染光源包-Item节点
public class RenderImageItemNode : MonoBehaviour
{
    public Image Image;
    public Text Text;
    public Toggle Toggle;

    /// <summary>
    /// 设置类型
    /// </summary>
    [HideInInspector]
    public RenderLightPackage renderlighType;
}
