/*
 * Static entry point that switches the 2D floor-plan components on or off and passes product-move
 * calls to the CHouse2D singleton. Opening and closing each log a diagnosis message and then set
 * the enabled flag of every 2D component whose static instance exists. The forwarding methods pass
 * their arguments unchanged to CHouse2D.cHouse2D, and they don't check it for null.
 */
using UnityEngine;

/// <summary>
/// 二维户型脚本的静态入口：打开/关闭二维脚本，记录和更新放在产品上的产品的相对位置，产品移动结束
/// </summary>
public static class CHouse2D_API
{
    public static void open2DScript()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("open2DScript");
        set2DScriptEnabled(true);
    }

    public static void close2DScript()
    {
        ShareMethods.shareMethods.AddDiagnosisLogStrMessage("close2DScript");
        set2DScriptEnabled(false);
    }

    static void set2DScriptEnabled(bool isOpen)
    {
        // Each component is checked on its own, so a missing instance is skipped while the others
        // are still switched.
        if (CHouse2D.cHouse2D != null)
        {
            CHouse2D.cHouse2D.enabled = isOpen;
        }
        if (DrawLineTo2D.current != null)
        {
            DrawLineTo2D.current.enabled = isOpen;
            // Only closing clears DrawLineTo2D's tap objects; opening just re-enables the
            // component.
            if (!isOpen)
            {
                DrawLineTo2D.current.clearAllTapGObj();
            }
        }
        if (DragFurnitureOrDoorWin.current != null)
        {
            DragFurnitureOrDoorWin.current.enabled = isOpen;
        }
        if (DragPoingOrWall.current != null)
        {
            DragPoingOrWall.current.enabled = isOpen;
        }
    }

    /// <summary>
    /// isRecord 为 true 时记下放在 cObj 上的产品（开始移动），为 false 时按记下的关系把它们移到 cObj 的新位置（移动中或结束）
    /// </summary>
    public static void RecordOnProductsRelativePos(GameObject cObj, bool isRecord = false, bool isRotate = false)
    {
        CHouse2D.cHouse2D.recordOnProductsRelativePos(cObj, isRecord, isRotate);
    }

    public static void recordOnProductsRelativePosInDrag2D(RoomProductDto cDragDtoData, bool isRecord, bool isRotate = false)
    {
        CHouse2D.cHouse2D.recordOnProductsRelativePosInDrag2D(cDragDtoData, isRecord, isRotate);
    }

    //三维中移动产品结束
    public static void MoveProductEnd(GameObject proObj, bool is3D = true)
    {
        CHouse2D.cHouse2D.MoveProductEnd(proObj, is3D);
    }
}
