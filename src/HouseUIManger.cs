/*
 * Creates UI panels on demand under the canvas named PCCanvas and keeps the most recently awakened
 * manager in a static field. Awake must run before any panel property is read, because it finds
 * that canvas, caches its transform as the parent for new panels and sets its scaler to match
 * height fully. Each panel getter instantiates its prefab on the first read, caches the component
 * and initializes it. Later reads return the cached panel until the field compares equal to null,
 * which Unity also reports once the panel's object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 只有家装设计的时候才会创建该面板
/// </summary>
public class HouseUIManger : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so when several managers exist, the one that woke last is
    /// returned.
    /// </summary>
    private static HouseUIManger instance;
    public static HouseUIManger Instance
    {
        get
        {
            return instance;
        }
    }
    public bool State
    {
        get
        {
            // activeSelf is the object's own flag, so this can read true while an inactive parent
            // keeps the object hidden.
            return gameObject.activeSelf;
        }
        set
        {
            if (gameObject != null)
            {
                gameObject.SetActive(value);
            }
        }
    }
    private CanvasScaler canvasScaler;
    private Transform parent;
    private const string parentName = "PCCanvas";
    
    void Awake()
    {
        instance = this;
        // GameObject.Find returns null when no active object has this name, and the .transform
        // access then throws, so the canvas must exist and be active when this component wakes.
        parent = GameObject.Find(parentName).transform;
        canvasScaler = parent.GetComponent<CanvasScaler>();
        // In ScaleWithScreenSize mode, a value of 1 makes the canvas scale by screen height only
        // and ignore width.
        canvasScaler.matchWidthOrHeight = 1.0f;
    }

    private DrawWayPanel drawWay;
    [SerializeField]
    private GameObject drawObj;
    /// <summary>
    /// This is the only panel that has a setter; assigning null makes the next read build a fresh
    /// panel from drawObj.
    /// </summary>
    public DrawWayPanel DrawWay
    {

        get
        {
            if (drawWay == null)
            {
                // The panel is created as a child of the cached canvas, so this relies on Awake
                // having already set parent.
                GameObject go = Instantiate(drawObj, parent);
                drawWay = go.GetComponent<DrawWayPanel>();
                drawWay.Initialize();
            }
            return drawWay;
        }
        set
        {
            drawWay = value;
        }
    }

    private HouseTypeSearchPanel houseTypeSearch;
    [SerializeField]
    private GameObject houseTypeObj;
    public HouseTypeSearchPanel HouseTypeSearch
    {

        get
        {
            if (houseTypeSearch == null)
            {
                GameObject go = Instantiate(houseTypeObj, parent);
                houseTypeSearch = go.GetComponent<HouseTypeSearchPanel>();
                houseTypeSearch.Initialize();
            }
            return houseTypeSearch;
        }
    }

    private HouseSearchResultPanel houseResult;
    [SerializeField]
    private GameObject houseResultObj;
    public HouseSearchResultPanel HouseResult
    {
        get
        {
            if (houseResult == null)
            {
                GameObject go = Instantiate(houseResultObj, parent);
                houseResult = go.GetComponent<HouseSearchResultPanel>();
                houseResult.Initialize();
            }
            return houseResult;
        }
    }

    private ChangeMatPadPanel miniMatePanel;
    [SerializeField]
    private GameObject miniMatObj;
    public ChangeMatPadPanel MiniMatPanel
    {
        get
        {
            if (miniMatePanel == null)
            {
                GameObject go = Instantiate(miniMatObj, parent);
                miniMatePanel = go.GetComponent<ChangeMatPadPanel>();
                miniMatePanel.Initialize();
            }
            return miniMatePanel;
        }
    }

    private ChangeMatNodePadPanel miniMatNodePanel;
    [SerializeField]
    private GameObject miniMatNodeObj;
    public ChangeMatNodePadPanel MiniMatNodePanel
    {
        get
        {
            if (miniMatNodePanel == null)
            {
                GameObject go = Instantiate(miniMatNodeObj, parent);
                miniMatNodePanel = go.GetComponent<ChangeMatNodePadPanel>();
                miniMatNodePanel.Initialize();
            }
            return miniMatNodePanel;
        }
    }
    private ClickMeasurPanel measurePanel;
    [SerializeField]
    private GameObject measureObj;
    /// <summary>
    /// Unlike the other panels, this one is set up with Init and then closed right away, so the
    /// first read returns it in its closed state.
    /// </summary>
    public ClickMeasurPanel MeaasurePanel
    {
        get
        {
            if (measurePanel == null)
            {
                GameObject go = Instantiate(measureObj, parent);
                measurePanel = go.GetComponent<ClickMeasurPanel>();
                measurePanel.Init();
                measurePanel.Close();
            }
            return measurePanel;
        }

    }
    
    /// <summary>
    /// 存放房屋面板（已存在则不添加）
    /// </summary>
    private void Add(string name, GameObject game)
    {
        // The first registration for a name wins, and a later call with the same name leaves the
        // stored object unchanged.
        if (!list.ContainsKey(name))
        {
            list[name] = game;
        }
    }

    /// <summary>
    /// Maps panel names to panel objects; this private map is filled only through Add.
    /// </summary>
    private Dictionary<string, GameObject> list = new Dictionary<string, GameObject>();

}
