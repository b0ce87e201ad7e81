/*
 * Shows a popup for editing the double-clicked room, working on the ChangeType parsed from
 * JsonValue. Open fills the function and style dropdowns and the height from that data. SureClick
 * validates the height, writes the choices back and sends "sure_ChangeRoom" through CombineMethod
 * to fnModify2DWall. Delete asks for confirmation and then sends "delete_Room". The last function
 * option opens CustomField, and the confirm button stays disabled while that field is empty.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 双击房间修改信息面板
/// </summary>
public class RoomChickMessage2DPanel : UIBase
{
    public Button closeBtn, sureBtn;
    public Dropdown functionDrop, styleDrop;
    public InputField heigtInput,CustomField;
    public Button delBtn;
    /// <summary>
    /// Each read parses JsonValue again and returns a new object. Edits must therefore be made on
    /// one captured instance, as SureClick does with CT, or they are lost.
    /// </summary>
    ChangeType CType
    {
        get
        {
            return JsonMapper.ToObject<ChangeType>(JsonValue);
        }
    }
    public Animator movingObj;
    public override void Init()
    {
        IsPopup = true;
        closeBtn.onClick.AddListener(delegate ()
        {
            // The custom-field animation is stopped and its object moved back to the origin, so
            // the next Open starts from a closed state.
            movingObj.SetBool("IsMoving", false);
            movingObj.transform.localPosition = Vector3.zero;
            Close();
        });

        sureBtn.onClick.AddListener(SureClick);
        delBtn.onClick.AddListener(delegate () {

            // The confirmation result is handed to IsClickBack, and only a true result deletes.
            GlobalAlterPanel.Instance.Open("是否删除该房间?", "取消", "确定", string.Empty, result => IsClickBack(result));
        });

        functionDrop.ClearOptions();
        styleDrop.ClearOptions();
        // Styles are loaded once here; function options are added later by setType.
        styleDrop.AddOptions(RoomStyleAndType.Instance.CurrentRangeStyle);

        functionDrop.onValueChanged.AddListener(delegate (int a)
        {

            //主动刷新一次房间名称，防止点击其他类型时点击自定义之前的自定义名称会传进去
            if (functionDrop.value == 0)
            {
                //房间名称
                if (string.IsNullOrEmpty(CType.paramsAry.RoomName))
                {
                    functionDrop.captionText.text = "未命名";
                }
                else
                {
                    functionDrop.captionText.text = CType.paramsAry.RoomName;
                }
            }

            // The last option is the "自定义+" entry appended by setType. With three room types the
            // options are 请选择, the three types and 自定义+, so index 4 opens the custom field.
            if (functionDrop.value == functionDrop.options.Count - 1)
            {
                movingObj.SetBool("IsMoving", true);
                CustomField.gameObject.SetActive(true);
                CustomField.ActivateInputField();
                if (!string.IsNullOrEmpty(CustomField.text))
                {
                    sureBtn.interactable = true;
                }
                else
                {
                    sureBtn.interactable = false;
                }
            }
            else
            {
                movingObj.SetBool("IsMoving", false);
                CustomField.gameObject.SetActive(false);
                sureBtn.interactable = true;
            }
        });
        CustomField.onValueChanged.AddListener(delegate (string a) {
            if (!string.IsNullOrEmpty(CustomField.text))
            {
                sureBtn.interactable = true;
            }
            else
            {
                sureBtn.interactable = false;
            }
        });

    }
    //删除房间确认点击回调
    void IsClickBack(bool state)
    {
        if (state)
        {
            // The deletion sends the data as it was parsed from JsonValue, with no edits from this
            // panel.
            CombineMethod("delete_Room", CType);
            Close();
        }
        else
        {
            return;
        }
    }

    public void setType()
    {
        // Options are built only while at most one exists. If no room types are loaded yet, a
        // loading panel is shown, a fetch is requested and nothing is added, so a later Open tries
        // again.
        if (functionDrop.options.Count <= 1)
        {
            List<string> list = new List<string>();
            list.Add("请选择");
            if (RoomStyleAndType.Instance.CurrentRangeType.Count==0)
            {
                ZFTools.OpenLoadingPanel("正在获取房间类型");
                RoomStyleAndType.Instance.GetRoomType();
            }
            else
            {
                list.AddRange(RoomStyleAndType.Instance.CurrentRangeType);
                list.Add("自定义+");
                functionDrop.AddOptions(list);
            }
        }
    }

    public override void Open(string str)
    {
        base.Open(str);
        UIBaseManger.AddPop(this);
        setType();
        styleDrop.captionText.text = RoomStyleAndType.Instance.FindRoomStyleByCode(CType.paramsAry.roomStyleID);
        string roomStyleName = RoomStyleAndType.Instance.FindRoomStyleByCode(CType.paramsAry.roomStyleID);
        // The style is first set from its code, then the dropdown index is moved to the matching
        // name, falling back to index 0 when no name matches.
        styleDrop.value = 0;
        for (int i = 0; i < RoomStyleAndType.Instance.CurrentRangeStyle.Count; i++)
        {
            if (RoomStyleAndType.Instance.CurrentRangeStyle[i].Equals(roomStyleName))
            {
                styleDrop.value = i;
                break;
            }
        }

        // The function dropdown is reset to index 0 and the custom field hidden before the room
        // name is shown as the caption.
        functionDrop.captionText.text = null;
        functionDrop.value = 0;
        CustomField.gameObject.SetActive(false);
        movingObj.SetBool("IsMoving", false);

        //房间名称
        if (string.IsNullOrEmpty(CType.paramsAry.RoomName))
        {
            functionDrop.captionText.text = "未命名";
        }
        else
        {
            functionDrop.captionText.text = CType.paramsAry.RoomName;
        }

        //如果是预设房型
        if (!string.IsNullOrEmpty(CType.paramsAry.RoomName) && CType.paramsAry.romeTypeCode != 0)
        {
            for (int i = 0; i < functionDrop.options.Count; i++)
            {
                if (functionDrop.options[i].text.Equals(CType.paramsAry.RoomName))
                {
                    functionDrop.value = i;
                    break;
                }
            }
        }

        // F0 rounds the height to a whole number, so 2800.4 is shown as "2800".
        heigtInput.text = CType.paramsAry.RoomHeight.ToString("F0");
    }
    void SureClick()
    {
        // Saving stops if ZFTools.JudgeInput rejects the height with the bounds 10 and 100000000.
        if (!ZFTools.JudgeInput(heigtInput, 10, 100000000))
            return;
        ChangeType CT = CType;
        CT.paramsAry.roomStyleID = RoomStyleAndType.Instance.FindRStyleCodeByName(styleDrop.captionText.text);
        //添加自定义房间类型
        if (CustomField.gameObject.activeSelf)
        {
            CT.paramsAry.RoomName = CustomField.text;
            CT.paramsAry.romeTypeCode = 9999;
            CustomField.text = null;
        }
        else
        {
            // The placeholder captions 未命名 and 请选择 never overwrite the name, and the type code is
            // looked up only when the name really changed.
            if (!string.IsNullOrEmpty(functionDrop.captionText.text) && functionDrop.captionText.text != "未命名" && functionDrop.captionText.text != "请选择")
            {
                if (CT.paramsAry.RoomName != functionDrop.captionText.text)
                {
                    CT.paramsAry.RoomName = functionDrop.captionText.text;
                    CT.paramsAry.romeTypeCode = RoomStyleAndType.Instance.FindRTypeCodeByName(functionDrop.captionText.text);
                }
            }
        }
        // Both height fields take the same parsed value.
        CT.paramsAry.height = double.Parse(heigtInput.text);
        CT.paramsAry.RoomHeight = double.Parse(heigtInput.text);
        CombineMethod("sure_ChangeRoom", CT);
        movingObj.SetBool("IsMoving", false);
        movingObj.transform.localPosition = Vector3.zero;
        Close();
    }

    void CombineMethod(string str, ChangeType ct)
    {
        // methodType is set on the passed object itself before serialising, so the caller's
        // instance is changed too.
        ct.methodType = str;
        string jsonData = JsonMapper.ToJson(ct);
        CUserInterface.userInterface.fnModify2DWall(jsonData);

    }
}
