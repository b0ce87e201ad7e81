/*
 * Keeps this object alive across scene loads. When the design button is clicked, it fills a new
 * PlayU3DData with layout solution ID -1, no layout data, no room GUID and the current range
 * string, and then loads the house layout scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnterDesign : MonoBehaviour
{
    public Button designBtn;
    PlayU3DData playU3DData;
	// Use this for initialization
	void Start ()
    {
        // Without this, the LoadScene call in LoadToDesign would destroy the object, and
        // OnLevelWasLoaded would not run for the new scene.
        DontDestroyOnLoad(this.gameObject);
        designBtn.onClick.AddListener(LoadToDesign);
	}

    private void LoadToDesign()
    {
        playU3DData = new PlayU3DData();
        playU3DData.houseLayoutSolutionID = -1;
        playU3DData.houseLayoutSolutionData = null;
        playU3DData.ProviderVersion = 1;
        playU3DData.RoomGUID = null;
        playU3DData.UserCompanyRange = PCController.getCurrentRangeTypeString();
        SceneManager.LoadScene("Scene_HouseLayout");
    }
    void OnLevelWasLoaded(int level)
	{
        // A one-second wait starts only when the loaded scene has build index 1 and the mobile UI
        // flag is set.
        if (level == 1)
        {
            if (DrawRoomScript.drawRoomScript.isUnityMobileUI)
            {
                StartCoroutine(MobileLoadScene());
            }
        }
    }
    IEnumerator MobileLoadScene()
    {
        yield return new WaitForSeconds(1);
    }
}
