/*
 * Plain data holders with no logic: each image entry pairs a texture ID with image, target and own
 * GUIDs plus an image URL, and ReturnTextureChangeColorsRoomData groups such entries under one
 * room GUID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReturnTextureChangeColorsImageData
{
    public ReturnTextureChangeColorsImageData()
    {

    }
    public string guid
    {
        get;
        set;
    }
    public int textureID
    {
        get;
        set;
    }
    public string imageguid
    {
        get;
        set;
    }
    public string targetGUID
    {
        get;
        set;
    }
    public string imageurl
    {
        get;
        set;
    }
}


public class ReturnTextureChangeColorsRoomData
{
    public ReturnTextureChangeColorsRoomData()
    {

    }
    /// <summary>
    /// Starts as an empty list rather than null, so callers can add images at once.
    /// </summary>
    public List<ReturnTextureChangeColorsImageData> images = new List<ReturnTextureChangeColorsImageData>();
    public string roomGUID
    {
        get;
        set;
    }
}
