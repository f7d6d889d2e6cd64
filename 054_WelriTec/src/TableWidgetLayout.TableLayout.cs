/*
 * Places floating tables vertically and steers them around wrapped objects. PositionVertically
 * compares the table's page bounds with the column height and with the page height plus margins,
 * then shifts them down for bottom, outside or centred positioning. ResolveSectionMargins supplies
 * those margins by climbing the owner chain. AvoidWrappedObjects walks the wrap rectangles kept by
 * ColumnBalancer and narrows or moves the table rectangle, widening it with ApplyCellSpacingInset
 * before each AdjustClientRectangle call.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class TableCellLayout
{
    /// <summary>
    /// Sets the vertical position.
    /// </summary>
    private void PositionVertically()
    {
        float dx = 0.0f;
        float dy = 0.0f;
        MarginsF margins = this.GetSectionMargins();
        float pageHeight = 0.0f;
        // Without a section, pageHeight stays 0, so only the column comparison can produce a
        // shift.
        if (margins != null)
        {
            pageHeight = (this.Layouter as SectionLayouter).LastBounds().Height + margins.Top + margins.Bottom;
        }
        RectangleF clientRect = this.PageBounds.Bounds();
        // Example: column height 600, client height 500 and not page-relative gives dy = 100; a
        // page-relative table with margins 72 and 72 has pageHeight 744, giving dy = 244.
        if (clientRect.Height < (this.Layouter as SectionLayouter).LastBounds().Height
            && m_table.TableFormat.Positioning.VertRelationTo != VerticalRelation.Page)
        {
            dy = (this.Layouter as SectionLayouter).LastBounds().Height - this.PageBounds.Bounds().Height;
        }
        else if (this.PageBounds.Bounds().Height < pageHeight)
        {
            dy = pageHeight - this.PageBounds.Bounds().Height;
        }

        // Text boxes, tables inside a cell of a non-SDT table, and a zero gap all leave the bounds
        // where they are.
        if (m_table.IsTextBox)
        {
            return;
        }
        if (m_table.OwnerTextBody is TableCell)
        {
            Table ownerTable = (m_table.OwnerTextBody as TableCell).Owner.Owner as Table;
            if (ownerTable != null && !ownerTable.IsSDTTable)
            {
                return;
            }
        }
        if (dy == 0f)
        {
            return;
        }
        // Bottom and outside positions move the bounds by the full gap and center by half of it
        // (50 for a gap of 100); other positions do not move them, and dx stays 0.
        switch (m_table.TableFormat.Positioning.VertPositionAbs)
        {
            case VerticalPosition.Bottom:
            case VerticalPosition.Outside:
                this.PageBounds.Shift((double)dx, (double)dy, false);
                break;
            case VerticalPosition.Center:
                this.PageBounds.Shift((double)dx, (double)(dy / 2f), false);
                break;
        }
    }

    private MarginsF GetSectionMargins()
    {
        Section section = null;
        return this.ResolveSectionMargins(ref section);
    }

    private MarginsF ResolveSectionMargins(ref Section position)
    {
        MarginsF margins = null;
        IDocumentObject owner = m_table.Owner;
        // A table with no Owner falls back to ClonedOwner; if both are missing, null is returned
        // and position is left as it was passed in.
        if (owner == null)
        {
            owner = m_table.ClonedOwner;
        }
        if (owner == null)
        {
            return margins;
        }
        // The loop stops at a section or at the top of the chain, so the type is checked again
        // afterwards.
        while (owner.DocumentObjectType != DocumentObjectType.Section && owner.Owner != null)
        {
            owner = owner.Owner;
        }
        if (owner.DocumentObjectType == DocumentObjectType.Section)
        {
            Section section = owner as Section;
            if (section != null)
            {
                margins = section.PageSetup.Margins;
                position = owner as Section;
            }
        }
        return margins;
    }

    /// <summary>
    /// to judge vertical or horizontal overlapping then sets the x and y positions
    /// </summary>
    /// <param name="size">Size whose height is checked against the wrapped objects</param>
    /// <param name="rect">current table rect</param>
    private void AvoidWrappedObjects(SizeF size, ref RectangleF rect)
    {
        // A text box only avoids wrap rects when it wraps text around itself: overlap is not
        // allowed, it is neither behind nor in front of text, and it has no ShapeInfo.
        if (m_table.IsTextBox)
        {
            bool wrapsAround = !m_table.TextBoxFormat.AllowOverlap
                && m_table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && m_table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && (m_table.TextBox as TextBox).ShapeInfo == null;
            if (!wrapsAround)
            {
                return;
            }
        }
        if (ColumnBalancer.textWrappingRects.Count <= 0
            || (this.Layouter as SectionLayouter).IsHeaderFooter()
            || m_table.IsFrame)
        {
            return;
        }

        RectangleF columnBounds = (this.Layouter as SectionLayouter).LastBounds();
        // Wrap rects more than 16 units left or right of the column are skipped. rect is changed
        // in place, so each later wrap rect is tested against the already moved rect while
        // size.Height stays fixed.
        for (int i = 0; i < ColumnBalancer.textWrappingRects.Count; i++)
        {
            RectangleF wrapRect = ColumnBalancer.textWrappingRects[i];
            if (columnBounds.X > wrapRect.Right + 16f || columnBounds.Right < wrapRect.X - 16f)
            {
                continue;
            }

            float bottom = rect.Y + size.Height;
            // Overlap is tested by the top edge or the bottom edge falling inside the wrap rect, or
            // by the table spanning the whole wrap rect.
            bool overlaps = (rect.Y >= wrapRect.Y && rect.Y < wrapRect.Bottom)
                || (bottom >= wrapRect.Y && bottom < wrapRect.Bottom)
                || (rect.Y < wrapRect.Y && bottom >= wrapRect.Bottom);
            if (!overlaps)
            {
                continue;
            }

            // textWrappingStyles is read by the same index as textWrappingRects.
            TextWrappingStyle style = ColumnBalancer.textWrappingStyles[i];
            // Top-and-bottom wrapping drops the table below the object and keeps its bottom edge:
            // Y 100, height 300 and wrap bottom 160 give Y 160 and height 240.
            if (style == TextWrappingStyle.TopAndBottom)
            {
                rect.Height -= wrapRect.Bottom - rect.Y;
                rect.Y = wrapRect.Bottom;
                this.ApplyCellSpacingInset(ref rect);
                this.AdjustClientRectangle(rect);
                continue;
            }
            if (style == TextWrappingStyle.Inline
                || style == TextWrappingStyle.InFrontOfText
                || style == TextWrappingStyle.Behind)
            {
                continue;
            }

            // A table starting inside the object is cut to the part on its right: X 100, width 200
            // and wrap 80 to 150 give X 150, width 150. Below 16 units it takes the space from the
            // object to the client edge, and if that is also too narrow it goes below the object
            // at full content width.
            if (rect.X >= wrapRect.X && rect.X < wrapRect.Right)
            {
                rect.Width -= wrapRect.Right - rect.X;
                if (rect.Width >= 16f)
                {
                    rect.X = wrapRect.Right;
                }
                else
                {
                    rect.Width = this.LayoutGeometry.GetClientBounds().Right - wrapRect.Right;
                    if (rect.Width >= 16f)
                    {
                        rect.X = wrapRect.Right;
                    }
                    else
                    {
                        rect.Height -= wrapRect.Bottom - rect.Y;
                        rect.Y = wrapRect.Bottom;
                        rect.Width = this.LayoutGeometry.GetContentBounds().Width;
                    }
                }
                this.ApplyCellSpacingInset(ref rect);
                this.AdjustClientRectangle(rect);
                continue;
            }

            // Having failed the test above, this matches a table that starts left of the object
            // and reaches into it; such a table is moved below the object as in the top-and-bottom
            // case.
            if (rect.Right - wrapRect.Left > 0f
                && rect.Right - wrapRect.Right < rect.Width
                && (rect.Y >= wrapRect.Y || rect.Y + size.Height >= wrapRect.Y))
            {
                rect.Height -= wrapRect.Bottom - rect.Y;
                rect.Y = wrapRect.Bottom;
                this.ApplyCellSpacingInset(ref rect);
                this.AdjustClientRectangle(rect);
                continue;
            }

            if (wrapRect.X > rect.X && rect.Right > wrapRect.X)
            {
                rect.Width = wrapRect.X - rect.X;
                if (rect.Width >= 16f)
                {
                    this.ApplyCellSpacingInset(ref rect);
                    this.AdjustClientRectangle(rect);
                }
                else
                {
                    rect.Width = this.LayoutGeometry.GetClientBounds().Right - wrapRect.Right;
                    if (rect.Width < 16f)
                    {
                        rect.Height -= wrapRect.Bottom - rect.Y;
                        rect.Y = wrapRect.Bottom;
                    }
                    else
                    {
                        rect.X = wrapRect.Right;
                    }
                    this.ApplyCellSpacingInset(ref rect);
                    this.AdjustClientRectangle(rect);
                }
                continue;
            }

            // A table lying wholly to the right of the object is stretched to the right edge of
            // the client area.
            if (rect.X > wrapRect.X && rect.X > wrapRect.Right)
            {
                rect.Width = this.LayoutGeometry.GetClientBounds().Right - rect.X;
                this.ApplyCellSpacingInset(ref rect);
                this.AdjustClientRectangle(rect);
            }
            else if (rect.X > wrapRect.X && rect.X < wrapRect.Right)
            {
                rect.Width -= wrapRect.Right - rect.X;
                rect.X = wrapRect.Right;
                this.ApplyCellSpacingInset(ref rect);
                this.AdjustClientRectangle(rect);
            }
        }
    }

    private void ApplyCellSpacingInset(ref RectangleF rect)
    {
        // Widens the rect leftward by twice the cell spacing and keeps its right edge: spacing 3
        // moves X back by 6 and adds 6 to the width.
        float spacing = m_table.TableFormat.CellSpacing > 0f ? m_table.TableFormat.CellSpacing * 2f : 0f;
        rect = new RectangleF(rect.X - spacing, rect.Y, rect.Width + spacing, rect.Height);
    }
}
