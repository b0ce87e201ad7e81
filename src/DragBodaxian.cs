/*
 * Lets the user drag a wall segment of a BoDaXian line in the 3D view along one axis. OnPress
 * records the starting hit point in the local space of GlobalObject.lines, tints the object and
 * raises the shared drag flags. Each OnDrag raycasts the mouse and finds the wall's two endpoint
 * DTOs by this object's name. It snaps both endpoints to the cursor's X or Y, chosen by the wall's
 * angle, and refreshes the line. Release refreshes once more with true, clears the flags and
 * restores white.
 */
using UnityEngine;


//Drag, PressAndHold

public class DragBodaxian : MonoBehaviour
{
    public Transform target;
    public Vector3 scale = Vector3.one;

    Vector3 mLastPos = Vector3.zero;

    // The plane defines where the object can be dragged (what surface, used when raycasting)
    Plane referencePlane;
    /// <summary>
    /// Last cursor position in lines-local space, set on press; after each drag step its moved axis
    /// equals the cursor's value on that axis.
    /// </summary>
    Vector3 currentWallVs = new Vector3();

    bool isPressed = false;
    void OnPress(bool pressed)
    {
        // Returning here leaves isPressed, the flags and the tint untouched, so a press while
        // locked never starts a drag.
        if (CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        this.isPressed = pressed;

        if (pressed)
        {
            mLastPos = UICamera.lastHit.point;
            Transform t = UICamera.currentCamera.transform;
            referencePlane = new Plane((t.rotation * Vector3.back), mLastPos);
            target = transform;
            DrawRoomScript.drawRoomScript.isMovePointOrWall = true;
            ShareMethods.isDragWallandPoint = true;

            this.GetComponent<Renderer>().material.color = new Color((float)255 / 255,
                    (float)195 / 255, (float)195 / 255);

            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Only set when the ray hits a collider; on a miss the value from the previous
                // drag is kept.
                currentWallVs = GlobalObject.lines.transform.InverseTransformPoint(hit.point);
            }
        }
        else
        {
            /////创建刷新伯打线
            BoDaXianDto boDaXianDto = this.GetComponent<FurnitureInfo3D>().boDaXianDto;
            if (boDaXianDto != null)
            {
                // Passing true here, unlike the false used on every drag step, marks the refresh
                // done at release.
                DownloadAndCreateAssect.downloadAndCreateAssect.RefulshBoDaXian(boDaXianDto, true);
            }

            DrawRoomScript.drawRoomScript.isMovePointOrWall = false;
            ShareMethods.isDragWallandPoint = false;

            this.GetComponent<Renderer>().material.color = new Color((float)255f / 255, (float)255f / 255, (float)255f / 255);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (CSencesController.Instance.IsLock2Dand3D)
        {
            return;
        }
        Vector3 currentpos;
        currentpos = new Vector3();
        Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            currentpos = GlobalObject.lines.transform.InverseTransformPoint(hit.point);
            DrawRoomScript.drawRoomScript.followMouseGObj.transform.position = hit.point;
        }
        else
        {
            // A miss leaves the walls unchanged for this step.
            return;
        }
        BoDaXianDto boDaXianDto = this.GetComponent<FurnitureInfo3D>().boDaXianDto;
        if (boDaXianDto != null)
        {
            // The wall is looked up by this GameObject's name, so the name must match a wall entry
            // in the DTO.
            BoDaXianWallDto boDaXianWallDto = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianWallDto(name,boDaXianDto);

            BoDaXianPointDto bgBoDaXianPointDto = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointDto(boDaXianWallDto.BeginPointGUID, boDaXianDto);
            BoDaXianPointDto edBoDaXianPointDto = DownloadAndCreateAssect.downloadAndCreateAssect.getBoDaXianPointDto(boDaXianWallDto.EndPointGUID, boDaXianDto);
            if (bgBoDaXianPointDto != null)
            {
                Vector2 firstPoint = new Vector2((float)bgBoDaXianPointDto.X, (float)bgBoDaXianPointDto.Y);
                Vector2 secondPoint = new Vector2((float)edBoDaXianPointDto.X, (float)edBoDaXianPointDto.Y);
                float angle = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine(firstPoint, secondPoint);
                float x1 = 0;
                float y1 = 0;
                // Chooses the axis by angle band: below 45, strictly between 135 and 225, or above
                // 315 moves Y; everything else, including exactly 45, 135, 225 and 315, moves X.
                // For example, an angle of 180 sets both endpoints' Y to the cursor Y, so the wall
                // moves and keeps its direction, while 90 sets their X.
                if (angle < 45 || (angle < (45 * 5) && angle > (45 * 3)) || angle > (45 * 7))
                {
                    y1 = currentpos.y - currentWallVs.y;
                    currentWallVs = new Vector3(currentWallVs.x, currentWallVs.y + y1, currentWallVs.z);
                    bgBoDaXianPointDto.Y = currentpos.y;
                    edBoDaXianPointDto.Y = currentpos.y;
                }
                else
                {
                    x1 = currentpos.x - currentWallVs.x;
                    currentWallVs = new Vector3(currentWallVs.x + x1, currentWallVs.y, currentWallVs.z);
                    bgBoDaXianPointDto.X = currentpos.x;
                    edBoDaXianPointDto.X = currentpos.x;
                }
                DownloadAndCreateAssect.downloadAndCreateAssect.RefulshBoDaXian(boDaXianDto, false);
            }
        }
    }
}
