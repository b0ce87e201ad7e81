/*
 * One entry in the panorama list. SetPanoData fills its thumbnail, room type, GUID and date, and
 * Start wires up the toggles and the room type dropdown. Each dropdown change sends the room GUID
 * and the looked-up room type ID as JSON to CUserInterface.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 这个是全景里面的某一项
/// </summary>
public class KrPanoPrefab : MonoBehaviour {
    public Image SmallImage;
    public Toggle SelectPano;
    public Toggle SelectFront;
    public Text Date;

    public Dropdown RoomTypeSelect;

    public ToggleGroup FirstLookGroup;

    private PanoRoomType panoroomType = new PanoRoomType();

    public string SmallImageUrl { get; private set; }
    public string RoomGUID { get; private set; }

    public void Start() {
        // The toggle group is looked up under the grandparent as "FirstLookGrouop". Because the
        // group is shared, only one entry in the list can be the front view.
        FirstLookGroup = this.gameObject.transform.parent.parent.Find("FirstLookGrouop").GetComponent<ToggleGroup>();
        SelectFront.group = FirstLookGroup;
        SelectPano.onValueChanged.AddListener((bool a) => {

            // Unselecting the panorama also drops its front-view mark. Selecting it when no entry
            // is front makes this entry the front.
            if (!SelectPano.isOn && SelectFront.isOn) {
                SelectFront.isOn=false;
            }
            if (SelectPano.isOn && !this.FirstLookGroup.AnyTogglesOn()) {
                SelectFront.isOn = true;
            }
        });

        // Marking an entry as front also selects its panorama.
        SelectFront.onValueChanged.AddListener((bool a) => {
            if (!SelectPano.isOn && SelectFront.isOn) {
                SelectPano.isOn = true;
            }
        });

        RoomTypeSelect.onValueChanged.AddListener((int a) => {
            int RoomID;


            // The room type ID is looked up from the caption text, not from the option index.
            ShareMethods.shareMethods.ReturnRoomTypeID(RoomTypeSelect.captionText.text, out RoomID);


            panoroomType.RoomGUID = this.RoomGUID;
            panoroomType.RoomTypeId = RoomID;

            string JsonRoomType = LitJson.JsonMapper.ToJson(panoroomType);
            CUserInterface.userInterface.fnSetPanoramRoomType(JsonRoomType);

        });

    }

    public void SetPanoData( string smallImageUrl,string roomType,string roomGUID,string date) {
        this.SmallImageUrl = smallImageUrl;
        if (SmallImageUrl != null)
            StartCoroutine(LoadSprite(this.SmallImageUrl, SmallImage));

        // AddOptions appends to any options already in the dropdown.
        RoomTypeSelect.AddOptions(RoomStyleAndType.Instance.CurrentRangeType);
        // The selected value is moved to the matching option; the change listener is only added in
        // Start, so no change event is sent while the data is filled in.
        int roomTypeIndex = RoomTypeSelect.options.FindIndex(o => o.text == roomType);
        if (roomTypeIndex >= 0)
            RoomTypeSelect.value = roomTypeIndex;
        RoomTypeSelect.captionText.text = roomType;


        this.RoomGUID = roomGUID;

        Date.text = date;
    }

    /// <summary>
    /// Downloads the image and builds a sprite covering the whole texture with a centred pivot. On
    /// a download error the image is left as it was, and an empty URL clears it.
    /// </summary>
    IEnumerator LoadSprite(string str, Image image) {
        WWW www = new WWW(str);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error)) {
            Texture2D text = www.texture;
            Sprite sprite = Sprite.Create(text,
                new Rect(0, 0, text.width, text.height),
                new Vector2(0.5f, 0.5f));
            if (string.IsNullOrEmpty(str)) {
                image.sprite = null;
            } else {
                image.sprite = sprite;
            }
        }
    }
}
