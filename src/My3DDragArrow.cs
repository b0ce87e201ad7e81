/*
 * Drives a three-axis move gizmo for a selected room product or light. openOrCloseDragArrow
 * attaches the gizmo to a clicked object and chooses which arrows show. The arrow parts then call
 * dragArrowBegin, dragArrowUpdate and dragArrowEnd in that order, and the end step writes the new
 * position back through CHouse3D_Drag. Each update moves both the gizmo and the target by how far
 * the mouse's world point moved along one axis since the previous frame, and shows the distance
 * moved. When closed, the gizmo is parked far away with its targets cleared, and FixedUpdate
 * closes it once its selection disappears.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 所有显示方向箭头的源段的脚本
public class My3DDragArrow : MonoBehaviour
{
    /// <summary>
    /// Read by every arrow part each frame to decide whether to react at all.
    /// </summary>
    [HideInInspector]
    public bool isOpen;
    /// <summary>
    /// Written by My3DDragArrowSub when a part's hover state changes.
    /// </summary>
    [HideInInspector]
    public bool isOverArrow;
    private RoomProductDto curRoomPro;
    private LightDto curLightDto;
    private HouseGroupProduct curGroupProduct;
    private GameObject curGobj;

    //拖动箭头的变量
    [HideInInspector]
    public bool beginDragArrow;
    private GameObject curDragArrowGObj;
    /// <summary>
    /// A camera ray (L1 to L2) and three points on the wall plane (V1 to V3), used to project the
    /// mouse onto the plane of a wall-mounted product.
    /// </summary>
    private Vector3 wallL1, wallL2, wallV1, wallV2, wallV3;

    //拖动的时候提示数值的
    private GameObject arrowNumText;
    /// <summary>
    /// Mouse world point from the previous update; each update moves by the difference from it and
    /// then replaces it.
    /// </summary>
    private Vector3 dragBeginV3=Vector3.zero;
    /// <summary>
    /// Target's local position at drag start, the reference point for the distance readout.
    /// </summary>
    private Vector3 oldLocalPosition=Vector3.zero;
    /// <summary>
    /// Offset from the mouse's hit on the wall plane to the object, kept so the object does not
    /// jump to the cursor.
    /// </summary>
    private Vector3 mouseOffset;
    [HideInInspector]
    public bool isRoomPro=true;

    /// <summary>
    /// A product wins over a light if both are passed. With neither of them, or with no clicked
    /// object, the gizmo ends up closed.
    /// </summary>
    public void openOrCloseDragArrow(bool open, GameObject clickGObj = null, RoomProductDto roomPro = null, LightDto lightDto = null,HouseGroupProduct groupProduct = null)
    {
        isOpen = open;
        // After the assignment above, open and isOpen are equal, so this branch runs exactly when
        // open is true.
        if (open&&isOpen)
        {
            // 查找拖动时显示数值的UI元素
            if (arrowNumText==null)
            {
		        arrowNumText = GameObject.Find("3DDragArrowNumber");
		        // The readout is found once by name and cached; on devices other than Windows it
		        // is enlarged to 240 by 60 with a 30-point font.
		        if (ShareMethods.curDeviceType != MyDeviceType.Windows)
		        {
		            arrowNumText.GetComponent<RectTransform>().sizeDelta = new Vector2(240, 60);
		            arrowNumText.GetComponentInChildren<Text>().fontSize = 30;
		        }
		    }
            curGobj = clickGObj;
            if (curGobj!=null)
            {
                transform.localPosition =curGobj.transform.localPosition;
                if (roomPro != null)
                {
                    isRoomPro = true;
                    curRoomPro = roomPro;
                    if (groupProduct != null)
                    {
                        curGroupProduct = groupProduct;
                    }
                    else
                    {
                        curGroupProduct = null;
                    }
                    setArrowStatus();
                }
                else if (lightDto != null)
                {
                    isRoomPro = false;
                    curLightDto = lightDto;
                    setArrowStatus();
                }
                else
                {
                    isOpen = false;
                }
            }
            else
            {
                isOpen = false;
            }
        }
        // On iPad the arrows stay closed unless curCompanyIsSolriTia returns true, even after a
        // valid open.
        if (ShareMethods.shareMethods.curCompanyIsSolriTia() ==false && ShareMethods.curDeviceType==MyDeviceType.iPad && isOpen==true )
        {
            isOpen = false;
        }
        // Closing clears every cached target, so FixedUpdate and reflushData see nothing stale,
        // and moves the gizmo to -10000 on every axis.
        if (isOpen == false)
        {
            curRoomPro = null;
            curLightDto = null;
            curGobj = null;
            curGroupProduct = null;
            transform.localPosition = new Vector3(-10000, -10000, -10000);
        }
    }

    //固定自己的位置，跟随着开关方向箭头的物体
    public void setMyLocalPos()
    {
        if (curGobj != null && isOpen)
        {
            transform.localPosition=curGobj.transform.localPosition;
        }
    }
    //设置方向箭头的状态
    private void setArrowStatus()
    {
        // Distance of each arrow from the centre: 1 for products, 0.1 for lights.
        float boxLenth = 1;
        if (isRoomPro == false)
        {
            boxLenth = 0.1f;
        }
        GameObject front = ShareMethods.GetSubGameObjectBySubName(gameObject, "front");
        if (front!=null)
        {
            // "front" sits on local x, "up" on local y and "right" on local z.
            front.transform.localPosition=new Vector3(boxLenth, 0, 0);
            front.SetActive(true);
            if (ShareMethods.curDeviceType != MyDeviceType.Windows)
            {
                // Outside Windows the arrow colliders are resized to 0.04 by 0.04 by 0.07.
                front.GetComponent<BoxCollider>().size = new Vector3(0.04f, 0.04f, 0.07f);
            }
        }
        GameObject up = ShareMethods.GetSubGameObjectBySubName(gameObject, "up");
        if (up != null)
        {
            up.transform.localPosition = new Vector3(0, boxLenth, 0);
            up.SetActive(true);
            if (ShareMethods.curDeviceType != MyDeviceType.Windows)
            {
                up.GetComponent<BoxCollider>().size = new Vector3(0.04f, 0.04f, 0.07f);
            }
        }
        GameObject right = ShareMethods.GetSubGameObjectBySubName(gameObject, "right");
        if (right != null)
        {
            right.transform.localPosition = new Vector3(0, 0, boxLenth);
            right.SetActive(true);
            if (ShareMethods.curDeviceType != MyDeviceType.Windows)
            {
                right.GetComponent<BoxCollider>().size = new Vector3(0.04f, 0.04f, 0.07f);
            }
        }

        // Rotation is reset first, so most targets get world-aligned arrows. Only wall-mounted
        // products outside a group take the object's rotation and lose the right arrow, and also
        // the up arrow when checkIsModelingWall is true. Ceiling-hung products outside a group
        // lose only the up arrow.
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        if (isRoomPro)
        {
            if (curRoomPro.checkOnTheWall() && curGroupProduct == null)//产品挂在墙壁上 ,只有贴墙并且不在套组里的产品才用到这种显示方向
            {
                transform.localRotation = curGobj.transform.localRotation;
                if (right != null)
                {
                    right.SetActive(false);
                }
                if (curRoomPro.checkIsModelingWall())
                {
                    if (up != null)
                    {
                        up.SetActive(false);
                    }
                }
            }
            else if (curRoomPro.checkHangCeilling() && curGroupProduct == null) //产品挂在天花板上。
            {
                if (up != null)
                {
                    up.SetActive(false);
                }
            }
        }
    }

	public void setArrowPosition() {
		// Unlike setMyLocalPos, this does not check curGobj, so an open gizmo must have a target.
		if (isOpen) {
			transform.localPosition = curGobj.transform.localPosition;
		}
	}

    //开始拖动箭头
    public void dragArrowBegin(GameObject dragArrowGObj)
    {
        if (dragArrowGObj != null && isOpen)
        {
            if (transform != null && curGobj!=null)
            {
                // Projects the mouse into world space at the gizmo's screen depth, so that later
                // updates compare points at the same depth.
                Vector3 position = Camera.main.WorldToScreenPoint(transform.position);
                Vector3 v = new Vector3(Input.mousePosition.x, Input.mousePosition.y, position.z);
                dragBeginV3 = Camera.main.ScreenToWorldPoint(v);
                beginDragArrow = true;
                curDragArrowGObj = dragArrowGObj;
                //begin可以关掉拖动
                GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = false;
                GlobalObject.camera3D.GetComponent<TBOrbit>().isrotate = false;


				//拖动之前设置之前位置
				CHouse3D_Drag.lastPosition=curGobj.transform.position;
				//是物品要记录，方便之后撤销恢复
				oldLocalPosition=curGobj.transform.localPosition;
				// For a wall-mounted product, the wall plane is built from the object's position
				// and points 10 units along its local right and up. The camera's ray to a point
				// 100 units deep is intersected with that plane, and the offset from the hit to
				// the object is stored.
				if (isRoomPro && curRoomPro != null && curRoomPro.checkOnTheWall())
				{
					wallV1 = curGobj.transform.position;
					wallV2 = curGobj.transform.position + curGobj.transform.TransformDirection(Vector3.right * 10);
					wallV3 = curGobj.transform.position + curGobj.transform.TransformDirection(Vector3.up * 10);
					wallL1 = GlobalObject.camera3D.transform.position;
					wallL2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100));
					Vector3 mouseToPlanePoint = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(wallL1, wallL2, wallV1, wallV2, wallV3);
					mouseOffset = curGobj.transform.position - mouseToPlanePoint;
				}
				else if(isRoomPro && curRoomPro != null && curGroupProduct== null)
				{
					// Other products outside a group pass their 3D object to
					// RecordOnProductsRelativePos before they move.
					GameObject p3DGObj=ShareMethods.GetProduct3DGObj(curRoomPro.gUID);
					CHouse2D_API.RecordOnProductsRelativePos(p3DGObj, true,false );
				}
			}
		}
	}
	//拖动箭头的更新
	public void dragArrowUpdate(){
		// A drag must have started, because curDragArrowGObj and curGobj are used here without
		// null checks.
		Vector3 position = Camera.main.WorldToScreenPoint(transform.position);
		Vector3 v = new Vector3(Input.mousePosition.x, Input.mousePosition.y, position.z);
		Vector3 currentV3 = Camera.main.ScreenToWorldPoint(v);
		
		
		// The readout is the change in local position times ShareMethods.exceptNum times 10,
		// truncated to an int; a 0.05 change with an exceptNum of 100 would read 50 mm.
		int fiexNum = 0;
		//按照拖动的轴线数值来拖动
		if (curDragArrowGObj.name.ToLower() == "up") {
			float yNum=currentV3.y-dragBeginV3.y;
			transform.position = new Vector3 (transform.position.x, transform.position.y + yNum, transform.position.z);
			curGobj.transform.position = new Vector3 (curGobj.transform.position.x, curGobj.transform.position.y + yNum, curGobj.transform.position.z);
			fiexNum=(int)((curGobj.transform.localPosition.y-oldLocalPosition.y)*ShareMethods.exceptNum*10);
		} else if (curDragArrowGObj.name.ToLower() == "right") {
			float zNum=currentV3.z-dragBeginV3.z;
			transform.position=new Vector3(transform.position.x,transform.position.y,transform.position.z+zNum);
			curGobj.transform.position=new Vector3(curGobj.transform.position.x,curGobj.transform.position.y,curGobj.transform.position.z+zNum);
			fiexNum=(int)((curGobj.transform.localPosition.z-oldLocalPosition.z)*ShareMethods.exceptNum*10);
		} else if (curDragArrowGObj.name.ToLower() == "front") {
            // A wall-mounted product slides on its wall plane. Its x and z follow the projected
            // mouse plus the stored offset while y is kept, and the readout is the straight-line
            // distance from the start, so it is never negative.
            if (isRoomPro && curRoomPro.checkOnTheWall())
            {
                wallL1 = GlobalObject.camera3D.transform.position;
                wallL2 = GlobalObject.camera3D.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100));
                Vector3 mouseToPlanePoint = DrawRoomScript.drawRoomScript.shareMathD.getLinePlanePoint(wallL1, wallL2, wallV1, wallV2, wallV3);
                Vector3 dragPoint = mouseToPlanePoint + mouseOffset;
                transform.position = new Vector3(dragPoint.x, transform.position.y, dragPoint.z);
                curGobj.transform.position = new Vector3(dragPoint.x, curGobj.transform.position.y, dragPoint.z);
                fiexNum = (int)(Vector3.Distance(oldLocalPosition, curGobj.transform.localPosition) * ShareMethods.exceptNum * 10);
            }
            else
            {
                // Other targets move along world x, just as "up" moves world y and "right" moves
                // world z, while the readouts use local-space differences.
                float xNum = currentV3.x - dragBeginV3.x;
                transform.position = new Vector3(transform.position.x + xNum, transform.position.y, transform.position.z);
                curGobj.transform.position = new Vector3(curGobj.transform.position.x + xNum, curGobj.transform.position.y, curGobj.transform.position.z);
                fiexNum = (int)((curGobj.transform.localPosition.x - oldLocalPosition.x) * ShareMethods.exceptNum * 10);
            }
		}
		
		if (arrowNumText != null) {
			arrowNumText.GetComponent<InputField> ().text = fiexNum + " mm";
			// v holds the mouse's screen x and y, so the readout follows the cursor.
			arrowNumText.transform.position=v;
		}
		// Storing the current point makes the next update apply only the movement made since this
		// frame.
		dragBeginV3 = currentV3;
	}
	//拖动箭头的结束
	public void dragArrowEnd(){
		curDragArrowGObj = null;
		beginDragArrow = false;
		//拖动结束恢复拖动轨道
		GlobalObject.camera3D.GetComponent<TBOrbit>().enabled = true;
		GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate=true;
		reflushData ();

		if (arrowNumText != null) {
			// The readout is moved far off-screen instead of being deactivated.
			arrowNumText.transform.position =new Vector3(-1000*1000,0,0);

		}
	}
	//更新拖动后的产品的数据
	private void reflushData(){
		//刷新数据
		if (isRoomPro) {
			// A group passes no FurnitureInfo3D and the whole object to moveEndReflushData, a
			// single product passes the FurnitureInfo3D from its Furniture_XNT child, and a light
			// uses moveEndReflushLightData; each call is skipped when CHouse3D_Drag.current is
			// null.
			if(curGroupProduct!=null){
				//更新群组在拖动之后的数据
				if(curGobj!=null && CHouse3D_Drag.current!=null){
					CHouse3D_Drag.current.moveEndReflushData(null,curGobj.transform,curGobj,true);
				}
			}
			else if (curRoomPro != null) {

				GameObject p3DGObj = ShareMethods.GetSubGameObjectOnAllChildrenBySubName (curGobj, "Furniture_XNT");
				//更新家具在拖动之后的数据
				if(p3DGObj!=null && p3DGObj.GetComponent<FurnitureInfo3D>()!=null && curGobj!=null && CHouse3D_Drag.current!=null){
					FurnitureInfo3D info = p3DGObj.GetComponent<FurnitureInfo3D>();
					CHouse3D_Drag.current.moveEndReflushData( info,curGobj.transform,p3DGObj,true);
				}
			}
		}
		else if(curLightDto!=null){
			//产品在位移之后刷新一下数据
			if(curGobj!=null && CHouse3D_Drag.current!=null){
				CHouse3D_Drag.current.moveEndReflushLightData (curLightDto, curGobj.transform);
			}
		}
	}


    private void FixedUpdate()
    {
        // In 3D mode the gizmo closes once its selection is gone: DrawWallSizeInfo's current
        // object for products, or CHouse3D's selected light for lights.
        if (ShareMethods.is3D&&isOpen)
        {
            if (DrawWallSizeInfo.current.currentObj==null && curRoomPro!=null)
            {
                openOrCloseDragArrow(false, null, null, null,null);
            }
            else if (CHouse3D.cHouse3D.curTapOneSelectLight == null && curLightDto != null)
            {
                openOrCloseDragArrow(false, null, null, null,null);
            }
        }
    }
}
