/*
 * Stores one room's design data: GUID references to its points, walls and products, ceiling and
 * floor textures, lights, sun and HDR settings, plus saved camera viewpoints and lighting
 * templates. The viewpoint methods read the live 3D camera when adding and look entries up by GUID
 * in either a normal or a panorama list. The template methods move lighting in both directions:
 * add and update copy the room's sunDto and addLightList into a template, and load copies a
 * template back into them. curSelectCustomerLightModeGUID ties them together, since update writes
 * only to the template it names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoomDto
{
    public RoomDto()
    {

    }
    /// <summary>
    /// The copy gets its own CeilingTex and FloorTex, so this object keeps its own. Each BoDaXianList
    /// and addLightList entry is replaced with a copy; those lists, like the point, wall and camera
    /// lists, stay shared between the two.
    /// </summary>
    public RoomDto Clone()
    {
        RoomDto copy = (RoomDto)this.MemberwiseClone();
        copy.CeilingTex = CeilingTex.Clone();
        copy.FloorTex = FloorTex.Clone();

        for (int i = 0; i < BoDaXianList.Count; i++)
        {
            this.BoDaXianList[i] = this.BoDaXianList[i].Clone();
        }
        for (int i = 0; i < addLightList.Count; i++)
        {
            this.addLightList[i] = this.addLightList[i].Clone();
        }

        return copy;
    }
    /// <summary>
    /// Resolves each GUID in PointGUIDList through ShareMethods.GetPointDataByGUID, in list order,
    /// and returns the x/y of the points found, narrowed from double to float. GUIDs that resolve
    /// to null or to a point with DeleteStatus 1 are skipped, so the result can be shorter than
    /// PointGUIDList: with [p1, p2, p3] where p2 is deleted, it returns two vectors, for p1 and p3.
    /// </summary>
    public List<Vector2> getRoomPointV2s()
    {
        List<Vector2> re = new List<Vector2>();

        foreach(string guid in PointGUIDList)
        {
            RoomPointDto point = ShareMethods.GetPointDataByGUID(guid);
            if (point == null)
            {
                continue;
            }
            if (point.DeleteStatus == 1)
            {
                continue;
            }
            Vector2 v2 = new Vector2((float)point.x, (float)point.y);
            re.Add(v2);
        }
        return re;
    }

    public string id
    {
        get;
        set;
    }

    public string gUID
    {
        get;
        set;
    }
    public string name
    {
        get;
        set;
    }
    public string romeTypeCode
    {
        get;
        set;
    }
    public int RoomHeight
    {
        get;
        set;
    }
    public string roomSize
    {
        get;
        set;
    }
    public string ceilingTextureID
    {
        get;
        set;
    }
    public string ceilingTextureDownloadURL
    {
        get;
        set;
    }
    public string ceilingTextureColor
    {
        get;
        set;
    }
    public string floorTextureID
    {
        get;
        set;
    }
    public string floorTextureDownloadURL
    {
        get;
        set;
    }
    public string floorTextureColor
    {
        get;
        set;
    }
    public double floorMaterialArea
    {
        get;
        set;
    }
    public double ceilingMaterialArea
    {
        get;
        set;
    }
    public string floorCategoryID
    {
        get;
        set;
    }
    public int roomStyleID
    {
        get;
        set;
    }
    public double amount
    {
        get;
        set;
    }
    public int DeleteStatus
    {
        get;
        set;
    }
    /// <summary>
    /// Ordered GUIDs of the room's corner points; getRoomPointV2s turns them into coordinates in
    /// this same order.
    /// </summary>
    public List<string> PointGUIDList = new List<string>();
    public List<string> WallGUIDList = new List<string>();
    public List<string> RoomProductDtoGUIDList = new List<string>();
    public int tiJiaoXianHeight
    {
        get;
        set;
    }
    public int dingXianheight
    {
        get;
        set;
    }
    /// <summary>
    /// Clone calls Clone on both textures, so it needs both to be non-null.
    /// </summary>
    public MyTextureDto CeilingTex = new MyTextureDto();
    public MyTextureDto FloorTex = new MyTextureDto();
    public List<BoDaXianDto> BoDaXianList = new List<BoDaXianDto>();
    public List<CeilingPartitionDto> CeilingPartitionList = new List<CeilingPartitionDto>();
    /// <summary>
    /// The room's current added lights: addCustomerLightMode and updateCustomerLightMode copy them
    /// into a template, and loadCustomerLightMode replaces this list with a template's copies.
    /// </summary>
    public List<LightDto> addLightList = new List<LightDto>();
    public List<GroupDto> Groups = new List<GroupDto>();

    public bool isOpenedSetLight
    {
        get;
        set;
    }
    /// <summary>
    /// Same role as addLightList for the sun: read into templates by add and update, replaced by
    /// load.
    /// </summary>
    public SunDto sunDto
    {
        get;
        set;
    }

    public int HDRID
    {
        get;
        set;
    }
    public bool isHDR
    {
        get;
        set;
    }
    public double HDRBrightness
    {
        get;
        set;
    }
    public string RoomGroupProductJson
    {
        get;
        set;
    }
    public string Products
    {
        get;
        set;
    }

    public string AIRoomID
    {
        get;
        set;
    }
    /// <summary>
    /// Saved normal viewpoints; panoCameraList holds the panorama ones. addRenderCameraDto caps and
    /// deduplicates each list separately.
    /// </summary>
    public List<RenderCameraDto> cameraList = new List<RenderCameraDto>();
    public List<RenderCameraDto> panoCameraList = new List<RenderCameraDto>();
    /// <summary>
    /// Captures the current 3D camera as a new saved viewpoint in the list chosen by isPano and
    /// returns it. It returns null after showing a toast when that list is full or an equal
    /// viewpoint is already stored.
    /// </summary>
    public RenderCameraDto addRenderCameraDto(bool isPano)
    {
        // Either list may be null here; each camera method recreates a null list as empty before
        // touching it.
        if (this.cameraList == null)
        {
            this.cameraList = new List<RenderCameraDto>();
        }
        if (this.panoCameraList == null)
        {
            this.panoCameraList = new List<RenderCameraDto>();
        }
        // Null entries are removed first, walking backwards so RemoveAt does not shift an index
        // not yet visited. This keeps nulls from counting toward the cap and from reaching the
        // duplicate checks below, which read item fields without a null test.
        for (int i = this.cameraList.Count - 1; i >= 0; i--)
        {
            if (this.cameraList[i] == null)
            {
                this.cameraList.RemoveAt(i);
            }
        }
        for (int i = this.panoCameraList.Count - 1; i >= 0; i--)
        {
            if (this.panoCameraList[i] == null)
            {
                this.panoCameraList.RemoveAt(i);
            }
        }

        // Normal and panorama viewpoints each have their own cap: 10, or 4 when
        // curCompanyIsSolriTia returns true.
        int maxCameraNum = 10;
        if (ShareMethods.shareMethods.curCompanyIsSolriTia())
        {
            maxCameraNum = 4;
        }
        // Only the list selected by isPano is checked: a full normal list still allows a panorama
        // viewpoint to be added.
        if (this.cameraList.Count >= maxCameraNum && !isPano)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的视角限制了，请删除一些多余的视角", 0);
            return null;
        }
        if (this.panoCameraList.Count >= maxCameraNum && isPano)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的视角限制了，请删除一些多余的视角", 0);
            return null;
        }
        bool canAdd = true;
        // The GUID is assigned before the duplicate check, so a rejected viewpoint simply discards
        // it.
        RenderCameraDto renderCameraDto = new RenderCameraDto();
        renderCameraDto.GUID = System.Guid.NewGuid().ToString();

        // The orbit target position comes from GlobalObject.camera3DTarget. Position, Euler
        // rotation, field of view and near clip plane come from the scene's 3D camera, and the
        // orbit ideals come from its TBOrbit component, all read as local values at call time.
        // clippingPlanes stores only the near clip distance.
        renderCameraDto.targetLocalPositionX = GlobalObject.camera3DTarget.transform.localPosition.x;
        renderCameraDto.targetLocalPositionY = GlobalObject.camera3DTarget.transform.localPosition.y;
        renderCameraDto.targetLocalPositionZ = GlobalObject.camera3DTarget.transform.localPosition.z;
        renderCameraDto.localPositionX = CHouse3D.cHouse3D._3DCamera.transform.localPosition.x;
        renderCameraDto.localPositionY = CHouse3D.cHouse3D._3DCamera.transform.localPosition.y;
        renderCameraDto.localPositionZ = CHouse3D.cHouse3D._3DCamera.transform.localPosition.z;
        renderCameraDto.rotateX = CHouse3D.cHouse3D._3DCamera.transform.localRotation.eulerAngles.x;
        renderCameraDto.rotateY = CHouse3D.cHouse3D._3DCamera.transform.localRotation.eulerAngles.y;
        renderCameraDto.rotateZ = CHouse3D.cHouse3D._3DCamera.transform.localRotation.eulerAngles.z;
        renderCameraDto.fieldOfView = CHouse3D.cHouse3D._3DCamera.GetComponent<Camera>().fieldOfView;
        renderCameraDto.clippingPlanes = CHouse3D.cHouse3D._3DCamera.GetComponent<Camera>().nearClipPlane;
        renderCameraDto.idealDistance = CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>().idealDistance;
        renderCameraDto.idealYaw = CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>().idealYaw;
        renderCameraDto.idealPitch = CHouse3D.cHouse3D._3DCamera.GetComponent<TBOrbit>().idealPitch;
        // The viewpoint also records the resolution currently chosen in the RenderImagePanel
        // window.
        renderCameraDto.imageResolutionID = UIBaseManger.GetWindow<RenderImagePanel>().imageResolutionID;

        // Two viewpoints count as duplicates when field of view and orbit distance are within 0.01
        // and the camera position and Euler rotation are within 0.001 on every axis. The orbit
        // target is not compared.
        if (isPano)
        {
            foreach (RenderCameraDto item in this.panoCameraList)
            {
                // Angles are compared as raw Euler values. A stored rotateY of 359.9995 and a new
                // one of 0.0 differ by about 360, so they count as different even though they face
                // the same way. A position change of 0.0005 on one axis still counts as a
                // duplicate; a change of 0.002 does not.
                if (
                    Mathf.Abs((float)renderCameraDto.fieldOfView - (float)item.fieldOfView) < 0.01f &&
                    Mathf.Abs((float)renderCameraDto.idealDistance - (float)item.idealDistance) < 0.01f &&
                    Mathf.Abs((float)renderCameraDto.localPositionX - (float)item.localPositionX) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.localPositionY - (float)item.localPositionY) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.localPositionZ - (float)item.localPositionZ) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.rotateX - (float)item.rotateX) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.rotateY - (float)item.rotateY) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.rotateZ - (float)item.rotateZ) < 0.001f
                    )
                {
                    // One match is enough to reject, so the loop stops at the first duplicate.
                    canAdd = false;
                    break;
                }
            }
        }
        else
        {
            foreach (RenderCameraDto item in this.cameraList)
            {
                if (
                    Mathf.Abs((float)renderCameraDto.fieldOfView - (float)item.fieldOfView) < 0.01f &&
                    Mathf.Abs((float)renderCameraDto.idealDistance - (float)item.idealDistance) < 0.01f &&
                    Mathf.Abs((float)renderCameraDto.localPositionX - (float)item.localPositionX) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.localPositionY - (float)item.localPositionY) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.localPositionZ - (float)item.localPositionZ) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.rotateX - (float)item.rotateX) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.rotateY - (float)item.rotateY) < 0.001f &&
                    Mathf.Abs((float)renderCameraDto.rotateZ - (float)item.rotateZ) < 0.001f
                    )
                {
                    canAdd = false;
                    break;
                }
            }
        }
        // Only a viewpoint that passed both the cap and the duplicate check is stored. The
        // returned object is the stored instance, so later edits by the caller change the saved
        // entry.
        if (canAdd)
        {
            if (!isPano)
            {
                this.cameraList.Add(renderCameraDto);
            }
            else
            {
                this.panoCameraList.Add(renderCameraDto);
            }
            return renderCameraDto;
        }
        else
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("视角已经存在,请勿重复添加", 0);
            return null;
        }
    }
    /// <summary>
    /// Looks up a saved viewpoint by GUID in the list chosen by isPano, skipping null entries, and
    /// returns the first match or null. The result is the list's own object, not a copy. A GUID
    /// stored only in the other list is not found.
    /// </summary>
    public RenderCameraDto loadRenderCamera(string guid, bool isPano)
    {
        if (this.cameraList == null)
        {
            this.cameraList = new List<RenderCameraDto>();
        }
        if (this.panoCameraList == null)
        {
            this.panoCameraList = new List<RenderCameraDto>();
        }

        RenderCameraDto re = null;
        if (!isPano)
        {
            foreach (RenderCameraDto item in this.cameraList)
            {
                if (item == null)
                {
                    continue;
                }
                if (item.GUID == guid)
                {
                    re = item;
                    break;
                }
            }
        }
        else
        {
            foreach (RenderCameraDto item in this.panoCameraList)
            {
                if (item == null)
                {
                    continue;
                }
                if (item.GUID == guid)
                {
                    re = item;
                    break;
                }
            }
        }
        return re;
    }
    /// <summary>
    /// Removes the first viewpoint with the given GUID from the normal or panorama list; an unknown
    /// GUID leaves both lists unchanged.
    /// </summary>
    public void deleteRenderCamera(string guid, bool isPano)
    {
        if (this.cameraList == null)
        {
            this.cameraList = new List<RenderCameraDto>();
        }
        if (this.panoCameraList == null)
        {
            this.panoCameraList = new List<RenderCameraDto>();
        }

        if (!isPano)
        {
            foreach (RenderCameraDto item in this.cameraList)
            {
                if (item == null)
                {
                    continue;
                }
                if (item.GUID == guid)
                {
                    // Removing inside foreach works only because break follows at once; continuing
                    // the enumeration after Remove would throw InvalidOperationException.
                    this.cameraList.Remove(item);
                    break;
                }
            }

            // On iPad the list is re-sent after every call, with "0" for normal and "1" for
            // panorama viewpoints, even when nothing matched.
            if (ShareMethods.curDeviceType == MyDeviceType.iPad)
            {
                CSencesController.Instance.fnGetRenderCameraListToU3D("0");
            }
        }
        else
        {
            foreach (RenderCameraDto item in this.panoCameraList)
            {
                if (item == null)
                {
                    continue;
                }
                if (item.GUID == guid)
                {
                    this.panoCameraList.Remove(item);
                    break;
                }
            }

            if (ShareMethods.curDeviceType == MyDeviceType.iPad)
            {
                CSencesController.Instance.fnGetRenderCameraListToU3D("1");
            }
        }
    }

    /// <summary>
    /// GUID of the template that updateCustomerLightMode writes to. addCustomerLightMode and
    /// loadCustomerLightMode set it on success; copyCustomerLightMode sets it only when selected is
    /// true; deleteCustomerLightMode never clears it.
    /// </summary>
    public string curSelectCustomerLightModeGUID
    {
        get;
        set;
    }
    /// <summary>
    /// Stores a new lighting template at the front of customerLightModeList and selects it. The
    /// limit of 10 counts all templates; at 10 the method shows a toast and adds nothing. With
    /// RenderLightPackage.Empty the template keeps a fresh SunDto and no lights. Otherwise it holds
    /// Clone() results of the room's sunDto and of each non-null light, and no new GUIDs are
    /// assigned, unlike copyCustomerLightMode.
    /// </summary>
    public void addCustomerLightMode(RenderLightPackage renderLightPackage,string name = "灯光模板")
    {
        if (this.customerLightModeList == null)
        {
            this.customerLightModeList = new List<CustomerLightModeDto>();
        }
        if (this.customerLightModeList.Count >= 10)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的灯光模板限制了，请删除一些多余的灯光模板限", 0);
            return;
        }

        CustomerLightModeDto customerLightModeDto = new CustomerLightModeDto();
        customerLightModeDto.GUID = System.Guid.NewGuid().ToString();
        // Defaults are set before the package check, so an Empty template, or one made while the
        // room's sunDto is null, still has a non-null sunDto and addLightList.
        customerLightModeDto.addLightList = new List<LightDto>();
        customerLightModeDto.sunDto = new SunDto();
        customerLightModeDto.renderLightPackage = renderLightPackage;
        customerLightModeDto.name = name;

        if (renderLightPackage != RenderLightPackage.Empty)
        {
            if (sunDto != null)
            {
                customerLightModeDto.sunDto = sunDto.Clone();
            }
            if (this.addLightList != null && addLightList.Count > 0)
            {
                foreach (LightDto item in addLightList)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    LightDto itemDto = item.Clone();
                    customerLightModeDto.addLightList.Add(itemDto);
                }
            }
        }

        // Insert at index 0 keeps the list newest-first: adding A and then B gives [B, A].
        this.customerLightModeList.Insert(0, customerLightModeDto);
        this.curSelectCustomerLightModeGUID = customerLightModeDto.GUID;
    }
    /// <summary>
    /// Overwrites the selected template with Clone() results of the room's current sun and non-null
    /// lights, and sets its name. Because name has a default, a call without it renames the
    /// template to that default. renderLightPackage is left as it was. If no template matches
    /// curSelectCustomerLightModeGUID, nothing changes.
    /// </summary>
    public void updateCustomerLightMode(string name = "灯光模板")
    {
        if (this.customerLightModeList == null)
        {
            this.customerLightModeList = new List<CustomerLightModeDto>();
        }
        foreach (CustomerLightModeDto item in this.customerLightModeList)
        {
            if (item == null)
            {
                continue;
            }
            if (item.GUID == curSelectCustomerLightModeGUID)
            {
                // The old list and sun are replaced, not cleared, so any other holder of the
                // previous list object keeps the old lights.
                item.addLightList = new List<LightDto>();
                item.sunDto = new SunDto();
                item.name = name;
                if (sunDto != null)
                {
                    item.sunDto = sunDto.Clone();
                }
                if (this.addLightList != null && addLightList.Count > 0)
                {
                    foreach (LightDto addLightDto in addLightList)
                    {
                        if (addLightDto == null)
                        {
                            continue;
                        }
                        LightDto addLightDtoItem = addLightDto.Clone();
                        item.addLightList.Add(addLightDtoItem);
                    }
                }
                break;
            }
        }
    }
    /// <summary>
    /// The reverse of updateCustomerLightMode. It replaces the room's sunDto and addLightList with
    /// Clone() results from the template with the given GUID and selects that template. Both are
    /// reset before copying, so a template whose sunDto is null leaves the room with a fresh
    /// SunDto, and null lights in the template are dropped. An unknown GUID leaves the room and the
    /// selection unchanged.
    /// </summary>
    public void loadCustomerLightMode(string guid)
    {
        if (this.customerLightModeList == null)
        {
            this.customerLightModeList = new List<CustomerLightModeDto>();
        }
        foreach (CustomerLightModeDto item in this.customerLightModeList)
        {
            if (item == null)
            {
                continue;
            }
            if (item.GUID == guid)
            {
                this.addLightList = new List<LightDto>();
                this.sunDto = new SunDto();
                curSelectCustomerLightModeGUID = item.GUID;
                if (item.sunDto != null)
                {
                    sunDto = item.sunDto.Clone();
                }
                if (item.addLightList != null && item.addLightList.Count > 0)
                {
                    foreach (LightDto addLightDto in item.addLightList)
                    {
                        if (addLightDto == null)
                        {
                            continue;
                        }
                        LightDto addLightDtoItem = addLightDto.Clone();
                        this.addLightList.Add(addLightDtoItem);
                    }
                }

                break;
            }
        }
    }
    /// <summary>
    /// Inserts a duplicate of the template with the given GUID at the front of the list, with a
    /// suffix appended to the source name. It selects the copy only when selected is true. The cap
    /// of 10 is checked before the search. If no template matches, an empty template is still
    /// inserted, with an empty name, RenderLightPackage.Empty, a fresh SunDto and no lights.
    /// </summary>
    public void copyCustomerLightMode(string guid, bool selected)
    {
        if (this.customerLightModeList == null)
        {
            this.customerLightModeList = new List<CustomerLightModeDto>();
        }
        if (this.customerLightModeList.Count >= 10)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的灯光模板限制了，请删除一些多余的灯光模板限", 0);
            return;
        }

        CustomerLightModeDto customerLightModeDto = new CustomerLightModeDto();
        customerLightModeDto.GUID = System.Guid.NewGuid().ToString();
        customerLightModeDto.addLightList = new List<LightDto>();
        customerLightModeDto.sunDto = new SunDto();
        customerLightModeDto.name = string.Empty;
        customerLightModeDto.renderLightPackage = RenderLightPackage.Empty;

        foreach (CustomerLightModeDto item in this.customerLightModeList)
        {
            if (item == null)
            {
                continue;
            }
            if (item.GUID == guid)
            {
                customerLightModeDto.name = item.name + "副本";
                customerLightModeDto.renderLightPackage = item.renderLightPackage;

                if (item.sunDto != null)
                {
                    customerLightModeDto.sunDto = item.sunDto.Clone();
                    // The copy's sun and every copied light get new GUIDs, which keeps them
                    // distinct from the source template's entries; add, update and load do not do
                    // this.
                    customerLightModeDto.sunDto.GUID = System.Guid.NewGuid().ToString();
                }
                if (item.addLightList != null && item.addLightList.Count > 0)
                {
                    foreach (LightDto addLightDto in item.addLightList)
                    {
                        if (addLightDto == null)
                        {
                            continue;
                        }
                        LightDto addLightDtoItem = addLightDto.Clone();
                        addLightDtoItem.GUID = System.Guid.NewGuid().ToString();
                        customerLightModeDto.addLightList.Add(addLightDtoItem);
                    }
                }

                break;
            }
        }
        this.customerLightModeList.Insert(0, customerLightModeDto);
        if (selected)
        {
            this.curSelectCustomerLightModeGUID = customerLightModeDto.GUID;
        }
    }
    /// <summary>
    /// Removes the first template with the given GUID; break must follow Remove because the foreach
    /// cannot continue after the list changes. The selection is not touched, so
    /// curSelectCustomerLightModeGUID may name a removed template, and updateCustomerLightMode then
    /// finds nothing and does nothing.
    /// </summary>
    public void deleteCustomerLightMode(string guid)
    {
        if (this.customerLightModeList == null)
        {
            this.customerLightModeList = new List<CustomerLightModeDto>();
        }
        foreach (CustomerLightModeDto item in this.customerLightModeList)
        {
            if (item == null)
            {
                continue;
            }
            if (item.GUID == guid)
            {
                this.customerLightModeList.Remove(item);
                break;
            }
        }
    }
    /// <summary>
    /// Returns the stored template with the given GUID, the list's own instance rather than a copy,
    /// or null if there is none. A null list is replaced with an empty one first.
    /// </summary>
    public CustomerLightModeDto GetCustomerLightMode(string guid)
    {
        if (this.customerLightModeList == null)
        {
            this.customerLightModeList = new List<CustomerLightModeDto>();
        }
        foreach (CustomerLightModeDto item in this.customerLightModeList)
        {
            if (item == null)
            {
                continue;
            }
            if (item.GUID == guid)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Newest-first list of lighting templates. addCustomerLightMode and copyCustomerLightMode
    /// refuse to add once it holds 10 entries, null entries included.
    /// </summary>
    public List<CustomerLightModeDto> customerLightModeList = new List<CustomerLightModeDto>();

}
