/*
 * Holds one resolution option's labels, toggle, pixel size, coin cost and two integer type codes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// 渲染页面-设置分辨率Item节点
public class ResolutionPrefabNode : MonoBehaviour
{
    public Text NameText;
    public Text PixelText;
    public Text CoinText;
    public Toggle Toggle;
    public int Width;
    public int Height;
    public int Coin;
    public int Type;
    public int ImageType;
}
