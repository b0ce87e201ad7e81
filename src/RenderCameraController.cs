/*
 * Saves, restores and deletes camera viewpoints for either a room or the whole home model, and
 * later swaps in their preview image URLs. addRenderCamera starts a coroutine that creates a
 * viewpoint record, captures a PNG and writes it to disk, and waits for the file. The coroutine
 * then uploads the image, and on failure removes the record again through deleteRenderCamera.
 * loadRenderCamera copies a stored record's lens and orbit values onto the 3D camera. A null room
 * selects the home-model list, and the type codes 0, 1 and 2 (room, room panorama, home model)
 * match those read by updateRenderCameraMainImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class RenderCameraController : MonoBehaviour
{

	/// <summary>
	/// Set in Awake to the most recently awoken instance, so other code can reach this controller
	/// without a lookup.
	/// </summary>
	public static RenderCameraController renderCameraController;

    void Awake()
    {
		renderCameraController = this;
	}

    public void addRenderCamera(RoomDto room, bool isPano) {
        StartCoroutine(curAddRenderCamera(room, isPano));
    }

    /// <summary>
    /// type ends as 2 for the home model, 0 for a normal room view, and 1 whenever isPano is set,
    /// even with a null room. For example, room null with isPano true gives type 1.
    /// </summary>
    private IEnumerator curAddRenderCamera(RoomDto room, bool isPano) {
        int type = 0;
        RenderCameraDto _dto = null;
        if (room == null)
        {
            type = 2;
            _dto = ShareMethods.currentProgramData.addHomeModelRenderCameraDto();
        }
        else {
            _dto = room.addRenderCameraDto(isPano);
        }
        if (isPano)
        {
            type = 1;
        }
        // Waits one frame after creating the record before any pixels are captured.
        yield return 0;
        if (_dto != null) {

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addRenderCamera start  ");

			string guid = Guid.NewGuid().ToString();

			bool SwitchCamera = false;
			SwitchCamera = UIBaseManger.GetWindow<RenderImagePanel> ().SwitchCamera;

			if (SwitchCamera) {
				RenderTexture rt = UIBaseManger.GetWindow<RenderImagePanel> ().RenderTex3D;
				int w = rt.width;
				int h = rt.height;
				Texture2D tex = new Texture2D (w, h, TextureFormat.ARGB32, false);
				// ReadPixels copies from the active render texture, so rt must be made active
				// before the read.
				RenderTexture.active = rt;
				tex.ReadPixels (new Rect (0, 0, w, h), 0, 0);
				tex.Apply ();

				string path = ShareMethods.ReturnChoosePath (guid+".png", ShareMethods.currentProgramData.id.ToString ());
				// The image is written under the FangAnBrowse folder instead of Furnitures in the
				// path that ReturnChoosePath returns.
				string _url = path.Replace ("/Furnitures/", "/FangAnBrowse/");
				byte[] bts = tex.EncodeToPNG ();
				ShareMethods.CreateAssetsFile (_url.Replace ("file://", string.Empty), bts, bts.Length);

				ShareMethods.shareMethods.AddDiagnosisLogStrMessage("addRenderCamera 3  ");
				float timeOut = 5.0f;
				// Polls every 0.1 seconds until the written file appears. Each pass subtracts only
				// Time.deltaTime from the 5-second budget.
				while (!File.Exists(_url.Replace("file://",string.Empty)) && timeOut > 0) {
					yield return new WaitForSeconds(0.1f);
					timeOut -= Time.deltaTime;
				}
				bts = null;
				UnityEngine.Object.Destroy(tex);
				tex = null;
				_dto.listImage = _url;

			} else {
				// The UI canvas and the roam camera are switched off so that the screenshot shows
				// only the scene.
				Transform CanvasTrans = GameObject.Find ("PCCanvas").transform;
				if (CanvasTrans != null) {
					CanvasTrans.gameObject.SetActive (false);
				}

				GlobalObject.cameraRoam.GetComponent<Camera> ().enabled = false;
				Rect rect = new Rect (0, 0, Screen.width, Screen.height);

				Texture2D cutImage = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

				ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 1  ");
				// ReadPixels on the screen must run after rendering finishes, otherwise it reads
				// an incomplete frame.
				yield return new WaitForEndOfFrame();
				cutImage.ReadPixels(rect, 0, 0,false);
				cutImage.Apply();
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CutImage 2  ");

				// Holds for one more frame before the canvas is restored.
				yield return cutImage;
				if (CanvasTrans != null) {
					CanvasTrans.gameObject.SetActive (true);
				}
				// Scales the capture to 240 pixels wide and keeps its aspect ratio. For example, a
				// 1920x1080 screen gives 240 by 1080*240/1920 = 135.
				Texture2D _tempTex = ShareMethods.shareMethods.ScaleTexture(cutImage, 240, (int)(rect.height*240/rect.width));
				cutImage.name = guid;

				string path = ShareMethods.ReturnChoosePath (guid+".png", ShareMethods.currentProgramData.id.ToString ());
				string _url = path.Replace ("/Furnitures/", "/FangAnBrowse/");

				byte[] bts = _tempTex.EncodeToPNG ();
				ShareMethods.CreateAssetsFile (_url.Replace ("file://", string.Empty), bts, bts.Length);
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("addRenderCamera 3  ");
				float timeOut = 5.0f;
				while (!File.Exists (_url.Replace ("file://", string.Empty)) && timeOut > 0) {
					yield return new WaitForSeconds (0.1f);
					timeOut -= Time.deltaTime;
				}
				bts = null;
				UnityEngine.Object.Destroy (cutImage);
				cutImage = null;
				_dto.listImage = _url;

				GlobalObject.cameraRoam.GetComponent<Camera> ().enabled = true;
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("addRenderCamera end");
			}
			// Uploads only when a local file path was set and the file exists. Otherwise the
			// record keeps its local path and no toast is shown.
			if (!string.IsNullOrEmpty (_dto.listImage) && File.Exists(_dto.listImage.Replace("file://",string.Empty))){
				PCController.pcController.personUploadFiles (_dto.listImage, guid+ ".png", delegate(bool n, UploadFilesReponseData tempData) {
					if (n && tempData.IsOperationSuccess) {
						if (tempData.Result.Count > 0) {
							// On success the local path is replaced by the first returned remote
							// URL.
							_dto.listImage = tempData.Result [0].FileUrl;
							CUserInterface.fnSetLoading ("0");
							CSencesController.Instance.fnNewAlertCommonToast3DToIOS ("视角保存完成",0);
							UIBaseManger.GetWindow<RenderImagePanel> ().RefreshRenderCamera ();
						}
						else {
							CUserInterface.fnSetLoading ("0");
							CSencesController.Instance.fnNewAlertCommonToast3DToIOS ("视角保存失败,请重新尝试",0);
							// An empty upload result deletes the new viewpoint, the same as an
							// upload failure.
							deleteRenderCamera (room, _dto.GUID, isPano);
						}
					}
					else
					{
						CUserInterface.fnSetLoading ("0");
						CSencesController.Instance.fnNewAlertCommonToast3DToIOS ("视角保存失败,请重新尝试",0);
						deleteRenderCamera (room, _dto.GUID, isPano);
					}
				});
			} 
            // On iPad the host is told to refresh its list for the matching type code.
            if (ShareMethods.curDeviceType == MyDeviceType.iPad) {
                CSencesController.Instance.fnGetRenderCameraListToU3D(type.ToString());
            }
        }
    }

    /// <summary>
    /// Looks up the record by guid in the room's normal or panorama list, or in the home-model list
    /// when room is null. A missing record shows a failure toast.
    /// </summary>
    public void loadRenderCamera(RoomDto room,string guid, bool isPano) {
        RenderCameraDto _dto = null;
        if (room == null)
        {
            _dto = ShareMethods.currentProgramData.loadHomeModelRenderCamera(guid);
        }
        else
        {
            _dto = room.loadRenderCamera(guid, isPano);
        }
        if (_dto != null)
        {
			// Each camera component is checked separately, so a camera without an orbit controller
			// still gets its lens settings.
			if(CHouse3D.cHouse3D._3DCamera.GetComponent<Camera>() != null){
				CHouse3D.cHouse3D._3DCamera.GetComponent<Camera>().fieldOfView = (float)_dto.fieldOfView;
				CHouse3D.cHouse3D._3DCamera.GetComponent<Camera>().nearClipPlane = (float)_dto.clippingPlanes;
			}
			if(CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>() != null){
				CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>().target.localPosition = new Vector3((float)_dto.targetLocalPositionX,(float)_dto.targetLocalPositionY,(float)_dto.targetLocalPositionZ);
				CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>().idealDistance=(float)_dto.idealDistance;
				CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>().idealYaw = (float)_dto.idealYaw;
				CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>().idealPitch = (float)_dto.idealPitch;
			}
			// Lets the render panel finish its own handling once the camera values are applied.
			UIBaseManger.GetWindow<RenderImagePanel>().loadRenderCameraEnd(_dto); 
        }
        else
        {
			CSencesController.Instance.fnNewAlertCommonToast3DToIOS ("视角读取失败,请重新尝试",0);
        }
    }

    public void deleteRenderCamera(RoomDto room, string guid, bool isPano) {
        if (room == null)
        {
            ShareMethods.currentProgramData.deleteHomeModelRenderCamera(guid);
        }
        else
        {
            room.deleteRenderCamera(guid, isPano);
        }
    }

    public void updateRenderCameraMainImage(string jsonStr) {
        UpdateRenderCameraMainImageDto _dto = Newtonsoft.Json.JsonConvert.DeserializeObject<UpdateRenderCameraMainImageDto>(jsonStr);
        // "0" and "1" search the currently clicked room's normal and panorama lists, and "2"
        // searches the home-model list. Only the first record with a matching GUID is updated, and
        // any other type string does nothing.
        if (_dto.type == "0")
        {
            RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            foreach (RenderCameraDto renderDto in room.cameraList)
            {
                if (renderDto != null && renderDto.GUID == _dto.GUID)
                {
                    renderDto.listImage = _dto.url;
                    break;
                }
            }
        }
        else if (_dto.type == "1")
        {
            RoomDto room = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            foreach (RenderCameraDto renderDto in room.panoCameraList)
            {
                if (renderDto != null && renderDto.GUID == _dto.GUID)
                {
                    renderDto.listImage = _dto.url;
                    break;
                }
            }
        }
        else if (_dto.type == "2")
        {
            foreach (RenderCameraDto renderDto in ShareMethods.currentProgramData.homeModeCameraList)
            {
                if (renderDto != null && renderDto.GUID == _dto.GUID)
                {
                    renderDto.listImage = _dto.url;
                    break;
                }
            }
        }
    }
}
