/*
 * A Unity panel for editing one distance measurement kept as a JSON string. Open stores the
 * string, shows the distance and checks the toggle whose line GUID matches the selected one.
 * Confirm writes the typed distance and chosen GUID into a parsed copy and passes its JSON to
 * CUserInterface. Delete removes lines through the shared controller. Init must run first to wire
 * the buttons and the first two toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickMeasurPanel:MonoBehaviour {

    public Button closeBtn;
    public Button sureBtn;
    public Button DeleteBtn;

    public InputField disInput;

    public Toggle[] toggles;

    int NowIndex = 0;

    private string JsonValue = string.Empty;

    public void Init() {
        closeBtn.onClick.AddListener(() => {
            Close();
        });
        sureBtn.onClick.AddListener(() => {
            double num;
            // Text that doesn't parse as a number leaves the panel open and sends nothing.
            if(double.TryParse(disInput.text,out num)) {
                DistanceLineData data = DisD;
                data.Distance = num;


                data.SelectGUID = DisD.LineData[NowIndex].GUID;

                string json = LitJson.JsonMapper.ToJson(data);

                Close();

                CUserInterface.userInterface.fnGetFromIOSMeasureMent(json);

            }
        });

        DeleteBtn.onClick.AddListener(() => {
            // With several lines the whole list is deleted; with one, only the selected GUID.
            if(DisD.LineData.Count>1) {
                ShareMethods.shareMethods.distanceLineController.deleteBiaoChi(DisD.LineData, false);
            }
            else {
                ShareMethods.shareMethods.distanceLineController.deleteBiaoChi(DisD.SelectGUID, false);
            }
            DrawLineTo2D.current.measuringDistanceName = null;
            Close();
        });

        toggles[0].onValueChanged.AddListener((bool n) => {
            // Only a toggle turning on updates NowIndex; turning off is ignored.
            if(n) {
                Set(0,n);
            }
        });

        toggles[1].onValueChanged.AddListener((bool n) => {
            if(n) {
                Set(1,n);
            }
        });
    }

    private void Set(int index ,bool state) {
        toggles[index].isOn = state;
        NowIndex = index;
      
    }

    public void Open(string str) {
        if(InputNumberPanel.Instance!=null && InputNumberPanel.Instance.gameObject.activeSelf) {
            InputNumberPanel.Instance.Close(false);
        }
        this.gameObject.SetActive(true);
        JsonValue = str;

        // F0 rounds to whole units, e.g. 12.6 shows as 13.
        disInput.text = (DisD.Distance).ToString("F0");
        for(int i = 0;i<DisD.LineData.Count;i++) {
            // The i-th toggle shows the i-th line's image, so toggles needs at least as many
            // entries as LineData.
            StartCoroutine(RoomStyleAndType.Instance.LoasSprite(DisD.LineData[i].SamllImageUrl,toggles[i].transform.Find("Background").GetComponent<Image>())  );
            if(DisD.SelectGUID.Equals(DisD.LineData[i].GUID)) {
                toggles[i].isOn = true;
                NowIndex = i;
            }
            else {
                toggles[i].isOn = false;
            }
        }
    }

    public DistanceLineData DisD {
        get { return LitJson.JsonMapper.ToObject<DistanceLineData>(JsonValue); }
    }

    public void Close() {
        this.gameObject.SetActive(false);

    }

    private void Update() {
        // A left click anywhere outside UI while the panel is open closes it.
        if(Input.GetMouseButtonDown(0)) {
            if(this.gameObject.activeSelf) {
                if(!PanelManger.IsClickOnUGUI) {
                    Close();
                }
            }
        }
    }
}
