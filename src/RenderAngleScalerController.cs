/*
 * A circular dial whose integer type picks what it drives: 0 sets the camera's TBOrbit IdealYaw, 1
 * its IdealPitch, 2 the horizontal position of GlobalObject.taiYang around the clicked room, and 3
 * that object's height. Pointer down and drag both go through Drag into setPos, which snaps the
 * pointer to the dial's rim, turns it into an angle, filters it by type, moves Hander and writes
 * the result out. For types 0 and 1, FixedUpdate keeps Hander following the camera while the
 * autoSet flags are on. Drags clear those flags at begin and restore them at end. For types 2 and
 * 3, OnEnable caches the room and its centre, and OnEndDrag writes taiYang's position back into
 * the room's sunDto.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
/// <summary>
/// 相机/灯光角度调节器
/// </summary>
public class RenderAngleScalerController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    /// <summary>
    /// 类型
    /// </summary>
    public int type = 0;

    /// <summary>
    /// Follow-the-camera switches read by FixedUpdate; openAutoSet turns on at most one of them to
    /// match type, and both stay off during a drag and while the component is disabled.
    /// </summary>
    private bool autoSetIdealYaw = false;
    private bool autoSetIdealPitch = false;

    /// <summary>
    /// Cached only in OnEnable and only for types 2 and 3; while it is null, setPos and OnEndDrag
    /// skip every write to taiYang and sunDto.
    /// </summary>
    private RoomDto curRoom;
    private float curRoomMaxRadius;

    public GameObject cameraImage;
    public GameObject fovImage;
    /// <summary>
    /// The Hander
    /// </summary>
    [SerializeField]
    private RectTransform m_Hander;
    public RectTransform Hander { get { return m_Hander; } set { m_Hander = value; } }
    /// <summary>
    /// Circle radius
    /// </summary>
    private float _Radius;
    /// <summary>
    /// The getter derives the radius from the dial's width, so a 100-wide rectTransform gives 50,
    /// and returns 1 when rectTransform is unassigned; it never reads _Radius.
    /// </summary>
    public float Radius { get { if (rectTransform) { return rectTransform.rect.width / 2; } return 1; } set { _Radius = value; } }
    public RectTransform rectTransform;
    public Canvas canvas;

    /// <summary>
    /// Shared by OnDrag and OnPointerDown, so a plain press also jumps the handle to the pressed
    /// point.
    /// </summary>
    public void Drag(PointerEventData eventData)
    {
        setPos(eventData);
    }


    //Records the previous position of hander
    public Vector2 lastPos;

    /// <summary>
    /// Room-plane points in units scaled by ShareMethods.exceptNum; roomCenterV2 is the pivot and
    /// sunDefV2 is the zero-angle arm that type 2 rotates.
    /// </summary>
    Vector2 roomCenterV2 = Vector2.zero;
    Vector2 sunDefV2 = Vector2.zero;
    Vector2 curSunV2 = Vector2.zero;

    void Start()
    {
    }

	/// <summary>
	/// Type 0 resyncs the handle every physics step. Type 1 resyncs only while RenderImagePanel
	/// reports that its Camera3dTBorbit is being dragged, and the null checks skip this when the
	/// panel is absent.
	/// </summary>
	public void FixedUpdate()
	{
        if(type == 0 && autoSetIdealYaw)
        {
            setHanderPositionByIdealYaw();
        }
        else if(type == 1 && autoSetIdealPitch)
        {
            if (UIBaseManger.GetWindow<RenderImagePanel>() != null && UIBaseManger.GetWindow<RenderImagePanel>().Camera3dTBorbit != null && UIBaseManger.GetWindow<RenderImagePanel>().Camera3dTBorbit.onDragCamera)
            {
                setHanderPositionByIdealPitch();
            }
        }
	}

    void OnEnable()
    {
        if(type == 2 || type == 3)
        {
            if (ShareMethods.shareMethods != null)
            {
                curRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

                if (curRoom != null)
                {
                    roomCenterV2 = ShareMethods.GetRoomCenter(curRoom, out curRoomMaxRadius);
                    // Rounds the room radius, divided by exceptNum, up to the next multiple of 15:
                    // 37 gives (2+1)*15 = 45, and an exact 30 also moves up to 45.
                    float nowRadius = ((int)(curRoomMaxRadius / ShareMethods.exceptNum / 15f) + 1) * 15;
                    sunDefV2 = new Vector2(roomCenterV2.x + nowRadius * ShareMethods.exceptNum, roomCenterV2.y);
                    curSunV2 = new Vector2(GlobalObject.taiYang.transform.localPosition.x * ShareMethods.exceptNum, GlobalObject.taiYang.transform.localPosition.z * ShareMethods.exceptNum);
                }
            }
        }

        // Enables auto-follow first, then places the handle from the saved sunDto. Type 1 also
        // gets an immediate pitch sync, because FixedUpdate syncs pitch only during a camera drag.
        openAutoSet();
        setHanderPositionBySun();
        if (type == 1)
        {
            setHanderPositionByIdealPitch();
        }
    }

    void OnDisable()
    {
        closeAutoSet();
    }

    private void openAutoSet()
    {
        if (type == 0)
        {
            autoSetIdealYaw = true;
            autoSetIdealPitch = false;
        }
        else if (type == 1)
        {
            autoSetIdealYaw = false;
            autoSetIdealPitch = true;
        }
    }

    private void closeAutoSet()
    {
        autoSetIdealYaw = false;
        autoSetIdealPitch = false;
    }

    /// <summary>
    /// Stops auto-follow so FixedUpdate cannot snap the handle back mid-drag, and turns off
    /// TBOrbit.smoothMotion until OnEndDrag turns it back on.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        closeAutoSet();
        GlobalObject.camera3D.GetComponent<TBOrbit>().smoothMotion = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Drag(eventData);     
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GlobalObject.camera3D.GetComponent<TBOrbit>().smoothMotion = true;
        openAutoSet();
        // The room's sunDto is updated only once the drag ends, not on every drag event.
        if (type == 2 || type == 3)
        {
            if (curRoom != null && curRoom.sunDto != null)
            {
                // Stores x and z as an "x_z" string scaled by exceptNum, which is the format
                // setHanderPositionBySun splits on '_'. The height is also multiplied by
                // furnitureScale, undoing the division in setPos.
                curRoom.sunDto.coordinate = (GlobalObject.taiYang.transform.localPosition.x * ShareMethods.exceptNum) + "_" + (GlobalObject.taiYang.transform.localPosition.z * ShareMethods.exceptNum);
                curRoom.sunDto.marginFloor = GlobalObject.taiYang.transform.localPosition.y * ShareMethods.exceptNum * ShareMethods.furnitureScale;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Drag(eventData);
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="eventData"></param>
    public void setPos(PointerEventData eventData)
    {
        // Projects the pointer onto the dial's rim, derives an integer angle with anglefromLine
        // and applies it according to type; a rejected angle returns before Hander or lastPos
        // change.
        if (Hander)
        {
            Vector2 vector;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, canvas.worldCamera, out vector);

            // Normalising and then scaling by Radius keeps the handle on the rim at any pointer
            // distance; a pointer exactly at the centre normalises to zero and puts the handle on
            // the centre.
            Vector2 dir = (vector - rectTransform.anchoredPosition).normalized;

            vector = rectTransform.anchoredPosition + Vector2.Scale(dir, new Vector2(Radius, Radius));

            int ag = (int)DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(rectTransform.localPosition, vector);


            // Type 1 accepts only angles of 180 and above, and type 3 only 275 to 365 inclusive,
            // in whatever degree convention anglefromLine returns.
            if (type == 1 && ag < 180)//俯仰角
            {
                return;
            }
            if (type == 3)//太阳高度
            {
                if (ag < 275 || ag > 365)
                {
                    return;
                }
            }

            Hander.anchoredPosition = vector;
            this.lastPos = vector;

            if (type == 0)//朝向
            {
                // An angle of 300 gives IdealYaw -30.
                GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw = 270 - ag;
                setUIAngleAndFovByIdealYaw();
            }
            else if (type == 1)
            {
                // An angle of 300 gives pitch 30; false skips repositioning Hander, which was
                // already placed above.
                setHanderPositionByIdealPitchAngle(ag - 270, false);
            }
            else if (type == 2)//阳光方向
            {
                if(curRoom != null && curRoom.sunDto != null)
                {
                    // Rotates the default arm about the room centre by ag + 180 and converts back
                    // by dividing by exceptNum. The height comes from the stored marginFloor, and
                    // sunDto itself is left for OnEndDrag.
                    Vector2 pointSun = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(roomCenterV2, sunDefV2, ag + 180);
                    GlobalObject.taiYang.transform.localPosition = new Vector3(pointSun.x / ShareMethods.exceptNum, (float)curRoom.sunDto.marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale, pointSun.y / ShareMethods.exceptNum);
                    UIBaseManger.GetWindow<RenderImagePanel>().CameraCtrl.Sun.localPosition = Hander.localPosition;
                }
            }
            else if(type == 3)
            {
                // Rotates a point 15 * exceptNum right of the centre about the z axis by 360 - ag
                // and keeps only its y, so the height is 15 * sin(360 - ag). An angle of 320 gives
                // about 9.64, and 365 gives about -1.31.
                Vector3 pointSun = RotateRound(new Vector3(roomCenterV2.x + 15f * ShareMethods.exceptNum, 0, roomCenterV2.y), new Vector3(roomCenterV2.x, 0, roomCenterV2.y), Vector3.forward, 360 - ag);
                GlobalObject.taiYang.transform.localPosition = new Vector3(GlobalObject.taiYang.transform.localPosition.x, pointSun.y / ShareMethods.exceptNum, GlobalObject.taiYang.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Rotates position's offset from center by angle degrees about axis, then adds center back.
    /// </summary>
    private Vector3 RotateRound(Vector3 position, Vector3 center, Vector3 axis, float angle)
    {
        var point =  Quaternion.AngleAxis(angle, axis) * (position- center); //旋转后的点

        Vector3 pos = center + point;


        return pos;
    }

    /// <summary>
    /// 根据朝向，更改控制点位置
    /// </summary>
    public void setHanderPositionByIdealYaw()
    {
        // Places the handle from 360 - IdealYaw, truncated to int, then updates the rotations.
        // Nothing happens if the camera, its TBOrbit or Hander is missing.
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null && Hander!=null)
        {
            int nowAngle = (int)(360 - GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw);
            Vector2 point = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(new Vector3(-0.4f,0), new Vector2(-1.2f, 50), nowAngle);
            Hander.localPosition = point;

            setUIAngleAndFovByIdealYaw();
        }
    }

    /// <summary>
    /// 根据朝向更改UI角度和Fov显示
    /// </summary>
    private void setUIAngleAndFovByIdealYaw()
    {
        // Rotates Hander and cameraImage to 360 - IdealYaw, turns fovImage by a further half of
        // the slider's field of view, and fills it to fov/360. A value of 60 adds 30 and fills
        // 0.1667; an odd value loses half a degree to integer division.
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null && Hander != null)
        {
            int nowAngle = (int)(360 - GlobalObject.camera3D.GetComponent<TBOrbit>().IdealYaw);
            Hander.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, nowAngle));

            int angleFov = (int)UIBaseManger.GetWindow<RenderImagePanel>().CameraFovSlider.value;

            if (cameraImage != null)
            {
                cameraImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, nowAngle));
            }
            if (fovImage != null)
            {
                fovImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, nowAngle + angleFov / 2));
                fovImage.GetComponent<Image>().fillAmount = angleFov / 360f;
            }
        }
    }

    /// <summary>
    /// 根据输入的角度更改控制点位置
    /// </summary>
    /// <param name="angle"></param>
    public void setHanderPositionByIdealPitchAngle(int angle, bool isInput = true)
    {
        // Writes angle to IdealPitch, then moves Hander only when isInput is true; setPos passes
        // false because it has already placed the handle.
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null && Hander != null)
        {
            GlobalObject.camera3D.GetComponent<TBOrbit>().IdealPitch = angle;

            if (isInput)
            {
                Vector2 point = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(new Vector3(0, 0), new Vector2(0, 49.8f), GlobalObject.camera3D.GetComponent<TBOrbit>().IdealPitch - 360);

                Hander.localPosition = point;
            }
            setUIAngleAndFovByIdealPitch();
        }
    }

    /// <summary>
    /// 根据俯仰角更改控制点位置
    /// </summary>
    private void setHanderPositionByIdealPitch()
    {
        // Reads the current IdealPitch rather than writing it, so FixedUpdate and OnEnable can
        // follow pitch set during a camera drag.
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null && Hander != null)
        {
            Vector2 point = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(new Vector3(0, 0), new Vector2(0, 49.8f), GlobalObject.camera3D.GetComponent<TBOrbit>().IdealPitch-360);
            Hander.localPosition = point;

            setUIAngleAndFovByIdealPitch();
        }
    }

    /// <summary>
    /// 根据俯仰角度设置UI角度和Fov
    /// </summary>
    private void setUIAngleAndFovByIdealPitch()
    {
        // Works like the yaw version, but uses IdealPitch directly as the angle and also writes it
        // into CameraAngleInput.
        if (GlobalObject.camera3D != null && GlobalObject.camera3D.GetComponent<TBOrbit>() != null && Hander != null)
        {
            int angle = (int)GlobalObject.camera3D.GetComponent<TBOrbit>().IdealPitch;
            Hander.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));

            int angleFov = (int)UIBaseManger.GetWindow<RenderImagePanel>().CameraFovSlider.value;
            if (cameraImage != null)
            {
                cameraImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
            }
            if (fovImage != null)
            {
                fovImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle+angleFov / 2));
                fovImage.GetComponent<Image>().fillAmount = angleFov / 360f;
            }
            UIBaseManger.GetWindow<RenderImagePanel>().CameraAngleInput.text = angle.ToString();
        }
    }

    /// <summary>
    /// 根据太阳参数设置锚点位置
    /// </summary>
    public void setHanderPositionBySun()
    {
        // Rebuilds the handle from the saved sunDto of the currently clicked room, independently
        // of curRoom. It returns without change when there is no coordinate or fewer than two
        // '_'-separated parts, and a part that isn't a number makes float.Parse throw.
        if (ShareMethods.shareMethods == null)
        {
            return;
        }

        RoomDto curRo = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);

        if (curRo != null && curRo.sunDto != null && !string.IsNullOrEmpty(curRo.sunDto.coordinate))
        {
            if(curRo.sunDto.coordinate.Split('_').Length < 2)
            {
                return;
            }

            float curMaxRo = 0;
            Vector2 roomCenter = ShareMethods.GetRoomCenter(curRo, out curMaxRo);

            float lx = float.Parse(curRo.sunDto.coordinate.Split('_')[0]);
            float lz = float.Parse(curRo.sunDto.coordinate.Split('_')[1]);

            if (type == 2)
            {
                // The angle of the saved point, seen from the room centre, positions the handle
                // directly.
                int nowAngle = (int)DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(roomCenter,new Vector2(lx,lz));
                Vector2 point = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(new Vector3(0, 0), new Vector2(-92.2f, 0), nowAngle);
                Hander.localPosition = point;

                if (UIBaseManger.GetWindow<RenderImagePanel>() != null && UIBaseManger.GetWindow<RenderImagePanel>().CameraCtrl != null && UIBaseManger.GetWindow<RenderImagePanel>().CameraCtrl.Sun != null)
                {
                    UIBaseManger.GetWindow<RenderImagePanel>().CameraCtrl.Sun.localPosition = Hander.localPosition;
                }
            }
            else if(type == 3)
            {
                // The height is mapped to a 0–1 fraction of the 15-unit orbit.
                float upPower = (float)curRo.sunDto.marginFloor / ShareMethods.exceptNum / ShareMethods.furnitureScale / 15f;
                // Both components scale with Radius, so only upPower sets the angle: 0.5 gives
                // (-R/2, R/2), a diagonal, whatever the dial's width, and 0 points straight along
                // -x.
                Vector2 curPVec = new Vector2(-(Radius * (1 - upPower)), Radius * upPower);
                int nowAngle = (int)DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(new Vector3(0, 0), curPVec);
                curPVec = DrawRoomScript.drawRoomScript.shareMathD.GetPointByAngle(new Vector2(0, 0), new Vector2(-188.29f, 0), nowAngle);
                Hander.localPosition = curPVec;
            }
        }
    }
}
