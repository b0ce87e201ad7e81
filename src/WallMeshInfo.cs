using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 3D墙面、地面、顶面的顶点信息：墙面为四个角点（3 起点底，2 终点底，1 终点顶，0 起点顶）
/// </summary>
public class WallMeshInfo : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();
}
