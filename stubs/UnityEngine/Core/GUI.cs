// Stand-in for Unity's immediate-mode GUI and gizmos (engine stand-in, stubs/UnityEngine): OnGUI and
// OnDrawGizmos code runs against these calls, but nothing is drawn: a styled label's text is kept for the
// frame (Engine.GuiLabels). GUI buttons and toggles report no press (there is no mouse over them); text
// fields give back the text they are given; styles keep their settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }

    public enum TextClipping { Overflow, Clip }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent(string.Empty);

        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent() : this(string.Empty) { }

        public GUIContent(string text) : this(text, null, string.Empty) { }

        public GUIContent(string text, Texture image) : this(text, image, string.Empty) { }

        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }

        public GUIContent(Texture image) : this(string.Empty, image, string.Empty) { }

        public GUIContent(string text, Texture image, string tooltip)
        {
            this.text = text ?? string.Empty;
            this.image = image;
            this.tooltip = tooltip ?? string.Empty;
        }

        public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }
    }

    public class GUIStyle
    {
        public static GUIStyle none => new GUIStyle { name = "none" };

        public string name = string.Empty;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
        public TextClipping clipping;
        public ImagePosition imagePosition;
        public Vector2 contentOffset;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth = true;
        public bool stretchHeight;
        public RectOffset border = new RectOffset();
        public RectOffset margin = new RectOffset();
        public RectOffset padding = new RectOffset();
        public RectOffset overflow = new RectOffset();
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();
        public GUIStyleState onFocused = new GUIStyleState();

        public GUIStyle() { }

        /// <summary>
        /// Only the name, font, text settings, sizing flags and the normal, hover and active states
        /// are copied. The focused and on* states and border, margin, padding and overflow keep
        /// fresh defaults, whereas Unity's copy constructor copies every setting.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            imagePosition = other.imagePosition;
            contentOffset = other.contentOffset;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
            active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
        }

        /// <summary>
        /// Derived from fontSize (or 13 when it is 0) times 1.2, so a default style gives 15.6;
        /// Unity takes the line height from the font's metrics.
        /// </summary>
        public float lineHeight => (fontSize > 0 ? fontSize : 13) * 1.2f;

        /// <summary>A plain estimate: half a font size per character, one line.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 13;
            // For example, "abcd" at fontSize 10 with no padding gives 20 by 12. Newlines, images
            // and word wrap are not taken into account, unlike Unity, which measures with the
            // font.
            return new Vector2((content?.text?.Length ?? 0) * size * 0.5f + padding.horizontal, lineHeight + padding.vertical);
        }

        /// <summary>
        /// The width is ignored, so wrapped text still measures one line high; Unity wraps to the
        /// width when wordWrap is set.
        /// </summary>
        public float CalcHeight(GUIContent content, float width) => CalcSize(content).y;

        /// <summary>
        /// Builds a new style that has only the name set; Unity's conversion looks the name up in
        /// the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle textField = new GUIStyle { name = "textfield" };
        public GUIStyle textArea = new GUIStyle { name = "textarea" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
        public GUIStyle window = new GUIStyle { name = "window" };
        public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
        public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
        public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
        public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
        public GUIStyle scrollView = new GUIStyle { name = "scrollview" };

        /// <summary>
        /// An unknown name gives a fresh style with that name here; Unity logs a warning and
        /// returns GUIStyle.none.
        /// </summary>
        public GUIStyle GetStyle(string styleName) => FindStyle(styleName) ?? new GUIStyle { name = styleName };

        public GUIStyle FindStyle(string styleName)
        {
            // The two slider-thumb styles are left out of this search, so finding them by name
            // gives null, unlike Unity, which finds every built-in style.
            foreach (var s in new[] { box, label, textField, textArea, button, toggle, window, horizontalSlider, verticalSlider, scrollView })
                if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;

        internal GUILayoutOption(string kind, float value)
        {
            this.kind = kind;
            this.value = value;
        }
    }

    public static class GUI
    {
        static GUISkin skinValue;
        static readonly Stack<Matrix4x4> matrices = new Stack<Matrix4x4>();

        public static GUISkin skin
        {
            get => skinValue ??= ScriptableObject.CreateInstance<GUISkin>();
            set => skinValue = value;
        }

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static string tooltip { get; set; } = string.Empty;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) => StandIn.Engine.GuiLabels.Add(text);
        public static void Label(Rect position, GUIContent content) { }
        /// <summary>
        /// This overload and the other unstyled overloads record nothing in Engine.GuiLabels; only
        /// the string-with-style overload above does.
        /// </summary>
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }

        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }

        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static bool Button(Rect position, GUIContent content) => false;
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => false;
        public static bool Button(Rect position, Texture image) => false;

        public static bool RepeatButton(Rect position, string text) => false;

        public static bool Toggle(Rect position, bool value, string text) => value;
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => value;
        public static bool Toggle(Rect position, bool value, GUIContent content) => value;

        public static string TextField(Rect position, string text) => text;
        public static string TextField(Rect position, string text, int maxLength) => text;
        public static string TextField(Rect position, string text, GUIStyle style) => text;
        public static string TextArea(Rect position, string text) => text;
        public static string PasswordField(Rect position, string password, char maskChar) => password;

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => value;

        public static int Toolbar(Rect position, int selected, string[] texts) => selected;
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => selected;

        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

        /// <summary>
        /// Saves GUI.matrix, so any matrix change made inside the group is undone at EndGroup, and
        /// an EndGroup with no matching BeginGroup is ignored. Unity's groups clip and offset
        /// instead and do not restore the matrix.
        /// </summary>
        public static void BeginGroup(Rect position) => matrices.Push(matrix);
        public static void BeginGroup(Rect position, GUIStyle style) => matrices.Push(matrix);
        public static void EndGroup()
        {
            if (matrices.Count > 0) matrix = matrices.Pop();
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }

        /// <summary>
        /// Window returns clientRect as given and never calls func, so the window's contents never
        /// run here; Unity invokes the window function each GUI event.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;

        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() => string.Empty;
        public static void DragWindow() { }

        public delegate void WindowFunction(int id);
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("height", height);
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption("minWidth", minWidth);
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption("minHeight", minHeight);
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption("maxWidth", maxWidth);
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption("maxHeight", maxHeight);
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption("expandWidth", expand ? 1 : 0);
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption("expandHeight", expand ? 1 : 0);

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }

        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => false;
        public static bool Button(Texture image, params GUILayoutOption[] options) => false;
        public static bool RepeatButton(string text, params GUILayoutOption[] options) => false;

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => selected;
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => selected;

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }

        /// <summary>
        /// As with GUI.Window, func is never called and screenRect comes back unchanged; Unity runs
        /// the window function and lays out its contents.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => screenRect;
    }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = string.Empty;

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) => GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) => GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;

        /// <summary>
        /// Both conversions return the point unchanged; Unity applies the current group offsets and
        /// GUI.matrix.
        /// </summary>
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) => guiPoint;

        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint;
    }

    /// <summary>Editor gizmos: nothing is drawn; colour and matrix keep what they are given.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }
}
