/*
 * Holds one set of sun settings as plain properties. Every property is a value type or a string,
 * so a MemberwiseClone copy can be edited without affecting the original.
 */
using UnityEngine;

public class SunDto
{
    public string GUID { get; set; }
    public bool isOpen { get; set; }
    public int status { get; set; }
    public double angle { get; set; }
    public string coordinate { get; set; }
    public double marginFloor { get; set; }
    public int waiJing { get; set; }
    public double SunBrightness { get; set; }
    public bool isTargetDirectionalSun { get; set; }
    public bool IsHome { get; set; }
    public string rpsFileName { get; set; }
    public double r { get; set; }
    public double g { get; set; }
    public double b { get; set; }
    public int kNum { get; set; }
    public bool isAutoSet { get; set; }

    public SunDto() { }

    public SunDto Clone()
    {
        // A shallow copy is enough here, because no property holds a mutable object.
        var newSunDto = (SunDto)this.MemberwiseClone();
        return newSunDto;
    }
}
