/*
 * Computes the floating position rectangle for a table or text box and writes it back through the
 * ref bounds argument. Text boxes placed in a shape take the shape's coordinates and return early.
 * Otherwise the vertical offset is applied by VertRelationTo, unless ril is set, and then the
 * horizontal offset by HorizRelationTo and HorizPositionAbs. Final passes adjust the height: it
 * grows when the box moved up, it is clipped when the top is negative and the object wraps, and it
 * stretches to the page content height for some page-anchored tables. OffsetFromAnchor, AlignRight
 * and GetPositiveFirstLineIndent hold the horizontal arithmetic that more than one branch shares.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// On entry, bounds is the available area. On exit, its X and Y are the placed position, and
    /// its Height may be adjusted to match the vertical shift.
    /// </summary>
    private void LayoutTextBox(Table table, MarginsF margins, ref RectangleF bounds)
    {
        // Shape-hosted text boxes skip all the relation logic below, so none of the later height
        // or clamping passes run for them.
        if (table.IsTextBox && table.TextBoxFormat.IsInShape)
        {
            // Inside a group shape, the text box's own horizontal and vertical positions are
            // offsets from the group's start point, so both are added.
            if (table.TextBoxFormat.IsInGroupShape)
            {
                bounds = new RectangleF(table.TextBoxFormat.StartPoint.X + table.TextBoxFormat.HorizontalPosition, table.TextBoxFormat.StartPoint.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                return;
            }
            bounds = new RectangleF(table.TextBoxFormat.StartPoint.X, table.TextBoxFormat.StartPoint.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
            // This changes the shared TablePosition returned by rja(), so anything reading it
            // afterwards sees a paragraph-relative anchor. Only the non-group path does this.
            rja().TablePosition.VertRelationTo = VerticalRelation.Paragraph;
            return;
        }

        // The Y value before any vertical shift is kept, so that a later pass can give back the
        // height lost when the box moves upward.
        float originalY = bounds.Y;
        RowFormat.TablePositioning position = rja().TablePosition;

        if (!ril)
        {
            switch (position.VertRelationTo)
            {
                case VerticalRelation.Margin:
                    if (position.VertPositionAbs != VerticalPosition.None)
                    {
                        // When an absolute vertical position is set, Y is not changed in this
                        // case. The same holds for the Page case.
                        break;
                    }
                    // For a table nested in a non-SDT cell, the offset is measured from the margin
                    // top but clamped so it never rises above it. For example, with Y=100, Top=72
                    // and offset -10, y=18 is below 28, so Y becomes 28.
                    if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
                    {
                        float y = bounds.Y - margins.Top + position.VertPositionEx;
                        if (y < bounds.Y - margins.Top)
                        {
                            bounds.Y = bounds.Y - margins.Top;
                        }
                        else
                        {
                            bounds.Y = y;
                        }
                    }
                    else if (table.Owner is TableCell)
                    {
                        bounds.Y += position.VertPositionEx;
                    }
                    else if (table.IsTextBox && table.IsTextBoxInTable && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                    {
                        bounds.Y = bounds.Y - margins.Top + position.VertPositionEx;
                    }
                    else if ((oxx as LayoutPage).IsHeaderFooter2() || !table.IsTextBox)
                    {
                        bounds.Y = margins.Top + position.VertPositionEx;
                    }
                    else
                    {
                        // For other text boxes, the top is whichever is lower: the margin top or
                        // the value from ljl().
                        float top = Math.Max(oyg().eiz().ljl(), margins.Top);
                        bounds.Y = top + position.VertPositionEx;
                    }
                    break;
                case VerticalRelation.Page:
                    if (position.VertPositionAbs != VerticalPosition.None)
                    {
                        break;
                    }
                    // A nested table inside a non-SDT cell is shifted relative to the margin top
                    // without clamping, unlike the Margin case.
                    if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
                    {
                        bounds.Y = bounds.Y - margins.Top + position.VertPositionEx;
                    }
                    else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                    {
                        // Text boxes allowed in a cell measure from the top of the enclosing
                        // table's bounds rather than from the current Y.
                        RectangleF tableBounds = (table.Owner.Owner.Owner.Owner as Table).TableBounds;
                        bounds.Y = tableBounds.Y - margins.Top + position.VertPositionEx;
                    }
                    else
                    {
                        // Otherwise, the offset is an absolute distance from the page top.
                        bounds.Y = position.VertPositionEx;
                    }
                    break;
                case VerticalRelation.Paragraph:
                    if (table.IsTextBox)
                    {
                        Paragraph ownerParagraph = table.TextBoxFormat.OwnerBase.OwnerBase as Paragraph;
                        // A text box is placed from the value pde() returns on its anchor
                        // paragraph's metrics, plus the offset.
                        bounds.Y = (((DocumentElement2)ownerParagraph).__n6b86b273ff34fce19d6b804e() as BoxMetrics).pde() + position.VertPositionEx;
                    }
                    else if (table.Owner is TableCell)
                    {
                        CellBorderFormat cellFormat = (table.Owner as DocumentElement2).__n6b86b273ff34fce19d6b804e() as CellBorderFormat;
                        float cellTop = cellFormat.agyw().Y;
                        float top = bounds.Y + position.VertPositionEx;
                        // The shift is limited so the table never starts above the cell top. For
                        // example, with Y=50, offset -20 and cellTop=40, top=30, so delta becomes
                        // -10. Y ends at 40 and Height grows by 10.
                        float delta = top >= cellTop ? position.VertPositionEx : position.VertPositionEx + (cellTop - top);
                        bounds.Y += delta;
                        bounds.Height -= delta;
                    }
                    else
                    {
                        // The height shrinks by the same amount Y moves, so the bottom edge stays
                        // where it was.
                        bounds.Y += position.VertPositionEx;
                        bounds.Height -= position.VertPositionEx;
                    }
                    break;
            }
        }

        // A character origin sets X to the raw offset first, and the horizontal switch below may
        // still change it.
        if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Character)
        {
            bounds.X = position.HorizPositionEx;
        }

        switch (position.HorizRelationTo)
        {
            case HorizontalRelation.Column:
                // A non-zero explicit offset takes priority over the alignment keyword. The
                // alignment switch is reached only when the offset is zero.
                if (position.HorizPositionEx != 0f)
                {
                    if (table.IsTextBoxInTable)
                    {
                        TableCell cell = table.TextBox.OwnerParagraph.Owner as TableCell;
                        RectangleF cellBounds = (cell.hi as CellBorderFormat).agyw();
                        bounds.X = cellBounds.X + position.HorizPositionEx;
                    }
                    else if (table.IsTextBox)
                    {
                        bool useFallback = false;
                        // lie() reports the anchor paragraph's X. If the result is 0 or
                        // useFallback comes back true, the paragraph position is not used.
                        float paragraphX = oyg().eiz().lie(table.TextBox.OwnerParagraph, new PointF(bounds.X, bounds.Y), oyg(), default(PointF), ref useFallback);
                        if (paragraphX != 0f && !useFallback)
                        {
                            bounds.X = paragraphX + position.HorizPositionEx;
                        }
                        else if ((oxx as LayoutPage).IsHeaderFooter2())
                        {
                            bounds.X += position.HorizPositionEx;
                        }
                        else
                        {
                            // The final fallback measures the offset from the X of the page
                            // bounds.
                            RectangleF pageBounds = oyg().emp().__n5feceb66ffc86f38d952786c().eiw();
                            bounds.X = pageBounds.X + position.HorizPositionEx;
                        }
                    }
                    else
                    {
                        bounds.X += position.HorizPositionEx;
                    }
                    break;
                }
                switch (position.HorizPositionAbs)
                {
                    case HorizontalPosition.None:
                    case HorizontalPosition.Left:
                        if (table.IsTextBox && table.IsTextBoxInTable)
                        {
                            // Inside a table, a positive first-line indent of the anchor paragraph
                            // is subtracted so the indent does not push the box right.
                            bounds.X += position.HorizPositionEx - GetPositiveFirstLineIndent(table);
                        }
                        else
                        {
                            OffsetFromAnchor(table, margins, ref bounds, position.HorizPositionEx);
                        }
                        break;
                    case HorizontalPosition.Center:
                    {
                        // A centred table in a cell centres within bounds. Elsewhere it starts
                        // from the left margin.
                        float left = table.Owner is TableCell ? bounds.X : margins.Left;
                        if (table.PreferredTableWidth.vqc() == WidthType2.Percent)
                        {
                            // A percent width leaves the remaining width split evenly. For
                            // example, Width=400 at 50 percent gives X = left + 100.
                            bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.vqb()) / 100f / 2f;
                        }
                        else if (table.LayoutWidth != 0f)
                        {
                            // With a section available, the section's client width is used instead
                            // of bounds.Width. For example, ClientWidth 468 and LayoutWidth 300
                            // give X = left + 84.
                            Section section = rii.bzk();
                            if (section == null)
                            {
                                bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                            }
                            else
                            {
                                bounds.X = left + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                            }
                        }
                        break;
                    }
                    case HorizontalPosition.Right:
                        AlignRight(table, ref bounds);
                        break;
                }
                break;
            case HorizontalRelation.Margin:
                // In the Margin case, text boxes inside tables bypass alignment entirely and use
                // the offset minus the positive indent.
                if (table.IsTextBoxInTable)
                {
                    bounds.X += position.HorizPositionEx - GetPositiveFirstLineIndent(table);
                    break;
                }
                switch (position.HorizPositionAbs)
                {
                    case HorizontalPosition.None:
                    case HorizontalPosition.Left:
                        OffsetFromAnchor(table, margins, ref bounds, position.HorizPositionEx);
                        break;
                    case HorizontalPosition.Center:
                    {
                        float left = table.Owner is TableCell ? bounds.X : margins.Left;
                        if (table.PreferredTableWidth.vqc() == WidthType2.Percent)
                        {
                            bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.vqb()) / 100f / 2f;
                        }
                        else if (table.LayoutWidth != 0f)
                        {
                            Section section = rii.bzk();
                            // Unlike the Column case, tables in a cell centre within bounds even
                            // when a section exists.
                            if (table.IsInCell || section == null)
                            {
                                bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                            }
                            else
                            {
                                bounds.X = left + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                            }
                        }
                        break;
                    }
                    case HorizontalPosition.Right:
                        AlignRight(table, ref bounds);
                        break;
                }
                break;
            case HorizontalRelation.Page:
                // A page-relative text box with a column origin is placed from its anchor
                // paragraph's X plus the text box's own HorizontalPosition. When that X is 0, the
                // branch falls back to HorizPositionEx.
                if (table.IsTextBox && !table.IsTextBoxInTable && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Column && table.TextBox.OwnerParagraph != null)
                {
                    Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
                    float paragraphX = oyg().eiz().lie(ownerParagraph, ((DocumentElement2)ownerParagraph).__n6b86b273ff34fce19d6b804e() as BoxMetrics, bounds.Location, oyg(), table.TextBoxFormat);
                    if (paragraphX != 0f)
                    {
                        bounds.X = paragraphX + table.TextBoxFormat.HorizontalPosition;
                    }
                    else if (table.Owner is TableCell)
                    {
                        bounds.X += position.HorizPositionEx;
                    }
                    else
                    {
                        bounds.X = position.HorizPositionEx;
                    }
                    break;
                }
                switch (position.HorizPositionAbs)
                {
                    case HorizontalPosition.Center:
                    {
                        // Page centring measures from X=0 for top-level tables but from bounds.X
                        // inside a cell.
                        float left = table.Owner is TableCell ? bounds.X : 0f;
                        if (table.PreferredTableWidth.vqc() == WidthType2.Percent)
                        {
                            if (table.Owner is TableCell)
                            {
                                bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.vqb()) / 100f / 2f;
                            }
                            else
                            {
                                SizeF pageSize = table.bzk().PageSetup.PageSize;
                                // A top-level percent table is centred on the page width. For
                                // example, a 612 page width with 400 at 50 percent gives (612 -
                                // 200) / 2 = 206.
                                bounds.X = (pageSize.Width - bounds.Width * table.PreferredTableWidth.vqb() / 100f) / 2f;
                            }
                        }
                        else if (table.LayoutWidth != 0f)
                        {
                            Section section = rii.bzk();
                            if (section == null)
                            {
                                bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                            }
                            else
                            {
                                bounds.X = left + (section.PageSetup.PageSize.Width - table.LayoutWidth) / 2f;
                            }
                        }
                        break;
                    }
                    case HorizontalPosition.Right:
                    {
                        Section section = rii.bzk();
                        // The right edge is the page width for top-level tables with a section.
                        // Otherwise it is the right side of bounds.
                        float right = table.Owner is TableCell || section == null ? bounds.Right : section.PageSetup.PageSize.Width;
                        if (table.PreferredTableWidth.vqc() == WidthType2.Percent)
                        {
                            bounds.X = right - bounds.Width * table.PreferredTableWidth.vqb() / 100f;
                        }
                        else if (table.LayoutWidth != 0f)
                        {
                            if (table.Owner is TableCell)
                            {
                                // In a cell, the left padding is added back after right-aligning
                                // the layout width.
                                bounds.X = right - table.LayoutWidth + table.TableFormat.Paddings.Left;
                            }
                            else
                            {
                                bounds.X = right - table.LayoutWidth;
                            }
                        }
                        break;
                    }
                    default:
                        // For the default (None or Left) alignment, the offset is corrected by the
                        // left padding of the containing table or of this table, depending on the
                        // owner. Frames add the left indent instead.
                        if (table.Owner is TableCell)
                        {
                            bounds.X += position.HorizPositionEx - (table.Owner as TableCell).OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                        }
                        else if (table.IsFrame)
                        {
                            bounds.X = position.HorizPositionEx + table.IndentFromLeft;
                        }
                        else if (table.IsTextBox)
                        {
                            bounds.X = position.HorizPositionEx;
                        }
                        else
                        {
                            bounds.X = table.IndentFromLeft + position.HorizPositionEx - table.TableFormat.Paddings.Left;
                        }
                        break;
                }
                break;
        }

        // When the box moved up, its height grows by the same distance so its bottom is unchanged.
        // For example, Y moving from 100 to 60 adds 40. Non-ril tables anchored to a paragraph are
        // excluded.
        if (originalY > bounds.Y && (ril || table.IsTextBox || position.VertRelationTo != VerticalRelation.Paragraph))
        {
            bounds.Height = bounds.Height + (originalY - bounds.Y);
        }

        if (bounds.Y < 0f)
        {
            bool wraps;
            if (table.IsTextBox)
            {
                TextWrappingStyle wrappingStyle = table.TextBoxFormat.TextWrappingStyle;
                // A text box counts as wrapping unless it is behind text, in front of text or
                // inline. For tables, the WrapTextAround flag decides.
                wraps = wrappingStyle != TextWrappingStyle.Behind && wrappingStyle != TextWrappingStyle.InFrontOfText && wrappingStyle != TextWrappingStyle.Inline;
            }
            else
            {
                wraps = table.TableFormat.WrapTextAround;
            }
            if (wraps)
            {
                // A wrapping object is clipped to the page top. For example, Y=-15 with Height 200
                // becomes Y=0 with Height 185. Non-wrapping objects keep their negative Y.
                bounds.Height += bounds.Y;
                bounds.Y = 0f;
            }
        }

        // An absolutely positioned, page-relative table with zero offset that is outside a cell
        // gets the full content height of the layout page.
        if (!rii.IsTextBox && position.VertPositionAbs != VerticalPosition.None && position.VertPositionEx == 0f && position.VertRelationTo == VerticalRelation.Page && !(rii.OwnerTextBody is TableCell))
        {
            RectangleF contentBounds = (oxx as LayoutPage).ContentBounds2();
            bounds.Height = contentBounds.Height;
        }
    }

    /// <summary>
    /// Applies a horizontal offset from the anchor for None and Left alignment. Both the Column and
    /// Margin relations call it.
    /// </summary>
    private void OffsetFromAnchor(Table table, MarginsF margins, ref RectangleF bounds, float offset)
    {
        if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
        {
            float x = bounds.X + offset;
            // For nested tables in non-SDT cells, X is clamped so it never moves more than rjd()
            // to the left of the original X.
            if (x < bounds.X - rjd())
            {
                bounds.X = bounds.X - rjd();
            }
            else
            {
                bounds.X = x;
            }
        }
        else if (table.Owner is TableCell)
        {
            bounds.X = bounds.X + offset;
        }
        else if (table.IsTextBox)
        {
            bounds.X = margins.Left + offset;
        }
        else
        {
            // For top-level tables, the left indent is added and the left padding removed, so the
            // cell content lines up with the margin plus the indent.
            bounds.X = margins.Left + table.IndentFromLeft + offset - table.TableFormat.Paddings.Left;
        }
    }

    /// <summary>
    /// Right-aligns within bounds, keeping bounds.Right fixed. It does nothing when the width is
    /// neither a percent nor a non-zero layout width.
    /// </summary>
    private static void AlignRight(Table table, ref RectangleF bounds)
    {
        if (table.PreferredTableWidth.vqc() == WidthType2.Percent)
        {
            // For example, Right=500 and Width=400 at 50 percent give X = 500 - 200 = 300.
            bounds.X = bounds.Right - bounds.Width * table.PreferredTableWidth.vqb() / 100f;
        }
        else if (table.LayoutWidth != 0f)
        {
            bounds.X = bounds.Right - table.LayoutWidth + table.TableFormat.Paddings.Right;
        }
    }

    /// <summary>
    /// Returns the anchor paragraph's first-line indent only when it is positive. A missing
    /// paragraph, a zero indent or a hanging indent yields 0.
    /// </summary>
    private static float GetPositiveFirstLineIndent(Table table)
    {
        Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
        if (ownerParagraph != null && ownerParagraph.Format.FirstLineIndent > 0f)
        {
            return ownerParagraph.Format.FirstLineIndent;
        }
        return 0f;
    }
}
