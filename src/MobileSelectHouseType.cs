using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The phone's "design" start: a standard room shape (a button per CreateRoomType, found under
/// "Types" by the type's name) or free wall drawing.
/// </summary>
public class MobileSelectHouseType : MobileUIBase
{
    public Button freeDrawBtn;
    public Button backBtn;

    public override void Init()
    {
        foreach (CreateRoomType type in Enum.GetValues(typeof(CreateRoomType)))
        {
            if (type == CreateRoomType.RoomTypeNone)
            {
                continue;
            }
            Transform btn = transform.Find("Types/" + type);
            if (btn == null || btn.GetComponent<Button>() == null)
            {
                continue;
            }
            CreateRoomType chosen = type;
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                Close();
                CUserInterface.userInterface.fnCreateOneRoomByType(((int)chosen).ToString());
            });
        }
        freeDrawBtn.onClick.AddListener(() =>
        {
            Close();
            CUserInterface.userInterface.fnCommonFromIOS("DrawHouse");
        });
        backBtn.onClick.AddListener(() =>
        {
            Close();
            MobileUIManager.GetWindow<MobileDrawWay>().Open();
        });
    }
}
