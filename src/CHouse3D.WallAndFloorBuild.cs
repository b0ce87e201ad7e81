/*
 * Builds and rebuilds the 3D ceiling, floor and wall geometry of a house plan from its room and
 * wall data. Create3DCeilAndFloor takes one floor outline, either from an existing floor mesh or
 * recomputed from the room, and builds two objects from it: a ceiling named "<room gUID>_3DCeil"
 * and a floor named "<room gUID>_3DFloor". It reuses these objects when they exist, tracks them in
 * all3DCeilingParent and all3DFloorParent, and resets their colliders. Create3DWall extrudes a
 * wall's 2D outline into side quads, matches two of them to WallMesh_A and WallMesh_B, and adds
 * top and bottom caps. It then rebuilds the TiJiaoXian/DingXian pieces and merges the remaining
 * pieces into one ConsolidationMesh child. Those lines must exist before the merge and refresh
 * calls that follow. setWallDefMat swaps a wall mesh to the default wall material and carries over
 * its render queue and stencil value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public partial class CHouse3D : MonoBehaviour {

    //创建房间天花板
    public void Create3DCeilAndFloor(RoomDto _room,bool isDiBan = true,Dictionary<string, RoomPointDto> _pointDic=null)
    {
        // Steps: mark points shared by several walls, get the floor outline, then build the
        // ceiling and floor from that same outline. Each object is created or reused, then
        // remeshed, given a collider if valid, positioned, and given an emptied WallMeshInfo.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor start  ");

        // Floor outline in 2D; the same list drives the ceiling mesh, the floor mesh, the
        // duplicate-point check and the area test.
        List<Vector2> fPoints = new List<Vector2>();
        // GUIDs of room points joined to more than one wall; the list is later passed to
        // checkPointRelation.
        List<string> checkPoint = new List<string>();
        foreach (string _pGUID in _room.PointGUIDList)
        {
            // A GUID already in the list is skipped, so a repeated GUID in PointGUIDList is
            // counted once.
            if (checkPoint.Contains(_pGUID))
            {
                continue;
            }
            RoomPointDto p = null;
            // The caller's _pointDic is preferred over the global lookup, so points not yet stored
            // can still be used.
            if (_pointDic != null && _pointDic.ContainsKey(_pGUID))
            {
                p = _pointDic[_pGUID];
            }
            else
            {
                p = ShareMethods.GetPointDataByGUID(_pGUID);
            }
            // Missing points and points with DeleteStatus == 1 are ignored here.
            if (p == null || p.DeleteStatus == 1)
            {
                continue;
            }

            List<RoomWallDto> otherWalls2, rotherWalls2;
            ShareMethods.GetWallsByPoint(p, out otherWalls2, out rotherWalls2);
            // Both lists must be non-null and hold more than one wall in total. For example, one
            // wall in each list (1 + 1 = 2) qualifies, while a point on a single wall does not.
            if (otherWalls2 != null && rotherWalls2 != null && (rotherWalls2.Count + otherWalls2.Count) > 1)
            {
                if (!checkPoint.Contains(_pGUID))
                {
                    checkPoint.Add(_pGUID);
                }
            }
        }
        // This second pass walks the points in reverse and does not skip deleted points, unlike
        // the first pass; only null points are skipped.
        for (int i = _room.PointGUIDList.Count - 1; i >= 0; i--)
        {
            RoomPointDto _p = null;
            if (_pointDic != null && _pointDic.ContainsKey(_room.PointGUIDList[i]))
            {
                _p = _pointDic[_room.PointGUIDList[i]];
            }
            else
            {
                _p = ShareMethods.GetPointDataByGUID(_room.PointGUIDList[i]);
            }
            if (_p != null)
            {
                DrawHouseImage.current.checkPointRelation(checkPoint, _p);
            }
        }

        //1 获取房间地面2D所有点V2
        GameObject floorObj = ShareMethods.GetFloorGObj(_room.gUID);
        // Reuses the vertices of an existing floor mesh when it has any. Each vertex's x and y are
        // divided by exceptNum and z is dropped.
        if (floorObj != null && floorObj.GetComponent<MeshFilter>() != null && floorObj.GetComponent<MeshFilter>().mesh != null && floorObj.GetComponent<MeshFilter>().mesh.vertices.Length > 0)
        {
            foreach (Vector3 v3 in floorObj.GetComponent<MeshFilter>().mesh.vertices)
            {
                fPoints.Add(new Vector2(v3.x / exceptNum, v3.y / exceptNum));
            }
        }
        else
        {
            // With no usable floor mesh, the outline is computed from the room data instead.
            fPoints = DrawHouseImage.current.getRoomFloorPointV2s(_room, true);
        }
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 1  ");

        ////创建天花板面片
        //2 in all3DChildObj获取房间天花板obj
        bool hasCital = false;
        GameObject citalObj = null;
        // Finds an existing ceiling by name; null entries are skipped and the first match wins.
        foreach (GameObject go in all3DCeilingParent)
        {
            if (go != null && go.name == _room.gUID + "_3DCeil")
            {
                hasCital = true;
                citalObj = go;
                break;
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 2  ");

        //3 有则获取节点，没有则创建
        if (!hasCital)
        {
            citalObj = new GameObject();
        }
        // Name and tag are set on reused objects too, so later name lookups keep matching.
        citalObj.name = _room.gUID + "_3DCeil";
        citalObj.tag = "Celling";

        if (!hasCital)
        {
            // Only a new object gets a filter, a renderer and a fresh Diffuse material; a reused
            // ceiling keeps its current material.
            citalObj.AddComponent<MeshFilter>();
            citalObj.AddComponent<MeshRenderer>();
            citalObj.GetComponent<Renderer>().material = new Material(Shader.Find("Diffuse"));
        }

        //4 创建物体
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor RefreshFloor");
        // The final true argument is passed the same way for the floor below.
        ShareMethods.RefreshFloor(citalObj, fPoints, true);


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 3  ");

        //先将之前的碰撞体删除
        if (citalObj.GetComponent<MeshCollider>() != null)
        {
            // Every existing MeshCollider is removed first, so repeated calls do not stack
            // colliders on the ceiling.
            MeshCollider[] mcs = citalObj.GetComponents<MeshCollider>();

            foreach (MeshCollider mc_ in mcs)
            {
                Destroy(mc_);
            }
        }

        bool isCanSetCollider = true;

        //判断Points中的点是否有重叠的
        if (fPoints.Count > 2)
        {
            // Compares each point with the next one, wrapping from the last point to the first.
            // For example, (1,1) followed by (1,1.0005) is closer than 0.001 and turns collider
            // creation off. Outlines of two or fewer points are not checked.
            for (int i = 0; i < fPoints.Count; i++)
            {
                Vector2 begin = fPoints[i];
                Vector2 end = Vector2.zero;
                if (i != (fPoints.Count - 1))
                {
                    end = fPoints[i + 1];
                }
                else
                {
                    end = fPoints[0];
                }
                if (Vector2.Distance(begin, end) < 0.001f)
                {
                    isCanSetCollider = false;
                    break;
                }
            }
        }
        // Polygon area of the outline; a value above 0.1 is required for colliders and for lifting
        // the ceiling.
        float _miaJi = DrawRoomScript.drawRoomScript.shareMathD.PolygonArea(fPoints.ToArray());


        //创建离散体
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 4  ");

        // The collider is skipped outright only when a near-duplicate point was found and
        // ProviderVersion is 1. Otherwise, both the polygon area and the triangulated mesh area
        // must exceed 0.1.
        if (isCanSetCollider == false && ShareMethods.currentProgramData.ProviderVersion == 1)
        {
        }
        else
        {
            float floorArea = DrawHouseImage.current.getFloorTriArea(citalObj, true);
            if (_miaJi > 0.1f && floorArea > 0.1f)  //做轻微限制，不然有的小三角形面积为0
            {
                citalObj.AddComponent<MeshCollider>();
            }
        }

        if (_miaJi > 0.1f)
        {
            // The ceiling is raised to the room height and mirrored on y. When the area is 0.1 or
            // less, the transform is left as it was, so a new ceiling stays at the origin.
            citalObj.transform.localPosition = new Vector3(0f, ShareMethods.returnRoomHeight(_room), 0f);
            citalObj.transform.localScale = new Vector3(1f, -1f, 1f);
        }

        // Only newly created objects are registered; reused ones are already in the list.
        if (!hasCital)
        {
            all3DCeilingParent.Add(citalObj);
        }

        ////创建地板面片
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor createfloor");



        //1 in all3DChildObj获取房间地板obj
        bool hasFloor = false;
        GameObject floor3DObj = null;
        // The floor lookup follows the same name-and-list pattern as the ceiling, with the
        // "_3DFloor" suffix.
        foreach (GameObject go in all3DFloorParent)
        {
            if (go != null && go.name == _room.gUID + "_3DFloor")
            {
                hasFloor = true;
                floor3DObj = go;
                break;
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 6  ");

        //2 有则获取节点，没有则创建
        if (!hasFloor)
        {
            floor3DObj = new GameObject();
        }
        floor3DObj.name = _room.gUID + "_3DFloor";
        floor3DObj.tag = "Floor";

        if (!hasFloor)
        {
            floor3DObj.AddComponent<MeshFilter>();
            floor3DObj.AddComponent<MeshRenderer>();
            // A new floor gets its material from ChangeFloorMaterial, based on the room.
            ChangeFloorMaterial.changeFloorMaterial(floor3DObj, _room);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 7  ");

        //3 创建物体
        ShareMethods.RefreshFloor(floor3DObj, fPoints, true);

        ////3 设置材质
        //如果是新地面，UV需要重新刷新的
        if (hasFloor && floor3DObj.GetComponent<Renderer>().material.mainTexture != null && isDiBan==false && int.Parse(_room.floorTextureID) > ShareMethods.newDizhuanID)
        {
            // UVs are refreshed here only for a reused, textured floor when isDiBan is false and
            // floorTextureID parses above newDizhuanID. The texture size defaults to 600 by 600
            // unless TexSize has the form "W_H". For example, "800_400" gives width 800 and height
            // 400.
            float texSizeWidth = 600;
            float texSizeHeight = 600;
            if (_room.FloorTex.TexSize != string.Empty && _room.FloorTex.TexSize != null && _room.FloorTex.TexSize.Split('_').Length == 2)
            {
                texSizeWidth = float.Parse((_room.FloorTex.TexSize.Split('_'))[0]);
                texSizeHeight = float.Parse((_room.FloorTex.TexSize.Split('_'))[1]);
            }
            ShareMethods.Refresh3DFloorMesh(floor3DObj, texSizeWidth, texSizeHeight, DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram);
        }
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 8  ");

        if (isDiBan)
        {
            // These starting values are replaced, because getFloorWidthAndHeight must assign both
            // out parameters.
            float texSizeWidth = ShareMethods.tdHeight;
            float texSizeHeight = ShareMethods.tdWidth;
            ChangeFloorMaterial.getFloorWidthAndHeight(_room, out texSizeWidth, out texSizeHeight);
            // When isDiBan is true, this refresh runs regardless of the earlier UV branch, and it
            // always passes true as its last flag.
            ShareMethods.Refresh3DFloorMesh(floor3DObj, texSizeWidth, texSizeHeight, true); 
        }


        //先将之前的碰撞体删除
        if (floor3DObj.GetComponent<MeshCollider>() != null)
        {
            // Old floor colliders are removed, as for the ceiling, before a new one may be added.
            MeshCollider[] mcs = floor3DObj.GetComponents<MeshCollider>();

            foreach (MeshCollider mc_ in mcs)
            {
                Destroy(mc_);
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 9  ");

        //创建离散体
        if (isCanSetCollider == false && ShareMethods.currentProgramData.ProviderVersion == 1)
        {
        }
        else
        {
            // The floor collider follows the same rule as the ceiling and reuses the shared
            // isCanSetCollider and _miaJi values.
            float floorArea = DrawHouseImage.current.getFloorTriArea(floor3DObj, true);
            if (_miaJi > 0.1f && floorArea > 0.1f)  //做轻微限制，不然有的小三角形面积为0
            {
                floor3DObj.AddComponent<MeshCollider>();
            }
        }

        // Unlike the ceiling, the floor is always placed at the origin with unit scale, whatever
        // its area.
        floor3DObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        floor3DObj.transform.localScale = new Vector3(1f, 1f, 1f);

        if (!hasFloor)
        {
            all3DFloorParent.Add(floor3DObj);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor 10  ");

        //更新数据  真实尺寸
        WallMeshInfo infoCital = citalObj.GetComponent<WallMeshInfo>();
        // Both objects end up with a WallMeshInfo whose points list is empty; a new component is
        // added where one is missing.
        if (infoCital == null)
        {
            infoCital = citalObj.AddComponent<WallMeshInfo>();
        }
        else
        {
            infoCital.points.Clear();
        }

        WallMeshInfo infoFloor = floor3DObj.GetComponent<WallMeshInfo>();
        if (infoFloor == null)
        {
            infoFloor = floor3DObj.AddComponent<WallMeshInfo>();
        }
        else
        {
            infoFloor.points.Clear();
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DCeilAndFloor end  ");
    }


    public void Create3DWall(RoomWallDto wall,List<Vector2> v2, List<Vector2> beginUvPoints, List<Vector2> endUvPoints, bool v3Change)
    {
        // v2 is the wall's closed 2D outline. Each edge becomes a vertical quad from height 0 up
        // to the room height. beginUvPoints and endUvPoints hold the endpoints used to pick which
        // edges are sides A and B.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall start  ");

        //检查房间和关联的墙体
        RoomDto _room = ShareMethods.GetRoomDtoDataByGUID(wall.RoomDtoGuid);

        //2D墙体信息创建3d墙体
        if (beginUvPoints.Count <= 1 || endUvPoints.Count <= 1)
        {
            // Indices 0 and 1 of both endpoint lists are read below, so fewer than two points ends
            // the build with nothing changed.
            return;
        }

        //1 获取墙体obj
        GameObject wall3DObj = ShareMethods.GetWall3DGObj(wall);


        //2 有则获取节点，没有则创建
        bool hasWall = false;
        GameObject sub_aObj = null;
        GameObject sub_bObj = null;
        if (wall3DObj != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall 1  ");

            hasWall = true;
            // Runs backwards over the children, because Destroy may be called on them. Each
            // child's layer is reset. A and B are kept for reuse and ConsolidationMesh is kept.
            // Any other child whose name is shorter than 20 characters is destroyed; longer names
            // are left in place.
            for (int j = wall3DObj.transform.childCount - 1; j >=0; j--)
            {
                GameObject ab_mesh = wall3DObj.transform.GetChild(j).gameObject;

                Model3DLayer.setModel3DDefaultLayer(ab_mesh, false, false);

                if (ab_mesh.name == "WallMesh_A")
                {
                    sub_aObj = ab_mesh;
                }
                else if (ab_mesh.name == "WallMesh_B")
                {
                    sub_bObj = ab_mesh;
                }
                else if (ab_mesh.name == "ConsolidationMesh")
                {
                    continue;
                }
                else
                {
                    if (ab_mesh.name.Length < 20)
                    {
                        //如果不进行Destroy 会出现空的Sub_obj节点
                        Destroy(ab_mesh);
                    }
                    
                }
            }
        }


        if (sub_aObj != null && sub_bObj != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall 2  ");

            float height1 = 0;
            MeshFilter sub_aObjMesh = sub_aObj.GetComponent<MeshFilter>();
            height1 = sub_aObjMesh.mesh.bounds.max.y;
        }

        if (!hasWall)
        {
            // A new wall root is registered in all3DWallParent only when none was found.
            wall3DObj = new GameObject();
            all3DWallParent.Add(wall3DObj);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall 3  ");

        wall3DObj.name = wall.gUID;
        wall3DObj.tag = "WallParent";
        Model3DLayer.setModel3DDefaultLayer(wall3DObj, false, false);
        wall3DObj.transform.localPosition = new Vector3(0f, 0f, 0f);

        // The top and bottom caps take the outline in reverse order at room height and at 0. The
        // 2D y becomes 3D z, and both x and y are divided by exceptNum.
        List<Vector3> wall_top = new List<Vector3>();
        List<Vector3> wall_bottom = new List<Vector3>();

        List<GameObject> wallMeshs = new List<GameObject>();

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall 4  ");

        //3 创建物体
        for (int i = 0; i < v2.Count; i++)
        {
            //创建天花板
            wall_top.Add(new Vector3(v2[v2.Count - i - 1].x / exceptNum, ShareMethods.returnRoomHeight(_room), v2[v2.Count - i - 1].y / exceptNum));

            //创建地板
            wall_bottom.Add(new Vector3(v2[v2.Count - i - 1].x / exceptNum, 0, v2[v2.Count - i - 1].y / exceptNum));


            //为避免贴图反面哦起见 Add时按照顺时针反序
            //创建墙体
            List<Vector3> wall_ = new List<Vector3>();


            Vector2 vc2Begin = new Vector2();
            Vector2 vc2End = new Vector2();

            // Edge i runs to i+1, and the last edge wraps to point 0. Quad corners go top-begin,
            // top-end, bottom-end, bottom-begin.
            if (i == (v2.Count - 1))
            {
                wall_.Add(new Vector3(v2[i].x / exceptNum, ShareMethods.returnRoomHeight(_room), v2[i].y / exceptNum));
                wall_.Add(new Vector3(v2[0].x / exceptNum, ShareMethods.returnRoomHeight(_room), v2[0].y / exceptNum));
                wall_.Add(new Vector3(v2[0].x / exceptNum, 0, v2[0].y / exceptNum));
                wall_.Add(new Vector3(v2[i].x / exceptNum, 0, v2[i].y / exceptNum));

                vc2Begin = v2[i];
                vc2End = v2[0];
            }
            else
            {
                wall_.Add(new Vector3(v2[i].x / exceptNum, ShareMethods.returnRoomHeight(_room), v2[i].y / exceptNum));
                wall_.Add(new Vector3(v2[i + 1].x / exceptNum, ShareMethods.returnRoomHeight(_room), v2[i + 1].y / exceptNum));
                wall_.Add(new Vector3(v2[i + 1].x / exceptNum, 0, v2[i + 1].y / exceptNum));
                wall_.Add(new Vector3(v2[i].x / exceptNum, 0, v2[i].y / exceptNum));

                vc2Begin = v2[i];
                vc2End = v2[i + 1];

            }

            // An edge is side A when its ends lie within 1 unit of beginUvPoints[1] and
            // endUvPoints[0], in either direction. Side B uses beginUvPoints[0] and
            // endUvPoints[1]. The distances are in raw v2 units, and A is tested first, so an edge
            // matching both becomes A.
            if ((Vector2.Distance(vc2Begin, beginUvPoints[1]) < 1 && Vector2.Distance(vc2End, endUvPoints[0]) < 1) || (Vector2.Distance(vc2End, beginUvPoints[1]) < 1 && Vector2.Distance(vc2Begin, endUvPoints[0]) < 1))
            {
                //a的高度不能超过吊顶高度
                float tdheight = ShareMethods.returnRoomHeight(_room) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                if (wall.YaoXianList != null && wall.YaoXianList.Count > 0)
                {
                    foreach (YaoXianDto yao in wall.YaoXianList)
                    {
                        if (yao.DeleteStatus == 1)
                        {
                            continue;
                        }
                        if (yao.WallMeshName.Contains("a"))
                        {
                            if (tdheight > yao.MarginFloor)
                            {
                                tdheight = (float)yao.MarginFloor;
                            }
                        }
                    }
                }
                // Only the top corners (y > 0) are moved, to the capped height scaled back into
                // scene units; bottom corners stay at 0.
                for (int k = 0; k < wall_.Count; k++)
                {
                    if (wall_[k].y > 0)
                    {
                        wall_[k] = new Vector3(wall_[k].x, tdheight / ShareMethods.exceptNum / ShareMethods.furnitureScale, wall_[k].z);
                    }
                }


                // The existing A object is passed for reuse. A and B are not added to wallMeshs,
                // so they survive the merge as separate children.
                Create3DWallMesh(wall3DObj, "WallMesh_A", wall_, false, sub_aObj);
            }
            else if ((Vector2.Distance(vc2Begin, beginUvPoints[0]) < 1 && Vector2.Distance(vc2End, endUvPoints[1]) < 1) || (Vector2.Distance(vc2End, beginUvPoints[0]) < 1 && Vector2.Distance(vc2Begin, endUvPoints[1]) < 1))
            {
                //b的高度不能超过吊顶高度
                float tdheight = ShareMethods.returnRoomHeight(_room) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                if (wall.YaoXianList != null && wall.YaoXianList.Count > 0)
                {
                    foreach (YaoXianDto yao in wall.YaoXianList)
                    {
                        if (yao.DeleteStatus == 1)
                        {
                            continue;
                        }
                        if (yao.WallMeshName.Contains("b"))
                        {
                            if (tdheight > yao.MarginFloor)
                            {
                                tdheight = (float)yao.MarginFloor;
                            }
                        }
                    }
                }

                for (int k = 0; k < wall_.Count; k++)
                {
                    if (wall_[k].y > 0)
                    {
                        wall_[k] = new Vector3(wall_[k].x, tdheight / ShareMethods.exceptNum / ShareMethods.furnitureScale, wall_[k].z);
                    }
                }
                Create3DWallMesh(wall3DObj, "WallMesh_B", wall_, false, sub_bObj);
            }
            else
            {
                // Edges that are neither A nor B get an indexed name and are queued for merging.
                GameObject goNew = Create3DWallMesh(wall3DObj, "WallMesh" + i, wall_, false, null);
                wallMeshs.Add(goNew);
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall 5  ");

        //创建天花板
        GameObject goTop = Create3DWallMesh(wall3DObj, "WallMesh_Top", wall_top, true, null);
        wallMeshs.Add(goTop);

        //创建地板
        GameObject goBottom = Create3DWallMesh(wall3DObj, "WallMesh_Bottom", wall_bottom, true, null);
        wallMeshs.Add(goBottom);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall 6  ");

        // Runs after A and B are built, because it looks them up by name to attach the lines.
        CreateTiJiaoXianAndDingXianByData(wall, wall3DObj);


        //合并MESH
        ConsolidationMesh(wallMeshs, wall3DObj);


        //墙体上的窗户、柜子  RoomWallDto wallMesh RoomWindowOrDoor
        CreateWinAndDoorWallMesh(wall);


        //更新腰线
        DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(wall, true);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("Create3DWall end  ");
    }

    //合并同墙体下的MESH
    private void ConsolidationMesh(List<GameObject> meshObjs, GameObject wallParent)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ConsolidationMesh start  ");

        //创建合并节点
        GameObject consolidationMeshObj = null;
        // The existing ConsolidationMesh child is reused, or a new object with a renderer and
        // filter is created.
        GameObject consolidation = ShareMethods.GetSubGameObjectBySubName(wallParent, "ConsolidationMesh");
        if (consolidation != null)
        {
            consolidationMeshObj = consolidation;
        }
        else
        {
            consolidationMeshObj = new GameObject();
            consolidationMeshObj.AddComponent<MeshRenderer>();
            consolidationMeshObj.AddComponent<MeshFilter>();
        }

        ConsolidationMeshScript csms = consolidationMeshObj.GetComponent<ConsolidationMeshScript>();
        if (csms == null)
        {
            csms = consolidationMeshObj.AddComponent<ConsolidationMeshScript>();
        }

        // borderV3 is emptied, inner lists included, or allocated on first use, so it holds only
        // this call's pieces.
        if (csms.borderV3 != null && csms.borderV3.Count > 0)
        {
            foreach (List<Vector3> vs in csms.borderV3)
            {
                vs.Clear();
            }
            csms.borderV3.Clear();
        }
        else
        {
            csms.borderV3 = new List<List<Vector3>>();
        }

        List<Vector3> v3s = new List<Vector3>();
        List<int> ints = new List<int>();

        int meshNum = 0;
        // Vertices of all pieces are concatenated, and each triangle index is shifted by the
        // number of vertices already added. For example, with a first piece of 4 vertices, index 0
        // of the second piece becomes 4.
        foreach (GameObject go in meshObjs)
        {
            List<Vector3> borderV3 = new List<Vector3>();
            MeshFilter mf = go.GetComponent<MeshFilter>();

            Mesh mesh = mf.mesh;

            foreach (Vector3 v in mesh.vertices)
            {
                v3s.Add(v);
                borderV3.Add(v);
            }
            foreach (int it in mesh.triangles)
            {
                ints.Add(it + meshNum);
            }
            meshNum += mesh.vertices.Length;

            // borderV3 keeps each piece's vertices in their own list, in the same order as the
            // merged mesh.
            csms.borderV3.Add(borderV3);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ConsolidationMesh 1  ");


        Vector3[] pos = new Vector3[v3s.Count];
        // Every UV is left at (0,0).
        Vector2[] uvs = new Vector2[v3s.Count];

        MeshFilter mf_ = consolidationMeshObj.GetComponent<MeshFilter>();

        for (int i = 0; i < v3s.Count; i++)
        {
            pos[i] = v3s[i];
        }
        mf_.mesh = ShareMethods.DrawMesh(pos, uvs, ints.ToArray());
        consolidationMeshObj.name = "ConsolidationMesh";
        // The merged object is parented to the wall only after its mesh is built, on both the new
        // and reused paths.
        consolidationMeshObj.transform.parent = wallParent.transform;


        foreach (GameObject go in meshObjs)
        {
            // The source pieces are destroyed, so their geometry now lives only in the merged
            // mesh.
            Destroy(go);
        }


        //设置材质
        consolidationMeshObj.GetComponent<Renderer>().material = Resources.Load("UnityCore/WallOtherMat") as Material;
        // The merged mesh gets the shared WallOtherMat resource and the default 3D layer.
        Model3DLayer.setModel3DDefaultLayer(consolidationMeshObj, false, false);


        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ConsolidationMesh end  ");
    }

    public void CreateTiJiaoXianAndDingXianByData(RoomWallDto wall, GameObject wallParent)
    {
        // For sides a and b, removes the existing TiJiaoXian and DingXian objects. Each is then
        // rebuilt only when its product ID is set and its side belongs to the relevant room.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianByData start  ");

        if (wall == null)
        {
            return;
        }

        if (wallParent == null)
        {
            // With no parent given, the wall object is looked up; without one, nothing is changed.
            wallParent = ShareMethods.GetWallGObj(wall);
        }
        if (wallParent == null)
        {
            return;
        }

        GameObject sub_aObj = ShareMethods.GetSubGameObjectBySubName(wallParent, "WallMesh_A");
        GameObject sub_bObj = ShareMethods.GetSubGameObjectBySubName(wallParent, "WallMesh_B");

        GameObject a_gt = null;
        GameObject a_dt = null;
        GameObject b_gt = null;
        GameObject b_dt = null;

        ShareMethods.GetWallTiJiaoXianAndDingXian(wall.gUID, "a", out a_gt, out a_dt);
        ShareMethods.GetWallTiJiaoXianAndDingXian(wall.gUID, "b", out b_gt, out b_dt);

        // All four old objects are destroyed before the rebuild, so repeated calls do not
        // duplicate them.
        if (a_gt != null)
        {
            Destroy(a_gt);
        }
        if (a_dt != null)
        {
            Destroy(a_dt);
        }
        if (b_gt != null)
        {
            Destroy(b_gt);
        }
        if (b_dt != null)
        {
            Destroy(b_dt);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianByData 1  ");

        //在2d墙体是否可见的时候 这里相关的3d墙体也不需要创建额外的地线 保证造价的准确性
        bool issubAAdd = false;
        bool issubBAdd = false;


        // In 3D ModelMode with no room selected, this selects the room of the first floor object
        // found. It writes the shared currentClickRoomGUID, using the name part before the first
        // '_' as the room GUID.
        if (string.IsNullOrEmpty(ShareMethods.currentClickRoomGUID) && ShareMethods.is3D && DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.ModelMode)
        {
            foreach (GameObject go in CHouse3D.all3DFloorParent)
            {
                if (go != null)
                {
                    RoomDto _r = ShareMethods.GetRoomDtoDataByGUID((go.name).Split('_')[0]);
                    if (_r != null)
                    {
                        ShareMethods.currentClickRoomGUID = _r.gUID;
                        break;
                    }
                }
            }
        }
        // With a room selected, a side is built only if that side's room is the selected room. In
        // HomeMode with no selection, a side is built whenever it has a room. Otherwise neither
        // side is built.
        if (!string.IsNullOrEmpty(ShareMethods.currentClickRoomGUID))
        {
            RoomDto r_a = null, r_b = null;
            ShareMethods.Get2DWallMeshInRoom(wall, out r_a, out r_b);
            if (r_a != null && r_a.gUID == ShareMethods.currentClickRoomGUID)
            {
                issubAAdd = true;
            }
            if (r_b != null && r_b.gUID == ShareMethods.currentClickRoomGUID)
            {
                issubBAdd = true;
            }
        }
        else if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
        {
            RoomDto r_a = null, r_b = null;
            ShareMethods.Get2DWallMeshInRoom(wall, out r_a, out r_b);
            if (r_a != null)
            {
                issubAAdd = true;
            }
            if (r_b != null)
            {
                issubBAdd = true;
            }
        }

        // Each line is built only if its ID is non-empty, parses to an integer above 0, and its
        // side is enabled; a non-numeric ID makes int.Parse throw. The created object is returned
        // through the out variable, and a coroutine then downloads its texture.
        if (wall.WallMeshATiJiaoXianID != null && wall.WallMeshATiJiaoXianID.Length > 0 && int.Parse(wall.WallMeshATiJiaoXianID) > 0 && issubAAdd)
        {
            Products p_a = CSencesController.Instance.fnGetProducts(wall.WallMeshATiJiaoXianID);
            CHouse3D_DragObject.current.CreateTiJiaoXianGObj(wall, wall.gUID + "_a", sub_aObj, p_a, wall.WallMeshATiJiaoXianHeight,out a_gt,false);
            StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.DownloadTiJiaoXianAndDingXianTex(p_a, a_gt));
        }
        if (wall.WallMeshADingXianID != null && wall.WallMeshADingXianID.Length > 0 && int.Parse(wall.WallMeshADingXianID) > 0 && issubAAdd)
        {
            Products p_dt = CSencesController.Instance.fnGetProducts(wall.WallMeshADingXianID);
            CHouse3D_DragObject.current.CreateDingXianGObj(wall, wall.gUID + "_a", sub_aObj, p_dt, wall.WallMeshADingXianHeight,out a_dt,false);
            StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.DownloadTiJiaoXianAndDingXianTex(p_dt, a_dt));
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianByData 2  ");

        // Side b repeats the same two checks and creation steps, using the b IDs, heights and
        // WallMesh_B.
        if (wall.WallMeshBTiJiaoXianID != null && wall.WallMeshBTiJiaoXianID.Length > 0 && int.Parse(wall.WallMeshBTiJiaoXianID) > 0 && issubBAdd)
        {
            Products p_a = CSencesController.Instance.fnGetProducts(wall.WallMeshBTiJiaoXianID);
            CHouse3D_DragObject.current.CreateTiJiaoXianGObj(wall, wall.gUID + "_b", sub_bObj, p_a, wall.WallMeshBTiJiaoXianHeight, out b_gt,false);
            StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.DownloadTiJiaoXianAndDingXianTex(p_a, b_gt));
        }
        if (wall.WallMeshBDingXianID != null && wall.WallMeshBDingXianID.Length > 0 && int.Parse(wall.WallMeshBDingXianID) > 0 && issubBAdd)
        {
            Products p_dt = CSencesController.Instance.fnGetProducts(wall.WallMeshBDingXianID);
            CHouse3D_DragObject.current.CreateDingXianGObj(wall, wall.gUID + "_b", sub_bObj, p_dt, wall.WallMeshBDingXianHeight, out b_dt,false);
            StartCoroutine(DownloadAndCreateAssect.downloadAndCreateAssect.DownloadTiJiaoXianAndDingXianTex(p_dt, b_dt));
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateTiJiaoXianAndDingXianByData end  ");
    }

    //设置3D墙体的颜色
    public void setWallDefMat(GameObject wallMesh, String meshColorStr = null)
    {
        // Swaps in the default wall material while keeping the old render queue and _Stencil
        // value. The stencil defaults to 1 when the old material lacks that property.
        if (wallMesh != null && wallMesh.GetComponent<Renderer>() != null)
        {
            int renderQueue = wallMesh.GetComponent<Renderer>().material.renderQueue;
            int _stencilStatus = 1;
            if (wallMesh.GetComponent<Renderer>().material.HasProperty("_Stencil"))
            {
                _stencilStatus = wallMesh.GetComponent<Renderer>().material.GetInt("_Stencil");
            }
            // Reading .material after this assignment gives the renderer its own material
            // instance. The changes below therefore affect only this wall, not
            // GlobalObject.defWallColorMat.
            wallMesh.GetComponent<Renderer>().material = GlobalObject.defWallColorMat;

            //因为之前的Mesh刷过一次MATERIAL，然后渲染有问题，暂时先这样处理一下
            wallMesh.GetComponent<Renderer>().material.mainTexture = null;

            // Default tint of 250/255, about 0.98 on each channel, is a near-white.
            wallMesh.GetComponent<Renderer>().material.color = new UnityEngine.Color(250f / 255f, 250f / 255f, 250f / 255f);

            //注水壁画功能
            if (!String.IsNullOrEmpty(meshColorStr))
            {
                // meshColorStr is read as "R_G_B", with each value used directly as a Color
                // component. For example, "1_0.5_0" gives orange. A string that does not split
                // into three numbers keeps the default tint.
                String[] strColor = meshColorStr.Split('_');
                float colorR = 0, colorG = 0, colorB = 0;
                if (strColor.Length == 3 && float.TryParse(strColor[0], out colorR) 
                    && float.TryParse(strColor[1], out colorG) && float.TryParse(strColor[2], out colorB))
                {
                    wallMesh.GetComponent<Renderer>().material.color = new UnityEngine.Color(colorR, colorG, colorB);
                }
            }

            // The saved stencil value is restored only if the new material has the property.
            if (wallMesh.GetComponent<Renderer>().material.HasProperty("_Stencil"))
            {
                wallMesh.GetComponent<Renderer>().material.SetInt("_Stencil", _stencilStatus);
            }

            wallMesh.GetComponent<Renderer>().material.renderQueue = renderQueue;
        }
    }
}
