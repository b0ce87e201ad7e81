// Stand-in for NGUI's UILabel: a widget that keeps its text and font size. Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    [HideInInspector][SerializeField] string mText = "";
    [HideInInspector][SerializeField] int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Max(value, 0); }
    }
}
