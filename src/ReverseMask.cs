/*
 * Inverted UI masking. ReverseMask accepts raycasts only outside its own rect. ReverseMaskedImage
 * draws with a NotEqual stencil test so it renders where the enclosing masks have not written.
 * CusRenderlightNode swaps its selection icon for its buttons while hovered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
/// <summary>
/// 反向遮罩
/// </summary>
public class ReverseMask : Mask
{
	public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		// An inactive mask accepts every raycast instead of blocking.
		if (!isActiveAndEnabled)
			return true;

		return !RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
	}
}
/// <summary>
/// 反向遮罩
/// </summary>
public class ReverseMaskedImage : Image
{
	public override Material GetModifiedMaterial(Material baseMaterial)
	{
		var toUse = baseMaterial;

		// Recomputes the stencil depth only when the Graphic has flagged it dirty; a non-maskable
		// image gets 0, which leaves the material unchanged.
		if (m_ShouldRecalculateStencil)
		{
			var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
			m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
			m_ShouldRecalculateStencil = false;
		}

		var maskComponent = GetComponent<Mask>();
		if (m_StencilValue > 0)
		{
			if(maskComponent == null || !maskComponent.IsActive())
			{
				// Depth 2 gives a reference and read mask of 3; NotEqual with Keep draws only
				// where the stencil does not match. The previous mask material is removed before
				// being replaced.
				var maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
				StencilMaterial.Remove(m_MaskMaterial);
				m_MaskMaterial = maskMat;
				toUse = m_MaskMaterial;
			}
		}

		return toUse;
	}
}
public class CusRenderlightNode : MonoBehaviour ,IPointerEnterHandler, IPointerExitHandler
{
    public Text Text;
    public Toggle Toggle;
    public GameObject BtnPar;
    public GameObject SelectIcon;
    public Button EditBtn;
    public Button CopyBtn;
    public Button DeleteBtn;

    public void OnPointerEnter(PointerEventData eventData)
    {
        SelectIcon.SetActive(false);
        BtnPar.SetActive(true);
    }

    /// <summary>
    /// After the pointer leaves, the selection icon returns only if the toggle is on.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        BtnPar.SetActive(false);
        if (Toggle.isOn)
        {
            SelectIcon.SetActive(true);
        }
    }
}
