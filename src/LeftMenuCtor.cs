/*
 * Drives the look of one menu entry through two boolean properties. selectState recolours the
 * child "Image1" and the first child Text, and shows or hides the image. Level recolours
 * SelectMask, the image and BtnText between a highlighted palette and a faded one. The two setters
 * touch different colour sets and do not call each other, so callers set each one separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftMenuCtor : MonoBehaviour {

    public Sprite spriteYes;
    public Sprite spriteNo;

    public Image image;

    public Text BtnText;
    public ClientMeunData data;


    bool state=false;
    private Color TextColor = new Color(78 / 255f, 78 / 255f, 78 / 255f);
    /// <summary>
    /// This is the same grey as TextColor but with alpha 135/255, about 0.53, so the faded button
    /// image is half transparent.
    /// </summary>
    private Color BtnColor = new Color(78f / 255f, 78f / 255f, 78f / 255f, 135f/ 255f);
    /// <summary>
    /// 选择状态
    /// </summary>
    public bool selectState
    {
        get
        {
            return state;
        }
        set
        {
            // 选择状态  字变白  cb变白
            if (value)
            {
                // transform.Find searches direct children only, so "Image1" must sit directly
                // under this object.
                transform.Find("Image1").GetComponent<Image>().color = Color.white;
                // Passing true also finds inactive Text and returns the first one in hierarchy
                // order.
                GetComponentInChildren<Text>(true).color = new Color(1f, 1f, 1f, 1f);
                image.gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Image1").GetComponent<Image>().color = PCController.textGreenColor;
                GetComponentInChildren<Text>(true).color = TextColor;
                image.gameObject.SetActive(false);
            }
            // state is written only after the colours are applied, so the getter reports the last
            // value passed in.
            state = value;
        }

    }

    private bool level = false;
    public bool Level
    {
        get
        {
            return level;
        }
        set
        {
            if (value)
            {
                //选中的 三级菜单  cb变绿
                SelectMask.color = greenColor;

                // btn的颜色变白
                image.color = Color.white;
                BtnText.color = Color.white;
            }
            else
            {
                // 选中的 三级菜单  cb变淡
                SelectMask.color = Color.white;

                // btn的颜色变淡
                image.color = BtnColor;
                BtnText.color = TextColor;
            }
        }
    }

    public Image SelectMask;

    // 深绿色
    Color greenColor = new Color(89f / 255f, 163f / 255f, 72f / 255f,187f /255);

    public void Close()
    {
      
    }

}
