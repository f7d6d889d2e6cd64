/*
 * Lays out and draws a tree of line boxes: each node holds a document element, a rectangle and a
 * lazily created group of child nodes, and most methods recurse through that group. Layout passes
 * move bounds (Arrange, ArrangeChildren, Offset), fit widths or heights (ArrangeLine,
 * SumChildWidths, ApplyHeaderArea, ApplyFooterArea, ComputeHeight), and align a line's items
 * vertically (DrawLines) or spread extra width over spaces (DrawRuns). Draw walks the finished
 * tree between the owner's BeginDraw and EndDraw calls, clipping frames, exact-height rows and
 * exactly spaced lines. MeasureLineHeights fills metricsIndex and currentMetrics, and
 * UpdateChildTops does nothing until that index points at an existing child.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Line layout info.
/// </summary>
internal class LayoutLine : IDisposable
{
    /// <summary>
    /// Ratio of measured line height to current font height above which DrawLines uses the whole
    /// line height as the ascent.
    /// </summary>
    internal const float LineSpacingFactor = 1.2f;
    /// <summary>
    /// Leading threshold in ComputeVerticalShift: when (line spacing - height) / line spacing of an
    /// item's font is above this, its baseline shift is dropped.
    /// </summary>
    internal const float MinimumRatio = 0.1f;
    /// <summary>
    /// Set only by Draw, for a break-before line owned by a text-box table whose shape wraps
    /// inline; it is null otherwise.
    /// </summary>
    private RectangleF? savedClip;
    private DocumentElement owner;
    private BlockGroup children;
    private string bookmarkName;
    private bool hasOverflow;
    private float leftIndent;
    private Spire.Layouting.HorizontalAlignment alignment;
    private float firstLineIndent;
    private bool skipLayout;
    private bool keepTogether;
    private int columnIndex;
    private Spire.Layouting.TabJustification tabAlignment;
    private float baselineOffset;
    private float rightLimit;
    private float minimumHeight;
    private bool isLaidOut;
    /// <summary>
    /// Created on first read of EnsureLineBounds and released by Dispose.
    /// </summary>
    private List<RectangleF> lineBounds;
    private float lineExtent;
    /// <summary>
    /// Following line, assigned only through LinkTo; ArrangeLine does not use it, but Draw reads
    /// its width to widen frame and exact-spacing clips.
    /// </summary>
    private LayoutLine next;
    private float itemOffset;
    private float availableWidth;
    private bool isFloating;
    private bool isBreakBefore;
    private bool isBreakAfter;
    private bool hasFrame;
    private bool containsTable;
    private bool isInline;
    private bool isWrapped;
    private bool isAnchored;

    /// <summary>
    /// Line clipbound.
    /// </summary>
    internal RectangleF? SavedClip
    {
        get
        {
            return savedClip;
        }
    }

    internal TextMetrics CurrentMetrics
    {
        get
        {
            return currentMetrics;
        }
    }

    internal float Top
    {
        get
        {
            return top;
        }
        set
        {
            top = value;
        }
    }

    internal float ItemOffset
    {
        get
        {
            return itemOffset;
        }
        set
        {
            itemOffset = value;
        }
    }

    internal float LineExtent
    {
        get
        {
            return lineExtent;
        }
        set
        {
            lineExtent = value;
        }
    }

    internal float ContentWidth
    {
        get
        {
            return contentWidth;
        }
        set
        {
            contentWidth = value;
        }
    }

    internal float AvailableWidth
    {
        get
        {
            return availableWidth;
        }
        set
        {
            availableWidth = value;
        }
    }

    internal float BaselineOffset
    {
        get
        {
            return baselineOffset;
        }
        set
        {
            baselineOffset = value;
        }
    }

    internal float RightLimit
    {
        get
        {
            return rightLimit;
        }
        set
        {
            rightLimit = value;
        }
    }

    internal float MinimumHeight
    {
        get
        {
            return minimumHeight;
        }
        set
        {
            minimumHeight = value;
        }
    }

    internal bool IsFloating
    {
        get
        {
            return isFloating;
        }
        set
        {
            isFloating = value;
        }
    }

    internal bool IsBreakBefore
    {
        get
        {
            return isBreakBefore;
        }
        set
        {
            isBreakBefore = value;
        }
    }

    internal bool IsBreakAfter
    {
        get
        {
            return isBreakAfter;
        }
        set
        {
            isBreakAfter = value;
        }
    }

    internal bool HasFrame
    {
        get
        {
            return hasFrame;
        }
        set
        {
            hasFrame = value;
        }
    }

    internal bool ContainsTable
    {
        get
        {
            return containsTable;
        }
        set
        {
            containsTable = value;
        }
    }

    internal bool IsInline
    {
        get
        {
            return isInline;
        }
        set
        {
            isInline = value;
        }
    }

    internal bool IsWrapped
    {
        get
        {
            return isWrapped;
        }
        set
        {
            isWrapped = value;
        }
    }

    internal bool IsAnchored
    {
        get
        {
            return isAnchored;
        }
        set
        {
            isAnchored = value;
        }
    }

    internal Spire.Layouting.TabJustification TabAlignment
    {
        get
        {
            return tabAlignment;
        }
        set
        {
            tabAlignment = value;
        }
    }

    public int ColumnIndex
    {
        get
        {
            return columnIndex;
        }
        set
        {
            columnIndex = value;
        }
    }

    public bool SkipLayout
    {
        get
        {
            return skipLayout;
        }
        set
        {
            skipLayout = value;
        }
    }

    public bool KeepTogether
    {
        get
        {
            return keepTogether;
        }
        set
        {
            keepTogether = value;
        }
    }

    internal bool IsLaidOut
    {
        get
        {
            return isLaidOut;
        }
        set
        {
            isLaidOut = true;
        }
    }

    public float FirstLineIndent
    {
        get
        {
            return firstLineIndent;
        }
        set
        {
            firstLineIndent = value;
        }
    }

    public Spire.Layouting.HorizontalAlignment Alignment
    {
        get
        {
            return alignment;
        }
        set
        {
            alignment = value;
        }
    }

    /// <summary>
    /// Only the magnitude is stored, so a value of -0.5 is kept as 0.5.
    /// </summary>
    public float LeftIndent
    {
        get
        {
            return leftIndent;
        }
        set
        {
            leftIndent = Math.Abs(Convert.ToSingle(value));
        }
    }

    public string BookmarkName
    {
        get
        {
            return bookmarkName;
        }
        set
        {
            bookmarkName = value;
        }
    }

    internal bool HasOverflow
    {
        get
        {
            return hasOverflow;
        }
        set
        {
            hasOverflow = value;
        }
    }

    /// <summary>
    /// Never returns null: the first read creates an empty list that later reads return again.
    /// </summary>
    internal List<RectangleF> EnsureLineBounds
    {
        get
        {
            if (lineBounds == null)
                lineBounds = new List<RectangleF>();
            return lineBounds;
        }
    }

    /// <summary>
    /// Line size.
    /// </summary>
    public RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    internal LayoutLine Next
    {
        get
        {
            return next;
        }
    }

    /// <summary>
    /// Entity to which line belongs.
    /// </summary>
    internal DocumentElement Owner
    {
        get
        {
            return owner;
        }
    }

    /// <summary>
    /// Never returns null, so callers can read Count or index without checks; even reading it on a
    /// leaf allocates an empty group owned by this line.
    /// </summary>
    public BlockGroup EnsureChildren
    {
        get
        {
            if (children == null)
                children = new BlockGroup(this);
            return children;
        }
    }

    /// <summary>
    /// Starts empty, which makes Offset leave it in place until a size is given, because a
    /// RectangleF with zero width or height counts as empty.
    /// </summary>
    RectangleF bounds = RectangleF.Empty;
    /// <summary>
    /// Negative sentinel: UpdateChildTops returns at once until MeasureLineHeights records the
    /// index of the child with the largest ascent.
    /// </summary>
    int metricsIndex = int.MinValue;
    /// <summary>
    /// Starts with ascent 0, so the first run or symbol with a positive ascent becomes the
    /// reference metrics.
    /// </summary>
    TextMetrics currentMetrics = default(TextMetrics);
    /// <summary>
    /// Holds float.MinValue until UpdateChildTops computes a baseline and copies it to every child.
    /// </summary>
    float top = float.MinValue;
    float contentWidth = float.MinValue;

    public LayoutLine(DocumentElement owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Places the line at location with zero size; the rectangle still counts as empty until a
    /// width and height are set.
    /// </summary>
    public LayoutLine(DocumentElement owner, PointF location)
    {
        this.owner = owner;
        bounds = new RectangleF(location, new SizeF());
    }

    /// <summary>
    /// Only non-empty collections are cleared and dropped; the child lines themselves are detached
    /// but are not disposed here.
    /// </summary>
    public void Dispose()
    {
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
    /// Draws this line and its subtree, picking for each child whether to draw it directly, rotated
    /// or inside a clip rectangle. Children are handled in order and each branch ends with
    /// continue, so the first matching case is the only one applied.
    /// </summary>
    public void Draw(IShapeVisitor visitor)
    {
        // A break-before line draws nothing; it only keeps the current clip when its owner is an
        // inline-wrapped text box.
        if (IsBreakBefore)
        {
            Table ownerTable = owner as Table;
            if (ownerTable != null && ownerTable.IsTextBox)
            {
                TextBox textBox = ownerTable.TextBox as TextBox;
                if (textBox.ShapeInfo != null && textBox.ShapeInfo.WrappingStyle == TextWrappingStyle.Inline)
                    savedClip = visitor.Graphics.ClipBounds;
            }
            return;
        }

        // BeginDraw and the EndDraw call at the end bracket all child drawing for this owner.
        owner.BeginDraw(visitor, this);
        // A section line whose bookmark name matches a fixed value is handed to the visitor as a
        // bookmark line before its children are drawn.
        if (owner is Section && BookmarkName == BookmarkStart.b("", 16))
            visitor.AddBookmarkLine(this);

        // The count is read once, so the loop covers the children present when drawing starts.
        for (int i = 0, count = EnsureChildren.Count; i < count; i++)
        {
            LayoutLine child = EnsureChildren[i];
            if (child == null)
                continue;

            // When the first child of a range is a table whose first row holds cells, each of
            // those cell lines is marked as laid out before the table draws.
            if (owner is ElementRange && i == 0 && child.Owner is Table
                && child.EnsureChildren.Count > 0
                && child.EnsureChildren[0].Owner is TableRow
                && child.EnsureChildren[0].EnsureChildren.Count > 0
                && child.EnsureChildren[0].EnsureChildren[0].Owner is TableCell)
            {
                foreach (LayoutLine cellLine in child.EnsureChildren[0].EnsureChildren)
                {
                    if (cellLine.Owner is TableCell)
                        cellLine.IsLaidOut = true;
                }
            }

            // Tables draw directly unless their text-box format gives a non-zero rotation.
            if (child.Owner is Table)
            {
                Table table = child.Owner as Table;
                float rotation = 0f;
                if (table.TextBoxFormat != null && table.TextBoxFormat.Rotation != 0f)
                    rotation = table.TextBoxFormat.Rotation;
                if (rotation == 0f)
                {
                    child.Draw(visitor);
                    continue;
                }

                // Saving the state lets Restore undo both the translation to the child's centre
                // and the rotation after the child draws.
                GraphicsState state = visitor.Graphics.Save();
                RectangleF childBounds = child.Bounds;
                visitor.Graphics.TranslateTransform(childBounds.X + childBounds.Width / 2f, childBounds.Y + childBounds.Height / 2f);
                visitor.Graphics.RotateTransform(rotation);
                // A WPF drawing context, when present, receives the same translate-and-rotate
                // group, and it is popped after the child draws.
                if (visitor.DrawingContext != null)
                {
                    System.Windows.Media.TransformGroup transformGroup = new System.Windows.Media.TransformGroup();
                    transformGroup.Children.Add(new System.Windows.Media.TranslateTransform(childBounds.X + childBounds.Width / 2f, childBounds.Y + childBounds.Height / 2f));
                    transformGroup.Children.Add(new System.Windows.Media.RotateTransform(rotation));
                    visitor.DrawingContext.PushTransform(transformGroup);
                    visitor.DrawingContext.DrawRectangle(null, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 1d), new System.Windows.Rect(0d, 0d, childBounds.Width, childBounds.Height));
                    visitor.DrawingContext.DrawLine(new System.Windows.Media.Pen(System.Windows.Media.Brushes.GreenYellow, 1d), new System.Windows.Point(0d, 0d), new System.Windows.Point(100d, 100d));
                }
                // Offset subtracts the child's own top-left from its whole subtree so it draws
                // relative to the moved origin; the bounds stay shifted after drawing.
                child.Offset(childBounds.Location);
                child.Draw(visitor);
                visitor.Graphics.Restore(state);
                if (visitor.DrawingContext != null)
                    visitor.DrawingContext.Pop();
                continue;
            }

            // Rows of a frame table need a clip only when the frame has an exact height smaller
            // than the row, or when the row begins at or past the table's right or bottom edge,
            // where the clip is moved back to the table's left or top.
            if (child.Owner is TableRow && (child.Owner as TableRow).OwnerTable.IsFrame && !Bounds.IsEmpty)
            {
                RectangleF clip = child.Bounds;
                Table frameTable = (child.Owner as TableRow).OwnerTable;
                bool clipped = false;
                if (frameTable.FrameFormat.FrameHeightRule == FrameSizeRule.Exact && frameTable.FrameFormat.FrameHeightEx < clip.Height)
                {
                    clip.Height = frameTable.FrameFormat.FrameHeightEx;
                    clipped = true;
                }
                if (clip.X >= frameTable.TableBounds.Right)
                {
                    clipped = true;
                    clip.X = frameTable.TableBounds.X;
                }
                if (clip.Y >= frameTable.TableBounds.Bottom)
                {
                    clipped = true;
                    clip.Y = frameTable.TableBounds.Y;
                }
                if (!clipped)
                {
                    child.Draw(visitor);
                    continue;
                }
                // Left and top padding move the clip origin, but only right and bottom padding
                // shrink its size; for example x 10, width 100 with left 2 and right 3 gives x 12,
                // width 97.
                BoxFormat box = (BoxFormat)owner.LayoutFormat;
                clip = new RectangleF((float)(clip.X + box.Padding.Left), (float)(clip.Y + box.Padding.Top), (float)(clip.Width - box.Padding.Right), (float)(clip.Height - box.Padding.Bottom));
                DrawClipped(visitor, child, clip);
                continue;
            }

            // A cell child under a cell-owned line is clipped to this line's bounds, except in
            // tables flagged as SDT tables.
            TableCell ownerCell = owner as TableCell;
            if (ownerCell != null && child.Owner is TableCell && ownerCell.OwnerRow != null
                && !Bounds.IsEmpty && !ownerCell.OwnerRow.OwnerTable.IsSDTTable)
            {
                RectangleF clip = Bounds;
                // In an exact-height row the clip is cut to the absolute row height, unless the
                // child cell starts a vertical merge and spans lower rows; bounds 30 high in a row
                // of exactly 20 give a clip 20 high.
                if (ownerCell.OwnerRow.HeightType == TableRowHeightType.Exactly)
                {
                    float rowHeight = Math.Abs(ownerCell.OwnerRow.Height);
                    if (clip.Height > rowHeight && rowHeight != 0f
                        && (child.Owner as TableCell).CellFormat.VerticalMerge != CellMerge.Start)
                        clip = new RectangleF(clip.X, clip.Y, clip.Width, rowHeight);
                }
                BoxFormat box = (BoxFormat)owner.LayoutFormat;
                // Padding is trimmed only for text-box tables and only when the clip stays
                // positive after subtracting both sides.
                if (ownerCell.OwnerRow.OwnerTable.TextBoxFormat != null && box.Padding != null
                    && clip.Width - (box.Padding.Right + box.Padding.Left) > 0d
                    && clip.Height - (box.Padding.Top + box.Padding.Bottom) > 0d)
                    clip = new RectangleF(clip.X, clip.Y, (float)(clip.Width - box.Padding.Right), (float)(clip.Height - box.Padding.Bottom));
                DrawClipped(visitor, child, clip);
                continue;
            }

            // Frame paragraphs outside cells whose children are not paragraphs get a clip as wide
            // as the larger of this child and the next line.
            if (child.EnsureChildren.Count > 0 && !(child.EnsureChildren[0].Owner is Paragraph))
            {
                Paragraph framePara = child.Owner as Paragraph;
                if (framePara == null && child.Owner is ElementRange)
                    framePara = (child.Owner as ElementRange).Source as Paragraph;
                if (framePara != null && framePara.Format.IsFrame && !framePara.IsInCell)
                {
                    // Grows the child to the sum of its children's widths first, so the clip
                    // cannot be narrower than the content.
                    child.ExpandToChildWidths();
                    RectangleF clip;
                    if (child.Next != null)
                        clip = new RectangleF(child.Bounds.Location, new SizeF(Math.Max(child.Next.Bounds.Width, child.Bounds.Width), child.Bounds.Height));
                    else
                        clip = child.Bounds;
                    BoxFormat box = (BoxFormat)owner.LayoutFormat;
                    clip = new RectangleF((float)(clip.X + box.Padding.Left), (float)(clip.Y + box.Padding.Top), (float)(clip.Width - box.Padding.Right), (float)(clip.Height - box.Padding.Bottom));
                    DrawClipped(visitor, child, clip);
                    continue;
                }
            }

            // Clipping to the line height is used only when the paragraph, or the paragraph behind
            // a range, has exact line spacing and the child holds leaf content.
            Paragraph spacingPara = child.Owner as Paragraph;
            bool exactSpacing;
            if (spacingPara != null)
            {
                exactSpacing = child.EnsureChildren.Count > 0 && !(child.EnsureChildren[0].Owner is Paragraph)
                    && spacingPara.Format.LineSpacingRule == LineSpacingRule.Exactly;
            }
            else if (child.Owner is ElementRange)
            {
                spacingPara = (child.Owner as ElementRange).Source as Paragraph;
                exactSpacing = child.EnsureChildren.Count > 0 && !(child.EnsureChildren[0].Owner is ElementRange)
                    && spacingPara != null && spacingPara.Format.LineSpacingRule == LineSpacingRule.Exactly;
            }
            else
                exactSpacing = false;

            if (!exactSpacing)
            {
                child.Draw(visitor);
                continue;
            }

            child.ExpandToChildWidths();
            RectangleF lineClip;
            if (child.Next != null)
                lineClip = new RectangleF(child.Bounds.Location, new SizeF(Math.Max(child.Next.Bounds.Width, child.Bounds.Width), child.Bounds.Height));
            else
                lineClip = child.Bounds;

            float lineSpacing = Math.Abs(spacingPara.Format.LineSpacing);
            float afterSpacing = spacingPara.Format.AfterSpacing;
            float beforeSpacing = spacingPara.Format.BeforeSpacing;
            float clipHeight;
            // SkipLayout moves the clip up by the space before and adds it; KeepTogether adds the
            // space after; with line spacing 12, before 6, after 4 and both set, the clip moves up
            // 6 and is 22 high.
            if (child.SkipLayout && child.KeepTogether)
            {
                lineClip.Y = lineClip.Y - beforeSpacing;
                clipHeight = lineSpacing + beforeSpacing + afterSpacing;
            }
            else if (!child.SkipLayout && child.KeepTogether)
                clipHeight = lineSpacing + afterSpacing;
            else if (child.SkipLayout)
            {
                lineClip.Y = lineClip.Y - beforeSpacing;
                clipHeight = lineSpacing + beforeSpacing;
            }
            else
                clipHeight = lineSpacing;

            lineClip = new RectangleF(lineClip.X, lineClip.Y, lineClip.Width, clipHeight);
            Paragraph childPara = child.Owner as Paragraph;
            // In a right-to-left cell the clip's width and height are swapped before drawing.
            if (childPara != null && childPara.IsInCell
                && (childPara.Owner as TableCell).CellFormat.TextDirection == TextDirection.RightToLeft)
                lineClip = new RectangleF(lineClip.Location, new SizeF(lineClip.Height, lineClip.Width));
            DrawClipped(visitor, child, lineClip);
        }

        owner.EndDraw(visitor, this);
    }

    /// <summary>
    /// Intersects the current clip with the rectangle for one subtree, mirrors it on the WPF
    /// context, then restores both afterwards.
    /// </summary>
    private static void DrawClipped(IShapeVisitor visitor, LayoutLine line, RectangleF clip)
    {
        GraphicsState state = visitor.Graphics.Save();
        visitor.Graphics.SetClip(clip, CombineMode.Intersect);
        if (visitor.DrawingContext != null)
        {
            // The region object is disposed once its geometry has been pushed.
            using (ClipRegion region = new ClipRegion())
            {
                visitor.DrawingContext.PushClip(region.CreateGeometry(clip));
            }
        }
        line.Draw(visitor);
        visitor.Graphics.ResetClip();
        visitor.Graphics.Restore(state);
        if (visitor.DrawingContext != null)
            visitor.DrawingContext.Pop();
    }

    /// <summary>
    /// Sets the following line and carries a break-after flag forward: if this line breaks after
    /// and the next does not, the next is marked too; a false flag is never copied.
    /// </summary>
    public void LinkTo(LayoutLine line)
    {
        next = line;
        if (next == null || next.IsBreakAfter)
            return;
        if (IsBreakAfter)
            next.IsBreakAfter = IsBreakAfter;
    }

    /// <summary>
    /// Moves this line and its children by the offsets, also moving frame paragraphs except those
    /// with vertical position 2.
    /// </summary>
    public void Arrange(double offsetX, double offsetY, bool moveAnchored)
    {
        ArrangeChildren(offsetX, offsetY, moveAnchored, false);
    }

    /// <summary>
    /// Adds the offsets to this line's position, then recurses into children, except those that
    /// keep their own position.
    /// </summary>
    public void ArrangeChildren(double offsetX, double offsetY, bool moveAnchored, bool skipFrames)
    {
        bounds = new RectangleF(new PointF((float)(bounds.X + offsetX), (float)(bounds.Y + offsetY)), bounds.Size);
        for (int i = 0; i < EnsureChildren.Count; i++)
        {
            // A cell owner outside a text box gets its content top set to this line's new Y; it
            // happens inside the loop, so only when there are children.
            TableCell ownerCell = owner as TableCell;
            if (ownerCell != null && !ownerCell.OwnerRow.OwnerTable.IsTextBox)
                (owner.LayoutFormat as CellLayoutFormat).ContentTop = bounds.Y;

            LayoutLine child = EnsureChildren[i];
            if (child == null)
                continue;

            Table table = child.Owner as Table;
            // Absolutely placed tables move only when anchored to a paragraph and moveAnchored is
            // true; inline-wrapped text boxes take both offsets, others only the vertical one.
            if (table != null && ((PositionedFormat)table).Placement.UseAbsolutePosition)
            {
                if (table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph && moveAnchored)
                {
                    if (table.IsTextBox && (table.TextBox as TextBox).ShapeInfo != null
                        && (table.TextBox as TextBox).ShapeInfo.WrappingStyle == TextWrappingStyle.Inline)
                        child.Arrange(offsetX, offsetY, moveAnchored);
                    else
                        child.Arrange(0d, offsetY, moveAnchored);
                }
                continue;
            }

            DocPicture picture = child.Owner as DocPicture;
            // Floating pictures move only vertically and only when anchored to the paragraph, the
            // line or the bottom margin area.
            if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                if ((picture.VerticalOrigin == VerticalOrigin.Paragraph
                    || picture.VerticalOrigin == VerticalOrigin.Line
                    || picture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && moveAnchored)
                    child.Arrange(0d, offsetY, moveAnchored);
                continue;
            }

            // With skipFrames false, frame paragraphs outside cells stay put unless their vertical
            // position is 2.
            if (!skipFrames)
            {
                Paragraph paragraph = child.Owner as Paragraph;
                if (paragraph != null && !paragraph.IsInCell && paragraph.Format.IsFrame
                    && paragraph.Format.FrameVerticalPos != 2)
                    continue;
            }

            child.ArrangeChildren(offsetX, offsetY, moveAnchored, skipFrames);
        }
        // Runs after the children move so the shared baseline follows them.
        UpdateChildTops();
    }

    /// <summary>
    /// Shifts the subtree so that origin becomes (0, 0): lines with children recurse, and a leaf is
    /// moved only when its bounds are not empty.
    /// </summary>
    public void Offset(PointF origin)
    {
        RectangleF current = Bounds;
        if (!current.IsEmpty)
            Bounds = new RectangleF(Bounds.X - origin.X, Bounds.Y - origin.Y, Bounds.Width, Bounds.Height);

        for (int i = 0; i < EnsureChildren.Count; i++)
        {
            if (EnsureChildren[i].EnsureChildren.Count > 0)
            {
                EnsureChildren[i].Offset(origin);
            }
            else if (!EnsureChildren[i].Bounds.IsEmpty)
            {
                RectangleF childBounds = EnsureChildren[i].Bounds;
                EnsureChildren[i].Bounds = new RectangleF(childBounds.X - origin.X, childBounds.Y - origin.Y, childBounds.Width, childBounds.Height);
            }
        }
        UpdateChildTops();
    }

    /// <summary>
    /// Limits this line and its children to a width or a height: a zero availableHeight selects
    /// width mode, otherwise a zero availableWidth selects height mode.
    /// </summary>
    public void ArrangeLine(float width, float height, float availableWidth, float availableHeight)
    {
        if (bounds.Width > width && availableHeight == 0f)
            bounds = new RectangleF(bounds.X, bounds.Y, width, bounds.Height);
        else if (bounds.Height > availableHeight && availableWidth == 0f)
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);

        for (int i = 0; i < EnsureChildren.Count; i++)
        {
            LayoutLine child = EnsureChildren[i];
            // Sums the widths of earlier siblings that are flow-affecting paragraph items, so a
            // cell child only gets the width left to its right.
            float precedingWidth = 0f;
            for (int j = i - 1; j >= 0; j--)
            {
                LayoutLine previous = EnsureChildren[j];
                if (previous != null && AffectsTextFlow(previous) && previous.Owner is ParagraphBase)
                    precedingWidth += previous.Bounds.Width;
            }

            if (child == null || !AffectsTextFlow(child))
                continue;

            // Walks owners upward until a cell or table is reached, or none is left.
            DocumentObject container = child.Owner as DocumentObject;
            while (!(container is TableCell) && container != null && !(container is Table))
                container = container.Owner;

            if (container is TableCell && !(child.Owner is TableCell))
            {
                BoxFormat cellFormat = (BoxFormat)((DocumentElement)(container as TableCell)).LayoutFormat;
                // Example in width mode: available 200, left margin 5, left padding 3, preceding
                // 50 gives a width of 142; the new width or height is also passed to later
                // siblings.
                if (availableHeight == 0f)
                    width = availableWidth - (float)(cellFormat.Margins.Left + cellFormat.Padding.Left) - precedingWidth;
                else
                    height = availableHeight - (float)(cellFormat.Margins.Top + cellFormat.Padding.Top);
            }

            // A width pushed below zero by wide preceding items is clamped to 0.
            if (width < 0f)
                width = 0f;
            child.ArrangeLine(width, height, availableWidth, availableHeight);
        }
    }

    /// <summary>
    /// Sets the width to exactly the sum of the children's widths, shrinking it if needed, unlike
    /// ExpandToChildWidths.
    /// </summary>
    public void SumChildWidths()
    {
        float lineWidth = 0;
        for (int i = 0, count = EnsureChildren.Count; i < count; i++)
        {
            lineWidth += EnsureChildren[i].Bounds.Width;
        }
        if (lineWidth != bounds.Width)
            bounds.Width = lineWidth;
    }

    /// <summary>
    /// Grows the width to the children's total but never narrows it; with children 30 and 40 and a
    /// width of 60 it becomes 70.
    /// </summary>
    private void ExpandToChildWidths()
    {
        float lineWidth = 0;
        for (int i = 0, count = EnsureChildren.Count; i < count; i++)
        {
            lineWidth += EnsureChildren[i].Bounds.Width;
        }
        if (lineWidth > bounds.Width)
            bounds.Width = lineWidth;
    }

    /// <summary>
    /// Computes a common baseline as the reference child's Y plus the stored ascent and gives it to
    /// every child.
    /// </summary>
    private void UpdateChildTops()
    {
        if (metricsIndex < 0)
            return;
        if (metricsIndex >= EnsureChildren.Count)
            return;

        RectangleF metricsBounds = EnsureChildren[metricsIndex].Bounds;
        ContentWidth = metricsBounds.Y;
        top = EnsureChildren[metricsIndex].Bounds.Y + (float)currentMetrics.Ascent;
        foreach (LayoutLine child in EnsureChildren)
            child.Top = top;
    }

    /// <summary>
    /// Stretches this line to cover positioned, non-inline children, then caps the bottom at the
    /// page height minus the footer distance; a page 792 high with a footer distance of 36 caps the
    /// bottom at 756.
    /// </summary>
    public void ApplyFooterArea(PageSetup pageSetup)
    {
        float lastLocationY = bounds.Y;
        float maxBottom = bounds.Bottom;
        BlockGroup positioned = new BlockGroup();
        for (int i = 0, count = EnsureChildren.Count; i < count; i++)
        {
            LayoutLine line = EnsureChildren[i];
            if (!line.Owner.LayoutFormat.HasPosition || line.Owner.LayoutFormat.IsInline)
                continue;
            lastLocationY = Math.Min(line.Bounds.Y, lastLocationY);
            maxBottom = Math.Max(line.Bounds.Bottom, maxBottom);
            positioned.Append(line);
        }

        if (maxBottom > pageSetup.PageSize.Height - pageSetup.FooterDistance)
            maxBottom = pageSetup.PageSize.Height - pageSetup.FooterDistance;
        bounds.Y = lastLocationY;
        if (bounds.Bottom != maxBottom)
            bounds.Height = maxBottom - lastLocationY;
    }

    /// <summary>
    /// Sets the height from the bottoms of positioned non-inline children and of inline frame
    /// paragraphs with vertical position 2; other children are ignored.
    /// </summary>
    public void ComputeHeight()
    {
        float lastLocationY = bounds.Y;
        float lastLocationBottom = 0f;
        for (int i = 0, count = EnsureChildren.Count; i < count; i++)
        {
            LayoutLine line = EnsureChildren[i];
            Paragraph paragraph;
            if (line.Owner is Paragraph)
                paragraph = line.Owner as Paragraph;
            else if (line.Owner is ElementRange && (line.Owner as ElementRange).Source is Paragraph)
                paragraph = (line.Owner as ElementRange).Source as Paragraph;
            else
                paragraph = null;

            bool include;
            if (line.Owner.LayoutFormat.HasPosition && !line.Owner.LayoutFormat.IsInline)
                include = true;
            else
                include = line.Owner.LayoutFormat.IsInline && paragraph != null
                    && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos == 2;
            if (!include)
                continue;

            if (line.Bounds.Y >= bounds.Y)
                lastLocationY = Math.Min(line.Bounds.Y, lastLocationY);
            lastLocationBottom = Math.Max(line.Bounds.Bottom, lastLocationBottom);
        }
        if (bounds.Bottom != lastLocationBottom)
            bounds.Height = lastLocationBottom - lastLocationY;
    }

    /// <summary>
    /// Stretches the line over positioned non-inline children and pushes its bottom down to at
    /// least the header distance; a negative result height is stored as 0.
    /// </summary>
    public void ApplyHeaderArea(PageSetup pageSetup)
    {
        float lastLocationY = bounds.Y;
        float maxBottom = bounds.Bottom;
        BlockGroup inlineLines = new BlockGroup();
        for (int i = 0, count = EnsureChildren.Count; i < count; i++)
        {
            LayoutLine line = EnsureChildren[i];
            if (line.Owner.LayoutFormat.HasPosition && !line.Owner.LayoutFormat.IsInline)
            {
                lastLocationY = Math.Min(line.Bounds.Y, lastLocationY);
                maxBottom = Math.Max(line.Bounds.Bottom, maxBottom);
            }
            else if (line.Owner.LayoutFormat.IsInline)
            {
                inlineLines.Append(line);
            }
        }

        if (maxBottom <= pageSetup.HeaderDistance)
            maxBottom = pageSetup.HeaderDistance;
        bounds.Y = lastLocationY;
        if (bounds.Bottom != maxBottom)
            bounds.Height = maxBottom - lastLocationY > 0f ? maxBottom - lastLocationY : 0f;
    }

    /// <summary>
    /// Pictures and text boxes placed in front of or behind text do not take up flow space; every
    /// other line does.
    /// </summary>
    private bool AffectsTextFlow(LayoutLine bodyLine)
    {
        DocPicture picture = bodyLine.Owner as DocPicture;
        if (picture != null
            && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == TextWrappingStyle.Behind))
            return false;

        Table table = bodyLine.Owner as Table;
        if (table != null && table.IsTextBox
            && (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind))
            return false;

        return true;
    }

    /// <summary>
    /// Aligns a line's items vertically: measures heights and ascents, shifts each visible child by
    /// its alignment offset minus its character position, then grows the line to its lowest child
    /// unless spacing is exact.
    /// </summary>
    public void DrawLines(IShapeVisitor visitor)
    {
        bool exactSpacing = false;
        double lineHeight, maxAscent;
        MeasureLineHeights(visitor, out lineHeight, out maxAscent);
        // Line height never exceeds the line's own bounds.
        if (lineHeight > bounds.Height)
            lineHeight = bounds.Height;

        TextMetrics metrics = CurrentMetrics;
        // Example: a measured line height of 30 with a font height of 20 gives 1.5, above 1.2, so
        // the whole 30 is used as the ascent.
        if (lineHeight / CurrentMetrics.Height > LineSpacingFactor)
            metrics.Ascent = lineHeight;

        Paragraph paragraph = null;
        if (owner is Paragraph)
            paragraph = owner as Paragraph;
        else if (owner is ElementRange)
            paragraph = (owner as ElementRange).Source as Paragraph;
        if (paragraph != null)
            exactSpacing = paragraph.Format.LineSpacingRule == LineSpacingRule.Exactly;

        for (int i = 0; i < EnsureChildren.Count; i++)
        {
            LayoutLine child = EnsureChildren[i];
            if (child == null || child.Owner.LayoutFormat.IsHidden)
                continue;

            // Segments get their run prepared before their metrics are read during the shift step.
            if (!(child.Owner is TextRunInfo))
            {
                TextSegment segment = child.Owner as TextSegment;
                if (segment != null)
                    segment.EnsureRun();
            }

            double shift = ComputeVerticalShift(paragraph, metrics, visitor, child);
            ParagraphBase item = child.Owner as ParagraphBase;
            if (item != null)
            {
                // A raised character position lowers the shift, moving the item up; itemOffset
                // keeps the position of the last item handled.
                float position = item.ParaItemCharFormat.Position;
                shift -= position;
                itemOffset = position;
            }
            child.Arrange(0d, shift, true);
        }

        // Hidden children and children without an owner do not take part in the new bottom.
        float bottom = bounds.Bottom;
        for (int i = 0; i < EnsureChildren.Count; i++)
        {
            LayoutLine child = EnsureChildren[i];
            if (child.Owner == null || child.Owner.LayoutFormat.IsHidden)
                continue;
            if (bottom < child.Bounds.Bottom)
                bottom = child.Bounds.Bottom;
        }

        if (!exactSpacing)
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bottom - bounds.Top);
        UpdateChildTops();
    }

    /// <summary>
    /// Trims trailing whitespace from the last segment, remeasures it, adds the freed width to
    /// offset and then moves the whole line right by that amount; a segment 40 wide that measures
    /// 32 after trimming adds 8.
    /// </summary>
    public void DrawAfterIndent(IShapeVisitor visitor, double offset)
    {
        if (EnsureChildren.Count > 0)
        {
            LayoutLine last = EnsureChildren[EnsureChildren.Count - 1];
            TextSegment segment = last.Owner as TextSegment;
            if (segment != null && segment.Text != null)
            {
                segment.EnsureRun();
                int length = segment.Text.Length;
                segment.Text = segment.Text.TrimEnd();
                if (length - segment.Text.Length > 0)
                {
                    SizeF size = segment.Measure(visitor);
                    offset += last.Bounds.Width - size.Width;
                    last.Bounds = new RectangleF(last.Bounds.X, last.Bounds.Y, size.Width, last.Bounds.Height);
                }
            }
        }
        Arrange(offset, 0d, true);
    }

    /// <summary>
    /// Justifies a line: widens it by extraWidth within RightLimit, trims the outer runs, counts
    /// spaces per child, and widens each text child by its share while moving later children right.
    /// </summary>
    public void DrawRuns(IShapeVisitor visitor, double extraWidth)
    {
        // Iterates over a copy of the children, but the tab stop check below indexes the live
        // group, so both lists must stay in the same order.
        List<LayoutLine> lines = new List<LayoutLine>(EnsureChildren);

        bounds.Width += (float)extraWidth;
        if (bounds.Right > RightLimit)
            bounds.Width -= bounds.Right - RightLimit;

        int[] spaceCounts = new int[lines.Count];
        int totalSpaces = 0;
        int trimmedChars = 0;
        for (int i = 0; i < spaceCounts.Length; i++)
        {
            LayoutLine line = lines[i];
            TextRunInfo run = line.Owner as TextRunInfo;
            string text = null;
            if (run != null)
            {
                text = run.Text;
                TextRange range = line.Owner as TextRange;
                if (range != null)
                {
                    // Text ranges only count their spaces from trimmed text; the first loses
                    // leading spaces and the last loses trailing ones.
                    if (i == 0)
                        text = range.Text.TrimStart();
                    else if (i == spaceCounts.Length - 1)
                        text = range.Text.TrimEnd();
                }
            }
            else
            {
                TextSegment segment = line.Owner as TextSegment;
                if (segment == null || segment.Text == null)
                {
                    spaceCounts[i] = 0;
                }
                else
                {
                    segment.EnsureRun();
                    // A single segment is trimmed at both ends, and the width freed by trimming is
                    // added to extraWidth so it is spread over the remaining spaces.
                    if (spaceCounts.Length == 1)
                    {
                        segment.Text = segment.Text.TrimStart();
                        int length = segment.Text.Length;
                        segment.Text = segment.Text.TrimEnd();
                        trimmedChars += length - segment.Text.Length;
                        if (trimmedChars > 0)
                        {
                            SizeF size = segment.Measure(visitor);
                            extraWidth += line.Bounds.Width - size.Width;
                            line.Bounds = new RectangleF(line.Bounds.X, line.Bounds.Y, size.Width, line.Bounds.Height);
                        }
                    }
                    else if (i == 0)
                    {
                        segment.Text = segment.Text.TrimStart();
                    }
                    else if (i == spaceCounts.Length - 1)
                    {
                        int length = segment.Text.Length;
                        segment.Text = segment.Text.TrimEnd();
                        trimmedChars += length - segment.Text.Length;
                        if (trimmedChars > 0)
                        {
                            SizeF size = segment.Measure(visitor);
                            extraWidth += line.Bounds.Width - size.Width;
                            line.Bounds = new RectangleF(line.Bounds.X, line.Bounds.Y, size.Width, line.Bounds.Height);
                        }
                    }
                    text = segment.DisplayText;
                }
            }

            if (text != null)
            {
                // Counts spaces by splitting on ' ': "a b c" gives three parts, so 2 spaces.
                int spaces = text.Split(' ').Length - 1;
                spaceCounts[i] = spaces;
                lines[i].ColumnIndex = spaces;
                totalSpaces += spaces;
            }
        }

        // Example: extraWidth 12 with spaces 2, 1 and 3 gives 2 per space, so children grow by 4,
        // 2 and 6 and start 0, 4 and 6 further right.
        float spacing = DistributeSpacing(totalSpaces, extraWidth, spaceCounts, 0);
        double shift = 0d;
        int remainingSpaces = totalSpaces;
        for (int i = 0; i < spaceCounts.Length; i++)
        {
            LayoutLine line = lines[i];
            line.Arrange(shift, 0d, true);
            if (!(line.Owner is TextRunInfo) && !(line.Owner is TextSegment))
                continue;

            RectangleF lineRect = line.Bounds;
            double growth = spacing * spaceCounts[i];
            // Before a tab stop a child does not grow, and the per-space amount is recomputed from
            // the remaining spaces and the width not yet used, for the children after it.
            if (i != spaceCounts.Length - 1 && EnsureChildren[i + 1].Owner != null
                && EnsureChildren[i + 1].Owner.LayoutFormat is TabStopLayout)
            {
                growth = 0d;
                remainingSpaces -= spaceCounts[i];
                spacing = DistributeSpacing(remainingSpaces, extraWidth - shift, spaceCounts, i + 1);
            }
            lineRect.Width += (float)growth;
            line.Bounds = lineRect;
            shift += growth;
        }
    }

    /// <summary>
    /// Returns how far one item must move down to line up with the line according to the
    /// paragraph's text alignment; items no taller than the line height get 0.
    /// </summary>
    private double ComputeVerticalShift(Paragraph paragraph, TextMetrics lineMetrics, IShapeVisitor visitor, LayoutLine line)
    {
        double shift = 0d;
        double height = line.Bounds.Height;
        TextMetrics metrics = default(TextMetrics);

        // Text ranges and segments take full font metrics, symbols only an ascent, and other items
        // keep zero metrics so their height is used.
        if (line.Owner is TextRange || line.Owner is TextSegment)
        {
            TextRange range = line.Owner is TextRange
                ? line.Owner as TextRange
                : (line.Owner as TextSegment).EnsureRun() as TextRange;
            metrics = visitor.GetTextMetrics(range);
        }
        else if (line.Owner is Symbol)
        {
            metrics.Ascent = visitor.GetSymbolAscent(line.Owner as Symbol);
        }

        switch (paragraph.Format.TextAlignment)
        {
            case TextAlignment.Baseline:
            case TextAlignment.Auto:
                // Baseline example: line ascent 16 and height 20, item height 12 and ascent 10
                // give a shift of 6.
                shift = lineMetrics.Height > height
                    ? lineMetrics.Ascent - (metrics.Ascent == 0d ? height : metrics.Ascent)
                    : 0d;
                // The shift is dropped when the item uses the line's font family with a different
                // line spacing and its leading is above MinimumRatio.
                if (lineMetrics.Family == metrics.Family
                    && lineMetrics.LineSpacing != metrics.LineSpacing
                    && (metrics.LineSpacing - metrics.Height) / metrics.LineSpacing > MinimumRatio)
                    shift = 0d;
                break;
            case TextAlignment.Center:
                // Only items without an ascent move: line height 20 and item height 12 give 4; for
                // an item with an ascent the expression is zero.
                shift = lineMetrics.Height > height
                    ? (lineMetrics.Height - (metrics.Ascent == 0d ? height : lineMetrics.Height)) / 2d
                    : 0d;
                break;
            case TextAlignment.Bottom:
                shift = lineMetrics.Height > height
                    ? lineMetrics.Height - (metrics.Ascent == 0d ? height : lineMetrics.Height)
                    : 0d;
                break;
        }
        return shift;
    }

    /// <summary>
    /// Divides the extra width evenly per space, or gives 0 when there are no spaces, and stores
    /// per-child indents from startIndex on.
    /// </summary>
    private float DistributeSpacing(int spaceCount, double extraWidth, int[] spaceCounts, int startIndex)
    {
        float spacing = spaceCount != 0 ? Convert.ToSingle(extraWidth) / spaceCount : 0f;
        FirstLineIndent = Convert.ToSingle(extraWidth);
        for (int i = startIndex; i < EnsureChildren.Count; i++)
        {
            if (spacing < 1f)
                EnsureChildren[i].LeftIndent = spacing * -1f;
            else
                EnsureChildren[i].LeftIndent = spacing;
            // spaceCounts is indexed by child position, so its length must match the children's
            // count.
            EnsureChildren[i].FirstLineIndent = spaceCounts[i] * spacing;
        }
        return spacing;
    }

    /// <summary>
    /// Follows the last child down to the deepest last leaf and reports whether it is a page or
    /// column break; the line needs at least one child.
    /// </summary>
    internal bool EndsWithColumnBreak()
    {
        LayoutLine line = EnsureChildren[EnsureChildren.Count - 1];
        DocumentElement element = line.Owner;
        while (line != null && line.EnsureChildren.Count > 0)
        {
            line = line.EnsureChildren[line.EnsureChildren.Count - 1];
            element = line.Owner;
        }

        Break lineBreak = element as Break;
        if (lineBreak == null)
            return false;
        return lineBreak.BreakType == BreakType.PageBreak || lineBreak.BreakType == BreakType.ColumnBreak;
    }

    /// <summary>
    /// Returns the largest LineExtent among the children, or 0 with no children.
    /// </summary>
    internal float GetMaxLineExtent()
    {
        float maxExtent = 0f;
        foreach (LayoutLine child in EnsureChildren)
            maxExtent = Math.Max(maxExtent, child.LineExtent);
        return maxExtent;
    }

    /// <summary>
    /// True only when every child's top lies strictly below this line's top (larger Y); with no
    /// children it is true.
    /// </summary>
    internal bool IsAboveBounds()
    {
        foreach (LayoutLine child in EnsureChildren)
        {
            if (child.Bounds.Top <= bounds.Top)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Finds the tallest visible child and the largest ascent, and keeps the child with the highest
    /// ascent in currentMetrics and metricsIndex for UpdateChildTops.
    /// </summary>
    private void MeasureLineHeights(IShapeVisitor visitor, out double lineHeight, out double maxAscent)
    {
        lineHeight = 0d;
        maxAscent = 0d;
        for (int i = 0; i < EnsureChildren.Count; i++)
        {
            LayoutLine child = EnsureChildren[i];
            if (child == null || child.Owner.LayoutFormat.IsHidden)
                continue;

            // With a single child its height is taken as is; otherwise the largest height wins.
            if (EnsureChildren.Count == 1 || lineHeight < child.Bounds.Height)
                lineHeight = child.Bounds.Height;

            TextRunInfo run = child.Owner as TextRunInfo;
            if (run == null)
            {
                TextSegment segment = child.Owner as TextSegment;
                if (segment != null)
                    run = segment.EnsureRun();
            }

            if (run != null)
            {
                TextMetrics metrics = run.GetMetrics(visitor);
                double ascent = metrics.Ascent;
                CheckBoxFormField checkBox = child.Owner as CheckBoxFormField;
                // Auto-sized check boxes take their ascent from a measured string height in their
                // font instead of the run metrics.
                if (checkBox != null && checkBox.SizeType == CheckBoxSizeType.Auto)
                    ascent = visitor.MeasureString(BookmarkStart.b("", 0), checkBox.CharacterFormat.Font, (StringFormat)null).Height;

                if (EnsureChildren.Count == 1 || maxAscent < ascent)
                    maxAscent = ascent;

                // currentMetrics is not reset at the start, so it only changes when a child's
                // ascent exceeds the ascent kept so far.
                if (currentMetrics.Ascent < ascent)
                {
                    currentMetrics = metrics;
                    metricsIndex = i;
                }
            }
            else if (child.Owner is Symbol)
            {
                TextMetrics symbolMetrics = visitor.GetSymbolMetrics(child.Owner as Symbol);
                if (currentMetrics.Ascent < symbolMetrics.Ascent)
                {
                    currentMetrics = symbolMetrics;
                    metricsIndex = i;
                }
            }
            else if (!(child.Owner is BookmarkEnd) && !(child.Owner is BookmarkStart) && !(child.Owner is FieldMark))
            {
                // Any other inline item that is not a bookmark or field mark sets the ascent to
                // the largest height found so far.
                maxAscent = lineHeight;
            }
        }
    }
}
