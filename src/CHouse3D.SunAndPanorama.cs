/*
 * Places the sun marker and its round light-range disc for a room or for the whole home. It turns
 * a panorama camera and a downloaded panorama sphere on and off, applies perspective-camera
 * settings sent as underscore-separated strings, and turns the drawing engine's rooms, openings
 * and floor marks into a CAD result written out as JSON. The sun code keeps its state in a SunDto,
 * held either on the program data or on the room, and stores the position as an "x_y" string that
 * is parsed back on every call. Opening a panorama starts a download whose callback,
 * checkCloudPanoramaCallBack, switches from 2D to 3D when needed and records that in
 * isCheckQuanJingIn2D. Closing with state "0" reads that flag to decide whether to switch back to
 * 2D.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Net.NetworkInformation;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;


public partial class CHouse3D : MonoBehaviour
{
    #region 空间编辑  设计首页

    /// <summary>
    /// Runs one of two branches: home mode with a null room uses the program-wide sun, and draw
    /// mode with a room uses that room's sun; any other combination does nothing. Both branches
    /// centre the light-range disc on the room, create default sun settings when none exist, then
    /// place and tint the sun marker from the stored settings.
    /// </summary>
    void SetRoomSunGObj(RoomDto roomDto)
    {
        if (roomDto == null && (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode))
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj start HomeMode", false);

            float r;
            // Stored coordinates are divided by exceptNum to get scene units, and the disc sits at
            // -0.01, just below the floor plane.
            Vector2 centerPoint = ShareMethods.GetRoomCenter(roomDto, out r);
            GlobalObject.lightRange.transform.localPosition = new Vector3(centerPoint.x / ShareMethods.exceptNum, -0.01f, centerPoint.y / ShareMethods.exceptNum);

            // Raises r/100 to the next multiple of 15, always strictly above it: r = 2000 gives
            // 20/15 = 1.33, truncated to 1, plus 1, times 15 = 30; r = 1500 gives exactly 1, so 2
            // × 15 = 30 as well. The disc's local scale is twice this value, so r1 acts as its
            // radius.
            float r1 = (((int)(((r / 100f) / 15f))) + 1) * 15;
            GlobalObject.lightRange.transform.localScale = new Vector3(r1 * 2, r1 * 2, 1);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj 1", false);
            // Defaults are written only when no sun exists yet; a saved sun keeps its settings,
            // and only an empty coordinate is refilled below.
            if (ShareMethods.currentProgramData.sunDto == null)
            {
                //太阳特性
                ShareMethods.currentProgramData.sunDto = new SunDto();
                //太阳唯一标识
                ShareMethods.currentProgramData.sunDto.GUID = System.Guid.NewGuid().ToString();
                //开灯状态
                ShareMethods.currentProgramData.sunDto.isOpen = true;
                //动态变化状态
                ShareMethods.currentProgramData.sunDto.status = 1;
                //角度
                ShareMethods.currentProgramData.sunDto.angle = 45;
                //在模拟地板上的高度
                ShareMethods.currentProgramData.sunDto.marginFloor = 10;
                // The scenery value and the home flag depend only on whether the user's company
                // range equals the fixed text; an empty or any other value selects the home
                // defaults, 1 and true.
                if (!string.IsNullOrEmpty(DrawRoomScript.drawRoomScript.UserCompanyRange) && DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
                {
                    //外景
                    ShareMethods.currentProgramData.sunDto.waiJing = 5;
                    //是不是家装
                    ShareMethods.currentProgramData.sunDto.IsHome = false;
                }
                else
                {
                    //外景
                    ShareMethods.currentProgramData.sunDto.waiJing = 1;
                    //是不是家装
                    ShareMethods.currentProgramData.sunDto.IsHome = true;
                }
                //坐标  
                ShareMethods.currentProgramData.sunDto.coordinate = (centerPoint.x + r1 * ShareMethods.exceptNum) + "_" + centerPoint.y;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj 2", false);
            }
            // The default coordinate puts the sun r1 scene units along +x from the room centre,
            // stored in scaled units: with r1 = 30 and centre (cx, cy) the string is (cx +
            // 30·exceptNum)_cy.
            if (string.IsNullOrEmpty(ShareMethods.currentProgramData.sunDto.coordinate))
            {
                ShareMethods.currentProgramData.sunDto.coordinate = (centerPoint.x + r1 * ShareMethods.exceptNum) + "_" + centerPoint.y;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj 4", false);
            // The coordinate string must hold two numeric parts separated by '_'; each is divided
            // by exceptNum to return to scene units, and the second part becomes the scene z.
            float x = float.Parse(ShareMethods.currentProgramData.sunDto.coordinate.Split(new char[1] { '_' })[0]) / ShareMethods.exceptNum;
            float z = float.Parse(ShareMethods.currentProgramData.sunDto.coordinate.Split(new char[1] { '_' })[1]) / ShareMethods.exceptNum;
            GlobalObject.taiYang.SetActive(true);
            // Height is marginFloor divided by exceptNum and then by furnitureScale; the home
            // default of 10 gives 10 / exceptNum / furnitureScale, while the draw-mode default is
            // built so that this division yields room height + 1.
            GlobalObject.taiYang.transform.localPosition = new Vector3(x, ((float)ShareMethods.currentProgramData.sunDto.marginFloor) / ShareMethods.exceptNum / ShareMethods.furnitureScale, z);
            // The sun marker's first child carries the renderer; its texture and colour switch
            // between the open and closed look according to isOpen. Reading .material gives that
            // renderer its own material instance in Unity.
            if (ShareMethods.currentProgramData.sunDto.isOpen)
            {
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = ShareMethods.shareMethods.sunOpenImage;
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.color = ShareMethods.sunOpenColor;
            }
            else
            {
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = ShareMethods.shareMethods.sunCloseImage;
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.color = ShareMethods.sunCloseColor;
            }
        }
        else if (roomDto != null && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.DrawMode)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj start", false);

            float r;
            Vector2 centerPoint = ShareMethods.GetRoomCenter(roomDto, out r);
            GlobalObject.lightRange.transform.localPosition = new Vector3(centerPoint.x / ShareMethods.exceptNum, -0.01f, centerPoint.y / ShareMethods.exceptNum);

            // Same rounding as the home branch: the disc radius is r/100 raised to the next
            // multiple of 15.
            float r1 = (((int)(((r / 100f) / 15f))) + 1) * 15;
            GlobalObject.lightRange.transform.localScale = new Vector3(r1 * 2, r1 * 2, 1);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj 1", false);
            // Only a newly created room sun gets its coordinate aimed at a window; a room whose
            // sun already exists keeps its stored coordinate. marginFloor is stored as (room
            // height + 1) × exceptNum × furnitureScale, the inverse of the division used when the
            // marker is placed.
            if (roomDto.sunDto == null)
            {
                //太阳特性
                roomDto.sunDto = new SunDto();
                //太阳唯一标识
                roomDto.sunDto.GUID = System.Guid.NewGuid().ToString();
                //开灯状态
                roomDto.sunDto.isOpen = true;
                //动态变化状态
                roomDto.sunDto.status = 1;
                //角度
                roomDto.sunDto.angle = 45;
                //在模拟地板上的高度
                roomDto.sunDto.marginFloor = (ShareMethods.returnRoomHeight(roomDto) + 1) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                if (!string.IsNullOrEmpty(DrawRoomScript.drawRoomScript.UserCompanyRange) && DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
                {
                    //外景
                    roomDto.sunDto.waiJing = 5;
                    //是不是家装
                    roomDto.sunDto.IsHome = false;
                }
                else
                {
                    //外景
                    roomDto.sunDto.waiJing = 1;
                    //是不是家装
                    roomDto.sunDto.IsHome = true;
                }
                //坐标
                roomDto.sunDto.coordinate = (centerPoint.x + r1 * ShareMethods.exceptNum) + "_" + centerPoint.y;
                // Searches the room's walls in list order for the first window whose DeleteStatus
                // is not 1, skipping walls that are missing or marked deleted; the outer loop
                // stops as soon as one is found, so at most one window is used.
                RoomWallWindowDto wallWindowDto = null;
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj 2", false);
                foreach (var wallGUID in roomDto.WallGUIDList)
                {
                    RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
                    if (wall == null || wall.DeleteStatus == 1)
                        continue;
                    if (wall.WallWindowList != null && wall.WallWindowList.Count > 0)
                    {
                        foreach (var window in wall.WallWindowList)
                        {
                            if (window.DeleteStatus == 1)
                                continue;

                            wallWindowDto = window;
                            break;
                        }
                    }

                    if (wallWindowDto != null)
                        break;
                }
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj 3", false);

                // When no window is found, or its scene object is missing or has no parent, the
                // default coordinate along +x is kept.
                if (wallWindowDto != null)
                {
                    GameObject gObj = ShareMethods.GetProduct3DGObj(wallWindowDto.gUID);
                    GameObject oldParent = null;
                    if (gObj != null && gObj.transform.parent != null)
                    {
                        oldParent = gObj.transform.parent.gameObject;
                        // Detaching from the parent turns localPosition into the world position;
                        // the window's x and z are scaled back into stored units before it is
                        // reattached to the same parent.
                        gObj.transform.parent = null;
                        Vector3 curPositon = new Vector3(gObj.transform.localPosition.x * ShareMethods.exceptNum, gObj.transform.localPosition.z * ShareMethods.exceptNum, 0f);
                        if (oldParent != null)
                            gObj.transform.parent = oldParent.transform;

                        float centerX = float.Parse(roomDto.sunDto.coordinate.Split(new char[] { '_' })[0]);
                        float centerY = float.Parse(roomDto.sunDto.coordinate.Split(new char[] { '_' })[1]);
                        Vector3 targetPositon = new Vector3(centerX, centerY, 0f);
                        // curDis is the distance from the room centre to the default sun point
                        // (r1·exceptNum), and outDis is the distance from the centre to the
                        // window.
                        float curDis = Vector3.Distance(new Vector3(centerPoint.x, centerPoint.y, 0f), targetPositon);
                        float outDis = Vector3.Distance(new Vector3(centerPoint.x, centerPoint.y, 0f), curPositon);

                        // Moving from the window toward the centre by outDis − curDis leaves the
                        // sun on the line through centre and window, at distance curDis from the
                        // centre; a negative step moves away instead, so a window inside the
                        // circle is pushed out to it. Example: centre (0,0), curDis 3000, window
                        // at (5000,0) gives a step of 2000 and result (3000,0); a window at
                        // (1000,0) gives a step of −2000 and also (3000,0).
                        Vector3 result = Vector3.MoveTowards(curPositon, new Vector3(centerPoint.x, centerPoint.y, 0f), (outDis - curDis));

                        roomDto.sunDto.coordinate = result.x + "_" + result.y;
                    }
                }
            }
            // Refills a sun whose coordinate was saved empty, using the same +x default as a new
            // sun.
            if (string.IsNullOrEmpty(roomDto.sunDto.coordinate))
            {
                roomDto.sunDto.coordinate = (centerPoint.x + r1 * ShareMethods.exceptNum) + "_" + centerPoint.y;
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj 4", false);
            // Parsing happens after any window adjustment, so the marker uses the final
            // coordinate.
            float x = float.Parse(roomDto.sunDto.coordinate.Split(new char[1] { '_' })[0]) / ShareMethods.exceptNum;
            float z = float.Parse(roomDto.sunDto.coordinate.Split(new char[1] { '_' })[1]) / ShareMethods.exceptNum;
            GlobalObject.taiYang.SetActive(true);
            GlobalObject.taiYang.transform.localPosition = new Vector3(x, ((float)roomDto.sunDto.marginFloor) / ShareMethods.exceptNum / ShareMethods.furnitureScale, z);
            if (roomDto.sunDto.isOpen)
            {
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = ShareMethods.shareMethods.sunOpenImage;
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.color = ShareMethods.sunOpenColor;
            }
            else
            {
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = ShareMethods.shareMethods.sunCloseImage;
                GlobalObject.taiYang.transform.GetChild(0).GetComponent<Renderer>().material.color = ShareMethods.sunCloseColor;
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetRoomSunGObj end", false);
        }
    }

    /// <summary>
    /// Destroys every child of lightsParent. Iterating from the last index down keeps each
    /// remaining index valid, and Unity removes the objects only at the end of the frame, so they
    /// stay counted until then.
    /// </summary>
    void CloseLightRemoveGObj()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CloseLightRemoveGObj start", false);
        for (int i = GlobalObject.lightsParent.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = GlobalObject.lightsParent.transform.GetChild(i).gameObject;
            GameObject.Destroy(child);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CloseLightRemoveGObj end", false);
    }

    #endregion


    #region 全景图


    /// <summary>
    /// Handles the panorama-camera toggle. "1" locks the 3D view, sets isSetQuanJingCamera and
    /// activates the panorama camera at the clicked room's centre; "0" undoes all three and calls
    /// SetCurCloudRenderStatus with "0"; any other string only logs.
    /// </summary>
    public void SetCurCloudPanorama(string state)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPanorama start", false);
        if (state == "1")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPanorama 1", false);
            CSencesController.Instance.IsLock3D = true;
            isSetQuanJingCamera = true;
            GlobalObject.quanJingXiangJi.SetActive(true);
            RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (roomDto != null)
            {
                float r;
                Vector2 centerPoint = ShareMethods.GetRoomCenter(roomDto, out r);
                // When the check on the room's walls and centre returns true, the centre is
                // replaced by the point from GetPolyFocus; the radius from GetRoomCenter is not
                // used here.
                if (ShareMethods.TriangleInPolygonOuterOtherV2(roomDto.WallGUIDList, centerPoint))
                {
                    centerPoint = ShareMethods.GetPolyFocus(roomDto);
                }
                // The camera sits at y = 0 at the chosen point divided by exceptNum; if the
                // clicked room GUID matches no room, the camera is activated but left where it
                // was.
                GlobalObject.quanJingXiangJi.transform.localPosition = new Vector3(centerPoint.x / ShareMethods.exceptNum, 0f, centerPoint.y / ShareMethods.exceptNum);
            }
        }
        else if (state == "0")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPanorama 2", false);
            CSencesController.Instance.IsLock3D = false;
            isSetQuanJingCamera = false;
            GlobalObject.quanJingXiangJi.SetActive(false);
            SetCurCloudRenderStatus("0");
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPanorama end", false);
    }

    /// <summary>
    /// Performs the same steps as SetCurCloudPanorama("1"), without a state string.
    /// </summary>
    public void AutoSetCurCloudPanorama()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AutoSetCurCloudPanorama start", false);
        CSencesController.Instance.IsLock3D = true;
        isSetQuanJingCamera = true;
        GlobalObject.quanJingXiangJi.SetActive(true);
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (roomDto != null)
        {
            float r;
            Vector2 centerPoint = ShareMethods.GetRoomCenter(roomDto, out r);
            if (ShareMethods.TriangleInPolygonOuterOtherV2(roomDto.WallGUIDList, centerPoint))
            {
                centerPoint = ShareMethods.GetPolyFocus(roomDto);
            }
            GlobalObject.quanJingXiangJi.transform.localPosition = new Vector3(centerPoint.x / ShareMethods.exceptNum, 0f, centerPoint.y / ShareMethods.exceptNum);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("AutoSetCurCloudPanorama end", false);
    }

    /// <summary>
    /// Expects info as "state_url" or "state_url_id". At least two parts are required, and the id
    /// is taken only when there are exactly three parts; otherwise it is "0". The id is stored in
    /// curPanoramSolutionID before either branch runs, so the close path and the failure callback
    /// both see it.
    /// </summary>
    public void checkCloudPanorama(string info)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama start", false);
        string[] strs = info.Split(new char[] { '_' });

        string isOrNotState = strs[0];

        string url = strs[1];

        string panoramaID = "0";
        if (strs.Length == 3)
            panoramaID = strs[2];
        curPanoramSolutionID = panoramaID;

        if (isOrNotState == "1")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama 1", false);
            curPanoramaURL = url;
            // State "1" remembers the URL for a later close and hands the download to
            // DownloadManage with checkCloudPanoramaCallBack and the panorama sphere; both 2D and
            // 3D interaction stay locked until a close with "0".
            DownloadManage.downloadManage.downloadPanoramaAsset(url, checkCloudPanoramaCallBack, quanJingQiuObj, panoramaID);
            CSencesController.Instance.IsLock2Dand3D = true;
        }
        else if (isOrNotState == "0")
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama 2", false);
            // The close path works from curPanoramaURL saved by the last open, not from the URL in
            // this string: it clears the sphere texture, drops both the chosen path and the URL
            // from the downloaded list, and removes the cached texture entry.
            quanJingQiuObj.GetComponent<Renderer>().material.mainTexture = null;
            string currentpath = ShareMethods.ReturnPanoramaChoosePath(curPanoramaURL, curPanoramSolutionID);
            if (ShareMethods.downloadedURL.Contains(currentpath))
            {
                ShareMethods.downloadedURL.Remove(currentpath);
            }
            if (ShareMethods.downloadedURL.Contains(curPanoramaURL))
            {
                ShareMethods.downloadedURL.Remove(curPanoramaURL);
            }
            if (ShareMethods.shareMethods.textureAssetDic.ContainsKey(curPanoramaURL))
            {
                Texture2D tempTex = ShareMethods.shareMethods.textureAssetDic[curPanoramaURL];
                tempTex = null;
                ShareMethods.shareMethods.textureAssetDic.Remove(curPanoramaURL);
            }
            // Hides the panorama object, reactivates the 3D camera object and unlocks interaction
            // before any switch back to 2D.
            quanJingObj.SetActive(false);
            _3DCamera.SetActive(true);
            CSencesController.Instance.IsLock2Dand3D = false;

            // The callback sets isCheckQuanJingIn2D when the panorama was opened from 2D. In that
            // case this block reverses the callback's switch: 2D scripts and camera come back on
            // and render to the screen, the roam camera goes off, undo/redo lists are cleared and
            // orbiting stops.
            if (isCheckQuanJingIn2D)
            {
                ShareMethods.close3DScript();
                CHouse2D_API.open2DScript();
                GlobalObject.camera2D.targetTexture = null;
                GlobalObject.camera2D.GetComponent<Camera>().enabled = true;
                GlobalObject.cameraRoam.SetActive(false);
                // is3D is what the callback checks on the next open, so it is cleared here
                // together with the switch back to 2D.
                ShareMethods.is3D = false;
                if (GlobalObject.mapPanelObj2D != null)
                {
                    GlobalObject.mapPanelObj2D.SetActive(true);
                }
                CancelDragEnabled_True();
                CHous3D_UndoAndRedo.Instance.fnDestroyListAll();

                //相机转圈
                ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;

                //牵引操作
                DragRecognizer[] dragRecognizers = GlobalObject.houseAnchor.GetComponents<DragRecognizer>();
                // Gesture recognizers on the house anchor are re-enabled for 2D editing, while the
                // tap, drag and long-press recognizers on the object named "CHouse3D" are turned
                // off. The anchor must carry a PinchRecognizer, and the scene must contain an
                // object with that name.
                foreach (DragRecognizer d in dragRecognizers)
                {
                    d.enabled = true;
                }
                TapRecognizer[] tapRecognizers = GlobalObject.houseAnchor.GetComponents<TapRecognizer>();
                foreach (TapRecognizer d in tapRecognizers)
                {
                    d.enabled = true;
                }
                LongPressRecognizer[] longRecognizers = GlobalObject.houseAnchor.GetComponents<LongPressRecognizer>();
                foreach (LongPressRecognizer d in longRecognizers)
                {
                    d.enabled = true;
                }
                PinchRecognizer pinchRecognizers = GlobalObject.houseAnchor.GetComponent<PinchRecognizer>();
                pinchRecognizers.enabled = true;


                GameObject obj = GameObject.Find("CHouse3D");
                TapRecognizer[] tapRecognizers2 = obj.GetComponents<TapRecognizer>();
                foreach (TapRecognizer d in tapRecognizers2)
                {
                    d.enabled = false;
                }
                DragRecognizer[] dragRecognizers2 = obj.GetComponents<DragRecognizer>();
                foreach (DragRecognizer d in dragRecognizers2)
                {
                    d.enabled = false;
                }
                LongPressRecognizer[] longRecognizers2 = obj.GetComponents<LongPressRecognizer>();
                foreach (LongPressRecognizer d in longRecognizers2)
                {
                    d.enabled = false;
                }

                // The 3D camera object is deactivated last, after its orbit component has been
                // switched off.
                GlobalObject.camera3D.gameObject.SetActive(false);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanorama end", false);
    }


    /// <summary>
    /// Download callback. When both the texture and the target object are present, it shows the
    /// panorama, switching to 3D first if the app was in 2D. If either is null, it closes the
    /// panorama by calling checkCloudPanorama with state "0" and the current id; that string has
    /// three parts, so curPanoramSolutionID keeps its value.
    /// </summary>
    public void checkCloudPanoramaCallBack(Texture2D tex, GameObject obj)
    {
        if (obj != null && tex != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack start", false);

            // Already in 3D: the flag is cleared so a later close stays in 3D.
            if (ShareMethods.is3D)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack 1", false);
                isCheckQuanJingIn2D = false;
            }
            else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack 2", false);
                // Records that the panorama was opened from 2D, then switches to 3D. The 2D camera
                // renders into newRenderTexture2D and is disabled, the roam camera is shown, the
                // 3D camera renders to the screen with orbiting on, and the house is recentred.
                isCheckQuanJingIn2D = true;
                GlobalObject.camera3D.gameObject.SetActive(true);

                CHouse2D_API.close2DScript();
                ShareMethods.open3DScript();
                ShareMethods.is3D = true;
                GlobalObject.camera2D.targetTexture = GlobalObject.newRenderTexture2D;
                GlobalObject.camera2D.GetComponent<Camera>().enabled = false;
                GlobalObject.cameraRoam.SetActive(true);
                GlobalObject.camera3D.targetTexture = null;
                //相机转圈
                ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
                GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
                cHouse3D.CancelDragEnabled_True();
                ShareMethods.Goto3DSetHouseCenterPoint(null);
            }
            // The panorama object replaces the 3D camera view, the downloaded texture goes onto
            // the object passed to the download, and the scene controller is then told the display
            // has finished.
            quanJingObj.SetActive(true);
            _3DCamera.SetActive(false);
            obj.GetComponent<Renderer>().material.mainTexture = tex;

            CSencesController.Instance.panoImgDisplayEnd();

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("checkCloudPanoramaCallBack end", false);
        }
        else
        {
            checkCloudPanorama("0_0_" + curPanoramSolutionID);
        }
    }

    /// <summary>
    /// 透视图参数设置
    /// </summary>
    /// <param name="cValue"></param>
    public void SetCurCloudPerspective(string cValue)
    {
        // Expects "state_value" with a float value, except state "4", which carries seven parts.
        // Strings with fewer than two parts return before logging. float.TryParse sets _value to 0
        // when parsing fails, so the 0.1 start value does not survive a bad number. State "2" puts
        // the value into the camera target's local y, and state "3" does nothing.
        if (cValue.Split(new char[] { '_' }).Length < 2)
            return;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPerspective start", false);

        string stateValue = cValue.Split(new char[] { '_' })[0];
        string pushValue = cValue.Split(new char[] { '_' })[1];
        float _value = 0.1f;
        float.TryParse(pushValue, out _value);

        if (stateValue == "0")
        {
            // State "0" divides the value by the current render aspect ratio to get the camera's
            // field of view: 60 with a 1920×1080 image gives 60 / 1.778 ≈ 33.75. Nothing happens
            // until state "4" has stored a non-zero width and height. The angle slider is then
            // moved to the orbit's current ideal pitch, truncated to an int.
            if (curRenderImageWidth != 0 && curRenderImageHeight != 0)
            {
                _3DCamera.GetComponent<Camera>().fieldOfView = _value / ((float)curRenderImageWidth / curRenderImageHeight);
                UIBaseManger.GetWindow<RenderImagePanel>().CameraAngleSlider.setHanderPositionByIdealPitchAngle((int)(GlobalObject.camera3D.GetComponent<TBOrbit>().idealPitch), true);
            }
        }
        else if (stateValue == "1")
        {
            //返回手机端的值  大于手机端 近裁界面 = 返回手机端的值  小于手机端 近裁界面 = 0.1
            if (_value < 0.1f)
            {
                // Clamps the near clip plane to at least 0.1, so the 0 left by a failed parse also
                // becomes 0.1.
                _value = 0.1f;
            }
            _3DCamera.GetComponent<Camera>().nearClipPlane = _value;
        }
        else if (stateValue == "2")
        {
            //镜头高度
            _3DTarget.transform.localPosition = new Vector3(_3DTarget.transform.localPosition.x, _value, _3DTarget.transform.localPosition.z);
        }
        else if (stateValue == "3")
        {
            //透视图 - 垂直角度滑动条事件
        }
        else if (stateValue == "4")
        {
            //当前出图的宽高已经是该分辨率
            if (cValue.Split(new char[] { '_' }).Length == 7)
            {
                // State "4" reads width, height, field of view, scale type, safe width and safe
                // height from parts 1 to 6. The string must have exactly seven parts, and all six
                // must parse, or none of the stored render settings change.
                string width = cValue.Split(new char[] { '_' })[1];
                string height = cValue.Split(new char[] { '_' })[2];
                string _FOV = cValue.Split(new char[] { '_' })[3];
                string scaleType = cValue.Split(new char[] { '_' })[4];
                string safeWidth = cValue.Split(new char[] { '_' })[5];
                string safeHeight = cValue.Split(new char[] { '_' })[6];
                int _width = 0;
                int _height = 0;
                int _fov = 0;
                int _scaleType = 0;
                float _safeWidth = 0;
                float _safeHeight = 0;
                if (int.TryParse(width, out _width)
                    && int.TryParse(height, out _height)
                    && int.TryParse(_FOV, out _fov)
                    && int.TryParse(scaleType, out _scaleType)
                    && float.TryParse(safeWidth, out _safeWidth)
                    && float.TryParse(safeHeight, out _safeHeight)
                    )
                {
                    curRenderImageWidth = _width;
                    curRenderImageHeight = _height;
                    curRenderImageScaleType = _scaleType;
                    curSafeWidth = _safeWidth;
                    curSafeHeight = _safeHeight;
                    // The field of view uses the same division as state "0" with the new aspect
                    // ratio; the stored width and height let later state "0" calls reuse it.
                    _3DCamera.GetComponent<Camera>().fieldOfView = _fov / ((float)_width / _height);
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("SetCurCloudPerspective end", false);
    }



    /// <summary>
    /// Builds a CADResult from the drawing engine's data context and serializes it to JSON, which
    /// is only written to the diagnosis log. Lengths and coordinates are multiplied by 10, and
    /// engine X and Z become CAD X and Y.
    /// </summary>
    private void CreateCADResult()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult start", false);
        CADResult result = new CADResult();
        result.HouseName = ShareMethods.currentProgramData.name;

        result.Rooms = new List<CADRoom>();
        List<GaiaRoom> rooms = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRooms();
        foreach (GaiaRoom gaiaRoom in rooms)
        {
            CADRoom room = new CADRoom();
            room.RoomName = gaiaRoom.GUID;
            room.Walls = new List<CADWall>();
            foreach (GaiaWall wall in gaiaRoom.GetWalls())
            {
                CADWall wallDto = new CADWall();
                // A wall starting at X 1.2, Z 3.4 gives an interior begin of (12, 34); the end
                // point is converted the same way.
                wallDto.interiorBeginX = wall.StartingPoint.X * 10;
                wallDto.interiorBeginY = wall.StartingPoint.Z * 10;
                wallDto.interiorEndX = wall.EndingPoint.X * 10;
                wallDto.interiorEndY = wall.EndingPoint.Z * 10;
                room.Walls.Add(wallDto);
            }
            result.Rooms.Add(room);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 2", false);
        result.LandMarks = new List<CADLandMark>();
        // Windows, doors and bay windows become landmarks with codes 1, 0 and 6, with the three
        // door types sharing 0; other attachment types leave CurrentType at its default.
        List<DoubleFaceAttachment> landMarks = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetDoubleFaceAttachments();
        foreach (DoubleFaceAttachment attacthment in landMarks)
        {
            CADLandMark landMark = new CADLandMark();

            if (attacthment.Type == AttachmentType.Window)
            {
                landMark.CurrentType = 1;
            }
            else if (attacthment.Type == AttachmentType.Door || attacthment.Type == AttachmentType.EnclosedDoor || attacthment.Type == AttachmentType.OtherDoor)
            {
                landMark.CurrentType = 0;
            }
            else if (attacthment.Type == AttachmentType.BayWindow)
            {
                landMark.CurrentType = 6;
            }

            // The position is measured along the face wall when its GUID is set, otherwise along
            // the back wall; with neither, centre and rotation keep their defaults.
            if (attacthment.AttachedWallFaceGUID != null && attacthment.AttachedWallFaceGUID.Length > 0)
            {
                GaiaWall wall = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWall(attacthment.AttachedWallFaceGUID);
                Vector2 tStartPoint = new Vector2(wall.StartingPoint.ToVector3().x, wall.StartingPoint.ToVector3().z);
                Vector2 tEndPoint = new Vector2(wall.EndingPoint.ToVector3().x, wall.EndingPoint.ToVector3().z);
                float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(tStartPoint, tEndPoint);

                // MoveTowards walks from the wall's start toward its end by the offset and never
                // passes the end: for a wall from (0,0,0) to (4,0,0), an offset of 1.5 gives
                // (1.5,0,0) and CentralX 15, while an offset of 6 stops at (4,0,0).
                Vector3 movePoint = Vector3.MoveTowards(wall.StartingPoint.ToVector3(), wall.EndingPoint.ToVector3(), (float)attacthment.OffsetOfFaceWallLineStartingPoint);
                landMark.CentralX = movePoint.x * 10.0f;
                landMark.CentralY = movePoint.z * 10.0f;
                // The wall angle is truncated toward zero before 180 is added, so 30.7 becomes
                // 210.
                landMark.RotationAngle = (int)angle + 180;
            }
            else if (attacthment.AttachedWallBackGUID != null && attacthment.AttachedWallBackGUID.Length > 0)
            {
                // Same computation as the face-wall branch, using the back wall and its own
                // offset.
                GaiaWall wall = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetWall(attacthment.AttachedWallBackGUID);
                Vector2 tStartPoint = new Vector2(wall.StartingPoint.ToVector3().x, wall.StartingPoint.ToVector3().z);
                Vector2 tEndPoint = new Vector2(wall.EndingPoint.ToVector3().x, wall.EndingPoint.ToVector3().z);
                float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(tStartPoint, tEndPoint);

                Vector3 movePoint = Vector3.MoveTowards(wall.StartingPoint.ToVector3(), wall.EndingPoint.ToVector3(), (float)attacthment.OffsetOfBackWallLineStartingPoint);
                landMark.CentralX = movePoint.x * 10.0f;
                landMark.CentralY = movePoint.z * 10.0f;
                landMark.RotationAngle = (int)angle + 180;
            }

            // Length and width are scaled by 10 and truncated, so 0.95 becomes 9.
            landMark.CurrentLen = (int)(attacthment.Specification.Length * 10);
            landMark.CurrentWidth = (int)(attacthment.Specification.Width * 10);
            result.LandMarks.Add(landMark);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 3", false);
        List<RoomFloorMark> floorMarks = AccurateDrawCreateGObj.current.drawingEnginee.Result.DataContext.GetRoomFloorMarks();
        foreach (RoomFloorMark floorMark in floorMarks)
        {
            CADLandMark landMark = new CADLandMark();
            // Floor marks map to codes 7, 5, 2, 3 and 4; a type outside these cases leaves
            // CurrentType at its default. Their centre comes straight from the mark's position,
            // and rotation is fixed at 0.
            switch (floorMark.RoomFloorMarkType)
            {
                case RoomFloorMarkType.SmallDoor:
                    landMark.CurrentType = 7;
                    break;
                case RoomFloorMarkType.Floor:
                    landMark.CurrentType = 5;
                    break;
                case RoomFloorMarkType.Ceil:
                    landMark.CurrentType = 2;
                    break;
                case RoomFloorMarkType.Wall:
                    landMark.CurrentType = 3;
                    break;
                case RoomFloorMarkType.Other:
                    landMark.CurrentType = 4;
                    break;
            }
            landMark.CurrentLen = (int)(floorMark.Specification.Length * 10);
            landMark.CurrentWidth = (int)(floorMark.Specification.Width * 10);
            landMark.CentralX = floorMark.Position.x * 10.0f;
            landMark.CentralY = floorMark.Position.z * 10.0f;
            landMark.RotationAngle = 0;
            result.LandMarks.Add(landMark);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 4", false);
        // Exterior walls are always an empty list.
        result.ExteriorWalls = new List<CADWall>();
        // LitJson serializes the whole result, including all rooms and both kinds of landmark.
        string jsonString = LitJson.JsonMapper.ToJson(result);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateCADResult 6 json =" + jsonString, false);
    }



    #endregion
}
