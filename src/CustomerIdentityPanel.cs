/*
 * Lets a customer pick an identity from tiles whose GameObject names are integers, then sends the
 * choice to the server through the complete button. Init wraps each tile in an IdentityNode with
 * its Mask image and routes clicks to OnClickGame, which records the choice in index and swaps the
 * mask sprites. On success the identity is stored through ZFTools and PersonHomePanel opens.
 * SetLogingState must be called after Open, because Open resets loginValue to 0.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class CustomerIdentityPanel : UIView
{
    public class IdentityNode
    {
        /// <summary>
        /// 选择项
        /// </summary>
        public GameObject item;
        /// <summary>
        /// 选择项的遮盖层
        /// </summary>
        public Image mask;
        /// <summary>
        /// 选项的值
        /// </summary>
        public int Index { get { return int.Parse(item.name); } }
    }

    //完成
    public Button completeBtn;
    //选中
    public Sprite selectSprite;
    //未选中
    public Sprite unSelectSprite;
    //提示
    public GameObject tips;
    //枚举索引
    private int index;
    //登录类型
    private int loginValue;
    /// <summary>
    /// 对应的图例
    /// </summary>
    public List<GameObject> initGame = new List<GameObject>();
    private List<IdentityNode> node = new List<IdentityNode>();

    public override void Init()
    {
        tips.SetActive(false);

        completeBtn.onClick.AddListener(() =>
        {
            // On success it closes, sets the register gift panel to level 2 if that panel exists,
            // stores index locally and opens PersonHomePanel. Unless loginValue is 4, it also
            // passes 1 for Office and 0 for any other identity.
            PCController.pcController.personIdentityType(index, (bool n, defaultAddData data) =>
            {
                if (n && data.IsOperationSuccess)
                {
                    Close();
                    if (RegisterGiftPanel.Instance != null)
                        RegisterGiftPanel.Instance.setLevel(2);
                    ZFTools.SetCutomerIdentity(index);
                    CustomerIdentity identityType = (CustomerIdentity)index;

                    UIManger.Instance.OpenPanel<PersonHomePanel>().Open();
                    if (loginValue != 4) UIManger.Instance.OpenPanel<PersonHomePanel>().SetCivleOrOffice(identityType == CustomerIdentity.Office ? 1 : 0);
                }
                else
                {
                    PCController.pcController.showAlertMessage(data.ErrorMessage, 3f);
                    return;
                }

            });

        });

        for (int i = 0; i < initGame.Count; i++)
        {
            IdentityNode identity = new IdentityNode();
            // Each tile needs a child named "Mask" with an Image component.
            Image mask = initGame[i].transform.Find("Mask").GetComponent<Image>();
            mask.sprite = unSelectSprite;

            identity.item = initGame[i];
            identity.mask = mask;
            node.Add(identity);

            EventTriggerListener.Get(initGame[i]).onClick += OnClickGame;

        }

    }

    /// <summary>
    /// 设置登录状态值
    /// </summary>
    /// <param name="loginValue"></param>
    public void SetLogingState(int loginValue)
    {
        this.loginValue = loginValue;
    }

    /// <summary>
    /// Tile names must parse as integers, and id 10 shows the tips object. Clicking the already
    /// selected tile changes nothing. Every other tile returns to the unselected sprite.
    /// </summary>
    private void OnClickGame(GameObject go)
    {
        var id = int.Parse(go.name);
        if (id == 10)
        {
            tips.gameObject.SetActive(true);
        }
        else
        {
            tips.SetActive(false);
        }

        foreach (var nd in node)
        {
            if (nd.Index == id)
            {
                if (index != id)
                {
                    nd.mask.sprite = selectSprite;
                    completeBtn.interactable = true;
                    index = id;
                }
            }
            else
            {
                nd.mask.sprite = unSelectSprite;
            }
        }
    }

    /// <summary>
    /// Resets the choice, the login value and the masks. Completion stays disabled until a tile is
    /// picked.
    /// </summary>
    public override void Open()
    {
        base.Open();
        index = 0;
        loginValue = 0;
        for(int i=0;i<node.Count;i++)
        {
            node[i].mask.sprite = unSelectSprite;
        }
        completeBtn.interactable = false;
    }

}
