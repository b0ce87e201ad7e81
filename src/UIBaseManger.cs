/*
 * Singleton that owns every UIBase panel under it, keyed by runtime type. Start collects them,
 * including inactive ones, calls Init on each and on NewBulidTipPanel, closes them all and then
 * opens the default set. Static helpers open and close groups of panels and popups.
 * OnApplicationQuit blocks quitting until ExitSystem is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所有UI面板的管理器
/// </summary>
public class UIBaseManger : MonoBehaviour
{
    private UIBase[] uIBases;
    private static UIBaseManger _instance;
    public static UIBaseManger Instance
    {
        get
        {
            return _instance;
        }
    }

    //常规面板
    private Dictionary<System.Type, UIBase> dict = new Dictionary<System.Type, UIBase>();
   
    //弹出面板
    private List<UIBase> _listPop=new List<UIBase> ();

    //弹出装修记录面板
    public UIBase NewBulidTipPanel;

    void Awake()
    {
        // A later copy destroys its whole GameObject at once, so only the first instance registers
        // panels.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        _instance = this;

    }

    public void Start()
    {
        ExitSystem = false;
        elpise = 0;

        uIBases = transform.GetComponentsInChildren<UIBase>(true);
        //开始初始化面板
        for (int i = 0; i < uIBases.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so two panels of the same class, or
            // NewBulidTipPanel also being a child, stop startup.
            dict.Add(uIBases[i].GetType(), uIBases[i]);

            uIBases[i].Init();
        }


        dict.Add(NewBulidTipPanel.GetType(), NewBulidTipPanel);

        NewBulidTipPanel.Init();


        CloseAll();

        Open();

        

        GetWindow<SetCameraScalePanel>().Open(string.Empty);

        GetWindow<TopOpratePanel>().SetCameraScale();
    }

    public static T GetWindow<T>() where T: UIBase
    {
        // Throws KeyNotFoundException when no panel of type T was registered, and needs Awake to
        // have set the instance.
        return _instance.dict[typeof(T)] as T;
    }

    public void Open()
    {
        GetWindow<SetCameraScalePanel>().Open(string.Empty);


        if (DrawRoomScript.drawRoomScript.AppCurrentMode != AppMode.HomeMode)
        {
            GetWindow<LeftMenuManger>().Open(string.Empty);

            GetWindow<RightBottomPanel>().Open(string.Empty);
        }
        GetWindow<TopOpratePanel>().Open(string.Empty);
    }

    public static void CloseOpenPane()
    {
        GetWindow<LeftMenuManger>().Close();

        GetWindow<TopOpratePanel>().Close();

        GetWindow<RightBottomPanel>().Close();

    }

    public static void AddPop(UIBase bases)
    {
        // Duplicates are ignored, and ClosePopPanel closes popups without removing them from the
        // list.
        if (!_instance._listPop.Contains(bases))
        {
            _instance._listPop.Add(bases);
        }
    }

    public static void ClosePopPanel()
    {
        for (int i = 0; i < _instance._listPop.Count; i++)
        {
            _instance._listPop[i].Close();
        }

        GetWindow<RightBottomPanel>().CloseRightPop();
    }


    public void CloseAll()
    {
        for (int i = 0; i < uIBases.Length; i++)
        {
            uIBases[i].Close();
        }
    }


    /// <summary>
    /// 是否完全关闭方案
    /// </summary>
    public bool ExitSystem
    {
        get;set;

    }

    float elpise;
    void OnApplicationQuit()
    {
        if (ExitSystem)
        { 
            return;
        }
        else
        {
            // Quitting is cancelled unless ExitSystem is set. With 2D or 3D undo records present,
            // the NewBuildPanel save prompt is shown instead. Otherwise ExitSystem is set and Quit
            // runs again, which then passes this check.
            Application.CancelQuit();

            /*如果当前方案是新建方案*/
            if(CHouse2D_UndoAndRedo.isRecordHave2D||CHous3D_UndoAndRedo.isRecordHave3D)
            {
                CUserInterface.fnSetLoading("0");
                GetWindow<NewBuildPanel>().IsExitPCApp = true;
                GetWindow<NewBuildPanel>().SetContent("是否保存当前方案？");
                return;
            }

            ExitSystem = true;
            UnityEngine.Application.Quit();

        }
    }

    System.Collections.IEnumerator WaitFor()
    {
        yield return new WaitForSeconds(2f);

        ExitSystem = true;
        UnityEngine.Application.Quit();
    } 
}
