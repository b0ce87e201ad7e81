using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The whole design (house layout solution) as it is saved and loaded as JSON: points, walls,
/// rooms, products, groups, textures, lights, cameras and the plan's settings. Sizes are in mm,
/// Scale converts plan units to mm and houseHeight is in m. ProviderType, basicsProviderType and
/// ProviderVersion tell how the plan was drawn (MyProgramTypes, BasicsProviderType,
/// ProviderVersionType).
/// </summary>
public class HouseLayoutSolutionDto : CSolutionDto
{
    public HouseLayoutSolutionDto()
    {
    }

    /// <summary>
    /// A new, empty design with the defaults a new layout starts from: Scale 10, height 2.8 m,
    /// provider type and version 1.
    /// </summary>
    public static HouseLayoutSolutionDto createHouseLayoutSolution(int id, string guid)
    {
        HouseLayoutSolutionDto re = new HouseLayoutSolutionDto();
        re.id = id;
        re.gUID = guid;
        re.Scale = 10;
        re.houseHeight = 2.8f;
        re.amount = 0;
        re.HouseLayoutSolutionArea = 0;
        re.lightvalue = 0;
        re.ProviderType = 1;
        re.basicsProviderType = 1;
        re.ProviderVersion = 1;
        return re;
    }

    public int id { get; set; }
    public string gUID { get; set; }
    public string originalGUID { get; set; }
    public string CrashGUID { get; set; }
    public string name { get; set; }
    public string Description { get; set; }
    public int D3UserID { get; set; }
    public string ClientGUID { get; set; }
    public string HouseOwnerRequestID { get; set; }
    public string HouseLayoutSolutionAddress { get; set; }
    public int decorationStyleCode { get; set; }
    public string MainSmallImageFullName { get; set; }
    public int ProviderType { get; set; }
    public int basicsProviderType { get; set; }
    public int ProviderVersion { get; set; }
    public float Scale { get; set; }
    public double houseHeight { get; set; }
    public double amount { get; set; }
    public double HouseLayoutSolutionArea { get; set; }
    public double HouseAllArea { get; set; }
    public double lightvalue { get; set; }
    public int HDRID { get; set; }
    public bool isHDR { get; set; }
    public double HDRBrightness { get; set; }
    /// <summary>
    /// 0 the plan is shown in 2D after saving, 1 in 3D, -1 not yet set.
    /// </summary>
    public int DisplayType { get; set; }
    public int IsShowSaveSucMsg { get; set; }
    public int SaveStatus { get; set; }
    public int displayedWallSelectAlert { get; set; }
    public int mobileSelectDrawType { get; set; }
    public string ScanningID { get; set; }
    public string ScanningJsonUrl { get; set; }
    /// <summary>
    /// The accurate drawing engine's own data of the plan (ProviderType 2).
    /// </summary>
    public string GaiaHouseSolutionDataString { get; set; }
    public HouseSolutionArea houseSolutionArea { get; set; }
    public HouseLayoutSolutionDiagramDto houseLayoutSolutionDiagramDto = new HouseLayoutSolutionDiagramDto();
    public DetailedList DetailedList = new DetailedList();
    public AIRoomData houseAIRoomData { get; set; }
    public ReturnTextureChangeColorsData texturechangecolors { get; set; }
    public SunDto sunDto { get; set; }
    public bool isSetHomeModelDefLight { get; set; }
    public string curSelectCustomerLightModeGUID { get; set; }

    public List<RoomPointDto> PointList = new List<RoomPointDto>();
    public List<RoomWallDto> WallList = new List<RoomWallDto>();
    public List<RoomDto> RoomList = new List<RoomDto>();
    public List<RoomProductDto> RoomProductDtoList = new List<RoomProductDto>();
    public List<HouseGroupProduct> groupProductList = new List<HouseGroupProduct>();
    public List<HouseProAround> proAroundList = new List<HouseProAround>();
    public List<RoomProductSubTexture> roomProSubTexs = new List<RoomProductSubTexture>();
    public List<HouseUsedCustomImage> HouseUsedCustomImage = new List<HouseUsedCustomImage>();
    public List<BiaoChi> preceptBiaoChiDto = new List<BiaoChi>();
    public List<string> houseLayoutProIDs = new List<string>();
    public List<ProductDtos> ProductsList = new List<ProductDtos>();
    public List<LightDto> addLightList = new List<LightDto>();
    /// <summary>
    /// Products whose default lights were added already, as "productGUID" or "productGUID_roomGUID".
    /// </summary>
    public List<string> addedDefLightProGUID = new List<string>();
    public List<RenderCameraDto> homeModeCameraList = new List<RenderCameraDto>();
    public List<CustomerLightModeDto> homeModeCustomerLightModeList = new List<CustomerLightModeDto>();
    /// <summary>
    /// Length the user typed for a wall or marking line, by its GUID.
    /// </summary>
    public Dictionary<string, int> displayWallLengthDic = new Dictionary<string, int>();

    public Dictionary<string, RoomPointDto> getPointDic()
    {
        Dictionary<string, RoomPointDto> re = new Dictionary<string, RoomPointDto>();
        foreach (RoomPointDto item in PointList)
        {
            if (item != null && item.gUID != null && !re.ContainsKey(item.gUID))
            {
                re.Add(item.gUID, item);
            }
        }
        return re;
    }

    public Dictionary<string, RoomWallDto> getWallDic()
    {
        Dictionary<string, RoomWallDto> re = new Dictionary<string, RoomWallDto>();
        foreach (RoomWallDto item in WallList)
        {
            if (item != null && item.gUID != null && !re.ContainsKey(item.gUID))
            {
                re.Add(item.gUID, item);
            }
        }
        return re;
    }

    public Dictionary<string, RoomDto> getRoomDic()
    {
        Dictionary<string, RoomDto> re = new Dictionary<string, RoomDto>();
        foreach (RoomDto item in RoomList)
        {
            if (item != null && item.gUID != null && !re.ContainsKey(item.gUID))
            {
                re.Add(item.gUID, item);
            }
        }
        return re;
    }

    /// <summary>
    /// Keeps the current 3D camera and orbit as a viewpoint of the whole home. Returns null, with a
    /// notice, when the list is full (10, or 4 for SolriTia) or the same viewpoint is kept already.
    /// </summary>
    public RenderCameraDto addHomeModelRenderCameraDto()
    {
        if (this.homeModeCameraList == null)
        {
            this.homeModeCameraList = new List<RenderCameraDto>();
        }
        this.homeModeCameraList.RemoveAll(item => item == null);
        int maxCameraNum = 10;
        if (ShareMethods.shareMethods.curCompanyIsSolriTia())
        {
            maxCameraNum = 4;
        }
        if (this.homeModeCameraList.Count >= maxCameraNum)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的视角限制了，请删除一些多余的视角", 0);
            return null;
        }

        Transform camera = CHouse3D.cHouse3D._3DCamera.transform;
        RenderCameraDto renderCameraDto = new RenderCameraDto();
        renderCameraDto.GUID = System.Guid.NewGuid().ToString();
        renderCameraDto.targetLocalPositionX = GlobalObject.camera3DTarget.transform.localPosition.x;
        renderCameraDto.targetLocalPositionY = GlobalObject.camera3DTarget.transform.localPosition.y;
        renderCameraDto.targetLocalPositionZ = GlobalObject.camera3DTarget.transform.localPosition.z;
        renderCameraDto.localPositionX = camera.localPosition.x;
        renderCameraDto.localPositionY = camera.localPosition.y;
        renderCameraDto.localPositionZ = camera.localPosition.z;
        renderCameraDto.rotateX = camera.localRotation.eulerAngles.x;
        renderCameraDto.rotateY = camera.localRotation.eulerAngles.y;
        renderCameraDto.rotateZ = camera.localRotation.eulerAngles.z;
        renderCameraDto.fieldOfView = camera.GetComponent<Camera>().fieldOfView;
        renderCameraDto.clippingPlanes = camera.GetComponent<Camera>().nearClipPlane;
        renderCameraDto.idealDistance = camera.GetComponent<TBOrbit>().idealDistance;
        renderCameraDto.idealYaw = camera.GetComponent<TBOrbit>().idealYaw;
        renderCameraDto.idealPitch = camera.GetComponent<TBOrbit>().idealPitch;
        renderCameraDto.imageResolutionID = UIBaseManger.GetWindow<RenderImagePanel>().imageResolutionID;

        // The same viewpoint: field of view within 0.01, position and rotation within 0.001.
        foreach (RenderCameraDto item in this.homeModeCameraList)
        {
            if (Mathf.Abs((float)(renderCameraDto.fieldOfView - item.fieldOfView)) < 0.01f &&
                Mathf.Abs((float)(renderCameraDto.localPositionX - item.localPositionX)) < 0.001f &&
                Mathf.Abs((float)(renderCameraDto.localPositionY - item.localPositionY)) < 0.001f &&
                Mathf.Abs((float)(renderCameraDto.localPositionZ - item.localPositionZ)) < 0.001f &&
                Mathf.Abs((float)(renderCameraDto.rotateX - item.rotateX)) < 0.001f &&
                Mathf.Abs((float)(renderCameraDto.rotateY - item.rotateY)) < 0.001f &&
                Mathf.Abs((float)(renderCameraDto.rotateZ - item.rotateZ)) < 0.001f)
            {
                CSencesController.Instance.fnNewAlertCommonToast3DToIOS("视角已经存在,请勿重复添加", 0);
                return null;
            }
        }
        this.homeModeCameraList.Add(renderCameraDto);
        return renderCameraDto;
    }

    /// <summary>
    /// The home viewpoint with this GUID, or null.
    /// </summary>
    public RenderCameraDto loadHomeModelRenderCamera(string guid)
    {
        if (this.homeModeCameraList == null)
        {
            this.homeModeCameraList = new List<RenderCameraDto>();
        }
        foreach (RenderCameraDto item in this.homeModeCameraList)
        {
            if (item != null && item.GUID == guid)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the home viewpoint with this GUID; on iPad the host gets the list again ("2": home).
    /// </summary>
    public void deleteHomeModelRenderCamera(string guid)
    {
        if (this.homeModeCameraList == null)
        {
            this.homeModeCameraList = new List<RenderCameraDto>();
        }
        RenderCameraDto item = loadHomeModelRenderCamera(guid);
        if (item != null)
        {
            this.homeModeCameraList.Remove(item);
        }
        if (ShareMethods.curDeviceType == MyDeviceType.iPad)
        {
            CSencesController.Instance.fnGetRenderCameraListToU3D("2");
        }
    }

    /// <summary>
    /// Adds a light preset of the whole home at the front of the list and selects it (at most 10).
    /// The Empty package keeps a blank sun and no lights; the others keep copies of the current ones.
    /// </summary>
    public void addCustomerLightMode(RenderLightPackage renderLightPackage, string name = "灯光模板")
    {
        if (this.homeModeCustomerLightModeList == null)
        {
            this.homeModeCustomerLightModeList = new List<CustomerLightModeDto>();
        }
        if (this.homeModeCustomerLightModeList.Count >= 10)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的灯光模板限制了，请删除一些多余的灯光模板限", 0);
            return;
        }
        CustomerLightModeDto customerLightModeDto = new CustomerLightModeDto();
        customerLightModeDto.GUID = System.Guid.NewGuid().ToString();
        customerLightModeDto.renderLightPackage = renderLightPackage;
        customerLightModeDto.name = name;
        customerLightModeDto.sunDto = new SunDto();
        customerLightModeDto.addLightList = new List<LightDto>();
        if (renderLightPackage != RenderLightPackage.Empty)
        {
            copyCurrentLights(customerLightModeDto);
        }
        this.homeModeCustomerLightModeList.Insert(0, customerLightModeDto);
        this.curSelectCustomerLightModeGUID = customerLightModeDto.GUID;
    }

    /// <summary>
    /// Overwrites the selected preset's name, sun and lights with copies of the current ones.
    /// </summary>
    public void updateCustomerLightMode(string name = "灯光模板")
    {
        CustomerLightModeDto item = GetCustomerLightMode(curSelectCustomerLightModeGUID);
        if (item == null)
        {
            return;
        }
        item.name = name;
        item.sunDto = new SunDto();
        item.addLightList = new List<LightDto>();
        copyCurrentLights(item);
    }

    /// <summary>
    /// Replaces the home's sun and lights with copies of the preset's and selects it.
    /// </summary>
    public void loadCustomerLightMode(string guid)
    {
        CustomerLightModeDto item = GetCustomerLightMode(guid);
        if (item == null)
        {
            return;
        }
        this.curSelectCustomerLightModeGUID = item.GUID;
        this.sunDto = item.sunDto != null ? item.sunDto.Clone() : new SunDto();
        this.addLightList = new List<LightDto>();
        if (item.addLightList != null)
        {
            foreach (LightDto light in item.addLightList)
            {
                if (light != null)
                {
                    this.addLightList.Add(light.Clone());
                }
            }
        }
    }

    /// <summary>
    /// Copies a preset, named with "副本" added, with new GUIDs for its sun and lights (at most 10).
    /// </summary>
    public void copyCustomerLightMode(string guid, bool selected)
    {
        if (this.homeModeCustomerLightModeList == null)
        {
            this.homeModeCustomerLightModeList = new List<CustomerLightModeDto>();
        }
        if (this.homeModeCustomerLightModeList.Count >= 10)
        {
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("已经超过保存的灯光模板限制了，请删除一些多余的灯光模板限", 0);
            return;
        }
        CustomerLightModeDto source = GetCustomerLightMode(guid);
        CustomerLightModeDto copy = new CustomerLightModeDto();
        copy.GUID = System.Guid.NewGuid().ToString();
        copy.name = string.Empty;
        copy.renderLightPackage = RenderLightPackage.Empty;
        copy.sunDto = new SunDto();
        copy.addLightList = new List<LightDto>();
        if (source != null)
        {
            copy.name = source.name + "副本";
            copy.renderLightPackage = source.renderLightPackage;
            if (source.sunDto != null)
            {
                copy.sunDto = source.sunDto.Clone();
                copy.sunDto.GUID = System.Guid.NewGuid().ToString();
            }
            if (source.addLightList != null)
            {
                foreach (LightDto light in source.addLightList)
                {
                    if (light == null)
                    {
                        continue;
                    }
                    LightDto lightCopy = light.Clone();
                    lightCopy.GUID = System.Guid.NewGuid().ToString();
                    copy.addLightList.Add(lightCopy);
                }
            }
        }
        this.homeModeCustomerLightModeList.Insert(0, copy);
        if (selected)
        {
            this.curSelectCustomerLightModeGUID = copy.GUID;
        }
    }

    public void deleteCustomerLightMode(string guid)
    {
        CustomerLightModeDto item = GetCustomerLightMode(guid);
        if (item != null)
        {
            this.homeModeCustomerLightModeList.Remove(item);
        }
    }

    public CustomerLightModeDto GetCustomerLightMode(string guid)
    {
        if (this.homeModeCustomerLightModeList == null)
        {
            this.homeModeCustomerLightModeList = new List<CustomerLightModeDto>();
        }
        foreach (CustomerLightModeDto item in this.homeModeCustomerLightModeList)
        {
            if (item != null && item.GUID == guid)
            {
                return item;
            }
        }
        return null;
    }

    private void copyCurrentLights(CustomerLightModeDto target)
    {
        if (this.sunDto != null)
        {
            target.sunDto = this.sunDto.Clone();
        }
        if (this.addLightList != null)
        {
            foreach (LightDto light in this.addLightList)
            {
                if (light != null)
                {
                    target.addLightList.Add(light.Clone());
                }
            }
        }
    }
}
