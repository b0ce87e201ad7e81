// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, Text, Image, RawImage, Mask, stencil helpers).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Overflow = 1 }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    // A font is only a name and a size here: no glyphs are drawn.
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public string[] fontNames = new string[0];
        public int fontSize;

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return CreateDynamicFontFromOSFont(new[] { fontname }, size);
        }

        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
        {
            return new Font(fontnames.Length > 0 ? fontnames[0] : "Arial") { fontNames = fontnames, fontSize = size };
        }
    }
}

namespace UnityEngine.UI
{
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;
        private static Texture2D s_White;
        protected Material m_Material;
        private Color m_Color = Color.white;

        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
        }

        protected static Texture2D s_WhiteTexture { get { return s_White ?? (s_White = Texture2D.whiteTexture); } }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget = true;
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
        public virtual Texture mainTexture { get { return s_WhiteTexture; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return StandInUI.InParents<Canvas>(transform); } }



        // A hit when the object is active and every raycast filter on it and its parents lets the point through.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    ICanvasRaycastFilter filter = c as ICanvasRaycastFilter;
                    Behaviour b = c as Behaviour;
                    if (filter != null && (b == null || b.enabled) && !filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                Canvas c2 = StandInUI.Existing<Canvas>(t.gameObject);
                if (c2 != null && c2.overrideSorting) break;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic, IMaterialModifier
    {
        protected bool m_ShouldRecalculateStencil = true;
        protected Material m_MaskMaterial;
        protected int m_StencilValue;
        private bool m_Maskable = true;

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; m_ShouldRecalculateStencil = true; } }

        // Under masks, the graphic draws only where its parent masks wrote their stencil bits.
        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            Material toUse = baseMaterial;
            // In this file only the maskable setter raises this flag again, so the depth found
            // first is kept after reparenting. Unity recalculates it on enable, disable and parent
            // or canvas changes.
            if (m_ShouldRecalculateStencil)
            {
                Canvas root = MaskUtilities.FindRootSortOverrideCanvas(transform);
                m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, root) : 0;
                m_ShouldRecalculateStencil = false;
            }
            Mask mask = StandInUI.Existing<Mask>(gameObject);
            if (m_StencilValue > 0 && (mask == null || !mask.IsActive()))
            {
                int bits = (1 << m_StencilValue) - 1;
                Material maskMat = StencilMaterial.Add(toUse, bits, StencilOp.Keep, CompareFunction.Equal, ColorWriteMask.All, bits, 0);
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                toUse = m_MaskMaterial;
            }
            return toUse;
        }
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

        public override Texture mainTexture { get { return s_WhiteTexture; } }

        // No glyphs are laid out: a wide (CJK) character counts one em, any other half an em.
        public virtual float preferredWidth
        {
            get
            {
                float best = 0f;
                foreach (string line in m_Text.Split('\n'))
                {
                    float w = 0f;
                    foreach (char ch in line) w += ch >= 0x2E80 ? fontSize : fontSize * 0.5f;
                    best = Mathf.Max(best, w);
                }
                return best;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                int lines = m_Text.Split('\n').Length;
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                if (horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f)
                    lines = Mathf.Max(lines, Mathf.CeilToInt(preferredWidth / width));
                // This is an estimate, not Unity's font layout. With fontSize 14, lineSpacing 1
                // and wrapping on, a preferredWidth of 250 in a rect 100 wide gives CeilToInt(2.5)
                // = 3 lines, so a height of 3 * 14 * 1 * 1.15 = 48.3.
                return lines * fontSize * lineSpacing * 1.15f;
            }
        }
    }

    public class Image : MaskableGraphic, ICanvasRaycastFilter
    {
        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;
        public float alphaHitTestMinimumThreshold;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite;
                if (s != null) return s.texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return s_WhiteTexture;
            }
        }


        // With a hit-test threshold, the sprite's alpha under the point decides.
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            Sprite s = overrideSprite;
            if (alphaHitTestMinimumThreshold <= 0f || s == null || s.texture == null || rectTransform == null) return true;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out local)) return false;
            Rect r = rectTransform.rect;
            // The point is mapped linearly across the rectangle onto the sprite's rect whatever
            // the image type, whereas Unity maps sliced and tiled images through their borders.
            float u = (local.x - r.x) / r.width, v = (local.y - r.y) / r.height;
            Rect tr = s.rect;
            float tu = (tr.x + tr.width * u) / s.texture.width, tv = (tr.y + tr.height * v) / s.texture.height;
            return s.texture.GetPixelBilinear(tu, tv).a >= alphaHitTestMinimumThreshold;
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return s_WhiteTexture;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
    {
        private Material m_MaskMaterial;
        public bool showMaskGraphic = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Graphic graphic { get { return StandInUI.Existing<Graphic>(gameObject); } }

        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }

        // Outside the mask's rectangle nothing under it can be hit.
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        // The mask writes its own stencil bit on top of those of the masks above it.
        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            if (!MaskEnabled()) return baseMaterial;
            Canvas root = MaskUtilities.FindRootSortOverrideCanvas(transform);
            int depth = MaskUtilities.GetStencilDepth(transform, root);
            // Unity logs a warning before giving up at this depth; this stub returns the base
            // material silently.
            if (depth >= 8) return baseMaterial;
            int bit = 1 << depth;
            // Unity also makes an unmask material, drawn after the children, that clears this bit
            // again; this stub makes none.
            Material m = depth == 0
                ? StencilMaterial.Add(baseMaterial, 1, StencilOp.Replace, CompareFunction.Always, showMaskGraphic ? ColorWriteMask.All : 0, 255, 255)
                : StencilMaterial.Add(baseMaterial, bit | (bit - 1), StencilOp.Replace, CompareFunction.Equal, showMaskGraphic ? ColorWriteMask.All : 0, bit - 1, bit | (bit - 1));
            StencilMaterial.Remove(m_MaskMaterial);
            m_MaskMaterial = m;
            return m;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour, ICanvasRaycastFilter
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    public static class MaskUtilities
    {
        // The top-most canvas above the transform, stopping at a canvas that overrides sorting.
        public static Canvas FindRootSortOverrideCanvas(Transform start)
        {
            Canvas found = null;
            for (Transform t = start; t != null; t = t.parent)
            {
                Canvas c = StandInUI.Existing<Canvas>(t.gameObject);
                if (c == null || !c.isActiveAndEnabled) continue;
                found = c;
                if (c.overrideSorting) break;
            }
            return found;
        }

        // How many enabled masks lie above the transform, up to (and with) the given canvas.
        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            int depth = 0;
            if (transform == stopAfter) return depth;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                Mask m = StandInUI.Existing<Mask>(t.gameObject);
                if (m != null && m.MaskEnabled() && m.graphic != null && m.graphic.IsActive()) depth++;
                if (t == stopAfter) break;
            }
            return depth;
        }

        public static int GetStencilDepth(Transform transform, Canvas stopAfter)
        {
            return GetStencilDepth(transform, stopAfter != null ? stopAfter.transform : null);
        }
    }

    // Shares one stencil material per base material and stencil setting, counting its users.
    public static class StencilMaterial
    {
        private class Entry
        {
            public Material baseMat, customMat;
            public int count, stencilId, readMask, writeMask;
            public StencilOp op;
            public CompareFunction compare;
            public ColorWriteMask colorMask;
        }

        private static readonly List<Entry> s_List = new List<Entry>();

        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            // Unity also checks that the base material has each stencil and color mask property
            // set below, warning and returning it unchanged when one is missing. This stub copies
            // any material.
            if ((stencilID <= 0 && colorWriteMask == ColorWriteMask.All) || baseMat == null) return baseMat;
            foreach (Entry e in s_List)
            {
                if (e.baseMat == baseMat && e.stencilId == stencilID && e.op == operation && e.compare == compareFunction
                    && e.readMask == readMask && e.writeMask == writeMask && e.colorMask == colorWriteMask)
                {
                    e.count++;
                    return e.customMat;
                }
            }
            Material m = new Material(baseMat);
            m.name = "Stencil Id:" + stencilID + ", Op:" + operation + ", Comp:" + compareFunction + ", WriteMask:" + writeMask + ", ReadMask:" + readMask + ", ColorMask:" + colorWriteMask + " (" + baseMat.name + ")";
            m.hideFlags = HideFlags.HideAndDontSave;
            m.SetInt("_Stencil", stencilID);
            m.SetInt("_StencilOp", (int)operation);
            m.SetInt("_StencilComp", (int)compareFunction);
            m.SetInt("_StencilReadMask", readMask);
            m.SetInt("_StencilWriteMask", writeMask);
            m.SetInt("_ColorMask", (int)colorWriteMask);
            s_List.Add(new Entry { baseMat = baseMat, customMat = m, count = 1, stencilId = stencilID, op = operation, compare = compareFunction, readMask = readMask, writeMask = writeMask, colorMask = colorWriteMask });
            return m;
        }

        public static void Remove(Material customMat)
        {
            if (customMat == null) return;
            Entry e = s_List.Find(x => x.customMat == customMat);
            if (e == null) return;
            if (--e.count == 0)
            {
                Object.DestroyImmediate(e.customMat);
                s_List.Remove(e);
            }
        }
    }
}
