/*
 * Handles edits coming from the host UI on the selected light and on wall-covering products in the
 * scene. Each public method finds the selected object through shared static state
 * (ShareMethods.curClickLight, currentClickRoomGUID, CHouse3D.cHouse3D.currentChooseProduct). It
 * then changes both the data record (LightDto or RoomProductDto) and the matching GameObject, so
 * saved data and the scene stay in step. Sizes and positions are kept as underscore-joined strings
 * such as "x_y" or "length_width_height", so they are split, parsed and rebuilt at each step. The
 * GuiZaoNi methods write realSize, coordinate and marginFloor first, then call
 * createGuiZaoNiShangPinMesh so the mesh is rebuilt from those values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public partial class ChangeProduct : MonoBehaviour
{
    //微调或者旋转灯光
    public void WeiTiaoOrXuanZhuanLight(string value)
    {
        // value is a JSON WeiTiaoOrXuanZhuanLightDto: type 1 moves the light, type 2 rotates it;
        // action is "add" or "sub"; zhouXiang is "x", "y" or "z"; num is the step size.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WeiTiaoOrXuanZhuanLight start", false);
        var weiTiaoLight = JsonMapper.ToObject<WeiTiaoOrXuanZhuanLightDto>(value);
        // A request for a light other than the selected one is dropped, so a late message for an
        // earlier selection cannot move the wrong light.
        if (ShareMethods.curClickLight == null || ShareMethods.curClickLight.name != weiTiaoLight.GUID)
        {
            return;
        }

        // The light record is looked up in the room with currentClickRoomGUID, by the GameObject's
        // name, which holds the light's GUID.
        var roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        var changeLight = ShareMethods.getLightByName(roomDto, ShareMethods.curClickLight.name);

        if (weiTiaoLight.type == 1) //微调
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WeiTiaoOrXuanZhuanLight 1", false);

            // coordinate is stored as "xn_yn", the plan position on the floor; the stored yn
            // becomes the scene's z axis below.
            var strXnYn = changeLight.coordinate.Split('_');
            float xn = float.Parse(strXnYn[0]) ;
            float yn = float.Parse(strXnYn[1]) ;
            // marginFloor is the height above the floor, so it is used for the "y" axis in place
            // of a coordinate part.
            var marginFloor = (float)changeLight.marginFloor;


            // Any action other than "add" or "sub" changes nothing, and any zhouXiang other than
            // "x", "y" or "z" is ignored.
            if (weiTiaoLight.action == "add")
            {
                switch (weiTiaoLight.zhouXiang)
                {
                    // Plan moves are divided by furnitureScale before they are added to the stored
                    // coordinate. For example, "add" on "z" with num 5 turns "120_80" into yn = 80
                    // + 5 / furnitureScale. A "y" step adds num to marginFloor unscaled.
                    case "x": xn += weiTiaoLight.num / ShareMethods.furnitureScale; break;
                    case "y": marginFloor += weiTiaoLight.num; break;
                    case "z": yn += weiTiaoLight.num / ShareMethods.furnitureScale; break;
                }
            }
            else if (weiTiaoLight.action == "sub")
            {
                switch (weiTiaoLight.zhouXiang)
                {
                    case "x": xn -= weiTiaoLight.num / ShareMethods.furnitureScale; break;
                    case "y": marginFloor -= weiTiaoLight.num; break;
                    case "z": yn -= weiTiaoLight.num / ShareMethods.furnitureScale; break;
                }
            }

            // The new height is written to the record here, before the ray test, whatever the test
            // finds.
            changeLight.marginFloor = marginFloor;

            //检测是否会和其他灯发生碰撞               
            var curLightLocalPos = new Vector3(xn / ShareMethods.exceptNum, marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale, yn / ShareMethods.exceptNum);

            var canSet = true;
            RaycastHit[] rt = null;
            // The ray is cast straight down from the proposed position, 10000 units long, and
            // every collider it crosses is returned, not only the nearest one.
            rt = Physics.RaycastAll(curLightLocalPos, Vector3.down, 10000f);

            foreach (var t in rt)
            {
                // Only a hit whose transform is named "LightRange" counts; the first such hit is
                // enough, so the loop stops there.
                if (t.transform != null && t.transform.name == "LightRange")
                {
                    canSet = false;
                    break;
                }
            }

            if (!canSet)
            {
                changeLight.coordinate = xn + "_" + yn;
                ShareMethods.curClickLight.transform.localPosition = curLightLocalPos;
            }

            // The 3D arrow gizmo is moved to the light's current local position so it stays on the
            // light after the step.
            GlobalObject.threeDJianTou.transform.localPosition = ShareMethods.curClickLight.transform.localPosition;
            //调整绿色提示线
            switch (weiTiaoLight.zhouXiang)
            {
                // The guide-line mode passed on is 1 for "x", 2 for "z" and 3 for "y"; an unknown
                // axis shows no line.
                case "x": CSencesController.Instance.fnDisplayBianJuLineToU3D(1); break;
                case "y": CSencesController.Instance.fnDisplayBianJuLineToU3D(3); break;
                case "z": CSencesController.Instance.fnDisplayBianJuLineToU3D(2); break;
            }
        }
        else if (weiTiaoLight.type == 2) //旋转
        {
            // Angles are in degrees, because Quaternion.Euler reads them that way. angleX and
            // angleZ belong to the "x" and "z" axes, and the plain angle field is used for "y".
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WeiTiaoOrXuanZhuanLight 2", false);

            if (weiTiaoLight.action == "add")
            {
                switch (weiTiaoLight.zhouXiang)
                {
                    case "x": changeLight.angleX += weiTiaoLight.num; break;
                    case "y": changeLight.angle += weiTiaoLight.num; break;
                    case "z": changeLight.angleZ += weiTiaoLight.num; break;
                }
            }
            else if (weiTiaoLight.action == "sub")
            {
                switch (weiTiaoLight.zhouXiang)
                {
                    case "x": changeLight.angleX -= weiTiaoLight.num; break;
                    case "y": changeLight.angle -= weiTiaoLight.num; break;
                    case "z": changeLight.angleZ -= weiTiaoLight.num; break;
                }
            }

            // The rotation goes onto the first child rather than the light root, so the root keeps
            // the position set by moves. The full Euler rotation is rebuilt from all three stored
            // angles, not only the one that changed.
            ShareMethods.curClickLight.transform.GetChild(0).localRotation =
                Quaternion.Euler(new Vector3((float)changeLight.angleX, (float)changeLight.angle, (float)changeLight.angleZ));
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("WeiTiaoOrXuanZhuanLight end", false);
    }

    //rotateLight
    public void rotateLight(ChangeLightDto changeLightDto)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("rotateLight start", false);
        // Needs a selected light. It is looked up by GameObject name in the room named by
        // currentClickRoomGUID.
        var cRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        var curLightDto = ShareMethods.getLightByName(cRoomDto, ShareMethods.curClickLight.name);

        curLightDto.angle = changeLightDto.angle;
        // Unlike WeiTiaoOrXuanZhuanLight, this writes only a z rotation, and it writes it on the
        // light root, not on its first child.
        ShareMethods.curClickLight.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (float)changeLightDto.angle));

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("rotateLight end", false);
    }

    //copyLight
    public void copyLight()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("copyLight start", false);
        var curRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        // Nothing is copied if the selected light has no record in the current room.
        var curLightDto = ShareMethods.getLightByName(curRoomDto, ShareMethods.curClickLight.name);
        if (curLightDto != null)
        {
            // In HomeMode copies go into the program-wide addLightList. Otherwise they go into the
            // current room's list, which needs a room record.
            if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
            {
                // The clone gets a fresh GUID, which also becomes its GameObject name. Without it,
                // lookups and deletes by name would match both lights.
                LightDto coptyLightDto = curLightDto.Clone();
                coptyLightDto.GUID = Guid.NewGuid().ToString();

                string[] strXnYn = (coptyLightDto.coordinate).Split('_');
                string[] strLength = (coptyLightDto.size).Split('_');
                // The copy is placed one light length along x so it does not sit on the original.
                // The first size part is divided by furnitureScale and truncated to an int, so a
                // width of 305 moves it by (int)(305 / furnitureScale).
                var length = (int)(float.Parse(strLength[0]) / ShareMethods.furnitureScale);
                var xn = (float.Parse(strXnYn[0])) + length;
                coptyLightDto.coordinate = xn + "_" + strXnYn[1];
                // The record is added before CreateLightByLightDto builds the GameObject, so the
                // new light already appears in the data.
                ShareMethods.currentProgramData.addLightList.Add(coptyLightDto);

                DownloadAndCreateAssect.downloadAndCreateAssect.CreateLightByLightDto(null, coptyLightDto);
            }
            else if (curRoomDto != null)
            {
                LightDto coptyLightDto = curLightDto.Clone();
                coptyLightDto.GUID = Guid.NewGuid().ToString();

                string[] strXnYn = (coptyLightDto.coordinate).Split('_');
                string[] strLength = (coptyLightDto.size).Split('_');
                var length = (int)(float.Parse(strLength[0]) / ShareMethods.furnitureScale);
                var xn = (float.Parse(strXnYn[0])) + length;
                coptyLightDto.coordinate = xn + "_" + strXnYn[1];
                curRoomDto.addLightList.Add(coptyLightDto);

                DownloadAndCreateAssect.downloadAndCreateAssect.CreateLightByLightDto(null, coptyLightDto);
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("copyLight end", false);
    }

    //deleteLight 
    public void deleteLight()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("deleteLight start", false);
        // Deletes only the light whose GUID equals the selected GameObject's name; if none
        // matches, nothing is removed or destroyed.
        var curRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            foreach (LightDto lightDto in ShareMethods.currentProgramData.addLightList)
            {
                if (lightDto.GUID == ShareMethods.curClickLight.name)
                {
                    // The break below ends the loop right after Remove, so the enumerator is never
                    // moved on over the changed list.
                    ShareMethods.currentProgramData.addLightList.Remove(lightDto);

                    // Selection feedback is cleared first; then the GameObject is destroyed, the
                    // shared selection is nulled and the arrow gizmo is hidden, so nothing still
                    // points at the destroyed light.
                    CHouse3D.cHouse3D.clearTapOneSelectLight();

                    UnityEngine.Object.Destroy(ShareMethods.curClickLight);
                    ShareMethods.curClickLight = null;
                    GlobalObject.threeDJianTou.SetActive(false);
                    break;
                }
            }
        }
        else if (curRoomDto != null)
        {
            foreach (LightDto lightDto in curRoomDto.addLightList)
            {
                if (lightDto.GUID == ShareMethods.curClickLight.name)
                {
                    curRoomDto.addLightList.Remove(lightDto);

                    CHouse3D.cHouse3D.clearTapOneSelectLight();

                    UnityEngine.Object.Destroy(ShareMethods.curClickLight);
                    ShareMethods.curClickLight = null;
                    GlobalObject.threeDJianTou.SetActive(false);
                    break;
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("deleteLight end", false);
    }

    //重漫3D造型墙
    public void chongMan3DZaoXingQiang(GameObject _3DGObj)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chongMan3DZaoXingQiang start", false);
        // Stretches a wall product to cover the whole wall it hangs on. Each lookup along the
        // chain object → product → wall returns early if it comes back null.
        if (_3DGObj == null) { return; }
        RoomProductDto curProductDto = ShareMethods.GetProductDataByGUID(_3DGObj.name);
        if (curProductDto == null) { return; }

        var wallDto = ShareMethods.GetWallDataByGUID(curProductDto.wallGUID);
        if (wallDto == null) { return; }

        // The room comes from the wall's own RoomDtoGuid; its height is used for the product
        // height below.
        var roomDto = ShareMethods.GetRoomDtoDataByGUID(wallDto.RoomDtoGuid);
        //add for undo
        if (ShareMethods.is3D)
        {
            // In 3D mode the undo entry is inserted before any field of the product is changed.
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, curProductDto);
        }

        if (wallDto == null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chongMan3DZaoXingQiang 1", false);
            curProductDto.DeleteStatus = (int)DeleteTypeStatus.chongmanxinceshi;
            UnityEngine.Object.Destroy(_3DGObj);
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chongMan3DZaoXingQiang 2", false);
            GameObject wallGObj = ShareMethods.getWallObjectByGUID(curProductDto.wallGUID);
            GameObject meshA = ShareMethods.GetSubGameObjectBySubName(wallGObj, "wallmesh_a");
            GameObject meshB = ShareMethods.GetSubGameObjectBySubName(wallGObj, "wallmesh_b");
            // Each wall face mesh (wallmesh_a, wallmesh_b) is matched to the room on that side of
            // the wall.
            var wallMeshARoomDto = ShareMethods.GetWallMeshInRoom(wallDto, meshA);
            var wallMeshBRoomDto = ShareMethods.GetWallMeshInRoom(wallDto, meshB);
            RoomPointDto wallBpoint = null;
            RoomPointDto wallEpoint = null;
            ShareMethods.GetWallBeginAndEndPoint(wallDto, out wallBpoint, out wallEpoint);
            // Both wall end points are needed to get the wall length; without them the product is
            // left unchanged.
            if (wallBpoint == null || wallEpoint == null) { return; }
            var wallLength = Vector2.Distance(new Vector2((float)wallBpoint.x, (float)wallBpoint.y), new Vector2((float)wallEpoint.x, (float)wallEpoint.y));
            // originalSize and realSize both have the order length_width_height. Only the width of
            // realSize is kept; length and height are recomputed.
            string[] originalSize = curProductDto.originalSize.Split('_');
            string[] realSize = curProductDto.realSize.Split('_');
            float _length = float.Parse(realSize[0]);
            float _width = float.Parse(realSize[1]);
            float _height = float.Parse(realSize[2]);

            GameObject useMesh = null;
            // The face whose room is the product's room is used; mesh A is also the fallback when
            // mesh B is missing.
            if (wallMeshARoomDto != null && wallMeshARoomDto.gUID == curProductDto.RoomDtoGuid)//在a面房间id上 用a面的mesh
            {
                useMesh = meshA;
            }
            else
            {
                useMesh = meshB;
            }
            if (useMesh == null)
            {
                useMesh = meshA;
            }
            //更新产品尺寸
            _length = wallLength * ShareMethods.furnitureScale;
            MeshFilter meshFilter = useMesh.GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                // Vertices 3 and 2 of the face mesh are treated as its top edge. MoveTowards by
                // half their distance gives the edge midpoint, and the product is placed there.
                Vector3 one = meshFilter.mesh.vertices[3];
                Vector3 two = meshFilter.mesh.vertices[2];
                Vector3 center = Vector3.MoveTowards(one, two, Vector3.Distance(one, two) / 2);
                _3DGObj.transform.position = center;
                // The product is pushed off the wall face along its own forward axis by half its
                // depth plus 0.01. The depth is converted by exceptNum and furnitureScale, the
                // same way as the light heights above.
                _3DGObj.transform.position += _3DGObj.transform.TransformDirection(Vector3.forward * (_width / ShareMethods.exceptNum / ShareMethods.furnitureScale / 2 + 0.01f));
            }
            // Height is the room height in the product's size units, so the product fills the wall
            // from floor to ceiling.
            _height = ShareMethods.returnRoomHeight(roomDto) * ShareMethods.exceptNum * ShareMethods.furnitureScale;

            //set scale
            float scale_l = _length / float.Parse(originalSize[0]);
            // Each axis scale is the new size over the original size of that axis. The scale
            // vector is ordered (length, height, width) because height lies on the scene's y axis
            // and width on z.
            float scale_h = _height / float.Parse(originalSize[2]);
            float scale_w = _width / float.Parse(originalSize[1]);
            _3DGObj.transform.localScale = new Vector3(scale_l, scale_h, scale_w);

            //让产品的两个表面在墙面居中显示
            Products product = CSencesController.Instance.fnGetProducts(curProductDto.productID, null, null);
            float tiaojuWidth = 0;
            if (product != null)
            {
                // product.ModelList[0].Weight is used as a depth; half of it, after dividing by
                // exceptNum and 10, is stepped back and then forward again around the realSize
                // update.
                tiaojuWidth = ((float)product.ModelList[0].Weight) / ShareMethods.exceptNum / 10 / 2;
            }
            _3DGObj.transform.Translate(Vector3.back * tiaojuWidth);

            curProductDto.realSize = _length + "_" + _width + "_" + _height;
            _3DGObj.transform.Translate(Vector3.forward * tiaojuWidth);
            // The stored coordinate is rebuilt from the product's local x and z, times exceptNum,
            // in the same "x_z" form the other methods parse.
            curProductDto.coordinate = (_3DGObj.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (_3DGObj.transform.localPosition.z) * ShareMethods.exceptNum;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("chongMan3DZaoXingQiang end", false);

    }

    public void ModificationGuiZaoNiScale(Params paramsAry, GameObject _3dObj, bool insertUndoRedo = true)
    {
        // Sets a wall product to the sizes in paramsAry. Does nothing unless the object, its root
        // from getXNT, that root's FurnitureInfo3D and its product record all exist.
        ShareMethods.shareMethods.AddLogStrMessage("ModificationGuiZaoNiScale 111", false);
        if (_3dObj == null) { return; }
        var tempGObj = CHouse3D_Drag.getXNT(_3dObj);
        if (tempGObj == null) { return; }
        FurnitureInfo3D tempFurnitureInfo3D = tempGObj.GetComponent<FurnitureInfo3D>();
        if (tempFurnitureInfo3D == null) { return; }
        var tempMyProductDto = tempFurnitureInfo3D.GetMyProductDto();
        if (tempMyProductDto == null) { return; }
        if (insertUndoRedo)
        {
            // insertUndoRedo lets callers skip the undo entry, for example when an enclosing
            // action has already recorded one.
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeFurniture, null, null, tempMyProductDto);
        }

        // Furniture01 under the first child carries the textured material. When it is missing, the
        // texture step is skipped, but the size and mesh are still updated.
        var zaoNiFu01 = ShareMethods.GetSubGameObjectBySubName(_3dObj.transform.GetChild(0).gameObject, "Furniture01");
        if (tempFurnitureInfo3D.myProSort == ProduceSortList.defaultGuiZaoNiSuCai && zaoNiFu01 != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("ModificationGuiZaoNiScale 333 111", false);
            int tempType = CSencesController.Instance.fnGetGuiZaoNiSuCaiDisplayType(tempMyProductDto.productID);
            // For the defaultGuiZaoNiSuCai sort, the display type from
            // fnGetGuiZaoNiSuCaiDisplayType picks the texture mode. Type 0 repeats the texture as
            // many times as the first child's x and y scale. Type 1 keeps one copy at scale (1,
            // 1). Any other type leaves the material as it is.
            if (tempType == 0)//平铺
            {
                ShareMethods.shareMethods.AddLogStrMessage("ModificationGuiZaoNiScale 333 222", false);
                zaoNiFu01.GetComponent<Renderer>().material.mainTextureScale = new Vector2(_3dObj.transform.GetChild(0).localScale.x, _3dObj.transform.GetChild(0).localScale.y);
                // The normal map (_BumpMap) gets the same scale as the main texture so the two
                // stay aligned.
                zaoNiFu01.GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(_3dObj.transform.GetChild(0).localScale.x, _3dObj.transform.GetChild(0).localScale.y));
            }
            else if (tempType == 1)//按需截取
            {
                ShareMethods.shareMethods.AddLogStrMessage("ModificationGuiZaoNiScale 333 333", false);
                zaoNiFu01.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
                zaoNiFu01.GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(1, 1));
            }
        }
        else if (zaoNiFu01 != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("ModificationGuiZaoNiScale 333 444", false);
            // Every other product with a Furniture01 always tiles by the first child's scale.
            zaoNiFu01.GetComponent<Renderer>().material.mainTextureScale = new Vector2(_3dObj.transform.GetChild(0).localScale.x, _3dObj.transform.GetChild(0).localScale.y);
            zaoNiFu01.GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(_3dObj.transform.GetChild(0).localScale.x, _3dObj.transform.GetChild(0).localScale.y));
        }


        ShareMethods.shareMethods.AddLogStrMessage("ModificationGuiZaoNiScale 444", false);
        // realSize is written in length_width_height order before the mesh rebuild, which reads
        // the product record.
        tempMyProductDto.realSize = paramsAry.length + "_" + paramsAry.width + "_" + paramsAry.height;
        ShareMethods.shareMethods.setGuiZaoNiLayerByWallGUID(tempMyProductDto.wallGUID);
        // The mesh is rebuilt from the wall and product records after the layer is set for the
        // wall.
        ShareMethods.shareMethods.createGuiZaoNiShangPinMesh(ShareMethods.GetWallDataByGUID(tempMyProductDto.wallGUID), tempMyProductDto, _3dObj, false);

        ShareMethods.shareMethods.AddLogStrMessage("ModificationGuiZaoNiScale end", false);
    }

    public void RotateGuiZaoNi(double angle)
    {
        // Rotates the currently chosen wall product within the wall plane by angle degrees.
        var curProGameObj = CHouse3D.cHouse3D.currentChooseProduct;
        if (curProGameObj == null) { return; }
        ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct begin", false);
        GameObject proGameObj = null;
        FurnitureInfo3D tempFurnitureInfo3D = null;
        RoomProductDto curProductDto = null;
        ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct begin Is3D", false);
        proGameObj = curProGameObj;
        // The FurnitureInfo3D is read from the root object from getXNT when there is one, and from
        // the chosen object itself otherwise.
        GameObject rootFaGObj = CHouse3D_Drag.getXNT(proGameObj);
        if (rootFaGObj != null)
        {
            tempFurnitureInfo3D = rootFaGObj.GetComponent<FurnitureInfo3D>();
        }
        else if (proGameObj != null)
        {
            tempFurnitureInfo3D = proGameObj.GetComponent<FurnitureInfo3D>();
        }
        if (tempFurnitureInfo3D == null) { return; }
        curProductDto = tempFurnitureInfo3D.GetMyProductDto();
        if (curProductDto == null) { return; }

        // Relative positions are recorded before the rotation is applied.
        CHouse2D_API.RecordOnProductsRelativePos(proGameObj);

        if (proGameObj != null)
        {
            // Only the first child turns, and only about z; the root's orientation on the wall is
            // unchanged.
            proGameObj.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, (float)angle);
        }
        // angle keeps the root's y rotation, while the requested in-plane rotation is stored
        // separately in GuiZaoNiAngel.
        curProductDto.angle = proGameObj.transform.localEulerAngles.y;
        curProductDto.GuiZaoNiAngel = angle;
        ShareMethods.shareMethods.AddLogStrMessage("fnRotateProduct end", false);

        // The mesh is rebuilt after both angle fields are stored.
        ShareMethods.shareMethods.createGuiZaoNiShangPinMesh(ShareMethods.GetWallDataByGUID(curProductDto.wallGUID), curProductDto, curProGameObj, false);
    }

    public void BespreadGuiZaoNiWithAllWall(RoomWallDto _wall, RoomProductDto _productDto)
    {
        // Fills in realSize, coordinate and marginFloor so a product covers one face of _wall. The
        // face is chosen by the currently clicked room, and no GameObject is touched.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("BespreadGuiZaoNiWithAllWall start", false);
        //检测墙面是属于哪个房间的 若是A面就是A面的房间  B面就是B面的房间  A面和B面的房间都有家 优先摆在当前选中房间 若都不是当前的 就取A面的房间
        RoomDto wallFaceARoom;
        RoomDto wallFaceBRoom;
        // Get2DWallMeshInRoom returns the room on each side of the wall; either may be null.
        ShareMethods.Get2DWallMeshInRoom(_wall, out wallFaceARoom, out wallFaceBRoom);
        // Defaults used when neither face belongs to the clicked room: width 0, depth 1, full
        // house height, and position at the origin.
        float _width = 0;
        float _length = 1;
        float _height = (float)ShareMethods.currentProgramData.houseHeight;
        ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 33", false);
        Vector3 actionWorldPos = Vector3.zero;
        GameObject wallGObj = ShareMethods.GetWall3DGObj(_wall);
        if (wallGObj == null) { return; }
        float gaoDuiJiaoXianHeight = 0;
        // Face A wins when its room is the clicked room; face B is tried only if not.
        if (wallFaceARoom != null && wallFaceARoom.gUID == ShareMethods.currentClickRoomGUID)
        {
            ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 44", false);
            var meshAGObj = ShareMethods.GetSubGameObjectBySubName(wallGObj, "WallMesh_A");
            MeshFilter meshAMesh = meshAGObj.GetComponent<MeshFilter>();
            // Vertices 2 and 3 are the top edge of the face mesh: their distance is the face width
            // and their midpoint in x and z is the product position.
            Vector3 leftTop = meshAMesh.mesh.vertices[2];
            Vector3 rightTop = meshAMesh.mesh.vertices[3];
            _width = Vector3.Distance(leftTop, rightTop);
            Vector2 wallCenterPos = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(new Vector2(leftTop.x, leftTop.z), new Vector2(rightTop.x, rightTop.z));
            actionWorldPos = new Vector3(wallCenterPos.x, 0, wallCenterPos.y);

            // A skirting line counts only when its ID parses as a non-zero int. Its height is
            // taken off the usable height and also lifts the product's bottom edge.
            if (_wall.WallMeshATiJiaoXianID != null)
            {
                int tempWallMeshATiJiaoXianID = 0;
                if (int.TryParse(_wall.WallMeshATiJiaoXianID, out tempWallMeshATiJiaoXianID) && tempWallMeshATiJiaoXianID != 0)
                {
                    _height -= _wall.WallMeshATiJiaoXianHeight / ShareMethods.exceptNum;
                    gaoDuiJiaoXianHeight = _wall.WallMeshATiJiaoXianHeight / ShareMethods.exceptNum;
                }
            }

            // A ceiling line with a non-zero ID only takes height off the top; it does not move
            // the bottom edge.
            if (_wall.WallMeshADingXianID != null)
            {
                int tempWallMeshADingXianID = 0;
                if (int.TryParse(_wall.WallMeshADingXianID, out tempWallMeshADingXianID) && tempWallMeshADingXianID != 0)
                {
                    _height -= _wall.WallMeshADingXianHeight / ShareMethods.exceptNum;
                }
            }
        }
        else if (wallFaceBRoom != null && wallFaceBRoom.gUID == ShareMethods.currentClickRoomGUID)
        {
            ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 55", false);
            var meshBGObj = ShareMethods.GetSubGameObjectBySubName(wallGObj, "WallMesh_B");
            MeshFilter meshBMesh = meshBGObj.GetComponent<MeshFilter>();
            Vector3 leftTop = meshBMesh.mesh.vertices[2];
            Vector3 rightTop = meshBMesh.mesh.vertices[3];
            _width = Vector3.Distance(leftTop, rightTop);
            Vector2 wallCenterPos = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(new Vector2(leftTop.x, leftTop.z), new Vector2(rightTop.x, rightTop.z));
            actionWorldPos = new Vector3(wallCenterPos.x, 0, wallCenterPos.y);

            if (_wall.WallMeshBTiJiaoXianID != null)
            {
                int tempWallMeshBTiJiaoXianID = 0;
                if (int.TryParse(_wall.WallMeshBTiJiaoXianID, out tempWallMeshBTiJiaoXianID) && tempWallMeshBTiJiaoXianID != 0)
                {
                    _height -= _wall.WallMeshBTiJiaoXianHeight / ShareMethods.exceptNum;
                    gaoDuiJiaoXianHeight = _wall.WallMeshBTiJiaoXianHeight / ShareMethods.exceptNum;
                }
            }

            if (_wall.WallMeshBDingXianID != null)
            {
                int tempWallMeshBDingXianID = 0;
                if (int.TryParse(_wall.WallMeshBDingXianID, out tempWallMeshBDingXianID) && tempWallMeshBDingXianID != 0)
                {
                    _height -= _wall.WallMeshBDingXianHeight / ShareMethods.exceptNum;
                }
            }
        }

        string[] originalSize = _productDto.realSize.Split('_');
        // Sizes are converted to thousandths and rounded up, with 0.024 added to the width first.
        // For example, a 3.5 width, depth 1 and height 2.8 give "3524_1000_2800".
        _productDto.realSize = (Mathf.CeilToInt((_width + 0.024f) * 1000)) + "_" + Mathf.CeilToInt(_length * 1000) + "_" + Mathf.CeilToInt(_height * 1000);

        _productDto.coordinate = (actionWorldPos.x * ShareMethods.exceptNum) + "_" + (actionWorldPos.z * ShareMethods.exceptNum);
        // The stored floor margin is the product's centre height: half the usable height above the
        // skirting line, converted by exceptNum.
        _productDto.setProMarginFloor(((_height / 2 + gaoDuiJiaoXianHeight) * ShareMethods.exceptNum));

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("BespreadGuiZaoNiWithAllWall end", false);
    }

    //BespreadGuiZaoNi
    public void BespreadGuiZaoNi()
    {
        // Works like BespreadGuiZaoNiWithAllWall, but for the chosen product, whose face is
        // matched by the product's own room. It also moves the GameObject, reports the size to the
        // host and rebuilds the mesh.
        ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 11", false);
        var curProGameObj = CHouse3D.cHouse3D.currentChooseProduct;
        if (curProGameObj == null) { return; }
        var rootFaGameObj = CHouse3D_Drag.getXNT(curProGameObj);
        if (rootFaGameObj == null) { return; }
        FurnitureInfo3D tempFurnitureInfo3D = rootFaGameObj.GetComponent<FurnitureInfo3D>();
        if (tempFurnitureInfo3D == null) { return; }
        RoomProductDto _productDto = ShareMethods.GetProductDataByGUID(tempFurnitureInfo3D.myProGUID);
        if (_productDto == null) { return; }
        // The in-plane rotation is reset to 0 so the covering lines up with the wall edges.
        _productDto.GuiZaoNiAngel = 0;
        // The wall is found by the name of the product's parentWall object, which holds the wall
        // GUID.
        RoomWallDto _wall = ShareMethods.GetWallDataByGUID(tempFurnitureInfo3D.parentWall.name);
        if (_wall == null) { return; }
        GameObject wallGObj = ShareMethods.GetWall3DGObj(_wall);
        if (wallGObj == null) { return; }
        ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 22", false);
        //检测墙面属于产品所在房间的A面还是B面
        RoomDto wallFaceARoom;
        RoomDto wallFaceBRoom;
        ShareMethods.Get2DWallMeshInRoom(_wall, out wallFaceARoom, out wallFaceBRoom);
        float _width = 0;
        float _length = 1;
        float _height = (float)ShareMethods.currentProgramData.houseHeight;
        ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 33", false);
        Vector3 actionWorldPos = Vector3.zero;
        float gaoDuiJiaoXianHeight = 0;
        // A face is chosen only when its room is the product's RoomDtoGuid. If neither matches,
        // the width stays 0 and the position stays at the origin.
        if (wallFaceARoom != null && wallFaceARoom.gUID == _productDto.RoomDtoGuid)
        {
            ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 44", false);
            var meshAGObj = ShareMethods.GetSubGameObjectBySubName(wallGObj, "WallMesh_A");
            MeshFilter meshAMesh = meshAGObj.GetComponent<MeshFilter>();
            Vector3 leftTop = meshAMesh.mesh.vertices[2];
            Vector3 rightTop = meshAMesh.mesh.vertices[3];
            _width = Vector3.Distance(leftTop, rightTop);
            Vector2 wallCenterPos = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(new Vector2(leftTop.x, leftTop.z), new Vector2(rightTop.x, rightTop.z));
            actionWorldPos = new Vector3(wallCenterPos.x, 0, wallCenterPos.y);

            if (_wall.WallMeshATiJiaoXianID != null)
            {
                int tempWallMeshATiJiaoXianID = 0;
                if (int.TryParse(_wall.WallMeshATiJiaoXianID, out tempWallMeshATiJiaoXianID) && tempWallMeshATiJiaoXianID != 0)
                {
                    _height -= _wall.WallMeshATiJiaoXianHeight / ShareMethods.exceptNum;
                    gaoDuiJiaoXianHeight = _wall.WallMeshATiJiaoXianHeight / ShareMethods.exceptNum;
                }
            }

            if (_wall.WallMeshADingXianID != null)
            {
                int tempWallMeshADingXianID = 0;
                if (int.TryParse(_wall.WallMeshADingXianID, out tempWallMeshADingXianID) && tempWallMeshADingXianID != 0)
                {
                    _height -= _wall.WallMeshADingXianHeight / ShareMethods.exceptNum;
                }
            }
        }
        else if (wallFaceBRoom != null && wallFaceBRoom.gUID == _productDto.RoomDtoGuid)
        {
            ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 55", false);
            var meshBGObj = ShareMethods.GetSubGameObjectBySubName(wallGObj, "WallMesh_B");
            MeshFilter meshBMesh = meshBGObj.GetComponent<MeshFilter>();
            Vector3 leftTop = meshBMesh.mesh.vertices[2];
            Vector3 rightTop = meshBMesh.mesh.vertices[3];
            _width = Vector3.Distance(leftTop, rightTop);
            Vector2 wallCenterPos = DrawRoomScript.drawRoomScript.shareMathD.GetCenterPoint(new Vector2(leftTop.x, leftTop.z), new Vector2(rightTop.x, rightTop.z));
            actionWorldPos = new Vector3(wallCenterPos.x, 0, wallCenterPos.y);

            if (_wall.WallMeshBTiJiaoXianID != null)
            {
                int tempWallMeshBTiJiaoXianID = 0;
                if (int.TryParse(_wall.WallMeshBTiJiaoXianID, out tempWallMeshBTiJiaoXianID) && tempWallMeshBTiJiaoXianID != 0)
                {
                    _height -= _wall.WallMeshBTiJiaoXianHeight / ShareMethods.exceptNum;
                    gaoDuiJiaoXianHeight = _wall.WallMeshBTiJiaoXianHeight / ShareMethods.exceptNum;
                }
            }

            if (_wall.WallMeshBDingXianID != null)
            {
                int tempWallMeshBDingXianID = 0;
                if (int.TryParse(_wall.WallMeshBDingXianID, out tempWallMeshBDingXianID) && tempWallMeshBDingXianID != 0)
                {
                    _height -= _wall.WallMeshBDingXianHeight / ShareMethods.exceptNum;
                }
            }
        }

        // Height is now the usable wall height between any skirting and ceiling lines.
        ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 66", false);
        //更新家具的姿态
        curProGameObj.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
        string[] originalSize = _productDto.originalSize.Split('_');//原始的尺寸
        string[] realSize = _productDto.realSize.Split('_');
        float _length2 = _width / (float.Parse(originalSize[0]) / 1000);
        float _width2 = _length / (float.Parse(originalSize[1]) / 1000);
        float _height2 = _height / (float.Parse(originalSize[2]) / 1000);
        // The product is centred on the face horizontally and vertically, raised by any skirting
        // height.
        curProGameObj.transform.localPosition = new Vector3(actionWorldPos.x, _height / 2 + gaoDuiJiaoXianHeight, actionWorldPos.z);

        ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi 77", false);
        GameObject zaoNiXingFu01 = ShareMethods.GetSubGameObjectBySubName(curProGameObj.transform.GetChild(0).gameObject, "Furniture01");
        // Width and height are turned into thousandths, rounded up, before they go into realSize
        // and paramsAry. From here on they are no longer in scene units.
        _width = Mathf.Ceil(_width * 1000);
        _height = Mathf.Ceil(_height * 1000);
        _productDto.realSize = _width + "_" + (_length * 1000) + "_" + _height;
        _productDto.coordinate = (curProGameObj.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (curProGameObj.transform.localPosition.z) * ShareMethods.exceptNum;
        // The floor margin is read back from the y position just set, so record and object agree.
        _productDto.setProMarginFloor(curProGameObj.transform.localPosition.y * ShareMethods.exceptNum);
        ShareMethods.shareMethods.setGuiZaoNiLayerByWallGUID(_productDto.wallGUID);

        ChangeType tempChangeType = new ChangeType();
        tempChangeType.methodType = "";
        string[] realSizeStrAry = _productDto.realSize.Split('_');
        tempChangeType.paramsAry.length = _width;
        tempChangeType.paramsAry.width = 1;
        tempChangeType.paramsAry.height = _height;
        tempChangeType.paramsAry.angle = 0;
        // margin is marginFloor times 10, and width is fixed at 1, to match the depth used in
        // realSize.
        tempChangeType.paramsAry.margin = _productDto.marginFloor * 10d;
        tempChangeType.paramsAry.productID = _productDto.productID;
        string _valueStr = JsonMapper.ToJson(tempChangeType);
        // The new size is sent as JSON through fnReturnGuiZaoNiWH before the mesh is rebuilt.
        CSencesController.Instance.fnReturnGuiZaoNiWH(_valueStr);
        ShareMethods.shareMethods.createGuiZaoNiShangPinMesh(_wall, _productDto, curProGameObj, false);
        ShareMethods.shareMethods.AddLogStrMessage("BespreadGuiZaoNi end", false);
    }

    public void setGuiZaoNiColorSuCai(string color)
    {
        // color is "r_g_b" with channels from 0 to 255, for example "255_128_0".
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setGuiZaoNiColorSuCai start color=" + color, false);
        GameObject zaoNiXingSuCaiFu01 = ShareMethods.GetSubGameObjectBySubName(CHouse3D.cHouse3D.currentChooseProduct.transform.GetChild(0).gameObject, "Furniture01");
        string[] stringA = color.Split('_');
        // Each channel is divided by 255 for Unity's 0–1 Color, so "255_128_0" becomes (1, 0.502,
        // 0).
        zaoNiXingSuCaiFu01.GetComponent<Renderer>().material.color = new Color(float.Parse(stringA[0]) / 255, float.Parse(stringA[1]) / 255, float.Parse(stringA[2]) / 255);
        RoomProductDto curProductDto = ShareMethods.GetProductDataByGUID(CHouse3D.cHouse3D.currentChooseProduct.name);
        // The color string is stored unchanged on the product record, so it can be parsed again
        // the same way.
        curProductDto.guiZaoNiSuCaiColor = color;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setGuiZaoNiColorSuCai end", false);
    }

    //点击具体建模修改产品尺寸
    public void ClickToModifyTheProductSize(Params paramsAry)
    {
        // In 3D the chosen 3D product is resized through ModificationSucaiScale; otherwise the 2D
        // chosen product is resized, and both record an undo step.
        if (ShareMethods.is3D)
        {
            Instance.ModificationSucaiScale(paramsAry, CHouse3D.cHouse3D.currentChooseProduct, true);
        }
        else
        {
            Instance.Modification2DProductScale(paramsAry, DrawRoomScript.drawRoomScript.currentChooseProduct, true, true);
        }
    }
}
