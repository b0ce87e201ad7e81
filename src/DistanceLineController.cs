/*
 * Keeps the on-screen distance rulers in step with the BiaoChi records in
 * ShareMethods.currentProgramData.preceptBiaoChiDto. A record either joins two products (OBJ1GUID
 * and OBJ2GUID) or joins a product to a wall (OBJ1GUID and WallGUID). The refresh and measure
 * paths turn a record into end points: createBiaoChi does this for product pairs and
 * CreateBiaoChiContainsWall for walls. Both then pass the points to createBiaoChiObj, which builds
 * or reuses up to two NGUI ruler widgets under DrawRoomScript.drawRoomScript.biaoChi. It names
 * them by GUIDs stored back on the record and makes sure the record is in the list. The delete
 * paths destroy those widgets and drop the records, and ClickMeasurMent turns a tapped
 * product-pair ruler into JSON sent through CSencesController.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Declares no fields of its own; every ruler's state lives in its BiaoChi record and in the widget
/// GameObjects named by BiaoChiGUID1 and BiaoChiGUID2.
/// </summary>
public class DistanceLineController : MonoBehaviour
{

    /// <summary>
    /// Redraws every stored ruler. Walks the list from the end, so removals made inside the loop
    /// (RefeshContainsWall can drop a record) do not shift the entries still to be visited.
    /// </summary>
    public void openCeJuRefresh()
    {
        for (int i = ShareMethods.currentProgramData.preceptBiaoChiDto.Count - 1; i >= 0; i--) //遍历标尺信息
        {
            BiaoChi item = ShareMethods.currentProgramData.preceptBiaoChiDto[i];

            // Wall rulers take their own path and never reach the product-pair check below.
            if (!string.IsNullOrEmpty(item.WallGUID))
            {
                RefeshContainsWall(item);
                continue;
            }

            // Both product GUIDs must be set; records with only one end are skipped here.
            if (item.OBJ2GUID != null && item.OBJ1GUID != null)
            {
                GameObject obj1 = ShareMethods.GetProductGObj(item.OBJ1GUID);
                GameObject obj2 = ShareMethods.GetProductGObj(item.OBJ2GUID);

                if (obj1 != null && obj2 != null)
                {
                    RoomProductDto obj1dto = ShareMethods.GetProductDataByGUID(obj1.name);
                    RoomProductDto obj2dto = ShareMethods.GetProductDataByGUID(obj2.name);

                    // Rulers whose products are marked deleted are not redrawn, and their existing
                    // widgets are left as they are.
                    if (obj1dto.DeleteStatus == 0 && obj2dto.DeleteStatus == 0)
                    {
                        createBiaoChi(obj1, obj2, item);
                    }
                }
            }

        }
    }


    //2D拖动箱子生成标示（旧）
    public void dragBeginCreateDistanceLine(GameObject lastGobj, GameObject currentDrawLine2DProductObj, RoomProductDto currentDrawLine2DProductObjDto, RoomProductDto lastGobjDto)
    {
        //查找上一个家具的位置
        foreach (BiaoChi biaochiItem in ShareMethods.currentProgramData.preceptBiaoChiDto)
        {

            if (biaochiItem == null)
                continue;

            // A record matches the two objects in either order, so A–B and B–A are treated as the
            // same ruler.
            if (
                (biaochiItem.OBJ1GUID == lastGobj.name && biaochiItem.OBJ2GUID == currentDrawLine2DProductObj.name)
                ||
                (biaochiItem.OBJ2GUID == lastGobj.name && biaochiItem.OBJ1GUID == currentDrawLine2DProductObj.name)
            )
            {
                if (lastGobjDto.DeleteStatus == 0 && currentDrawLine2DProductObjDto.DeleteStatus == 0)
                {
                    // Reusing the stored record keeps its widget GUIDs, so createBiaoChiObj moves
                    // the existing widgets instead of adding new ones. Only the first matching
                    // record is redrawn.
                    createBiaoChi(currentDrawLine2DProductObj, lastGobj, biaochiItem);
                    return;
                }
            }
        }

     

        // No record joins the pair; passing null makes createBiaoChi build a fresh BiaoChi, which
        // createBiaoChiObj then appends to the list.
        if (lastGobjDto.DeleteStatus == 0 && currentDrawLine2DProductObjDto.DeleteStatus == 0)
        {
            createBiaoChi(currentDrawLine2DProductObj, lastGobj, null);
        }
    }
    /// <summary>
    /// Finds the closest pair of BoxCollider corners between the two objects and draws an L-shaped
    /// ruler between them. Each object gets four corners from
    /// ShareMethods.get2DGObjBoxColliderFourCorners, and all corner pairs are measured. The first
    /// leg runs vertically from lastGobj's corner; the second runs horizontally to flrstGobj's
    /// corner. If either object is missing a collider or product record, its corner list stays
    /// empty and nothing is drawn.
    /// </summary>
    public void createBiaoChi(GameObject flrstGobj, GameObject lastGobj, BiaoChi curBiaoChiDto)
    {
        ShareMethods.shareMethods.AddLogStrMessage("createBiaoChi 11");

        if (flrstGobj == null || lastGobj == null)
            return;

        BiaoChi biaoChiDto = null;

        if (curBiaoChiDto != null)
        {
            biaoChiDto = curBiaoChiDto; 
        }
        else
        {
            biaoChiDto = new BiaoChi();
            // For an object tagged Wall the parent's name is stored as the GUID, since the wall
            // GameObject itself is a child piece.
            biaoChiDto.OBJ1GUID = flrstGobj.CompareTag("Wall") ? flrstGobj.transform.parent.name : flrstGobj.name;
            biaoChiDto.OBJ2GUID = lastGobj.CompareTag("Wall") ? lastGobj.transform.parent.name : lastGobj.name;
        }

        ShareMethods.shareMethods.AddLogStrMessage("createBiaoChi 22"); 

        System.Collections.Generic.List<Vector2> lastGobjBox2DCornerList = new System.Collections.Generic.List<Vector2>() { };
        System.Collections.Generic.List<Vector2> flrstGobjBox2DCornerList = new System.Collections.Generic.List<Vector2>() { };

        // Nothing at all is measured unless the first object has a BoxCollider.
        if (flrstGobj != null && flrstGobj.GetComponent<BoxCollider>() != null)
        {



            //获取两个矩形的四边上的点与另一个矩形的四边上的组合中的距离并排序，以最近的两点画线
            if (flrstGobj != null && flrstGobj.GetComponent<BoxCollider>() != null)
            {
                // Corners are only taken for objects that have a product record, so an object
                // without one leaves its list empty and blocks the ruler.
                RoomProductDto smalldto = ShareMethods.GetProductDataByGUID(flrstGobj.name);
                if (smalldto != null)
                {
                    int w = int.Parse(smalldto.realSize.Split('_')[0]) / 10;
                    int h = int.Parse(smalldto.realSize.Split('_')[1]) / 10;

                    Vector2 pos = flrstGobj.transform.localPosition;

                    // 获取家具的四个位置
                    flrstGobjBox2DCornerList = ShareMethods.get2DGObjBoxColliderFourCorners(flrstGobj);


                }
            }

            //取矩形b的四个坐标点
            ShareMethods.shareMethods.AddLogStrMessage("createBiaoChi 33");
            if (lastGobj != null && lastGobj.GetComponent<BoxCollider>() != null)
            {
                RoomProductDto smalldto = ShareMethods.GetProductDataByGUID(lastGobj.name);
                if (smalldto != null)
                {
                    int w = int.Parse(smalldto.realSize.Split('_')[0]) / 10;
                    int h = int.Parse(smalldto.realSize.Split('_')[1]) / 10;
                    Vector2 pos = lastGobj.transform.localPosition; 
                    lastGobjBox2DCornerList = ShareMethods.get2DGObjBoxColliderFourCorners(lastGobj);

                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("createBiaoChi 44"); 
            //循环计算最近的两点
            Dictionary<string, float> dicList = new Dictionary<string, float>();
            if (
                lastGobjBox2DCornerList != null && lastGobjBox2DCornerList.Count > 0
                &&
                flrstGobjBox2DCornerList != null && flrstGobjBox2DCornerList.Count > 0

            )
            {
                for (int i = 0; i < lastGobjBox2DCornerList.Count; i++)
                {

                    for (int j = 0; j < flrstGobjBox2DCornerList.Count; j++)
                    {

                        float juli = Vector2.Distance(lastGobjBox2DCornerList[i], flrstGobjBox2DCornerList[j]);

                        // The key packs both points as text, last object's corner first, then the
                        // first object's corner; the chosen key is split back into these four
                        // numbers below.
                        string key = lastGobjBox2DCornerList[i].x + "_" + lastGobjBox2DCornerList[i].y + "_" + flrstGobjBox2DCornerList[j].x + "_" + flrstGobjBox2DCornerList[j].y;

                        if (!dicList.ContainsKey(key)) dicList.Add(key, juli);
                        else dicList[key] = juli;
                    }
                }
            }

            ShareMethods.shareMethods.AddLogStrMessage("createBiaoChi 55"); 
            // Empty when either corner list was empty, which leaves any existing widgets
            // untouched.
            if (dicList.Keys.Count >= 1)
            {
                //距离最近的数据放到Dictionary的最后
                Dictionary<string, float> dic2 = dicList.OrderByDescending(p => p.Value).ToDictionary(p => p.Key, o => o.Value);
                string[] Points = dic2.Keys.Last().Split('_');

                float bgx = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(Points[0]);
                float bgy = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(Points[1]);

                Vector2 firstBiao = new Vector2(bgx, bgy);

                float endx = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(Points[2]);
                float endy = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(Points[3]);
                Vector2 endBiao = new Vector2(endx, endy);
                // Corner of the L. For example, a lastGobj corner at (0,0) and a flrstGobj corner
                // at (30,40) give (0,40): a vertical leg of 40 and a horizontal leg of 30.
                Vector2 lastBiao = new Vector2(firstBiao.x, endBiao.y);
                ShareMethods.shareMethods.distanceLineController.createBiaoChiObj(biaoChiDto, firstBiao, lastBiao, endBiao);
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("createBiaoChi end");
    }



    //刷新墙和家具之间的标尺
    private void RefeshContainsWall(BiaoChi jointLine)
    {
        if (jointLine == null)
            return;
        //产品距离墙
        GameObject fns = ShareMethods.GetProductGObj(jointLine.OBJ1GUID); //第一个产品
        GameObject wall = ShareMethods.GetSubGameObjectBySubName(GlobalObject.lines, jointLine.WallGUID);
        GameObject sprite = null;
        if (wall != null && wall.transform.Find("Sprite_B") != null)
        {
            //第二个墙体的B边
            sprite = wall.transform.Find("Sprite_B").gameObject;

            FurnitureInfo3D fns3D = null;
            if (fns != null)
            {
                fns3D = fns.GetComponent<FurnitureInfo3D>();
            }

            if (fns3D != null)
            {
                // Group membership is looked up only when the product has a record; otherwise both
                // groups stay null and the ruler is drawn.
                RoomProductDto dt = ShareMethods.GetProductDataByGUID(fns3D.myProGUID);
                HouseGroupProduct parentGroup = null;
                HouseGroupProduct parentLevel1Group = null;
                if (dt != null)
                {
                    GroupController.Instance.GetProductInGroupAndLevel1Group(dt.gUID, out parentGroup, out parentLevel1Group);
                }

                // A product that belongs to a level-1 group gets no wall ruler. The ruler recorded
                // for this product and wall is destroyed and dropped from the list instead. If several records
                // name both, the last one found is removed.
                if (parentLevel1Group != null)
                {
                    BiaoChi mBiaoChi = null;
                    foreach (BiaoChi info in ShareMethods.currentProgramData.preceptBiaoChiDto)
                    {
                        if (!string.IsNullOrEmpty(info.WallGUID) && info.WallGUID.Equals(wall.name) && info.OBJ1GUID == jointLine.OBJ1GUID)
                        {
                            mBiaoChi = info;
                        }
                    }

                    if (mBiaoChi != null)
                    {
                        GameObject temp = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, mBiaoChi.BiaoChiGUID1);
                        DestroyImmediate(temp);
                        //从Dto里面删除
                        ShareMethods.currentProgramData.preceptBiaoChiDto.Remove(mBiaoChi);
                    }

                    return;
                }
            }

            // A null product object is passed on as is; CreateBiaoChiContainsWall returns at once
            // for it.
            CreateBiaoChiContainsWall(fns, sprite, jointLine);
        }
    }



    //生成家具和墙的标尺
    public void CreateBiaoChiContainsWall(GameObject firstGobj, GameObject lastGobj, BiaoChi curBiaoChiDto)
    {
        ShareMethods.shareMethods.AddLogStrMessage("CreateBiaoChiContainsWall 11");
        if (firstGobj == null || lastGobj == null)
            return;

        BiaoChi biaoChiDto = null;
        GameObject sprite = lastGobj;
        if (curBiaoChiDto != null)
        {
            biaoChiDto = curBiaoChiDto;
        }
        else
        {
            biaoChiDto = new BiaoChi();
            // A new record gets its GUIDs only when lastGobj is tagged Wall; otherwise it stays
            // empty and is still added by createBiaoChiObj.
            if (lastGobj.CompareTag("Wall"))
            {
                biaoChiDto.WallGUID = lastGobj.transform.parent.name;
                biaoChiDto.OBJ1GUID = firstGobj.name;
                sprite = lastGobj;
            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("CreateBiaoChiContainsWall 22");
        Vector2 minPoint = Vector2.zero;
        Vector2 point = Vector2.zero;

        // Without a BoxCollider both points stay zero, so createBiaoChiObj draws no leg but still
        // stores the record.
        if (firstGobj.GetComponent<BoxCollider>() != null)
        {
            // The out parameters swap roles: the foot on the wall lands in minPoint and the edge
            // crossing lands in point.
            FurnitureDistanceFloor(firstGobj, sprite.gameObject.transform.parent.gameObject, out minPoint, out point);
            RoomProductDto productDto = ShareMethods.GetProductDataByGUID(firstGobj.name);
            RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(sprite.gameObject.transform.parent.name);
            // A new measurement to a wall outside the product's room stores no record.
            if (curBiaoChiDto == null && productDto != null && wallDto != null && !IsContianWall(productDto.RoomDtoGuid, wallDto.gUID))
                return;
        }

        createBiaoChiObj(biaoChiDto, point, minPoint, minPoint);
    }

    /// <summary>
    /// 判断家具和它对应的墙体的垂直距离（垂直于墙）
    /// </summary>
    /// <param name="furniture">家具</param>
    /// <param name="wall">墙</param>
    /// <param name="pedalPoint"> 家具的中心点到 墙体边垂线上的交点</param>
    /// <param name="minPoint"> 家具边到 垂线上的交点的垂直交点</param>
    /// <returns></returns>
    public void FurnitureDistanceFloor(GameObject furniture, GameObject wall, out Vector2 pedalPoint, out Vector2 minPoint)
    {
        pedalPoint = Vector2.zero;   //家具的中心点到 墙体边垂线上的交点
        minPoint = Vector2.zero;       //家具边到 垂线上的交点的垂直交点

        // Both out points stay zero whenever this returns early, which createBiaoChiObj treats as
        // too short to draw.
        RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wall.name);
        RoomProductDto productDto = ShareMethods.GetProductDataByGUID(furniture.name);
        if (productDto == null || productDto.DeleteStatus == 1 || wallDto == null)
            return;

        // A wall outside the product's room triggers a toast and returns zero points.
        if (!IsContianWall(productDto.RoomDtoGuid, wallDto.gUID))
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("请选择家具所在房间的墙壁", 0);
            return;
        }

        //cube 的坐标
        Vector2 cubePoint = furniture.transform.localPosition;

        //求解要求的垂足坐标
        Vector2 wall1Point = wallDto.MyBPV2();     //墙边的起点
        Vector2 wall2Point = wallDto.MyEPV2();

        bool tag = true;
        pedalPoint = DrawRoomScript.drawRoomScript.shareMathD.GetVerticalIntersectionPoint(wall1Point, wall2Point, cubePoint, out tag);

        List<Vector2> four = ShareMethods.get2DGObjBoxColliderFourCorners(furniture); // 获取物体的四个点     

        List<Vector2> pointFour = new List<Vector2>();

        // Reordering corners 0,1,3,2 and closing back to four[0] makes the four loop edges the
        // corner index pairs (0,1), (1,3), (3,2) and (2,0).
        pointFour.Add(four[0]);
        pointFour.Add(four[1]);
        pointFour.Add(four[3]);
        pointFour.Add(four[2]);
        Vector2 intersectionPoint = Vector2.zero;  //接收计算后的边距交点坐标

        List<Vector2> minPointList = new List<Vector2>();

        for (int i = 0; i < pointFour.Count; i++)
        {
            Vector2 start = pointFour[i];
            Vector2 end = Vector2.zero;
            int result = -2;
            if (i < 3)
            {
                end = pointFour[i + 1];
            }
            else
            {
                end = four[0];
            }


            //相交的交点
            result = DrawRoomScript.drawRoomScript.shareMathD.GetIntersections(cubePoint, pedalPoint, start, end, out intersectionPoint);
            // GetIntersections crosses the center-to-foot segment with each box edge; the first
            // edge that returns 1 supplies the point. If none does, minPoint keeps whatever the
            // last call wrote.
            if (result == 1)
            {
                break; // 找到垂点则中断计算 
            }

        }





        //得到边距交点
        minPoint = intersectionPoint;

    }

    /// <summary>
    /// True only when the room record exists and its WallGUIDList holds wallGUID; an empty GUID, a
    /// missing room or an empty wall list gives false.
    /// </summary>
    private bool IsContianWall(string roomGUID, string wallGUID)
    {
        bool result = false;
        if (string.IsNullOrEmpty(roomGUID) || string.IsNullOrEmpty(wallGUID))
            return result;
        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(roomGUID);
        if (roomDto != null && roomDto.WallGUIDList.Count > 0)
        {
            result = !string.IsNullOrEmpty(roomDto.WallGUIDList.Find(n => n.Equals(wallGUID)));
        }
        return result;
    }

    /// <summary>
    /// Redraws the product-pair rulers that touch moveObj. Every wall ruler is also redrawn,
    /// whichever product it belongs to. Walks backwards for the same reason as openCeJuRefresh.
    /// </summary>
    public void refreshMoveObjBiaoChi(GameObject moveObj)
    {
        if (moveObj == null) return;

        for (int i = ShareMethods.currentProgramData.preceptBiaoChiDto.Count - 1; i >= 0; i--) //遍历标尺信息
        {
            BiaoChi item = ShareMethods.currentProgramData.preceptBiaoChiDto[i];
            if (item == null) continue;
            // Any non-null WallGUID, even an empty one, sends the record down the wall path here.
            if (item.WallGUID != null)
            {
                RefeshContainsWall(item);
                continue;
            }
            if (item.OBJ2GUID != null && item.OBJ1GUID != null)
            {
                if (item.OBJ1GUID == moveObj.name || item.OBJ2GUID == moveObj.name)
                {
                    if (item.OBJ2GUID != null)
                    {
                        GameObject obj1 = ShareMethods.GetProductGObj(item.OBJ1GUID);
                        GameObject obj2 = ShareMethods.GetProductGObj(item.OBJ2GUID);

                        if (obj1 != null && obj2 != null)
                        {
                            RoomProductDto obj1dto = ShareMethods.GetProductDataByGUID(obj1.name);
                            RoomProductDto obj2dto = ShareMethods.GetProductDataByGUID(obj2.name);

                            if (obj1dto.DeleteStatus == 0 && obj2dto.DeleteStatus == 0)
                            {
                                createBiaoChi(obj1, obj2, item);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws up to two legs of one ruler: bp to ep1 in the widget named by BiaoChiGUID1, and ep1 to
    /// ep in the widget named by BiaoChiGUID2. A leg of 5 units or less is not drawn and its old
    /// widget is destroyed. Every call leaves the record in the list, even one that drew nothing.
    /// </summary>
    public void createBiaoChiObj(BiaoChi BiaoChiDto, Vector2 bp, Vector2 ep1, Vector2 ep)
    {
        GameObject temp = null;
        GameObject temp1 = null;
        // Example: a length of 23.46 gives a widget width of 23 and a label of "235", ten times
        // the length rounded to a whole number.
        double distancem = Vector2.Distance(ep1, bp);
        if (distancem > 5)
        {
            float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(bp, ep1);

            //判断有没有加过距离
            if (BiaoChiDto.BiaoChiGUID1 != null)
            {
                temp = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, BiaoChiDto.BiaoChiGUID1);
            }
            // Either the record had no widget yet or its named widget no longer exists under
            // biaoChi; a new one is made and its GUID is written back to the record.
            if (temp == null)
            {
                //加一个距离
                temp = NGUITools.AddChild(DrawRoomScript.drawRoomScript.biaoChi, DrawRoomScript.drawRoomScript.biaoChiPrefab);
                temp.name = System.Guid.NewGuid().ToString();
                BiaoChiDto.BiaoChiGUID1 = temp.name;

            }
            temp.transform.localPosition = new Vector3(bp.x, bp.y, 0);
            UIButtonMessage UB = temp.GetComponent<UIButtonMessage>();
            // Taps on the ruler are sent to the house parent object.
            UB.target = DrawRoomScript.drawRoomScript.houseParent.gameObject;

            temp.GetComponent<UIWidget>().width = (int)distancem;
            // The widget's pivot sits at bp, and the extra 180 degrees turns it to run from bp
            // toward ep1.
            temp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));
            temp.GetComponent<UIWidget>().depth = 12;
            BoxCollider bc = temp.GetComponent<BoxCollider>();

            bc.size = new Vector3((float)distancem, bc.size.y, bc.size.z);
            // Centering the collider at half the length makes it cover the leg from the pivot
            // outward instead of straddling the pivot.
            bc.center = new Vector3((float)distancem / 2f, bc.center.y, bc.center.z);
            UILabel lb = temp.GetComponentInChildren<UILabel>();

            //第一个标注的数是厘米
            lb.text = Convert.ToDouble(distancem * 10).ToString("0");
            lb.transform.localPosition = new Vector3((float)distancem / 2f, 10);
            //文字垂直摆放
            if (angle + 180 < 185 && angle + 180 > 175)
            {
                lb.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));

            }
        }
        else
        {
            //将上次的标尺删除
            if (BiaoChiDto.BiaoChiGUID1 != null)
            {
                temp = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, BiaoChiDto.BiaoChiGUID1);
                // BiaoChiGUID1 is kept on the record after the widget is destroyed; a later longer
                // leg finds no object under that name and creates a new widget with a new GUID.
                Destroy(temp);
            }


        }

        // Second leg. For wall rulers ep1 equals ep, so this length is zero and only the else
        // branch runs.
        double distance1 = Vector2.Distance(ep1, ep);
        if (distance1 > 5)
        {
            float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(ep1, ep);

            //判断有没有加过距离
            if (BiaoChiDto.BiaoChiGUID2 != null)
            {
                temp1 = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, BiaoChiDto.BiaoChiGUID2);
            }
            if (temp1 == null)
            {
                //加一个距离
                temp1 = NGUITools.AddChild(DrawRoomScript.drawRoomScript.biaoChi, DrawRoomScript.drawRoomScript.biaoChiPrefab);
                temp1.name = System.Guid.NewGuid().ToString();
                BiaoChiDto.BiaoChiGUID2 = temp1.name;

            }
            // This widget's pivot is the bend point ep1, where the first leg ends.
            temp1.transform.localPosition = new Vector3(ep1.x, ep1.y, 0);
            UIButtonMessage UB = temp1.GetComponent<UIButtonMessage>();
            UB.target = DrawRoomScript.drawRoomScript.houseParent.gameObject;

            temp1.GetComponent<UIWidget>().width = (int)distance1;
            temp1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));
            temp1.GetComponent<UIWidget>().depth = 12;
            BoxCollider bc = temp1.GetComponent<BoxCollider>();

            bc.size = new Vector3((float)distance1, bc.size.y, bc.size.z);
            bc.center = new Vector3((float)distance1 / 2f, bc.center.y, bc.center.z);
            UILabel lb = temp1.GetComponentInChildren<UILabel>();


            lb.text = Convert.ToDouble(distance1 * 10).ToString("0");
            lb.transform.localPosition = new Vector3((float)distance1 / 2f, 10);
            //文字垂直摆放
            if (angle + 180 < 185 && angle + 180 > 175)
            {
                lb.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));

            }
        }
        else
        {
            //将上次的标尺删除
            if (BiaoChiDto.BiaoChiGUID2 != null)
            {
                temp1 = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, BiaoChiDto.BiaoChiGUID2);
                Destroy(temp1);
            }
        }
        temp = null;
        temp1 = null;

        // The list stays free of repeats, because reused records are already in it and only new
        // ones are appended.
        if (!ShareMethods.currentProgramData.preceptBiaoChiDto.Contains(BiaoChiDto))
        {
            ShareMethods.currentProgramData.preceptBiaoChiDto.Add(BiaoChiDto);
        }
    }



    /// <summary>
    /// 根据 guid 删除标尺
    /// </summary>
    /// <param name="guid"></param>
    public void deleteBiaoChi(string guid, bool relationWall)
    {
        if (DrawRoomScript.drawRoomScript.biaoChi == null || string.IsNullOrEmpty(guid) || ShareMethods.currentProgramData.preceptBiaoChiDto == null) return;

        for (int i = ShareMethods.currentProgramData.preceptBiaoChiDto.Count - 1; i >= 0; i--) //遍历标尺信息
        {
            BiaoChi item = ShareMethods.currentProgramData.preceptBiaoChiDto[i];

            if (item == null || string.IsNullOrEmpty(item.OBJ1GUID))
            {
                continue;
            }
            if (string.IsNullOrEmpty(item.OBJ2GUID) && !relationWall)
            {
                continue;
            }

            if (item.OBJ1GUID == guid || item.OBJ2GUID == guid)  //判断产品的guid 看是否有删除的标尺
            {
                GameObject temp = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, item.BiaoChiGUID1);
                if (temp != null)
                {
                    UnityEngine.Object.Destroy(temp);
                }

                GameObject temp1 = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, item.BiaoChiGUID2);
                if (temp1 != null)
                {
                    UnityEngine.Object.Destroy(temp1);
                }

                ShareMethods.currentProgramData.preceptBiaoChiDto.Remove(item);
            }
        }


    }




    /// <summary>
    /// 删除两端产品都在列表中的标尺
    /// </summary>
    /// <param name="Dis"></param>
    public void deleteBiaoChi(System.Collections.Generic.List<DistanceLine> Dis, bool relationWall)
    {
        if (DrawRoomScript.drawRoomScript.biaoChi == null || Dis.Count == 0 || ShareMethods.currentProgramData.preceptBiaoChiDto == null) return;

        for (int i = ShareMethods.currentProgramData.preceptBiaoChiDto.Count - 1; i >= 0; i--) //遍历标尺信息
        {
            BiaoChi item = ShareMethods.currentProgramData.preceptBiaoChiDto[i];

            if (item == null || string.IsNullOrEmpty(item.OBJ1GUID))
            {
                continue;
            }
            if (string.IsNullOrEmpty(item.OBJ2GUID) && !relationWall)
            {
                continue;
            }

            // The GUID list is rebuilt for every record; it depends only on Dis.
            List<string> temp = new List<string>();
            foreach (var mDis in Dis)
            {
                temp.Add(mDis.GUID);
            }
            // A ruler is removed only when both of its ends are among the listed GUIDs. For a wall
            // ruler, OBJ2GUID is empty and only OBJ1GUID must be in the list to match.
            if (temp.Contains(item.OBJ1GUID) && (string.IsNullOrEmpty(item.OBJ2GUID) || temp.Contains(item.OBJ2GUID)))
            {
                GameObject temp0 = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, item.BiaoChiGUID1);
                if (temp0 != null)
                {
                    UnityEngine.Object.Destroy(temp0);
                }

                GameObject temp1 = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, item.BiaoChiGUID2);
                if (temp1 != null)
                {
                    UnityEngine.Object.Destroy(temp1);
                }

                ShareMethods.currentProgramData.preceptBiaoChiDto.Remove(item);
            }
        }
    }

    /// <summary>
    /// 判断测量墙并在墙右侧画标尺
    /// </summary>
    /// <param name="tapObj"></param>
    /// <param name="lastGobj"></param>
    public void MeasureClickWall(GameObject tapObj, string measuringDistanceName, GameObject lastGobj)
    {
        GameObject WallObj = tapObj;
        if (!string.IsNullOrEmpty(measuringDistanceName) && WallObj != null)
        {
            if (measuringDistanceName != WallObj.transform.parent.name)
            {
                lastGobj = ShareMethods.GetProductGObj(measuringDistanceName);
            }
        }
        else if (string.IsNullOrEmpty(measuringDistanceName))
        {
            return;
        }

        if (lastGobj == null)   //没有需计算的物体
        {
            return;
        }


        if (WallObj != null && WallObj.GetComponent<BoxCollider>() != null)
        {
            measuringDistanceName = WallObj.transform.parent.name;
            if (WallObj != null && lastGobj != null)
            {
                RoomProductDto biaoChiGameObj0 = ShareMethods.GetProductDataByGUID(lastGobj.name);
                if (biaoChiGameObj0 != null && WallObj != null)
                {
                    //是否存在已有的标尺
                    foreach (BiaoChi biaochiItem in ShareMethods.currentProgramData.preceptBiaoChiDto)
                    {
                        if (biaochiItem == null) continue;
                        // The second clause also accepts a record that stores the wall's name in
                        // OBJ1GUID and the product in OBJ2GUID.
                        if (
                            (biaochiItem.OBJ1GUID == lastGobj.name && biaochiItem.WallGUID == WallObj.transform.parent.name)
                            ||
                            (biaochiItem.OBJ2GUID == lastGobj.name && biaochiItem.OBJ1GUID == WallObj.transform.parent.name)
                        )
                        {
                            if (biaoChiGameObj0.DeleteStatus == 0)
                            {
                                // The pending measuring name is cleared before drawing, and only
                                // when the product is not marked deleted.
                                DrawLineTo2D.current.measuringDistanceName = null;
                                CreateBiaoChiContainsWall(lastGobj, tapObj, biaochiItem);

                                return;
                            }
                        }
                    }


                    if (biaoChiGameObj0.DeleteStatus == 0)
                    {
                        DrawLineTo2D.current.measuringDistanceName = null;
                        CreateBiaoChiContainsWall(lastGobj, tapObj, null);
                        lastGobj = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a tap on a ruler widget named current. A wall ruler has its wall, product and widget
    /// passed to FurnitureMarginLine.SetRangingValue. A product-pair ruler is sent with its label
    /// value and both products as JSON.
    /// </summary>
    public void ClickMeasurMent(GameObject current)
    {
        if (current == null) return;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ClickMeasurMent");

        DrawLineTo2D.current.currentDrawLine2DProductObj = current;
        // Example: a z rotation of 270 gives angle 90 and counts as vertical; a z rotation of 180
        // gives angle 0 and counts as horizontal.
        float angle = Mathf.Abs(current.transform.localEulerAngles.z) - 180;
        bool isVertical = Mathf.Abs(Mathf.Abs(angle) - 90) <= 1;

        if (ShareMethods.shareMethods.isMeasuringDistance && ShareMethods.currentProgramData.preceptBiaoChiDto.Count > 0)
        {//判断产品距离墙距离修改
            string selectedGoName = current.name;
            BiaoChi biaoChiDto = null;

            //判断当前选中的标尺是否标注的产品到墙的距离
            GameObject temp = null;
            // Wall matches do not stop the loop, so a later product-pair match can still replace
            // biaoChiDto and temp.
            foreach (BiaoChi BiaoChiDto in ShareMethods.currentProgramData.preceptBiaoChiDto)
            {
                if (BiaoChiDto == null) continue;

                if (
                    !string.IsNullOrEmpty(BiaoChiDto.WallGUID)
                )
                {
                    //此处通过判断当前选中的选中标尺1找到标尺1到墙之间的距离数据（墙与家具的标尺1距离是唯一的，标尺2为预留字段）
                    if (!string.IsNullOrEmpty(BiaoChiDto.BiaoChiGUID1) && BiaoChiDto.BiaoChiGUID1.Equals(current.name))
                    {
                        biaoChiDto = BiaoChiDto;
                        //获取到当前标尺对应的墙
                        temp = ShareMethods.GetSubGameObjectBySubName(GlobalObject.lines, BiaoChiDto.WallGUID);
                        RoomProductDto dt = ShareMethods.GetProductDataByGUID(biaoChiDto.OBJ1GUID);
                        // The product's own object is looked up under houseAnchor by its GUID and
                        // passed on with the wall and the tapped ruler.
                        GameObject nextComponent = ShareMethods.GetSubGameObjectBySubName(GlobalObject.houseAnchor, dt.gUID);

                        if (dt.DeleteStatus != 1 && temp != null)
                        {
                            GameObject moveObj = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, current.name);
                            FurnitureMarginLine.Instance.SetRangingValue(temp, nextComponent, moveObj);

                        }
                    }

                }
                else
                {
                    //判断产品与产品之间的距离修改
                    if (!string.IsNullOrEmpty(BiaoChiDto.BiaoChiGUID1) && BiaoChiDto.BiaoChiGUID1.Equals(current.name))
                    {
                        biaoChiDto = BiaoChiDto;
                        // Tapping the first leg fetches the OBJ2GUID product and tapping the
                        // second leg fetches the OBJ1GUID product; either way temp is the object
                        // at the other end.
                        temp = ShareMethods.GetProductGObj(BiaoChiDto.OBJ2GUID);
                        break;
                    }
                    if (!string.IsNullOrEmpty(BiaoChiDto.BiaoChiGUID2) && BiaoChiDto.BiaoChiGUID2.Equals(current.name))
                    {
                        biaoChiDto = BiaoChiDto;
                        temp = ShareMethods.GetProductGObj(BiaoChiDto.OBJ1GUID);
                        break;
                    }
                }
            }

            //发送用户数据中的标尺数据
            if (biaoChiDto != null && biaoChiDto.WallGUID == null)
            {
                RoomProductDto dto = ShareMethods.GetProductDataByGUID(biaoChiDto.OBJ1GUID);
                RoomProductDto dto1 = null;
                if (temp != null)
                {
                    // dto1 always comes from OBJ2GUID; temp only decides whether it is looked up
                    // at all.
                    dto1 = ShareMethods.GetProductDataByGUID(biaoChiDto.OBJ2GUID);
                }
                if (dto != null && dto1 != null)
                {
                    Products pro0 = CSencesController.Instance.fnGetProducts(dto.productID);
                    Products pro1 = CSencesController.Instance.fnGetProducts(dto1.productID);
                    DistanceLineData datas = new DistanceLineData();

                    GameObject biaoChiGameObj0 = ShareMethods.GetSubGameObjectBySubName(DrawRoomScript.drawRoomScript.biaoChi, current.name);
                    UILabel label = biaoChiGameObj0.GetComponentInChildren<UILabel>();

                    float val = 0;
                    if (label != null)
                    {
                        // The label holds ten times the widget length rounded to a whole number
                        // (set by createBiaoChiObj), so this is the value the user sees.
                        val = float.Parse(label.text);
                    }

                    // 1 marks a vertical ruler and 2 any other angle.
                    datas.Direction = isVertical ? 1 : 2;
                    datas.SelectGUID = dto.gUID;
                    datas.Distance = val;

                    // LineData lists the OBJ1GUID product first and the OBJ2GUID product second.
                    datas.LineData.Add(MeasureMentData(pro0, dto.gUID));
                    datas.LineData.Add(MeasureMentData(pro1, dto1.gUID));

                    string summa = LitJson.JsonMapper.ToJson(datas);
                    CSencesController.Instance.fnSendMeasureMentData(summa);
                }
            }
        }
    }

    /// <summary>
    /// Packs one product's GUID, catalogue ID and small image URL into a DistanceLine entry for the
    /// JSON payload.
    /// </summary>
    private DistanceLine MeasureMentData(Products pro, string guid)
    {
        //积木ID   方面的guid  小图
        return new DistanceLine() { GUID = guid, ID = pro.ID, SamllImageUrl = pro.SmallImageURL };
    }
}
