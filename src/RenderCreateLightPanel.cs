/*
 * Builds three toggle items under LightTrans, one per light package, and keeps the chosen package
 * in OnSelectPackage. Confirming applies that package to the 3D scene and saves it as a new custom
 * light mode, either on the program data or on the current room. It then hands over to the light
 * settings panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenderCreateLightPanel : UIBase
{
    public Button CloseBtn;
    public Button ConfirmBtn;
    public Transform LightTrans;
    public GameObject ImageSelectPrefab;

    public GameObject RenderImagePanelObj;
    /// <summary>
    /// Shared label color for all three items.
    /// </summary>
    Color color=new Color(0.2f,0.2f,0.2f,1f);
    /// <summary>
    /// Written by the toggle listeners and read by ConfirmLight.
    /// </summary>
    public  RenderLightPackage OnSelectPackage=  RenderLightPackage.Plywood;
    public override void Init()
    {
        CloseBtn.onClick.AddListener(() =>
        {
            Close();
        });
        ConfirmBtn.onClick.AddListener(() => {
            ConfirmLight();
        });
    }

 
    public override void Open(string str)
    {
        base.Open(str);
        CreateLightPrefab();
        // Set again after CreateLightPrefab. If the first toggle was already on, setting isOn to
        // true does not change its value, so no listener fires and an earlier choice would
        // otherwise remain.
        OnSelectPackage = RenderLightPackage.Plywood;
    }

    public void CreateLightPrefab() {
        // The name check lets the items persist between openings. Each item is built, and gets its
        // listener, only once.
        if (LightTrans.Find("light_1") == null)
        {
            GameObject gameObject = GameObject.Instantiate(ImageSelectPrefab, LightTrans);
            RenderImageItemNode light_1_Node = gameObject.GetComponent<RenderImageItemNode>();
            gameObject.name = "light_1";
            light_1_Node.Text.text = "浅色";
            light_1_Node.Text.color = color;
            light_1_Node.Image.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            // A CurrentRangeType of 0 loads the office sprite, and any other value loads the plain
            // one. The sprite is chosen only when the item is created.
            light_1_Node.Image.sprite = PCController.CurrentRangeType == 0 ? ZFTools.LoadSprite("办公浅色", "3D/灯光套餐主图") : ZFTools.LoadSprite("浅色", "3D/灯光套餐主图");
            // Putting all items in the one ToggleGroup on LightTrans keeps the choices mutually
            // exclusive.
            light_1_Node.Toggle.group = LightTrans.GetComponent<ToggleGroup>();
            // The isOn check is needed because the group also fires this listener on the toggle
            // being switched off.
            light_1_Node.Toggle.onValueChanged.AddListener((a) =>
            {
                if (light_1_Node.Toggle.isOn)
                {
                    OnSelectPackage= RenderLightPackage.Plywood;
                }
            });
        }
        if (LightTrans.Find("light_2") == null)
        {
            GameObject gameObject = GameObject.Instantiate(ImageSelectPrefab, LightTrans);
            RenderImageItemNode light_2_Node = gameObject.GetComponent<RenderImageItemNode>();
            gameObject.name = "light_2";
            light_2_Node.Text.text = "深色";
            light_2_Node.Text.color = color;
            light_2_Node.Image.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            light_2_Node.Image.sprite = PCController.CurrentRangeType == 0 ? ZFTools.LoadSprite("办公深色", "3D/灯光套餐主图") : ZFTools.LoadSprite("深色", "3D/灯光套餐主图");
            light_2_Node.Toggle.group = LightTrans.GetComponent<ToggleGroup>();
            
            light_2_Node.Toggle.onValueChanged.AddListener((a) =>
            {
                if (light_2_Node.Toggle.isOn)
                {
                    OnSelectPackage = RenderLightPackage.Paint;
                }
            });
        }
        if (LightTrans.Find("light_3") == null)
        {
            GameObject gameObject = GameObject.Instantiate(ImageSelectPrefab, LightTrans);
            RenderImageItemNode light_3_Node = gameObject.GetComponent<RenderImageItemNode>();
            gameObject.name = "light_3";
            light_3_Node.Text.text = "空白模板";
            light_3_Node.Text.color = color;
            light_3_Node.Image.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
            // This item uses the same sprite for every range type.
            light_3_Node.Image.sprite = ZFTools.LoadSprite("空白", "3D/灯光套餐主图");
            light_3_Node.Toggle.group = LightTrans.GetComponent<ToggleGroup>();
            light_3_Node.Toggle.onValueChanged.AddListener((a) =>
            {
                if (light_3_Node.Toggle.isOn)
                {
                    OnSelectPackage = RenderLightPackage.Empty;
                }
            });
        }
        // Turns on the first child, which is light_1 when the items were created here in order.
        if (LightTrans.childCount > 0)
            LightTrans.GetChild(0).GetComponent<RenderImageItemNode>().Toggle.isOn = true;
    }
    public void ConfirmLight()
    {
        if (UIBaseManger.GetWindow<RenderTipImagePanel>().gameObject.activeSelf)
        {
            UIBaseManger.GetWindow<RenderTipImagePanel>().Close();
        }
        // In "BirdView" the new mode goes to the program-level list. Otherwise it goes to the room
        // held by RenderImagePanel. Both branches apply the package to the scene in the same way.
        if (UIBaseManger.GetWindow<RenderImagePanel>().JsonValue == "BirdView")
        {
            CHouse3D.cHouse3D.curSelectRenderLightPackage = OnSelectPackage;
            CHouse3D.cHouse3D.resetAddLight();
            // The name suffix is the list count plus one. For example, two existing modes give a
            // suffix of 3.
            ShareMethods.currentProgramData.addCustomerLightMode(OnSelectPackage, "我的灯光" + (ShareMethods.currentProgramData.homeModeCustomerLightModeList.Count + 1));
        }
        else
        {
            CHouse3D.cHouse3D.curSelectRenderLightPackage = OnSelectPackage;
            CHouse3D.cHouse3D.resetAddLight();
            RoomDto currentRoom = UIBaseManger.GetWindow<RenderImagePanel>()._room;
            currentRoom.addCustomerLightMode(OnSelectPackage, "我的灯光" + (currentRoom.customerLightModeList.Count + 1));
        }
        CHouse3D.cHouse3D.OpenOrCloseCloudLight(true);
        // The package list is rebuilt before this panel and the image panel object are hidden and
        // the settings panel opens.
        UIBaseManger.GetWindow<RenderImagePanel>().CreateLighPackage(true);
        RenderImagePanelObj.SetActive(false);
        UIBaseManger.GetWindow<RenderImageLightSettingPanel>().Open(string.Empty);
        Close();
      
    }
}
