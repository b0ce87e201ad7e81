using System.Collections.Generic;
using LitJson;

/// <summary>
/// A light added to the plan or a room. coordinate, size and targetPointion are "a_b" strings in
/// plan units; marginFloor is the height above the floor. defJsonStr keeps the settings the light
/// was created with, so the user can reset it.
/// </summary>
public class LightDto
{
    public LightDto()
    {
    }

    public string GUID { get; set; }
    public string productGUID { get; set; }
    public string lightType { get; set; }
    public string intensityType { get; set; }
    public int brightness { get; set; }
    public string color { get; set; }
    public bool userTemperature { get; set; }
    public int temperature { get; set; }
    public bool isOff { get; set; }
    public string size { get; set; }
    public string coordinate { get; set; }
    public double marginFloor { get; set; }
    public float angle { get; set; }
    public float angleX { get; set; }
    public float angleZ { get; set; }
    public string targetPointion { get; set; }
    public bool openAffectReflections { get; set; }
    public List<string> excludeList = new List<string>();
    public string defJsonStr { get; set; }

    /// <summary>
    /// A copy with its own excludeList.
    /// </summary>
    public LightDto Clone()
    {
        LightDto re = (LightDto)this.MemberwiseClone();
        if (excludeList != null)
        {
            re.excludeList = new List<string>(excludeList);
        }
        return re;
    }

    /// <summary>
    /// Keeps the current settings as the light's defaults.
    /// </summary>
    public void saveDefJsonStr()
    {
        defJsonStr = null;
        defJsonStr = JsonMapper.ToJson(this);
    }

    /// <summary>
    /// Puts back the settings kept by saveDefJsonStr; the light keeps its GUID and product. Does
    /// nothing when no defaults were kept.
    /// </summary>
    public void loadDefJsonStr()
    {
        if (string.IsNullOrEmpty(defJsonStr))
        {
            return;
        }
        LightDto def = JsonMapper.ToObject<LightDto>(defJsonStr);
        lightType = def.lightType;
        intensityType = def.intensityType;
        brightness = def.brightness;
        color = def.color;
        userTemperature = def.userTemperature;
        temperature = def.temperature;
        isOff = def.isOff;
        size = def.size;
        coordinate = def.coordinate;
        marginFloor = def.marginFloor;
        angle = def.angle;
        angleX = def.angleX;
        angleZ = def.angleZ;
        targetPointion = def.targetPointion;
        openAffectReflections = def.openAffectReflections;
        excludeList = def.excludeList == null ? new List<string>() : new List<string>(def.excludeList);
    }
}
