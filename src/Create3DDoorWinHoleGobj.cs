/*
 * Places a door, window or hole model on its wall in 3D. Set3DDoorWinHoleTransform walks the
 * stored distance from the wall's begin point toward its end point in the plan and converts the
 * result to 3D with exceptNum, with plan y becoming z. It turns the model to the wall's angle. It
 * scales the model by the real size over the original size, times the flip signs from
 * ChangeDoorWin. IsWallOfPoints decides whether the back-wall distance is used.
 */
using UnityEngine;

/// <summary>
/// 把3D门、窗、洞模型放到所在墙上：沿墙离起点 distanceFromStart 处，离地 marginFloor，转到墙的方向，按实际尺寸缩放
/// </summary>
public static class Create3DDoorWinHoleGobj
{
    private static readonly MathD mathD = new MathD();

    /// <param name="obj">门窗洞模型的根物体</param>
    /// <param name="dto">门、窗或洞的数据</param>
    /// <param name="type">1 门，2 窗，3 洞（ProductPointEnum）</param>
    /// <param name="beginPoint">所在墙的起点</param>
    /// <param name="endPoint">所在墙的终点</param>
    /// <param name="proDto">门窗洞的产品</param>
    public static void Set3DDoorWinHoleTransform(GameObject obj, RoomWallDoorWinHoleBasicDto dto, int type, RoomPointDto beginPoint, RoomPointDto endPoint, Products proDto)
    {
        if (obj == null || dto == null || beginPoint == null || endPoint == null)
        {
            return;
        }
        Vector2 bp = new Vector2((float)beginPoint.x, (float)beginPoint.y);
        Vector2 ep = new Vector2((float)endPoint.x, (float)endPoint.y);
        // 门窗洞挂在后墙上时，距离按后墙起点量
        float distance = (float)dto.distanceFromStart;
        // The back-wall distance applies only when the back wall differs from the front wall and
        // is exactly the wall from beginPoint to endPoint.
        if (!string.IsNullOrEmpty(dto.backWallGUID) && dto.backWallGUID != dto.wallGUID && IsWallOfPoints(dto.backWallGUID, beginPoint, endPoint))
        {
            distance = (float)dto.backWallDistanceFromStart;
        }
        // MoveTowards stops at ep, so a distance longer than the wall ends at the wall's end.
        // Example: wall (0,0)-(3000,0) with distance 1200 gives (1200,0) before the division by
        // exceptNum.
        Vector2 pos = Vector2.MoveTowards(bp, ep, distance);
        float angle = mathD.anglefromLine(bp, ep);

        obj.transform.localPosition = new Vector3(pos.x / ShareMethods.exceptNum, (float)dto.marginFloor / ShareMethods.exceptNum, pos.y / ShareMethods.exceptNum);
        obj.transform.localEulerAngles = new Vector3(0, -angle, 0);

        // 缩放 = 实际尺寸 / 模型原始尺寸（长_厚_高）；厚度跟墙，不缩放
        string[] real = string.IsNullOrEmpty(dto.realSize) ? new string[0] : dto.realSize.Split('_');
        string[] origin = string.IsNullOrEmpty(dto.originalSize) ? new string[0] : dto.originalSize.Split('_');
        // When the original size is missing or its length is not positive, the first model's
        // Length, Weight and Height are used as the original triple, in that order.
        if ((origin.Length < 3 || mathD.StringToFloat(origin[0]) <= 0) && proDto != null && proDto.ModelList != null && proDto.ModelList.Count > 0)
        {
            ProductModels model = proDto.ModelList[0];
            origin = new string[] { model.Length.ToString(), model.Weight.ToString(), model.Height.ToString() };
        }
        float scaleX = 1f, scaleY = 1f;
        // Any missing or non-positive part leaves that scale at 1. Example: real 900_240_2100 over
        // original 800_240_2000 gives scaleX 1.125 and scaleY 1.05.
        if (real.Length >= 3 && origin.Length >= 3)
        {
            float ox = mathD.StringToFloat(origin[0]);
            float oy = mathD.StringToFloat(origin[2]);
            if (ox > 0)
            {
                scaleX = mathD.StringToFloat(real[0]) / ox;
            }
            if (oy > 0)
            {
                scaleY = mathD.StringToFloat(real[2]) / oy;
            }
        }
        // Without a ChangeDoorWin instance both flips stay 1; the z scale is only the flip.
        int flipX = 1, flipZ = 1;
        if (ChangeDoorWin.changeDoorWin != null)
        {
            ChangeDoorWin.changeDoorWin.GetFlipStatus(dto.FlipStatus, out flipX, out flipZ);
        }
        obj.transform.localScale = new Vector3(scaleX * flipX, scaleY, flipZ);
    }

    /// <summary>
    /// Matches on GUIDs and direction, so a wall stored from endPoint to beginPoint returns false.
    /// </summary>
    private static bool IsWallOfPoints(string wallGUID, RoomPointDto beginPoint, RoomPointDto endPoint)
    {
        RoomWallDto wall = ShareMethods.GetWallDataByGUID(wallGUID);
        return wall != null && wall.BeginPointGUID == beginPoint.gUID && wall.EndPointGUID == endPoint.gUID;
    }
}
