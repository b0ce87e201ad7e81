/*
 * Assigns a default floor material to a room or a BoDaXian floor object when it has no floor
 * product, and reads back the texture size and default texture id that go with that choice. The
 * choice depends on DrawRoomScript.drawRoomScript.UserCompanyRange and, for "民用", on the room's
 * romeTypeCode. setMaterialByRoomType sets the renderer material and records the tile size as a
 * "W_H" string in FloorTex.TexSize, which getFloorWidthAndHeight later parses.
 * getDefaultFloorTextureID follows the same range and room-type branches to return an id.
 */
using UnityEngine;
using GaiaDrawingEnginee;

public static class ChangeFloorMaterial
{
    /// <summary>
    /// Looks the room up by the GaiaRoom's GUID; nothing happens when the floor object, the
    /// GaiaRoom or the room data is missing.
    /// </summary>
    public static void changeFloorMaterial(GameObject floorGObj, GaiaRoom gaiaRoom)
    {
        if (floorGObj == null)
        {
            return;
        }
        if (gaiaRoom != null)
        {
            var _room = ShareMethods.GetRoomDtoDataByGUID(gaiaRoom.GUID);
            // The default is applied only while the room has no floor product. A null FloorTex
            // counts as no product, and the null guard in setMaterialByRoomType then creates it.
            if (_room != null && string.IsNullOrEmpty(_room.FloorTex?.ProductID))
            {
                setMaterialByRoomType(floorGObj, _room, null);
            }
        }
    }

    public static void changeFloorMaterial(GameObject floorGObj, RoomDto roomDto)
    {
        if (floorGObj == null)
        {
            return;
        }
        if (roomDto != null && string.IsNullOrEmpty(roomDto.FloorTex?.ProductID))
        {
            setMaterialByRoomType(floorGObj, roomDto, null);
        }
    }

    public static void changeFloorMaterial(GameObject floorGObj, BoDaXianDto bodaxianDto)
    {
        if (floorGObj == null)
        {
            return;
        }
        if (bodaxianDto != null)
        {
            var _room = ShareMethods.GetRoomDtoDataByGUID(bodaxianDto.RoomGUID);
            // The product check is made on the BoDaXian's own FloorTex, not the room's; the room
            // is still needed for its type code.
            if (_room != null && string.IsNullOrEmpty(bodaxianDto.FloorTex?.ProductID))
            {
                setMaterialByRoomType(floorGObj, _room, bodaxianDto);
            }
        }
    }

    private static void setMaterialByRoomType(GameObject floorGObj, RoomDto _room, BoDaXianDto _boDaXian)
    {
        // Missing FloorTex objects are created so that TexSize can be written below.
        if (_room != null && _room.FloorTex == null)
        {
            _room.FloorTex = new MyTextureDto();
        }
        if (_boDaXian != null && _boDaXian.FloorTex == null)
        {
            _boDaXian.FloorTex = new MyTextureDto();
        }
        // With "办公" the tile-size material is used for every room. With "民用", room type codes 103,
        // 120, 200, 210, 230 and 240 get floor52838 at the tile size. Any other code, including
        // one that fails to parse and becomes 0, gets floor52856 at the floor size. Any other
        // non-empty range changes no material and writes an empty TexSize.
        if (!string.IsNullOrEmpty(DrawRoomScript.drawRoomScript.UserCompanyRange))
        {
            string texSize = string.Empty;
            //获取铺地砖的材质文件
            if (DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
            {
                floorGObj.GetComponent<Renderer>().material = GlobalObject.floor68455;//工体资源地址Texture/FormTex/defFloor68455
                texSize = ShareMethods.defFloorTileSIze + "_" + ShareMethods.defFloorTileSIze;
            }
            else if (DrawRoomScript.drawRoomScript.UserCompanyRange == "民用")
            {
                int roomType = 0;
                int.TryParse(_room.romeTypeCode, out roomType);

                if (roomType == 103 || roomType == 120 || roomType == 200 || roomType == 210 || roomType == 230 || roomType == 240)
                {
                    floorGObj.GetComponent<Renderer>().material = GlobalObject.floor52838;
                    texSize = ShareMethods.defFloorTileSIze + "_" + ShareMethods.defFloorTileSIze;
                }
                else
                {
                    floorGObj.GetComponent<Renderer>().material = GlobalObject.floor52856;
                    texSize = ShareMethods.defFloorSize + "_" + ShareMethods.defFloorSize;
                }
            }
            // For a BoDaXian, TexSize goes to it and not to the room. It is written only when no
            // active custom image (State other than 1) has the category "bodaxianfenqu" (compared
            // case-insensitively), lists this BoDaXian's GUID in WallGUID and has a ShowType other
            // than JuZhong.
            if (_boDaXian != null)
            {
                bool isExist = true;
                foreach (HouseUsedCustomImage item in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (item == null || item.State == 1)
                        continue;
                    //踢脚线补分区且对应该踢脚线
                    if (item.BelongCategory.ToLower() == "bodaxianfenqu" && item.WallGUID.Contains(_boDaXian.GUID))
                    {
                        if (item.ShowType != CustomImageType.JuZhong)//随平铺
                        {
                            isExist = false;
                            break;
                        }
                    }
                }

                if (isExist)
                    _boDaXian.FloorTex.TexSize = texSize;
            }
            else _room.FloorTex.TexSize = texSize;
        }
        else
        {
            // An empty or null range falls back to floor52856 at the floor size.
            string texSize = string.Empty;
            //获取铺地砖的材质文件

            floorGObj.GetComponent<Renderer>().material = GlobalObject.floor52856;
            texSize = ShareMethods.defFloorSize + "_" + ShareMethods.defFloorSize;

            if (_boDaXian != null)
            {
                bool isExist = true;
                foreach (HouseUsedCustomImage item in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if (item == null || item.State == 1)
                        continue;
                    //踢脚线补分区且对应该踢脚线
                    if (item.BelongCategory.ToLower() == "bodaxianfenqu" && item.WallGUID.Contains(_boDaXian.GUID))
                    {
                        if (item.ShowType != CustomImageType.JuZhong)//随平铺
                        {
                            isExist = false;
                            break;
                        }
                    }
                }

                if (isExist)
                    _boDaXian.FloorTex.TexSize = texSize;
            }
            else _room.FloorTex.TexSize = texSize;
        }
    }

    /// <summary>
    /// Extension variant that ignores room data: "办公" gets floor68455 and every other range gets
    /// defWallMat. For a 2D floor the shader is swapped to Custom/RotateUVs on the renderer's
    /// material instance.
    /// </summary>
    public static void changeFloorMaterial(this GameObject floorGObj, bool is2DFloor)
    {
        if (floorGObj == null)
        {
            return;
        }
        if (DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
        {
            floorGObj.GetComponent<Renderer>().material = GlobalObject.floor68455;
        }
        else
        {
            floorGObj.GetComponent<Renderer>().material = GlobalObject.defWallMat;//工体资源地址wallMat/b_wa_17
        }
        if (is2DFloor)
        {
            floorGObj.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");
        }
    }

    public static void getFloorWidthAndHeight(RoomDto _room,out float width,out float height)
    {
        // Defaults to 2048 by 2048 unless TexSize has exactly two non-empty '_'-separated fields.
        // A field that fails to parse becomes 0, because float.TryParse writes 0 on failure:
        // "600_abc" gives width 600 and height 0.
        width = 2048; height = 2048;
        if (_room != null && _room.FloorTex != null&&!string.IsNullOrEmpty(_room.FloorTex.TexSize))
        {
            string[] strArr = _room.FloorTex.TexSize.Split('_');
            if (strArr.Length == 2 && !string.IsNullOrEmpty(strArr[0]) && !string.IsNullOrEmpty(strArr[1]))
            {
                float.TryParse(strArr[0], out width);
                float.TryParse(strArr[1], out height);
            }
        }
    }

    public static void getFloorWidthAndHeight(BoDaXianDto _boDaXian, out float width, out float height)
    {
        // Same parsing as the room overload, applied to the BoDaXian's own TexSize.
        width = 2048; height = 2048;
        if (_boDaXian != null && _boDaXian.FloorTex != null && !string.IsNullOrEmpty(_boDaXian.FloorTex.TexSize))
        {
            string[] strArr = _boDaXian.FloorTex.TexSize.Split('_');
            if (strArr.Length == 2 && !string.IsNullOrEmpty(strArr[0]) && !string.IsNullOrEmpty(strArr[1]))
            {
                float.TryParse(strArr[0], out width);
                float.TryParse(strArr[1], out height);
            }
        }
    }

    public static long getDefaultFloorTextureID(RoomDto _room)
    {
        // Follows the branches of setMaterialByRoomType: "办公" gives one id, "民用" picks by the same
        // six room type codes, and any other range or a null room keeps the first default.
        long id = 838635l;//默认地砖贴图id
        if (DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
        {
            id = 862219L;
        }
        else if (DrawRoomScript.drawRoomScript.UserCompanyRange == "民用")
        {
            id = 838635l;
            if (_room != null)
            {
                int roomType = 0;
                int.TryParse(_room.romeTypeCode, out roomType);

                if (roomType == 103 || roomType == 120 || roomType == 200 || roomType == 210 || roomType == 230 || roomType == 240)
                {
                    id = 838640L;
                }
                else
                {
                    id = 838635l;
                }
            }
        }
        return id;
    }

    public static long getDefaultFloorTextureID(BoDaXianDto bodaxianDto)
    {
        long id = 838635l;//默认地砖贴图id
        if (DrawRoomScript.drawRoomScript.UserCompanyRange == "办公")
        {
            id = 862219L;
        }
        else if (DrawRoomScript.drawRoomScript.UserCompanyRange == "民用")
        {
            id = 838635l;
            if (bodaxianDto != null)
            {
                // The room is found by the BoDaXian's RoomGUID; if it is missing, the default id
                // is returned.
                var _room = ShareMethods.GetRoomDtoDataByGUID(bodaxianDto.RoomGUID);
                if (_room == null)
                    return id;
                int roomType = 0;
                int.TryParse(_room.romeTypeCode, out roomType);

                if (roomType == 103 || roomType == 120 || roomType == 200 || roomType == 210 || roomType == 230 || roomType == 240)
                {
                    id = 838640L;
                }
                else
                {
                    id = 838635l;
                }
            }
        }
        return id;
    }
}
