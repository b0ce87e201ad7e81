/*
 * Rebuilds texture coordinates and records texture offset, size and angle on room, wall and
 * product data so that tiled textures keep a real-world size on floors, walls and product
 * surfaces. It also offers lookups over the shared currentProgramData lists (walls, points, room
 * products) and a pixel-to-millimetre rule for tile sizes. The floor methods parse a command
 * string "mode_a_b", change the live mesh or material, and write the matching field on a RoomDto
 * or BoDaXianDto. The Refresh methods first get a tile size in millimetres from
 * getTextureWidthAndHeightToMillimeter, then map vertices to UVs. Mesh extents are scaled by
 * exceptNum and furnitureScale before tile counts are taken.
 */
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public partial class ShareMethods : MonoBehaviour
{
    /// <summary>
    /// Applies one texture edit to a floor or a FurnitureInfo3D object and stores it in that
    /// object's FloorTex. cValue is "0_du_dv" to shift, "1_w_h" to resize or "2_angle" to rotate.
    /// Any other mode changes nothing after the lookups at the top. Offsets are added to the
    /// current UVs and to the stored offset, so each call is a step rather than an absolute
    /// setting.
    /// </summary>
    public static void SetFloorUVMeshChange(GameObject currentObj, string cValue)
    {
        shareMethods.AddDiagnosisLogStrMessage("SetFloorUVMeshChange cValue = " + cValue);
        // Parts after the mode are read with float.Parse, so a missing part or a part that is not
        // a number throws before any change is made.
        string[] cStr = cValue.Split('_');
        // MeshFilter.mesh gives this object its own mesh instance, so the UV edit below affects
        // only this object.
        Mesh m = currentObj.GetComponent<MeshFilter>().mesh;

        // A floor whose texture product has sort defaultDiBanID is left unchanged in every mode. A
        // floorTextureID of one character or less skips this check.
        if (currentObj.CompareTag("Floor"))
        {
            RoomDto tempRoom = GetRoomDtoDataByGUID(currentObj.name);
            if (tempRoom.floorTextureID != null && tempRoom.floorTextureID.Length > 1)
            {
                Products tempPro = CSencesController.Instance.fnGetProducts(tempRoom.floorTextureID);
                if (tempPro.proSort == ProduceSortList.defaultDiBanID)
                {
                    return;
                }
            }
        }

        if (cStr[0] == "0") //position
        {
            shareMethods.AddDiagnosisLogStrMessage("SetFloorUVMeshChange 111");
            float cStrOne = float.Parse(cStr[1]);
            float cStrTwo = float.Parse(cStr[2]);

            Vector2[] uv = new Vector2[m.uv.Length];
            for (int i = 0; i < m.uv.Length; i++)
            {
                // Shifts every UV by the same amount, which slides the texture along the surface
                // without stretching it.
                uv[i] = new Vector2(m.uv[i].x + cStrOne, m.uv[i].y + cStrTwo);
            }
            // Assigns a rebuilt mesh with the same vertices and triangles and the shifted UVs.
            currentObj.GetComponent<MeshFilter>().mesh = DrawMesh(m.vertices, uv, m.triangles);

            // cross and vertical hold the offset already stored on the object, or 0 when none was
            // stored yet.
            float cross = 0;
            float vertical = 0;

            if (currentObj.CompareTag("Floor"))
            {
                RoomDto tempR = GetRoomDtoDataByGUID(currentObj.name);
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                // A stored offset is read as "x_y". For example, stored "0.1_0.2" plus a step of
                // 0.05 and 0.05 becomes "0.15_0.25".
                if (tempR.FloorTex.TexOffset != null && tempR.FloorTex.TexOffset.Length > 0)
                {
                    string[] floorOffsets = tempR.FloorTex.TexOffset.Split('_');
                    cross = float.Parse(floorOffsets[0]);
                    vertical = float.Parse(floorOffsets[1]);
                }
                tempR.FloorTex.TexOffset = (cStrOne + cross).ToString() + "_" + (cStrTwo + vertical).ToString();
            }
            else
            {
                // Objects not tagged Floor are expected to carry FurnitureInfo3D, and their
                // texture state lives on its boDaXianDto.
                BoDaXianDto tempR = currentObj.GetComponent<FurnitureInfo3D>().boDaXianDto;
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                if (tempR.FloorTex.TexOffset != null && tempR.FloorTex.TexOffset.Length > 0)
                {
                    string[] floorOffsets = tempR.FloorTex.TexOffset.Split('_');
                    cross = float.Parse(floorOffsets[0]);
                    vertical = float.Parse(floorOffsets[1]);
                }
                tempR.FloorTex.TexOffset = (cStrOne + cross).ToString() + "_" + (cStrTwo + vertical).ToString();
            }
        }
        else if (cStr[0] == "1") //size
        {
            shareMethods.AddDiagnosisLogStrMessage("SetFloorUVMeshChange 222");
            float cStrOne = float.Parse(cStr[1]);
            float cStrTwo = float.Parse(cStr[2]);
            // The material tiling is 150 divided by the requested size. For example, a size of 300
            // by 600 gives a scale of (0.5, 0.25).
            currentObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2((150.0f / cStrOne), (150.0f / cStrTwo));

            if (currentObj.CompareTag("Floor"))
            {
                RoomDto tempR = GetRoomDtoDataByGUID(currentObj.name);
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                // Size is stored truncated to whole numbers, so 300.7 is saved as "300".
                tempR.FloorTex.TexSize = ((int)cStrOne).ToString() + "_" + ((int)cStrTwo).ToString();
            }
            else
            {
                BoDaXianDto tempR = currentObj.GetComponent<FurnitureInfo3D>().boDaXianDto;
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                tempR.FloorTex.TexSize = ((int)cStrOne).ToString() + "_" + ((int)cStrTwo).ToString();
            }
        }
        else if (cStr[0] == "2") //rotate
        {
            shareMethods.AddDiagnosisLogStrMessage("SetFloorUVMeshChange 333");
            Material mat = currentObj.GetComponent<Renderer>().material;
            float cStrOne = float.Parse(cStr[1]);
            // The shader property gets the angle as a fraction of a full turn. For example, 90
            // becomes 0.25, while TexAngle keeps the 90.
            mat.SetFloat("_RotationSpeed", (float)(cStrOne / 360.0f));

            if (currentObj.CompareTag("Floor"))
            {
                RoomDto tempR = GetRoomDtoDataByGUID(currentObj.name);
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                tempR.FloorTex.TexAngle = cStrOne;
            }
            else
            {
                BoDaXianDto tempR = currentObj.GetComponent<FurnitureInfo3D>().boDaXianDto;
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                tempR.FloorTex.TexAngle = cStrOne;
            }
        }
    }

    /// <summary>
    /// Does the same three edits as SetFloorUVMeshChange but without the defaultDiBanID early
    /// return. Size is applied by regenerating UVs through Refresh3DFloorMesh instead of material
    /// tiling. Rotation is passed in radians to the Custom/RotateUVs shader. A null object is
    /// ignored.
    /// </summary>
    public static void SetNewFloorUVMeshChange(GameObject currentObj, string cValue)
    {
        shareMethods.AddDiagnosisLogStrMessage("SetNewFloorUVMeshChange cValue = " + cValue);
        if (currentObj == null) { return; }
        Mesh m = currentObj.GetComponent<MeshFilter>().mesh;
        string[] cStr = cValue.Split('_');

        if (cStr[0] == "0") //position
        {
            shareMethods.AddDiagnosisLogStrMessage("SetNewFloorUVMeshChange 11");
            float cStrOne = float.Parse(cStr[1]);
            float cStrTwo = float.Parse(cStr[2]);

            Vector2[] uv = new Vector2[m.uv.Length];
            for (int i = 0; i < m.uv.Length; i++)
            {
                // Same stepwise UV shift as in SetFloorUVMeshChange. The stored TexOffset
                // accumulates the same way.
                uv[i] = new Vector2(m.uv[i].x + cStrOne, m.uv[i].y + cStrTwo);
            }
            currentObj.GetComponent<MeshFilter>().mesh = DrawMesh(m.vertices, uv, m.triangles);

            float cross = 0;
            float vertical = 0;

            if (currentObj.CompareTag("Floor"))
            {
                RoomDto tempR = GetRoomDtoDataByGUID(currentObj.name);
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                if (tempR.FloorTex.TexOffset != null && tempR.FloorTex.TexOffset.Length > 0)
                {
                    string[] floorOffsets = tempR.FloorTex.TexOffset.Split('_');
                    cross = float.Parse(floorOffsets[0]);
                    vertical = float.Parse(floorOffsets[1]);
                }
                tempR.FloorTex.TexOffset = (cStrOne + cross).ToString() + "_" + (cStrTwo + vertical).ToString();
            }
            else
            {
                BoDaXianDto tempR = currentObj.GetComponent<FurnitureInfo3D>().boDaXianDto;
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                if (tempR.FloorTex.TexOffset != null && tempR.FloorTex.TexOffset.Length > 0)
                {
                    string[] floorOffsets = tempR.FloorTex.TexOffset.Split('_');
                    cross = float.Parse(floorOffsets[0]);
                    vertical = float.Parse(floorOffsets[1]);
                }
                tempR.FloorTex.TexOffset = (cStrOne + cross).ToString() + "_" + (cStrTwo + vertical).ToString();
            }
        }
        else if (cStr[0] == "1") //size
        {
            shareMethods.AddDiagnosisLogStrMessage("SetNewFloorUVMeshChange 22");
            float cStrOne = float.Parse(cStr[1]);
            float cStrTwo = float.Parse(cStr[2]);

            if (currentObj.CompareTag("Floor"))
            {
                RoomDto tempR = GetRoomDtoDataByGUID(currentObj.name);
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                // TexSize is written before the refresh calls below, so they see the new size.
                tempR.FloorTex.TexSize = ((int)cStrOne).ToString() + "_" + ((int)cStrTwo).ToString();

                // The 2D floor is refreshed only when the floor texture is a defaultDiZhuanID
                // product whose numeric ID is above newDizhuanID. floorTextureID must parse as an
                // integer to reach that test.
                if (tempR.floorTextureID != null && tempR.floorTextureID.Length > 0 && tempR.floorTextureID != "0")
                {
                    Products tempPro = CSencesController.Instance.fnGetProducts(tempR.floorTextureID);
                    if (tempPro.proSort == ProduceSortList.defaultDiZhuanID && int.Parse(tempR.floorTextureID) > newDizhuanID)
                    { //地砖
                        if (tempR.FloorTex.TexSize != null && tempR.FloorTex.TexSize.Length > 0)
                        {
                            if (GetFloorGObj(tempR.gUID) != null)
                            {
                                // The 2D floor object is looked up by the room's gUID and is
                                // skipped when that lookup returns null.
                                Refresh2DFloorMesh(GetFloorGObj(tempR.gUID), cStrOne, cStrTwo);
                            }
                        }
                    }
                }
            }
            else
            {
                BoDaXianDto tempR = currentObj.GetComponent<FurnitureInfo3D>().boDaXianDto;
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                tempR.FloorTex.TexSize = ((int)cStrOne).ToString() + "_" + ((int)cStrTwo).ToString();
            }

            // The 3D mesh is refreshed for both floors and other objects, whichever branch stored
            // the size.
            Refresh3DFloorMesh(currentObj, cStrOne, cStrTwo, DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram);
        }
        else if (cStr[0] == "2") //rotate
        {
            shareMethods.AddDiagnosisLogStrMessage("SetNewFloorUVMeshChange 333");

            // Degrees are converted to radians for the shader. For example, 90 becomes about
            // 1.5708, while TexAngle below keeps 90.
            float cStrOne = (float.Parse(cStr[1]) / 180) * Mathf.PI;
            // The shader is switched each time, so the rotation property exists on the material
            // whatever shader it had before.
            currentObj.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");
            currentObj.GetComponent<Renderer>().material.SetFloat("_RotationSpeed", cStrOne);

            if (currentObj.CompareTag("Floor"))
            {
                RoomDto tempR = GetRoomDtoDataByGUID(currentObj.name);
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                tempR.FloorTex.TexAngle = float.Parse(cStr[1]);

                // For floors, the object returned by GetFloorGObj for this room also gets the
                // rotation. It uses the alpha shader variant while facsimileState is on and the
                // facsimile texture is active.
                GameObject tempFloor = GetFloorGObj(tempR.gUID);
                if (DrawRoomScript.drawRoomScript.facsimileState && GlobalObject.facsimileTexture.activeSelf)
                {
                    tempFloor.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs_Alpha");
                }
                else
                {
                    tempFloor.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");
                }
                tempFloor.GetComponent<Renderer>().material.SetFloat("_RotationSpeed", cStrOne);
            }
            else
            {
                BoDaXianDto tempR = currentObj.GetComponent<FurnitureInfo3D>().boDaXianDto;
                if (tempR.FloorTex == null) { tempR.FloorTex = new MyTextureDto(); }
                tempR.FloorTex.TexAngle = float.Parse(cStr[1]);
            }
        }
    }

    /// <summary>
    /// Returns walls for which CheckWallInRoom reports exactly 1. Null entries and walls with
    /// DeleteStatus 1 are skipped.
    /// </summary>
    public List<RoomWallDto> getAllPeripheralWall()
    {
        List<RoomWallDto> tempL = new List<RoomWallDto>();
        foreach (RoomWallDto tempV in currentProgramData.WallList)
        {
            if (tempV == null)
            {
                continue;
            }
            if (tempV.DeleteStatus == 1)
            {
                continue;
            }
            if (tempV.CheckWallInRoom() == 1)
            {
                tempL.Add(tempV);
            }
        }
        return tempL;
    }

    /// <summary>
    /// Returns walls for which CheckWallInRoom reports 0 or more than 1. For non-null, non-deleted
    /// walls this is every wall that getAllPeripheralWall does not return, except any with a
    /// negative result.
    /// </summary>
    public List<RoomWallDto> getAllInterWall()
    {
        List<RoomWallDto> tempL = new List<RoomWallDto>();
        foreach (RoomWallDto tempV in currentProgramData.WallList)
        {
            if (tempV == null)
            {
                continue;
            }
            if (tempV.DeleteStatus == 1)
            {
                continue;
            }
            int temN = tempV.CheckWallInRoom();
            if (temN > 1) { tempL.Add(tempV); }
            else if (temN == 0) { tempL.Add(tempV); }
        }
        return tempL;
    }

    /// <summary>
    /// Returns the walls whose gUID is in the room's WallGUIDList, in the order of
    /// currentProgramData.WallList rather than the room's own order.
    /// </summary>
    public List<RoomWallDto> getCurrentRoomAllWallData(RoomDto cRoom)
    {
        shareMethods.AddDiagnosisLogStrMessage("getCurrentRoomAllWallData");
        List<RoomWallDto> tempL = new List<RoomWallDto>();
        // A null room, or a room with a null or empty WallGUIDList, yields an empty list.
        if (cRoom == null) { return tempL; }

        for (int i = 0; i < currentProgramData.WallList.Count; i++)
        {
            if (currentProgramData.WallList[i] == null)
            {
                continue;
            }
            if (currentProgramData.WallList[i].DeleteStatus == 1)
            {
                continue;
            }
            if (cRoom.WallGUIDList != null && cRoom.WallGUIDList.Count > 0 && currentProgramData.WallList != null && currentProgramData.WallList.Count > 0 &&
                currentProgramData.WallList[i] != null && currentProgramData.WallList[i].gUID != null && cRoom.WallGUIDList.Contains(currentProgramData.WallList[i].gUID))
            {
                tempL.Add(currentProgramData.WallList[i]);
            }
        }

        return tempL;
    }

    /// <summary>
    /// Collects the room's points from currentProgramData.PointList by membership in PointGUIDList.
    /// It keeps list order and skips null and deleted entries like the wall version.
    /// </summary>
    public List<RoomPointDto> getCurrentRoomAllPointData(RoomDto cRoom)
    {
        shareMethods.AddDiagnosisLogStrMessage("getCurrentRoomAllPointData");
        List<RoomPointDto> tempL = new List<RoomPointDto>();
        if (cRoom == null)
        {
            return tempL;
        }

        for (int i = 0; i < currentProgramData.PointList.Count; i++)
        {
            if (currentProgramData.PointList[i] == null)
            {
                continue;
            }
            if (currentProgramData.PointList[i].DeleteStatus == 1)
            {
                continue;
            }
            if (cRoom.PointGUIDList != null && cRoom.PointGUIDList.Count > 0 && currentProgramData.PointList != null && currentProgramData.PointList.Count > 0 &&
                currentProgramData.PointList[i] != null && currentProgramData.PointList[i].gUID != null && cRoom.PointGUIDList.Contains(currentProgramData.PointList[i].gUID))
            {
                tempL.Add(currentProgramData.PointList[i]);
            }
        }
        return tempL;
    }

    /// <summary>
    /// Returns true when categoryID is one of the fixed IDs below or is listed, as a string, in
    /// DrawRoomScript's wallCategorys. Otherwise it returns false.
    /// </summary>
    public bool isOnlyCreateIn3D(int categoryID)
    {
        shareMethods.AddDiagnosisLogStrMessage("isOnlyCreateIn3D categoryID = " + categoryID);

        if (categoryID != 7333
            && categoryID != 7344
            && categoryID != 7010
            && categoryID != 7339
            && categoryID != 7100
            && categoryID != 7110
            && categoryID != 7115
            && categoryID != 7120
            && categoryID != 7125
            && categoryID != 7130
            && categoryID != 7131
            && categoryID != 7050
            && categoryID != 3305
            && categoryID != 10110
            && categoryID != 3315
            && categoryID != 7045
            && categoryID != 7352
            && categoryID != 7030
            && categoryID != 7396
            && categoryID != 10130
            && categoryID != 22390
            && categoryID != 22290
            && categoryID != 22260
            && categoryID != 22300
            && categoryID != 7395
            && categoryID != 10010
            && categoryID != 22130
            && !(DrawRoomScript.drawRoomScript.wallCategorys.Contains(categoryID.ToString()))
            )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Turns a texture's pixel size into a tile size in millimetres at 700 mm per 256 pixels. The
    /// passed imgW and imgH take priority over the texture's own size. If both are unavailable, the
    /// outputs stay at 700 by 700.
    /// </summary>
    public void getTextureWidthAndHeightToMillimeter(Texture2D _tex, int imgW, int imgH, int wallHeight, out int widthMM, out int heightMM)
    {
        shareMethods.AddDiagnosisLogStrMessage("getTextureWidthAndHeightToMillimeter");
        widthMM = 700;
        heightMM = 700;

        // Passing 0 for either imgW or imgH makes the method read the size from _tex instead.
        if (imgW != 0 && imgH != 0)
        {
            int widthPX =  imgW;
            int heightPX = imgH;

            // A 256 by 1024 image is a special case: 700 mm wide and as tall as wallHeight, so one
            // tile spans the wall vertically.
            if (widthPX == 256 && heightPX == 1024)
            {
                widthMM = 700;
                heightMM = wallHeight;
            }
            else
            {
                // For example, 512 by 256 pixels gives 1400 by 700 mm. The cast to int truncates,
                // so 300 pixels gives 820 rather than 820.3.
                widthMM = (int)(((float)widthPX / 256) * 0.7f * 1000);
                heightMM = (int)(((float)heightPX / 256) * 0.7f * 1000);
            }
        }
        else
        {
            if (_tex != null)
            {
                int widthPX = _tex.width;
                int heightPX = _tex.height;

                if (widthPX == 256 && heightPX == 1024)
                {
                    widthMM = 700;
                    heightMM = wallHeight;
                }
                else
                {
                    widthMM = (int)(((float)widthPX / 256) * 0.7f * 1000);
                    heightMM = (int)(((float)heightPX / 256) * 0.7f * 1000);
                }
            }
        }
    }

    /// <summary>
    /// Same 700 mm per 256 pixels rule as the wall version but without the 256 by 1024 case. The
    /// texture's size wins, and width and height are used only when _tex is null.
    /// </summary>
    public void getFloorTextureWidthAndHeightToMillimeter(Texture2D _tex, float width, float height, out int widthMM, out int heightMM)
    {
        shareMethods.AddDiagnosisLogStrMessage("getFloorTextureWidthAndHeightToMillimeter");
        widthMM = 700;
        heightMM = 700;

        if (_tex != null)
        {
            int widthPX = _tex.width;
            int heightPX = _tex.height;

            widthMM = (int)(((float)widthPX / 256) * 0.7f * 1000);
            heightMM = (int)(((float)heightPX / 256) * 0.7f * 1000);
        }
        else
        {
            // For example, width 1024 gives 2800 mm. The fractional input is kept until the final
            // truncation.
            widthMM = (int)(((float)width / 256) * 0.7f * 1000);
            heightMM = (int)(((float)height / 256) * 0.7f * 1000);
        }
    }

    /// <summary>
    /// Returns room products with DeleteStatus exactly 0 whose wallGUID equals the wall's gUID, in
    /// list order. A null or empty product list gives an empty result.
    /// </summary>
    public static List<RoomProductDto> getRoomProductsByCurrentWall(RoomWallDto cWall)
    {
        shareMethods.AddDiagnosisLogStrMessage("getRoomProductsByCurrentWall");
        List<RoomProductDto> tempL = new List<RoomProductDto>();

        if (currentProgramData.RoomProductDtoList != null && currentProgramData.RoomProductDtoList.Count > 0)
        {
            for (int i = 0; i < currentProgramData.RoomProductDtoList.Count; i++)
            {
                if (currentProgramData.RoomProductDtoList[i].DeleteStatus == 0 && currentProgramData.RoomProductDtoList[i].wallGUID != null
                    && currentProgramData.RoomProductDtoList[i].wallGUID == cWall.gUID)
                {
                    tempL.Add(currentProgramData.RoomProductDtoList[i]);
                }
            }
        }
        return tempL;
    }

    /// <summary>
    /// Regenerates a wall mesh's UVs so the texture repeats once per tile size in millimetres along
    /// the wall's horizontal length and houseHeight. It also records the tile size and identity on
    /// the wall's side A or B texture data. Objects tagged yaoxianfenqu take their tile size from
    /// their own stored TexSize instead.
    /// </summary>
    public static void Refresh3DWallMesh(GameObject meshGObj, Texture texture, float houseHeight, bool isOld = false, Products proLocal = null)
    {
        shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMesh");

        // Room height for the 256 by 1024 tile case comes from the currently clicked room, not
        // from the wall's own room.
        RoomDto tempR = GetRoomDtoDataByGUID(currentClickRoomGUID);

        int wall_Width_mm;
        int wall_Height_mm;
        if (proLocal == null)
        {
            shareMethods.getTextureWidthAndHeightToMillimeter((Texture2D)texture, 0, 0, (int)(returnRoomHeight(tempR) * exceptNum * furnitureScale), out wall_Width_mm, out wall_Height_mm);
        }
        else
        {
            // With a product, pixel dimensions come from fnGetTextureWidthHeight for its ID. If
            // those come back as 0, the texture's own size is used.
            double tex_Width_px = 0, tex_Height_px = 0;
            CSencesController.Instance.fnGetTextureWidthHeight(proLocal.ID, out tex_Width_px, out tex_Height_px);
            shareMethods.getTextureWidthAndHeightToMillimeter((Texture2D)texture, (int)tex_Width_px, (int)tex_Height_px, (int)(returnRoomHeight(tempR) * exceptNum * furnitureScale), out wall_Width_mm, out wall_Height_mm);
        }

        RoomWallDto tempWallDto = new RoomWallDto();
        if (meshGObj.CompareTag("yaoxianfenqu")) //腰线特殊处理
        {
            shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMesh 11");
            YaoXianDto tempYX = meshGObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
            // The stored size is "width_height" in millimetres and replaces the texture-derived
            // size completely.
            string[] yx_size = tempYX.WallTex.TexSize.Split('_');
            wall_Width_mm = int.Parse(yx_size[0]);
            wall_Height_mm = int.Parse(yx_size[1]);

            tempWallDto = GetWallDataByGUID(tempYX.WallGUID);
        }
        else if (meshGObj.CompareTag("Wall")) 
        {
            shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMesh 22");
            // A wall face's parent object is named with the wall's GUID. The face name decides the
            // side, and "A" is tested before "B".
            tempWallDto = GetWallDataByGUID(meshGObj.transform.parent.name);

            if (meshGObj.name.Contains("A"))
            {
                if (tempWallDto.WallMeshATex.ProductID != null && tempWallDto.WallMeshATex.ProductID != string.Empty)
                {
                    if (proLocal == null)
                    {
                        proLocal = CSencesController.Instance.fnGetProducts(tempWallDto.WallMeshATex.ProductID);
                    }

                    // Products of sort defaultQiangZhuanID use a fixed 600 by 300 mm tile whatever
                    // the texture size. This is only checked when the side already has a
                    // ProductID.
                    if (proLocal.proSort == ProduceSortList.defaultQiangZhuanID)
                    {
                        wall_Width_mm = 600;
                        wall_Height_mm = 300;
                    }
                }

                // With isOld set, the stored TexSize is kept and only this call's UVs use the new
                // tile size.
                if (!isOld)
                {
                    tempWallDto.WallMeshATex.TexSize = wall_Width_mm + "_" + wall_Height_mm;
                }
                tempWallDto.WallMeshATex.ParentGUID = tempWallDto.gUID;
                // An identifier is created only once, so repeated refreshes keep the same side
                // texture GUID.
                if (tempWallDto.WallMeshATex.GUID == null || tempWallDto.WallMeshATex.GUID == string.Empty)
                {
                    tempWallDto.WallMeshATex.GUID = Guid.NewGuid().ToString();
                }
                // ProductID is overwritten after the sort check above, so that check used the
                // previous ProductID.
                if (tempWallDto.WallmeshATextureID != null && tempWallDto.WallmeshATextureID != string.Empty)
                {
                    tempWallDto.WallMeshATex.ProductID = tempWallDto.WallmeshATextureID;
                }
            }
            else if (meshGObj.name.Contains("B"))
            {
                if (tempWallDto.WallMeshBTex.ProductID != null && tempWallDto.WallMeshBTex.ProductID != string.Empty)
                {
                    if (proLocal == null)
                    {
                        proLocal = CSencesController.Instance.fnGetProducts(tempWallDto.WallMeshBTex.ProductID);
                    }

                    if (proLocal.proSort == ProduceSortList.defaultQiangZhuanID)
                    {
                        wall_Width_mm = 600;
                        wall_Height_mm = 300;
                    }
                }

                if (!isOld)
                {
                    tempWallDto.WallMeshBTex.TexSize = wall_Width_mm + "_" + wall_Height_mm;
                }
                tempWallDto.WallMeshBTex.ParentGUID = tempWallDto.gUID;
                if (tempWallDto.WallMeshBTex.GUID == null || tempWallDto.WallMeshBTex.GUID == string.Empty)
                {
                    tempWallDto.WallMeshBTex.GUID = Guid.NewGuid().ToString();
                }
                if (tempWallDto.WallmeshBTextureID != null && tempWallDto.WallmeshBTextureID != string.Empty)
                {
                    tempWallDto.WallMeshBTex.ProductID = tempWallDto.WallmeshBTextureID;
                }
            }
        }

        shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMesh 33");
        MeshFilter mf = meshGObj.GetComponent<MeshFilter>();
        Vector3[] vertices = mf.mesh.vertices;
        Vector2[] uvs = new Vector2[mf.mesh.vertices.Length];

        // Bounds are flattened onto the floor plane so that u measures horizontal distance along
        // the wall, independent of its direction in plan.
        Vector3 minV = mf.mesh.bounds.min;
        Vector3 maxV = mf.mesh.bounds.max;
        minV = new Vector3(minV.x, 0, minV.z);
        maxV = new Vector3(maxV.x, 0, maxV.z);
        
        // The wall width is the horizontal diagonal of the bounds, which equals the wall length
        // for a face lying along one straight line.
        float wall_Width = Vector3.Distance(minV, maxV) * exceptNum * furnitureScale;
        float wall_Height = houseHeight * exceptNum * furnitureScale;

        // Scales are tile repeats. For example, a 3600 mm wall with a 600 mm tile gives x_scale 6,
        // so u runs from 0 to 6.
        float x_scale = (float)(wall_Width / wall_Width_mm);
        float y_scale = (float)(wall_Height / wall_Height_mm);

        for (int i = 0; i < vertices.Length; i++)
        {
            // u is each vertex's horizontal distance from the bounds minimum and v is its height.
            uvs[i] = new Vector2(Vector3.Distance(minV, new Vector3(vertices[i].x, 0, vertices[i].z)), vertices[i].y);
        }

        // The next passes move the smallest u and v to 0, then divide by the largest so both span
        // 0 to 1 before the repeat scale is applied.
        float minX = uvs[0].x, minY = uvs[0].y;
        float maxX = uvs[0].x, maxY = uvs[0].y;

        for (int j = 0; j < uvs.Length; j++)
        {
            if (uvs[j].x < minX) { minX = uvs[j].x; }
            if (uvs[j].y < minY) { minY = uvs[j].y; }
        }

        for (int k = 0; k < uvs.Length; k++)
        {
            uvs[k] = new Vector2(uvs[k].x - minX, uvs[k].y - minY);
        }

        // Maxima are taken after the shift, so they are the spans of the UVs.
        maxX = uvs[0].x; maxY = uvs[0].y;
        for (int l = 0; l < uvs.Length; l++)
        {
            if (uvs[l].x > maxX) { maxX = uvs[l].x; }
            if (uvs[l].y > maxY) { maxY = uvs[l].y; }
        }

        for (int kk = 0; kk < uvs.Length; kk++)
        {
            uvs[kk] = new Vector2((uvs[kk].x / maxX) * x_scale, (uvs[kk].y / maxY) * y_scale);
        }
        // The mesh is rebuilt from its current vertices and triangles with the new UVs.
        mf.mesh = DrawMesh(mf.mesh.vertices, uvs, mf.mesh.triangles);

        shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMesh end");
    }

    /// <summary>
    /// Regenerates UVs for a product surface from its x and z extent, repeating a width by height
    /// tile. The extent is first stretched by the ratio of the product's realSize to its
    /// originalSize. The product is found by the GUID in the name of the mesh object's grandparent.
    /// </summary>
    public static void Refresh3DWallMeshBaseLWSGX(GameObject meshGObj, float width, float height)
    {
        shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMeshBaseLWSGX");
        RoomProductDto tempPro = GetProductDataByGUID(meshGObj.transform.parent.parent.name);

        // Sizes are strings split on '_'. Parts 0 and 2 give the stretch along x and z.
        string[] realStr = tempPro.realSize.Split('_');
        string[] oldStr = tempPro.originalSize.Split('_');

        float xs = 1;
        float ys = 1;

        // When the two size strings are equal, the stretch stays 1. For example, real
        // "1200_..._600" against original "600_..._600" gives xs 2 and ys 1.
        if (tempPro.realSize != tempPro.originalSize)
        {
            xs = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realStr[0]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oldStr[0]);
            ys = DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(realStr[2]) / DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(oldStr[2]);
        }

        MeshFilter mf = meshGObj.GetComponent<MeshFilter>();

        float _widht = 0;
        float _heigth = 0;

        // The double loop over vertex pairs finds the largest x and z difference, which equals the
        // maximum minus the minimum. It logs each vertex.
        foreach (Vector3 v in mf.mesh.vertices)
        {
            shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMeshBaseLWSGX v =" + v);

            foreach (Vector3 v2 in mf.mesh.vertices)
            {
                if (Mathf.Abs(v.x - v2.x) > _widht)
                {
                    _widht = Mathf.Abs(v.x - v2.x);
                }
                if (Mathf.Abs(v.z - v2.z) > _heigth)
                {
                    _heigth = Mathf.Abs(v.z - v2.z);
                }
            }
        }

        // Extents are converted with exceptNum and furnitureScale and stretched by the size ratio
        // before being divided by the tile size.
        _widht = _widht * exceptNum * furnitureScale * xs;
        _heigth = _heigth * exceptNum * furnitureScale * ys;

        Vector3[] vertices = mf.mesh.vertices;
        Vector2[] uvs = new Vector2[mf.mesh.vertices.Length];

        // For example, an extent of 2000 with width 500 gives 4 repeats along x.
        float x_scale = (float)(_widht / width);
        float y_scale = (float)(_heigth / height);

        for (int i = 0; i < vertices.Length; i++)
        {
            // The mapping is planar from above: x becomes u and z becomes v, and height is
            // ignored.
            uvs[i] = new Vector2(vertices[i].x, vertices[i].z);
        }

        // UVs are shifted to start at 0 and divided by their spans, then multiplied by the repeat
        // counts, as in Refresh3DWallMesh.
        float minX = uvs[0].x, minY = uvs[0].y;
        float maxX = uvs[0].x, maxY = uvs[0].y;

        for (int j = 0; j < uvs.Length; j++)
        {
            if (uvs[j].x < minX) { minX = uvs[j].x; }
            if (uvs[j].y < minY) { minY = uvs[j].y; }
        }

        for (int k = 0; k < uvs.Length; k++)
        {
            uvs[k] = new Vector2(uvs[k].x - minX, uvs[k].y - minY);
        }

        maxX = uvs[0].x; maxY = uvs[0].y;
        for (int l = 0; l < uvs.Length; l++)
        {
            if (uvs[l].x > maxX) { maxX = uvs[l].x; }
            if (uvs[l].y > maxY) { maxY = uvs[l].y; }
        }

        for (int kk = 0; kk < uvs.Length; kk++)
        {
            uvs[kk] = new Vector2((uvs[kk].x / maxX) * x_scale, (uvs[kk].y / maxY) * y_scale);
        }
        mf.mesh = DrawMesh(mf.mesh.vertices, uvs, mf.mesh.triangles);
    }

    /// <summary>
    /// Gives a product surface a planar x and z UV mapping like Refresh3DWallMeshBaseLWSGX, with
    /// the tile size taken from the texture or from proLocal's reported pixel size. It stores a
    /// TexSize on the product's ProductFloor depending on the sorts of proLocal and tempProDto. The
    /// product's realSize stretch is not applied here.
    /// </summary>
    public static void Refresh3DWallMeshSGX(GameObject meshGObj, Texture texture, Products proLocal, Products tempProDto)
    {
        shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMeshSGX");
        RoomDto tempR = GetRoomDtoDataByGUID(currentClickRoomGUID);

        int wall_Width_mm;
        int wall_Height_mm;

        // Tile size follows the same pixel-to-millimetre rule as Refresh3DWallMesh, using the
        // clicked room's height for the 256 by 1024 case.
        if (proLocal == null)
        {
            shareMethods.getTextureWidthAndHeightToMillimeter((Texture2D)texture, 0, 0, (int)(returnRoomHeight(tempR) * exceptNum * furnitureScale), out wall_Width_mm, out wall_Height_mm);
        }
        else
        {
            double tex_Width_px = 0, tex_Height_px = 0;
            CSencesController.Instance.fnGetTextureWidthHeight(proLocal.ID, out tex_Width_px, out tex_Height_px);
            shareMethods.getTextureWidthAndHeightToMillimeter((Texture2D)texture, (int)tex_Width_px, (int)tex_Height_px, (int)(returnRoomHeight(tempR) * exceptNum * furnitureScale), out wall_Width_mm, out wall_Height_mm);
        }

        RoomProductDto tempPro = GetProductDataByGUID(meshGObj.transform.parent.parent.name);
        // An empty or missing TexSize is filled with the texture-derived size. An existing one is
        // kept unless an override below applies.
        if (tempPro.ProductFloor.TexSize == null || tempPro.ProductFloor.TexSize.Length < 1)
        {
            tempPro.ProductFloor.TexSize = wall_Width_mm + "_" + wall_Height_mm;
        }

        // None of these overrides apply when isNewAndProgram is set or proLocal is null.
        // defaultQiangZhuanID gets 600 by 300 when tempProDto is null or has sort
        // defaultQiangZhiID.
        if (proLocal != null && proLocal.proSort == ProduceSortList.defaultQiangZhuanID && !DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram && tempProDto == null)
        {
            tempPro.ProductFloor.TexSize = 600 + "_" + 300;
        }

        if (proLocal != null && proLocal.proSort == ProduceSortList.defaultQiangZhuanID && !DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram && tempProDto != null && tempProDto.proSort == ProduceSortList.defaultQiangZhiID)
        {
            tempPro.ProductFloor.TexSize = 600 + "_" + 300;
        }

        // For a defaultQiangZhiID product, the derived size replaces any stored TexSize when
        // tempProDto is null or has either of the two wall sorts. For any other tempProDto sort,
        // the earlier value stays.
        if (proLocal != null && proLocal.proSort == ProduceSortList.defaultQiangZhiID && !DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram && tempProDto == null)
        {
            tempPro.ProductFloor.TexSize = wall_Width_mm + "_" + wall_Height_mm;
        }

        if (proLocal != null && proLocal.proSort == ProduceSortList.defaultQiangZhiID && !DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram && tempProDto != null && tempProDto.proSort == ProduceSortList.defaultQiangZhuanID)
        {
            tempPro.ProductFloor.TexSize = wall_Width_mm + "_" + wall_Height_mm;
        }

        if (proLocal != null && proLocal.proSort == ProduceSortList.defaultQiangZhiID && !DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram && tempProDto != null && tempProDto.proSort == ProduceSortList.defaultQiangZhiID)
        {
            tempPro.ProductFloor.TexSize = wall_Width_mm + "_" + wall_Height_mm;
        }

        // The UVs below use wall_Width_mm and wall_Height_mm, not the stored TexSize, so an
        // overridden 600 by 300 affects only the saved data in this call.
        MeshFilter mf = meshGObj.GetComponent<MeshFilter>();

        float _widht = 0;
        float _heigth = 0;

        // Finds the largest x and z span over all vertex pairs and writes one diagnosis log line
        // per vertex.
        foreach (Vector3 v in mf.mesh.vertices)
        {
            shareMethods.AddDiagnosisLogStrMessage("Refresh3DWallMeshSGX v = " + v);

            foreach (Vector3 v2 in mf.mesh.vertices)
            {
                if (Mathf.Abs(v.x - v2.x) > _widht)
                {
                    _widht = Mathf.Abs(v.x - v2.x);
                }
                if (Mathf.Abs(v.z - v2.z) > _heigth)
                {
                    _heigth = Mathf.Abs(v.z - v2.z);
                }
            }
        }

        _widht = _widht * exceptNum * furnitureScale;
        _heigth = _heigth * exceptNum * furnitureScale;

        Vector3[] vertices = mf.mesh.vertices;
        Vector2[] uvs = new Vector2[mf.mesh.vertices.Length];

        // Repeats are the mesh extent over the tile size. For example, a 1400 by 2100 extent with
        // a 700 mm tile gives 2 by 3.
        float x_scale = (float)(_widht / wall_Width_mm);
        float y_scale = (float)(_heigth / wall_Height_mm);

        for (int i = 0; i < vertices.Length; i++)
        {
            // x and z are projected to UVs, shifted to 0, divided by their spans and multiplied by
            // the repeat counts before the mesh is rebuilt through DrawMesh.
            uvs[i] = new Vector2(vertices[i].x, vertices[i].z);
        }

        float minX = uvs[0].x, minY = uvs[0].y;
        float maxX = uvs[0].x, maxY = uvs[0].y;

        for (int j = 0; j < uvs.Length; j++)
        {
            if (uvs[j].x < minX) { minX = uvs[j].x; }
            if (uvs[j].y < minY) { minY = uvs[j].y; }
        }

        for (int k = 0; k < uvs.Length; k++)
        {
            uvs[k] = new Vector2(uvs[k].x - minX, uvs[k].y - minY);
        }

        maxX = uvs[0].x; maxY = uvs[0].y;
        for (int l = 0; l < uvs.Length; l++)
        {
            if (uvs[l].x > maxX) { maxX = uvs[l].x; }
            if (uvs[l].y > maxY) { maxY = uvs[l].y; }
        }

        for (int kk = 0; kk < uvs.Length; kk++)
        {
            uvs[kk] = new Vector2((uvs[kk].x / maxX) * x_scale, (uvs[kk].y / maxY) * y_scale);
        }
        mf.mesh = DrawMesh(mf.mesh.vertices, uvs, mf.mesh.triangles);
    }
}
