/*
 * Builds the BoDaXian scene objects for a room in the 2D plan view and in the 3D view. These are
 * corner objects at right-angle joints between consecutive walls, and a meshed fenqu object that
 * carries a floor texture or color plus custom images. The corner methods walk the wall list as a
 * closed ring and compare each wall's angle with the previous wall's. For each joint they create,
 * show or hide a corner object named after the wall's begin point GUID, and betweenTwoNumbers,
 * betweenTwoNumbersValue and getCurrentCornerAngle turn the two angles into a snapped rotation.
 * The fenqu coroutines reuse or create an object named after the dto GUID, rebuild its mesh, wait
 * for the floor loading coroutine, attach custom images and end with RefulshBoDaXianLayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class DownloadAndCreateAssect : MonoBehaviour {

	#region 创建玻打线
		//创建2D玻打线的顶点GameObject
		public void createBoDaXianPointObj2D(BoDaXianDto boDaXianDto)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createBoDaXianPointObj2D start",false);
			
			// Proceeds only for a dto with DeleteStatus 0 whose corner texture URL is longer than
			// five characters; otherwise nothing is created, shown or hidden and only the two log
			// lines are written.
			if(boDaXianDto!=null &&boDaXianDto.DeleteStatus==0&&boDaXianDto.BoDaXianTex!=null&& 
		 		!string.IsNullOrEmpty(boDaXianDto.BoDaXianTex.AroundCornerURL)&&boDaXianDto.BoDaXianTex.AroundCornerURL.Length>5)
			{
				// Product record for the corner texture, handed to the download call together with
				// the object so the callback receives both.
				Products cCornerDto=CSencesController.Instance.fnGetProducts(boDaXianDto.BoDaXianTex.ProductID);
				BoDaXianWallDto cLastBoDaXianWallDto=null;
				BoDaXianWallDto cCurrBoDaXianWallDto=null;
		
				// Walls form a closed ring: wall i is paired with wall i-1, and wall 0 with the
				// last wall. With three walls the pairs are (0,2), (1,0), (2,1). An empty wall
				// list runs no iterations.
				for(int i=0;i<boDaXianDto.BoDaXianWalls.Count;i++)
				{
					cCurrBoDaXianWallDto=boDaXianDto.BoDaXianWalls[i];
					
					if(i==0)
					{
						cLastBoDaXianWallDto=boDaXianDto.BoDaXianWalls[boDaXianDto.BoDaXianWalls.Count-1];
					}else
					{
						cLastBoDaXianWallDto=boDaXianDto.BoDaXianWalls[i-1];
					}
		
					// The corner sits at the current wall's begin point; if that GUID is not among
					// the dto's points, the wall is skipped.
					BoDaXianPointDto firstStartPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cCurrBoDaXianWallDto.BeginPointGUID,boDaXianDto);
					if(firstStartPointDto!=null)
					{
						BoDaXianPointDto firstEndPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cCurrBoDaXianWallDto.EndPointGUID,boDaXianDto);
						float fistLineAngle=DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)firstStartPointDto.X,(float)firstStartPointDto.Y),new Vector2((float)firstEndPointDto.X,(float)firstEndPointDto.Y));
							
						BoDaXianPointDto secondStartPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cLastBoDaXianWallDto.BeginPointGUID,boDaXianDto);
						BoDaXianPointDto secondEndPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cLastBoDaXianWallDto.EndPointGUID,boDaXianDto);
						float secondLineAngle=DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector2((float)secondStartPointDto.X,(float)secondStartPointDto.Y),new Vector2((float)secondEndPointDto.X,(float)secondEndPointDto.Y));
		
						// Compares the magnitudes of the two wall angles, and a difference
						// strictly within one degree of ±90 or ±270 counts as a perpendicular
						// joint. For example, current 90 and previous 0 give 90, which is inside
						// (89,91). Collinear walls at 0 and 0 give 0, so the corner is hidden.
						float a=Mathf.Abs(fistLineAngle)-Mathf.Abs(secondLineAngle);
						if(betweenTwoNumbers(a,89,91)||betweenTwoNumbers(a,-91,-89)||betweenTwoNumbers(a,269,271)||betweenTwoNumbers(a,-271,-269))
						{	
							// The corner object is looked up by the point GUID, so a repeated call
							// for the same dto reuses it instead of adding another.
							if(ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,firstStartPointDto.GUID)==null)
							{
								GameObject firstWall=ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,cCurrBoDaXianWallDto.GUID);
								// NGUITools.AddChild instantiates the prefab under the 2D parent;
								// the parent is then assigned again explicitly.
								GameObject boDaXianZhuanJiaoObj=NGUITools.AddChild(GlobalObject.BoDaXianParent_2D,GlobalObject.boDaXianZhuanJiao);
								boDaXianZhuanJiaoObj.transform.parent=GlobalObject.BoDaXianParent_2D.transform;
								
								// Naming by point GUID is what the reuse and hide branches rely on
								// to find this object again.
								boDaXianZhuanJiaoObj.name=firstStartPointDto.GUID;
								// The 2D corner uses raw plan coordinates with a fixed z of -16,
								// unlike the fenqu object's -5.1.
								boDaXianZhuanJiaoObj.transform.localPosition=new Vector3((float)firstStartPointDto.X,(float)firstStartPointDto.Y, -16);

								
								// Uniform scale is the dto width divided by
								// ShareMethods.furnitureScale; for example, width 100 with
								// furnitureScale 50 gives 2 on every axis.
								float furnitureFinalScale_2 =(float)boDaXianDto.Width/ShareMethods.furnitureScale;
								boDaXianZhuanJiaoObj.transform.localScale=new Vector3(furnitureFinalScale_2,furnitureFinalScale_2,furnitureFinalScale_2);

								// The snapped corner angle plus 180 is applied around z, with a
								// 180 turn around y, whereas the 3D version rotates only around y.
								float currCornerAngle=getCurrentCornerAngle(fistLineAngle,secondLineAngle);
								boDaXianZhuanJiaoObj.transform.localEulerAngles=new Vector3(boDaXianZhuanJiaoObj.transform.localEulerAngles.x,180f,currCornerAngle+180);
								// Each corner gets its own Diffuse material, and FurnitureInfo3D
								// stores the dto so later code can reach it from the object.
								boDaXianZhuanJiaoObj.GetComponent<Renderer>().material=new Material(Shader.Find("Diffuse"));
								FurnitureInfo3D cFurnitureInfo3D=boDaXianZhuanJiaoObj.AddComponent<FurnitureInfo3D>();
								cFurnitureInfo3D.boDaXianDto=boDaXianDto;

								boDaXianZhuanJiaoObj.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (1f, 1f);
								List<Vector2> pointList=DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex(((float)boDaXianDto.Width/10)/ 1,((float)boDaXianDto.Width/10)/ 1,
					                                                                         new Vector2((float)firstStartPointDto.X,(float)firstStartPointDto.Y),0);
								List<Vector2> bodaxianVector2=new List<Vector2> ();
								for(int j=0;j<pointList.Count;j++)
								{
									Vector2 tempVector2=new Vector2(pointList[j].x,pointList[j].y);
									bodaxianVector2.Add(tempVector2);
								}
								
								// Repeats the entry URL test. The object is passed to
								// addDownloadWallTextureGobj, then the download is requested with
								// DownLoadWallTextureCallBacks, the object and the product record,
								// so the texture is handled through that callback.
								if (boDaXianDto.BoDaXianTex.AroundCornerURL != null && boDaXianDto.BoDaXianTex.AroundCornerURL != string.Empty && boDaXianDto.BoDaXianTex.AroundCornerURL.Length > 5) {
									
									addDownloadWallTextureGobj (boDaXianDto.BoDaXianTex.AroundCornerURL, boDaXianZhuanJiaoObj);

									DownloadManage.downloadManage.downloadTestureAsset2(boDaXianDto.BoDaXianTex.AroundCornerURL,boDaXianDto.BoDaXianTex.AroundCornerResourceSize,null,0,null,0,DownLoadWallTextureCallBacks, boDaXianZhuanJiaoObj, cCornerDto);
								}
							}else
							{
								// An existing corner is only re-enabled; its position, scale and
								// rotation stay as they were when it was created.
								GameObject boDaXianZhuanJiaoObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,firstStartPointDto.GUID);
								if(!boDaXianZhuanJiaoObj.activeSelf)
								{
									boDaXianZhuanJiaoObj.SetActive(true);
								}
							}
						}else
						{
							// When the joint is not perpendicular, an existing corner object is
							// deactivated rather than destroyed, so a later call can show it
							// again.
							if(ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,firstStartPointDto.GUID)!=null)
							{
								GameObject boDaXianZhuanJiaoObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,firstStartPointDto.GUID);
								if(boDaXianZhuanJiaoObj.activeSelf)
								{
									boDaXianZhuanJiaoObj.SetActive(false);
								}
							}
						}
					}
				}
			}
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createBoDaXianPointObj2D end",false);
		}

		//创建3D的玻打线顶点
		public void createBoDaXianPointObj(BoDaXianDto boDaXianDto)
		{
			ShareMethods.shareMethods.AddLogStrMessage("createBoDaXianPointObj",false);
			
			// Same entry test and wall pairing as the 2D method; the differences are the parent,
			// the scaling by exceptNum, the height taken from the wall, and the rotation axis.
			if(boDaXianDto!=null &&boDaXianDto.DeleteStatus==0&&boDaXianDto.BoDaXianTex!=null&& 
		 			!string.IsNullOrEmpty(boDaXianDto.BoDaXianTex.AroundCornerURL)&&boDaXianDto.BoDaXianTex.AroundCornerURL.Length>5)
			{
				Products cCornerDto=CSencesController.Instance.fnGetProducts(boDaXianDto.BoDaXianTex.ProductID);
				BoDaXianWallDto cLastBoDaXianWallDto=null;
				BoDaXianWallDto cCurrBoDaXianWallDto=null;
		
				for(int i=0;i<boDaXianDto.BoDaXianWalls.Count;i++)
				{
					cCurrBoDaXianWallDto=boDaXianDto.BoDaXianWalls[i];
					
					if(i==0)
					{
						cLastBoDaXianWallDto=boDaXianDto.BoDaXianWalls[boDaXianDto.BoDaXianWalls.Count-1];
					}else
					{
						cLastBoDaXianWallDto=boDaXianDto.BoDaXianWalls[i-1];
					}
		
					BoDaXianPointDto firstStartPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cCurrBoDaXianWallDto.BeginPointGUID,boDaXianDto);
					if(firstStartPointDto!=null)
					{
						BoDaXianPointDto firstEndPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cCurrBoDaXianWallDto.EndPointGUID,boDaXianDto);

						float fistLineAngle=DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(
							new Vector2((float)firstStartPointDto.X,(float)firstStartPointDto.Y),new Vector2((float)firstEndPointDto.X,(float)firstEndPointDto.Y));
							
						
						
						BoDaXianPointDto secondStartPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cLastBoDaXianWallDto.BeginPointGUID,boDaXianDto);
						BoDaXianPointDto secondEndPointDto=downloadAndCreateAssect.getBoDaXianPointDto(cLastBoDaXianWallDto.EndPointGUID,boDaXianDto);

						float secondLineAngle=DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(
							new Vector2((float)secondStartPointDto.X,(float)secondStartPointDto.Y),new Vector2((float)secondEndPointDto.X,(float)secondEndPointDto.Y));
		
						float a=Mathf.Abs(fistLineAngle)-Mathf.Abs(secondLineAngle);
						if(betweenTwoNumbers(a,89,91)||betweenTwoNumbers(a,-91,-89)||betweenTwoNumbers(a,269,271)||betweenTwoNumbers(a,-271,-269))
						{	
							// Corner lookup is by point GUID under the 3D parent, so 2D and 3D
							// corners with the same name do not collide.
							if(ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,firstStartPointDto.GUID)==null)
							{
								GameObject firstWall=ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,cCurrBoDaXianWallDto.GUID);
								// Instantiated without a parent and parented on the next line, so
								// the localPosition set below is relative to boDaXianParent.
								GameObject boDaXianZhuanJiaoObj=GameObject.Instantiate(GlobalObject.boDaXianZhuanJiao);
								boDaXianZhuanJiaoObj.transform.parent=GlobalObject.boDaXianParent.transform;
								
								boDaXianZhuanJiaoObj.name=firstStartPointDto.GUID;
								// Plan coordinates are divided by ShareMethods.exceptNum, with
								// plan X mapped to x and plan Y to z. Height is the current wall's
								// y plus 0.0002, which requires an object named after
								// cCurrBoDaXianWallDto.GUID under boDaXianParent.
								boDaXianZhuanJiaoObj.transform.localPosition=new Vector3((float)firstStartPointDto.X/ShareMethods.exceptNum,firstWall.transform.localPosition.y+0.0002f,(float)firstStartPointDto.Y/ShareMethods.exceptNum);
								
								// Width is divided by exceptNum before furnitureScale, matching
								// the position units; for example, width 100, exceptNum 100 and
								// furnitureScale 1 give scale 1.
								float furnitureFinalScale_2 =(((float)boDaXianDto.Width/ShareMethods.exceptNum)/ShareMethods.furnitureScale);
								boDaXianZhuanJiaoObj.transform.localScale=new Vector3(furnitureFinalScale_2,furnitureFinalScale_2,furnitureFinalScale_2);
								float currCornerAngle=getCurrentCornerAngle(fistLineAngle,secondLineAngle);
								// Only the y rotation takes the snapped corner angle; x and z keep
								// the prefab's values.
								boDaXianZhuanJiaoObj.transform.localEulerAngles=new Vector3(boDaXianZhuanJiaoObj.transform.localEulerAngles.x,currCornerAngle,boDaXianZhuanJiaoObj.transform.localEulerAngles.z);
								
								boDaXianZhuanJiaoObj.GetComponent<Renderer>().material=new Material(Shader.Find("Diffuse"));
								FurnitureInfo3D cFurnitureInfo3D=boDaXianZhuanJiaoObj.AddComponent<FurnitureInfo3D>();
								cFurnitureInfo3D.boDaXianDto=boDaXianDto;

								boDaXianZhuanJiaoObj.GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (1f, 1f);
								List<Vector2> pointList=DrawRoomScript.drawRoomScript.shareMathD.RotateAngleSolveFourVertex((float)boDaXianDto.Width/10,(float)boDaXianDto.Width/10,
					                                                                                                new Vector2((float)firstStartPointDto.X,(float)firstStartPointDto.Y),0);
								List<Vector2> bodaxianVector2=new List<Vector2> ();
								for(int j=0;j<pointList.Count;j++)
								{
									Vector2 tempVector2=new Vector2(pointList[j].x/ShareMethods.exceptNum,pointList[j].y/ShareMethods.exceptNum);
									bodaxianVector2.Add(tempVector2);
								}

								if (boDaXianDto.BoDaXianTex.AroundCornerURL != null && boDaXianDto.BoDaXianTex.AroundCornerURL != string.Empty && boDaXianDto.BoDaXianTex.AroundCornerURL.Length > 5) {
									
									addDownloadWallTextureGobj (boDaXianDto.BoDaXianTex.AroundCornerURL, boDaXianZhuanJiaoObj);

									DownloadManage.downloadManage.downloadTestureAsset2(boDaXianDto.BoDaXianTex.AroundCornerURL,boDaXianDto.BoDaXianTex.AroundCornerResourceSize,null,0,null,0,DownLoadWallTextureCallBacks, boDaXianZhuanJiaoObj, cCornerDto);
								}
							}else
							{
								// An existing 3D corner is re-enabled with its earlier transform
								// unchanged.
								GameObject boDaXianZhuanJiaoObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,firstStartPointDto.GUID);
								if(!boDaXianZhuanJiaoObj.activeSelf)
								{
									boDaXianZhuanJiaoObj.SetActive(true);
								}
							}
						}else
						{
							if(ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,firstStartPointDto.GUID)!=null)
							{
								GameObject boDaXianZhuanJiaoObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,firstStartPointDto.GUID);
								if(boDaXianZhuanJiaoObj.activeSelf)
								{
									boDaXianZhuanJiaoObj.SetActive(false);
								}
							}
						}
					}
				}
			}
		}

		//获取玻打线转角的角度
		private float getCurrentCornerAngle(float currWallAngle,float lastWallAngle)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getCurrentCornerAngle start",false);
			float result=0f;
			// Both angles are snapped to 0, 90, 180 or 270 first, so the exact float comparisons
			// below only ever see snapped values.
			currWallAngle=betweenTwoNumbersValue(currWallAngle);
			lastWallAngle=betweenTwoNumbersValue(lastWallAngle);

			//内D
			if((currWallAngle==180f&&lastWallAngle==270f)||(currWallAngle==90&&lastWallAngle==0))
			{
				// Each branch covers two current/previous pairs that share a rotation: (180,270)
				// or (90,0) give 90, (90,180) or (0,270) give -180, (180,90) or (270,0) give 0,
				// and (0,90) or (270,180) give -90. Any other pair, such as two walls both at 0,
				// leaves the result 0.
				result=90;
			}else if((currWallAngle==90f&&lastWallAngle==180f)||(currWallAngle==0&&lastWallAngle==270))
			{
				result=-180;
			}else if((currWallAngle==180f&&lastWallAngle==90f)||(currWallAngle==270&&lastWallAngle==0))
			{
				result=0;
			}else if((currWallAngle==0&&lastWallAngle==90f)||(currWallAngle==270&&lastWallAngle==180))
			{
				result=-90;
			}			

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getCurrentCornerAngle end",false);
			return result;
		}
		
		//把角度点化成:0,90,180,270
		private float betweenTwoNumbersValue(float valueAngle)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("betweenTwoNumbersValue start",false);
			float result=0;
			// Snaps an angle only when it lies strictly within one degree of ±90, ±180 or ±270.
			// Here -270 counts as 90 and -90 as 270. Anything else, for example 45 or exactly 89,
			// becomes 0.
			if(betweenTwoNumbers(valueAngle,89,91)||betweenTwoNumbers(valueAngle,-271,-269))
			{
				result=90;
			}else if(betweenTwoNumbers(valueAngle,-91,-89)||betweenTwoNumbers(valueAngle,269,271))
			{
				result=270;
			}else if(betweenTwoNumbers(valueAngle,179,181)||betweenTwoNumbers(valueAngle,-181,-179))
			{
				result=180;
			}else
			{
				result=0;
			}
			return result;
		}
		
		//判断是否在两个角度之间
		private bool betweenTwoNumbers(float value,float minNum,float maxNum)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("betweenTwoNumbers",false);
			// Both bounds are exclusive: 89 and 91 are outside (89,91), while 89.5 is inside.
			if(value>minNum&&value<maxNum)
			{
				return true;
			}
			return false;
		}

		// Update the mesh from a list of 2d points.
		public void RefreshCornerMesh(GameObject fenquObj, List<Vector2> cornerPoints)
		{	
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefreshCornerMesh",false);
			// Returns unchanged on a null object or fewer than three points, since no polygon can
			// be triangulated from them; the object must carry a MeshFilter.
			if (fenquObj == null) {
				return;
			}
			
			if (cornerPoints.Count < 3) {
				return;
			}
			
			// Get mesh components
			MeshFilter filt = (MeshFilter)fenquObj.GetComponent(typeof(MeshFilter));
			// filt.mesh is the object's own mesh instance. Triangles are cleared before vertices
			// because Unity rejects a vertex array smaller than the indices already in the
			// triangle list.
			Mesh theMesh = filt.mesh;
			theMesh.triangles = new int[0];
			theMesh.vertices = new Vector3[0];
			
			// Create 2d polygon from our points
			Vector2[] cornerPoints2 = new Vector2[cornerPoints.Count];
			
			for (int i=0; i<cornerPoints.Count; i++) {
				Vector2 vector0 = cornerPoints[i];
				cornerPoints2[i] = new Vector2(vector0.x, vector0.y);
			}
			// TriangulatePolygon returns indices into cornerPoints2, so the vertices are built in
			// the same order and assigned before the triangles.
			int[] newTris = DrawRoomScript.drawRoomScript.shareMathD.TriangulatePolygon(cornerPoints2);
			
			Vector3[] newVertices = new Vector3[cornerPoints2.Length];
			for (int i=0; i<cornerPoints2.Length; i++) {
				Vector2 vector1 = cornerPoints2[i];
				// Plan points lie flat in the XZ plane at height 0: (x, y) becomes (x, 0, y).
				newVertices[i] = new Vector3(vector1.x, 0, vector1.y);
			}
			
			theMesh.vertices = newVertices;
			theMesh.triangles = newTris;
			
			
			// calculate UVs for each vertex
			float xmin = cornerPoints[0].x;
			float ymax = cornerPoints[0].y;
			float xmax = cornerPoints[0].x;
			float ymin = cornerPoints[0].y;
			
			foreach (Vector2 vector2 in cornerPoints) {
				if (vector2.x < xmin) {
					xmin = vector2.x;
				}
				
				if (vector2.y > ymax) {
					ymax = vector2.y;
				}
				
				if (vector2.x > xmax) {
					xmax = vector2.x;
				}
				
				if (vector2.y < ymin) {
					ymin = vector2.y;
				}
			}

			Vector2[] newUV = new Vector2[newVertices.Length];

			for(int i=0;i<newVertices.Length;i++)
			{
				// UVs equal each vertex's x and z, so the texture repeats once per mesh unit; for
				// example, a vertex at (3, 0, 2) gets UV (3, 2).
				newUV[i]=new Vector2(newVertices[i].x,newVertices[i].z);
			}

			theMesh.uv=newUV;
			// Bounds and normals are recomputed after the geometry changes so culling and lighting
			// use the new shape.
			theMesh.RecalculateBounds();
			theMesh.RecalculateNormals();
		}
		//创建2D的玻打线分区
		public IEnumerator createBoDaXianFenQuObj2D(BoDaXianDto boDaXianDto,RoomDto cRoomDto)
		{
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createBoDaXianFenQuObj2D start",false);
			GameObject fenquObj=null;
			// The fenqu object is keyed by boDaXianDto.GUID under the 2D parent; an existing one
			// is reused, and only its mesh, material and images are refreshed.
			if(ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,boDaXianDto.GUID)!=null)
			{
				fenquObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.BoDaXianParent_2D,boDaXianDto.GUID);
			}else
			{
				// A new object is tagged and put on the 2D layer, then given a mesh filter, a
				// renderer, a Diffuse material and a FurnitureInfo3D pointing back at the dto, at
				// z -5.1 in the 2D parent.
				fenquObj=new GameObject();
				fenquObj.name=boDaXianDto.GUID;
				fenquObj.tag="boDaXianFenQu";
				fenquObj.transform.parent=GlobalObject.BoDaXianParent_2D.transform;
				Model3DLayer.set2DGObjLayer(fenquObj);
				fenquObj.AddComponent<MeshFilter>();
				fenquObj.AddComponent<MeshRenderer>();
				fenquObj.GetComponent<Renderer>().material=new Material(Shader.Find("Diffuse"));
				FurnitureInfo3D cFurnitureInfo3D=fenquObj.AddComponent<FurnitureInfo3D>();
				cFurnitureInfo3D.boDaXianDto=boDaXianDto;
				fenquObj.transform.localPosition=new Vector3(0,0, -5.1f);
				fenquObj.transform.localScale=new Vector3(1f, 1f, 1f);	
			}
			
			// Points are read with false here and true in the 3D coroutine, and
			// RefreshBoDaXianFenQu receives (true, false) here and (true, true) there.
			List<Vector2> pointList=getBoDaXianPointsVec(boDaXianDto.BoDaXianPoints,false);
			RefreshBoDaXianFenQu(fenquObj,pointList,true,false);

			// The 2D fenqu keeps no MeshCollider; any found are destroyed, which Unity carries out
			// at the end of the frame.
			if(fenquObj.GetComponent<MeshCollider>()!=null)
			{		
				MeshCollider[] newFenQuCollider= fenquObj.GetComponents<MeshCollider>();
				foreach( var fenquc in newFenQuCollider )
				{
					GameObject.Destroy(fenquc);
				}
			}
			// Applies the floor material, then computes the width and height that are passed to
			// Refresh2DFloorMesh in both branches before any texture work.
			ChangeFloorMaterial.changeFloorMaterial(fenquObj,boDaXianDto);
			float tempWidth,tempHeight;
			ChangeFloorMaterial.getFloorWidthAndHeight(boDaXianDto,out tempWidth,out tempHeight);
			// A ProductTexURL of "default" stops after the refresh; any other value goes on to the
			// tile or color branch.
			if(boDaXianDto.FloorTex.ProductTexURL=="default")
			{
				ShareMethods.Refresh2DFloorMesh(fenquObj,tempWidth,tempHeight);
			}
			else
			{				
				ShareMethods.Refresh2DFloorMesh(fenquObj,tempWidth,tempHeight);
				//贴地砖
				if(boDaXianDto.FloorTex!=null&&boDaXianDto.FloorTex.ProductTexURL!=null&&boDaXianDto.FloorTex.ProductTexURL!=string.Empty
					 &&boDaXianDto.FloorTex.ProductTexURL.Length>0)
				{
					Products cFloorDto=CSencesController.Instance.fnGetProducts(boDaXianDto.FloorTex.ProductID);

					// The URL is replaced with the product's download URL, so the dto already
					// carries it when the loading coroutine runs.
					boDaXianDto.FloorTex.ProductTexURL=cFloorDto.FloorTexturedownloadURL;//这个地方很需要注意

					// Waits for the loading coroutine to finish, so the mesh refit below runs on
					// its result.
					yield return StartCoroutine(CreateFloorLoadingBoxInBoDaXianFenQu(cFloorDto,boDaXianDto,fenquObj,true));

					// After loading, the mesh is refit by product sort. The default board sort
					// reuses the computed size, and the tile sort with an ID above
					// ShareMethods.newDizhuanID uses TexSize instead. Any other sort keeps the
					// earlier refresh.
					if(cFloorDto.proSort==ProduceSortList.defaultDiBanID)
					{
						ShareMethods.Refresh2DFloorMesh(fenquObj,tempWidth,tempHeight);	
					}else if(cFloorDto.proSort==ProduceSortList.defaultDiZhuanID&&int.Parse(cFloorDto.ID)>ShareMethods.newDizhuanID)//卫浴一体
					{
						string[] UVArray = boDaXianDto.FloorTex.TexSize.Split('_');

						float recordXValue_new=(float)Convert.ToDouble(UVArray[0]);
						float  recordZValue_new=(float)Convert.ToDouble(UVArray[1]);
						
						ShareMethods.Refresh2DFloorMesh(fenquObj,recordXValue_new,recordZValue_new);	
					}	
				}else if(boDaXianDto.BoDaXianTex.TexColor!=null&&boDaXianDto.BoDaXianTex.TexColor!=string.Empty)
				{
					// Reached when FloorTex has no URL. TexColor has the form "r_g_b" with float
					// parts, so "1_0.5_0" gives Color(1, 0.5, 0) with alpha 1.
					string[] colorStringArray=boDaXianDto.BoDaXianTex.TexColor.Split('_');
				
					fenquObj.GetComponent<Renderer>().material.color=new Color(float.Parse(colorStringArray[0]),float.Parse(colorStringArray[1]),float.Parse(colorStringArray[2]));
				}
			}

			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createBoDaXianFenQuObj2D 1",false);
		
			HouseUsedCustomImage _newCustomImage=null;
			// Looks for a custom image with State other than 1 whose WallGUID contains the room
			// GUID; the assignment overwrites, so the last match in the list is the one cloned.
			foreach(HouseUsedCustomImage cObj in ShareMethods.currentProgramData.HouseUsedCustomImage)
			{
				if(cObj.State==1)
				{
					continue;
				}
				if(cObj.WallGUID.Contains(boDaXianDto.RoomGUID))
				{
					_newCustomImage=cObj.Clone();
				}
			}
			// Unless isNewAndProgram is set, the clone gets a fresh GUID, is bound to this fenqu
			// by name, marked "bodaxianfenqu", added to the program data and built. Its Width,
			// Height and ShowType are then applied to the fenqu through
			// ModificationCustomImageData.
			if(_newCustomImage!=null&&!isNewAndProgram)
			{
				_newCustomImage.gUID=Guid.NewGuid().ToString();
				_newCustomImage.WallGUID=fenquObj.name;
				_newCustomImage.BelongCategory="bodaxianfenqu";
				ShareMethods.currentProgramData.HouseUsedCustomImage.Add(_newCustomImage);

				StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(_newCustomImage,true,false));//创建新的花瓷砖对象
				// Only the flag matching the clone's ShowType is set to 1 on the new Params.
				Params pmChanged = new Params();
				pmChanged.width =_newCustomImage.Width;
				pmChanged.height =_newCustomImage.Height;
				
				if(_newCustomImage.ShowType==CustomImageType.JuZhong)
				{
					pmChanged.isJuZhong=1;
				}
				
				if(_newCustomImage.ShowType==CustomImageType.PingPu)
				{
					pmChanged.isPingPu=1;
				}
				
				if(_newCustomImage.ShowType==CustomImageType.ZhengPu)
				{
					pmChanged.isZhengPu=1;
				}	
				CHouse3D.cHouse3D.ModificationCustomImageData(pmChanged,fenquObj,false);//重置花瓷砖属性
			}
			
			// Builds every custom image with State other than 1 whose WallGUID contains this dto's
			// GUID, passing true as the third argument, unlike the clone above.
			foreach(HouseUsedCustomImage cCustomImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
			{
				if(cCustomImage.State==1)
				{
					continue;
				}
				if(cCustomImage.WallGUID.Contains(boDaXianDto.GUID))
				{
					StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(cCustomImage,true,true));//创建新的花瓷砖对象
				}
			}
			
			ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createBoDaXianFenQuObj2D end",false);
			// The layer refresh runs last, after the floor loading has finished and the image
			// coroutines have been started.
			RefulshBoDaXianLayer(cRoomDto);
			
		}
		//创建3D的玻打线分区
		public IEnumerator createBoDaXianFenQuObj(BoDaXianDto boDaXianDto,RoomDto cRoomDto)
		{
			ShareMethods.shareMethods.AddLogStrMessage("createBoDaXianFenQuObj",false);
			
			GameObject fenquObj=null;
			// Follows the same flow as the 2D coroutine under boDaXianParent, but with a 3D mesh
			// refresh, a rebuilt MeshCollider and a different custom image pass.
			if(ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,boDaXianDto.GUID)!=null)
			{
				fenquObj=ShareMethods.GetSubGameObjectBySubName(GlobalObject.boDaXianParent,boDaXianDto.GUID);
			}else
			{
				// A new 3D fenqu gets no layer call and no explicit transform; its transform is
				// set when the collider is added below.
				fenquObj=new GameObject();
				fenquObj.name=boDaXianDto.GUID;
				fenquObj.tag="boDaXianFenQu";
				fenquObj.transform.parent=GlobalObject.boDaXianParent.transform;
				fenquObj.AddComponent<MeshFilter>();
				fenquObj.AddComponent<MeshRenderer>();
				fenquObj.GetComponent<Renderer>().material=new Material(Shader.Find("Diffuse"));
				FurnitureInfo3D cFurnitureInfo3D=fenquObj.AddComponent<FurnitureInfo3D>();
				cFurnitureInfo3D.boDaXianDto=boDaXianDto;
			}
			
			List<Vector2> pointList=getBoDaXianPointsVec(boDaXianDto.BoDaXianPoints,true);
			RefreshBoDaXianFenQu(fenquObj,pointList,true,true);

			if(fenquObj.GetComponent<MeshCollider>()!=null)
			{		
					MeshCollider[] newFenQuCollider= fenquObj.GetComponents<MeshCollider>();
					foreach( var fenquc in newFenQuCollider )
					{
						GameObject.Destroy(fenquc);
					}
			}
			// A fresh MeshCollider is added after the old ones are destroyed, so it is built from
			// the refreshed mesh. The transform reached through the collider is the object's own,
			// so these lines lift the whole fenqu 0.001 above its parent and reset its scale.
			MeshCollider fenquObjCollider=fenquObj.AddComponent<MeshCollider>();
			fenquObjCollider.transform.localPosition=new Vector3(0,0.001f,0);
			fenquObjCollider.transform.localScale=new Vector3(1f, 1f, 1);
			ChangeFloorMaterial.changeFloorMaterial(fenquObj,boDaXianDto);
			float tempWidth,tempHeight;
			ChangeFloorMaterial.getFloorWidthAndHeight(boDaXianDto,out tempWidth,out tempHeight);
			// Refresh3DFloorMesh uses the computed size in both branches, with true as the last
			// argument; "default" stops there.
			if(boDaXianDto.FloorTex.ProductTexURL=="default")
			{
				ShareMethods.Refresh3DFloorMesh(fenquObj,tempWidth,tempHeight,true);
			}
			else
			{				
				ShareMethods.Refresh3DFloorMesh(fenquObj,tempWidth,tempHeight,true);
				//贴地砖
				if(boDaXianDto.FloorTex!=null&&boDaXianDto.FloorTex.ProductTexURL!=null&&boDaXianDto.FloorTex.ProductTexURL!=string.Empty
					&&boDaXianDto.FloorTex.ProductTexURL.Length>0)
				{
					Products cFloorDto=CSencesController.Instance.fnGetProducts(boDaXianDto.FloorTex.ProductID);
					// Waits on the same loading coroutine as the 2D version, but with false as its
					// last argument and without first replacing ProductTexURL.
					yield return StartCoroutine(CreateFloorLoadingBoxInBoDaXianFenQu(cFloorDto,boDaXianDto,fenquObj,false));
					if(cFloorDto.proSort==ProduceSortList.defaultDiBanID)
					{
						ShareMethods.Refresh3DFloorMesh(fenquObj,tempWidth,tempHeight,true);	
					}else if(cFloorDto.proSort==ProduceSortList.defaultDiZhuanID&&int.Parse(cFloorDto.ID)>ShareMethods.newDizhuanID)//卫浴一体
					{	
						// For this tile sort, unless isNewAndProgram is set, TexSize is copied
						// from the room's FloorTex so the fenqu matches the room floor; the room
						// is looked up by RoomGUID on each access.
						if(!isNewAndProgram)
						{
							if(ShareMethods.GetRoomDtoDataByGUID(boDaXianDto.RoomGUID)!=null)
							{
								if(ShareMethods.GetRoomDtoDataByGUID(boDaXianDto.RoomGUID).FloorTex!=null)
								{
									boDaXianDto.FloorTex.TexSize=ShareMethods.GetRoomDtoDataByGUID(boDaXianDto.RoomGUID).FloorTex.TexSize;
								}
							}
						}
						
						
						// UV changes are applied in the order offset, size, angle, tagged with the
						// prefixes 0_, 1_ and 2_. Offset and size are skipped when empty, while
						// the angle is applied in every case of this branch.
						if(boDaXianDto.FloorTex.TexOffset!=null&&boDaXianDto.FloorTex.TexOffset.Length>0)
						{
							ShareMethods.SetNewFloorUVMeshChange(fenquObj,"0_"+boDaXianDto.FloorTex.TexOffset);
						}
						if(boDaXianDto.FloorTex.TexSize!=null&&boDaXianDto.FloorTex.TexSize.Length>0)
						{
							ShareMethods.SetNewFloorUVMeshChange(fenquObj,"1_"+boDaXianDto.FloorTex.TexSize);//需要和原来的保持一致
						}
						
						ShareMethods.SetNewFloorUVMeshChange(fenquObj,"2_"+boDaXianDto.FloorTex.TexAngle);
					}
				}else if(boDaXianDto.BoDaXianTex.TexColor!=null&&boDaXianDto.BoDaXianTex.TexColor!=string.Empty)
				{
					string[] colorStringArray=boDaXianDto.BoDaXianTex.TexColor.Split('_');
					
					fenquObj.GetComponent<Renderer>().material.color=new Color(float.Parse(colorStringArray[0]),float.Parse(colorStringArray[1]),float.Parse(colorStringArray[2]));
				}
			}

			// Uses the same clone-from-room logic as the 2D coroutine, giving the clone this
			// fenqu's name as its WallGUID.
			HouseUsedCustomImage _newCustomImage=null;
			foreach(HouseUsedCustomImage cObj in ShareMethods.currentProgramData.HouseUsedCustomImage)
			{
				if(cObj.State==1)
				{
					continue;
				}
				if(cObj.WallGUID.Contains(boDaXianDto.RoomGUID))
				{
					_newCustomImage=cObj.Clone();
				}
			}
			if(_newCustomImage!=null&&!isNewAndProgram)
			{
				_newCustomImage.gUID=Guid.NewGuid().ToString();
				_newCustomImage.WallGUID=fenquObj.name;
				_newCustomImage.BelongCategory="bodaxianfenqu";
				ShareMethods.currentProgramData.HouseUsedCustomImage.Add(_newCustomImage);
				
				StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(_newCustomImage,true,false));//创建新的花瓷砖对象
				Params pmChanged = new Params();
				pmChanged.width =_newCustomImage.Width;
				pmChanged.height =_newCustomImage.Height;
				
				if(_newCustomImage.ShowType==CustomImageType.JuZhong)
				{
					pmChanged.isJuZhong=1;
				}
				
				if(_newCustomImage.ShowType==CustomImageType.PingPu)
				{
					pmChanged.isPingPu=1;
				}
				
				if(_newCustomImage.ShowType==CustomImageType.ZhengPu)
				{
					pmChanged.isZhengPu=1;
				}	
				CHouse3D.cHouse3D.ModificationCustomImageData(pmChanged,fenquObj,false);//重置花瓷砖属性
			}
			
			foreach(HouseUsedCustomImage cCustomImage in ShareMethods.currentProgramData.HouseUsedCustomImage)
			{
				// Skips null entries, State 1 and the clone just made, so the clone is not built a
				// second time. Other images whose WallGUID contains the fenqu name are built with
				// false as the third argument.
				if(cCustomImage==null||cCustomImage.State==1||object.ReferenceEquals(cCustomImage,_newCustomImage))
				{
					continue;
				}
				if(cCustomImage.WallGUID.Contains(fenquObj.name))
				{
					StartCoroutine(CHouse3D_DragObject.current.CreateCustomImageTo3D(cCustomImage,true,false));//创建新的花瓷砖对象
				}
			}
			
			// The room's layer refresh runs after all floor and image work has been started.
			RefulshBoDaXianLayer(cRoomDto);
		}
	#endregion




}
