/*
 * Pages through the active children of Content, PerNum per page, by moving Content vertically
 * PerScorll units per page. The previous and next buttons and the page input all route into
 * ChangePage. ChangePage recounts pages, clamps the request and updates the label, input text and
 * button states.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureLibraryPage : MonoBehaviour {
    public Button PreBtn;

    public Button NextBtn;

    public InputField input;
    public Text ShowPageText;

    public Transform Content;

    public GameObject nophoto;

    public int PerNum=6;

    public float PerScorll=457f;

    private int PageCount;

    private int PageIndex=1;



    public void Start()
    {
        PreBtn.onClick.AddListener(() => {
            PageIndex--;
            ChangePage(PageIndex);
        });

        NextBtn.onClick.AddListener(() => {
            PageIndex++;
            ChangePage(PageIndex);
        });
        // int.Parse throws on text that is not a whole number, such as an empty field.
        input.onEndEdit.AddListener((a) => {
            ChangePage(int.Parse(input.text));
        });
    }

    public void ChangePage(int index)
    {
        int Conut = 0;

        for(int i = 0; i < Content.childCount; i++)
        {
            if (Content.GetChild(i).gameObject.activeSelf)
            {
                Conut++;
            }
        }

        // Ceiling division: 13 active items with PerNum 6 give 2, plus 1 for the remainder, so 3
        // pages.
        PageCount = Conut / PerNum;

        if(Conut%PerNum>0)
        {
            PageCount++;
        }

        // With one page or none the pager hides itself; nophoto checks all children, active or
        // not, so inactive items still keep it hidden.
        if(PageCount<=1)
        {
            gameObject.SetActive(false);
            if (Content.childCount == 0)
            {
                nophoto.SetActive(true);
            }
            else
            {
                nophoto.SetActive(false);
            }
            return;
        }

        gameObject.SetActive(true);

        ShowPageText.text = "/" + PageCount + "页";

        // Out-of-range requests clamp: 1 or less goes to page 1, past the end goes to the last
        // page; page 3 with PerScorll 457 sets y to 914.
        if(index>1&&index< PageCount)
        {
            PageIndex = index;
            input.text = PageIndex.ToString();
            Content.localPosition = new Vector3(Content.localPosition.x, (index - 1) * PerScorll, Content.localPosition.z);
        }else if(index>= PageCount)
        {
            PageIndex = PageCount;
            input.text = PageIndex.ToString();
            Content.localPosition = new Vector3(Content.localPosition.x, (PageCount - 1) * PerScorll, Content.localPosition.z);
        }
        else
        {
            PageIndex = 1;
            input.text = PageIndex.ToString();
            Content.localPosition = new Vector3(Content.localPosition.x, 0, Content.localPosition.z);
        }

        if (PageIndex == 1)
        {
            PreBtn.interactable = false;
        }
        else
        {
            PreBtn.interactable = true;
        }

        if (PageIndex == PageCount)
        {
            NextBtn.interactable = false;
        }
        else
        {
            NextBtn.interactable = true;
        }

    }
}
