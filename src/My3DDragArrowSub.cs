/*
 * Each of the three arrow parts runs this script to turn pointer input into calls on the shared
 * My3DDragArrow. While the gizmo is open in 3D mode, each part rescales itself every frame by
 * camera distance and tracks hover through a raycast or mouse messages. It forwards press, drag
 * and release as dragArrowBegin, dragArrowUpdate and dragArrowEnd. isMouseOver gates each of
 * these, so only the part under the pointer starts a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// 显示方向箭头的3个组成部分，用来感应鼠标事件
public class My3DDragArrowSub : MonoBehaviour
{
    private Material myMaterial;
    private bool isMouseOver;
    private bool isMouseDown;
    /// <summary>
    /// Alpha values are fractions of 255, about 0.2 when idle and 0.59 when hovered.
    /// </summary>
    private float defAlpha = 50f / 255;
    private float mouseOverAlpha = 150f / 255;


    void Start()
    {
        // Reading .material gives this renderer its own material instance, so colour changes
        // affect only this part.
        myMaterial = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        //当箭头打开的时候，才做拖动设置
        if (ShareMethods.shareMethods.my3DDragArrow!=null && ShareMethods.shareMethods.my3DDragArrow.isOpen && ShareMethods.is3D)
        {
            setMyScale();
            if (isMouseDown)
            {
                myMouseDrag();
            }else{
	            //没有按下窗口判断是否进入
	            if (ShareMethods.curDeviceType == MyDeviceType.Windows )
	            {
	                MyCheckMouseEnter();
	            }
	      	}
        }
    }

    // 设置方向箭头的大小（跟随镜头的范围远近改变自己的大小）
    private void setMyScale()
    {
        float myScale = 1;
        if (ShareMethods.shareMethods != null && ShareMethods.shareMethods.my3DDragArrow != null && ShareMethods.shareMethods.my3DDragArrow.isRoomPro ==true)
        {
            // Scale grows with orbit distance down to a floor: products use 2.5 times the distance
            // with a minimum of 4, and lights use 1.5 times with a minimum of 3.5. At distance 2 a
            // product gets 5, and a light gets 3.5 because 3 is raised to the floor.
            myScale = 2.5f * GlobalObject.camera3D.GetComponent<TBOrbit>().IdealDistance;
            if (myScale<4)
            {
                myScale = 4;
            }
        }
        else
        {
            myScale = 1.5f * GlobalObject.camera3D.GetComponent<TBOrbit>().IdealDistance;
            if (myScale < 3.5f)
            {
                myScale = 3.5f;
            }
        }
        if (transform != null)
        {
            transform.localScale = new Vector3(myScale, myScale, myScale);
        }
    }

    // 判断鼠标的射线是否射中了方向箭头，在所有会挡住射线的元素里第一个射中的物体是方向箭头
    private void MyCheckMouseEnter()
    {
        Ray ray = GlobalObject.camera3D.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits;
        if (DrawCeilingPartition.current.isDrawCeilingState)
        {
            // While ceiling drawing is active, only layer 22 is hit, the layer that
            // Model3DLayer.setCeilingPartitions assigns.
            LayerMask layer = 1 << 22;
            hits = Physics.RaycastAll(ray, 10000, layer);
        }
        else
        {
            hits = Physics.RaycastAll(ray, 10000);
        }
        bool isOver = false;
        // The loop stops at the first gizmo part in the hit array, and this part counts as hovered
        // only if that part has its name; hits on anything else are ignored.
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            if (hit.transform.CompareTag("3DDragArrow") && hit.transform.name == gameObject.name)
            {
                isOver = true;
                break;
            }
            else if (hit.transform.CompareTag("3DDragArrow"))
            {
                break;
            }
        }
        setMouseOverColor(isOver);
    }

    //当使用IOS或者Android触摸屏幕时
    void OnFingerDown(FingerDownEvent gesture)
    {
        // On touch devices hover is worked out at the moment of touch, so one tap both highlights
        // a part and starts its drag.
        if (ShareMethods.curDeviceType != MyDeviceType.Windows)
        {
            MyCheckMouseEnter();
        }
        if (isMouseOver)
        {
            myMouseDown();
        }
    }

    void OnFingerUp(FingerUpEvent gesture)
    {
        if (isMouseOver)
        {
            myMouseUp();
		}
    }

    //当鼠标悬浮在3个坐标箭头上的时候设置颜色
    private void setMouseOverColor(bool status)
    {
        // Hover colour is frozen while a drag runs, so the dragged part stays highlighted even if
        // the pointer leaves it.
        if (myMaterial != null && ShareMethods.shareMethods.my3DDragArrow != null && ShareMethods.shareMethods.my3DDragArrow.beginDragArrow == false)
        {
            isMouseOver = status;
            ShareMethods.shareMethods.my3DDragArrow.isOverArrow = status;
            //模型，鼠标经过之后的颜色和默认色
            if (isMouseOver)
            {
                myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, mouseOverAlpha);
            }
            else
            {
                myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, defAlpha);
            }
        }
    }

    private void OnMouseEnter()
    {
        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            setMouseOverColor(true);
        }
    }
    private void OnMouseOver()
    {
        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            setMouseOverColor(true);
        }
    }

    private void OnMouseExit()
    {
        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            setMouseOverColor(false);
        }
    }

	void myMouseDown(){
		if (isMouseOver) {
			if(ShareMethods.curDeviceType==MyDeviceType.Windows){
				// On Windows, only a left-button press with no right or middle button held starts
				// or continues a drag.
				if(Input.GetMouseButton(0)==false||Input.GetMouseButton(1)==true||Input.GetMouseButton(2)==true){
					return;
				}
			}
			isMouseDown=true;
            setMouseOverColor(true);
            ShareMethods.shareMethods.my3DDragArrow.dragArrowBegin(gameObject);
		}
	}
	void myMouseDrag(){
		if (isMouseOver) {
			if(ShareMethods.curDeviceType==MyDeviceType.Windows){
				if(Input.GetMouseButton(0)==false||Input.GetMouseButton(1)==true||Input.GetMouseButton(2)==true){
					return;
				}
			}
            ShareMethods.shareMethods.my3DDragArrow.dragArrowUpdate();
		}
	}
    void myMouseUp()
    {
        if (isMouseOver)
        {
            // dragArrowEnd clears beginDragArrow first, so the following setMouseOverColor call
            // can remove the highlight.
            isMouseDown = false;
            ShareMethods.shareMethods.my3DDragArrow.dragArrowEnd();
            setMouseOverColor(false);
        }
    }
}
