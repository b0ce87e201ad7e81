using System.IO;
using UnityEngine;

/// <summary>
/// Reduced copies of picked images, so large photos load quickly as plan backgrounds.
/// </summary>
public static class QualityImage
{
    /// <summary>
    /// Writes a copy of the image at path, scaled so its longer side is at most maxSize hundred
    /// pixels (18 gives 1800), to savePath and returns savePath. A smaller image is copied as it is;
    /// a file that cannot be read as an image leaves the original path.
    /// </summary>
    public static string getThumImage(string path, int maxSize, string savePath)
    {
        string source = path.Replace("file://", string.Empty);
        string target = savePath.Replace("file://", string.Empty);
        if (!File.Exists(source))
        {
            return path;
        }
        byte[] bytes = File.ReadAllBytes(source);
        Texture2D tex = new Texture2D(2, 2);
        if (!tex.LoadImage(bytes))
        {
            return path;
        }
        int limit = maxSize * 100;
        int longSide = Mathf.Max(tex.width, tex.height);
        if (longSide > limit)
        {
            float scale = (float)limit / longSide;
            tex = ShareMethods.shareMethods.ScaleTexture(tex, Mathf.Max(1, Mathf.RoundToInt(tex.width * scale)), Mathf.Max(1, Mathf.RoundToInt(tex.height * scale)));
            bytes = Path.GetExtension(target).ToLower() == ".png" ? tex.EncodeToPNG() : tex.EncodeToJPG();
        }
        if (Path.GetFullPath(source) != Path.GetFullPath(target))
        {
            ShareMethods.CreateAssetsFile(target, bytes, bytes.Length);
        }
        return target;
    }
}
