/*
 * Builds and refreshes the 2D and 3D GameObjects that show a BoDaXianDto: one quad per entry in
 * BoDaXianWalls, the enclosed region, and the point markers. CreateBoDaXianObj makes any missing
 * line objects under GlobalObject.BoDaXianParent_2D and, when is3D is set, under
 * GlobalObject.boDaXianParent. Each object is named after its wall GUID, which is how
 * RefulshBoDaXian later finds it again. Both paths build the quad with RefulshBoDaXianLineMesh2D
 * or RefulshBoDaXianLineMesh: the wall is offset by half of boDto.Width, and its ends are trimmed
 * against the offset strips of the walls before and after it. The 2D mesh uses raw X/Y in the XY
 * plane, while the 3D mesh divides by ShareMethods.exceptNum and lies in the XZ plane. Texturing
 * either starts a download handled by DownLoadWallTextureCallBacks or applies a TexColor given as
 * "r_g_b".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class DownloadAndCreateAssect : MonoBehaviour {

    /// <summary>
    /// 刷新波打线
    /// </summary>
    public void RefulshBoDaXian(BoDaXianDto boDto, bool refreshBoDaXianFenQu = true)
    {
        // The diagnosis messages "start", "1" to "4" and "end" show how far a refresh got before
        // any failure.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXian start");
        // A null dto skips all geometry work, but the custom image pass further down still runs
        // when refreshBoDaXianFenQu is true.
        if (boDto != null)
        {
            //波打线轮廓
            for (int j = 0; j < boDto.BoDaXianWalls.Count; j++)
            {
                if (ShareMethods.is3D || refreshBoDaXianFenQu)
                {
                    GameObject boLineObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,
                        boDto.BoDaXianWalls[j].GUID);
                    if (boLineObj != null)
                    {
                        RefulshBoDaXianLineMesh(boLineObj, boDto.BoDaXianWalls[j], boDto);
                    }
                }
                if ((!ShareMethods.is3D) || refreshBoDaXianFenQu)
                {
                    GameObject boLineObj2D = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,
                        boDto.BoDaXianWalls[j].GUID);
                    // No null check is needed here, because RefulshBoDaXianLineMesh2D returns at
                    // once when the object is null.
                    RefulshBoDaXianLineMesh2D(boLineObj2D, boDto.BoDaXianWalls[j], boDto);
                }
            }
            //波打线分区
            float residentialAreaWidth = 0f, residentialAreaHeight = 0f;
            GameObject residentialArea2D = null;
            GameObject residentialArea = null;
            if (refreshBoDaXianFenQu)
            {
                residentialArea2D = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, boDto.GUID);
                ChangeFloorMaterial.getFloorWidthAndHeight(boDto, out residentialAreaWidth, out residentialAreaHeight);
                List<Vector2> boDaXian2DVecList = getBoDaXianPointsVec(boDto.BoDaXianPoints, false);
                RefreshBoDaXianFenQu(residentialArea2D, boDaXian2DVecList, false, false);
                ShareMethods.Refresh2DFloorMesh(residentialArea2D, residentialAreaWidth, residentialAreaHeight);
            }
            if (refreshBoDaXianFenQu)
            {
                residentialArea = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, boDto.GUID);
                if (residentialArea != null)
                {
                    List<Vector2> boDaXianVecList = getBoDaXianPointsVec(boDto.BoDaXianPoints, true);
                    // Area is recomputed from the 3D point list, and only when a 3D region object
                    // with the dto's GUID exists.
                    boDto.Area = DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(boDaXianVecList.ToArray());
                    RefreshBoDaXianFenQu(residentialArea, boDaXianVecList, false, true);
                    ShareMethods.Refresh3DFloorMesh(residentialArea, residentialAreaWidth, residentialAreaHeight);
                }
            }
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXian 1");
            //刷新地板材质
            if (boDto.FloorTex != null && boDto.FloorTex.ProductID != null
                && boDto.FloorTex.ProductID != string.Empty && refreshBoDaXianFenQu)
            {
                Products pr = CSencesController.Instance.fnGetProducts(boDto.FloorTex.ProductID);
                // Two product sorts are handled. defaultDiBanID re-runs the floor mesh refresh for
                // whichever region objects were found. defaultDiZhuanID uses the UV path below.
                // Any other sort changes nothing here.
                if (pr.proSort == ProduceSortList.defaultDiBanID)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXian 2");
                    if (residentialArea != null)
                    {
                        ShareMethods.Refresh3DFloorMesh(residentialArea, residentialAreaWidth, residentialAreaHeight);
                    }
                    if (residentialArea2D != null)
                    {
                        ShareMethods.Refresh2DFloorMesh(residentialArea2D, residentialAreaWidth, residentialAreaHeight);
                    }
                }
                else if (pr.proSort == ProduceSortList.defaultDiZhuanID)
                {
                    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXian 3");
                    // Only tiles whose numeric ID is above ShareMethods.newDizhuanID get the UV
                    // settings. int.Parse throws if the ID is not an integer.
                    if (int.Parse(pr.ID) > ShareMethods.newDizhuanID)
                    {
                        RoomDto residentialRoomDto = ShareMethods.GetRoomDtoDataByGUID(boDto.RoomGUID);
                        if (residentialArea != null)
                        {
                            if (!string.IsNullOrEmpty(boDto.FloorTex.TexOffset))
                            {
                                // Each UV change is sent as one prefixed string: "0_" for the
                                // offset, "1_" for the size and "2_" for the angle. Offset and
                                // size are sent only when non-empty, but the angle is always sent.
                                ShareMethods.SetNewFloorUVMeshChange(residentialArea, "0_" + boDto.FloorTex.TexOffset);
                            }
                            if (!string.IsNullOrEmpty(boDto.FloorTex.TexSize))
                            {
                                ShareMethods.SetNewFloorUVMeshChange(residentialArea, "1_" + boDto.FloorTex.TexSize);
                            }
                            ShareMethods.SetNewFloorUVMeshChange(residentialArea, "2_" + boDto.FloorTex.TexAngle);
                        }
                        if (!string.IsNullOrEmpty(boDto.FloorTex.TexSize))
                        {
                            // TexSize is read as "width_height". For example, "600_300" gives a 2D
                            // floor size of 600f by 300f. A value with no '_' makes pSize[1]
                            // throw.
                            string[] pSize = boDto.FloorTex.TexSize.Split('_');
                            ShareMethods.Refresh2DFloorMesh(residentialArea2D, (float)Convert.ToDouble(pSize[0]), (float)Convert.ToDouble(pSize[1]));
                        }
                    }
                }
            }

            //波打线顶点
            if (refreshBoDaXianFenQu)
            {
                // Existing 3D markers are moved to X/exceptNum and Y/exceptNum on the X and Z axes
                // and keep their height. 2D markers take raw X and Y and keep their z depth.
                for (int i = 0; i < boDto.BoDaXianPoints.Count; i++)
                {
                    GameObject boPointObj = ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,
                        boDto.BoDaXianPoints[i].GUID);
                    if (boPointObj != null)
                    {
                        float x = (float)boDto.BoDaXianPoints[i].X / ShareMethods.exceptNum;
                        float y = (float)boDto.BoDaXianPoints[i].Y / ShareMethods.exceptNum;
                        boPointObj.transform.localPosition = new Vector3(x, boPointObj.transform.localPosition.y, y);
                    }
                    GameObject boPointObj2D = ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,
                        boDto.BoDaXianPoints[i].GUID);
                    if (boPointObj2D != null)
                    {
                        float x = (float)boDto.BoDaXianPoints[i].X;
                        float y = (float)boDto.BoDaXianPoints[i].Y;
                        boPointObj2D.transform.localPosition = new Vector3(x, y, boPointObj2D.transform.localPosition.z);
                    }
                }
                // These calls run after the existing markers have been moved, and they get the
                // same dto for both views.
                createBoDaXianPointObj(boDto);
                createBoDaXianPointObj2D(boDto);
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXian 4");
        // Custom images are skipped when null, when State is 1, or when the type is JuZhong. Each
        // remaining image whose WallGUID matches this dto's GUID is rebuilt in 3D in its own
        // coroutine.
        if (refreshBoDaXianFenQu)
        {
            ///重建九图
            foreach (HouseUsedCustomImage img in ShareMethods.currentProgramData.HouseUsedCustomImage)
            {
                if (img == null) continue;
                if (img.State == 1) continue;
                if (img.ShowType == CustomImageType.JuZhong) continue;
                if (img.WallGUID == boDto.GUID)
                {
                    StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(img, true));
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXian end");
    }

    public void CreateBoDaXianObj(BoDaXianDto boDto, bool is3D = false, bool isGo3D = false, bool isUndoRedo = false)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianObj start");
        ShareMethods.shareMethods.AddLogStrMessage("CreateBoDaXianObj");
        // The owning room must resolve from RoomGUID; otherwise nothing is created.
        RoomDto cRoomDto = ShareMethods.GetRoomDtoDataByGUID(boDto.RoomGUID);
        if (cRoomDto == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage("create 2d bo da xian");
        // The texture product is looked up once and reused for every wall, in both views.
        Products bodaxianTex = null;
        if (boDto.BoDaXianTex != null)
        {
            bodaxianTex = CSencesController.Instance.fnGetProducts(boDto.BoDaXianTex.ProductID);
        }
        for (int j = 0; j < boDto.BoDaXianWalls.Count; j++)
        {
            // The GUID lookup makes repeat calls skip walls that already have a 2D object; the
            // mesh of an existing object is not rebuilt here.
            if (ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D, boDto.BoDaXianWalls[j].GUID) == null)
            {
                GameObject boLineObj2D = NGUITools.AddChild(GlobalObject.BoDaXianParent_2D, GlobalObject.tijiaoxian);
                boLineObj2D.transform.parent = GlobalObject.BoDaXianParent_2D.transform;
                boLineObj2D.transform.localScale = new Vector3(1, 1, 1);
                // The name must equal the wall GUID, because GetSubGameObjectBySubName finds line
                // objects by that name.
                boLineObj2D.name = boDto.BoDaXianWalls[j].GUID;
                // The depth comes from ShareMethods.default2DZNum, and RefulshBoDaXian keeps this
                // z when it moves 2D markers.
                boLineObj2D.transform.localPosition = new Vector3(0, 0, ShareMethods.default2DZNum);
                boLineObj2D.tag = "boDaXian";
                FurnitureInfo3D cfurnitureInfo3d = boLineObj2D.AddComponent<FurnitureInfo3D>(); //添加脚本到FurniturGameObj,脚本是用于记录GAMEOBJECT上家具上的信息的
                cfurnitureInfo3d.boDaXianDto = boDto;
                // Only 2D line objects get DragBodaxian; the 3D objects created below get
                // FurnitureInfo3D only.
                boLineObj2D.AddComponent<DragBodaxian>();
                RefulshBoDaXianLineMesh2D(boLineObj2D, boDto.BoDaXianWalls[j], boDto);
                if (boDto.BoDaXianTex != null)
                {
                    if (!string.IsNullOrEmpty(boDto.BoDaXianTex.ProductTexURL))
                    {
                        // In 2D, the dto's ProductTexURL and AroundCornerURL are overwritten with
                        // the product's values before the download starts. If the product has no
                        // FloorTexturedownloadURL, nothing is applied, and the colour path is not
                        // tried either.
                        if (bodaxianTex != null && !string.IsNullOrEmpty(bodaxianTex.FloorTexturedownloadURL))
                        {
                            boDto.BoDaXianTex.ProductTexURL = bodaxianTex.FloorTexturedownloadURL;
                            boDto.BoDaXianTex.AroundCornerURL = bodaxianTex.AroundCornerURL;
                            addDownloadWallTextureGobj(boDto.BoDaXianTex.ProductTexURL, boLineObj2D);
                            DownloadManage.downloadManage.downloadTestureAsset2(boDto.BoDaXianTex.ProductTexURL, 0, null, 0, null, 0, DownLoadWallTextureCallBacks, boLineObj2D, bodaxianTex);
                        }
                    }
                    else if (boDto.BoDaXianTex.TexColor != null && boDto.BoDaXianTex.TexColor != string.Empty)
                    {
                        string[] cArray = boDto.BoDaXianTex.TexColor.Split('_');
                        boLineObj2D.GetComponent<Renderer>().material.color = new Color(float.Parse(cArray[0]), float.Parse(cArray[1]), float.Parse(cArray[2]));
                    }
                }
            }
            if (is3D)
            {
                if (ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent, boDto.BoDaXianWalls[j].GUID) == null)
                {
                    GameObject boLineObj = Instantiate(GlobalObject.tijiaoxian);
                    boLineObj.transform.parent = GlobalObject.boDaXianParent.transform;
                    boLineObj.name = boDto.BoDaXianWalls[j].GUID;
                    // The 3D quad is placed 0.0013 above its parent; the mesh itself is built at y
                    // = 0.
                    boLineObj.transform.localPosition = new Vector3(0, 0.0013f, 0);
                    boLineObj.tag = "boDaXian";
                    FurnitureInfo3D cfurnitureInfo3d = boLineObj.AddComponent<FurnitureInfo3D>(); //添加脚本到FurniturGameObj,脚本是用于记录GAMEOBJECT上家具上的信息的
                    cfurnitureInfo3d.boDaXianDto = boDto;
                    RefulshBoDaXianLineMesh(boLineObj, boDto.BoDaXianWalls[j], boDto);
                    if (boDto.BoDaXianTex != null)
                    {
                        // Unlike the 2D branch, this branch needs bodaxianTex to be non-null and
                        // uses ProductTexURL as stored, which the 2D branch may just have
                        // overwritten for the same wall. If the product is missing, it falls back
                        // to TexColor.
                        if (boDto.BoDaXianTex.ProductTexURL != null && boDto.BoDaXianTex.ProductTexURL != string.Empty && boDto.BoDaXianTex.ProductTexURL.Length > 0
                            && bodaxianTex != null)
                        {
                            addDownloadWallTextureGobj(boDto.BoDaXianTex.ProductTexURL, boLineObj);
                            DownloadManage.downloadManage.downloadTestureAsset2(boDto.BoDaXianTex.ProductTexURL, 0, null, 0, null, 0, DownLoadWallTextureCallBacks, boLineObj, bodaxianTex);
                        }
                        else if (boDto.BoDaXianTex.TexColor != null && boDto.BoDaXianTex.TexColor != string.Empty)
                        {
                            string[] cArray = boDto.BoDaXianTex.TexColor.Split('_');
                            boLineObj.GetComponent<Renderer>().material.color = new Color(float.Parse(cArray[0]), float.Parse(cArray[1]), float.Parse(cArray[2]));
                        }
                    }
                }
            }
        }

        if (is3D)
        {
            // An undo entry is recorded only for a fresh 3D creation. Entering 3D (isGo3D) or
            // replaying undo/redo (isUndoRedo) must not push a new entry.
            if (!isGo3D && !isUndoRedo)
            {
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddBoDaXian, cRoomDto, boDto, null,
                    bodaxianTex);
            }
            // The region is built in a coroutine, so it finishes after this method returns, while
            // the point markers are created immediately.
            StartCoroutine(createBoDaXianFenQuObj(boDto, cRoomDto));
            createBoDaXianPointObj(boDto);
        }
        // The 2D region and 2D markers are created every time, whatever is3D is.
        StartCoroutine(createBoDaXianFenQuObj2D(boDto, cRoomDto));
        createBoDaXianPointObj2D(boDto);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateBoDaXianObj end");
    }
    public void RefulshBoDaXianLineMesh2D(GameObject boLineObj, BoDaXianWallDto cBoWallDto, BoDaXianDto boDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh2D start");
        if (boLineObj == null)
        {
            return;
        }
        // Both endpoints are resolved by GUID from boDto, and their result is used without a null
        // check.
        BoDaXianPointDto cBegionDto = getBoDaXianPointDto(cBoWallDto.BeginPointGUID, boDto);
        BoDaXianPointDto cEndDto = getBoDaXianPointDto(cBoWallDto.EndPointGUID, boDto);
        Vector2 cBeginVec = new Vector2((float)cBegionDto.X, (float)cBegionDto.Y);
        Vector2 cEndVec = new Vector2((float)cEndDto.X, (float)cEndDto.Y);
        // The length is cut to an int, so 1234.7 becomes 1234. It is used only for the texture
        // tiling at the end of the method.
        float mLineLenth = (int)DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(new Vector2(cBeginVec.x, cBeginVec.y), new Vector2(cEndVec.x, cEndVec.y));

        BoDaXianPointDto shangyidianDto = null;
        BoDaXianPointDto chongfudianDto = null;
        BoDaXianPointDto nextpointDto = null;
        BoDaXianPointDto nextnextpointDto = null;
        // getp returns four corners of the wall offset by half of the scaled width. Below, corners
        // 0 to 1 and corners 3 to 2 are treated as the two long edges.
        Vector2[] v2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(cBeginVec, cEndVec, (float)boDto.Width / ShareMethods.furnitureScale / 2);
        // Fewer than three points would make the neighbour lookups below index past the list, so
        // the mesh is left unchanged.
        if (boDto.BoDaXianPoints.Count < 3)
        {
            return;
        }
        // The neighbours of the begin point are found with wrap-around. With 5 points and the
        // begin point at index 4: previous = 3, current = 4, next = 0, next-next = 1. At index 3:
        // previous 2, next 4, next-next 0. There is no break, so if a GUID repeats, the last match
        // wins.
        for (int i = 0; i < boDto.BoDaXianPoints.Count; i++)
        {
            if (cBegionDto.GUID == boDto.BoDaXianPoints[i].GUID)
            {
                if (i == 0)
                {
                    shangyidianDto = boDto.BoDaXianPoints[boDto.BoDaXianPoints.Count - 1];
                    chongfudianDto = boDto.BoDaXianPoints[0];
                    nextpointDto = boDto.BoDaXianPoints[1];
                    nextnextpointDto = boDto.BoDaXianPoints[2];
                }
                else if (i == boDto.BoDaXianPoints.Count - 1)
                {
                    shangyidianDto = boDto.BoDaXianPoints[boDto.BoDaXianPoints.Count - 2];
                    chongfudianDto = boDto.BoDaXianPoints[boDto.BoDaXianPoints.Count - 1];
                    nextpointDto = boDto.BoDaXianPoints[0];
                    nextnextpointDto = boDto.BoDaXianPoints[1];
                }
                else if (i == boDto.BoDaXianPoints.Count - 2)
                {
                    shangyidianDto = boDto.BoDaXianPoints[i - 1];
                    chongfudianDto = boDto.BoDaXianPoints[i];
                    nextpointDto = boDto.BoDaXianPoints[i + 1];
                    nextnextpointDto = boDto.BoDaXianPoints[0];
                }
                else
                {
                    shangyidianDto = boDto.BoDaXianPoints[i - 1];
                    chongfudianDto = boDto.BoDaXianPoints[i];
                    nextpointDto = boDto.BoDaXianPoints[i + 1];
                    nextnextpointDto = boDto.BoDaXianPoints[i + 2];
                }
            }
        }
        // If the begin GUID is not in BoDaXianPoints, the method returns and the old mesh stays.
        if (shangyidianDto != null)
        {

        }
        else
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh2D 1");
        Vector2 cShangyidianVec = new Vector2((float)shangyidianDto.X, (float)shangyidianDto.Y);
        Vector2 cChongfuVec = new Vector2((float)chongfudianDto.X, (float)chongfudianDto.Y);
        Vector2 cNextVec = new Vector2((float)nextpointDto.X, (float)nextpointDto.Y);
        Vector2 cNextnextVec = new Vector2((float)nextnextpointDto.X, (float)nextnextpointDto.Y);
        // sidan1 is the offset strip of the wall ending at the begin point. sidan2 is the strip of
        // the wall from the next point to the one after it.
        Vector2[] sidan1 = DrawRoomScript.drawRoomScript.shareMathD.getp(cShangyidianVec, cChongfuVec, (float)boDto.Width / ShareMethods.furnitureScale / 2);
        Vector2[] sidan2 = DrawRoomScript.drawRoomScript.shareMathD.getp(cNextVec, cNextnextVec, (float)boDto.Width / ShareMethods.furnitureScale / 2);
        // The start corners are moved to where the long edges meet the previous strip, so the
        // joints close without a gap or overlap. A NaN result falls back to that strip's own
        // corner.
        v2Arr[0] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[0], v2Arr[1], sidan1[0], sidan1[1]);
        v2Arr[3] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[3], v2Arr[2], sidan1[3], sidan1[2]);
        if (float.IsNaN(v2Arr[0].x) || float.IsNaN(v2Arr[0].y))
        {
            v2Arr[0] = sidan1[1];
        }
        if (float.IsNaN(v2Arr[3].x) || float.IsNaN(v2Arr[3].y))
        {
            v2Arr[3] = sidan1[2];
        }
        // The end corners are computed after the start corners, along the edges that now start at
        // the adjusted corners 0 and 3, so this order matters.
        v2Arr[1] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[0], v2Arr[1], sidan2[0], sidan2[1]);
        v2Arr[2] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[3], v2Arr[2], sidan2[3], sidan2[2]);
        if (float.IsNaN(v2Arr[1].x) || float.IsNaN(v2Arr[1].y))
        {
            v2Arr[1] = sidan2[0];
        }
        if (float.IsNaN(v2Arr[2].x) || float.IsNaN(v2Arr[2].y))
        {
            v2Arr[2] = sidan2[3];
        }
        List<Vector3> worldVertices = new List<Vector3>();
        // 2D vertices keep raw plan units in the XY plane with z = 0; depth comes from the
        // object's position.
        worldVertices.Add(new Vector3(v2Arr[0].x, v2Arr[0].y, 0));
        worldVertices.Add(new Vector3(v2Arr[1].x, v2Arr[1].y, 0));
        worldVertices.Add(new Vector3(v2Arr[2].x, v2Arr[2].y, 0));
        worldVertices.Add(new Vector3(v2Arr[3].x, v2Arr[3].y, 0));
        ///判断顺逆时针
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh2D 2");
        // When the corners are not clockwise, the object's Y scale is flipped to -1; otherwise it
        // is reset to 1, because an earlier refresh may have flipped it.
        if (DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(new List<Vector2>(v2Arr)))
        {
            boLineObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            boLineObj.transform.localScale = new Vector3(1, -1, 1);
        }
        Vector2[] worldUV = new Vector2[worldVertices.Count];
        // Two triangles, 0-1-2 and 0-2-3, cover the quad. The UVs put corner 0 at (0,1), 1 at
        // (1,1), 2 at (1,0) and 3 at (0,0).
        int[] triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        worldUV[3] = new Vector2(0, 0);
        worldUV[2] = new Vector2(1, 0);
        worldUV[1] = new Vector2(1, 1);
        worldUV[0] = new Vector2(0, 1);
        MeshFilter mMesh = null;
        mMesh = boLineObj.GetComponent<MeshFilter>();
        mMesh.mesh = ShareMethods.DrawMesh(worldVertices.ToArray(), worldUV, triangles);
        // An existing BoxCollider is replaced so that the new one sizes itself to the new mesh.
        // Objects without a collider do not get one.
        if (boLineObj.GetComponent<BoxCollider>() != null)
        {
            Destroy(boLineObj.GetComponent<BoxCollider>());
            boLineObj.AddComponent<BoxCollider>();
        }
        // The U tiling is length × furnitureScale / boDaXianDefUVW, halved by _YScale, and V
        // repeats once. For example, a ratio of 8 gives a mainTextureScale of (4, 1).
        float textureWidth = mLineLenth * ShareMethods.furnitureScale / ShareMethods.boDaXianDefUVW;
        float _XScale = 1.0f;
        float _YScale = 2.0f;
        boLineObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(textureWidth / _YScale, _XScale);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh2D end");
    }
    /// <summary>
    /// 刷新波打线
    /// </summary>
    public void RefulshBoDaXianLineMesh(GameObject boLineObj, BoDaXianWallDto cBoWallDto, BoDaXianDto boDto)
    {
        // There is no null check for boLineObj here, so callers check it before calling.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh start");
        BoDaXianPointDto cBegionDto = getBoDaXianPointDto(cBoWallDto.BeginPointGUID, boDto);
        BoDaXianPointDto cEndDto = getBoDaXianPointDto(cBoWallDto.EndPointGUID, boDto);
        Vector2 cBeginVec = new Vector2((float)cBegionDto.X, (float)cBegionDto.Y);
        Vector2 cEndVec = new Vector2((float)cEndDto.X, (float)cEndDto.Y);
        float mLineLenth = (int)DrawRoomScript.drawRoomScript.shareMathD.DistanceLine(new Vector2(cBeginVec.x, cBeginVec.y), new Vector2(cEndVec.x, cEndVec.y));

        BoDaXianPointDto shangyidianDto = null;
        BoDaXianPointDto chongfudianDto = null;
        BoDaXianPointDto nextpointDto = null;
        BoDaXianPointDto nextnextpointDto = null;
        Vector2[] v2Arr = DrawRoomScript.drawRoomScript.shareMathD.getp(cBeginVec, cEndVec, (float)boDto.Width / ShareMethods.furnitureScale / 2);
        for (int i = 0; i < boDto.BoDaXianPoints.Count; i++)
        {
            if (cBegionDto.GUID == boDto.BoDaXianPoints[i].GUID)
            {
                if (i == 0)
                {
                    shangyidianDto = boDto.BoDaXianPoints[boDto.BoDaXianPoints.Count - 1];
                    chongfudianDto = boDto.BoDaXianPoints[0];
                    if (boDto.BoDaXianPoints.Count >= 3)
                    {
                        nextpointDto = boDto.BoDaXianPoints[1];
                        nextnextpointDto = boDto.BoDaXianPoints[2];
                    }
                }
                else if (i == boDto.BoDaXianPoints.Count - 1)
                {
                    if (boDto.BoDaXianPoints.Count - 2 >= 0)
                    {
                        shangyidianDto = boDto.BoDaXianPoints[boDto.BoDaXianPoints.Count - 2];
                        chongfudianDto = boDto.BoDaXianPoints[boDto.BoDaXianPoints.Count - 1];
                    }
                    nextpointDto = boDto.BoDaXianPoints[0];
                    if (boDto.BoDaXianPoints.Count >= 2)
                    {
                        nextnextpointDto = boDto.BoDaXianPoints[1];
                    }
                }
                else if (i == boDto.BoDaXianPoints.Count - 2)
                {
                    if (i - 1 >= 0)
                    {
                        shangyidianDto = boDto.BoDaXianPoints[i - 1];
                    }
                    chongfudianDto = boDto.BoDaXianPoints[i];
                    if (boDto.BoDaXianPoints.Count > i + 1)
                    {
                        nextpointDto = boDto.BoDaXianPoints[i + 1];
                    }
                    nextnextpointDto = boDto.BoDaXianPoints[0];
                }
                else
                {
                    if (i - 1 >= 0)
                    {
                        shangyidianDto = boDto.BoDaXianPoints[i - 1];
                    }
                    chongfudianDto = boDto.BoDaXianPoints[i];
                    if (boDto.BoDaXianPoints.Count > i + 1)
                    {
                        nextpointDto = boDto.BoDaXianPoints[i + 1];
                    }
                    if (boDto.BoDaXianPoints.Count > i + 2)
                    {
                        nextnextpointDto = boDto.BoDaXianPoints[i + 2];
                    }
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh 1");
        if (shangyidianDto == null || chongfudianDto == null || nextpointDto == null || nextnextpointDto == null)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh 2");
        Vector2 cShangyidianVec = new Vector2((float)shangyidianDto.X, (float)shangyidianDto.Y);
        Vector2 cChongfuVec = new Vector2((float)chongfudianDto.X, (float)chongfudianDto.Y);
        Vector2 cNextVec = new Vector2((float)nextpointDto.X, (float)nextpointDto.Y);
        Vector2 cNextnextVec = new Vector2((float)nextnextpointDto.X, (float)nextnextpointDto.Y);
        Vector2[] sidan1 = DrawRoomScript.drawRoomScript.shareMathD.getp(cShangyidianVec, cChongfuVec, (float)boDto.Width / ShareMethods.furnitureScale / 2);
        Vector2[] sidan2 = DrawRoomScript.drawRoomScript.shareMathD.getp(cNextVec, cNextnextVec, (float)boDto.Width / ShareMethods.furnitureScale / 2);
        // The corner trimming and NaN fallbacks here match the 2D version step for step, and they
        // are done in raw plan units before scaling.
        v2Arr[0] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[0], v2Arr[1], sidan1[0], sidan1[1]);
        v2Arr[3] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[3], v2Arr[2], sidan1[3], sidan1[2]);
        if (float.IsNaN(v2Arr[0].x) || float.IsNaN(v2Arr[0].y))
        {
            v2Arr[0] = sidan1[1];
        }
        if (float.IsNaN(v2Arr[3].x) || float.IsNaN(v2Arr[3].y))
        {
            v2Arr[3] = sidan1[2];
        }
        v2Arr[1] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[0], v2Arr[1], sidan2[0], sidan2[1]);
        v2Arr[2] = DrawRoomScript.drawRoomScript.shareMathD.GetSegmentIntersection(v2Arr[3], v2Arr[2], sidan2[3], sidan2[2]);
        if (float.IsNaN(v2Arr[1].x) || float.IsNaN(v2Arr[1].y))
        {
            v2Arr[1] = sidan2[0];
        }
        if (float.IsNaN(v2Arr[2].x) || float.IsNaN(v2Arr[2].y))
        {
            v2Arr[2] = sidan2[3];
        }
        List<Vector3> worldVertices = new List<Vector3>();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh 3");
        // Only here are the coordinates divided by ShareMethods.exceptNum and laid on the XZ plane
        // at y = 0. Plan Y becomes world Z.
        worldVertices.Add(new Vector3(v2Arr[0].x / ShareMethods.exceptNum, 0, v2Arr[0].y / ShareMethods.exceptNum));
        worldVertices.Add(new Vector3(v2Arr[1].x / ShareMethods.exceptNum, 0, v2Arr[1].y / ShareMethods.exceptNum));
        worldVertices.Add(new Vector3(v2Arr[2].x / ShareMethods.exceptNum, 0, v2Arr[2].y / ShareMethods.exceptNum));
        worldVertices.Add(new Vector3(v2Arr[3].x / ShareMethods.exceptNum, 0, v2Arr[3].y / ShareMethods.exceptNum));
        ///判断顺逆时针
        if (DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(new List<Vector2>(v2Arr)))
        {
            boLineObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            boLineObj.transform.localScale = new Vector3(1, -1, 1);
        }
        Vector2[] worldUV = new Vector2[worldVertices.Count];
        int[] triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        worldUV[3] = new Vector2(0, 0);
        worldUV[2] = new Vector2(1, 0);
        worldUV[1] = new Vector2(1, 1);
        worldUV[0] = new Vector2(0, 1);
        MeshFilter mMesh = null;
        mMesh = boLineObj.GetComponent<MeshFilter>();
        // The UVs, triangles, collider swap and tiling that follow are the same as in the 2D
        // version, so a change to one should be mirrored in the other.
        mMesh.mesh = ShareMethods.DrawMesh(worldVertices.ToArray(), worldUV, triangles);
        if (boLineObj.GetComponent<BoxCollider>() != null)
        {
            Destroy(boLineObj.GetComponent<BoxCollider>());
            boLineObj.AddComponent<BoxCollider>();
        }
        float textureWidth = mLineLenth * ShareMethods.furnitureScale / ShareMethods.boDaXianDefUVW;
        float _XScale = 1.0f;
        float _YScale = 2.0f;
        boLineObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(textureWidth / _YScale, _XScale);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefulshBoDaXianLineMesh end");
    }
}
