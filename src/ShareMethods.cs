/*
 * Acts as a scene-wide singleton: Awake stores the component in a static field, and the static
 * helpers and other scripts reach its shared flags, caches, colours and materials through that
 * field. Start classifies the device, computes a reference screen size and creates the 3D
 * drag-arrow prefabs. Update samples the frame rate and can permanently lower
 * Application.targetFrameRate. FixedUpdate counts ticks to flush logs once downloads are idle and
 * to trigger autosave when there are unsaved edits. The helpers toggle the 3D interaction scripts,
 * check for walls or modifications, and rebuild a room's floor or ceiling mesh from its corner
 * points, including the 2D area label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Rendering;
using UnityEngine.UI;

public partial class ShareMethods : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; the static helpers below go through this field, so they assume Awake has
	/// already run.
	/// </summary>
	public static ShareMethods shareMethods;
	public GameObject door;
	[HideInInspector]
	public bool isSaveLog = false;
	[HideInInspector]
	public bool isAddProductGroup = false;
	[HideInInspector]
	public bool isPauseUnity = false;
	//用于记录当前点击的灯带
	[HideInInspector]
	public static GameObject curClickLight = null;

	[HideInInspector]
	public bool isBeginLoadSuDa = false;
	[HideInInspector]
	public bool isClearAll3D  = false;
	[HideInInspector]
	public bool isU3DBeginWriteLog = false;

	public Texture sunOpenImage;
	public Texture sunCloseImage;

	//所有有贴图资源加载过的资源记录
	[HideInInspector]
	public Dictionary<string, Texture2D> textureAssetDic = new Dictionary<string, Texture2D>();
	//所有有资源加载过的资源记录
	[HideInInspector]
	public Dictionary<string, UnityEngine.Object> loaderObjectDic = new Dictionary<string, UnityEngine.Object>();
	[HideInInspector]
	public Dictionary<string, Products> willDownloadedShiPin = new Dictionary<string, Products>();
	[HideInInspector]
	public Dictionary<string, UsedProDto> _3DUsedPro = new Dictionary<string, UsedProDto>();
	public List<string> _2DModifyPro = new List<string>();
	//所有3D分组预设件
	[HideInInspector]
	public List<GameObject> allGroupParentNodesIn2D = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> allGroupParentNodesIn3D = new List<GameObject>();

	//默认材质
	public Material furnitureDefMat;

	//是否开启调试模式
	[HideInInspector]
	public bool isDebugModel = false;
	//是否开启调试日志记录模式
	[HideInInspector]
	public bool isOpenDiagnosisLog = false;
	//诊断日志文件夹名称
	private string diagnosisFolderName;
	//诊断日志文件名称
	private string diagnosisFileName;
	//是否正在测量距离
	[HideInInspector]
	public bool isMeasuringDistance = false;

	//是否正在保存
	[HideInInspector]
	public bool isWriteTxtEnd = true;

	[HideInInspector]
	public bool beginBatchChangeTexture = false;

	public Material lvZhiMat;
	public Material buXiuGangMat;
	public Material BoLiMat;
	public Material HeiSeBoLiMat;
	public Material MoShaBoLiMat;
	public Material ChaSeBoLiMat;
	public Material ShuangMianMat;

	//当前分组GUID
	[HideInInspector]
	public string currentGroupInRoomGUID = string.Empty;
	//当前选中分组的颜色
	[HideInInspector]
	public Color currentClickGroupColor = Color.white;
	//当前选中分组的所有GObj
	[HideInInspector]
	public List<GameObject> currentGroupObjs = new List<GameObject>();
	//保存3D的相关的log
	[HideInInspector]
	public List<string> logStrList = new List<string>();

	[HideInInspector]
	public string curTextureQuality = "High";
	[HideInInspector]
	public float puManGuiZaoNiScale = 1f;

	[HideInInspector]
	public Color BrandGreen = new Color(89f / 255f, 163f / 255f, 72f / 255f, 1);

	[HideInInspector]
	public Color WallGreen = new Color(110f / 255f, 180f / 255f, 95f / 255f, 1);

	private List<ProductPriceOptionDetails> changeColorPriceOptionDetailsList = new List<ProductPriceOptionDetails>();
	private List<ProductPriceDto> changeColorPriceList = new List<ProductPriceDto>();
	public MiniModelChangeMaterial miniModelChangMaterial = new MiniModelChangeMaterial();

	/// <summary>
	/// Length in seconds of one frame-rate sampling window used by SetFps.
	/// </summary>
	private float fpsByDeltatime = 1.5f;
	/// <summary>
	/// Number of FixedUpdate ticks between log flushes; Start lowers it from 150 to 50 on Windows.
	/// </summary>
	private int writeLogTimer = 150;
	//用于测试发布版本时，计算 帧率
	private int frameCount;
	private float passedTime;
	private float realtimeFPS;
	/// <summary>
	/// Count of sampling windows that fell below the 45 fps threshold, capped at 10; reaching 10
	/// fixes the target frame rate at 45.
	/// </summary>
	public int downto45;
	/// <summary>
	/// Count of sampling windows that fell below the 30 fps threshold, capped at 10; reaching 10
	/// fixes the target frame rate at 30.
	/// </summary>
	public int downto30;

	private List<LogInfoObject> logInfoList = new List<LogInfoObject>();

	/// <summary>
	/// Averages frames over each 1.5 s window. For example, 60 frames in 1.5 s gives 40 fps, which
	/// is under 43, so downto30 rises. Because of the else-if, a window under 43 only raises
	/// downto45 once downto30 has reached 10. Nothing here lowers the counters, so a downgrade
	/// stays in place. When both counters reach 10, the 30 assignment comes last and wins.
	/// </summary>
	void SetFps()
	{
		frameCount++;
		passedTime += Time.deltaTime;
		if (passedTime >= fpsByDeltatime)
		{
			realtimeFPS = frameCount / passedTime;
			if (realtimeFPS < 43 && downto30 < 10)
			{
				downto30++;
			}
			else if (realtimeFPS < 57 && downto45 < 10)
			{
				downto45++;
			}
			if (downto45 == 10)
			{
				Application.targetFrameRate = 45;
			}
			if (downto30 == 10)
			{
				Application.targetFrameRate = 30;
			}
			// Both accumulators are reset so that each window is measured independently of the
			// previous one.
			passedTime = 0;
			frameCount = 0;
		}
	}

	[HideInInspector]
	public GameObject PCCanvasGObj = null;
	public bool IsScrollProduct = false;
	void Update()
	{
		// While products are being scrolled, no frames or time are accumulated, so the scrolling
		// period does not count toward a downgrade.
		if (!IsScrollProduct)
		{
			SetFps();
		}
	}

	[HideInInspector]
	public static bool isOpenSolutionLibrary = false;

	[HideInInspector]
	public GameObject my3DDragArrowParentGobj = null;

	[HideInInspector]
	public My3DDragArrow my3DDragArrow = null;

	private GameObject my3DDragArrowCanvasGobj = null;

    public DistanceLineController distanceLineController;

	// Use this for initialization
	void Awake()
	{
		// The alpha is 255/255, which is 1, so the highlight colour is fully opaque.
		currentClickGroupColor = new Color(154f / 255f, 197f / 255f, 149f / 255f, 255f / 255f);
		shareMethods = this;
	}

    public void clear3DDragArrow()
    {
		// Depends on my3DDragArrow, which Start fills in from the instantiated 3DDragArrowParent
		// prefab.
		my3DDragArrow.openOrCloseDragArrow(false, null, null, null,null);
    }

    //设备类型
	[HideInInspector]
    public static MyDeviceType curDeviceType;

	private bool isDeletedOtherDevice = false;

	/// <summary>
	/// Runs at most once, because the flag is set before any work is done. iPad destroys the listed
	/// PCCanvas children and the whole MobileCanvas. MacOS and Android destroy only the listed
	/// PCCanvas children. Any other device type sets the flag but destroys nothing and starts no
	/// memory cleanup.
	/// </summary>
	public void deleteOtherDviceGObj()
	{
		if (isDeletedOtherDevice)
		{
			return;
		}
		isDeletedOtherDevice = true;
		if (curDeviceType == MyDeviceType.iPad)
		{
			//删除PC端的gobj
			GameObject pcCanvasObj = GameObject.Find("PCCanvas");
			if (pcCanvasObj != null)
			{
				// Walks the children from the last index down to 0 and matches each child by exact
				// name against the fixed list.
				for (int matChildCount = pcCanvasObj.transform.childCount - 1; matChildCount >= 0; matChildCount--)
				{
					GameObject matChileObj = pcCanvasObj.transform.GetChild(matChildCount).gameObject;
					if (matChileObj != null)
					{
						if (matChileObj.name == "CameraScalePanel" ||
							matChileObj.name == "RightPanel"||
							matChileObj.name == "DragImage" ||
							matChileObj.name == "DesignUI" ||
							matChileObj.name == "TopSelectPanel" ||
							matChileObj.name == "SaveRoomPanel" ||
							matChileObj.name == "RightBottomPanel" ||
							matChileObj.name == "CombinePanel" ||
							matChileObj.name == "CreatBoDaXianPanel" ||
							matChileObj.name == "ShowBoDaXianPanel" ||
							matChileObj.name == "DrawMessageTipsPanel" ||
							matChileObj.name == "DrawCeilingPanel" ||
							matChileObj.name == "ClickToDeleteBDXPanel" ||
							matChileObj.name == "AiRoomTipsPane" ||
							matChileObj.name == "SaveClientSolutionPanel" ||
							matChileObj.name == "YeZhuSolutionPanel" ||
							matChileObj.name == "SelectPanel" ||
							matChileObj.name == "RenderImageTypePanel" ||
							matChileObj.name == "StartRenderPanel" ||
							matChileObj.name == "RenderImageLightPanel" ||
							matChileObj.name == "CreateCustomPanel" ||
							matChileObj.name == "PictureLibraryPanel" ||
							matChileObj.name == "GenerateKrPanoNavUrlPanel" ||
							matChileObj.name == "PictureDetailPanel" ||
							matChileObj.name == "DeletePanel" ||
							matChileObj.name == "ClickToDeletePanel" ||
							matChileObj.name == "NewBuildPanel" ||
							matChileObj.name == "AiRoomContinuePanel" ||
							matChileObj.name == "PutTheChairPanel" ||
							matChileObj.name == "RenderTipImagePanel" ||
							matChileObj.name == "OpenMemberShipPanel" ||
							matChileObj.name == "RawImage" ||
							matChileObj.name == "FacsimilePanel"

							)
						{
							GameObject.Destroy(matChileObj);
						}
					}
				}
			}
			//删除mobile端的gobj
			GameObject mobileCanvasObj = GameObject.Find("MobileCanvas");
			if (mobileCanvasObj != null)
			{
				GameObject.Destroy(mobileCanvasObj);
			}
			// Starts the clearMyMemory coroutine only after the destroy calls have been issued.
			StartCoroutine(shareMethods.clearMyMemory());
		}
		else if (curDeviceType == MyDeviceType.MacOS || curDeviceType == MyDeviceType.Android)
		{
		  //删除PC端的gobj
			GameObject mobileCanvasObj = GameObject.Find("PCCanvas");
			if (mobileCanvasObj != null)
			{
				for (int matChildCount = mobileCanvasObj.transform.childCount - 1; matChildCount >= 0; matChildCount--)
				{
					GameObject matChileObj = mobileCanvasObj.transform.GetChild(matChildCount).gameObject;
					if (matChileObj != null)
					{
						if (matChileObj.name == "CameraScalePanel" ||
							matChileObj.name == "RightPanel" ||
							matChileObj.name == "DragImage" ||
							matChileObj.name == "DesignUI" ||
							matChileObj.name == "TopSelectPanel" ||
							matChileObj.name == "SaveRoomPanel" ||
							matChileObj.name == "RightBottomPanel" ||
							matChileObj.name == "CombinePanel" ||
							matChileObj.name == "CreatBoDaXianPanel" ||
							matChileObj.name == "ShowBoDaXianPanel" ||
							matChileObj.name == "DrawMessageTipsPanel" ||
							matChileObj.name == "DrawCeilingPanel" ||
							matChileObj.name == "ClickToDeleteBDXPanel" ||
							matChileObj.name == "AiRoomTipsPane" ||
							matChileObj.name == "SaveClientSolutionPanel" ||
							matChileObj.name == "YeZhuSolutionPanel" ||
							matChileObj.name == "SelectPanel" ||
							matChileObj.name == "RenderImageTypePanel" ||
							matChileObj.name == "StartRenderPanel" ||
							matChileObj.name == "RenderImageLightPanel" ||
							matChileObj.name == "CreateCustomPanel" ||
							matChileObj.name == "PictureLibraryPanel" ||
							matChileObj.name == "GenerateKrPanoNavUrlPanel" ||
							matChileObj.name == "PictureDetailPanel" ||
							matChileObj.name == "DeletePanel" ||
							matChileObj.name == "ClickToDeletePanel" ||
							matChileObj.name == "NewBuildPanel" ||
							matChileObj.name == "AiRoomContinuePanel" ||
							matChileObj.name == "PutTheChairPanel" ||
							matChileObj.name == "RenderTipImagePanel" ||
							matChileObj.name == "OpenMemberShipPanel" ||
							matChileObj.name == "RawImage" ||
							matChileObj.name == "FacsimilePanel"

							)
						{
							GameObject.Destroy(matChileObj);
						}
					}
				}
			}
			StartCoroutine(shareMethods.clearMyMemory());
		}
	}

	private int writeMemoryTimer = 0;
	[HideInInspector]
	public bool isWriteData = false;

	/// <summary>
	/// Both jobs count FixedUpdate ticks rather than seconds, so their real intervals follow the
	/// fixed timestep.
	/// </summary>
	void FixedUpdate()
	{
		if (isU3DBeginWriteLog)
		{
			writeMemoryTimer++;
			// The counter keeps growing while a write is in progress or any download list is
			// non-empty. The flush therefore happens on the first tick when everything is idle and
			// the threshold has passed.
			if (isWriteTxtEnd && writeMemoryTimer > writeLogTimer && DownloadManage.downloadManage.dontDownloadList.Count == 0 && DownloadManage.downloadManage.waitingLoadList.Count == 0 && DownloadManage.downloadManage.loadingList.Count == 0)
			{
				writeMemoryTimer = 0;
				try
				{
					AddCurMemoryLogStrMessage();
					if (isOpenDiagnosisLog == true)
					{
						// In diagnosis mode the structured logInfoList goes to the scenes
						// controller and the current house layout JSON is written. logStrList is
						// not joined or cleared on this path.
						CSencesController.Instance.fnWriteLogInfo(logInfoList);
						StartCoroutine(shareMethods.writeCurHouseLayoutDataJsonStr());
					}
					else
					{
						// Joins the buffered lines with no separator and clears the buffer before
						// the coroutine writes the text, so lines added afterwards go into the
						// next flush.
						string s = string.Join("", logStrList.ToArray());
						logStrList.Clear();
						StartCoroutine(writeLogStrToTxt(s));
					}
				}
				catch (Exception excepiton)
				{
					// A failure is recorded back into the log buffer instead of being thrown out
					// of FixedUpdate. The counter has already been reset, so the next attempt
					// waits a full interval.
					shareMethods.AddLogStrMessage("writeLogStrToTxt catch error = " + excepiton.Message);
				}
			}
		}

		// The autosave counter only advances when autosave is enabled, no save is running and
		// facsimile mode has not started.
		if (!AutoSave.autoSaving && AutoSave.beginAutoSaveTime && !DrawRoomScript.drawRoomScript.facsimileStart)
		{
			AutoSave.autoSaveCurTimer ++;
			if (AutoSave.autoSaveCurTimer > AutoSave.autoSaveTimer)
			{
				AutoSave.autoSaveCurTimer = 0;
				// autoSaving is set before the save coroutine starts, so this block does not count
				// or start another save until the flag is cleared.
				AutoSave.autoSaving = true;
				if(IsHaveModifyRecord())
				{
					//保存时会重置为false
					StartCoroutine(DrawRoomScript.drawRoomScript.SaveProgramDataToJson(false, true));
				}else{
					// With nothing modified, the flag is cleared at once and counting starts again
					// from zero.
					AutoSave.autoSaving = false;
				}
			}
		}
	}

	/// <summary>
	/// Checks deviceModel substrings first and only then Application.platform, so a matching model
	/// string decides the type even on another platform.
	/// </summary>
	void Start()
	{
		if (SystemInfo.deviceModel.Contains("Macmini"))
		{
			curDeviceType = MyDeviceType.MacOS;
		}
		else if (SystemInfo.deviceModel.Contains("iPad"))
		{
			// These bundle identifiers make an iPad-reported device count as iPhone.
			if (Application.identifier == "com.lantaviacompany.DecorationPhone" ||Application.identifier == "com.lantavia.DecoForiPhone" ||Application.identifier == "com.lantaviacompany.CALVOVIKUniversal")
			{
				curDeviceType = MyDeviceType.iPhone;
			}
			else
			{
				curDeviceType = MyDeviceType.iPad;
			}
		}
		else if (SystemInfo.deviceModel.Contains("iPhone") || SystemInfo.deviceModel.Contains("iPod"))
		{
			curDeviceType = MyDeviceType.iPhone;
			string deviceModelName = SystemInfo.deviceModel;
			// Any of the listed model identifiers sets the iPhoneX flag.
			if (deviceModelName.Contains("iPhone10,3") || deviceModelName.Contains("iPhone10,6") || deviceModelName.Contains("iPhone11,2") || deviceModelName.Contains("iPhone11,6") || deviceModelName.Contains("iPhone11,8") || deviceModelName.Contains("iPhone12,1") || deviceModelName.Contains("iPhone12,3") || deviceModelName.Contains("iPhone12,5") || deviceModelName.Contains("iPhone12,8"))
			{
				iPhoneX = true;
			}
		}else if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			curDeviceType = MyDeviceType.Windows;
			writeLogTimer = 50;
		}else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer){
			curDeviceType = MyDeviceType.MacOS;
		}else
		{
			curDeviceType = MyDeviceType.Android;
		}

		// Each prefab is loaded from Resources and instantiated only if its field is still empty,
		// so a value set beforehand is kept.
		if(my3DDragArrowCanvasGobj == null)
        {
			UnityEngine.Object my3DDragArrowCanvasObj = Resources.Load("UnityCore/3DDragArrowCanvas", typeof(GameObject));
			my3DDragArrowCanvasGobj = Instantiate(my3DDragArrowCanvasObj) as GameObject;
		}

		if (my3DDragArrowParentGobj == null)
        {
			UnityEngine.Object my3DDragArrowParentObj = Resources.Load("UnityCore/3DDragArrowParent", typeof(GameObject));
			my3DDragArrowParentGobj = Instantiate(my3DDragArrowParentObj) as GameObject;
			my3DDragArrow = my3DDragArrowParentGobj.GetComponent<My3DDragArrow>();
		}
			

		PCCanvasGObj = GameObject.Find("PCCanvas");
		// This branch tests the deviceModel string again rather than curDeviceType, so an iPad
		// classified as iPhone above still takes the iPad sizing. The reference width is always
		// the longer screen side. For example, 2048x1536 in either orientation gives 1024x768.
		if (SystemInfo.deviceModel.Contains("iPad"))
		{
			if (Screen.width > Screen.height)
			{
				iOSDefScreenWidth = Screen.width / 2;
				iOSDefScreenHeight = Screen.height / 2;
			}
			else
			{
				iOSDefScreenWidth = Screen.height / 2;
				iOSDefScreenHeight = Screen.width / 2;
			}
			// A native 1024x768 screen is kept at full size instead of being halved.
			if ((Screen.width == 1024 && Screen.height == 768) || (Screen.height == 1024 && Screen.width == 768))
			{
				iOSDefScreenWidth = 1024;
				iOSDefScreenHeight = 768;
			}
				
		}
		else if (SystemInfo.deviceModel.Contains("iPhone") || SystemInfo.deviceModel.Contains("iPod"))
		{
			// A long side of 1334 is halved (1334x750 gives 667x375), 1920 maps to fixed 736x414,
			// and any other size is divided by 3 (2436x1125 gives 812x375).
			if (Screen.width > Screen.height)
			{
				if (Screen.width == 1334)
				{
					iOSDefScreenWidth = Screen.width / 2;
					iOSDefScreenHeight = Screen.height / 2;
				}else if(Screen.width == 1920)
				{
					iOSDefScreenWidth = 736;
					iOSDefScreenHeight = 414;
				}
				else
				{
					iOSDefScreenWidth = Screen.width / 3;
					iOSDefScreenHeight = Screen.height / 3;
				}
			}
			else
			{
				if (Screen.height == 1334)
				{
					iOSDefScreenWidth = Screen.height / 2;
					iOSDefScreenHeight = Screen.width / 2;
				}else if(Screen.height == 1920)
				{
					iOSDefScreenWidth = 736;
					iOSDefScreenHeight = 414;
				}
				else
				{
					iOSDefScreenWidth = Screen.height / 3;
					iOSDefScreenHeight = Screen.width / 3;
				}
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// A long side of 2436 or more is divided by 3, otherwise by 2. For example, 1920x1080
			// gives 960x540.
			if (Screen.width > Screen.height)
			{
				if (Screen.width >= 2436)
				{
					iOSDefScreenWidth = Screen.width / 3;
					iOSDefScreenHeight = Screen.height / 3;
				}
				else
				{
					iOSDefScreenWidth = Screen.width / 2;
					iOSDefScreenHeight = Screen.height / 2;
				}
			}
			else
			{
				if (Screen.height >= 2436)
				{
					iOSDefScreenWidth = Screen.height / 3;
					iOSDefScreenHeight = Screen.width / 3;
				}
				else
				{
					iOSDefScreenWidth = Screen.height / 2;
					iOSDefScreenHeight = Screen.width / 2;
				}
			}
		}else{
			// Every other platform, including desktop, uses a fixed 1024x768 reference.
			iOSDefScreenWidth = 1024f;
			iOSDefScreenHeight = 768f;
		}
		shareMethods.AddDiagnosisLogStrMessage("iOSDefScreenWidth = " + iOSDefScreenWidth + " iOSDefScreenHeight = " + iOSDefScreenHeight);
		shareMethods.AddDiagnosisLogStrMessage("SystemInfo.deviceModel = " + SystemInfo.deviceModel);
		shareMethods.AddDiagnosisLogStrMessage("Application.identifier = " + Application.identifier);
		shareMethods.AddDiagnosisLogStrMessage("Screen.width = " + Screen.width);
		shareMethods.AddDiagnosisLogStrMessage("Screen.height = " + Screen.height);

		// Records the mobile canvas scaler mode, reference resolution and screen size in a testLog
		// file. The path depends on device type: Android uses the controller's Android path and
		// Windows uses the Ultimate subfolder.
		GameObject mobileCanvasGObj = GameObject.Find("MobileCanvas");
		if (mobileCanvasGObj != null)
		{
			string mobileCanvasInfo = string.Empty;
			mobileCanvasInfo = "uiScaleMode " + mobileCanvasGObj.GetComponent<CanvasScaler>().uiScaleMode + " referenceResolution " + mobileCanvasGObj.GetComponent<CanvasScaler>().referenceResolution;
			mobileCanvasInfo = mobileCanvasInfo + " Screen.width =" + Screen.width + " Screen.height =" +  Screen.height;
			string mobileCanvasTestLogPath = Application.persistentDataPath+ "/APP/testLog.txt";
			if(curDeviceType == MyDeviceType.Android){
				mobileCanvasTestLogPath = CSencesController.strAndroidPath+"testLog.txt";
			}
			if(curDeviceType == MyDeviceType.Windows){
				mobileCanvasTestLogPath = Application.persistentDataPath+ "/APP/Ultimate/testLog.txt";
			}
			CreateU3dLogFile(mobileCanvasTestLogPath, mobileCanvasInfo, 0);
		}
	}
	public void DiLiDebugLog(string alertLog)
	{
		if (shareMethods.isDebugModel == true)
		{
		}
	}

	/// <summary>
	/// With the default format, a time of 2:05:09.123 pm gives "14:05:09:123".
	/// </summary>
	public static string GetCurTime(string timeFormat = "HH:mm:ss:fff")
	{
		string curTimeStr = DateTime.Now.ToString(timeFormat);
		return curTimeStr;
	}

	public static bool CheckPlatformIsiOS()
	{
		// Returns false only in the Windows and macOS editors; every player build, whatever its
		// platform, returns true.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			return false;
		}else{
			return true;
		}
	}
	public static bool CheckPlatformIsPC()
	{
		// The mobile-UI flag takes precedence, so a desktop build running the mobile UI reports
		// false.
		if (DrawRoomScript.drawRoomScript.isUnityMobileUI == true)
		{
			return false;
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer ||
		    Application.platform == RuntimePlatform.WindowsEditor ||
		    Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.OSXEditor) 
		{
			return true;
		}
		return false;
	}

	//判断是否是iOS平台或安卓平台
	public static bool isIOSandAndroid()
	{
		// Returns false only on Android; every other platform, including desktop and the editors,
		// gives true.
		if (Application.platform ==  RuntimePlatform.Android)
		{
			return false;
		}
		return true;
	}

	public static Vector2 IosPositionToU3D(Vector2 pos)
	{
		// Logs the position and returns it unchanged.
		shareMethods.AddDiagnosisLogStrMessage("IosPositionToU3D pos = " + pos);
		return pos;
	}

	public static void open3DScript()
	{
		shareMethods.AddDiagnosisLogStrMessage("open3DScript");
		// Dereferences each current instance without a check, so all of them must already exist
		// when this is called.
		shareMethods.set3DCameraTBOrbitEnabled(true);
		CHouse3D_Drag.current.enabled = true;
		CHouse3D_DragObject.current.enabled = true;
		DrawWallSizeInfo.current.enabled = true;
	}

	public static void close3DScript()
	{
		shareMethods.AddDiagnosisLogStrMessage("close3DScript");
		// The orbit component and the DragObject and WallSizeInfo instances are checked before
		// use, but CHouse3D_Drag.current is used directly.
		if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null)
		{
			shareMethods.set3DCameraTBOrbitEnabled(false);
		}
		CHouse3D_Drag.current.enabled = false;
		if (CHouse3D_DragObject.current != null)
		{
			CHouse3D_DragObject.current.enabled = false;
		}
		if (DrawWallSizeInfo.current != null)
		{
			DrawWallSizeInfo.current.enabled = false;
		}
	}

	public static bool IsHaveModifyRecord()
	{
		shareMethods.AddDiagnosisLogStrMessage("IsHaveModifyRecord");
		// Returns true if either the 2D or the 3D undo/redo history has a record; FixedUpdate uses
		// this to decide whether an autosave is needed.
		return CHouse2D_UndoAndRedo.isRecordHave2D || CHous3D_UndoAndRedo.isRecordHave3D;
	}

	/// <summary>
	/// Returns true if any drawing-engine room has at least one wall, or if the program data holds
	/// any non-null wall whose DeleteStatus is not 1.
	/// </summary>
	public static bool CurrentHouseIsHaveWall()
    {
        shareMethods.AddDiagnosisLogStrMessage("CurrentHouseIsHaveWall");
        bool is_exist = false;
        foreach (GaiaDrawingEnginee.GaiaRoom gaiaRoom in AccurateDrawCreateGObj.current.drawingEnginee.Result.Rooms)
        {
            if (gaiaRoom.GetWalls().Count > 0)
            {
                is_exist = true;
                break;
            }
        }
        foreach (RoomWallDto roomWallDto in currentProgramData.WallList)
        {
            if (roomWallDto == null || roomWallDto.DeleteStatus == 1)
            {
                continue;
            }
            is_exist = true;
            break;
        }
        return is_exist;
    }

    /// <summary>
    /// Modifies the caller's cornerPoints list in place. Scanning from the end, a point at index 2
    /// or higher is removed when it lies within 0.001 (3D) or 0.1 (2D) of any earlier point.
    /// Removing from the tail keeps the indices still to be visited valid.
    /// </summary>
    public static void RefreshFloor(GameObject myFloorObj, List<Vector2> cornerPoints,bool is3D = false)
    {
        shareMethods.AddDiagnosisLogStrMessage("RefreshFloor start is3D = " + is3D);
        for (int i = cornerPoints.Count - 1; i >= 0; i--)
        {
            Vector2 cur_corner_point = cornerPoints[i];
            if (i - 1 > 0)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    Vector2 cmp_corner_point = cornerPoints[j];
                    if (is3D)
                    {
                        if (Vector2.Distance(cur_corner_point, cmp_corner_point) < 0.001)
                        {
                            cornerPoints.RemoveAt(i);
                            break;
                        }
                    }
                    else
                    {
                        if (Vector2.Distance(cur_corner_point, cmp_corner_point) < 0.1)
                        {
                            cornerPoints.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        // With fewer than three distinct points there is no polygon, so the existing mesh is left
        // untouched.
        if (cornerPoints.Count < 3)
        {
            return;
        }
        MeshFilter floorMeshFilter = (MeshFilter)myFloorObj.GetComponent(typeof(MeshFilter));
        Mesh floorMesh = floorMeshFilter.mesh;
        // While a wall or point is being dragged in 2D, and the program is not new, the rebuild is
        // skipped. The 3D path always rebuilds.
        if (!DownloadAndCreateAssect.downloadAndCreateAssect.isNewAndProgram && isDragWallandPoint && DrawRoomScript.drawRoomScript.isMovePointOrWall && !is3D)
        {
            return;
        }
        // Triangles are emptied before vertices so the old indices never point past the end of a
        // shorter vertex array.
        floorMesh.triangles = new int[0];
        floorMesh.vertices = new Vector3[0];
        Vector2[] verts = new Vector2[cornerPoints.Count];
		Vector2[] newVerts = new Vector2[cornerPoints.Count];
		List<Vector3> cornerPointsVecter = new List<Vector3>();
        for (int i = 0; i < cornerPoints.Count; i++)
        {
            Vector2 cur = cornerPoints[i];
            verts[i] = new Vector2(cur.x, cur.y);
			if (is3D)
			{
				newVerts[i] = new Vector2(cur.x, cur.y);
			}
			else
			{
				// In 2D the points are divided by exceptNum before triangulation, while verts
				// keeps the raw values that become the mesh vertices.
				newVerts[i] = new Vector2(cur.x / exceptNum, cur.y / exceptNum);
			}
			cornerPointsVecter.Add(new Vector3(cur.x,0, cur.y));
        }
        // Use the triangulator to get indices for creating triangles
        int[] indices = DrawRoomScript.drawRoomScript.shareMathD.TriangulatePolygon(newVerts);

        // Create the Vector3 vertices
        Vector3[] vertices = new Vector3[verts.Length];
        for (int i = 0; i < verts.Length; i++)
        {
            Vector2 cur = verts[i];
            if (is3D)
            {
                // 3D floors lie in the XZ plane, while 2D floors stay in the XY plane with z at 0.
                vertices[i] = new Vector3(cur.x, 0, cur.y);
            }
            else
            {
                vertices[i] = new Vector3(cur.x, cur.y, 0);
            }
        }
        // Set up game object with mesh;
        floorMesh.vertices = vertices;
        floorMesh.triangles = indices;

		// The UVs are the plane coordinates of each vertex, so the texture maps one unit per world
		// unit. The 2D area calculation also reuses them.
		Vector2[] UVs2 = new Vector2[vertices.Length];
		for (var i = 0; i < vertices.Length; i++)
		{
			if (is3D)
			{
				UVs2[i] = new Vector2(vertices[i].x, vertices[i].z);
			}
			else
			{
				UVs2[i] = new Vector2(vertices[i].x, vertices[i].y);
			}
		}

		if (myFloorObj.CompareTag("Floor")&&!is3D)
		{
			RoomDto curRoomDto = GetRoomDtoDataByGUID(myFloorObj.name);
			if (curRoomDto != null)
			{
				UILabel areaLabel = myFloorObj.transform.Find("AreaLabel").GetComponent<UILabel>();

				// The sum of thickness times length over the room's walls is subtracted from the
				// polygon area.
				float curRoomWallArea = 0;
				for (int i = 0; i < curRoomDto.WallGUIDList.Count; i++)
				{
					RoomPointDto beginPoint = null;
					RoomPointDto endPoint = null;
					RoomWallDto curRoomWallDto = GetWallDataByGUID(curRoomDto.WallGUIDList[i]);
					if (curRoomWallDto != null)
					{
						GetWallBeginAndEndPoint(curRoomWallDto, out beginPoint, out endPoint);
						if (beginPoint != null && endPoint != null)
						{
							float beginAndEndPointDistance = Vector2.Distance(new Vector2((float) beginPoint.x, (float) beginPoint.y), new Vector2((float) endPoint.x, (float) endPoint.y));
							curRoomWallArea = curRoomWallArea + (float) curRoomWallDto.thickness * beginAndEndPointDistance;
						}
					}
				}
				// Dividing twice by exceptNum converts squared drawing units to square metres, and
				// 0.01 is then added. For example, if exceptNum were 100, a polygon area of 250000
				// with 10000 of wall area would give 24.00 + 0.01 = 24.01㎡.
				float mCurArea =
					(DrawRoomScript.drawRoomScript.shareMathD.PolygonAreas(UVs2) - curRoomWallArea) / exceptNum / exceptNum;
				mCurArea = mCurArea + 0.01f;
				areaLabel.text = mCurArea.ToString("0.00") + "㎡";
				UILabel nameLabel = myFloorObj.transform.Find("NameLabel").GetComponent<UILabel>();
				// The name label is overwritten only when the room has a non-empty name; otherwise
				// it keeps its current text.
				if (curRoomDto.name != null && curRoomDto.name != string.Empty && curRoomDto.name.Length > 0)
				{
					nameLabel.text = curRoomDto.name;
				}
				setAreaAndNameLabelLocalPosition(areaLabel, nameLabel,cornerPoints);
			}
		}
		floorMesh.uv = UVs2;

		if (myFloorObj.CompareTag("Celling"))
		{
			// For ceilings, the plain planar UVs are replaced by ones computed from the ceiling
			// texture and the raw vertices.
			floorMesh.uv = SetPolygonUV(UVs2, (myFloorObj.GetComponent<Renderer>().material.mainTexture as Texture2D), verts);
		}
        floorMesh.RecalculateBounds();
        floorMesh.RecalculateNormals();
		
		if(myFloorObj.CompareTag("Floor")){
            shareMethods.AddDiagnosisLogStrMessage("RefreshFloor myFloorObj.CompareTag(Floor)");
			RoomDto curRoomDto = GetRoomDtoDataByGUID(myFloorObj.name);
			if(curRoomDto != null){
				ChangeFloorMaterial.getFloorWidthAndHeight(curRoomDto,out float floorWidth, out float floorHeight);
				// A texture ID that is empty or "0" counts as no texture. A real ID only rebuilds
				// the textured mesh when the product's sort is the default floor, choosing the 2D
				// or 3D variant.
				if (curRoomDto.floorTextureID != null && curRoomDto.floorTextureID.Length > 0 && curRoomDto.floorTextureID != "0")
				{
					Products curProduct = CSencesController.Instance.fnGetProducts(curRoomDto.floorTextureID);
					if (curProduct.proSort == ProduceSortList.defaultDiBanID)
					{
						if (!is3D)
						{
							Refresh2DFloorMesh(myFloorObj, floorWidth, floorHeight);
						}
						else
						{
							Refresh3DFloorMesh(myFloorObj, floorWidth, floorHeight);
						}
					}
				}
				//该情况是默认地板，或者刚创建的墙体
				else
                {
					// The untextured case always uses the 2D mesh refresh, even when is3D is true.
					Refresh2DFloorMesh(myFloorObj, floorWidth, floorHeight);
				}
			}
		}

        shareMethods.AddDiagnosisLogStrMessage("RefreshFloor end");

	}
}
