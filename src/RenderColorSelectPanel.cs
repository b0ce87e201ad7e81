/*
 * An HSV colour picker in which the Dot's position in a square sets saturation (x) and value (y),
 * ColorScale sets hue, and R, G, B and hex fields allow typed entry. Dot and slider edits go
 * through RefreshLocate or the hue listener into PanelRefresh, which rewrites the fields. Typed
 * edits go through EndEditRefreshColor, which converts back to h, s and v and moves the slider and
 * the Dot. Both paths set NowColor and end in SaveChange, which hands the colour to
 * renderImageLightSaveColor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 渲染背景颜色选择面板
/// </summary>
public class RenderColorSelectPanel : MonoBehaviour,IBeginDragHandler, IDragHandler, IPointerClickHandler
{
    /// <summary>
    /// 色块
    /// </summary>
    public Image MoreColorTogImage;
    /// <summary>
    /// 16进制输入
    /// </summary>
    public InputField HEXinput;
    /// <summary>
    /// Red输入
    /// </summary>
    public InputField Rinput;
    /// <summary>
    /// Green输入
    /// </summary>
    public InputField Ginput;
    /// <summary>
    /// Blue输入
    /// </summary>
    public InputField Binput;
    /// <summary>
    /// 饱和度滑块
    /// </summary>
    public Slider ColorScale;
    public Image ColorImage;
    public Material ColorMat;
    /// <summary>
    /// 颜色定位锚
    /// </summary>
    public Transform Dot;
    public RectTransform ColorRec;
    /// <summary>
    /// Each of h, s and v runs from 0 to 1; s and v map to the Dot's ±130 local position.
    /// </summary>
    private float h;
    Color NowColor = new Color();
    float s = 1f;//x
    float v = 1f;//y    
    const int kHSVPickerSize = 120;
    const int kHuePickerWidth = 16;
    public System.Action<Color> renderImageLightSaveColor;


    /// <summary>
    /// RefreshLocate runs before SliderRefreshColor, so s and v come from where the Dot sits in the
    /// scene.
    /// </summary>
    public void Start()
    {
        RefreshLocate();
        SliderRefreshColor();
        ColorScale.onValueChanged.AddListener(delegate (float value) {
            h = ColorScale.value;
            NowColor = ColorPickController.getPanelColor(h, s, v);
            SliderRefreshColor();
        });
        Rinput.onEndEdit.AddListener(delegate (string value) {
            CheckRGB(Rinput);
            RGBColorEndEditRefresh();
        });
        Ginput.onEndEdit.AddListener(delegate (string value) {
            CheckRGB(Ginput);
            RGBColorEndEditRefresh();
        });
        Binput.onEndEdit.AddListener(delegate (string value) {
            CheckRGB(Binput);
            RGBColorEndEditRefresh();
        });
        HEXinput.onEndEdit.AddListener(delegate (string value) {
            Color co;
            string d = HEXinput.text;
            // TryParseHtmlString needs the leading '#' for hex, so "FF8800" becomes "#FF8800". A
            // parse failure shows a toast and leaves the current colour unchanged.
            if (!string.IsNullOrEmpty(d) && !d.StartsWith("#"))
            {
                d = "#" + d;
            }
            bool b2 = ColorUtility.TryParseHtmlString(d, out co);
            if (b2)
            {
                EndEditRefreshColor(co);
            }
            else
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("HEX输入错误.请重新输入", 0);
            }
        });
    }
    /// <summary>
    /// 颜色选择器使用
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
    }
    public void OnDrag(PointerEventData eventData)
    {
        DotRefresh();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        DotRefresh();
    }
    /// <summary>
    /// 饱和度滑块定位
    /// </summary>
    public void RefreshLocate()
    {
        // Maps a local position of -130..130 to 0..1; x = 65 gives (65 + 130) / 260 = 0.75.
        Vector3 locate = (Dot.localPosition + new Vector3(130f, 130f, 0)) / 260f;
        s = locate.x;
        v = locate.y;
        NowColor = ColorPickController.getPanelColor(ColorScale.value, s, v);
    }
    /// <summary>
    /// 输入框与滑块显示刷新
    /// </summary>
    public void PanelRefresh()
    {
        this.MoreColorTogImage.color = NowColor;
        // Channels are written rounded to whole numbers, such as 128.
        this.Rinput.text = Mathf.RoundToInt(NowColor.r * 255).ToString();
        this.Ginput.text = Mathf.RoundToInt(NowColor.g * 255).ToString();
        this.Binput.text = Mathf.RoundToInt(NowColor.b * 255).ToString();
        this.HEXinput.text = "#" + ColorUtility.ToHtmlStringRGB(NowColor);
        SaveChange();
    }
    /// <summary>
    /// 色相滑块刷新 - 饱和度滑块
    /// </summary>
    private void SliderRefreshColor()
    {
        Color triColor;
        ColorMat.mainTexture = ColorPickController.getSliderTextureAndColor(h, s, v, out triColor);
        // Toggling enabled makes the Image rebuild with the material's new mainTexture.
        ColorImage.enabled = false;
        ColorImage.enabled = true;

        PanelRefresh();
    }
    /// <summary>
    /// 滑块定位
    /// </summary>
    public void DotRefresh()
    {
        Vector2 locate;
        locate = new Vector2();
        // A null camera treats the point as screen-space overlay, and the ±130 bounds check
        // ignores presses outside the square.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ColorRec, Input.mousePosition, null, out locate);
        if (locate.x <= 130f && locate.x >= -130f && locate.y <= 130f && locate.y >= -130f)
        {
            Dot.position = Input.mousePosition;
            RefreshLocate();
            PanelRefresh();
        }
    }
    /// <summary>
    /// 剪枝余数
    /// </summary>
    /// <param name="text"></param>
    private void CheckRGB(InputField text)
    {
        int input;
        int.TryParse(text.text, out input);
        // Clamps to 0..255: "300" becomes 255, "-5" becomes 0, and unparseable text becomes 0
        // because TryParse outputs 0 on failure.
        input = (input > 0) ? ((input < 255) ? input : 255) : 0;
        text.text = input.ToString();
    }
    /// <summary>
    /// 输入框输入刷新 RGB
    /// </summary>
    private void RGBColorEndEditRefresh()
    {
        // int.Parse depends on each field already holding an integer, as written by CheckRGB or
        // PanelRefresh.
        Color curColor = new Color(int.Parse(Rinput.text) / 255f, int.Parse(Ginput.text) / 255f, int.Parse(Binput.text) / 255f);
        EndEditRefreshColor(curColor);
    }
    /// <summary>
    /// 输入框输入的参数
    /// </summary>
    /// <param name="color"></param>
    public void EndEditRefreshColor(Color color)
    {
        NowColor = color;
        ColorPickController.CreateColorPanelTexture(NowColor, kHSVPickerSize, out h, out s, out v);
        // Setting the slider's value fires the hue listener if the value changes, which recomputes
        // NowColor from h, s and v and rewrites the fields.
        ColorScale.value = h;
        Vector3 locate = new Vector3(s, v, 0);

        // Inverse of RefreshLocate: s = 0.75 gives a local x of 65.
        Dot.localPosition = locate * 260f - new Vector3(130f, 130f, 0);
        SaveChange();
    }
    /// <summary>
    /// 刷新
    /// </summary>
    public void SaveChange()
    {
        if (renderImageLightSaveColor != null)
        {
            renderImageLightSaveColor(NowColor);
        }
    }
}
