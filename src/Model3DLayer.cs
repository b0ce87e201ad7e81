/*
 * Static helpers that assign fixed Unity layer indices to scene objects. One pair of methods
 * switches a model between layer 23 or 0 and layer 15, optionally across its hierarchy, while the
 * others set a single object to 12, 22 or 20 and leave its children alone. Every method returns
 * silently on a null object.
 */
using UnityEngine;

public class Model3DLayer  {

	public static void setModel3DDefaultLayer(GameObject _3DGObj, bool isMini = true,bool setSub = true ) {
		if (_3DGObj == null) {
			return;
		}
		if (isMini) {
			_3DGObj.gameObject.layer = 23;
		} else {
			_3DGObj.gameObject.layer = 0;
		}
		// With the default argument, GetComponentsInChildren also returns the root but skips
		// inactive children, so those keep their old layer.
		if (setSub && _3DGObj.transform.childCount>0) {
			foreach (Transform item in _3DGObj.GetComponentsInChildren<Transform> ()) {
				if (isMini) {
					item.gameObject.layer = 23;
				} else {
					item.gameObject.layer = 0;
				}
			}
		}
	}

	public static void setModel3DLayerToNotRender(GameObject _3DGObj,bool setSub = true ) {
		if (_3DGObj == null) {
			return;
		}
		_3DGObj.layer = 15;
		if (setSub && _3DGObj.transform.childCount>0) {
			foreach (Transform item in _3DGObj.GetComponentsInChildren<Transform> ()) {
				item.gameObject.layer = 15;
			}
		}
	}
	
	public static void setWall3DLayer(GameObject _3DWallGObj) {
		if (_3DWallGObj == null) {
			return;
		}
		_3DWallGObj.layer = 12;
	}
	public static void setCeilingPartitions(GameObject _3DGObj) {
		if (_3DGObj == null) {
			return;
		}
		_3DGObj.layer = 22;
	}
	
	public static void set2DGObjLayer(GameObject _2DGObj) {
		if (_2DGObj == null) {
			return;
		}
		_2DGObj.layer = 20;
	}
	
	
}
