// Stand-in for the rest of Unity UI's canvas, graphic, image and text members (engine stand-in,
// stubs/UnityEngine): materials, fill settings, native size, dirty flags (nothing to redraw), colour
// cross-fades (finished at once on the canvas renderer), text alignment and style.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum HorizontalWrapMode { Wrap, Overflow }

    public enum VerticalWrapMode { Truncate, Overflow }

    /// <summary>Holds what a graphic would hand to the renderer: colour, alpha and culling.</summary>
    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;

        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        public int materialCount { get; set; }
        /// <summary>
        /// Fixed at 0, unlike Unity, which reports the renderer's draw depth across its canvas.
        /// </summary>
        public int absoluteDepth => 0;

        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
        public void SetAlpha(float alpha) => color.a = alpha;
        public float GetAlpha() => color.a;
        /// <summary>
        /// Gives its own alpha only, unlike Unity, which multiplies in the alpha of parent canvas
        /// groups.
        /// </summary>
        public float GetInheritedAlpha() => color.a;
        public void SetMaterial(Material material, int index) { }
        public void SetTexture(Texture texture) { }
        public void Clear() { }
    }

    public partial class Canvas
    {
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public bool pixelPerfect;
        public float planeDistance = 100f;
        public float referencePixelsPerUnit = 100f;

        public Canvas rootCanvas
        {
            get
            {
                var c = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var up = t.GetComponent<Canvas>();
                    if (up != null) c = up;
                }
                return c;
            }
        }

        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);

        public static void ForceUpdateCanvases() { }
    }

    public partial class CanvasGroup
    {
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic
    {
        [SerializeField] Material m_Material;

        /// <summary>
        /// Builds a new material on each read, where Unity hands back one shared default material.
        /// </summary>
        public static Material defaultGraphicMaterial => new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };

        public virtual Material defaultMaterial => defaultGraphicMaterial;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set => m_Material = value;
        }

        public virtual Material materialForRendering => material;

        public virtual Texture mainTexture => null;

        public Canvas canvas => GetComponentInParent<Canvas>();

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        /// <summary>
        /// Sibling index here, while Unity gives the canvas renderer's absolute draw depth, or -1
        /// when the graphic is not drawn.
        /// </summary>
        public int depth => transform.GetSiblingIndex();

        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }

        /// <summary>Fades finish at once: the canvas renderer takes the target colour (or alpha) now.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
            => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var current = canvasRenderer.GetColor();
            canvasRenderer.SetColor(new Color(useRGB ? targetColor.r : current.r, useRGB ? targetColor.g : current.g, useRGB ? targetColor.b : current.b, useAlpha ? targetColor.a : current.a));
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);

        /// <summary>
        /// The screen point and camera are ignored, unlike Unity, which also asks raycast filters
        /// on the object and its parents whether the point counts.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled && raycastTarget;
    }

    public partial class MaskableGraphic
    {
        public bool maskable = true;
        public bool isMaskingGraphic;
        public MaskableGraphic.CullStateChangedEvent onCullStateChanged = new CullStateChangedEvent();

        [System.Serializable]
        public class CullStateChangedEvent : Events.UnityEvent<bool> { }

        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { }
    }

    public partial class Image
    {
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
        public enum Origin180 { Bottom, Left, Top, Right }
        public enum Origin360 { Bottom, Right, Top, Left }

        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        public bool fillClockwise = true;
        public bool fillCenter = true;
        public bool useSpriteMesh;
        public float alphaHitTestMinimumThreshold;
        public float pixelsPerUnitMultiplier = 1f;
        Sprite overrideSpriteValue;

        public Sprite overrideSprite
        {
            get => overrideSpriteValue != null ? overrideSpriteValue : sprite;
            set => overrideSpriteValue = value;
        }

        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;

        public bool hasBorder => overrideSprite != null && overrideSprite.border.sqrMagnitude > 0f;

        /// <summary>
        /// Divides by a fixed 100, where Unity divides by the canvas's referencePixelsPerUnit.
        /// </summary>
        public float pixelsPerUnit => overrideSprite != null ? overrideSprite.pixelsPerUnit / 100f : 1f;

        /// <summary>Sizes the rectangle to the sprite's pixel size, as Unity does.</summary>
        public override void SetNativeSize()
        {
            if (overrideSprite == null || rectTransform == null) return;
            var r = overrideSprite.rect;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(r.width / pixelsPerUnit, r.height / pixelsPerUnit);
        }
    }

    public partial class RawImage
    {
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture => texture;

        public override void SetNativeSize()
        {
            if (texture == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public partial class Text
    {
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public FontStyle fontStyle;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public bool alignByGeometry;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;

        /// <summary>A plain estimate: half a font size per character, one line per text line.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in (text ?? string.Empty).Split('\n')) longest = Mathf.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }

        public float preferredHeight => (text ?? string.Empty).Split('\n').Length * fontSize * lineSpacing * 1.15f;
    }

    public partial class Button
    {
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsInteractable()) onClick.Invoke();
        }
    }
}
