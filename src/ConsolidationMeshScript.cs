/*
 * Data holder only; borderV3 starts empty and is filled from outside.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 墙体合并网格节点：记录合并前每块网格的顶点，按合并顺序一块一组，云渲染据此输出墙边
/// </summary>
public class ConsolidationMeshScript : MonoBehaviour
{
    public List<List<Vector3>> borderV3 = new List<List<Vector3>>();
}
