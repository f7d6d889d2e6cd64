/*
 * Works out the rectangle a floating table or text box is laid out in, from its positioning
 * settings, and writes the result back into the caller's rectangle passed by reference. Text boxes
 * inside shapes take the shape's bounds and return at once. Every other case adjusts Y from the
 * vertical relation, unless the instance flag skipVerticalPositioning is set, then adjusts X from
 * the horizontal relation. It then corrects the height, clips a negative top and may stretch the
 * height to the client area. Besides the table passed in, it reads and can change the instance
 * field currentTable, and reads layoutContext.
 */
using System;
using System.Drawing;
using WelriTec.Documents;

namespace WelriTec
{
    internal partial class TableLayoutEngine : TableLayoutBase
    {
        /// <summary>
        /// On entry gap holds the area where the table would flow; every branch edits it in place,
        /// so values such as gap.X, gap.Y and gap.Width are the unpositioned ones until a branch
        /// overwrites them.
        /// </summary>
        private void ApplyTablePositioning(Table table, MarginsF margins, ref RectangleF gap)
        {
            var positioning = table.TableFormat.Positioning;

            // text boxes inside shapes take their bounds directly from the shape
            if (table.IsTextBox && table.TextBoxFormat.IsInShape)
            {
                PointF start = table.TextBoxFormat.StartPoint;
                if (table.TextBoxFormat.IsInGroupShape)
                {
                    // Inside a group shape, the text box's own offsets are added to the shape's
                    // start point.
                    gap = new RectangleF(start.X + table.TextBoxFormat.HorizontalPosition, start.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                }
                else
                {
                    gap = new RectangleF(start.X, start.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                    // This changes the positioning on currentTable rather than on the table
                    // argument, so later code reading currentTable sees a Paragraph relation.
                    currentTable.TableFormat.Positioning.VertRelationTo = VerticalRelation.Paragraph;
                }
                return;
            }

            // Kept so the height can be corrected after the top has moved; see the check after the
            // horizontal switch.
            float originalY = gap.Y;

            if (!skipVerticalPositioning)
            {
                switch (positioning.VertRelationTo)
                {
                    case VerticalRelation.Margin:
                        if (positioning.VertPositionAbs == VerticalPosition.None)
                        {
                            // For a table inside a cell, the table three Owner steps up decides
                            // the rule: an SDT table adds the offset to the current Y, any other
                            // table first removes the top margin.
                            if (table.Owner is TableCell)
                            {
                                //if table is nested inside a table
                                if ((table.Owner.Owner.Owner as Table).IsSDTTable)
                                    gap.Y += positioning.VertPosition;
                                else
                                    gap.Y = gap.Y - margins.Top + positioning.VertPosition;
                            }
                            else if (table.IsTextBox && table.IsTextBoxInTable && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                            {
                                // Example: gap.Y 100, margins.Top 72, VertPosition 20 gives 48.
                                gap.Y = gap.Y - margins.Top + positioning.VertPosition;
                            }
                            else if ((layoutContext as LayoutContext).UseMarginTop())
                            {
                                gap.Y = margins.Top + positioning.VertPosition;
                            }
                            else
                            {
                                // Uses whichever is lower on the page, the layouter's current area
                                // top or the top margin, so the table never starts above the
                                // margin.
                                gap.Y = Math.Max(GetDrawingContext().GetLayouter().GetCurrentAreaTop(), margins.Top) + positioning.VertPosition;
                            }
                        }
                        break;
                    case VerticalRelation.Page:
                        // Relative to the page the offset is absolute from page top 0, except when
                        // nested in a cell or allowed in a cell, where the outer table's position
                        // or the current Y is used instead.
                        if (positioning.VertPositionAbs == VerticalPosition.None)
                        {
                            if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
                                gap.Y = gap.Y - margins.Top + positioning.VertPosition;
                            else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                                gap.Y = (table.Owner.Owner.Owner.Owner as Table).TableBounds.Y - margins.Top + positioning.VertPosition;
                            else
                                gap.Y = positioning.VertPosition;
                        }
                        break;
                    case VerticalRelation.Paragraph:
                        if (table.IsTextBox)
                        {
                            Paragraph ankor = table.TextBoxFormat.OwnerBase.OwnerBase as Paragraph;
                            // A text box is placed from the top of its anchor paragraph's layout,
                            // not from the current flow position.
                            gap.Y = (((LayoutItem2)ankor).GetLayoutInfo() as ParagraphLayout).GetTop() + positioning.VertPosition;
                        }
                        else
                        {
                            gap.Y += positioning.VertPosition;
                            // A downward offset shortens the area by the same amount so its
                            // bottom stays where it was; an upward one is given back below.
                            if (positioning.VertPosition > 0f)
                                gap.Height -= positioning.VertPosition;
                        }
                        break;
                }
            }

            // With a Character origin the horizontal offset becomes the base X; the switch below
            // may then add to it again.
            if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Character)
                gap.X = positioning.HorizPosition;

            switch (positioning.HorizRelationTo)
            {
                case HorizontalRelation.Column:
                    // A nonzero offset is applied relative to the current X, and HorizPositionAbs
                    // is ignored.
                    if (positioning.HorizPosition != 0)
                    {
                        if (table.IsTextBoxInTable)
                        {
                            float indent = 0f;
                            Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
                            if (ownerParagraph != null && ownerParagraph.Format.FirstLineIndent > 0f)
                                indent = ownerParagraph.Format.FirstLineIndent;
                            // Only a positive first-line indent of the owning paragraph is taken
                            // off. Example: offset 30, indent 10 moves X right by 20.
                            gap.X += positioning.HorizPosition - indent;
                        }
                        else
                        {
                            gap.X += positioning.HorizPosition;
                        }
                    }
                    else
                    {
                        switch (positioning.HorizPositionAbs)
                        {
                            case HorizontalPosition.Left:
                                if (table.IsTextBox && table.IsTextBoxInTable)
                                {
                                    float indent = 0f;
                                    Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
                                    if (ownerParagraph != null && ownerParagraph.Format.FirstLineIndent > 0f)
                                        indent = ownerParagraph.Format.FirstLineIndent;
                                    gap.X += positioning.HorizPosition - indent;
                                }
                                else if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
                                {
                                    float x = gap.X + positioning.HorizPosition;
                                    // Clamps the table so it starts no further left than one left
                                    // cell margin past the cell's X. Example: gap.X 100, cell
                                    // margin 5, offset -12 gives x 88, clamped to 95.
                                    if (x < gap.X - GetLeftCellMargin())
                                        gap.X = gap.X - GetLeftCellMargin();
                                    else
                                        gap.X = x;
                                }
                                else if (table.Owner is TableCell)
                                {
                                    gap.X = gap.X + positioning.HorizPosition;
                                }
                                else
                                {
                                    gap.X = margins.Left + positioning.HorizPosition;
                                }
                                break;
                            case HorizontalPosition.Center:
                                {
                                    // A table in a cell centers within the current X; any other
                                    // table centers from the left page margin.
                                    float left = table.Owner is TableCell ? gap.X : margins.Left;
                                    if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
                                    {
                                        // For a percentage width the leftover share is halved.
                                        // Example: width 400 and 50 percent give left + 100.
                                        gap.X = left + gap.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                                    }
                                    else if (table.LayoutWidth != 0f)
                                    {
                                        Section section = currentTable.GetOwnerSection();
                                        if (section != null)
                                            gap.X = left + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                                        else
                                            gap.X = left + (gap.Width - table.LayoutWidth) / 2f;
                                    }
                                }
                                break;
                            case HorizontalPosition.Right:
                                if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
                                    gap.X = gap.Right - gap.Width * table.PreferredTableWidth.GetWidthValue() / 100f;
                                else if (table.LayoutWidth != 0f)
                                    gap.X = gap.Right - table.LayoutWidth;
                                break;
                        }
                    }
                    break;
                case HorizontalRelation.Margin:
                    // A text box in a table always takes the offset minus the positive first-line
                    // indent, whatever HorizPositionAbs is.
                    if (table.IsTextBoxInTable)
                    {
                        float indent = 0f;
                        Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
                        if (ownerParagraph != null && ownerParagraph.Format.FirstLineIndent > 0f)
                            indent = ownerParagraph.Format.FirstLineIndent;
                        gap.X += positioning.HorizPosition - indent;
                    }
                    else
                    {
                        switch (positioning.HorizPositionAbs)
                        {
                            // Right, and any value with no case here, leave gap.X unchanged for
                            // the Margin relation.
                            case HorizontalPosition.None:
                                gap.X += positioning.HorizPosition;
                                break;
                            case HorizontalPosition.Left:
                                if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
                                {
                                    float x = gap.X + positioning.HorizPosition;
                                    if (x < gap.X - GetLeftCellMargin())
                                        gap.X = gap.X - GetLeftCellMargin();
                                    else
                                        gap.X = x;
                                }
                                else if (table.Owner is TableCell)
                                {
                                    gap.X = gap.X + positioning.HorizPosition;
                                }
                                else
                                {
                                    // Outside cells, the left margin plus offset is shifted left
                                    // by one left cell margin.
                                    gap.X = margins.Left + positioning.HorizPosition - GetLeftCellMargin();
                                }
                                break;
                            case HorizontalPosition.Center:
                                {
                                    float left = table.Owner is TableCell ? gap.X : margins.Left;
                                    if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
                                    {
                                        gap.X = left + gap.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                                    }
                                    else if (table.LayoutWidth != 0f)
                                    {
                                        Section section = currentTable.GetOwnerSection();
                                        if (section != null)
                                            gap.X = left + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                                        else
                                            gap.X = left + (gap.Width - table.LayoutWidth) / 2f;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case HorizontalRelation.Page:
                    if (table.IsTextBox && !table.IsTextBoxInTable && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Column && table.TextBox.OwnerParagraph != null)
                    {
                        Paragraph ankor = table.TextBox.OwnerParagraph;
                        // A returned anchor X of 0 is treated as no anchor, and the code falls
                        // back to the offset.
                        float anchorX = GetDrawingContext().GetLayouter().GetTextBoxAnchorX(ankor, ((LayoutItem2)ankor).GetLayoutInfo() as ParagraphLayout, gap.Location, GetDrawingContext(), table.TextBoxFormat);
                        if (anchorX != 0f)
                            gap.X = anchorX + table.TextBoxFormat.HorizontalPosition;
                        else if (table.Owner is TableCell)
                            gap.X += positioning.HorizPosition;
                        else
                            gap.X = positioning.HorizPosition;
                    }
                    else if (table.Owner is TableCell)
                    {
                        gap.X += positioning.HorizPosition;
                        // Narrowing by the same offset keeps the right edge of the area fixed
                        // while the left edge moves.
                        gap.Width -= positioning.HorizPosition;
                    }
                    else
                    {
                        gap.X = positioning.HorizPosition;
                    }
                    break;
            }

            // If the top moved up, the height grows by the same amount so the bottom stays put.
            // Example: original Y 200, new Y 150 adds 50. This covers the negative Paragraph
            // offset that the earlier branch does not subtract.
            if (originalY > gap.Y)
                gap.Height = gap.Height + (originalY - gap.Y);

            if (gap.Y < 0f)
            {
                bool clipToTop;
                if (table.IsTextBox)
                {
                    TextWrappingStyle style = table.TextBoxFormat.TextWrappingStyle;
                    // Text boxes set behind, in front of text or inline are not clipped and may
                    // keep a negative Y.
                    clipToTop = style != TextWrappingStyle.Behind && style != TextWrappingStyle.InFrontOfText && style != TextWrappingStyle.Inline;
                }
                else
                {
                    clipToTop = table.TableFormat.WrapTextAround;
                }

                if (clipToTop)
                {
                    // Clipping keeps the bottom where it was. Example: Y -10, height 300 becomes Y
                    // 0, height 290.
                    gap.Height += gap.Y;
                    gap.Y = 0f;
                }
            }

            // A non-text-box table aligned to the page with a zero offset and not inside a cell
            // gets the full client-area height, replacing any height computed above.
            if (!currentTable.IsTextBox
                && currentTable.TableFormat.Positioning.VertPositionAbs != VerticalPosition.None
                && currentTable.TableFormat.Positioning.VertPosition == 0f
                && currentTable.TableFormat.Positioning.VertRelationTo == VerticalRelation.Page
                && !(currentTable.OwnerTextBody is TableCell))
            {
                gap.Height = (layoutContext as LayoutContext).GetClientBounds().Height;
            }
        }
    }
}
