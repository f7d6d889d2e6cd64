/*
 * Places a positioned table, or a text box laid out as a table, by rewriting the rectangle passed
 * in by reference from the table's positioning settings. Text boxes inside shapes take a fixed
 * rectangle and return at once. All other tables first get a vertical offset by their vertical
 * relation (margin, page or paragraph), unless SkipVerticalPositioning is set, and then a
 * horizontal offset or alignment by their horizontal relation (column, margin or page). The left,
 * center and right cases share the helpers below. A final pass adjusts the height and clamps a
 * negative top, and the method reads and writes the shared CurrentTable as well as the table it is
 * given.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// On entry bounds holds the rectangle the caller has already laid out. Each branch replaces X
    /// and Y outright, shifts them by an offset, or leaves them unchanged.
    /// </summary>
    private void ApplyTableRelativePosition(Table table, MarginsF margins, ref RectangleF bounds)
    {
        if (table.IsTextBox && table.TextBoxFormat.IsInShape)
        {
            PointF start = table.TextBoxFormat.StartPoint;
            if (table.TextBoxFormat.IsInGroupShape)
            {
                // A shape inside a group adds the text box's own position to the start point. A
                // plain shape uses the start point as it is.
                bounds = new RectangleF(start.X + table.TextBoxFormat.HorizontalPosition, start.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
            }
            else
            {
                bounds = new RectangleF(start.X, start.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                // This writes to CurrentTable rather than to the table parameter, and the change
                // stays in effect after this call.
                CurrentTable.TableFormat.Positioning.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
            }
            return;
        }

        // The original top is kept so the height can be grown later if positioning moves the top
        // upward.
        float originalTop = bounds.Y;
        bool inCell = table.Owner is TableCell;
        // The cell's owner's owner is taken to be the table that holds the cell.
        bool inSdtTable = inCell && (table.Owner.Owner.Owner as Table).IsSDTTable;

        if (!SkipVerticalPositioning)
        {
            float verticalOffset = table.TableFormat.Positioning.VertPositionEx;
            switch (table.TableFormat.Positioning.VertRelationTo)
            {
                case WelriTec.VerticalRelation.Margin:
                    // When an absolute vertical position is set, the margin case leaves Y
                    // unchanged.
                    if (table.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        if (inCell && !inSdtTable)
                        {
                            // The offset is applied relative to the current Y less the top margin.
                            // For example, Y 120 with top margin 72 and offset 10 gives 58.
                            bounds.Y = bounds.Y - margins.Top + verticalOffset;
                        }
                        else if (inCell)
                        {
                            bounds.Y += verticalOffset;
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + verticalOffset;
                        }
                        else if (!(LayoutServices as LayoutContext).IsSimpleLayout() && table.IsTextBox)
                        {
                            // The layout starts at whichever is lower on the page, the resolver's
                            // current top or the top margin. For example, current top 50 with
                            // margin 72 gives 72 plus the offset.
                            float top = Math.Max(GetLayouter().GetPositionResolver().GetCurrentTop(), margins.Top);
                            bounds.Y = top + verticalOffset;
                        }
                        else
                        {
                            bounds.Y = margins.Top + verticalOffset;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Page:
                    if (table.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        if (inCell && !inSdtTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + verticalOffset;
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                        {
                            // A text box allowed inside a cell is measured from the top of the
                            // table that contains it.
                            RectangleF outerBounds = (table.Owner.Owner.Owner.Owner as Table).TableBounds;
                            bounds.Y = outerBounds.Y - margins.Top + verticalOffset;
                        }
                        else
                        {
                            // Outside cells, the offset is taken as an absolute distance from the
                            // top of the page.
                            bounds.Y = verticalOffset;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Paragraph:
                    if (table.IsTextBox)
                    {
                        Paragraph paragraph = table.TextBoxFormat.OwnerBase.OwnerBase as Paragraph;
                        // The text box is measured from the laid-out top of its anchoring
                        // paragraph.
                        bounds.Y = (((LayoutItem)paragraph).GetLayoutData() as LayoutBox).GetTop() + verticalOffset;
                    }
                    else if (inCell)
                    {
                        CellLayoutInfo cellInfo = (table.Owner as LayoutItem).GetLayoutData() as CellLayoutInfo;
                        float cellTop = cellInfo.GetBounds().Y;
                        float top = bounds.Y + verticalOffset;
                        // The table must not rise above its cell's top. For example, Y 100, offset
                        // -30 and cell top 90 give top 70, so shift is -30 + 20 = -10 and Y
                        // becomes 90.
                        if (top >= cellTop)
                        {
                            bounds.Y += verticalOffset;
                            // Height shrinks by the same amount Y moved, so the bottom edge stays
                            // fixed.
                            bounds.Height -= verticalOffset;
                        }
                        else
                        {
                            float shift = verticalOffset + (cellTop - top);
                            bounds.Y += shift;
                            bounds.Height -= shift;
                        }
                    }
                    else
                    {
                        bounds.Y += verticalOffset;
                        bounds.Height -= verticalOffset;
                    }
                    break;
            }
        }

        float horizontalOffset = table.TableFormat.Positioning.HorizPositionEx;
        // With a character origin, X starts from the raw offset. The horizontal switch below can
        // still overwrite it.
        if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Character)
        {
            bounds.X = horizontalOffset;
        }

        switch (table.TableFormat.Positioning.HorizRelationTo)
        {
            case WelriTec.HorizontalRelation.Column:
                // A nonzero offset wins over alignment. Only an offset of zero falls through to
                // the left, center and right alignment below.
                if (horizontalOffset != 0f)
                {
                    if (table.IsTextBoxInTable)
                    {
                        TableCell ownerCell = table.TextBox.OwnerParagraph.Owner as TableCell;
                        // A text box in a table is measured from the left of the cell that holds
                        // its paragraph.
                        bounds.X = (ownerCell.LayoutData as CellLayoutInfo).GetBounds().X + horizontalOffset;
                    }
                    else if (table.IsTextBox)
                    {
                        bool resolved = false;
                        float x = GetLayouter().GetPositionResolver().ResolveHorizontalPosition(table.TextBox.OwnerParagraph, new PointF(bounds.X, bounds.Y), GetLayouter(), default(PointF), ref resolved);
                        // The resolved X is used only when it is nonzero and the resolver has not
                        // set its flag.
                        if (x != 0f && !resolved)
                        {
                            bounds.X = x + horizontalOffset;
                        }
                        else if ((LayoutServices as LayoutContext).IsSimpleLayout())
                        {
                            bounds.X += horizontalOffset;
                        }
                        else
                        {
                            // The remaining case falls back to the left of the page's current
                            // layout area.
                            bounds.X = GetLayouter().GetPageInfo().GetCurrentArea().GetLocation().X + horizontalOffset;
                        }
                    }
                    else
                    {
                        bounds.X += horizontalOffset;
                    }
                }
                else
                {
                    switch (table.TableFormat.Positioning.HorizPositionAbs)
                    {
                        case WelriTec.HorizontalPosition.None:
                        case WelriTec.HorizontalPosition.Left:
                            if (table.IsTextBox && table.IsTextBoxInTable)
                            {
                                // A positive first-line indent of the owning paragraph is taken
                                // off the offset.
                                bounds.X += horizontalOffset - GetOwnerParagraphIndent(table);
                            }
                            else
                            {
                                AlignLeft(table, margins, ref bounds, inCell, inSdtTable, horizontalOffset);
                            }
                            break;
                        case WelriTec.HorizontalPosition.Center:
                            // Inside a cell the current X is the origin for centering. Elsewhere
                            // the left margin is.
                            AlignCenter(table, ref bounds, inCell ? bounds.X : margins.Left, inCell);
                            break;
                        case WelriTec.HorizontalPosition.Right:
                            AlignRight(table, ref bounds);
                            break;
                    }
                }
                break;
            case WelriTec.HorizontalRelation.Margin:
                if (table.IsTextBoxInTable)
                {
                    // Text boxes inside tables ignore the absolute position in the margin relation
                    // and apply only the offset less the indent.
                    bounds.X += horizontalOffset - GetOwnerParagraphIndent(table);
                }
                else
                {
                    switch (table.TableFormat.Positioning.HorizPositionAbs)
                    {
                        case WelriTec.HorizontalPosition.None:
                        case WelriTec.HorizontalPosition.Left:
                            AlignLeft(table, margins, ref bounds, inCell, inSdtTable, horizontalOffset);
                            break;
                        case WelriTec.HorizontalPosition.Center:
                            AlignCenter(table, ref bounds, inCell ? bounds.X : margins.Left, table.IsInCell);
                            break;
                        case WelriTec.HorizontalPosition.Right:
                            AlignRight(table, ref bounds);
                            break;
                    }
                }
                break;
            case WelriTec.HorizontalRelation.Page:
                // Column-origin text boxes anchored to a paragraph are resolved against that
                // paragraph's layout box.
                if (table.IsTextBox && !table.IsTextBoxInTable && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column && table.TextBox.OwnerParagraph != null)
                {
                    Paragraph paragraph = table.TextBox.OwnerParagraph;
                    float x = GetLayouter().GetPositionResolver().ResolveHorizontalPosition(paragraph, ((LayoutItem)paragraph).GetLayoutData() as LayoutBox, bounds.Location, GetLayouter(), table.TextBoxFormat);
                    if (x != 0f)
                    {
                        // Here the text box's own horizontal position is added, not
                        // horizontalOffset.
                        bounds.X = x + table.TextBoxFormat.HorizontalPosition;
                    }
                    else if (inCell)
                    {
                        bounds.X += horizontalOffset;
                    }
                    else
                    {
                        bounds.X = horizontalOffset;
                    }
                }
                else
                {
                    switch (table.TableFormat.Positioning.HorizPositionAbs)
                    {
                        case WelriTec.HorizontalPosition.Center:
                        {
                            // Outside a cell the origin is 0, the page's left edge.
                            float origin = inCell ? bounds.X : 0f;
                            if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
                            {
                                // Half the unused percentage goes on each side. For example, width
                                // 600 at 50% gives origin + 600 * 50 / 100 / 2 = origin + 150.
                                bounds.X = origin + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                            }
                            else if (table.LayoutWidth != 0f)
                            {
                                Section section = CurrentTable.GetOwnerSection();
                                if (section != null)
                                {
                                    // The table is centered on the full page width. For example,
                                    // page width 612 and layout width 500 give origin + 56.
                                    bounds.X = origin + (section.PageSetup.PageSize.Width - table.LayoutWidth) / 2f;
                                }
                                else
                                {
                                    bounds.X = origin + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                            }
                            break;
                        }
                        case WelriTec.HorizontalPosition.Right:
                        {
                            Section section = CurrentTable.GetOwnerSection();
                            // Outside a cell with a known section, the right edge is the page
                            // width. Otherwise it is the current right of bounds.
                            float right = (!inCell && section != null) ? section.PageSetup.PageSize.Width : bounds.Right;
                            if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
                            {
                                // For example, right 612, width 600 at 50% gives X = 612 - 300 =
                                // 312.
                                bounds.X = right - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f;
                            }
                            else if (table.LayoutWidth != 0f)
                            {
                                if (inCell)
                                {
                                    // Inside a cell the table's left padding is added back after
                                    // subtracting the width.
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
                            if (inCell)
                            {
                                // Inside a cell, the left padding of the table that holds the cell
                                // is taken off the offset.
                                bounds.X += horizontalOffset - (table.Owner as TableCell).OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                            }
                            else if (table.IsFrame)
                            {
                                bounds.X = horizontalOffset + table.IndentFromLeft;
                            }
                            else if (table.IsTextBox)
                            {
                                bounds.X = horizontalOffset;
                            }
                            else
                            {
                                // A plain table sits at its left indent plus the offset, moved
                                // left by its own left padding.
                                bounds.X = table.IndentFromLeft + horizontalOffset - table.TableFormat.Paddings.Left;
                            }
                            break;
                    }
                }
                break;
        }

        if (originalTop > bounds.Y)
        {
            // Height grows by the distance the top rose. For example, a top moved from 100 to 80
            // adds 20, so the bottom stays where it was.
            bounds.Height = bounds.Height + (originalTop - bounds.Y);
        }

        // Only objects that take part in text wrapping are pulled back onto the page when their
        // top is negative.
        if (bounds.Y < 0f)
        {
            bool moveToTop;
            if (table.IsTextBox)
            {
                WelriTec.Documents.TextWrappingStyle wrappingStyle = table.TextBoxFormat.TextWrappingStyle;
                // Text boxes behind or in front of text, and the style whose numeric value is 0,
                // are left at their negative Y.
                moveToTop = wrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                    && wrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && (int)wrappingStyle != 0;
            }
            else
            {
                moveToTop = table.TableFormat.WrapTextAround;
            }
            if (moveToTop)
            {
                // Y is negative here, so adding it cuts the height. For example, Y -15 with height
                // 200 gives height 185 at Y 0.
                bounds.Height += bounds.Y;
                bounds.Y = 0f;
            }
        }

        // This applies to a page-relative table with an absolute vertical position and zero offset
        // that is not in a cell.
        if (!CurrentTable.IsTextBox
            && (int)CurrentTable.TableFormat.Positioning.VertPositionAbs != 0
            && CurrentTable.TableFormat.Positioning.VertPositionEx == 0f
            && CurrentTable.TableFormat.Positioning.VertRelationTo == WelriTec.VerticalRelation.Page
            && !(CurrentTable.OwnerTextBody is TableCell))
        {
            // Such a table's height is set to the full client height of the layout.
            bounds.Height = (LayoutServices as LayoutContext).GetClientBounds().Height;
        }
    }

    /// <summary>
    /// Only a positive first-line indent counts. A zero or negative (hanging) indent returns 0.
    /// </summary>
    private float GetOwnerParagraphIndent(Table table)
    {
        Paragraph paragraph = table.TextBox.OwnerParagraph;
        if (paragraph != null && paragraph.Format.FirstLineIndent > 0f)
        {
            return paragraph.Format.FirstLineIndent;
        }
        return 0f;
    }

    /// <summary>
    /// Sets X for the left and unspecified absolute positions in the column and margin relations.
    /// </summary>
    private void AlignLeft(Table table, MarginsF margins, ref RectangleF bounds, bool inCell, bool inSdtTable, float horizontalOffset)
    {
        if (inCell && !inSdtTable)
        {
            float x = bounds.X + horizontalOffset;
            // X may move left of its current value by at most GetTotalSize. For example, X 100,
            // total 8 and offset -20 give 80, below 92, so X becomes 92.
            if (x < bounds.X - GetTotalSize())
            {
                bounds.X = bounds.X - GetTotalSize();
            }
            else
            {
                bounds.X = x;
            }
        }
        else if (inCell)
        {
            bounds.X = bounds.X + horizontalOffset;
        }
        else if (table.IsTextBox)
        {
            bounds.X = margins.Left + horizontalOffset;
        }
        else
        {
            // The left margin, table indent and offset add up, less the table's left padding.
            bounds.X = margins.Left + table.IndentFromLeft + horizontalOffset - table.TableFormat.Paddings.Left;
        }
    }

    /// <summary>
    /// Origin is the left edge to center from. When centerInOwner is set, the table centers in
    /// bounds. Otherwise it centers in the section's client width if a section exists.
    /// </summary>
    private void AlignCenter(Table table, ref RectangleF bounds, float origin, bool centerInOwner)
    {
        if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
        {
            // Half of the unused percentage of the width goes before the table.
            bounds.X = origin + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
        }
        else if (table.LayoutWidth != 0f)
        {
            Section section = CurrentTable.GetOwnerSection();
            if (centerInOwner)
            {
                bounds.X = origin + (bounds.Width - table.LayoutWidth) / 2f;
            }
            else if (section != null)
            {
                bounds.X = origin + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
            }
            else
            {
                bounds.X = origin + (bounds.Width - table.LayoutWidth) / 2f;
            }
        }
    }

    /// <summary>
    /// Sets X so the table ends at the right of bounds. If there is no percentage width and the
    /// layout width is zero, X is left unchanged.
    /// </summary>
    private void AlignRight(Table table, ref RectangleF bounds)
    {
        if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
        {
            bounds.X = bounds.Right - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f;
        }
        else if (table.LayoutWidth != 0f)
        {
            // The right padding is added back after subtracting the layout width.
            bounds.X = bounds.Right - table.LayoutWidth + table.TableFormat.Paddings.Right;
        }
    }
}
