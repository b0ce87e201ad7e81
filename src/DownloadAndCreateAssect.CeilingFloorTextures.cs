/*
 * Applies a dropped texture product to a beam or column product, a room ceiling, a room floor or
 * walls. For beams, columns and ceilings, ModificationDingQi picks the target from the hit
 * object's name, records undo and updates the stored data, then starts a coroutine that creates a
 * placeholder loading box. That coroutine registers the box under one string key in
 * _3DLoadingBoxDic and waitingLoadDic (plus loadingBoxs for ceilings) and hands the product to
 * downloadAssetEnd, either at once or via DownloadManage. ModificationCellingTexture and
 * ModificationFloorTexture take such a key and act only while waitingLoadDic still maps it to the
 * same product ID; when they finish, they remove the key from every dictionary so the target can
 * be changed again. ModificationWallPaperAllOrSingle applies wallpaper to every object in
 * lastoverList, or to the hit object alone, and records the affected walls as one undo step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using DG.Tweening;
using System.Runtime.InteropServices;
using UnityEngine.UI;
public partial class DownloadAndCreateAssect: MonoBehaviour {

	/// <summary>
	/// Only the hit object decides the target: a name containing "furniture" goes to the
	/// beam/column branch; a ceiling whose name splits on '_' into exactly two parts goes to the
	/// ceiling branch, where "abc_3DCeil" gives the room GUID "abc"; anything else calls
	/// fnDragProDontAdd(true) and stops. The curHitPoint and insertUndoRedo parameters are not read
	/// here.
	/// </summary>
	public void ModificationDingQi(Products proDto, GameObject curHitObj, Vector3 curHitPoint, bool insertUndoRedo = false){

		ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi begin", false);
		//判断命中的是否是家具 是的话修改梁柱的纹理
		//否则给天花板换纹理
		if(curHitObj != null && curHitObj.name.ToLower().Contains("furniture")){

			//一定要保证是柱子或梁的动态生成的几何体
			GameObject xntObj = null;
			// Assumes the hit object has a parent, and searches its siblings for the first child
			// whose lower-cased name contains "_xnt".
			GameObject productOBJ = curHitObj.transform.parent.gameObject;
			for(int i = 0; i < productOBJ.transform.childCount; i++){
				GameObject child = productOBJ.transform.GetChild(i).gameObject;
				if(child.name.ToLower().Contains("_xnt")){
					xntObj = productOBJ.transform.GetChild(i).gameObject;
					break;
				}
			}

			if(xntObj != null){
				FurnitureInfo3D fInfo = xntObj.GetComponent<FurnitureInfo3D>();
				if(fInfo != null){
					// Only the default column and default beam sorts go on. Any other sort, a
					// missing FurnitureInfo3D or a missing "_xnt" child calls
					// fnDragProDontAdd(true) and returns before any data changes.
					if(fInfo.myProSort == ProduceSortList.defaultZhuZi || fInfo.myProSort == ProduceSortList.defaultLiang){
						CSencesController.Instance.fnDragProDontAdd(false);
					}else{
						CSencesController.Instance.fnDragProDontAdd(true);
						return;
					}
				}else{
					CSencesController.Instance.fnDragProDontAdd(true);
					return;
				}
					
				ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi liang", false);
				// This key is the same one createLiangZhuLoadingBox registers, so a second drop on
				// a product that is still loading is ignored.
				string key = fInfo.myProGUID + "_LiangZhuTexture";
				//一定要保证不是正在加载的物体
				if (waitingLoadDic.ContainsKey(key)) {
					ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi end", false);
					return;
				}
				RoomProductDto pdto = ShareMethods.GetProductDataByGUID(fInfo.myProGUID);

				// Undo is recorded before the texture ID and URL are written to pdto, and the
				// layout is saved before the download coroutine starts.
				CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDingQiOrKouBan,null,null,pdto);
				pdto.liangZhuTexProID = proDto.ID;
				pdto.liangZhuTexProImgDownloadURL = proDto.FloorTexturedownloadURL;
				ShareMethods.shareMethods.writeCurHouseLayoutData();
				StartCoroutine(createLiangZhuLoadingBox(pdto,xntObj,proDto));
			}else{
				CSencesController.Instance.fnDragProDontAdd(true);
				return;
			}

		}else if(curHitObj != null && (curHitObj.name.Contains("3DCeil") || curHitObj.CompareTag("Celling")) && curHitObj.name.Split('_').Length == 2){
			//给天花板换纹理
			CSencesController.Instance.fnDragProDontAdd(false);
			ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi ceilling", false);

			// The first name segment is the room GUID; if no room matches, the method returns
			// after fnDragProDontAdd(false) has already been called.
			RoomDto cRoom = ShareMethods.GetRoomDtoDataByGUID(curHitObj.name.Split('_')[0]);
			if (cRoom == null)
				return;
			
			CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddDingQiOrKouBan, cRoom, (RoomWallDto)null);
			// For saved programs, custom images placed on this ceiling get State 1. A ceiling
			// image matches by CeilingTex.GUID or by "<roomGUID>_3dceil", ignoring case. Null
			// entries, entries already at State 1 and JuZhong images are skipped. This runs before
			// the same-product check below.
			if (isNewAndProgram == false) {
				for (int i=0; i<ShareMethods.currentProgramData.HouseUsedCustomImage.Count; i++) {
					if (ShareMethods.currentProgramData.HouseUsedCustomImage [i] == null || ShareMethods.currentProgramData.HouseUsedCustomImage [i].State == 1 || ShareMethods.currentProgramData.HouseUsedCustomImage [i].ShowType == CustomImageType.JuZhong) {
						continue;
					}
					if ((cRoom.CeilingTex != null && ShareMethods.currentProgramData.HouseUsedCustomImage [i].WallGUID == cRoom.CeilingTex.GUID) || ShareMethods.currentProgramData.HouseUsedCustomImage [i].WallGUID.ToLower() == cRoom.gUID.ToLower() + "_3dceil") {
						ShareMethods.currentProgramData.HouseUsedCustomImage [i].State = 1;
					}
				}
			}
			//判断是否已经换过了相同的纹理
			if (cRoom.CeilingTex != null) {
				// Dropping the product the ceiling already uses stops here, with no download and
				// no loading box.
				if (cRoom.CeilingTex.ProductID == proDto.ID) {
					return;
				}
			}

			string key_Ceil = cRoom.gUID + "_Celling_3D";
			//一定要保证不是正在加载的天花板
			if (waitingLoadDic.ContainsKey(key_Ceil)) {
				ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi end", false);
				return;
			}
			// A ceiling without texture data gets a new record: a fresh GUID, colour "1_1_1", size
			// "1_1", offset "0_0", angle 0, parented to the room.
			if(cRoom.CeilingTex == null) {
				cRoom.CeilingTex = new MyTextureDto();
				cRoom.CeilingTex.GUID = Guid.NewGuid().ToString();
				cRoom.CeilingTex.TexColor = "1_1_1";
				cRoom.CeilingTex.ParentGUID = cRoom.gUID;
				cRoom.CeilingTex.TexSize = "1_1";
				cRoom.CeilingTex.TexOffset = "0_0";
				cRoom.CeilingTex.TexAngle = 0;
			}
			//口板的特殊尺寸
			if (proDto.proSort == ProduceSortList.defaultKouBan)
			{
				// The KouBan sort always forces "300_300", even over an existing size;
				// ModificationCellingTexture later parses this as 300 by 300.
				cRoom.CeilingTex.TexSize = "300_300";
			}
			// Both the texture record and the room's own ceiling fields get the same ID and URL.
			// CreateCellingLoadingBox relies on ceilingTextureID when it is called without a
			// product.
			cRoom.CeilingTex.ProductID = proDto.ID;
			cRoom.CeilingTex.ProductTexURL = proDto.FloorTexturedownloadURL;
			cRoom.ceilingTextureID = proDto.ID;
			cRoom.ceilingTextureDownloadURL = proDto.FloorTexturedownloadURL;

			StartCoroutine(CreateCellingLoadingBox(cRoom,proDto));
		}else{
			CSencesController.Instance.fnDragProDontAdd(true);
			return;
		}
		// Reached only after one of the two successful branches has started its coroutine.
		ShareMethods.shareMethods.AddLogStrMessage("ModificationDingQi end", false);
	}
	/// <summary>
	/// Places a 1×1×1 loading box at the local position of the "_xnt" object's grandparent, half a
	/// unit lower for beams. It registers the box under "&lt;GUID&gt;_LiangZhuTexture" in
	/// _3DLoadingBoxDic and waitingLoadDic; existing keys are not added again. The download request
	/// also carries roomPro.
	/// </summary>
	public IEnumerator createLiangZhuLoadingBox(RoomProductDto roomPro, GameObject xntObj, Products proDto){
		
		ShareMethods.shareMethods.AddLogStrMessage("createLiangZhuLoadingBox begin", false);
		//创建一个loadingBox 类似floor 添加进3DloadingBoxDic
		GameObject gaBox3D = null;
		FurnitureInfo3D fInfo = xntObj.GetComponent<FurnitureInfo3D>();
		string name = fInfo.myProGUID + "_LiangZhuTexture";
		// The grandparent's local position is first used as a world position for Instantiate; for
		// beams, localPosition is then set again with y lowered by 0.5.
		gaBox3D = Instantiate(CHouse2D.cHouse2D.gaLoadingBox, xntObj.transform.parent.parent.localPosition, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);//创建一个3D精灵标
		gaBox3D.name = name;
		gaBox3D.transform.localScale = new Vector3(1, 1, 1);
		if(fInfo.myProSort == ProduceSortList.defaultLiang){
			gaBox3D.transform.localPosition = new Vector3(xntObj.transform.parent.parent.localPosition.x, xntObj.transform.parent.parent.localPosition.y - 0.5f, xntObj.transform.parent.parent.localPosition.z);
		}
		BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider>();//加小盒子
		gaBox3DBox.size = new Vector3(1, 1, 1f);
		if (!_3DLoadingBoxDic.ContainsKey(gaBox3D.name))
		{
			_3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
		}
		
		if(waitingLoadDic.ContainsKey(name) == false){
			waitingLoadDic.Add(name, proDto.ID); //保存	
		}
		// Waiting one frame lets the box appear before the download request is made.
		yield return 0;
		DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, downloadAssetEnd, roomPro, name);
		ShareMethods.shareMethods.AddLogStrMessage("CreateCellingLoadingBox end", false);
	}
	/// <summary>
	/// Builds a flat loading box just under the room's ceiling and then delivers the product to
	/// downloadAssetEnd. Without a product argument, the product is looked up from the room's
	/// ceilingTextureID.
	/// </summary>
	public IEnumerator CreateCellingLoadingBox(RoomDto cRoom, Products proDto = null) {
		ShareMethods.shareMethods.AddLogStrMessage("CreateCellingLoadingBox begin", false);
		if (proDto == null) {
			proDto = CSencesController.Instance.fnGetProducts (cRoom.ceilingTextureID, null, null);
		}

		//先创建一个挂载MeshRenderer的物体	
		GameObject gaBox3D = null;
		//计算几何体居中位置以及房间的最大半径
		float maxRadius = 0.0f;

		Vector2 boxPosIn2D = ShareMethods.GetRoomCenter(cRoom, out maxRadius);

		// Subtracting 0.01 from the room height keeps the box slightly below the ceiling surface.
		float height = ShareMethods.returnRoomHeight(cRoom) - 0.01f;
		string name = cRoom.gUID + "_Celling_3D";
		// Each 2D centre coordinate is divided by ShareMethods.exceptNum to reach scene units; the
		// 2D y coordinate becomes the 3D z coordinate.
		Vector3 vecPoint = new Vector3(boxPosIn2D.x / ShareMethods.exceptNum, height, boxPosIn2D.y / ShareMethods.exceptNum);
		gaBox3D = Instantiate(CHouse2D.cHouse2D.gaLoadingBox, vecPoint, CHouse2D.cHouse2D.gaLoadingBox.transform.rotation);//创建一个3D精灵标
		gaBox3D.name = name;
		// A z scale and collider depth of 0.01 make the box a thin slab matching the ceiling
		// plane.
		gaBox3D.transform.localScale = new Vector3(1, 1, 0.01f);
		BoxCollider gaBox3DBox = gaBox3D.AddComponent<BoxCollider>();//加小盒子
		gaBox3DBox.size = new Vector3(1, 1, 0.01f);
		// The same key goes into loadingBoxs (marked "ceiling"), _3DLoadingBoxDic and
		// waitingLoadDic, and ModificationCellingTexture removes it from all three.
		if (!loadingBoxs.ContainsKey(name))
		{
			loadingBoxs.Add(name, "ceiling");
		}
		if (!_3DLoadingBoxDic.ContainsKey(gaBox3D.name))
		{
			_3DLoadingBoxDic.Add(gaBox3D.name, gaBox3D);
		}
		
		if(waitingLoadDic.ContainsKey(name) == false){
			waitingLoadDic.Add(name, proDto.ID); //保存	
		}
		yield return 0;
		// If the texture URL is already in textureAssetDic, downloadAssetEnd is called directly
		// with no download; a null URL or an uncached URL goes through DownloadManage.
		if(proDto.FloorTexturedownloadURL != null
		   && ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL)){
			downloadAssetEnd(proDto, null, false, name);
		}else{
			DownloadManage.downloadManage.downLoadProductDtoAsset(proDto, 0, downloadAssetEnd, null, name);
		}
		ShareMethods.shareMethods.AddLogStrMessage("CreateCellingLoadingBox end", false);
	}
		
	// Modify ceilling texture
	IEnumerator ModificationCellingTexture(Products proDto, string waitingGUID)
	{
		
		ShareMethods.shareMethods.AddLogStrMessage("ModificationCellingTexture begin", false);
		//纹理对象
		Texture2D texture = null;

		if(ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL)){
			texture = ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL];
		}
		// The checks read a copy of waitingLoadDic, while removals below act on the live
		// dictionary.
		Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
		ShareMethods.shareMethods.AddLogStrMessage("ModificationCellingTexture begin 11", false);
		var key = waitingGUID;
		if (temp.ContainsKey (key)) {
			ShareMethods.shareMethods.AddLogStrMessage("ModificationCellingTexture begin 22", false);
			// A callback for a product other than the one recorded for this key leaves everything
			// unchanged.
			if (temp [key] == proDto.ID) {
				ShareMethods.shareMethods.AddLogStrMessage("ModificationCellingTexture begin 22-2", false);
				if (_3DLoadingBoxDic.ContainsKey (key)) {
					ShareMethods.shareMethods.AddLogStrMessage("ModificationCellingTexture begin 33", false);

					GameObject loadBox = _3DLoadingBoxDic [key];
					loadBox.AfterDownloaded ();
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationCellingTexture key = " + key, false);
					if (key.Contains ("_LiangZhuTexture")) {
						//梁柱特殊处理
						ShareMethods.shareMethods.AddLogStrMessage ("ModificationCellingTexture begin 44", false);
						// The product GUID is the key's first segment, so "g1_LiangZhuTexture"
						// gives "g1". The code then takes child 0 of that product object as the
						// model.
						string m_key = waitingGUID.Split ('_') [0];
						GameObject product3DObj = ShareMethods.GetProduct3DGObj (m_key);
						//3dModel
						GameObject modelObj = product3DObj.transform.GetChild (0).gameObject;
						for (int i = 0; i < modelObj.transform.childCount; i++) {
							GameObject childObj = modelObj.transform.GetChild (i).gameObject;
							// Every model child except the "_xnt" one gets a light grey tint
							// (240/255) and the texture, which is null if the URL was not cached.
							// The load status is set to complete once for each such child.
							if (!childObj.name.ToLower ().Contains ("_xnt")) {
								//panel模型
								childObj.GetComponent<Renderer> ().material.color = new Color (240 / 255f, 240 / 255f, 240 / 255f);
								childObj.GetComponent<Renderer> ().material.mainTexture = texture;
								if (ShareMethods.is3D && proDto != null)
								{
									//3d加载   第8次更新 跟新状态为下载结束
									CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
								}
							}
						}
						ShareMethods.shareMethods.AddLogStrMessage ("ModificationCellingTexture begin 55", false);
					} else {
						ShareMethods.shareMethods.AddLogStrMessage ("ModificationCellingTexture begin 66", false);
						GameObject room3DFloor = null;
						GameObject room3DCeiling = null;

						// The room GUID is the first segment of the box name; the ceiling is
						// changed only when both the ceiling object and the texture exist.
						ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID (loadBox.name.Split ('_') [0], out room3DCeiling, out room3DFloor);
						ShareMethods.shareMethods.AddLogStrMessage ("ModificationCellingTexture begin 77", false);
						if ((room3DCeiling != null) && (texture != null)) {
							room3DCeiling.changeFloorMaterial (false);
							room3DCeiling.GetComponent<Renderer> ().material.color = Color.white;
							room3DCeiling.GetComponent<Renderer> ().material.mainTexture = texture;
							//口板 修改尺寸
							if (proDto.proSort == ProduceSortList.defaultKouBan)
							{
								RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(room3DCeiling.name.Split('_')[0]);
								// TexSize is stored as "width_height", so "300_300" parses to 300
								// and 300. Anything other than two parts keeps the 300 defaults,
								// and a non-numeric part makes float.Parse throw.
								float textureWidth = 300f, texturrHeighth = 300f;
								if(roomDto.CeilingTex != null
								   && roomDto.CeilingTex.TexSize != string.Empty
								   && roomDto.CeilingTex.TexSize != null
								   && roomDto.CeilingTex.TexSize.Split('_').Length == 2){
									textureWidth = float.Parse(roomDto.CeilingTex.TexSize.Split('_')[0]);
									texturrHeighth = float.Parse(roomDto.CeilingTex.TexSize.Split('_')[1]);
								}
								ShareMethods.Refresh3DFloorMesh(room3DCeiling, textureWidth, texturrHeighth, false);
							}
							if (ShareMethods.is3D && proDto != null)
							{
								//3d加载   第8次更新 跟新状态为下载结束
								CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
							}
						}
						ShareMethods.shareMethods.AddLogStrMessage ("ModificationCellingTexture begin 88", false);
					}
					ShareMethods.shareMethods.AddLogStrMessage ("ModificationCellingTexture begin 99", false);
					// Clearing the box and both dictionary entries lets a later drop on the same
					// key pass the waitingLoadDic check in ModificationDingQi.
					DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, key);
					ShareMethods.shareMethods.AddLogStrMessage ("ModificationCellingTexture begin 10", false);
					if (loadingBoxs.ContainsKey (key)) {
						//删除完成后的信息
						loadingBoxs.Remove (key);
					}
					if (waitingLoadDic.ContainsKey (key)) {
						//删除
						waitingLoadDic.Remove (key);
					}
				}
			}
		}
		yield return 0;
		temp = null;
		ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture end", false);
	}
	/// <summary>
	/// Applies a cached floor texture for one waiting key. The URL must be longer than 5 characters
	/// and present in textureAssetDic. Without a texture, a matching request is cleaned up without
	/// any change.
	/// </summary>
	IEnumerator ModificationFloorTexture(Products proDto, string waitingGUID)
	{
		
		ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture begin", false);
		//纹理对象
		Texture2D texture = null;

		if(proDto.FloorTexturedownloadURL != null
		   && proDto.FloorTexturedownloadURL.Length > 5
		   && ShareMethods.shareMethods.textureAssetDic.ContainsKey(proDto.FloorTexturedownloadURL)){
			try{
				texture = ShareMethods.shareMethods.textureAssetDic[proDto.FloorTexturedownloadURL];
			}
			catch (Exception e)
			{
				ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture e = " + e.Message, false);
			}
		}
		Dictionary<string, string> temp = new Dictionary<string, string>(waitingLoadDic);
		if(texture != null){
			ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture texture != null", false);
			var key = waitingGUID;
			
			if(waitingGUID != null && temp.ContainsKey (key) && temp[key] == proDto.ID) {
				ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture temp[key] == proDto.ID", false);
				//获取地面和天花板
				GameObject _2DBox = null;
				// The 2D box is the only source of the room GUID: if it is absent, no floor is
				// textured, and the cleanup at the end of this block does not run.
				if(_2DLoadingBoxDic.ContainsKey(key)) {
					_2DBox = _2DLoadingBoxDic [key];
					_2DBox.AfterDownloaded ();
				}
				GameObject _3DBox = null;
				if(_3DLoadingBoxDic.ContainsKey(key)) {
					_3DBox = _3DLoadingBoxDic[key];
					_3DBox.AfterDownloaded ();
				}
				ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("ModificationFloorTexture key = " + key, false);
				GameObject room3DFloor = null;
				GameObject room3DCeiling = null;

				string roomGUID = string.Empty;
				if(_2DBox != null){
					ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture _2DBox != null", false);
					roomGUID = _2DBox.name.Split('_')[0];
					ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(roomGUID, out room3DCeiling, out room3DFloor);
					if (texture != null)
					{
						GameObject floorObj = ShareMethods.GetFloorGObj(roomGUID);
						RoomDto rdto = ShareMethods.GetRoomDtoDataByGUID(roomGUID);

						// DiBan floors: rebuild the 2D floor mesh from the room's points, fetch
						// the texture width and height, texture and refresh the 3D floor, then
						// restyle the 2D floor and reapply the stored offset and angle.
						if(proDto.proSort == ProduceSortList.defaultDiBanID){
							ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture di ban", false);

							if (rdto != null && floorObj != null){
								List<Vector2> floorPoints = DrawHouseImage.current.getRoomFloorPointV2s(rdto, false);
								ShareMethods.RefreshFloor(floorObj, floorPoints, false);
							}
							
							// The 600 values are only initial; getFloorWidthAndHeight sets both
							// through its out parameters.
							float width_old = 600f, height_old = 600f;
							ChangeFloorMaterial.getFloorWidthAndHeight(rdto, out width_old, out height_old);
							
							if (room3DFloor != null)
							{
								room3DFloor.changeFloorMaterial(false);
								room3DFloor.GetComponent<Renderer>().material.mainTexture = texture;	
								ShareMethods.Refresh3DFloorMesh(room3DFloor, width_old, height_old, true);
							}
							
							if (floorObj != null){
								floorObj.changeFloorMaterial(true);
								// With facsimileTexture hidden, the 2D floor uses the opaque
								// RotateUVs shader with _Alpha 1. Otherwise it uses
								// RotateUVs_Alpha with _Alpha 100/255, about 0.39.
								if(!GlobalObject.facsimileTexture.activeSelf){
									if(floorObj.GetComponent<Renderer>().material.HasProperty("_Alpha")){
										floorObj.GetComponent<Renderer>().material.SetFloat("_Alpha", 1f);
									}
									floorObj.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");

								}else{
									floorObj.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs_Alpha");
									if(floorObj.GetComponent<Renderer>().material.HasProperty("_Alpha")){
										floorObj.GetComponent<Renderer>().material.SetFloat("_Alpha", 100f / 255f);
									}
								}
								floorObj.GetComponent<Renderer>().material.mainTexture = texture;	
								ShareMethods.Refresh2DFloorMesh(floorObj, width_old, height_old);

								if(rdto.FloorTex != null
								   && rdto.FloorTex.ProductID != null
								   && rdto.FloorTex.ProductID.Length > 0){
									if(rdto.FloorTex.TexOffset != null
									   && rdto.FloorTex.TexOffset.Length > 0){
										// Offsets are passed with a "0_" prefix and angles with
										// "2_", so an offset "10_20" becomes "0_10_20".
										ShareMethods.SetNewFloorUVMeshChange(floorObj, "0_" + rdto.FloorTex.TexOffset);
									}
									if(rdto.FloorTex.TexAngle != 0){
										ShareMethods.SetNewFloorUVMeshChange(floorObj, "2_" + rdto.FloorTex.TexAngle);
									}
								}
							}
						}else if(proDto.proSort == ProduceSortList.defaultDiZhuanID){
							ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture new di zhuan", false);

							float texWidth = 600f, texHeight = 600f;
							RoomDto roomDto = null;
							if(room3DFloor != null){
								roomDto = ShareMethods.GetRoomDtoDataByGUID(room3DFloor.name);
							}else{
								roomDto= ShareMethods.GetRoomDtoDataByGUID(roomGUID);
							}
							if (roomDto != null)
							{
							
								if (roomDto.FloorTex != null 
								    && roomDto.FloorTex.TexSize != string.Empty
								    && roomDto.FloorTex.TexSize != null 
								    && roomDto.FloorTex.TexSize.Split('_').Length == 2)
								{
									texWidth = float.Parse(roomDto.FloorTex.TexSize.Split('_')[0]);
									texHeight = float.Parse(roomDto.FloorTex.TexSize.Split('_')[1]);
								}

								if(room3DFloor != null
								   && room3DFloor.GetComponent<Renderer>() != null
								   && room3DFloor.GetComponent<Renderer>().material != null)
								{
									room3DFloor.changeFloorMaterial(false);
									room3DFloor.GetComponent<Renderer>().material.mainTexture = texture;
									// For new programs, neither the 3D nor the 2D mesh is
									// refreshed; only the textures are swapped.
									if(isNewAndProgram == false){
										ShareMethods.Refresh3DFloorMesh(room3DFloor, texWidth, texHeight, isNewAndProgram);
									}
								}
								if (floorObj != null
								    && floorObj.GetComponent<Renderer>() != null
								    && floorObj.GetComponent<Renderer>().material != null)
								{
									floorObj.changeFloorMaterial(true);
									floorObj.GetComponent<Renderer>().material.mainTexture = texture;
								}
								// When ProductID parses above ShareMethods.newDizhuanID, the size
								// is re-read from TexSize. A non-numeric ProductID makes int.Parse
								// throw.
								if (roomDto != null
								    && floorObj != null
								    && roomDto.FloorTex != null
								    && roomDto.FloorTex.ProductID != null
								    && roomDto.FloorTex.ProductID.Length > 0
								    && roomDto.FloorTex.TexSize != null
								    && roomDto.FloorTex.TexSize.Length > 0
								    && int.Parse(roomDto.FloorTex.ProductID) > ShareMethods.newDizhuanID)
								{
									string[] sizeInfo = roomDto.FloorTex.TexSize.Split ('_');
									texWidth = float.Parse (sizeInfo [0]);
									texHeight = float.Parse (sizeInfo [1]);
								} 
								if(isNewAndProgram == false){
									ShareMethods.Refresh2DFloorMesh(floorObj, texWidth, texHeight);
								}

								if(roomDto != null
								   && floorObj != null
								   && roomDto.FloorTex != null
								   && roomDto.FloorTex.ProductID != null
								   && roomDto.FloorTex.ProductID.Length > 0){
									if(roomDto.FloorTex.TexOffset != null
									   && roomDto.FloorTex.TexOffset.Length > 0){
										ShareMethods.SetNewFloorUVMeshChange(floorObj, "0_" + roomDto.FloorTex.TexOffset);
									}
									if(roomDto.FloorTex.TexAngle != 0){
										ShareMethods.SetNewFloorUVMeshChange(floorObj, "2_" + roomDto.FloorTex.TexAngle);
									}
								}
								// This step checks floorObj for null, like the steps
								// above it.
								if(floorObj != null && !GlobalObject.facsimileTexture.activeSelf){
									if(floorObj.GetComponent<Renderer>().material.HasProperty("_Alpha")){
										floorObj.GetComponent<Renderer>().material.SetFloat("_Alpha", 1f);
									}
									floorObj.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs");
								}else if(floorObj != null){
									floorObj.GetComponent<Renderer>().material.shader = Shader.Find("Custom/RotateUVs_Alpha");
									
									if(floorObj.GetComponent<Renderer>().material.HasProperty("_Alpha")){
										floorObj.GetComponent<Renderer>().material.SetFloat("_Alpha", 100f / 255f);
									}
								}
							}
						}

						// After either floor type, the 3D floor gets the offset ("0_"), size
						// ("1_") and angle ("2_") from the room's floor record, so a TexSize of
						// "600_600" is sent as "1_600_600".
						if (rdto != null
						    && rdto.FloorTex != null
						    && rdto.FloorTex.ProductID != null
						    && rdto.FloorTex.ProductID.Length > 0){
							if(rdto.FloorTex.TexOffset != null
							   && rdto.FloorTex.TexOffset.Length > 0){
								ShareMethods.SetNewFloorUVMeshChange(room3DFloor, "0_" + rdto.FloorTex.TexOffset);
							}
							if(rdto.FloorTex.TexSize != null
							   && rdto.FloorTex.TexSize.Length > 0){
								ShareMethods.SetNewFloorUVMeshChange(room3DFloor, "1_" + rdto.FloorTex.TexSize);
							}
							if(rdto.FloorTex.TexAngle != 0){
								ShareMethods.SetNewFloorUVMeshChange(room3DFloor, "2_" + rdto.FloorTex.TexAngle);
							}
						}
						
						DownloadBoxExtensions.Destroy(_2DLoadingBoxDic, key);
						DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, key);
						// loadingBoxs stores floor entries under the key plus "_Floor", unlike the
						// other three dictionaries.
						DownloadBoxExtensions.Destroy(loadingBoxs, key + "_Floor");
						DownloadBoxExtensions.Destroy(waitingLoadDic, key);
						if (ShareMethods.is3D && proDto != null)
						{
							//3d加载   第8次更新 跟新状态为下载结束
							CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
						}
					}
				}
			}
			// The layout is saved whenever a cached texture was found, even if the key did not
			// match.
			ShareMethods.shareMethods.writeCurHouseLayoutData();
		}else{
			// No usable texture: a matching request is removed from every dictionary without
			// applying anything, so the same target can be tried again.
			var key = waitingGUID;
			if(waitingGUID != null && temp.ContainsKey (key) && temp[key] == proDto.ID) {
				DownloadBoxExtensions.Destroy(_2DLoadingBoxDic, key);
				DownloadBoxExtensions.Destroy(_3DLoadingBoxDic, key);
				DownloadBoxExtensions.Destroy(loadingBoxs, key + "_Floor");
				DownloadBoxExtensions.Destroy(waitingLoadDic, key);
			}
		}
		yield return 0;
		temp = null;
		ShareMethods.shareMethods.AddLogStrMessage("ModificationFloorTexture end", false);
	}

	/// <summary>
	/// With objects in lastoverList, each object gets the wallpaper with its final argument false.
	/// Each distinct wall, found by the parent's name, is serialized to JSON before its first
	/// change, and all of them form one undo step. With an empty list, only the hit object is
	/// changed, with final argument true.
	/// </summary>
	private void ModificationWallPaperAllOrSingle(Products proDto, GameObject curHitObj, Vector3 curHitPoint)
	{
		ShareMethods.shareMethods.AddLogStrMessage("ModificationWallPaperAllOrSingle", false);
		
		if(DragProductToU3D.dragProductToU3D.lastoverList.Count > 0){     
			List<string> _undoRedoWall = new List<string> ();
			List<string> wallGUIDList = new List<string> ();   
			foreach(GameObject gobj in DragProductToU3D.dragProductToU3D.lastoverList){
				if(gobj != null && gobj.transform.parent != null){
					RoomWallDto roomWallDto = ShareMethods.GetWallDataByGUID(gobj.transform.parent.name);
					if(roomWallDto != null && !wallGUIDList.Contains(roomWallDto.gUID)){
						wallGUIDList.Add(roomWallDto.gUID);
						_undoRedoWall.Add(JsonConvert.SerializeObject(roomWallDto));
					}
				}
				// Called for every listed object, including null ones or ones without a parent,
				// which are skipped only for undo.
				ModificationWallPaperData(proDto, gobj, curHitPoint, false);
			}
			
			if(_undoRedoWall.Count > 0){
				CHous3D_UndoAndRedo.Instance.InsertOperation(ThreeDUndoOrRedoType.AddWallTexture, null, null, _undoRedoWall);
			}
		}else{
			ModificationWallPaperData(proDto, curHitObj, curHitPoint, true);
		}
		
		// The list is cleared after every call, so the next drop starts from an empty selection.
		DragProductToU3D.dragProductToU3D.lastoverList.Clear();
		ShareMethods.shareMethods.writeCurHouseLayoutData();
	}
}
