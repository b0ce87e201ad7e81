/*
 * Converts the windows and door holes on one wall into CloudRenderProductDto entries for a cloud
 * render request, reading each item's size, scale, position and rotation from its scene object.
 * Each object is briefly detached from its parent so that its local transform values are
 * world-space values. The object is then reattached with its saved scale. The window pass also
 * handles L-shaped (PlainDoubleHungWindow) windows: it uses wall midpoints and a computed outer
 * point, then makes a second pass over double-face attachments on the previous wall. Both passes
 * share the addedRenderDoorWinHole collection, so a GUID that has already been emitted has its
 * hole model hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using System.Linq;

/// <summary>
/// 整个房子3d属性
/// </summary>
public partial class CHouse3D : MonoBehaviour {

	#region 窗户属性
	/// <summary>
	/// 取出窗户集合
	/// </summary>
	private void  GetWallWindowList(RoomWallDto _roomWall, List<CloudRenderProductDto> wallWindowList, RoomDto _room)
	{
		// Appends one DTO per live window on the wall to wallWindowList, then more DTOs for
		// L-shaped windows attached to the previous wall. A null wall or room returns early and
		// adds nothing.
		if (_roomWall == null || _room == null) {
			return;
		}
		ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList start");
		// Builds the room outline by dividing each stored point by exceptNum. Points whose GUID no
		// longer resolves are skipped, so the outline can have fewer corners than PointGUIDList.
		// It is used only by the side test that picks WaiJingCoordinate.
		List<Vector2> pointsList = new List<Vector2> ();
		foreach (string _pointGuid in _room.PointGUIDList) {
			RoomPointDto _point = ShareMethods.GetPointDataByGUID (_pointGuid);
			if (_point == null) {
				continue;
			}
			Vector2 _pos = new Vector2 ((float)_point.x / exceptNum, (float)_point.y / exceptNum);
			pointsList.Add (_pos);
		}
		ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1");
		foreach (RoomWallWindowDto _win in _roomWall.WallWindowList)
		{

			if (_win == null || _win.DeleteStatus == 1) {
				continue;
			}

			// A window with no product object is skipped entirely. This holds even for L-shaped
			// and default windows, whose data is then read from a differently suffixed object
			// found by name.
			GameObject _gObj = ShareMethods.GetProduct3DGObj (_win.gUID);
			if (_gObj == null) {
				continue;
			}
			ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 a");

			GameObject _parentObj = null;
			Vector3 oldSacle = Vector3.zero;
			// L-shaped windows read the _3D3 object and default windows the _3D object. If that
			// name is not found, _gObj becomes null and the window adds no DTO.
			if (_win.CurWinType == AttachmentType.PlainDoubleHungWindow) {
				_gObj = GameObject.Find (_win.gUID + "_3D3");
			} else if (_win.isGaiaDefault) {
				_gObj = GameObject.Find(_win.gUID + "_3D");
			}

			// Detaching makes localPosition, localRotation and localScale report world values, and
			// those are what the DTO receives. Unity adjusts localScale on detach to keep the
			// world scale, so the earlier scale is kept in oldSacle and written back on reattach.
			if (_gObj != null && _gObj.transform.parent != null) {
				_parentObj = _gObj.transform.parent.gameObject;
				oldSacle = _gObj.transform.localScale;
				_gObj.transform.parent = null;
			}

			CloudRenderProductDto _dto = new CloudRenderProductDto ();
			_dto.gUID = _win.gUID;
			_dto.hideDoorWinHoleModel = 0;
			// The hole model is marked hidden when the parent's Y scale is below 0.9, or in
			// HomeMode when the object is inactive.
			if (_parentObj != null) {
				if (_parentObj.transform.localScale.y < 0.9f) {
					_dto.hideDoorWinHoleModel = 1;
				}
			}
			if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && _gObj!=null && !_gObj.activeSelf) {
				_dto.hideDoorWinHoleModel = 1;
			}

			_dto.isMiniVersion = _win.isMiniVersion;

			if (!_win.isGaiaDefault) {
				// For non-default windows doorProductID must parse as a long. A non-numeric value
				// throws out of this method.
				_dto.ProductID = long.Parse (_win.doorProductID);
			} else {
				_dto.ProductID = 0;
			}
			// originalSize is read as three underscore-separated parts, each reduced by 2. For
			// example, "1502_242_1802" gives Length 1500, Width 240 and Height 1800. Fewer than
			// three parts throws.
			if (!string.IsNullOrEmpty (_win.originalSize)) {

				_dto.Length = double.Parse (_win.originalSize.Split ('_') [0]) - 2;
				_dto.Width = double.Parse (_win.originalSize.Split ('_') [1]) - 2;
				_dto.Height = double.Parse (_win.originalSize.Split ('_') [2]) - 2;
			}

			ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 c");

			if (_gObj != null) {
				_dto.Scale = new CloudRenderScale ();
				_dto.Scale.X = _gObj.transform.localScale.x;
				// Scale Y comes from the scale saved before detaching when a parent existed, not from
				// the detached transform.
				_dto.Scale.Y = _parentObj != null ? oldSacle.y : _gObj.transform.localScale.y;
				_dto.Scale.Z = _gObj.transform.localScale.z;

				_dto.Coordinate = new CloudRenderPointDto ();
				ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 d _win.CurWinType  = " + _win.CurWinType);

				// For an L-shaped window, Coordinate X/Z is the midpoint of the wall's two end
				// points divided by exceptNum, and Y is the object's height. If either end point
				// is missing, Coordinate keeps its defaults. An unknown or deleted wall skips the
				// window without adding a DTO.
				if (_win.CurWinType == AttachmentType.PlainDoubleHungWindow) {
					_dto.Scale.X = _gObj.transform.localScale.x;
					RoomWallDto wallData = ShareMethods.GetWallDataByGUID (_win.wallGUID);
					if (wallData == null || wallData.DeleteStatus == 1) {
						continue;
					}
					RoomPointDto firstPoint = null;
					RoomPointDto secondPoint = null;
					ShareMethods.GetWallBeginAndEndPoint (wallData, out firstPoint, out secondPoint);

					if (firstPoint != null && secondPoint != null) {
						Vector2 a = new Vector2 ((float)firstPoint.x, (float)firstPoint.y);
						Vector2 b = new Vector2 ((float)secondPoint.x, (float)secondPoint.y);
						float distance = Vector2.Distance (a, b);
						// Moving from a toward b by half their distance gives the midpoint. For
						// example, a=(0,0) and b=(400,0) give (200,0).
						Vector2 mid = Vector2.MoveTowards (a, b, distance / 2);

						_dto.Coordinate.X = (double)mid.x / ShareMethods.exceptNum;
						_dto.Coordinate.Y = _gObj.transform.localPosition.y;
						_dto.Coordinate.Z = (double)mid.y / ShareMethods.exceptNum;
					}

					// LwinType 2 marks this entry, while the second pass below uses 1.
					// LWinOtherWidth is ten times the attachment's B-specification width, and is
					// set only when the attachment is found.
					_dto.LwinType = 2;
					DoubleFaceAttachment df = AccurateDrawShareMathods.current.GetDoubleFaceAttachmentByGUID (_win.gUID);
					if (df != null) {
						_dto.LWinOtherWidth = df.LWinBSpecification.Width * 10;
					}

					// The _3D2 object, when present, supplies LWinIncludedAngleScale.
					GameObject _angleObj = GameObject.Find (_win.gUID + "_3D2");
					if (_angleObj != null) {
						_dto.LWinIncludedAngleScale = new CloudRenderScale ();
						_dto.LWinIncludedAngleScale.X = _angleObj.transform.localScale.x;
						_dto.LWinIncludedAngleScale.Y = _angleObj.transform.localScale.y;
						_dto.LWinIncludedAngleScale.Z = _angleObj.transform.localScale.z;
					}

					// AddLWinCoordinate is the object's own world position. The end-point lookup
					// only decides whether it is set.
					RoomPointDto endPoint = ShareMethods.GetPointDataByGUID (wallData.EndPointGUID);
					if (endPoint != null) {
						_dto.AddLWinCoordinate = new CloudRenderPointDto ();
						_dto.AddLWinCoordinate.X = _gObj.transform.localPosition.x;
						_dto.AddLWinCoordinate.Y = _gObj.transform.localPosition.y;
						_dto.AddLWinCoordinate.Z = _gObj.transform.localPosition.z;
					}
				}
                else {
					_dto.LwinType = 0;
					_dto.Coordinate.X = _gObj.transform.localPosition.x;
					_dto.Coordinate.Y = _gObj.transform.localPosition.y;
					_dto.Coordinate.Z = _gObj.transform.localPosition.z;
				}

				ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 e");

				// Each part of realSize is divided by 1000. For example, "1200_240" gives
				// zuoYouAnSizeZ 1.2 and Y_Z 0.24. A realSize with no second part throws.
				string[] realSizeString = _win.realSize.Split ('_');
				float Y_Z = float.Parse (realSizeString [1]) / 1000;
				float zuoYouAnSizeZ = float.Parse (realSizeString [0]) / 1000;

				_dto.WaiJingCoordinate = new CloudRenderPointDto ();

				// When the catalogue product is found, it overrides isMiniVersion. Its sort also
				// picks the probe distance below.
				Products currentProduct = CSencesController.Instance.fnGetProducts (_win.doorProductID, null, null);
				if (currentProduct != null && currentProduct.isMiniVersion != _dto.isMiniVersion) {
					_dto.isMiniVersion = currentProduct.isMiniVersion;
				}
				ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 f  ShareMethods.currentProgramData.ProviderVersion = " + ShareMethods.currentProgramData.ProviderVersion);
				// Each branch probes two points on the object's local forward axis: posAdd in
				// front and redPosAdd behind, at equal distance. Every Translate pair cancels out,
				// so the object ends where it started. WaiJingCoordinate takes posAdd when
				// isInPolygonOuterByVecs returns true for it against the outline, and redPosAdd
				// otherwise. Products of sort defultYangTai probe at the full Y_Z.
				if (currentProduct != null && currentProduct.proSort == ProduceSortList.defultYangTai) {
					_gObj.transform.Translate (Vector3.forward * Y_Z);
					Vector3 posAdd = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);
					_gObj.transform.Translate (Vector3.forward * -Y_Z);
					_gObj.transform.Translate (Vector3.forward * -Y_Z);
					Vector3 redPosAdd = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);
					_gObj.transform.Translate (Vector3.forward * Y_Z);
					if (!ShareMethods.isInPolygonOuterByVecs (pointsList, new Vector2 (posAdd.x, posAdd.z))) {
						_dto.WaiJingCoordinate.X = redPosAdd.x;
						_dto.WaiJingCoordinate.Y = redPosAdd.y;
						_dto.WaiJingCoordinate.Z = redPosAdd.z;
					} else {
						_dto.WaiJingCoordinate.X = posAdd.x;
						_dto.WaiJingCoordinate.Y = posAdd.y;
						_dto.WaiJingCoordinate.Z = posAdd.z;
					}
				} else if (ShareMethods.currentProgramData.ProviderVersion == 1) {
					_gObj.transform.Translate (Vector3.forward * (Y_Z / 2f));
					Vector3 posAdd = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);
					_gObj.transform.Translate (Vector3.forward * (-Y_Z / 2f));
					_gObj.transform.Translate (Vector3.forward * (-Y_Z / 2f));
					Vector3 redPosAdd = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);
					_gObj.transform.Translate (Vector3.forward * (Y_Z / 2f));
					if (!ShareMethods.isInPolygonOuterByVecs (pointsList, new Vector2 (posAdd.x, posAdd.z))) {
						_dto.WaiJingCoordinate.X = redPosAdd.x;
						_dto.WaiJingCoordinate.Y = redPosAdd.y;
						_dto.WaiJingCoordinate.Z = redPosAdd.z;
					} else {
						_dto.WaiJingCoordinate.X = posAdd.x;
						_dto.WaiJingCoordinate.Y = posAdd.y;
						_dto.WaiJingCoordinate.Z = posAdd.z;
					}
				} else {
					_gObj.transform.Translate (Vector3.forward * Y_Z);
					Vector3 posAdd = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);
					_gObj.transform.Translate (Vector3.forward * -Y_Z);
					_gObj.transform.Translate (Vector3.forward * -Y_Z);
					Vector3 redPosAdd = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);
					_gObj.transform.Translate (Vector3.forward * Y_Z);
					if (!ShareMethods.isInPolygonOuterByVecs (pointsList, new Vector2 (posAdd.x, posAdd.z))) {
						_dto.WaiJingCoordinate.X = redPosAdd.x;
						_dto.WaiJingCoordinate.Y = redPosAdd.y;
						_dto.WaiJingCoordinate.Z = redPosAdd.z;
					} else {
						_dto.WaiJingCoordinate.X = posAdd.x;
						_dto.WaiJingCoordinate.Y = posAdd.y;
						_dto.WaiJingCoordinate.Z = posAdd.z;
					}

					// In this branch, L-shaped windows override the side test. The object is moved
					// right by half of zuoYouAnSizeZ and back by Y_Z plus 0.02, that position is
					// recorded, and the opposite moves return it. For example, 1.2 and 0.24 give a
					// point 0.6 right and 0.26 behind.
					if (_win.CurWinType == AttachmentType.PlainDoubleHungWindow) {
						_gObj.transform.Translate (Vector3.left * -(zuoYouAnSizeZ / 2f));
						_gObj.transform.Translate (Vector3.forward * (-Y_Z - 0.02f));
						Vector3 redPosAdd3 = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);
						_dto.WaiJingCoordinate.X = redPosAdd3.x;
						_dto.WaiJingCoordinate.Y = redPosAdd3.y;
						_dto.WaiJingCoordinate.Z = redPosAdd3.z;
						_gObj.transform.Translate (Vector3.left * (zuoYouAnSizeZ / 2f));
						_gObj.transform.Translate (Vector3.forward * (Y_Z + 0.02f));
					}
				}

				ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 g _win.CurWinType = " + _win.CurWinType);
				_dto.RotateAngle = new CloudRenderRotateAngle ();
				_dto.RotateAngle.X = _gObj.transform.localRotation.eulerAngles.x;
				_dto.RotateAngle.Y = _gObj.transform.localRotation.eulerAngles.y;
				_dto.RotateAngle.Z = _gObj.transform.localRotation.eulerAngles.z;
				// L-shaped windows replace the object's Y rotation. They take the wall returned by
				// GetEndPointWall on this wall's ending point, and use the angle of its
				// start-to-end line plus 180.
				if (_win.CurWinType == AttachmentType.PlainDoubleHungWindow) {
					GaiaWall wall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID (_roomWall.gUID);

					GaiaPoint wallEndPoint = wall.EndingPoint;

					Vector2 _gaiaPointStart = new Vector2 (wallEndPoint.GetEndPointWall ().StartingPoint.ToVector3 ().x, wallEndPoint.GetEndPointWall ().StartingPoint.ToVector3 ().z);
					Vector2 _gaiaPointEnd = new Vector2 (wallEndPoint.GetEndPointWall ().EndingPoint.ToVector3 ().x, wallEndPoint.GetEndPointWall ().EndingPoint.ToVector3 ().z);
					float angle_1 = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine (_gaiaPointStart, _gaiaPointEnd);

					angle_1 += 180.0f;
					_dto.RotateAngle.Y = angle_1;
				}

				// Default models send TextureID 0, isDefModel 1 and a defModelType per shape: 2
				// plain, 5 round, 3 triangle. For those shapes Y is reset to the object's own
				// angle. None of those types are L-shaped, so this never undoes the override
				// above.
				if (_win.isGaiaDefault) {
					_dto.TextureID = 0;
					_dto.isDefModel = 1;
					if (_win.CurWinType == AttachmentType.PlainWindow) {
						_dto.defModelType = 2;
						_dto.RotateAngle.Y = _gObj.transform.localRotation.eulerAngles.y;
					}else if (_win.CurWinType == AttachmentType.PlainRoundWindow) {
						_dto.defModelType = 5;
						_dto.RotateAngle.Y = _gObj.transform.localRotation.eulerAngles.y;
					}else if (_win.CurWinType == AttachmentType.PlainTriangleWindow) {
						_dto.defModelType = 3;
						_dto.RotateAngle.Y = _gObj.transform.localRotation.eulerAngles.y;
					}
				} else {
					_dto.TextureID = CSencesController.Instance.fnGetTextureIDByProductID (_win.doorProductID);
				}
				ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 h _win.isMiniVersion = " + _win.isMiniVersion);
				// Y gets 180 added for mini-version windows and for any product that is missing or
				// not of sort defultYangTai. So only a found, non-mini defultYangTai product keeps
				// the raw angle. The sum is not wrapped: 90 becomes 270 and 270 becomes 450.
				if (_win.isMiniVersion) {
					_dto.RotateAngle.Y = _dto.RotateAngle.Y +180 ;
				} else if (currentProduct == null || currentProduct.proSort != ProduceSortList.defultYangTai) {
					_dto.RotateAngle.Y = _dto.RotateAngle.Y +180;
				}
				// Material overrides are copied field by field. Entries that are null, have no
				// sub-model material name, or have library ID 0 are skipped.
				if (_win.miniModelChangeMat != null && _win.miniModelChangeMat.Count > 0) {
					ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 1 i _win.miniModelChangeMat.Count = " + _win.miniModelChangeMat.Count);
					if (_dto.miniModelChangeMat == null) {
						_dto.miniModelChangeMat = new List<CloudRenderMiniModelChangeMat> ();
					}
					foreach (RoomProductMiniModelChangeMat dic in _win.miniModelChangeMat) {
						if (dic != null && !string.IsNullOrEmpty (dic.subModelMatName) && dic.matLibraryID != 0) {
							CloudRenderMiniModelChangeMat dto1 = new CloudRenderMiniModelChangeMat ();
							dto1.subModelMatName = dic.subModelMatName;
							dto1.matLibraryID = dic.matLibraryID;
							dto1.Width = dic.sizeWidth;
							dto1.Height = dic.sizeHeight;
							dto1.defWidth = dic.deffaultSizeWidth;
							dto1.defHeight = dic.deffaultSizeHeight;
							dto1.TextureUVRotate = dic.TexAngle;
							dto1.TextureUVXOffset = dic.texOffsetX;
							dto1.TextureUVYOffset = dic.texOffsetY;
							_dto.miniModelChangeMat.Add (dto1);
						}
					}
				}

                // addedRenderDoorWinHole persists on this object across walls and across both the
                // window and hole lists. A repeated GUID still gets a DTO, but with its hole model
                // hidden, so only the first occurrence shows it.
                if (addedRenderDoorWinHole.Contains(_win.gUID))
                    _dto.hideDoorWinHoleModel = 1;
                else
                    addedRenderDoorWinHole.Add(_win.gUID);

                wallWindowList.Add (_dto);
			}

			// Reattaching and then restoring the saved local scale undoes the detach. When no
			// parent was recorded, the object is left as it is.
			if (_parentObj != null) {
				_gObj.transform.parent = _parentObj.transform;

				_gObj.transform.localScale = oldSacle;
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 2");

		// In the second pass, each PlainDoubleHungWindow double-face attachment on the wall
		// returned by GetLastWall yields one more DTO, read from its _3D1 object.
		GaiaWall wallTemp = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID (_roomWall.gUID);
		if (wallTemp != null) {
			List<DoubleFaceAttachment> doubleList = wallTemp.GetLastWall ().GetDoubleFaceAttachments ();
			if (doubleList != null && doubleList.Count > 0) {
				ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList 3");
				foreach (DoubleFaceAttachment d in doubleList) {
					if (d.Type == AttachmentType.PlainDoubleHungWindow) {
						RoomWallWindowDto _window = ShareMethods.searchWindowFromData (d.GUID,false);
						GameObject _gObj = null;
						// oldSacle starts at unit scale, but it is written back only when a parent
						// was found, and by then it holds the real pre-detach scale.
						Vector3 oldSacle = new Vector3 (1f, 1f, 1f);
						_gObj = _gObj = GameObject.Find (d.GUID + "_3D1");
						GameObject oldParentObj = null;
						if (_gObj != null && _gObj.transform.parent != null) {
							oldParentObj = _gObj.transform.parent.gameObject;
							oldSacle = _gObj.transform.localScale;
							_gObj.transform.parent = null;
						}
						CloudRenderProductDto _dto = new CloudRenderProductDto ();
						_dto.isMiniVersion = _window.isMiniVersion;
						_dto.ProductID = long.Parse (_window.doorProductID);
						if (!string.IsNullOrEmpty (_window.originalSize)) {
							_dto.Length = double.Parse (_window.originalSize.Split ('_') [0]) - 2;
							_dto.Width = double.Parse (_window.originalSize.Split ('_') [1]) - 2;
							_dto.Height = double.Parse (_window.originalSize.Split ('_') [2]) - 2;
						}
						if (_gObj != null) {
							_dto.Scale = new CloudRenderScale ();
							_dto.Scale.X = _gObj.transform.localScale.x;
							_dto.Scale.Y = _gObj.transform.localScale.y;
							_dto.Scale.Z = _gObj.transform.localScale.z;

							_dto.Coordinate = new CloudRenderPointDto ();
							// This pass takes the midpoint from the current wall's GUID rather
							// than the attachment's. It marks the entry LwinType 1, with
							// LWinOtherWidth set to ten times the attachment's main specification
							// width.
							if (_window.CurWinType == AttachmentType.PlainDoubleHungWindow) {
								RoomWallDto wallData = ShareMethods.GetWallDataByGUID (_roomWall.gUID);
								if (wallData == null || wallData.DeleteStatus == 1) {
									continue;
								}
								RoomPointDto firstPoint = null;
								RoomPointDto secondPoint = null;
								ShareMethods.GetWallBeginAndEndPoint (wallData, out firstPoint, out secondPoint);

								if (firstPoint != null && secondPoint != null) {
									Vector2 a = new Vector2 ((float)firstPoint.x, (float)firstPoint.y);
									Vector2 b = new Vector2 ((float)secondPoint.x, (float)secondPoint.y);
									float distance = Vector2.Distance (a, b);
									Vector2 mid = Vector2.MoveTowards (a, b, distance / 2);

									_dto.Coordinate.X = (double)mid.x / ShareMethods.exceptNum;
									_dto.Coordinate.Y = _gObj.transform.localPosition.y;
									_dto.Coordinate.Z = (double)mid.y / ShareMethods.exceptNum;
								}

								_dto.LwinType = 1;
								if (d != null) {
									_dto.LWinOtherWidth = d.Specification.Width * 10;
								}

								GameObject _angleObj = GameObject.Find (_window.gUID + "_3D2");
								if (_angleObj != null) {
									_dto.LWinIncludedAngleScale = new CloudRenderScale ();
									_dto.LWinIncludedAngleScale.X = _angleObj.transform.localScale.x;
									_dto.LWinIncludedAngleScale.Y = _angleObj.transform.localScale.y;
									_dto.LWinIncludedAngleScale.Z = _angleObj.transform.localScale.z;
								}

								RoomPointDto endPoint = ShareMethods.GetPointDataByGUID (wallData.EndPointGUID);
								if (endPoint != null) {
									_dto.AddLWinCoordinate = new CloudRenderPointDto ();
									_dto.AddLWinCoordinate.X = _gObj.transform.localPosition.x;
									_dto.AddLWinCoordinate.Y = _gObj.transform.localPosition.y;
									_dto.AddLWinCoordinate.Z = _gObj.transform.localPosition.z;
								}


								string[] realSizeString = _window.realSize.Split ('_');
								// The outer point lies left of the object by the B width over 100
								// plus 0.02, and forward by half the B length over 100. For
								// example, width 24 and length 60 give 0.26 left and 0.3 forward.
								// The right and back moves after it return the object.
								float bufferKuang = d.LWinBSpecification.Width / 100f;
								float bufferKuangCenter = d.LWinBSpecification.Length / 100f;

								_gObj.transform.Translate (Vector3.left * (bufferKuang + 0.02f));
								_gObj.transform.Translate (Vector3.forward * (bufferKuangCenter / 2f));
								Vector3 redPosAdd1 = new Vector3 (_gObj.transform.localPosition.x, _gObj.transform.localPosition.y, _gObj.transform.localPosition.z);

								_dto.WaiJingCoordinate = new CloudRenderPointDto ();
								_dto.WaiJingCoordinate.X = redPosAdd1.x;
								_dto.WaiJingCoordinate.Y = redPosAdd1.y;
								_dto.WaiJingCoordinate.Z = redPosAdd1.z;


								_gObj.transform.Translate (Vector3.right * (bufferKuang + 0.02f));
								_gObj.transform.Translate (Vector3.back * (bufferKuangCenter / 2f));

								// Y rotation follows the same rule as the first pass, but starts
								// from the wall of the attachment's attached face.
								GaiaWall wall = AccurateDrawShareMathods.current.GetGaiaWallByWallGUID (d.AttachedWallFaceGUID);

								GaiaPoint wallEndPoint = wall.EndingPoint;

								Vector2 _gaiaPointStart = new Vector2 (wallEndPoint.GetEndPointWall ().StartingPoint.ToVector3 ().x, wallEndPoint.GetEndPointWall ().StartingPoint.ToVector3 ().z);
								Vector2 _gaiaPointEnd = new Vector2 (wallEndPoint.GetEndPointWall ().EndingPoint.ToVector3 ().x, wallEndPoint.GetEndPointWall ().EndingPoint.ToVector3 ().z);
								float angle_1 = DrawRoomScript.drawRoomScript.shareMathD.anglefromLine (_gaiaPointStart, _gaiaPointEnd);

								angle_1 += 180.0f;
								_dto.RotateAngle = new CloudRenderRotateAngle ();
								_dto.RotateAngle.X = _gObj.transform.localRotation.eulerAngles.x;
								_dto.RotateAngle.Y = angle_1;
								_dto.RotateAngle.Z = _gObj.transform.localRotation.eulerAngles.z;

								_dto.TextureID = CSencesController.Instance.fnGetTextureIDByProductID (_window.doorProductID);

								// Unlike the first pass, these entries set neither gUID nor
								// hideDoorWinHoleModel, and they are not recorded in
								// addedRenderDoorWinHole.
								wallWindowList.Add (_dto);
							}
						}
						// Restores the parent and the saved scale only when both the object and
						// its former parent exist.
						if (_gObj != null && oldParentObj != null) {
							_gObj.transform.parent = oldParentObj.transform;
							_gObj.transform.localScale = oldSacle;
						}
					}
				}
			}
		}
		ShareMethods.shareMethods.AddLogStrMessage ("GetWallWindowList end");
	}

	#endregion

	#region 门洞信息

	/// <summary>
	/// 取出门洞集合
	/// </summary>
	private void GetWallHoleList(RoomWallDto _roomWall, List<CloudRenderProductDto> wallHoleList, RoomDto _room) {

		// Appends one DTO per live door hole on the wall to wallHoleList. It uses the same detach,
		// read and reattach steps as the window pass, without L-shaped or outer-point handling. A
		// null wall returns early.
		if (_roomWall == null) {
			return;
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetWallHoleList start");
		foreach (RoomWallHoleDto  _hole in _roomWall.WallHoleList) {
			if (_hole == null || _hole.DeleteStatus == 1) {
				continue;
			}

			GameObject _gObj = ShareMethods.GetProduct3DGObj (_hole.gUID);
			if (_gObj == null) {
				continue;
			}
			// Default holes read the _3D-suffixed object. If that name is not found, _gObj is null
			// and no DTO is added.
			if (_hole.isGaiaDefault) {
				_gObj= GameObject.Find (_hole.gUID + "_3D");
			}


			GameObject _parentObj = null;
			Vector3 oldSacle= Vector3.zero;
			if (_gObj != null && _gObj.transform.parent != null) {
				_parentObj = _gObj.transform.parent.gameObject;
				oldSacle = _gObj.transform.localScale;
				_gObj.transform.parent = null;
			}

			CloudRenderProductDto _dto = new CloudRenderProductDto ();
			_dto.gUID = _hole.gUID;
			_dto.hideDoorWinHoleModel = 0;
			if (_parentObj != null) {
				if (_parentObj.transform.localScale.y < 0.9f) {
					_dto.hideDoorWinHoleModel = 1;
				}
			}
			if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && _gObj != null && !_gObj.activeSelf) {
				_dto.hideDoorWinHoleModel = 1;
			}
			_dto.isMiniVersion = _hole.isMiniVersion;

			if (!_hole.isGaiaDefault) {
				_dto.ProductID = long.Parse (_hole.doorProductID);
			} else {
				_dto.ProductID = 0;
			}
			if (!string.IsNullOrEmpty (_hole.originalSize)) {
				_dto.Length = double.Parse (_hole.originalSize.Split ('_') [0]) - 2;
				_dto.Width = double.Parse (_hole.originalSize.Split ('_') [1]) - 2;
				_dto.Height = double.Parse (_hole.originalSize.Split ('_') [2]) - 2;
			}
			// Scale, world position and Euler rotation are copied directly from the detached
			// object. Y scale uses the pre-detach value when a parent existed.
			if (_gObj != null) {
				_dto.Scale = new CloudRenderScale ();
				_dto.Scale.X = _gObj.transform.localScale.x;
				_dto.Scale.Y = _parentObj != null ? oldSacle.y : _gObj.transform.localScale.y;
				_dto.Scale.Z = _gObj.transform.localScale.z;

				_dto.Coordinate = new CloudRenderPointDto ();
				_dto.Coordinate.X = _gObj.transform.localPosition.x;
				_dto.Coordinate.Y = _gObj.transform.localPosition.y;
				_dto.Coordinate.Z = _gObj.transform.localPosition.z;

				_dto.RotateAngle = new CloudRenderRotateAngle ();
				_dto.RotateAngle.X = _gObj.transform.localRotation.eulerAngles.x;
				_dto.RotateAngle.Y = _gObj.transform.localRotation.eulerAngles.y;
				_dto.RotateAngle.Z = _gObj.transform.localRotation.eulerAngles.z;
				// Default holes use defModelType 4 and TextureID 0. Other holes look up their
				// texture from the product ID.
				if (_hole.isGaiaDefault) {
					_dto.TextureID = 0;
					_dto.isDefModel = 1;
					_dto.defModelType = 4;
				} else {
					_dto.TextureID = CSencesController.Instance.fnGetTextureIDByProductID (_hole.doorProductID);
				}
				// Every hole's Y rotation gets 180 added, with no product-sort exception. For
				// example, 0 becomes 180 and 270 becomes 450.
				_dto.RotateAngle.Y = _dto.RotateAngle.Y +180;
				if(_hole.miniModelChangeMat != null && _hole.miniModelChangeMat.Count > 0){
					if (_dto.miniModelChangeMat == null) {
						_dto.miniModelChangeMat = new List<CloudRenderMiniModelChangeMat> ();
					}
					foreach (RoomProductMiniModelChangeMat dic in _hole.miniModelChangeMat) {
						if (dic != null && !string.IsNullOrEmpty (dic.subModelMatName) && dic.matLibraryID != 0) {
							CloudRenderMiniModelChangeMat dto1 = new CloudRenderMiniModelChangeMat ();
							dto1.subModelMatName = dic.subModelMatName;
							dto1.matLibraryID = dic.matLibraryID;
							dto1.Width = dic.sizeWidth;
							dto1.Height = dic.sizeHeight;
							dto1.defWidth = dic.deffaultSizeWidth;
							dto1.defHeight = dic.deffaultSizeHeight;
							dto1.TextureUVRotate = dic.TexAngle;
							dto1.TextureUVXOffset = dic.texOffsetX;
							dto1.TextureUVYOffset = dic.texOffsetY;
							_dto.miniModelChangeMat.Add (dto1);
						}
					}
				}

                // This is the same shared GUID check as for windows, so a hole already emitted
                // from any wall is sent again with its hole model hidden.
                if (addedRenderDoorWinHole.Contains(_hole.gUID))
                    _dto.hideDoorWinHoleModel = 1;
                else
                    addedRenderDoorWinHole.Add(_hole.gUID);

                wallHoleList.Add (_dto);
			}

			// Puts the object back under its parent with the scale it had before detaching.
			if (_parentObj != null) {
				_gObj.transform.parent = _parentObj.transform;

				_gObj.transform.localScale = oldSacle;
			}
		}
		ShareMethods.shareMethods.AddDiagnosisLogStrMessage("GetWallHoleList end");
	}
	#endregion
}
