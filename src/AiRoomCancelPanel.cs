/*
 * Holds one persistent panel with a cancel button. The first instance through CheckInit becomes
 * Instance, and any later copy destroys its own object. Pressing the button cancels the AI room
 * through the user interface and then hides the panel.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class AiRoomCancelPanel : MonoBehaviour {

	public Button cancelBtn;
	public static AiRoomCancelPanel Instance;
	void OnEnable() {
		CheckInit();
	}

	void Awake() {
		CheckInit();
	}

	void Start() {
		Close(); ;
		DontDestroyOnLoad(this.gameObject);

	}
	private void CheckInit() {
		if(Instance == null) {
			Instance = this;
		} else if(Instance != this) {
			Destroy(gameObject);
			return;
		}
	}

	public void Open() {
		cancelBtn.gameObject.SetActive(true);
		cancelBtn.onClick.RemoveAllListeners();
		cancelBtn.onClick.AddListener(() => {
			CUserInterface.userInterface.fnCancelAiRoom();
			Close();
		});
		gameObject.SetActive(true);
	}

	public void Close() {
		cancelBtn.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}


}
