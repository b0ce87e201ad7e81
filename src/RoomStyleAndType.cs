/*
 * Loads room styles, room types, the two light lists and a province table once from a
 * StreamingAssets JSON file, and keeps one instance alive across scenes. Styles and types are
 * filtered by PCController.CurrentRangeType. Update re-filters only the styles when that range
 * changes, then passes the frame's delta time to each registered callback. Lookups convert between
 * names and codes and prefer entries of the current range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 房间风格与类型、灯光类型、色温表和省市区的本地数据（StreamingAssets/RoomStyleAndType.json），
/// 以及渲染进度轮询的每帧回调。两个场景共用，切换场景时保留
/// </summary>
public class RoomStyleAndType : MonoBehaviour
{
    public static RoomStyleAndType Instance;

    public List<RoomStyleAndTypeData> RoomStyleList = new List<RoomStyleAndTypeData>();
    //当前适用范围（PCController.CurrentRangeType）的房间类型
    public List<RoomStyleAndTypeData> RoomTypeList = new List<RoomStyleAndTypeData>();
    public List<string> CurrentRangeStyle = new List<string>();
    public List<string> CurrentRangeType = new List<string>();
    public List<LightTypeData> SpotLightList = new List<LightTypeData>();
    public List<LightTypeData> MianGuagnList = new List<LightTypeData>();
    public List<ColorTempNode> ColorTempList = new List<ColorTempNode>();
    public Dictionary<string, Dictionary<string, List<string>>> proviceDic = new Dictionary<string, Dictionary<string, List<string>>>();

    List<RoomStyleAndTypeData> allRoomTypes = new List<RoomStyleAndTypeData>();
    int styleRangeType = -1;
    List<Action<float>> onUpdates = new List<Action<float>>();

    //有轮询回调时为渲染中
    public bool IsRender
    {
        get { return onUpdates.Count > 0; }
    }

    void Awake()
    {
        // A later copy destroys itself, so Instance keeps the first object and the data is loaded
        // only once.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        LoadData();
        GetRoomType();
    }

    void Update()
    {
        // Only the styles are refreshed here; RoomTypeList and CurrentRangeType change only when
        // GetRoomType is called.
        if (styleRangeType != PCController.CurrentRangeType)
        {
            RefreshRangeStyle();
        }
        // 回调中可能移除自己，按副本调用
        foreach (Action<float> a in onUpdates.ToArray())
        {
            a(Time.deltaTime);
        }
    }

    void LoadData()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "RoomStyleAndType.json");
        if (File.Exists(path))
        {
            JObject data = JObject.Parse(File.ReadAllText(path));
            // A missing key leaves the empty default list in place instead of null.
            RoomStyleList = data.ToObject<RoomStyle>().RoomStyles ?? RoomStyleList;
            allRoomTypes = data.ToObject<RoomType>().RoomTypes ?? allRoomTypes;
            LightTypeList lights = data.ToObject<LightTypeList>();
            SpotLightList = lights.SheDengList ?? SpotLightList;
            MianGuagnList = lights.MianGuangList ?? MianGuagnList;
            if (data["Provinces"] != null)
            {
                proviceDic = data["Provinces"].ToObject<Dictionary<string, Dictionary<string, List<string>>>>();
            }
        }
        else
        {
            Debug.LogWarning("RoomStyleAndType: no data at " + path);
        }
        // Sorting by Sort orders the name lists, and Find returns the first match, so among
        // duplicate names the lowest Sort wins.
        RoomStyleList.Sort((a, b) => a.Sort.CompareTo(b.Sort));
        allRoomTypes.Sort((a, b) => a.Sort.CompareTo(b.Sort));
        ColorTempList.Clear();
        // This gives 111 nodes; index i holds 1000 + 100·i K, so index 56 is 6600 K.
        for (int k = 1000; k <= 12000; k += 100)
        {
            ColorTempList.Add(KelvinToColor(k));
        }
        // Fills CurrentRangeStyle at startup and records the range, so Update skips refreshing
        // until the range changes.
        RefreshRangeStyle();
    }

    void RefreshRangeStyle()
    {
        styleRangeType = PCController.CurrentRangeType;
        CurrentRangeStyle.Clear();
        foreach (RoomStyleAndTypeData d in RoomStyleList)
        {
            if (d.SolutionRangeType == styleRangeType)
            {
                CurrentRangeStyle.Add(d.Name);
            }
        }
    }

    /// <summary>
    /// 取当前适用范围的房间类型，取完关闭等待框
    /// </summary>
    public void GetRoomType()
    {
        // It filters the already sorted list, so RoomTypeList keeps the Sort order.
        RoomTypeList = allRoomTypes.FindAll(d => d.SolutionRangeType == PCController.CurrentRangeType);
        CurrentRangeType.Clear();
        foreach (RoomStyleAndTypeData d in RoomTypeList)
        {
            CurrentRangeType.Add(d.Name);
        }
        // The loading panel is closed on every call, including the call from Awake.
        ZFTools.CloseLoadingPanel();
    }

    public int FindRStyleCodeByName(string name)
    {
        // The lookup tries name and current range first, then the name in any range; an unknown
        // name yields 0.
        RoomStyleAndTypeData d = RoomStyleList.Find(s => s.Name == name && s.SolutionRangeType == PCController.CurrentRangeType) ?? RoomStyleList.Find(s => s.Name == name);
        return d == null ? 0 : d.Code;
    }

    //名称不在表中为自定义类型 9999
    public int FindRTypeCodeByName(string name)
    {
        // Same two-step lookup as for styles, run over all types rather than the filtered
        // RoomTypeList.
        RoomStyleAndTypeData d = allRoomTypes.Find(s => s.Name == name && s.SolutionRangeType == PCController.CurrentRangeType) ?? allRoomTypes.Find(s => s.Name == name);
        return d == null ? 9999 : d.Code;
    }

    public string FindRoomStyleByCode(int code)
    {
        // Reverse lookups ignore the range and return the first code match; an unknown style code
        // gives an empty string.
        RoomStyleAndTypeData d = RoomStyleList.Find(s => s.Code == code);
        return d == null ? string.Empty : d.Name;
    }

    public string FindRoomTypeByCode(int code)
    {
        RoomStyleAndTypeData d = allRoomTypes.Find(s => s.Code == code);
        return d == null ? "其它" : d.Name;
    }

    //按灯光类型取灯光数据
    public LightTypeData this[string lightType]
    {
        get
        {
            // MianGuagnList is searched before SpotLightList, so a type found in both resolves to
            // its MianGuagnList entry; the result is null if neither list has it.
            return MianGuagnList.Find(l => l.LightType == lightType) ?? SpotLightList.Find(l => l.LightType == lightType);
        }
    }

    //亮度档位名称对应的亮度，无此档位时为默认亮度
    public int GetLightBrightNumberByName(string name, string lightType)
    {
        LightTypeData light = this[lightType];
        if (light == null)
        {
            // An unknown lightType gives 0, while a known type without the named level gives its
            // DefaultLight.
            return 0;
        }
        if (light.Brightness != null)
        {
            LightBrightNess b = light.Brightness.Find(x => x.Name == name);
            if (b != null)
            {
                return b.Number;
            }
        }
        return light.DefaultLight;
    }

    public IEnumerator LoasSprite(string url, Image image)
    {
        // The coroutine checks image again after the download, because the Image may be destroyed
        // meanwhile; the sprite covers the whole texture with a centred pivot.
        if (string.IsNullOrEmpty(url) || image == null)
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.texture != null && image != null)
        {
            Texture2D tex = www.texture;
            image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    public void AddOnUpdate(Action<float> onUpdate)
    {
        // Duplicates are ignored, so a single RemoveUpdate call fully unregisters a callback.
        if (!onUpdates.Contains(onUpdate))
        {
            onUpdates.Add(onUpdate);
        }
    }

    public void RemoveUpdate(Action<float> onUpdate)
    {
        onUpdates.Remove(onUpdate);
    }

    //色温（开尔文）到 RGB 的黑体近似
    static ColorTempNode KelvinToColor(int kelvin)
    {
        // Example: 6600 K gives t = 66, so R is 255, G about 255.6 clamps to 255, and B about
        // 252.5 truncates to 252.
        double t = kelvin / 100.0;
        double r, g, b;
        if (t <= 66)
        {
            r = 255;
            g = 99.4708025861 * Math.Log(t) - 161.1195681661;
            // Below t = 19 blue is 0; for example 1000 K gives t = 10, R 255, G about 67.9 giving
            // 67, and B 0.
            b = t <= 19 ? 0 : 138.5177312231 * Math.Log(t - 10) - 305.0447927307;
        }
        else
        {
            r = 329.698727446 * Math.Pow(t - 60, -0.1332047592);
            g = 288.1221695283 * Math.Pow(t - 60, -0.0755148492);
            b = 255;
        }
        ColorTempNode node = new ColorTempNode();
        node.Knum = kelvin;
        // Clamping and then casting to int truncates the fraction.
        node.R = (int)Mathf.Clamp((float)r, 0, 255);
        node.G = (int)Mathf.Clamp((float)g, 0, 255);
        node.B = (int)Mathf.Clamp((float)b, 0, 255);
        return node;
    }
}
