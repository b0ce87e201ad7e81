using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On a product's enlarged view: it stays open while the pointer is on it (EnterIn) or on the tile
/// that opened it (EnterInTip, set by MouseEnterOrExit), and closes half a second after both are
/// left.
/// </summary>
public class BigShowEnterOrExit : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool EnterIn;
    public bool EnterInTip;

    public void OnPointerEnter(PointerEventData eventData)
    {
        EnterIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        EnterIn = false;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitClose());
        }
    }

    IEnumerator WaitClose()
    {
        yield return new WaitForSeconds(0.5f);
        if (!EnterIn && !EnterInTip)
        {
            gameObject.SetActive(false);
        }
    }
}
