/*
 * Handles a double tap in the 3D view by raycasting from the pointer and taking the first collider
 * tagged MyLightTag. If that collider is named "taiyang", it serialises the current room's sunDto.
 * Otherwise it builds a DoubleTapLightDto holding the tapped light, the room height and the room's
 * length and width. The JSON goes to CSencesController, and the light's parent object is stored in
 * ShareMethods.curClickLight. When no light is picked on devices other than iPad, MacOS and
 * Windows, the single-tap selection is cleared and UI is closed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class CHouse3D : MonoBehaviour {
	/// <summary>
	/// 获取照明数据
	/// </summary>
	private void myTapTwoLightAction()
	{
        // Taps over a UI element end here, so lights behind the UI are not selected through it.
        if (EventSystem.current.IsPointerOverGameObject())
            return;
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("myTapTwoLightAction start ", false);
        Ray myRay = GlobalObject.camera3D.ScreenPointToRay (Input.mousePosition);
        // Unity does not sort RaycastAll hits by distance, so the loop takes the first tagged hit
        // in array order, not the nearest one.
        RaycastHit[] hitOne = Physics.RaycastAll (myRay, 10000f);
		string tmpJson = null;
		bool clickSun = false;
		bool clickLight = false;
		foreach (RaycastHit hit in hitOne) {
			if (hit.collider != null && hit.collider.CompareTag ("MyLightTag")) {
				// The sun branch uses tmpRoom without a null check; the bounds code further down
				// checks it.
				RoomDto tmpRoom = ShareMethods.GetRoomDtoDataByGUID (ShareMethods.currentClickRoomGUID);
				if (hit.collider.name == "taiyang") {
                    // On Windows a sun hit sets neither flag, and the final device check excludes
                    // Windows, so the tap has no effect.
                    if (ShareMethods.curDeviceType != MyDeviceType.Windows) 
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("myTapTwoLightAction 1 ", false);
                        ShareMethods.curClickLight = hit.collider.transform.parent.gameObject;
                        // A zero waiJing is set before serialising, to 5 when UserCompanyRange
                        // equals that exact value and to 1 otherwise. This writes into the room's
                        // stored sunDto, not a copy.
                        if (tmpRoom.sunDto.waiJing == 0)
                        {
                            if (!string.IsNullOrEmpty(DrawRoomScript.drawRoomScript.UserCompanyRange) &&
                                DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
                                tmpRoom.sunDto.waiJing = 5;
                            else
                                tmpRoom.sunDto.waiJing = 1;
                        }
                        tmpJson = LitJson.JsonMapper.ToJson(tmpRoom.sunDto);
                        clickSun = true;
                    }
				} else {
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("myTapTwoLightAction 2 ", false);
					GlobalObject.threeDJianTou.SetActive(false);
					// The arrow is hidden and then placed at the tapped light's parent local
					// position.
					GlobalObject.threeDJianTou.transform.localPosition = hit.collider.transform.parent.transform.localPosition;
					DoubleTapLightDto tmpDto2 = new DoubleTapLightDto ();
					ShareMethods.curClickLight = hit.collider.transform.parent.gameObject;
					tmpDto2.clickLight = ShareMethods.getLightByName (tmpRoom, hit.transform.parent.name);
					// The room height is scaled by both exceptNum and furnitureScale, while length
					// and width below are scaled by furnitureScale only.
					tmpDto2.roomHeight = ShareMethods.returnRoomHeight (tmpRoom) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
					//房间长宽
					bool setFirstXY = true;
					float shiJieSmallX = 0;
					float shiJieSmallY = 0;
					float shiJieMaxX = 0;
					float shiJieMaxY = 0;
					// HomeMode takes bounds over every non-deleted point in the program, while
					// other modes use only the points of the tapped room.
					if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode) {
						for (int j = 0; j < ShareMethods.currentProgramData.PointList.Count; j++) {
							if (ShareMethods.currentProgramData.PointList[j] == null
								|| ShareMethods.currentProgramData.PointList[j].DeleteStatus == 1)
								continue;
							if (setFirstXY) {
								setFirstXY = false;
								shiJieSmallX = (float)ShareMethods.currentProgramData.PointList[j].x;
								shiJieSmallY = (float)ShareMethods.currentProgramData.PointList[j].y;
								shiJieMaxX = (float)ShareMethods.currentProgramData.PointList[j].x;
								shiJieMaxY = (float)ShareMethods.currentProgramData.PointList[j].y;
							}
							if (shiJieSmallX > (float)ShareMethods.currentProgramData.PointList[j].x) {
								shiJieSmallX = (float)ShareMethods.currentProgramData.PointList[j].x;
							}
							if (shiJieSmallY > (float)ShareMethods.currentProgramData.PointList[j].y) {
								shiJieSmallY = (float)ShareMethods.currentProgramData.PointList[j].y;
							}
							if (shiJieMaxX < (float)ShareMethods.currentProgramData.PointList[j].x) {
								shiJieMaxX = (float)ShareMethods.currentProgramData.PointList[j].x;
							}
							if (shiJieMaxY < (float)ShareMethods.currentProgramData.PointList[j].y) {
								shiJieMaxY = (float)ShareMethods.currentProgramData.PointList[j].y;
							}
						}
					} else {
						if (tmpRoom != null) {
							for (int j = 0; j < tmpRoom.PointGUIDList.Count; j++) {
								RoomPointDto tmpPoint = ShareMethods.GetPointDataByGUID (tmpRoom.PointGUIDList [j]);
								if (setFirstXY) {
									setFirstXY = false;
									shiJieSmallX = (float)tmpPoint.x;
									shiJieSmallY = (float)tmpPoint.y;
									shiJieMaxX = (float)tmpPoint.x;
									shiJieMaxY = (float)tmpPoint.y;
								}
								if (shiJieSmallX > (float)tmpPoint.x) {
									shiJieSmallX = (float)tmpPoint.x;
								}
								if (shiJieSmallY > (float)tmpPoint.y) {
									shiJieSmallY = (float)tmpPoint.y;
								}
								if (shiJieMaxX < (float)tmpPoint.x) {
									shiJieMaxX = (float)tmpPoint.x;
								}
								if (shiJieMaxY < (float)tmpPoint.y) {
									shiJieMaxY = (float)tmpPoint.y;
								}
							}
						}
					}
					//房间长度等于x轴距离，房间宽度等于y轴距离 * ShareMethods.furnitureScale
					tmpDto2.roomLength = Mathf.Abs(shiJieMaxX - shiJieSmallX) * ShareMethods.furnitureScale;
					tmpDto2.roomWidth = Mathf.Abs(shiJieMaxY - shiJieSmallY) * ShareMethods.furnitureScale;
					tmpJson = LitJson.JsonMapper.ToJson (tmpDto2);
					clickLight = true;
				}
				// Only the first tagged hit is handled.
				break;
			}
		}
		// A sun hit takes priority, and at most one handler runs per tap.
		if (clickSun)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("myTapTwoLightAction 4 ", false);
			CSencesController.Instance.fnClickSun(tmpJson);
		}
		else if (clickLight)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("myTapTwoLightAction 4 ", false);
			CSencesController.Instance.fnClickLight(tmpJson);
		}
        else if (ShareMethods.curDeviceType != MyDeviceType.iPad
            && ShareMethods.curDeviceType != MyDeviceType.MacOS
            && ShareMethods.curDeviceType != MyDeviceType.Windows)
        {
            // The fallback runs only when nothing was picked, and it passes "3" to the close call.
            clearTapOneSelectLight();
            CSencesController.Instance.fnTwoClickCloseIOSUI("3");
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("myTapTwoLightAction end ", false);
    }
}
