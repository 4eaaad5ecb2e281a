// Stand-in for TextMeshPro's text extras, dropdown, input field and events (engine stand-in, stubs/UnityEngine).
// Nothing is drawn. A text counts its characters (rich-text tags left out) when its mesh is updated, which
// happens on ForceMeshUpdate or at the end of the frame after its text changed; each update is reported on
// TMPro_EventManager.TEXT_CHANGED_EVENT. A dropdown keeps its options and value and shows the chosen option's
// text in its caption; an input field filters typed characters like the uGUI one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, Converted = 65535
    }

    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 }

    public class TMP_SpriteAsset : UnityEngine.Object { }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public bool isVisible;
        public int lineNumber;
        public Color32 color;
    }

    public struct TMP_LineInfo
    {
        public int characterCount;
        public int visibleCharacterCount;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    /// <summary>What the last mesh update found in the text: characters (tags left out), words and lines.</summary>
    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spriteCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount = 1;
        public int materialCount = 1;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];

        public TMP_TextInfo() { }

        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }

        public void Clear()
        {
            characterCount = spaceCount = wordCount = lineCount = spriteCount = linkCount = 0;
            characterInfo = new TMP_CharacterInfo[0];
            lineInfo = new TMP_LineInfo[0];
        }
    }

    /// <summary>A list of callbacks with Add, Remove and Call, as TextMeshPro's events are.</summary>
    public class FastAction<A>
    {
        readonly List<Action<A>> delegates = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            if (!delegates.Contains(rhs)) delegates.Add(rhs);
        }

        public void Remove(Action<A> rhs) => delegates.Remove(rhs);

        public void Call(A a)
        {
            foreach (var d in delegates.ToArray()) d(a);
        }
    }

    public class FastAction<A, B>
    {
        readonly List<Action<A, B>> delegates = new List<Action<A, B>>();

        public void Add(Action<A, B> rhs)
        {
            if (!delegates.Contains(rhs)) delegates.Add(rhs);
        }

        public void Remove(Action<A, B> rhs) => delegates.Remove(rhs);

        public void Call(A a, B b)
        {
            foreach (var d in delegates.ToArray()) d(a, b);
        }
    }

    public static class TMPro_EventManager
    {
        /// <summary>Called with the text object each time a text's mesh is rebuilt for a new text.</summary>
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();

        public static readonly FastAction<bool, UnityEngine.Object> FONT_PROPERTY_EVENT = new FastAction<bool, UnityEngine.Object>();

        public static readonly FastAction<bool, UnityEngine.Object> MATERIAL_PROPERTY_EVENT = new FastAction<bool, UnityEngine.Object>();

        public static void ON_TEXT_CHANGED(UnityEngine.Object obj) => TEXT_CHANGED_EVENT.Call(obj);
    }

    public abstract partial class TMP_Text
    {
        static readonly Regex Tag = new Regex("<[^<>]*>");

        TMP_TextInfo info;
        string meshText;

        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public FontStyles fontStyle;
        public bool enableWordWrapping = true;
        public bool richText = true;
        public bool enableAutoSizing;
        public float fontSizeMin = 18f;
        public float fontSizeMax = 72f;
        public TextOverflowModes overflowMode;
        public float characterSpacing;
        public float wordSpacing;
        public float lineSpacing;
        public float paragraphSpacing;
        public Vector4 margin;
        public bool isRightToLeftText;
        public bool enableKerning = true;
        public bool extraPadding;
        public bool parseCtrlCharacters = true;
        public bool isOrthographic = true;
        public int maxVisibleCharacters = 99999;
        public int maxVisibleWords = 99999;
        public int maxVisibleLines = 99999;
        public int firstVisibleCharacter;
        public int pageToDisplay = 1;
        public Color32 faceColor = new Color32(255, 255, 255, 255);
        public Color32 outlineColor = new Color32(0, 0, 0, 255);
        public float outlineWidth;
        public TMP_SpriteAsset spriteAsset;
        public Material fontSharedMaterial;
        public TextureMappingOptions horizontalMapping;
        public TextureMappingOptions verticalMapping;

        public bool havePropertiesChanged { get; set; }

        public float alpha
        {
            get => color.a;
            set => color = new Color(color.r, color.g, color.b, value);
        }

        public Material fontMaterial
        {
            get => fontSharedMaterial ??= new Material(Shader.Find("TextMeshPro/Distance Field")) { name = (font != null ? font.name : "TMP") + " Material" };
            set => fontSharedMaterial = value;
        }

        /// <summary>The counts found at the last mesh update (the same object each time, as in TextMeshPro).</summary>
        public TMP_TextInfo textInfo => info ??= new TMP_TextInfo(this);

        public float preferredWidth => GetPreferredValues().x;

        public float preferredHeight => GetPreferredValues().y;

        public float renderedWidth => preferredWidth;

        public float renderedHeight => preferredHeight;

        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(preferredWidth, preferredHeight, 0f));

        public Bounds textBounds => bounds;

        /// <summary>
        /// Always false in this stub, unlike TextMeshPro, which reports true when the text does not
        /// fit its rectangle under the current overflow mode.
        /// </summary>
        public bool isTextOverflowing => false;

        /// <summary>
        /// Always false here, while TextMeshPro reports true when truncation cut characters off.
        /// </summary>
        public bool isTextTruncated => false;

        /// <summary>A plain estimate: half an em per character, one line per text line.</summary>
        public Vector2 GetPreferredValues() => GetPreferredValues(text);

        public Vector2 GetPreferredValues(string value)
        {
            var lines = GetParsedText(value ?? string.Empty).Split('\n');
            return new Vector2(lines.Max(l => l.Length) * fontSize * 0.5f, lines.Length * fontSize * 1.2f);
        }

        /// <summary>
        /// The width and height are ignored in this stub, whereas TextMeshPro lays the text out
        /// within them, so wrapping changes its result there.
        /// </summary>
        public Vector2 GetPreferredValues(float width, float height) => GetPreferredValues();

        public Vector2 GetPreferredValues(string value, float width, float height) => GetPreferredValues(value);

        public string GetParsedText() => GetParsedText(text);

        string GetParsedText(string value) => richText ? Tag.Replace(value ?? string.Empty, string.Empty) : value ?? string.Empty;

        public void SetText(string sourceText) => SetText(sourceText, true);

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText ?? string.Empty;
            havePropertiesChanged = true;
        }

        public void SetText(StringBuilder sourceText) => SetText(sourceText?.ToString());

        public void SetText(char[] sourceText) => SetText(sourceText == null ? null : new string(sourceText));

        public void SetText(char[] sourceText, int start, int length) => SetText(sourceText == null ? null : new string(sourceText, start, length));

        public void SetText(string sourceText, float arg0) => SetText(FormatNumbers(sourceText, arg0));

        public void SetText(string sourceText, float arg0, float arg1) => SetText(FormatNumbers(sourceText, arg0, arg1));

        public void SetText(string sourceText, float arg0, float arg1, float arg2) => SetText(FormatNumbers(sourceText, arg0, arg1, arg2));

        /// <summary>TextMeshPro's numeric format: {i} or {i:d} with d decimals, for the i-th argument.</summary>
        static string FormatNumbers(string format, params float[] args)
        {
            if (format == null) return string.Empty;
            return Regex.Replace(format, @"\{(\d)(?::(\d))?\}", m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length) return m.Value;
                int decimals = m.Groups[2].Success ? m.Groups[2].Value[0] - '0' : 0;
                return args[i].ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture);
            });
        }

        public void SetCharArray(char[] sourceText) => SetText(sourceText);

        /// <summary>Rebuilds the text's mesh now: textInfo takes the new counts, and a changed text is reported.</summary>
        public void ForceMeshUpdate() => ForceMeshUpdate(false, false);

        public void ForceMeshUpdate(bool ignoreActiveState) => ForceMeshUpdate(ignoreActiveState, false);

        /// <summary>
        /// This differs from TextMeshPro in two ways: an inactive text is rebuilt even when
        /// ignoreActiveState is false, and TEXT_CHANGED_EVENT fires only when the string changed or
        /// reparsing is forced, whereas TextMeshPro raises it after every mesh generation.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing)
        {
            bool changed = meshText != text;
            Rebuild();
            if (changed || forceTextReparsing) TMPro_EventManager.ON_TEXT_CHANGED(this);
        }

        public TMP_TextInfo GetTextInfo(string value)
        {
            var saved = text;
            text = value;
            Rebuild();
            var copy = new TMP_TextInfo(this)
            {
                characterCount = textInfo.characterCount, spaceCount = textInfo.spaceCount, wordCount = textInfo.wordCount,
                lineCount = textInfo.lineCount, characterInfo = textInfo.characterInfo, lineInfo = textInfo.lineInfo,
            };
            text = saved;
            Rebuild();
            return copy;
        }

        void Rebuild()
        {
            meshText = text ?? string.Empty;
            havePropertiesChanged = false;
            var parsed = GetParsedText(meshText);
            var t = textInfo;
            t.Clear();
            t.characterCount = parsed.Length;
            t.spaceCount = parsed.Count(c => c == ' ');
            t.wordCount = parsed.Split(new[] { ' ', '\n', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries).Length;
            var lines = parsed.Split('\n');
            // Lines come only from newline characters and no word wrapping is done, so a long
            // string counts as one line where TextMeshPro would wrap it into several.
            t.lineCount = parsed.Length == 0 ? 0 : lines.Length;
            // The array holds exactly characterCount entries here, while TextMeshPro keeps spare
            // entries, so code reading characterInfo should stop at characterCount to behave the
            // same in both.
            var chars = new TMP_CharacterInfo[parsed.Length];
            int line = 0;
            for (int i = 0; i < parsed.Length; i++)
            {
                chars[i] = new TMP_CharacterInfo { character = parsed[i], index = i, isVisible = !char.IsWhiteSpace(parsed[i]), lineNumber = line, color = color };
                if (parsed[i] == '\n') line++;
            }
            t.characterInfo = chars;
            var lineInfos = new TMP_LineInfo[t.lineCount];
            int start = 0;
            for (int l = 0; l < t.lineCount; l++)
            {
                int len = lines[l].Length;
                lineInfos[l] = new TMP_LineInfo { characterCount = len, visibleCharacterCount = lines[l].Count(c => !char.IsWhiteSpace(c)), firstCharacterIndex = start, lastCharacterIndex = start + len - 1 };
                start += len + 1;
            }
            t.lineInfo = lineInfos;
        }

        /// <summary>At the end of each frame a text whose string changed is rebuilt, as TextMeshPro does before drawing.</summary>
        protected virtual void LateUpdate()
        {
            if (meshText != text || havePropertiesChanged) ForceMeshUpdate();
        }

        /// <summary>
        /// This method and the next two do nothing here, while TextMeshPro recomputes padding,
        /// pushes edited vertex data to the mesh and clears the geometry.
        /// </summary>
        public void UpdateMeshPadding() { }

        public void UpdateVertexData() { }

        public void ClearMesh() { }
    }

    public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] int m_CharacterLimit;

        public TMP_Text textComponent;
        public Graphic placeholder;
        public ContentType contentType;
        public LineType lineType;
        public bool readOnly;
        public bool shouldHideMobileInput;
        public TMP_FontAsset fontAsset;
        public float pointSize = 36f;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        public SelectionEvent onDeselect = new SelectionEvent();
        public OnValidateInput onValidateInput;

        bool focused;

        public int characterLimit
        {
            get => m_CharacterLimit;
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (textComponent != null) textComponent.text = value;
            if (placeholder != null) placeholder.enabled = value.Length == 0;
            if (sendCallback) onValueChanged.Invoke(value);
        }

        public bool isFocused => focused;

        public int caretPosition { get; set; }

        public void ActivateInputField()
        {
            focused = IsInteractable() && !readOnly;
            if (focused) onSelect.Invoke(m_Text);
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!focused) return;
            focused = false;
            onEndEdit.Invoke(m_Text);
            onDeselect.Invoke(m_Text);
        }

        public void ForceLabelUpdate()
        {
            if (textComponent != null) textComponent.text = m_Text;
        }

        /// <summary>Types characters as the on-screen keyboard would: each goes through onValidateInput and the limit.</summary>
        public void TypeText(string typed)
        {
            if (readOnly || typed == null) return;
            var current = m_Text;
            foreach (char raw in typed)
            {
                if (m_CharacterLimit > 0 && current.Length >= m_CharacterLimit) break;
                char c = onValidateInput != null ? onValidateInput(current, current.Length, raw) : raw;
                if (c == '\0') continue;
                if (contentType == ContentType.IntegerNumber && !char.IsDigit(c) && !(c == '-' && current.Length == 0)) continue;
                if (lineType == LineType.SingleLine && (c == '\n' || c == '\r')) continue;
                current += c;
            }
            text = current;
            caretPosition = current.Length;
        }

        /// <summary>Ends editing as the keyboard's done key does: onEndEdit, then onSubmit.</summary>
        public void Submit()
        {
            focused = false;
            onEndEdit.Invoke(m_Text);
            onSubmit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData) => ActivateInputField();
    }

    /// <summary>A dropdown: its options, the chosen index (clamped; a change is reported) and a caption showing the choice.</summary>
    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }

            public OptionData(string text) { m_Text = text; }

            public OptionData(Sprite image) { m_Image = image; }

            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            public string text { get => m_Text; set => m_Text = value; }

            public Sprite image { get => m_Image; set => m_Image = value; }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options = new List<OptionData>();

            public List<OptionData> options { get => m_Options; set => m_Options = value; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();

        public RectTransform template;
        public TMP_Text captionText;
        public Image captionImage;
        public Graphic placeholder;
        public TMP_Text itemText;
        public Image itemImage;
        public float alphaFadeSpeed = 0.15f;
        public DropdownEvent onValueChanged = new DropdownEvent();

        bool expanded;

        public List<OptionData> options
        {
            get => m_Options ??= new List<OptionData>();
            set
            {
                m_Options = value ?? new List<OptionData>();
                RefreshShownValue();
            }
        }

        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int input, bool sendCallback)
        {
            if (Application.isPlaying && (input == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        public bool IsExpanded => expanded;

        /// <summary>Shows the chosen option's text (and image) in the caption.</summary>
        public void RefreshShownValue()
        {
            var data = options.Count > 0 && m_Value >= 0 && m_Value < options.Count ? options[m_Value] : null;
            if (captionText != null) captionText.text = data != null ? data.text ?? string.Empty : string.Empty;
            if (captionImage != null)
            {
                captionImage.sprite = data?.image;
                captionImage.enabled = captionImage.sprite != null;
            }
            if (placeholder != null) placeholder.enabled = options.Count == 0 || m_Value == -1;
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            this.options.AddRange(options.Select(o => new OptionData(o)));
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            this.options.AddRange(options.Select(o => new OptionData(o)));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Opens the list: a "Dropdown List" child with a button per option ("Item i: text"); a click on one chooses it and closes the list.</summary>
        public void Show()
        {
            // The template, itemText and itemImage are not used. TextMeshPro clones the template,
            // fills one Toggle per option and adds a blocker that closes the list on an outside
            // click, while this stub builds plain Button children at fixed 80-unit steps.
            if (expanded || !IsInteractable()) return;
            expanded = true;
            var list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                var index = i;
                var item = new GameObject("Item " + i + ": " + options[i].text, typeof(RectTransform));
                item.transform.SetParent(list.transform, false);
                var rect = (RectTransform)item.transform;
                rect.sizeDelta = new Vector2(400, 80);
                rect.anchoredPosition = new Vector2(0, -80 * (i + 1));
                item.AddComponent<Image>();
                item.AddComponent<Button>().onClick.AddListener(() => { value = index; Hide(); });
            }
        }

        public void Hide()
        {
            expanded = false;
            var list = transform.Find("Dropdown List");
            // The list is destroyed at once here, whereas TextMeshPro fades it out at
            // alphaFadeSpeed before destroying it.
            if (list != null) Destroy(list.gameObject);
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Show();

        public virtual void OnSubmit(BaseEventData eventData) => Show();

        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }
}
