/*
 * Keeps one lazily created shared instance that tracks a single selected wall-size label and
 * switches it between a selected look and its normal look. InitLabelCompent deselects any previous
 * label, stores the new one and selects it. Selecting saves the label's text and rotation in
 * oldValue and oldQua, and deselecting puts them back. ExternalWallSize writes a value into the
 * current label and submits it, which resizes the wall through WallCenterLineDrawScript.current
 * and makes that value the one restored later. The UnSelect setter drops the label and can close
 * the number input panel.
 */
using UnityEngine;

public class WallSizeController
{
    private static WallSizeController instance;
    /// <summary>
    /// True while a label is selected; only WallLabelSelect changes it.
    /// </summary>
    private bool selectState = false;
    [HideInInspector]
    public int changePointWallMaxNum = 0;

    private WallSizeController()
    {

    }

    public static WallSizeController Instance
    {
        get
        {
            // The instance is created on first access and then reused by every caller.
            if (instance == null)
            {
                instance = new WallSizeController();
            }
            return instance;
        }
    }

    public bool SelectState
    {
        get
        {
            return selectState;
        }
    }

    /// <summary>
    /// 墙大小显示的标签 
    /// </summary>
    public UILabel myLabel { get; set; }
    //编辑前的标签文本，用于恢复
    private string oldValue { get; set; }

    //标签旋转
    private Quaternion oldQua { get; set; }

    //标签初始化数据
    private long currentValue = 0L;

    //外部输入框墙大小
    public void ExternalWallSize(string value)
    {
        // With no selected label the value is dropped and nothing is submitted.
        if (myLabel != null)
        {
            myLabel.text = value;
            WallInputFiledSubmit();
        }
    }

    /// <summary>
    /// 选择墙标签
    /// </summary>
    /// <param name="value"></param>
    private void WallLabelSelect(UILabel label, bool value, bool isDrawRoomSelectWall)
    {
        var oldRota = label.transform.localRotation;
        var bg = label.GetComponentInChildren<UITexture>();

        if (value)
        {
            selectState = value;
            // Saved so that deselecting can restore the text and rotation the label had before it
            // was edited.
            oldValue = label.text;
            oldQua = label.gameObject.transform.localRotation;
            label.fontSize = PlatformDefaultValue.wallLabelSelectedFontSize;
            GameObject subBg = ShareMethods.GetSubGameObjectBySubName(label.gameObject, "bg");

            if (subBg != null)
            {
                subBg.transform.localScale = new Vector3(1, 1, 1);
                // The background grows with the text length, e.g. "3600" gives 4 * wallLabelwidth.
                subBg.GetComponent<UIWidget>().width = label.text.Length * PlatformDefaultValue.wallLabelwidth;
                subBg.GetComponent<UIWidget>().height = PlatformDefaultValue.wallLabelHeight;
            }

            if (ShareMethods.curDeviceType == MyDeviceType.Mac || ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                float z = label.gameObject.transform.parent.localEulerAngles.z;
                // Maps angles above 91 to negatives, e.g. 270 becomes -90, so sub = 0 and the
                // label turns to 90, cancelling the parent's rotation. It turns only when |z| is
                // at most about 90.1; at 180, z becomes -180 and sub is 90, so the label keeps its
                // rotation.
                z = z > 91 ? z - 360f : z;
                float sub = Mathf.Abs(z) - 90f;
                if (sub < 0.1f)
                {
                    label.gameObject.transform.localEulerAngles = new Vector3(0, 0, -z);
                }
            }
            else
            {
                // When selecting during room drawing on these devices, the label keeps its
                // rotation.
                if (isDrawRoomSelectWall)
                {
                    label.fontSize = PlatformDefaultValue.wallLabelSelectedFontSize;
                }
                else
                {
                    float z = label.gameObject.transform.parent.localEulerAngles.z;
                    z = z > 91 ? z - 360f : z;
                    float sub = Mathf.Abs(z) - 90f;
                    if (sub < 0.1f)
                    {
                        label.gameObject.transform.localEulerAngles = new Vector3(0, 0, -z);
                    }
                }
            }

            bg.color = new Color(1, 1, 1, 1);
            // Tag, local z of -30 and depth 19 over the background's 18 draw the selected label
            // above its background.
            label.transform.tag = "ChangeWallLabel";
            label.transform.localPosition = new Vector3(0, 0, -30);
            label.depth = 19;
            bg.depth = 18;

            label.GetComponent<BoxCollider>().enabled = true;
            // The selected text is passed to both external wall-size handlers.
            ZFTools._UserSetWallSize(label.text);
            CUserInterface.fnExternalWallSize(label.text);
            label.color = ShareMethods.shareMethods.BrandGreen;
        }
        else
        {
            selectState = value;
            // Closes the input panel only when it is not in wall-change mode; the UnSelect setter
            // closes it in the opposite case.
            if (InputNumberPanel.Instance != null && InputNumberPanel.Instance.gameObject.activeSelf && !InputNumberPanel.Instance.IsChangeWall)
            {
                InputNumberPanel.Instance.Close(false);
            }
            bg.color = new Color(0, 0, 0, 0);
            // Restores from oldQua and oldValue, which hold their default values if no label has
            // been selected yet.
            label.gameObject.transform.localRotation = oldQua;
            label.text = oldValue;
            label.color = PlatformDefaultValue.wallLabelDefaultFontColor;
            label.fontSize = PlatformDefaultValue.wallLabelFontSize;
        }
    }

    /// <summary>
    /// 标签输入框回车后触发改变墙大小
    /// </summary>
    private void WallInputFiledSubmit()
    {
        int currentDateValue = 0;
        if (this != null)
        {
            if (myLabel != null)
            {
                // Text that is not an integer is ignored, and the wall and label stay unchanged.
                if (int.TryParse(myLabel.text, out currentDateValue))
                {
                    UILabel label = myLabel;
                    string str = myLabel.text;
                    var bg = myLabel.gameObject.transform.GetComponentInChildren<UITexture>();

                    // The submitted text becomes the restore value, so a later deselect keeps the
                    // new size.
                    oldValue = str;

                    label.gameObject.transform.localRotation = oldQua;
                    WallCenterLineDrawScript.current.changeWallSize(int.Parse(str));
                    WallCenterLineDrawScript.current.clearRealtionAthenaWalls();

                    label.color = Color.black;
                    if (bg != null)
                    {
                        // A white background becomes opaque black.
                        if (bg.color == Color.white)
                        {
                            bg.color = new Color(0, 0, 0, 1);
                        }
                        // The width counts at least 3 characters: "12" gives 3 * wallLabelwidth
                        // and "4500" gives 4.
                        bg.width = (str.Length > 2 ? str.Length : 3) * PlatformDefaultValue.wallLabelwidth;
                    }

                    label.GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// 初始化label组件
    /// </summary>
    /// <param name="label"></param>
    public void InitLabelCompent(UILabel label, bool isDrawRoomSelectWall, int num = 0)
    {
        changePointWallMaxNum = num;
        if (myLabel != null)
        {
            // The previous label is restored before oldValue and oldQua are overwritten by the new
            // selection. Its background then becomes transparent white during room drawing,
            // otherwise opaque black.
            WallLabelSelect(myLabel, false, isDrawRoomSelectWall);
            if (isDrawRoomSelectWall)
            {
                Instance.SetUITextureColor(myLabel, 0);
            }
            else
            {
                Instance.SetUITextureColor(myLabel, 1);
            }
        }
        string tempOldStr = label.text;
        myLabel = label;
        // Reset on every call and set only when the text parses as a long.
        currentValue = 0L;
        if (!string.IsNullOrEmpty(myLabel.text))
        {
            long tempValue = 0L;
            if (long.TryParse(myLabel.text, out tempValue))
            {
                currentValue = tempValue;
            }
        }
        WallLabelSelect(myLabel, true, isDrawRoomSelectWall);
    }

    public bool UnSelect
    {
        set
        {
            if (myLabel != null)
            {
                // Passing true drops the label without restoring its text or rotation, and passing
                // false restores them.
                if (!value)
                {
                    WallLabelSelect(myLabel, false, false);
                }
                myLabel = null;
            }
            if (InputNumberPanel.Instance != null && InputNumberPanel.Instance.gameObject.activeSelf && InputNumberPanel.Instance.IsChangeWall)
            {
                InputNumberPanel.Instance.Close(false);
            }
        }
    }

    /// <summary>
    /// 设置墙背景颜色
    /// </summary>
    /// <param name="label"></param>
    /// <param name="a"></param>
    public void SetUITextureColor(UILabel label, int a)
    {
        var bg = label.GetComponentInChildren<UITexture>();
        // Only 0 and 1 are handled: 0 gives transparent white, 1 gives opaque black, and any other
        // value leaves the color unchanged.
        switch (a)
        {
            case 0:
                bg.color = new Color(1, 1, 1, a);
                break;
            case 1:
                bg.color = new Color(0, 0, 0, a);
                break;
        }
    }
}
