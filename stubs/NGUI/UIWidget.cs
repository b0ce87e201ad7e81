// Stand-in for NGUI's UIWidget: a sized, coloured rectangle at its transform, placed by its pivot. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        Left = 3,
        Center = 4,
        Right = 5,
    }

    [HideInInspector][SerializeField] protected Color mColor = Color.white;
    [HideInInspector][SerializeField] protected Pivot mPivot = Pivot.Center;
    [HideInInspector][SerializeField] protected int mWidth = 100;
    [HideInInspector][SerializeField] protected int mHeight = 100;
    [HideInInspector][SerializeField] protected int mDepth = 0;
    /// <summary>
    /// A box collider on the widget takes the widget's rectangle whenever its size changes (a prefab setting).
    /// </summary>
    public bool autoResizeBoxCollider;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 0); ResizeCollider(); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 0); ResizeCollider(); }
    }

    void ResizeCollider()
    {
        BoxCollider box = autoResizeBoxCollider ? GetComponent<BoxCollider>() : null;
        if (box == null) return;
        box.center = (LocalCorner(0f, 0f) + LocalCorner(1f, 1f)) * 0.5f + new Vector3(0f, 0f, box.center.z);
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    /// <summary>
    /// Changing the pivot moves the transform so the rectangle stays where it was on screen.
    /// </summary>
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = transform.TransformPoint(LocalCorner(0f, 0f));
            mPivot = value;
            Vector3 after = transform.TransformPoint(LocalCorner(0f, 0f));
            transform.position = transform.position + (before - after);
        }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>
    /// The pivot as a fraction of the size: (0,0) bottom-left, (1,1) top-right.
    /// </summary>
    internal Vector2 PivotOffset
    {
        get
        {
            int i = (int)mPivot;
            float x = (i % 3) * 0.5f;
            float y = 1f - (i / 3) * 0.5f;
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// A point of the rectangle in local space; (0,0) is the bottom-left corner, (1,1) the top-right.
    /// </summary>
    internal Vector3 LocalCorner(float fx, float fy)
    {
        Vector2 po = PivotOffset;
        return new Vector3((fx - po.x) * mWidth, (fy - po.y) * mHeight, 0f);
    }
}
