using System;                                                             
using System.Collections;                                                 
using System.Collections.Generic;
using UnityEngine;                                                        
using DG.Tweening;                                                        
                                                                          
public partial class CHouse3D : MonoBehaviour
{
    /// <summary>
    /// for 3D 修改自定义图片的数据
    /// </summary>
    /// <param name="paramsArr"></param>
    /// <param name="currentChooseCustomObj"></param>
    /// <param name="insertUndoRedo"></param>
	public void ModificationCustomImageData(Params paramsArr,GameObject currentChooseCustomObj,bool insertUndoRedo)
    {
        // Takes the new Width and Height from paramsArr and, depending on isJuZhong, isZhengPu and
        // isPingPu, reshapes either the selected image object or its host. The flags are tested
        // against 1, except the texture transfer near the end, which needs isJuZhong to be exactly
        // 0. Returns with nothing changed when no record matches the selected object's name or
        // when currentChooseCustomObj is null.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData start",false);
        // 获取到其中一个自定义图片的数据
        HouseUsedCustomImage tempHouseUsedCustomImage=null;
        if(currentChooseCustomObj!=null)
        {
            // The selected object's name doubles as the image record's GUID.
            tempHouseUsedCustomImage=ShareMethods.GetUserCustomImageDataByGUID(currentChooseCustomObj.name);
        }else
        {
            tempHouseUsedCustomImage=CHouse3D_DragObject.current._lastCustomImage;
        }
        if(tempHouseUsedCustomImage==null||currentChooseCustomObj==null)
        {
            return;
        }
        // 初始化当前的模型
        GameObject currentObjTemp=GetCustomCurrentWallObj(tempHouseUsedCustomImage);
        if(currentObjTemp==null)
        {
            return;
        }
        // 获取到对应的宿主数据
        // 以下数据可能用到的就进行初始化的工作
        RoomWallDto currentWallDTO=null;
        RoomDto currentRoomDto=null;
        BoDaXianDto currentBoDaXianDto=null;
        YaoXianDto currentYaoXiaDto=null;
        // Category matching is case-insensitive. The host DTOs fetched here are passed to the undo
        // entry below, and a category that matches no case leaves all four null. Floor and ceiling
        // rooms are found by the host object's name, the sections by the GUID held on the host's
        // FurnitureInfo3D.
        switch(tempHouseUsedCustomImage.BelongCategory.ToLower())
        {
            case "wall":
            currentWallDTO=ShareMethods.GetWallDataByGUID(tempHouseUsedCustomImage.WallGUID);
            break;
            case "floor":
            currentRoomDto=ShareMethods.GetRoomDtoDataByGUID(currentObjTemp.name);
            break;
            case "celling":
            currentRoomDto=ShareMethods.GetRoomDtoDataByGUID(currentObjTemp.name);
            break;
            case "bodaxianfenqu":
            if(currentObjTemp.GetComponent<FurnitureInfo3D>()!=null&&currentObjTemp.GetComponent<FurnitureInfo3D>().boDaXianDto!=null)
            {
                currentBoDaXianDto=ShareMethods.GetBoDaXianDtoByGUID(currentObjTemp.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
            }
            break;
            case "yaoxianfenqu":
            if(currentObjTemp.GetComponent<FurnitureInfo3D>()!=null&&
                currentObjTemp.GetComponent<FurnitureInfo3D>().yaoXianDto!=null)
            {
                currentYaoXiaDto=ShareMethods.shareMethods.getYaoXianDtoByGUID(currentObjTemp.GetComponent<FurnitureInfo3D>().yaoXianDto.GUID);
            }
            break;
        }
        // 如果需要进行存储undo和redo
        if(insertUndoRedo)
        {
            // The entry is inserted before Width and Height are overwritten below, so the record
            // passed in still holds the values from before this edit.
            CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.ChangeCustomerImage,tempHouseUsedCustomImage,currentRoomDto,currentWallDTO,currentBoDaXianDto,currentYaoXiaDto);
        }
        // 修改数据
        tempHouseUsedCustomImage.Width=paramsArr.width;
        tempHouseUsedCustomImage.Height=paramsArr.height;
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 1",false);
        // This branch gives the selected object, not the host, to the UV and mesh calls.
        // Afterwards ShowType becomes JuZhong and UVRotate is read back from the selected object's
        // material.
        if(paramsArr.isJuZhong==1)
        {
            // 居中的话 
            // 如果需要修改的话直接调整UV并且刷新其UV
            switch(tempHouseUsedCustomImage.BelongCategory.ToLower())
            {
                case "wall":
                CHouse3D_DragObject.current.CreateCustomImageMeshUV_Center(currentChooseCustomObj,ShareMethods.GetWallDataByGUID(tempHouseUsedCustomImage.WallGUID),tempHouseUsedCustomImage,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                break;
                case "floor":
                // 首先调整为被调整的那条线最上为例
                CHouse3D_DragObject.current.CreateCustomImageMeshUV_FloorCenter(currentChooseCustomObj,tempHouseUsedCustomImage,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                // 刷新当前的Mesh
                ShareMethods.Refresh3DFloorMesh(currentChooseCustomObj,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                break;
                case "celling":
                // 首先调整为被调整的那条线最上为例
                CHouse3D_DragObject.current.CreateCustomImageMeshUV_FloorCenter(currentChooseCustomObj,tempHouseUsedCustomImage,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height,false);
                // 刷新当前的Mesh
                ShareMethods.Refresh3DFloorMesh(currentChooseCustomObj,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                break;
                case "bodaxianfenqu":
                // 首先调整为被调整的那条线最上为例
                CHouse3D_DragObject.current.CreateCustomImageMeshUV_FloorCenter(currentChooseCustomObj,tempHouseUsedCustomImage,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                // 刷新当前的Mesh
                ShareMethods.Refresh3DFloorMesh(currentChooseCustomObj,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                break;
                case "yaoxianfenqu":
                // 判断当前的腰线方向
                if(currentObjTemp.GetComponent<FurnitureInfo3D>()==null)
                {
                    // Leaving here skips the ShowType and UVRotate updates, although Width and
                    // Height were already written and any undo entry already inserted.
                    return;
                }
                // Here the DTO is taken straight from the component instead of being fetched again
                // by GUID.
                currentYaoXiaDto=currentObjTemp.GetComponent<FurnitureInfo3D>().yaoXianDto;
                // The section's face letter is mapped onto the record: face "a" marks the image as
                // on "_A", any other value as on "_B". The UVs are then built against the wall
                // that owns the section.
                if(currentYaoXiaDto.WallMeshName=="a")
                {
                    tempHouseUsedCustomImage.WallMeshName="_A";
                }else
                {
                    tempHouseUsedCustomImage.WallMeshName="_B";
                }
                CHouse3D_DragObject.current.CreateCustomImageMeshUV_Center(currentChooseCustomObj,ShareMethods.GetWallDataByGUID(currentYaoXiaDto.WallGUID),tempHouseUsedCustomImage,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                break;
            }
            tempHouseUsedCustomImage.ShowType=CustomImageType.JuZhong;
            // mainTextureScale.x is stored in UVRotate; the wall path below feeds UVRotate back as
            // the part after "2_" in SetUVMeshChange_Angle's argument.
            tempHouseUsedCustomImage.UVRotate=currentChooseCustomObj.GetComponent<Renderer>().material.mainTextureScale.x;
        }else
        {
            // Every isJuZhong value other than 1 lands here. The host mesh is resized to the
            // image, or the image to the whole host when isZhengPu is 1, and the size is written
            // into the host DTO as TexSize.
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 2",false);
            // 一些参数
            float leftX=0;
            float rightX=0;
            float topZ=0;
            float bottomZ=0;
            switch(tempHouseUsedCustomImage.BelongCategory.ToLower())
            {
                case "wall":
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 3",false);
                currentWallDTO=ShareMethods.GetWallDataByGUID(tempHouseUsedCustomImage.WallGUID);
                // 获取当前房间
                currentRoomDto=ShareMethods.GetRoomDtoDataByGUID(currentWallDTO.RoomDtoGuid);
                // 获取到当前的间高度为
                float currentHeightTemp=ShareMethods.returnRoomHeight(currentRoomDto)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                // 判断墙面A或者B
                string AOrBYaoXian=string.Empty;
                // The face is read from the record's WallMeshName with a case-sensitive Contains
                // and turned into the lower-case letter used by YaoXianList entries. If the name
                // holds neither "A" nor "B" the letter stays empty, and since Contains of an empty
                // string is true, every entry on the wall is then checked.
                if(tempHouseUsedCustomImage.WallMeshName.Contains("A"))
                {
                    AOrBYaoXian="a";
                }else if(tempHouseUsedCustomImage.WallMeshName.Contains("B"))
                {
                    AOrBYaoXian="b";
                }
                // 判断当前是否存在腰线
                if(currentWallDTO.YaoXianList!=null && currentWallDTO.YaoXianList.Count>0)
                {
                    foreach(var v in currentWallDTO.YaoXianList)
                    {
                        if(v.DeleteStatus==1)
                        {
                            continue;
                        }
                        // Keeps the lowest MarginFloor among entries on this face whose
                        // DeleteStatus is not 1 and that sit below the current height. Example:
                        // scaled room height 2800 with entries at 1200 and 900 ends at 900, so a
                        // full-height image stops at the lowest YaoXian.
                        if(v.WallMeshName.Contains(AOrBYaoXian) && currentHeightTemp>v.MarginFloor)
                        {
                            currentHeightTemp=(float)v.MarginFloor;
                        }
                    }
                }
                // 以上是为了读取防止和腰线重叠
                if(paramsArr.isZhengPu==1)
                {
                    // Width is the length of the mesh bounds' diagonal in the XZ plane, which is
                    // the face length for a face with no depth, whatever direction it runs; bounds
                    // from (0,0) to (3,4) give 5 before scaling. Height is the YaoXian-limited
                    // room height.
                    tempHouseUsedCustomImage.Width=Vector2.Distance(new Vector2(currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.min.x,currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.min.z),new Vector2( currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.max.x,currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.max.z))*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                    tempHouseUsedCustomImage.Height=currentHeightTemp;

                }
                // 更新当前数据
                if(tempHouseUsedCustomImage.WallMeshName.Contains("A"))
                {
                    // TexSize is "width_height" with both values truncated to int, so 1234.7 by
                    // 900 becomes "1234_900". The same A/B test as above picks which of the wall's
                    // two texture slots gets it, and a name with neither letter writes nothing.
                    currentWallDTO.WallMeshATex.TexSize=((int)tempHouseUsedCustomImage.Width).ToString()+"_"+((int)tempHouseUsedCustomImage.Height).ToString();
                }else if(tempHouseUsedCustomImage.WallMeshName.Contains("B"))
                {
                    currentWallDTO.WallMeshBTex.TexSize=((int)tempHouseUsedCustomImage.Width).ToString()+"_"+((int)tempHouseUsedCustomImage.Height).ToString();
                }
                // 按照调整过的尺寸设置模型的数据
                ShareMethods.AccordingLengWidthRefreshMesh(currentObjTemp,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height,currentHeightTemp/ShareMethods.exceptNum/ShareMethods.furnitureScale);
                // 设置UV
                ShareMethods.SetUVMeshChange_Angle(currentObjTemp,"2_"+tempHouseUsedCustomImage.UVRotate);
                break;
                case "floor":
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 4",false);
                // Floor, ceiling and BoDaXian hosts share this scan. Vertex 0 seeds the extremes,
                // so the mesh needs at least one vertex. After the loop leftX and rightX are the
                // smallest and largest x, topZ is the smallest z and bottomZ the largest.
                leftX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].x;
                rightX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].x;
                topZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].z;
                bottomZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].z;
                for(int i=0;i<currentObjTemp.GetComponent<MeshFilter>().mesh.vertices.Length;i++)
                {
                    if(leftX>currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x)
                    {
                        leftX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x;
                    }
                    if(rightX<currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x)
                    {
                        rightX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x;
                    }
                    if(topZ>currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z)
                    {
                        topZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z;
                    }
                    if(bottomZ < currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z)
                    {
                        bottomZ= currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z;
                    }
                }
                if(paramsArr.isZhengPu==1)
                {
                    // With isZhengPu the image covers the host's bounding rectangle: x from -2 to
                    // 3 and z from -1 to 4 give a Width and Height of 5 each, times exceptNum and
                    // furnitureScale.
                    tempHouseUsedCustomImage.Width=(rightX-leftX)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                    tempHouseUsedCustomImage.Height=(bottomZ-topZ)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                }
                currentRoomDto=ShareMethods.GetRoomDtoDataByGUID(currentObjTemp.name);
                // ProductID is set to "0" along with the new TexSize before the material is
                // rebuilt from the room DTO. The 2D floor found by the room GUID is then resized
                // to match.
                currentRoomDto.FloorTex.TexSize=((int)tempHouseUsedCustomImage.Width).ToString()+"_"+((int)tempHouseUsedCustomImage.Height).ToString();
                currentRoomDto.FloorTex.ProductID="0";
                ChangeFloorMaterial.changeFloorMaterial(currentObjTemp,currentRoomDto);
                ShareMethods.Refresh3DFloorMesh(currentObjTemp,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                GameObject flobj2D=ShareMethods.GetFloorGObj(currentRoomDto.gUID); 
                ShareMethods.Refresh2DFloorMesh(flobj2D,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                break;
                case "celling":
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 5",false);
                leftX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].x;
                rightX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].x;
                topZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].z;
                bottomZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].z;
                for(int i=0;i<currentObjTemp.GetComponent<MeshFilter>().mesh.vertices.Length;i++)
                {
                    if(leftX>currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x)
                    {
                        leftX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x;
                    }
                    if(rightX<currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x)
                    {
                        rightX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x;
                    }
                    if(topZ>currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z)
                    {
                        topZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z;
                    }
                    if(bottomZ < currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z)
                    {
                        bottomZ= currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z;
                    }
                }
                if(paramsArr.isZhengPu==1)
                {
                    tempHouseUsedCustomImage.Width=(rightX-leftX)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                    tempHouseUsedCustomImage.Height=(bottomZ-topZ)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                }
                currentRoomDto=ShareMethods.GetRoomDtoDataByGUID(currentObjTemp.name);
                // Ceiling handling differs from floor in writing CeilingTex, calling
                // changeFloorMaterial with false instead of the room DTO, and leaving any 2D
                // object alone.
                currentRoomDto.CeilingTex.ProductID="0";
                currentRoomDto.CeilingTex.TexSize=((int)tempHouseUsedCustomImage.Width).ToString()+"_"+((int)tempHouseUsedCustomImage.Height).ToString();
                ChangeFloorMaterial.changeFloorMaterial(currentObjTemp,false);
                ShareMethods.Refresh3DFloorMesh(currentObjTemp,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                break;
                case "bodaxianfenqu":
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 6",false);
                leftX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].x;
                rightX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].x;
                topZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].z;
                bottomZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[0].z;
                for(int i=0;i<currentObjTemp.GetComponent<MeshFilter>().mesh.vertices.Length;i++)
                {
                    if(leftX>currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x)
                    {
                        leftX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x;
                    }
                    if(rightX<currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x)
                    {
                        rightX=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].x;
                    }
                    if(topZ>currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z)
                    {
                        topZ=currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z;
                    }
                    if(bottomZ < currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z)
                    {
                        bottomZ= currentObjTemp.GetComponent<MeshFilter>().mesh.vertices[i].z;
                    }
                }
                if(paramsArr.isZhengPu==1)
                {
                    tempHouseUsedCustomImage.Width=(rightX-leftX)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                    tempHouseUsedCustomImage.Height=(bottomZ-topZ)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                }
                // Returns here after Width and Height may already have been replaced, without
                // writing TexSize or ShowType.
                if(currentObjTemp.GetComponent<FurnitureInfo3D>()==null)
                {
                    return;
                }
                // The section DTO is fetched again by the GUID on the host's FurnitureInfo3D. Both
                // its 3D host and the 2D copy under BoDaXianParent_2D, found by that GUID, get the
                // material and mesh refresh.
                currentBoDaXianDto=ShareMethods.GetBoDaXianDtoByGUID(currentObjTemp.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
                currentBoDaXianDto.FloorTex.TexSize=((int)tempHouseUsedCustomImage.Width).ToString()+"_"+((int)tempHouseUsedCustomImage.Height).ToString();
                ChangeFloorMaterial.changeFloorMaterial(currentObjTemp,currentBoDaXianDto);
                ShareMethods.Refresh3DFloorMesh(currentObjTemp,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                GameObject flobj2DDd=ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,currentBoDaXianDto.GUID); 
                ChangeFloorMaterial.changeFloorMaterial(flobj2DDd,currentBoDaXianDto);
                ShareMethods.Refresh2DFloorMesh(flobj2DDd,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height);
                currentBoDaXianDto.FloorTex.TexSize=((int)tempHouseUsedCustomImage.Width).ToString()+"_"+((int)tempHouseUsedCustomImage.Height).ToString();
                break;
                case "yaoxianfenqu":
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 7",false);
                if(currentObjTemp.GetComponent<FurnitureInfo3D>()==null)
                {
                    return;
                }
                currentYaoXiaDto=ShareMethods.shareMethods.getYaoXianDtoByGUID(currentObjTemp.GetComponent<FurnitureInfo3D>().yaoXianDto.GUID);
                currentRoomDto=ShareMethods.GetRoomDtoDataByGUID(currentYaoXiaDto.RoomGUID);
                // 判断当前腰线的高度
                float currentYaoxianHeight=ShareMethods.returnRoomHeight(currentRoomDto)*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                 currentYaoxianHeight=currentYaoxianHeight-(float)currentYaoXiaDto.MarginFloor;
                // 判断是否存在其他腰线贴花
                RoomWallDto currentWallDTOYaoXian=ShareMethods.GetWallDataByGUID(currentYaoXiaDto.WallGUID);
                foreach(YaoXianDto tempYaoXian in currentWallDTOYaoXian.YaoXianList)
                {
                    if(tempYaoXian.DeleteStatus==1)
                    {
                        continue;
                    }
                    // Shrinks that space to the gap up to the nearest YaoXian above this one on
                    // the same face (face names compared case-insensitively), skipping entries
                    // whose DeleteStatus is 1 and this entry itself. Example: room 2800, this one
                    // at 900 and another at 1500 give 1900 and then 600.
                    if(currentYaoXiaDto.WallMeshName.ToLower()==tempYaoXian.WallMeshName.ToLower()&&tempYaoXian.GUID!=currentYaoXiaDto.GUID&&tempYaoXian.MarginFloor>currentYaoXiaDto.MarginFloor&&(float)(tempYaoXian.MarginFloor-currentYaoXiaDto.MarginFloor)<currentYaoxianHeight)
                    {
                        currentYaoxianHeight=(float)(tempYaoXian.MarginFloor-currentYaoXiaDto.MarginFloor);
                    }
                }
                if(paramsArr.isZhengPu==1)
                {
                    tempHouseUsedCustomImage.Width=Vector2.Distance(new Vector2(currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.min.x,currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.min.z),new Vector2( currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.max.x,currentObjTemp.GetComponent<MeshFilter>().mesh.bounds.max.z))*ShareMethods.exceptNum*ShareMethods.furnitureScale;
                    // Width uses the same XZ bounds diagonal as the wall case; the height is the
                    // space found above.
                    tempHouseUsedCustomImage.Height=currentYaoxianHeight;
                }
                currentYaoXiaDto.WallTex.TexSize=((int)tempHouseUsedCustomImage.Width).ToString()+"_"+((int)tempHouseUsedCustomImage.Height).ToString();
                ShareMethods.AccordingLengWidthRefreshMesh(currentObjTemp,(float)tempHouseUsedCustomImage.Width,(float)tempHouseUsedCustomImage.Height,currentYaoxianHeight/ShareMethods.exceptNum/ShareMethods.furnitureScale);
                break;
            }
            // Read from the host's material after the mesh refresh; on a later call, the wall path
            // passes this value to SetUVMeshChange_Angle.
            tempHouseUsedCustomImage.UVRotate=currentObjTemp.GetComponent<Renderer>().material.mainTextureScale.x;
            if(tempHouseUsedCustomImage.BelongCategory.ToLower()=="wall")
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 8",false);
                // 遍历当前墙面的屏蔽其他的贴花
                foreach(HouseUsedCustomImage tempchild in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if(tempchild.State==1)
                    {
                        continue;
                    }
                    if(tempchild.ShowType==CustomImageType.JuZhong)
                    {
                        continue;
                    }
                    if(tempchild.gUID==tempHouseUsedCustomImage.gUID)
                    {
                        continue;
                    }
                    if(tempchild.WallGUID==tempHouseUsedCustomImage.WallGUID&&tempchild.WallMeshName==tempHouseUsedCustomImage.WallMeshName)
                    {
                        tempchild.State=1;
                    }
                }
            }else
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 9",false);
                // For non-wall hosts the match is on WallGUID and category, as WallGUID here holds
                // the room or section GUID.
                foreach(HouseUsedCustomImage tempchild in ShareMethods.currentProgramData.HouseUsedCustomImage)
                {
                    if(tempchild.State==1)
                    {
                        continue;
                    }
                    if(tempchild.ShowType==CustomImageType.JuZhong)
                    {
                        continue;
                    }
                    if(tempchild.gUID==tempHouseUsedCustomImage.gUID)
                    {
                        continue;
                    }
                    if(tempchild.WallGUID==tempHouseUsedCustomImage.WallGUID&&tempchild.BelongCategory.ToLower()==tempHouseUsedCustomImage.BelongCategory.ToLower())
                    {
                        tempchild.State=1;
                    }
                }
            }
            // The selected object's texture is assigned to the host material and copied to the 2D
            // floor or 2D section where there is one. The selected object is then destroyed, which
            // Unity does at the end of the frame, so the caller must not use it afterwards.
            if(paramsArr.isJuZhong==0&&currentChooseCustomObj!=null)
            {
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData 11",false);
                //从库里面获取材质信息
                currentObjTemp.GetComponent<Renderer>().material.mainTexture=currentChooseCustomObj.GetComponent<Renderer>().material.mainTexture;
                if(tempHouseUsedCustomImage.BelongCategory.ToLower()=="floor")
                {
                    currentRoomDto=ShareMethods.GetRoomDtoDataByGUID(currentObjTemp.name);
                    GameObject flobj2D=ShareMethods.GetFloorGObj(currentRoomDto.gUID); 
                    if(flobj2D!=null)
                    {
                        ChangeFloorMaterial.changeFloorMaterial(flobj2D,true);
                        flobj2D.GetComponent<Renderer>().material.mainTexture=currentChooseCustomObj.GetComponent<Renderer>().material.mainTexture;
                    }
                }else if(tempHouseUsedCustomImage.BelongCategory.ToLower()=="bodaxianfenqu")
                {
                    GameObject flobj2D=ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,tempHouseUsedCustomImage.WallGUID); 
                    ChangeFloorMaterial.changeFloorMaterial(flobj2D,true);
                    flobj2D.GetComponent<Renderer>().material.mainTexture=currentChooseCustomObj.GetComponent<Renderer>().material.mainTexture;
                }
                GameObject.Destroy(currentChooseCustomObj);
            }
            // PingPu wins when both flags are 1; with neither set, ShowType keeps its earlier
            // value.
            if(paramsArr.isPingPu==1)
            {
                tempHouseUsedCustomImage.ShowType=CustomImageType.PingPu;
            }else if(paramsArr.isZhengPu==1)
            {
                tempHouseUsedCustomImage.ShowType=CustomImageType.ZhengPu;
            }
        }
	    ShareMethods.shareMethods.AddDiagnosisLogStrMessage("ModificationCustomImageData end",false);
    }
    /// <summary>
    /// 获取到自定义图片镶嵌的父节点
    /// </summary>
    /// <returns></returns>
    public GameObject GetCustomCurrentWallObj(HouseUsedCustomImage parms,bool is2D=false)
    {
        // Maps a record to its host object by category, case-insensitively. A null record or an
        // unmatched category yields null. is2D changes the result only for bodaxianfenqu, which
        // then searches BoDaXianParent_2D instead of boDaXianParent.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetCustomCurrentWallObj start",false);
        GameObject returnGameObj = null;
        GameObject flloorAndCellingChildTemp=null;
        if (parms == null)
        {
            return returnGameObj;
        }
        switch (parms.BelongCategory.ToLower())
        {
            case "wall":
                returnGameObj = CHouse3D_DragObject.current.returnWallChildObj(parms.WallGUID, parms.WallMeshName);
                break;
            case "floor":
                // The room lookup fills two out values: floor takes the second and celling the
                // first, and the other one goes to a scratch variable.
                ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(parms.WallGUID,out flloorAndCellingChildTemp,out returnGameObj);
                break;
            case "celling":
                ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(parms.WallGUID,out returnGameObj,out flloorAndCellingChildTemp);
                break;
            case "bodaxianfenqu":
            if(is2D)
            {
                returnGameObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,parms.WallGUID);
            }else
            {
                returnGameObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,parms.WallGUID);
            }
                break;
            case "yaoxianfenqu":
            // YaoXian sections are searched under yaoXianParent by the record's WallGUID, with no
            // 2D variant.
            returnGameObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent,parms.WallGUID);
                break;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetCustomCurrentWallObj end",false);
        return returnGameObj;
    }
    //为模型换材料
    public IEnumerator DownLoadTexture(GameObject furniture, ProductModelTextures textureData,Products dtoParms)
    {
        // This coroutine needs a furniture object with at least one child plus non-null texture
        // data and product; otherwise it only logs. The first child holds the model, and its
        // children are the parts to retexture.
        ShareMethods.shareMethods.AddLogStrMessage("DownLoadTexture start",false);
        if (furniture != null && furniture.transform != null && furniture.transform.childCount > 0&&textureData!=null&&dtoParms!=null)
        {
            //物件的第一个子对象为物件的模型，模型的子对象为实际的obj 
            GameObject subObj = furniture.transform.GetChild(0).gameObject;

            if (subObj != null && subObj.transform.childCount > 0)
            {
                //循环出所有对象，否则替换材质后由于模型的复杂性会导致材质丢失
                for (int i = 0; i < subObj.transform.childCount; i++)
                {
                    GameObject childobj = subObj.transform.GetChild(i).gameObject;
                    // Parts whose lower-cased name contains "bed_point" or "xnt", or that have no
                    // Renderer, are skipped.
                    if (childobj != null && !childobj.name.ToLower().Contains("bed_point") && !childobj.name.ToLower().Contains("xnt") && childobj.GetComponent<Renderer>() != null)
                    {
                        // Waiting on the shader coroutine means the parts are processed strictly
                        // one after another.
                        yield return StartCoroutine(ShareMethods.shareMethods.SetChildGObjShader(childobj, textureData.TextureList,dtoParms));
                        // 判断当前资源列表的MU3D资源列表
                        if (textureData.ImageU3DUrl != null && textureData.ImageU3DUrl.Length > 0)
                        {
                            // The texture download is only started, not awaited; its result
                            // arrives later through DownLoadMainTextureCallBacks with this part.
                            DownloadManage.downloadManage.downloadTestureAsset2(textureData.ImageU3DUrl, textureData.ImageU3DFileResourceSize, textureData.smallImageU3DUrl, textureData.smallImageU3DUrlResourceSize
                                , textureData.NormalU3DUrl, textureData.NormalU3DFileSizeByte, new DownloadManage.DownLoadTextureCallBack(DownLoadMainTextureCallBacks), childobj, dtoParms);
                            #region 切换材质颜色变暗问题修改
                            // For these two proSort values the loop moves on without touching the
                            // colour.
                            if ((dtoParms.proSort == ProduceSortList.defaultGuiZaoNiSuCai || dtoParms.proSort == ProduceSortList.defaultGuiZaoNiChanPin))
                            {
                                continue;
                            }
                            if(childobj!=null && childobj.GetComponent<Renderer>() != null && childobj.GetComponent<Renderer>().material.HasProperty("_Color"))
                            {
                                // Only fully opaque materials are reset to white, so a material
                                // with partial alpha keeps its colour. The reset happens only when
                                // ImageU3DUrl is non-empty.
                                if(childobj.GetComponent<Renderer>().material.color.a>=1)
                                {
                                    childobj.GetComponent<Renderer>().material.color=Color.white;
                                }
                            }
                           #endregion
                        }
                    }
                }

            }
        }
        ShareMethods.shareMethods.AddLogStrMessage("DownLoadTexture end",false);
    }

    /// <summary>
    /// 下载贴图后的回调
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="obj"></param>
    public void DownLoadMainTextureCallBack(Texture2D texture, GameObject obj, Products proLocal,string downloadURL)
    {
        // Matches DownloadManage.DownLoadTextureCallBack and is used for 2D objects. The texture
        // goes onto the object's UITexture when the texture, the object and the UITexture are all
        // present, and is dropped otherwise.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("DownLoadMainTextureCallBack start",false);
        if (texture != null && obj != null && obj.GetComponent<UITexture>()!=null)
        {
            //为物件替换材质
            obj.GetComponent<UITexture>().mainTexture = texture;
        }

        ShareMethods.shareMethods.AddDiagnosisLogStrMessage( "DownLoadMainTextureCallBack end  ", false);
    }
    //下载模型，下载模型后的回调
    public void DownLoadModelCallBackTo(ProductModels proDtoModel, GameObject obj, FurnitureData furD, FurnitureInfo3D furData, ProductModels modelData)
    {
        // Runs once a model has loaded. It needs modelData, obj and furData and stops early
        // without error when any is null.
        if (modelData == null || obj == null||furData==null)
        {
            return;
        }
        ShareMethods.shareMethods.AddLogStrMessage( "DownLoadModelCallBackTo start  ", false);
        // currentChooseProduct is a field of CHouse3D. It is set before the later early returns,
        // so it points at obj even when the method stops below.
        currentChooseProduct = obj;
        //放入到FurniturePanel中，以便后续刷新使用
        obj.transform.parent = GlobalObject.furniturePanel.transform;
        // The product DTO comes from furData; without it nothing is sized or textured.
        RoomProductDto dtoParms = furData.GetMyProductDto();
        if (dtoParms == null)
        {
            return;
        }
        //设置物件
        GameObject gobject = obj;
        // The object's XNT child gets its own FurnitureInfo3D, created if missing, and the fields
        // below are copied onto it from furData.
        GameObject xntObj = CHouse3D_Drag.getXNT(gobject);

        if (gobject == null || xntObj == null)
        {
            return;
        }
        //放入到XNT层中
        if(xntObj.GetComponent<FurnitureInfo3D>()==null)
        {
            xntObj.AddComponent<FurnitureInfo3D>();
        }
        ShareMethods.shareMethods.AddLogStrMessage( "DownLoadModelCallBackTo 1  ", false);
        FurnitureInfo3D xntFurData = xntObj.GetComponent<FurnitureInfo3D>();
        if (xntFurData == null)
        {
            return;
        }
        {

            //把当前的FurnitureInfo3D的数据传递到下面来
            xntFurData.parentWall = furData.parentWall;
            xntFurData.dtoParms= furData.dtoParms;
            xntFurData.myType = furData.myType;
            xntFurData.myProGUID = furData.myProGUID;
            xntFurData.myProSort = furData.myProSort;
            xntFurData.parentWall = furData.parentWall;
            xntFurData.isNewPinHua = furData.isNewPinHua;
            xntFurData.yaoXianDto = furData.yaoXianDto;
            xntFurData.boDaXianDto = furData.boDaXianDto;

        }
        // 设置模型的大小
        dtoParms.originalSize = modelData.Length + "_" + modelData.Weight + "_" + modelData.Height;
        dtoParms.realSize = modelData.ProductLength + "_" + modelData.ProductWeight + "_" + modelData.ProductHeight;

        // 长 高 宽
        #region 设置尺寸
        float scaleLength = (float)modelData.ProductLength / (float)modelData.Length;
        float scaleHeight = (float)modelData.ProductHeight / (float)modelData.Height;
        float scaleWeight = (float)modelData.ProductWeight / (float)modelData.Weight;
         currentChooseProduct.transform.GetChild(0).localScale = new Vector3(scaleLength, scaleHeight, scaleWeight);
        #endregion
        ShareMethods.shareMethods.AddLogStrMessage( "DownLoadModelCallBackTo 2  ", false);
        //计算角度
        #region 设置角度
        if (dtoParms.categoryID == 7333)
        {
            currentChooseProduct.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(currentChooseProduct.transform.GetChild(0).rotation.eulerAngles.x, (float)dtoParms.angle, currentChooseProduct.transform.GetChild(0).rotation.eulerAngles.z));
        }
        else
        {
            currentChooseProduct.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(currentChooseProduct.transform.GetChild(0).rotation.eulerAngles.x, -(float)dtoParms.angle + 180, currentChooseProduct.transform.GetChild(0).rotation.eulerAngles.z));
        }
        #endregion
        // Mirroring from the DTO's FlipStatus is applied after scale and rotation.
        ChangeProduct.Instance.FurnitureMirrorImage(dtoParms.FlipStatus, currentChooseProduct, true, false);
        ShareMethods.shareMethods.AddLogStrMessage( "DownLoadModelCallBackTo 3  ", false);
            GameObject furobj2D = ShareMethods.GetProductGObj(dtoParms.gUID,null);
        // The 2D icon size is the model footprint divided by furnitureScale and truncated to int:
        // Length gives the width and Weight the height.
        int vector2Width = (int)(modelData.Length / ShareMethods.furnitureScale);
        int vector2Hegght = (int)(modelData.Weight / ShareMethods.furnitureScale);

        if (furobj2D != null)
        {
            // The plan image download is started without waiting. The widget and BoxCollider are
            // resized at once from the model size, with a collider depth of 1.
            DownloadManage.downloadManage.downloadTestureAsset2(modelData.PlanformUrl,0 ,null,0,null,0,new DownloadManage.DownLoadTextureCallBack(cHouse3D.DownLoadMainTextureCallBack)
                                , furobj2D, furData.dtoParms);
            furobj2D.GetComponent<UITexture>().GetComponent<UIWidget>().width = vector2Width;
            furobj2D.GetComponent<UITexture>().GetComponent<UIWidget>().height = vector2Hegght;
            furobj2D.GetComponent<BoxCollider>().size = new Vector3(vector2Width, vector2Hegght, 1);
        }
        // 当前模型的ID
        ProductModelTextures modelMakeUPData = CSencesController.Instance.fnGetProductModelTextures(dtoParms.MakeupID);
        //给家具贴图
        if (currentChooseProduct != null)
        {
            // 添加父节点模型
            if(furData.dtoParms.ModelList!=null&&furData.dtoParms.ModelList.Count>0)
            {
                // 判断当前模型是否包含
                if(!furData.dtoParms.ModelList.Contains(modelData))
                {
                    furData.dtoParms.ModelList.Add(modelData);
                }
                // 遍历当前是否存在
                foreach(ProductModels temp in furData.dtoParms.ModelList)
                {
                    if(temp!=null)
                    {
                        if(temp.ID==modelMakeUPData.ModelID)
                        {
                            if(temp.ModelMakeUPList!=null)
                            {
                                if(!temp.ModelMakeUPList.Contains(modelMakeUPData))
                                {
                                    temp.ModelMakeUPList.Add(modelMakeUPData);
                                }
                            }else
                            {
                                temp.ModelMakeUPList=new List<ProductModelTextures>();
                                temp.ModelMakeUPList.Add(modelMakeUPData);
                            }
                        }
                    }
                }
            }else
            {
                // An empty or missing ModelList starts over with just this model, and the model's
                // ModelMakeUPList is replaced by a new list holding only this makeup.
                furData.dtoParms.ModelList = new List<ProductModels>();
                furData.dtoParms.ModelList.Add(modelData);
                modelData.ModelMakeUPList = new List<ProductModelTextures>();
                modelData.ModelMakeUPList.Add(modelMakeUPData);
            }
            // Texturing runs as a separate coroutine on cHouse3D and is not awaited, so this
            // method returns before the textures are applied.
            StartCoroutine(cHouse3D.DownLoadTexture(currentChooseProduct,modelMakeUPData, furData.dtoParms));
        }
        ShareMethods.shareMethods.AddLogStrMessage("DownLoadModelCallBackTo end  ", false);
    }

}
