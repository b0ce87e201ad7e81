/*
 * Plain data carriers for two payloads: a CAD result that nests rooms, walls and landmarks, and a
 * render scene rooted at CloudRenderResult that nests walls, products, lights, sun and many point
 * lists. No type here has behaviour. Apart from LampDto's private backing fields, every member is
 * a public field or auto-property, and every declared constructor is empty, so a serializer or the
 * caller fills the objects directly. Most render list fields start as empty lists, while single
 * nested objects such as Sun or CameraCoordinate start null. CloudRenderPointDto is the coordinate
 * type that many of the nested types share.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Root of the CAD payload: each CADRoom carries its own Walls, while ExteriorWalls keeps walls
/// apart from the room lists. Rooms, LandMarks and ExteriorWalls are all null on a new instance, so
/// readers must check them before iterating.
/// </summary>
public class CADResult
{
    public CADResult()
    {
    }
    public string lispContext{get;set;}
    public string HouseName{get;set;}
    public List<CADRoom> Rooms {get;set;}
    public List<CADLandMark> LandMarks { get; set; }
    public List<CADWall> ExteriorWalls { get; set; }
}

public class CADRoom
{
    public CADRoom()
    {
    }
    public string RoomName { get; set; }
    /// <summary>
    /// Null on a new instance, unlike the render DTO lists further down, which start empty.
    /// </summary>
    public List<CADWall> Walls { get; set; }
}

/// <summary>
/// A wall reduced to one straight plan segment with no Z or thickness; for example, a 4-unit wall
/// along X is begin (0,0) and end (4,0).
/// </summary>
public class CADWall
{
    public CADWall()
    {
    }

    public double interiorBeginX { get; set; }
    public double interiorBeginY { get; set; }
    public double interiorEndX { get; set; }
    public double interiorEndY { get; set; }
}
/// <summary>
/// Places a marker by a double centre point but stores length, width and rotation as int, so any
/// fractional size or angle must be cast away before it is assigned.
/// </summary>
public class CADLandMark
{
    public CADLandMark()
    {
    }
    public int CurrentType { get; set; }
    public double CentralX { get; set; }
    public double CentralY { get; set; }
    public int CurrentLen { get; set; }
    public int CurrentWidth { get; set; }
    public int RotationAngle { get; set; }
}
/// <summary>
/// One room's render description: floor and ceiling texture settings, camera placement, the outline
/// in Points, and lists of walls, products, lights and other pieces. Sun, CameraCoordinate,
/// CameraAngleRotate, texturechangecolors and holeRelationRoom start null. holeRelationRoom nests
/// further CloudRenderResult objects of this same type.
/// </summary>
public class CloudRenderResult
{
    public CloudRenderResult()
    {
    }
    /// <summary>
    /// This class mixes auto-properties (this one, ExportImageType, pixelWidth, pixelHeight,
    /// rpsFileName, ExportImageResolutionID, isOpenMatOverl) with public fields. A field-only
    /// serializer such as Unity's JsonUtility would skip the properties, so the serializer in use
    /// decides which members are carried.
    /// </summary>
    public bool allCameraUserInputData { get; set; }
    public string GUID;
    public string RoomGUID;
    public int ID;
    public string SendMessage;
    public long FloorTextureID;
    public long FloorTextureCustomizedImageID;
    public int FloorCustomImageDisplayType;
    /// <summary>
    /// Floor texture size is stored as int, unlike the double ceiling texture size below, so it
    /// holds whole units only.
    /// </summary>
    public int FloorTextureWidth;
    public int FloorTextureHeight;
    public double FloorTextureRotate;
    public double FloorTextureXOffset;
    public double FloorTextureYOffset;
    public double FloorLength;
    public double FloorHeight;

    public long CeilingTextureID;
    public long CeilingTextureCustomizedImageID;
    public int CeilingCustomizedImageDisplayType;
    public double CeilingTextureWidth;
    public double CeilingTextureHeight;

    public double RoomHeight;
    public double CenterX;
    public double CenterY;
    public double Radius;
    /// <summary>
    /// Position and rotation use separate types that share the same X/Y/Z double layout. Both start
    /// null and must be set before anything reads them.
    /// </summary>
    public CloudRenderPointDto CameraCoordinate;
    public CloudRenderRotateAngle CameraAngleRotate;
    public double CameraClippingPlanes;
    public double CameraFieldOfView;

    /// <summary>
    /// The same six-member group recurs in CloudRenderTiJiaoXianAndDingXianDto and
    /// CloudRenderProductDto: two texture IDs, two heights, and the TiJiaoXianPoints and
    /// DingXianPoints lists.
    /// </summary>
    public long TiJiaoXianTextureID;
    public double TiJiaoXianHeight;
    public long DingXianTextureID;
    public double DingXianHeight;

    //导出图片的类型
    public int ExportImageType { get; set; }

    //导出正交效果图宽度
    public int pixelWidth { get; set; }

    //导出正交效果图高度
    public int pixelHeight { get; set; }

    public string rpsFileName {get;set;}
    public int ExportImageResolutionID { get; set; }

    //房间  地面点 
    public List<CloudRenderPointDto> Points = new List<CloudRenderPointDto>();
    /// <summary>
    /// Most list fields from here on start empty, so a caller can Add to them without allocating
    /// first.
    /// </summary>
    public List<CloudRenderPointDto> TiJiaoXianPoints = new List<CloudRenderPointDto>();
    public List<CloudRenderPointDto> DingXianPoints = new List<CloudRenderPointDto>();
    /// <summary>
    /// Each wall nests its own Windows, Doors and Holes lists of CloudRenderProductDto, so the
    /// product type appears both in Products and inside walls.
    /// </summary>
    public List<CloudRenderWallDto> Walls = new List<CloudRenderWallDto>();
    public List<CloudRenderProductDto> Products = new List<CloudRenderProductDto>();
    public List<CloudRenderBoDaXianDto> BoDaXians = new List<CloudRenderBoDaXianDto>();
    public List<CloudRenderCustomImageDto> CustomizedImages = new List<CloudRenderCustomImageDto>();
    public List<CloudRenderLightDto> CustomizedLights = new List<CloudRenderLightDto>();
    /// <summary>
    /// Null until assigned, unlike the light objects, whose nested points are created up front.
    /// </summary>
    public CloudRenderSunDto Sun;
    //是否使用了全局材质或者材质漫游
    public bool isOpenMatOverl { get; set; }
    //梁和柱面的材质贴图
    public List<CloudRenderLiangOrZhuMianDto> liangOrZhuMians = new List<CloudRenderLiangOrZhuMianDto>();
    //柱子的内切线和顶线赋材质贴图
    public List<CloudRenderTiJiaoXianAndDingXianDto> zhuZiTiJiaoXianAndDingXians = new List<CloudRenderTiJiaoXianAndDingXianDto>();
    //家谱背景墙要线传递
    public List<CloudRenderYaoXianDto> YaoXiansOnColumn = new List<CloudRenderYaoXianDto>();
    //传递sub材质的一些属性
    public List<CloudRenderSubTexDto> subTexDtos = new List<CloudRenderSubTexDto>();
    //返回物体变色
    public ReturnTextureChangeColorsData texturechangecolors;
    //通知客户端画内墙线
    public List<CloudRenderWallBorderDto> wallBorders = new List<CloudRenderWallBorderDto>();
    /// <summary>
    /// Each entry carries three points, P1 to P3, and none of them has a default.
    /// </summary>
    public List<CloudRenderFloorAndCeilMeshsDto> floorAndCeilMeshs = new List<CloudRenderFloorAndCeilMeshsDto>();
    //孔洞天空盒后需要修改门窗材质
    public List<CloudRenderResult> holeRelationRoom;

    //客户端进入场景模式 -1无默认 0:智能家;1:橱柜设计;2:衣柜设计
    public int isHomeMode;

    //伽马滤镜
    public bool openGamma;

    /// <summary>
    /// Stored separately from the openGamma flag, so this value can hold a number whatever that
    /// flag says.
    /// </summary>
    public double gamma;
}

/// <summary>
/// Not marked Serializable, and all three points are null on a new instance.
/// </summary>
public class CloudRenderFloorAndCeilMeshsDto
{
    public CloudRenderPointDto P1;
    public CloudRenderPointDto P2;
    public CloudRenderPointDto P3;
}

/// <summary>
/// points starts null, unlike most lists in this file, and isCreated is an int rather than a bool.
/// </summary>
public class CloudRenderWallBorderDto
{
    public List<CloudRenderPointDto> points;
    public string wallGUID;
    public int isCreated;
}

/// <summary>
/// CloudRenderResult.zhuZiTiJiaoXianAndDingXians holds entries of this type; both point lists start
/// empty.
/// </summary>
[System.Serializable]
public class CloudRenderTiJiaoXianAndDingXianDto
{
    public long TiJiaoXianTextureID;
    public double TiJiaoXianHeight;
    public long DingXianTextureID;
    public double DingXianHeight;
    public List<CloudRenderPointDto> TiJiaoXianPoints = new List<CloudRenderPointDto>();
    public List<CloudRenderPointDto> DingXianPoints = new List<CloudRenderPointDto>();
}

//房间下的光对象
[System.Serializable]
public class CloudRenderLightDto
{
    public CloudRenderLightDto()
    {
    }
    public int LightType;
    public double Length;
    public double Width;
    public int Brightness;
    public string Color;
    /// <summary>
    /// Both points and the rotation are created with the object, so a fresh light reads (0,0,0)
    /// rather than throwing on access.
    /// </summary>
    public CloudRenderPointDto Pointion = new CloudRenderPointDto();
    public CloudRenderPointDto targetPointion = new CloudRenderPointDto();
    public CloudRenderRotateAngle RotateAngle = new CloudRenderRotateAngle();
    /// <summary>
    /// This and the following auto-properties would be skipped by Unity's field-based serialization
    /// despite [System.Serializable], while excludeList, a field, would be kept.
    /// </summary>
    public string intensityType { get; set; } //Candela、Lux
    public bool userTemperature { get; set; } //是否开启色温
    public int temperature { get; set; } //色温 -1未开启
    public List<string> excludeList = new List<string>(); //排除对象
    public bool openAffectReflections { get; set; } //是否影响反射
}

//阳光，和天空球
[System.Serializable]
public class CloudRenderSunDto
{
    public CloudRenderSunDto()
    {
    }
    public bool IsOpen;
    public bool IsAM;
    /// <summary>
    /// Position starts null, unlike CloudRenderLightDto, whose points are pre-created.
    /// </summary>
    public CloudRenderPointDto Position;
    public int waiJing;
    public int HDRID { get; set; }
    public bool IsHome { get; set; }
    public bool isHDR { get; set; }
    public double SunBrightness { get; set; }
    public double HDRBrightness { get; set; }
    public bool isTargetDirectionalSun { get; set; }
    public double r { get; set; }
    public double g { get; set; }
    public double b { get; set; }
    public int kNum { get; set; }
}

//老渲染旋转角度
[System.Serializable]
public class CloudRenderRotateAngle
{
    public CloudRenderRotateAngle()
    {
    }
    /// <summary>
    /// This type has the same X/Y/Z double layout as CloudRenderScale and CloudRenderPointDto, but
    /// keeping them as distinct types stops a rotation being assigned where a point or scale is
    /// expected.
    /// </summary>
    public double X;
    public double Y;
    public double Z;
}

//老渲染缩放尺寸
[System.Serializable]
public class CloudRenderScale
{
    public CloudRenderScale()
    {
    }
    /// <summary>
    /// A new instance holds 0 on every axis, not 1, so a scale left at its defaults multiplies
    /// sizes to zero.
    /// </summary>
    public double X;
    public double Y;
    public double Z;
}

//老渲染三维坐标点
[System.Serializable]
public class CloudRenderPointDto
{
    public CloudRenderPointDto()
    {
    }
    /// <summary>
    /// Coordinates are doubles, so any conversion to Unity's float-based Vector3 needs a cast that
    /// narrows precision.
    /// </summary>
    public double X;
    public double Y;
    public double Z;
}

//墙
[System.Serializable]
public class CloudRenderWallDto
{
    public CloudRenderWallDto()
    {
    }
    public long WallTextureID;
    public long WallCustomizedImageID;
    public double Width;
    public double Height;
    public double TextureUVRotate;
    public double TextureUVXOffset;
    public double TextureUVYOffset;
    /// <summary>
    /// Begin and End give the wall's plan segment in X and Y, as in CADWall.
    /// </summary>
    public double BeginX;
    public double BeginY;
    public double EndX;
    public double EndY;
    public double WallLength;
    public double WallHigh;
    /// <summary>
    /// arcPointList starts null even though the other lists in this class start empty.
    /// </summary>
    public bool isArcWall;
    public List<CloudRenderPointDto> arcPointList;
    /// <summary>
    /// The same field name appears in CloudRenderYaoXianDto, which is nested in YaoXians below.
    /// </summary>
    public int WallCustomType;
    public List<CloudRenderYaoXianDto> YaoXians = new List<CloudRenderYaoXianDto>();
    public List<CloudRenderProductDto> Windows = new List<CloudRenderProductDto>();
    public List<CloudRenderProductDto> Doors = new List<CloudRenderProductDto>();
    public List<CloudRenderProductDto> Holes = new List<CloudRenderProductDto>();
    public string wallGUID;
}

//瑶线  墙上倒弧线 也是瑶线 压线
[System.Serializable]
public class CloudRenderYaoXianDto
{
    public CloudRenderYaoXianDto()
    {
    }
    public long SelfTextureID;
    public long InnerTextureID;
    public long WallCustomizedImageID;
    public double YaoXianLength;
    public double YaoXianWidth;
    public double InnerLength;
    public double InnerWidth;
    public double InnerHeight;
    public double InnerWallTextureLength;
    public double InnerWallTextureWidth;
    public double InnerWallTextureUVRotate;
    public double InnerWallTextureUVX;
    public double InnerWallTextureUVY;
    public int WallCustomType;
    /// <summary>
    /// Both point lists start empty, so a line with no inner region reads as an empty InnerPoints
    /// list, not null.
    /// </summary>
    public List<CloudRenderPointDto> points = new List<CloudRenderPointDto>();
    public List<CloudRenderPointDto> InnerPoints = new List<CloudRenderPointDto>();
}

//波打线
[System.Serializable]
public class CloudRenderBoDaXianDto
{
    public CloudRenderBoDaXianDto()
    {
    }
    public long TextureID;
    public long InnerProductTextureID;
    public long InnerCustomizedImageID;
    public double FloorLength;
    public double FloorWidth;
    public double FloorTextureLength;
    public double FloorTextureWidth;
    public double FloorUVRotate;
    public double FloorUVX;
    public double FloorUVY;
    public int ImageType;
    /// <summary>
    /// Lines, ZhuanJiaos and FloorPoints all start empty, but each nested line's own Points list
    /// starts null.
    /// </summary>
    public List<CloudRenderBoDaXianLineDto> Lines = new List<CloudRenderBoDaXianLineDto>();
    public List<CloudRenderBoDaXianZhuanJiaoDto> ZhuanJiaos = new List<CloudRenderBoDaXianZhuanJiaoDto>();
    public List<CloudRenderPointDto> FloorPoints = new List<CloudRenderPointDto>();
}
[System.Serializable]
public class CloudRenderBoDaXianLineDto
{
    public CloudRenderBoDaXianLineDto()
    {
    }
    /// <summary>
    /// Null on a new instance, unlike the lists on the parent CloudRenderBoDaXianDto.
    /// </summary>
    public List<CloudRenderPointDto> Points;
    public double Length;
    public double Width;
}

[System.Serializable]
public class CloudRenderBoDaXianZhuanJiaoDto
{
    public CloudRenderBoDaXianZhuanJiaoDto()
    {
    }
    /// <summary>
    /// CenterPoint starts null; the scale and angle are plain doubles that default to 0.
    /// </summary>
    public CloudRenderPointDto CenterPoint;
    public double ScaleX;
    public double ScaleY;
    public double Angle;
}

/// <summary>
/// Holds three coordinates in private backing fields behind get/set properties that add no logic,
/// so it behaves like auto-properties. It is not marked Serializable.
/// </summary>
public class LampDto
{
    private double coordinateXField;

    private double coordinateYField;

    private double coordinateZField;

    public double CoordinateX
    {
        get
        {
            return this.coordinateXField;
        }
        set
        {
            this.coordinateXField = value;
        }
    }

    public double CoordinateY
    {
        get
        {
            return this.coordinateYField;
        }
        set
        {
            this.coordinateYField = value;
        }
    }

    public double CoordinateZ
    {
        get
        {
            return this.coordinateZField;
        }
        set
        {
            this.coordinateZField = value;
        }
    }
}
//家具模型
[System.Serializable]
public class CloudRenderProductDto
{
    public CloudRenderProductDto()
    {
    }
    public bool isMiniVersion;
    /// <summary>
    /// These nested objects, along with RotateAngle, Scale, standardModelScale, Coordinate and
    /// WaiJingCoordinate below, start null, while the point lists start empty.
    /// </summary>
    public CloudRenderPointDto GuiZaoNiCenterPos;
    public CloudRenderPointDto GuiZaoNiSuCaiMovePos;
    public CloudRenderProductFloorDto ShiGaoXianRegion;
    public List<CloudRenderPointDto> pinHuaPoints = new List<CloudRenderPointDto>(); //防坐标转换
    public List<CloudRenderPointDto> TiJiaoXianPoints = new List<CloudRenderPointDto>();
    public List<CloudRenderPointDto> DingXianPoints = new List<CloudRenderPointDto>();
    public List<CloudRenderMiniModelChangeMat> miniModelChangeMat = new List<CloudRenderMiniModelChangeMat>();
    public List<CloudRenderPointDto> doorWinHoleBorder = new List<CloudRenderPointDto>();     //门窗浮动时孔洞的边线点数组
    public long ProductID;
    public double Length;
    public double Width;
    public double Height;
    /// <summary>
    /// The LWin members form one group: a scale, a coordinate, a width and an int type.
    /// </summary>
    public CloudRenderScale LWinIncludedAngleScale;
    public CloudRenderPointDto AddLWinCoordinate;
    public double LWinOtherWidth;
    public int LwinType;
    public CloudRenderRotateAngle RotateAngle;
    public CloudRenderScale Scale;
    public CloudRenderScale standardModelScale;
    public bool u3dIsStandardModel;
    public CloudRenderPointDto Coordinate;//位置坐标 
    public CloudRenderPointDto WaiJingCoordinate;
    public long TextureID;
    public int isDefModel;//模型是否可换材质
    public int defModelType;//1橱柜顶线2橱柜地线3是衣柜
    public bool relationHole;//是否关联了孔洞信息的门窗背景墙
    public long TiJiaoXianTextureID;
    public double TiJiaoXianHeight;
    public long DingXianTextureID;
    public double DingXianHeight;
    public string allSubNames;//3dm打开模型的name
    public string gUID;
    /// <summary>
    /// 当前造型逆贴的材质颜色 #FFFFFFFF
    /// </summary>
    public string GuiZaoNiSuCaiColor;
    /// <summary>
    /// 造型逆贴的材质的贴图类型 0平铺 1拉伸
    /// </summary>
    public int GuiZaoNiSuCaiType;
    /// <summary>
    /// 工装柜造型逆贴的UV类型 0正常,1仅移动,2仅缩放 
    /// </summary>
    public int GuiZaoNiSuCaiUVType;
    /// <summary>
    /// 工装柜造型逆贴的造型的默认长度 宽度 高度
    /// </summary>
    public double GuiZaoNiDefLength;
    public double GuiZaoNiDefWidth;
    public double GuiZaoNiDefHeight;
    public bool isBooleanDoorWin;//是否是门窗布尔运算来的门窗
    public string GuiZaoNiInWallName;//工装柜布尔的对象名
    public int hideDoorWinHoleModel;//上层孔洞会隐藏门窗模型 0不隐藏 1隐藏
}

/// <summary>
/// Entries of this type fill CloudRenderProductDto.miniModelChangeMat. It keeps default and current
/// width and height side by side, and its UV rotate and offset fields mirror those on
/// CloudRenderWallDto.
/// </summary>
public class CloudRenderMiniModelChangeMat
{
    public string subModelMatName { set; get; }
    public int matLibraryID { set; get; }
    public double defWidth;
    public double defHeight;
    public double Width;
    public double Height;
    public double TextureUVRotate;
    public double TextureUVXOffset;
    public double TextureUVYOffset;
}
/// <summary>
/// CloudRenderProductDto.ShiGaoXianRegion holds this type, and it starts null there.
/// </summary>
[System.Serializable]
public class CloudRenderProductFloorDto//施工线范围 目前仅工装柜
{
    public CloudRenderProductFloorDto()
    {
    }
    public long InnerProductTextureID;
    public double Length;
    public double Width;
    public double UVRotate;
    public double TextureUVX;
    public double TextureUVY;

}
