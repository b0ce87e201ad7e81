/*
 * Holds the state of the 3D house view (cameras, panorama objects, zoom limits, wall and light
 * bookkeeping) as one part of a MonoBehaviour spread over several files. Awake publishes the
 * component through a static reference, and Start caches the ChangeDoorWin component and resets
 * the light package. InitAllClearedDicAndList must run after the ShareMethods and
 * DownloadAndCreateAssect singletons exist. It rebuilds any null shared dictionary or list, both
 * on those singletons and on this class, so that later code can add to them without null checks.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public partial class CHouse3D : MonoBehaviour {
	public GameObject houseParent;
	public UIScrollView scrollView;
	public UIGrid uigrid;
	public GameObject gridPanel;
	public GameObject texturePanel;
	public GameObject screenshotItem;
	public GameObject testMenModel;
	public GameObject textChuangModel;

	/// <summary>
	/// Set in Awake, so it is ready before any Start runs; if several instances exist, the one
	/// whose Awake runs last replaces the others.
	/// </summary>
	public static CHouse3D cHouse3D;

	private int pointindex;
	public GameObject currentChooseProduct;
	public GameObject _3DCamera;
	public GameObject _3DTarget;
	private const float fMainColor = 0.5882353f;
	private const float fManColorXishu = 0.08f;
	private Texture2D screenShot;
	private ChangeDoorWin cChangeDoorWin;
	//柜子提交后产生数据的游戏物体
	[HideInInspector]
	public GameObject curTiJiaoXianAndDingXian;
	public bool cloudRenderStatus;
	private float exceptNum = 100;
	private List<RoomWallDto> walls = new List<RoomWallDto>();
	public Vector3 mainCameraTargetOldPos = new Vector3(0,0,0);

	public int recordProductNumber;

	public GameObject in2DMainCamera;

	[HideInInspector]
	public bool isCloudPanorama = false;
	[HideInInspector]
	public bool isSetCloudLight = false;
	[HideInInspector]
	public bool isCloseSetLightGo3D = false;

	public GameObject quanJingObj;
	public GameObject quanJingQiuObj;
	public GameObject quanJingCameraObj;
	public bool isCheckQuanJingIn2D = false;
	public GameObject onTapDownObj;
	public Texture2D cTestQuanJing;

	private Transform curCameraTran;
	private float curCameraNear;
	private float curidealDistance;
	private int curRenderImageWidth;
	private int curRenderImageHeight;
	private float curSafeWidth;
	private float curSafeHeight;
	private int curRenderImageScaleType;
	[HideInInspector]
	public bool changeTextureQuality = false;
	private long longZeroNum = 0L;
	[HideInInspector]
	public bool isPinch;
	private float camera3DminScaleSize = 0.0f;

	[HideInInspector]
	public string my3DMarkingLineSize = "0";
	private List<string> addedRenderDoorWinHole = new List<string>();

	private int arount = 1;

	private Vector3 mouseLastPoint = new Vector3();
	/// <summary>
	/// Public so other code can change the zoom ceiling. It starts at 20, with scaleChangeNum as
	/// the step and curScaleSize starting at 1.
	/// </summary>
	[HideInInspector]
	public float camera3DmaxScaleSize = 20f;
	private float scaleChangeNum = 0.5f;
	private float curScaleSize = 1;

	private bool isDoubleDrag = false;

	private bool isBeginOndrag = true;
	[HideInInspector]
	public GameObject curTapOneSelectLight;
	private float t1 = 0f;
	private float t2 = 0f;
	private Vector2 LastTapgesture;
	private float lastTapOneTime = 0f;
	private bool curIsLongPress = false;
	/// <summary>
	/// The Start method below overwrites whatever value the inspector serializes here.
	/// </summary>
	public RenderLightPackage curSelectRenderLightPackage = RenderLightPackage.Plywood;
	[HideInInspector]
	public OriginalRoomLight originalRoomLightData = new OriginalRoomLight();
	Dictionary<string, string> refulshWallMeshInRoom = new Dictionary<string, string>();
	List<Vector2> refulshWallAllRoomPoints = new List<Vector2>();
	Dictionary<string, List<Vector2>> refulshWallRoomPointsDic = new Dictionary<string, List<Vector2>>();
	[HideInInspector]
	public string alreadydetectionwall = string.Empty;
	private List<RoomWallDto> refulshWallCurrentAllWall;
	//记录直接修改高度的墙，临时记录 只是为了发送网络请求记录数据
	private List<RoomWallDto> changeheightwall;

	List<string> addedLightGUID = new List<string>();

	public GameObject facsimile3D;

	[HideInInspector]
	public bool isSetQuanJingCamera = false;
	string curPanoramaURL;
	string curPanoramSolutionID;
	int allFaceCount;

	//波打线相关的点和墙
	public List<BoDaXianPointDto> boDaXianPointList = new List<BoDaXianPointDto>();
	public List<BoDaXianWallDto> boDaXianWallList = new List<BoDaXianWallDto>();
	[HideInInspector]
	public bool isBeginDrawBoDaXian = false;
	//当前等待被设置贴图的游戏物体列表
	[HideInInspector]
	public List<GameObject> waitingSetTexGObjs = new List<GameObject>();

	void Awake () {
		cHouse3D = this;
	}

	void Start () {
		// GameObject.Find returns null when no object is named "Initial", and GetComponent then
		// throws. The result is cached because looking up by name searches the scene each time.
		cChangeDoorWin = GameObject.Find("Initial").GetComponent<ChangeDoorWin>();
		// Resets the package on every run, so a value set in the inspector does not carry into
		// play.
		curSelectRenderLightPackage = RenderLightPackage.Plywood;
	}

	void OnGUI(){
	}

	/// <summary>
	/// Only replaces collections that are null. A collection that already exists keeps its entries,
	/// so calling this again changes nothing.
	/// </summary>
	public void InitAllClearedDicAndList(){
		// The first check works on a static field. Others go through the ShareMethods.shareMethods
		// and DownloadAndCreateAssect.downloadAndCreateAssect instances, and those accesses throw
		// NullReferenceException if the instances are not yet assigned.
		if (ShareMethods.downloadedURL == null) {
			ShareMethods.downloadedURL = new List<string>();
		}
		if (ShareMethods.shareMethods.willDownloadedShiPin == null) {
			ShareMethods.shareMethods.willDownloadedShiPin = new Dictionary<string, Products>();
		}
		if (DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic == null) {
			DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic = new Dictionary<string, GameObject>();
		}
		if (DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic == null) {
			DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic = new Dictionary<string, GameObject>();
		}
		// From here the checks cover this component's own collections: the wall, ceiling and floor
		// parent lists, the furniture list and the room point lists.
		if (all3DWallParent == null) {
			all3DWallParent = new List<GameObject>();
		}
		if (all3DCeilingParent == null) {
			all3DCeilingParent = new List<GameObject>();
		}
		if (all3DFloorParent == null) {
			all3DFloorParent = new List<GameObject>();
		}
		if (ShareMethods.shareMethods.textureAssetDic == null) {
			ShareMethods.shareMethods.textureAssetDic = new Dictionary<string, Texture2D>();
		}
		if (ShareMethods.loadedMaterial == null) {
			ShareMethods.loadedMaterial = new Dictionary<string, Material>();
		}
		if (FurnitureInfoList == null) {
			FurnitureInfoList = new List<FurnitureInfo3D>();
		}
		if (clockwisePoints == null) {
			clockwisePoints = new List<List<RoomPointDto>>();
		}
		if (roomPoints == null) {
			roomPoints = new List<RoomPointDto>();
		}
		// The three wall lists are static on ShareMethods, so every user of that class shares
		// them.
		if (ShareMethods._aloneWallList == null) {
			ShareMethods._aloneWallList = new List<RoomWallDto>();
		}
		if (ShareMethods._outerWall == null) {
			ShareMethods._outerWall = new List<RoomWallDto>();
		}
		if (ShareMethods._interWall == null) {
			ShareMethods._interWall = new List<RoomWallDto>();
		}
	}
}
