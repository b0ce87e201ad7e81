/*
 * Places a set of furniture in one room of a house layout. The constructor finds the room's data
 * and outline, and Builder then runs the layout steps in a fixed order. GetMainPro fills at most
 * one product per MainProType from the room's active products. CreateMainPro picks the longest
 * wall and one neighbouring wall, using the door position and the bed size, and
 * createChuangAndShuZhuoAndShuYi places the bed, desk, chair, headboard-wall piece and wardrobe
 * starting from the corner those walls share. Each position is found by walking along a wall with
 * Vector2.MoveTowards and then offsetting through GetStartPointExtendPointInRoom by half a
 * product's depth. Sizes come from realSize strings of the form length_width and are divided by 10
 * before use with wall coordinates, while wall lengths are multiplied by 10 before they are
 * compared with sizes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using GaiaDrawingEnginee;
using UnityEngine.UI;
using Newtonsoft.Json;

public class AIRoomChildren : AIRoomBuilderBase
{
    #region // 构造  公共方法
    /// <summary>
    /// Stores the inputs and starts mCreateDefProductGUID as an empty list. It then looks up this
    /// room's entry in the house's room list and builds curRoomPoints from the outline points of
    /// addRoomDto.
    /// </summary>
    public AIRoomChildren(HouseLayoutSolutionDto AIHouseDto, string AIRoomGUID, RoomDto addRoomDto, List<Products> allProducts, List<string> createProductIDs)
    {
        mAIHouseDto = AIHouseDto;
        mAddRoomDto = addRoomDto;
        mAllProducts = allProducts;
        mCreateProductIDs = createProductIDs;
        mCreateDefProductGUID = new List<string>();
        mAIRoomGUID = AIRoomGUID;
        
        
        // The first room whose gUID equals AIRoomGUID is taken and null entries are skipped. If no
        // room matches, mAIRoomDto is not assigned here.
        foreach (RoomDto room in mAIHouseDto.RoomList)
        {
            if (room == null || room.gUID != AIRoomGUID)
            {
                continue;
            }
            mAIRoomDto = room;
            break;
        }

        //获得外墙的路径
        curRoomPoints = new List<Vector2>();
        // Point GUIDs that resolve to nothing, or to a deleted point, are dropped. curRoomPoints
        // keeps the order of PointGUIDList but can hold fewer entries.
        foreach (string address in mAddRoomDto.PointGUIDList)
        {
            RoomPointDto point = ShareMethods.GetPointDataByGUID(address);
            if (point == null)
            {
                continue;
            }
            if (point.DeleteStatus == (int)YesOrNo.Yes)
            {
                continue;
            }
            // The point coordinates are doubles and are narrowed to float for Unity's Vector2.
            Vector2 v2 = new Vector2((float)point.x, (float)point.y);
            curRoomPoints.Add(v2);
        }
    }

    /// <summary>
    /// The wall-type map is built first because CreateMainPro and createYiGuiData index it by
    /// ZuiChangQiang, MenQiang and both LinMenQiang keys. The dictionary indexer throws
    /// KeyNotFoundException if any of these keys is absent.
    /// </summary>
    public override void Builder()
    {
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn", false);
        Dictionary<DefaultWallType, string> wallType = null;
        // Version1 selects one wall-classification rule. Every other ProviderVersion value falls
        // through to the version2 rule.
        if (ShareMethods.currentProgramData.ProviderVersion == (int)WebPositiveProgramVersion.version1)
        {
            wallType = GetDefWallTypeByHouseProviderVersion1(mAddRoomDto);
        }
        else
        {
            wallType = GetDefWallTypeByHouseProviderVersion2(mAddRoomDto);
        }
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn wallTypeDic end", false); 
        //获得布产需要的套产品
        Dictionary<MainProType, RoomProductDto> mainPro = GetMainPro();
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn mainPro end", false);  
        //布局 
        CreateMainPro(mainPro, wallType);
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn CreateMainPro end", false); 

        //地面材质
        createFloorAndCeilTex();
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn createFloorAndCeilTex end", false); 

        //顶面布局
        createDiaoDingAndDiaoDeng();
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn createDiaoDingAndDiaoDeng end", false);

        //挂画布局 窗帘布局 
        createWallPro();
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn createWallPro end", false);

        //窗连
        createChuangLianPro();
        ShareMethods.shareMethods.AddLogStrMessage("Builder Childrenn createChuangLianPro end", false);
    }
    #endregion
    //找到需要进行布局的产品
    Dictionary<MainProType, RoomProductDto> GetMainPro()
    {
        // Walks every product in the house and keeps only the active ones whose RoomDtoGuid is
        // this room. Each category test is a separate if, so one product can fill several slots;
        // for example, category 1145 matches both ErTongShuZhuo and ErTongShuYi. The ContainsKey
        // guards make the first matching product in list order win each slot, and later products
        // of the same kind are ignored.
        Dictionary<MainProType, RoomProductDto> mainPro = new Dictionary<MainProType, RoomProductDto>();
        foreach (RoomProductDto pDto in mAIHouseDto.RoomProductDtoList)
        {
            if (pDto == null)
            {
                continue;
            }
            if (pDto.DeleteStatus == (int)YesOrNo.Yes)
            {
                continue;
            }
            if (pDto.RoomDtoGuid != mAIRoomGUID)
            {
                continue;
            }
            // Category_BED and 1160 both fill the bed slot, and whichever comes first in the list
            // is used.
            if (pDto.categoryID == 1160 ||
                pDto.categoryID == (int)ProductCategoryIDList.Category_BED)
            {
                if (!mainPro.ContainsKey(MainProType.ErTongChuang))
                {
                    mainPro.Add(MainProType.ErTongChuang, pDto);
                }
            }
            if (pDto.categoryID == 1175 ||
                pDto.categoryID == 1145)
            {
                if (!mainPro.ContainsKey(MainProType.ErTongShuZhuo))
                {
                    mainPro.Add(MainProType.ErTongShuZhuo, pDto);
                }
            }
            if (pDto.categoryID == 1180 ||
                pDto.categoryID == 1115 ||
                pDto.categoryID == 1145 ||
                pDto.categoryID == 1095)
            {
                if (!mainPro.ContainsKey(MainProType.ErTongShuYi))
                {
                    mainPro.Add(MainProType.ErTongShuYi, pDto);
                }
            }
            if (pDto.categoryID == 1170 ||
                pDto.categoryID == 1025)
            {
                if (!mainPro.ContainsKey(MainProType.ErTongYiGui))
                {
                    mainPro.Add(MainProType.ErTongYiGui, pDto);
                }
            }
            if (pDto.categoryID == 1165)
            {
                if (!mainPro.ContainsKey(MainProType.ErTongChuangTouGui))
                {
                    mainPro.Add(MainProType.ErTongChuangTouGui, pDto);
                }
            }
            if (pDto.categoryID == 3175)
            {
                if (!mainPro.ContainsKey(MainProType.ErTongChuangPin))
                {
                    mainPro.Add(MainProType.ErTongChuangPin, pDto);
                }
            }
            if (pDto.categoryID == 7130 ||
                pDto.categoryID == 7125 ||
                pDto.categoryID == 7115)
            {
                if (!mainPro.ContainsKey(MainProType.ErTongChuangTouQiang))
                {
                    mainPro.Add(MainProType.ErTongChuangTouQiang, pDto);
                }
            }
        }
        // Slots with no matching product are left out of the dictionary rather than set to null.
        return mainPro;
    }
    //根据找到的套产品布局
    void CreateMainPro(Dictionary<MainProType, RoomProductDto> mainPro, Dictionary<DefaultWallType, string> wallType)
    {
        // Both wallType lookups below throw when their key is missing, so the wall map must
        // contain ZuiChangQiang and MenQiang.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro begin", false);

        string zuiChangQiangGuid = wallType[DefaultWallType.ZuiChangQiang];
        RoomWallDto zuiChangQiang = ShareMethods.GetWallDataByGUID(zuiChangQiangGuid);

        //判断墙的方向
        isclockwise = (DrawRoomScript.drawRoomScript.shareMathD.JudgeClockwise(ShareMethods.CompositionRoomOrderPointList(zuiChangQiang, mAddRoomDto)));

        // isclockwise was set just above from the room's point order starting at the longest wall.
        // It is shared state, read later when product angles are turned by 180 degrees.
        RoomPointDto zuiChangQiangStart = null;  RoomPointDto zuiChangQiangEnd = null;
        ShareMethods.GetWallBeginAndEndPoint(zuiChangQiang, out zuiChangQiangStart, out zuiChangQiangEnd);
        Vector2 zcqBPV2 = new Vector2((float)zuiChangQiangStart.x, (float)zuiChangQiangStart.y);
        Vector2 zcqEPV2 = new Vector2((float)zuiChangQiangEnd.x, (float)zuiChangQiangEnd.y);
        GaiaDrawingEnginee.GaiaWall gaiaZuiChangQiang = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(zuiChangQiangGuid);
        // Multiplying by 10 puts the wall length in the same units as realSize. For example,
        // endpoints 350 apart give 3500, which is then compared with the bed's length and width.
        float zcqLength = Vector2.Distance(zcqBPV2, zcqEPV2) * 10;

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro get mainpro size", false);
        RoomProductDto mainPro1200Bed = null;
        int chuangChang1 = 0, chuangKuang1 = 0;

        // realSize "2000_1200" gives a bed length of 2000 and a width of 1200. Without a bed both
        // values stay 0, so the checks below pass for any nonzero walls, but
        // createChuangAndShuZhuoAndShuYi then skips its whole placement block.
        if (mainPro.ContainsKey(MainProType.ErTongChuang))
        {
            mainPro1200Bed = mainPro[MainProType.ErTongChuang];
            int.TryParse(mainPro1200Bed.realSize.Split('_')[0], out chuangChang1);
            int.TryParse(mainPro1200Bed.realSize.Split('_')[1], out chuangKuang1);
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro get last and next wall", false);
        RoomWallDto theLastWall = null, theNextWall = null;
        GaiaWall theLastGaiaWall = null, theNextGaiaWall = null;

        // Neighbours come from the drawing engine's wall graph when it knows the longest wall.
        // Otherwise they come from the room's own data through ShareMethods.
        if (gaiaZuiChangQiang != null)
        {
            theLastGaiaWall = gaiaZuiChangQiang.GetLastWall();
            theNextGaiaWall = gaiaZuiChangQiang.GetNextWall();
            theLastWall = ShareMethods.GetWallDataByGUID(theLastGaiaWall.GUID);
            theNextWall = ShareMethods.GetWallDataByGUID(theNextGaiaWall.GUID);
        }
        else
        {
            theLastWall = ShareMethods.shareMethods.GetLastWall(mAddRoomDto, zuiChangQiang);
            theNextWall = ShareMethods.shareMethods.GetNextWall(mAddRoomDto, zuiChangQiang);
        }
        
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro check LastWallFarTheDoor or NextWallFarTheDoor", false);
        // Only the first active door on the door wall decides which neighbour counts as far from
        // the door, because the loop breaks after it. When the door wall has no active door, both
        // flags stay false and no main products are placed.
        bool LastWallFarTheDoor = false, NextWallFarTheDoor = false;
        RoomWallDto mengQiang = ShareMethods.GetWallDataByGUID(wallType[DefaultWallType.MenQiang]);
        RoomPointDto mqStart = null; RoomPointDto mqEnd = null;
        ShareMethods.GetWallBeginAndEndPoint(mengQiang, out mqStart, out mqEnd);
        Vector2 mqBPV2 = new Vector2((float)mqStart.x, (float)mqStart.y);
        Vector2 mqEPV2 = new Vector2((float)mqEnd.x, (float)mqEnd.y);

        foreach (RoomWallDoorDto win in mengQiang.WallDoorList)
        {
            if (win == null)
            {
                continue;
            }
            if (win.DeleteStatus == (int)YesOrNo.Yes)
            {
                continue;
            }
            // The door's position along the door wall is distanceFromStart. If the door's
            // backWallGUID names this same wall, backWallDistanceFromStart is used instead.
            float fs = (float)win.distanceFromStart;
            if (!string.IsNullOrEmpty(win.backWallGUID))
            {
                if (win.backWallGUID == mengQiang.gUID)
                {
                    fs = (float)win.backWallDistanceFromStart;
                }
            }
            // When the door point is closer to the longest wall's end point than to its start, the
            // previous wall is taken as far from the door. Otherwise, including a tie, the next
            // wall is taken.
            Vector2 mochuaPoint = Vector2.MoveTowards(mqBPV2, mqEPV2, fs);
            if (Vector2.Distance(zcqBPV2, mochuaPoint) > Vector2.Distance(zcqEPV2, mochuaPoint))
            {
                //门远侧
                //上家是门的下家
                LastWallFarTheDoor = true;
            }
            else
            {
                //下家是门的下家
                NextWallFarTheDoor = true;
            }
            break;
        }
        // The longest wall becomes the head wall when the neighbour can take the bed's width and
        // the longest wall its length. For example, 3500 > 2000 and 3000 > 1200 does this. If that
        // fails, the roles are swapped when the swapped sizes fit. If neither fits, nothing is
        // placed.
        if (LastWallFarTheDoor)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro LastWallFarTheDoor", false);
            float theLastWallLength = theLastWall.WallLength() * 10;
            //主产空间
            if (theLastWallLength > chuangKuang1 && zcqLength > chuangChang1)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro LastWallFarTheDoor 1", false);
                createChuangAndShuZhuoAndShuYi(zuiChangQiang, theLastWall, mainPro, wallType);
            }
            else if (zcqLength > chuangKuang1 && theLastWallLength > chuangChang1)
            {
                //副墙空间
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro LastWallFarTheDoor 2", false);
                createChuangAndShuZhuoAndShuYi(theLastWall, zuiChangQiang, mainPro, wallType);
            }
        }
        else if (NextWallFarTheDoor)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro NextWallFarTheDoor", false);
            float theNextWallLength = theNextWall.WallLength() * 10;

            //主产空间
            if (theNextWallLength > chuangKuang1 && zcqLength > chuangChang1)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro NextWallFarTheDoor 1", false);
                createChuangAndShuZhuoAndShuYi(zuiChangQiang, theNextWall, mainPro, wallType);
            }
            else if (zcqLength > chuangKuang1 && theNextWallLength > chuangChang1)
            {
                //副墙空间
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro NextWallFarTheDoor 2", false);
                createChuangAndShuZhuoAndShuYi(theNextWall, zuiChangQiang, mainPro, wallType);
            }
        }

    }

    /// <summary>
    /// The head wall carries the bed's length, and the side wall meets it at a shared corner; every
    /// position below is measured from that corner. Nothing is placed when either wall is null or
    /// when the bed slot is empty.
    /// </summary>
    void createChuangAndShuZhuoAndShuYi(RoomWallDto chuangTouQiang, RoomWallDto chuangShenQiang, Dictionary<MainProType, RoomProductDto> mainPro, Dictionary<DefaultWallType, string> wallType)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi begin", false);
        if (chuangTouQiang == null || chuangShenQiang == null)
        {
            return;
        }
        Vector2 ctqBPV2 = chuangTouQiang.MyBPV2(); Vector2 ctqEPV2 = chuangTouQiang.MyEPV2();
        Vector2 csqBPV2 = chuangShenQiang.MyBPV2(); Vector2 csqEPV2 = chuangShenQiang.MyEPV2();
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi get V2 end", false);

        // Both wall lengths are scaled by 10 so they can be compared directly with the realSize
        // numbers parsed below.
        float ctqLength = chuangTouQiang.WallLength() * 10;
        float csqLength = chuangShenQiang.WallLength() * 10;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi get length end", false);

        //获得套装的参数
        //1200床
        RoomProductDto mainPro1200Bed = null;
        // Each size stays 0 when its slot is empty or when its realSize part does not parse as an
        // integer.
        int chuangChang1 = 0, chuangKuang1 = 0;

        //书桌
        RoomProductDto mainProBooks = null;
        int shuZhuoChang = 0, shuZhuoKuang = 0;
        //书椅
        RoomProductDto mainProChairs = null;
        int shuYiChang = 0, shuYiKuang = 0;
        //床头墙
        RoomProductDto mainProChuangTouGui = null;
        int chuangTouGuiChang1 = 0, chuangTouGuiKuang1 = 0;

        //衣柜
        RoomProductDto mainProWardrobe = null;

        //儿童画
        RoomProductDto mainProChuangHua = null;

        if (mainPro.ContainsKey(MainProType.ErTongChuang))
        {
            mainPro1200Bed = mainPro[MainProType.ErTongChuang];
            int.TryParse(mainPro1200Bed.realSize.Split('_')[0], out chuangChang1);
            int.TryParse(mainPro1200Bed.realSize.Split('_')[1], out chuangKuang1);
        }

        if (mainPro.ContainsKey(MainProType.ErTongShuZhuo))
        {
            mainProBooks = mainPro[MainProType.ErTongShuZhuo];
            int.TryParse(mainProBooks.realSize.Split('_')[0], out shuZhuoChang);
            int.TryParse(mainProBooks.realSize.Split('_')[1], out shuZhuoKuang);
        }

        if (mainPro.ContainsKey(MainProType.ErTongShuYi))
        {
            mainProChairs = mainPro[MainProType.ErTongShuYi];
            int.TryParse(mainProChairs.realSize.Split('_')[0], out shuYiChang);
            int.TryParse(mainProChairs.realSize.Split('_')[1], out shuYiKuang);
        }

        // This variable holds the ErTongChuangTouQiang slot. Its width is added to the bed and
        // desk offsets from the wall below.
        if (mainPro.ContainsKey(MainProType.ErTongChuangTouQiang))
        {
            mainProChuangTouGui = mainPro[MainProType.ErTongChuangTouQiang];
            int.TryParse(mainProChuangTouGui.realSize.Split('_')[0], out chuangTouGuiChang1);
            int.TryParse(mainProChuangTouGui.realSize.Split('_')[1], out chuangTouGuiKuang1);
        }

        // The wardrobe and the decorative item need no sizes here. The wardrobe parses its own
        // size in createYiGuiData.
        if (mainPro.ContainsKey(MainProType.ErTongYiGui))
        {
            mainProWardrobe = mainPro[MainProType.ErTongYiGui];
        }

        if (mainPro.ContainsKey(MainProType.ErTongChuangPin))
        {
            mainProChuangHua = mainPro[MainProType.ErTongChuangPin];
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi get def end", false);
        // The bed slot gates everything after it in this method, including the desk, chair,
        // headboard-wall piece and wardrobe.
        if (mainPro1200Bed != null)
        {
            //估算房间的空间是否足够
            bool shuZhuoIsOnChuangTouQiang = true;
            // Both points stay at Vector2.zero, and mainProIsTrue stays false, when no branch
            // below sets them. The desk and chair are placed only when mainProIsTrue becomes true.
            Vector2 chuangAddPoint = Vector2.zero, shuZhuoAddPoint = Vector2.zero;
            bool mainProIsTrue = false;
            //用床头墙与床身墙共点的墙计算点位放置产品
            if (chuangTouQiang.BeginPointGUID == chuangShenQiang.BeginPointGUID ||
                chuangTouQiang.BeginPointGUID == chuangShenQiang.EndPointGUID)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi create BeginPointGUID", false);

                // The bed's centre is half its length from the corner, using integer division. For
                // example, 2000 / 10 / 2 = 100, while 1205 gives 120 / 2 = 60 because the
                // remainder is dropped.
                chuangAddPoint = Vector2.MoveTowards(ctqBPV2, ctqEPV2, chuangChang1 / 10 / 2);
                // The desk goes next to the bed on the head wall when both lengths fit. For
                // example, a bed of 2000 and a desk of 1000 on a 3500 wall place the desk centre
                // at 200 + 50 = 250 from the corner.
                if (ctqLength >= chuangChang1 + shuZhuoChang)
                {
                    shuZhuoAddPoint = Vector2.MoveTowards(ctqBPV2, ctqEPV2, chuangChang1 / 10 + shuZhuoChang / 10 / 2);
                    mainProIsTrue = true;
                }
                else if (csqLength >= chuangKuang1 + chuangChang1)
                {
                    // Otherwise the desk moves to the side wall, just past the bed's width from
                    // the corner. The fit check here uses the bed's width plus its length, not the
                    // desk's size.
                    shuZhuoIsOnChuangTouQiang = false;
                    mainProIsTrue = true;
                    // The side wall is walked from whichever of its ends is the shared corner, so
                    // MoveTowards runs away from the bed.
                    if (chuangTouQiang.BeginPointGUID == chuangShenQiang.BeginPointGUID)
                    {
                        shuZhuoAddPoint = Vector2.MoveTowards(csqBPV2, csqEPV2, chuangKuang1 / 10 + shuZhuoChang / 10 / 2);
                    }
                    else if (chuangTouQiang.BeginPointGUID == chuangShenQiang.EndPointGUID)
                    {
                        shuZhuoAddPoint = Vector2.MoveTowards(csqEPV2, csqBPV2, chuangKuang1 / 10 + shuZhuoChang / 10 / 2);
                    }
                }
            }
            else if (chuangTouQiang.EndPointGUID == chuangShenQiang.BeginPointGUID ||
                chuangTouQiang.EndPointGUID == chuangShenQiang.EndPointGUID)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi create EndPointGUID", false);
                // This mirrors the begin-point case, with distances along the head wall measured
                // from its end point.
                chuangAddPoint = Vector2.MoveTowards(ctqEPV2, ctqBPV2, chuangChang1 / 10 / 2);
                if (ctqLength >= chuangChang1 + shuZhuoChang)
                {
                    shuZhuoAddPoint = Vector2.MoveTowards(ctqEPV2, ctqBPV2, chuangChang1 / 10 + shuZhuoChang / 10 / 2);
                    mainProIsTrue = true;
                }
                else if (csqLength >= chuangKuang1 + chuangChang1)
                {
                    shuZhuoIsOnChuangTouQiang = false;
                    mainProIsTrue = true;
                    // The side wall is again walked from the end that touches the head wall.
                    if (chuangTouQiang.EndPointGUID == chuangShenQiang.BeginPointGUID)
                    {
                        shuZhuoAddPoint = Vector2.MoveTowards(csqBPV2, csqEPV2, chuangKuang1 / 10 + shuZhuoChang / 10 / 2);
                    }
                    else if (chuangTouQiang.EndPointGUID == chuangShenQiang.EndPointGUID)
                    {
                        shuZhuoAddPoint = Vector2.MoveTowards(csqEPV2, csqBPV2, chuangKuang1 / 10 + shuZhuoChang / 10 / 2);
                    }
                }

            }
            // The chair starts from the same wall point as the desk. Only its offset from the wall
            // differs, which is set below.
            Vector2 shuyiAddPoint = new Vector2(shuZhuoAddPoint.x, shuZhuoAddPoint.y);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi chuangAddPoint = " + chuangAddPoint + " shuZhuoAddPoint = " + shuZhuoAddPoint, false);

            //床离墙的偏移距离
            float chuangMoveNum = chuangKuang1 / 10 / 2;
            //书桌离墙的偏移距离
            float shuZhuoMoveNum = shuZhuoKuang / 10 / 2;
            //如果有床头墙
            if (mainProChuangTouGui != null)
            {
                // A headboard-wall piece pushes both the bed and the desk out by half its depth. A
                // bed width of 1200 with a piece depth of 100 gives 60 + 5 = 65.
                chuangMoveNum += chuangTouGuiKuang1 / 10 / 2;
                shuZhuoMoveNum += chuangTouGuiKuang1 / 10 / 2;
            }
            //1200床的墙与床头夹角
            float chuangTouQiangAngel = ShareMethods.GetWallAngle(chuangTouQiang, null);
            //1200床的墙与床身夹角
            float chuangShenQiangAngel = ShareMethods.GetWallAngle(chuangShenQiang, null);
            // The winding decides which of the two wall angles is turned by 180 degrees. Products
            // along each wall then use the angle that results.
            if (isclockwise)
            {
                chuangTouQiangAngel += 180;
            }
            else
            {
                chuangShenQiangAngel += 180;   
            }
            
            // The bed is placed whenever the bed slot exists, even when the desk cannot be placed.
            createChuangData(mainPro1200Bed, chuangTouQiangAngel, chuangAddPoint, ctqBPV2, chuangMoveNum, mainProChuangHua);

            //书桌 and 书椅
            if (mainProBooks != null && mainProIsTrue)
            {
                createShuZhuoData(mainProBooks, shuZhuoIsOnChuangTouQiang, shuZhuoAddPoint, ctqBPV2, csqBPV2, shuZhuoMoveNum, chuangTouQiangAngel, chuangShenQiangAngel);
                if (mainProChairs != null)
                {
                    // The chair sits past the desk. For example, a desk depth of 600 and a chair
                    // depth of 500, with no headboard piece, give 30 + 30 + 50 = 110 from the
                    // wall.
                    float shuyiMoveNum = shuZhuoMoveNum + shuZhuoKuang / 10 / 2 + shuYiKuang / 10;
                    createShuyiData(mainProChairs, shuZhuoIsOnChuangTouQiang, shuyiAddPoint, ctqBPV2, csqBPV2, shuyiMoveNum, chuangTouQiangAngel, chuangShenQiangAngel);
                }
            }
            // 床头墙
            if (mainProChuangTouGui != null)
            {
                // The distance along the wall here is chuangTouGuiChang1 divided by 10, like the
                // other product sizes in this method, which are divided by 10 before moving along
                // a wall.
                Vector2 ctgAddPoint = Vector2.MoveTowards(ctqBPV2, ctqEPV2, chuangTouGuiChang1 / 10);
                // The headboard-wall piece is measured from the head wall's begin point whichever
                // corner is shared. It is then offset by half its depth.
                ctgAddPoint = GetStartPointExtendPointInRoom(ctgAddPoint, ctqBPV2, chuangTouGuiKuang1 / 10 / 2);
                CreateZaoXingQiangOrChuangLianDto(ctgAddPoint, mainProChuangTouGui, chuangTouQiang, chuangTouQiangAngel);
            }
            //衣柜
            if (mainProWardrobe != null)
            {
                // The wardrobe runs its own wall search starting from the door wall instead of
                // using the head and side walls.
                createYiGuiData(mainProWardrobe, wallType);
            }
        }
        
    }
    /// <summary>
    /// Offsets the bed point, creates the bed product and then adds the items that use that product
    /// as their anchor. The anchor items must come after the bed product exists, since they take
    /// chuangData as input.
    /// </summary>
    void createChuangData(RoomProductDto defErTongChuang, float chuangTouQiangAngel, Vector2 chuangAddPoint, Vector2 chuangTouQiangBPV2, float chuangMoveNum, RoomProductDto defChuangPinPro)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children chuang angel = " + chuangTouQiangAngel + " addP = " + chuangAddPoint + " bpv2 = " + chuangTouQiangBPV2 + " moveNum = " + chuangMoveNum, false);
        chuangAddPoint = GetStartPointExtendPointInRoom(chuangAddPoint, chuangTouQiangBPV2, chuangMoveNum);
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children chuang chuangAddPoint = " + chuangAddPoint, false);
        //创建产品
        RoomProductDto chuangData = createMainProDto(chuangAddPoint, defErTongChuang, chuangTouQiangAngel);

        //加装饰画
        if (defChuangPinPro != null)
        {
            createChuangPin(chuangData, defChuangPinPro); 
        } 

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro create bed createProductsOnTheMainProduct", false);
        //在主要快周围布产品
        createProductsOnTheMainProduct(defErTongChuang, chuangData);
        ShareMethods.shareMethods.AddLogStrMessage("children bed createProductsOnTheMainProduct end", false);
        //在主要快周围布饰品
        createMainProAroundShiPin(defErTongChuang, chuangData, 150);

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createChuangAndShuZhuoAndShuYi create chuang end", false);
    }

    /// <summary>
    /// The desk offset is measured from the begin point of the wall the desk stands on, and the
    /// desk takes that wall's angle.
    /// </summary>
    void createShuZhuoData(RoomProductDto defErTongShuZhuo, bool shuZhuoIsOnChuangTouQiang, Vector2 shuZhuoAddPoint, Vector2 chuangTouQiangBPV2, Vector2 chuangShenQiangBPV2, float shuZhuoMoveNum, float chuangTouQiangAngel, float chuangShenQiangAngel)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room createShuZhuoData begin shuZhuoIsOnChuangTouQiang = " + shuZhuoIsOnChuangTouQiang, false);
        if (shuZhuoIsOnChuangTouQiang)
        {
            shuZhuoAddPoint = GetStartPointExtendPointInRoom(shuZhuoAddPoint, chuangTouQiangBPV2, shuZhuoMoveNum);
        }
        else
        {
            shuZhuoAddPoint = GetStartPointExtendPointInRoom(shuZhuoAddPoint, chuangShenQiangBPV2, shuZhuoMoveNum);
        }

        RoomProductDto shuZhuoData = null;
        if (shuZhuoIsOnChuangTouQiang)
        {
            shuZhuoData = createMainProDto(shuZhuoAddPoint, defErTongShuZhuo, chuangTouQiangAngel);
        }
        else
        {
            shuZhuoData = createMainProDto(shuZhuoAddPoint, defErTongShuZhuo, chuangShenQiangAngel);
        } 

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro create shuZhuo createProductsOnTheMainProduct", false);
        //在主要快周围布产品
        createProductsOnTheMainProduct(defErTongShuZhuo, shuZhuoData);
        ShareMethods.shareMethods.AddLogStrMessage("children shuZhuo createProductsOnTheMainProduct end", false);
        //在主要快周围布饰品
        createMainProAroundShiPin(defErTongShuZhuo, shuZhuoData, 150);

    }

    /// <summary>
    /// The chair takes the desk wall's angle plus 180 degrees, so it turns the other way from the
    /// desk.
    /// </summary>
    void createShuyiData(RoomProductDto defErTongShuYi, bool shuZhuoIsOnChuangTouQiang, Vector2 shuYiAddPoint, Vector2 chuangTouQiangBPV2, Vector2 chuangShenQiangBPV2, float shuYiMoveNum, float chuangTouQiangAngel, float chuangShenQiangAngel)
    {
        ShareMethods.shareMethods.AddLogStrMessage("children shuZhuo createShuyiData begin", false);
        if (shuZhuoIsOnChuangTouQiang)
        {
            shuYiAddPoint = GetStartPointExtendPointInRoom(shuYiAddPoint, chuangTouQiangBPV2, shuYiMoveNum);
        }
        else
        {
            shuYiAddPoint = GetStartPointExtendPointInRoom(shuYiAddPoint, chuangShenQiangBPV2, shuYiMoveNum);
        }

        if (shuZhuoIsOnChuangTouQiang)
        {
            ShareMethods.shareMethods.AddLogStrMessage("children shuZhuo createShuyiData shuZhuoIsOnChuangTouQiang", false);
            // The returned product is not stored, so no surrounding items are added for the chair.
            createMainProDto(shuYiAddPoint, defErTongShuYi, chuangTouQiangAngel + 180);
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("children shuZhuo createShuyiData shuZhuoIsOnChuangTouQiang !!", false);
            createMainProDto(shuYiAddPoint, defErTongShuYi, chuangShenQiangAngel + 180);
        }

    }

    /// <summary>
    /// Tries wardrobe spots in a fixed order: first a door-wall rule that depends on
    /// ProviderVersion, then the LinMenQiang_LiMenYuan wall, then the LinMenQiang_LiMenJin wall.
    /// The first spot that passes checkWallIsCanCreateYiGui wins.
    /// </summary>
    void createYiGuiData(RoomProductDto defYiGui, Dictionary<DefaultWallType, string> wallType)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createYiGuiData  begin", false);
        Vector2 yiGuiAddPoint = Vector2.zero;
        float chuangTouQiangAngel = 0f;

        RoomWallDto mengQiang = ShareMethods.GetWallDataByGUID(wallType[DefaultWallType.MenQiang]);
        Vector2 mqBPV2 = mengQiang.MyBPV2(); Vector2 mqEPV2 = mengQiang.MyEPV2();
        int yiGuiChang1 = 0, yiGuiKuang1 = 0;
        // The wardrobe's length is the first realSize value and its depth is the second, parsed
        // the same way as the bed's sizes.
        int.TryParse(defYiGui.realSize.Split('_')[0], out yiGuiChang1);
        int.TryParse(defYiGui.realSize.Split('_')[1], out yiGuiKuang1);
        //衣柜放在门旁边
        bool isCreateYiGui = false;
        if (ShareMethods.currentProgramData.ProviderVersion == (int)WebPositiveProgramVersion.version1)
        {
            // Version1 keeps the wardrobe on the door wall, on the longer side of the first active
            // door.
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createYiGuiData  ProviderVersion 1", false);
            foreach (RoomWallDoorDto hole in mengQiang.WallDoorList)
            {
                if (hole == null)
                {
                    continue;
                }
                if (hole.DeleteStatus == (int)YesOrNo.Yes)
                {
                    continue;
                }
                float fs = (float)hole.distanceFromStart;
                int doorKuang = 0;
                // The door width is the first realSize value divided by 10. Integer division drops
                // any remainder.
                int.TryParse(hole.realSize.Split('_')[0], out doorKuang);
                if (doorKuang > 0)
                {
                    doorKuang /= 10;
                }
                if (!string.IsNullOrEmpty(hole.backWallGUID))
                {
                    if (hole.backWallGUID == mengQiang.gUID)
                    {
                        fs = (float)hole.backWallDistanceFromStart;
                    }
                }
                // Example: on a door wall of length 400 with the door at 100, 300 > 100, so the
                // longer side is past the door. With a door width of 90 and a wardrobe of 1800,
                // 400 - 100 - 45 = 255 > 180, so the wardrobe is tried from the wall's end point.
                if (Vector2.Distance(mqBPV2, mqEPV2) - fs > fs)
                {
                    if (Vector2.Distance(mqBPV2, mqEPV2) - fs - doorKuang / 2 > yiGuiChang1 / 10)
                    {
                        isCreateYiGui = checkWallIsCanCreateYiGui(mengQiang, yiGuiChang1, yiGuiKuang1, false, out chuangTouQiangAngel, out yiGuiAddPoint);
                    }
                }
                else
                {
                    // When the door is nearer the end point, the space before the door is checked
                    // instead, and the wardrobe is tried from the wall's begin point.
                    if ((fs - doorKuang / 2 > yiGuiChang1 / 10))
                    {
                        isCreateYiGui = checkWallIsCanCreateYiGui(mengQiang, yiGuiChang1, yiGuiKuang1, true, out chuangTouQiangAngel, out yiGuiAddPoint);
                    }
                }
                break;
            }
        }
        else if (ShareMethods.currentProgramData.ProviderVersion == (int)WebPositiveProgramVersion.version2)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createYiGuiData  ProviderVersion 2", false);
            // Version2 uses the door wall's neighbours instead, picking the longer one. The
            // previous wall is walked from its begin point and the next wall from its end point.
            // Any other version goes straight to the fallbacks below.
            GaiaDrawingEnginee.GaiaWall mengQiangGaiaWall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID(mengQiang.gUID);
            GaiaDrawingEnginee.GaiaWall mengQiangLastWall = mengQiangGaiaWall.GetLastWall();
            GaiaDrawingEnginee.GaiaWall mengQiangNextWall = mengQiangGaiaWall.GetNextWall();
            RoomWallDto mengQiangLastWallDto = ShareMethods.GetWallDataByGUID(mengQiangLastWall.GUID);
            RoomWallDto mengQiangNextWallDto = ShareMethods.GetWallDataByGUID(mengQiangNextWall.GUID);
            if (mengQiangLastWall.GetWallRealDistance() > mengQiangNextWall.GetWallRealDistance())
            {
                isCreateYiGui = checkWallIsCanCreateYiGui(mengQiangLastWallDto, yiGuiChang1, yiGuiKuang1, true, out chuangTouQiangAngel, out yiGuiAddPoint);
            }
            else
            {
                isCreateYiGui = checkWallIsCanCreateYiGui(mengQiangNextWallDto, yiGuiChang1, yiGuiKuang1, false, out chuangTouQiangAngel, out yiGuiAddPoint);
            }
        }
        if (isCreateYiGui == false)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createYiGuiData  _linMenQiangLiMenYuan", false);
            RoomWallDto linMenQiang = ShareMethods.GetWallDataByGUID(wallType[DefaultWallType.LinMenQiang_LiMenYuan]);
            // When this wall's end point lies on the door wall, the wardrobe is measured from the
            // wall's begin point. Otherwise it is measured from the wall's end point.
            if (linMenQiang.EndPointGUID == mengQiang.BeginPointGUID || linMenQiang.EndPointGUID == mengQiang.EndPointGUID)
            {
                isCreateYiGui = checkWallIsCanCreateYiGui(linMenQiang, yiGuiChang1, yiGuiKuang1, true, out chuangTouQiangAngel, out yiGuiAddPoint);
            }
            else
            {
                isCreateYiGui = checkWallIsCanCreateYiGui(linMenQiang, yiGuiChang1, yiGuiKuang1, false, out chuangTouQiangAngel, out yiGuiAddPoint);
            }
        }
        if (isCreateYiGui == false)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createYiGuiData  _linMenQiangLiMenJin", false);
            RoomWallDto linMenQiang = ShareMethods.GetWallDataByGUID(wallType[DefaultWallType.LinMenQiang_LiMenJin]);
            if (linMenQiang.EndPointGUID == mengQiang.BeginPointGUID || linMenQiang.EndPointGUID == mengQiang.EndPointGUID)
            {
                isCreateYiGui = checkWallIsCanCreateYiGui(linMenQiang, yiGuiChang1, yiGuiKuang1, true, out chuangTouQiangAngel, out yiGuiAddPoint);
            }
            else
            {
                isCreateYiGui = checkWallIsCanCreateYiGui(linMenQiang, yiGuiChang1, yiGuiKuang1, false, out chuangTouQiangAngel, out yiGuiAddPoint);
            }
        }
        if (isCreateYiGui)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createYiGuiData  isCreateYiGui = " + isCreateYiGui, false);
            // The wardrobe takes the angle of its wall, turned by 180 degrees when the room winds
            // clockwise.
            float k_angle = chuangTouQiangAngel;
            if (isclockwise)
            {
                k_angle += 180;
            }
            RoomProductDto yierSC = createMainProDto(yiGuiAddPoint, defYiGui, k_angle);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children room CreateMainPro create yigui createProductsOnTheMainProduct", false);
            //在主要快周围布产品
            createProductsOnTheMainProduct(defYiGui, yierSC);
            ShareMethods.shareMethods.AddLogStrMessage("children yigui createProductsOnTheMainProduct end", false);
            //在主要快周围布饰品
            createMainProAroundShiPin(defYiGui, yierSC, 150);
        }

    }

    /// <summary>
    /// Sets both out values on every path and returns true only when the wardrobe misses every
    /// window and the overlap check passes. The out values are still set when it returns false, so
    /// callers must check the result first. A null wall returns false with a zero angle and a zero
    /// point.
    /// </summary>
    bool checkWallIsCanCreateYiGui(RoomWallDto wall, int defYiGuiLength, int defYiGuiWidth, bool isBPMoveToEP, out float angel, out Vector2 addPoint)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children checkWallIsCanCreateYiGui ", false);
        angel = 0.0f;
        addPoint = Vector2.zero;
        if (wall == null)
        {
            return false;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children checkWallIsCanCreateYiGui wall = " + wall.gUID + " isBPMoveToEP = " + isBPMoveToEP, false);
        Vector2 bpv2 = wall.MyBPV2();
        Vector2 epv2 = wall.MyEPV2();
        bool isCreateYiGui = false;
        angel = ShareMethods.GetWallAngle(wall, null);
        if (isBPMoveToEP)
        {
            // The wardrobe's centre is half its length from the chosen end. A length of 1800 gives
            // 90.
            addPoint = Vector2.MoveTowards(bpv2, epv2, defYiGuiLength / 10 / 2);
        }
        else
        {
            addPoint = Vector2.MoveTowards(epv2, bpv2, defYiGuiLength / 10 / 2);
        }

        //判断产品是否与窗子挨着
        bool keepOutTheWindow = checkYiGuiKeepOutTheWindow(wall, addPoint, defYiGuiLength);
        if (keepOutTheWindow == false)
        {
            // The point is offset by half the wardrobe's depth relative to the begin point before
            // the overlap test. The test is given the unscaled length and depth.
            addPoint = GetStartPointExtendPointInRoom(addPoint, bpv2, defYiGuiWidth / 10 / 2);
            if (CheckNewProductIsOverlap(addPoint, angel, defYiGuiLength, defYiGuiWidth) == false)
            {
                isCreateYiGui = true;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children checkWallIsCanCreateYiGui canCreate = " + isCreateYiGui, false);

        return isCreateYiGui;
    }

    /// <summary>
    /// Returns true when the wardrobe's span along the wall touches any active window's span. It
    /// returns false when the window list is null or empty.
    /// </summary>
    bool checkYiGuiKeepOutTheWindow(RoomWallDto wall, Vector2 addPoint, float yiGuiLength)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children checkWallIsCanCreateYiGui addPoint = " + addPoint, false);
        bool keepOutTheWindow = false;

        if (wall.WallWindowList != null && wall.WallWindowList.Count > 0)
        {
            foreach (RoomWallWindowDto win in wall.WallWindowList)
            {
                if (win == null)
                {
                    continue;
                }
                if (win.DeleteStatus == (int)YesOrNo.Yes)
                {
                    continue;
                }
                float fs = (float)win.distanceFromStart;
                if (!string.IsNullOrEmpty(win.backWallGUID))
                {
                    if (win.backWallGUID == wall.gUID)
                    {
                        fs = (float)win.backWallDistanceFromStart;
                    }
                }
                // The distance is measured from the wall's begin point. Because addPoint lies on
                // the wall segment, this gives its position along the wall even when it was
                // measured from the end point.
                float length = Vector2.Distance(addPoint, wall.MyBPV2());
                int windowLength = 0;
                int.TryParse(win.realSize.Split('_')[0], out windowLength);
                // The spans are disjoint when one ends before the other starts. For example, a
                // wardrobe of 1800 at 90 spans 0 to 180, and a window of 1500 at 250 spans 175 to
                // 325. Since 180 is not below 175, they overlap. The window's half-width uses
                // integer division.
                if (length + yiGuiLength / 10f / 2f < fs - windowLength / 10 / 2 ||
                    length - yiGuiLength / 10f / 2f > fs + windowLength / 10 / 2)
                {
                    continue;
                }
                else
                {
                    keepOutTheWindow = true;
                }
            }
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("children checkWallIsCanCreateYiGui keepOutTheWindow = " + keepOutTheWindow, false);
        return keepOutTheWindow;
    }

    //枚举有布局的类型
    enum MainProType
    {
        /// <summary>
        /// Slot keys for the dictionary GetMainPro returns. ErTongChuang is 0 and the others follow
        /// in order.
        /// </summary>
        ErTongChuang = 0,
        ErTongShuZhuo,
        ErTongShuYi,
        ErTongYiGui,
        ErTongChuangTouGui,
        ErTongChuangTouQiang,
        ErTongChuangPin
    }
}
