/*
 * One page button in a pager: clicking a numbered page asks PageContentManger to highlight it,
 * while the "..." entry shows its mask and opens JumpPanel at the mouse so the user can enter a
 * page number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPage : MonoBehaviour
{
    private Image image;
    /// <summary>
    /// Found once from the child named "Mask", then cached.
    /// </summary>
    public Image GetImage
    {
        get {
            if (image == null)
                image = transform.Find("Mask").GetComponent<Image>();
            return image;
        }
        private set {
            image = value;
        }
    }

    private Text text;
    public Text GetText
    {
        get {
            if (text == null)
                text = transform.Find("Text").GetComponent<Text>();
            return text;
        }
        set { 
            text = value;
        }
    }

    void Start()
    {
        EventTriggerListener.Get(this.gameObject).onClick = ClickBack;
    }
    UIPage currentGame;
    void ClickBack(GameObject go)
    {
        // The label is read from the second child, not through GetText.
        string tempText = transform.GetChild(1).GetComponent<Text>().text;
        UIPage page = PageContentManger.Instance.FindUIPageWithText(tempText);
        currentGame = page;
        if (tempText.Equals("..."))
        {
            GetImage.gameObject.SetActive(true);
            UIManger.Instance.OpenPanel<JumpPanel>().SetPosition(Input.mousePosition);
            UIManger.Instance.OpenPanel<JumpPanel>().Open(callback,PageContentManger.Instance.maxPageIndex);
            return;
        }

        if (page)
        {
            PageContentManger.Instance.ActivatUIPageImage(this.gameObject);
        }
    }

    /// <summary>
    /// JumpPanel result: zero or below hides the mask of the page found at click time; a positive
    /// index is passed as text to UpdateJumpNumber.
    /// </summary>
    void callback(int index)
    {
        if (index <= 0)
        {
            currentGame.GetImage.gameObject.SetActive(false); return; 
        }
        PageContentManger.Instance.UpdateJumpNumber(index.ToString());
    }

}
