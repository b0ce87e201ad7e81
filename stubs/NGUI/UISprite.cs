// Stand-in for NGUI's UISprite (and its UIAtlas): a widget that names a sprite of an atlas. Nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    [HideInInspector][SerializeField] UIAtlas mAtlas;
    [HideInInspector][SerializeField] string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

/// <summary>
/// NGUI's sprite atlas; the atlas images are scene content and not part of this repository.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}
