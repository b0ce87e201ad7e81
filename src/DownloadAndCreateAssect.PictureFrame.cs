/*
 * Manages a picture product drawn as a flat textured quad in 3D and paired with a 2D UITexture
 * widget, and also makes a floor surface transparent and textures it from a floor product.
 * createPinHuaGobjIn3D reuses or builds the 3D object, registers it and starts an asynchronous
 * texture download. The download's callback fills both views. setPinHuaSize, setPinHuaPos,
 * setPinHuaAngle and setPinHuaTexture accept either view's object, find the partner by gUID
 * depending on ShareMethods.is3D, update both, and write the result back into the RoomProductDto
 * strings realSize ("w_h_…") and coordinate ("x_y"). RefreshPinHuaMesh rebuilds the quad mesh from
 * corner points whenever its size changes.
 */
using UnityEngine;
using System.Collections.Generic;


//设置天花板贴图
public partial class DownloadAndCreateAssect : MonoBehaviour
{
    #region 设置天花板贴图
    /// <summary>
    /// Takes the object returned by CHouse3D_Drag.getFloor for _3DGObj and makes it a fully
    /// transparent, raycastable surface tagged "SGXFloor". Only if the room product names a floor
    /// product does it fetch that product and pass it to ModificationWallPaperData to texture the
    /// surface.
    /// </summary>
    public void setShiGaoXian(GameObject _3DGObj, RoomProductDto _roomProDto)
    {
        GameObject m_ObjShiGaoXian = CHouse3D_Drag.getFloor(_3DGObj);//检测天花板物体
        m_ObjShiGaoXian.tag = "SGXFloor";
        m_ObjShiGaoXian.AddComponent<MeshCollider>();
        // Clearing the texture, switching to Transparent/Diffuse and setting alpha to 0 leaves the
        // surface invisible until a texture is applied.
        m_ObjShiGaoXian.GetComponent<Renderer>().material.mainTexture = null;
        m_ObjShiGaoXian.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
        m_ObjShiGaoXian.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);

        // A null, empty or "0" ProductID counts as having no floor product, so the surface stays
        // transparent.
        if (_roomProDto.ProductFloor != null && _roomProDto.ProductFloor.ProductID != null && _roomProDto.ProductFloor.ProductID != "0" && _roomProDto.ProductFloor.ProductID.Length > 0)
        {
            Products proDto = CSencesController.Instance.fnGetProducts(_roomProDto.ProductFloor.ProductID, null, null);
            ModificationWallPaperData(proDto, m_ObjShiGaoXian, new Vector3(), false);
        }
    }
    #endregion

    /// <summary>
    /// Returns the 3D object for a picture product. It reuses the object registered under the
    /// product's gUID, or builds a new one from GlobalObject.tijiaoxian. In both cases the mesh,
    /// position and rotation are then rebuilt from the DTO.
    /// </summary>
    public GameObject createPinHuaGobjIn3D(RoomProductDto _roomProDto, Products proDto)//创建3D画
    {
        ShareMethods.shareMethods.AddLogStrMessage("createPinHuaGobjIn3D begin", false);
        // realSize is divided by furnitureScale here and then by exceptNum and 2 for the half
        // extents below, which is the same chain setPinHuaSize applies to its width and height.
        float _scaleWidth = float.Parse(_roomProDto.realSize.Split('_')[0]) / ShareMethods.furnitureScale;
        float _scaleHeight = float.Parse(_roomProDto.realSize.Split('_')[1]) / ShareMethods.furnitureScale;
        GameObject _goal = null;
        // coordinate holds 2D units, and dividing by exceptNum gives the scene-space x and z used
        // for localPosition.
        float _x = float.Parse(_roomProDto.coordinate.Split('_')[0]) / ShareMethods.exceptNum;
        float _y = float.Parse(_roomProDto.coordinate.Split('_')[1]) / ShareMethods.exceptNum;
        if (ShareMethods.GetProduct3DGObj(_roomProDto.gUID) != null)
        {
            ShareMethods.shareMethods.AddLogStrMessage("createPinHuaGobjIn3D have 3DGobj", false);
            _goal = ShareMethods.GetProduct3DGObj(_roomProDto.gUID);
        }
        else
        {
            ShareMethods.shareMethods.AddLogStrMessage("createPinHuaGobjIn3D new 3DGobj", false);
            _goal = Instantiate(GlobalObject.tijiaoxian);
            _goal.transform.localPosition = new Vector3(0, 0, 0);
            // The FurnitureInfo3D record is added to CHouse3D.FurnitureInfoList so the object is
            // listed as a product; isNewPinHua marks it as a picture quad.
            FurnitureInfo3D _newFurniture3DInfoDto = _goal.AddComponent<FurnitureInfo3D>();

            string flipStatus = _roomProDto.FlipStatus;
            _newFurniture3DInfoDto.myType = FurnitureType.Product;
            _newFurniture3DInfoDto.myProGUID = _roomProDto.gUID;
            _newFurniture3DInfoDto.myProSort = proDto.proSort;
            _newFurniture3DInfoDto.furniture = _goal;
            _newFurniture3DInfoDto.dtoParms = proDto;
            _newFurniture3DInfoDto.isNewPinHua = true;
            CHouse3D.FurnitureInfoList.Add(_newFurniture3DInfoDto);
            _goal.name = _roomProDto.gUID + "_3D";
            _goal.tag = "Furniture";
            _goal.transform.localScale = new Vector3(1f, 1f, 1f);
            ChangeProduct.Instance.FurnitureMirrorImage(flipStatus, _goal, true, false);
            _goal.transform.parent = GlobalObject.furniturePanel.transform;

            if (_goal.GetComponent<BoxCollider>() != null)
            {
                Destroy(_goal.GetComponent<BoxCollider>());
            }
            if (_goal.GetComponent<MeshCollider>() != null)
            {
                Destroy(_goal.GetComponent<MeshCollider>());
            }
            _goal.AddComponent<MeshCollider>();
            // The download is asynchronous, so the quad stays untextured until
            // createPinHuaTextureCallBack runs with _goal and proDto.
            DownloadManage.downloadManage.downloadTestureAsset2(_roomProDto.ProductDtoTextureURL, 0, null, 0, null, 0, createPinHuaTextureCallBack, _goal, proDto);
            RoomDto _currentRoom = ShareMethods.GetRoomDtoDataByGUID(_roomProDto.RoomDtoGuid);
            RefulshBoDaXianLayer(_currentRoom);
            ShareMethods.shareMethods.AddLogStrMessage("createPinHuaGobjIn3D new 3DGobj end", false);
            if (ShareMethods.is3D)
            {
                if (proDto != null)
                {
                    // In 3D mode, the product is reported as DownloadComplete as soon as its
                    // object exists, before the texture has arrived.
                    CSencesController.Instance.fnSetModelLoadStatus(proDto.ID, SourcesLoadStatus.DownloadComplete);
                }
            }
        }



        // =========== 调整贴图及参数 ============
        List<Vector2> leftUpPoints = DrawRoomScript.drawRoomScript.shareMathD.getPointsByLengthAndWidth(new Vector2(0, 0), _scaleWidth / ShareMethods.exceptNum / 2, _scaleHeight / ShareMethods.exceptNum / 2);
        // The corners form a rectangle centred on the local origin, with half extents of width/2
        // and height/2 in scene units. RefreshPinHuaMesh leaves the mesh unchanged if _goal
        // already has children.
        RefreshPinHuaMesh(_goal, leftUpPoints, _roomProDto);
        // y is 0 because the mesh vertices themselves carry the marginFloor height.
        _goal.transform.localPosition = new Vector3(_x, 0, _y);
        // The 3D yaw is the negated stored angle; setPinHuaAngle uses the same sign.
        _goal.transform.localEulerAngles = new Vector3(0, -(float)_roomProDto.angle, 0);

        ShareMethods.shareMethods.AddLogStrMessage("createPinHuaGobjIn3D end", false);
        return _goal;
    }
    /// <summary>
    /// Applies a downloaded texture to obj's renderer. It then looks up the product by obj.name
    /// and, if a 2D object with a UITexture exists for that gUID, gives it the same texture. A null
    /// texture or object does nothing.
    /// </summary>
    public void createPinHuaTextureCallBack(Texture2D tex, GameObject obj, Products proLocal, string downloadURL)
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("createPinHuaTextureCallBack", false);
        if (obj != null && tex != null)
        {
            obj.GetComponent<Renderer>().material.mainTexture = tex;
            RoomProductDto currentProDto = ShareMethods.GetProductDataByGUID(obj.name);
            if (currentProDto != null)
            {
                GameObject _2DGobj = ShareMethods.GetProductGObj(currentProDto.gUID, null);
                if (_2DGobj != null)
                {
                    if (_2DGobj.GetComponent<UITexture>() != null)
                    {
                        _2DGobj.GetComponent<UITexture>().mainTexture = tex;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Stores the new size as "width_height_0" and rebuilds the 3D quad when one exists. It also
    /// resizes the 2D widget and its box collider. cObj may belong to either view.
    /// </summary>
    public void setPinHuaSize(GameObject cObj, float width, float height)//设置画框大小
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setPinHuaSize", false);
        RoomProductDto _roomProDto = ShareMethods.GetProductDataByGUID(cObj.name);
        GameObject cProduct3DGObj = null;
        GameObject cProduct2DGObj = null;
        // is3D decides which view cObj belongs to. The other view is looked up by gUID and may be
        // null.
        if (ShareMethods.is3D)
        {
            cProduct3DGObj = cObj;
            cProduct2DGObj = ShareMethods.GetProductGObj(_roomProDto.gUID, null);
        }
        else
        {
            cProduct2DGObj = cObj;
            cProduct3DGObj = ShareMethods.GetProduct3DGObj(_roomProDto.gUID);
        }
        float _width = width;
        float _height = height;
        _roomProDto.realSize = _width + "_" + _height + "_0";
        if (cProduct3DGObj != null)
        {
            float _x = float.Parse(_roomProDto.coordinate.Split('_')[0]) / ShareMethods.exceptNum;
            float _y = float.Parse(_roomProDto.coordinate.Split('_')[1]) / ShareMethods.exceptNum;
            // A width W yields a quad spanning W/furnitureScale/exceptNum in scene units, centred
            // on the object's origin.
            List<Vector2> leftUpPoints = DrawRoomScript.drawRoomScript.shareMathD.getPointsByLengthAndWidth(new Vector2(0, 0), _width / ShareMethods.exceptNum / ShareMethods.furnitureScale / 2, _height / ShareMethods.exceptNum / ShareMethods.furnitureScale / 2);
            RefreshPinHuaMesh(cProduct3DGObj, leftUpPoints, _roomProDto);
        }

        if (cProduct2DGObj != null)
        {
            // The int casts truncate the widget size toward zero, while the box collider keeps the
            // fractional size.
            cProduct2DGObj.GetComponent<UITexture>().GetComponent<UIWidget>().width = (int)(_width / ShareMethods.furnitureScale);
            cProduct2DGObj.GetComponent<UITexture>().GetComponent<UIWidget>().height = (int)(_height / ShareMethods.furnitureScale); ;
            cProduct2DGObj.GetComponent<BoxCollider>().size = new Vector3(_width / ShareMethods.furnitureScale, _height / ShareMethods.furnitureScale, 1);
        }
    }
    /// <summary>
    /// moveX and moveY are deltas in 2D units. The new position is applied to both views and
    /// written to coordinate.
    /// </summary>
    public void setPinHuaPos(GameObject cObj, float moveX, float moveY)//设置画框坐标
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setPinHuaPos", false);
        RoomProductDto _roomProDto = ShareMethods.GetProductDataByGUID(cObj.name);
        GameObject cProduct3DGObj = null;
        GameObject cProduct2DGObj = null;
        if (ShareMethods.is3D)
        {
            cProduct3DGObj = cObj;
            cProduct2DGObj = ShareMethods.GetProductGObj(_roomProDto.gUID, null);
        }
        else
        {
            cProduct2DGObj = cObj;
            cProduct3DGObj = ShareMethods.GetProduct3DGObj(_roomProDto.gUID);
        }
        float _scaleX = 0;
        float _scaleY = 0;
        // When a 2D object exists, its current local position is the base; otherwise the stored
        // coordinate is. For example, "100_40" with moveX 5 and moveY -10 becomes "105_30".
        if (cProduct2DGObj != null)
        {
            _scaleX = cProduct2DGObj.transform.localPosition.x + moveX;
            _scaleY = cProduct2DGObj.transform.localPosition.y + moveY;

            cProduct2DGObj.transform.localPosition = new Vector3(_scaleX, _scaleY, ShareMethods.default2DZNum);
        }
        else
        {
            _scaleX = float.Parse(_roomProDto.coordinate.Split('_')[0]) + moveX;
            _scaleY = float.Parse(_roomProDto.coordinate.Split('_')[1]) + moveY;
        }
        if (cProduct3DGObj != null)
        {
            // The 3D position is the 2D position divided by exceptNum, with y kept at 0.
            cProduct3DGObj.transform.localPosition = new Vector3(_scaleX / ShareMethods.exceptNum, 0, _scaleY / ShareMethods.exceptNum);
        }
        _roomProDto.coordinate = _scaleX + "_" + _scaleY;
    }
    public void setPinHuaAngle(GameObject cObj, float angle)//设置画框角度
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setPinHuaAngle", false);
        RoomProductDto _roomProDto = ShareMethods.GetProductDataByGUID(cObj.name);
        GameObject cProduct3DGObj = null;
        GameObject cProduct2DGObj = null;
        if (ShareMethods.is3D)
        {
            cProduct3DGObj = cObj;
            cProduct2DGObj = ShareMethods.GetProductGObj(_roomProDto.gUID, null);
        }
        else
        {
            cProduct2DGObj = cObj;
            cProduct3DGObj = ShareMethods.GetProduct3DGObj(_roomProDto.gUID);
        }
        if (cProduct3DGObj != null)
        {
            cProduct3DGObj.transform.localEulerAngles = new Vector3(0, -angle, 0);
        }

        if (cProduct2DGObj != null)
        {
            // The 2D widget turns by +angle about Z, whereas the 3D quad turns by -angle about Y.
            cProduct2DGObj.transform.localEulerAngles = new Vector3(0, 0, (float)angle);
        }
        _roomProDto.angle = angle;
    }
    /// <summary>
    /// A cGuid other than "0" takes precedence over cID, and "0" means the value was not given. If
    /// neither resolves to a price option detail, nothing changes.
    /// </summary>
    public void setPinHuaTexture(GameObject cObj, string cGuid, string cID)//设置画框贴图
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setPinHuaTexture", false);
        RoomProductDto _roomProDto = ShareMethods.GetProductDataByGUID(cObj.name);
        Products proDto = CSencesController.Instance.fnGetProducts(_roomProDto.productID, null, null);
        ProductPriceOptionDetails proloDetail = null;
        GameObject cProduct3DGObj = null;
        GameObject cProduct2DGObj = null;
        if (ShareMethods.is3D)
        {
            cProduct3DGObj = cObj;
            cProduct2DGObj = ShareMethods.GetProductGObj(_roomProDto.gUID, null);
        }
        else
        {
            cProduct2DGObj = cObj;
            cProduct3DGObj = ShareMethods.GetProduct3DGObj(_roomProDto.gUID);
        }
        if (cGuid != "0")
        {
            proloDetail = CSencesController.Instance.fnGetD3ProductPriceOptionDetail(null, cGuid);
        }
        else if (cID != "0")
        {
            proloDetail = CSencesController.Instance.fnGetD3ProductPriceOptionDetail(cID, null);
        }
        if (proloDetail != null)
        {
            _roomProDto.ProductDtoTextureURL = proloDetail.ImageU3DUrl;
            // Both identifiers are stored exactly as passed, so one of them may be "0".
            _roomProDto.PriceOptionalDetailGUID = cGuid;
            _roomProDto.PriceOptionDetailID = cID;
            // The download target is cObj when a 3D object exists, otherwise the 2D object. The
            // callback then finds the other view from the target's name.
            if (cProduct3DGObj != null)
            {
                DownloadManage.downloadManage.downloadTestureAsset2(proloDetail.ImageU3DUrl, 0, null, 0, null, 0, setPinHuaTextureCallBack, cObj, proDto);
            }
            else if (cProduct2DGObj != null)
            {
                DownloadManage.downloadManage.downloadTestureAsset2(proloDetail.ImageU3DUrl, 0, null, 0, null, 0, setPinHuaTextureCallBack, cProduct2DGObj, proDto);
            }
        }
    }
    /// <summary>
    /// Uses the same is3D pairing as the setters to decide whether obj is the 3D or 2D view, then
    /// textures whichever views are found.
    /// </summary>
    public void setPinHuaTextureCallBack(Texture2D tex, GameObject obj, Products proLocal, string downloadURL)
    {
        if (obj != null && tex != null)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("setPinHuaTextureCallBack", false);
            GameObject cProduct3DGObj = null;
            GameObject cProduct2DGObj = null;
            if (ShareMethods.is3D)
            {
                cProduct3DGObj = obj;
                cProduct2DGObj = ShareMethods.GetProductGObj(obj.name, null);
            }
            else
            {
                cProduct2DGObj = obj;
                cProduct3DGObj = ShareMethods.GetProduct3DGObj(obj.name);
            }
            if (cProduct3DGObj != null)
            {
                cProduct3DGObj.GetComponent<Renderer>().material.mainTexture = tex;
            }
            if (cProduct2DGObj != null)
            {
                cProduct2DGObj.GetComponent<UITexture>().mainTexture = tex;
            }
        }
    }
    #region 画框参数=============================================================================================//
    /// <summary>
    /// Rebuilds fenquObj's mesh as a flat polygon, mapping cornerPoints (x, y) to (x, z). It then
    /// derives UVs and sets texture tiling from realSize. It needs at least 3 points and is skipped
    /// when the object has children.
    /// </summary>
    public void RefreshPinHuaMesh(GameObject fenquObj, List<Vector2> cornerPoints, RoomProductDto cProductDto)//刷新画框参数
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("RefreshPinHuaMesh", false);
        if (cornerPoints.Count < 3)
        {
            return;//线少于3个点，不绘制
        }
        if (fenquObj.transform.childCount > 0)
        {
            return;//已经绘制了，下次绘制
        }
        //实例化MeshFilter和Mesh
        MeshFilter _fenquMF = (MeshFilter)fenquObj.GetComponent(typeof(MeshFilter));
        // MeshFilter.mesh returns this object's own mesh instance, so editing it does not alter
        // other objects sharing the source mesh.
        Mesh _fenquMesh = _fenquMF.mesh;
        //清空
        _fenquMesh.triangles = new int[0];
        // Triangles are emptied before vertices so that no index ever points past the vertex array
        // while it is being replaced.
        _fenquMesh.vertices = new Vector3[0];
        //画点数组大小和点集设置
        Vector2[] points = new Vector2[cornerPoints.Count];
        for (int i = 0; i < cornerPoints.Count; i++)
        {
            Vector2 point = cornerPoints[i];    //获取原始点
            points[i] = new Vector2(point.x, point.y);
        }

        //画线数组大小和画线设置
        int[] indexArray = DrawRoomScript.drawRoomScript.shareMathD.TriangulatePolygon(points);
        //面板数组大小和面板设置
        Vector3[] vertices = new Vector3[points.Length];
        // TriangulatePolygon returns indices into points, so vertices must keep the same order.
        for (int i = 0; i < points.Length; i++)
        {
            Vector2 point = points[i];
            // The 0.002 offset plus marginFloor/exceptNum² places the quad slightly above the
            // local floor plane at its stored height.
            vertices[i] = new Vector3(point.x, 0.002f + (float)cProductDto.marginFloor / ShareMethods.exceptNum / ShareMethods.exceptNum, point.y);
        }

        //赋值给网格
        _fenquMesh.vertices = vertices;
        _fenquMesh.triangles = indexArray;
        float offsetX_USelf = cornerPoints[0].x;
        float offsetY_USelf = cornerPoints[0].y;
        float offsetX_DSelf = cornerPoints[0].x;
        float offsetY_DSelf = cornerPoints[0].y;
        foreach (Vector2 item in cornerPoints)
        {
            if (item.x < offsetX_USelf)
            {
                offsetX_USelf = item.x;
            }
            if (item.y > offsetY_USelf)
            {
                offsetY_USelf = item.y;
            }
            if (item.x > offsetX_DSelf)
            {
                offsetX_DSelf = item.x;
            }
            if (item.y < offsetY_DSelf)
            {
                offsetY_DSelf = item.y;
            }
        }
        // UVs are the vertex x and z shifted so the minimum corner maps to (0,0). For example, x
        // corners at ±0.4 give u from 0 to 0.8.
        Vector2[] vector2_Array = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            vector2_Array[i] = new Vector2(vertices[i].x, vertices[i].z);
        }
        float minx = vector2_Array[0].x;
        float miny = vector2_Array[0].y;
        float offsetX_U = vector2_Array[0].x;
        float offsetY_U = vector2_Array[0].y;
        for (int i = 0; i < vector2_Array.Length; i++)
        {
            if (vector2_Array[i].x < minx)
            {
                minx = vector2_Array[i].x;
            }
            if (vector2_Array[i].y < miny)
            {
                miny = vector2_Array[i].y;
            }
        }
        for (int i = 0; i < vector2_Array.Length; i++)
        {
            vector2_Array[i] = new Vector2(vector2_Array[i].x - minx, vector2_Array[i].y - miny);
        }
        _fenquMesh.uv = vector2_Array;

        _fenquMesh.RecalculateBounds();
        _fenquMesh.RecalculateNormals();

        // The collider is recreated only if one is present, so it picks up the new mesh.
        if (fenquObj.GetComponent<MeshCollider>() != null)
        {
            Destroy(fenquObj.GetComponent<MeshCollider>());
            fenquObj.AddComponent<MeshCollider>();
        }
        float _realWidth = float.Parse(cProductDto.realSize.Split('_')[0]);
        float _realHeight = float.Parse(cProductDto.realSize.Split('_')[1]);
        // Tiling is 1000 divided by the real size; a realWidth of 500 gives a scale of 2 per UV
        // unit.
        fenquObj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1000f / _realWidth, 1000f / _realHeight);
    }
    #endregion
}
