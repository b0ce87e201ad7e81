/*
 * Tracks the one selected measuring line between a wall and a piece of furniture. SetRangingValue
 * remembers the line's colour and turns it green. It then builds a DistanceLineData from the
 * line's label and rotation and hands it as JSON to CSencesController.fnTapMarginLine. unSelected
 * restores the colour. Instance is set in Awake, so only the most recently woken component is
 * reachable through it.
 */
using UnityEngine;

/// <summary>
/// 家具到墙的测距线（标尺）选中状态：点中标尺后标尺变绿，把当前距离交给前端输入新距离；再次点击或开始拖动时取消选中
/// </summary>
public class FurnitureMarginLine : MonoBehaviour
{
    public static FurnitureMarginLine Instance;

    /// <summary>
    /// 当前是否有选中的测距线
    /// </summary>
    public bool isSelectMargineLine;

    private GameObject selectLine;
    private Color lineColor = Color.white;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 选中墙与家具之间的测距线
    /// </summary>
    /// <param name="wall">2D墙体</param>
    /// <param name="furniture">2D家具</param>
    /// <param name="line">标尺物体</param>
    public void SetRangingValue(GameObject wall, GameObject furniture, GameObject line)
    {
        // Deselecting first puts back the previous line's colour before lineColor is overwritten
        // with the new line's colour.
        unSelected();
        if (wall == null || furniture == null || line == null)
        {
            return;
        }
        selectLine = line;
        UIWidget widget = line.GetComponent<UIWidget>();
        if (widget != null)
        {
            lineColor = widget.color;
            widget.color = Color.green;
        }
        isSelectMargineLine = true;

        RoomProductDto proDto = ShareMethods.GetProductDataByGUID(furniture.name);
        UILabel label = line.GetComponentInChildren<UILabel>();
        float distance = 0;
        if (label != null)
        {
            // A missing or unparsable label leaves the distance at 0.
            float.TryParse(label.text, out distance);
        }
        // 标尺竖直（转角接近 90 或 270）为 1，其它为 2
        float angle = Mathf.Abs(line.transform.localEulerAngles.z) - 180;
        DistanceLineData data = new DistanceLineData();
        // Worked values: z=90 gives angle -90 and |90-90|=0, so 1; z=270 gives 90, so 1; z=0 gives
        // -180 and |180-90|=90, so 2.
        data.Direction = Mathf.Abs(Mathf.Abs(angle) - 90) <= 1 ? 1 : 2;
        data.Distance = distance;
        data.SelectGUID = furniture.name;
        DistanceLine furLine = new DistanceLine();
        furLine.GUID = furniture.name;
        if (proDto != null)
        {
            Products pro = CSencesController.Instance.fnGetProducts(proDto.productID);
            if (pro != null)
            {
                furLine.ID = pro.ID;
                furLine.SamllImageUrl = pro.SmallImageURL;
            }
        }
        data.LineData.Add(furLine);
        DistanceLine wallLine = new DistanceLine();
        // When the object's name is not a known wall GUID and it has a parent, the parent's name
        // is sent instead.
        wallLine.GUID = ShareMethods.GetWallDataByGUID(wall.name) == null && wall.transform.parent != null ? wall.transform.parent.name : wall.name;
        data.LineData.Add(wallLine);
        CSencesController.Instance.fnTapMarginLine(LitJson.JsonMapper.ToJson(data));
    }

    /// <summary>
    /// 取消选中，标尺恢复原色
    /// </summary>
    public void unSelected()
    {
        // The colour is put back only if the line still has its widget; the selection state is
        // cleared either way.
        if (selectLine != null && selectLine.GetComponent<UIWidget>() != null)
        {
            selectLine.GetComponent<UIWidget>().color = lineColor;
        }
        selectLine = null;
        isSelectMargineLine = false;
    }
}
