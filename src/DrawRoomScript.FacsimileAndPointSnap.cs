/*
 * Puts a downloaded tracing base image (facsimile) on a quad and builds a tiled scale-bar quad. It
 * shows or hides the base image, and restyles room floors and point sprites to match. It also
 * snaps the follow-mouse marker while the user draws or drags.
 * CheckPointOverlapAndHorizontalAndVertical snaps the marker to a fused point first, then to the
 * first nearby wall, and then aligns it horizontally and vertically, first with the chosen or
 * last-drawn point and its related points and then with all other points.
 * WallWithJudgementRightAngle fills rightAnglePoints when a point is moved, and
 * myCheckPointOverlapPoints skips those points while aligning. The methods share followMouseGObj,
 * the two guide lines, the candidate point lists and ShareMethods.currentProgramData.
 */
using System.Collections.Generic;
using UnityEngine; using System;
using UnityEngine.UI;

using System;
 
using System.Linq;


 using DORBERIX;





using LitJson;
using Newtonsoft.Json;

public partial class DrawRoomScript : MonoBehaviour
{
    //底图加载完后，设置宽高
    public void DownLoadFacsimileTextureCallBack(Texture2D texture, GameObject obj)
    {
        // facsimileStart is cleared before the null check, so it is reset on both the success path
        // and the failure path.
        facsimileStart = false;

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("DownLoadMainTextureCallBack start", false);

        //如果底图数据获取成功
        if (texture != null && obj != null)
        {
            ShowHideFacsimileImage("show");
            // A diagram scale below roughly 0.0001 is stored back as 1 in the shared program data;
            // this overload only normalises it and does not use it for sizing.
            if (ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale < 0.000099999997473788d)
            {
                ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale = 1;
            }
            // The quad is sized from the original pixel dimensions before any downscale below, so
            // a shrunk texture still covers the same area. With IsReal false, the image is drawn
            // half-transparent.
            facsimileImgWidth = texture.width;
                facsimileImgHeight = texture.height;
                SetFacsimileImageUV(obj, facsimileImgWidth, facsimileImgHeight, false);

            // If either side is larger than 4096, the longer side is scaled to 4096 and the aspect
            // ratio is kept. For example, 8192x6000 becomes 4096 by (int)(6000*4096/8192) = 3000.
            var maxTextSize = 4096;
            if (facsimileImgWidth > maxTextSize || facsimileImgHeight > maxTextSize)
            {
                if (facsimileImgWidth > facsimileImgHeight)
                    texture = ShareMethods.shareMethods.ScaleTexture(texture, maxTextSize, (int)(facsimileImgHeight * maxTextSize / facsimileImgWidth));
                else
                    texture = ShareMethods.shareMethods.ScaleTexture(texture, (int)(facsimileImgWidth * maxTextSize / facsimileImgHeight), maxTextSize);
            }

            // The quad's UVs run from 0 to 1, so the possibly smaller texture still stretches over
            // the full-size mesh.
            obj.GetComponent<Renderer>().material.mainTexture = texture;
        }
        else
        {
            // On failure the flag is set, the facsimile object is deactivated and a toast is
            // shown. The quad and material are left untouched.
            FailedLoadFas = true;
            //不显示底图对象
            GlobalObject.facsimileTexture.SetActive(false);
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("临摹底图加载失败", 0);
        }

        // This is set on both branches, so it marks the download as finished whether or not it
        // succeeded.
        DownloadManage.downloadManage.FasDownloadAccomplish = true;

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("DownLoadMainTextureCallBack end", false);
    }

    //底图加载完后，按实际比例设置宽高
    public void DownLoadFacsimileTextureCallBack(
        Texture2D texture,
        GameObject obj,
        Products prodto,
        string downloadURL)
    {

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("DownLoadMainTextureCallBack start", false);

        //如果底图数据获取成功
        if (texture != null && obj != null)
        {
            // The same lower bound is applied here, because this overload multiplies by the scale
            // and a zero scale would collapse the quad to nothing.
            if (ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale < 0.000099999997473788d)
            {
                ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale = 1;
            }

            // The real size is the pixel size times the diagram scale. For example, a 2000 px wide
            // image at scale 0.5 gives a 1000-unit wide quad.
            float realWidth = texture.width
                * (float)ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale;

            float realHeight = texture.height
                * (float)ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.scale;

            // The stored facsimile dimensions stay in pixels even though the mesh uses the scaled
            // size.
            facsimileImgWidth = texture.width;
            facsimileImgHeight = texture.height;
                // IsReal true draws the image opaque with the Diffuse shader. This overload does
                // no 4096 downscale, has no failure branch, and leaves facsimileStart and
                // FasDownloadAccomplish untouched.
                SetFacsimileImageUV(obj, realWidth, realHeight, true);
            obj.GetComponent<Renderer>().material.mainTexture = texture;
            ShowHideFacsimileImage("show");
        }

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("DownLoadMainTextureCallBack end", false);
    }
    //设置比例尺图片的网格和宽度
    public void SetQuavirioImageUV(GameObject obj, float width, float height)
    {
        //set quad vector to draw
        Vector3[] newVec = new Vector3[4];
        // The quad is centred on the object's origin, with its corners in the order top-left,
        // top-right, bottom-right, bottom-left. The triangles {0,1,2} and {2,3,0} cover it.
        Vector2[] newUV = new Vector2[4];
        int[] newTri = new int[6];

        newVec[0] = new Vector3(-width / 2f, height / 2f, 0f);
        newVec[1] = new Vector3(width / 2f, height / 2f, 0f);
        newVec[2] = new Vector3(width / 2f, -height / 2f, 0f);
        newVec[3] = new Vector3(-width / 2f, -height / 2f, 0f);

        // A MeshFilter and a MeshRenderer are added when missing, so this can be called on a bare
        // GameObject.
        MeshFilter mf = null;
        if (obj.GetComponent<MeshFilter>() == null)
        {
            mf = obj.AddComponent<MeshFilter>();
        }
        else
        {
            mf = obj.GetComponent<MeshFilter>();
        }

        if (obj.GetComponent<MeshRenderer>() == null)
        {
            obj.AddComponent<MeshRenderer>();
        }

        newTri = new int[] { 0, 1, 2, 2, 3, 0 };
        // The shader, colour and texture are set before the UVs because the UV step reads the
        // assigned texture's width. GlobalObject.quavirioTexture must therefore be non-null.
        obj.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
        obj.GetComponent<Renderer>().material.color = Color.white;

        // mainTextureScale multiplies the UVs horizontally by 2. Combined with u = width /
        // textureWidth, a 512-wide quad with a 256-wide texture gets u from 0 to 2, which is
        // scaled to 4 repeats.
        obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(2f, 1f);
        obj.GetComponent<Renderer>().material.mainTexture = GlobalObject.quavirioTexture;

        newUV[3] = new Vector2(0, 0);
        // Only u depends on the width; v always spans 0 to 1, so the texture is stretched
        // vertically and tiled horizontally.
        newUV[2] = new Vector2(width / obj.GetComponent<Renderer>().material.mainTexture.width, 0);
        newUV[1] = new Vector2(width / obj.GetComponent<Renderer>().material.mainTexture.width, 1);
        newUV[0] = new Vector2(0, 1);

        mf.mesh = ShareMethods.DrawMesh(newVec, newUV, newTri);

        // The collider goes on GlobalObject.quavirioObj, not on obj, and has a fixed height of 100.
        if (GlobalObject.quavirioObj.GetComponent<BoxCollider>() == null)
        {
            BoxCollider bc = GlobalObject.quavirioObj.AddComponent<BoxCollider>();
            bc.size = new Vector3(width, 100f);
        }
        else
        {
            // Both branches give the collider the same size; they differ only in whether the
            // collider is created first.
            BoxCollider bc = GlobalObject.quavirioObj.GetComponent<BoxCollider>();
            bc.size = new Vector3(width, 100f);
        }

        (obj.transform.GetChild(1).GetComponent(typeof(UITexture)) as UITexture).width = (int)width * 2;

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("DownLoadMainTextureCallBack end", false);
    }
    //底图加载完后，设置宽高
    public void SetFacsimileImageUV(GameObject obj, float width, float height,bool IsReal)
    {
        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("SetFacsimileImageUV start", false);

        //set quad vector to draw
        Vector3[] newVec = new Vector3[4];
        // The UVs span the full 0 to 1 range, so the whole image is stretched onto a quad of the
        // given width and height.
        Vector2[] newUV = new Vector2[4];
        int[] newTri = new int[6];
        newVec[0] = new Vector3(-width / 2f, height / 2f, 0f);
        newVec[1] = new Vector3(width / 2f, height / 2f, 0f);
        newVec[2] = new Vector3(width / 2f, -height / 2f, 0f);
        newVec[3] = new Vector3(-width / 2f, -height / 2f, 0f);

        //set quad uv to draw
        newUV[3] = new Vector2(0, 0);
        newUV[2] = new Vector2(1, 0);
        newUV[1] = new Vector2(1, 1);
        newUV[0] = new Vector2(0, 1);

        // Unlike SetQuavirioImageUV, this expects obj to already have a MeshFilter; none is added
        // here.
        MeshFilter mf = obj.GetComponent<MeshFilter>();
        // The mesh is rebuilt from scratch on every call, so calling again with new dimensions
        // resizes the quad.
        newTri = new int[] { 0, 1, 2, 2, 3, 0 };

        mf.mesh = ShareMethods.DrawMesh(newVec, newUV, newTri);

        // The texture scale is reset to 1, so the 0 to 1 UVs map the image exactly once on this
        // material.
        obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1f, 1f);
        // The real-scale path is opaque white. The other path uses Transparent/Diffuse with alpha
        // 0.5, so content behind the quad shows through.
        if (IsReal)
        {
            obj.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");

            obj.GetComponent<Renderer>().material.color = Color.white;
        }
        else
        {
            obj.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");

            obj.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.5f);
        }
        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("SetFacsimileImageUV end", false);
    }

    //修改名称地址
    public void ChangeNameAndAddress(string name_address)
    {
        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("ChangeNameAndAddress ", false);

        // The input is split on '_', with the first part as the name and the second as the
        // address. "Home_Street_5" gives name "Home" and address "Street", and the third part is
        // dropped. Input with no '_' makes str[1] throw an IndexOutOfRangeException.
        string[] str = name_address.Split(new char[] { '_' });

        ShareMethods.currentProgramData.name = str[0];
        ShareMethods.currentProgramData.HouseLayoutSolutionAddress = str[1];
    }

    //显示隐藏临摹图
    public void ShowHideFacsimileImage(string state)
    {
        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("ShowHideFacsimileImage start ", false);

        //如果是编辑器模式，那么不需要显示临摹图，这个代码返回
        if (ShareMethods.currentProgramData.houseLayoutSolutionDiagramDto.downLoadUrl == null)
        {
            // A null download URL returns before any state change, so neither the facsimile object
            // nor the room and point styles change.
            return;
        }

        //改变临摹底图的状态和显示
        if (state == "show")
        {
            // facsimileState is set to true on "show" but is not reset on "hide". Any state string
            // other than these two toggles nothing here and matches no branch in the room loop.
            facsimileState = true;
            GlobalObject.facsimileTexture.SetActive(true);
        }
        else if (state == "hide")
        {
            GlobalObject.facsimileTexture.SetActive(false);
        }

        // On iOS and Android, the facsimile object is still toggled, but floors and points are
        // restyled only while the top panel is in Edit mode.
        if (ShareMethods.curDeviceType == MyDeviceType.IOS ||
                ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            if(MobileUIManager.GetWindow<MobileTopBtnPanel>().CurrentOpenType != MobileTopBtnPanel.OpenType.Edit)
            {
                return;
            }
        }
        //更改房间的样式
        foreach (RoomDto roomDto in ShareMethods.currentProgramData.RoomList)
        {
            // Null and deleted rooms (DeleteStatus 1) are skipped, and rooms without a floor
            // object, Renderer or material are left alone.
            if (roomDto == null || roomDto.DeleteStatus == 1)
            {
                continue;
            }

            GameObject roomGObj = ShareMethods.GetFloorGObj(roomDto.gUID);

            if (roomGObj != null)
            {
                if (roomGObj.GetComponent<Renderer>() != null)
                {
                    if (roomGObj.GetComponent<Renderer>().material != null)
                    {
                        // On "show", floors switch to the alpha shader at 100/255 (about 0.39) so
                        // the base image is visible beneath them. On "hide", alpha goes back to 1
                        // and the plain RotateUVs shader is restored.
                        if (state == "show")
                        {
                            roomGObj.GetComponent<Renderer>().material.shader =
                                Shader.Find("Custom/RotateUVs_Alpha");
                            roomGObj.GetComponent<Renderer>().
                                material.SetFloat("_Alpha", 100f / 255f);
                        }
                        else if (state == "hide")
                        {
                            roomGObj.GetComponent<Renderer>().material.SetFloat("_Alpha", 1f);
                            roomGObj.GetComponent<Renderer>().material.shader =
                                Shader.Find("Custom/RotateUVs");
                        }
                    }
                }
            }
        }

        //改变点的样式
        if (ShareMethods.curDeviceType != MyDeviceType.IOS &&
                ShareMethods.curDeviceType != MyDeviceType.Android)
            SetWallOrPointColor(state);

        // Point sprites are restyled only on non-mobile devices; mobile devices never reach
        // SetWallOrPointColor from here.
        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("ShowHideFacsimileImage end ", false);
    }

    //设置线或点的颜色
    public void SetWallOrPointColor(string state)
    {
        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("SetWallOrPointColor start ", false);
        ShareMethods.shareMethods.
            AddDiagnosisLogStrMessage("SetWallOrPointColor 1 ", false);

        //更改点的颜色
        foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
        {
            if (pointDto == null || pointDto.DeleteStatus == 1)
            {
                continue;
            }

            // Each visible point object must carry a UISprite, because its spriteName is set
            // without a null check.
            GameObject pointGObj = ShareMethods.GetPointGObj(pointDto);

            if (pointGObj != null)
            {
                // Points for which CheckPointRelationWallIsGreaterOne returns true always get
                // "Oval", whatever the state. Other points get "red" on "show" and "Oval" on
                // "hide".
                if (ShareMethods.CheckPointRelationWallIsGreaterOne(pointDto))
                {
                    pointGObj.GetComponent<UISprite>().spriteName = "Oval";
                }
                else if (state == "show")
                {
                    pointGObj.GetComponent<UISprite>().spriteName = "red";
                }
                else if (state == "hide")
                {
                    pointGObj.GetComponent<UISprite>().spriteName = "Oval";
                }
            }
        }

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("SetWallOrPointColor end ", false);
    }

    /// <summary>
    /// 点重叠时先判断
    /// 1.修改点和其相关联的点判断
    /// 2.绘制点和其相关联的点判断
    /// 3.判断其余点
    /// </summary>
    public void setCurCheckPointOverlapRelationPoints()
    {
        // The list is rebuilt on every call. It stays empty when there is no chosen point or its
        // GUID (the GameObject name) matches no point data.
        _CheckPointOverlapRelationPoints.Clear();

        if (currentChoosePoint != null)
        {
            RoomPointDto curP = ShareMethods.GetPointDataByGUID(currentChoosePoint.name);
            if (curP != null)
            {
                // Contains checks keep the list free of duplicates, because a related point can
                // appear more than once among the relation GUIDs.
                if (!_CheckPointOverlapRelationPoints.Contains(curP))
                {
                    _CheckPointOverlapRelationPoints.Add(curP);
                }

                foreach (string gUID in curP.GetAllRelationPointGUIDs())
                {
                    RoomPointDto relP = ShareMethods.GetPointDataByGUID(gUID);
                    if (relP != null)
                    {
                        if (!_CheckPointOverlapRelationPoints.Contains(relP))
                        {
                            _CheckPointOverlapRelationPoints.Add(relP);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 检查当前指针是否和点重合
    /// 1.修改点和其相关联的点判断
    /// 2.绘制点和其相关联的点判断
    /// 3.判断其余点
    /// </summary>
    void CheckPointOverlapAndHorizontalAndVertical()
    {
        // Each pass starts by hiding the marker (alpha 0) and parking both guide lines far away.
        // Only snaps that succeed below make the marker visible again at alpha 0.2.
        RemoveFollowMouseGObjAndLine();
        // Fused-point snapping runs first, so the wall and alignment steps start from the fused
        // position.
        if (FromPointToDo.TestFusePoint(followMouseGObj.transform.localPosition))
        {
            followMouseGObj.transform.localPosition = FromPointToDo.AdsorbPoint;
        }
        //读取每个墙体，判断是否吸附墙体
        foreach (RoomWallDto wallDto in ShareMethods.currentProgramData.WallList)
        {
            // Null and deleted walls are skipped, and so are walls whose endpoints cannot be
            // resolved.
            if (wallDto == null || wallDto.DeleteStatus == 1)
            {
                continue;
            }

            RoomPointDto beginPoint;
            RoomPointDto endPoint;

            ShareMethods.GetWallBeginAndEndPoint(wallDto,
                                                 out beginPoint,
                                                 out endPoint);

            if (beginPoint != null && endPoint != null)
            {
                Vector2 p1 = new Vector2((float)beginPoint.x, (float)beginPoint.y);
                Vector2 p2 = new Vector2((float)endPoint.x, (float)endPoint.y);
                Vector2 result_p = new Vector2(0f, 0f);
                bool r_inLine;

                // The marker is tested against each wall segment within overlapDifference. The
                // first wall that reports r_inLine wins, and the loop breaks, so later walls are
                // never considered.
                shareMathD.GetPointIsAdsorbsSegment(
                    p1,
                    p2,
                    new Vector2(followMouseGObj.transform.localPosition.x,
                        followMouseGObj.transform.localPosition.y),
                    PlatformDefaultValue.overlapDifference, //吸附差值
                    out result_p,
                    out r_inLine);

                if (r_inLine)
                {
                    isAdsorbsWall = true;
                    adsorbsWallObj = ShareMethods.GetWallGObj(wallDto);
                    // If the wall's GameObject is missing, isAdsorbsWall is cleared, but the
                    // marker still moves onto the wall's projected point.
                    if(adsorbsWallObj == null)
                    {
                        isAdsorbsWall = false;
                    }
                    followMouseGObj.transform.localPosition =
                        new Vector3(result_p.x, result_p.y,
                            followMouseGObj.transform.localPosition.z);
                    followMouseGObj.GetComponent<UISprite>().color =
                        new Color(1f, 1f, 1f, 0.2f);

                    break;
                }
            }
        }

        // Alignment snapping runs only while dragging or while the draw alert line is active.
        // Otherwise only the fuse and wall snaps apply.
        if (ShareMethods.isDragWallandPoint || (DrawHouseImage.current.DrawRoomAlertLine != null &&
                                                DrawHouseImage.current.DrawRoomAlertLine.activeSelf))
        {
            //初始化参数
            _CheckPointOverlapOtherPoints.Clear();

            setCurCheckPointOverlapRelationPoints();

            // While drawing a room, the last placed point also joins the relation set, so new
            // segments align with their start point first.
            if (this.isDrawRoom && DORBERIX.DrawRoom.lastPoint != null)
            {
                RoomPointDto curP = ShareMethods.GetPointDataByGUID(DORBERIX.DrawRoom.lastPoint.GUID);
                if (curP != null)
                {
                    if (!_CheckPointOverlapRelationPoints.Contains(curP))
                    {
                        _CheckPointOverlapRelationPoints.Add(curP);
                    }
                }
            }

            bool outHChanged = false;
            bool outVChanged = false;
            RoomPointDto hPoint = null;
            RoomPointDto vPoint = null;
            // The first pass passes false for both lock flags, so both axes are eligible when
            // checking the related points.
            myCheckPointOverlapPoints(
              _CheckPointOverlapRelationPoints,
              new Vector2(followMouseGObj.transform.localPosition.x,
              followMouseGObj.transform.localPosition.y), false, false,
              out outHChanged,
              out outVChanged,
              out hPoint,
              out vPoint);

            // Horizontal alignment copies the candidate's y and moves the horizontal guide onto
            // the marker at z -9. Vertical alignment copies x and places the vertical guide one
            // unit to the right at z -15.
            if (hPoint != null && outHChanged)
            {
                followMouseGObj.transform.localPosition = new Vector3(
                    followMouseGObj.transform.localPosition.x,
                    (float)hPoint.y,
                    followMouseGObj.transform.localPosition.z
                );

                horizontalLine.transform.localPosition = new Vector3(
                    followMouseGObj.transform.localPosition.x,
                    followMouseGObj.transform.localPosition.y,
                    -9
                );

                followMouseGObj.GetComponent<UISprite>().color =
                    new Color(1f, 1f, 1f, 0.2f);
            }

            if (vPoint != null && outVChanged)
            {
                followMouseGObj.transform.localPosition = new Vector3(
                    (float)vPoint.x,
                    followMouseGObj.transform.localPosition.y,
                    followMouseGObj.transform.localPosition.z
                );

                verticalLine.transform.localPosition = new Vector3(
                    followMouseGObj.transform.localPosition.x + 1,
                    followMouseGObj.transform.localPosition.y,
                    -15
                );

                followMouseGObj.GetComponent<UISprite>().color =
                    new Color(1f, 1f, 1f, 0.2f);
            }

            // The second pass runs only if at least one axis is still free. It passes the first
            // pass's flags as locks, so an axis already aligned to a related point cannot be
            // changed by an unrelated point.
            if (!outHChanged || !outVChanged)
            {
                foreach (RoomPointDto roomPointDto in ShareMethods.currentProgramData.PointList)
                {
                    if (roomPointDto == null || roomPointDto.DeleteStatus == 1)
                    {
                        continue;
                    }

                    // "Other" points are all non-deleted points outside the relation set; the
                    // other-points list was cleared at the start of this block.
                    if (!_CheckPointOverlapRelationPoints.Contains(roomPointDto))
                    {
                        if (!_CheckPointOverlapOtherPoints.Contains(roomPointDto))
                        {
                            _CheckPointOverlapOtherPoints.Add(roomPointDto);
                        }
                    }
                }

                bool outHChanged1 = false;
                bool outVChanged1 = false;
                hPoint = null;
                vPoint = null;
                // The second pass measures from the marker position the first pass may already
                // have moved. For example, after a horizontal snap to y 50, only a vertical
                // candidate is searched, from y 50.
                myCheckPointOverlapPoints(
                  _CheckPointOverlapOtherPoints,
                  new Vector2(followMouseGObj.transform.localPosition.x,
                  followMouseGObj.transform.localPosition.y), outHChanged, outVChanged,
                  out outHChanged1,
                  out outVChanged1,
                  out hPoint,
                  out vPoint);

                if (hPoint != null && outHChanged1)
                {
                    followMouseGObj.transform.localPosition = new Vector3(
                        followMouseGObj.transform.localPosition.x,
                        (float)hPoint.y,
                        followMouseGObj.transform.localPosition.z
                    );

                    horizontalLine.transform.localPosition = new Vector3(
                        followMouseGObj.transform.localPosition.x,
                        followMouseGObj.transform.localPosition.y,
                        -9
                    );

                    followMouseGObj.GetComponent<UISprite>().color =
                        new Color(1f, 1f, 1f, 0.2f);
                }

                if (vPoint != null && outVChanged1)
                {
                    followMouseGObj.transform.localPosition = new Vector3(
                        (float)vPoint.x,
                        followMouseGObj.transform.localPosition.y,
                        followMouseGObj.transform.localPosition.z
                    );

                    verticalLine.transform.localPosition = new Vector3(
                        followMouseGObj.transform.localPosition.x + 1,
                        followMouseGObj.transform.localPosition.y,
                        -15
                    );

                    followMouseGObj.GetComponent<UISprite>().color =
                        new Color(1f, 1f, 1f, 0.2f);
                }

            }
        }

        // The draw tip follows the marker when showDrawTip is set, or on Windows while
        // drawRoomScript is drawing a room.
        if (DrawHouseImage.current.showDrawTip||
            (ShareMethods.curDeviceType==MyDeviceType.Windows&&drawRoomScript.isDrawRoom))
        {
            DrawHouseImage.current.ShowDrawTipByPoint(true,
                   new Vector2(followMouseGObj.transform.localPosition.x,
                   followMouseGObj.transform.localPosition.y));
        }
    }

    void myCheckPointOverlapPoints(List<RoomPointDto> points,
        Vector2 _mouseV2,
        bool curHChanged,
        bool curVChanged,
        out bool outHChanged,
        out bool outVChanged,
        out RoomPointDto _hPoint,
        out RoomPointDto _vPoint)
    {
        // All outputs start false or null, so an empty list or an all-skipped list returns no
        // alignment.
        outHChanged = false;
        outVChanged = false;
        _hPoint = null;
        _vPoint = null;

        if (points.Count > 0)
        {
            // Touch devices pass a wider tolerance (3 instead of 1) to the horizontal and vertical
            // test.
            int v = 1;
            if (ShareMethods.curDeviceType == MyDeviceType.IOS ||
                ShareMethods.curDeviceType == MyDeviceType.Android)
            {
                v = 3;
            }
            // -1 means no candidate has been found yet for that axis.
            float tempD_h = -1;
            float tempD_v = -1;
            foreach (RoomPointDto rDto in points)
            {
                // Points marked as right-angle neighbours of the dragged point are skipped and
                // never become alignment targets.
                if(rightAnglePoints != null)
                {
                    if(rightAnglePoints.Contains(rDto))
                    {
                        continue;
                    }
                }
                bool outhLC = false;
                bool outvLC = false;
                // The full Euclidean distance, not the axis offset, decides which candidate is
                // nearest on each axis.
                float tempD = Vector2.Distance(_mouseV2, rDto.MyV2());
                shareMathD.CheckPointHorizontalAndVertical(rDto.MyV2(),
                                                        _mouseV2,
                                                        ref outhLC,
                                                        ref outvLC,
                                                        v,
                                                        false);

                // A horizontal candidate must pass the helper test, have an unlocked axis, be
                // nearer than the current pick and have a y gap under overlapDifference. With the
                // mouse at (100,50), B(150,49.5) beats A(300,51) because 50 is less than 200.
                if (outhLC && !curHChanged)
                {
                    if (tempD_h <= -1 || tempD_h > tempD)
                    {
                        if (Mathf.Abs((float)rDto.y - _mouseV2.y) < PlatformDefaultValue.overlapDifference)
                        {
                            tempD_h = tempD;
                            _hPoint = rDto;
                        }
                    }
                }

                if (outvLC && !curVChanged)
                {
                    if (tempD_v <= -1 || tempD_v > tempD)
                    {
                        if (Mathf.Abs((float)rDto.x - _mouseV2.x) < PlatformDefaultValue.overlapDifference)
                        {
                            tempD_v = tempD;
                            _vPoint = rDto;
                        }
                    }
                }

            }

            // The out flags end up true exactly when a point was picked for that axis, because
            // picks only happen when the axis is unlocked.
            if (_hPoint != null && !curHChanged)
            {
                outHChanged = true;
            }
            if (_vPoint != null && !curVChanged)
            {
                outVChanged = true;
            }
        }
    }


    /// <summary>
    /// 重合判断，判断两点是否重合
    /// </summary>
    /// <param name="p1">p1.</param>
    /// <param name="p2">p2.</param>
    void CheckPointIsOverlap(Vector2 p1, Vector2 p2, out bool isOverlap)
    {
        // The comparison is strict, so two points exactly overlapDifference apart do not count as
        // overlapping.
        isOverlap = false;
        float d = shareMathD.DistanceLine(p1, p2);

        if (d < PlatformDefaultValue.overlapDifference)
        {
            isOverlap = true;
        }
    }

    public void RemoveFollowMouseGObjAndLine()
    {
        // The marker is hidden through alpha 0 rather than being deactivated. The guide lines are
        // moved 10000 units away rather than disabled.
        followMouseGObj.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
        horizontalLine.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
        verticalLine.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
    }

    public void WallWithJudgementRightAngle(GameObject curMovePointGObj)
    {
        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("WallWithJudgementRightAngle start ", false);

        // The list is cleared before the null and lookup checks. An early return therefore leaves
        // it empty without passing it to the drag editor.
        rightAnglePoints.Clear();

        if (curMovePointGObj == null)
        {
            return;
        }

        RoomPointDto curP = null;
        // The moved point is found by matching its GUID with the GameObject's name, and deleted
        // points are skipped.
        foreach (RoomPointDto pointDto in ShareMethods.currentProgramData.PointList)
        {
            if (pointDto.DeleteStatus == 1)
            {
                continue;
            }

            if (pointDto.gUID == curMovePointGObj.name)
            {
                curP = pointDto;
                break;
            }
        }

        if (curP == null)
        {
            return;
        }

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("WallWithJudgementRightAngle 1 ", false);

        List<RoomWallDto> tempDTOs1;
        List<RoomWallDto> tempDTOs2;
        // The point's walls come in two lists, which GetOrderlyArrange merges into one ordered
        // list used for the neighbour pairs.
        ShareMethods.GetWallsByPoint(curP, out tempDTOs1, out tempDTOs2);

        List<RoomWallDto> tempDTOs3 = ShareMethods.GetOrderlyArrange(curP, tempDTOs1, tempDTOs2);

        // A single wall has no pair to compare. Otherwise each wall is paired with the next, and
        // the last wraps to the first: with 3 walls the pairs are (0,1), (1,2) and (2,0), and with
        // 2 walls the same pair is checked twice.
        if (tempDTOs3.Count != 1)
        {
            //每两个墙体，判断墙体是否垂直
            for (int i = 0; i < tempDTOs3.Count; i++)
            {
                RoomWallDto wallDto1 = tempDTOs3[i];
                RoomWallDto wallDto2;
                if (i + 1 == tempDTOs3.Count)
                {
                    wallDto2 = tempDTOs3[0];
                }
                else
                {
                    wallDto2 = tempDTOs3[i + 1];
                }
                RoomPointDto p1, p2, p3;
                p2 = curP;

                RoomPointDto tempPointDto1 = ShareMethods.GetPointDataByGUID(wallDto1.BeginPointGUID);
                RoomPointDto tempPointDto2 = ShareMethods.GetPointDataByGUID(wallDto1.EndPointGUID);
                // For each wall, the endpoint that is not the moved point (compared by reference)
                // becomes the far point.
                if (curP == tempPointDto1)
                {
                    p1 = tempPointDto2;
                }
                else
                {
                    p1 = tempPointDto1;
                }

                RoomPointDto tempPointDto3 = ShareMethods.GetPointDataByGUID(wallDto2.BeginPointGUID);
                RoomPointDto tempPointDto4 = ShareMethods.GetPointDataByGUID(wallDto2.EndPointGUID);
                if (curP == tempPointDto3)
                {
                    p3 = tempPointDto4;
                }
                else
                {
                    p3 = tempPointDto3;
                }

                //求线条夹角
                float tempF = shareMathD.GetThreePointAngel(
                    new Vector2((float)p2.x, (float)p2.y),
                    new Vector2((float)p1.x, (float)p1.y),
                    new Vector2((float)p3.x, (float)p3.y));

                // The angle at the moved point between the two far points must lie strictly
                // between 89 and 91 for both far points to be recorded.
                if (89 < tempF && tempF < 91)
                {
                    // changeXnum marks a far point whose x is within 1 unit of the moved point;
                    // otherwise changeYnum marks one whose y is within 1 unit. A diagonal right
                    // angle sets neither flag but is still recorded.
                    p1.changeXnum = false;
                    p1.changeYnum = false;
                    if (Mathf.Abs((float)p1.x - (float)curP.x) < 1)
                    {
                        p1.changeXnum = true;
                    }
                    else if (Mathf.Abs((float)p1.y - (float)curP.y) < 1)
                    {
                        p1.changeYnum = true;
                    }
                    if (!rightAnglePoints.Contains(p1))
                    {
                        rightAnglePoints.Add(p1);
                    }

                    p3.changeXnum = false;
                    p3.changeYnum = false;
                    if (Mathf.Abs((float)p3.x - (float)curP.x) < 1)
                    {
                        p3.changeXnum = true;
                    }
                    else if (Mathf.Abs((float)p3.y - (float)curP.y) < 1)
                    {
                        p3.changeYnum = true;
                    }
                    if (!rightAnglePoints.Contains(p3))
                    {
                        rightAnglePoints.Add(p3);
                    }
                }
            }
        }

        // The collected right-angle neighbours go to the 2D point editor, and
        // myCheckPointOverlapPoints also skips them.
        DragPoingOrWall.current.athena2DPointEdit
            .SetdragCurPointRelationPoints(rightAnglePoints);

        ShareMethods.shareMethods.
        AddDiagnosisLogStrMessage("WallWithJudgementRightAngle end ", false);
    }
}
