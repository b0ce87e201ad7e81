/*
 * Builds stencil masks that let a wall show an opening where a piece of furniture sits, and turns
 * finished downloads into scene objects. MakeWallHoleMeshCreateGObj casts 360 rays at the
 * furniture's own parts to collect an outline. It fans that outline into a mask mesh under a
 * "GetMeshPar" child and adds flattened, glass-shaded copies of the furniture beside it. It then
 * gives the wall, its attached objects, the furniture and the mask a stencil value and render
 * queue taken from the shared Stencil and RenderQueen counters. RefreshWallHoleObj reapplies a
 * wall's stencil and queue to an existing mask, first allotting new values if the wall still reads
 * 1. downloadAssetEnd either clears pending bookkeeping after a failed download or starts the
 * creation or update step that matches the product sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class DownloadAndCreateAssect : MonoBehaviour {
    /// <summary>
    /// Coroutine that builds the mask for one furniture object. For default models, SetFurnture
    /// itself holds the parts and XNTGObj is switched on only while the work runs. For other
    /// models, the first child of SetFurnture holds the parts.
    /// </summary>
    IEnumerator MakeWallHoleMeshCreateGObj(GameObject SetFurnture, GameObject XNTGObj, bool isDefModel)
    {
        // Default models wait until the end of the current frame before the hierarchy is read.
        if (isDefModel)
        {
            yield return new WaitForEndOfFrame();
        }
        // This first child is the container for non-default models; default models replace it with
        // SetFurnture's own transform just below.
        Transform Parent = SetFurnture.transform.GetChild(0);
        if (isDefModel)
        {
            // XNTGObj is activated before its collider is used, and it is switched off again at
            // the very end for default models.
            XNTGObj.SetActive(true);
            Parent = SetFurnture.transform;
            yield return new WaitForEndOfFrame();
        }
        if (Parent != null && XNTGObj != null)
        {

            BoxCollider _box = XNTGObj.GetComponent<BoxCollider>();
            // A missing BoxCollider is only added for default models; its size later sets the
            // height of the ray centre and the radius of the ray ring.
            if (isDefModel && _box == null)
            {
                _box = XNTGObj.AddComponent<BoxCollider>();
            }
            Vector3 BoundsSize = _box.size;

            // "GetMeshPar" is created further down, so its presence means the mask is already
            // built, and the whole construction is skipped for this Parent.
            if (Parent.Find("GetMeshPar") == null)
            {
                // Every part except "Furniture_XNT" gets a temporary convex MeshCollider so that
                // the rays below can hit it; these colliders are removed again once the outline is
                // collected.
                for (int a = 0; a < Parent.childCount; a++)
                {
                    if (Parent.GetChild(a) != null && Parent.GetChild(a).name == "Furniture_XNT")
                    {
                        continue;
                    }
                    MeshCollider _mesh = Parent.GetChild(a).gameObject.AddComponent<MeshCollider>();
                    _mesh.inflateMesh = true;
                    _mesh.convex = true;
                }
                // One frame passes between adding the colliders and casting the rays.
                yield return new WaitForEndOfFrame();
                // CenterToRay marks the point every ray aims at. It is placed at the furniture's
                // world position, parented with that world position kept, then raised along
                // Parent's local y by half the box depth. For example, a size.z of 2 raises it by
                // 1 local unit.
                GameObject CenterToRay = new GameObject("CenterToRay");
                CenterToRay.transform.position = SetFurnture.transform.position;
                CenterToRay.transform.parent = Parent;

                CenterToRay.transform.localPosition = new Vector3(CenterToRay.transform.localPosition.x, CenterToRay.transform.localPosition.y + BoundsSize.z / 2f, CenterToRay.transform.localPosition.z);


                // The aim point is copied now, while the helper still sits where it was placed,
                // and every ray below aims at this stored world position.
                Vector3 CenterToRayPos = CenterToRay.transform.position;

                GameObject RotationToRay = new GameObject("RotationToRay");
                RotationToRay.transform.position = SetFurnture.transform.position;
                RotationToRay.transform.parent = Parent;
                float fixNum = BoundsSize.z;
                if (BoundsSize.x > fixNum)
                {
                    fixNum = BoundsSize.x;
                }
                RotationToRay.transform.localPosition = new Vector3(RotationToRay.transform.localPosition.x, RotationToRay.transform.localPosition.y + fixNum, RotationToRay.transform.localPosition.z);
                // Vertex 0 of the mask is this centre; outline points follow in angular order.
                List<Vector3> RecordVertices = new List<Vector3>();
                RecordVertices.Add(CenterToRayPos);
                // Non-default models shift Parent by 0.05 on local z while the rays are cast, and
                // it is returned to zero after the loop.
                if (!isDefModel)
                {
                    Parent.transform.localPosition = new Vector3(0, 0, 0.05f);
                }
                // R is half the diagonal of the box's x–z footprint. For example, a size of x = 2
                // and z = 1.5 gives sqrt(1 + 0.5625) = 1.25, so the rays start on a circle of
                // radius 2.25, one unit beyond that footprint.
                float R = Mathf.Sqrt(Mathf.Pow(XNTGObj.GetComponent<BoxCollider>().size.x / 2f, 2) + Mathf.Pow(XNTGObj.GetComponent<BoxCollider>().size.z / 2f, 2));
                // One ray per whole degree. At a = 0 the start point is (R+1, size.z/2, 0) in
                // Parent's local space; at a = 90 it is (0, R+1 + size.z/2, 0). The ring lies in
                // the local x–y plane and is raised by the same half depth used for CenterToRay.
                for (int a = 0; a < 360; a++)
                {
                    float Xf = (R + 1) * Mathf.Cos(a * Mathf.PI / 180);
                    float Yf = (R + 1) * Mathf.Sin(a * Mathf.PI / 180);
                    RotationToRay.transform.localPosition = new Vector3(Xf, Yf + XNTGObj.GetComponent<BoxCollider>().size.z / 2f, 0);
                    // Each ray points inward from the ring position toward the stored centre, and
                    // RaycastAll returns every collider along it up to 10000 units, in no
                    // guaranteed order.
                    Vector3 ToRay = CenterToRayPos - RotationToRay.transform.position;
                    ToRay = ToRay.normalized;
                    Ray ray = new Ray(RotationToRay.transform.position, ToRay); // 创建一条射线rays向量origin点到点direction方向的射线
                    RaycastHit[] hits;
                    hits = Physics.RaycastAll(ray, 10000);//所有碰撞体返回给hits
                    // _dis_2 is the distance limit for accepted hits and is never changed. dis
                    // starts equal to it and then holds the nearest accepted distance found so
                    // far.
                    float _dis_2 = Vector3.Distance(RotationToRay.transform.position, CenterToRay.transform.localPosition);
                    float dis = Vector3.Distance(RotationToRay.transform.position, CenterToRay.transform.localPosition);
                    Vector3 Point = Vector3.zero;
                    if (hits.Length > 0)
                    {
                        // IsX stays true until a hit is accepted; it also selects the fallback
                        // search below.
                        bool IsX = true;
                        RaycastHit t;
                        string _s = null;
                        foreach (RaycastHit tOld in hits)
                        {
                            t = tOld;
                            // The first pass accepts only direct children of Parent other than
                            // "Furniture_XNT", which are the parts that received temporary
                            // colliders.
                            if (t.transform.parent == Parent && t.transform.name != "Furniture_XNT")
                            {
                                // Passing Vector3 values to Vector2.Distance drops their z
                                // components, so distances here are measured in world x and y
                                // only.
                                if (Vector2.Distance(RotationToRay.transform.position, t.point) <= _dis_2) //离当前点射线最近并且小于中点射线的长度
                                {
                                    if (IsX)
                                    {
                                        dis = Vector2.Distance(RotationToRay.transform.position, t.point);
                                        Point = t.point;
                                        IsX = false;
                                        _s = t.transform.name;
                                    }
                                    else if (Vector2.Distance(RotationToRay.transform.position, t.point) < dis) //还能找到下一个碰撞体
                                    {
                                        dis = Vector2.Distance(RotationToRay.transform.position, t.point);
                                        Point = t.point;
                                        _s = t.transform.name;
                                    }
                                }
                            }
                        }
                        // The fallback pass runs only if no part was hit. It takes the nearest
                        // "Furniture_XNT" hit whose parent is Parent or that has no parent, within
                        // the same distance limit.
                        if (IsX)
                        {
                            foreach (RaycastHit tOld in hits)
                            {
                                t = tOld;
                                // A hit is skipped unless its name is "Furniture_XNT", its parent
                                // is Parent or null, and its x–y distance is within _dis_2.
                                if ((t.transform.parent != null && t.transform.parent != Parent) || t.transform.name != "Furniture_XNT" || Vector2.Distance(RotationToRay.transform.position, t.point) > _dis_2)
                                {
                                    continue;
                                }
                                if (IsX)
                                {
                                    dis = Vector2.Distance(RotationToRay.transform.position, t.point);
                                    Point = t.point;
                                    IsX = false;
                                    _s = t.transform.name;
                                }
                                else if (Vector2.Distance(RotationToRay.transform.position, t.point) < dis)
                                {
                                    dis = Vector2.Distance(RotationToRay.transform.position, t.point);
                                    Point = t.point;
                                    _s = t.transform.name;
                                }
                            }
                        }

                        // Angles with no accepted hit add no vertex, so the outline can hold
                        // anywhere from 0 to 360 points.
                        if (!IsX)
                        {
                            RecordVertices.Add(Point);
                        }
                    }
                }
                if (!isDefModel)
                {
                    // This undoes the temporary 0.05 shift before the mask and clones are placed.
                    Parent.transform.localPosition = Vector3.zero;
                }
                // DestroyImmediate removes the MeshCollider from each non-"Furniture_XNT" child at
                // once, which includes those added above, so the parts carry no extra colliders
                // afterwards.
                for (int a = 0; a < Parent.childCount; a++)
                {
                    if (Parent.GetChild(a).name == "Furniture_XNT")
                    {
                        continue;
                    }
                    if (Parent.GetChild(a).gameObject.GetComponent<MeshCollider>() != null)
                    {
                        GameObject.DestroyImmediate(Parent.GetChild(a).gameObject.GetComponent<MeshCollider>());
                    }
                }
                // The outline is fanned from vertex 0. Each triangle is added in both windings so
                // the mask has faces on both sides. With 5 vertices, the loop adds (0,1,2),
                // (0,2,3) and (0,3,4), each also reversed.
                List<int> Tri = new List<int>();
                for (int a = 0; a < RecordVertices.Count - 2; a++)
                {
                    Tri.Add(0);
                    Tri.Add(a + 1);
                    Tri.Add(a + 2);
                    Tri.Add(0);
                    Tri.Add(a + 2);
                    Tri.Add(a + 1);
                }
                // A final pair joins index Count-2 back to vertex 1. With 5 vertices this adds
                // (0,3,1) and (0,1,3).
                Tri.Add(0);
                Tri.Add(RecordVertices.Count - 2);
                Tri.Add(1);
                Tri.Add(0);
                Tri.Add(1);
                Tri.Add(RecordVertices.Count - 2);
                int[] triangles = Tri.ToArray();

                Mesh MaskMesh = new Mesh();
                // With only the centre recorded, the mesh is left empty and the triangle list is
                // never assigned.
                if (RecordVertices.Count > 1)
                {
                    MaskMesh.SetVertices(RecordVertices);
                    MaskMesh.triangles = triangles;
                    MaskMesh.RecalculateNormals();
                    MaskMesh.RecalculateBounds();
                }


                // Creating "GetMeshPar" marks this Parent as done for the check above. It sits at
                // Parent's origin with unit scale.
                GameObject GetMeshPartent = new GameObject("GetMeshPar");
                GetMeshPartent.transform.parent = Parent;
                GetMeshPartent.transform.localPosition = Vector3.zero;
                GetMeshPartent.transform.localScale = Vector3.one;

                // MaskMeshObj is created at the world origin and then parented with its world pose
                // kept. The world-space hit points therefore line up with the furniture as it
                // stands at this moment.
                GameObject MaskMeshObj = new GameObject("MaskMesh");
                MaskMeshObj.AddComponent<MeshFilter>();
                MaskMeshObj.GetComponent<MeshFilter>().mesh = MaskMesh;
                MaskMeshObj.AddComponent<MeshRenderer>();
                MaskMeshObj.transform.parent = GetMeshPartent.transform;
                // The count is taken after "GetMeshPar" is added. Clones made below are moved out
                // of Parent straight away, so the child indices used in the loops stay valid.
                int ChildCount = Parent.childCount;
                GameObject WallMesh_A = null;
                GameObject WallMesh_B = null;
                // A stencil value of 1 is treated as "this wall has no stencil of its own yet"; 1
                // is also the result when WallMesh_A is not found.
                int nowStencil = 1;
                // The wall meshes are siblings of Parent for default models and siblings of
                // Parent's parent otherwise, matching the two ways Parent is chosen.
                if (isDefModel)
                {
                    if (Parent.parent.Find("WallMesh_A") != null)
                    {
                        WallMesh_A = Parent.parent.Find("WallMesh_A").gameObject;
                    }
                    if (Parent.parent.Find("WallMesh_B") != null)
                    {
                        WallMesh_B = Parent.parent.Find("WallMesh_B").gameObject;
                    }
                }
                else
                {
                    if (Parent.parent.parent.Find("WallMesh_A") != null)
                    {
                        WallMesh_A = Parent.parent.parent.Find("WallMesh_A").gameObject;
                    }
                    if (Parent.parent.parent.Find("WallMesh_B") != null)
                    {
                        WallMesh_B = Parent.parent.parent.Find("WallMesh_B").gameObject;
                    }
                }
                if (WallMesh_A != null)
                {
                    // Reading Renderer.material gives this renderer its own material instance, so
                    // the stencil and queue changes below affect only this wall's objects.
                    nowStencil = WallMesh_A.GetComponent<Renderer>().material.GetInt("_Stencil");
                }
                // This is the first hole on the wall. The wall faces, the objects
                // ShareMethods.GetWallTiJiaoXianAndDingXian returns for sides "a" and "b", and the
                // wall's YaoXian objects all take the current Stencil and RenderQueen.
                if (nowStencil == 1)
                {
                    if (WallMesh_A != null)
                    {
                        WallMesh_A.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                        WallMesh_A.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                    }
                    if (WallMesh_B != null)
                    {
                        WallMesh_B.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                        WallMesh_B.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                    }
                    GameObject _box_T = null;
                    GameObject _box_D = null;

                    if (isDefModel)
                    {
                        // The wall's GUID is the name of the wall transform, at the same depth
                        // used to find the wall meshes.
                        ShareMethods.GetWallTiJiaoXianAndDingXian(Parent.parent.name, "a", out _box_T, out _box_D);
                    }
                    else
                    {
                        ShareMethods.GetWallTiJiaoXianAndDingXian(Parent.parent.parent.name, "a", out _box_T, out _box_D);
                    }
                    if (_box_T != null && _box_T.GetComponent<Renderer>() != null)
                    {
                        _box_T.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                        _box_T.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                    }
                    if (_box_D != null && _box_D.GetComponent<Renderer>() != null)
                    {
                        _box_D.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                        _box_D.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                    }

                    // Both outputs are cleared before side "b" is looked up, so a stale side "a"
                    // object is never styled twice.
                    _box_T = null;
                    _box_D = null;

                    if (isDefModel)
                    {
                        ShareMethods.GetWallTiJiaoXianAndDingXian(Parent.parent.name, "b", out _box_T, out _box_D);
                    }
                    else
                    {
                        ShareMethods.GetWallTiJiaoXianAndDingXian(Parent.parent.parent.name, "b", out _box_T, out _box_D);
                    }
                    if (_box_T != null && _box_T.GetComponent<Renderer>() != null)
                    {
                        _box_T.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                        _box_T.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                    }

                    if (_box_D != null && _box_D.GetComponent<Renderer>() != null)
                    {
                        _box_D.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                        _box_D.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                    }

                    RoomWallDto WallTempDto = null;
                    if (isDefModel)
                    {
                        WallTempDto = ShareMethods.GetWallDataByGUID(Parent.parent.name);
                    }
                    else
                    {
                        WallTempDto = ShareMethods.GetWallDataByGUID(Parent.parent.parent.name);
                    }
                    if (WallTempDto != null)
                    {
                        // Each YaoXianList entry contributes two objects, found by line.GUID and
                        // by line.WallTex.GUID under GlobalObject.yaoXianParent; either may be
                        // missing and is then skipped.
                        foreach (YaoXianDto line in WallTempDto.YaoXianList)
                        {
                            GameObject _YaoXianDto = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, line.GUID);

                            if (_YaoXianDto != null && _YaoXianDto.GetComponent<Renderer>() != null)
                            {
                                _YaoXianDto.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                                _YaoXianDto.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                            }
                            GameObject _YaoXianWallTexDto = ShareMethods.GetSubGameObjectBySubName(GlobalObject.yaoXianParent, line.WallTex.GUID);
                            if (_YaoXianWallTexDto != null && _YaoXianWallTexDto.GetComponent<Renderer>() != null)
                            {

                                _YaoXianWallTexDto.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                                _YaoXianWallTexDto.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                            }
                        }
                    }

                    // Only children whose names contain "Furniture" (other than "Furniture_XNT")
                    // are drawn in the wall's queue and copied into the mask.
                    for (int a = 0; a < ChildCount; a++)
                    {
                        if (Parent.GetChild(a).name != "Furniture_XNT" && Parent.GetChild(a).name.Contains("Furniture"))
                        {
                            foreach (var _oldmaterial in Parent.GetChild(a).GetComponent<Renderer>().materials)
                            {
                                _oldmaterial.renderQueue = RenderQueen;
                            }
                            // The copy is created under Parent, renamed, squashed to zero height
                            // on its local y axis, and then moved under "GetMeshPar" with its
                            // world pose kept.
                            GameObject _GetMeshObj = GameObject.Instantiate(Parent.GetChild(a).gameObject, Parent);
                            _GetMeshObj.name = "OrginMeshObj";
                            _GetMeshObj.transform.localScale = new Vector3(1, 0, 1);
                            _GetMeshObj.transform.parent = GetMeshPartent.transform;
                        }
                    }
                    // Everything under "GetMeshPar" (the mask mesh and the flattened copies) is
                    // shown with the "Custom/Glass" shader. It uses the wall's stencil and a queue
                    // one lower, so it is drawn just before the wall and furniture.
                    foreach (MeshRenderer _render in GetMeshPartent.GetComponentsInChildren<MeshRenderer>())
                    {
                        _render.enabled = true;
                        foreach (Material _CopymaterialA in _render.materials)
                        {
                            _CopymaterialA.shader = Shader.Find("Custom/Glass");
                            _CopymaterialA.SetInt("_Stencil", Stencil);
                            _CopymaterialA.renderQueue = RenderQueen - 1;
                        }

                    }
                    // Each wall gets a fresh stencil and a pair of queue slots. If Stencil is 2
                    // and RenderQueen is 3000, this wall uses 2 with queues 3000 and 2999, and the
                    // next wall gets 3 with 3002 and 3001.
                    Stencil = Stencil + 1;
                    RenderQueen = RenderQueen + 2;

                }
                else
                {
                    // The wall already owns a stencil, so this hole reuses the wall's stencil and
                    // queue and the counters are left unchanged.
                    for (int a = 0; a < ChildCount; a++)
                    {
                        if (Parent.GetChild(a).name != "Furniture_XNT" && Parent.GetChild(a).name.Contains("Furniture"))
                        {
                            foreach (var _oldmaterial in Parent.GetChild(a).GetComponent<Renderer>().materials)
                            {
                                if (WallMesh_A != null)
                                {
                                    // Furniture materials follow the queue WallMesh_A already has;
                                    // without WallMesh_A they keep their own queue.
                                    _oldmaterial.renderQueue = WallMesh_A.GetComponent<Renderer>().material.renderQueue;
                                }

                            }
                            GameObject _GetMeshObj = GameObject.Instantiate(Parent.GetChild(a).gameObject, Parent);
                            _GetMeshObj.name = "OrginMeshObj";
                            _GetMeshObj.transform.localScale = new Vector3(1, 0, 1);
                            _GetMeshObj.transform.parent = GetMeshPartent.transform;
                        }
                    }
                    foreach (MeshRenderer _render in GetMeshPartent.GetComponentsInChildren<MeshRenderer>())
                    {
                        _render.enabled = true;
                        foreach (Material _CopymaterialA in _render.materials)
                        {
                            _CopymaterialA.shader = Shader.Find("Custom/Glass");
                            _CopymaterialA.SetInt("_Stencil", nowStencil);
                            if (WallMesh_A != null)
                            {
                                _CopymaterialA.renderQueue = WallMesh_A.GetComponent<Renderer>().material.renderQueue - 1;
                            }
                        }
                    }
                }
                // The furniture's own MeshCollider is expected to be present here; it is made
                // convex and inflated with a 0.05 skin width.
                XNTGObj.GetComponent<MeshCollider>().convex = true;
                XNTGObj.GetComponent<MeshCollider>().inflateMesh = true;
                XNTGObj.GetComponent<MeshCollider>().skinWidth = 0.05f;
                // Destroy removes the two ray helpers at the end of the frame, since the rays are
                // done.
                GameObject.Destroy(CenterToRay);
                GameObject.Destroy(RotationToRay);

            }
        }
        // This runs whether or not a mask was built, so default models always end with XNTGObj
        // inactive.
        if (isDefModel)
        {
            XNTGObj.SetActive(false);
        }
    }
    /// <summary>
    /// Re-syncs an existing mask with its wall. It finds the product by GUID and uses its first
    /// child as Parent, the same container non-default models use in MakeWallHoleMeshCreateGObj.
    /// </summary>
    public void RefreshWallHoleObj(RoomWallDto walldto, string GUID)
    {
        GameObject SetFurnture = ShareMethods.GetProduct3DGObj(GUID);
        if (SetFurnture == null)
        {
            return;
        }
        Transform Parent = SetFurnture.transform.GetChild(0);
        GameObject WallMesh_A = null;
        GameObject WallMesh_B = null;
        // The wall is matched by name against walldto.gUID, and only its direct children are
        // searched for the two wall meshes.
        foreach (GameObject _WallParent in CHouse3D.all3DWallParent)
        {


            if (_WallParent != null && walldto.gUID == _WallParent.name)
            {
                for (int a = 0; a < _WallParent.transform.childCount; a++)
                {
                    GameObject child = _WallParent.transform.GetChild(a).gameObject;
                    if (child.name == "WallMesh_A")
                    {
                        WallMesh_A = child;
                    }
                    else if (child.name == "WallMesh_B")
                    {
                        WallMesh_B = child;
                    }
                    // The search stops as soon as both meshes are found. The outer break below
                    // ends the scan of walls too.
                    if (WallMesh_A != null && WallMesh_B != null)
                    {
                        break;
                    }
                }
            }
            if (WallMesh_A != null && WallMesh_B != null)
            {
                break;
            }
        }

        // Nothing changes unless both wall meshes were found.
        if (SetFurnture != null && WallMesh_A != null && WallMesh_B != null)
        {
            int nowStencil = WallMesh_A.GetComponent<Renderer>().material.GetInt("_Stencil");
            int nowQueen = WallMesh_A.GetComponent<Renderer>().material.renderQueue;
            // A wall still reading 1 is given the next stencil and queue, advancing the counters
            // by 1 and 2 as in MakeWallHoleMeshCreateGObj.
            if (nowStencil == 1)
            {
                WallMesh_A.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                WallMesh_B.GetComponent<Renderer>().material.SetInt("_Stencil", Stencil);
                nowStencil = Stencil;
                Stencil = Stencil + 1;
                WallMesh_A.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                WallMesh_B.GetComponent<Renderer>().material.renderQueue = RenderQueen;
                nowQueen = RenderQueen;
                RenderQueen = RenderQueen + 2;
            }
            // If no mask exists yet, only the furniture queue below is updated.
            Transform GetMeshPartent = Parent.Find("GetMeshPar");
            if (GetMeshPartent != null)
            {
                foreach (var _render in GetMeshPartent.GetComponentsInChildren<Renderer>().ToList())
                {
                    foreach (Material _CopymaterialA in _render.materials.ToList())
                    {
                        // Mask materials take the wall's stencil and a queue one below the wall,
                        // keeping the shader they already have.
                        _CopymaterialA.SetInt("_Stencil", nowStencil);
                        _CopymaterialA.renderQueue = nowQueen - 1;
                    }
                }
            }
            int ChildCount = Parent.childCount;
            for (int a = 0; a < ChildCount; a++)
            {
                // The same "Furniture" name filter as at creation decides which parts are drawn in
                // the wall's queue.
                if (Parent.GetChild(a).name != "Furniture_XNT" && Parent.GetChild(a).name.Contains("Furniture"))
                {
                    foreach (var _oldmaterial in Parent.GetChild(a).GetComponent<Renderer>().materials)
                    {
                        _oldmaterial.renderQueue = nowQueen;
                    }
                }
            }
            WallMesh_A = null;
            WallMesh_B = null;
        }

    }
    /// <summary>
    /// 下载模型结束后 产生游戏物体 进行赋值
    /// </summary>
    /// <param name="proDto"></param>
    /// <param name="roomProDto"></param>
    /// <param name="isError"></param>
    /// <param name="waitingGUID"></param>

    public void downloadAssetEnd(Products proDto, RoomProductDto roomProDto, bool isError, string waitingGUID)
    {
        // Called once a download finishes. isError selects between undoing the pending load and
        // creating the product's scene object.
        ShareMethods.shareMethods.AddLogStrMessage("downloadAssetEnd", false);
        if (isError)
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downloadAssetEnd 1", false);
            CSencesController.Instance.fnNewAlertCommonToast3DToIOS("产品下载失败", 0);
            // Lookups read a copy of waitingLoadDic taken on entry, while removals go to the live
            // dictionary.
            Dictionary<string, string> _waitingLoadDic = new Dictionary<string, string>(waitingLoadDic);
            string getwait = waitingGUID;
            // The pending entry is removed only if it maps to this product's ID. The plain
            // waitingGUID key is tried first, then waitingGUID + "_3D", and at most one of them is
            // removed.
            if (!string.IsNullOrEmpty(getwait) && _waitingLoadDic.ContainsKey(getwait) && proDto != null&& _waitingLoadDic[getwait]== proDto.ID)
            {
                waitingLoadDic.Remove(getwait);
            }
            else if (!string.IsNullOrEmpty(getwait) && _waitingLoadDic.ContainsKey(getwait + "_3D") && proDto != null && _waitingLoadDic[getwait + "_3D"] == proDto.ID)
            {
                waitingLoadDic.Remove(getwait + "_3D");
            }

            // Any loading box registered under waitingGUID in the 2D, 3D or general collection is
            // passed to that collection's Destroy.
            if (!string.IsNullOrEmpty(getwait) && _2DLoadingBoxDic.ContainsKey(getwait))
            {
                _2DLoadingBoxDic.Destroy(getwait);
            }
            if (!string.IsNullOrEmpty(getwait) && _3DLoadingBoxDic.ContainsKey(getwait))
            {
                _3DLoadingBoxDic.Destroy(getwait);
            }

            if (!string.IsNullOrEmpty(getwait) && loadingBoxs.ContainsKey(getwait))
            {
                loadingBoxs.Destroy(getwait);
            }
            // Door, window-type and wall-hole downloads also drop their waiting DTO, keyed by
            // waitingGUID, from the matching dictionary.
            if (proDto != null)
            {
                switch (proDto.proSort)
                {
                    //门
                    case ProduceSortList.defaultMenID:
                        if (!string.IsNullOrEmpty(getwait) && _doorDtoDic.ContainsKey(getwait))
                        {
                            _doorDtoDic.Remove(getwait);
                        }
                        break;
                    //窗户
                    case ProduceSortList.defaultChuangID:
                    case ProduceSortList.defaultLuoDiChuangID:
                    case ProduceSortList.defultYangTai:
                        if (!string.IsNullOrEmpty(getwait) && _winDtoDic.ContainsKey(getwait))
                        {
                            _winDtoDic.Remove(getwait);
                        }
                        break;
                    //内墙孔洞
                    case ProduceSortList.defaultWallHole:
                        if (!string.IsNullOrEmpty(getwait) && _holeDtoDic.ContainsKey(getwait))
                        {
                            _holeDtoDic.Remove(getwait);
                        }
                        break;
                }
            }
        }
        else
        {
            ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downloadAssetEnd 2", false);
            // This path reads proDto.ID and proDto.proSort directly.
            ChangeGroupDownloadProIDs(proDto.ID);
            // Most sorts start a coroutine on this MonoBehaviour. Wallpaper-type sorts are applied
            // synchronously, and a few sorts do nothing.
            switch (proDto.proSort)
            {
                //门
                case ProduceSortList.defaultMenID:
                    StartCoroutine(CreateDoorGobj(proDto, waitingGUID));
                    break;
                //窗户
                case ProduceSortList.defultYangTai:
                case ProduceSortList.defaultChuangID:
                case ProduceSortList.defaultLuoDiChuangID:

                    StartCoroutine(CreateWinGobj(proDto, waitingGUID));
                    break;
                //内墙孔洞
                case ProduceSortList.defaultWallHole:
                    StartCoroutine(CreateHoleGobj(proDto, waitingGUID));
                    break;
                //墙纸墙布不要产生游戏物体
                case ProduceSortList.defaultQiangZhuanID:
                case ProduceSortList.defaultQiangZhiID:
                case ProduceSortList.defaultZhengQiang:
                    ModificationWallPaper(proDto, roomProDto, waitingGUID);
                    break;
                //踢脚线和顶线不要产生游戏物体
                case ProduceSortList.defaultTiJiaoXian:
                    break;
                case ProduceSortList.defaultDingXian:
                    break;
                //地板 地砖改变地板贴图
                case ProduceSortList.defaultDiBanID:
                case ProduceSortList.defaultDiZhuanID:
                    StartCoroutine(ModificationFloorTexture(proDto, waitingGUID));
                    break;
                //天花板不要产生游戏物体
                case ProduceSortList.defaultTianHuaBanID:
                    break;
                //其他所有都要产生游戏物体
                case ProduceSortList.defaultPinHua:
                case ProduceSortList.defaultBedID:
                case ProduceSortList.defaultShiPinID:
                case ProduceSortList.defaultDiTanID:
                case ProduceSortList.defaultHuanRaoZhuo:
                case ProduceSortList.defaultHuanRaoYi:
                case ProduceSortList.defaultCommon:
                    StartCoroutine(CreateProductGobj(proDto, waitingGUID));
                    break;
                //吊顶
                case ProduceSortList.defaultDingQi:
                //扣板
                case ProduceSortList.defaultKouBan:
                    StartCoroutine(ModificationCellingTexture(proDto, waitingGUID));
                    break;
                case ProduceSortList.defaultGuiZaoNiChanPin:
                    StartCoroutine(CreateGuiZaoNiShangPin3DGobj(proDto, waitingGUID));
                    break;
                // Any sort not listed is created like a common product.
                default:
                    StartCoroutine(CreateProductGobj(proDto, waitingGUID));
                    break;
            }
        }
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("downloadAssetEnd end", false);
    }
}
