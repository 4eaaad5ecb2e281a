// Stand-in for Unity UI's auto layout (engine stand-in, stubs/UnityEngine): vertical, horizontal and grid
// layout groups place their active children (padding, spacing, alignment, child size control and force
// expand, LayoutElement sizes) each frame in LateUpdate and when LayoutRebuilder asks; a ContentSizeFitter
// sizes its object to its preferred size. Sizes come from LayoutElement, nested groups or the rectangles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal => left + right;

        public int vertical => top + bottom;

        public Rect Add(Rect rect) => new Rect(rect.x - left, rect.y - bottom, rect.width + horizontal, rect.height + vertical);

        public Rect Remove(Rect rect) => new Rect(rect.x + left, rect.y + bottom, rect.width - horizontal, rect.height - vertical);

        public override string ToString() => $"RectOffset (l:{left} r:{right} t:{top} b:{bottom})";
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public interface ILayoutSelfController : ILayoutController { }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1;
        [SerializeField] float m_MinHeight = -1;
        [SerializeField] float m_PreferredWidth = -1;
        [SerializeField] float m_PreferredHeight = -1;
        [SerializeField] float m_FlexibleWidth = -1;
        [SerializeField] float m_FlexibleHeight = -1;
        [SerializeField] int m_LayoutPriority = 1;

        public bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
        public float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
        public float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
        public float flexibleWidth { get => m_FlexibleWidth; set => m_FlexibleWidth = value; }
        public float flexibleHeight { get => m_FlexibleHeight; set => m_FlexibleHeight = value; }
        public int layoutPriority { get => m_LayoutPriority; set => m_LayoutPriority = value; }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }
    }

    /// <summary>Reads min, preferred and flexible sizes as Unity's LayoutUtility does (LayoutElement, nested groups, rectangle).</summary>
    public static class LayoutUtility
    {
        static float Pick(RectTransform rect, Func<ILayoutElement, float> get, float fallback)
        {
            if (rect == null) return 0f;
            float best = -1;
            int priority = int.MinValue;
            foreach (var e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled && !(b.gameObject.isAsset)) continue;
                float v = get(e);
                if (v < 0) continue;
                if (e.layoutPriority > priority) { priority = e.layoutPriority; best = v; }
                else if (e.layoutPriority == priority && v > best) best = v;
            }
            return best >= 0 ? best : fallback;
        }

        public static float GetMinWidth(RectTransform rect) => Pick(rect, e => e.minWidth, 0f);

        public static float GetMinHeight(RectTransform rect) => Pick(rect, e => e.minHeight, 0f);

        /// <summary>
        /// When the rectangle has no ILayoutElement, this stub falls back to the rectangle's
        /// current width (and height below) as its preferred size. Unity's LayoutUtility falls back
        /// to 0, so a plain child here reports its drawn size instead.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect)
            => Mathf.Max(GetMinWidth(rect), Pick(rect, e => e.preferredWidth, rect != null && rect.GetComponent<ILayoutElement>() == null ? rect.rect.width : 0f));

        public static float GetPreferredHeight(RectTransform rect)
            => Mathf.Max(GetMinHeight(rect), Pick(rect, e => e.preferredHeight, rect != null && rect.GetComponent<ILayoutElement>() == null ? rect.rect.height : 0f));

        public static float GetFlexibleWidth(RectTransform rect) => Pick(rect, e => e.flexibleWidth, 0f);

        public static float GetFlexibleHeight(RectTransform rect) => Pick(rect, e => e.flexibleHeight, 0f);

        public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);

        public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);

        public static float GetFlexibleSize(RectTransform rect, int axis) => axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
    }

    /// <summary>Base of the layout groups: the children it places and the sizes it asks for.</summary>
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get => m_Padding; set => m_Padding = value ?? new RectOffset(); }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }

        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                foreach (Transform child in transform)
                {
                    if (!(child is RectTransform rt) || !child.gameObject.activeInHierarchy) continue;
                    if (child.GetComponents<ILayoutIgnorer>().Any(i => i.ignoreLayout && (!(i is Behaviour b) || b.enabled))) continue;
                    list.Add(rt);
                }
                return list;
            }
        }

        // Totals asked by this group along each axis: min, preferred, flexible.
        readonly Vector2[] totals = { Vector2.zero, Vector2.zero, Vector2.zero };

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            totals[0][axis] = totalMin;
            totals[1][axis] = totalPreferred;
            totals[2][axis] = totalFlexible;
        }

        protected float GetTotalMinSize(int axis) => totals[0][axis];
        protected float GetTotalPreferredSize(int axis) => totals[1][axis];
        protected float GetTotalFlexibleSize(int axis) => totals[2][axis];

        /// <summary>
        /// In this stub, each of these getters reruns the size calculation before reading the
        /// stored total. Unity's LayoutGroup returns the totals from the last calculation without
        /// recomputing them.
        /// </summary>
        public virtual float minWidth { get { CalculateLayoutInputHorizontal(); return totals[0].x; } }
        public virtual float preferredWidth { get { CalculateLayoutInputHorizontal(); return totals[1].x; } }
        public virtual float flexibleWidth { get { CalculateLayoutInputHorizontal(); return totals[2].x; } }
        public virtual float minHeight { get { CalculateLayoutInputVertical(); return totals[0].y; } }
        public virtual float preferredHeight { get { CalculateLayoutInputVertical(); return totals[1].y; } }
        public virtual float flexibleHeight { get { CalculateLayoutInputVertical(); return totals[2].y; } }
        public virtual int layoutPriority => 0;

        public abstract void CalculateLayoutInputHorizontal();

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        /// <summary>Places the children now (Unity does it before drawing; the stand-in each LateUpdate).</summary>
        public void Relayout()
        {
            if (rectTransform == null) return;
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutVertical();
        }

        protected virtual void LateUpdate() => Relayout();

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float available = rectTransform.rect.size[axis];
            float surplus = available - required;
            float alignment = GetAlignmentOnAxis(axis);
            return (axis == 0 ? padding.left : padding.top) + surplus * alignment;
        }

        protected float GetAlignmentOnAxis(int axis)
            => axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;

        /// <summary>Puts a child at a position from the parent's top-left edge with a size, as Unity's layout does.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) => SetChildAlongAxis(rect, axis, pos, rect.rect.size[axis]);

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            var anchor = axis == 0 ? 0f : 1f;
            var min = rect.anchorMin;
            var max = rect.anchorMax;
            min[axis] = anchor;
            max[axis] = anchor;
            rect.anchorMin = min;
            rect.anchorMax = max;
            var sd = rect.sizeDelta;
            sd[axis] = size;
            rect.sizeDelta = sd;
            var ap = rect.anchoredPosition;
            ap[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchoredPosition = ap;
        }

        /// <summary>
        /// Unity's LayoutGroup only marks its layout dirty when enabled, while this stub places the
        /// children at once.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            Relayout();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth;
        [SerializeField] protected bool m_ChildControlHeight;
        /// <summary>
        /// childScaleWidth and childScaleHeight are stored but never read in this stub. Unity
        /// scales each child's sizes and placement by its local scale when these are set.
        /// </summary>
        [SerializeField] protected bool m_ChildScaleWidth;
        [SerializeField] protected bool m_ChildScaleHeight;
        [SerializeField] protected bool m_ReverseArrangement;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => m_ChildForceExpandWidth = value; }
        public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => m_ChildForceExpandHeight = value; }
        public bool childControlWidth { get => m_ChildControlWidth; set => m_ChildControlWidth = value; }
        public bool childControlHeight { get => m_ChildControlHeight; set => m_ChildControlHeight = value; }
        public bool childScaleWidth { get => m_ChildScaleWidth; set => m_ChildScaleWidth = value; }
        public bool childScaleHeight { get => m_ChildScaleHeight; set => m_ChildScaleHeight = value; }
        public bool reverseArrangement { get => m_ReverseArrangement; set => m_ReverseArrangement = value; }

        void ChildSizes(RectTransform child, int axis, bool controlSize, bool forceExpand, out float min, out float preferred, out float flexible)
        {
            if (!controlSize)
            {
                min = child.sizeDelta[axis];
                preferred = min;
                flexible = 0;
            }
            else
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            if (forceExpand) flexible = Mathf.Max(flexible, 1);
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            var children = rectChildren;
            foreach (var child in children)
            {
                ChildSizes(child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && children.Count > 0)
            {
                totalMin -= spacing;
                totalPreferred -= spacing;
            }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            bool alongOtherAxis = isVertical ^ (axis == 1);
            var children = rectChildren;
            if (m_ReverseArrangement) children.Reverse();
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                foreach (var child in children)
                {
                    ChildSizes(child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible);
                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace);
                    if (controlSize) SetChildAlongAxis(child, axis, startOffset, requiredSpace);
                    else
                    {
                        float offsetInCell = (requiredSpace - child.sizeDelta[axis]) * alignmentOnAxis;
                        SetChildAlongAxis(child, axis, startOffset + offsetInCell);
                    }
                }
            }
            else
            {
                float pos = axis == 0 ? padding.left : padding.top;
                float itemFlexibleMultiplier = 0;
                float surplusSpace = size - GetTotalPreferredSize(axis);
                if (surplusSpace > 0)
                {
                    float flex = GetTotalFlexibleSize(axis);
                    if (flex == 0) pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                    else if (flex > 0) itemFlexibleMultiplier = surplusSpace / flex;
                }
                foreach (var child in children)
                {
                    ChildSizes(child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible);
                    // Unity first interpolates each child between min and preferred, by where the
                    // group size lies between the total min and total preferred, so children
                    // shrink when space runs short. This stub always starts from preferred, so an
                    // undersized group lets its children run past its edge.
                    float childSize = preferred + flexible * itemFlexibleMultiplier;
                    if (controlSize) SetChildAlongAxis(child, axis, pos, childSize);
                    else
                    {
                        float offsetInCell = (childSize - child.sizeDelta[axis]) * alignmentOnAxis;
                        SetChildAlongAxis(child, axis, pos + offsetInCell);
                    }
                    pos += childSize + spacing;
                }
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() => CalcAlongAxis(0, true);
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, true);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, true);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, true);
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() => CalcAlongAxis(0, false);
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, false);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, false);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, false);
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }

        public enum Axis { Horizontal = 0, Vertical = 1 }

        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] Corner m_StartCorner;
        [SerializeField] Axis m_StartAxis;
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing;
        [SerializeField] Constraint m_Constraint;
        [SerializeField] int m_ConstraintCount = 2;

        public Corner startCorner { get => m_StartCorner; set => m_StartCorner = value; }
        public Axis startAxis { get => m_StartAxis; set => m_StartAxis = value; }
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = value; }

        int Columns(float width)
        {
            int n = rectChildren.Count;
            if (constraint == Constraint.FixedColumnCount) return Math.Max(1, constraintCount);
            if (constraint == Constraint.FixedRowCount) return Math.Max(1, Mathf.CeilToInt(n / (float)Math.Max(1, constraintCount)));
            return Math.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
        }

        public override void CalculateLayoutInputHorizontal()
        {
            // For the Flexible constraint, this stub prefers floor(sqrt(n)) columns and also
            // reports that width as the minimum. Unity prefers ceil(sqrt(n)) columns and reports
            // one column as the minimum, so with 5 children Unity prefers 3 columns and this stub
            // 2.
            int cols = constraint == Constraint.Flexible ? Math.Max(1, (int)Mathf.Sqrt(rectChildren.Count)) : Columns(0);
            float pref = padding.horizontal + (cellSize.x + spacing.x) * cols - spacing.x;
            SetLayoutInputForAxis(pref, pref, -1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            int cols = Columns(rectTransform.rect.width);
            int rows = Mathf.CeilToInt(rectChildren.Count / (float)cols);
            float pref = padding.vertical + (cellSize.y + spacing.y) * rows - spacing.y;
            SetLayoutInputForAxis(pref, pref, -1, 1);
        }

        public override void SetLayoutHorizontal() => Place();

        public override void SetLayoutVertical() => Place();

        void Place()
        {
            var children = rectChildren;
            int cols = Columns(rectTransform.rect.width);
            int rows = Math.Max(1, Mathf.CeilToInt(children.Count / (float)cols));
            if (startAxis == Axis.Vertical && constraint != Constraint.FixedColumnCount)
            {
                rows = constraint == Constraint.FixedRowCount ? Math.Max(1, constraintCount) : rows;
                cols = Math.Max(1, Mathf.CeilToInt(children.Count / (float)rows));
            }
            // Unity clamps the column and row counts to what the children fill before sizing the
            // block, and this stub does not. For example, 2 children in a group wide enough for 4
            // columns are aligned here as a 4-column block, and as a 2-column block in Unity.
            var required = new Vector2(cols * cellSize.x + (cols - 1) * spacing.x, rows * cellSize.y + (rows - 1) * spacing.y);
            var start = new Vector2(GetStartOffset(0, required.x), GetStartOffset(1, required.y));
            int cornerX = (int)startCorner % 2, cornerY = (int)startCorner / 2;
            for (int i = 0; i < children.Count; i++)
            {
                int x, y;
                if (startAxis == Axis.Horizontal) { x = i % cols; y = i / cols; }
                else { x = i / rows; y = i % rows; }
                if (cornerX == 1) x = cols - 1 - x;
                if (cornerY == 1) y = rows - 1 - y;
                SetChildAlongAxis(children[i], 0, start.x + (cellSize.x + spacing.x) * x, cellSize.x);
                SetChildAlongAxis(children[i], 1, start.y + (cellSize.y + spacing.y) * y, cellSize.y);
            }
        }
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] FitMode m_HorizontalFit;
        [SerializeField] FitMode m_VerticalFit;

        public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }

        RectTransform rectTransform => transform as RectTransform;

        void Fit(int axis, FitMode mode)
        {
            if (mode == FitMode.Unconstrained || rectTransform == null) return;
            float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
            rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal() => Fit(0, horizontalFit);

        public virtual void SetLayoutVertical() => Fit(1, verticalFit);

        /// <summary>
        /// Unity's ContentSizeFitter resizes only when the layout system rebuilds a dirty layout,
        /// while this stub refits on every LateUpdate.
        /// </summary>
        protected virtual void LateUpdate()
        {
            SetLayoutHorizontal();
            SetLayoutVertical();
        }
    }

    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        [SerializeField] AspectMode m_AspectMode;
        [SerializeField] float m_AspectRatio = 1f;

        public AspectMode aspectMode { get => m_AspectMode; set => m_AspectMode = value; }
        public float aspectRatio { get => m_AspectRatio; set => m_AspectRatio = value; }

        /// <summary>
        /// Both methods are empty in this stub, so aspectMode and aspectRatio never change the
        /// rectangle. Unity resizes the rectangle to keep the ratio.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }
    }

    /// <summary>Lays out at once the groups and fitters at and below a rectangle (Unity rebuilds before drawing).</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            // Children first, so nested groups report their sizes, then this level.
            foreach (Transform child in layoutRoot)
                if (child is RectTransform rt && child.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate(rt);
            foreach (var fitter in layoutRoot.GetComponents<ContentSizeFitter>().Where(f => f.isActiveAndEnabled))
            {
                fitter.SetLayoutHorizontal();
                fitter.SetLayoutVertical();
            }
            foreach (var group in layoutRoot.GetComponents<LayoutGroup>().Where(g => g.isActiveAndEnabled)) group.Relayout();
        }

        /// <summary>
        /// Unity only queues a rebuild for the next canvas update, while this stub rebuilds at once
        /// from the given rectangle downward.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) => ForceRebuildLayoutImmediate(rect);
    }
}
