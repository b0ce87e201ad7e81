/*
 * Makes scene objects, cameras, materials and textures reachable from any script without a
 * reference. Each asset is set in the Unity Inspector on an underscore-prefixed instance field,
 * and Start copies it into a static field of the same name without the underscore (in a few pairs
 * the case differs, as in _GroupDeleteBtn and groupDeleteBtn). Other code then reads
 * GlobalObject.x directly; for example, the wall ruler code in DrawRoomScript briefly parents its
 * labels under GlobalObject.lines. Until this component's Start has run, every static field is
 * still null.
 */
using UnityEngine;

/// <summary>
/// Needs exactly one active instance in the scene with all Inspector slots filled. An empty slot
/// leaves its static null, and because the fields are static, a later instance's Start overwrites
/// whatever an earlier one set.
/// </summary>
public class GlobalObject : MonoBehaviour
{
    /// <summary>
    /// 贴脚线3D
    /// </summary>
    public GameObject _weiTiao3DLine;
    /// <summary>
    /// Each public instance field and the static field under it form a pair: the instance field is
    /// the Inspector slot, and the static field is the global copy filled in Start.
    /// </summary>
    public static GameObject weiTiao3DLine;

    /// <summary>
    /// 贴脚线2D
    /// </summary>
    public GameObject _weiTiao2DLine;
    public static GameObject weiTiao2DLine;

    /// <summary>
    /// 方向箭头
    /// </summary>
    public GameObject _threeDJianTou;
    public static GameObject threeDJianTou;

    /// <summary>
    /// 全景相机
    /// </summary>
    public GameObject _quanJingXiangJi;
    public static GameObject quanJingXiangJi;

    /// <summary>
    /// 灯光范围
    /// </summary>
    public GameObject _lightRange;
    public static GameObject lightRange;

    /// <summary>
    /// 射灯
    /// </summary>
    public GameObject _sheDeng1;
    /// <summary>
    /// The seven spotlight slots, sheDeng1 to sheDeng7, are separate fields rather than an array,
    /// so adding another needs a new field pair plus a new line in Start.
    /// </summary>
    public static GameObject sheDeng1;

    /// <summary>
    /// 射灯
    /// </summary>
    public GameObject _sheDeng2;
    public static GameObject sheDeng2;

    /// <summary>
    /// 射灯
    /// </summary>
    public GameObject _sheDeng3;
    public static GameObject sheDeng3;

    /// <summary>
    /// 射灯
    /// </summary>
    public GameObject _sheDeng4;
    public static GameObject sheDeng4;

    /// <summary>
    /// 射灯
    /// </summary>
    public GameObject _sheDeng5;
    public static GameObject sheDeng5;

    /// <summary>
    /// 射灯
    /// </summary>
    public GameObject _sheDeng6;
    public static GameObject sheDeng6;

    /// <summary>
    /// 射灯
    /// </summary>
    public GameObject _sheDeng7;
    public static GameObject sheDeng7;



    /// <summary>
    /// 面光源
    /// </summary>
    public GameObject _mianGuang;
    public static GameObject mianGuang;

    /// <summary>
    /// 球光源
    /// </summary>
    public GameObject _qiuGuang;
    public static GameObject qiuGuang;

    //太阳光源
    public GameObject _taiYang;
    public static GameObject taiYang;


    //灯光父节点 用于隐藏灯光
    public GameObject _lightsParent;
    /// <summary>
    /// Lights are grouped under this one parent so they can be hidden together, by switching off
    /// this object rather than each light in turn.
    /// </summary>
    public static GameObject lightsParent;



    /// <summary>
    /// Unlike the GameObject slots, these two hold the UISprite component itself, so callers reach
    /// the sprite without a GetComponent lookup.
    /// </summary>
    public UISprite _cloudRenderStatusLabel;
    public static UISprite cloudRenderStatusLabel;

    public UISprite _cloudRenderStatus;
    public static UISprite cloudRenderStatus;


    //3D摄像机
    public Camera _camera3D;
    public static Camera camera3D;
    //2D摄像机
    public Camera _camera2D;
    /// <summary>
    /// camera3D and camera2D are separate Camera references, kept apart from CutImageCamera, which
    /// is declared further down.
    /// </summary>
    public static Camera camera2D;


    //围绕式对象
    public GameObject _camera3DTarget;
    public static GameObject camera3DTarget;
    //全景的对象
    public GameObject _cameraRoam;
    public static GameObject cameraRoam;
    //全景所有对象的父节点
    public GameObject _roamObj;
    public static GameObject roamObj;


    //全部产品对象，墙体对象，地板对象，
    public GameObject _furniturePanel;
    public static GameObject furniturePanel;
    public GameObject _lines;
    /// <summary>
    /// lines, points and flools are parent objects. DrawRoomScript uses lines as a temporary parent
    /// when it rotates the wall length labels.
    /// </summary>
    public static GameObject lines;
    public GameObject _points;
    public static GameObject points;
    public GameObject _flools;
    public static GameObject flools;
   
    
    public GameObject _lineTarget;
    public static GameObject lineTarget;
    public GameObject _facsimileTexture;
    public static GameObject facsimileTexture;
    public GameObject _facsimileTextureMask;
    public static GameObject facsimileTextureMask;


    /// <summary>
    /// 第一个产品编号的位置
    /// </summary>
    public GameObject _houseAnchor;
    public static GameObject houseAnchor;

    //全景漫游的思诺aux播放器
    public GameObject _playerPanel;
    public static GameObject playerPanel;
    //全景漫游
    public GameObject _playerController;
    public static GameObject playerController;
    //全景漫游
    public GameObject _screenshotPanel;
    public static GameObject screenshotPanel;

    //漫游的摇杆，箭头对象
    public GameObject _leftjoy;
    public static GameObject leftjoy;
    public GameObject _rightjoy;
    public static GameObject rightjoy;

    //墙被选中时候的边对象
    public GameObject _wall_choosestate;
    /// <summary>
    /// wall_choosestate and point_choosestate are separate fields from wallChooseState and
    /// pointChooseState declared further down. Each of the four has its own Inspector slot and its
    /// own line in Start.
    /// </summary>
    public static GameObject wall_choosestate;

    //点被选中时候的点对象
    public GameObject _point_choosestate;
    public static GameObject point_choosestate;


    //横向的进度条
    public GameObject _quavirioBar;
    public static GameObject quavirioBar;

    /// <summary>
    /// 自定图片对象 
    /// </summary>
    public GameObject _customImageItem;
    public static GameObject customImageItem;

    /// <summary>
    /// 特效
    /// </summary>
    public GameObject _effectImageItem;
    public static GameObject effectImageItem;


    //2D截图需要渲染的一张图
    public RenderTexture _newRenderTexture2D;
    /// <summary>
    /// Holds a RenderTexture asset rather than a scene object, so the same texture is shared by
    /// every reader of the static field.
    /// </summary>
    public static RenderTexture newRenderTexture2D;


    //地图的对象父节点
    public GameObject _mapPanelObj2D;
    public static GameObject mapPanelObj2D;

    //默认白墙材质
    public Material _defWallMat;
    /// <summary>
    /// These materials are shared assets. Because the statics point at the assets themselves, a
    /// change made through them affects every renderer that uses the same material.
    /// </summary>
    public static Material defWallMat;
    public Material _defWallColorMat;
    public static Material defWallColorMat;
    public Material _defFloorColorMat;
    public static Material defFloorColorMat;
    public Material _floor52856;
    /// <summary>
    /// The number in each floor material field name is used as it stands in the field name.
    /// </summary>
    public static Material floor52856;
    public Material _floor52838;
    public static Material floor52838;
    public Material _floor68455;
    public static Material floor68455;


    //shadowsclieItem
    public GameObject _shadowsclieItem;
    public static GameObject shadowsclieItem;




    //吊线对象
    public GameObject _tijiaoxian;
    public static GameObject tijiaoxian;
    
    //定位对象
    public GameObject _dingxian;
    public static GameObject dingxian;
    
    //铂金相关内容    
    public static  GameObject boDaXianZhuanJiao;
    public GameObject _boDaXianZhuanJiao;

    //铂金相关内容
    public GameObject _tijiaoxianParent;
    public static GameObject tijiaoxianParent;
    public GameObject _dingxianParent;
    public static GameObject dingxianParent;

    //自定义测量面积的对象
    public GameObject _faceMeshParentObj;
    public static GameObject faceMeshParentObj;
    public GameObject _faceMeshItemObj;
    public static GameObject faceMeshItemObj;
    public GameObject _leftDragPointObj;
    public static GameObject leftDragPointObj;
    public GameObject _rightDragPointObj;
    public static GameObject rightDragPointObj;
    public GameObject _fasDragBG;
    public static GameObject fasDragBG;

    //比例尺的对象
    public GameObject _quavirioObj;
    public static GameObject quavirioObj;
    public Texture2D _quavirioTexture;
    public static Texture2D quavirioTexture;

    /// <summary>
    /// 腰线
    /// </summary>
    public GameObject _yaoXianParent;
    public static GameObject yaoXianParent;

    /// <summary>
    /// 波打线
    /// </summary>
    public GameObject _boDaXianParent;
    public static GameObject boDaXianParent;

    //铂金相关内容
    public Texture2D _BoDaXianCornerTex;
    public static Texture2D boDaXianCornerTex;


    /// <summary>
    /// 产品组合可移动的删除按钮 (GroupDeleteBtn)
    /// </summary>
    public GameObject _GroupDeleteBtn;
    /// <summary>
    /// The static name starts with a lower-case letter while the slot _GroupDeleteBtn starts with
    /// an upper-case one, so searching for one name will not find the other.
    /// </summary>
    public static GameObject groupDeleteBtn;

    /// <summary>
    /// 窗
    /// </summary>
    public GameObject _ChuangHuObj;
    public static GameObject ChuangHuObj;
    /// <summary>
    /// 单开门
    /// </summary>
    public GameObject _DanKaiMenObj;
    public static GameObject DanKaiMenObj;
    /// <summary>
    /// 落地窗
    /// </summary>
    public GameObject _LuoDiChuangObj;
    public static GameObject LuoDiChuangObj;
    /// <summary>
    /// 飘窗
    /// </summary>
    public GameObject _PiaoChuangObj;
    public static GameObject PiaoChuangObj;
    /// <summary>
    /// 双开门
    /// </summary>
    public GameObject _ShuangKaiMenObj;
    public static GameObject ShuangKaiMenObj;
    /// <summary>
    /// 推拉门
    /// </summary>
    public GameObject _TuiLaMenObj;
    public static GameObject TuiLaMenObj;



    //ParentObject 2D
    public GameObject _BoDaXianParent_2D;
    public static GameObject BoDaXianParent_2D;


    //选择点和线，并进行拖拽
    public GameObject _wallChooseState;
    public static GameObject wallChooseState;
    public GameObject _pointChooseState;
    public static GameObject pointChooseState;

    /// <summary>
    /// 吊顶墙面
    /// </summary>
    public GameObject _CeilingPartitionParent;
    public static GameObject CeilingPartitionParent;


    /// <summary>
    /// 参考平面的Y的线
    /// </summary>
    public GameObject _Linmo_ReferenceLineY;
    public static GameObject Linmo_ReferenceLineY;


    /// <summary>
    /// 硅藻泥对象
    /// </summary>
    public GameObject _GuiZaoNiSuCai;
    public static GameObject GuiZaoNiSuCai;

    /// <summary>
    /// 摄像机的安全相机 用于渲染前置/后置摄像机的渲染对象
    /// </summary>
    public GameObject _CameraSafe;
    public static GameObject CameraSafe;



    //开发者模式使用的myCanvas
    public GameObject _DebugCanvas;
    public static GameObject DebugCanvas;

    //截景使用的摄像机
    public Camera _CutImageCamera;
    public static Camera CutImageCamera;

    /// <summary>
    /// Copies every Inspector slot into its static field, one plain assignment each, with no null
    /// checks. Unity calls Start only once the component is enabled, before its first Update.
    /// Scripts that read these statics in their own Awake, or in a Start that happens to run
    /// earlier, can therefore see null. A slot left empty stays null in its static with no warning.
    /// </summary>
    void Start()
    {
        weiTiao3DLine = _weiTiao3DLine;
        weiTiao2DLine = _weiTiao2DLine;
        threeDJianTou = _threeDJianTou;

        quanJingXiangJi = _quanJingXiangJi;
        lightRange = _lightRange;

        sheDeng1 = _sheDeng1;
        sheDeng2 = _sheDeng2;
        sheDeng3 = _sheDeng3;
        sheDeng4 = _sheDeng4;
        sheDeng5 = _sheDeng5;
        sheDeng6 = _sheDeng6;
        sheDeng7 = _sheDeng7;


        mianGuang = _mianGuang;
        qiuGuang = _qiuGuang;
        taiYang = _taiYang;

        lightsParent = _lightsParent;




        cloudRenderStatus = _cloudRenderStatus;
        cloudRenderStatusLabel = _cloudRenderStatusLabel;


        camera3D = _camera3D;
        camera2D = _camera2D;

        camera3DTarget = _camera3DTarget;
        cameraRoam = _cameraRoam;

        lines = _lines;
        points = _points;
        lineTarget = _lineTarget;
        houseAnchor = _houseAnchor;
        flools = _flools;
        furniturePanel = _furniturePanel;
        playerPanel = _playerPanel;
        playerController = _playerController;
        leftjoy = _leftjoy;
        rightjoy = _rightjoy;
        screenshotPanel = _screenshotPanel;
        facsimileTexture = _facsimileTexture;
        facsimileTextureMask = _facsimileTextureMask;

        point_choosestate = _point_choosestate;
        wall_choosestate = _wall_choosestate;

        quavirioBar = _quavirioBar;


        customImageItem = _customImageItem;
        effectImageItem = _effectImageItem;

        newRenderTexture2D = _newRenderTexture2D;
        roamObj = _roamObj;



        mapPanelObj2D = _mapPanelObj2D;

        defWallMat = _defWallMat;
        defWallColorMat = _defWallColorMat;
        defFloorColorMat = _defFloorColorMat;

        shadowsclieItem = _shadowsclieItem;


        floor52856 = _floor52856;
        floor52838 = _floor52838;
        floor68455 = _floor68455;


        tijiaoxian = _tijiaoxian;
        dingxian = _dingxian;

        boDaXianZhuanJiao = _boDaXianZhuanJiao;
        tijiaoxianParent = _tijiaoxianParent;
        dingxianParent = _dingxianParent;



        faceMeshParentObj = _faceMeshParentObj;
        faceMeshItemObj = _faceMeshItemObj;
        leftDragPointObj = _leftDragPointObj;
        rightDragPointObj = _rightDragPointObj;
        fasDragBG = _fasDragBG;

        quavirioObj = _quavirioObj;
        quavirioTexture = _quavirioTexture;


        yaoXianParent = _yaoXianParent;


        boDaXianParent = _boDaXianParent;
        boDaXianCornerTex = _BoDaXianCornerTex;

        groupDeleteBtn = _GroupDeleteBtn;

        ChuangHuObj = _ChuangHuObj;
        DanKaiMenObj = _DanKaiMenObj;
        LuoDiChuangObj = _LuoDiChuangObj;
        PiaoChuangObj = _PiaoChuangObj;
        ShuangKaiMenObj = _ShuangKaiMenObj;
        TuiLaMenObj = _TuiLaMenObj;


        BoDaXianParent_2D = _BoDaXianParent_2D;
        wallChooseState = _wallChooseState;
        pointChooseState = _pointChooseState;


        CeilingPartitionParent = _CeilingPartitionParent;


        Linmo_ReferenceLineY = _Linmo_ReferenceLineY;
        GuiZaoNiSuCai = _GuiZaoNiSuCai;
        CameraSafe = _CameraSafe;

        DebugCanvas = _DebugCanvas;
        CutImageCamera = _CutImageCamera;
    }
}
