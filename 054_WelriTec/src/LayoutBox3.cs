/*
 * Represents one node in a tree of layout boxes. Each box wraps a layout item and carries its
 * bounds, text metrics, alignment, indent and many layout flags, each read and written through a
 * pair of same-named getter and setter methods. The child collection and line-bounds list are
 * created lazily on first access. Sibling lookups index into the parent's child list, and the
 * owning element is found by walking the Parent links up to the root. Dispose drops the child
 * collection and line-bounds list, and later calls to Children or LineBounds recreate them empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class LayoutBox3:IDisposable
{
    internal const float DefaultLineSpacing = 1.2f;
    internal const float SpacingTolerance = 0.1f;
    /// <summary>
    /// Nullable, and ClipRegion returns it unchanged, so callers must handle the case where no clip
    /// rectangle was assigned.
    /// </summary>
    RectangleF? clipRegion;
    private RectangleF bounds = RectangleF.Empty;
    /// <summary>
    /// The layout item passed to either constructor; Container returns it, and MeasureMinimumX
    /// inspects children's items through it.
    /// </summary>
    private LayoutItem Cell;
    private ChildCollection children;
    private string label;
    private bool isMarked;
    private int CurrentIndex = int.MinValue;
    private float indentWidth;
    private Spire.Layouting.HorizontalAlignment horizontalAlignment;
    private float leftIndent;
    private bool keepTogether;
    private bool keepWithNext;
    private int columnIndex;
    private WelriTec.Documents.TabJustification tabJustification;
    private float baseline;
    private float ascent;
    private float descent;
    private bool isLayouted;
    private List<RectangleF> lineBounds;
    /// <summary>
    /// Stays null until assigned, so Metrics can return null.
    /// </summary>
    private Spacing Spacing = null;
    /// <summary>
    /// These extents start at float.MinValue, below any finite coordinate, so an unset value is
    /// distinguishable from zero.
    /// </summary>
    private float lastMaxX = float.MinValue;
    private float previousMax = float.MinValue;
    private float leadingWidth;
    private float maxExtent = float.MinValue;
    /// <summary>
    /// Minus one until Position is assigned.
    /// </summary>
    private int position = -1;
    private LayoutBox3 Parent;
    private ElementItem Layout;
    private float measuredWidth;
    private float measuredHeight;
    private bool isVisible;
    private WelriTec.Fields.Field hostField;
    private bool isHidden;
    private float offsetX;
    private bool isLayoutPending;
    private bool isFloating;
    private bool isEmpty;
    private bool isBreakable;
    private bool isWrapped;
    private bool isSplit;
    private bool isJustified;
    private bool isSuppressed;
    private bool isCompressed;
    internal bool IsHidden() { return isHidden; }
    internal void IsHidden(bool value) { isHidden = value; }
    internal WelriTec.Fields.Field HostField() { return hostField; }
    internal void HostField(WelriTec.Fields.Field value) { hostField = value; }
    internal int Position() { return position; }
    internal void Position(int value) { position = value; }

    internal RectangleF? ClipRegion()
    {
        return clipRegion;
    }
    internal Spacing Metrics()
    {
        return Spacing;
    }
    internal float MeasuredHeight()
    {
        return measuredHeight;
    }

    internal void MeasuredHeight(float value)
    {
        measuredHeight = value;
    }
    internal float LastMaxX()
    {
        return lastMaxX;
    }

    internal void LastMaxX(float value)
    {
        lastMaxX = value;
    }
    internal float MaxExtent()
    {
        return maxExtent;
    }

    internal void MaxExtent(float value)
    {
        maxExtent = value;
    }
    internal bool IsVisible() { return isVisible; }
    internal void IsVisible(bool value) { isVisible = value; }
    internal float MeasuredWidth() { return measuredWidth; }
    internal void MeasuredWidth(float value) { measuredWidth = value; }
    internal float LeadingWidth() { return leadingWidth; }
    internal void LeadingWidth(float value) { leadingWidth = value; }
    internal float PreviousMax() { return previousMax; }
    internal void PreviousMax(float value) { previousMax = value; }
    internal float OffsetX() { return offsetX; }
    internal void OffsetX(float value) { offsetX = value; }
    internal float Baseline() { return baseline; }

    internal void Baseline(float value)
    {
        baseline = value;
    }
    internal float Ascent() { return ascent; }

    internal void Ascent(float value)
    {
        ascent = value;
    }
    internal float Descent() { return descent; }

    internal void Descent(float value)
    {
        descent = value;
    }
    internal bool IsLayoutPending() { return isLayoutPending; }

    internal void IsLayoutPending(bool value)
    {
        isLayoutPending = value;
    }
    internal bool IsFloating() { return isFloating; }
    internal void IsFloating(bool value) { isFloating = value; }
    internal bool IsEmpty() { return isEmpty; }
    internal void IsEmpty(bool value) { isEmpty = value; }
    internal bool IsBreakable() { return isBreakable; }
    internal void IsBreakable(bool value) { isBreakable = value; }
    internal bool IsWrapped() { return isWrapped; }

    internal void IsWrapped(bool value)
    {
        isWrapped = value;
    }
    internal bool IsSplit() { return isSplit; }

    internal void IsSplit(bool value)
    {
        isSplit = value;
    }
    internal bool IsJustified() { return isJustified; }

    internal void IsJustified(bool value)
    {
        isJustified = value;
    }
    internal bool IsSuppressed() { return isSuppressed; }

    internal void IsSuppressed(bool value)
    {
        isSuppressed = value;
    }
    internal bool IsCompressed() { return isCompressed; }

    internal void IsCompressed(bool value)
    {
        isCompressed = value;
    }
    internal WelriTec.Documents.TabJustification TabJustification() { return tabJustification; }

    internal void TabJustification(WelriTec.Documents.TabJustification value)
    {
        tabJustification = value;
    }
    public int ColumnIndex()
    {
        return columnIndex;
    }

    public void ColumnIndex(int value)
    {
        columnIndex = value;
    }
    public bool KeepTogether()
    {
        return keepTogether;
    }

    public void KeepTogether(bool value)
    {
        keepTogether = value;
    }
    public bool KeepWithNext()
    {
        return keepWithNext;
    }

    public void KeepWithNext(bool value)
    {
        keepWithNext = value;
    }
    internal bool IsLayouted() { return isLayouted; }

    internal void IsLayouted(bool value)
    {
        isLayouted = value;
    }
    public float LeftIndent()
    {
        return leftIndent;
    }

    public void LeftIndent(float value)
    {
        leftIndent = value;
    }
    public Spire.Layouting.HorizontalAlignment HorizontalAlignment()
    {
        return horizontalAlignment;
    }

    public void HorizontalAlignment(Spire.Layouting.HorizontalAlignment value)
    {
        horizontalAlignment = value;
    }
    public float IndentWidth()
    {
        return indentWidth;
    }

    public void IndentWidth(float value)
    {
        // Only the magnitude is kept: passing -12.5 stores 12.5, so IndentWidth never returns a
        // negative value.
        indentWidth = Math.Abs(Convert.ToSingle(value));
    }
    public string Label()
    {
        return label;
    }

    public void Label(string value)
    {
        label = value;
    }
    internal bool IsMarked()
    {
        return isMarked;
    }

    internal void IsMarked(bool value)
    {
        isMarked = value;
    }
    /// <summary>
    /// Creates the list on first call, so callers always get a usable list and can add line
    /// rectangles directly.
    /// </summary>
    internal List<RectangleF> LineBounds()
    {
        if (lineBounds == null)
        {
            lineBounds = new List<RectangleF>();
        }
        return lineBounds;
    }

    public RectangleF Bounds()
    {
        return bounds;
    }

    public void Bounds(RectangleF value)
    {
        bounds = value;
    }
    internal LayoutBox3 ParentBox()
    {
        return Parent;
    }
    /// <summary>
    /// Recurses while a parent exists, so only the root box's Layout is returned; an intermediate
    /// box's own Layout is never consulted. Returns null when the root has none.
    /// </summary>
    internal ElementItem OwnerPage()
    {
        if (Parent != null)
        {
            return Parent.OwnerPage();
        }
        else if (Layout != null)
        {
            return Layout;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Finds the leftmost X among left-aligned paragraph and table children, ignoring all other
    /// children. With children at X 10 (left paragraph), 5 (centered paragraph) and 20 (left
    /// table), the result is 10. With no qualifying child, it returns float.MaxValue.
    /// </summary>
    float MeasureMinimumX()
    {
        float num = float.MaxValue;

        // The count is read once, and calling Children creates an empty collection if none exists,
        // which makes the loop run zero times.
        for (int i = 0, len = Children().Count; i < len; i++)
        {
            LayoutBox3 cell = Children()[i];

            // Paragraphs and tables store alignment in different format objects with different
            // enum types, so each case is tested separately.
            if (cell.Container() is WelriTec.Documents.Paragraph)
            {
                if ((cell.Container() as WelriTec.Documents.Paragraph).Format.HorizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
                {
                    RectangleF bounds = cell.Bounds();
                    float value = bounds.X;
                    num = Math.Min(value, num);
                }
            }

            else if (cell.Container() is WelriTec.Table)
            {
                if ((cell.Container() as WelriTec.Table).TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
                {
                    RectangleF bounds = cell.Bounds();
                    float value = bounds.X;
                    num = Math.Min(value, num);
                }
            }
        }

        return num;
    }
    public ChildCollection Children()
    {
        if (children == null)
        {
            children = new ChildCollection(this);
        }

        return children;
    }
    internal LayoutItem Container()
    {
        return Cell;
    }

    /// <summary>
    /// Bounds stay RectangleF.Empty until set, so the box starts at the origin with zero size.
    /// </summary>
    public LayoutBox3(LayoutItem item)
    {
        Cell = item;
    }
    public LayoutBox3(LayoutItem item, PointF location)
    {
        Cell = item;
        // Places the box at the given point with zero width and height; the size is expected to be
        // filled in later through Bounds.
        bounds = new RectangleF(location, new SizeF());
    }
    public LayoutBox3 PreviousSibling()
    {
        if (ParentBox() != null)
        {
            {
                // IndexOf and Count are re-read from the parent's collection on each call, so the
                // result reflects the current child order.
                int index = ParentBox().Children().IndexOf(this);

                int count = ParentBox().Children().Count;

                // Requires index of at least one, so the first child gets null, and any negative
                // index also falls through to null. With three children, the box at index 2
                // returns the child at index 1.
                if (0 <= index - 1 && index <= count - 1)
                {
                    return ParentBox().Children()[index - 1];
                }
                else
                {
                    return null;
                }
            }
        }
        else
        {
            return null;
        }
    }
    public LayoutBox3 NextSibling()
    {
        if (ParentBox() != null)
        {
            {
                // Finds this box's place among the parent's children, as in PreviousSibling.
                int index = ParentBox().Children().IndexOf(this);

                int count = ParentBox().Children().Count;
                // The upper limit count minus two excludes the last child. With three children,
                // index 2 fails the test and returns null, while index 1 returns the child at
                // index 2.
                if (0 <= index && index <= count - 2)
                {
                    return ParentBox().Children()[index + 1];
                }
                else
                {
                    return null;
                }
            }
        }
        else
        {
            return null;
        }
    }

    public void Dispose()
    {
        // The list is cleared and released only when it holds entries; an empty list stays
        // allocated, and a later LineBounds call reuses it.
        if (lineBounds != null && lineBounds.Count > 0)
        {
            lineBounds.Clear();
            lineBounds = null;
        }
        // As with the line bounds, a non-empty child collection is cleared and nulled, so the next
        // Children call builds a fresh one. Child boxes themselves are not disposed here.
        if (children != null && children.Count > 0)
        {
            children.Clear();
            children = null;
        }
    }
    internal int ZOrder()
    {
        return zOrder;
    }

    internal void ZOrder(int value)
    {
        zOrder = value;
    }
    private int zOrder;
    internal bool IsDirty() { return isDirty; }

    internal void IsDirty(bool value)
    {
        isDirty = value;
    }
    bool isDirty;
}
