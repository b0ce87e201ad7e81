using UnityEngine;

/// <summary>
/// Colour-picker maths: h, s and v each run 0..1; the picker panel shows s across and v up for one
/// hue.
/// </summary>
public static class ColorPickController
{
    const int kPanelSize = 120;

    public static Color getPanelColor(float h, float s, float v)
    {
        h = Mathf.Clamp01(h) * 6f;
        s = Mathf.Clamp01(s);
        v = Mathf.Clamp01(v);
        int sector = Mathf.FloorToInt(h) % 6;
        float f = h - Mathf.Floor(h);
        float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
        switch (sector)
        {
            case 0: return new Color(v, t, p, 1f);
            case 1: return new Color(q, v, p, 1f);
            case 2: return new Color(p, v, t, 1f);
            case 3: return new Color(p, q, v, 1f);
            case 4: return new Color(t, p, v, 1f);
            default: return new Color(v, p, q, 1f);
        }
    }

    /// <summary>
    /// The s/v panel for hue h; triColor is the fully saturated colour of that hue.
    /// </summary>
    public static Texture2D getSliderTextureAndColor(float h, float s, float v, out Color triColor)
    {
        triColor = getPanelColor(h, 1f, 1f);
        return PanelTexture(h, kPanelSize);
    }

    /// <summary>
    /// Splits color into h, s and v and returns the size×size panel for its hue.
    /// </summary>
    public static Texture2D CreateColorPanelTexture(Color color, int size, out float h, out float s, out float v)
    {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float d = max - min;
        v = max;
        s = max > 0f ? d / max : 0f;
        if (d <= 0f)
            h = 0f;
        else if (max == color.r)
            h = ((color.g - color.b) / d + 6f) % 6f / 6f;
        else if (max == color.g)
            h = ((color.b - color.r) / d + 2f) / 6f;
        else
            h = ((color.r - color.g) / d + 4f) / 6f;
        return PanelTexture(h, size);
    }

    static Texture2D PanelTexture(float h, int size)
    {
        Texture2D tex = new Texture2D(size, size, TextureFormat.RGB24, false);
        Color[] pixels = new Color[size * size];
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                pixels[y * size + x] = getPanelColor(h, (float)x / (size - 1), (float)y / (size - 1));
            }
        }
        tex.SetPixels(pixels);
        tex.Apply();
        return tex;
    }
}
