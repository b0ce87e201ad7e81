/*
 * Holds PC defaults for 2D plan drawing and texture loading as public static fields rather than
 * constants, so any code can change them at run time and every reader sees the new value.
 */
using UnityEngine;

/// <summary>
/// PC 平台的2D绘图尺寸和贴图质量默认值（2D 单位为厘米，标签尺寸为屏幕像素）
/// </summary>
public static class PlatformDefaultValue
{
    //masterTextureLimit：0 原图，2 宽高各缩小到四分之一
    public static int highTextureQuality = 0;
    public static int lowTextureQuality = 2;
    //同时下载的资源数
    public static int maxLoadingNum = 5;
    //2D 缩放范围
    public static float minScaleSize = 0.2f;
    /// <summary>
    /// The 2D zoom factor stays between 0.2 and 4, a twentyfold range.
    /// </summary>
    public static float maxScaleSize = 4f;
    //点和墙的吸附距离
    public static int overlapDifference = 5;
    //墙网格的z，在房间地面之上、标签之下
    public static int wallZNum = -1;
    //墙角点
    public static int pointSize = 24;
    public static int pointBoxSize = 40;
    public static int pointSelectedSize = 32;
    public static int pointSelectedBoxSize = 50;
    //墙尺寸标签
    public static int wallLabelHeight = 30;
    public static int wallLabelwidth = 13;
    public static int wallLabelFontSize = 22;
    public static int wallLabelSelectedFontSize = 26;
    public static int SolriTiaPCWallLabelBoxHeight = 40;
    public static Color wallLabelFontColor = Color.black;
    public static Color wallLabelDefaultFontColor = Color.black;
    //选墙提示的透明度 0-255
    public static int wallSelectAlertAlphaNum = 200;
}
