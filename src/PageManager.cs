/*
 * Drives a numbered page bar with previous/next arrows, a first-page button, a window of numbered
 * buttons around the current page with ellipsis dots on either side, a last-page button, and a
 * jump field with a confirm button. RefreshPageState stores the page count and the page-change
 * callback, then lays the bar out for page 1. Start wires every control so that it moves
 * CurrentIndex and passes the new page to ChangePage. SetPageControllerState redraws the arrows,
 * labels and dots from CurrentIndex and PageCount, and is the only method that does so after a
 * move. ResetPageControllerState puts every control back to a default many-page layout and zeroes
 * the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public class PageManager : MonoBehaviour
{
    public Button nextBtn;
    public Button preBtn;
    public Button FirstBtn;
    public GameObject Dot1;
    public Button CurrentPreBtn;
    public Button CurrentBtn;
    public Button CurrentNextBtn;
    public GameObject Dot2;
    public Button LastestBtn;
    public Text CurrentPreText;
    public Text CurrentText;
    public Text CurrentNextText;
    public Text LastestText;
    public InputField jumpPageField;
    public Button ConfirmBtn;
    [HideInInspector]
    public int CurrentIndex = 1;
    /// <summary>
    /// Total number of pages, set by RefreshPageState and zeroed by ResetPageControllerState; the
    /// last-page and jump handlers clamp to it.
    /// </summary>
    private int PageCount;
    /// <summary>
    /// Receives the 1-based page to show. The handlers call it without a null check, so
    /// RefreshPageState must run before any control is clicked.
    /// </summary>
    public Action<int> ChangePage;

    public void RefreshPageState(int pageIndex, Action<int> changePage)
    {
        // Unity's overloaded equality makes this true once the component has been destroyed, so a
        // late call on a dead page bar does nothing.
        if (this == null) return;
        PageCount = pageIndex;
        ChangePage = changePage;
        CurrentIndex = 1;
        // A fresh layout always starts on page 1, so nothing to its left (first button, left dots,
        // previous number) is ever shown here.
        FirstBtn.gameObject.SetActive(false);
        Dot1.SetActive(false);
        CurrentPreBtn.gameObject.SetActive(false);
        // Layout by page count: 0 or 1 hides everything; 2 shows only the arrows; 3 shows the
        // numbered buttons and a last button labelled "3" with no gap dots; 4 or more adds the
        // right dots, so 7 pages gives a last button labelled "7" after the dots.
        switch (PageCount)
        {
            case 0:
            case 1:
                nextBtn.gameObject.SetActive(false);
                preBtn.gameObject.SetActive(false);
                CurrentBtn.gameObject.SetActive(false);
                CurrentNextBtn.gameObject.SetActive(false);
                LastestBtn.gameObject.SetActive(false);
                Dot2.SetActive(false);
                jumpPageField.gameObject.SetActive(false);
                break;
            case 2:
                nextBtn.gameObject.SetActive(true);
                preBtn.gameObject.SetActive(true);
                nextBtn.interactable = true;
                preBtn.interactable = false;
                CurrentBtn.gameObject.SetActive(false);
                CurrentNextBtn.gameObject.SetActive(false);
                LastestBtn.gameObject.SetActive(false);
                Dot2.SetActive(false);
                jumpPageField.gameObject.SetActive(false);
                break;
            case 3:
                nextBtn.gameObject.SetActive(true);
                preBtn.gameObject.SetActive(true);
                nextBtn.interactable = true;
                preBtn.interactable = false;
                CurrentBtn.gameObject.SetActive(true);
                CurrentNextBtn.gameObject.SetActive(true);
                LastestBtn.gameObject.SetActive(true);
                Dot2.SetActive(false);
                jumpPageField.gameObject.SetActive(true);
                LastestText.text = "3";
                break;
            default:
                nextBtn.gameObject.SetActive(true);
                preBtn.gameObject.SetActive(true);
                nextBtn.interactable = true;
                preBtn.interactable = false;
                CurrentBtn.gameObject.SetActive(true);
                CurrentNextBtn.gameObject.SetActive(true);
                Dot2.SetActive(true);
                LastestBtn.gameObject.SetActive(true);
                jumpPageField.gameObject.SetActive(true);
                LastestText.text = PageCount.ToString();
                break;
        }
    }

    /// <summary>
    /// The arrow and neighbour handlers step CurrentIndex by one without range checks. Keeping it
    /// within 1..PageCount depends on SetPageControllerState disabling or hiding those buttons at
    /// the ends.
    /// </summary>
    public void Start()
    {
        nextBtn.onClick.AddListener(() =>
        {
            CurrentIndex++;
            ChangePage(CurrentIndex);
        });

        preBtn.onClick.AddListener(() =>
        {
            CurrentIndex--;
            ChangePage(CurrentIndex);
        });

        FirstBtn.onClick.AddListener(() =>
        {
            CurrentIndex = 1;
            ChangePage(CurrentIndex);
        });
        CurrentPreBtn.onClick.AddListener(() =>
        {
            CurrentIndex--;
            ChangePage(CurrentIndex);
        });
        CurrentNextBtn.onClick.AddListener(() =>
        {
            CurrentIndex++;
            ChangePage(CurrentIndex);
        });
        // Jumps straight to the final page; with PageCount 0 this would request page 0.
        LastestBtn.onClick.AddListener(() =>
        {
            CurrentIndex = PageCount;
            ChangePage(PageCount);
        });

        // Empty text is ignored, and entering the current page only hides the confirm button.
        // Values at or below 0 are rewritten to "1", and values above PageCount clamp to it. With
        // PageCount 5, typing 9 requests page 5, and typing -3 sets the text to "1" and requests
        // page 1. Typing 0 on page 1 still requests page 1, because 0 is not equal to
        // CurrentIndex.
        jumpPageField.onEndEdit.AddListener((a) =>
        {
            if (string.IsNullOrEmpty(jumpPageField.text))
            {
                return;
            }
            if (int.Parse(jumpPageField.text) == CurrentIndex)
            {
                ConfirmBtn.gameObject.SetActive(false);
                return;
            }
            if (int.Parse(jumpPageField.text) <= PageCount)
            {
                if (int.Parse(jumpPageField.text) <= 0)
                {
                    jumpPageField.text = "1";
                }
                CurrentIndex = int.Parse(jumpPageField.text);
                ChangePage(CurrentIndex);
            }
            else
            {
                CurrentIndex = PageCount;
                ChangePage(PageCount);
            }
            ConfirmBtn.gameObject.SetActive(false);
        });

        // Repeats the onEndEdit logic exactly, so a change to one handler should be mirrored in
        // the other.
        ConfirmBtn.onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(jumpPageField.text))
            {
                return;
            }
            if (int.Parse(jumpPageField.text) == CurrentIndex)
            {
                ConfirmBtn.gameObject.SetActive(false);
                return;
            }
            if (int.Parse(jumpPageField.text) <= PageCount)
            {
                if (int.Parse(jumpPageField.text) <= 0)
                {
                    jumpPageField.text = "1";
                }
                CurrentIndex = int.Parse(jumpPageField.text);
                ChangePage(CurrentIndex);
            }
            else
            {
                CurrentIndex = PageCount;
                ChangePage(PageCount);
            }
            ConfirmBtn.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Must be called after each page change for the bar to follow; the handlers in Start only
    /// update CurrentIndex and call ChangePage.
    /// </summary>
    public void SetPageControllerState()
    {
        if (this == null) return;
        // Page 1 is tested first, so a single-page bar gets next enabled and previous disabled.
        if (CurrentIndex == 1)
        {
            nextBtn.interactable = true;
            preBtn.interactable = false;
        }
        else if (CurrentIndex == PageCount)
        {
            nextBtn.interactable = false;
            preBtn.interactable = true;
        }
        else
        {
            nextBtn.interactable = true;
            preBtn.interactable = true;
        }
        // Writing the current page back into the jump field makes re-entering it hit the "same
        // page" branch of the jump handlers.
        jumpPageField.text = CurrentIndex.ToString();
        CurrentText.text = CurrentIndex.ToString();
        // Left side of the window: on page 2 the previous number is itself page 1; on page 3 the
        // first button and the "2" button touch, so no dots are needed; from page 4 on, dots
        // separate them. For example, page 5 shows first, dots and a "4" button.
        switch (CurrentIndex)
        {
            case 1:
                FirstBtn.gameObject.SetActive(false);
                Dot1.SetActive(false);
                CurrentPreBtn.gameObject.SetActive(false);
                break;
            case 2:
                FirstBtn.gameObject.SetActive(false);
                Dot1.SetActive(false);
                // With only two pages the arrows already cover both pages, so no numbered
                // neighbour is shown.
                if (PageCount == 2)
                {
                    CurrentPreBtn.gameObject.SetActive(false);
                }
                else
                {
                    CurrentPreBtn.gameObject.SetActive(true);
                    CurrentPreText.text = "1";
                }
                break;
            case 3:
                FirstBtn.gameObject.SetActive(true);
                Dot1.SetActive(false);
                CurrentPreBtn.gameObject.SetActive(true);
                CurrentPreText.text = "2";
                break;
            default:
                FirstBtn.gameObject.SetActive(true);
                Dot1.SetActive(true);
                CurrentPreBtn.gameObject.SetActive(true);
                CurrentPreText.text = (CurrentIndex - 1).ToString();
                break;
        }
        // Right side, chosen by how many pages remain after the current one. With PageCount 10,
        // page 10 (0 left) hides everything to the right; page 9 (1 left) shows "10" as the next
        // number with no last button; page 8 (2 left) shows "9" and last with no dots; page 6 (4
        // left) adds the dots.
        switch (PageCount - CurrentIndex)
        {
            case 0:
                CurrentNextBtn.gameObject.SetActive(false);
                LastestBtn.gameObject.SetActive(false);
                Dot2.SetActive(false);
                CurrentNextText.text = null;
                break;
            case 1:
                if (PageCount == 2)
                {
                    CurrentNextBtn.gameObject.SetActive(false);
                }
                else
                {
                    CurrentNextBtn.gameObject.SetActive(true);
                    CurrentNextText.text = (CurrentIndex + 1).ToString();
                }
                LastestBtn.gameObject.SetActive(false);
                Dot2.SetActive(false);
                break;
            case 2:
                CurrentNextBtn.gameObject.SetActive(true);
                LastestBtn.gameObject.SetActive(true);
                Dot2.SetActive(false);
                CurrentNextText.text = (CurrentIndex + 1).ToString();
                break;
            default:
                CurrentNextBtn.gameObject.SetActive(true);
                LastestBtn.gameObject.SetActive(true);
                Dot2.SetActive(true);
                CurrentNextText.text = (CurrentIndex + 1).ToString();
                break;
        }
    }

    /// <summary>
    /// Each reference is null-checked, which with Unity's equality also skips destroyed objects.
    /// The result is the layout RefreshPageState gives for four or more pages, with labels 1, 2 and
    /// an empty last label, but PageCount becomes 0 until the next refresh.
    /// </summary>
    public void ResetPageControllerState()
    {
        if (nextBtn != null && nextBtn.gameObject != null)
        {
            nextBtn.gameObject.SetActive(true);
            nextBtn.interactable = true;
        }
        if (preBtn != null && preBtn.gameObject != null)
        {
            preBtn.gameObject.SetActive(true);
            preBtn.interactable = false;
        }
        if (FirstBtn != null && FirstBtn.gameObject != null) { FirstBtn.gameObject.SetActive(false); }
        if (Dot1 != null)
        {
            Dot1.SetActive(false);
        }
        if (CurrentPreBtn != null && CurrentPreBtn.gameObject != null)
        {
            CurrentPreBtn.gameObject.SetActive(false);
        }
        if (CurrentBtn != null && CurrentBtn.gameObject != null)
        {
            CurrentBtn.gameObject.SetActive(true);
        }
        if (CurrentNextBtn != null && CurrentNextBtn.gameObject != null)
        {
            CurrentNextBtn.gameObject.SetActive(true);
        }
        if (LastestBtn != null && LastestBtn.gameObject != null)
        {
            LastestBtn.gameObject.SetActive(true);
        }
        if (Dot2 != null)
        {
            Dot2.SetActive(true);
        }
        if (jumpPageField != null && jumpPageField.gameObject != null)
        {
            jumpPageField.gameObject.SetActive(true);
        }
        if (ConfirmBtn != null && ConfirmBtn.gameObject != null)
        {
            ConfirmBtn.gameObject.SetActive(false);
        }
        if (CurrentPreText != null)
        {
            CurrentPreText.text = "1";
        }
        if (CurrentText != null)
        {
            CurrentText.text = "1";
        }
        if (CurrentNextText != null)
        {
            CurrentNextText.text = "2";
        }
        if (LastestText != null)
        {
            LastestText.text = null;
        }
        if (jumpPageField != null)
        {
            jumpPageField.text = "1";
        }
        PageCount = 0;
        CurrentIndex = 1;
        if (jumpPageField != null)
        {
            jumpPageField.text = "1";
        }
    }
}
