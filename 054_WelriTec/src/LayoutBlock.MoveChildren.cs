/*
 * Positions, shifts and sizes a tree of layout blocks, each holding its bounds and a list of child
 * blocks. MoveChildren and Move hand off to MoveWithin, which shifts a block and then recurses
 * into its children, deciding per child whether floating pictures, absolutely placed tables and
 * frames follow the move. ApplyOffset subtracts an offset through the same tree, and LayoutContent
 * pushes width and height limits down, narrowing them inside table cells. After a move or offset,
 * PositionChildren re-derives the edges from the child at currentIndex.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutBlock : IDisposable
{
    /// <summary>
    /// Returns the smallest top among children that are not skipped and belong to a paragraph whose
    /// character position is 0, either directly or through a text segment's source item.
    /// </summary>
    internal float GetMinTop()
    {
        if (Children().Count <= 0)
        {
            // A block with no children reports its own top.
            return Bounds().Top;
        }

        // If no child qualifies, this sentinel is returned unchanged, so callers can get
        // Single.MaxValue rather than a real coordinate.
        float result = Single.MaxValue;
        foreach (LayoutBlock layoutedWidget in Children())
        {
            if ((layoutedWidget.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped())
            {
                continue;
            }

            ParagraphBase currentParagraph = null;
            if (layoutedWidget.Owner() is ParagraphBase)
            {
                currentParagraph = layoutedWidget.Owner() as ParagraphBase;
            }
            else if (layoutedWidget.Owner() is TextSegment)
            {
                currentParagraph = (layoutedWidget.Owner() as TextSegment).GetSourceItem() as ParagraphBase;
            }

            if (currentParagraph == null || currentParagraph.CharacterFormat.Position != 0f)
            {
                continue;
            }
            result = Math.Min(result, layoutedWidget.Bounds().Top);
        }

        return result;
    }
    /// <summary>
    /// A null parent is ignored and leaves the current parent in place.
    /// </summary>
    public void SetParent(LayoutBlock parentBlock)
    {
        if (parentBlock == null)
        {
            return;
        }
        parent = parentBlock;
        // Hidden state only spreads upward: a hidden child marks a visible parent hidden, but a
        // visible child never unhides its parent.
        if (parent.IsHidden)
        {
            return;
        }
        if (!IsHidden)
        {
            return;
        }
        parent.IsHidden = IsHidden;
    }
    public void SetContainer(PageLayoutCalculator calculator)
    {
        if (calculator == null)
        {
            return;
        }
        section = calculator;
    }
    /// <summary>
    /// True for pictures, and for tables that are text boxes, whose wrapping style is neither
    /// Inline nor Behind.
    /// </summary>
    private bool IsFloatingWrap(LayoutBlock block)
    {
        if (block.Owner() is DocPicture &&
            (block.Owner() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline &&
            (block.Owner() as DocPicture).TextWrappingStyle != TextWrappingStyle.Behind)
        {
            return true;
        }
        if ((block.Owner() as Table) == null || !(block.Owner() as Table).IsTextBox ||
            (block.Owner() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return false;
        }
        return (block.Owner() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;
    }
    /// <summary>
    /// Moves each child that is not skipped by the same offset; this block's own bounds stay where
    /// they are.
    /// </summary>
    public void MoveChildren(double offsetX, double offsetY, bool includeAnchored)
    {
        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock layoutedWidget = Children().ItemAt(i);
            if ((layoutedWidget.Owner().GetLayoutInfo() as LayoutInfo).IsSkipped())
            {
                continue;
            }
            layoutedWidget.Move(offsetX, offsetY, includeAnchored);
        }
    }
    /// <summary>
    /// Frames stay in place on this path because includeFrames is always false here.
    /// </summary>
    public void Move(double offsetX, double offsetY, bool includeAnchored)
    {
        MoveWithin(offsetX, offsetY, includeAnchored, false);
        return;
    }
    public void MoveWithin(double offsetX, double offsetY, bool includeAnchored, bool includeFrames)
    {
        // Bounds is shifted before the loop, so the cell content top set below already sees the
        // new Y.
        bounds = new RectangleF(new PointF((float)(bounds.X + offsetX), (float)(bounds.Y + offsetY)), bounds.Size);
        RectangleF rectangleF = LayoutBounds();
        // An empty layout rectangle is left untouched rather than being shifted away from the
        // origin.
        if (rectangleF.IsEmpty == false)
        {
            LayoutBounds(new RectangleF(new PointF((float)(LayoutBounds().X + offsetX), (float)(LayoutBounds().Y + offsetY)), LayoutBounds().Size));
        }

        for (int i = 0; i < Children().Count; i++)
        {
            // This runs once per child, and only when there is at least one child.
            if (container is TableCell && !(container as TableCell).OwnerRow.OwnerTable.IsTextBox)
            {
                (container.GetLayoutInfo() as CellBorderState).SetContentTop(bounds.Y);
            }

            LayoutBlock lW = Children().ItemAt(i);
            if (lW == null)
            {
                continue;
            }

            // Absolutely positioned tables move only when anchored to a paragraph and
            // includeAnchored is set, and are never recursed into here.
            if (lW.Owner() is Table && ((ITableModel)(lW.Owner() as Table)).Layout().UseAbsolutePosition)
            {
                Table table = lW.Owner() as Table;
                if (table.IsTextBox
                    && (table.TextBox as TextBox).ShapeInfo != null
                    && (table.TextBox as TextBox).ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline
                    && ((ITableModel)table).Layout().TablePosition.VertRelationTo == VerticalRelation.Paragraph
                    && includeAnchored)
                {
                    // An inline text box follows the move on both axes.
                    lW.Move(offsetX, offsetY, includeAnchored);
                }
                else if (((ITableModel)table).Layout().TablePosition.VertRelationTo == VerticalRelation.Paragraph && includeAnchored)
                {
                    // Any other paragraph-anchored table follows the paragraph vertically but
                    // keeps its horizontal position.
                    lW.Move(0d, offsetY, includeAnchored);
                }
                continue;
            }

            if (lW.Owner() is TableCell)
            {
                for (int j = 0; j < lW.Segments().Count; j++)
                {
                    // RectangleF is a struct, so each segment is copied, shifted and written back
                    // into the list.
                    RectangleF value = lW.Segments()[j];
                    value.X = (float)(value.X + offsetX);
                    value.Y = (float)(value.Y + offsetY);
                    lW.Segments()[j] = value;
                }
            }

            // A non-inline picture moves only vertically, and only when anchored to a paragraph,
            // line or bottom margin; otherwise it keeps its place.
            if (lW.Owner() is DocPicture && (lW.Owner() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
            {
                DocPicture picture = lW.Owner() as DocPicture;
                if ((picture.VerticalOrigin == VerticalOrigin.Paragraph
                    || picture.VerticalOrigin == VerticalOrigin.Line
                    || picture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && includeAnchored)
                {
                    lW.Move(0d, offsetY, includeAnchored);
                }
                continue;
            }

            // A frame paragraph outside a cell stays put unless includeFrames is set or its
            // FrameVerticalPos is 2.
            if (!includeFrames && lW.Owner() is Paragraph
                && !(lW.Owner() as Paragraph).IsInCell
                && (lW.Owner() as Paragraph).Format.IsFrame
                && (lW.Owner() as Paragraph).Format.FrameVerticalPos != 2)
            {
                continue;
            }

            lW.MoveWithin(offsetX, offsetY, includeAnchored, includeFrames);
        }
        // Re-derives the edges from the already moved children.
        PositionChildren();
    }
    /// <summary>
    /// Subtracts the offset, so an offset of (10, 5) moves a block at (100, 50) to (90, 45).
    /// </summary>
    public void ApplyOffset(PointF offset)
    {
        RectangleF rectangleF = Bounds();
        if (rectangleF.IsEmpty == false)
        {
            // Layout bounds are shifted only when the block's own bounds are not empty.
            Bounds(new RectangleF(Bounds().X - offset.X, Bounds().Y - offset.Y, Bounds().Width, Bounds().Height));
            RectangleF rectangleF2 = LayoutBounds();
            if (rectangleF2.IsEmpty == false)
            {
                LayoutBounds(new RectangleF(LayoutBounds().X - offset.X, LayoutBounds().Y - offset.Y, LayoutBounds().Width, LayoutBounds().Height));
            }
        }
        int i;
        for (i = 0; i < Children().Count; i++)
        {
            LayoutBlock lW = Children().ItemAt(i);
            // Blocks with children recurse, which also shifts their layout bounds and repositions
            // their own children; leaf blocks get only their bounds shifted.
            if (lW.Children().Count > 0)
            {
                lW.ApplyOffset(offset);
            }
            else
            {
                RectangleF childBounds = lW.Bounds();
                if (childBounds.IsEmpty == false)
                {
                    lW.Bounds(new RectangleF(lW.Bounds().X - offset.X, lW.Bounds().Y - offset.Y, lW.Bounds().Width, lW.Bounds().Height));
                }
            }
        }
        PositionChildren();
    }
    /// <summary>
    /// Clamps this block to width or height, then hands the limits down to each child that
    /// IsTextWrapObject accepts.
    /// </summary>
    public void LayoutContent(float width, float height, float maxWidth, float maxHeight)
    {
        // Only one dimension is clamped per call: width when maxHeight is 0, otherwise height when
        // maxWidth is 0.
        if (bounds.Width > width && maxHeight == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, width, bounds.Height);
        }
        else if (bounds.Height > height && maxWidth == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
        }

        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBlock childLW = Children().ItemAt(i);
            float currWidth = 0f;
            // Sums the widths of earlier sibling wrap objects owned by paragraphs, which are
            // subtracted from the available cell width below.
            for (int childIdx = i - 1; childIdx >= 0; childIdx--)
            {
                LayoutBlock previous = Children().ItemAt(childIdx);
                if (previous != null && IsTextWrapObject(previous) && previous.Owner() is ParagraphBase)
                {
                    currWidth = currWidth + previous.Bounds().Width;
                }
            }

            if (childLW == null || !IsTextWrapObject(childLW))
            {
                continue;
            }

            DocumentObject owner = childLW.Owner() as DocumentObject;
            // Walks up the owner chain until a cell, a table or the root is reached.
            while (!(owner is TableCell) && owner != null && !(owner is Table))
            {
                owner = owner.Owner;
            }

            // Inside a cell the limit becomes the maximum minus the cell's paddings and borders;
            // the reassigned width or height carries over to later children in this loop.
            if (owner is TableCell && !(childLW.Owner() is TableCell))
            {
                if (maxHeight != 0f)
                {
                    height = maxHeight - (float)((((LayoutElement2)(owner as TableCell)).GetLayoutInfo() as LayoutInfo).GetPaddings().GetVertical() + (((LayoutElement2)(owner as TableCell)).GetLayoutInfo() as LayoutInfo).GetBorders().GetVertical());
                }
                else
                {
                    // For example, maxWidth 200, horizontal paddings 10, borders 2 and sibling
                    // widths 50 give a width of 138.
                    width = maxWidth - (float)((((LayoutElement2)(owner as TableCell)).GetLayoutInfo() as LayoutInfo).GetPaddings().GetHorizontal() + (((LayoutElement2)(owner as TableCell)).GetLayoutInfo() as LayoutInfo).GetBorders().GetHorizontal()) - currWidth;
                }
            }

            // A negative result after subtracting sibling widths is clamped to 0 before being
            // passed on.
            if (width < 0)
            {
                width = 0;
            }
            childLW.LayoutContent(width, height, maxWidth, maxHeight);
        }
    }
    /// <summary>
    /// Sets the width to the sum of the child widths, or 0 when there are no children.
    /// </summary>
    public void RecalculateWidth()
    {
        float num = 0f;
        for (int i = 0; i < Children().Count; i++)
        {
            num += Children().ItemAt(i).Bounds().Width;
        }
        bounds.Width = num;
    }
    /// <summary>
    /// Like RecalculateWidth, but the width only ever grows.
    /// </summary>
    private void FitWidth()
    {
        float num = 0f;
        for (int i = 0; i < Children().Count; i++)
        {
            num += Children().ItemAt(i).Bounds().Width;
        }
        if (num > bounds.Width)
        {
            bounds.Width = num;
        }
    }
    private void PositionChildren()
    {
        // When currentIndex does not point at a child, the edges are left unchanged.
        if (currentIndex < 0 || currentIndex >= Children().Count)
        {
            return;
        }
        LayoutBlock current = Children().ItemAt(currentIndex);
        TopEdge(current.Bounds().Y);
        // The shared edge is the current child's Y plus the ascent from context; for example, Y
        // 100 and ascent 12 give 112, which every child then receives.
        leftEdge = Children().ItemAt(currentIndex).Bounds().Y + (float)context.GetAscent();
        foreach (LayoutBlock child in Children())
        {
            child.LeftEdge(leftEdge);
        }
    }
}
