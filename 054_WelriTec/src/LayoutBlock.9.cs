/*
 * Builds and paints a tree of layout boxes, where each LayoutBlock holds a rectangle, a few flags
 * and a lazily created list of child blocks for one LayoutItem owner such as a paragraph, table,
 * row, cell or text run. Paint walks the tree depth first and decides from each child's owner type
 * whether to rotate it, clip it to a frame, cell or exact-height line, or paint it plainly, then
 * hands the block back to its owner. Geometry passes (ShiftChild, MoveTo, Arrange, FitWidth,
 * ApplyPage, ApplyHeader, ArrangeFrames) move or resize a block and, where they recurse, its
 * descendants. LayoutParagraphs first runs MeasureLineHeights, which also picks the reference
 * child stored in metrics and baselineIndex, then shifts children vertically; AlignBaselines
 * depends on that choice, so baselines stay unset until a measurement has run. JustifyLines counts
 * spaces per child and spreads extra width over them through DistributeSpacing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class LayoutBlock : IDisposable
{
    /// <summary>
    /// Starts empty; several clipping branches in Paint are skipped while this block's bounds are
    /// still empty.
    /// </summary>
    private RectangleF bounds = RectangleF.Empty;

    /// <summary>
    /// Index of the child whose font ascent is largest, set by MeasureLineHeights; int.MinValue
    /// means no reference child, and AlignBaselines then does nothing.
    /// </summary>
    private int baselineIndex = int.MinValue;

    /// <summary>
    /// Created on first call to BoundsList and dropped again by Dispose.
    /// </summary>
    private List<RectangleF> boundsList;

    /// <summary>
    /// LayoutParagraphs replaces the line's metrics height only when the measured line height
    /// exceeds the font height by more than this factor, e.g. 18 / 12 = 1.5 &gt; 1.2.
    /// </summary>
    internal const float LineSpacingFactor = 1.2f;

    /// <summary>
    /// GetAlignmentOffset cancels a baseline offset when a run's (LineHeight - Height) / LineHeight
    /// is above this, e.g. (14 - 12) / 14 ≈ 0.14.
    /// </summary>
    internal const float SpacingTolerance = 0.1f;

    /// <summary>
    /// Captured from the canvas in Paint only for a breakable text-box table whose shape type is 0;
    /// otherwise stays null.
    /// </summary>
    private RectangleF? clipBounds;

    /// <summary>
    /// Metrics of the child with the largest ascent, replaced in MeasureLineHeights; AlignBaselines
    /// adds its ascent to the reference child's top.
    /// </summary>
    private FontMetrics metrics = default(FontMetrics);

    /// <summary>
    /// float.MinValue until AlignBaselines on this block or on its parent assigns it.
    /// </summary>
    private float baseline = float.MinValue;

    /// <summary>
    /// Set only by the constructors; Paint and every layout pass branch on its runtime type.
    /// </summary>
    private LayoutItem owner;

    /// <summary>
    /// Created lazily by Children(), with this block passed to the list.
    /// </summary>
    private LayoutLineList children;

    private string label;

    private bool isOpen;

    /// <summary>
    /// Kept as an absolute value by the setter, so DistributeSpacing's negative values are stored
    /// as positive.
    /// </summary>
    private float spacing;

    private Spire.Layouting.HorizontalAlignment alignment;

    /// <summary>
    /// DistributeSpacing gives the line block the whole extra width here and each child its space
    /// count times the per-space ratio.
    /// </summary>
    private float scale;

    private bool isRoot;

    private bool isPlaceholder;

    /// <summary>
    /// JustifyLines stores each child's counted spaces here.
    /// </summary>
    private int level;

    private Spire.Layouting.TabJustification tabAlignment;

    private float padding;

    /// <summary>
    /// Right edge that JustifyLines will not widen the block past.
    /// </summary>
    private float limit;

    private float margin;

    private bool isDirty;

    /// <summary>
    /// float.MinValue until AlignBaselines copies the reference child's Y into it.
    /// </summary>
    private float top = float.MinValue;

    /// <summary>
    /// Read by MaxBaseline, which takes the largest value among the children.
    /// </summary>
    private float contentWidth;

    /// <summary>
    /// Assigned only through SetParent.
    /// </summary>
    private LayoutBlock parent;

    private float shift;

    private float gap;

    private bool isVisible;

    private bool isBreakable;

    private bool isLocked;

    private bool isFloating;

    private bool isHidden;

    private bool isSplit;

    private bool isKeptTogether;

    private bool isSelected;

    internal RectangleF? ClipBounds()
    {
        return clipBounds;
    }

    internal FontMetrics Metrics()
    {
        return metrics;
    }

    internal float Baseline()
    {
        return baseline;
    }

    internal void Baseline(float value)
    {
        baseline = value;
    }

    internal float Shift()
    {
        return shift;
    }

    internal void Shift(float value)
    {
        shift = value;
    }

    internal float ContentWidth()
    {
        return contentWidth;
    }

    internal void ContentWidth(float value)
    {
        contentWidth = value;
    }

    internal float Top()
    {
        return top;
    }

    internal void Top(float value)
    {
        top = value;
    }

    internal float Gap()
    {
        return gap;
    }

    internal void Gap(float value)
    {
        gap = value;
    }

    internal float Padding()
    {
        return padding;
    }

    internal void Padding(float value)
    {
        padding = value;
    }

    internal float Limit()
    {
        return limit;
    }

    internal void Limit(float value)
    {
        limit = value;
    }

    internal float Margin()
    {
        return margin;
    }

    internal void Margin(float value)
    {
        margin = value;
    }

    internal bool IsVisible()
    {
        return isVisible;
    }

    internal void IsVisible(bool value)
    {
        isVisible = value;
    }

    internal bool IsBreakable()
    {
        return isBreakable;
    }

    internal void IsBreakable(bool value)
    {
        isBreakable = value;
    }

    internal bool IsLocked()
    {
        return isLocked;
    }

    internal void IsLocked(bool value)
    {
        isLocked = value;
    }

    internal bool IsFloating()
    {
        return isFloating;
    }

    internal void IsFloating(bool value)
    {
        isFloating = value;
    }

    internal bool IsHidden()
    {
        return isHidden;
    }

    internal void IsHidden(bool value)
    {
        isHidden = value;
    }

    internal bool IsSplit()
    {
        return isSplit;
    }

    internal void IsSplit(bool value)
    {
        isSplit = value;
    }

    internal bool IsKeptTogether()
    {
        return isKeptTogether;
    }

    internal void IsKeptTogether(bool value)
    {
        isKeptTogether = value;
    }

    internal bool IsSelected()
    {
        return isSelected;
    }

    internal void IsSelected(bool value)
    {
        isSelected = value;
    }

    internal Spire.Layouting.TabJustification TabAlignment()
    {
        return tabAlignment;
    }

    internal void TabAlignment(Spire.Layouting.TabJustification value)
    {
        tabAlignment = value;
    }

    public int Level()
    {
        return level;
    }

    public void Level(int value)
    {
        level = value;
    }

    public bool IsRoot()
    {
        return isRoot;
    }

    public void IsRoot(bool value)
    {
        isRoot = value;
    }

    public bool IsPlaceholder()
    {
        return isPlaceholder;
    }

    public void IsPlaceholder(bool value)
    {
        isPlaceholder = value;
    }

    internal bool IsDirty()
    {
        return isDirty;
    }

    internal void IsDirty(bool value)
    {
        isDirty = true;
    }

    public float Scale()
    {
        return scale;
    }

    public void Scale(float value)
    {
        scale = value;
    }

    public Spire.Layouting.HorizontalAlignment Alignment()
    {
        return alignment;
    }

    public void Alignment(Spire.Layouting.HorizontalAlignment value)
    {
        alignment = value;
    }

    public float Spacing()
    {
        return spacing;
    }

    /// <summary>
    /// Stores the magnitude only, so -2.5 and 2.5 both become 2.5.
    /// </summary>
    public void Spacing(float value)
    {
        spacing = Math.Abs(Convert.ToSingle(value));
    }

    public string Label()
    {
        return label;
    }

    public void Label(string value)
    {
        label = value;
    }

    internal bool IsOpen()
    {
        return isOpen;
    }

    internal void IsOpen(bool value)
    {
        isOpen = value;
    }

    /// <summary>
    /// Creates the list on demand, so callers never see null here.
    /// </summary>
    internal List<RectangleF> BoundsList()
    {
        if (boundsList == null)
        {
            boundsList = new List<RectangleF>();
        }
        return boundsList;
    }

    public RectangleF Bounds()
    {
        return bounds;
    }

    public void Bounds(RectangleF value)
    {
        bounds = value;
    }

    internal LayoutBlock Parent()
    {
        return parent;
    }

    internal LayoutItem Owner()
    {
        return owner;
    }

    /// <summary>
    /// Creates the child list on demand; every traversal in this class goes through this accessor
    /// and so never receives null.
    /// </summary>
    public LayoutLineList Children()
    {
        if (children == null)
        {
            children = new LayoutLineList(this);
        }
        return children;
    }

    public LayoutBlock(LayoutItem owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Starts with zero size at the given location; later passes grow the rectangle.
    /// </summary>
    public LayoutBlock(LayoutItem owner, PointF location)
    {
        this.owner = owner;
        bounds = new RectangleF(location, default(SizeF));
    }

    /// <summary>
    /// Releases the lists only when they hold items; an empty list stays referenced.
    /// </summary>
    public void Dispose()
    {
        if (children != null && children.Count > 0)
        {
            children.Clear();
            children = null;
        }
        if (boundsList != null && boundsList.Count > 0)
        {
            boundsList.Clear();
            boundsList = null;
        }
    }

    /// <summary>
    /// Paints this block and then each child recursively; a breakable block paints nothing itself
    /// and only records the canvas clip for a text-box table of shape type 0 before returning.
    /// </summary>
    public void Paint(DocumentPainter painter)
    {
        object ownerObject = owner;
        if (IsBreakable())
        {
            Table ownerTable = ownerObject as Table;
            if (ownerTable != null && ownerTable.IsTextBox)
            {
                TextBox textBox = (object)ownerTable.TextBox as TextBox;
                if (textBox.ShapeInfo != null && (int)textBox.ShapeInfo.GetShapeType() == 0)
                {
                    clipBounds = painter.Canvas.ClipBounds;
                }
            }
            return;
        }
        // Background goes first so the children draw on top of it.
        owner.PaintBackground(painter, this);
        // For a Section owner whose label equals the fixed string from ClipboardData.b, a left
        // line is drawn before the children.
        if (ownerObject is Section && Label() == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
        {
            painter.DrawLeftLine(this);
        }
        // The count is read once; null entries in the list are skipped.
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock child = Children()[i];
            if (child == null)
            {
                continue;
            }
            object childOwner = child.Owner();
            // Inside a ChildWindow, when the first child is a table whose first row holds cells,
            // each of those cell blocks is marked dirty before that table is painted.
            if (ownerObject is ChildWindow && i == 0 && childOwner is Table && child.Children().Count > 0
                && (object)child.Children()[0].Owner() is TableRow && child.Children()[0].Children().Count > 0
                && (object)child.Children()[0].Children()[0].Owner() is TableCell)
            {
                foreach (LayoutBlock cellBlock in child.Children()[0].Children())
                {
                    if ((object)cellBlock.Owner() is TableCell)
                    {
                        cellBlock.IsDirty(true);
                    }
                }
            }
            // Tables paint through their own branch; a nonzero text-box rotation turns the canvas
            // about the child's centre, and the saved graphics state keeps that rotation from
            // reaching later siblings.
            if (childOwner is Table)
            {
                Table table = (Table)childOwner;
                float rotation = 0f;
                if (table.TextBoxFormat != null && table.TextBoxFormat.Rotation != 0f)
                {
                    rotation = table.TextBoxFormat.Rotation;
                }
                if (rotation == 0f)
                {
                    child.Paint(painter);
                }
                else
                {
                    GraphicsState rotationState = painter.Canvas.Save();
                    RectangleF childBounds = child.Bounds();
                    // For a child at (100, 200) sized 50×20 the origin moves to (125, 210); MoveTo
                    // then subtracts (100, 200), so the child's own bounds become (0, 0, 50, 20)
                    // in the rotated space.
                    painter.Canvas.TranslateTransform(childBounds.X + childBounds.Width / 2f, childBounds.Y + childBounds.Height / 2f);
                    painter.Canvas.RotateTransform(rotation);
                    child.MoveTo(childBounds.Location);
                    child.Paint(painter);
                    painter.Canvas.Restore(rotationState);
                }
                continue;
            }
            // Rows of a frame table are clipped only when an exact frame height is smaller than
            // the row, or the row starts past the table's right or bottom edge, in which case its
            // position is pulled back to the table origin.
            if (childOwner is TableRow && ((TableRow)childOwner).OwnerTable.IsFrame && !Bounds().IsEmpty)
            {
                RectangleF rowBounds = child.Bounds();
                Table frameTable = ((TableRow)childOwner).OwnerTable;
                bool clip = false;
                // E.g. an exact frame height of 30 on a 45-high row cuts the row to 30 and turns
                // clipping on.
                if (frameTable.FrameFormat.FrameHeightRule == FrameSizeRule.Exact && frameTable.FrameFormat.FrameHeightEx < rowBounds.Height)
                {
                    rowBounds.Height = frameTable.FrameFormat.FrameHeightEx;
                    clip = true;
                }
                if (rowBounds.X >= frameTable.TableBounds.Right)
                {
                    clip = true;
                    rowBounds.X = frameTable.TableBounds.X;
                }
                if (rowBounds.Y >= frameTable.TableBounds.Bottom)
                {
                    clip = true;
                    rowBounds.Y = frameTable.TableBounds.Y;
                }
                if (clip)
                {
                    var rowMargins = owner.GetLayoutInfo().GetMargins();
                    // The clip rectangle is moved in by the left and top margins and shrunk by the
                    // total horizontal and vertical margins of this block's owner.
                    rowBounds = new RectangleF((float)(rowBounds.X + rowMargins.GetLeft()), (float)(rowBounds.Y + rowMargins.GetTop()), (float)(rowBounds.Width - rowMargins.GetHorizontal()), (float)(rowBounds.Height - rowMargins.GetVertical()));
                    GraphicsState rowState = painter.Canvas.Save();
                    painter.Canvas.SetClip(rowBounds, CombineMode.Intersect);
                    child.Paint(painter);
                    painter.Canvas.ResetClip();
                    painter.Canvas.Restore(rowState);
                }
                else
                {
                    child.Paint(painter);
                }
                continue;
            }
            // A cell owner painting nested cells clips each one to this block's bounds; SDT tables
            // and blocks with empty bounds skip this branch.
            TableCell ownerCell = ownerObject as TableCell;
            if (ownerCell != null && childOwner is TableCell && ownerCell.OwnerRow != null && !Bounds().IsEmpty && !ownerCell.OwnerRow.OwnerTable.IsSDTTable)
            {
                RectangleF cellClip = Bounds();
                if (ownerCell.OwnerRow.HeightType == TableRowHeightType.Exactly)
                {
                    float rowHeight = Math.Abs(ownerCell.OwnerRow.Height);
                    // With an exact row height, e.g. bounds height 50 and a row height of -20
                    // (taken as 20), the clip becomes 20 high, unless the child cell starts a
                    // vertical merge or the height is 0.
                    if (cellClip.Height > rowHeight && rowHeight != 0f && ((TableCell)childOwner).CellFormat.VerticalMerge != CellMerge.Start)
                    {
                        cellClip = new RectangleF(cellClip.X, cellClip.Y, cellClip.Width, rowHeight);
                    }
                }
                if (ownerCell.OwnerRow.OwnerTable.TextBoxFormat != null && owner.GetLayoutInfo().GetMargins() != null)
                {
                    var cellMargins = owner.GetLayoutInfo().GetMargins();
                    // Text-box margins shrink the clip only when positive width and height would
                    // remain.
                    if (cellClip.Width - (cellMargins.GetHorizontal() + cellMargins.GetLeft()) > 0d && cellClip.Height - (cellMargins.GetTop() + cellMargins.GetVertical()) > 0d)
                    {
                        cellClip = new RectangleF(cellClip.X, cellClip.Y, (float)(cellClip.Width - cellMargins.GetHorizontal()), (float)(cellClip.Height - cellMargins.GetVertical()));
                    }
                }
                GraphicsState cellState = painter.Canvas.Save();
                painter.Canvas.SetClip(cellClip, CombineMode.Intersect);
                child.Paint(painter);
                painter.Canvas.ResetClip();
                painter.Canvas.Restore(cellState);
                continue;
            }
            Paragraph childParagraph = childOwner as Paragraph;
            ChildWindow childWindow = childOwner as ChildWindow;
            Paragraph rootParagraph = childWindow != null ? childWindow.Parent as Paragraph : null;
            // Frame paragraphs outside cells, or a ChildWindow inside one, get a clip covering
            // their children's total width, widened to at least the parent's width, then reduced
            // by this block's margins.
            if (child.Children().Count > 0 && !((object)child.Children()[0].Owner() is Paragraph)
                && ((childParagraph != null && childParagraph.Format.IsFrame && !childParagraph.IsInCell)
                    || (rootParagraph != null && rootParagraph.Format.IsFrame && !rootParagraph.IsInCell)))
            {
                child.ExpandWidth();
                RectangleF frameBounds = child.Bounds();
                if (child.Parent() != null)
                {
                    frameBounds = new RectangleF(child.Bounds().Location, new SizeF(Math.Max(child.Parent().Bounds().Width, child.Bounds().Width), child.Bounds().Height));
                }
                var frameMargins = owner.GetLayoutInfo().GetMargins();
                frameBounds = new RectangleF((float)(frameBounds.X + frameMargins.GetLeft()), (float)(frameBounds.Y + frameMargins.GetTop()), (float)(frameBounds.Width - frameMargins.GetHorizontal()), (float)(frameBounds.Height - frameMargins.GetVertical()));
                GraphicsState frameState = painter.Canvas.Save();
                painter.Canvas.SetClip(frameBounds, CombineMode.Intersect);
                child.Paint(painter);
                painter.Canvas.ResetClip();
                painter.Canvas.Restore(frameState);
                continue;
            }
            // Under exact line spacing each line is clipped to the spacing height, so taller
            // glyphs do not spill into neighbouring lines.
            if ((childParagraph != null && child.Children().Count > 0 && !((object)child.Children()[0].Owner() is Paragraph) && childParagraph.Format.LineSpacingRule == LineSpacingRule.Exactly)
                || (childWindow != null && child.Children().Count > 0 && !((object)child.Children()[0].Owner() is ChildWindow) && rootParagraph != null && rootParagraph.Format.LineSpacingRule == LineSpacingRule.Exactly))
            {
                child.ExpandWidth();
                RectangleF lineBounds = child.Bounds();
                if (child.Parent() != null)
                {
                    lineBounds = new RectangleF(child.Bounds().Location, new SizeF(Math.Max(child.Parent().Bounds().Width, child.Bounds().Width), child.Bounds().Height));
                }
                Paragraph paragraph = childParagraph != null ? childParagraph : rootParagraph;
                float lineSpacing = Math.Abs(paragraph.Format.LineSpacing);
                float afterSpacing = paragraph.Format.AfterSpacing;
                float beforeSpacing = paragraph.Format.BeforeSpacing;
                float lineHeight;
                // E.g. spacing 12, before 6, after 4: a block that is both root and placeholder
                // moves up 6 and gets height 22; root only gets 18; placeholder only 16; neither
                // 12.
                if (child.IsRoot() && child.IsPlaceholder())
                {
                    lineBounds.Y = lineBounds.Y - beforeSpacing;
                    lineHeight = lineSpacing + beforeSpacing + afterSpacing;
                }
                else if (child.IsPlaceholder())
                {
                    lineHeight = lineSpacing + afterSpacing;
                }
                else if (child.IsRoot())
                {
                    lineBounds.Y = lineBounds.Y - beforeSpacing;
                    lineHeight = lineSpacing + beforeSpacing;
                }
                else
                {
                    lineHeight = lineSpacing;
                }
                lineBounds = new RectangleF(lineBounds.X, lineBounds.Y, lineBounds.Width, lineHeight);
                // In a right-to-left cell the clip's width and height are swapped.
                if (childParagraph != null && childParagraph.IsInCell)
                {
                    TableCell cell = childParagraph.Owner as TableCell;
                    if (cell.CellFormat.TextDirection == TextDirection.RightToLeft)
                    {
                        lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Height, lineBounds.Width));
                    }
                }
                GraphicsState lineState = painter.Canvas.Save();
                painter.Canvas.SetClip(lineBounds, CombineMode.Intersect);
                child.Paint(painter);
                painter.Canvas.ResetClip();
                painter.Canvas.Restore(lineState);
                continue;
            }
            child.Paint(painter);
        }
        // The owner is called back only after every child has been painted.
        owner.Layout(painter, this);
    }

    /// <summary>
    /// A locked child locks its parent; the parent is never unlocked here.
    /// </summary>
    public void SetParent(LayoutBlock block)
    {
        parent = block;
        if (parent != null && !parent.IsLocked() && IsLocked())
        {
            parent.IsLocked(IsLocked());
        }
    }

    /// <summary>
    /// Same as ShiftChild with frames left in place.
    /// </summary>
    public void Shift(double offsetX, double offsetY, bool moveFloating)
    {
        ShiftChild(offsetX, offsetY, moveFloating, false);
    }

    /// <summary>
    /// Moves this block by the offset, then moves its children according to their owners, and
    /// recomputes the baseline afterwards.
    /// </summary>
    public void ShiftChild(double offsetX, double offsetY, bool moveFloating, bool moveFrames)
    {
        bounds = new RectangleF(new PointF((float)(bounds.X + offsetX), (float)(bounds.Y + offsetY)), bounds.Size);
        object ownerObject = owner;
        for (int i = 0; i < Children().Count; i++)
        {
            // For a cell in a table that is not a text box, the cell's layout top is updated with
            // the new Y; this runs inside the loop, so a cell block with no children skips it.
            if (ownerObject is TableCell && !((TableCell)ownerObject).OwnerRow.OwnerTable.IsTextBox)
            {
                ((CellLayoutInfo)owner.GetLayoutInfo()).UpdateTop(bounds.Y);
            }
            LayoutBlock child = Children()[i];
            if (child == null)
            {
                continue;
            }
            object childOwner = child.Owner();
            Table table = childOwner as Table;
            // Absolutely positioned tables move only when anchored to the paragraph and
            // moveFloating is set: text boxes of shape type 0 by both offsets, the rest vertically
            // only.
            if (table != null && ((FrameLayoutItem)table).GetFramePosition().UseAbsolutePosition)
            {
                bool relativeToParagraph = table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph;
                if (table.IsTextBox && ((object)table.TextBox as TextBox).ShapeInfo != null && (int)((object)table.TextBox as TextBox).ShapeInfo.GetShapeType() == 0 && relativeToParagraph && moveFloating)
                {
                    child.Shift(offsetX, offsetY, moveFloating);
                }
                else if (relativeToParagraph && moveFloating)
                {
                    child.Shift(0d, offsetY, moveFloating);
                }
                continue;
            }
            DocPicture picture = childOwner as DocPicture;
            // Floating pictures follow only vertical moves, and only when anchored to the
            // paragraph, line or bottom margin area.
            if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                if ((picture.VerticalOrigin == VerticalOrigin.Paragraph || picture.VerticalOrigin == VerticalOrigin.Line || picture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && moveFloating)
                {
                    child.Shift(0d, offsetY, moveFloating);
                }
                continue;
            }
            Paragraph paragraph = childOwner as Paragraph;
            // Frame paragraphs outside cells keep their position unless moveFrames is set or their
            // FrameVerticalPos is 2.
            if (!moveFrames && paragraph != null && !paragraph.IsInCell && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos != 2)
            {
                continue;
            }
            child.ShiftChild(offsetX, offsetY, moveFloating, moveFrames);
        }
        AlignBaselines();
    }

    /// <summary>
    /// Rebases coordinates by subtracting origin: e.g. origin (100, 200) turns a child at (130,
    /// 220) into (30, 20); branches recurse, and leaves with empty bounds stay as they are.
    /// </summary>
    public void MoveTo(PointF origin)
    {
        if (!Bounds().IsEmpty)
        {
            RectangleF current = Bounds();
            Bounds(new RectangleF(current.X - origin.X, current.Y - origin.Y, current.Width, current.Height));
        }
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock child = Children()[i];
            if (child.Children().Count > 0)
            {
                child.MoveTo(origin);
            }
            else if (!child.Bounds().IsEmpty)
            {
                RectangleF childBounds = child.Bounds();
                child.Bounds(new RectangleF(childBounds.X - origin.X, childBounds.Y - origin.Y, childBounds.Width, childBounds.Height));
            }
        }
        AlignBaselines();
    }

    /// <summary>
    /// Caps this block's width when cellHeight is 0, or sets its height when cellWidth is 0 and its
    /// height exceeds cellHeight, then passes limits down to in-flow children.
    /// </summary>
    public void Arrange(float width, float height, float cellWidth, float cellHeight)
    {
        if (bounds.Width > width && cellHeight == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, width, bounds.Height);
        }
        else if (bounds.Height > cellHeight && cellWidth == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
        }
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock child = Children()[i];
            float precedingWidth = 0f;
            // Sums widths of earlier in-flow siblings whose owners are ParagraphBase, for use when
            // the child sits in a cell.
            for (int j = i - 1; j >= 0; j--)
            {
                LayoutBlock previous = Children()[j];
                if ((previous == null || IsInFlow(previous)) && (object)previous.Owner() is ParagraphBase)
                {
                    precedingWidth += previous.Bounds().Width;
                }
            }
            if (child == null || !IsInFlow(child))
            {
                continue;
            }
            DocumentObject container = (object)child.Owner() as DocumentObject;
            // Walks owners up until a cell, a table or the top is reached.
            while (!(container is TableCell) && container != null && !(container is Table))
            {
                container = container.Owner;
            }
            if (container is TableCell && !((object)child.Owner() is TableCell))
            {
                LayoutItem cellItem = (LayoutItem)container;
                if (cellHeight != 0f)
                {
                    height = cellHeight - (float)(cellItem.GetLayoutInfo().GetPadding().GetTop() + cellItem.GetLayoutInfo().GetMargins().GetTop());
                }
                else
                {
                    // E.g. cellWidth 100, left padding 5, left margin 3 and 40 of preceding width
                    // give 52; the new width or height carries into later iterations.
                    width = cellWidth - (float)(cellItem.GetLayoutInfo().GetPadding().GetLeft() + cellItem.GetLayoutInfo().GetMargins().GetLeft()) - precedingWidth;
                }
            }
            // A negative width from the subtraction is clamped to 0 before recursing.
            if (width < 0f)
            {
                width = 0f;
            }
            child.Arrange(width, height, cellWidth, cellHeight);
        }
    }

    /// <summary>
    /// Sets the width to exactly the sum of the children's widths, which can shrink it.
    /// </summary>
    public void FitWidth()
    {
        float width = 0f;
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            width += Children()[i].Bounds().Width;
        }
        if (width != bounds.Width)
        {
            bounds.Width = width;
        }
    }

    /// <summary>
    /// Like FitWidth but only grows the width, never shrinks it.
    /// </summary>
    private void ExpandWidth()
    {
        float width = 0f;
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            width += Children()[i].Bounds().Width;
        }
        if (width > bounds.Width)
        {
            bounds.Width = width;
        }
    }

    /// <summary>
    /// Uses the reference child picked by MeasureLineHeights: Top becomes its Y and the baseline
    /// its Y plus the stored ascent, copied to each direct child only.
    /// </summary>
    private void AlignBaselines()
    {
        if (baselineIndex >= 0 && baselineIndex < Children().Count)
        {
            RectangleF reference = Children()[baselineIndex].Bounds();
            Top(reference.Y);
            baseline = reference.Y + (float)metrics.Ascent();
            foreach (LayoutBlock item in Children())
            {
                item.Baseline(baseline);
            }
        }
    }

    /// <summary>
    /// Extends the block vertically over positioned, in-flow children and caps the bottom at page
    /// height minus footer distance, e.g. 792 - 36 = 756.
    /// </summary>
    public void ApplyPage(PageSetup pageSetup)
    {
        float minTop = bounds.Y;
        float maxBottom = bounds.Bottom;
        LayoutLineList lines = new LayoutLineList();
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock item = Children()[i];
            if (item.Owner().GetLayoutInfo().IsPositioned() && !item.Owner().GetLayoutInfo().IsOutOfFlow())
            {
                minTop = Math.Min(item.Bounds().Y, minTop);
                maxBottom = Math.Max(item.Bounds().Bottom, maxBottom);
                lines.Append(item);
            }
        }
        if (!(maxBottom <= pageSetup.PageSize.Height - pageSetup.FooterDistance))
        {
            maxBottom = pageSetup.PageSize.Height - pageSetup.FooterDistance;
        }
        bounds.Y = minTop;
        if (bounds.Bottom != maxBottom)
        {
            bounds.Height = maxBottom - minTop;
        }
    }

    /// <summary>
    /// Sets the height from this block's top to the lowest bottom among positioned in-flow children
    /// and frame paragraphs with FrameVerticalPos 2; only children at or below the block's top can
    /// lower minTop, and nothing changes when none qualify.
    /// </summary>
    public void ArrangeFrames()
    {
        float minTop = bounds.Y;
        float maxBottom = 0f;
        bool measured = false;
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock child = Children()[i];
            object childOwner = child.Owner();
            Paragraph paragraph = null;
            if (childOwner is Paragraph)
            {
                paragraph = (Paragraph)childOwner;
            }
            else if (childOwner is ChildWindow)
            {
                paragraph = ((ChildWindow)childOwner).Parent as Paragraph;
            }
            bool positioned = child.Owner().GetLayoutInfo().IsPositioned();
            bool outOfFlow = child.Owner().GetLayoutInfo().IsOutOfFlow();
            if ((positioned && !outOfFlow) || (outOfFlow && paragraph != null && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos == 2))
            {
                if (child.Bounds().Y >= bounds.Y)
                {
                    minTop = Math.Min(child.Bounds().Y, minTop);
                }
                maxBottom = Math.Max(child.Bounds().Bottom, maxBottom);
                measured = true;
            }
        }
        if (measured && bounds.Bottom != maxBottom)
        {
            bounds.Height = maxBottom - minTop;
        }
    }

    /// <summary>
    /// Extends the block over positioned in-flow children, with the bottom at least the header
    /// distance; a negative height is clamped to 0.
    /// </summary>
    public void ApplyHeader(PageSetup pageSetup)
    {
        float minTop = bounds.Y;
        float maxBottom = bounds.Bottom;
        LayoutLineList lines = new LayoutLineList();
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock child = Children()[i];
            if (child.Owner().GetLayoutInfo().IsPositioned() && !child.Owner().GetLayoutInfo().IsOutOfFlow())
            {
                minTop = Math.Min(child.Bounds().Y, minTop);
                maxBottom = Math.Max(child.Bounds().Bottom, maxBottom);
            }
            else if (child.Owner().GetLayoutInfo().IsOutOfFlow())
            {
                lines.Append(child);
            }
        }
        if (maxBottom <= pageSetup.HeaderDistance)
        {
            maxBottom = pageSetup.HeaderDistance;
        }
        bounds.Y = minTop;
        if (bounds.Bottom != maxBottom)
        {
            bounds.Height = ((maxBottom - minTop > 0f) ? (maxBottom - minTop) : 0f);
        }
    }

    /// <summary>
    /// Pictures and text-box tables placed in front of or behind text are out of flow; everything
    /// else counts as in flow.
    /// </summary>
    private bool IsInFlow(LayoutBlock block)
    {
        object blockOwner = block.Owner();
        DocPicture picture = blockOwner as DocPicture;
        if (picture != null && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyle == TextWrappingStyle.Behind))
        {
            return false;
        }
        Table table = blockOwner as Table;
        if (table != null && table.IsTextBox && (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lays out one line: measures the tallest child, then shifts each child vertically by its
    /// alignment offset and grows the height to the lowest child bottom.
    /// </summary>
    public void LayoutParagraphs(DocumentPainter painter)
    {
        bool exactSpacing = false;
        double lineHeight;
        double textHeight;
        MeasureLineHeights(painter, out lineHeight, out textHeight);
        // The measured height is capped at the block's current height.
        if (lineHeight > bounds.Height)
        {
            lineHeight = bounds.Height;
        }
        FontMetrics lineMetrics = Metrics();
        // E.g. a line height of 18 over a font height of 12 gives 1.5, so the line metrics take
        // height 18.
        if (lineHeight / Metrics().Height() > LineSpacingFactor)
        {
            lineMetrics.Height(lineHeight);
        }
        Paragraph paragraph = null;
        object ownerObject = owner;
        if (ownerObject is Paragraph)
        {
            paragraph = (Paragraph)ownerObject;
        }
        else if (ownerObject is ChildWindow)
        {
            paragraph = ((ChildWindow)ownerObject).Parent as Paragraph;
        }
        if (paragraph != null)
        {
            exactSpacing = paragraph.Format.LineSpacingRule == LineSpacingRule.Exactly;
        }
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock child = Children()[i];
            if (child == null || child.Owner().GetLayoutInfo().IsSkipped())
            {
                continue;
            }
            object childOwner = child.Owner();
            if (!(childOwner is ITextElement) && childOwner is TextSegment)
            {
                ((TextSegment)childOwner).GetElement();
            }
            // The character position is taken off the offset, e.g. offset 4 and position 2 shift
            // the child by 2; the shift field keeps the position of the last ParagraphBase child
            // processed.
            double offset = GetAlignmentOffset(paragraph, lineMetrics, painter, child);
            if (childOwner is ParagraphBase)
            {
                float position = ((ParagraphBase)childOwner).ParaItemCharFormat.Position;
                offset -= position;
                shift = position;
            }
            child.Shift(0d, offset, true);
        }
        // The bottom starts at the current one, so the height never shrinks; with exact line
        // spacing the height is left unchanged.
        float bottom = bounds.Bottom;
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock child = Children()[i];
            if (child.Owner() == null || child.Owner().GetLayoutInfo().IsSkipped())
            {
                continue;
            }
            if (bottom < child.Bounds().Bottom)
            {
                bottom = child.Bounds().Bottom;
            }
        }
        if (!exactSpacing)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bottom - bounds.Top);
        }
        AlignBaselines();
    }

    /// <summary>
    /// Trims trailing whitespace from the last text segment, adds the freed width to the offset,
    /// and shifts the whole block horizontally by the total.
    /// </summary>
    public void AdjustTrailing(DocumentPainter painter, double offset)
    {
        if (Children().Count > 0)
        {
            LayoutBlock last = Children()[Children().Count - 1];
            TextSegment segment = (object)last.Owner() as TextSegment;
            if (segment != null && segment.Text() != null)
            {
                segment.GetElement();
                int length = segment.Text().Length;
                segment.Text(segment.Text().TrimEnd(new char[0]));
                int trimmed = length - segment.Text().Length;
                // E.g. a 60-wide segment measuring 52 after trimming becomes 52 wide and adds 8 to
                // the offset.
                if (trimmed > 0)
                {
                    SizeF size = segment.Measure(painter);
                    offset += last.Bounds().Width - size.Width;
                    RectangleF lastBounds = last.Bounds();
                    last.Bounds(new RectangleF(lastBounds.X, lastBounds.Y, size.Width, lastBounds.Height));
                }
            }
        }
        Shift(offset, 0d, true);
    }

    /// <summary>
    /// Widens the line by extraWidth up to Limit, counts spaces in each child, and spreads the
    /// extra width over those spaces, moving each child right by the growth given to those before
    /// it.
    /// </summary>
    public void JustifyLines(DocumentPainter painter, double extraWidth)
    {
        List<LayoutBlock> blocks = new List<LayoutBlock>(Children());
        bounds.Width += (float)extraWidth;
        if (bounds.Right > Limit())
        {
            bounds.Width -= bounds.Right - Limit();
        }
        int[] spaceCounts = new int[blocks.Count];
        int totalSpaces = 0;
        int trimmedChars = 0;
        for (int i = 0; i < spaceCounts.Length; i++)
        {
            LayoutBlock block = blocks[i];
            object blockOwner = block.Owner();
            ITextElement element = blockOwner as ITextElement;
            string text = null;
            if (element != null)
            {
                text = element.Text;
                TextRange range = blockOwner as TextRange;
                // For TextRange children only the local copy is trimmed, leading on the first
                // child and trailing on the last, so edge spaces do not receive extra width.
                if (range != null)
                {
                    if (i == 0)
                    {
                        text = range.Text.TrimStart(new char[0]);
                    }
                    else if (i == spaceCounts.Length - 1)
                    {
                        text = range.Text.TrimEnd(new char[0]);
                    }
                }
            }
            else
            {
                TextSegment segment = blockOwner as TextSegment;
                if (segment == null || segment.Text() == null)
                {
                    spaceCounts[i] = 0;
                }
                else
                {
                    segment.GetElement();
                    // TextSegment text is trimmed in place; the width freed by trailing trimming
                    // is remeasured and added to extraWidth before distribution.
                    if (spaceCounts.Length == 1)
                    {
                        segment.Text(segment.Text().TrimStart(new char[0]));
                        int length = segment.Text().Length;
                        segment.Text(segment.Text().TrimEnd(new char[0]));
                        trimmedChars += length - segment.Text().Length;
                        if (trimmedChars > 0)
                        {
                            SizeF size = segment.Measure(painter);
                            extraWidth += block.Bounds().Width - size.Width;
                            RectangleF blockBounds = block.Bounds();
                            block.Bounds(new RectangleF(blockBounds.X, blockBounds.Y, size.Width, blockBounds.Height));
                        }
                    }
                    else if (i == 0)
                    {
                        segment.Text(segment.Text().TrimStart(new char[0]));
                    }
                    else if (i == spaceCounts.Length - 1)
                    {
                        int length = segment.Text().Length;
                        segment.Text(segment.Text().TrimEnd(new char[0]));
                        trimmedChars += length - segment.Text().Length;
                        if (trimmedChars > 0)
                        {
                            SizeF size = segment.Measure(painter);
                            extraWidth += block.Bounds().Width - size.Width;
                            RectangleF blockBounds = block.Bounds();
                            block.Bounds(new RectangleF(blockBounds.X, blockBounds.Y, size.Width, blockBounds.Height));
                        }
                    }
                    text = segment.GetDisplayText();
                }
            }
            if (text != null)
            {
                // Spaces are counted as split parts minus one, e.g. "a b c" gives 2.
                int spaces = text.Split(' ').Length - 1;
                spaceCounts[i] = spaces;
                blocks[i].Level(spaces);
                totalSpaces += spaces;
            }
        }
        // E.g. 12 extra units over 4 spaces give 3 per space; a child with 2 spaces widens by 6
        // and every later child moves right by at least 6.
        float ratio = DistributeSpacing(totalSpaces, extraWidth, spaceCounts, 0);
        double used = 0d;
        int remaining = totalSpaces;
        for (int i = 0; i < spaceCounts.Length; i++)
        {
            LayoutBlock block = blocks[i];
            object blockOwner = block.Owner();
            ITextElement element = blockOwner as ITextElement;
            TextSegment segment = null;
            block.Shift(used, 0d, true);
            if (element == null)
            {
                segment = blockOwner as TextSegment;
            }
            if (element == null && segment == null)
            {
                continue;
            }
            RectangleF blockBounds = block.Bounds();
            double growth = ratio * spaceCounts[i];
            // A child followed by a tab stop gets no growth, and the ratio is recomputed over the
            // remaining spaces and width from the next child on.
            if (i != spaceCounts.Length - 1 && Children()[i + 1].Owner() != null && Children()[i + 1].Owner().GetLayoutInfo() is TabStopLayout)
            {
                growth = 0d;
                remaining -= spaceCounts[i];
                ratio = DistributeSpacing(remaining, extraWidth - used, spaceCounts, i + 1);
            }
            blockBounds.Width += (float)growth;
            block.Bounds(blockBounds);
            used += growth;
        }
    }

    /// <summary>
    /// Returns how far a child drops within the line for the paragraph's text alignment; text runs
    /// use their font metrics, symbols use their width as height, and other owners use default
    /// metrics.
    /// </summary>
    private double GetAlignmentOffset(Paragraph paragraph, FontMetrics lineMetrics, DocumentPainter painter, LayoutBlock block)
    {
        double offset = 0d;
        double height = block.Bounds().Height;
        TextRange range = null;
        FontMetrics runMetrics = default(FontMetrics);
        object blockOwner = block.Owner();
        if (blockOwner is TextRange || blockOwner is TextSegment)
        {
            range = blockOwner is TextRange ? (TextRange)blockOwner : ((TextSegment)blockOwner).GetElement() as TextRange;
            runMetrics = painter.GetFontMetrics(range);
        }
        else if (blockOwner is Symbol)
        {
            runMetrics.Height((double)painter.GetSymbolWidth((Symbol)blockOwner));
        }
        switch (paragraph.Format.TextAlignment)
        {
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                if (lineMetrics.Height() > height)
                {
                    // E.g. line ascent 14 and run ascent 10 give 4; a run with ascent 0 uses its
                    // block height instead.
                    offset = lineMetrics.Ascent() - ((runMetrics.Ascent() == 0d) ? height : runMetrics.Ascent());
                }
                else
                {
                    offset = 0d;
                }
                // Same font size with a different line height and a run gap above the tolerance
                // resets the offset to 0.
                if (lineMetrics.FontSize() == runMetrics.FontSize() && lineMetrics.LineHeight() != runMetrics.LineHeight() && (runMetrics.LineHeight() - runMetrics.Height()) / runMetrics.LineHeight() > SpacingTolerance)
                {
                    offset = 0d;
                }
                break;
            case TextAlignment.Center:
                if (lineMetrics.Height() > height)
                {
                    // A run with ascent 0 is centred, e.g. line height 20 and block height 12 give
                    // 4; otherwise the line height is subtracted from itself and the offset is 0.
                    offset = (lineMetrics.Height() - ((runMetrics.Ascent() == 0d) ? height : lineMetrics.Height())) / 2d;
                }
                else
                {
                    offset = 0d;
                }
                break;
            case TextAlignment.Bottom:
                if (lineMetrics.Height() > height)
                {
                    // With ascent 0 the run sits on the bottom, e.g. 20 - 12 = 8; otherwise the
                    // result is 0, as for alignments not listed.
                    offset = lineMetrics.Height() - ((runMetrics.Ascent() == 0d) ? height : lineMetrics.Height());
                }
                else
                {
                    offset = 0d;
                }
                break;
        }
        return offset;
    }

    /// <summary>
    /// Computes extra width per space (0 when there are no spaces), records it on each child from
    /// startIndex, and returns it; spaceCounts is indexed by child position.
    /// </summary>
    private float DistributeSpacing(int spaceCount, double extraWidth, int[] spaceCounts, int startIndex)
    {
        float ratio = (spaceCount != 0) ? (Convert.ToSingle(extraWidth) / spaceCount) : 0f;
        Scale(Convert.ToSingle(extraWidth));
        for (int i = startIndex; i < Children().Count; i++)
        {
            if (ratio < 1f)
            {
                // Ratios below 1 are passed negated, and the Spacing setter stores their
                // magnitude.
                Children()[i].Spacing(Convert.ToSingle(ratio) * -1f);
            }
            else
            {
                Children()[i].Spacing(Convert.ToSingle(ratio));
            }
            // E.g. extra 9 over 3 spaces gives ratio 3, so a child with 2 spaces gets scale 6.
            Children()[i].Scale(spaceCounts[i] * ratio);
        }
        return ratio;
    }

    /// <summary>
    /// Follows the last child down to its deepest last descendant and reports whether it is a page
    /// or column break; needs at least one child.
    /// </summary>
    internal bool HasPageBreak()
    {
        LayoutBlock block = Children()[Children().Count - 1];
        object blockOwner = block.Owner();
        while (block != null && block.Children().Count > 0)
        {
            block = block.Children()[block.Children().Count - 1];
            blockOwner = block.Owner();
        }
        Break breakItem = blockOwner as Break;
        if (breakItem == null)
        {
            return false;
        }
        return breakItem.BreakType == BreakType.PageBreak || breakItem.BreakType == BreakType.ColumnBreak;
    }

    /// <summary>
    /// Returns the largest ContentWidth among direct children, or 0 when there are none or all are
    /// negative.
    /// </summary>
    internal float MaxBaseline()
    {
        float val = 0f;
        using (List<LayoutBlock>.Enumerator enumerator = Children().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                LayoutBlock current = enumerator.Current;
                val = Math.Max(val, current.ContentWidth());
            }
        }
        return val;
    }

    /// <summary>
    /// True only when each child's top lies strictly below this block's top; an empty block gives
    /// true.
    /// </summary>
    internal bool ContainsBounds()
    {
        bool result = true;
        using (List<LayoutBlock>.Enumerator enumerator = Children().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                RectangleF childBounds = enumerator.Current.Bounds();
                if (childBounds.Top <= bounds.Top)
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Sets lineHeight to the tallest non-skipped child and textHeight to the largest text ascent,
    /// and moves metrics and baselineIndex to a child whose ascent beats the stored one.
    /// </summary>
    private void MeasureLineHeights(DocumentPainter painter, out double lineHeight, out double textHeight)
    {
        lineHeight = 0d;
        textHeight = 0d;
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock child = Children()[i];
            if (child == null || child.Owner().GetLayoutInfo().IsSkipped())
            {
                continue;
            }
            // With a single child its height is taken even if smaller than the current value.
            if (Children().Count == 1 || lineHeight < child.Bounds().Height)
            {
                lineHeight = child.Bounds().Height;
            }
            object childOwner = child.Owner();
            ITextElement element = childOwner as ITextElement;
            if (element == null)
            {
                TextSegment segment = childOwner as TextSegment;
                if (segment != null)
                {
                    element = segment.GetElement();
                }
            }
            if (element != null)
            {
                FontMetrics rangeMetrics = element.CreateRange(painter);
                double height = rangeMetrics.Ascent();
                CheckBoxFormField checkBox = childOwner as CheckBoxFormField;
                // An auto-sized checkbox uses the height of a fixed string measured in its font in
                // place of the ascent.
                if (checkBox != null && checkBox.SizeType == CheckBoxSizeType.Auto)
                {
                    SizeF size = painter.MeasureText(Spire.CompoundFile.Doc.ClipboardData.b("", 4), checkBox.CharacterFormat.Font, null);
                    height = size.Height;
                }
                if (Children().Count == 1 || textHeight < height)
                {
                    textHeight = height;
                }
                // metrics keeps its value between calls, so the reference child changes only when
                // a larger ascent appears.
                if (metrics.Ascent() < height)
                {
                    metrics = rangeMetrics;
                    baselineIndex = i;
                }
            }
            else if (childOwner is Symbol)
            {
                FontMetrics symbolMetrics = painter.GetSymbolFontMetrics((Symbol)childOwner);
                double ascent = symbolMetrics.Ascent();
                if (metrics.Ascent() < ascent)
                {
                    metrics = symbolMetrics;
                    baselineIndex = i;
                }
            }
            else if (!(childOwner is BookmarkEnd) && !(childOwner is BookmarkStart) && !(childOwner is FieldMark))
            {
                textHeight = lineHeight;
            }
        }
    }
}
