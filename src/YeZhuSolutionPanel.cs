/*
 * Edits and saves a house-layout solution together with the current client record. Init wires the
 * buttons and fills the style, layout and province, city and county dropdowns from
 * RoomStyleAndType. Open parses a HouseLayoutSolutionDto from JSON, fills the form and shows one
 * thumbnail per solution texture from a reusable pool. Clicking a thumbnail records its GUID as
 * the chosen main photo. Save copies the form into the client data and the dto, sets the
 * main-photo flag in both the dto and ShareMethods.currentProgramData, and passes them to
 * PCController. Init must run before Open, which uses the toggles Init collects.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YeZhuSolutionPanel : UIBase {

    public Button cancleBtn;          //取消按钮
    public Button saveBtn;            //保存按钮

    public InputField effectInput;    //效果图名称
    public int houseType;             //户型
    public Dropdown houseStyle;       //居家风格（下拉菜单)
    public Dropdown houseBuild;       //房屋格局(下拉菜单)
    public InputField villageName;    //楼盘名称(输入框)
    public Dropdown province;         //省（下拉菜单）
    public Dropdown city;             //城市
    /// <summary>
    /// 区县
    /// </summary>
    public Dropdown country;

    public GameObject scrollView;
    public Transform imageParent;
    public GameObject imagePrefab;
    public Transform togglesParent;
    /// <summary>
    /// Collected in Init, including inactive ones. Open shows all of them except the one at index
    /// PCController.CurrentRangeType.
    /// </summary>
    Toggle[] toggles;

    ClientsResponseData clientData { get; set; }

    /// <summary>
    /// GUID of the thumbnail clicked since the last Close. While it is empty, Save leaves the
    /// existing isMainPhoto flags as they are.
    /// </summary>
    string recorGUID = string.Empty;

    /// <summary>
    /// One pooled thumbnail: its GameObject, the solution texture GUID, the Image that receives the
    /// download, and the "Image" child used as the selection marker.
    /// </summary>
    public class MainImageNode
    {
        public GameObject item;
        public string guid;
        public Image image;
        public GameObject mask;
    }

    /// <summary>
    /// 装修风格列表
    /// </summary>
    List<string> _styleList = new List<string> { "现代", "欧式", "中式", "美式", "日式", "地中海", "田园", "新古典", "东南亚", "北欧", "新中式", "乡村", "工业", "混搭", "后现代" };

    /// <summary>
    /// 居家户型列表
    /// </summary>
    List<string> _houseBuild = new List<string> { "一居", "二居", "三居", "四居", "五居", "六居" };

    HouseLayoutSolutionDto dto { get; set; }

    /// <summary>
    /// Grows as needed and never shrinks. Each node's GameObject is named after its index, and
    /// ClickCallBack relies on that.
    /// </summary>
    List<MainImageNode> _imagePool;

    public override void Init()
    {
        cancleBtn.onClick.AddListener(() =>
        {
            Close();
        });

        RefreshProvinceAndCity();

        // A province change rebuilds the city and county lists and a city change rebuilds the county
        // list, so the county list always matches the shown province and city.
        province.onValueChanged.AddListener((a) =>
        {
            var proviceDic = RoomStyleAndType.Instance.proviceDic;
            city.ClearOptions();
            List<string> cityKeyList = new List<string>();
            foreach (var item in proviceDic[province.captionText.text])
            {
                cityKeyList.Add(item.Key);
            }
            city.AddOptions(cityKeyList);
            country.ClearOptions();
            // The county list is read after the new city options are added, so it follows the city
            // now shown.
            country.AddOptions(proviceDic[province.captionText.text][city.captionText.text]);
        });

        city.onValueChanged.AddListener((a) =>
        {
            var proviceDic = RoomStyleAndType.Instance.proviceDic;
            country.ClearOptions();
            country.AddOptions(proviceDic[province.captionText.text][city.captionText.text]);
        });

        saveBtn.onClick.AddListener(SaveClickHandle);

        houseStyle.ClearOptions();
        houseStyle.AddOptions(RoomStyleAndType.Instance.CurrentRangeStyle);
        houseBuild.ClearOptions();
        houseBuild.AddOptions(_houseBuild);

        toggles = togglesParent.GetComponentsInChildren<Toggle>(true);

        // Pre-creates five hidden thumbnails.
        CreateImage(5);
    }

    /// <summary>
    /// Replaces the client data and stores it through saveCurClientDataJson.
    /// </summary>
    void CallBack(ClientsResponseData data)
    {
        clientData = data;
        saveCurClientDataJson();
    }

    /// <summary>
    /// Stamps the CustomerID from ZFTools before the record is stored.
    /// </summary>
    void saveCurClientDataJson()
    {
        clientData.CustomerID = ZFTools.GetCustomerID();
        ZFTools.SetCurSelectClientDataJsonStr(clientData);
    }

    public override void Open(string str)
    {
        base.Open(str);

        dto = JsonMapper.ToObject<HouseLayoutSolutionDto>(str);

        // Example: with three toggles and CurrentRangeType 1, toggles 0 and 2 are shown and toggle
        // 1 is hidden.
        for (int i = 0; i < toggles.Length; i++)
        {
            if (i != PCController.CurrentRangeType)
            {
                toggles[i].gameObject.SetActive(true);
            }
            else
            {
                toggles[i].gameObject.SetActive(false);
            }
        }

        // A solution with no name gets "效果图" followed by a year-to-minute stamp in yyMMddHHmm
        // form.
        if (string.IsNullOrEmpty(dto.name))
        {
            effectInput.text = "效果图" + DateTime.Now.ToString("yyMMddHHmm");
        }
        else
        {
            effectInput.text = dto.name;
        }

        if (dto.houseSolutionArea != null)
        {
            villageName.text = dto.houseSolutionArea.CommunityName;
            // Only the caption texts are written. The dropdowns' selected values stay as they
            // were, so the onValueChanged handlers do not run.
            province.captionText.text = dto.houseSolutionArea.Province;
            city.captionText.text = dto.houseSolutionArea.City;
            country.captionText.text = dto.houseSolutionArea.County;
            houseBuild.captionText.text = dto.houseSolutionArea.HouseType;
        }

        clientData = ZFTools.GetCurSelectClientDataJsonStr();

        // With no stored client, a new record with a fresh GUID is used and is saved on Save.
        if (clientData == null)
        {
            clientData = new ClientsResponseData();
            clientData.GUID = System.Guid.NewGuid().ToString();
        }

        // CreateImage hides every pooled node and returns false only when imagePrefab is missing.
        // In that case no thumbnails are shown.
        if (CreateImage(dto.solutionTextures.Count))
        {
            for (int i = 0; i < dto.solutionTextures.Count; i++)
            {
                _imagePool[i].item.SetActive(true);
                // Highlights the photo already flagged as main. recorGUID stays empty, so Save
                // changes no flags unless a thumbnail is clicked.
                if (dto.solutionTextures[i].isMainPhoto)
                {
                    _imagePool[i].mask.SetActive(true);
                }
                else
                {
                    _imagePool[i].mask.SetActive(false);
                }
                _imagePool[i].guid = dto.solutionTextures[i].gUID;
                StartCoroutine(LoadSprite(dto.solutionTextures[i].SmallImageUrl, _imagePool[i].image));
                // Assigning onClick replaces any earlier handler, so reopening the panel does not
                // stack callbacks on reused nodes.
                EventTriggerListener.Get(_imagePool[i].item).onClick = ClickCallBack;
            }
        }

    }

    void ClickCallBack(GameObject go)
    {
        // The GameObject's name is parsed as its pool index. For example, clicking "2" takes
        // _imagePool[2].guid, and every node with that guid shows its mask while the others hide
        // theirs. A non-numeric name is ignored.
        int index = 0;
        if (int.TryParse(go.name, out index))
        {
            recorGUID = _imagePool[index].guid;
            foreach (var item in _imagePool)
            {
                if (item.guid == recorGUID)
                {
                    item.mask.SetActive(true);
                }
                else
                {
                    item.mask.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// A failed download leaves the image's current sprite.
    /// </summary>
    IEnumerator LoadSprite(string url, Image image)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D texture2d = www.texture;
            Sprite sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
            image.sprite = sprite;
        }
    }

    /// <summary>
    /// The client data is filled first, so saveHouseLayoutSolution receives the form values along
    /// with the updated dto.
    /// </summary>
    void SaveClickHandle()
    {
        SetCurClientData();

        dto.name = effectInput.text;

        //更新主图：
        if (!string.IsNullOrEmpty(recorGUID))
        {
            // The same index is used for the dto and ShareMethods.currentProgramData, so both
            // texture lists must be in the same order. The second must have at least as many
            // entries as the first.
            for (int i = 0; i < dto.solutionTextures.Count; i++)
            {
                if (dto.solutionTextures[i].gUID == recorGUID)
                {
                    dto.solutionTextures[i].isMainPhoto = true;
                    ShareMethods.currentProgramData.solutionTextures[i].isMainPhoto = true;
                }
                else
                {
                    dto.solutionTextures[i].isMainPhoto = false;
                    ShareMethods.currentProgramData.solutionTextures[i].isMainPhoto = false;
                }
            }
        }

        // Shows the loading indicator, then passes the dto, the client and a null third argument
        // to PCController before closing.
        LoadingPanel.loadingPanel.openLoading();

        ShareMethods.currentProgramData.name = dto.name;

        PCController.effectName = dto.name;

        PCController.pcController.saveHouseLayoutSolution(dto, clientData, null);

        Close();
    }

    private void SetCurClientData()
    {
        // The defaults fill only empty fields, so an existing client keeps its category, creation
        // time and UpdatedOn value.
        if (string.IsNullOrEmpty(clientData.Category))
        {
            clientData.Category = "潜在客户";
        }

        if (string.IsNullOrEmpty(clientData.CreatedOn))
        {
            clientData.CreatedOn = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        if (string.IsNullOrEmpty(clientData.UpdatedOn))
        {
            clientData.UpdatedOn = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        // These form values overwrite the client's fields on every save.
        clientData.HouseType = houseBuild.captionText.text;
        clientData.HouseAddress = villageName.text;
        clientData.ReminderTime = ZFTools.GetNowTime();
        clientData.ReminderContent = string.Empty;
        // CreatedOn is only filled when still empty, so an existing record keeps its creation time.
        if (string.IsNullOrEmpty(clientData.CreatedOn))
        {
            clientData.CreatedOn = ZFTools.GetNowTime();
        }

        clientData.Provience = province.captionText.text;
        clientData.City = city.captionText.text;
        clientData.Country = country.captionText.text;

        saveCurClientDataJson();
    }

    public override void Close()
    {
        base.Close();
        // Cleared so the next Open starts with no pending main-photo choice.
        recorGUID = string.Empty;
    }

    private bool CreateImage(int count)
    {
        if (imagePrefab == null)
        {
            return false;
        }

        if (_imagePool == null)
        {
            _imagePool = new List<MainImageNode>();
        }

        // Creates nodes only for indices from the current pool size up to count minus one. For
        // example, a pool of 5 with count 7 creates "5" and "6"; count 3 creates none.
        for (int i = _imagePool.Count; i < count; i++)
        {
            GameObject obj = GameObject.Instantiate(imagePrefab);
            obj.name = i.ToString();
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.SetParent(imageParent);

            MainImageNode node = new MainImageNode();
            node.item = obj;
            node.image = obj.GetComponent<Image>();
            // The prefab must have a child named "Image" to act as the selection mask.
            node.mask = obj.transform.Find("Image").transform.gameObject;

            _imagePool.Add(node);

        }

        // Every node is hidden here. Open then reactivates only as many as the dto has textures.
        for (int i = 0; i < _imagePool.Count; i++)
        {
            _imagePool[i].item.SetActive(false);
        }

        return true;
    }

    /// <summary>
    /// Fills the province list from the dictionary keys. It then fills the cities of the province
    /// shown and the counties of the city shown, so the three lists start out consistent.
    /// </summary>
    void RefreshProvinceAndCity()
    {
        var proviceDic = RoomStyleAndType.Instance.proviceDic;

        province.ClearOptions();
        List<string> keyList = new List<string>();

        foreach (var key in proviceDic.Keys)
        {
            keyList.Add(key);
        }
        province.AddOptions(keyList);

        city.ClearOptions();
        List<string> cityKeyList = new List<string>();
        foreach (var item in proviceDic[province.captionText.text])
        {
            cityKeyList.Add(item.Key);
        }
        city.AddOptions(cityKeyList);

        List<string> counties = proviceDic[province.captionText.text][city.captionText.text];

        country.ClearOptions();
        country.AddOptions(counties);
    }
}
