/*
 * Tracks a product being dragged over the 2D plan or the 3D scene. On each move it highlights the
 * wall, floor, opening or furniture under the pointer that the dragged sort may land on, and
 * records that object and the hit point so a drop can place the product there. A drag starts with
 * beginDrag, which stores the sort and turns off camera orbit. Each move goes through moveDrag,
 * which routes to moveDragOn2D or moveDragOn3D, and the drag ends with endDrag, endDragZuHe or
 * endDragMark, which restore colours, hand curHitObj and curHitPoint to the creating code and turn
 * orbit back on. The highlight state is shared by all of these calls: lastover and oldColor hold
 * one highlighted object, while lastoverList and oldColorList hold group highlights. The two
 * QuickCopyShowroom methods form a separate drag that highlights the room under the pointer and,
 * on release over a floor, passes that room and a local position to the showroom loader.
 */
using GaiaDrawingEnginee;
using GaiaDrawingEnginee.Attachment;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reached through the static dragProductToU3D field. Awake overwrites that field for every
/// instance, so the field points at the last component that woke.
/// </summary>
public class DragProductToU3D : MonoBehaviour
{

    /// <summary>
    /// Sort of the product being dragged, set by beginDrag. Every move handler compares it with
    /// ProduceSortList values or passes it to TypeManager.checkType to decide which hits may become
    /// targets.
    /// </summary>
    private ProduceSortList curDragProSort;

    /// <summary>
    /// The single object highlighted by the last move. The next move restores it before picking a
    /// new target: in 3D to oldColor, in 2D to the default or facsimile wall colour. Every end path
    /// restores it and sets it back to null.
    /// </summary>
    private GameObject lastover;

    /// <summary>
    /// Name of the floor collider that the quick-copy drag last highlighted; it is used as a room
    /// GUID. The update step resets that room's colours before it highlights the next room, and a
    /// drop on a floor clears the field.
    /// </summary>
    private string rayRoom;

    private string raytag = string.Empty;

    /// <summary>
    /// Drop target chosen by the last move. Both move paths set it to null first, so a move over
    /// nothing valid leaves no target, and every end method passes whatever it holds to the
    /// creating code.
    /// </summary>
    public GameObject curHitObj { get; private set; }

    /// <summary>
    /// World point of the hit that chose curHitObj. Nothing resets it between moves, so it can
    /// still hold an earlier point when curHitObj is null.
    /// </summary>
    public Vector3 curHitPoint { get; private set; }

    /// <summary>
    /// Colour that lastover had before it was painted CHouse3D_Drag.overColor. Every 3D handler
    /// copies the material colour into this field before calling setObjectColor, because restoring
    /// afterwards would only bring back the highlight colour.
    /// </summary>
    private Color oldColor = Color.white;

    /// <summary>
    /// Objects highlighted together as a group, such as every child of a grouped mesh or all wall
    /// sides of a room. moveDragOn3D restores and empties this list at the start of the next 3D
    /// move.
    /// </summary>
    public List<GameObject> lastoverList = new List<GameObject>();

    /// <summary>
    /// Previous colours for group highlights, keyed by the parent's name followed by the object's
    /// name. For example, parent "W1" and child "WallMesh_A" give the key "W1WallMesh_A". Keys are
    /// added only when absent, so the first colour recorded for a key during a highlight is the one
    /// restored.
    /// </summary>
    public Dictionary<string, Color> oldColorList = new Dictionary<string, Color>();

    private void Awake()
    {
        // Stored here so other components can call into the drag logic through the static field
        // without holding a reference.
        dragProductToU3D = this;
    }

    [HideInInspector]
    public DrawingEnginee drawingEnginee;

    public static DragProductToU3D dragProductToU3D;


    #region edit on 3d  is or not

    public void beginDrag(ProduceSortList parms)
    {
        // Clears the previous target so that the first move of the new drag does not restore an
        // object from an earlier drag.
        lastover = null;
        raytag = string.Empty;
        // Every move handler reads this sort, so it must be set before the first moveDrag call.
        curDragProSort = parms;
        // Orbit stays off for the whole drag, so pointer movement moves the product instead of the
        // camera. endDrag, endDragZuHe and endDragMark turn it back on; dragEndClearLastover on
        // its own does not.
        fingerDownEvent();
    }

    void fingerDownEvent()
    {
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(false);
    }
    /// <summary>
    /// Entry point for every pointer move. It raises the pause flag, adapts the position on iOS,
    /// and then sends it to the 2D or 3D handler according to is3D.
    /// </summary>
    public void moveDrag(Vector2 pos, bool is3D)
    {
        // Raised on every move and not lowered by the drag end methods. In this class only
        // QuickCopyShowroomDragEnd sets it back to false.
        ShareMethods.shareMethods.isPauseUnity = true;
        if (ShareMethods.CheckPlatformIsiOS())
        {
            // On iOS the incoming point goes through ShareMethods.to3DPoint before any raycast.
            // Other platforms use the position unchanged.
            pos = ShareMethods.to3DPoint(pos);
        }
        if (is3D)
        {
            moveDragOn3D(pos);
        }
        else
        {
            moveDragOn2D(pos);
        }
    }

    /// <summary>
    /// Restores highlight colours and then creates the group at the last target. vec is converted
    /// but not used further. In 2D the colour is reset to the default, or to the facsimile colour in facsimile mode.
    /// </summary>
    public void endDragZuHe(string zuheGUID, Vector2 vec,bool is3D)
    {
        if (is3D)
        {
            // The single highlight goes back to the colour captured when it was highlighted.
            if (lastover != null)
            {
                CHouse3D_Drag.setObjectColorWithChild(lastover, oldColor);
            }
            // Group entries are restored with their parent-plus-name key, and entries with no
            // stored key keep their current colour. Only the colour map is emptied here;
            // moveDragOn3D empties the list on the next 3D move.
            if (lastoverList.Count > 0)
            {
                foreach (GameObject lastoverTmp in lastoverList)
                {
                    if (lastoverTmp.transform.parent != null && oldColorList.ContainsKey(lastoverTmp.transform.parent.name + lastoverTmp.name))
                    {
                        CHouse3D_Drag.setObjectColorWithChild(lastoverTmp, oldColorList[lastoverTmp.transform.parent.name + lastoverTmp.name]);
                    }
                }
                oldColorList.Clear();
            }
        }
        else
        {
            if (lastover != null)
            {
                // In 2D the wall goes back to the facsimile colour while facsimile mode is on, and
                // to the default wall colour otherwise.
                if (DrawRoomScript.drawRoomScript.facsimileState)
                {
                    ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.facsimileWallColor);
                }
                else
                {
                    ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.defaultWallColor);
                }
            }
        }
        // Cleared before creation, so code reached from CreateDragZuHe sees no leftover highlight
        // in this component.
        lastover = null;
        if (ShareMethods.CheckPlatformIsiOS())
        {
            vec = ShareMethods.to3DPoint(vec);
        }
        // The group is created from the target and point of the last move, not from vec. The
        // product therefore lands where the last highlight was shown, and a null curHitObj is
        // passed on as it is.
        DownloadAndCreateAssect.downloadAndCreateAssect.CreateDragZuHe(zuheGUID,is3D, curHitObj, curHitPoint);
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
    }
    /// <summary>
    /// Uses the same restore sequence as endDragZuHe, with an extra null test on list entries. It
    /// then adds a mark built from markData at the last hit point and object, and turns camera
    /// orbit back on.
    /// </summary>
    public void endDragMark(AddMarkData markData, Vector2 vec, bool is3D)
    {
        if (is3D)
        {
            if (lastover != null)
            {
                CHouse3D_Drag.setObjectColorWithChild(lastover, oldColor);
            }
            if (lastoverList.Count > 0)
            {
                foreach (GameObject lastoverTmp in lastoverList)
                {
                    // A list entry reads as null once its object has been destroyed, because of
                    // Unity's overloaded equality, so such entries are skipped instead of being
                    // recoloured.
                    if (lastoverTmp != null)
                    {
                        if (lastoverTmp.transform.parent != null && oldColorList.ContainsKey(lastoverTmp.transform.parent.name + lastoverTmp.name))
                        {
                            CHouse3D_Drag.setObjectColorWithChild(lastoverTmp, oldColorList[lastoverTmp.transform.parent.name + lastoverTmp.name]);
                        }
                    }
                    
                }
                oldColorList.Clear();
            }
        }
        else
        {
            if (lastover != null)
            {
                if (DrawRoomScript.drawRoomScript.facsimileState)
                {
                    ShareMethods.Change2DWallGObjColor(lastover,DrawRoomScript.drawRoomScript.facsimileWallColor);
                }
                else
                {
                    ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.defaultWallColor);
                }
            }
        }
        lastover = null;
        if (ShareMethods.CheckPlatformIsiOS())
        {
            vec = ShareMethods.to3DPoint(vec);
        }
        // Unlike the creation calls, this call takes the point before the object.
        AccurateDrawShareMathods.current.addMarkByData(markData, curHitPoint, curHitObj);
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
    }

    /// <summary>
    /// Undoes the highlight left by the last move without placing anything and without turning
    /// orbit back on. endDrag calls it first, and a caller can use it alone when a drag is
    /// cancelled.
    /// </summary>
    public void dragEndClearLastover(bool is3D)
    {
        if (is3D)
        {
            if (lastover != null)
            {
                CHouse3D_Drag.setObjectColorWithChild(lastover, oldColor);
            }
            if (lastoverList.Count > 0)
            {
                foreach (GameObject lastoverTmp in lastoverList)
                {
                    // Skips entries whose objects were destroyed after they were highlighted.
                    if (lastoverTmp != null)
                    {
                        if (lastoverTmp.transform.parent != null && oldColorList.ContainsKey(lastoverTmp.transform.parent.name + lastoverTmp.name))
                        {
                            CHouse3D_Drag.setObjectColorWithChild(lastoverTmp, oldColorList[lastoverTmp.transform.parent.name + lastoverTmp.name]);
                        }
                    }

                }
                // After this clear, a later restore loop over lastoverList finds no keys, so only
                // moveDragOn3D's own clearing empties the list itself.
                oldColorList.Clear();
            }
        }
        else
        {
            if (lastover != null)
            {
                if (DrawRoomScript.drawRoomScript.facsimileState)
                {
                    ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.facsimileWallColor);
                }
                else
                {
                    ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.defaultWallColor);
                }
            }
        }
        // A null lastover lets the next beginDrag or move start without restoring anything.
        lastover = null;
    }

    /// <summary>
    /// Restores highlights and checks that the product has a first model with a non-empty ID before
    /// creating it at the last target. If the check fails, it logs the product ID with the reason
    /// and reports the error to the scene controller.
    /// </summary>
    public void endDrag(Products proDto, Vector2 vec, bool is3D)
    {
        dragEndClearLastover(is3D);

        if (ShareMethods.CheckPlatformIsiOS())
        {
            vec = ShareMethods.to3DPoint(vec);
        }
        bool canDo = true;
        // Example: a product with an empty ModelList logs "proDto.id = <ID> proDto.ModelList.Count
        // <= 0" and never reaches CreateDragProduct.
        if (proDto.ModelList.Count <= 0)
        {
            canDo = false;
            ShareMethods.shareMethods.AddLogStrMessage("proDto.id = " + proDto.ID + " proDto.ModelList.Count <= 0", false);
        }
        else
        {
            // Only the first model is checked; later entries are not looked at.
            ProductModels model = proDto.ModelList[0];
            if (model.ID == null || model.ID==string.Empty)
            {
                canDo = false;
                ShareMethods.shareMethods.AddLogStrMessage("proDto.id = " + proDto.ID + " model.ID == null", false);
            }
        }

        if (canDo)
        {
            // This reads the global ShareMethods.is3D, not the is3D argument, so the used-product
            // registration follows the current view mode even when the drop went through the other
            // handler.
            if (ShareMethods.is3D)
            {
                ShareMethods.shareMethods.createProToUsed(proDto.ID);
                ShareMethods.shareMethods.checkProFileURLInUsedPro(proDto, 0);
            }
            DownloadAndCreateAssect.downloadAndCreateAssect.CreateDragProduct(proDto, is3D, curHitObj, curHitPoint);
        }
        else
        {
            // The failure is reported upward; nothing is created, and the highlight state has
            // already been cleared.
            CSencesController.Instance.fnDragProDataError();
        }
        // Orbit comes back on whether or not creation happened.
        ShareMethods.shareMethods.set3DCameraTBOrbitEnabled(true);
    }

    /// <summary>
    /// Casts a ray from the 2D camera and walks every hit within 100 units. Opening sorts and the
    /// 3D wall-parent sort may target walls and existing openings, and a wall they pass over is
    /// tinted WallGreen. Every other sort only records a Floor hit.
    /// </summary>
    void moveDragOn2D(Vector2 pos)
    {
        // When the room selection count is 1, that room is unselected before any hits are tested.
        if (DrawRoomScript.drawRoomScript.currentRoomChooseNumber == 1)
        {
            DrawRoomScript.drawRoomScript.UnselectedRoom();
        }

        // Reset so that a move over no valid target leaves no drop target.
        curHitObj = null;

        bool canDo = false;
        // canDo is true only for these six sorts, and it switches the loop below to the wall and
        // opening rules.
        if (curDragProSort == ProduceSortList.defaultChuangID || curDragProSort == ProduceSortList.defaultMenID || curDragProSort==ProduceSortList.defaultLuoDiChuangID 
            || curDragProSort == ProduceSortList.defultYangTai || curDragProSort == ProduceSortList.defaultWallHole || curDragProSort == ProduceSortList.default3DWallParentID)
        {
            canDo = true;
        }
        Ray ray = GlobalObject.camera2D.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
        // RaycastAll returns its hits in no set order. Where the loop breaks, the first matching
        // hit in the array wins, not necessarily the nearest one.
        RaycastHit[] hits = Physics.RaycastAll(ray, 100);
        // The previous wall highlight is cleared before the hits are tested. The loop sets
        // lastover again if a wall is still under the pointer.
        if (lastover != null)
        {
            if (DrawRoomScript.drawRoomScript.facsimileState)
            {
                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.facsimileWallColor);
            }
            else
            {
                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.defaultWallColor);
            }
            lastover = null;
        }


        foreach (RaycastHit hit in hits)
        {
            if (hit.collider==null)
            {
                continue;
            }
            // In mobile guide mode, a Floor hit turns the guide's OK object on, and a lone hit
            // whose name contains "BG" turns it off. This runs for every hit before the
            // sort-specific rules.
            if (MobileGuid.IsMobileGuid)
            {
                if (hit.collider.CompareTag("Floor"))
                {                     
                        MobileGuid.mobileguid.OK.SetActive(true);              
                }
                if (hits.Length == 1&&hit.collider.name.Contains("BG"))
                {
                    MobileGuid.mobileguid.OK.SetActive(false);
                }
            }
           
            if (canDo)
            {
                //drag hole door window on wall startpoint


                if (hit.collider.CompareTag("Wall"))
                {
                    // A hit on a wall's BOX, Sprite_A or Sprite_B child is redirected to the
                    // parent wall object, which becomes both the highlight and the target.
                    if ((hit.collider.name.Contains("BOX") || hit.collider.name.Contains
                        ("Sprite_A") || hit.collider.name.Contains("Sprite_B")) && hit.collider.transform.parent != null)
                    {
                        // A different wall was taken earlier in this same loop, which can happen
                        // only when the provider mode below keeps the loop going. That wall is
                        // restored before the new one replaces it.
                        if (lastover != null && lastover.name != hit.collider.transform.parent.name)
                        {
                            if (DrawRoomScript.drawRoomScript.facsimileState)
                            {
                                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.facsimileWallColor);
                            }
                            else
                            {
                                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.defaultWallColor);
                            }
                        }
                        lastover = hit.collider.transform.parent.gameObject;
                        // With ProviderVersion 1 and a material present, the parent's material is
                        // tinted directly. In every other case the UITexture colour is tinted,
                        // unless the provider-type test below blocks it.
                        if (ShareMethods.currentProgramData.ProviderVersion == 1 && hit.collider.transform.parent.GetComponent<Renderer>() != null && hit.collider.transform.parent.GetComponent<Renderer>().material != null)
                        {
                            hit.collider.transform.parent.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
                        }
                        else
                        {
                            bool canChangeWallColor = true;

                            // When basicsProviderType is 2 and ProviderType is 1, the five opening
                            // sorts leave the wall colour unchanged but still take the wall as the
                            // target.
                            if (ShareMethods.currentProgramData.basicsProviderType == 2 && ShareMethods.currentProgramData.ProviderType == 1)
                            {
                                if (curDragProSort == ProduceSortList.defaultChuangID || curDragProSort == ProduceSortList.defaultMenID || curDragProSort == ProduceSortList.defaultLuoDiChuangID
                                    || curDragProSort == ProduceSortList.defultYangTai || curDragProSort == ProduceSortList.defaultWallHole)
                                {
                                    canChangeWallColor = false;
                                }
                            }

                            if (canChangeWallColor)
                            {
                                if (lastover.GetComponent<UITexture>() != null)
                                {
                                    lastover.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
                                }                               
                            }
                        }


                        curHitObj = hit.collider.transform.parent.gameObject;
                    }
                    else
                    {

                        // Any other Wall hit is the wall object itself, and the current room is
                        // fetched to decide whether it may be highlighted.
                        GaiaRoom room = AccurateDrawCreateGObj.current.getCurRoom();
                        if (lastover != null)
                        {
                            if (room != null)
                            {
                            
                                // Leaves the whole move, keeping the previous highlight, when wall
                                // lengths are being forced, the current room is not closed, or the
                                // highlighted texture is white. A null room skips this test.
                                if ( AccurateDrawShareMathods.current.isForceSetwalllength == true || !room.IsClosed || ( lastover.GetComponent<UITexture>() != null && lastover.GetComponent<UITexture>().color == Color.white ))
                                {
                                    return;
                                }
                            }
                            if (DrawRoomScript.drawRoomScript.facsimileState)
                            {
                                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.facsimileWallColor);
                            }
                            else
                            {
                                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.defaultWallColor);

                            }
                        }
                        // The new wall becomes lastover before the same test is repeated on it. A
                        // return here leaves it untinted, and curHitObj is not updated to it.
                        lastover = hit.collider.gameObject;
                        if (room != null)
                        {
                            if (AccurateDrawShareMathods.current.isForceSetwalllength == true || !room.IsClosed || (lastover.GetComponent<UITexture>() != null && lastover.GetComponent<UITexture>().color == Color.white))
                            {
                                return;
                            }
                        }

                        bool canChangeWallColor = true;

                        if (ShareMethods.currentProgramData.basicsProviderType == 2 && ShareMethods.currentProgramData.ProviderType == 1)
                        {
                            if (curDragProSort == ProduceSortList.defaultChuangID || curDragProSort == ProduceSortList.defaultMenID || curDragProSort == ProduceSortList.defaultLuoDiChuangID
                                || curDragProSort == ProduceSortList.defultYangTai || curDragProSort == ProduceSortList.defaultWallHole)
                            {
                                canChangeWallColor = false;
                            }
                        }

                        if (canChangeWallColor)
                        {
                            if (lastover.GetComponent<UITexture>() != null)
                            {
                                lastover.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
                            }
                        }

                        curHitObj = hit.collider.gameObject;
                    }
                    // The hit point is recorded for both kinds of wall hit, including one that is
                    // only targeted and not tinted.
                    curHitPoint = hit.point;
                    // Outside the basicsProviderType 2 / ProviderType 1 mode, the first wall hit
                    // ends the search. In that mode the loop goes on, so a later wall hit in the
                    // array can replace the target.
                    if (ShareMethods.currentProgramData.basicsProviderType == 2 && ShareMethods.currentProgramData.ProviderType == 1)
                    {
                    }
                    else
                    {
                        break;
                    }
                }
                else if (hit.collider.CompareTag("2DDefaultDoorTag"))
                {
                    // Default opening objects and placed doors, holes and windows become the
                    // target as they are, with no highlight, and the search stops.
                    curHitObj = hit.collider.transform.gameObject;
                    curHitPoint = hit.point;
                    break;
                }
                else if (hit.collider.CompareTag("2DDefaultWinTag"))
                {
                    curHitObj = hit.collider.transform.gameObject;
                    curHitPoint = hit.point;
                    break;
                }
                else if (hit.collider.CompareTag("2DDefaultYaKouTag"))
                {
                    curHitObj = hit.collider.transform.gameObject;
                    curHitPoint = hit.point;
                    break;
                }
                else if (hit.collider.CompareTag("Door"))
                {
                    curHitObj = hit.collider.transform.gameObject;
                    curHitPoint = hit.point;
                    break;
                }
                else if (hit.collider.CompareTag("Hole"))
                {
                    curHitObj = hit.collider.transform.gameObject;
                    curHitPoint = hit.point;
                    break;
                }
                else if (hit.collider.CompareTag("Window"))
                {
                    curHitObj = hit.collider.transform.gameObject;
                    curHitPoint = hit.point;
                    break;
                }
                else
                {
                    // Any other hit drops the current wall highlight and target. In
                    // ProviderVersion 2 the loop instead stops and keeps them when the wall shows
                    // the facsimile colour, lengths are being forced, or the room is open.
                    if (lastover != null)
                    {
                        if (ShareMethods.currentProgramData.ProviderVersion == 2)
                        {
                            GaiaRoom room = AccurateDrawCreateGObj.current.getCurRoom();
                            if (lastover.GetComponent<UITexture>().color == DrawRoomScript.drawRoomScript.facsimileWallColor || AccurateDrawShareMathods.current.isForceSetwalllength == true 
                                || (room != null && !room.IsClosed))
                            {
                                break;
                            }
                        }
                        else
                        {
                            // Outside ProviderVersion 2 the wall colour is reset to the facsimile
                            // or default colour before the highlight is dropped.
                            if (DrawRoomScript.drawRoomScript.facsimileState)
                            {
                                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.facsimileWallColor);
                            }
                            else
                            {
                                ShareMethods.Change2DWallGObjColor(lastover, DrawRoomScript.drawRoomScript.defaultWallColor);
                            }

                        }
                        curHitObj = null;
                        lastover = null;
                    }
                }

            }
            else
            {
                // Non-opening sorts only take Floor hits. There is no break, so the last Floor hit
                // in the array is the one kept.
                if (hit.collider.CompareTag("Floor"))
                {
                    curHitObj = hit.collider.gameObject;
                    curHitPoint = hit.point;
                }
            }
        }
    }

    /// <summary>
    /// Restores the last move's highlights, casts from the 3D camera, and sends the hit to exactly
    /// one handler according to its tag and the dragged sort. The order of the else-if chain
    /// decides which rule wins when several match.
    /// </summary>
    void moveDragOn3D(Vector2 pos)
    {
        if (lastover != null)
        {
            // The single highlight is restored first, before the group entries.
            CHouse3D_Drag.setObjectColorWithChild(lastover, oldColor);
        }
        if (lastoverList.Count>0)
        {
            foreach (GameObject lastoverTmp in lastoverList)
            {
                if (lastoverTmp!=null)
                {
                    // Colours are keyed by the parent's name and the object's own name, so each
                    // side of a wall gets back the colour stored for that side.
                    if (lastoverTmp.transform.parent!=null&& oldColorList.ContainsKey(lastoverTmp.transform.parent.name + lastoverTmp.name))
                    {
                        CHouse3D_Drag.setObjectColorWithChild(lastoverTmp,oldColorList[lastoverTmp.transform.parent.name + lastoverTmp.name]);
                    }
                }
               
            }
            // Both the list and the map are emptied here, so group highlights never pile up from
            // one move to the next.
            lastoverList.Clear();
            oldColorList.Clear();
        }
        curHitObj = null;
        Ray ray = GlobalObject.camera3D.ScreenPointToRay(pos);
        // hits keeps every hit within 100 units, for handlers that look past the nearest object.
        RaycastHit[] hits = Physics.RaycastAll(ray, 100);
        RaycastHit chit;
        //yao xian fen qu
        if (Physics.Raycast(ray, out chit, 100) && chit.collider != null && chit.collider.CompareTag("yaoxianfenqu") && TypeManager.checkType(curDragProSort, chit.collider.tag, string.Empty))
        {
            moveDragOn3D_yaoxianfenqu(chit);
        }
        //bo da xian fen qu
        else if (Physics.Raycast(ray, out chit, 100) && chit.collider != null && chit.collider.CompareTag("boDaXianFenQu") && TypeManager.checkType(curDragProSort, chit.collider.tag, string.Empty))
        {
            moveDragOn3D_boDaXianFenQu(chit);
        }
        //IsEditView Furniture 
        else if (chit.collider != null && chit.collider.CompareTag("Furniture")&& EditSculptureFurredCeiling.Instance.GetCurIsEditView())
        {
            moveDragOn3D_FurnitureIsEditView(chit);
        }
        //pillar furniture
        else if (chit.collider != null && chit.collider.CompareTag("Furniture") && chit.collider.transform.parent!=null&&chit.collider.transform.parent.name== "zhuzi_M"
            && (curDragProSort == ProduceSortList.defaultWallDengID || curDragProSort == ProduceSortList.defaultZaoXinQiang
                || curDragProSort == ProduceSortList.default3DWallParentID || curDragProSort == ProduceSortList.defaultTiJiaoXian
                || curDragProSort == ProduceSortList.defaultDingXian || curDragProSort == ProduceSortList.defaultQiangZhiID
                || curDragProSort == ProduceSortList.defaultQiangZhuanID || curDragProSort == ProduceSortList.defaultZhengQiang
                || curDragProSort == ProduceSortList.defaultDingQi || curDragProSort == ProduceSortList.defaultKouBan
                || curDragProSort== ProduceSortList.defaultYaoXian|| curDragProSort == ProduceSortList.defaultGuaHuaID))
        {
            moveDragOn3D_ZhuZiMesh(chit);
        }
        //liang  qiangzhi qiangzhuan dingqi 
        else if (chit.collider != null && chit.collider.CompareTag("Furniture")
            && (curDragProSort == ProduceSortList.defaultQiangZhiID || curDragProSort == ProduceSortList.defaultQiangZhuanID
                || curDragProSort == ProduceSortList.defaultDingQi || curDragProSort == ProduceSortList.defaultKouBan))
        {
            moveDragOn3D_QiangZhiQiangZhuanDingQi(chit, hits, ray);
        }
        else
        {
            // When basicsProviderType is 2 and ProviderType is 1, defaultLiang, defaultZhuZi and
            // the opening sorts use dedicated handlers that only highlight matching existing
            // objects. Every other case goes to moveDragOn3D_Other.
            if (ShareMethods.currentProgramData.basicsProviderType == 2 && curDragProSort == ProduceSortList.defaultLiang && ShareMethods.currentProgramData.ProviderType == 1)
            {
                //default beam  def laing
                moveDragOn3D_DefLiang(chit);
            }
            else if (ShareMethods.currentProgramData.basicsProviderType == 2 && curDragProSort == ProduceSortList.defaultZhuZi && ShareMethods.currentProgramData.ProviderType == 1)
            {
                //defaul zhuzi
                moveDragOn3D_DefZhuZi(chit);
            }
            else if (chit.collider != null && ShareMethods.currentProgramData.basicsProviderType == 2 && ShareMethods.currentProgramData.ProviderType == 1
                && (curDragProSort == ProduceSortList.defaultMenID || curDragProSort == ProduceSortList.defaultChuangID || curDragProSort == ProduceSortList.defaultLuoDiChuangID
                || curDragProSort == ProduceSortList.defultYangTai || curDragProSort == ProduceSortList.defaultWallHole))
            {
                moveDragOn3D_ReplaceDoorWinHole(chit);
            }
          
            else
            {
                moveDragOn3D_Other(chit, hits, ray);
            }
        }
    }
    /// <summary>
    /// Highlights the hit region. Unless a QiangZhi or QiangZhuan sort is being dragged, it then
    /// moves the drop target from the region to the object the region sits on, chosen from the
    /// region's YaoXianDto.
    /// </summary>
    private void moveDragOn3D_yaoxianfenqu(RaycastHit chit)
    {


        // Objects on layer 15 are never highlighted here, which leaves no target for this move.
        if (chit.transform.gameObject.layer != 15)
        {
            GameObject hitobj = chit.transform.gameObject;

            // The colour is copied component by component before setObjectColor replaces it.
            oldColor = new Color(hitobj.GetComponent<Renderer>().material.color.r, hitobj.GetComponent<Renderer>().material.color.g, hitobj.GetComponent<Renderer>().material.color.b, hitobj.GetComponent<Renderer>().material.color.a);
            CHouse3D_Drag.setObjectColor(hitobj, CHouse3D_Drag.overColor);

            lastover = hitobj;
            curHitObj = hitobj;
            curHitPoint = chit.point;

            // If the region's parent wall is tagged Furniture, the target becomes the
            // Furniture_XNT under the first child of the product found by WallGUID. Otherwise it
            // becomes wallmesh_a or wallmesh_b of the wall found by the same GUID.
            if (curHitObj.GetComponent<FurnitureInfo3D>() != null && curHitObj.GetComponent<FurnitureInfo3D>().parentWall != null
                               && curHitObj.GetComponent<FurnitureInfo3D>().parentWall.CompareTag("Furniture"))
            {
                if (curDragProSort != ProduceSortList.defaultQiangZhiID && curDragProSort != ProduceSortList.defaultQiangZhuanID)
                {
                    YaoXianDto nowYaoXian = curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
                    GameObject nowLiangGObj = ShareMethods.GetProduct3DGObj(nowYaoXian.WallGUID);
                    // Contains is case-sensitive, so only a lower-case "a" anywhere in
                    // WallMeshName counts. When the parent is Furniture and there is no such "a",
                    // the target stays the region itself.
                    if (nowYaoXian.WallMeshName.Contains("a") == true)
                    {
                        curHitObj = ShareMethods.GetSubGameObjectBySubName(nowLiangGObj.transform.GetChild(0).gameObject, "Furniture_XNT");
                    }
                }
            }
            else
            {
                if (curDragProSort != ProduceSortList.defaultQiangZhiID && curDragProSort != ProduceSortList.defaultQiangZhuanID)
                {
                    YaoXianDto nowYaoXian = curHitObj.GetComponent<FurnitureInfo3D>().yaoXianDto;
                    GameObject nowLiangGObj = ShareMethods.getWallObjectByGUID(nowYaoXian.WallGUID);
                    if (nowYaoXian.WallMeshName.Contains("a") == true)
                    {
                        curHitObj = ShareMethods.GetSubGameObjectBySubName(nowLiangGObj, "wallmesh_a");
                    }
                    else
                    {
                        curHitObj = ShareMethods.GetSubGameObjectBySubName(nowLiangGObj, "wallmesh_b");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Highlights the hit region once the sort accepts its lower-cased tag. In 2D mode it also
    /// makes the room that holds the region the current clicked room.
    /// </summary>
    private void moveDragOn3D_boDaXianFenQu(RaycastHit chit)
    {

        if (chit.transform.gameObject.layer != 15)
        {
            string tag1 = chit.collider.tag.ToLower();

            GameObject hitobj = chit.transform.gameObject;

            // The caller checked the original tag; this repeats the check with the tag
            // lower-cased, and a rejection leaves no target.
            if (TypeManager.checkType(curDragProSort, tag1, string.Empty))
            {
                oldColor = new Color(hitobj.GetComponent<Renderer>().material.color.r, hitobj.GetComponent<Renderer>().material.color.g, hitobj.GetComponent<Renderer>().material.color.b, hitobj.GetComponent<Renderer>().material.color.a);
                CHouse3D_Drag.setObjectColor(hitobj, CHouse3D_Drag.overColor);

                lastover = hitobj;
                curHitObj = hitobj;
                curHitPoint = chit.point;
                if (!ShareMethods.is3D)
                {
                    if (hitobj.GetComponent<FurnitureInfo3D>() != null && hitobj.GetComponent<FurnitureInfo3D>().boDaXianDto != null)
                    {
                        string nowRoomGUID = ShareMethods.shareMethods.getBoDaXianInRoomByBoDaXianGUID(hitobj.GetComponent<FurnitureInfo3D>().boDaXianDto.GUID);
                        // An empty room GUID leaves currentClickRoomGUID as it was.
                        if (!string.IsNullOrEmpty(nowRoomGUID))
                        {
                            ShareMethods.currentClickRoomGUID = nowRoomGUID;
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// In edit view, any Furniture hit becomes the target, except virtual "_xnt" meshes. Its colour
    /// is stored by the object's own name, unlike the other handlers, which key by the parent's
    /// name (followed by the object's own name for what goes into lastoverList).
    /// </summary>
    private void moveDragOn3D_FurnitureIsEditView(RaycastHit chit)
    {
        GameObject hitobj = chit.transform.gameObject;
        // Names containing "_xnt" in any letter case are skipped, leaving no target for this move.
        if (!hitobj.name.ToLower().Contains("_xnt"))
        {
            oldColor = new Color(hitobj.GetComponent<Renderer>().material.color.r, hitobj.GetComponent<Renderer>().material.color.g, hitobj.GetComponent<Renderer>().material.color.b, hitobj.GetComponent<Renderer>().material.color.a);
            CHouse3D_Drag.setObjectColor(hitobj, CHouse3D_Drag.overColor);
            // Keyed by the object's name alone, and the object is not added to lastoverList, so it
            // is restored through lastover and oldColor.
            if (!oldColorList.ContainsKey(hitobj.name))
            {
                oldColorList.Add(hitobj.name, oldColor);
            }
            lastover = hitobj;
            curHitObj = hitobj;
            curHitPoint = chit.point;
        }
    }
    /// <summary>
    /// Highlights every child of a pillar ("zhuzi_M") together. All children restore to child 0's
    /// colour, which is stored for each child.
    /// </summary>
    private void moveDragOn3D_ZhuZiMesh(RaycastHit chit)
    {
        FurnitureInfo3D furniture = chit.transform.gameObject.GetComponent<FurnitureInfo3D>();
        // Only objects whose FurnitureInfo3D sort is defaultZhuZi are grouped. Any other Furniture
        // child of a "zhuzi_M" parent leaves no target.
        if(furniture!=null)
        if ( furniture.myProSort == ProduceSortList.defaultZhuZi )
        {
            GameObject parent = chit.transform.parent.gameObject;
            // Child 0 stands for the whole group. Its colour is the one restored for every child,
            // and it becomes lastover and the target whichever child was hit.
            GameObject child0 = parent.transform.GetChild(0).gameObject;
            oldColor = new Color(child0.GetComponent<Renderer>().material.color.r, child0.GetComponent<Renderer>().material.color.g, child0.GetComponent<Renderer>().material.color.b, child0.GetComponent<Renderer>().material.color.a);
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                GameObject child = parent.transform.GetChild(i).gameObject;

                CHouse3D_Drag.setObjectColor(child, CHouse3D_Drag.overColor);
                // Every child goes into the group lists so the next move restores all of them.
                // Child 0 is restored twice, once through lastover and once through the map, both
                // times to the same colour.
                lastoverList.Add(child);
                if (!oldColorList.ContainsKey(parent.name + child.name))
                {
                    oldColorList.Add(parent.name + child.name, oldColor);
                }
            }
            lastover = child0;
            curHitObj = child0;
            curHitPoint = chit.point;
        }
    }
    /// <summary>
    /// For a Furniture hit whose sort is defaultLiang, highlights every child of its parent as one
    /// group, as the pillar handler does. Otherwise QiangZhi and QiangZhuan fall back to the
    /// general search, while DingQi and KouBan get no target.
    /// </summary>
    private void moveDragOn3D_QiangZhiQiangZhuanDingQi(RaycastHit chit, RaycastHit[] hits, Ray ray)
    {
        FurnitureInfo3D furniture = chit.transform.gameObject.GetComponent<FurnitureInfo3D>();
        if (furniture != null && furniture.myProSort == ProduceSortList.defaultLiang )
        {
            GameObject parent = chit.transform.parent.gameObject;
            GameObject child0 = parent.transform.GetChild(0).gameObject;
            string tag = child0.tag.ToLower();
            // As in the pillar handler, child 0's colour is used for every child.
            oldColor = new Color(child0.GetComponent<Renderer>().material.color.r, child0.GetComponent<Renderer>().material.color.g, child0.GetComponent<Renderer>().material.color.b, child0.GetComponent<Renderer>().material.color.a);
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                GameObject child = parent.transform.GetChild(i).gameObject;
                CHouse3D_Drag.setObjectColor(child, CHouse3D_Drag.overColor);
                lastoverList.Add(child);
                if (!oldColorList.ContainsKey(parent.name + child.name))
                {
                    oldColorList.Add(parent.name + child.name, oldColor);
                }
            }
            lastover = child0;
            curHitObj = child0;
            curHitPoint = chit.point;
        }
        else
        {

            // DingQi and KouBan are not passed on, so a Furniture hit that is not defaultLiang
            // leaves them without a target.
            if (curDragProSort == ProduceSortList.defaultQiangZhiID || curDragProSort == ProduceSortList.defaultQiangZhuanID)
            {
                moveDragOn3D_Other(chit, hits, ray);
            }
        }
    }

    /// <summary>
    /// Highlights a single object tagged 3DBeamTag. Any other hit leaves no target for the
    /// defaultLiang sort in this provider mode.
    /// </summary>
    private void moveDragOn3D_DefLiang(RaycastHit chit)
    {
        if (chit.collider != null && chit.collider.CompareTag("3DBeamTag"))
        {
            GameObject parent = chit.transform.parent.gameObject;
            GameObject child = chit.transform.gameObject;
            oldColor = new Color(child.GetComponent<Renderer>().material.color.r, child.GetComponent<Renderer>().material.color.g, child.GetComponent<Renderer>().material.color.b, child.GetComponent<Renderer>().material.color.a);
            CHouse3D_Drag.setObjectColor(child, CHouse3D_Drag.overColor);
            // Keyed by the parent's name only. The object is not in lastoverList, so it is
            // restored through lastover and oldColor.
            if (!oldColorList.ContainsKey(parent.name))
            {
                oldColorList.Add(parent.name, oldColor);
            }
            lastover = child;
            curHitObj = child;
            curHitPoint = chit.point;
        }
    }
    /// <summary>
    /// Accepts only an object tagged 3DFloorMarkTag whose RoomFloorMark type is Pillar, then
    /// highlights it the same way as moveDragOn3D_DefLiang.
    /// </summary>
    private void moveDragOn3D_DefZhuZi(RaycastHit chit)
    {
        if (chit.collider != null && chit.collider.CompareTag("3DFloorMarkTag"))
        {
            // The FloorMarkData component is read without a check, so objects with this tag are
            // expected to carry it.
            RoomFloorMark markdata = chit.transform.GetComponent<FloorMarkData>().myRoomFloorMark;
            if (markdata != null && markdata.RoomFloorMarkType == RoomFloorMarkType.Pillar)
            {
                GameObject parent = chit.transform.parent.gameObject;
                GameObject child = chit.transform.gameObject;
                oldColor = new Color(child.GetComponent<Renderer>().material.color.r, child.GetComponent<Renderer>().material.color.g, child.GetComponent<Renderer>().material.color.b, child.GetComponent<Renderer>().material.color.a);
                CHouse3D_Drag.setObjectColor(child, CHouse3D_Drag.overColor);
                if (!oldColorList.ContainsKey(parent.name))
                {
                    oldColorList.Add(parent.name, oldColor);
                }
                lastover = child;
                curHitObj = child;
                curHitPoint = chit.point;
            }
        }
    }

    /// <summary>
    /// Decides whether the hit can take the dragged opening: either a default opening tag of the
    /// matching kind, or placed Furniture whose sort is in the same group. Doors match doors, the
    /// three window-like sorts match one another, and defaultWallHole matches holes.
    /// </summary>
    private void moveDragOn3D_ReplaceDoorWinHole(RaycastHit chit)
    {
        bool canDo = false;
        FurnitureInfo3D fInfo = null;
        // Sort information is read only from Furniture hits. Any other hit must carry the matching
        // default opening tag.
        if (chit.collider.CompareTag("Furniture"))
        {
            fInfo = chit.transform.gameObject.GetComponent<FurnitureInfo3D>();
        }
        if (chit.collider != null && curDragProSort == ProduceSortList.defaultMenID)
        {
            if (chit.collider.CompareTag("3DDefaultDoorTag"))
            {
                canDo = true;
            }
            else
            {
                if (fInfo != null)
                {
                    if (fInfo.myProSort == ProduceSortList.defaultMenID)
                    {
                        canDo = true;
                    }
                }
            }
        }
        else if (chit.collider != null && (curDragProSort == ProduceSortList.defaultChuangID || curDragProSort == ProduceSortList.defaultLuoDiChuangID || curDragProSort == ProduceSortList.defultYangTai))
        {
            if (chit.collider.CompareTag("3DDefaultWinTag"))
            {
                canDo = true;
            }
            else
            {
                if (fInfo != null)
                {
                    if (fInfo.myProSort == ProduceSortList.defaultChuangID || fInfo.myProSort == ProduceSortList.defaultLuoDiChuangID || fInfo.myProSort == ProduceSortList.defultYangTai)
                    {
                        canDo = true;
                    }
                }

            }
        }
        else if (chit.collider != null && curDragProSort == ProduceSortList.defaultWallHole)
        {
            if (chit.collider.CompareTag("3DDefaultYaKouTag"))
            {
                canDo = true;
            }
            else
            {
                if (fInfo != null)
                {
                    if (fInfo.myProSort == ProduceSortList.defaultWallHole)
                    {
                        canDo = true;
                    }
                }

            }
        }
        // A match highlights the hit object alone, and its colour is stored under the parent's
        // name as in the other single-object handlers.
        if (canDo)
        {
            GameObject parent = chit.transform.parent.gameObject;
            GameObject child = chit.transform.gameObject;
            oldColor = new Color(child.GetComponent<Renderer>().material.color.r, child.GetComponent<Renderer>().material.color.g, child.GetComponent<Renderer>().material.color.b, child.GetComponent<Renderer>().material.color.a);
            CHouse3D_Drag.setObjectColor(child, CHouse3D_Drag.overColor);
            if (!oldColorList.ContainsKey(parent.name))
            {
                oldColorList.Add(parent.name, oldColor);
            }
            lastover = child;
            curHitObj = child;
            curHitPoint = chit.point;
        }
    }
    /// <summary>
    /// General 3D search. It puts the nearest hit in front of all hits, skips layer-15 objects and
    /// hidden wall sides, and takes the first hit whose tag the sort accepts: ceiling, floor,
    /// partition floor, a visible wall side, or a placed Furniture_XNT redirected to its wall side.
    /// Some sorts highlight every wall of a room instead of one object.
    /// </summary>
    private void moveDragOn3D_Other(RaycastHit chit, RaycastHit[] hits, Ray ray)
    {
        if (hits.Length > 0)
        {
            // For defaultDiaoDing, isFloorTag records that a CeilingPartitionFloor lies somewhere
            // along the ray. A Celling hit is then skipped below so the partition floor behind it
            // can be chosen.
            bool isFloorTag = false;
            if (curDragProSort == ProduceSortList.defaultDiaoDing)
            {
                foreach (RaycastHit hit in hits)
                {
                    if (hit.collider.CompareTag("CeilingPartitionFloor"))
                    {
                        isFloorTag = true;
                        break;
                    }
                }
            }
            bool isSGXFloor = false;
            if (curDragProSort == ProduceSortList.defaultQiangZhiID || curDragProSort == ProduceSortList.defaultQiangZhuanID || curDragProSort == ProduceSortList.defaultGuiZaoNiChanPin
                || curDragProSort == ProduceSortList.defaultGuiZaoNiSuCai)
            {
                // For these four sorts, an accepted SGXFloor hit anywhere along the ray takes
                // priority over every other target and ends the move.
                isSGXFloor=moveDragOn3D_Other_isSGXfloor(chit, hits, ray);
            }
           
               
            if (isSGXFloor)
            {
                return;
            }


            List<RaycastHit> validHits = new List<RaycastHit>();
            // The nearest hit is added first, so it is tested before the unordered RaycastAll
            // results, where it also appears a second time.
            if (Physics.Raycast(ray, out chit, 100))
            {
                validHits.Add(chit);
            }

            foreach (var hit in hits)
            {
                validHits.Add(hit);
            }

            foreach (var hit in validHits)
            {
                if (hit.transform.gameObject == null)
                {
                    continue;
                }

                GameObject hitobj = hit.transform.gameObject; string tag = hitobj.tag.ToLower();
                if (hitobj.layer == 15)
                {
                    continue;
                }
                if (tag == "wall")
                {
                    // A wall side whose name contains "_a" or "_b" is passed over when its
                    // renderer is disabled, so a hidden face never takes the drop.
                    if (hitobj.name.ToLower().Contains("_a") || hitobj.name.ToLower().Contains("_b"))
                    {
                        if (hit.collider.GetComponent<Renderer>().enabled == false)
                        {
                            continue;
                        }
                    }
                }

                bool canDo = false;
                // A placed Furniture_XNT whose myType is above 0 may stand in for the wall it
                // belongs to.
                if (hitobj.name== "Furniture_XNT")
                {
                    FurnitureInfo3D xntTmp = hitobj.GetComponent<FurnitureInfo3D>();
                    if (xntTmp!=null && xntTmp.myType >0)
                    {
                        canDo = true;
                    }
                }


                if (tag == "celling" || tag == "floor" || tag == "ceilingpartitionfloor" || (tag == "wall" && (hitobj.name.ToLower().Contains("_a") || hitobj.name.ToLower().Contains("_b"))) || canDo)
                {
                    if (canDo&&TypeManager.checkType(curDragProSort, "wall", string.Empty))
                    {
                        tag = "wall";
                        // Climbs three parents to the wall object, whose name is used as its GUID.
                        // Side B is chosen when GetWallMeshInRoomByRoomDtoAndWallDto reports "B"
                        // for the current room; any other answer gives side A.
                        hitobj= hitobj.transform.parent.parent.parent.gameObject;
                        RoomWallDto wallDto = ShareMethods.GetWallDataByGUID(hitobj.name);
                        RoomDto roomDto = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);



                        RoomPointDto startP0 = null; RoomPointDto endP1 = null;
                        ShareMethods.GetWallBeginAndEndPoint(wallDto, out startP0, out endP1);
                        string furAtWallMesh = ShareMethods.GetWallMeshInRoomByRoomDtoAndWallDto(roomDto, wallDto, startP0, endP1);
                        if (furAtWallMesh== "B")
                        {
                            hitobj = ShareMethods.GetSubGameObjectBySubName(hitobj, "WallMesh_B");
                        }
                        else
                        {
                            hitobj = ShareMethods.GetSubGameObjectBySubName(hitobj, "WallMesh_A");
                        }

                        lastover = hitobj;
                        curHitObj = hitobj;
                        oldColor = new Color(hitobj.GetComponent<Renderer>().material.color.r, hitobj.GetComponent<Renderer>().material.color.g, hitobj.GetComponent<Renderer>().material.color.b, hitobj.GetComponent<Renderer>().material.color.a);
                        CHouse3D_Drag.setObjectColor(hitobj, CHouse3D_Drag.overColor);
                        curHitPoint = hit.point;
                        break;
                    }
                     // The first hit whose tag the sort accepts ends the search, whether or not a
                     // highlight was applied.
                     if (TypeManager.checkType(curDragProSort, tag, string.Empty))
                    {
                        // For defaultTiJiaoXian and defaultDingXian, every wall side of the
                        // current room is highlighted instead of the hit object, and curHitObj
                        // stays null.
                        if (curDragProSort==ProduceSortList.defaultTiJiaoXian|| curDragProSort == ProduceSortList.defaultDingXian)
                        {
                            RoomDto nowRoom = ShareMethods.GetRoomDtoDataByGUID(ShareMethods.currentClickRoomGUID);
                            SetCurrentRoomAllWallsColor(nowRoom);                            
                        }
                        else
                        {
                            if (tag =="wall")
                            {
                                // A wall side counts only if it belongs to the currently clicked
                                // room. Otherwise the whole move ends with no target, and no later
                                // hit is tried.
                                RoomWallDto rWall = ShareMethods.GetWallDataByGUID(hitobj.transform.parent.name);
                                RoomDto wallInRoom = ShareMethods.GetWallMeshInRoom(rWall, hitobj);
                                if (wallInRoom == null)
                                {
                                    return;
                                }
                                // This is a substring test of the wall's room GUID against
                                // currentClickRoomGUID, not an equality test.
                                if (!ShareMethods.currentClickRoomGUID.Contains(wallInRoom.gUID))
                                {
                                    return;
                                }
                            }

                            // continue goes on to the next hit, which lets the partition floor
                            // behind the ceiling be accepted.
                            if (isFloorTag == true && hit.collider.CompareTag("Celling"))
                            {
                                continue;
                            }
                            oldColor = new Color(hitobj.GetComponent<Renderer>().material.color.r, hitobj.GetComponent<Renderer>().material.color.g, hitobj.GetComponent<Renderer>().material.color.b, hitobj.GetComponent<Renderer>().material.color.a);
                            CHouse3D_Drag.setObjectColor(hitobj, CHouse3D_Drag.overColor);

                            lastover = hitobj;
                            curHitObj = hitobj;
                            curHitPoint = hit.point;
                        }

                        break;
                    }
                    else
                    {
                        //guiZaoNiChanPin
                        if (curDragProSort == ProduceSortList.defaultGuiZaoNiChanPin && tag=="floor")
                        {
                            RoomDto nowRoom = ShareMethods.GetRoomDtoDataByGUID(hitobj.name);
                            SetCurrentRoomAllWallsColor(nowRoom);
                            break;
                        }
                        //qiangzhi
                        if (curDragProSort == ProduceSortList.defaultQiangZhiID|| curDragProSort == ProduceSortList.defaultQiangZhuanID)
                        {
                            // For QiangZhi and QiangZhuan, a rejected ceiling or floor hit
                            // highlights the walls of the room named by that object.
                            if (tag == "celling" || tag == "floor")
                            {
                                RoomDto nowRoom = ShareMethods.GetRoomDtoDataByGUID(hitobj.name);
                                SetCurrentRoomAllWallsColor(nowRoom);
                                break;
                            }
                        }
                        //tijiaoxian dingxian 
                        if (curDragProSort == ProduceSortList.defaultTiJiaoXian || curDragProSort == ProduceSortList.defaultDingXian)
                        {
                            // The same room-wide highlight applies to these two sorts when the
                            // ceiling or floor tag itself was rejected.
                            if (tag == "celling" || tag == "floor")
                            {
                                RoomDto nowRoom = ShareMethods.GetRoomDtoDataByGUID(hitobj.name);
                                SetCurrentRoomAllWallsColor(nowRoom);
                                break;
                            }
                        }
                        //yaoxian
                        if (curDragProSort == ProduceSortList.defaultYaoXian)
                        {
                            // defaultYaoXian gets the same room-wide wall highlight from a
                            // rejected ceiling or floor hit.
                            if (tag == "celling" || tag == "floor")
                            {
                                RoomDto nowRoom = ShareMethods.GetRoomDtoDataByGUID(hitobj.name);
                                SetCurrentRoomAllWallsColor(nowRoom);
                                break;
                            }
                        }

                    }

                }
                else if (tag == "3ddefaultdoortag" || tag == "3ddefaultwintag" || tag == "3ddefaultyakoutag")
                {
                    // Default opening tags are accepted only for opening sorts. The kind match is
                    // judged on chit, the nearest hit, not on the hit being examined in the loop.
                    if (curDragProSort == ProduceSortList.defaultMenID || curDragProSort == ProduceSortList.defaultChuangID || curDragProSort == ProduceSortList.defaultLuoDiChuangID || curDragProSort == ProduceSortList.defultYangTai || curDragProSort == ProduceSortList.defaultWallHole)
                    {
                        bool canReplaceDoor = false;
                        if (chit.collider != null && chit.collider.CompareTag("3DDefaultDoorTag") && curDragProSort == ProduceSortList.defaultMenID)
                        {
                            canReplaceDoor = true;

                        }
                        else if (chit.collider != null && chit.collider.CompareTag("3DDefaultWinTag")
                            && (curDragProSort == ProduceSortList.defaultChuangID || curDragProSort == ProduceSortList.defaultLuoDiChuangID || curDragProSort == ProduceSortList.defultYangTai))
                        {
                            canReplaceDoor = true;

                        }
                        else if (chit.collider != null && chit.collider.CompareTag("3DDefaultYaKouTag") && curDragProSort == ProduceSortList.defaultWallHole)
                        {
                            canReplaceDoor = true;
                        }

                        if (canReplaceDoor)
                        {
                            GameObject parent = chit.transform.parent.gameObject;
                            hitobj = chit.transform.gameObject;
                            oldColor = new Color(hitobj.GetComponent<Renderer>().material.color.r, hitobj.GetComponent<Renderer>().material.color.g, hitobj.GetComponent<Renderer>().material.color.b, hitobj.GetComponent<Renderer>().material.color.a);
                            CHouse3D_Drag.setObjectColor(hitobj, CHouse3D_Drag.overColor);
                            // Keyed by the parent's name, like the other single-object handlers.
                            if (!oldColorList.ContainsKey(parent.name))
                            {
                                oldColorList.Add(parent.name, oldColor);
                            }
                            lastover = hitobj;
                            curHitObj = hitobj;
                            curHitPoint = chit.point;
                            break;
                        }
                    }
                }
            }
        }
      
    }


    /// <summary>
    /// Returns true after highlighting the first SGXFloor hit that the sort accepts and that is not
    /// on layer 15. A false result leaves the highlight state untouched.
    /// </summary>
    private bool moveDragOn3D_Other_isSGXfloor(RaycastHit chit, RaycastHit[] hits, Ray ray)
    {
        bool isSGXFloor = false;
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.CompareTag("SGXFloor") )
            {
                

                if (TypeManager.checkType(curDragProSort, hit.collider.tag, string.Empty))
                {
                    if (hit.transform.gameObject.layer != 15)
                    {
                        GameObject hitobj = hit.transform.gameObject;
                        oldColor = new Color(hitobj.GetComponent<Renderer>().material.color.r,
                        hitobj.GetComponent<Renderer>().material.color.g,
                        hitobj.GetComponent<Renderer>().material.color.b,
                        hitobj.GetComponent<Renderer>().material.color.a);
                        CHouse3D_Drag.setObjectColor(hitobj, CHouse3D_Drag.overColor);

                        lastover = hitobj;
                        curHitObj = hitobj;
                        curHitPoint = hit.point;
                        isSGXFloor = true;
                        break;
                    }
                }
            }
        }
        return isSGXFloor;
    }
    
    /// <summary>
    /// Highlights every live wall side that belongs to room and adds it to the group lists, so the
    /// next move restores it. Walls in room.WallGUIDList qualify directly; any other wall qualifies
    /// only when both of its sides report room as their room.
    /// </summary>
    void SetCurrentRoomAllWallsColor(RoomDto room)
    {

        foreach (RoomWallDto wall in ShareMethods.currentProgramData.WallList)
        {
            // Walls with DeleteStatus 1, and walls without a scene object, are skipped.
            if (wall == null || wall.DeleteStatus == 1)
            {
                continue;
            }
            GameObject nowGObj = ShareMethods.getWallObjectByGUID(wall.gUID);
            if (nowGObj == null)
            {
                continue;
            }

            if (!room.WallGUIDList.Contains(wall.gUID))
            {
                GameObject meshA = ShareMethods.GetSubGameObjectBySubName(nowGObj, "WallMesh_A");
                GameObject meshB = ShareMethods.GetSubGameObjectBySubName(nowGObj, "WallMesh_B");
                RoomDto A = ShareMethods.GetWallMeshInRoom(wall, meshA);
                RoomDto B = ShareMethods.GetWallMeshInRoom(wall, meshB);
                // For a wall outside the list, both sides must resolve to this room. If either
                // side does not, the wall is skipped.
                if (A != null && A.gUID == room.gUID)
                {
                    if (B != null && B.gUID == room.gUID)
                    {

                    } else
                    {
                        continue;
                    }
                } else
                {
                    continue;
                }

            }

            // With ProviderVersion 2 only side A of each qualifying wall is highlighted. In every
            // other case each side is highlighted only if it reports room as its own.
            if (ShareMethods.currentProgramData.ProviderVersion == 2 )
            {
                GameObject meshA = ShareMethods.GetSubGameObjectBySubName(nowGObj, "WallMesh_A");
               
                // The colour is captured before the tint and stored under the parent-plus-name key
                // that the restore loops look up.
                Color oldColorTmp = new Color(meshA.GetComponent<Renderer>().material.color.r, meshA.GetComponent<Renderer>().material.color.g, meshA.GetComponent<Renderer>().material.color.b, meshA.GetComponent<Renderer>().material.color.a);
                CHouse3D_Drag.setObjectColor(meshA, CHouse3D_Drag.overColor);
                lastoverList.Add(meshA);
                if (!oldColorList.ContainsKey(meshA.transform.parent.name + meshA.name))
                {
                    oldColorList.Add(meshA.transform.parent.name + meshA.name, oldColorTmp);
                }
                
            }
            else
            {
                GameObject meshA = ShareMethods.GetSubGameObjectBySubName(nowGObj, "WallMesh_A");
                GameObject meshB = ShareMethods.GetSubGameObjectBySubName(nowGObj, "WallMesh_B");
                RoomDto A = ShareMethods.GetWallMeshInRoom(wall, meshA);
                RoomDto B = ShareMethods.GetWallMeshInRoom(wall, meshB);
                // Example: a listed wall whose side A reports this room and whose side B reports a
                // neighbouring room gets only WallMesh_A highlighted.
                if (A != null && A.gUID == room.gUID)
                {
                    if (meshA != null)
                    {
                        Color oldColorTmp = new Color(meshA.GetComponent<Renderer>().material.color.r, meshA.GetComponent<Renderer>().material.color.g, meshA.GetComponent<Renderer>().material.color.b, meshA.GetComponent<Renderer>().material.color.a);
                        CHouse3D_Drag.setObjectColor(meshA, CHouse3D_Drag.overColor);
                        lastoverList.Add(meshA);
                        if (!oldColorList.ContainsKey(meshA.transform.parent.name + meshA.name))
                        {
                            oldColorList.Add(meshA.transform.parent.name + meshA.name, oldColorTmp);
                        }

                    }
                }
                if (B != null && B.gUID == room.gUID)
                {
                    if (meshB != null)
                    {
                        Color oldColorTmp = new Color(meshB.GetComponent<Renderer>().material.color.r, meshB.GetComponent<Renderer>().material.color.g, meshB.GetComponent<Renderer>().material.color.b, meshB.GetComponent<Renderer>().material.color.a);
                        CHouse3D_Drag.setObjectColor(meshB, CHouse3D_Drag.overColor);
                        lastoverList.Add(meshB);
                        if (!oldColorList.ContainsKey(meshB.transform.parent.name + meshB.name))
                        {
                            oldColorList.Add(meshB.transform.parent.name + meshB.name, oldColorTmp);
                        }
                    }
                }
            } 

           
        }
    }

    /// <summary>
    /// Handles a move of the quick-copy showroom drag. It casts a ray (100 units in 3D, 10 in 2D),
    /// resets the room highlighted last time, and, if a Floor was hit, highlights that room and
    /// remembers it in rayRoom.
    /// </summary>
    public void QuickCopyShowroomDragUpDate(Vector2 pos)
    {
        ShareMethods.shareMethods.isPauseUnity = true;

        RaycastHit chit;
        bool hit = false;
        
        if (ShareMethods.is3D)
        {
            Ray ray = GlobalObject.camera3D.ScreenPointToRay(pos);
            hit = Physics.Raycast(ray, out chit, 100);
        }
        else
        {
            Ray ray = GlobalObject.camera2D.ScreenPointToRay(pos);
            hit = Physics.Raycast(ray, out chit, 10);
        }

        // With no hit, the method returns and the previous room keeps its highlight.
        if (chit.collider == null)
        {
            return;
        }

        // In 3D only that room's floor is reset to white. In 2D every wall of the room is reset to
        // the default colour, and then to the facsimile colour while facsimile mode is on.
        if (rayRoom != null)
        {
            if (ShareMethods.is3D)
            {
                GameObject Room3DFloorObj = null;
                GameObject Room3DCeilObj = null;
                ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(rayRoom, out Room3DCeilObj, out Room3DFloorObj);
                if (Room3DFloorObj != null)
                {
                    Room3DFloorObj.GetComponent<Renderer>().material.color = Color.white;
                }
            }
            else
            {
                RoomDto nowRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
                if (nowRoom != null)
                {
                    foreach (string wallGUIDt in nowRoom.WallGUIDList)
                    {
                        RoomWallDto nowWall = ShareMethods.GetWallDataByGUID(wallGUIDt);
                        if (nowWall != null)
                        {
                            GameObject nowwallGObj = ShareMethods.GetWallGObj(nowWall);
                            if (nowwallGObj != null)
                            {
                                // ProviderVersion 2 walls are coloured through UITexture, and all
                                // others through their material.
                                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                                {
                                    nowwallGObj.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.defaultWallColor;
                                }
                                else
                                {
                                    nowwallGObj.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
                                }
                                if (DrawRoomScript.drawRoomScript.facsimileState)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == 2)
                                    {
                                        nowwallGObj.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                                    }
                                    else
                                    {
                                        nowwallGObj.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                                    }

                                }
                            }


                        }
                    }

                }
            }


        }

        if (hit && chit.collider.CompareTag("Floor"))
        {

            if (ShareMethods.is3D)
            {
                if (chit.collider!=null&&chit.collider.GetComponent<Renderer>()!=null)
                {
                    // In 3D the hit floor's own material is tinted, while the reset finds the
                    // floor again through the room GUID.
                    chit.collider.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
                }
            }
            else
            {

                // In 2D the floor collider's name is looked up as a room GUID. A match becomes the
                // clicked and chosen room, and all of its walls turn WallGreen.
                RoomDto chitRoom = ShareMethods.GetRoomDtoDataByGUID(chit.collider.name);
                if (chitRoom != null)
                {
                    ShareMethods.currentClickRoomGUID = chitRoom.gUID;
                    GameObject instanceFloor = ShareMethods.GetFloorGObj(chitRoom.gUID);
                    DrawRoomScript.drawRoomScript.currentChooseRoom = instanceFloor;
                    foreach (string wallGUIDt in chitRoom.WallGUIDList)
                    {
                        RoomWallDto nowWall = ShareMethods.GetWallDataByGUID(wallGUIDt);
                        if (nowWall != null)
                        {
                            GameObject nowwallGObj = ShareMethods.GetWallGObj(nowWall);
                            if (nowwallGObj != null)
                            {
                                if (ShareMethods.currentProgramData.ProviderVersion == 2)
                                {
                                    nowwallGObj.GetComponent<UITexture>().color = ShareMethods.shareMethods.WallGreen;
                                }
                                else
                                {
                                    nowwallGObj.GetComponent<Renderer>().material.color = ShareMethods.shareMethods.WallGreen;
                                }
                            }
                        }
                    }
                }
            }


            // Stored even when the lookup found no room, so the next move tries to reset a room by
            // that name.
            rayRoom = chit.collider.name;
        }
        

    }

    /// <summary>
    /// Drop position in house units. It is written on every release, including a release where
    /// nothing was hit.
    /// </summary>
    Vector2 endPos = new Vector2();
    /// <summary>
    /// Finishes the quick-copy drag. A release on a Floor shows loading, clears the pause flag,
    /// passes the room and position to FastLoadShowRoom, reports "false" to
    /// fnCheckQuickCopyIsInRoom and resets the room's highlight. Any other release reports "true".
    /// </summary>
    public void QuickCopyShowroomDragEnd(Vector2 pos)
    {
        RaycastHit chit;
        bool hit=false;
        if (ShareMethods.is3D)
        {
            Ray ray = GlobalObject.camera3D.ScreenPointToRay(pos);
            hit = Physics.Raycast(ray, out chit, 100);
            // In 3D the hit point is scaled by ShareMethods.exceptNum, and its x and z become the
            // 2D position. For example, a point (2, 0, 3) with exceptNum 100 gives (200, 300).
            Vector3 nowEndPos3 = chit.point * ShareMethods.exceptNum;
            endPos = new Vector2(nowEndPos3.x, nowEndPos3.z);
        }
        else
        {
            Ray ray = GlobalObject.camera2D.ScreenPointToRay(pos);
            hit = Physics.Raycast(ray, out chit, 10);
            // In 2D the point is converted into houseAnchor's local space, and assigning it to a
            // Vector2 keeps x and y and drops z.
            endPos = GlobalObject.houseAnchor.transform.InverseTransformPoint(chit.point);
        }
        if (hit)
        {
            if (chit.collider.CompareTag("Floor"))
            {
                CUserInterface.fnSetLoading("1");
                ShareMethods.shareMethods.isPauseUnity = false;
                // The room comes from the released floor, not from the last update step, so a
                // release on another floor uses that floor.
                rayRoom = chit.collider.name;
                FastLoadShowRoom.current.setRoomAndPos(rayRoom, endPos);

                // Reported after the room and position are handed off.
                CSencesController.Instance.fnCheckQuickCopyIsInRoom("false");

                // Resets the room's highlight in the same way as the update step.
                if (ShareMethods.is3D)
                {
                    GameObject Room3DFloorObj = null;
                    GameObject Room3DCeilObj = null;
                    ShareMethods.GetRoom3DCeilAnd3DFloorByRoomGUID(rayRoom, out Room3DCeilObj, out Room3DFloorObj);
                    if (Room3DFloorObj != null)
                    {
                        Room3DFloorObj.GetComponent<Renderer>().material.color = Color.white;
                    }
                }
                else
                {
                    RoomDto chitRoom = ShareMethods.GetRoomDtoDataByGUID(rayRoom);
                    if (chitRoom != null)
                    {
                        ShareMethods.currentClickRoomGUID = chitRoom.gUID;
                        GameObject instanceFloor = ShareMethods.GetFloorGObj(chitRoom.gUID);
                        DrawRoomScript.drawRoomScript.currentChooseRoom = instanceFloor;
                        foreach (string wallGUIDt in chitRoom.WallGUIDList)
                        {
                            RoomWallDto nowWall = ShareMethods.GetWallDataByGUID(wallGUIDt);
                            if (nowWall != null)
                            {
                                GameObject nowwallGObj = ShareMethods.GetWallGObj(nowWall);
                                if (nowwallGObj != null)
                                {
                                    if (ShareMethods.currentProgramData.ProviderVersion == 2)
                                    {
                                        nowwallGObj.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.defaultWallColor;
                                    }
                                    else
                                    {
                                        nowwallGObj.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.defaultWallColor;
                                    }
                                    if (DrawRoomScript.drawRoomScript.facsimileState)
                                    {
                                        if (ShareMethods.currentProgramData.ProviderVersion == 2)
                                        {
                                            nowwallGObj.GetComponent<UITexture>().color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                                        }
                                        else
                                        {
                                            nowwallGObj.GetComponent<Renderer>().material.color = DrawRoomScript.drawRoomScript.facsimileWallColor;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }


                // Cleared only after a drop on a floor. A release elsewhere keeps the name, so the
                // next update step resets that room.
                rayRoom = null;
            }
            else
            {
                // A hit on anything other than a Floor is reported the same way as no hit at all.
                CSencesController.Instance.fnCheckQuickCopyIsInRoom("true");
            }

        }
        else
        {
            CSencesController.Instance.fnCheckQuickCopyIsInRoom("true");
        }
    }

    #endregion

}
