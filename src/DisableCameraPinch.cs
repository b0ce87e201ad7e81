/*
 * Disables camera pinch gestures and sets the shared IsScrollProduct flag while the pointer is
 * over this UI element. Leaving the element restores both and hides the BigShow panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DisableCameraPinch : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject BigShow;

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShareMethods.shareMethods.IsScrollProduct = true;
        // The pinch recognizer is toggled only when the 3D camera exists and is active, so the
        // flag can change without touching the camera.
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.gameObject.activeSelf)
        {
            GlobalObject.camera3D.GetComponent<PinchRecognizer>().enabled = false;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ShareMethods.shareMethods.IsScrollProduct = false;
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.gameObject.activeSelf)
        {
            GlobalObject.camera3D.GetComponent<PinchRecognizer>().enabled = true;
        }

        // BigShow's EnterIn is cleared before it is deactivated, so the panel hides in a known
        // state.
        if (BigShow != null && BigShow.activeSelf)
        {
            BigShow.GetComponent<BigShowEnterOrExit>().EnterIn = false;
            BigShow.SetActive(false);
        }
    }
}
