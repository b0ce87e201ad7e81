using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The province and city picker of the house-type search. LocalPos is "province-city"; the cities
/// follow the chosen province.
/// </summary>
public class OptionSelector : MonoBehaviour
{
    public Dropdown provinceDrop;
    public Dropdown cityDrop;
    string originPos;

    public string LocalPos
    {
        get { return Selected(provinceDrop) + "-" + Selected(cityDrop); }
    }

    static string Selected(Dropdown drop)
    {
        return drop.options.Count > drop.value ? drop.options[drop.value].text : string.Empty;
    }

    static Dictionary<string, Dictionary<string, List<string>>> Provinces
    {
        get { return RoomStyleAndType.Instance.proviceDic; }
    }

    public void Init()
    {
        provinceDrop.ClearOptions();
        provinceDrop.AddOptions(new List<string>(Provinces.Keys));
        provinceDrop.onValueChanged.AddListener(n => FillCities());
        FillCities();
        originPos = LocalPos;
    }

    void FillCities()
    {
        cityDrop.ClearOptions();
        Dictionary<string, List<string>> cities;
        if (Provinces.TryGetValue(Selected(provinceDrop), out cities))
        {
            cityDrop.AddOptions(new List<string>(cities.Keys));
        }
        cityDrop.value = 0;
    }

    /// <summary>
    /// Shows the "province-city" given; unknown parts leave the picker where it is.
    /// </summary>
    public void SetSelectPos(string pos)
    {
        if (string.IsNullOrEmpty(pos))
        {
            return;
        }
        string[] parts = pos.Split('-');
        int p = provinceDrop.options.FindIndex(o => o.text == parts[0]);
        if (p < 0)
        {
            return;
        }
        provinceDrop.value = p;
        FillCities();
        if (parts.Length > 1)
        {
            int c = cityDrop.options.FindIndex(o => o.text == parts[1]);
            if (c >= 0)
            {
                cityDrop.value = c;
            }
        }
    }

    /// <summary>
    /// Back to the stored location, or to the first entries when none is stored.
    /// </summary>
    public void BackPos()
    {
        string stored = ZFTools.GetLocateInfo;
        if (!string.IsNullOrEmpty(stored))
        {
            SetSelectPos(stored);
        }
        else
        {
            SetSelectPos(originPos);
        }
    }
}
