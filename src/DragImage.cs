using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture that follows the pointer while a catalogue tile or a scheme is dragged. OnDragEnd
/// tells listeners (the AI-room lists) which product was dropped.
/// </summary>
public class DragImage : MonoBehaviour
{
    public static DragImage Instance { get; private set; }
    public event Action<int> OnDragEnd;
    public Image image;

    void Awake()
    {
        Instance = this;
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Show(Sprite sprite, Vector2 position)
    {
        if (image != null)
        {
            image.sprite = sprite;
        }
        transform.position = position;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void Move(Vector2 position)
    {
        transform.position = position;
    }

    /// <summary>
    /// Hides the picture; id is the dropped product, or 0 for a drop that is not a product.
    /// </summary>
    public void Hide(int id)
    {
        gameObject.SetActive(false);
        if (id != 0 && OnDragEnd != null)
        {
            OnDragEnd(id);
        }
    }
}
