/*
 * Drives the popup for a selected furniture group. Each move, rotate, mirror, copy or delete
 * button builds a ChangeType, and CombineMethod sends it to either the 3D or the 2D host call. The
 * choice depends on Is3D, which is read from ShareMethods.is3D on every Open. Favoriting goes
 * through ZFTools. isOper blocks further favorite clicks until a callback comes back, and
 * combineGUID remembers a group GUID created during this opening so it can be un-favorited later.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClickFurnitureGroupPanel : UIBase
{
    public Button closeBtn;

    public Toggle rotationTog;
    public DragRotationProduct dragRotation;

    public Button copyBtn;

    public Button favroiteBtn;

    public Button delBtn;

    /// <summary>
    /// Mirror position loaded from RoomProduct.FlipStatus in Initialized. Each mirror click adds
    /// one, and the value is used modulo 4.
    /// </summary>
    public int EnumIndex { get; private set; }
    public Button mirrorBtn;

    private const string exterion = "_3DProduct";
    private const string exterion2d = "_2DProduct";
    public Button upBtn;
    public Button downBtn;
    public Button leftBtn;
    public Button rightBtn;

    public Button mius90Btn;
    public Button mius45Btn;
    public Button minus135Btn;

    public Button pos90Btn;
    public Button pos45Btn;
    public Button pos135Btn;
    public Button pos180Btn;

    public Button zeroBtn;

    public GameObject rotatePanel;
    public GameObject finePanel;

    /// <summary>
    /// Parses JsonValue on every access, so each read returns a new DoubleClickProduct.
    /// </summary>
    private DoubleClickProduct DCPType
    {
        get
        {


            return JsonMapper.ToObject<DoubleClickProduct>(JsonValue);
        }
    }


    public bool Is3D { get; set; }

    public Sprite unFavrioutSprite;
    public Sprite favrioutSprite;

    /// <summary>
    /// GUID of a group favorited during this opening. It is cleared on Open and takes priority over
    /// the JSON's GUIDs when cancelling.
    /// </summary>
    string combineGUID;


    public override void Init()
    {
        closeBtn.onClick.AddListener(() => {
            Close();
        });

        upBtn.onClick.AddListener(() => {
            FineTurning("up");
        });

        downBtn.onClick.AddListener(() => {
            FineTurning("down");
        });

        leftBtn.onClick.AddListener(() => {
            FineTurning("left");
        });

        rightBtn.onClick.AddListener(() => {
            FineTurning("right");
        });

        // Replaces any assigned reference with the first DragRotationProduct found in the
        // children. Drag rotation then reaches the same RotationHandle as the fixed-angle buttons.
        dragRotation = transform.GetComponentInChildren<DragRotationProduct>();

        if (dragRotation != null)
        {
            dragRotation.RotationAngleHandle += RotationHandle;
        }

        delBtn.onClick.AddListener(() => {
            // Copy and delete send an empty ChangeType. Only the method name, set in
            // CombineMethod, distinguishes them.
            CombineMethod("delete", new ChangeType());
            Close();
        });

        copyBtn.onClick.AddListener(() => {
            CombineMethod("copy", new ChangeType());
        });

        mirrorBtn.onClick.AddListener(() => {
            EnumIndex += 1;
            var index = EnumIndex % 4;
            var enumValue = ((MirrorEnum)index).ToString();
            var value = enumValue.Substring(1, enumValue.Length - 1);
            Mirror(value);
        });

        // isOper is false while a favorite request is pending and is reset only in the ZFTools
        // callbacks. Clicks during that time are ignored. The group message is chosen from the
        // state before the toggle.
        favroiteBtn.onClick.AddListener(() => {
            if (!isOper)
            {
                return;
            }
            isOper = false;

            var message = !FavrioutState ? "收藏组合" : "取消收藏组合";
          
            CUserInterface.userInterface.fnFavoriteGroup (message);

            FavrioutState = !FavrioutState;
        });

        mius90Btn.onClick.AddListener(() => {
            RotationHandle(-90f);
        });

        mius45Btn.onClick.AddListener(() => {
            RotationHandle(-45f);
        });

        minus135Btn.onClick.AddListener(() => {
            RotationHandle(-135f);
        });

        pos90Btn.onClick.AddListener(() => {
            RotationHandle(90f);
        });

        pos45Btn.onClick.AddListener(() => {
            RotationHandle(45f);
        });

        pos135Btn.onClick.AddListener(() => {
            RotationHandle(135f);
        });

        pos180Btn.onClick.AddListener(() => {
            RotationHandle(180f);
        });

        zeroBtn.onClick.AddListener(() => {
            RotationHandle(0f);
        });

        // Only the on state is handled. It shows the rotation panel and hides the fine-tuning
        // panel.
        rotationTog.onValueChanged.AddListener(n => {
            if (n)
            {
                rotatePanel.SetActive(true);
                finePanel.SetActive(false);
                rotationTog.isOn = true;
            }
        });

        rotatePanel.SetActive(true);
        finePanel.SetActive(false);
    }

    /// <summary>
    /// dir is "up", "down", "left" or "right" from the four arrow buttons. It is sent as
    /// "finetuning".
    /// </summary>
    void FineTurning(string dir)
    {
        var type = new ChangeType();
        type.paramsAry.changeType = dir;

        CombineMethod("finetuning", type);
    }
    
    void Mirror(string value)
    {
        var type = new ChangeType();
        type.paramsAry.MirrorValue = value;

        CombineMethod("mirror", type);
    }

    private Image favSprtie;
    /// <summary>
    /// Finds and caches the "Image" child of the favorite button on first use. Returns null when no
    /// button is assigned.
    /// </summary>
    public Image ChangeFavrioutSprite
    {
        get
        {
            if (favroiteBtn == null)
                return null;
            if (favSprtie == null)
            {
                favSprtie = favroiteBtn.transform.Find("Image").GetComponent<Image>();
            }
            return favSprtie;
        }
    }

    private bool favrioutSate;

    public bool FavrioutState
    {
        get { return favrioutSate; }
        // There is no equality guard, so every assignment sends a request. Setting true favorites
        // the current GroupsData, and on success stores the returned GroupGUID and shows the
        // favorite sprite.
        private set
        {
            if (value)
            {
                ZFTools.FavrioutGroups(UnityToPC.unityToPC.GroupsData, (n, guid) => {
                    isOper = true;
                    if (guid != null&&n)
                    {
                        combineGUID = guid.GroupGUID;
                        if (ChangeFavrioutSprite != null)
                        {
                            ChangeFavrioutSprite.sprite = n ? favrioutSprite : unFavrioutSprite;
                        }
                    }
                });
            }
            else
            {
                // The GUID to cancel is FavoriteGroupGUID when it is set. A GUID obtained by
                // favoriting during this opening overrides it. On success the sprite switches to
                // not-favorite and the GUID is removed from the local PCDatabase.
                var realtionGuid = string.Empty;
                if (!string.IsNullOrEmpty(DCPType.FavoriteGroupGUID))
                {
                    if (DCPType.FavoriteGroupGUID == DCPType.RoomProduct.GroupGUID)
                    {
                        realtionGuid = DCPType.RoomProduct.GroupGUID;
                    }
                    else
                    {
                        realtionGuid = DCPType.FavoriteGroupGUID;
                    }
                    
                    
                }
                realtionGuid = string.IsNullOrEmpty(combineGUID) ? realtionGuid : combineGUID;
                ZFTools.CancleFavrioutGroup(realtionGuid, n => {
                    isOper = true;
                    if (ChangeFavrioutSprite != null)
                    {
                        ChangeFavrioutSprite.sprite = n ? unFavrioutSprite : favrioutSprite;
                    }
                    if (n)
                    {
                        PCDatabase.pcDatabase.DeleteFavrioutGroupGUID(realtionGuid);
                    }
                        
                });
            }
            
            favrioutSate = value;
        }
    }
    bool isOper = true;
    void AddFaviroutCallBack(bool state, defaultData data)
    {
        if (data.IsOperationSuccess)
        {
        }
    }
    void DelFaviroutCallBack(bool state, DelFavoriteResponeData data)
    {
        if (data.ActionResult.Result.Equals("Success"))
        {

        }
    }
    /// <summary>
    /// The initial favorite state needs isFavoriteGroup to be "1" and a non-empty
    /// FavoriteGroupGUID. It is written to the backing field rather than the property, so opening
    /// sends no request. Invoking the toggle listener resets the view to the rotation panel.
    /// </summary>
    public override void Open(string str)
    {
        base.Open(str);
        combineGUID = string.Empty;
        Initialized();
        isOper = true;
        var fav = DCPType.isFavoriteGroup.Equals("1") && !string.IsNullOrEmpty(DCPType.FavoriteGroupGUID);
        if (ChangeFavrioutSprite != null)
        {
            ChangeFavrioutSprite.sprite = fav ? favrioutSprite : unFavrioutSprite;
        }
        favrioutSate = fav;
        rotationTog.onValueChanged.Invoke(true);
    }

    private void Initialized()
    {
        IsPopup = true;
        UIBaseManger.AddPop(this);
        Is3D = ShareMethods.is3D;
        // MirrorEnum member names carry a one-character "a" prefix. FlipStatus is prefixed to
        // parse it, and the mirror click strips the first character again.
        EnumIndex = (int)Enum.Parse(typeof(MirrorEnum), "a" + DCPType.RoomProduct.FlipStatus);
    }

    void RotationHandle(float angle)
    {
        var type = new ChangeType();
        type.paramsAry.angle = angle;

        CombineMethod("rotation", type);
    }
    void CombineMethod(string method, ChangeType ctype)
    {
        // The method name gets the 3D or 2D suffix, for example "rotation_3DProduct" or
        // "rotation_2DProduct". The JSON goes to the matching host call.
        ctype.methodType = string.Format("{0}{1}", method, Is3D ? exterion : exterion2d);

        var json = JsonMapper.ToJson(ctype);

        if (Is3D)
        {
            CUserInterface.userInterface.fnModifyProduce3D(json);
        }
        else
        {
            CUserInterface.userInterface.fnModifyProduce2D(json);
        }
    }
}
