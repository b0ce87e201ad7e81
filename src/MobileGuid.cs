/*
 * Runs a step-by-step mobile guide. The static stepState moves from 0 up to 6 through nextStep and
 * never goes past 6. Each step shows its own step objects and hides the rest. On steps 1, 3 and 5,
 * the screen position of the matching point object is stored in SimlatePoint. Step 1 also shows
 * the background and guide line, sets IsMobileGuid, turns off drag and pinch on the house anchor
 * and switches room drawing on. MobileGuidEnd turns drag and pinch back on and hides every guide
 * object. BGSelect has to run before step 1 so that wide screens show the wider backgrounds.
 */
using UnityEngine;

public class MobileGuid : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke most recently.
    /// </summary>
    public static MobileGuid mobileguid;
    /// <summary>
    /// This stays (0,0) until step 1, and steps 2, 4 and 6 keep the last stored value.
    /// </summary>
    public static Vector2 SimlatePoint = new Vector2(0, 0);
    public static bool SelfOnTap = false;

    public static bool IsMobileGuid=false;
    public static int stepState = 0;
    public GameObject BG;
    public GameObject BGbigger;
    public GameObject BG2;
    public GameObject BG2bigger;
    public GameObject OK;
    public GameObject Congratulation;
    public GameObject QuardLine;
    public GameObject Step1;
    public GameObject Step2;
    public GameObject Step3;
    public GameObject Step4;
    public GameObject Step5;
    public GameObject Step1Point;
    public GameObject Step2Point;
    public GameObject Step4Point;
    private void Awake()
    {
        mobileguid = this;
    }
    public void BGSelect()
    {
        // Compares the aspect ratio with 16:9. For example, 2340 by 1080 gives about 2.17, which
        // is above 1.78, so the wider backgrounds are swapped in and sized to about 2.17 times
        // 1080, roughly 2340 units. Screens that are equal or narrower keep the original BG and
        // BG2.
        if ((float)Screen.width / Screen.height > 16.0f / 9.0f)
        {
            BG = BGbigger;
            BG2 = BG2bigger;
            BG.GetComponent<UITexture>().width = (int)((float)Screen.width / Screen.height * 1080.0f);
            BG2.GetComponent<UITexture>().width = (int)((float)Screen.width / Screen.height * 1080.0f);
        }
    }

    public void nextStep()
    {
        // At step 6 this does nothing, so the final step is never passed and never replayed.
        if (stepState < 6)
        {
            stepState++;
            reloadStepGObj();
        }
    }

    void reloadStepGObj()
    {
        switch (stepState)
        {
            case 1:
                // WorldToScreenPoint returns a Vector3, and assigning it to the Vector2 field
                // drops z.
                SimlatePoint = GlobalObject.camera2D.WorldToScreenPoint(Step1Point.transform.position);
                Step1.SetActive(true);
                Step1Point.SetActive(true);
                Step2.SetActive(false);
                Step2Point.SetActive(false);
                Step3.SetActive(false);
                Step4.SetActive(false);
                Step4Point.SetActive(false);
                Step5.SetActive(false);
                BG.SetActive(true);
                QuardLine.SetActive(true);
                IsMobileGuid = true;
                // Scene drag and pinch stay off during the guide, so they cannot move the view
                // away from the guide's point objects.
                GlobalObject.houseAnchor.GetComponent<DragRecognizer>().enabled = false;
                GlobalObject.houseAnchor.GetComponent<PinchRecognizer>().enabled = false;
                DrawRoomScript.drawRoomScript.isDrawRoom = true;
                DrawRoomScript.drawRoomScript.isAddClosePoints = true;
                PanelManger.CombineInfo(MobilePanelType.MobileGuid, null, 0, null);
                break;
            case 2:
                Step1.SetActive(false);
                Step1Point.SetActive(false);
                Step2.SetActive(true);
                Step2Point.SetActive(true);
                Step3.SetActive(false);
                Step4.SetActive(false);
                Step4Point.SetActive(false);
                Step5.SetActive(false);
                break;
            case 3:
                SimlatePoint = GlobalObject.camera2D.WorldToScreenPoint(Step2Point.transform.position);
                Step1.SetActive(false);
                Step1Point.SetActive(false);
                Step2.SetActive(false);
                Step2Point.SetActive(false);
                Step3.SetActive(true);
                Step4.SetActive(false);
                Step4Point.SetActive(false);
                Step5.SetActive(false);
                break;
            case 4:
                Step1.SetActive(false);
                Step1Point.SetActive(false);
                Step2.SetActive(false);
                Step2Point.SetActive(false);
                Step3.SetActive(false);
                Step4.SetActive(true);
                Step4Point.SetActive(true);
                Step5.SetActive(false);
                break;
            case 5:
                SimlatePoint = GlobalObject.camera2D.WorldToScreenPoint(Step4Point.transform.position);
                Step1.SetActive(false);
                Step1Point.SetActive(false);
                Step2.SetActive(false);
                Step2Point.SetActive(false);
                Step3.SetActive(false);
                Step4.SetActive(false);
                Step4Point.SetActive(false);
                Step5.SetActive(true);
                break;
            case 6:
                // The last step hides the guide line and swaps BG for BG2, and BG2 stays visible
                // until MobileGuidEnd.
                CUserInterface.fnStartFitmentGuide();
                Step1.SetActive(false);
                Step1Point.SetActive(false);
                Step2.SetActive(false);
                Step2Point.SetActive(false);
                Step3.SetActive(false);
                Step4.SetActive(false);
                Step4Point.SetActive(false);
                Step5.SetActive(false);
                BG.SetActive(false);
                BG2.SetActive(true);
                QuardLine.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Undoes the input lock from step 1 and hides all guide objects, including OK and
    /// Congratulation. stepState, IsMobileGuid and isAddClosePoints keep their current values.
    /// </summary>
    public void MobileGuidEnd()
    {
        DrawRoomScript.drawRoomScript.isDrawRoom = false;
        GlobalObject.houseAnchor.GetComponent<DragRecognizer>().enabled = true;
        GlobalObject.houseAnchor.GetComponent<PinchRecognizer>().enabled = true;
        Step1.SetActive(false);
        Step1Point.SetActive(false);
        Step2.SetActive(false);
        Step2Point.SetActive(false);
        Step3.SetActive(false);
        Step4.SetActive(false);
        Step4Point.SetActive(false);
        Step5.SetActive(false);
        BG.SetActive(false);
        BG2.SetActive(false);
        QuardLine.SetActive(false);
        OK.SetActive(false);
        Congratulation.SetActive(false);
    }

}
