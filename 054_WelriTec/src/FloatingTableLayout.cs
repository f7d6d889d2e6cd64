/*
 * Places a floating table or text-box table by changing a bounds rectangle passed by reference.
 * Text boxes in shapes take their size and position from the shape and return early. Otherwise,
 * unless kvg is set, the top is set from the vertical relation, and then X is set from the
 * horizontal relation. AlignLeft, CenterTable and GetAnchorIndent handle alignment and indent
 * cases. The height then grows to cover any upward move, a negative top can be clipped, and the
 * height may be taken from the layout context.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FloatingTableLayout : LayoutBase
{
    /// <summary>
    /// Callers pass the available area in bounds and read the placed area back from it; margins
    /// matter only for the margin and page relations and for left or centered alignment.
    /// </summary>
    private void ArrangeFloatingTable(Table table, MarginsF margins, ref RectangleF bounds)
    {
        if (table.IsTextBox && table.TextBoxFormat.IsInShape)
        {
            // For a text box inside a shape, the shape's start point and the text box size replace
            // bounds entirely, so none of the relation rules below run.
            PointF start = table.TextBoxFormat.StartPoint;
            if (table.TextBoxFormat.IsInGroupShape)
            {
                // In a group shape the text box offsets are added to the group's start point, so
                // start (100, 50) with positions (20, 10) gives a top-left of (120, 60).
                bounds = new RectangleF(start.X + table.TextBoxFormat.HorizontalPosition, start.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                return;
            }
            bounds = new RectangleF(start.X, start.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
            // Outside a group shape, kvd's vertical relation is set to Paragraph before returning.
            kvd.TableFormat.Positioning.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
            return;
        }

        // Kept so the height can later be grown by however far the top moves up.
        float originalTop = bounds.Y;
        bool inCell = table.Owner is TableCell;
        float horizPosition = table.TableFormat.Positioning.HorizPosition;
        float vertPosition = table.TableFormat.Positioning.VertPosition;

        // While kvg is set, the top stays as the caller passed it.
        if (!kvg)
        {
            switch (table.TableFormat.Positioning.VertRelationTo)
            {
                case WelriTec.VerticalRelation.Margin:
                    // Only a relative offset, with no absolute vertical alignment, moves the top;
                    // an absolute alignment leaves bounds.Y unchanged here.
                    if (table.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        if (inCell)
                        {
                            // Owner.Owner.Owner is cast to the enclosing table; unless that table
                            // is an SDT table, the top margin is taken off the current top before
                            // the offset is added.
                            if (!(table.Owner.Owner.Owner as Table).IsSDTTable)
                            {
                                bounds.Y = bounds.Y - margins.Top + vertPosition;
                            }
                            else
                            {
                                bounds.Y += vertPosition;
                            }
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + vertPosition;
                        }
                        else
                        {
                            // A top-level table is measured from the top margin, so a margin of 72
                            // and an offset of 18 put the top at 90.
                            bounds.Y = margins.Top + vertPosition;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Page:
                    if (table.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        if (inCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + vertPosition;
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
                        {
                            // A text box allowed in a cell is measured from the outer table's top,
                            // less the top margin.
                            RectangleF outerBounds = (table.Owner.Owner.Owner.Owner as Table).TableBounds;
                            bounds.Y = outerBounds.Y - margins.Top + vertPosition;
                        }
                        else
                        {
                            // Otherwise the offset is taken from the top of the page.
                            bounds.Y = vertPosition;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Paragraph:
                    if (table.IsTextBox)
                    {
                        Paragraph anchor = table.TextBoxFormat.OwnerBase.OwnerBase as Paragraph;
                        // The top becomes exy() of the anchor paragraph's layout info plus the
                        // offset.
                        bounds.Y = (((DocumentItem)anchor).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutInfo).exy() + vertPosition;
                    }
                    else
                    {
                        // Moving the top down and shrinking the height by the same amount keeps
                        // the bottom fixed: Y 200, height 500 and offset 30 give Y 230 and height
                        // 470.
                        bounds.Y += vertPosition;
                        bounds.Height -= vertPosition;
                    }
                    break;
            }
        }

        if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Character)
        {
            // The raw offset becomes X first; the horizontal relation below can still add to it.
            bounds.X = horizPosition;
        }

        switch (table.TableFormat.Positioning.HorizRelationTo)
        {
            case WelriTec.HorizontalRelation.Column:
                // A nonzero offset wins over HorizPositionAbs, and the break skips the alignment
                // switch.
                if (horizPosition != 0f)
                {
                    if (table.IsTextBoxInTable)
                    {
                        // A positive first-line indent of the anchor paragraph is taken off the
                        // offset.
                        bounds.X += horizPosition - GetAnchorIndent(table);
                    }
                    else
                    {
                        bounds.X += horizPosition;
                    }
                    break;
                }
                switch (table.TableFormat.Positioning.HorizPositionAbs)
                {
                    case WelriTec.HorizontalPosition.Left:
                        if (table.IsTextBox && table.IsTextBoxInTable)
                        {
                            bounds.X += horizPosition - GetAnchorIndent(table);
                        }
                        else
                        {
                            AlignLeft(table, margins, ref bounds, inCell, horizPosition);
                        }
                        break;
                    case WelriTec.HorizontalPosition.Center:
                        CenterTable(table, margins, ref bounds, inCell);
                        break;
                    case WelriTec.HorizontalPosition.Right:
                        if (table.PreferredTableWidth.asn() == WelriTec.FtsWidth.Percentage)
                        {
                            // The right edge stays at bounds.Right: width 400 with a 50 percent
                            // preferred width gives X = Right - 200. With no percentage and a zero
                            // layout width, X is unchanged.
                            bounds.X = bounds.Right - bounds.Width * table.PreferredTableWidth.asl() / 100f;
                        }
                        else if (table.LayoutWidth != 0f)
                        {
                            bounds.X = bounds.Right - table.LayoutWidth;
                        }
                        break;
                }
                break;
            case WelriTec.HorizontalRelation.Margin:
                if (table.IsTextBoxInTable)
                {
                    // Text boxes in tables ignore absolute alignment under Margin.
                    bounds.X += horizPosition - GetAnchorIndent(table);
                    break;
                }
                switch (table.TableFormat.Positioning.HorizPositionAbs)
                {
                    // Right alignment has no case here, so it leaves X unchanged.
                    case WelriTec.HorizontalPosition.None:
                        bounds.X += horizPosition;
                        break;
                    case WelriTec.HorizontalPosition.Left:
                        AlignLeft(table, margins, ref bounds, inCell, horizPosition);
                        break;
                    case WelriTec.HorizontalPosition.Center:
                        CenterTable(table, margins, ref bounds, inCell);
                        break;
                }
                break;
            case WelriTec.HorizontalRelation.Page:
                if (table.IsTextBox && !table.IsTextBoxInTable && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Column && table.TextBox.OwnerParagraph != null)
                {
                    Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
                    // hmk yields a column position, and the text box offset is added to it; a zero
                    // result falls back to the plain offset.
                    float columnPosition = jfc().csn().hmk(ownerParagraph, ((DocumentItem)ownerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutInfo, bounds.Location, jfc(), table.TextBoxFormat);
                    if (columnPosition != 0f)
                    {
                        bounds.X = columnPosition + table.TextBoxFormat.HorizontalPosition;
                    }
                    else if (inCell)
                    {
                        bounds.X += horizPosition;
                    }
                    else
                    {
                        bounds.X = horizPosition;
                    }
                }
                else if (inCell)
                {
                    // Inside a cell the offset is relative to the cell and narrows the width by
                    // the same amount.
                    bounds.X += horizPosition;
                    bounds.Width -= horizPosition;
                }
                else
                {
                    bounds.X = horizPosition;
                }
                break;
        }

        if (originalTop > bounds.Y)
        {
            // Growing the height by the upward move keeps the old top covered: from a top of 300
            // to 250 adds 50.
            bounds.Height = bounds.Height + (originalTop - bounds.Y);
        }

        if (bounds.Y < 0f)
        {
            // Only content that wraps text is clipped at the page top; text boxes behind text, in
            // front of text or inline, and tables without WrapTextAround keep a negative top.
            bool clipToPage;
            if (table.IsTextBox)
            {
                TextWrappingStyle wrapping = table.TextBoxFormat.TextWrappingStyle;
                clipToPage = wrapping != TextWrappingStyle.Behind && wrapping != TextWrappingStyle.InFrontOfText && wrapping != TextWrappingStyle.Inline;
            }
            else
            {
                clipToPage = table.TableFormat.WrapTextAround;
            }
            if (clipToPage)
            {
                // Adding the negative Y to the height keeps the bottom edge where it was.
                bounds.Height += bounds.Y;
                bounds.Y = 0f;
            }
        }

        // Only a non-text-box kvd with an absolute vertical alignment, zero offset, Page relation
        // and no table-cell owner goes on to take the context height.
        if (kvd.IsTextBox
            || kvd.TableFormat.Positioning.VertPositionAbs == WelriTec.VerticalPosition.None
            || kvd.TableFormat.Positioning.VertPosition != 0f
            || kvd.TableFormat.Positioning.VertRelationTo != WelriTec.VerticalRelation.Page
            || kvd.OwnerTextBody is TableCell)
        {
            return;
        }
        RectangleF contextBounds = (jev as LayoutContext).eef();
        bounds.Height = contextBounds.Height;
    }

    private static float GetAnchorIndent(Table table)
    {
        // Returns the owner paragraph's first-line indent only when it is positive; a zero or
        // negative indent, or no owner paragraph, gives 0.
        Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
        if (ownerParagraph != null && ownerParagraph.Format.FirstLineIndent > 0f)
        {
            return ownerParagraph.Format.FirstLineIndent;
        }
        return 0f;
    }

    private void AlignLeft(Table table, MarginsF margins, ref RectangleF bounds, bool inCell, float horizPosition)
    {
        // In a non-SDT cell the left edge may move left, but by no more than kvt(): X 100, kvt() 5
        // and offset -20 give 95.
        if (inCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
        {
            float left = bounds.X + horizPosition;
            if (left < bounds.X - kvt())
            {
                bounds.X = bounds.X - kvt();
            }
            else
            {
                bounds.X = left;
            }
        }
        else if (inCell)
        {
            bounds.X = bounds.X + horizPosition;
        }
        else
        {
            // Outside a cell the offset is measured from the left margin.
            bounds.X = margins.Left + horizPosition;
        }
    }

    private void CenterTable(Table table, MarginsF margins, ref RectangleF bounds, bool inCell)
    {
        // Centers from the cell's current X inside a cell, otherwise from the left margin.
        float origin = inCell ? bounds.X : margins.Left;
        if (table.PreferredTableWidth.asn() == WelriTec.FtsWidth.Percentage)
        {
            // For a percentage width, half the unused share is added: width 400 at 80 percent
            // gives origin + 40.
            bounds.X = origin + bounds.Width * (100f - table.PreferredTableWidth.asl()) / 100f / 2f;
        }
        else if (table.LayoutWidth != 0f)
        {
            Section section = kvd.arx();
            if (section == null)
            {
                // Without a section, bounds width is the centering span; with one, the page client
                // width is: client 468 and layout 300 give origin + 84. A zero layout width leaves
                // X unchanged.
                bounds.X = origin + (bounds.Width - table.LayoutWidth) / 2f;
            }
            else
            {
                bounds.X = origin + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
            }
        }
    }
}
