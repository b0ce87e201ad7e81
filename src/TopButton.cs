using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The setImg extension replaces a Button's Image sprite with one loaded from a Resources path.
/// </summary>
public static class TopButton
{
    public static void setImg(this Button button, string imagePath)
    {
        button.GetComponent<Image>().sprite = LoadSprite(imagePath);
    }
    static Sprite LoadSprite(string name)
    {
        return Resources.Load<Sprite>(name);
    }
}
