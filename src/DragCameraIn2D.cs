/*
 * Drags a 2D NGUI marker that sets where the 3D camera is placed. Press saves the marker's
 * position, builds a drag plane facing the UI camera, and prepares the TBOrbit camera with zeroed
 * yaw, pitch and distance and no smoothing. Each drag moves the marker across that plane, clamped
 * so it stays on screen. Release checks the spot against the current room, then copies the
 * marker's position into targetObj, divided by exceptNum. Start must run first to cache TBOrbit.
 */
using UnityEngine;


//Drag, PressAndHold

public class DragCameraIn2D : MonoBehaviour
{
    public Transform target;
    public Vector3 scale = Vector3.one;

    Vector3 mLastPos = Vector3.zero;

    // The plane defines where the object can be dragged (what surface, used when raycasting)
    Plane referencePlane;
    public GameObject mainCamera;
    public GameObject targetObj;
    TBOrbit cTBOrbit = null;
    Vector3 oldPoint = new Vector3();
    Vector2 oldPos;
    CHouse2D cHouse2D;
    bool have3DGObj = false;
    void Start()
    {
        cHouse2D = GameObject.Find("HouseAnchor").GetComponent<CHouse2D>();
        cTBOrbit = mainCamera.GetComponent<TBOrbit>();
    }
    void OnPress(bool pressed)
    {
        if (CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        if (pressed)
        {
            // Kept so release can restore the marker when the room check rejects the drop.
            oldPos = new Vector2(transform.localPosition.x, transform.localPosition.y);
            mLastPos = UICamera.lastHit.point;
            Transform t = UICamera.currentCamera.transform;
            // The plane passes through the press point and faces the camera; OnDrag raycasts onto
            // it and measures motion from mLastPos.
            referencePlane = new Plane((t.rotation * Vector3.back), mLastPos);
            target = transform;
            if (!mainCamera.activeSelf)
            {
                mainCamera.SetActive(true);
            }
            cTBOrbit.enabled = true;
            mainCamera.GetComponent<TBOrbit>().idealYaw = 0;
            mainCamera.GetComponent<TBOrbit>().idealPitch = 0;
            mainCamera.GetComponent<TBOrbit>().idealDistance = 0;
            mainCamera.GetComponent<TBOrbit>().smoothMotion = false;
            DrawRoomScript.drawRoomScript.isDragCameraLocation = true;
        }
        else
        {
            RoomDto roomDtoData = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
            if (roomDtoData != null)
            {


                // When this check returns true, a toast is shown and the marker snaps back to
                // oldPos, keeping only its current z.
                bool isin = ShareMethods.TriangleInPolygonOuterOther(roomDtoData.WallGUIDList, new Vector2(transform.localPosition.x, transform.localPosition.y));

                if (isin)
                {
                    CSencesController.Instance.fnNewAlertCommonToast3DToIOS("只能放在房间内",0);
                    transform.localPosition = new Vector3(oldPos.x, oldPos.y, transform.localPosition.z);
                }
            }


            // With more than one touch, release returns here, so targetObj is not moved and
            // isDragCameraLocation is not cleared.
            if (FingerGestures.Touches.Count > 1)
            {
                return;
            }
            if (!mainCamera.activeSelf)
            {
                mainCamera.SetActive(true);
            }
            cTBOrbit.enabled = true;
            // Maps marker x to targetObj x and marker y to targetObj z, both divided by exceptNum,
            // and keeps targetObj's own y; e.g. with exceptNum 100, a marker at (250, -80) gives x
            // 2.5 and z -0.8.
            targetObj.transform.localPosition = new Vector3(transform.localPosition.x / ShareMethods.exceptNum, targetObj.transform.localPosition.y, transform.localPosition.y / ShareMethods.exceptNum);
            DrawRoomScript.drawRoomScript.isDragCameraLocation = false;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        if (FingerGestures.Touches.Count > 1)
        {
            return;
        }
        Ray ray = UICamera.currentCamera.ScreenPointToRay((Vector3)UICamera.currentTouch.pos);
        float dist = 0f;
        if (referencePlane.Raycast(ray, out dist))
        {
            Vector3 currentPos = ray.GetPoint(dist);
            Vector3 offset = currentPos - mLastPos;
            mLastPos = currentPos;

            // Scaling is applied in the target's local axes, so a scale of (1,0,1) would drop
            // movement along local y.
            if (offset.x != 0f || offset.y != 0f)
            {
                offset = target.InverseTransformDirection(offset);
                offset.Scale(scale);
                offset = target.TransformDirection(offset);
            }
            Vector3 tempPos = target.position;
            tempPos += offset;
            Camera uiCamera = UICamera.currentCamera;

            // The bounds size gives the widget's extent; corners around its current position are
            // projected to screen pixels to get its on-screen width and height.
            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(target);
            //左下角
            Vector3 leftBottomP = new Vector3(target.position.x - b.size.x / 2, target.position.y - b.size.y / 2, 0f);
            Vector3 p2 = uiCamera.WorldToScreenPoint(leftBottomP);
            //右上角
            Vector3 rightTopP = new Vector3(target.position.x + b.size.x / 2, target.position.y + b.size.y / 2, 0f);
            Vector3 p3 = uiCamera.WorldToScreenPoint(rightTopP);

            float p2_p3_x = p3.x - p2.x;
            float p2_p3_y = p3.y - p2.y;
            // Half the on-screen size is the margin on each side; e.g. a widget 100 by 60 pixels
            // on a 1920 by 1080 screen keeps its center within x 50..1870 and y 30..1050, so it
            // never leaves the screen.
            Vector3 minVPoint = new Vector3(p2_p3_x / 2, p2_p3_y / 2, 0);
            Vector3 maxVPoint = new Vector3(Screen.width - p2_p3_x / 2, Screen.height - p2_p3_y / 2, 0);

            Vector3 pos = uiCamera.WorldToScreenPoint(tempPos);
            pos.x = Mathf.Clamp(pos.x, minVPoint.x, maxVPoint.x);
            pos.y = Mathf.Clamp(pos.y, minVPoint.y, maxVPoint.y);

            // Only x and y are clamped; the depth from WorldToScreenPoint is kept, so
            // ScreenToWorldPoint returns a point at the same depth.
            target.position = uiCamera.ScreenToWorldPoint(pos);
            DrawLineTo2D.current.fnSetCurrenXNT(target.gameObject);
        }
    }
}
