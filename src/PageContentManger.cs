using System;
using UnityEngine;

/// <summary>
/// A row of numbered UIPage buttons: the first and last page, a window around the current page,
/// and "..." where pages are left out (a click on "..." opens the jump panel). Setting
/// maxPageIndex relabels the row; OnPageChanged gets every page the user picks.
/// </summary>
public class PageContentManger : MonoBehaviour
{
    public static PageContentManger Instance { get; private set; }
    public Action<int> OnPageChanged;
    public int currentPage = 1;
    int maxPage;

    public int maxPageIndex
    {
        get { return maxPage; }
        set
        {
            maxPage = Mathf.Max(0, value);
            currentPage = Mathf.Clamp(currentPage, 1, Mathf.Max(1, maxPage));
            Relabel();
        }
    }

    UIPage[] Pages
    {
        get { return GetComponentsInChildren<UIPage>(true); }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public UIPage FindUIPageWithText(string text)
    {
        foreach (UIPage page in Pages)
        {
            if (page.gameObject.activeSelf && page.GetText.text == text)
                return page;
        }
        return null;
    }

    /// <summary>
    /// Highlights the clicked page; a page number other than the current one becomes current.
    /// </summary>
    public void ActivatUIPageImage(GameObject go)
    {
        UIPage clicked = go.GetComponent<UIPage>();
        int index;
        if (clicked != null && int.TryParse(clicked.GetText.text, out index) && index != currentPage)
        {
            GoTo(index);
            return;
        }
        foreach (UIPage page in Pages)
            page.GetImage.gameObject.SetActive(page.gameObject == go);
    }

    public void UpdateJumpNumber(string index)
    {
        int page;
        if (int.TryParse(index, out page))
            GoTo(page);
    }

    void GoTo(int page)
    {
        currentPage = Mathf.Clamp(page, 1, Mathf.Max(1, maxPage));
        Relabel();
        if (OnPageChanged != null)
            OnPageChanged(currentPage);
    }

    void Relabel()
    {
        UIPage[] pages = Pages;
        int n = pages.Length;
        string[] labels = new string[n];
        if (maxPage <= n)
        {
            for (int i = 0; i < maxPage; i++)
                labels[i] = (i + 1).ToString();
        }
        else if (n >= 5)
        {
            // First and last stay; the n-2 slots between show a window around the current page.
            int inner = n - 2;
            int start = Mathf.Clamp(currentPage - inner / 2, 2, maxPage - inner);
            labels[0] = "1";
            labels[n - 1] = maxPage.ToString();
            for (int i = 0; i < inner; i++)
                labels[i + 1] = (start + i).ToString();
            if (start > 2)
                labels[1] = "...";
            if (start + inner - 1 < maxPage - 1)
                labels[n - 2] = "...";
        }
        else
        {
            for (int i = 0; i < n; i++)
                labels[i] = Mathf.Min(maxPage, currentPage + i).ToString();
        }
        for (int i = 0; i < n; i++)
        {
            pages[i].gameObject.SetActive(labels[i] != null);
            pages[i].GetText.text = labels[i] ?? string.Empty;
            pages[i].GetImage.gameObject.SetActive(labels[i] == currentPage.ToString());
        }
    }
}
