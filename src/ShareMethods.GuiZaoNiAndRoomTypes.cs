/*
 * Places wall-mounted products in the 3D scene and rebuilds their surface meshes so they stay in
 * step with the walls they sit on. Each product is positioned from its "x_z" coordinate string and
 * pushed forward by its layer value. A category-22260 product's flat default quad is replaced by a
 * generated mesh, which has gaps cut for a wall's doors, windows and holes when the product fills
 * the wall. CreateDoorWinEndChangeGuiZaoNi reruns that build for a wall after its openings change.
 * Also maps room type codes to names and back, finds neighbouring walls of a room, and gathers
 * recoloured texture data grouped by room. All of this works on the shared currentProgramData, the
 * exceptNum scale, the is3D flag and GlobalObject.furniturePanel.
 */
using System;
using System.Collections.Generic;



using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.UI;


public partial class ShareMethods : MonoBehaviour
{
    /// <summary>
    /// Positions products from their stored coordinates. When roomPro is given, only that product
    /// moves and the wall GUID is ignored. Otherwise every live product of category 22270 or 22260
    /// on the wall is placed, and products inside a small area built around the wall line are
    /// pushed further forward. When both arguments are null, nothing happens.
    /// </summary>
    public void setGuiZaoNiLocalPositionByWallGUID(string wallGUID, RoomProductDto roomPro = null)
    {
        shareMethods.AddDiagnosisLogStrMessage("setGuiZaoNiLocalPositionByWallGUID", false);

        if (roomPro != null)
        {
            shareMethods.AddDiagnosisLogStrMessage("setGuiZaoNiLocalPositionByWallGUID roomPro != null ", false);

            GameObject gObj = GetProduct3DGObj(roomPro.gUID);

            if (gObj != null && !string.IsNullOrEmpty(roomPro.coordinate))
            {
                // The coordinate string has the form "x_z" and is parsed with float.Parse, so a
                // malformed value or a string without '_' throws. Example: "1200_-350" gives locX
                // 1200 and locZ -350.
                float locX = float.Parse(roomPro.coordinate.Split('_')[0]);
                float locZ = float.Parse(roomPro.coordinate.Split('_')[1]);

                // Every stored value is divided by exceptNum, and marginFloor becomes the height.
                // With the example above and marginFloor 0, the position is (1200/exceptNum, 0,
                // -350/exceptNum).
                Vector3 targetPos = new Vector3(locX / exceptNum, (float)roomPro.marginFloor / exceptNum, locZ / exceptNum);

                gObj.transform.localPosition = targetPos;

                // Translate works in the object's own space by default, so the push follows the
                // product's facing. A layer of 5 moves it 5/500 = 0.01 units, which is a larger
                // step than the /1000 used in the wall loop below.
                gObj.transform.Translate(Vector3.forward * (roomPro.GuiZaoNiLayer / 500f));
            }
        }
        else if (wallGUID != null)
        {
            shareMethods.AddDiagnosisLogStrMessage("setGuiZaoNiLocalPositionByWallGUID wallGUID != null ", false);

            // Both the wall data and its 3D object must exist. If either lookup fails, no product
            // on that wall is moved.
            RoomWallDto wallDto = GetWallDataByGUID(wallGUID);

            GameObject wallObj = GetWall3DGObj(wallDto);

            if (wallDto != null && wallObj != null)
            {
                // Builds four points around the wall segment from its begin and end points with an
                // extent argument of 5. The containment test below treats the resulting outline as
                // the wall's near zone.
                Vector2[] smallPointArray = DrawRoomScript.drawRoomScript.shareMathD.GetLineExtendPoint(wallDto.MyBPV2(), wallDto.MyEPV2(), 5);

                //置换小区域的两个开始点 
                Vector2 tempP1 = smallPointArray[2];
                Vector2 tempP2 = smallPointArray[3];


                // The third and fourth points are exchanged, so the polygon is built with its
                // vertices in this swapped order rather than in the order GetLineExtendPoint
                // returns them.
                smallPointArray[2] = tempP2;
                smallPointArray[3] = tempP1;


                // UpdateEdges is called once here, before the product loop, so that every
                // ContainsSimple test below uses the same edges of this outline.
                Dest.Math.Polygon2 smallPolygon2 = new Dest.Math.Polygon2(smallPointArray);
                smallPolygon2.UpdateEdges();

                foreach (RoomProductDto roomProTemp in currentProgramData.RoomProductDtoList)
                {
                    if (roomProTemp == null || roomProTemp.DeleteStatus == 1)
                    {
                        continue;
                    }

                    // Only these two category IDs are positioned by this loop. Products of other
                    // categories on the same wall are left where they are.
                    if (roomProTemp.categoryID == 22270 || roomProTemp.categoryID == 22260)
                    {
                        if (roomProTemp.wallGUID == wallGUID)
                        {

                            GameObject gObj = GetProduct3DGObj(roomProTemp.gUID);

                            if (gObj != null && !string.IsNullOrEmpty(roomProTemp.coordinate))
                            {
                                float locX = float.Parse(roomProTemp.coordinate.Split('_')[0]);
                                float locZ = float.Parse(roomProTemp.coordinate.Split('_')[1]);

                                Vector3 targetPos = new Vector3(locX / exceptNum, (float)roomProTemp.marginFloor / exceptNum, locZ / exceptNum);

                                gObj.transform.localPosition = targetPos;

                                // Base push for a product on a wall is layer/1000. For example,
                                // layer 4 moves it 0.004 units along its own forward direction.
                                gObj.transform.Translate(Vector3.forward * (roomProTemp.GuiZaoNiLayer / 1000f));

                                // The local x and z are multiplied by 100 before the test. The
                                // check is made after the base push, so the pushed position is
                                // what decides whether the extra push applies.
                                bool inMyPolygon = smallPolygon2.ContainsSimple(new Vector2(gObj.transform.localPosition.x * 100, gObj.transform.localPosition.z * 100));

                                if (inMyPolygon)
                                {
                                    // A product inside the polygon gets an extra layer/230 push on
                                    // top of the base one. With layer 4 that adds about 0.0174,
                                    // for a total of about 0.0214.
                                    gObj.transform.Translate(Vector3.forward * (roomProTemp.GuiZaoNiLayer / 230f));
                                }
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Builds the visible mesh of a category-22260 product on one side of a wall. When the wall has
    /// a live door, window or hole and checkGuiZaoNiShangPinPuMan reports the product as full, the
    /// mesh is a strip with gaps at each opening. Otherwise the mesh is a plain quad. The result
    /// sits in a child named Furniture01, and the FurnitureDefault renderer is hidden. A null
    /// argument or any other category leaves the object untouched.
    /// </summary>
    public void createGuiZaoNiShangPinMesh(RoomWallDto wallDto, RoomProductDto guiZaoNiShangPin, GameObject _3dObj, bool isCreateDoorWinEnd = false)
    {

        shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh start", false);

        if (wallDto != null && guiZaoNiShangPin != null && _3dObj != null)
        {
            // Only category 22260 gets a generated mesh. Callers such as
            // CreateDoorWinEndChangeGuiZaoNi pass other products through and rely on this early
            // return.
            if (guiZaoNiShangPin.categoryID != 22260)
            {
                return;
            }

            //保存旋转
            Vector3 curRotation = new Vector3(_3dObj.transform.localRotation.eulerAngles.x, _3dObj.transform.localRotation.eulerAngles.y, _3dObj.transform.localRotation.eulerAngles.z);

            // Position and rotation are saved and the object is moved to the origin with no
            // rotation. This way the corners taken below, which are converted through world space
            // into furniturePanel space, do not carry the product's pose. The restore at the end
            // then moves the new child along with the product.
            Vector3 curLocalPo = new Vector3(_3dObj.transform.localPosition.x, _3dObj.transform.localPosition.y, _3dObj.transform.localPosition.z);

            //执行归0操作
            _3dObj.transform.localPosition = new Vector3(0, 0, 0);
            _3dObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            //判断是否铺满
            bool isPuMan = checkGuiZaoNiShangPinPuMan(wallDto, guiZaoNiShangPin);

            // realSize is split on '_'. Index 0 is used as the width and index 2 as the depth,
            // each divided by 1000. For example, "2400_0_2800" scales the child objects to (2.4,
            // 1, 2.8), and the Y scale is always 1.
            string[] realSizeArray = guiZaoNiShangPin.realSize.Split('_');

            string[] originalSizeArray = guiZaoNiShangPin.originalSize.Split('_');

            float proWidth = float.Parse(realSizeArray[0]) / 1000f;
            float proDepth = float.Parse(realSizeArray[2]) / 1000f;

            float proHeight = 1;


            // Both named children are looked up under the product's first child. If either one is
            // missing, the calls on them below throw.
            GameObject guiZaoNiShangPinMeshObj = GetSubGameObjectBySubName(_3dObj.transform.GetChild(0).gameObject, "Furniture_XNT");

            guiZaoNiShangPinMeshObj.transform.localScale = new Vector3(proWidth, proHeight, proDepth);


            GameObject furnitureDefault = GetSubGameObjectBySubName(_3dObj.transform.GetChild(0).gameObject, "FurnitureDefault");

            furnitureDefault.transform.localScale = new Vector3(proWidth, proHeight, proDepth);


            // Only the first four vertices of FurnitureDefault's mesh are read, and they are
            // treated as the corners of a quad.
            Mesh tempMeshDefault = furnitureDefault.GetComponent<MeshFilter>().mesh;

            List<Vector3> mianXingVector3List = new List<Vector3>();

            // Vertex 2 is inserted at index 1, which reorders the corners. The list grows [v0],
            // then [v0,v1], then [v0,v2,v1], then [v0,v2,v1,v3]. Reversing it next gives
            // [v3,v1,v2,v0]. These become realV3s[0..3], where index 0→1 is the upper edge and 3→2
            // is the lower edge used by the cut-out code.
            for (int i = 0; i < 4; i++)
            {
                Vector3 tempVer3 = tempMeshDefault.vertices[i];
                CloudRenderPointDto tempP = new CloudRenderPointDto();
                Vector3 worldV3 = furnitureDefault.transform.TransformPoint(tempVer3);
                Vector3 localV3 = GlobalObject.furniturePanel.transform.InverseTransformPoint(worldV3);

                if (i == 2)
                {
                    mianXingVector3List.Insert(1, localV3);
                }
                else
                {
                    mianXingVector3List.Add(localV3);
                }
            }


            List<Vector3> realV3s = new List<Vector3>();

            // After this reversal, indices 0 to 3 are fixed. The cut-out triangles refer to 0, 1,
            // 2 and 3 directly, so every new vertex must be appended after them.
            for (int i = mianXingVector3List.Count - 1; i >= 0; i--)
            {
                realV3s.Add(mianXingVector3List[i]);
            }
            mianXingVector3List = null;

            shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh 1", false);



            // An existing Furniture01 child is reused and only its mesh is replaced. A new child
            // gets the Furniture tag, the default model layer, a MeshFilter, a MeshRenderer and
            // FurnitureDefault's material.
            GameObject meshGObj = GetSubGameObjectBySubName(_3dObj.transform.GetChild(0).gameObject, "Furniture01");

            MeshFilter tempMf = null;

            if (meshGObj == null)
            {
                meshGObj = new GameObject();
                meshGObj.tag = "Furniture";

                Model3DLayer.setModel3DDefaultLayer(meshGObj, true, false);

                meshGObj.name = "Furniture01";
                tempMf = meshGObj.AddComponent<MeshFilter>();

                meshGObj.AddComponent<MeshRenderer>();

                //不透明材质
                meshGObj.GetComponent<Renderer>().material = furnitureDefault.GetComponent<Renderer>().material;
            }
            else
            {
                tempMf = meshGObj.GetComponent<MeshFilter>();
            }


            // Placing the mesh object at furniturePanel's origin with identity scale and rotation
            // lets vertices expressed in furniturePanel space be used unchanged as mesh
            // coordinates.
            meshGObj.transform.parent = GlobalObject.furniturePanel.transform;
            meshGObj.transform.localPosition = new Vector3(0, 0, 0);
            meshGObj.transform.localScale = new Vector3(1, 1, 1);
            meshGObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));





            // Set to true by the first non-null, non-deleted entry found in the door, window or
            // hole list. Once it is true, the later lists are not scanned.
            bool isHasDoorWin = false;


            if (!isHasDoorWin && wallDto.WallDoorList != null && wallDto.WallDoorList.Count > 0)
            {
                shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh WallDoorList", false);
                foreach (RoomWallDoorDto tempDoor in wallDto.WallDoorList)
                {
                    if (tempDoor == null || tempDoor.DeleteStatus == 1)
                    {
                        continue;
                    }
                    isHasDoorWin = true;
                    break;
                }
            }

            if (!isHasDoorWin && wallDto.WallWindowList != null && wallDto.WallWindowList.Count > 0)
            {
                shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh WallWindowList", false);
                foreach (RoomWallWindowDto tempWin in wallDto.WallWindowList)
                {
                    if (tempWin == null || tempWin.DeleteStatus == 1)
                    {
                        continue;
                    }

                    isHasDoorWin = true;

                    break;
                }
            }

            if (!isHasDoorWin && wallDto.WallHoleList != null && wallDto.WallHoleList.Count > 0)
            {
                shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh WallHoleList", false);
                foreach (RoomWallHoleDto tempHole in wallDto.WallHoleList)
                {
                    if (tempHole == null || tempHole.DeleteStatus == 1)
                    {
                        continue;
                    }

                    isHasDoorWin = true;
                    break;
                }
            }



            shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh 2", false);

            // A wall with openings still gets the plain quad unless the product also counts as
            // full, and a full product on a wall without openings also gets the plain quad.
            if (isHasDoorWin && isPuMan)
            {
                float thisUpWallMaxHeight = (float)currentProgramData.houseHeight;
                List<MyDoorWinInWall> tempHasDoorWinList = null;

                RoomDto myA;

                RoomDto myB;

                GameObject wallObj = GetWall3DGObj(wallDto);

                GameObject wallMeshObj = null;


                // Finds the rooms on side A and side B of the wall. The side whose room GUID
                // equals the product's RoomDtoGuid selects both the opening list (true for A,
                // false for B) and the wall side mesh (WallMesh_A or WallMesh_B).
                Get2DWallMeshInRoom(wallDto, out myA, out myB);

                if (myA != null && myA.gUID == guiZaoNiShangPin.RoomDtoGuid)
                {

                    CHouse3D.cHouse3D.GetDoorWinListByWall(wallDto, out tempHasDoorWinList, true);

                    wallMeshObj = GetSubGameObjectBySubName(wallObj, "WallMesh_A");

                }
                else if (myB != null && myB.gUID == guiZaoNiShangPin.RoomDtoGuid)
                {
                    CHouse3D.cHouse3D.GetDoorWinListByWall(wallDto, out tempHasDoorWinList, false);

                    wallMeshObj = GetSubGameObjectBySubName(wallObj, "WallMesh_B");
                }





                //创建有门窗洞口
                List<int> tempTwoInteger = new List<int>();

                //之前得的点结束位置Up
                int turnUpPreInteger = 0;

                //之前得的点结束位置Down
                int turnDownPreInteger = 3;


                // Each opening adds a strip from the previous cut to its left side, an optional
                // piece above it, an optional piece below it, and the vertices of its right side.
                // The space between its left and right sides is left without triangles.
                // turnUpPreInteger and turnDownPreInteger start at 0 and 3, the quad's left
                // corners, and always hold the upper and lower vertex where the next strip must
                // begin.
                shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh 2444", false);

                for (int i = 0; i < tempHasDoorWinList.Count; i++)
                {
                    MyDoorWinInWall myTempDoor = tempHasDoorWinList[i];

                    // The size of a door, window or hole is read from realSize indices 0 and 2 and
                    // divided by furnitureScale and exceptNum. marginFloor is divided by
                    // exceptNum. An entry with none of the three set keeps zero width, height and
                    // marginFloor.
                    float width = 0;
                    float height = 0;
                    float marginFloor = 0;
                    if (myTempDoor._myDoor != null)
                    {
                        string[] tempArray = myTempDoor._myDoor.realSize.Split('_');

                        width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempArray[0]) / furnitureScale / exceptNum;
                        height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempArray[2]) / furnitureScale / exceptNum;   //  depth


                        marginFloor = (float)myTempDoor._myDoor.marginFloor / exceptNum;
                    }
                    else if (myTempDoor._myWin != null)
                    {
                        string[] tempArray = myTempDoor._myWin.realSize.Split('_');

                        width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempArray[0]) / furnitureScale / exceptNum;
                        height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempArray[2]) / furnitureScale / exceptNum;   //  depth


                        marginFloor = (float)myTempDoor._myWin.marginFloor / exceptNum;
                    }
                    else if (myTempDoor._myHole != null)
                    {
                        string[] tempArray = myTempDoor._myHole.realSize.Split('_');

                        width = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempArray[0]) / furnitureScale / exceptNum;
                        height = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(tempArray[2]) / furnitureScale / exceptNum;   //  depth


                        marginFloor = (float)myTempDoor._myHole.marginFloor / exceptNum;
                    }

                    //------------------    门洞口顶部开始点 的 位置 X  A1.5 
                    float marginLeftBeginX = 0;

                    //------------------    门洞口顶部结束点 的 位置 X  A2.5
                    float marginLeftEndX = 0;



                    float sinckX = 0;

                    RoomPointDto temBeginPoint = null;

                    RoomPointDto temEndPoint = null;

                    GetWallBeginAndEndPoint(wallDto, out temBeginPoint, out temEndPoint);

                    Vector2 wallBeginPoint = new Vector2((float)temBeginPoint.x / exceptNum, (float)temBeginPoint.y / exceptNum);

                    Vector2 wallEndPoint = new Vector2((float)temEndPoint.x / exceptNum, (float)temEndPoint.y / exceptNum);



                    bool valid;

                    // Projects the first vertex of the chosen wall side mesh onto the wall line.
                    // When the call reports the result as not valid, sinckX becomes twice the
                    // distance from that foot to the wall's begin point (side A) or end point
                    // (side B). Otherwise it stays 0.
                    Vector2 guiZaoNiProDownBeginPoint = new Vector2(wallMeshObj.GetComponent<MeshFilter>().mesh.vertices[0].x, wallMeshObj.GetComponent<MeshFilter>().mesh.vertices[0].z);
                    Vector2 result = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPointExtensionCord(wallBeginPoint, wallEndPoint, guiZaoNiProDownBeginPoint, out valid);

                    if (!valid)
                    {
                        if (myA != null && myA.gUID == guiZaoNiShangPin.RoomDtoGuid)
                        {
                            sinckX = Vector2.Distance(result, wallBeginPoint) * 2f;

                        }
                        else if (myB != null && myB.gUID == guiZaoNiShangPin.RoomDtoGuid)
                        {
                            sinckX = Vector2.Distance(result, wallEndPoint) * 2f;
                        }
                    }

                    // The opening spans marginLeft ± width/2, shifted by sinckX. For example,
                    // marginLeft/exceptNum = 1.5, width 0.9 and sinckX 0 give a begin of 1.05 and
                    // an end of 1.95 along the quad's edges.
                    marginLeftBeginX = (float)myTempDoor.marginLeft / exceptNum - (width / 2f) + sinckX;

                    marginLeftEndX = ((float)myTempDoor.marginLeft / exceptNum + (width / 2f)) + sinckX;




                    // These are the points at the opening's begin distance on the upper edge (0→1)
                    // and on the lower edge (3→2), which together form the opening's left side.
                    Vector3 downLeftStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[0], realV3s[1], marginLeftBeginX);

                    Vector3 downRightStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[3], realV3s[2], marginLeftBeginX);

                    realV3s.Add(downLeftStart);
                    realV3s.Add(downRightStart);


                    // Two triangles fill the strip between the previous right side
                    // (turnUpPreInteger, turnDownPreInteger) and this opening's left side. For the
                    // first opening, that previous side is the quad's own left edge, vertices 0
                    // and 3.
                    tempTwoInteger.Add(turnUpPreInteger);
                    tempTwoInteger.Add(realV3s.Count - 2);
                    tempTwoInteger.Add(realV3s.Count - 1);
                    tempTwoInteger.Add(turnUpPreInteger);
                    tempTwoInteger.Add(realV3s.Count - 1);
                    tempTwoInteger.Add(turnDownPreInteger);



                    // These record the indices of the left-side vertices just added. They are
                    // needed to close the pieces above and below the opening after more vertices
                    // are appended.
                    int upLeft = realV3s.Count - 2;
                    int upRight = realV3s.Count - 1;


                    // A piece above the opening is made only when houseHeight exceeds the
                    // opening's top (height + marginFloor) by more than 0.01. Its lower boundary
                    // lies that gap below realV3s[0].y.
                    if (thisUpWallMaxHeight - (height + marginFloor) > 0.01)
                    {
                        //有上墙
                        float endWallHeight = realV3s[0].y - (thisUpWallMaxHeight - (height + marginFloor));


                        Vector3 upLeftStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[0], realV3s[1], marginLeftEndX);

                        Vector3 upRightStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[3], realV3s[2], marginLeftEndX);

                        // upRightStart is taken on the lower edge at the end distance but is then
                        // lifted to the lintel height. Together with downLeftUpStart, it bounds
                        // the bottom of the piece above the opening.
                        upRightStart.y = endWallHeight;

                        Vector3 downLeftUpStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[0], realV3s[1], marginLeftBeginX);

                        downLeftUpStart.y = endWallHeight;


                        realV3s.Add(upLeftStart);
                        realV3s.Add(upRightStart);
                        realV3s.Add(downLeftUpStart);

                        // The two triangles join the upper-left point, the upper point at the end
                        // distance, and the two lintel-height points into the rectangle above the
                        // opening.
                        tempTwoInteger.Add(upLeft);
                        tempTwoInteger.Add(realV3s.Count - 3);
                        tempTwoInteger.Add(realV3s.Count - 2);
                        tempTwoInteger.Add(upLeft);
                        tempTwoInteger.Add(realV3s.Count - 2);
                        tempTwoInteger.Add(realV3s.Count - 1);

                        // The next strip starts from the upper edge at this opening's end
                        // distance.
                        turnUpPreInteger = realV3s.Count - 3;
                    }
                    else
                    {
                        //没上墙
                        Vector3 upLeftStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[0], realV3s[1], marginLeftEndX);

                        // With no room above the opening, the opening reaches the upper edge. Only
                        // the upper right point is added, and the next strip starts there.
                        realV3s.Add(upLeftStart);

                        turnUpPreInteger = realV3s.Count - 1;

                    }



                    // A piece below the opening is made only when marginFloor exceeds 0.01. Its
                    // top lies marginFloor above realV3s[2].y.
                    if (marginFloor > 0.01)
                    {
                        //有下墙
                        float endWallHeight = realV3s[2].y + marginFloor;


                        // The three points are the sill's left and right at the raised height plus
                        // the bottom point at the end distance. Together with upRight, the bottom
                        // point at the begin distance, they form the rectangle under the opening.
                        Vector3 downLeftDownStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[3], realV3s[2], marginLeftBeginX);

                        downLeftDownStart.y = endWallHeight;


                        Vector3 downRightDownStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[3], realV3s[2], marginLeftEndX);
                        downRightDownStart.y = endWallHeight;



                        Vector3 newDownRightEndStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[3], realV3s[2], marginLeftEndX);


                        realV3s.Add(downLeftDownStart);
                        realV3s.Add(downRightDownStart);
                        realV3s.Add(newDownRightEndStart);


                        tempTwoInteger.Add(realV3s.Count - 3);
                        tempTwoInteger.Add(realV3s.Count - 2);
                        tempTwoInteger.Add(realV3s.Count - 1);


                        tempTwoInteger.Add(realV3s.Count - 3);
                        tempTwoInteger.Add(realV3s.Count - 1);
                        tempTwoInteger.Add(upRight);


                        // In both branches, the next strip's lower start is the bottom point at
                        // this opening's end distance.
                        turnDownPreInteger = realV3s.Count - 1;

                    }
                    else
                    {
                        //没下
                        Vector3 newDownRightEndStart = DrawRoomScript.drawRoomScript.shareMathD.GetPointByMarginSegmentBeginPoint(realV3s[3], realV3s[2], marginLeftEndX);

                        realV3s.Add(newDownRightEndStart);

                        turnDownPreInteger = realV3s.Count - 1;
                    }


                    //尾部三角形补齐
                    if (i + 1 == tempHasDoorWinList.Count)
                    {
                        // After the last opening, two triangles join its right side to the quad's
                        // right edge, vertices 1 and 2, which closes the strip.
                        tempTwoInteger.Add(turnUpPreInteger);
                        tempTwoInteger.Add(1);
                        tempTwoInteger.Add(2);

                        tempTwoInteger.Add(turnUpPreInteger);
                        tempTwoInteger.Add(2);
                        tempTwoInteger.Add(turnDownPreInteger);
                    }
                }







                shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh 3555", false);
                //生成MESH
                Vector3[] newVectice = new Vector3[realV3s.Count];

                // UVs use the vertices' x and y directly, so the texture follows position instead
                // of being stretched over the quad. The puManGuiZaoNiScale tiling is set below.
                Vector2[] newUV = new Vector2[realV3s.Count];

                int[] newTri = new int[tempTwoInteger.Count];


                for (int i = 0; i < newVectice.Length; i++)
                {
                    newVectice[i].x = realV3s[i].x;
                    newVectice[i].y = realV3s[i].y;
                    newVectice[i].z = realV3s[i].z;

                    newUV[i] = new Vector2(realV3s[i].x, realV3s[i].y);
                }


                for (int i = 0; i < tempTwoInteger.Count; i++)
                {
                    newTri[i] = tempTwoInteger[i];
                }


                // The triangle list is copied entry for entry, so its length is always a multiple
                // of three: six entries per strip and per piece above or below an opening, plus
                // six for the closing strip.
                tempMf.mesh = DrawMesh(newVectice, newUV, newTri);

                if (isHasDoorWin)
                {
                    meshGObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(puManGuiZaoNiScale, puManGuiZaoNiScale);
                    meshGObj.GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(puManGuiZaoNiScale, puManGuiZaoNiScale));

                }
                else
                {
                    meshGObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(proWidth, proDepth);
                    meshGObj.GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(proWidth, proDepth));
                }
            }
            else
            {

                shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh 4666", false);
                //生成普通MESH

                Vector3[] tempDefaultVectice = new Vector3[realV3s.Count];

                Vector2[] tempDefaultUV = new Vector2[realV3s.Count];
                Vector2[] newDefaultUV = new Vector2[realV3s.Count];

                // The plain case is a single quad of two triangles over realV3s[0..3]. Its UVs run
                // from 0 to 1 across the corners.
                int[] tempDefaultTri = { 0, 1, 2, 0, 2, 3 };

                for (int i = 0; i < tempDefaultVectice.Length; i++)
                {
                    tempDefaultVectice[i].x = realV3s[i].x;
                    tempDefaultVectice[i].y = realV3s[i].y;
                    tempDefaultVectice[i].z = realV3s[i].z;


                    newDefaultUV[i] = new Vector2(realV3s[i].x, realV3s[i].z);
                }

                tempDefaultUV[3] = new Vector2(0, 0);
                tempDefaultUV[2] = new Vector2(1, 0);
                tempDefaultUV[1] = new Vector2(1, 1);
                tempDefaultUV[0] = new Vector2(0, 1);


                tempMf.mesh = DrawMesh(tempDefaultVectice, tempDefaultUV, tempDefaultTri);

                // The tiling is set to the product's width and depth. For example, a 2.4 × 2.8
                // product repeats its texture 2.4 times across and 2.8 times along.
                meshGObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(proWidth, proDepth);
                meshGObj.GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(proWidth, proDepth));
            }



            // Assigning parent keeps the world pose, so the mesh, which was built in
            // furniturePanel space, stays where it is while becoming a child of the product.
            meshGObj.transform.parent = _3dObj.transform.GetChild(0).transform;

            // Resets the first child's scale to 1. Scaling is not stored on that child; it is
            // carried by the Furniture_XNT and FurnitureDefault objects set above.
            _3dObj.transform.GetChild(0).localScale = new Vector3(1, 1, 1);


            MeshRenderer furnitureObjMR = furnitureDefault.GetComponent<MeshRenderer>();

            // The default quad stays in the hierarchy but is no longer drawn. Furniture01 replaces
            // it visually.
            furnitureObjMR.enabled = false;

            //复位
            _3dObj.transform.localPosition = curLocalPo;
            // Restoring the saved pose moves the product, and with it the new Furniture01 child,
            // back to where the product was before the rebuild.
            _3dObj.transform.localRotation = Quaternion.Euler(curRotation);


            // When called after wall openings change, every live sub-texture of this product whose
            // name does not contain "_xnt" (in any case) has its originalSize set to
            // "1000_1000_0".
            if (isCreateDoorWinEnd)
            {
                foreach (RoomProductSubTexture sub in currentProgramData.roomProSubTexs)
                {
                    if (sub == null || sub.DeleteStatus == 1)
                    {
                        continue;
                    }

                    if (sub.subName.ToLower().Contains("_xnt"))
                    {
                        continue;
                    }

                    if (guiZaoNiShangPin.gUID == sub.roomProductGUID)
                    {
                        sub.originalSize = "1000_1000_0";
                    }
                }
            }
        }


        shareMethods.AddDiagnosisLogStrMessage("createGuiZaoNiShangPinMesh end", false);
    }


    /// <summary>
    /// Refreshes every live product attached to the given wall whose FurnitureInfo3D sort is
    /// defaultGuiZaoNiChanPin. In 3D, it rebuilds the product's mesh with isCreateDoorWinEnd set.
    /// Outside 3D, it destroys the product's GameObject, and the product data stays in
    /// RoomProductDtoList.
    /// </summary>
    public void CreateDoorWinEndChangeGuiZaoNi(RoomWallDto wallDto)
    {

        if (wallDto == null)
        {
            return;
        }

        shareMethods.AddDiagnosisLogStrMessage("CreateDoorWinEndChangeGuiZaoNi", false);

        foreach (RoomProductDto tempPro in currentProgramData.RoomProductDtoList)
        {
            if (tempPro == null || tempPro.DeleteStatus == 1)
            {
                continue;
            }


            if (tempPro.wallGUID == wallDto.gUID)
            {
                GameObject tempObj = GetProduct3DGObj(tempPro.gUID);


                if (tempObj != null)
                {
                    FurnitureInfo3D tempInfo = tempObj.GetComponentInChildren<FurnitureInfo3D>();

                    // GetComponentInChildren also checks the object itself. A product without
                    // FurnitureInfo3D is skipped.
                    if (tempInfo != null && tempInfo.myProSort == ProduceSortList.defaultGuiZaoNiChanPin)
                    {
                        if (is3D)
                        {
                            createGuiZaoNiShangPinMesh(wallDto, tempPro, tempObj, true);
                        }
                        else
                        {
                            // Unity's Destroy removes the object at the end of the frame, so the
                            // loop can go on over the data list.
                            Destroy(tempObj);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Maps a numeric room type code to its display name through the out parameter. For example,
    /// 110 gives "客餐厅". Any code not listed, such as 5, keeps the starting value "其它", which is the
    /// same name as code 9999.
    /// </summary>
    public void Returnroomproperties(int roomType, out string name)
    {
        shareMethods.AddDiagnosisLogStrMessage("Returnroomproperties", false);

        // The starting value is the fallback for unknown codes and is also written again by case
        // 9999.
        name = "其它";

        switch (roomType)
        {
            case 100:
                name = "主卧";
                break;

            case 101:
                name = "客厅";
                break;

            case 102:
                name = "餐厅";
                break;

            case 103:
                name = "厨房";
                break;

            case 104:
                name = "书房";
                break;

            case 105:
                name = "储藏室";
                break;

            case 106:
                name = "次卧";
                break;

            case 110:
                name = "客餐厅";
                break;

            case 115:
                name = "儿童房";
                break;

            case 120:
                name = "卫浴";

                break;
            case 200:
                name = "主卫";
                break;
            case 210:
                name = "次卫";
                break;
            case 220:
                name = "过道";
                break;
            case 230:
                name = "休闲阳台";
                break;
            case 240:
                name = "生活阳台";
                break;
            case 250:
                name = "厨房＋餐厅";
                break;


            case 700:
                name = "老板间";
                break;
            case 701:
                name = "前台";
                break;
            case 702:
                name = "办公区";
                break;
            case 703:
                name = "职员室";
                break;
            case 704:
                name = "会议室";
                break;
            case 705:
                name = "接待室";
                break;
            case 706:
                name = "休息间";
                break;


            case 800:
                name = "实验室";
                break;
            case 810:
                name = "教室";
                break;
            case 820:
                name = "礼堂";
                break;
            case 830:
                name = "图书馆";
                break;
            case 840:
                name = "审判庭";
                break;
            case 850:
                name = "多媒体室";
                break;


            case 140:
                name = "一居";
                break;
            case 150:
                name = "二居";
                break;
            case 160:
                name = "三居";
                break;
            case 170:
                name = "四居";
                break;
            case 180:
                name = "五居";
                break;
            case 190:
                name = "六居";
                break;


            case 7777:
                name = "民用";
                break;
            case 8888:
                name = "办公";
                break;
            case 9999:
                name = "其它";
                break;
        }
    }


    /// <summary>
    /// Reverse of Returnroomproperties, using exact ordinal string comparison. A name not listed,
    /// including null, leaves RoomTypeId at 0. Because unknown codes map to "其它", converting the
    /// code 5 to a name and back yields 9999, not 5.
    /// </summary>
    public void ReturnRoomTypeID(string name, out int RoomTypeId)
    {
        shareMethods.AddDiagnosisLogStrMessage("ReturnRoomTypeID", false);

        RoomTypeId = 0;

        if (name == "主卧")
        {
            RoomTypeId = 100;
        }
        else if (name == "客厅")
        {
            RoomTypeId = 101;
        }
        else if (name == "餐厅")
        {
            RoomTypeId = 102;
        }
        else if (name == "厨房")
        {
            RoomTypeId = 103;
        }
        else if (name == "书房")
        {
            RoomTypeId = 104;
        }
        else if (name == "储藏室")
        {
            RoomTypeId = 105;
        }
        else if (name == "次卧")
        {
            RoomTypeId = 106;
        }
        else if (name == "客餐厅")
        {
            RoomTypeId = 110;
        }
        else if (name == "儿童房")
        {
            RoomTypeId = 115;

        }
        else if (name == "卫浴")
        {
            RoomTypeId = 120;

        }
        else if (name == "主卫")
        {
            RoomTypeId = 200;
        }
        else if (name == "次卫")
        {
            RoomTypeId = 210;
        }
        else if (name == "过道")
        {
            RoomTypeId = 220;
        }
        else if (name == "休闲阳台")
        {
            RoomTypeId = 230;
        }
        else if (name == "生活阳台")
        {
            RoomTypeId = 240;
        }
        else if (name == "厨房＋餐厅")
        {
            // The plus sign in this name is the full-width character, so a name written with an
            // ASCII '+' does not match and returns 0.
            RoomTypeId = 250;
        }
        else if (name == "老板间")
        {
            RoomTypeId = 700;
        }
        else if (name == "前台")
        {
            RoomTypeId = 701;
        }
        else if (name == "办公区")
        {
            RoomTypeId = 702;
        }
        else if (name == "职员室")
        {
            RoomTypeId = 703;
        }
        else if (name == "会议室")
        {
            RoomTypeId = 704;
        }
        else if (name == "接待室")
        {
            RoomTypeId = 705;
        }
        else if (name == "休息间")
        {
            RoomTypeId = 706;
        }
        else if (name == "实验室")
        {
            RoomTypeId = 800;
        }
        else if (name == "教室")
        {
            RoomTypeId = 810;
        }
        else if (name == "礼堂")
        {
            RoomTypeId = 820;

        }
        else if (name == "图书馆")
        {
            RoomTypeId = 830;

        }
        else if (name == "审判庭")
        {
            RoomTypeId = 840;
        }
        else if (name == "多媒体室")
        {
            RoomTypeId = 850;

        }
        else if (name == "一居")
        {
            RoomTypeId = 140;

        }
        else if (name == "二居")
        {
            RoomTypeId = 150;

        }
        else if (name == "三居")
        {
            RoomTypeId = 160;
        }
        else if (name == "四居")
        {
            RoomTypeId = 170;

        }
        else if (name == "五居")
        {
            RoomTypeId = 180;

        }
        else if (name == "六居")
        {
            RoomTypeId = 190;

        }
        else if (name == "民用")
        {
            RoomTypeId = 7777;

        }
        else if (name == "办公")
        {
            RoomTypeId = 8888;

        }
        else if (name == "其它")
        {
            RoomTypeId = 9999;

        }
    }

    /// <summary>
    /// Returns the first wall, other than curWall, that meets curWall's begin point and belongs to
    /// curRoom's WallGUIDList, or null. When several walls qualify, the order from
    /// GetPointAllRelationWalls decides which one is returned.
    /// </summary>
    public RoomWallDto GetLastWall(RoomDto curRoom, RoomWallDto curWall)
    {
        RoomWallDto lastWallDto = null;
        RoomPointDto beginPoint = GetPointDataByGUID(curWall.BeginPointGUID);

        List<RoomWallDto> wallsM1 = GetPointAllRelationWalls(beginPoint);

        if (wallsM1 != null && wallsM1.Count > 0)
        {
            foreach (RoomWallDto wall in wallsM1)
            {
                if (wall.gUID != curWall.gUID && curRoom.WallGUIDList.Contains(wall.gUID))
                {
                    lastWallDto = wall;
                    break;
                }
            }
        }
        return lastWallDto;
    }


    /// <summary>
    /// Mirror of GetLastWall that searches from curWall's end point. It returns the first other
    /// wall of curRoom touching that point, or null.
    /// </summary>
    public RoomWallDto GetNextWall(RoomDto curRoom, RoomWallDto curWall)
    {
        RoomWallDto nextWallDto = null;
        RoomPointDto endpoint2 = GetPointDataByGUID(curWall.EndPointGUID);

        List<RoomWallDto> wallsM2 = GetPointAllRelationWalls(endpoint2);

        if (wallsM2 != null && wallsM2.Count > 0)
        {
            foreach (RoomWallDto wall in wallsM2)
            {
                if (wall.gUID != curWall.gUID && curRoom.WallGUIDList.Contains(wall.gUID))
                {
                    nextWallDto = wall;
                    break;
                }
            }
        }
        return nextWallDto;
    }

    /// <summary>
    /// Collects the live, recoloured sub-textures of the current scheme, grouped by room. A
    /// sub-texture is skipped when its name contains "_xnt" in any case, when its ChangeColorGUID
    /// is null or four characters or fewer, or when it has no image URL. Rooms appear in the order
    /// of their first qualifying sub-texture. For example, subs in rooms R1, R2, R1 give [R1: two
    /// images], [R2: one image].
    /// </summary>
    public ReturnTextureChangeColorsData GetCurTextureChangeColorsData()
    {
        ReturnTextureChangeColorsData returnData = new ReturnTextureChangeColorsData();
        returnData.solutionGUID = currentProgramData.gUID;
        returnData.rooms = new List<ReturnTextureChangeColorsRoomData>();


        foreach (RoomProductSubTexture sub in currentProgramData.roomProSubTexs)
        {
            if (sub == null || sub.DeleteStatus == 1)
            {
                continue;
            }
            if (sub.subName.ToLower().Contains("_xnt"))
            {
                continue;
            }

            if (sub.ChangeColorGUID == null || sub.ChangeColorGUID.Length <= 4 || string.IsNullOrEmpty(sub.GuiZaoNiTuAnImageURL))
            {
                continue;
            }


            string roomID = sub.roomGUID;

            // A sub-texture without a room GUID is credited to the first non-deleted room in
            // RoomList. If there is none, roomID stays null, and such entries are grouped under a
            // null room GUID.
            if (roomID == null)
            {

                foreach (RoomDto xxR in currentProgramData.RoomList)
                {
                    if (xxR == null || xxR.DeleteStatus == 1)
                    {
                        continue;
                    }

                    roomID = xxR.gUID;
                    break;
                }
            }



            bool newRoom = true;

            // Linear search for an existing group with the same room GUID. When one is found, the
            // image is appended there and no new group is created.
            foreach (ReturnTextureChangeColorsRoomData room in returnData.rooms)
            {
                if (room.roomGUID == roomID)
                {
                    newRoom = false;

                    ReturnTextureChangeColorsImageData _image = new ReturnTextureChangeColorsImageData();
                    _image.guid = sub.gUID;
                    // MakeupID is converted with int.Parse, so a null or non-numeric value throws
                    // and stops the whole collection.
                    _image.textureID = int.Parse(sub.MakeupID);
                    _image.targetGUID = sub.roomProductGUID;
                    _image.imageurl = sub.GuiZaoNiTuAnImageURL;
                    _image.imageguid = sub.ChangeColorGUID;
                    room.images.Add(_image);

                    break;
                }
            }

            if (newRoom)
            {
                ReturnTextureChangeColorsRoomData newRoomData = new ReturnTextureChangeColorsRoomData();
                newRoomData.roomGUID = roomID;
                // The images list is created only when the new room object does not already have
                // one, so an instance that initialises it itself is not replaced.
                if (newRoomData.images == null)
                {
                    newRoomData.images = new List<ReturnTextureChangeColorsImageData>();
                }
                ReturnTextureChangeColorsImageData _image = new ReturnTextureChangeColorsImageData();
                _image.guid = sub.gUID;
                _image.textureID = int.Parse(sub.MakeupID);
                _image.targetGUID = sub.roomProductGUID;
                _image.imageurl = sub.GuiZaoNiTuAnImageURL;
                _image.imageguid = sub.ChangeColorGUID;

                newRoomData.images.Add(_image);

                returnData.rooms.Add(newRoomData);
            }
        }

        return returnData;
    }



    /// <summary>
    /// Wraps the list from GetChangeTextures in a ProductTitleData and serialises it with LitJson.
    /// It then hands the JSON string to CSencesController for the batch texture change.
    /// </summary>
    public void getproductPriceID()
    {
        ProductTitleData productlist = new ProductTitleData();


        productlist.textures = GetChangeTextures();

        string str = LitJson.JsonMapper.ToJson(productlist);

        CSencesController.Instance.fnReturnBatchChangeReturnTextures(str);
    }


    /// <summary>
    /// Shows the batch-change textures button only in 3D mode and only when GetChangeTextures
    /// returns at least one entry. In every other case it sends "hide".
    /// </summary>
    public void SetBatchChangeTexturesBtnStatus()
    {

        shareMethods.AddDiagnosisLogStrMessage("SetBatchChangeTexturesBtnStatus ", false);

        if (is3D)
        {
            List<Textures> gGGs = GetChangeTextures();

            shareMethods.AddDiagnosisLogStrMessage("SetBatchChangeTexturesBtnStatus ShareMethods.currentClickRoomGUID = " + currentClickRoomGUID, false);

            // The decision uses only the count. The collected textures are not passed on here.
            if (gGGs.Count > 0)
            {
                CSencesController.Instance.fnSetBatchChangeTexturesBtnStatus("display");
            }
            else
            {
                CSencesController.Instance.fnSetBatchChangeTexturesBtnStatus("hide");
            }
        }
        else
        {
            CSencesController.Instance.fnSetBatchChangeTexturesBtnStatus("hide");
        }
    }
}
