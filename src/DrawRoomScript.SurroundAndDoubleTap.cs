/*
 * Places chairs around a selected desk, measures a product's rotated footprint, and turns
 * double-tap and long-press gestures on the 2D plan into actions chosen by the tag of the hit
 * object. CreateSurroundDeskChair is a coroutine. It creates chair records, waits one frame, then
 * lays the chairs out either as a group or, for a single chair, by direct placement. It uses
 * GetDeskLengthAndWidth for the desk's axis-aligned size, and TapCurrentAroundData sends that same
 * size out as JSON. OnDoubleTap and OnLongPress filter on device and drag state,
 * onDoubleTapAndLongPressActive walks a chain of blocking flags, and onDoubleTapAndLongPress
 * dispatches on UICamera.lastHit while writing the shared selection fields currentChooseProduct,
 * currentChooseRoom and currentChoosePoint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;


public partial class DrawRoomScript : MonoBehaviour
{
	/// <summary>
	/// Coroutine that adds productNumber copies of the chair chairId beside the product
	/// mainProGUID; direction 1 to 4 picks the side (+y, -y, -x, +x). Chairs are registered in
	/// program data and in 2D before any layout. After one frame, several chairs go to
	/// changeAroundyiziRotationwithnew and are grouped, while one chair is positioned and rotated
	/// here. Spacings arrive in furniture units and are divided by furnitureScale for plan
	/// coordinates.
	/// </summary>
	public IEnumerator CreateSurroundDeskChair(string mainProGUID, string chairId, int productNumber, int productSpacing, int deskChairSpacing, int direction)
	{
		ShareMethods.shareMethods.AddLogStrMessage ("CreateSurroundDeskChair start mainProGUID = " + mainProGUID + " chairId = " + chairId + " productNumber =" + productNumber);
		GameObject mianObj = ShareMethods.GetProductGObj (mainProGUID);
		// When the main product's object is missing, nothing is created, but the button check at
		// the end still runs.
		if (mianObj != null) {//操作的主产品必须存在
			FurnitureInfo3D proData = mianObj.GetComponent <FurnitureInfo3D> ();
			RoomProductDto product = proData.GetMyProductDto ();
			List<RoomProductDto> chairPros = new List<RoomProductDto> ();
			// The chair definition must exist and have at least one model; otherwise one of the
			// two toasts at the end of this block is shown and no chairs are made.
			Products cD3Dto = CSencesController.Instance.fnGetProducts (chairId, null);
			string productProsubs = string.Empty;
			List<string> productList = new List<string> ();
			List<string> createProGUID = new List<string> ();
			if (cD3Dto != null && cD3Dto.ModelList != null && cD3Dto.ModelList.Count > 0) {
				// Each pass builds one chair record with a fresh GUID from the first model and its
				// first makeup, adds it to program data, creates its 2D loading box and registers
				// it in the desk's room. Every chair therefore shares the same model.
				for (int j = 0; j < productNumber; j++) {
					RoomProductDto prod = new RoomProductDto ();
					prod.isMiniVersion = cD3Dto.isMiniVersion;
					prod.productID = cD3Dto.ID;
					prod.price = cD3Dto.DefaultFinallyPrice;
					prod.productPriceID = cD3Dto.DefaultPriceID + string.Empty;
					prod.gUID = Guid.NewGuid ().ToString ();
					prod.categoryID = cD3Dto.CategoryID;
					prod.DeleteStatus = 0;
					prod.FlipStatus = "00";
					createProGUID.Add (prod.gUID);
					// realSize joins the model's product length, weight and height with
					// underscores; originalSize uses the model's raw length, weight and height in
					// the same form.
					prod.realSize = cD3Dto.ModelList [0].ProductLength + "_" + cD3Dto.ModelList [0].ProductWeight + "_" + cD3Dto.ModelList [0].ProductHeight;
					prod.originalSize = cD3Dto.ModelList [0].Length + "_" + cD3Dto.ModelList [0].Weight + "_" + cD3Dto.ModelList [0].Height;
					// This coordinate is only a starting value; the single-chair branch below
					// replaces it with the computed position.
					prod.coordinate = 1 + "_" + 1 + "_" + 1;
					prod.RoomDtoGuid = product.RoomDtoGuid;
					if (cD3Dto.ModelList [0].ID != null) {
						prod.ModelID = (cD3Dto.ModelList [0].ID).ToString ();
					}
					if (cD3Dto.ModelList [0].ModelMakeUPList.Count > 0 && !string.IsNullOrEmpty(cD3Dto.ModelList [0].ModelMakeUPList [0].ID)) {
						prod.MakeupID = (cD3Dto.ModelList [0].ModelMakeUPList [0].ID).ToString ();
					}
					ShareMethods.currentProgramData.RoomProductDtoList.Add (prod);
					// Builds a comma-separated list of the new GUIDs, e.g. three chairs give
					// "g1,g2,g3". It is later stored with the surround data.
					if (j == 0) {
						productProsubs = prod.gUID;
					} else {
						productProsubs = productProsubs + ","  + prod.gUID;
					}
					DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn2D(prod, cD3Dto, false);
					chairPros.Add (prod);
					productList.Add (prod.gUID);
					CHouse2D.cHouse2D.SetProductInRoomByGUID (prod.gUID, prod.RoomDtoGuid);
				}
				// Waits one frame so the objects created in the loop above exist before they are
				// looked up and moved below.
				yield return 0;
				ShareMethods.shareMethods.AddLogStrMessage ("CreateSurroundDeskChair 1 product.realSize = " + product.realSize + " product.coordinate = " + product.coordinate);
				// Only x and y from this parse survive; length and width are overwritten by
				// GetDeskLengthAndWidth right after. If coordinate has fewer than two parts, x and
				// y stay 0.
				string[] size = product.realSize.Split ('_');
				string[] location = product.coordinate.Split ('_');
				double x = 0;
				double y = 0;
				int length = 0;
				int width = 0;
				if (size.Length >= 2 && location.Length >= 2) {
					x = Convert.ToDouble (location [0]);
					y = Convert.ToDouble (location [1]);
					length = (int)Convert.ToDouble (size [0]);
					width = (int)Convert.ToDouble (size [1]);
				}
				// Replaces length and width with the desk's axis-aligned bounding box, so a
				// rotated desk is measured by its actual footprint on the plan.
				GetDeskLengthAndWidth (product, out length, out width);
				// The single-chair centre sits half the desk size plus the desk-chair gap away
				// from the desk centre, both scaled down. For direction 1 with width 600 and
				// spacing 100, y becomes y + 600/scale/2 + 100/scale. Any other direction value
				// leaves the point at (0,0).
				Vector2 centerChairPoint = default(Vector2);
				if (direction == 1) {
					centerChairPoint = new Vector2 ((float)x, 
                    (float)y + width / ShareMethods.furnitureScale / 2 + deskChairSpacing / ShareMethods.furnitureScale);
				}
				if (direction == 2) {
					centerChairPoint = new Vector2 ((float)x, 
                    (float)y - width / ShareMethods.furnitureScale / 2 - deskChairSpacing / ShareMethods.furnitureScale);
				}
				if (direction == 3) {
					centerChairPoint = new Vector2 ((float)x - length / ShareMethods.furnitureScale / 2 - deskChairSpacing / ShareMethods.furnitureScale, 
                    (float)y);
				}
				if (direction == 4) {
					centerChairPoint = new Vector2 ((float)x + length / ShareMethods.furnitureScale / 2 + deskChairSpacing / ShareMethods.furnitureScale, 
                    (float)y);
				}
				// Several chairs are laid out by the surround helper, then grouped with an anchor
				// built from the group's max point as "x_y_0".
				if (productNumber > 1 && chairPros.Count > 0) {
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateSurroundDeskChair 2 ");
					Debug.Log ("x = " + x + " y = " + y + " lenght = " + length + " width = " + width + 
					" productSpacing =" + productSpacing + " deskChairSpacing = " + deskChairSpacing + " direction = " + direction + " chairPros = " + chairPros.Count);
					cHouse2D.changeAroundyiziRotationwithnew (x, y, length, width, 1, chairPros [0], productSpacing, deskChairSpacing, direction, chairPros);
					Vector2 miniPoint = new Vector2 ();
					Vector2 minPoint = new Vector2 ();
					Vector2 maxPoint = new Vector2 ();
					GroupController.Instance.getMinAndMaxPointInGroup (null, productList, out miniPoint, out minPoint, out maxPoint);
					GroupController.Instance.addGroup (productList, null, maxPoint.x + "_" + maxPoint.y + "_" + 0);
					// Spacings are multiplied back by furnitureScale here, so the stored surround
					// record keeps them in the same units the caller passed.
					ShareMethods.shareMethods.AddOrChangeProAround (null, product, cD3Dto, direction, productNumber, productSpacing * ShareMethods.furnitureScale, deskChairSpacing * ShareMethods.furnitureScale, productProsubs, length, width);
					// Creates an empty marker at the desk's local position under the house anchor.
					// If a group exists, the marker is moved under the 2D node of the last group
					// in the list, which is taken to be the group just added.
					GameObject centerPoint = new GameObject ();
					centerPoint.name = "MainProCenterPoint";
					centerPoint.transform.parent = GlobalObject.houseAnchor.transform;
					centerPoint.transform.localPosition = mianObj.transform.localPosition;
					centerPoint.transform.localScale = new Vector3 (1, 1, 1);
					int l = ShareMethods.currentProgramData.groupProductList.Count - 1;
					if (l >= 0 && ShareMethods.currentProgramData.groupProductList [l] != null) {
						GameObject groupObj = GroupController.Instance.getGroupNodeObjIn2D (ShareMethods.currentProgramData.groupProductList [l].GUID);
						centerPoint.transform.parent = groupObj.transform;
						ShareMethods.currentProgramData.groupProductList [l].RoomDtoGUID = product.RoomDtoGuid;
					}
					// Forces every chair into the desk's room after grouping.
					foreach (RoomProductDto temproduct in chairPros) {
						temproduct.RoomDtoGuid = product.RoomDtoGuid;
					}
				} else if (productNumber == 1 && chairPros.Count > 0) {
					ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateSurroundDeskChair 3 ");
					GameObject singleObj = ShareMethods.GetProductGObj (chairPros [0].gUID);
					singleObj.transform.localPosition = new Vector3 (centerChairPoint.x, centerChairPoint.y, singleObj.transform.localPosition.z);
					// Rotation follows the side: direction 2 gives 180 degrees, 3 gives 90 and 4
					// gives 270. Direction 1 leaves the angle as it is.
					if (direction == 2) {
						singleObj.transform.localEulerAngles = new Vector3 (0, 0, 180);
					}
					if (direction == 3) {
						singleObj.transform.localEulerAngles = new Vector3 (0, 0, 90);
					}
					if (direction == 4) {
						singleObj.transform.localEulerAngles = new Vector3 (0, 0, 270);
					}
					// The stored coordinate has only two parts, "x_y", taken from the placed
					// position, and the stored angle is read back from the transform.
					chairPros [0].coordinate = centerChairPoint.x + "_" + centerChairPoint.y;
					chairPros [0].angle = singleObj.transform.localEulerAngles.z;
					chairPros [0].RoomDtoGuid = product.RoomDtoGuid;
				} else {
					// Reached when productNumber is zero or negative, because the loop then
					// creates no chairs and chairPros is empty.
					CSencesController.Instance.fnNewAlertCommonToast3DToIOS ("椅子数量不正确,请重试", 0);
				}
				// In 3D mode each new chair also gets a 3D loading box. Records are re-read by
				// GUID so they reflect the layout done above.
				if (ShareMethods.is3D) {
					foreach (string guid in createProGUID) {
						RoomProductDto tempProduct = ShareMethods.GetProductDataByGUID (guid);
						DownloadAndCreateAssect.downloadAndCreateAssect.CreateProLoadingBoxIn3D (tempProduct, cD3Dto);
					}
				}
			} else if (cD3Dto != null) {
				CSencesController.Instance.fnNewAlertCommonToast3DToIOS (cD3Dto.ID + "该椅子没有模型,请使用其它椅子", 0);	
			} else {
				CSencesController.Instance.fnNewAlertCommonToast3DToIOS ("椅子数据异常,请联网重试", 0);	
			}
		}
		// Runs on every path, including when the main product is missing or no chair was created.
		ShareMethods.CheckZuHeBtnShowOrHidden ();
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("CreateSurroundDeskChair end ");
	}
	
	/// <summary>
	/// Rotates the product's realSize rectangle around its coordinate, takes the axis-aligned box
	/// of the four corners and scales it back to furniture units. 0.017453292 is pi/180, so (360 -
	/// angle) degrees becomes radians. A 1200 by 600 desk at angle 0 gives 1200 and 600, at 90
	/// gives about 600 and 1200, and at 45 gives about 1272 for both. Both realSize and coordinate
	/// need at least two underscore-separated parts.
	/// </summary>
	public void GetDeskLengthAndWidth (RoomProductDto product, out int length, out int width)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("GetDeskLengthAndWidth strat ");
		string[] size = product.realSize.Split ('_');
		string[] location = product.coordinate.Split ('_');
		float x = (float)Convert.ToDouble (location [0]);
		float y = (float)Convert.ToDouble (location [1]);
		float productL = (float)Convert.ToDouble (size [0]);
		float productW = (float)Convert.ToDouble (size [1]);
		// Sizes are divided by furnitureScale so the corners are in the same plan units as the
		// coordinate.
		List<Vector2> fourVectorList = shareMathD.RotateAngleSolveFourVertex (productL / ShareMethods.furnitureScale, productW / ShareMethods.furnitureScale, new Vector2 (x, y), 0.017453292f * (360 - (float)product.angle));
		float minX = fourVectorList [0].x;
		float maxX = fourVectorList [0].x;
		float minY = fourVectorList [0].y;
		float maxY = fourVectorList [0].y;
		// Scans all four corners for the extreme x and y values; the first corner seeds all four
		// bounds.
		foreach (Vector2 vec in fourVectorList) {
			if (minX > vec.x) {
				minX = vec.x;
			}
			if (maxX < vec.x) {
				maxX = vec.x;
			}
			if (minY > vec.y) {
				minY = vec.y;
			}
			if (maxY < vec.y) {
				maxY = vec.y;
			}
		}

		// The int cast truncates, so float rounding can make a result one below the exact size,
		// e.g. 599 instead of 600.
		length = (int)((maxX - minX) * ShareMethods.furnitureScale);
		width = (int)((maxY - minY) * ShareMethods.furnitureScale);
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage ("GetDeskLengthAndWidth end ");
	}
	
    /// <summary>
    /// 获取当前选中产品的长宽并发送环绕数据
    /// </summary>
    public void TapCurrentAroundData()
    {
        // Finds the selected product in 3D by the chosen object's name used as a GUID, or in 2D
        // through its FurnitureInfo3D component. It then sends the product's rotated footprint as
        // JSON; when nothing is selected, nothing is sent.
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapCurrentAroundData start ");
        RoomProductDto product = null;
        if (ShareMethods.is3D)
        {
            if (CHouse3D.cHouse3D.currentChooseProduct != null)
            {
                product = ShareMethods.GetProductDataByGUID(CHouse3D.cHouse3D.currentChooseProduct.name);
            }
        }
        else
        {
            if (currentChooseProduct != null && currentChooseProduct.GetComponent<FurnitureInfo3D>() != null)
            {
                FurnitureInfo3D fur = currentChooseProduct.GetComponent<FurnitureInfo3D>();
                product = fur.GetMyProductDto();
            }

        }
        if (product != null)
        {
            // These parsed values are immediately overwritten by GetDeskLengthAndWidth, but
            // realSize still needs at least two parts or indexing fails here.
            string[] size = product.realSize.Split('_');
            int length = (int)Convert.ToDouble(size[0]);
            int width = (int)Convert.ToDouble(size[1]);
            GetDeskLengthAndWidth(product, out length, out width);
            // The message carries MainProLength and MainProWidth, the bounding-box size in
            // furniture units.
            AroundData data = new AroundData();
            data.MainProLength = length;
            data.MainProWidth = width;
            string ajson = JsonMapper.ToJson(data);
            CSencesController.Instance.fnCurrentAroundData(ajson);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("TapCurrentAroundData end ");
    }

    /// <summary>
    /// Raises the double tap event.
    /// </summary>
    /// <param name="gesture">Gesture.</param>
    private void OnDoubleTap(TapGesture gesture)
    {
		// On iPad, double taps are ignored while the draw-way state is on.
		if (ShareMethods.curDeviceType == MyDeviceType.iPad && HouseUIManger.Instance.DrawWay.State) {
			return;
		}
        if(isMouseScrollWhell)
        {
            return;
        }
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        // Double tap only reaches the handler on iPad, MacOS and Windows; any other device type
        // returns here.
        if (ShareMethods.curDeviceType != MyDeviceType.iPad && ShareMethods.curDeviceType != MyDeviceType.MacOS && ShareMethods.curDeviceType != MyDeviceType.Windows)
            return;
        // Suppressed while a wall or point is being dragged. It passes false so the shared handler
        // treats the gesture as a double tap.
        if (!ShareMethods.isDragWallandPoint)
        {
            onDoubleTapAndLongPressActive(gesture.Position, false);
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap end ");
    }

    /// <summary>
    /// 长按手势
    /// </summary>
    /// <param name="gesture"></param>
    private void OnLongPress(LongPressGesture gesture)
    {
        // Unlike the double tap, long press has no device filter but is blocked while a drag has
        // begun.
        if (isMouseScrollWhell)
        {
            return;
        }
        if (drawRoomScript.isBeginDrag)
        {
            return;
        }
        if (!ShareMethods.isDragWallandPoint)
        {
            // curIsLongPress is set before delegating, so it is already true while the handler
            // runs.
            curIsLongPress = true;
            onDoubleTapAndLongPressActive(gesture.Position, true);
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnLongPress end ");
        }
    }

    /// <summary>
    /// 双击或者长按后的方法
    /// </summary>
    /// <param name="gesturePosition">点击位置</param>
    /// <param name="isLongPress">是否是长按</param>
    private void onDoubleTapAndLongPressActive(Vector2 gesturePosition, bool isLongPress)
    {
        // Each guard below returns early, so any one active mode blocks the gesture. The numbered
        // log messages show how far a gesture got before it stopped. Only 2D, user-controlled,
        // non-drawing states reach the dispatch at the end.
        if (cHouse3D.quanJingObj.activeSelf)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap start ");
        if (AccurateDrawShareMathods.current.isForceSetwalllength)
        {//测量后测量时无效
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 1 ");
        if (WallCenterLineDrawScript.current.isProhibitGesture())
        {//测量后测量时无效
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 2 ");
        if (FastLoadShowRoom.current.isFastLoad)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 3 ");

        if (ShareMethods.shareMethods.isPauseUnity || isBeginFacsimileScanning)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 4 ");
        if (CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 5 ");
        // Moving, pinching, 3D mode or loss of user control all cancel the gesture.
        if (isMove || isPinch || ShareMethods.is3D || !IsUserCntrol)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 6 ");
            return;
        }
        if (isDrawRoom)
        {
            return;
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 7 ");
        if (ShareMethods.shareMethods.isAddProductGroup)
        {
            return;
        }

        // In cloud-light mode the only effect is to drop the current draw-line product when the
        // hit is not a light; no other dispatch happens.
        if (CHouse3D.cHouse3D.isSetCloudLight)
        {
            if (UICamera.lastHit.collider != null)
            {
                if (!UICamera.lastHit.collider.CompareTag("MyLightTag") && DrawLineTo2D.current.currentDrawLine2DProductObj != null)
                {
                    DrawLineTo2D.current.currentDrawLine2DProductObj = null;
                }
            }
        }
        else
        {
            // ProviderType 2 hands every gesture to the accurate-draw double-tap handler; all
            // other provider types use the tag dispatch.
            if (ShareMethods.currentProgramData.ProviderType == 2)
            {
                AccurateDrawShareMathods.current.OnDoubleTap2D();
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 8 ");
            }
            else
            {
                onDoubleTapAndLongPress(gesturePosition, isLongPress);
                ShareMethods.shareMethods.AddDiagnosisLogStrMessage("OnDoubleTap 9 ");
            }
        }
    }

    /// <summary>
    /// 双击和长按操作
    /// </summary>
    /// <param name="gesturePosition"></param>
    /// <param name="isLongPress"></param>
    private void onDoubleTapAndLongPress(Vector2 gesturePosition, bool isLongPress)
    {
        // Acts only when the UI camera hit a collider, and dispatches on its tag in order:
        // Furniture, Point, Wall, Window, Door, Hole, Floor, boDaXian, then a loading box.
        // isChuanGeXian stays true for Point, Wall, boDaXian, the loading box and unmatched hits,
        // which enables the ProviderVersion 2 pass-through at the end.
        if (UICamera.lastHit.collider != null)
        {
            bool isChuanGeXian = true;//默认认为点到的物体是穿过的线,是否显示线框
            ChangeType change = new ChangeType();
            if (UICamera.lastHit.collider.CompareTag("Furniture"))
            {
                isChuanGeXian = false;
                // Prefers the topmost product overlapping the tap position over the raw hit, so
                // stacked items resolve to the one on top.
                GameObject tempGobj = ShareMethods.OverlapProductSuperstratum(new Vector2(gesturePosition.x, gesturePosition.y));
                if (tempGobj == null)
                {
                    tempGobj = UICamera.lastHit.collider.gameObject;
                }
                //相邻范围内连点只允许开关一次
                if (Vector2.Distance(DrawLineTo2D.current.lastTapPos, gesturePosition) > ShareMethods.tapPointDistanceNum)
                {
                    // Taps farther than tapPointDistanceNum from the last one clear the
                    // tapped-object state and become the new reference point.
                    DrawLineTo2D.current.clearAllTapGObj();
                    DrawLineTo2D.current.lastTapPos = gesturePosition;
                }
                // The object's name is looked up as a GUID among floor marks; a match gets
                // floor-mark handling, and anything else is treated as furniture.
                GaiaDrawingEnginee.Attachment.RoomFloorMark floorMark = AccurateDrawShareMathods.current.GetRoomFloorMarkByGUID(tempGobj.name);
                if (floorMark != null)
                {
                    AccurateDrawRoom.current.doubleTapFloorMark(floorMark);
                } else {
                    doubleTapFurniture (tempGobj, true);
                }
            }
            else if (UICamera.lastHit.collider.CompareTag("Point"))
            {
                // Point deletion happens only for ProviderVersion 1 on devices other than iPad and
                // Android, and it fires for both double tap and long press.
                if (ShareMethods.currentProgramData.ProviderVersion == 1
                    && ShareMethods.curDeviceType != MyDeviceType.iPad
                    && ShareMethods.curDeviceType != MyDeviceType.Android)
                {
                    ShareMethods.shareMethods.AddLogStrMessage("longpress DeleteSinglePoint begin");
                    currentChoosePoint = UICamera.lastHit.collider.gameObject;
                    DeleteSinglePoint(currentChoosePoint, true);
                }
            } else if (UICamera.lastHit.collider.CompareTag("Wall"))
            {
                if (isLongPress && ShareMethods.currentProgramData.ProviderVersion == 1)
                {
                }
            }
            else if (UICamera.lastHit.collider.CompareTag("Window") || (ShareMethods.currentProgramData.ProviderType == 1 && UICamera.lastHit.collider.CompareTag("2DDefaultWinTag")))
            {
                // Starts a drag-move tagged with the gesture kind, selects the window and, if it
                // has window data, sends a ClickWindow message describing it.
                isChuanGeXian = false;
                ShareMethods.shareMethods.AddLogStrMessage("OnLongPress Window");
                if (isLongPress)
                {
                    DrawLineTo2D.current.OnDragMoveBegin(1, gesturePosition, My2DFingerGestureType.My2DLongPress);
                }
                else
                {
                    DrawLineTo2D.current.OnDragMoveBegin(1, gesturePosition, My2DFingerGestureType.My2DDoubleTap);
                }
                currentChooseProduct = UICamera.lastHit.collider.gameObject;
                if (currentChooseProduct != null)
                {
                    FurnitureInfo3D tapPro3D = currentChooseProduct.GetComponent<FurnitureInfo3D>();
                    if (tapPro3D != null && tapPro3D.GetMyWinDto(false) != null)
                    {
                        RoomWallWindowDto window = tapPro3D.GetMyWinDto(false);
                        change.methodType = "ClickWindow";
                        // realSize is read as three underscore-separated values: index 1 goes to
                        // length, index 0 to width and index 2 to height, so it must have at least
                        // three parts.
                        string[] length = window.realSize.Split('_');
                        change.paramsAry.length = shareMathD.StringToFloat(length[1]);
                        change.paramsAry.width = shareMathD.StringToFloat(length[0]);
                        change.paramsAry.height = shareMathD.StringToFloat(length[2]);
                        // marginFloor is multiplied by 10 before sending.
                        change.paramsAry.margin = window.marginFloor * 10;
                        change.paramsAry.productID = window.doorProductID;
                        change.paramsAry.MirrorValue = window.FlipStatus;
                        change.paramsAry.LightValue = ShareMethods.currentProgramData.lightvalue;
                        double roomHeight = 0;
                        // Room height comes from the first non-deleted room that contains the
                        // window's wall; it stays 0 when there is none.
                        List<RoomDto> tempRoomDtoList = ShareMethods.GetWallInRoom(window.wallGUID);
                        if (tempRoomDtoList != null && tempRoomDtoList.Count > 0)
                        {
                            foreach (RoomDto temproom in tempRoomDtoList)
                            {
                                if (temproom == null || temproom.DeleteStatus == 1)
                                {
                                    continue;
                                }
                                roomHeight = ShareMethods.returnRoomHeight(temproom) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                                break;
                            }
                        }
                        change.paramsAry.RoomHeight = roomHeight;
                        // basicsProviderType 2 marks the opening as not editable; every other
                        // value allows changes.
                        if (ShareMethods.currentProgramData.basicsProviderType == 2)
                        {
                            change.paramsAry.CanChange = false;
                        }
                        else
                        {
                            change.paramsAry.CanChange = true;
                        }
						// Whether the window can be deleted is decided by the default window
						// product id.
						change.paramsAry.canDelete = ShareMethods.shareMethods.getTapProCanDelete (ProduceSortList.defaultChuangID);
                        _SendJsonToIOS(change);
                    }
                }

            }
            else if (UICamera.lastHit.collider.CompareTag("Door") 
                || (ShareMethods.currentProgramData.ProviderType == 1 
                    && UICamera.lastHit.collider.CompareTag("2DDefaultDoorTag")))
            {
                // Same flow as the window branch but reading door data; it sends the same
                // ClickWindow method type and uses the default door id for the delete check.
                isChuanGeXian = false;
                ShareMethods.shareMethods.AddLogStrMessage("OnLongPress Door");
                if (isLongPress)
                {
                    DrawLineTo2D.current.OnDragMoveBegin(1, gesturePosition, My2DFingerGestureType.My2DLongPress);
                }
                else
                {
                    DrawLineTo2D.current.OnDragMoveBegin(1, gesturePosition, My2DFingerGestureType.My2DDoubleTap);
                }
                currentChooseProduct = UICamera.lastHit.collider.gameObject;
                if (currentChooseProduct != null)
                {
                    FurnitureInfo3D tapPro3D = currentChooseProduct.GetComponent<FurnitureInfo3D>();
                    if (tapPro3D != null && tapPro3D.GetMyDoorDto(false) != null)
                    {
                        RoomWallDoorDto door = tapPro3D.GetMyDoorDto(false);
                        change.methodType = "ClickWindow";
                        // Same index mapping as for windows: index 1 is length, index 0 is width
                        // and index 2 is height.
                        string[] length = door.realSize.Split('_');
                        change.paramsAry.length = shareMathD.StringToFloat(length[1]);
                        change.paramsAry.width = shareMathD.StringToFloat(length[0]);
                        change.paramsAry.height = shareMathD.StringToFloat(length[2]);
                        change.paramsAry.margin = door.marginFloor * 10;
                        change.paramsAry.productID = door.doorProductID;
                        change.paramsAry.MirrorValue = door.FlipStatus;
                        change.paramsAry.LightValue = ShareMethods.currentProgramData.lightvalue;
                        double roomHeight = 0;
                        // Room height again comes from the first non-deleted room containing the
                        // door's wall, or 0.
                        List<RoomDto> tempRoomDtoList = ShareMethods.GetWallInRoom(door.wallGUID);
                        if (tempRoomDtoList!= null && tempRoomDtoList.Count > 0)
                        {
                            foreach (RoomDto temproom in tempRoomDtoList)
                            {
                                if (temproom == null || temproom.DeleteStatus == 1)
                                {
                                    continue;
                                }
                                roomHeight = ShareMethods.returnRoomHeight(temproom) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
                                break;
                            }
                        }
                        change.paramsAry.RoomHeight = roomHeight;
                        if (ShareMethods.currentProgramData.basicsProviderType == 2)
                        {
                            change.paramsAry.CanChange = false;
                        }
                        else {
                            change.paramsAry.CanChange = true;
                        }
						change.paramsAry.canDelete = ShareMethods.shareMethods.getTapProCanDelete (ProduceSortList.defaultMenID);
						_SendJsonToIOS (change);
                    }
                }
            }
			else if (UICamera.lastHit.collider.CompareTag ("Hole") || (ShareMethods.currentProgramData.ProviderType == 1 
			      && UICamera.lastHit.collider.CompareTag ("2DDefaultYaKouTag"))) {
				// Same flow again for wall holes, with the delete check using the default
				// wall-hole id.
				isChuanGeXian = false;
				ShareMethods.shareMethods.AddLogStrMessage ("OnLongPress Hole");
				if (isLongPress) {
					DrawLineTo2D.current.OnDragMoveBegin (1, gesturePosition, My2DFingerGestureType.My2DLongPress);
				} else {
					DrawLineTo2D.current.OnDragMoveBegin (1, gesturePosition, My2DFingerGestureType.My2DDoubleTap);
				}
				currentChooseProduct = UICamera.lastHit.collider.gameObject;
				if (currentChooseProduct != null) {
					FurnitureInfo3D tapPro3D = currentChooseProduct.GetComponent<FurnitureInfo3D> ();
					if (tapPro3D != null && tapPro3D.GetMyHoleDto (false) != null) {
					
						RoomWallHoleDto holeDto = tapPro3D.GetMyHoleDto (false);
						change.methodType = "ClickWindow";
						// Hole realSize uses the same three-part mapping as windows and doors.
						string[] length = holeDto.realSize.Split ('_');
						change.paramsAry.length = shareMathD.StringToFloat (length [1]);
						change.paramsAry.width = shareMathD.StringToFloat (length [0]);
						change.paramsAry.height = shareMathD.StringToFloat (length [2]);
						change.paramsAry.margin = holeDto.marginFloor * 10;
						change.paramsAry.productID = holeDto.doorProductID;
						change.paramsAry.MirrorValue = holeDto.FlipStatus;
						change.paramsAry.LightValue = ShareMethods.currentProgramData.lightvalue;
						double roomHeight = 0;
						// Room height is taken from the first non-deleted room on the hole's wall,
						// or 0 when there is none.
						List<RoomDto> tempRoomDtoList = ShareMethods.GetWallInRoom (holeDto.wallGUID);
						if (tempRoomDtoList != null && tempRoomDtoList.Count > 0) {
							foreach (RoomDto temproom in tempRoomDtoList) {
								if (temproom == null || temproom.DeleteStatus == 1) {
									continue;
								}
								roomHeight = ShareMethods.returnRoomHeight (temproom) * ShareMethods.exceptNum * ShareMethods.furnitureScale;
								break;
							}
						}
						change.paramsAry.RoomHeight = roomHeight;
						if (ShareMethods.currentProgramData.basicsProviderType == 2) {
							change.paramsAry.CanChange = false;
						} else {
							change.paramsAry.CanChange = true;
						}
						change.paramsAry.canDelete = ShareMethods.shareMethods.getTapProCanDelete (ProduceSortList.defaultWallHole);
						_SendJsonToIOS (change);
					}
				}
			} else if (UICamera.lastHit.collider.CompareTag("Floor"))
            {
                // Long press on a floor depends on provider settings; a double tap always selects
                // the room and runs TwoClickRoom.
                isChuanGeXian = false;
                if (isLongPress)
                {
                    //房间长按删除
                    if (ShareMethods.currentProgramData.ProviderVersion == 1)
                    {
                        if (ShareMethods.curDeviceType == MyDeviceType.iPad || ShareMethods.curDeviceType == MyDeviceType.MacOS || ShareMethods.curDeviceType == MyDeviceType.Windows)
                        {
                        } else {
                            // With ProviderVersion 1, a long press on devices other than iPad,
                            // MacOS and Windows selects the room and runs the same action as a
                            // double tap.
                            currentChooseRoom = UICamera.lastHit.collider.gameObject;
                            TwoClickRoom ();
                        }
                    }
                    else if (ShareMethods.currentProgramData.ProviderType == 1)
                    {//2D用户量尺之后不能长按删除
                        // ProviderType 1 users get a toast instead of room deletion.
                        CSencesController.Instance.fnNewAlertCommonToast3DToIOS("您已完成量尺，无法删除房间",0);
                    } else {//精准建模点击房间
                        isChuanGeXian = false;
                        currentChooseRoom = UICamera.lastHit.collider.gameObject;
                        // The room GUID is the collider name up to the first underscore; the
                        // matching room becomes current before its long-press deletion is
                        // requested.
                        GaiaDrawingEnginee.GaiaRoom tempGaiaRoom = AccurateDrawShareMathods.current.GetGaiaRoomByRoomGUID (UICamera.lastHit.collider.gameObject.transform.name.Split ('_')[0]);
                        if (tempGaiaRoom != null)
                        {
                            AccurateDrawCreateGObj.current.curGaiaRoom = tempGaiaRoom;
                            WallCenterLineDrawScript.current.longPressDeleteRoom (tempGaiaRoom.GUID);
                        }
                    }
                }
                else
                {
                    currentChooseRoom = UICamera.lastHit.collider.gameObject;
                    TwoClickRoom();
                }
            }
			else if (UICamera.lastHit.collider.CompareTag("boDaXian")){
                // Selects the hit object and sends the boDaXian message with "0".
                ShareMethods.shareMethods.AddLogStrMessage("drawroomscript myTapTwoAction begin boDaXian");
				currentChooseProduct = UICamera.lastHit.collider.gameObject;
				CSencesController.Instance.fnBoDaXianMessage ("0");
			}
			else if (UICamera.lastHit.collider.transform.childCount == 1 
			         && UICamera.lastHit.collider.transform.GetChild (0).name == "Cube") {
				// An object with exactly one child named Cube is treated as a loading box: it is
				// recorded as the current box, and a delete prompt message is sent.
				DrawLineTo2D.current.LoadingBox2D = UICamera.lastHit.collider.gameObject;
				DownloadAndCreateAssect.downloadAndCreateAssect.currentChooseBox = UICamera.lastHit.collider.name;
				CSencesController.Instance.fnDeleteLoadingBoxMessage ();
			}
            // For ProviderVersion 2, hits that did not match a specific handler above are also
            // passed to the accurate-draw double-tap handler.
            if (isChuanGeXian && ShareMethods.currentProgramData.ProviderVersion == 2)
            {//点在穿过的线上
                AccurateDrawShareMathods.current.OnDoubleTap2D();
            }
        }
    }
}
