using UnityEngine;

/// <summary>
/// Base for every phone panel; MobileUIManager finds these by concrete type and calls Init once.
/// </summary>
public class MobileUIBase : MonoBehaviour
{
    public string JsonValue
    {
        get; set;
    }

    public virtual void Init()
    {
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
