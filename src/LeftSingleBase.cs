using UnityEngine;

/// <summary>
/// Base of the views that replace the product list inside the left menu (the AI room view);
/// LeftMenuManger finds them by concrete type and calls Init once.
/// </summary>
public class LeftSingleBase : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
