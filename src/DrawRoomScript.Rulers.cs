/**       
* @file  DrawRoomScript.cs
* @brief  
* 细化画房间，包括画墙，墙洞（门窗），墙体材料，地板等功能
* @date 2018/2/23
* @version V1.0     
*/
using System;
using System.Linq;
using UnityEngine;

public partial class DrawRoomScript : MonoBehaviour
{

    /// <summary>
    /// The explicit values 0 to 2 fix the integer that each wall line choice maps to when it is
    /// stored or compared as a number.
    /// </summary>
    public enum WallMarkingLine
    {
        ExteriorWall = 0,//外墙线
        InteriorWall = 1, //内墙线    
        CenterWall = 2,   //中心线
    }

    //重绘墙体标线
    public void ReloadWallMarkingLine()
    {
        // Writes a start marker to the diagnosis log; the matching end marker is written after the
        // loop.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ReloadWallMarkingLine", false);
        foreach (RoomWallDto item in ShareMethods.currentProgramData.WallList)
        {
            // Skips null entries and soft-deleted walls (DeleteStatus 1). Walls with no displayed
            // object, or with a missing endpoint, are skipped below.
            if (item == null || item.DeleteStatus == 1) continue;
            GameObject objWall = ShareMethods.GetWallGObj(item); //寻找显示的墙体
            if (objWall == null) continue;
            RoomPointDto apoint;
            RoomPointDto bpoint;
            ShareMethods.GetWallBeginAndEndPoint(item, out apoint, out bpoint);
            if (apoint == null || bpoint == null) continue;
            double length = shareMathD.GetLineDistanceByDoubleNum(apoint.x, apoint.y, bpoint.x, bpoint.y);//获取墙长
            // Adds 180 to the line angle; the result is folded back into range just before the
            // rotation is applied.
            float wallAngle = drawRoomScript.shareMathD.anglefromLine(apoint.MyV2(), bpoint.MyV2()) + 180;
            //NGUI 标注显示
            String prefixString = String.Empty;

            GameObject wallMarking = ShareMethods.GetSubGameObjectBySubName(objWall, "Sprite_B");
            UISprite wallMarkingBG = wallMarking.transform.GetComponent<UISprite>();                  // 墙长画线的父物体
            if (wallMarkingBG != null)
            {
                if (wallMarkingBG.GetComponentInChildren<UIWidget>() != null)
                {
                    // The cast truncates, so a wall length of 350.7 gives a width of 350.
                    wallMarkingBG.GetComponentInChildren<UIWidget>().width = (int)length;
                }

                UILabel wallMarkingLabel = wallMarkingBG.GetComponentInChildren<UILabel>();                   // 显示墙长画线的文字
                if (wallMarkingLabel != null)
                {
                    // Chooses among three label forms: length and area, length only, or area only.
                    // When both flags are off, the label keeps its previous text.
                    if (drawRoomScript.IsAreaShow && drawRoomScript.IsLengthShow)
                    { 
                        // Finds the first live room whose WallGUIDList contains this wall's gUID.
                        // If none does, temp stays null and is passed on as is.
                        RoomDto temp = null;
                        foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
                        {
                            if (roomDto == null || roomDto.DeleteStatus == 1) continue;
                            if (roomDto.WallGUIDList != null && roomDto.WallGUIDList.Contains(item.gUID))
                            {
                                temp = roomDto;
                                break;
                            }

                        }

                        float WinDoorHoleAreaInWall = ShareMethods.GetWinDoorHoleAreaInWall(item);
                        // length / 100 times the room height gives the wall's area before
                        // openings. For example, length 350 and height 2.8 give 9.8; minus 1.5 of
                        // door and window openings, the label reads 8.30 m².
                        float returnWallArea = (float)(length / 100.0f) * ShareMethods.returnRoomHeight(temp);

                        String sendString = String.Format("{0:F}", returnWallArea - WinDoorHoleAreaInWall);
                        // The length is multiplied by furnitureScale and rounded to a whole number
                        // by the "0" format before "mm" is appended.
                        wallMarkingLabel.text = Convert.ToDouble(length * ShareMethods.furnitureScale).ToString("0") + "mm," + prefixString + sendString + "m²";
                    }
                    else if (!drawRoomScript.IsAreaShow && drawRoomScript.IsLengthShow)
                    {
                        wallMarkingLabel.text = Convert.ToDouble(length * ShareMethods.furnitureScale).ToString("0");
                    }
                    else if (drawRoomScript.IsAreaShow && !drawRoomScript.IsLengthShow)
                    {
                        RoomDto room = null;
                        // In this branch the room comes from the wall's own RoomDtoGuid, not from
                        // the scan of RoomList used in the branch above.
                        if (item.RoomDtoGuid != null)
                        {
                            room = ShareMethods.GetRoomDtoDataByGUID(item.RoomDtoGuid);
                        }

                        float WinDoorHoleAreaInWall = ShareMethods.GetWinDoorHoleAreaInWall(item);
                        float returnWallArea = (float)(length / 100.0f) * ShareMethods.returnRoomHeight(room);

                        String sendString = String.Format("{0:F}", returnWallArea - WinDoorHoleAreaInWall);
                        wallMarkingLabel.text = prefixString + sendString + "m²";                   
                    }


                    // With provider type 2, the label text is updated but the rotation step is
                    // skipped.
                    if (ShareMethods.currentProgramData.basicsProviderType == 2)
                    {
                        continue;
                    }

                    //继续将父物体移出来，改变角度，再放回去
                    Transform wallMarkParent = wallMarkingBG.transform.parent.transform;
                    // Unity keeps the world pose when the parent changes. So the label is moved
                    // under lines, its rotation is set relative to lines, and it is put back under
                    // its old parent still keeping that world rotation.
                    wallMarkingBG.transform.parent = GlobalObject.lines.transform;

                    // Folds the angle so the text is not drawn upside down. For example, 30 + 180
                    // = 210, which is over 180 and becomes 30; 270 + 180 = 450, which % 360 turns
                    // into 90 and leaves there.
                    wallAngle %= 360;
                    while (wallAngle > 180)
                    {
                        wallAngle = wallAngle - 180;
                    }
                    wallMarkingBG.transform.localRotation = Quaternion.Euler(0, 0, wallAngle);

                    wallMarkingBG.transform.parent = wallMarkParent;
                }
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ReloadWallMarkingLine end", false);
	}

    /// <summary>
    ///设置所有产品尺寸
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void SetAllFurnitureSize(bool isShow = true)
    {

        // Returns at once when there is no product list or it is empty.
        if (ShareMethods.currentProgramData.RoomProductDtoList == null || ShareMethods.currentProgramData.RoomProductDtoList.Count <= 0)
        {
            return;
        }
        foreach (RoomProductDto item in ShareMethods.currentProgramData.RoomProductDtoList)
        {
            if (item == null || item.DeleteStatus == 1)
            {
                continue;
            }

            GameObject productObj = ShareMethods.GetProductGObj(item.gUID);
            if (productObj != null)
            {
                FurnitureSize(productObj, isShow);
            }

        }



    }

    /// <summary>
    ///单独设置一个产品产品尺寸
    /// </summary>
    /// <param name="name">产品的guid</param>
    /// <param name="isShow">是否显示</param>
    public void SetSingleFurnitureSize(string name, GameObject gObj,bool isShow = true)
    {

        GameObject productObj = null;
        // A supplied object takes priority and replaces name with the object's name; the GUID
        // lookup is used only when gObj is null.
        if (gObj != null)
        {
            productObj = gObj;
            name = gObj.name;
        }
        else
        {
           productObj = ShareMethods.GetProductGObj(name);
        }
       

        if (productObj == null) return;
        FurnitureSize(productObj, isShow);
    }

    private void FurnitureSize(GameObject temp, bool isShow = true)
    {

        if (temp == null) return;
        FurnitureInfo3D myFurnitureInfo = null;
        myFurnitureInfo = temp.GetComponent<FurnitureInfo3D>();
        if (myFurnitureInfo != null)
        {
            UITexture curentFurnitureSprite = temp.GetComponent<UITexture>();
            UILabel leftLabel = temp.transform.Find("leftLabel").GetComponent<UILabel>();
            UILabel bottomLabel = temp.transform.Find("bottomLabel").GetComponent<UILabel>();
            // Without a UITexture the size is zero, the text and positions are left untouched, and
            // only the labels' visibility below is updated.
            Vector2 size = curentFurnitureSprite != null ? curentFurnitureSprite.localSize : Vector2.zero;

            //设置产品尺寸
            if (curentFurnitureSprite != null)
            {
                // One unit of sprite size is shown as 10. A 120 × 60 sprite reads 1200 along the
                // bottom and 600 at the side, with its labels placed at x = -70 and y = -40, 10
                // units beyond the left and bottom edges.
                leftLabel.text = String.Format("{0}", size.y * 10);
                bottomLabel.text = String.Format("{0}", size.x * 10);
                leftLabel.transform.localPosition = new Vector3(-size.x / 2 - 10, 0, 0);
                bottomLabel.transform.localPosition = new Vector3(0, -size.y / 2 - 10, 0);

            }

            bool is2DFurniture = Is2DFurniture(myFurnitureInfo.myProSort);
            // The labels are shown only when isShow is true and the product's sort is one of those
            // listed in Is2DFurniture.
            leftLabel.gameObject.SetActive(is2DFurniture && isShow);
            bottomLabel.gameObject.SetActive(is2DFurniture && isShow);
        }
    }

    private bool Is2DFurniture(ProduceSortList sort)
    {
        //大约只有为2d贴图才显示
        bool is2DFurniture = false;
        // Only these seven sorts count as 2D. Every other sort hides the size labels, whatever
        // isShow is.
        if (sort == ProduceSortList.defaultCommon ||
        sort == ProduceSortList.defaultZhuZi ||
        sort == ProduceSortList.defaultChuangID ||
        sort == ProduceSortList.defaultHuanRaoZhuo ||
        sort == ProduceSortList.defaultHuanRaoYi||
         sort == ProduceSortList.defaultChaJi||
          sort == ProduceSortList.defaultBedID
        )
        {
            is2DFurniture = true;
        }
        

        return is2DFurniture;
    }

    /// <summary>
    /// 显示长宽标注
    /// </summary>
    public void ShowLengthRulers()
    {
        // Refreshes the product size labels only. The wall labels pick up the new IsLengthShow
        // value at the next ReloadWallMarkingLine call.
        SetAllFurnitureSize();
        IsLengthShow = true;
    }

    /// <summary>
    /// 隐藏长宽标注
    /// </summary>
    public void HideLengthRulers()
    {
        SetAllFurnitureSize(false);
        IsLengthShow = false;
    }

    /// <summary>
    /// 显示面积标注
    /// </summary>
    public void ShowAreaRulers()
    {
        // The flag must be set before ReloadWallMarkingLine runs, because that method reads
        // IsAreaShow to choose the label text.
        IsAreaShow = true;
        ShowRulers();
        ReloadWallMarkingLine();
    }

    /// <summary>
    /// 隐藏面积标注
    /// </summary>
    public void HideAreaRulers()
    {
        // Clears the flag first so that the reload below drops the area from every wall label.
        IsAreaShow = false;

        ShowRulers();
        ReloadWallMarkingLine();

    }



}
