/*
 * Geometry helpers for a tree of layout boxes: they read, shift, relocate and resize the bounds of
 * a box and its children, and sum child widths. Shifting runs recursively through ApplyOffset,
 * which first moves a box's own bounds and then its children. Floating pictures, absolutely
 * positioned tables and, in non-recursive mode, frame paragraphs outside cells are left in place
 * or moved only vertically. After each shift or relocation, UpdateVerticalOffset resets the box's
 * vertical cursor from the child at CurrentIndex.
 */
#region Using Directives

using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

#endregion

internal partial class LayoutBox3 : IDisposable
{
    #region Public Methods

    /// <summary>
    /// Returns the smallest top among non-floating children whose container is a paragraph, or a
    /// text piece based on one, with character Position 0. For example, with qualifying tops 40 and
    /// 25 it returns 25. If children exist but none qualifies, float.MaxValue is returned rather
    /// than the box's own top.
    /// </summary>
    internal float GetMinTop()
    {
        if (Children().Count > 0)
        {
            float top = float.MaxValue;
            foreach (LayoutBox3 widget in Children())
            {
                if (widget.Container().GetFormat().IsFloating())
                {
                    continue;
                }

                ParagraphBase p = null;
                if (widget.Container() is ParagraphBase)
                    p = widget.Container() as ParagraphBase;
                else if (widget.Container() is TextPiece && (widget.Container() as TextPiece).GetBaseItem() is ParagraphBase)
                    p = (widget.Container() as TextPiece).GetBaseItem() as ParagraphBase;

                if (p != null && p.CharacterFormat.Position == 0)
                {
                    top = Math.Min(top, widget.Bounds().Top);
                }
            }
            return top;
        }
        else
        {
            // A box without children uses its own top.
            return Bounds().Top;
        }
    }

    /// <summary>
    /// Set parent widget.
    /// </summary>
    public void SetParent(LayoutBox3 parent)
    {
        // A null parent is ignored and the current parent is kept.
        if (parent != null)
        {
            Parent = parent;
            // An empty child marks a non-empty parent as empty; this path never clears the
            // parent's flag.
            if (!Parent.IsEmpty() && IsEmpty())
            {
                Parent.IsEmpty(IsEmpty());
            }
        }
    }

    public void SetLayout(ElementItem item)
    {
        // A null item is ignored and the current layout is kept.
        if (item != null)
        {
            Layout = item;
        }
    }

    #endregion

    #region Child Widget

    /// <summary>
    /// Pictures count as floating unless their wrapping is Inline or Behind. Tables count only when
    /// they are text boxes whose text-box wrapping is neither Inline nor Behind. Every other
    /// container is not floating.
    /// </summary>
    private bool IsFloatingObject2(LayoutBox3 widget)
    {
        if (widget.Container() is DocPicture)
        {
            DocPicture picture = widget.Container() as DocPicture;
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline
                && picture.TextWrappingStyle != TextWrappingStyle.Behind)
            {
                return true;
            }
            return false;
        }

        if (!(widget.Container() is Table))
        {
            return false;
        }

        Table table = widget.Container() as Table;
        if (!table.IsTextBox)
        {
            return false;
        }
        if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return false;
        }
        return !(table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind);
    }

    /// <summary>
    /// Only direct children that are not floating are shifted; this box's own bounds stay
    /// unchanged.
    /// </summary>
    public void MoveChildren(double dx, double dy, bool moveAnchored)
    {
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBox3 widget = Children()[i];
            if (!widget.Container().GetFormat().IsFloating())
            {
                widget.OffsetBy(dx, dy, moveAnchored);
            }
        }
    }

    public void OffsetBy(double dx, double dy, bool moveAnchored)
    {
        // Non-recursive mode makes the next level skip frame paragraphs that are outside cells.
        ApplyOffset(dx, dy, moveAnchored, false);
    }

    /// <summary>
    /// Offsets the child widget.
    /// </summary>
    public void ApplyOffset(double dx, double dy, bool moveAnchored, bool recursive)
    {
        // Only the position changes and the size is kept; for example, (10,20) with dx 5 and dy -3
        // becomes (15,17).
        bounds = new RectangleF(new PointF((float)(bounds.X + dx), (float)(bounds.Y + dy)), bounds.Size);

        for (int i = 0; i < Children().Count; i++)
        {
            // This runs once per child, using the already shifted Y, and only for cells of tables
            // that are not text boxes.
            if (Cell is TableCell && !(Cell as TableCell).OwnerRow.OwnerTable.IsTextBox)
            {
                (Cell.GetFormat() as CellFormat3).SetVerticalPosition(bounds.Y);
            }

            LayoutBox3 widget = Children()[i];
            // Null entries are skipped.
            if (widget == null)
            {
                continue;
            }

            if (widget.Container() is Table)
            {
                Table table = widget.Container() as Table;
                // Absolutely positioned tables move only when moveAnchored is set and they are
                // anchored to the paragraph. An inline text box moves on both axes; other tables
                // move only vertically. Otherwise the table stays put and does not take part in
                // the general recursion.
                if (((PositionedElement)table).GetFormat().UseAbsolutePosition)
                {
                    if (table.IsTextBox
                        && (table.TextBox as TextBox).ShapeInfo != null
                        && (table.TextBox as TextBox).ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline
                        && table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph
                        && moveAnchored)
                    {
                        widget.OffsetBy(dx, dy, moveAnchored);
                    }
                    else if (table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph && moveAnchored)
                    {
                        widget.OffsetBy(0d, dy, moveAnchored);
                    }
                    continue;
                }
            }

            if (widget.Container() is TableCell)
            {
                // RectangleF is a struct, so each line rectangle is changed as a copy and then
                // written back by index.
                for (int j = 0; j < widget.LineBounds().Count; j++)
                {
                    RectangleF line = widget.LineBounds()[j];
                    line.X = (float)(line.X + dx);
                    line.Y = (float)(line.Y + dy);
                    widget.LineBounds()[j] = line;
                }
            }

            if (widget.Container() is DocPicture)
            {
                DocPicture picture = widget.Container() as DocPicture;
                // Non-inline pictures anchored to the paragraph, the line or the bottom margin
                // area follow only dy. Other non-inline pictures keep their position.
                if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    if (picture.VerticalOrigin == VerticalOrigin.Paragraph
                        || picture.VerticalOrigin == VerticalOrigin.Line
                        || picture.VerticalOrigin == VerticalOrigin.BottomMarginArea)
                    {
                        if (moveAnchored)
                        {
                            widget.OffsetBy(0d, dy, moveAnchored);
                        }
                    }
                    continue;
                }
            }

            if (!recursive && widget.Container() is Paragraph)
            {
                Paragraph paragraph = widget.Container() as Paragraph;
                // Frame paragraphs outside cells keep their position unless FrameVerticalPos is 2.
                if (!paragraph.IsInCell && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos != 2)
                {
                    continue;
                }
            }

            // The recursive flag is passed down unchanged to each level.
            widget.ApplyOffset(dx, dy, moveAnchored, recursive);
        }

        // The cursor is refreshed only after every child has moved.
        UpdateVerticalOffset();
    }

    public void RelocateChildren(PointF origin)
    {
        // Empty bounds stay empty. Other bounds become relative to the origin: with origin
        // (100,50), a rectangle at (120,80) moves to (20,30).
        if (!Bounds().IsEmpty)
        {
            RectangleF rect = Bounds();
            Bounds(new RectangleF(rect.X - origin.X, rect.Y - origin.Y, rect.Width, rect.Height));
        }

        for (int i = 0; i < Children().Count; i++)
        {
            // Boxes with children recurse, which also shifts their own bounds; leaf boxes are
            // shifted here.
            if (Children()[i].Children().Count > 0)
            {
                Children()[i].RelocateChildren(origin);
            }
            else if (!Children()[i].Bounds().IsEmpty)
            {
                LayoutBox3 widget = Children()[i];
                RectangleF rect = widget.Bounds();
                widget.Bounds(new RectangleF(rect.X - origin.X, rect.Y - origin.Y, rect.Width, rect.Height));
            }
        }

        UpdateVerticalOffset();
    }

    /// <summary>
    /// Shrinks the width only when availableHeight is 0; otherwise it shrinks the height only when
    /// availableWidth is 0. The box never grows here. Each floating child is then resized against
    /// limits that may be narrowed by its enclosing cell.
    /// </summary>
    public void ResizeToFit(float width, float height, float availableWidth, float availableHeight)
    {
        if (bounds.Width > width && availableHeight == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, width, bounds.Height);
        }
        else if (bounds.Height > height && availableWidth == 0f)
        {
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
        }

        for (int i = 0; i < Children().Count; i++)
        {
            LayoutBox3 widget = Children()[i];
            float leading = 0f;
            // Adds up the widths of earlier floating siblings whose container is a paragraph-based
            // item; this sum is taken off the available width in a cell.
            for (int j = i - 1; j >= 0; j--)
            {
                LayoutBox3 previous = Children()[j];
                if (previous == null || !IsFloatingObject(previous))
                {
                    continue;
                }
                if (previous.Container() is ParagraphBase)
                {
                    leading += previous.Bounds().Width;
                }
            }

            if (widget == null || !IsFloatingObject(widget))
            {
                continue;
            }

            DocumentObject owner = widget.Container() as DocumentObject;
            // Walks the owner chain up to the nearest cell or table, or stops at null.
            while (!(owner is TableCell) && owner != null && !(owner is Table))
            {
                owner = owner.Owner;
            }

            // For a widget inside a cell, the limit becomes the available size minus the cell's
            // paddings and borders, and for width also minus leading. For example, 200 - (10 + 2)
            // - 30 = 158. The overwritten width or height carries over to later children.
            if (owner is TableCell && !(widget.Container() is TableCell))
            {
                LayoutItem cell = (LayoutItem)(owner as TableCell);
                if (availableHeight != 0f)
                {
                    height = availableHeight - (float)(cell.GetFormat().GetPaddings().GetVertical() + cell.GetFormat().GetBorders().GetVertical());
                }
                else
                {
                    width = availableWidth - (float)(cell.GetFormat().GetPaddings().GetHorizontal() + cell.GetFormat().GetBorders().GetHorizontal()) - leading;
                }
            }

            // A negative width is clamped to 0.
            if (width < 0f)
            {
                width = 0f;
            }

            widget.ResizeToFit(width, height, availableWidth, availableHeight);
        }
    }

    /// <summary>
    /// Sets the width to the sum of the child widths, so it can shrink as well as grow.
    /// </summary>
    public void FitWidthToChildren()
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

    private void EnsureWidthFits()
    {
        float width = 0f;
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            width += Children()[i].Bounds().Width;
        }
        // Unlike FitWidthToChildren, this only widens the box.
        if (width > bounds.Width)
        {
            bounds.Width = width;
        }
    }

    #endregion

    private void UpdateVerticalOffset()
    {
        // An out-of-range CurrentIndex leaves the cursor state unchanged.
        if (CurrentIndex < 0 || CurrentIndex >= Children().Count)
        {
            return;
        }

        PreviousMax(Children()[CurrentIndex].Bounds().Y);
        // The cursor is the current child's Y plus the start margin, and it is pushed to every
        // child through LastMaxX.
        ctx = Children()[CurrentIndex].Bounds().Y + (float)Spacing.GetStartMargin();
        foreach (LayoutBox3 widget in Children())
        {
            widget.LastMaxX(ctx);
        }
    }
}
