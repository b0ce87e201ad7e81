using System.Collections.Generic;
using UnityEngine;

public partial class ShareMethods : MonoBehaviour
{
    /// <summary>
    /// Drawing provider of the house data (ProviderVersion): ixlavan is the accurate-drawing data.
    /// </summary>
    public enum _ProviderVersion
    {
        ixlavan = 2
    }

    /// <summary>
    /// Upload state of a solution picture; a new picture starts Normal.
    /// </summary>
    public enum _ObjectStatusEnum
    {
        Normal = 0
    }

    /// <summary>
    /// Kind of solution picture (D3ProductScreenshotRelationshipDto.Type); Pic is a screenshot.
    /// </summary>
    public enum _ItemType
    {
        Pic = 0
    }

    //地板贴图默认的高和宽（毫米）
    [HideInInspector]
    public static float tdHeight = 2048f;
    [HideInInspector]
    public static float tdWidth = 2048f;

    /// <summary>
    /// 判断点是否在房间内部（点落在墙线上也算在房间内）
    /// Same lookup as GetLoactionInRoomInside, with the _lantavia test. Null when no room holds vec.
    /// </summary>
    public static string GetLoactionInRoomInside_lantavia(Vector2 vec)
    {
        shareMethods.AddDiagnosisLogStrMessage("GetLoactionInRoomInside_lantavia vec = " + vec, false);
        string _roomName = null;
        foreach (RoomDto _room in currentProgramData.RoomList)
        {
            if (_room == null || _room.DeleteStatus == 1)
            {
                continue;
            }
            if (!TriangleInPolygonOuterOther_lantavia(_room.WallGUIDList, vec))
            {
                _roomName = _room.gUID;
                break;
            }
        }
        return _roomName;
    }

    /// <summary>
    /// True when p1 is outside the room outlined by wallList. A point within 1 unit of one of the
    /// walls, its end points included, counts as inside; otherwise the X and Y guideline rays decide.
    /// </summary>
    public static bool TriangleInPolygonOuterOther_lantavia(List<string> wallList, Vector2 p1)
    {
        shareMethods.AddDiagnosisLogStrMessage("TriangleInPolygonOuterOther_lantavia p1 = " + p1, false);
        foreach (string guid in wallList)
        {
            RoomWallDto tempWallObj = GetWallDataByGUID(guid);
            if (tempWallObj == null || tempWallObj.DeleteStatus == 1)
            {
                continue;
            }
            RoomPointDto gPoint11 = null, gPoint22 = null;
            GetWallBeginAndEndPoint(tempWallObj, out gPoint11, out gPoint22);
            if (gPoint11 == null || gPoint22 == null)
            {
                continue;
            }
            Vector2 a = new Vector2((float)gPoint11.x, (float)gPoint11.y);
            Vector2 ab = new Vector2((float)gPoint22.x, (float)gPoint22.y) - a;
            // Nearest point of the wall segment to p1.
            float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p1 - a, ab) / ab.sqrMagnitude) : 0;
            if (Vector2.Distance(p1, a + ab * t) < 1)
            {
                return false;
            }
        }
        if (GuidelinesRay_X(wallList, p1) || GuidelinesRay_Y(wallList, p1))
        {
            return false;
        }
        return true;
    }
}
