using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 灯光拖拽时显示节点
/// </summary>
public class RenderDragLightPrefabNode : MonoBehaviour
{
    /// <summary>
    /// 显示
    /// </summary>
    public GameObject item;
    /// <summary>
    /// 图片
    /// </summary>
    public Image image;
    /// <summary>
    /// 文本
    /// </summary>
    public Text text;
}
