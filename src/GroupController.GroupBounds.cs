using System.Collections.Generic;
using UnityEngine;

public partial class GroupController : MonoBehaviour
{
	//ok:获取一组2D物体的最小点、最大点和中心点（世界坐标）
	/// <summary>
	/// Bounds of 2D objects, given as objects and/or product GUIDs (their 2D objects). Each object
	/// counts with the colliders of itself and its children, or with its position when it has none.
	/// centerPoint is the middle of the bounds, where a group node is placed.
	/// </summary>
	public void getMinAndMaxPointInGroup(List<GameObject> gObjs, List<string> productGUIDs, out Vector2 minPoint, out Vector2 maxPoint, out Vector2 centerPoint)
	{
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("getMinAndMaxPointInGroup");
		List<GameObject> objs = new List<GameObject>();
		if (gObjs != null)
		{
			objs.AddRange(gObjs);
		}
		if (productGUIDs != null)
		{
			foreach (string guid in productGUIDs)
			{
				GameObject product2D = ShareMethods.GetProductGObj(guid);
				if (product2D != null && !objs.Contains(product2D))
				{
					objs.Add(product2D);
				}
			}
		}
		bool hasPoint = false;
		minPoint = Vector2.zero;
		maxPoint = Vector2.zero;
		foreach (GameObject obj in objs)
		{
			if (obj == null)
			{
				continue;
			}
			List<Vector3> corners = new List<Vector3>();
			foreach (BoxCollider box in obj.GetComponentsInChildren<BoxCollider>())
			{
				corners.Add(box.bounds.min);
				corners.Add(box.bounds.max);
			}
			if (corners.Count == 0)
			{
				corners.Add(obj.transform.position);
			}
			foreach (Vector3 p in corners)
			{
				if (!hasPoint)
				{
					minPoint = new Vector2(p.x, p.y);
					maxPoint = minPoint;
					hasPoint = true;
				}
				minPoint = new Vector2(Mathf.Min(minPoint.x, p.x), Mathf.Min(minPoint.y, p.y));
				maxPoint = new Vector2(Mathf.Max(maxPoint.x, p.x), Mathf.Max(maxPoint.y, p.y));
			}
		}
		centerPoint = (minPoint + maxPoint) / 2;
	}
}
