/*
 * Pages through a numbered range starting at 1 with previous and next buttons. Each button clamps
 * the current page, and the private m_CurrentPage setter recomputes which buttons are visible. The
 * new page is then passed to PageChangCallBack. setMaxPageCount is the only outside way to set the
 * count and the page, and the two string properties format them for labels.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class PageController : MonoBehaviour
{

    [SerializeField]
    Button m_PreviousBtn;
    [SerializeField]
    public Button m_NextBtn;

    public UnityAction<int> PageChangCallBack;

    private int pageCount;
    private int currentPage;

    public int m_PageCount
    {
        get
        {
            return pageCount;
        }

        private set
        {
            pageCount = value;

        }
    }

    public int m_CurrentPage
    {
        get
        {
            return currentPage;
        }

        private set
        {
            currentPage = value;
            CaculateValue(value);
        }
    }
    /// <summary>
    /// CaculateValue
    /// </summary>
    private void CaculateValue(int value)
    {
        // Both buttons are hidden for a single page. Only next is shown on page 1 or below, and
        // only previous on the last page or beyond. For example, with 5 pages, page 3 shows both
        // buttons.
        if (this.m_PageCount <= 1)
        {
            SetState(false, false);
        }
        else if (value <= 1)
        {
            SetState(false, true);
        }
        else if (value >= m_PageCount)
        {
            SetState(true, false);
        }
        else
        {
            SetState(true, true);
        }
    }

    private void SetState(bool preState, bool nextState)
    {
        m_PreviousBtn.gameObject.SetActive(preState);
        m_NextBtn.gameObject.SetActive(nextState);
    }
    void Awake()
    {
        m_PreviousBtn.onClick.AddListener(PreviouseBtn);
        m_NextBtn.onClick.AddListener(NextBtn);
    }
    private void PreviouseBtn()
    {
        // For example, from page 2, 2 - 1 <= 1 gives page 1, and a page already below 1 is also
        // pulled up to 1.
        if (m_CurrentPage - 1 <= 1)
        {
            this.m_CurrentPage = 1;
        }
        else
        {
            this.m_CurrentPage = m_CurrentPage - 1;
        }
        //  数据回调
        if (PageChangCallBack != null)
        {
            PageChangCallBack(m_CurrentPage);
        }
    }
    private void NextBtn()
    {
        // For example, with 5 pages on page 4, 4 + 1 >= 5 gives page 5. The callback still fires
        // with the clamped page.
        if (m_CurrentPage + 1 >= m_PageCount)
        {
            this.m_CurrentPage = m_PageCount;
        }
        else
        {
            this.m_CurrentPage = m_CurrentPage + 1;
        }
        //  数据回调
        if (PageChangCallBack != null)
        {
            PageChangCallBack(m_CurrentPage);
        }
    }
    public void setMaxPageCount(int maxPageCount, int pageIndex)
    {
        // The count is set before the page because the page setter reads m_PageCount to choose
        // button visibility.
        m_PageCount = maxPageCount;
        m_CurrentPage = pageIndex;
    }

    public string GetPageCount
    {
        get
        {
            return string.Format("共{0}页", m_PageCount);
        }
    }

    public string GetCurrentPageByCount
    {
        get
        {
            return string.Format("{0}/{1}", m_CurrentPage, m_PageCount);
        }
    }
}
