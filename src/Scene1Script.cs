/*
 * On Awake, sets the loading marker and a shared flag, writes a log line, then loads the house
 * layout scene.
 */
using UnityEngine;

public class Scene1Script : MonoBehaviour
{
    void Awake()
    {
        //记录当前加载的是哪个界面
        CUserInterface.fnSetLoading("1");
        ShareMethods.isLoadedLevelFromScene1 = true;
        ShareMethods.shareMethods.AddLogStrMessage("Secne1 Awake", false);
        Application.LoadLevel("Scene_HouseLayout");
    }

    void Start()
    {

    }
}
