/*
 * Saves a house layout solution together with its customer record. Open parses a
 * HouseLayoutSolutionDto from the string, fills the name and address fields, and loads the stored
 * selected customer or creates a new one with a fresh GUID. It then shows one pooled thumbnail per
 * solution texture. Clicking a thumbnail records its GUID as the chosen main image. On save, the
 * customer fields are copied from the inputs and stored, the main-photo flags are set in both the
 * dto and ShareMethods.currentProgramData, and both records go to
 * PCController.saveHouseLayoutSolution. The province, city and county dropdowns cascade, so each
 * change refills the levels below it.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SaveClientSolutionPanel : UIBase
{
    public Button cancleBtn, saveBtn, oldClientsBtn,expandBtn;
    public InputField titleInput,contactName, telephoneInput, effectInput;
    public int houseType;
    public Dropdown houseStyle,houseBuild;
    public InputField villageName;
    public Dropdown province, city, country;
    public GameObject scrollView;
    public Transform imageParent;
    public GameObject imagePrefab;
    public Transform togglesParent;
    /// <summary>
    /// Collected including inactive children; Open hides the one whose index equals
    /// PCController.CurrentRangeType.
    /// </summary>
    private Toggle[] toggles;


    public GameObject hidePanel;
    private Vector3 originalPos;
    private Vector2 originalSize;
    /// <summary>
    /// GUID of the thumbnail chosen as the main image. While it is empty, saving keeps the existing
    /// main-photo flags. Close empties it again.
    /// </summary>
    private string recorGUID = string.Empty;
    private ClientsResponseData clientData { get; set; }
    private HouseLayoutSolutionDto dto { get; set; }
    private List<string> _styleList = new List<string>()
    {
        "现代","欧式","中式","美式","日式","地中海","田园","新古典","东南亚","北欧","新中式","乡村","工业","混搭","后现代"
    };

    private List<string> _houseBuild = new List<string>()
    {
        "一居","二居","三居","四居","五居","六居"
    };

    /// <summary>
    /// The thumbnail pool only grows, and each node's GameObject name is its index in this list.
    /// </summary>
    private List<MainImageNode> _imagePool;

    public class MainImageNode
    {
        public GameObject item;
        public string guid;
        public Image image;
        public GameObject mask;
    }

    private bool _sizeState;
    public bool SizeState
    {
        get
        {
            return _sizeState;
        }
        // Setting the current value does nothing. Expanding sets the scroll view height to 815,
        // moves it down by 238 and shows hidePanel. Collapsing restores the size and position
        // captured in Init.
        private set
        {
            if (_sizeState == value) return;
            if (value)
            {
                scrollView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(originalSize.x, 815);
                scrollView.transform.localPosition = new Vector3(originalPos.x, originalPos.y - 238, 0);
                BtnName.text = "收起 -";
            }
            else
            {
                scrollView.transform.GetComponent<RectTransform>().sizeDelta = originalSize;               
                scrollView.transform.localPosition = originalPos;
                BtnName.text = "更多 +";
            }
            hidePanel.SetActive(value);
            _sizeState = value;
        }

    }

    private Text btnName;
    public Text BtnName
    {
        // The first Text under expandBtn is looked up on first use and then cached.
        get
        {
            if (btnName == null)
            {
                btnName = expandBtn.GetComponentInChildren<Text>();
            }
            return btnName;
        }
    }

    public override void Init()
    {
        // Leaving for Scene_Personal happens only when entered through design or new-build and
        // saveStatus is 0; in every case the panel closes.
        cancleBtn.onClick.AddListener(delegate ()
        {
            //我的方案中创建新效果图或者从默认进入设计
            if (PCController.isDesignBtnClick || PCController.isNewBuildBtnClick)
            {
                //保存过并回到到个人中心
                if (PCController.saveStatus == 0)
                {
                    PCController.isNewBuildBtnClick = false;
                    PCController.isDesignBtnClick = false;
                    SceneManager.LoadScene("Scene_Personal");
                }
            }
            Close();
        });

        //省市区json获取
        RefreshProvinceAndCity();
        province.onValueChanged.AddListener(delegate (int a)
        {
            RefreshCity();
        });

        //选择省下级市，市改变时，刷新下级市和区级市
        city.onValueChanged.AddListener(delegate (int a)
        {
            RefreshCountry();
        });



        oldClientsBtn.onClick.AddListener(() =>
        {
            UIBaseManger.GetWindow<SelectCutomerPanel>().OpenPanel(CallBack);
        });
        //点击保存按钮
        saveBtn.onClick.AddListener(SaveClickHandle);
        expandBtn.onClick.AddListener(() =>
        {
            SizeState = !SizeState;
        });

        // The collapsed layout is captured here, before any expansion, so that SizeState can
        // restore it.
        originalPos = scrollView.transform.localPosition;
        originalSize = scrollView.transform.GetComponent<RectTransform>().sizeDelta;
        hidePanel.SetActive(false);

        //户型风格和类型
        this.houseStyle.ClearOptions();
        this.houseStyle.AddOptions(RoomStyleAndType.Instance.CurrentRangeStyle);

        houseBuild.ClearOptions();
        houseBuild.AddOptions(_houseBuild);

        toggles = togglesParent.GetComponentsInChildren<Toggle>(true);

        // Five hidden thumbnails are created in advance.
        this.CreateImage(5);
    }


    //客户 回调
    void CallBack(ClientsResponseData data)
    {
        // The customer picked in SelectCutomerPanel replaces the current one, is stored and is
        // shown in the inputs.
        clientData = data;
        saveCurClientDataJson();
        SetCustomerInfo(data.Name, data.ContactName, data.PhoneNumber);



    }

    private void saveCurClientDataJson()
    {
        // The CustomerID is overwritten with the current one every time before the customer data
        // is stored.
        clientData.CustomerID = ZFTools.GetCustomerID();
        ZFTools.SetCurSelectClientDataJsonStr(clientData);
    }

    private void SetCustomerInfo(string nameStr, string contactNameStr, string phoneNumberStr)
    {
        this.titleInput.text = nameStr;
        this.contactName.text = contactNameStr;
        this.telephoneInput.text = phoneNumberStr;
    }

    public override void Open(string str)
    {
        base.Open(str);

        // On the first Open the backing field is already false, so nothing changes; later it
        // collapses a panel left expanded.
        SizeState = false;


        dto = JsonMapper.ToObject<HouseLayoutSolutionDto>(str);
        // For example, with three toggles and CurrentRangeType 1, toggles 0 and 2 are shown and
        // toggle 1 is hidden.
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

        if (string.IsNullOrEmpty(dto.name))
        {
            // A solution with no name gets a default name of 效果图 followed by a ten-digit
            // yyMMddHHmm timestamp.
            this.effectInput.text = "效果图" + System.DateTime.Now.ToString("yyMMddHHmm");
        }
        else
        {
            this.effectInput.text = dto.name;
        }

        //户型地址
        if (dto.houseSolutionArea != null)
        {
            this.villageName.text = dto.houseSolutionArea.CommunityName;
            // Only the caption texts are set here, so the dropdown values and the lists below them
            // stay as they were.
            province.captionText.text = dto.houseSolutionArea.Province;
            city.captionText.text = dto.houseSolutionArea.City;
            country.captionText.text = dto.houseSolutionArea.County;
            houseBuild.captionText.text = dto.houseSolutionArea.HouseType;
        }

        clientData = ZFTools.GetCurSelectClientDataJsonStr();
        if (clientData != null)
        {
            SetCustomerInfo(clientData.Name, clientData.ContactName, clientData.PhoneNumber);
        }
        else
        {
            //如果客户资料为空则新建
            clientData = new ClientsResponseData();
            clientData.GUID = Guid.NewGuid().ToString();
        }

        //主图片，如果是复用效果图，则记录主图用于保存再次提交所用。
        if (CreateImage(dto.solutionTextures.Count))
        {
            for (int i = 0; i < dto.solutionTextures.Count; i++)
            {
                _imagePool[i].item.SetActive(true);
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
                // Assigning onClick replaces any handler from an earlier Open rather than adding
                // another.
                EventTriggerListener.Get(_imagePool[i].item).onClick = ClickCallBack;
            }
        }
    }

    private void ClickCallBack(GameObject go)
    {
        int index;
        // The clicked object's name is its pool index, as set in CreateImage. Masks are then
        // switched by GUID, so only the node with the chosen GUID stays marked.
        if (int.TryParse(go.name, out index))
        {
            recorGUID = _imagePool[index].guid;

            foreach (var node in _imagePool)
            {
                if (node.guid == recorGUID)
                {
                    node.mask.SetActive(true);
                }
                else
                {
                    node.mask.SetActive(false);
                }
            }

        }

    }

    private IEnumerator LoadSprite(string url, Image image )
    {
        WWW www = new WWW(url);
        // The coroutine waits for the download, and a sprite with a centred pivot is assigned only
        // when there is no error.
        yield return www;

        if (www.isDone && String.IsNullOrEmpty(www.error))
        {
            Texture2D t2d = www.texture;
            Sprite sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
            image.sprite = sprite;
        }
    }

    void SaveClickHandle()
    {
        PCController.isDesignBtnClick = false;
        // A customer title is required; without one only an alert is shown.
        if (!string.IsNullOrEmpty(titleInput.text))
        {

            //重新获取一次客户信息在dto中
            SetCurClientData();
            dto.name = effectInput.text;

            // The flags are set by index in both lists, so
            // ShareMethods.currentProgramData.solutionTextures must follow the same order as the
            // dto and have at least as many entries.
            if (!string.IsNullOrEmpty(recorGUID))
            {
                for (int i = 0; i < dto.solutionTextures.Count; i++)
                {

                    if ((dto.solutionTextures[i]).gUID == recorGUID)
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


            
            // The loading panel is opened before the save call, and the local name is updated at
            // once so that the panel is not needed again.
            LoadingPanel.loadingPanel.openLoading();

            //上传后效果图名称（上传提交后修改本地数据，防止再进此面板）
            ShareMethods.currentProgramData.name = dto.name;
            PCController.effectName = dto.name;
            PCController.pcController.saveHouseLayoutSolution(dto, this.clientData, null);
        }
        else
        {
            PCController.pcController.showAlertMessage("请输入客户称谓", 3);
        }
    }

    private void SetCurClientData()
    {
        clientData.Name = titleInput.text;
        clientData.ContactName = contactName.text;
        clientData.PhoneNumber = telephoneInput.text;
        // Category, CreatedOn and UpdatedOn are filled only when empty.
        if (string.IsNullOrEmpty(clientData.Category))
        {
            clientData.Category = "潜在客户";
        }
        if (string.IsNullOrEmpty( clientData.CreatedOn))
        {
            clientData.CreatedOn = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        if (string.IsNullOrEmpty(clientData.UpdatedOn))
        {
            clientData.UpdatedOn = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        clientData.HouseType = houseBuild.captionText.text;
        clientData.HouseAddress = villageName.text;
        // The reminder time is set to now on every save, and the reminder text is cleared.
        clientData.ReminderTime = ZFTools.GetNowTime();
        clientData.ReminderContent = string.Empty;
        if (string.IsNullOrEmpty(clientData.CreatedOn))
        {
            clientData.CreatedOn = ZFTools.GetNowTime();
        }

        clientData.Provience = province.captionText.text;
        clientData.City = city.captionText.text;
        clientData.Country = country.captionText.text;
        clientData.ContactName = contactName.text;

        // Storing also overwrites the CustomerID.
        saveCurClientDataJson();





    }

    public override void Close()
    {
        base.Close();
        // Clearing the chosen GUID means the next Open starts from the dto's own main-photo flags.
        recorGUID = string.Empty;
    }

    bool CreateImage(int count)
    {
        if (imagePrefab == null)
        {
            return false;
        }

        if (_imagePool == null)
        {
            _imagePool = new List<MainImageNode>();
        }

        // Only the missing nodes are created: with five in the pool and a count of seven, nodes 5
        // and 6 are added.
        for (int i = _imagePool.Count; i < count; i++)
        {
            GameObject go = Instantiate(imagePrefab);
            go.name = i.ToString();
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.SetParent(imageParent);

            MainImageNode node = new MainImageNode();
            node.item = go;
            node.image = go.GetComponent<Image>();
            // The prefab must have a child named "Image", which serves as the main-photo mask.
            node.mask = go.transform.Find("Image").transform.gameObject;
            _imagePool.Add(node);
        }

        for (int i = 0; i < _imagePool.Count; i++)
        {
            _imagePool[i].item.SetActive(false);
        }

        return true;
    }

    /// <summary>
    /// 城市和区级，默认显示默认项，如果改变切换刷下一级
    /// </summary>
    private void RefreshProvinceAndCity()
    {
        Dictionary<string, Dictionary<string, List<string>>> proviceDic = RoomStyleAndType.Instance.proviceDic;

        //给省框赋值
        province.ClearOptions();
        List<string> proviceOptions = new List<string>();
        foreach (string item in proviceDic.Keys)
        {
            proviceOptions.Add(item);
        }
        province.AddOptions(proviceOptions);

        RefreshCity();
    }

    private void RefreshCity()
    {
        Dictionary<string, Dictionary<string, List<string>>> proviceDic = RoomStyleAndType.Instance.proviceDic;

        //刷市
        city.ClearOptions();
        List<string> cityOptions = new List<string>();
        // The province caption must be a key of proviceDic, since the dictionary indexer throws
        // for a missing key.
        foreach (var item in proviceDic[province.captionText.text])
        {
            cityOptions.Add(item.Key);
        }
        city.AddOptions(cityOptions);

        RefreshCountry();
    }

    private void RefreshCountry()
    {
        Dictionary<string, Dictionary<string, List<string>>> proviceDic = RoomStyleAndType.Instance.proviceDic;

        //刷区
        List<string> countryOptions = proviceDic[province.captionText.text][city.captionText.text];
        country.ClearOptions();
        country.AddOptions(countryOptions);
    }



}
