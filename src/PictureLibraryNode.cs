/*
 * One thumbnail cell in a picture list. Clicking button reports the cell's GameObject through
 * CallBack. Clicking selectBtn flips State, which swaps maskImage between DefualtSprite and
 * selectSprite and reports the new value through SelectCallBack. Hovering shows ShowBigTip only
 * while neither LoadingImage nor the select button is visible.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PictureLibraryNode
    : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public int index;

    public int type;

    public string guid;

    public int cloudRenderID;

    public string roomgGUid;

    public string soltionGuid;

    public Action<GameObject> CallBack;

    public Action<GameObject, bool> SelectCallBack;

    public GameObject LoadingImage;

    public GameObject ShowBigTip;

    public Image ImageShow;

    public Image maskImage;

    public Button button;

    public Button selectBtn;

    public Sprite DefualtSprite;

    public Sprite selectSprite;

    public string imagePath;

    public bool isMainImage;

    public Text ShowType;

    private bool state;
    public bool State
    {
        get
        {
            return state;
        }
        private set
        {
            // Setting the same value does nothing, so the sprite changes only on a real flip;
            // since state starts false, an initial set to false leaves maskImage's sprite as it
            // was.
            if (state == value)
            {
                return;
            }

            state = value;

            if (!value)
            {
                maskImage.sprite = DefualtSprite;
            }
            else
            {
                maskImage.sprite = selectSprite;
            }
        }
    }

    public void SelectImageState(bool flag)
    {
        // Non-main cells show or hide the select button and drop back to unselected; a main image
        // never shows it and keeps its state.
        if (!isMainImage)
        {
            selectBtn.gameObject.SetActive(flag);
            State = false;
        }
        else
        {
            selectBtn.gameObject.SetActive(false);
        }
    }
   

    void Start()
    {
        button.onClick.AddListener(() =>
        {
            if (CallBack != null)
            {
                CallBack.Invoke(this.gameObject);
            }
        });

        selectBtn.onClick.AddListener(() =>
        {
             this.State = !this.State;

            if (SelectCallBack != null)
            {
                SelectCallBack.Invoke(this.gameObject, State);
            }
        });



        // Starts with selection hidden, which also lets OnPointerEnter show the tip once loading
        // ends.
        SelectImageState(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!LoadingImage.activeSelf && !selectBtn.gameObject.activeSelf)
        {
            ShowBigTip.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ShowBigTip.SetActive(false);
    }
}
