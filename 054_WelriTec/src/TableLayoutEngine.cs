/*
 * Places a floating table or a table that backs a text box by rewriting a bounds rectangle passed
 * by reference. ComputeTextBoxPosition is the entry point. A text box inside a shape takes its
 * rectangle straight from its text box format. Any other table first gets its vertical offset,
 * unless skipVerticalPosition is set, and then its horizontal offset from the Column, Margin or
 * Page helper chosen by HorizRelationTo. Height corrections and a clamp at the page top follow.
 * The offsets come from the row format's TablePosition, and the code also reads the fields
 * currentTable and currentTableCell and the layout context.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : LayoutBase2
{
    /// <summary>
    /// The order matters: vertical placement runs before horizontal placement. Height fixes run
    /// last, because they compare the final Y with the Y the caller passed in.
    /// </summary>
    private void ComputeTextBoxPosition(Table table, MarginsF margins, ref RectangleF bounds)
    {
        if (table.IsTextBox && table.TextBoxFormat.IsInShape)
        {
            // In a group shape the start point is offset by the format's positions: start (10,20)
            // with positions (5,7) gives an origin of (15,27).
            if (table.TextBoxFormat.IsInGroupShape)
            {
                bounds = new RectangleF(
                    table.TextBoxFormat.StartPoint.X + table.TextBoxFormat.HorizontalPosition,
                    table.TextBoxFormat.StartPoint.Y + table.TextBoxFormat.VerticalPosition,
                    table.TextBoxFormat.Width,
                    table.TextBoxFormat.Height);
                return;
            }
            bounds = new RectangleF(
                table.TextBoxFormat.StartPoint.X,
                table.TextBoxFormat.StartPoint.Y,
                table.TextBoxFormat.Width,
                table.TextBoxFormat.Height);
            // The shared row format is changed here as a side effect, so later reads of
            // TablePosition see the Paragraph relation.
            GetRowFormat().TablePosition.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
            return;
        }

        // The Y passed in is saved so that, if positioning moves the top upward, the height can
        // grow and the bottom edge stays put.
        float originalY = bounds.Y;
        RowFormat.TablePositioning position = GetRowFormat().TablePosition;

        if (!skipVerticalPosition)
        {
            ApplyVerticalPosition(table, margins, ref bounds, position);
        }

        // A Character origin seeds X from HorizPositionEx. The relation switch below can still
        // overwrite it.
        if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Character)
        {
            bounds.X = position.HorizPositionEx;
        }

        // Any relation other than these three leaves X as it stands at this point.
        switch (position.HorizRelationTo)
        {
            case WelriTec.HorizontalRelation.Column:
                ApplyColumnPosition(table, margins, ref bounds, position);
                break;
            case WelriTec.HorizontalRelation.Margin:
                ApplyMarginPosition(table, margins, ref bounds, position);
                break;
            case WelriTec.HorizontalRelation.Page:
                ApplyPagePosition(table, ref bounds, position);
                break;
        }

        // Say Y was 100 and is now 80: the height grows by 20, so the old bottom edge is kept.
        // Non-text-box tables positioned relative to the paragraph are left out.
        if (originalY > bounds.Y
            && (table.IsTextBox || position.VertRelationTo != WelriTec.VerticalRelation.Paragraph))
        {
            bounds.Height = bounds.Height + (originalY - bounds.Y);
        }

        // Text boxes clamp unless they are behind, in front of or inline with text; plain tables
        // clamp only when they wrap text. Y -15 with height 200 becomes Y 0 with height 185.
        if (bounds.Y < 0f)
        {
            bool clampToTop;
            if (table.IsTextBox)
            {
                TextWrappingStyle style = table.TextBoxFormat.TextWrappingStyle;
                clampToTop = style != TextWrappingStyle.Behind
                    && style != TextWrappingStyle.InFrontOfText
                    && style != TextWrappingStyle.Inline;
            }
            else
            {
                clampToTop = table.TableFormat.WrapTextAround;
            }

            if (clampToTop)
            {
                bounds.Height += bounds.Y;
                bounds.Y = 0f;
            }
        }

        // This check reads the currentTable field, not the table parameter. An aligned
        // page-relative table with no extra offset, outside a cell, takes the full content-area
        // height of currentTableCell.
        if (!currentTable.IsTextBox
            && position.VertPositionAbs != WelriTec.VerticalPosition.None
            && position.VertPositionEx == 0f
            && position.VertRelationTo == WelriTec.VerticalRelation.Page
            && !(currentTable.OwnerTextBody is TableCell))
        {
            bounds.Height = (currentTableCell as PageLayoutItem).GetContentArea().Height;
        }
    }

    /// <summary>
    /// Sets Y, and in the Paragraph case also shrinks the height, according to what the vertical
    /// position is relative to.
    /// </summary>
    private void ApplyVerticalPosition(Table table, MarginsF margins, ref RectangleF bounds, RowFormat.TablePositioning position)
    {
        switch (position.VertRelationTo)
        {
            case WelriTec.VerticalRelation.Margin:
                // An aligned (non-None) vertical position leaves Y unchanged in this method.
                if (position.VertPositionAbs != WelriTec.VerticalPosition.None)
                {
                    break;
                }
                // For a table in a cell outside an SDT table, the top margin is removed before the
                // offset is added: Y 150, top 72 and offset 10 give 88.
                if (table.Owner is TableCell && !IsInSdtTable(table))
                {
                    bounds.Y = bounds.Y - margins.Top + position.VertPositionEx;
                }
                else if (table.Owner is TableCell)
                {
                    bounds.Y += position.VertPositionEx;
                }
                else if (table.IsTextBox && table.IsTextBoxInTable
                    && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                {
                    bounds.Y = bounds.Y - margins.Top + position.VertPositionEx;
                }
                else if (!(currentTableCell as PageLayoutItem).GetIsHeaderFooter() && table.IsTextBox)
                {
                    // A body text box is measured from whichever is lower, the current paragraph Y
                    // or the top margin: Y 300, top 72 and offset 12 give 312.
                    float top = Math.Max(GetLayoutContext().GetParagraphLayouter().GetCurrentY(), margins.Top);
                    bounds.Y = top + position.VertPositionEx;
                }
                else
                {
                    bounds.Y = margins.Top + position.VertPositionEx;
                }
                break;

            case WelriTec.VerticalRelation.Page:
                if (position.VertPositionAbs != WelriTec.VerticalPosition.None)
                {
                    break;
                }
                if (table.Owner is TableCell && !IsInSdtTable(table))
                {
                    bounds.Y = bounds.Y - margins.Top + position.VertPositionEx;
                }
                else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell
                    && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                {
                    RectangleF tableBounds = (table.Owner.Owner.Owner.Owner as Table).TableBounds;
                    bounds.Y = tableBounds.Y - margins.Top + position.VertPositionEx;
                }
                else
                {
                    // Any other case takes the offset as an absolute page coordinate.
                    bounds.Y = position.VertPositionEx;
                }
                break;

            case WelriTec.VerticalRelation.Paragraph:
                if (table.IsTextBox)
                {
                    // The text box's anchor paragraph is found two OwnerBase steps up, and its
                    // formatter's top is the reference line.
                    Paragraph anchor = table.TextBoxFormat.OwnerBase.OwnerBase as Paragraph;
                    BaseDocumentFormatter formatter = ((LayoutItem2)anchor).GetLayoutData() as BaseDocumentFormatter;
                    bounds.Y = formatter.GetTop() + position.VertPositionEx;
                }
                else if (table.Owner is TableCell)
                {
                    CellLayout cellLayout = (table.Owner as LayoutItem2).GetLayoutData() as CellLayout;
                    float cellTop = cellLayout.GetBounds().Y;
                    float targetY = bounds.Y + position.VertPositionEx;
                    // The shift is limited so the table top never rises above the cell top. With
                    // cellTop 100, Y 120 and offset -30 the target is 90, so the shift becomes -20
                    // and Y ends at 100.
                    float shift = targetY >= cellTop
                        ? position.VertPositionEx
                        : position.VertPositionEx + (cellTop - targetY);
                    bounds.Y += shift;
                    // Shrinking the height by the same shift keeps the bottom edge fixed.
                    bounds.Height -= shift;
                }
                else
                {
                    bounds.Y += position.VertPositionEx;
                    bounds.Height -= position.VertPositionEx;
                }
                break;
        }
    }

    /// <summary>
    /// A non-zero explicit offset takes priority over the alignment value HorizPositionAbs.
    /// </summary>
    private void ApplyColumnPosition(Table table, MarginsF margins, ref RectangleF bounds, RowFormat.TablePositioning position)
    {
        if (position.HorizPositionEx != 0f)
        {
            if (table.IsTextBoxInTable)
            {
                TableCell cell = table.TextBox.OwnerParagraph.Owner as TableCell;
                RectangleF cellBounds = (cell.LayoutInfo as CellLayout).GetBounds();
                bounds.X = cellBounds.X + position.HorizPositionEx;
            }
            else if (table.IsTextBox)
            {
                bool useFallback = false;
                // The paragraph start X is used only when it is non-zero and the layouter did not
                // set useFallback.
                float paragraphX = GetLayoutContext().GetParagraphLayouter().GetParagraphStartX(
                    table.TextBox.OwnerParagraph,
                    new PointF(bounds.X, bounds.Y),
                    GetLayoutContext(),
                    default(PointF),
                    ref useFallback);
                if (paragraphX != 0f && !useFallback)
                {
                    bounds.X = paragraphX + position.HorizPositionEx;
                }
                else if ((currentTableCell as PageLayoutItem).GetIsHeaderFooter())
                {
                    bounds.X += position.HorizPositionEx;
                }
                else
                {
                    // When the paragraph start X is not used, a text box in the body falls back to
                    // the current column's origin.
                    PointF origin = GetLayoutContext().GetPageLayout().GetCurrentColumn().GetOrigin();
                    bounds.X = origin.X + position.HorizPositionEx;
                }
            }
            else
            {
                bounds.X += position.HorizPositionEx;
            }
            return;
        }

        switch (position.HorizPositionAbs)
        {
            case WelriTec.HorizontalPosition.None:
            case WelriTec.HorizontalPosition.Left:
                if (table.IsTextBox && table.IsTextBoxInTable)
                {
                    // Only a positive first-line indent is subtracted; see GetFirstLineIndent.
                    bounds.X += position.HorizPositionEx - GetFirstLineIndent(table);
                }
                else
                {
                    OffsetFromMargin(table, margins, ref bounds, position);
                }
                break;

            case WelriTec.HorizontalPosition.Center:
            {
                float left = table.Owner is TableCell ? bounds.X : margins.Left;
                if (table.PreferredTableWidth.GetWidthUnit() == WidthUnit2.Percentage)
                {
                    // A percentage width is centred within the current width: width 500 at 60%
                    // gives X = left + 500 × 40 / 100 / 2 = left + 100.
                    bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                }
                else if (table.LayoutWidth != 0f)
                {
                    Section section = currentTable.GetOwnerSection();
                    // A fixed width is centred in the section's client width: client width 468 and
                    // layout width 300 give left + 84.
                    float availableWidth = section != null ? section.PageSetup.ClientWidth : bounds.Width;
                    bounds.X = left + (availableWidth - table.LayoutWidth) / 2f;
                }
                break;
            }

            case WelriTec.HorizontalPosition.Right:
                AlignToRight(table, ref bounds);
                break;
        }
    }

    /// <summary>
    /// Same scheme as column positioning, but a text box in a table always takes the offset minus
    /// the first-line indent, whatever the alignment.
    /// </summary>
    private void ApplyMarginPosition(Table table, MarginsF margins, ref RectangleF bounds, RowFormat.TablePositioning position)
    {
        if (table.IsTextBoxInTable)
        {
            bounds.X += position.HorizPositionEx - GetFirstLineIndent(table);
            return;
        }

        switch (position.HorizPositionAbs)
        {
            case WelriTec.HorizontalPosition.None:
            case WelriTec.HorizontalPosition.Left:
                OffsetFromMargin(table, margins, ref bounds, position);
                break;

            case WelriTec.HorizontalPosition.Center:
            {
                float left = table.Owner is TableCell ? bounds.X : margins.Left;
                if (table.PreferredTableWidth.GetWidthUnit() == WidthUnit2.Percentage)
                {
                    bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                }
                else if (table.LayoutWidth != 0f)
                {
                    Section section = currentTable.GetOwnerSection();
                    // Unlike column centring, a table in a cell, or one with no section, centres
                    // within bounds.Width instead of the client width.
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

            case WelriTec.HorizontalPosition.Right:
                AlignToRight(table, ref bounds);
                break;
        }
    }

    private void ApplyPagePosition(Table table, ref RectangleF bounds, RowFormat.TablePositioning position)
    {
        // A text box with a Column origin uses its paragraph's start X plus
        // TextBoxFormat.HorizontalPosition, not HorizPositionEx.
        if (table.IsTextBox && !table.IsTextBoxInTable
            && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Column
            && table.TextBox.OwnerParagraph != null)
        {
            Paragraph paragraph = table.TextBox.OwnerParagraph;
            float paragraphX = GetLayoutContext().GetParagraphLayouter().GetParagraphStartX(
                paragraph,
                ((LayoutItem2)paragraph).GetLayoutData() as BaseDocumentFormatter,
                bounds.Location,
                GetLayoutContext(),
                table.TextBoxFormat);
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
            return;
        }

        switch (position.HorizPositionAbs)
        {
            case WelriTec.HorizontalPosition.Center:
            {
                // Page centring counts from 0 unless the table sits in a cell, and it uses the
                // full page width: page 612 and layout width 300 give X 156.
                float left = table.Owner is TableCell ? bounds.X : 0f;
                if (table.PreferredTableWidth.GetWidthUnit() == WidthUnit2.Percentage)
                {
                    bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                }
                else if (table.LayoutWidth != 0f)
                {
                    Section section = currentTable.GetOwnerSection();
                    float availableWidth = section != null ? section.PageSetup.PageSize.Width : bounds.Width;
                    bounds.X = left + (availableWidth - table.LayoutWidth) / 2f;
                }
                break;
            }

            case WelriTec.HorizontalPosition.Right:
            {
                Section section = currentTable.GetOwnerSection();
                // The right edge is the page width, except in a cell or with no section, where
                // bounds.Right is used.
                float right = table.Owner is TableCell || section == null
                    ? bounds.Right
                    : section.PageSetup.PageSize.Width;
                if (table.PreferredTableWidth.GetWidthUnit() == WidthUnit2.Percentage)
                {
                    bounds.X = right - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f;
                }
                else if (table.LayoutWidth != 0f)
                {
                    if (table.Owner is TableCell)
                    {
                        // Inside a cell, the table's own left padding is added back after right
                        // alignment.
                        bounds.X = right - table.LayoutWidth + table.TableFormat.Paddings.Left;
                    }
                    else
                    {
                        bounds.X = right - table.LayoutWidth;
                    }
                }
                break;
            }

            // None, Left and any other value land here and use the explicit offset.
            default:
                if (table.Owner is TableCell)
                {
                    // Inside a cell, the outer table's left padding is taken off the offset.
                    bounds.X += position.HorizPositionEx
                        - (table.Owner as TableCell).OwnerRow.OwnerTable.TableFormat.Paddings.Left;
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
                    // A plain table adds its left indent and removes its own left padding.
                    bounds.X = table.IndentFromLeft + position.HorizPositionEx - table.TableFormat.Paddings.Left;
                }
                break;
        }
    }

    /// <summary>
    /// Left placement from the margin, or from the cell edge when the table sits in a cell.
    /// </summary>
    private void OffsetFromMargin(Table table, MarginsF margins, ref RectangleF bounds, RowFormat.TablePositioning position)
    {
        bool inCell = table.Owner is TableCell;
        if (inCell && !IsInSdtTable(table))
        {
            float offsetX = bounds.X + position.HorizPositionEx;
            // In a non-SDT cell, X cannot move further left than GetLeftOffset allows: X 50, left
            // offset 5 and offset -20 give 30, which is clamped to 45.
            if (offsetX < bounds.X - GetLeftOffset())
            {
                bounds.X = bounds.X - GetLeftOffset();
            }
            else
            {
                bounds.X = offsetX;
            }
        }
        else if (inCell)
        {
            bounds.X = bounds.X + position.HorizPositionEx;
        }
        else if (table.IsTextBox)
        {
            bounds.X = margins.Left + position.HorizPositionEx;
        }
        else
        {
            // A plain body table combines the left margin, its indent and the offset, minus its
            // left padding.
            bounds.X = margins.Left + table.IndentFromLeft + position.HorizPositionEx - table.TableFormat.Paddings.Left;
        }
    }

    /// <summary>
    /// Keeps bounds.Right and moves X left by the table width. Bounds at X 0 with width 500 and a
    /// 40% width give X 300. A fixed width adds the right padding back.
    /// </summary>
    private static void AlignToRight(Table table, ref RectangleF bounds)
    {
        if (table.PreferredTableWidth.GetWidthUnit() == WidthUnit2.Percentage)
        {
            bounds.X = bounds.Right - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f;
        }
        else if (table.LayoutWidth != 0f)
        {
            bounds.X = bounds.Right - table.LayoutWidth + table.TableFormat.Paddings.Right;
        }
    }

    /// <summary>
    /// Returns 0 when there is no owner paragraph or the first-line indent is zero or negative.
    /// </summary>
    private static float GetFirstLineIndent(Table table)
    {
        Paragraph paragraph = table.TextBox.OwnerParagraph;
        if (paragraph != null && paragraph.Format.FirstLineIndent > 0f)
        {
            return paragraph.Format.FirstLineIndent;
        }
        return 0f;
    }

    /// <summary>
    /// Looks at the Table reached three Owner steps up from this table.
    /// </summary>
    private static bool IsInSdtTable(Table table)
    {
        return (table.Owner.Owner.Owner as Table).IsSDTTable;
    }
}
