/*
 * Turns downloaded window and wall-hole products into scene objects and keeps several shared
 * lookup tables in step while doing so. A loading step creates a placeholder box and records the
 * pending product under a key in waitingLoadDic, and it registers the DTO and boxes under the
 * item's GUID. When the download finishes, a callback starts a creation coroutine. That coroutine
 * checks the pending entry still names the same product, removes it, instantiates the cached asset
 * from loaderObjectDic, parents it under the matching 3D wall and offsets it. It then destroys the
 * placeholders and rebuilds wall meshes a frame later. CreateHoleData is the entry point for
 * dropping a hole product: it accepts or rejects the drop target, builds replacement or new hole
 * data, and starts the 2D or 3D loading step. Every table entry must be registered before the
 * download callback fires, because the creation coroutines read them by key with indexers that
 * throw when a key is missing.
 */
using System.Collections.Generic;
using System.Collections;

using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System.Linq;


public partial class DownloadAndCreateAssect : MonoBehaviour
{
    #region 窗户
    /// <summary>
    /// 创建窗户模型
    /// </summary>
    private IEnumerator CreateWinGobj(Products proDto,string waitingGUID)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinGobj start");
       ShareMethods.shareMethods.AddLogStrMessage("CreateWinGobj begin");

       // Works on a snapshot of the pending table taken when the coroutine starts, so the live
       // table can have this key removed below without affecting the check.
       Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
       // Collects each wall touched by this window, keyed by GUID, so every wall mesh is rebuilt
       // once in the final loop after the frame waits.
       Dictionary<string, RoomWallDto> _reloadWalls = new Dictionary<string, RoomWallDto>();

       string key = waitingGUID;
       // Creation runs only when the pending entry for this key still maps to the downloaded
       // product's ID. Otherwise the coroutine skips straight to the (empty) wall rebuild loop and
       // logs its end.
       if (temp.ContainsKey(key) && temp[key] == proDto.ID)
       {
           // Removed before any yield, so a second callback for the same key fails the check above
           // instead of creating a duplicate window.
           waitingLoadDic.Remove(key);

           // Both loading boxes and the window DTO must already be registered under this same key;
           // the dictionary indexers throw KeyNotFoundException when an entry is missing.
           GameObject _2DBox = _2DLoadingBoxDic[key];
           _2DBox.AfterDownloaded();
           GameObject _3DBox = _3DLoadingBoxDic[key];
           _3DBox.AfterDownloaded();
           ShareMethods.shareMethods.AddLogStrMessage("CreateWinGobj  key = " + key);

          RoomWallWindowDto winDto = _winDtoDic[key];
          if (winDto != null)
          {
              RoomWallDto wall = ShareMethods.GetWallDataByGUID(winDto.wallGUID);

              RoomPointDto beginPoint = null;
              RoomPointDto endPoint = null;
              // The wall's begin and end points give the direction used for the 2D rotation (angle
              // + 180 in provider version 1) and the 3D yaw (-angle).
              ShareMethods.GetWallBeginAndEndPoint(wall, out beginPoint, out endPoint);

              Vector2 V_b = new Vector2((float)beginPoint.x, (float)beginPoint.y);
              Vector2 V_e = new Vector2((float)endPoint.x, (float)endPoint.y);

              #region 计算窗户所在房间

              float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(V_b, V_e);
              int conf = 0;
              RoomDto theRoom = null;
              foreach (RoomDto room in ShareMethods.currentProgramData.RoomList)
              {
                  if (room.WallGUIDList.Contains(wall.gUID))
                  {
                      conf++;
                      theRoom = room;
                  }
              }    
                 
              // Records the wall once for the mesh rebuild that runs after this key is cleaned up.
              if (!_reloadWalls.ContainsKey(winDto.wallGUID))
              {
                  _reloadWalls.Add(wall.gUID, wall);
              }

              #endregion

              string[] realSizeArr = winDto.realSize.Split('_');
              GameObject theWin = Set2DPlanDoorWindowHoleTopImage(null, proDto.CategoryID,
                  (int)Convert.ToDouble(realSizeArr[0]), (int)Convert.ToDouble(realSizeArr[1]));
              theWin.name = winDto.gUID;
              // Resets the scale to 1 so the 2D image keeps the size it was built with.
              theWin.transform.localScale = new Vector3(1, 1, 1);
              // originalSize has the same layout as realSize; its parts are the divisors for the
              // 3D scale ratios computed below.
              string[] sizeArr = winDto.originalSize.Split('_');

              #region 处理2d的门窗显示 

              theWin.tag = "Window";//------设置窗户的tag

              ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinGobj 2");

              #region default

              // Provider version 1 turns the 2D icon along the wall. Other versions keep it
              // unrotated and shift it up by half the hole height for certain categories.
              if (ShareMethods.currentProgramData.ProviderVersion == 1)
              {
                  // Assigning transform.parent keeps the world position. The box's local position
                  // is therefore applied first, relative to the current parent, and z is then
                  // forced to -10 in the new parent's space.
                  theWin.transform.localPosition = _2DBox.transform.localPosition;
                  theWin.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));
                  theWin.transform.parent = _2DBox.transform.parent;
                  theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                      theWin.transform.localPosition.y, -10);
              }
              else
              {
                  ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinGobj 3");

                  theWin.transform.localPosition = _2DBox.transform.localPosition;
                  theWin.transform.parent = _2DBox.transform.parent;
                  theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                      theWin.transform.localPosition.y, -10);

                  theWin.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

                  // This uses integer division. For example, "240" gives 240 / 10 = 24, and the
                  // later holeHeight / 2 gives 12; an odd value such as 25 gives 12 as well.
                  int holeHeight = (int)Convert.ToDouble(realSizeArr[1]) / 10;
                  if (theWin.CompareTag("Hole"))
                  {
                      theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                          theWin.transform.localPosition.y + (holeHeight / 2), -10);
                  }
                  // Ordinary and skylight windows are shifted only when the 2D object has a child
                  // named ChuangHu. Floor windows and PiaoChuang are always shifted, and the two
                  // door categories are shifted 10 units less.
                  if (proDto.CategoryID == (int)ProductEnum.SkylightWindow || proDto.CategoryID == (int)ProductEnum.Window)
                  {
                      GameObject ChuangHu = null;

                      if (theWin.transform.Find("ChuangHu") != null)
                      {
                          ChuangHu = theWin.transform.Find("ChuangHu").gameObject;
                          if (ChuangHu != null)
                          {
                              theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                                  theWin.transform.localPosition.y + (holeHeight / 2), -10);
                          }
                      }
                  }
                  else if (proDto.CategoryID == (int)ProductEnum.FloorWindow)
                  {
                      theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                          theWin.transform.localPosition.y + (holeHeight / 2), -10);
                  }
                  else if (proDto.CategoryID == (int)ProductEnum.PiaoChuang)
                  {
                      theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                          theWin.transform.localPosition.y + (holeHeight / 2), -10);
                  }
                  else if (proDto.CategoryID == (int)ProductEnum.HandleInDoor)
                  {
                      theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                          theWin.transform.localPosition.y + (holeHeight / 2) - 10, -10);
                  }
                  else if (proDto.CategoryID == (int)ProductEnum.DoubleDoor)
                  {
                      theWin.transform.localPosition = new Vector3(theWin.transform.localPosition.x,
                          theWin.transform.localPosition.y + (holeHeight / 2) - 10, -10);
                  }
              }

              #endregion

              #endregion

              #region 3D

              ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinGobj 4");
              // The first model's U3DFileUrl is the key into the cache of loaded assets. If no
              // asset is cached, no 3D model is made, but the 2D object and the end steps below
              // are still produced.
              string downPath = proDto.ModelList[0].U3DFileUrl;

              if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(downPath))
              {
                  ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinGobj 5");
                  // Clones the cached asset, so the cached original is never placed in the scene.
                  GameObject m_goWin = Instantiate(ShareMethods.shareMethods.loaderObjectDic[downPath]) as GameObject;

                  ShareMethods.setModeTag(m_goWin);

                  ShareMethods.ModificationObjCollider(m_goWin, proDto.isMiniVersion);
                  // The model must carry a FurnitureInfo3D in its hierarchy, or the field writes
                  // throw. Both it and the 2D object get type 2 and the same GUID and sort, and
                  // both point furniture at the 3D clone, so either view can reach the model.
                  FurnitureInfo3D _fis = m_goWin.GetComponentInChildren<FurnitureInfo3D>();
                  _fis.myType = 2;
                  _fis.myProGUID = winDto.gUID;
                  _fis.myProSort = proDto.proSort;
                  _fis.furniture = m_goWin;
                  _fis.dtoParms = proDto;
                  _fis.parentWall = ShareMethods.GetWallGObj(wall);

                  FurnitureInfo3D _fi2 = theWin.AddComponent<FurnitureInfo3D>();
                  _fi2.myType = 2;
                  _fi2.myProGUID = winDto.gUID;
                  _fi2.myProSort = proDto.proSort;
                  _fi2.furniture = m_goWin;
                  _fi2.dtoParms = proDto;
                  _fi2.parentWall = _fis.parentWall;

                  // The 3D box position is copied before reparenting under the wall, which keeps
                  // the world position. Only the y value is then replaced by marginFloor /
                  // exceptNum in the wall's local space.
                  m_goWin.transform.localPosition = _3DBox.transform.localPosition;

                  m_goWin.name = winDto.gUID + "_3D";

                  // The first non-null wall parent whose name contains the window's wall GUID
                  // receives the model. If none matches, the model stays unparented.
                  foreach (GameObject wallObj in CHouse3D.all3DWallParent)
                  {
                      if (wallObj != null && wallObj.name.Contains(winDto.wallGUID) == true)
                      {
                          m_goWin.transform.parent = wallObj.transform;
                          break;
                      }
                  }
                  float marginFloor = (float)winDto.marginFloor;
                  m_goWin.transform.localPosition = new Vector3(m_goWin.transform.localPosition.x,
                      marginFloor / ShareMethods.exceptNum, m_goWin.transform.localPosition.z);

                  // A yaw of -angle lines the model up with the wall.
                  m_goWin.transform.localEulerAngles = new Vector3(0.0f, -angle, 0.0f);

                  #region Flip

                  int flipX = 1;
                  int flipY = 1;

                  ChangeDoorWin.changeDoorWin.GetFlipStatus(winDto.FlipStatus, out flipX, out flipY);
                  // Scale x is real width over original width times flipX, scale y is real[2] over
                  // original[2], and scale z is flipY. For example, real "1200_240_1500", original
                  // "900_240_1500" and flipX -1 give (-1.333, 1, flipY).
                  m_goWin.transform.localScale = new Vector3((float.Parse(realSizeArr[0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArr[0])) * flipX, (float.Parse(realSizeArr[2]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(sizeArr[2])), flipY);

                  #endregion

                  // Provider version 2 pushes the model along its local forward axis by half of
                  // realSize[1], converted by exceptNum and the project Scale. The sign depends on
                  // whether the wall found matches the window's wall GUID, and defultYangTai
                  // products are not moved.
                  if (ShareMethods.currentProgramData.ProviderVersion == 2)
                  {
                      if (wall.gUID == winDto.wallGUID)
                      {
                          if (proDto.proSort == ProduceSortList.defultYangTai)
                          {

                          }
                          else
                          {
                              // For example, realSize[1] 240 with exceptNum 100 and Scale 1 gives
                              // 240 / 100 / 1 / 2 = 1.2 units.
                              float offset = float.Parse(realSizeArr[1]) / ShareMethods.exceptNum /
                                  (float)ShareMethods.currentProgramData.Scale / 2;
                              m_goWin.transform.position += m_goWin.transform.TransformDirection(Vector3.forward * -offset);
                          }
                      }
                      else if (winDto.wallGUID != null && winDto.wallGUID.Length > 5)
                      {
                          float offset = float.Parse(realSizeArr[1]) / ShareMethods.exceptNum /
                              (float)ShareMethods.currentProgramData.Scale / 2;
                          m_goWin.transform.position += m_goWin.transform.TransformDirection(Vector3.forward * offset);
                      }
                      else
                      {
                          float offset = float.Parse(realSizeArr[1]) / ShareMethods.exceptNum /
                              (float)ShareMethods.currentProgramData.Scale / 2;
                          m_goWin.transform.position += m_goWin.transform.TransformDirection(Vector3.forward * -offset);
                      }
                      if (ShareMethods.currentProgramData.basicsProviderType == 2)
                      {
                          GameObject DiantiSmall = ShareMethods.GetSubGameObjectBySubName(m_goWin.transform.GetChild(0).gameObject, "Furniture_XNT");
                      }
                  }

                  if (m_goWin != null)
                  {
                      // Runs after scaling and the offset, so it sees the model's final transform.
                      MakeWallHoleMesh(m_goWin);
                  }
                  // Mini-version products get their texture set directly; others start a coroutine
                  // that downloads the texture, so the model may appear untextured for a few
                  // frames.
                  if (proDto.isMiniVersion)
                  {
                      CHouse3D_DragObject.current.SetMiniVersion3DProTexture(m_goWin, proDto);
                  }
                  else
                  {
                      StartCoroutine(CHouse3D.cHouse3D.DownLoadTexture(m_goWin, proDto));
                  }
                  // In provider version 1, balcony (defultYangTai) products are also placed
                  // through the shared door/window/hole transform helper with type 2.
                  if (proDto.proSort == ProduceSortList.defultYangTai && ShareMethods.currentProgramData.ProviderVersion == 1)
                  {
                      Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(m_goWin, winDto, 2, 
                          beginPoint, endPoint, proDto);
                  }
                  if (ShareMethods.is3D && proDto != null)
                  {
                      CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
                  }
                  // Bumps the shared 3D load counter and reports the new total to the scene
                  // controller.
                  ShareMethods.my3DProductTheCurrentLoad++;
                  CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);

                  ShareMethods.shareMethods.CreateDoorWinEndChangeGuiZaoNi(wall);
              }

              #endregion

              #region 结束操作

              ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateWinGobj 6");

               // These end steps run for every found window DTO, even when no cached asset existed
               // and no 3D model was made.
               DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
               ChangeDoorWin.changeDoorWin.mirror_DoorAndWindow(winDto.FlipStatus, winDto.gUID, true, true);
               CHouse3D.cHouse3D.ShowModelMeshList();

              #endregion
          }

          ShareMethods.shareMethods.AddLogStrMessage("CreateWinGobj Destroy key = " + key);
          // Placeholders are destroyed under the same plain key they were registered with.
          DownloadBoxExtensions.Destroy(_2DLoadingBoxDic, key);
          DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, key);
          DownloadBoxExtensions.Destroy(loadingBoxs, key);

          // Waits one frame before dropping the window DTO, so other code running this frame can
          // still look it up.
          yield return 0;
          _winDtoDic.Remove(key);
       }

       #region 3D

       // Another frame passes before each recorded wall rebuilds its window and door mesh, so this
       // happens after the new model is parented.
       yield return 0;
       foreach (var item in _reloadWalls.Keys)
       {
           RoomWallDto _wall = _reloadWalls[item];
           CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(_wall);
       }
       _reloadWalls = null;

       #endregion

       temp = null;
       ShareMethods.shareMethods.AddLogStrMessage("CreateWinGobj end");
    }
    #endregion

    #region 垭口

    /// <summary>
    /// Checks the hit object against the provider rules and reports acceptance through
    /// fnDragProDontAdd(false) or rejection through fnDragProDontAdd(true), returning on rejection.
    /// With checkAdd false every target, even a null one, goes straight to data creation.
    /// </summary>
    public void CreateHoleData(Products proDto, bool is3D, GameObject curHitObj,Vector3 curHitPoint,bool checkAdd =true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleData start");

        FurnitureInfo3D furnitureInfo = null;

        if (curHitObj == null)
        {
            if (checkAdd)
            {
                ShareMethods.shareMethods.AddLogStrMessage("CreateDoorData return");
                CSencesController.Instance.fnDragProDontAdd(true);
                return;
            }
        }
        else if (ShareMethods.currentProgramData.basicsProviderType == 2)
        {
            ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData 1111");

            if (curHitObj.CompareTag("Furniture"))
            {
                // furnitureInfo is filled only for objects tagged Furniture. It is reused below to
                // pick replacement and is passed to both data builders.
                furnitureInfo = curHitObj.transform.gameObject.GetComponent<FurnitureInfo3D>();
            }

            if (checkAdd)
            {
                if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("Hole") ||
                    curHitObj.CompareTag("3DDefaultYaKouTag"))
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else if (furnitureInfo != null &&
                    furnitureInfo.myProSort == ProduceSortList.defaultWallHole)
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
        }
        else
        {
            // For other providers, a drop is accepted on a wall that belongs to a live room, or on
            // a default hole tag.
            ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData2222");

            if (checkAdd)
            {
                if (curHitObj.CompareTag("Wall"))
                {
                    string wallGUID = null;
                    // In 3D the hit collider is a child of the wall object, whose name is the wall
                    // GUID. In 2D, or when there is no parent, the hit object's own name is used.
                    if (is3D && curHitObj.transform.parent != null)
                    {
                        if (curHitObj.transform.parent != null)
                        {
                            wallGUID = curHitObj.transform.parent.name;
                        }
                    }
                    else
                    {
                        wallGUID = curHitObj.name;
                    }

                    if (wallGUID == null)
                    {
                        CSencesController.Instance.fnDragProDontAdd(true);
                        return;
                    }
                    ShareMethods.shareMethods.AddLogStrMessage("CreateDoorData wallGUID");

                    bool isRoomWall = false;
                    // Null rooms and rooms with DeleteStatus 1 are skipped, so a wall that only
                    // belongs to deleted rooms is rejected.
                    foreach (RoomDto temp in ShareMethods.currentProgramData.RoomList)
                    {
                        if (temp == null || temp.DeleteStatus == 1)
                        {
                            continue;
                        }
                        if (temp.WallGUIDList != null && temp.WallGUIDList.Count > 0 && temp.WallGUIDList.Contains(wallGUID))
                        {
                            isRoomWall = true;
                            break;
                        }
                    }
                    if (!isRoomWall)
                    {
                        ShareMethods.shareMethods.AddLogStrMessage("CreateDoorData !isRoomWall");
                        CSencesController.Instance.fnDragProDontAdd(true);
                        return;
                    }
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("3DDefaultYaKouTag"))
                {
                    CSencesController.Instance.fnDragProDontAdd(false);
                }
                else
                {
                    CSencesController.Instance.fnDragProDontAdd(true);
                    return;
                }
            }
        }

        // Replacement is chosen only when the target is an existing hole or default hole. Dropping
        // on a plain wall, or on nothing when checks are off, creates new hole data.
        bool isReplace = false;

        RoomWallHoleDto _holeData = null;
        if (ShareMethods.currentProgramData.basicsProviderType == 2 &&
            curHitObj!=null)
        {

            if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("Hole") || curHitObj.CompareTag("3DDefaultYaKouTag")
                || (furnitureInfo != null && furnitureInfo.myProSort == ProduceSortList.defaultWallHole))
            {
                isReplace = true;
            }
        }
        else if(curHitObj!=null)
        {
            if (curHitObj.CompareTag("2DDefaultYaKouTag") || curHitObj.CompareTag("3DDefaultYaKouTag"))
            {
                isReplace = true;
            }
        }

        if (isReplace)
        {
            // A null result shows a failure toast and stops, so no loading box or download is
            // started.
            _holeData = DragEndCreateData.CreateHoleData_replace(proDto, is3D, curHitObj, curHitPoint, furnitureInfo);
            if (_holeData == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("替换垭口数据失败,请重新尝试");
                return;
            }
        }
        else
        {
            _holeData = DragEndCreateData.CreateHoleData_newData(proDto, is3D, curHitObj, curHitPoint, furnitureInfo);
            if (_holeData == null)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("创建垭口数据失败,请重新尝试");
                return;
            }
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData end");

        // In 3D the 3D loading-box coroutine is started; in 2D the combined door, window and hole
        // box routine is called with only the hole data set.
        if (is3D)
        {
            StartCoroutine(CreateHoleLoadingBox(_holeData, proDto));
        }
        else
        {
            CreateDoorWinLoadingBoxIn2D(null, null, _holeData, proDto);
        }

        ShareMethods.shareMethods.AddLogStrMessage("CreateHoleData 444444");
    }

    /// <summary>
    /// 创建垭口模型
    /// </summary>
    public IEnumerator CreateHoleLoadingBoxIn3D(RoomWallHoleDto _holeData, Products proDto,
        Dictionary<string, RoomPointDto> _pointDic = null)
    {
        // Places a sized placeholder box where the hole will sit, registers the hole in the shared
        // tables, and requests the model download with createHoleGobjIn3DCallBack as the
        // completion handler.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBoxIn3D start");

        if (_holeData != null)
        {
            #region 2d

            GameObject gaBox3D = null;
            // When no product is given, it is looked up by the hole's doorProductID.
            if (proDto == null)
            {
                proDto = CSencesController.Instance.fnGetProducts(_holeData.doorProductID);

            }
            Vector3 vcScreen = Vector3.zero;

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBoxIn3D 1");
            RoomWallDto _wall = null;

            float distanceFromStart = 0;
            // The front wall is preferred. The back wall and its own start distance are used only
            // when wallGUID is null or 5 characters or fewer; if neither GUID qualifies, _wall
            // stays null.
            if (_holeData.wallGUID != null && _holeData.wallGUID.Length > 5)
            {
                _wall = ShareMethods.GetWallDataByGUID(_holeData.wallGUID);
                distanceFromStart = (float)_holeData.distanceFromStart;
            }
            else if (_holeData.backWallGUID != null && _holeData.backWallGUID.Length > 5)
            {
                _wall = ShareMethods.GetWallDataByGUID(_holeData.backWallGUID);
                distanceFromStart = (float)_holeData.backWallDistanceFromStart;
            }

            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBoxIn3D 2");

            RoomPointDto bP = null;
            RoomPointDto eP = null;
            // Endpoints come from the supplied point table when it holds both GUIDs of the wall.
            // Otherwise the stored wall points are used.
            if (_pointDic != null && _wall != null && !string.IsNullOrEmpty(_wall.BeginPointGUID)
                   && !string.IsNullOrEmpty(_wall.EndPointGUID)
                   && _pointDic.ContainsKey(_wall.BeginPointGUID) && _pointDic.ContainsKey(_wall.EndPointGUID))
            {
                bP = _pointDic[_wall.BeginPointGUID];
                eP = _pointDic[_wall.EndPointGUID];
            }
            else
            {
                ShareMethods.GetWallBeginAndEndPoint(_wall, out bP, out eP);
            }

            // Without both endpoints nothing is registered and no download starts; the coroutine
            // only yields and logs.
            if (bP != null && eP != null)
            {
                Vector2 V_b = new Vector2((float)bP.x, (float)bP.y);
                Vector2 V_e = new Vector2((float)eP.x, (float)eP.y);
                // MoveTowards stops at the end point. For example, a wall from (0,0) to (3000,0)
                // with distance 900 gives (900,0), and distance 5000 gives (3000,0).
                Vector2 _pos = Vector2.MoveTowards(V_b, V_e, distanceFromStart);

                float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(V_b, V_e);
                float modelPosX = _pos.x;
                float modelPosY = _pos.y;

                // The placeholder box needs the template box and at least one model. The pending
                // entry and the download below happen even without it.
                if (proDto != null && CHouse2D.cHouse2D.ga2DBox && proDto.ModelList.Count > 0)
                {
                    #region Collider

                    // Model dimensions are divided by 1000, so a Length of 900 becomes a box size
                    // of 0.9.
                    float length = (float)proDto.ModelList[0].Length / 1000;
                    float weight = (float)proDto.ModelList[0].Weight / 1000;
                    float height = (float)proDto.ModelList[0].Height / 1000;
                    Vector3 _size = new Vector3(length, weight, height);

                    #endregion

                    // Plan x becomes world x, plan y becomes world z, and marginFloor becomes
                    // height, each divided by exceptNum.
                    Vector3 position = new Vector3(modelPosX / ShareMethods.exceptNum,
                        (float)_holeData.marginFloor / ShareMethods.exceptNum, modelPosY / ShareMethods.exceptNum);

                    GameObject gaBox = GameObject.Instantiate(CHouse2D.cHouse2D.ga2DBox, position, CHouse2D.cHouse2D.ga2DBox.transform.rotation);
                    gaBox.transform.localScale = _size;

                    // CreateHoleGobjIn3D reads this entry by the plain GUID, so it must exist
                    // before the download completes.
                    if (_holeDtoDic.ContainsKey(_holeData.gUID) == false)
                    {
                        _holeDtoDic.Add(_holeData.gUID, _holeData);
                    }

                    BoxCollider box = gaBox.AddComponent<BoxCollider>();
                    box.size = _size;

                    if (loadingBoxs.ContainsKey(_holeData.gUID) == false)
                    {
                        loadingBoxs.Add(_holeData.gUID, "hole");
                    }

                    Vector3 defalutEuler = CHouse2D.cHouse2D.ga2DBox.transform.localEulerAngles;
                    gaBox.transform.localEulerAngles = new Vector3(-90, gaBox.transform.localEulerAngles.y, gaBox.transform.localEulerAngles.z);

                    // Replaces the rotation set just above: -90 about x to stand the box up, then
                    // -angle about y to follow the wall.
                    gaBox.transform.localRotation = Quaternion.Euler(new Vector3(-90, -angle, 0.0f));

                    // Doors, floor windows and wall holes are dropped to y = 0 whatever their
                    // marginFloor.
                    if (proDto.proSort == ProduceSortList.defaultMenID ||
                        proDto.proSort == ProduceSortList.defaultLuoDiChuangID ||
                        proDto.proSort == ProduceSortList.defaultWallHole)
                    {
                        gaBox.transform.position = new Vector3(gaBox.transform.position.x, 0, gaBox.transform.position.z);
                    }

                    gaBox3D = gaBox;

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBoxIn3D 3");

                    #region 3D

                    // The box name carries the "_3D" suffix, but the dictionary key is the plain
                    // GUID.
                    gaBox3D.name = _holeData.gUID + "_3D";
                    if (_3DLoadingBoxDic.ContainsKey(_holeData.gUID) == false)
                    {
                        _3DLoadingBoxDic.Add(_holeData.gUID, gaBox3D);
                    }

                    #endregion
                }

                #endregion

                // The pending key carries the "_3D" suffix and maps to the product ID. The
                // callback receives this same string back and compares it against the downloaded
                // product.
                if (waitingLoadDic.ContainsKey(_holeData.gUID + "_3D") == false)
                {
                    waitingLoadDic.Add(_holeData.gUID + "_3D", _holeData.doorProductID);
                }

                #region 加载

                // The suffixed key is passed through the download as its waiting GUID.
                DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, createHoleGobjIn3DCallBack, null, _holeData.gUID + "_3D");

                #endregion
            }

            yield return 0;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleLoadingBoxIn3D end");

    }



    public void createHoleGobjIn3DCallBack(Products proDto, RoomProductDto roomProDto, bool isError, string waitingGUID)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createHoleGobjIn3DCallBack");

        // On error the suffix is stripped, leaving the text before the first underscore, and the
        // plain key goes to downloadAssetEnd. Any other path starts the creation coroutine with
        // the suffixed key.
        if (isError)
        {
            string key = string.Empty;
            if (waitingGUID != null)
            {
                key = waitingGUID.Split('_')[0];
            }

            downloadAssetEnd(proDto, roomProDto, isError, key);
        }
        else
        {
            StartCoroutine(CreateHoleGobjIn3D(proDto, roomProDto, false, waitingGUID));
        }
    }
    private IEnumerator CreateHoleGobjIn3D(Products proDto, RoomProductDto roomProDto, bool isError, string waitingGUID)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D start");

        // Same snapshot pattern as the window path, so the live pending table can be changed while
        // this check runs.
        Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
        Dictionary<string, RoomWallDto> _reloadWalls = new Dictionary<string, RoomWallDto>();

        string key_3D = waitingGUID;
        if (temp.ContainsKey(key_3D))
        {
            // The hole GUID is the text before the first underscore. It must contain no underscore
            // itself, or the lookups below use a truncated key.
            string key = key_3D.Split('_')[0];
            if (temp[key_3D] == proDto.ID)
            {
                waitingLoadDic.Remove(key_3D);

                GameObject _3DBox = null;
                // Unlike the window path, the 3D box is optional here and is only marked as
                // downloaded when it exists.
                if (_3DLoadingBoxDic.ContainsKey(key))
                {
                    _3DBox = _3DLoadingBoxDic[key];
                    _3DBox.AfterDownloaded();
                }
                ShareMethods.shareMethods.AddLogStrMessage("CreateHoleGobjIn3D key = " + key);

                // The indexer throws if the hole was never registered by the loading step.
                RoomWallHoleDto holeDto = _holeDtoDic[key];
                GameObject parentObj = null;
                if (holeDto != null)
                {
                    #region 寻找父级

                    // The hole is parented under the first wall object whose name contains the
                    // front wall GUID, or failing that the back wall GUID.
                    foreach (GameObject go in CHouse3D.all3DWallParent)
                    {
                        if (go != null)
                        {
                            if (holeDto.wallGUID != null && holeDto.wallGUID.Length > 5 && go.name.Contains(holeDto.wallGUID))
                            {
                                parentObj = go;
                                break;
                            }
                            else if (holeDto.backWallGUID != null && holeDto.backWallGUID.Length > 5 && go.name.Contains(holeDto.backWallGUID))
                            {
                                parentObj = go;
                                break;
                            }
                        }
                    }

                    #endregion

                    #region Flip

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D 2");

                    string fpStatus = string.Empty;
                    string[] reals = new string[3];
                    string[] origins = new string[3];

                    fpStatus = holeDto.FlipStatus;
                    reals = holeDto.realSize.Split('_');
                    origins = holeDto.originalSize.Split('_');

                    RoomWallDto wall = null;

                    if (holeDto.wallGUID != null && holeDto.wallGUID.Length > 5)
                    {
                        wall = ShareMethods.GetWallDataByGUID(holeDto.wallGUID);
                    }
                    else
                    {
                        wall = ShareMethods.GetWallDataByGUID(holeDto.backWallGUID);
                    }

                    #endregion

                    #region 负责创建

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D 3");

                    GameObject hole = null;
                    // A new model is made only when the wall object has no child already named
                    // after this hole. Otherwise the existing model is repositioned with the
                    // current DTO.
                    if (parentObj != null &&
                        ShareMethods.GetSubGameObjectBySubName(parentObj, key + "_3D") == null)
                    {
                        RoomPointDto beginPoint = null;
                        RoomPointDto endPoint = null;
                        ShareMethods.GetWallBeginAndEndPoint(wall, out beginPoint, out endPoint);
                        Vector2 V_b = new Vector2((float)beginPoint.x, (float)beginPoint.y);
                        Vector2 V_e = new Vector2((float)endPoint.x, (float)endPoint.y);

                        float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(V_b, V_e);

                        if (!_reloadWalls.ContainsKey(wall.gUID))
                        {
                            _reloadWalls.Add(wall.gUID, wall);
                        }

                        // Creation needs the asset already cached under the first model's URL. If
                        // it is not cached, hole stays null and the offset and mesh steps below
                        // are skipped.
                        string downPath = proDto.ModelList[0].U3DFileUrl;
                        if (ShareMethods.shareMethods.loaderObjectDic.ContainsKey(downPath))
                        {
                            hole = Instantiate(ShareMethods.shareMethods.loaderObjectDic[downPath]) as GameObject;
                            ShareMethods.ModificationObjCollider(hole, proDto.isMiniVersion);

                            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D 4");
                            // Placement uses transform type 3 with the wall endpoints before the
                            // model is named and parented. Parenting keeps the world position, so
                            // the placement survives.
                            Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(hole, holeDto, 3,
                                beginPoint, endPoint, proDto);

                            FurnitureInfo3D _fis = hole.GetComponentInChildren<FurnitureInfo3D>();
                            _fis.myType = 3;
                            _fis.myProGUID = holeDto.gUID;
                            _fis.myProSort = proDto.proSort;
                            _fis.furniture = hole;
                            _fis.dtoParms = proDto;
                            _fis.parentWall = ShareMethods.GetWallGObj(wall);

                            hole.name = holeDto.gUID + "_3D";
                            // Parenting under the wall lets the next callback for this GUID find
                            // the model by name.
                            hole.transform.parent = parentObj.transform;
                            //设置UV
                            if (proDto.isMiniVersion)
                            {
                                CHouse3D_DragObject.current.SetMiniVersion3DProTexture(hole, proDto);
                            }
                            else
                            {
                                StartCoroutine(CHouse3D_DragObject.current.DownLoadTexture(hole, proDto));
                            }

                            DrawRoomScript.drawRoomScript.ReloadWallMarkingLine();
                            CHouse3D.cHouse3D.ShowModelMeshList();
                            
                            if (ShareMethods.is3D && proDto != null)
                            {
                                CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
                            }
                        }
                    }
                    else
                    {
                        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D 5");
                        hole = ShareMethods.GetSubGameObjectBySubName(parentObj, key + "_3D");
                        if (hole != null)
                        {
                            RoomPointDto beginPoint = null;
                            RoomPointDto endPoint = null;
                            ShareMethods.GetWallBeginAndEndPoint(wall, out beginPoint, out endPoint);
                            Create3DDoorWinHoleGobj.Set3DDoorWinHoleTransform(hole, holeDto, 3,
                                beginPoint, endPoint, proDto);
                        }
                    }

                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D 6");

                    // Mirroring runs for every hole DTO found, whether the model was just created,
                    // repositioned or not made at all.
                    ChangeDoorWin.changeDoorWin.mirror_DoorAndWindow(holeDto.FlipStatus, holeDto.gUID, true, true);

                    // Provider version 2 uses the same forward offset as windows: half of
                    // realSize[1] over exceptNum and Scale, with the sign set by which wall GUID
                    // matched.
                    if (ShareMethods.currentProgramData.ProviderVersion == 2 && hole != null)
                    {
                        if (wall.gUID == holeDto.wallGUID)
                        {
                            float offset = float.Parse(reals[1]) / ShareMethods.exceptNum /
                                (float)ShareMethods.currentProgramData.Scale / 2;

                            hole.transform.position += hole.transform.TransformDirection(Vector3.forward * -offset);
                        }
                        else if (holeDto.wallGUID != null && holeDto.wallGUID.Length > 5)
                        {
                            float offset = float.Parse(reals[1]) / ShareMethods.exceptNum /
                                (float)ShareMethods.currentProgramData.Scale / 2;

                            hole.transform.position += hole.transform.TransformDirection(Vector3.forward * offset);
                        }
                        else
                        {
                            float offset = float.Parse(reals[1]) / ShareMethods.exceptNum /
                                (float)ShareMethods.currentProgramData.Scale / 2;

                            hole.transform.position += hole.transform.TransformDirection(Vector3.forward * -offset);

                        }
                    }

                    if (hole != null)
                    {
                        MakeWallHoleMesh(hole);
                    }
                    #endregion

                }

                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D 7");
                // Waits one frame after creation before reporting progress and cleaning up.
                yield return 0;
                ShareMethods.my3DProductTheCurrentLoad++;
                CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);

                ShareMethods.my3DProductTheCurrentLoad++;
                CSencesController.Instance.fnreutrnDownLoadNum3D(ShareMethods.my3DProductTheCurrentLoad);

                ShareMethods.shareMethods.AddLogStrMessage("CreateHoleGobjIn3D Destroy key = " + key);
                // Each cleanup step is guarded by ContainsKey, so a missing box or DTO entry does
                // not throw.
                if (_3DLoadingBoxDic.ContainsKey(key))
                {
                    DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, key);
                }
                if (_holeDtoDic.ContainsKey(key))
                {
                    _holeDtoDic.Remove(key);
                }
                if (loadingBoxs.ContainsKey(key))
                {
                    DownloadBoxExtensions.Destroy(loadingBoxs, key);
                }
            }
        }
       
        yield return 0;
        // Provider version 2 skips the wall mesh rebuild. Other versions rebuild each wall
        // recorded during creation.
        if (ShareMethods.currentProgramData.ProviderVersion == 2)
        {
           
        }
        else
        {
            foreach (var item in _reloadWalls.Keys)
            {
                RoomWallDto _wall = _reloadWalls[item];
                CHouse3D.cHouse3D.CreateWinAndDoorWallMesh(_wall);
            }
        }

        _reloadWalls = null;
        temp = null;

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateHoleGobjIn3D end");

    }

    #endregion
}
