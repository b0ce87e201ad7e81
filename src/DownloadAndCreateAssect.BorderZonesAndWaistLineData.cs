/*
 * Builds floor meshes for BoDaXian/FenQu objects, orders the layers of a room's BoDaXian groups,
 * and creates YaoXian data on walls and pillars. RefreshBoDaXianFenQu triangulates a corner
 * polygon into a mesh whose UVs start at the polygon's lower-left bound plus a stored texture
 * offset. RefulshBoDaXianLayer sorts a room's BoDaXianList by area, largest first. It then sets
 * each group's heights from counters that advance per processed group, and afterwards lifts the
 * room's Category_KongTiao products. Lookup helpers match DTOs by GUID substring, or scene
 * children by the GUID of their owning BoDaXianDto, and parse "x_y" strings into points.
 * CreateYaoxianAllOrSingle sends a drop to a pillar, a single wall or every wall in lastoverList
 * and records undo operations; CreateYaoXianData and CreateYaoXianDataToZhuZi enforce a
 * two-per-surface limit and build DTOs through NewYaoXianDto and NewYaoXianDtoToZhuZi.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using GaiaDrawingEnginee;

public partial class DownloadAndCreateAssect : MonoBehaviour
{
    //重新刷新绘制波打线与分区
    public void RefreshBoDaXianFenQu(GameObject fenquObj, List<Vector2> cornerPoints, bool isCreate, bool is3D)
    {
        // A null object returns before anything is logged and leaves every mesh as it was.
        if (fenquObj == null)
        {
            return;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefreshBoDaXianFenQu start", false);
        // Fewer than three corners cannot form a triangle, so the current mesh is kept. The start
        // message has already been logged, so no matching end entry follows. cornerPoints itself
        // must not be null.
        if (cornerPoints.Count < 3)
        {
            return;
        }
        // The object must carry a MeshFilter, because its mesh is replaced near the end of the
        // method.
        MeshFilter meshF = fenquObj.GetComponent<MeshFilter>(); //菜单三角片
        // The copy keeps the corner order, so index i in points, in verticsNew and in uvList
        // always refers to the same corner.
        Vector2[] points = new Vector2[cornerPoints.Count];
        for (int i = 0; i < cornerPoints.Count; i++)
        {
            Vector2 corP = cornerPoints[i];
            points[i] = new Vector2(corP.x, corP.y);
        }

        //将传入的cornerPoints点进行三角化，得出三角化顺序集合
        int[] indices = DrawRoomScript.drawRoomScript.shareMathD.TriangulatePolygon(points);
        // Vertex i is built from points[i], so the triangle indices returned by TriangulatePolygon
        // address these vertices without any remapping.
        Vector3[] verticsNew = new Vector3[points.Length];

        //遍历获取创建Mesh需要的顶点
        for (int i = 0; i < points.Length; i++)
        {
            Vector2 curVec = points[i];
            // In 3D the polygon lies on the ground plane XZ with y = 0; otherwise it lies on the
            // XY plane with z = 0 for the 2D view. For example, corner (2,3) becomes (2,0,3) in 3D
            // and (2,3,0) in 2D.
            if (is3D)
            {
                verticsNew[i] = new Vector3(curVec.x, 0, curVec.y);
            }
            else
            {
                verticsNew[i] = new Vector3(curVec.x, curVec.y, 0);
            }
        }

        //菜单三角片路径应当是波打线范围顶点获取正确比例分解以后的坐标
        List<Vector2> lTriCor = cornerPoints;

        float fMinX = lTriCor[0].x, fMinY = lTriCor[0].y;
        float fMaxX = lTriCor[0].x, fMaxY = lTriCor[0].y;
        foreach (Vector2 vPos in lTriCor)
        {
            if (vPos.x < fMinX)
            {
                fMinX = vPos.x;
            }
            if (vPos.y > fMinY)
            {
                fMinY = vPos.y;
            }
            if (vPos.x > fMaxX)
            {
                fMaxX = vPos.x;
            }
            if (vPos.y < fMaxY)
            {
                fMaxY = vPos.y;
            }
        }

        // The UVs start as the planar coordinates themselves: x/z in 3D and x/y in 2D. Both give
        // back the original corner values.
        Vector2[] uvList = new Vector2[verticsNew.Length];
        for (int i = 0; i < verticsNew.Length; i++)
        {
            if (is3D)
            {
                uvList[i] = new Vector2(verticsNew[i].x, verticsNew[i].z);
            }
            else
            {
                uvList[i] = new Vector2(verticsNew[i].x, verticsNew[i].y);
            }
        }

        // The scan is seeded with the first UV and finds the lower-left corner of the bounding
        // box. uvList is never empty here, because at least three corners passed the guard above.
        float minXUV = uvList[0].x;
        float minYUV = uvList[0].y;
        float maxXUV = uvList[0].x;
        float maxYUV = uvList[0].y;

        //计算uvList 最小xy值（左下角）
        foreach (Vector2 aUv in uvList)
        {
            if (aUv.x < minXUV)
            {
                minXUV = aUv.x;
            }
            if (aUv.y < minYUV)
            {
                minYUV = aUv.y;
            }
        }

        // The stored BoDaXianDto is fetched by the GUID held on the object's FurnitureInfo3D,
        // which must be present. A null result leaves both offsets at zero.
        BoDaXianDto bodto = ShareMethods.GetBoDaXianDtoByGUID(fenquObj.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);

        float texOffsetX = 0f;
        float texOffsetY = 0f;
        // An offset is applied only when the floor texture names a product that CSencesController
        // resolves. TexOffset must have the form "x_y": "0.5_0.25" gives 0.5 and 0.25. A string
        // without "_" is ignored, and a non-numeric part makes float.Parse throw.
        if (bodto != null && bodto.FloorTex != null && bodto.FloorTex.ProductID != null)
        {
            //如果有产品ID更换材质
            Products curPro1 = CSencesController.Instance.fnGetProducts(bodto.FloorTex.ProductID, null, null);
            if (curPro1 != null)
            {
                if (bodto.FloorTex != null)
                {
                    if (bodto.FloorTex.TexOffset != null)
                    {
                        if (bodto.FloorTex.TexOffset.Contains("_"))
                        {
                            string[] siz = bodto.FloorTex.TexOffset.Split('_');
                            texOffsetX = float.Parse(siz[0]);
                            texOffsetY = float.Parse(siz[1]);
                        }
                    }
                }
            }
        }

        // The UVs are shifted so that the bounding-box minimum maps onto the offset. Example:
        // corners (2,3), (5,3), (5,7) with offset "0.5_0" give UVs (0.5,0), (3.5,0) and (3.5,4).
        for (int i = 0; i < uvList.Length; i++)
        {
            uvList[i] = new Vector2(uvList[i].x - minXUV + texOffsetX, uvList[i].y - minYUV + texOffsetY);
        }

        // DrawMesh builds a new mesh from the vertices, UVs and indices. Assigning it replaces
        // what the filter showed before.
        meshF.mesh = ShareMethods.DrawMesh(verticsNew, uvList, indices);

        // Only objects that already had a MeshCollider get one again, and the new collider takes
        // up the fresh mesh. Unity defers Destroy to the end of the frame, so the old and new
        // colliders exist together briefly.
        if (fenquObj.GetComponent<MeshCollider>() != null)
        {
            Destroy(fenquObj.GetComponent<MeshCollider>());
            fenquObj.AddComponent<MeshCollider>();
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefreshBoDaXianFenQu end", false);
    }

    /// <summary>
    /// Each processed group raises the 3D height counter by 0.0004 and lowers the 2D z counter by
    /// 0.02. Because the list is sorted by descending area first, smaller groups end up higher in
    /// 3D. Inside a group, FenQu sits 0.0003 below the BoDaXian and other tags sit 0.0002 above it.
    /// </summary>
    public void RefulshBoDaXianLayer(RoomDto cRoomDto)
    {
        ShareMethods.shareMethods.AddLogStrMessage("RefulshBoDaXianLayer", false);
        //波打线分区最开始的离地距离参数
        float fenquHeight = 0.0011f;

        //波打线原始离地距离参数
        float boduxianHeight = -5.1f;

        //鸾花离地高度
        float pinhuaHeight = 1.0f;

        //分区的离地面的最小离地值为0.0003

        //波打线最小值0.0002
        if (cRoomDto.BoDaXianList != null && cRoomDto.BoDaXianList.Count > 1)
        {
            // The sort works in place, so the room's own BoDaXianList is left in descending-area
            // order. The guard needs at least two entries, so a lone BoDaXian is not repositioned,
            // and pinhuaHeight then stays at 1.0.
            SortBoDaXian(cRoomDto.BoDaXianList);
            for (int i = 0; i < cRoomDto.BoDaXianList.Count; i++)
            {
                // Null or deleted entries are skipped before the counters advance, so they leave
                // no gap in the stacking.
                if (cRoomDto.BoDaXianList[i] == null || cRoomDto.BoDaXianList[i].DeleteStatus == 1)
                {
                    continue;
                }

                // Passing false excludes inactive children, so hidden objects keep their previous
                // height.
                List<GameObject> bodaxianGroupObjs = getBoDaXianGroupObjs(cRoomDto.BoDaXianList[i], false);
                for (int j = 0; j < bodaxianGroupObjs.Count; j++)
                {
                    //最后一个分区位置最高，波打线，然后是鸾花，地面最低;
                    if (bodaxianGroupObjs[j].CompareTag("boDaXianFenQu"))
                    {
                        // Only localPosition.y changes. For the first processed group, FenQu goes
                        // to 0.0008, BoDaXian to 0.0011 and others to 0.0013. The second group
                        // gets 0.0012, 0.0015 and 0.0017.
                        bodaxianGroupObjs[j].transform.localPosition = new Vector3(bodaxianGroupObjs[j].transform.localPosition.x, fenquHeight - 0.0003f, bodaxianGroupObjs[j].transform.localPosition.z);
                    }
                    else if (bodaxianGroupObjs[j].CompareTag("boDaXian"))
                    {
                        bodaxianGroupObjs[j].transform.localPosition = new Vector3(bodaxianGroupObjs[j].transform.localPosition.x, fenquHeight, bodaxianGroupObjs[j].transform.localPosition.z);
                    }
                    else
                    {
                        bodaxianGroupObjs[j].transform.localPosition = new Vector3(bodaxianGroupObjs[j].transform.localPosition.x, fenquHeight + 0.0002f, bodaxianGroupObjs[j].transform.localPosition.z);
                    }
                }

                ///2D里的多组波打线与分区互不遮盖
                List<GameObject> bodaxianGroupObjs2D = getBoDaXianGroupObjs2D(cRoomDto.BoDaXianList[i], false);
                for (int j = 0; j < bodaxianGroupObjs2D.Count; j++)
                {
                    //最后一个分区位置最高，波打线，然后是鸾花，地面最低;
                    if (bodaxianGroupObjs2D[j].CompareTag("boDaXianFenQu"))
                    {
                        // In 2D only z changes and x/y are kept. FenQu takes boduxianHeight, while
                        // BoDaXian and every other tag share boduxianHeight − 0.01. For example,
                        // the first group gets −5.1 and −5.11, and the second gets −5.12 and
                        // −5.13.
                        bodaxianGroupObjs2D[j].transform.localPosition = new Vector3(bodaxianGroupObjs2D[j].transform.localPosition.x, bodaxianGroupObjs2D[j].transform.localPosition.y, boduxianHeight);
                    }
                    else if (bodaxianGroupObjs2D[j].CompareTag("boDaXian"))
                    {
                        bodaxianGroupObjs2D[j].transform.localPosition = new Vector3(bodaxianGroupObjs2D[j].transform.localPosition.x, bodaxianGroupObjs2D[j].transform.localPosition.y, boduxianHeight - 0.01f);
                    }
                    else
                    {
                        bodaxianGroupObjs2D[j].transform.localPosition = new Vector3(bodaxianGroupObjs2D[j].transform.localPosition.x, bodaxianGroupObjs2D[j].transform.localPosition.y, boduxianHeight - 0.01f);
                    }
                }

                // The 2D step of 0.02 is larger than the 0.01 gap inside a group, so the z ranges
                // of successive 2D groups never interleave.
                boduxianHeight -= 0.02f;
                fenquHeight += 0.0004f;

                // This is set for every processed group. Once any BoDaXian has been stacked, the
                // products below start at 2.0 instead of 1.0.
                pinhuaHeight = 2.0f;
            }
        }

        // The product pass runs whether or not any BoDaXian was processed.
        if (cRoomDto.RoomProductDtoGUIDList != null && cRoomDto.RoomProductDtoGUIDList.Count > 0)
        {
            int pinhuaNum = 0;
            //设置鸾花的离地面高度
            for (int i = 0; i < cRoomDto.RoomProductDtoGUIDList.Count; i++)
            {
                // GUIDs with no stored product are skipped and do not count toward pinhuaNum.
                RoomProductDto tempRoomProductDto = ShareMethods.GetProductDataByGUID(cRoomDto.RoomProductDtoGUIDList[i]);
                if (tempRoomProductDto == null)
                {
                    continue;
                }
                // Only live products of Category_KongTiao are moved; the surrounding comments call
                // these pinhua.
                if (tempRoomProductDto.DeleteStatus == 0 && tempRoomProductDto.categoryID == (int)ProductCategoryIDList.Category_KongTiao)
                {
                    GameObject pinhuaObj = ShareMethods.GetProduct3DGObj(tempRoomProductDto.gUID);
                    if (pinhuaObj != null)
                    {
                        //获取位置
                        tempRoomProductDto.setProMarginFloor(pinhuaHeight);
                        // realSize must have the form "x_y". Each part is divided by
                        // furnitureScale here, and below also by exceptNum and by 2, giving the
                        // half-width and half-depth of an outline centred at the local origin.
                        float productSizeX = float.Parse(tempRoomProductDto.realSize.Split('_')[0]) / ShareMethods.furnitureScale;
                        float productSizeY = float.Parse(tempRoomProductDto.realSize.Split('_')[1]) / ShareMethods.furnitureScale;
                        float coordinateX = float.Parse(tempRoomProductDto.coordinate.Split('_')[0]) / ShareMethods.exceptNum;
                        float coordinateZ = float.Parse(tempRoomProductDto.coordinate.Split('_')[1]) / ShareMethods.exceptNum;
                        //创建鸾花四方环
                        List<Vector2> posList = DrawRoomScript.drawRoomScript.shareMathD.getPointsByLengthAndWidth(new Vector2(0, 0), productSizeX / ShareMethods.exceptNum / 2, productSizeY / ShareMethods.exceptNum / 2);
                        // RefreshPinHuaMesh rebuilds the product's mesh from this origin-centred
                        // outline.
                        RefreshPinHuaMesh(pinhuaObj, posList, tempRoomProductDto);

                        pinhuaNum++;
                        if (pinhuaNum < 2)
                        {
                            pinhuaHeight += 4;
                        }
                    }
                }
            }
        }
    }

    //获取波打线分区对应的波打线dto
    public BoDaXianWallDto getBoDaXianWallDto(string wGuid, BoDaXianDto cBoDto)
    {
        // Matching is by substring: the lookup hits when wGuid contains the wall's GUID, so a name
        // carrying extra text around the GUID still resolves. The first match in list order wins,
        // and null means no match. cBoDto.BoDaXianWalls must not be null.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getBoDaXianWallDto start", false);
        BoDaXianWallDto bodto = null;
        for (int i = 0; i < cBoDto.BoDaXianWalls.Count; i++)
        {
            if (wGuid.Contains(cBoDto.BoDaXianWalls[i].GUID))
            {
                bodto = cBoDto.BoDaXianWalls[i];
                break;
            }
        }
        return bodto;
    }

    //获取波打线围绕点云的对应的点云Dto
    public BoDaXianPointDto getBoDaXianPointDto(string boPGuid, BoDaXianDto cBoDto)
    {
        // This uses the same substring rule as the wall lookup. It returns the first
        // BoDaXianPointDto whose GUID is contained in boPGuid, or null.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getBoDaXianPointDto", false);
        BoDaXianPointDto pto = null;
        for (int i = 0; i < cBoDto.BoDaXianPoints.Count; i++)
        {
            if (boPGuid.Contains(cBoDto.BoDaXianPoints[i].GUID))
            {
                pto = cBoDto.BoDaXianPoints[i];
                break;
            }
        }
        return pto;
    }

    /// <summary>
    /// Scans only the direct children of GlobalObject.boDaXianParent and returns, in child order,
    /// those whose FurnitureInfo3D points to a BoDaXianDto with an equal GUID. With the default of
    /// true, inactive children are included; false keeps only active ones.
    /// </summary>
    public List<GameObject> getBoDaXianGroupObjs(BoDaXianDto cBoDto, bool isUndoOrRedo = true)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getBoDaXianGroupObjs", false);
        List<GameObject> sa = new List<GameObject>();
        for (int i = 0; i < GlobalObject.boDaXianParent.transform.childCount; i++)
        {
            GameObject curGobj = GlobalObject.boDaXianParent.transform.GetChild(i).gameObject;
            if (!isUndoOrRedo && !curGobj.activeSelf)
            {
                continue;
            }
            //判断Dto
            FurnitureInfo3D fur3D = curGobj.GetComponent<FurnitureInfo3D>();
            if (fur3D != null && fur3D.boDaXianDto != null && fur3D.boDaXianDto.GUID == cBoDto.GUID)
            {
                sa.Add(curGobj);
            }
        }
        return sa;
    }

    /// <summary>
    /// This applies the same match to the children of BoDaXianParent_2D, the container for the 2D
    /// view. There is no default for isUndoOrRedo, so each caller decides whether inactive children
    /// count.
    /// </summary>
    public List<GameObject> getBoDaXianGroupObjs2D(BoDaXianDto cBoDto, bool isUndoOrRedo)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getBoDaXianGroupObjs2D", false);
        List<GameObject> sa = new List<GameObject>();
        for (int i = 0; i < GlobalObject.BoDaXianParent_2D.transform.childCount; i++)
        {
            GameObject curGobj = GlobalObject.BoDaXianParent_2D.transform.GetChild(i).gameObject;
            if (!isUndoOrRedo && !curGobj.activeSelf)
            {
                continue;
            }
            //判断Dto
            FurnitureInfo3D fur3D = curGobj.GetComponent<FurnitureInfo3D>();
            if (fur3D != null && fur3D.boDaXianDto != null && fur3D.boDaXianDto.GUID == cBoDto.GUID)
            {
                sa.Add(curGobj);
            }
        }
        return sa;
    }

    //排序，根据波打线面积从大到小排序（冒泡排序）
    public void SortBoDaXian(List<BoDaXianDto> cList)
    {
        // A bubble sort by descending Area that works in place. Islow begins each pass true and
        // turns false on any swap, so a pass without swaps ends the sort. Equal areas are never
        // swapped. For example, [3,9,5] becomes [9,5,3] after pass one, and pass two finds nothing
        // to swap and stops. Null entries would throw.
        int i;
        BoDaXianDto TempBoDaXianDto;
        bool Islow = false;
        for (i = 1; i < cList.Count && !Islow; i++)
        {
            Islow = true;
            for (int j = 0; j < cList.Count - i; j++)
            {
                if (cList[j].Area < cList[j + 1].Area)
                {
                    Islow = false;
                    TempBoDaXianDto = cList[j];
                    cList[j] = cList[j + 1];
                    cList[j + 1] = TempBoDaXianDto;
                }
            }
        }
    }

    //获取波打线的点list
    public List<Vector2> getBoDaXianPoints(List<string> points)
    {
        // Each string must have the form "x_y". Both parts are divided by exceptNum into scene
        // units. An empty list returns an empty list, and a malformed entry throws.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getBoDaXianPoints", false);
        List<Vector2> _resultV2s = new List<Vector2>();
        for (int i = 0; i < points.Count; i++)
        {
            string tempStr = points[i];
            string[] tempArr = tempStr.Split('_');
            Vector2 tempV2 = new Vector2(float.Parse(tempArr[0]) / ShareMethods.exceptNum, float.Parse(tempArr[1]) / ShareMethods.exceptNum);
            _resultV2s.Add(tempV2);
        }
        return _resultV2s;
    }

    //根据字符串数组获取波打线围绕点的Dto集合
    public List<BoDaXianPointDto> getBoDaXianPointsDto(List<string> points, BoDaXianDto cBoDaXianD)
    {
        // Unlike getBoDaXianPoints, the raw parsed doubles are kept unscaled. Each point gets a
        // fresh GUID, so the same strings parsed twice give distinct DTOs, and all of them point
        // back to cBoDaXianD through ParentGUID.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getBoDaXianPointsDto", false);
        List<BoDaXianPointDto> _resultB2s = new List<BoDaXianPointDto>();
        for (int i = 0; i < points.Count; i++)
        {
            string tempStr = points[i];
            string[] tempArr = tempStr.Split('_');
            BoDaXianPointDto tempBo = new BoDaXianPointDto();
            tempBo.X = double.Parse(tempArr[0]);
            tempBo.Y = double.Parse(tempArr[1]);
            tempBo.GUID = Guid.NewGuid() + string.Empty;
            tempBo.ParentGUID = cBoDaXianD.GUID;
            _resultB2s.Add(tempBo);
        }
        return _resultB2s;
    }

    //获取Dto中对应的矢量特征
    public List<Vector2> getBoDaXianPointsVec(List<BoDaXianPointDto> cPointsDto, bool is3D = true)
    {
        // In 3D the stored values are divided by exceptNum; in 2D they are used unscaled.
        List<Vector2> _resultV2 = new List<Vector2>();
        for (int i = 0; i < cPointsDto.Count; i++)
        {
            Vector2 tempVo;
            tempVo = new Vector2();
            if (is3D)
            {
                tempVo = new Vector2((float)cPointsDto[i].X / ShareMethods.exceptNum, (float)cPointsDto[i].Y / ShareMethods.exceptNum);
            }
            else
            {
                tempVo = new Vector2((float)(cPointsDto[i].X), (float)(cPointsDto[i].Y));
            }

            float tempVX = tempVo.x;
            float tempVY = tempVo.y;
            // NaN points and coordinates above 100000 after scaling are dropped; negative values
            // of any size pass. A drop makes the result shorter, so result indices no longer line
            // up with cPointsDto indices.
            if (float.IsNaN(tempVX) || float.IsNaN(tempVY) || tempVX > 100000 || tempVY > 100000)
            {
                continue;
            }
            _resultV2.Add(tempVo);
        }
        return _resultV2;
    }

    //放腰线的时候先判断是不是点住的墙面，如果是放在了整墙面上，要考虑整墙面的腰线，如果不是，则只放单片墙上面的，还要考虑初始离地距离问题
    public void CreateYaoxianAllOrSingle(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoxianAllOrSingle",false);

        bool isCreateYaoXianOnZhuZi = false;
        // A pillar hit is recognised by the hit mesh's parent name containing "zhuzi_M". A null
        // parent falls through to the wall path.
        if (curHitObj != null && curHitObj.transform.parent != null && curHitObj.transform.parent.name.Contains("zhuzi_M"))
        {
            isCreateYaoXianOnZhuZi = true;
        }

        // This GUID becomes the MyGroupGUID of every YaoXian created by this call, so all walls of
        // one multi-wall placement share a group.
        string arr = System.Guid.NewGuid().ToString();
        
        if (isCreateYaoXianOnZhuZi)
        {
            ShareMethods.shareMethods.AddLogStrMessage("isCreateYaoXianOnZhuZi true",false);
            //只放在柱子上
            CreateYaoXianDataToZhuZi(proDto, is3D, curHitObj, curHitPoint, arr);
        }
        else
        {
            // An empty lastoverList means only the hit wall receives a YaoXian; otherwise every
            // wall object collected in the list receives one.
            ShareMethods.shareMethods.AddLogStrMessage("CreateYaoxianAllOrSingle",false);
            //是否是全拼，同时放在了多面墙，取决于overlist是否为空
            if(DragProductToU3D.dragProductToU3D.lastoverList.Count == 0)
            {
                //添加“添加腰线”的操作
                if (curHitObj != null && curHitObj.transform.parent != null)
                {
                    // The wall GUID is taken from the hit mesh's parent name. The undo operation
                    // is inserted before CreateYaoXianData adds the YaoXian.
                    RoomWallDto hitWallDto = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
                    if (hitWallDto != null)
                        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddYaoXian, hitWallDto, null, null, null);
                }

                //不是全拼，单片墙
                CreateYaoXianData(proDto, is3D, curHitObj, curHitPoint, arr);
            }
            else
            {
                // jsonList holds one serialized snapshot per distinct wall, and wallGuidList
                // suppresses repeats when several meshes of the same wall are listed. Each wall is
                // serialized before any YaoXian is created on it in this loop.
                List<string> jsonList = new List<string>();
                List<string> wallGuidList = new List<string>();

                //全拼，全部墙面
                foreach (GameObject curWallObj in DragProductToU3D.dragProductToU3D.lastoverList)
                {
                    if (curWallObj != null && curWallObj.transform.parent != null)
                    {
                        RoomWallDto hitWallDto = ShareMethods.GetWallDataByGUID(curWallObj.transform.parent.name);
                        if (hitWallDto != null && !wallGuidList.Contains(hitWallDto.gUID))
                        {
                            wallGuidList.Add(hitWallDto.gUID);
                            jsonList.Add(JsonConvert.SerializeObject(hitWallDto));
                        }
                    }

                    // This is called for every listed object, including repeated walls and objects
                    // whose wall lookup failed, and CreateYaoXianData applies its own checks.
                    // Every wall uses the same curHitPoint.
                    CreateYaoXianData(proDto, is3D, curWallObj, curHitPoint, arr);
                }
                // Clearing the list makes the next drop single-wall unless the list is filled
                // again.
                DragProductToU3D.dragProductToU3D.lastoverList.Clear();

                //添加“添加腰线”的操作
                CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddYaoXian, null, null, jsonList, null);
            }
        }
    }

    /// <summary>
    /// Returns the new YaoXian object, or null in several cases: no hit, a pillar mesh, an unknown
    /// or arc wall, no room found, or two YaoXian already reported for this wall and room.
    /// </summary>
    public GameObject CreateYaoXianData(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string groupGUID)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianData",false);
        if (curHitObj == null)
        {
			// A null hit sets fnDragProDontAdd to true; any hit resets it to false before the
			// further checks.
			CSencesController.Instance.fnDragProDontAdd(true);
            return null;
        }
		CSencesController.Instance.fnDragProDontAdd(false);

        // This compares the exact name "zhuzi_M", while CreateYaoxianAllOrSingle only checks that
        // the name contains it. The hit object must have a parent here.
        if (curHitObj.transform.parent.name == "zhuzi_M")
        {
            return null;
        }

        RoomWallDto curWall = ShareMethods.GetWallDataByGUID(curHitObj.transform.parent.name);
        if (curWall == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return null;
        }

        GameObject gObj = curHitObj;

        //如果是弧形墙，禁止在弧形墙生成腰线。
        GaiaWall pWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(curWall.gUID);
        if (pWall != null && pWall.isArcWall == true)
        {
            return null;
        }

        //点击区域为腰线区域时
        if (curHitObj.CompareTag("yaoxianfenqu") && curHitObj.GetComponent<FurnitureInfo3D>() != null && curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto != null)
        {
            YaoXianDto cyDto = curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto;

            curWall = ShareMethods.GetWallDataByGUID(cyDto.WallGUID);

            GameObject wall3d = ShareMethods.GetWall3DGObj(curWall);

            if (cyDto.WallMeshName.Contains("a"))
            {
                gObj = ShareMethods.GetSubGameObjectBySubName(wall3d, "WallMesh_A");
            }
            else
            {
                gObj = ShareMethods.GetSubGameObjectBySubName(wall3d,"WallMesh_B");
            }
        }

        // The room is resolved from the chosen wall mesh. No room means no YaoXian, and no alert
        // is shown.
        RoomDto room = ShareMethods.GetWallMeshInRoom(curWall, gObj);

        if (room == null)
        {
            return null;
        }

        List<YaoXianDto> yaoXianList = ShareMethods.ReturnCurWallYaoXianNum(null, curWall, room.gUID);
        // Two or more YaoXian on this wall in this room block creation. The "MoreYaoXian" key is
        // passed to both alert calls.
        if (yaoXianList.Count >= 2)
        {
            string content = "MoreYaoXian";
            CSencesController.Instance.fnAlertMessage(content);

			CSencesController.Instance.fnNewAlertCommonToast3DToIOS(content);
            return null;
        }

        bool allWall = false;
        // allWall only affects how CreateYaoXianGObj builds the object.
        if (ShareMethods.CheckYaoXianIsCreateAllWall(room))
        {
            allWall = true;
        }

        // The default MarginFloor is 1000 in DTO units. It changes only when exactly one YaoXian
        // exists on the same side that was hit. If that one, converted to scene units by dividing
        // by exceptNum and furnitureScale, lies above the click, the new one goes at half its
        // MarginFloor: 1200 gives 600. Otherwise it goes at the click height converted back to DTO
        // units.
        float marginfloor = 1000f; 
        if (yaoXianList.Count == 1 && yaoXianList[0] != null)
        {
            YaoXianDto yaodto = yaoXianList[0];
            if ((curHitObj.name == "WallMesh_A" && yaodto.WallMeshName == "a") || (curHitObj.name == "WallMesh_B" && yaodto.WallMeshName == "b"))
            {
                if (yaodto.MarginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale > curHitPoint.y)
                {
                    marginfloor = (float)yaodto.MarginFloor / 2;
                }
                else
                {
                    marginfloor = curHitPoint.y * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                }
            }
        }

        // meshName is passed only for direct WallMesh_A or WallMesh_B hits. Null lets
        // NewYaoXianDto pick the side whose mesh belongs to the room.
        string meshName = null;
        if (curHitObj != null)
        {
            if (curHitObj.name == "WallMesh_A" || curHitObj.name == "WallMesh_B")
            {
                meshName = curHitObj.name;
            }
        }
        YaoXianDto curDto = NewYaoXianDto(room, curWall, proDto, groupGUID, marginfloor, meshName);

        // The DTO joins the wall's YaoXianList before its object is created.
        curWall.YaoXianList.Add(curDto);
        GameObject yaoXianObj = CreateYaoXianGObj(curWall, curDto, proDto, null, null,allWall, true);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianData end",false);
        return yaoXianObj;
    }

    //创建柱子上的腰线
    public List<string> CreateYaoXianDataToZhuZi(Products proDto, bool is3D, GameObject curHitObj, Vector3 curHitPoint, string groupGUID)
    {
        // The pillar's product DTO is found by the name of the hit mesh's grandparent. A missing
        // parent or grandparent, or an unknown name, ends with fnDragProDontAdd set to true.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianDataToZhuZi start", false);
        RoomProductDto zhuziProDto = null;

        if (curHitObj == null)
        {
           CSencesController.Instance.fnDragProDontAdd(true);
            return null;
        }

        if (curHitObj.transform.parent != null && curHitObj.transform.parent.parent != null)
        {
            zhuziProDto = ShareMethods.GetProductDataByGUID(curHitObj.transform.parent.parent.name);
        }

        if (zhuziProDto == null)
        {
            CSencesController.Instance.fnDragProDontAdd(true);
            return null;
        }
        CSencesController.Instance.fnDragProDontAdd(false);

        List<YaoXianDto> temp = zhuziProDto.zhuZiYaoXianList;
        // Each pillar allows at most two YaoXian, and the same fixed message goes to both alert
        // calls. zhuZiYaoXianList must not be null.
        if (temp.Count >= 2)
        {
            string aaa = "每个柱子最多只能添加两条腰线";
            CSencesController.Instance.fnAlertMessage(aaa);

			CSencesController.Instance.fnNewAlertCommonToast3DToIOS(aaa);
            return null;
        }

        //添加柱子腰线的操作
        CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.OnPillar_AddYaoXian, null, zhuziProDto, null, null);

        // Multiplying by exceptNum and furnitureScale converts the click height to DTO units,
        // which is the inverse of the division used when comparing heights on walls.
        float marginfloor = curHitPoint.y * ShareMethods.exceptNum * ShareMethods.furnitureScale;
        
        YaoXianDto curDto = NewYaoXianDtoToZhuZi(zhuziProDto, proDto, groupGUID, marginfloor);
        zhuziProDto.zhuZiYaoXianList.Add(curDto);

        // The object builder receives the whole pillar DTO rather than the new YaoXian alone.
        CreateYaoXianGObjToZhuZi(zhuziProDto);

        // Returns a one-element list holding the new GUID; CreateYaoxianAllOrSingle does not read
        // it.
        List<string> outList = new List<string>();
        outList.Add(curDto.GUID);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateYaoXianDataToZhuZi end", false);
        return outList;
    }


    //根据指定墙面，创建腰线数据
    public YaoXianDto NewYaoXianDto(RoomDto _room, RoomWallDto wall, Products proDto, string groupGUID, float marginFloor, string meshName = null)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDto start",false);
        // tempTexture becomes the wall's own WallMeshATex or WallMeshBTex when a side is chosen.
        // Because it is that same object, the color and product writes below also change the
        // wall's texture. If no side matches, it stays a fresh instance.
        MyTextureDto tempTexture = new MyTextureDto();

        YaoXianDto yaoXianDto = new YaoXianDto();
        // When neither side matches, isWallMeshA stays false, so the B-side branch supplies the
        // wall texture.
        bool isWallMeshA = false;

        GameObject wall3D = ShareMethods.getWallObjectByGUID(wall.gUID);

        GameObject tempMesh_A = ShareMethods.GetSubGameObjectBySubName(wall3D, "wallmesh_a");
        GameObject tempMesh_B = ShareMethods.GetSubGameObjectBySubName(wall3D, "wallmesh_b");

        RoomDto room_A = ShareMethods.GetWallMeshInRoom(wall, tempMesh_A);
        RoomDto room_B = ShareMethods.GetWallMeshInRoom(wall, tempMesh_B);

        yaoXianDto.GUID = Guid.NewGuid().ToString();
        yaoXianDto.RoomGUID = _room.gUID;
        yaoXianDto.WallGUID = wall.gUID;

        // Without meshName, the side is chosen by which mesh belongs to _room, and A is checked
        // first. For example, if both meshes resolve to _room, the result is "a".
        if (meshName == null)
        {
            if (room_A != null && room_A.gUID == _room.gUID)
            {
                yaoXianDto.WallMeshName = "a";
                tempTexture = wall.WallMeshATex;
                isWallMeshA = true;
            }
            else if (room_B != null && room_B.gUID == _room.gUID)
            {
                yaoXianDto.WallMeshName = "b";
                tempTexture = wall.WallMeshBTex;
                isWallMeshA = false;
            }
        }
        else
        {
            if (meshName == "WallMesh_A")
            {
                yaoXianDto.WallMeshName = "a";
                tempTexture = wall.WallMeshATex;
                isWallMeshA = true;
            }
            else if (meshName == "WallMesh_B")
            {
                yaoXianDto.WallMeshName = "b";
                tempTexture = wall.WallMeshBTex;
                isWallMeshA = false;
            }
        }

        // Fixed defaults: Width 100, and a white YaoXianTex ("1_1_1") sized "100_100" with zero
        // offset and angle, taking its product and URL from proDto.
        yaoXianDto.Width = 100;
        yaoXianDto.MarginFloor = marginFloor;
        yaoXianDto.DeleteStatus = 0;
        yaoXianDto.MyGroupGUID = groupGUID;

        yaoXianDto.YaoXianTex = new MyTextureDto();
        yaoXianDto.YaoXianTex.GUID = Guid.NewGuid().ToString();
        yaoXianDto.YaoXianTex.TexColor = "1_1_1";
        yaoXianDto.YaoXianTex.ParentGUID = yaoXianDto.GUID;
        yaoXianDto.YaoXianTex.ProductID = proDto.ID;
        yaoXianDto.YaoXianTex.ProductTexURL = proDto.FloorTexturedownloadURL;
        yaoXianDto.YaoXianTex.TexSize = "100_100";
        yaoXianDto.YaoXianTex.TexOffset = "0_0";
        yaoXianDto.YaoXianTex.TexAngle = 0;

        // The DTO is registered in allYaoXianDtoList before its WallTex is filled in.
        allYaoXianDtoList.Add(yaoXianDto);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDto 1",false);
        yaoXianDto.WallTex = new MyTextureDto();
        yaoXianDto.WallTex.GUID = Guid.NewGuid().ToString();

        // On each side, the first live custom image of this wall (State not 1, gUID longer than 5
        // characters, WallMeshName matching the side) is cloned. The clone gets a new gUID, is
        // pointed at WallTex.GUID and is tagged "yaoxianfenqu".
        HouseUsedCustomImage MyHouseUsedCustomImage = null;
        if (isWallMeshA)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDto 2", false);
            if (wall.WallmeshAcolor != null && wall.WallmeshAcolor != string.Empty)
            {
                tempTexture.TexColor = wall.WallmeshAcolor;
            }
            if (wall.WallmeshATextureID != null && wall.WallmeshATextureID != string.Empty)
            {
                tempTexture.ProductID = wall.WallmeshATextureID;
                Products proWall = CSencesController.Instance.fnGetProducts(wall.WallmeshATextureID);
                if (proWall != null)
                {
                    tempTexture.ProductTexURL = proWall.FloorTexturedownloadURL;
                }
            }

			foreach (HouseUsedCustomImage curImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
			{
                if(curImage == null || curImage.State == 1)
                {
                    continue;
                }
				if (curImage.WallGUID == wall.gUID)
				{
					if (curImage.gUID != null && curImage.gUID.Length > 5)
					{
						if (curImage.WallMeshName.ToLower().Contains("a"))
						{
							MyHouseUsedCustomImage = curImage.Clone();
							MyHouseUsedCustomImage.gUID = Guid.NewGuid().ToString();
							MyHouseUsedCustomImage.WallGUID = yaoXianDto.WallTex.GUID;
                            MyHouseUsedCustomImage.BelongCategory = "yaoxianfenqu";

							// The clone is added to the list being enumerated; the break right
							// after stops the foreach before it would continue over the changed
							// list.
							ShareMethods.currentProgramData.HouseUsedCustomImage.Add(MyHouseUsedCustomImage);
							break;
						}
					}
				}
			}
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDto 3", false);
            if (wall.WallmeshBcolor != null && wall.WallmeshBcolor != string.Empty)
            {
                tempTexture.TexColor = wall.WallmeshBcolor;
            }
            if (wall.WallmeshBTextureID != null && wall.WallmeshBTextureID != string.Empty)
            {
                tempTexture.ProductID = wall.WallmeshBTextureID;
                Products proWall = CSencesController.Instance.fnGetProducts(wall.WallmeshBTextureID);
                if (proWall != null)
                {
                    // On the B side, the URL comes from fnGetD3ProductTexDownloadURLByProID rather
                    // than from proWall, so WallmeshBTextureID must parse as a long.
                    tempTexture.ProductTexURL = CSencesController.Instance.fnGetD3ProductTexDownloadURLByProID(long.Parse(wall.WallmeshBTextureID));
                }
            }
			foreach (HouseUsedCustomImage curImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
			{
                if (curImage == null || curImage.State == 1)
                {
                    continue;
                }
				if (curImage.WallGUID == wall.gUID)
				{
					if (curImage.gUID != null && curImage.gUID.Length > 5)
					{
                        if (curImage.WallMeshName.ToLower().Contains("b"))
						{
							MyHouseUsedCustomImage = curImage.Clone();
							MyHouseUsedCustomImage.gUID = Guid.NewGuid().ToString();
							MyHouseUsedCustomImage.WallGUID = yaoXianDto.WallTex.GUID;
                            MyHouseUsedCustomImage.BelongCategory = "yaoxianfenqu";
							ShareMethods.currentProgramData.HouseUsedCustomImage.Add(MyHouseUsedCustomImage);
							break;
						}
					}
				}
			}
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDto 4", false);

        // Each field is copied only when it is set; otherwise it keeps the new MyTextureDto's
        // value. ProductTexURL alone falls back to "default".
        if (tempTexture != null && tempTexture.TexColor != null && tempTexture.TexColor != string.Empty)
        {
            yaoXianDto.WallTex.TexColor = tempTexture.TexColor;
        }
        yaoXianDto.WallTex.ParentGUID = yaoXianDto.GUID;
        if (tempTexture != null && tempTexture.ProductID != null && tempTexture.ProductID != string.Empty)
        {
            yaoXianDto.WallTex.ProductID = tempTexture.ProductID;
        }
        if (tempTexture != null && tempTexture.ProductTexURL != null && tempTexture.ProductTexURL != string.Empty)
        {
            yaoXianDto.WallTex.ProductTexURL = tempTexture.ProductTexURL;
        }
        else
        {
            yaoXianDto.WallTex.ProductTexURL = "default";
        }
        if (tempTexture != null && tempTexture.TexSize != null && tempTexture.TexSize != string.Empty)
        {
            yaoXianDto.WallTex.TexSize = tempTexture.TexSize;
        }
        if (tempTexture != null && tempTexture.TexOffset != null && tempTexture.TexOffset != string.Empty)
        {
            yaoXianDto.WallTex.TexOffset = tempTexture.TexOffset;
        }
        if (tempTexture != null)
        {
            yaoXianDto.WallTex.TexAngle = tempTexture.TexAngle;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDto end", false);
        return yaoXianDto;
    }

    //创建柱子上的腰线
    public YaoXianDto NewYaoXianDtoToZhuZi(RoomProductDto _zhuZiProDto, Products proDto, string groupGUID, float marginFloor)
    {
        // This is the pillar variant. WallGUID holds the pillar product's gUID, RoomGUID comes
        // from that product, and WallMeshName is always "a".
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDtoToZhuZi start",false);
        YaoXianDto yaoXianDto = new YaoXianDto();

        yaoXianDto.GUID = Guid.NewGuid().ToString();
        yaoXianDto.RoomGUID = _zhuZiProDto.RoomDtoGuid;
        yaoXianDto.WallGUID = _zhuZiProDto.gUID;
        yaoXianDto.WallMeshName = "a";

        yaoXianDto.Width = 100;
        yaoXianDto.MarginFloor = marginFloor;
        yaoXianDto.DeleteStatus = 0;
        yaoXianDto.MyGroupGUID = groupGUID;

        yaoXianDto.YaoXianTex = new MyTextureDto();
        yaoXianDto.YaoXianTex.GUID = Guid.NewGuid().ToString();
        yaoXianDto.YaoXianTex.TexColor = "1_1_1";
        yaoXianDto.YaoXianTex.ParentGUID = yaoXianDto.GUID;
        yaoXianDto.YaoXianTex.ProductID = proDto.ID;
        yaoXianDto.YaoXianTex.ProductTexURL = proDto.FloorTexturedownloadURL;
        yaoXianDto.YaoXianTex.TexSize = "100_100";
        yaoXianDto.YaoXianTex.TexOffset = "0_0";
        yaoXianDto.YaoXianTex.TexAngle = 0;

        // Like wall YaoXian, this DTO joins allYaoXianDtoList as soon as its own texture is set.
        allYaoXianDtoList.Add(yaoXianDto);

        yaoXianDto.WallTex = new MyTextureDto();
        yaoXianDto.WallTex.GUID = Guid.NewGuid().ToString();
        yaoXianDto.WallTex.ParentGUID = yaoXianDto.GUID;

        yaoXianDto.WallTex.ProductTexURL = "default";//因为可能没有产品的情况
        yaoXianDto.WallTex.TexAngle = 0;

        // The product ID and URL come from liangZhuTexProID. TexSize is set only when both
        // dimensions are positive: for example, 600 and 300 give "600_300".
        if (_zhuZiProDto.liangZhuTexProID != null && _zhuZiProDto.liangZhuTexProID != string.Empty)
        {
            yaoXianDto.WallTex.ProductID = _zhuZiProDto.liangZhuTexProID;
            Products proWall = CSencesController.Instance.fnGetProducts(_zhuZiProDto.liangZhuTexProID);
            if (proWall != null)
            {
                yaoXianDto.WallTex.ProductTexURL = proWall.FloorTexturedownloadURL;
            }
        }
        if (_zhuZiProDto.liangZhuTexProTexWidth > 0 && _zhuZiProDto.liangZhuTexProTexHeight > 0)
        {
            yaoXianDto.WallTex.TexSize = _zhuZiProDto.liangZhuTexProTexWidth + "_" + _zhuZiProDto.liangZhuTexProTexHeight;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("NewYaoXianDtoToZhuZi end",false);
        return yaoXianDto;
    }
    //End
}
