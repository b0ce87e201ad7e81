/*
 * Holds one saved lighting template: a GUID, a name, a render light package, a sun setting and a
 * list of added lights.
 */
using UnityEngine;

using System.Collections.Generic;

public class CustomerLightModeDto
{
    public RenderLightPackage renderLightPackage;
    public string GUID
    {
        get;
        set;
    }
    public SunDto sunDto
    {
        get;
        set;
    }
    public List<LightDto> addLightList = new List<LightDto>();
    public string name
    {
        get;
        set;
    }
}
