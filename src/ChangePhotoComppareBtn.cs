/*
 * Press-and-hold compare: while the pointer is down, the photo shows
 * ChangePhotoPanel.Instance.PhotoTexture, and on release it gets back the texture it had at press
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangePhotoComppareBtn : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    float interval = 0.1f;
    bool isPointDown;
    float lastInvokeTime;
    Texture oldTexture;
    Texture newTexture;
    private void Update()
    {
        // Re-applies the old texture every 0.1 s while the pointer is held, overriding other
        // changes to the photo.
        if (isPointDown && Time.time - lastInvokeTime > interval)
        {
            lastInvokeTime = Time.time;
            ChangePhotoPanel.Instance.Photo.texture = oldTexture;           
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        isPointDown = true;
        lastInvokeTime = Time.time;
        oldTexture = ChangePhotoPanel.Instance.PhotoTexture;
        // Captured before the swap so that OnPointerUp can restore it.
        newTexture = ChangePhotoPanel.Instance.Photo.texture;
        ChangePhotoPanel.Instance.Photo.texture = oldTexture;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ChangePhotoPanel.Instance.Photo.texture = newTexture;
        isPointDown = false;
    }
}
