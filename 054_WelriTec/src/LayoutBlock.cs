/*
 * Holds the position, size, font metrics and layout flags of one node in a tree of layout blocks,
 * each tied to the document element that owns it. Most members only read or write a field. The
 * child and segment lists are created on first access. Sibling lookup and the section lookup use
 * the parent link: siblings are found by searching the parent's child list, and the section is
 * found by climbing the parent chain. Dispose empties the lists, and ComputeMinLeft scans the
 * children for left-aligned tables and paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutBlock : IDisposable
{
    internal const float beforeFactor = 1.2F;
    /// <summary>
    /// Equals 0.1.
    /// </summary>
    internal const float SpacingStep = 1.0F / 10;
    RectangleF? clipRegion;
    LayoutElement2 container;
    ChildItemList children;
    string label;
    bool isWhitespace;
    float absoluteOffset;
    Spire.Layouting.HorizontalAlignment alignment;
    float lineSpacing;
    bool isVisible;
    bool isPageBreak;
    int nestingLevel;
    WelriTec.Documents.TabJustification tabAlignment;
    float ascent;
    float descent;
    float leading;
    bool isMeasured;
    List<RectangleF> segments;
    float height;
    LayoutBlock parent;
    PageLayoutCalculator section;
    float leftIndent;
    float preferredWidth;
    bool isKeepTogether;
    Field sourceField;
    bool isPlaced;
    float trailingSpace;
    bool isFirstOnLine;
    bool isLastOnLine;
    bool isHidden;
    bool isMarked;
    bool isCollapsed;
    bool isSplit;
    bool isContinued;
    bool isAnchored;
    bool isOverflowing;
    RectangleF layoutBounds;
    int depth;
    bool isInline;
    RectangleF bounds = RectangleF.Empty;
    /// <summary>
    /// These fields start at extreme sentinel values rather than zero, so a default can be told
    /// apart from a real coordinate or index of 0.
    /// </summary>
    int currentIndex = int.MinValue;
    FontMetrics context = default(FontMetrics);
    float leftEdge = float.MinValue;
    float topEdge = float.MinValue;
    float rightEdge = float.MinValue;
    /// <summary>
    /// Starts at -1, which no zero-based position can take.
    /// </summary>
    int ordinal = -1;

    public LayoutBlock(LayoutElement2 owner)
    {
        container = owner;
    }

    public LayoutBlock(LayoutElement2 owner, PointF location)
    {
        container = owner;
        // The block starts as a zero-sized rectangle at the given point, so only its X and Y are
        // meaningful until a size is set.
        bounds = new RectangleF(location, default(SizeF));
    }

    internal bool IsPlaced
    {
        get { return isPlaced; }
        set { isPlaced = value; }
    }

    /// <summary>
    /// Like several members here, this is a getter and setter written as a pair of same-named
    /// methods rather than a property.
    /// </summary>
    internal Field SourceField() { return sourceField; }

    internal void SourceField(Field value) { sourceField = value; }

    internal int Ordinal
    {
        get { return ordinal; }
        set { ordinal = value; }
    }

    internal RectangleF? ClipRegion
    {
        get { return clipRegion; }
    }

    internal FontMetrics Spacing
    {
        // Returns the default FontMetrics value until the field is assigned.
        get { return context; }
    }

    internal float PreferredWidth() { return preferredWidth; }

    internal void PreferredWidth(float value) { preferredWidth = value; }

    internal float LeftEdge() { return leftEdge; }

    internal void LeftEdge(float value) { leftEdge = value; }

    internal float RightEdge
    {
        get { return rightEdge; }
        set { rightEdge = value; }
    }

    internal bool IsKeepTogether
    {
        get { return isKeepTogether; }
        set { isKeepTogether = value; }
    }

    internal float LeftIndent
    {
        get { return leftIndent; }
        set { leftIndent = value; }
    }

    internal float Height
    {
        get { return height; }
        set { height = value; }
    }

    internal float TopEdge() { return topEdge; }

    internal void TopEdge(float value) { topEdge = value; }

    internal float TrailingSpace
    {
        get { return trailingSpace; }
        set { trailingSpace = value; }
    }

    internal float Ascent() { return ascent; }

    internal void Ascent(float value) { ascent = value; }

    internal float Descent
    {
        get { return descent; }
        set { descent = value; }
    }

    internal float Leading() { return leading; }

    internal void Leading(float value) { leading = value; }

    internal bool IsFirstOnLine
    {
        get { return isFirstOnLine; }
        set { isFirstOnLine = value; }
    }

    internal bool IsLastOnLine
    {
        get { return isLastOnLine; }
        set { isLastOnLine = value; }
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    internal bool IsMarked
    {
        get { return isMarked; }
        set { isMarked = value; }
    }

    internal bool IsCollapsed
    {
        get { return isCollapsed; }
        set { isCollapsed = value; }
    }

    internal bool IsSplit
    {
        get { return isSplit; }
        set { isSplit = value; }
    }

    internal bool IsContinued() { return isContinued; }

    internal void IsContinued(bool value) { isContinued = value; }

    internal bool IsAnchored
    {
        get { return isAnchored; }
        set { isAnchored = value; }
    }

    internal bool IsOverflowing
    {
        get { return isOverflowing; }
        set { isOverflowing = value; }
    }

    internal WelriTec.Documents.TabJustification TabAlignment
    {
        get { return tabAlignment; }
        set { tabAlignment = value; }
    }

    public int NestingLevel
    {
        get { return nestingLevel; }
        set { nestingLevel = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool IsPageBreak
    {
        get { return isPageBreak; }
        set { isPageBreak = value; }
    }

    /// <summary>
    /// Once set, the block stays measured whatever value is assigned.
    /// </summary>
    internal bool IsMeasured
    {
        get { return isMeasured; }
        set { isMeasured = value; }
    }

    public float LineSpacing
    {
        get { return lineSpacing; }
        set { lineSpacing = value; }
    }

    public Spire.Layouting.HorizontalAlignment Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    public float AbsoluteOffset
    {
        get { return absoluteOffset; }
        // Only the magnitude is stored: assigning -3.5 stores 3.5, so the getter never returns a
        // negative value.
        set { absoluteOffset = Math.Abs(value); }
    }

    public string Label
    {
        get { return label; }
        set { label = value; }
    }

    internal bool IsWhitespace
    {
        get { return isWhitespace; }
        set { isWhitespace = value; }
    }

    internal List<RectangleF> Segments()
    {
        // The list is created on the first call, so callers can add to the result without a null
        // check.
        if (segments == null)
        {
            segments = new List<RectangleF>();
        }
        return segments;
    }

    public RectangleF Bounds() { return bounds; }

    public void Bounds(RectangleF value) { bounds = value; }

    internal RectangleF LayoutBounds() { return layoutBounds; }

    internal void LayoutBounds(RectangleF value) { layoutBounds = value; }

    internal LayoutBlock Parent() { return parent; }

    internal PageLayoutCalculator Section
    {
        get
        {
            // A block's own section wins. Otherwise the lookup recurses up the parent chain and
            // takes the first section found. It returns null only when no ancestor has one.
            if (section != null)
            {
                return section;
            }
            if (parent != null)
            {
                return parent.Section;
            }
            return null;
        }
    }

    internal LayoutElement2 Owner() { return container; }

    public ChildItemList Children()
    {
        if (children == null)
        {
            // The new list receives this block, so the block becomes the owner of its children.
            children = new ChildItemList(this);
        }
        return children;
    }

    public LayoutBlock PreviousSibling()
    {
        // A block without a parent has no siblings.
        if (Parent() == null)
        {
            return null;
        }
        int index = Parent().Children().IndexOf(this);
        int count = Parent().Children().Count;
        // Index 0 has no predecessor, and any negative index also gives null. With three children,
        // index 2 returns the item at index 1.
        if (index < 1 || index > count - 1)
        {
            return null;
        }
        return Parent().Children().GetItem(index - 1);
    }

    public LayoutBlock NextSibling()
    {
        if (Parent() == null)
        {
            return null;
        }
        int index = Parent().Children().IndexOf(this);
        int count = Parent().Children().Count;
        // The last item has no successor. With three children, index 2 is greater than 3 - 2 = 1,
        // so the result is null, while index 1 returns the item at index 2.
        if (index < 0 || index > count - 2)
        {
            return null;
        }
        return Parent().Children().GetItem(index + 1);
    }

    internal int Depth() { return depth; }

    internal void Depth(int value) { depth = value; }

    internal bool IsInline
    {
        get { return isInline; }
        set { isInline = value; }
    }

    public void Dispose()
    {
        // Only a non-empty list is cleared and dropped; an empty list stays as it is. After
        // disposal, Segments() and Children() create fresh empty lists on their next call.
        if (segments != null && segments.Count > 0)
        {
            segments.Clear();
            segments = null;
        }
        if (children != null && children.Count > 0)
        {
            children.Clear();
            children = null;
        }
    }

    /// <summary>
    /// Gets the smallest left position among the left-aligned child tables and paragraphs.
    /// </summary>
    private float ComputeMinLeft()
    {
        // float.MaxValue is returned as-is when there are no children or no child qualifies, so
        // callers must treat it as "no left edge found".
        float minLeft = float.MaxValue;
        if (Children().Count == 0)
        {
            return minLeft;
        }
        // The count is read once before the loop, so the loop bound is fixed even though
        // Children() is called again on each pass.
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock child = Children().GetItem(i);
            Table table = child.Owner() as Table;
            // Only tables whose row alignment is Left count. Centered or right-aligned tables are
            // skipped even if they lie further left.
            if (table != null && table.TableFormat.HorizontalAlignment == RowAlignment.Left)
            {
                minLeft = Math.Min(child.Bounds().X, minLeft);
            }
            // The owner is checked as a Table and as a Paragraph in two separate tests, so each
            // child is compared against the minimum at most once for each type that matches.
            Paragraph paragraph = child.Owner() as Paragraph;
            if (paragraph != null && paragraph.Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
            {
                // For example, left-aligned children at X = 10 and X = 4 give 4, and a
                // right-aligned paragraph at X = 2 is ignored.
                minLeft = Math.Min(child.Bounds().X, minLeft);
            }
        }
        return minLeft;
    }
}
