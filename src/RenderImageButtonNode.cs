/*
 * Holds the references for one image entry. When its button is clicked it reports its own index
 * through CallBack, if a handler is set; the other public fields are filled by other code.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RenderImageButtonNode : MonoBehaviour
{
    public Action<int> CallBack;
    public Action<int, bool> SelectCallBack;
    public int index;
    public GameObject item;
    public Image ImageShow;
    public GameObject Loading;
    public Button button;
    public Text timerText;
    public Text nameText;
    public Sprite defautSprite;
    public Sprite selectSprite;
    public GameObject panoalert;

    void Start()
    {
        // Overwrites any inspector value of item with this object when Start runs.
        item = transform.gameObject;
        button.onClick.AddListener(() =>
        {
            if (CallBack != null)
            {
                CallBack(index);
            }
        });
    }
}
