/*
 * Drives one material tile in a picker. Hovering shows a tip and a favourite toggle, and hovering
 * the tip shows an enlarged preview. Dragging shows a floating copy of the tile's sprite while
 * camera orbit rotation is paused. Dropping turns rotation back on and applies the tile by calling
 * onTapFurniture and then the tile's own click handler. The favourite flag lives in spriteSet:
 * SpriteSet writes it directly along with the icon, while FavrioutState changes it only after
 * ZFTools reports success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangeMatItem : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    public Button ClickBtn;
    public Image Image;
    public Image LogoImage;
    public Text NameText;
    [HideInInspector]
    public int ID;
    public GameObject Tip;
    public Transform Anc;
    public Button Fav;
    public Sprite favrioutSprite, unFavrioutSprite;
    public Image DragImage;
    public Action<Sprite, Sprite, string,string> setBigSHow;
    public GameObject BigShowObj;

    /// <summary>
    /// 收藏图标
    /// </summary>
    public bool FavrioutState
    {
        get { return spriteSet; }
        // Toggling sends the new state for ID to ZFTools, and nothing changes locally unless its
        // callback passes true; setting an unchanged value returns without a call.
        private set
        {
            if (value == spriteSet) return;
            ZFTools.SetFavrioutState(ID, value, (n) =>
            {
                if (n)
                {
                    SpriteSet = value;
                    // When an item is unfavourited while the favourites panel is open, the page
                    // controller gets its current index back. If this item was the only child left
                    // on its page, the controller moves back one page instead.
                    if (!value && UIBaseManger.GetWindow<ChangeMatPanel>().FavPanel.activeSelf)
                    {
                        int index = UIBaseManger.GetWindow<ChangeMatPanel>().FavPageCrl.PageIndex;
                        if (transform.parent.childCount > 1)
                        {
                            UIBaseManger.GetWindow<ChangeMatPanel>().FavPageCrl.PageIndex = index;
                        }
                        else
                        {
                            UIBaseManger.GetWindow<ChangeMatPanel>().FavPageCrl.PageIndex--;
                        }
                    }
                }
                else return;
            }, 6);
        }
    }

    bool spriteSet;
    public bool SpriteSet
    {
        get { return spriteSet; }
        // Sets the flag and the icon with no server call.
        set
        {
            spriteSet = value;
            Fav.transform.GetComponent<Image>().sprite = value ? favrioutSprite : unFavrioutSprite;
        }
    }

    public void Start()
    {
        EventTriggerListener.Get(Tip).onEnter += (go) =>
        {
            if (setBigSHow !=null)
                setBigSHow(Image.sprite, LogoImage.sprite, NameText.text, string.Empty);
            BigShowObj.transform.position = Anc.position;
            BigShowObj.SetActive(true);
        };
        EventTriggerListener.Get(Tip).onExit += (go) =>
        {
            if (setBigSHow != null)
                setBigSHow(null, null, string.Empty, string.Empty);
            BigShowObj.SetActive(false);
        };
        Fav.onClick.AddListener(() => FavrioutState = !FavrioutState);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Tip.SetActive(true);
        Fav.gameObject.SetActive(true);
        // The logo is toggled only when it has a sprite; an empty logo is left as it is.
        if (LogoImage.sprite != null)
        {
            LogoImage.gameObject.SetActive(false);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tip.SetActive(false);
        Fav.gameObject.SetActive(false);
        if (LogoImage.sprite != null)
        {
            LogoImage.gameObject.SetActive(true);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (DragImage != null)
        {
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
            DragImage.sprite = Image.sprite;
            DragImage.gameObject.SetActive(true);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (DragImage != null)
        {
            DragImage.transform.position = Input.mousePosition;
        }
    }

    /// <summary>
    /// Dropping applies the tile only when a drag image exists, matching the begin-drag guard that
    /// paused rotation.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (DragImage != null)
        {
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
            DragImage.gameObject.SetActive(false);
            EditSculptureFurredCeiling.Instance.onTapFurniture();
            ClickBtn.onClick.Invoke();
        }
    }
}
