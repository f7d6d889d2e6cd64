/*
 * Holds the layout state of one box in a layout tree: the content element it formats, its measured
 * size, line metrics, flags set during line breaking, and lazily created lists of line rectangles
 * and child boxes. Most members are plain accessors that a layout pass reads and writes, and the
 * class itself computes little. Navigation goes through Parent, which reads the nextSibling field.
 * GetSection climbs that chain to find a DocumentPage, and the sibling lookups search the parent's
 * Children. Dispose empties and drops the two lazy lists, and CalculateMinX scans the children for
 * the leftmost left-aligned table or paragraph.
 */
using Spire.Layouting;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class Paragraph : IDisposable
{
    internal const float LineHeightRatio = 1.2f;

    internal const float MinimumGapRatio = 0.1f;

    private RectangleF? clipRegion;

    /// <summary>
    /// The content element this box formats, exposed as Element; CalculateMinX inspects it on each
    /// child to tell tables from paragraphs.
    /// </summary>
    private ContentHost owner;

    /// <summary>
    /// Created on the first read of Children, with this box passed to the FrameAccumulator
    /// constructor; Dispose can set it back to null.
    /// </summary>
    private FrameAccumulator children;

    private string text;

    private bool isMeasured;

    private float spacing;

    private HorizontalAlignment alignment;

    private float padding;

    private bool isVisible;

    private bool isLocked;

    private int index;

    private TabJustification tabAlignment;

    private float offset;

    private float ascent;

    private float descent;

    private bool isSealed;

    /// <summary>
    /// Created on the first read of LineBounds, so it stays null until a caller asks for it.
    /// </summary>
    private List<RectangleF> lineBounds;

    private float minWidth;

    /// <summary>
    /// Read through the Parent property, and followed upward by GetSection and by both sibling
    /// lookups.
    /// </summary>
    private Paragraph nextSibling;

    /// <summary>
    /// Checked first by GetSection; when it is null, the lookup moves on to Parent.
    /// </summary>
    private DocumentPage layoutSettings;

    private float width;

    private float height;

    private bool isBreakable;

    private WelriTec.Fields.Field field;

    private bool isHidden;

    private float tolerance;

    private bool isLastOnLine;

    private bool isFirstOnLine;

    private bool isInitialized;

    private bool isWrapped;

    private bool isJustified;

    private bool keepWithNext;

    private bool isSplit;

    private bool isOverflow;

    private bool isRightToLeft;

    private int level;

    private bool isCollapsed;

    /// <summary>
    /// Bounds of the entire box.
    /// </summary>
    private RectangleF bounds = RectangleF.Empty;

    private int childIndex = int.MinValue;

    private LayoutMetrics cursor = default(LayoutMetrics);

    /// <summary>
    /// Starts at float.MinValue rather than zero, as do scale and leading; rank starts at -1 and
    /// childIndex at int.MinValue.
    /// </summary>
    private float minHeight = float.MinValue;

    private float scale = float.MinValue;

    private float leading = float.MinValue;

    private int rank = -1;

    public Paragraph(ContentHost owner)
    {
        this.owner = owner;
    }

    public Paragraph(ContentHost owner, PointF location)
    {
        this.owner = owner;
        // Only the position is set here; the width and height of bounds stay zero.
        bounds = new RectangleF(location, default(SizeF));
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    internal WelriTec.Fields.Field Field
    {
        get { return field; }
        set { field = value; }
    }

    internal int Rank
    {
        get { return rank; }
        set { rank = value; }
    }

    internal RectangleF? ClipRegion
    {
        get { return clipRegion; }
    }

    internal LayoutMetrics Metrics
    {
        get { return cursor; }
    }

    internal float Height
    {
        get { return height; }
        set { height = value; }
    }

    internal float MinHeight
    {
        get { return minHeight; }
        set { minHeight = value; }
    }

    internal float Leading
    {
        get { return leading; }
        set { leading = value; }
    }

    internal bool IsBreakable
    {
        get { return isBreakable; }
        set { isBreakable = value; }
    }

    internal float Width
    {
        get { return width; }
        set { width = value; }
    }

    internal float MinWidth
    {
        get { return minWidth; }
        set { minWidth = value; }
    }

    internal float Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    internal float Tolerance
    {
        get { return tolerance; }
        set { tolerance = value; }
    }

    internal float Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    internal float Ascent
    {
        get { return ascent; }
        set { ascent = value; }
    }

    internal float Descent
    {
        get { return descent; }
        set { descent = value; }
    }

    internal bool IsLastOnLine
    {
        get { return isLastOnLine; }
        set { isLastOnLine = value; }
    }

    internal bool IsFirstOnLine
    {
        get { return isFirstOnLine; }
        set { isFirstOnLine = value; }
    }

    internal bool IsInitialized
    {
        get { return isInitialized; }
        set { isInitialized = value; }
    }

    internal bool IsWrapped
    {
        get { return isWrapped; }
        set { isWrapped = value; }
    }

    internal bool IsJustified
    {
        get { return isJustified; }
        set { isJustified = value; }
    }

    internal bool KeepWithNext
    {
        get { return keepWithNext; }
        set { keepWithNext = value; }
    }

    internal bool IsSplit
    {
        get { return isSplit; }
        set { isSplit = value; }
    }

    internal bool IsOverflow
    {
        get { return isOverflow; }
        set { isOverflow = value; }
    }

    internal bool IsRightToLeft
    {
        get { return isRightToLeft; }
        set { isRightToLeft = value; }
    }

    internal TabJustification TabAlignment
    {
        get { return tabAlignment; }
        set { tabAlignment = value; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    internal bool IsSealed
    {
        get { return isSealed; }
        set { isSealed = true; }
    }

    public float Padding
    {
        get { return padding; }
        set { padding = value; }
    }

    public HorizontalAlignment Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    public float Spacing
    {
        get { return spacing; }
        // Stores the magnitude only, so a value of -5 is kept as 5.
        set { spacing = Math.Abs(Convert.ToSingle(value)); }
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    internal bool IsMeasured
    {
        get { return isMeasured; }
        set { isMeasured = value; }
    }

    internal List<RectangleF> LineBounds
    {
        get
        {
            if (lineBounds == null)
            {
                lineBounds = new List<RectangleF>();
            }
            return lineBounds;
        }
    }

    public RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    /// <summary>
    /// Backed by the nextSibling field, and has no setter in this class.
    /// </summary>
    internal Paragraph Parent
    {
        get { return nextSibling; }
    }

    /// <summary>
    /// Returns the nearest DocumentPage found by walking up through Parent. This box's own
    /// layoutSettings wins; otherwise the parent's result is used, and null comes back when the
    /// chain ends without one.
    /// </summary>
    internal DocumentPage GetSection()
    {
        if (layoutSettings != null)
        {
            return layoutSettings;
        }
        if (nextSibling == null)
        {
            return null;
        }
        return nextSibling.GetSection();
    }

    internal ContentHost Element
    {
        get { return owner; }
    }

    public FrameAccumulator Children
    {
        get
        {
            if (children == null)
            {
                children = new FrameAccumulator(this);
            }
            return children;
        }
    }

    public Paragraph GetPreviousSibling()
    {
        if (Parent == null)
        {
            return null;
        }
        // IndexOf gives -1 when this box is not among the parent's children.
        int position = Parent.Children.IndexOf(this);
        int count = Parent.Children.Count;
        // Covers both -1 (not found) and 0 (the first child, which has no predecessor).
        if (position < 1)
        {
            return null;
        }
        // For a parent with 4 children and this box at position 2, this returns the child at
        // position 1.
        if (position <= count - 1)
        {
            return Parent.Children[position - 1];
        }
        return null;
    }

    public Paragraph GetNextSibling()
    {
        if (Parent == null)
        {
            return null;
        }
        int position = Parent.Children.IndexOf(this);
        int count = Parent.Children.Count;
        // Only the not-found case is rejected here, because position 0 may still have a successor.
        if (position < 0)
        {
            return null;
        }
        // count - 2 is the last position that has a successor. With 4 children, positions 0 to 2
        // return the next child and position 3 returns null.
        if (position <= count - 2)
        {
            return Parent.Children[position + 1];
        }
        return null;
    }

    internal int Level
    {
        get { return level; }
        set { level = value; }
    }

    internal bool IsCollapsed
    {
        get { return isCollapsed; }
        set { isCollapsed = value; }
    }

    #region Methods

    public void Dispose()
    {
        // A list that exists but is empty is left in place. Only a non-empty list is cleared and
        // dropped, so a later read of LineBounds or Children builds a new one.
        if (lineBounds != null && lineBounds.Count > 0)
        {
            lineBounds.Clear();
            lineBounds = null;
        }

        if (children != null && children.Count > 0)
        {
            children.Clear();
            children = null;
        }
    }

    /// <summary>
    /// Find the minimal left value of the left-aligned children.
    /// </summary>
    /// <returns></returns>
    private float CalculateMinX()
    {
        // Seeded with float.MaxValue, which is returned unchanged when no child is a left-aligned
        // table or paragraph.
        float leftValue = float.MaxValue;

        int count = Children.Count;
        for (int i = 0; i < count; i++)
        {
            Paragraph fmtPara = Children[i];
            object element = fmtPara.Element;

            // A table counts only when its row alignment is Left.
            if (element is WelriTec.Table)
            {
                if ((element as WelriTec.Table).TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
                {
                    RectangleF rttable = fmtPara.Bounds;
                    float tableLeft = rttable.X;
                    leftValue = Math.Min(tableLeft, leftValue);
                }
            }

            if (element is WelriTec.Documents.Paragraph)
            {
                // A paragraph with any alignment other than Left is skipped.
                if ((element as WelriTec.Documents.Paragraph).Format.HorizontalAlignment != WelriTec.Documents.HorizontalAlignment.Left)
                {
                    continue;
                }

                RectangleF rtpara = fmtPara.Bounds;
                float paraLeft = rtpara.X;
                // With left-aligned children at X 30 and X 12, the result becomes 12.
                leftValue = Math.Min(paraLeft, leftValue);
            }
        }

        return leftValue;
    }

    #endregion
}
