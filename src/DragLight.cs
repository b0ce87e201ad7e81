/*
 * Drag handlers for a light tile: a copy of the tile's image follows the pointer. A release
 * outside the tile's own list adds a light of that type at the release point. The 3D camera's drag
 * is turned off at begin and on again at end. lightData supplies the type, intensity type, default
 * brightness and colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 渲染灯光设置面板里的灯光拖拽块：拖进3D场景松开，就在松开的屏幕位置添加这种灯光
/// </summary>
public class DragLight : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public LightTypeData lightData;

    // 跟随指针的灯光图标
    private GameObject dragIcon;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // 拖灯时3D镜头不跟着转
        CUserInterface.userInterface.fnCancelDragEnabled_False();
        RenderDragLightPrefabNode node = GetComponent<RenderDragLightPrefabNode>();
        if (node != null && node.image != null)
        {
            // The copy is placed under transform.root, so it moves freely rather than with the
            // list, and it is destroyed on release.
            dragIcon = Instantiate(node.image.gameObject, transform.root);
            dragIcon.transform.position = eventData.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragIcon != null)
        {
            dragIcon.transform.position = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Camera drag is restored first, before any early return, so a cancelled drag never leaves
        // it off.
        CUserInterface.userInterface.fnCancelDragEnabled_True();
        if (dragIcon != null)
        {
            Destroy(dragIcon);
            dragIcon = null;
        }
        if (lightData == null)
        {
            return;
        }
        // 松开在灯光列表里视为取消
        if (eventData.pointerEnter != null && transform.parent != null && eventData.pointerEnter.transform.IsChildOf(transform.parent))
        {
            return;
        }
        // The new light takes its type's defaults and the release position "x_y" in screen pixels,
        // and CUserInterface receives it as JSON.
        AddLightDto addLight = new AddLightDto();
        addLight.LightType = lightData.LightType;
        addLight.intensityType = lightData.intensityType;
        addLight.brightness = lightData.DefaultLight;
        addLight.color = lightData.DefaultColor;
        addLight.pos = eventData.position.x + "_" + eventData.position.y;
        CUserInterface.userInterface.fnAddLight(LitJson.JsonMapper.ToJson(addLight));
    }
}
