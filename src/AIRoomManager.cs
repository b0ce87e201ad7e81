/*
 * Fills an empty room of the current house plan with a furnished template room whose layout comes
 * as JSON. During a drag, DragAIRoomUpdate ray-casts the reported screen point, highlights the
 * floor under it and, in 2D, makes that room the clicked room. DragAIRoomEnd then checks the
 * room's doors, windows, holes, existing products and room type, and either asks the host to
 * confirm or starts the CreateAIRoom coroutine. CreateAIRoom snapshots the plan, loads the
 * template from a cache file or the network, hands it to a builder and shows the result through
 * Load3DRoom or Load2DRoom. CancelAI stops that work, removes loading boxes and restores the
 * snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;
using GaiaDrawingEnginee;
using Newtonsoft.Json;
using LitJson;

/// <summary>
/// Holds the state of one run across separate host callbacks: the drag target, the chosen template
/// record, its product list and the coroutine handles CancelAI stops. AiRoomIsContinue relies on
/// the target room and template record left by DragAIRoomEnd, so it only makes sense after that
/// call.
/// </summary>
public class AIRoomManager : MonoBehaviour 
{

	/// <summary>
	/// Set by Awake, so with several instances the last one to wake is the one other scripts reach.
	/// </summary>
	public static AIRoomManager current;

	/// <summary>
	/// 是否开始加载智能房间
	/// </summary>
	[HideInInspector]
	public bool beginLoadAIRoom;

	/// <summary>
	/// 智能房间加载商品个数
	/// </summary>
	[HideInInspector]
	public int allLoadNum;

	/// <summary>
	/// 智能房间正在加载商品的个数
	/// </summary>
	[HideInInspector]
	public int curLoadNum;

	/// <summary>
	/// 当前需要添加数据的房间
	/// </summary>
	public RoomDto addRoomDto;

	/// <summary>
	/// 主 AI房间json数据对象
	/// </summary>
	private HouseLayoutSolutionDto AIHouseDto;

	/// <summary>
	/// Whole plan serialized at the start of CreateAIRoom; CancelAI deserializes it back into
	/// currentProgramData, and returnUnuserdProductsJson passes it to the 3D undo record.
	/// </summary>
	public string oldHouseJson;

	// Use this for initialization
	private void Awake ()
	{
		AIRoomManager.current = this;
	}

	void Start () 
	{
	}

	private void SetAIHouseDataByAIHouseJsonURL()
	{
	}

	/// <summary>
	/// Template record picked by GUID in DragAIRoomEnd; its AIHouseJsonURL, ProductIDs, RoomType,
	/// StyleID and image paths drive the build and the final report.
	/// </summary>
	private MyDBAIRoomData dbAIRoomData;

	/// <summary>
	/// Product records resolved by GetAllProductDtos; both loaders look up each room product here
	/// by ID, and a product not found here gets no loading box.
	/// </summary>
	private List<Products> allProducts;

	/// <summary>
	/// 拖拽ai房间 标记鼠标下的房间地面
	/// </summary>
	/// <param name="jsonvalue"></param>
	public void DragAIRoomUpdate(string jsonvalue)
	{

		// The message is an underscore-separated pair such as "320.5_480", x first then y; fewer
		// than two parts throws on the index.
		string[] Allvalue = jsonvalue.Split(new char[]{'_'});
		/// 2D 用的坐标
		Vector2 mousePos = new Vector2((float)DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(Allvalue[0]), (float)DrawRoomScript.drawRoomScript.shareMathD.StringToFloat(Allvalue[1]));

		// On iOS the native coordinates are converted into Unity screen space before ray casting.
		if (ShareMethods.CheckPlatformIsiOS()){
			mousePos = ShareMethods.IosPositionToU3D(mousePos);
		}


		// The highlight from the previous call is undone before a new floor is sought: in 3D the
		// floor is tinted white again, in 2D the walls of the currently clicked room get the
		// default wall colour back.
		if (dragHitFloor != null) {
			if (ShareMethods.is3D) {
				CHouse3D_Drag.setObjectColorWithChild (dragHitFloor, Color.white);
			} else {
				RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID (ShareMethods.currentClickRoomGUID);
				if (currentRoom != null) {
					foreach (string wallGUID in currentRoom.WallGUIDList) {
						RoomWallDto wall = ShareMethods.GetWallDataByGUID (wallGUID);
						if (wall != null) {
							GameObject wallGobj = ShareMethods.GetWallGObj (wall);
							if (wallGobj != null) {
								// With ProviderVersion 2 the wall colour lives on its UITexture,
								// otherwise on its renderer material; the same split is repeated
								// below.
								if (ShareMethods.currentProgramData.ProviderVersion == 2) {
									wallGobj.GetComponent<UITexture> ().color = DrawRoomScript.drawRoomScript.defaultWallColor;
								} else {
									wallGobj.GetComponent<Renderer> ().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
								}
							}
						}
					}
				}
			}
			dragHitFloor = null;
		}

		// Every collider within 100 units of the ray is tested; the tag check here is exact, while
		// the 3D branch lower-cases the tag first.
		if (!ShareMethods.is3D) {
			Ray ray = GlobalObject.camera2D.ScreenPointToRay (new Vector3 (mousePos.x, mousePos.y, 0));
			RaycastHit[] hits = Physics.RaycastAll (ray, 100);
			foreach (RaycastHit rh in hits) {
				if (rh.collider.CompareTag ("Floor")) {
					dragHitFloor = rh.collider.gameObject;
					// The floor collider's name is used as the room GUID.
					RoomDto currentRoom = ShareMethods.GetRoomDtoDataByGUID (rh.collider.name);
					if (currentRoom != null) {
						// Moving onto a different room first returns the previously clicked room's
						// walls to the default colour, so only the hovered room stays green.
						if (ShareMethods.currentClickRoomGUID != null && currentRoom.gUID != ShareMethods.currentClickRoomGUID) {
							RoomDto currentRoom2 = ShareMethods.GetRoomDtoDataByGUID (ShareMethods.currentClickRoomGUID);
							if (currentRoom2 != null) {
								foreach (string wallGUID in currentRoom2.WallGUIDList) {
									RoomWallDto wall = ShareMethods.GetWallDataByGUID (wallGUID);
									if (wall != null) {
										GameObject wallGobj = ShareMethods.GetWallGObj (wall);
										if (wallGobj != null) {
											if (ShareMethods.currentProgramData.ProviderVersion == 2) {
												wallGobj.GetComponent<UITexture> ().color = DrawRoomScript.drawRoomScript.defaultWallColor;
											} else {
												wallGobj.GetComponent<Renderer> ().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
											}
										}
									}
								}
							}
						}
						// The hovered room becomes the clicked room, which DragAIRoomEnd later
						// reads to pick the target.
						ShareMethods.currentClickRoomGUID = currentRoom.gUID;
						GameObject floor = ShareMethods.GetFloorGObj (currentRoom.gUID);
						DrawRoomScript.drawRoomScript.currentChooseRoom = floor;
						foreach (string wallGUID in currentRoom.WallGUIDList) {
							RoomWallDto wall = ShareMethods.GetWallDataByGUID (wallGUID);
							if (wall != null) {
								GameObject wallGobj = ShareMethods.GetWallGObj (wall);
								if (wallGobj != null) {
									if (ShareMethods.currentProgramData.ProviderVersion == 2) {
										wallGobj.GetComponent<UITexture> ().color = Color.green;
									} else {
										wallGobj.GetComponent<Renderer> ().material.color = Color.green;
									}
								}
							}
						}
						// Stops at the first floor that maps to a room; a Floor hit with no room
						// data still sets dragHitFloor and scanning continues.
						break;
					}
				}
			}
		} else {
			// In 3D only the first floor hit is tinted with the hover colour; the clicked room
			// GUID is not changed here.
			Ray ray = GlobalObject.camera3D.ScreenPointToRay ((Vector3)mousePos);
			RaycastHit[] hits = Physics.RaycastAll (ray, 100);
			if (hits.Length > 0) {
				foreach (RaycastHit rh in hits) {
					GameObject hitObj = rh.transform.gameObject;
					string hitTag = hitObj.tag.ToLower ();
				
					if (hitTag == "floor") {
						dragHitFloor = hitObj;
						CHouse3D_Drag.setObjectColorWithChild (hitObj, CHouse3D_Drag.overColor);
						break;
					}

				}
			}
		}
	}

	/// <summary>
	/// 拖拽ai房间 结束拖拽，加载房间
	/// </summary>
	/// <param name="AIRoomGUID"></param>
	public void DragAIRoomEnd(string AIRoomGUID)
	{		
		// Both ID lists are reset per run: createProductIDs is the same list object later handed
		// to the builder factory, and NocreateProductIDs is only ever appended to, so entries from
		// an earlier drag would otherwise carry over.
		CHouse2D_UndoAndRedo.isRecordHave2D = true;
		NocreateProductIDs.Clear();
		createProductIDs.Clear();
		// Releasing outside any floor ends with status "2" to the host and loading set to "0".
		if(dragHitFloor == null){
			CSencesController.Instance.fnIsApplyNoopsuchePut("2");
			CUserInterface.fnSetLoading("0");
			return;
		}
		//否则还原原颜色
		if (ShareMethods.is3D) {
			CHouse3D_Drag.setObjectColorWithChild (dragHitFloor, Color.white);
		}
		dragHitFloor = null;

		CUserInterface.fnSetLoading("1");

		ShareMethods.shareMethods.AddLogStrMessage("DragAIRoomEnd = "+ AIRoomGUID , false);
		addRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
		dbAIRoomData = CSencesController.Instance.fnGetAIRoomData(AIRoomGUID);

		// A template whose JSON URL is missing or shorter than five characters is rejected with
		// status "3"; a null record skips this test and reaches the toast below.
		if (dbAIRoomData != null && (dbAIRoomData.AIHouseJsonURL == null || dbAIRoomData.AIHouseJsonURL.Length < 5)) 
		{
			CSencesController.Instance.fnIsApplyNoopsuchePut("3");
			CUserInterface.fnSetLoading("0");
			return;
		}

		if (addRoomDto == null || dbAIRoomData == null) 
		{ 
			CSencesController.Instance.fnNewAlertCommonToast3DToIOS("人工智能样板间未找到，请重新尝试" , 0); 
			CUserInterface.fnSetLoading("0");
			 
			return; 
		}

		// Needs at least one live door plus a live window or hole (or a qualifying door product);
		// failure reports status "0".
		bool isCanCreateAIRoom = checkAddRoomHaveDoorWinCanCreateAIRoom();
		//创建智能房间需要要房间存在门和门其中一门和 门洞和窗户存在其中两个
		if(!isCanCreateAIRoom){

			CSencesController.Instance.fnIsApplyNoopsuchePut("0");
			CUserInterface.fnSetLoading("0");
			return;
		}

		// Products present and same type asks with "1", no products and different type asks with
		// "2", products present and different type asks with "3"; only an empty room whose type
		// string equals the template's RoomType, e.g. 3 and "3", builds at once.
		bool isHaveProduct = checkAddRoomHaveProduct ();
		if (isHaveProduct) {
			if (dbAIRoomData.RoomType.ToString () == addRoomDto.romeTypeCode) {
				CSencesController.Instance.AiRoomHaveDataIsContinue3DTOIOS("1");
				CUserInterface.fnSetLoading("0");
			
				return;
			}
		}

		if (!isHaveProduct) {
			if (dbAIRoomData.RoomType.ToString () != addRoomDto.romeTypeCode) {
				CSencesController.Instance.AiRoomHaveDataIsContinue3DTOIOS("2");
				CUserInterface.fnSetLoading("0");
			
				return;
			}
		}
		if (isHaveProduct) {
			if (dbAIRoomData.RoomType.ToString () != addRoomDto.romeTypeCode) {
				CSencesController.Instance.AiRoomHaveDataIsContinue3DTOIOS("3");
				CUserInterface.fnSetLoading("0");
			
				return;
			}
		}
		// The handle is kept so CancelAI can stop the build.
		createAIRoomCoroutine = StartCoroutine (CreateAIRoom ());
	}



	/// <summary>
	/// Only "1" resumes the build, reusing the target room and template chosen by DragAIRoomEnd;
	/// any other value just sets loading to "0".
	/// </summary>
	public void AiRoomIsContinue(string num){
		if (num == "1"){
		    CUserInterface.fnSetLoading("1");
			createAIRoomCoroutine = StartCoroutine (CreateAIRoom ());
		}else{
			CUserInterface.fnSetLoading("0");
		}
	}



	/// <summary>
	/// 检查当前被添加了智能房间的空房间存在门 并且 其中门洞(未指定门和门)或者窗户 (要求有窗或者门洞其中一项和门类存在才可创建智能房间)
	/// </summary>
	/// <returns><c>true</c> if this instance check add room have door window can create AI room the specified addRoomDto; otherwise, <c>false</c>.</returns>
	private bool checkAddRoomHaveDoorWinCanCreateAIRoom(){

		// Walks the target room's live walls; doors with isGaiaDefault false have their
		// doorProductID kept as a fallback for the window-or-hole requirement.
		bool isContinue = false;

		// 是否存在门
		bool isExitDoor = false;
		// 是否存在窗户或者门洞
		bool isExitDoorOrHole = false;
		List<string> doorProIds = new List<string>();
		foreach (string wallGUID in addRoomDto.WallGUIDList){
			
			RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(wallGUID);

			if(wallDto == null || wallDto.DeleteStatus == 1){
				continue;
			}

			// Once a door is found, later walls' doors are skipped, so doorProIds holds only doors
			// from the first wall with a live door.
			if(wallDto.WallDoorList != null && wallDto.WallDoorList.Count > 0 && !isExitDoor){

				foreach(RoomWallDoorDto doorDto in wallDto.WallDoorList){
					if(doorDto == null || doorDto.DeleteStatus == 1){
						continue;
					}
					isExitDoor = true;
					if(doorDto.isGaiaDefault == false){

						doorProIds.Add(doorDto.doorProductID);
					}
				}
			}
			if(wallDto.WallWindowList != null && wallDto.WallWindowList.Count > 0){

				foreach(RoomWallWindowDto doorDto in wallDto.WallWindowList){
					if(doorDto == null || doorDto.DeleteStatus == 1){
						continue;
					}
					isExitDoorOrHole = true;
					break;
				}
			}
			//要求有窗户或者门洞时 并且 已存在门 时 可创建智能房间
			if(!isExitDoorOrHole && wallDto.WallHoleList != null && wallDto.WallHoleList.Count > 0){

				foreach(RoomWallHoleDto hole in wallDto.WallHoleList){
					if(hole == null || hole.DeleteStatus == 1){
						continue;
					}
					isExitDoorOrHole = true;
					break;
				}
			}

			// Stops walking walls as soon as both requirements hold.
			if(isExitDoor && isExitDoorOrHole){
				break;
			}
		}
		//没有窗户和门洞 但是门不为空时 通过productIDs去查询product
		if (!isExitDoorOrHole && doorProIds.Count > 0) {
			
			// With no window or hole, any of those door products with CategoryID 10000 satisfies
			// the second requirement. Example: one wall with a single non-default door and no
			// openings passes only if that door's product has that category.
			List<Products> proList = CSencesController.Instance.fnGetProductsByProductIDs (doorProIds);
			
			foreach (Products pro in proList) {

				if (pro == null) {
					continue;
				}

				//判断门是否为开放商未指定型
				if (pro.CategoryID == 10000) {
					isExitDoorOrHole = true;
					break;
				}
			}
		}

		if (isExitDoor && isExitDoorOrHole) {
			isContinue = true;
		}
		return isContinue;
	}

	/// <summary>
	/// 检查该房间下是否存在商品
	/// </summary>
	/// <returns><c>true</c> if this instance check add room have product; otherwise, <c>false</c>.</returns>
	private bool checkAddRoomHaveProduct(){

		bool isHave = false;
		// A product belongs to the room when its RoomDtoGuid contains the room GUID as a substring
		// and its DeleteStatus is 0.
		foreach (RoomProductDto cpro in ShareMethods.currentProgramData.RoomProductDtoList) {
			
			if (cpro != null && addRoomDto != null && cpro.DeleteStatus == 0 && !string.IsNullOrEmpty (cpro.RoomDtoGuid) && cpro.RoomDtoGuid.Contains (addRoomDto.gUID)) {
				isHave = true;
				break;
			}
		}
		return isHave;
	}

	/// <summary>
	/// 通过 AI 房间json地址 生成 AI房间
	/// </summary>
	private IEnumerator CreateAIRoom() 
	{
		// The snapshot is taken before anything changes so CancelAI can restore it; Newtonsoft
		// handles snapshot and restore, while the template is read with LitJson.
		oldHouseJson = JsonConvert.SerializeObject(ShareMethods.currentProgramData);

		CUserInterface.fnSetLoading("1");
		/// 添加AI划屋子Json数据不存在则下载数据
		string localURL = ShareMethods.ReturnAIRoomHouseJsonChoosePath(dbAIRoomData.AIHouseJsonURL);
		ShareMethods.shareMethods.AddLogStrMessage("CreateAIRoom localURL = "+ localURL , false);

		string downloadURL = null;
		FileInfo localDic = new FileInfo(localURL.Replace ("file://", string.Empty));
		/// 不存在本地创建对应文件
		bool isCreatLoacl = false;
		// Marks the run as current; CancelAI sets it back to false.
		isAIroomCreate = true;
		if (localDic.Exists) {
			downloadURL = localURL;
		} else {
			isCreatLoacl = true;
			downloadURL = dbAIRoomData.AIHouseJsonURL;
		}
		ShareMethods.shareMethods.AddLogStrMessage("CreateAIRoom downloadURL = "+ downloadURL , false);
		WWW _www = new WWW(downloadURL);
		yield return _www;
		// On a download error the plan keeps everything but the snapshot, and the host gets a
		// toast and fnreturnAiRoomComplete.
		if (string.IsNullOrEmpty(_www.error) &&  _www.isDone)
		{
			if (isCreatLoacl) {
				ShareMethods.CreateAssetsFile (localURL.Replace ("file://", string.Empty), _www.bytes, _www.bytes.Length);
			}
			string aiHouseJson = _www.text;
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("CreateAIRoom aiHouseJson = "+ aiHouseJson , false);
			AIHouseDto = JsonMapper.ToObject<HouseLayoutSolutionDto>(aiHouseJson);

			CUserInterface.fnSetLoading("1");
			ShareMethods.shareMethods.AddLogStrMessage ("CreateAIRoom 11", false);
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateAIRoom 22", false);

			// The target room takes the template's type, style and the name returned for that
			// type, and the chosen floor's NameLabel shows that name.
			addRoomDto.romeTypeCode = dbAIRoomData.RoomType.ToString ();
			addRoomDto.roomStyleID = dbAIRoomData.StyleID;

			string roomName = null;
			ShareMethods.shareMethods.Returnroomproperties (dbAIRoomData.RoomType, out roomName);
			addRoomDto.name = roomName;

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateAIRoom 33", false);
			if (DrawRoomScript.drawRoomScript.currentChooseRoom != null && DrawRoomScript.drawRoomScript.currentChooseRoom.transform.Find ("NameLabel") != null) {
				GameObject nameLb = DrawRoomScript.drawRoomScript.currentChooseRoom.transform.Find ("NameLabel").gameObject;
				if (nameLb.GetComponent<UILabel> () != null) {
					nameLb.GetComponent<UILabel> ().text = roomName;
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateAIRoom 44", false);
			if (DrawRoomScript.drawRoomScript.IsAreaShow) {
				DrawRoomScript.drawRoomScript.ShowAreaRulers ();
			}


			// Links the room to the template GUID, which the final report also sends.
			addRoomDto.AIRoomID = dbAIRoomData.GUID;

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateAIRoom 55", false);
			// Products are resolved before building because allProducts is passed to the builder
			// and its count seeds the progress counters.
			GetAllProductDtos ();
			// 先清掉所有的物体和数据方便后面创建智能房间
			FastLoadShowRoom.current.ClearChooseRoomAllProduct(addRoomDto);
			// Waits 0.1 s after the room's products are cleared, then builds.
			yield return new WaitForSeconds (0.1f);
			// A null builder means no builder exists for this template and target room, which is
			// reported to the user as not yet available.
			AIRoomBuilderBase bulider = AiRoomBuliderFactory.getBuilder (AIHouseDto, dbAIRoomData.GUID, addRoomDto,allProducts,createProductIDs);

			if (bulider != null) {
				// Progress starts at zero out of allProducts.Count and is advanced by
				// setDownloadedProNum.
				allLoadNum = allProducts.Count;
				curLoadNum = 0;
				// Building and object creation are wrapped separately, so an exception in the
				// builder is only logged and the room objects are still created.
				try {
					bulider.Builder ();
				}catch (Exception exe) {
					ShareMethods.shareMethods.AddLogStrMessage ("My3DDragSetDoorWinDisplayStatus catch error = " + exe.Message, false);
				}
				try {
					createRoomGobj (addRoomDto);
				}catch (Exception exe) {
					ShareMethods.shareMethods.AddLogStrMessage ("createRoomGobj addRoomDto error = " + exe.Message, false);
				}
			} else {
				CSencesController.Instance.fnNewAlertCommonToast3DToIOS("该类型的智能房间稍后开放,敬请期待!." , 0);
				CSencesController.Instance.fnreturnAiRoomComplete();
			}
			
		}else{
			CSencesController.Instance.fnNewAlertCommonToast3DToIOS("智能房间下载失败,请检查您的网络." , 0);
			CSencesController.Instance.fnreturnAiRoomComplete();
		}
		ShareMethods.shareMethods.AddLogStrMessage("loadProduct end" , false);

	}

	/// <summary>
	/// Adds one step for each allProducts entry whose ID equals proID, but only while curLoadNum is
	/// at most allLoadNum - 2. Example: with 5 products the count rises to 4 and stops there, never
	/// reaching 5.
	/// </summary>
	public void setDownloadedProNum(string proID){

		foreach (Products cdp in allProducts) {
			
			if (cdp != null) {
				if (cdp.ID == proID) {
					if (curLoadNum <= allLoadNum - 2) {

						curLoadNum++;
					}
				}
			}
		}
	}

	/// <summary>
	/// 获取 所有产品对象 逗号拼接的ID字段与AI房间ID和产品ID进行查询
	/// </summary>
	private void GetAllProductDtos() {

		// Combines the template's ProductIDs with the Products list of the template room whose
		// gUID equals the template GUID, adding room IDs only when absent. Example: "a,b" and
		// "b,c" give a, b, c; duplicates or empty entries inside ProductIDs remain.
		string[] pIds = dbAIRoomData.ProductIDs.Split (new char[]{','});
		List<string> pList = new List<string> (pIds);
		
		foreach (RoomDto room in AIHouseDto.RoomList) {
			if(room == null || room.DeleteStatus == 1){
				continue;
			}
			if (room.gUID == dbAIRoomData.GUID && room.Products != null) {
				string[] pRIds = room.Products.Split (new char[]{','});
				foreach (string pid in pRIds) {
					if (!pList.Contains (pid)) {
						pList.Add (pid);
					}
				}
				break;
			}
		}
		allProducts = CSencesController.Instance.fnGetProductsByProductIDs (pList);
	}

	/// <summary>
	/// In 3D the change is first recorded for undo with the pre-build snapshot; the report then
	/// goes to the host as LitJson.
	/// </summary>
	public void returnUnuserdProductsJson(){

		if (ShareMethods.is3D) {
			CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddSuDa, addRoomDto,oldHouseJson);
		}
		// NocreateProductIDs is only appended to, so a second call in one run lists the same IDs
		// again.
		GetNoCreateProductIDs();

		returnUnuserdProducts retdt = new returnUnuserdProducts ();
		retdt.HouseGUID = ShareMethods.currentProgramData.gUID;
		retdt.AIRoomID = dbAIRoomData.GUID;
		retdt.NoLoad = NocreateProductIDs;
		retdt.Load = createProductIDs;
		retdt.RoomType = addRoomDto.romeTypeCode;
		retdt.StyleID = addRoomDto.roomStyleID;
		retdt.downLoadUrl = dbAIRoomData.ImageFilePath;
		retdt.SmallImageUrl = dbAIRoomData.SmallImageFilePath;
		string sceneData = LitJson.JsonMapper.ToJson (retdt);

		CSencesController.Instance.fnShowNoopsuchePutUnAddProductID(sceneData);
	}

	/// <summary>
	/// Template IDs that were not placed, filled by GetNoCreateProductIDs.
	/// </summary>
	private List<string> NocreateProductIDs = new List<string> ();
	/// <summary>
	/// Placed IDs; this list object is passed to the builder factory and compared against in
	/// GetNoCreateProductIDs.
	/// </summary>
	private List<string> createProductIDs = new List<string>();
	/// <summary>
	/// 获取没有创建商品的ID集合
	/// </summary>
	private void GetNoCreateProductIDs(){
		
		// Every ID in the template's ProductIDs missing from createProductIDs is unplaced; IDs
		// that came only from the template room's Products list are not checked.
		string[] pIds = dbAIRoomData.ProductIDs.Split (new char[]{','});
		
		foreach (string id in pIds) {
			
			if (!createProductIDs.Contains (id)) {
				NocreateProductIDs.Add (id);
			}
		}
	}

	/// <summary>
	/// 当前正在拖拽的地面
	/// </summary>
	private GameObject dragHitFloor;

	/// <summary>
	/// 加载3D房间的协成
	/// </summary>
	private Coroutine load3DRoomCoroutine;

	/// <summary>
	/// 创建智能房间的协成
	/// </summary>
	private Coroutine createAIRoomCoroutine;

	/// <summary>
	/// 判断当前智能房间是否是最新的
	/// </summary>
	[HideInInspector]
	public bool isAIroomCreate = true;
	/// <summary>
	/// 3D loading runs as a coroutine whose handle CancelAI can stop; 2D loading runs straight away
	/// apart from the floor texture coroutine it starts.
	/// </summary>
	void createRoomGobj(RoomDto room){
		if (room != null) {
			if (ShareMethods.is3D) {
				load3DRoomCoroutine = StartCoroutine (Load3DRoom (room));
			} else {
				Load2DRoom (room);
			}
		}
	}

	/// <summary>
	/// 加载2D模式下房间
	/// </summary>
	private void Load2DRoom(RoomDto room)
	{
		// Two passes over the plan's live products: the first gathers gUIDs of matched, 2D-visible
		// products with a productID as DownloadManage's expected total, the second requests images
		// and creates boxes. Matching tests whether the room GUID contains the product's
		// RoomDtoGuid, the reverse of Load3DRoom.
		ShareMethods.shareMethods.AddLogStrMessage ("Load2DRoom start", false);
		// 改变当前要加载图片的显示状况
		StartCoroutine (DrawRoomScript.drawRoomScript.SetAll2DFloorTexture ());

		// With no products at all, no total is set and beginLoadAIRoom is left unchanged.
		if (ShareMethods.currentProgramData.RoomProductDtoList.Count > 0) {
			List<string> AllID2 = new List<string>();
			foreach (RoomProductDto _product in ShareMethods.currentProgramData.RoomProductDtoList) {
				if (_product == null || _product.DeleteStatus == 1) {
					continue;
				}
				if (_product.RoomDtoGuid != null && room.gUID.Contains(_product.RoomDtoGuid)) {

					Products cD3Dto = null;
					foreach (Products tempProducts in allProducts) {
						if (tempProducts.ID == _product.productID) {
							cD3Dto = tempProducts;
							break;
						}
					}

					if (cD3Dto != null && 
						!ShareMethods.shareMethods.isOnlyCreateIn3D (_product.categoryID) &&
						!string.IsNullOrEmpty(_product.productID) &&
						!AllID2.Contains(_product.gUID)) {
						AllID2.Add(_product.gUID);
					}
				}
			}
			// The total is assigned before the second pass starts any download.
			DownloadManage.downloadManage.TotalProduct = AllID2;

			foreach (RoomProductDto _product in ShareMethods.currentProgramData.RoomProductDtoList) {
				if (_product == null || _product.DeleteStatus == 1) {
					continue;
				}
				if (_product.RoomDtoGuid != null && room.gUID.Contains(_product.RoomDtoGuid)) {

					Products cD3Dto = null;
					foreach (Products tempProducts in allProducts) {
						if (tempProducts.ID == _product.productID) {
							cD3Dto = tempProducts;
							break;
						}
					}
					if (cD3Dto != null) {

						ShareMethods.shareMethods.AddLogStrMessage("Load2DRoom cD3Dto = "+cD3Dto.ID, false);

						// The button image is requested for every matched product, including those
						// created only in 3D, but only the others get a 2D loading box.
						DownloadManage.downloadManage.downloadButtonImageUrl(cD3Dto.ButtonImageUrl,cD3Dto);


						// 创建显示框时候需要在等内图上设置 并在下载图片资源完成时设置上去
						if (!ShareMethods.shareMethods.isOnlyCreateIn3D (_product.categoryID)) {
							ShareMethods.shareMethods.AddLogStrMessage("Load2DRoom _product.categoryID = "+_product.categoryID , false);
							DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn2D (_product, cD3Dto,false);
						}
					}

				}

			}
			beginLoadAIRoom = true;
		}
		ShareMethods.shareMethods.AddLogStrMessage ("Load2DRoom end", false);
	}

	/// <summary>
	/// 3D模式下显示单个房间
	/// </summary>
	public IEnumerator Load3DRoom(RoomDto currentRoom)
	{
		// The first pass lists room products without a 3D object for the download total; the
		// second re-parents existing ones into group nodes and creates boxes for the rest.
		// Textures, openings, custom images and trim follow, and Load2DRoom runs last, assigning
		// DownloadManage's total again from its own list.
		CUserInterface.fnSetLoading("1");
		ShareMethods.shareMethods.AddLogStrMessage("Load3DRoom start" , false);

		List<string> guids = new List<string>();
		foreach (RoomProductDto _product in ShareMethods.currentProgramData.RoomProductDtoList)
		{
			if (_product == null || _product.DeleteStatus == 1) {
				continue;
			}
			// Here a product belongs to the room when its RoomDtoGuid contains the room GUID.
			if (_product.RoomDtoGuid != null && _product.RoomDtoGuid.Contains(currentRoom.gUID))
			{
				if (ShareMethods.GetProduct3DGObj(_product.gUID) == null)//当前产品未创建
				{
					if (!ShareMethods.shareMethods.isOnlyCreateIn3D(_product.categoryID) &&
						!string.IsNullOrEmpty(_product.productID) &&
						!guids.Contains(_product.productID))//是有编号的产品
					{
						guids.Add(_product.gUID);
					}
				}
			}
		}

		DownloadManage.downloadManage.TotalProduct = guids;
		foreach (RoomProductDto _product in ShareMethods.currentProgramData.RoomProductDtoList)
		{
			if (_product == null || _product.DeleteStatus == 1) {
				continue;
			}
			if (_product.RoomDtoGuid != null && _product.RoomDtoGuid.Contains(currentRoom.gUID))
			{
				if (ShareMethods.GetProduct3DGObj(_product.gUID) != null)//物体已经生成
				{
					GameObject gb = ShareMethods.GetProduct3DGObj(_product.gUID);
					
					HouseGroupProduct groupPro = null;
					HouseGroupProduct level1Group = null;
					// An existing grouped object gets its group node created if missing, is
					// parented to it and placed from coordinate "x_z" and marginFloor, each
					// divided by ShareMethods.exceptNum. Example: "1200_300", marginFloor 0 and
					// exceptNum 100 give (12, 0, 3).
					GroupController.Instance.GetProductInGroupAndLevel1Group(_product.gUID, out groupPro, out level1Group);
					if(groupPro != null)
					{
						if(GroupController.Instance.getGroupNodeObjIn3D(groupPro.GUID) == null) {
							GroupController.Instance.addGroupParentNodeIn3D(groupPro);
						}
						
						if (gb != null)
						{									
							GameObject parentGroup = GroupController.Instance.getGroupNodeObjIn3D(groupPro.GUID);				
							gb.transform.parent = parentGroup.transform;			
							string[] tempPos = _product.coordinate.Split (new char[]{'_'});				
							gb.transform.localPosition = new Vector3 (float.Parse (tempPos [0]) / ShareMethods.exceptNum, (float)_product.marginFloor / ShareMethods.exceptNum, float.Parse (tempPos [1]) / ShareMethods.exceptNum);
						}
					}					
				}
				else//物体尚未生成
				{
					// AI房间中将模型替换成房间数据指定的模型
					Products cD3Dto = null;
					// The matched Products record is edited in place, so later lookups in
					// allProducts see the change.
					foreach (Products tempProducts in allProducts) {
						if(tempProducts == null){
							continue;
						}
						if (tempProducts.ID == _product.productID) {
							cD3Dto = tempProducts;
							break;
						}
					}
					if (cD3Dto == null) {
						continue;
					}
					// If the plan names another model than the first in ModelList, that slot
					// becomes the named model carrying only the named texture; if the model
					// matches but the first texture differs and MakeupID is not 0, the texture
					// list is replaced.
					if (cD3Dto.ModelList.Count > 0) {
						if (cD3Dto.ModelList [0].ID != _product.ModelID) {
							
							ProductModels  pm = CSencesController.Instance.fnGetProductModels(_product.ModelID);
							
							pm.ModelMakeUPList = new List<ProductModelTextures>();
							pm.ModelMakeUPList.Add(CSencesController.Instance.fnGetProductModelTextures(_product.MakeupID));
							
							cD3Dto.ModelList[0] = pm;

						} else if(cD3Dto.ModelList [0].ModelMakeUPList.Count > 0) {


							if (cD3Dto.ModelList [0].ModelMakeUPList[0].ID != _product.MakeupID && int.Parse(_product.MakeupID) != 0) {
								cD3Dto.ModelList [0].ModelMakeUPList.Clear();
								cD3Dto.ModelList [0].ModelMakeUPList.Add(CSencesController.Instance.fnGetProductModelTextures(_product.MakeupID));

							}

						}

					}
					DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D(_product, cD3Dto);
				}
			}
		}
		// Set once product boxes are queued, before walls and openings are handled.
		beginLoadAIRoom = true;

		ShareMethods.shareMethods.AddLogStrMessage("Load3DRoom product end" , false);

		List<RoomWallDto> setTexWall = new List<RoomWallDto>();
		// Only live walls get textures; wall textures, then ceiling and floor textures, are
		// awaited in that order before openings are created.
		foreach (string wallGUID in currentRoom.WallGUIDList) {
			RoomWallDto wallDto = ShareMethods.GetWallDataByGUID (wallGUID);
			if (wallDto != null && wallDto.DeleteStatus == 0) {
				setTexWall.Add (wallDto);
			}
		}

		yield return StartCoroutine(DrawRoomScript.drawRoomScript.SetAllWallTexture(setTexWall, null));
		yield return StartCoroutine (DrawRoomScript.drawRoomScript.SetAllCeilAndFloorTexture ());



		ShareMethods.shareMethods.AddLogStrMessage("Load3DRoom wall end" , false);

		List<RoomWallDto> cAllWalls = ShareMethods.shareMethods.getCurrentRoomAllWallData(currentRoom);

		if (cAllWalls != null)
		{
			// Each live door, window and hole with a product found by its doorProductID gets a 3D
			// loading box.
			for (int i = 0; i < cAllWalls.Count; i++)
			{
				if (cAllWalls[i].WallDoorList != null && cAllWalls[i].WallDoorList.Count > 0)
				{
					for (int j = 0; j < cAllWalls[i].WallDoorList.Count; j++)
					{
						
						RoomWallDoorDto wallDto =  cAllWalls[i].WallDoorList[j];
						if (wallDto == null || wallDto.DeleteStatus == 1) {
							continue;
						}
						Products pro = CSencesController.Instance.fnGetProducts(wallDto.doorProductID, null, null);

						if (pro != null)
						{
							DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(wallDto ,null , pro ,null);
						}
					}
				}

				if (cAllWalls[i].WallWindowList != null && cAllWalls[i].WallWindowList.Count > 0)
				{
					for (int j = 0; j < cAllWalls[i].WallWindowList.Count; j++)
					{
						
						RoomWallWindowDto wallDto =  cAllWalls[i].WallWindowList[j];
						if (wallDto == null || wallDto.DeleteStatus == 1) {
							continue;
						}
						Products pro = CSencesController.Instance.fnGetProducts(wallDto.doorProductID, null, null);
						if (pro != null)
						{
							DownloadAndCreateAssect.downloadAndCreateAssect.CreateDoorWinBoxIn3D(null , wallDto ,pro ,null);
						}
					}
				}

				if (cAllWalls[i].WallHoleList != null && cAllWalls[i].WallHoleList.Count > 0) {
					
					for (int j = 0; j < cAllWalls[i].WallHoleList.Count; j++) {
						
						RoomWallHoleDto wallDto =  cAllWalls[i].WallHoleList[j];
						if (wallDto == null || wallDto.DeleteStatus == 1) {
							continue;
						}
						Products pro = CSencesController.Instance.fnGetProducts(wallDto.doorProductID, null, null);
						if (pro != null) {
							
							DownloadAndCreateAssect.downloadAndCreateAssect.CreateHoleLoadingBoxIn3D(wallDto,pro,null);
						}
					}
				}

				// Custom images whose WallGUID equals this wall and whose gUID is longer than five
				// characters are created here, waiting for each.
				foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage) {
					if (parms == null || parms.State == 1) {
						continue;
					}
					if (parms.WallGUID == cAllWalls [i].gUID) {
						if (parms.gUID != null && parms.gUID.Length > 5) {
							yield return StartCoroutine (CHouse3D_DragObject.current.CreateCustomImageTo3D (parms, true, false));
						}
					}
				}

				// Skirting and top lines are created only when the wall object exists;
				// RefulshYaoXian runs either way.
				GameObject wallParent = ShareMethods.GetWall3DGObj(cAllWalls[i]);
				if (wallParent != null)//当前墙体已经存在创建踢脚线顶线
				{
					CHouse3D.cHouse3D.CreateTiJiaoXianAndDingXianByData(cAllWalls[i], wallParent);
				}
					
				DownloadAndCreateAssect.downloadAndCreateAssect.RefulshYaoXian(cAllWalls[i], true);

			}
		}


		ShareMethods.shareMethods.AddLogStrMessage("Load3DRoom door win end" , false);
		// 当前房间有关的自定义图片需要被创建
		foreach (HouseUsedCustomImage parms in ShareMethods.currentProgramData.HouseUsedCustomImage) {
			if (parms == null || parms.State == 1) {
				continue;
			}
			if (parms.WallGUID.Contains (currentRoom.gUID)) {
				yield return StartCoroutine (CHouse3D_DragObject.current.CreateCustomImageTo3D (parms, true, false));
			}
		}



		DrawRoomScript.drawRoomScript.createCurrentRoomBoDaXian(currentRoom, true, false);
	   ShareMethods.shareMethods.AddLogStrMessage("Load3DRoom end" , false);
		// The 2D pass also sets beginLoadAIRoom again.
		Load2DRoom(currentRoom);
	}

	/// <summary>
	/// 放弃使用AI房间,恢复之前未使用AI样板间的状态
	/// </summary>
	/// <returns>The AI.</returns>
	public IEnumerator CancelAI()
	{
		// Pending downloads and loading boxes are dropped and both coroutines stopped before the
		// room is cleared, so nothing from the cancelled run keeps creating boxes; then the
		// snapshot is restored and the room's products rebuilt.
		beginLoadAIRoom = false;
		DownloadManage.downloadManage.TotalProduct.Clear();
		DownloadAndCreateAssect.downloadAndCreateAssect.waitingLoadDic.Clear();
		if (createAIRoomCoroutine != null) {
			StopCoroutine (createAIRoomCoroutine);
		}
		createAIRoomCoroutine = null;
		if (load3DRoomCoroutine != null) {
			StopCoroutine (load3DRoomCoroutine);
		}
		load3DRoomCoroutine = null;
		// 清掉放大框
		foreach (string key in DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Keys) {
			GameObject gb = DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic [key];
			if (gb != null) {
				DestroyImmediate (gb);
			}
		}
		DownloadAndCreateAssect.downloadAndCreateAssect._3DLoadingBoxDic.Clear();

		foreach (string key in DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Keys) {
			GameObject gb = DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic [key];
			if (gb != null) {
				DestroyImmediate (gb);
			}
		}

		DownloadAndCreateAssect.downloadAndCreateAssect._2DLoadingBoxDic.Clear();

		ShareMethods.shareMethods.AddLogStrMessage ("CancelMatch 111" , false);
		// Marks the run as cancelled.
		isAIroomCreate = false;

		DownloadManage.downloadManage.clearSceneDeleteWaitingLoad();
		ShareMethods.shareMethods.cancelURL();
		yield return new WaitForSeconds (0.1f);

		// 清掉所有的物体和数据
		FastLoadShowRoom.current.ClearChooseRoomAllProduct(addRoomDto);
		// 返回CSencesController帅新当前的页面东西，如果是在详情页面，在刷新显示的产品
		CSencesController.Instance.fnreturnAiRoomComplete();

		// 将数据归为之前的数据
		try {
			// If oldHouseJson cannot be parsed the exception is ignored and currentProgramData
			// stays as it is.
			ShareMethods.currentProgramData = JsonConvert.DeserializeObject<HouseLayoutSolutionDto> (oldHouseJson);
		} catch(Exception) {
			
		}
		// Fetched again because deserializing created new room objects, leaving the old reference
		// pointing at discarded data.
		addRoomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

		ShareMethods.shareMethods.AddLogStrMessage ("CancelMatch 222" , false);
		yield return new WaitForSeconds (0.1f);
		RestoreRoomClearFrontProduct(addRoomDto);
		ShareMethods.shareMethods.AddLogStrMessage ("CancelMatch end" , false);
	}

	public void RestoreRoomClearFrontProduct(RoomDto room){
		
		// Recreates 2D boxes for each live product whose RoomDtoGuid is contained in the room GUID
		// and ties it to its room; in 3D the room view is then rebuilt, with ProviderVersion 1
		// using Go3DByAsynchronous and other versions the accurate drawing path.
		if(room == null){
			return;
		}
		
		CUserInterface.fnSetLoading ("1");
		
		// 改变当前要加载图片的显示状况
		StartCoroutine (DrawRoomScript.drawRoomScript.SetAll2DFloorTexture ());
		
		
		if (ShareMethods.currentProgramData.RoomProductDtoList.Count > 0) {
			foreach (RoomProductDto _product in ShareMethods.currentProgramData.RoomProductDtoList) {
				
				if(_product == null){
					continue;
				}
				if(_product.RoomDtoGuid == null || !room.gUID.Contains(_product.RoomDtoGuid)){
					continue;
				}
				if (_product.DeleteStatus == 1) {
					continue;
				}
				// wallGUID values longer than five characters containing Floor or Ceil are
				// blanked.
				if (_product.wallGUID != null && _product.wallGUID.Length > 5) {
					if (_product.wallGUID.Contains ("Floor") || _product.wallGUID.Contains ("Ceil")) {
						_product.wallGUID = string.Empty;
					}
				}
				
				GameObject _gameObject = ShareMethods.GetProductGObj (_product.gUID);
				Products cD3Dto = CSencesController.Instance.fnGetProducts (_product.productID, null, null);
				
				if (cD3Dto != null && !String.IsNullOrEmpty(cD3Dto.ButtonImageUrl)) {
					DownloadManage.downloadManage.downloadButtonImageUrl (cD3Dto.ButtonImageUrl, cD3Dto);
				}
				
				// 创建显示框时候需要在等内图上设置 并在下载图片资源完成时设置上去
				if (!ShareMethods.shareMethods.isOnlyCreateIn3D (_product.categoryID)) {
					DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn2D (_product,cD3Dto,false);
				}
				if (_product.RoomDtoGuid != null && _product.RoomDtoGuid != string.Empty) {
					
					RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID (_product.RoomDtoGuid);
					if (roomDto != null) {
						
						CHouse2D.cHouse2D.SetProductInRoomByGUID (_product.gUID, roomDto.gUID);
					}
				}
			}
			
			if (!ShareMethods.is3D) {
				//上面是创建所有地物件的并且显示可以选中，如果是2D，在点开全景图再回来时，所有的数据都重新加载了，但是不显示所有数据
				DrawRoomScript.drawRoomScript.load2DOrGo3DScene = true;
			}
		}
		
		// Any RoomOcclusionCulling object under the house anchor is destroyed; GameObject.Destroy
		// takes effect at the end of the frame.
		GameObject roomOcclusionCulling = ShareMethods.GetSubGameObjectBySubName (
			GlobalObject.houseAnchor, "RoomOcclusionCulling");
		if (roomOcclusionCulling != null) {
			GameObject.Destroy (roomOcclusionCulling);
		}
		if (ShareMethods.is3D) {
			


			if (ShareMethods.currentProgramData.ProviderVersion == 1) {
				
				StartCoroutine(DrawRoomScript.drawRoomScript.Go3DByAsynchronous (true, room, null));
				
			}else{
				
				
				GaiaRoom gaiaRoom = AccurateDrawShareMathods.current.GetGaiaRoomByRoomGUID(room.gUID);
				StartCoroutine(DrawRoomScript.drawRoomScript.AccurateDrawGo3DByAsynchronous (gaiaRoom, true));
			}
		}

		// Set in every case, including a room with no products.
		DrawRoomScript.drawRoomScript.load2DOrGo3DScene = true;
	}
}
