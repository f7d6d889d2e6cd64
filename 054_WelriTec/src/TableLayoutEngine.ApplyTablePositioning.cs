/*
 * Places a positioned table or text box by adjusting a caller-supplied RectangleF in place.
 * ApplyTablePositioning first handles text boxes inside shapes and returns early. Otherwise it
 * sets the top edge from the vertical relation and the left edge from the horizontal relation,
 * then grows, clips or resets the height. The Column and Margin cases share AlignToLeft and
 * CenterHorizontally, and GetTextBoxFirstLineIndent offsets text boxes that sit in tables. Besides
 * its parameters, the code reads and writes the fields qbe, qbh, eij and eiq.
 */
using System.Drawing;

internal partial class TableLayoutEngine : LayoutBase
{
    private void ApplyTablePositioning(WelriTec.Table table, WelriTec.Documents.MarginsF margins, ref RectangleF bounds)
    {
        // A text box in a shape takes its whole rectangle from TextBoxFormat, and none of the
        // later steps run.
        if (table.IsTextBox && table.TextBoxFormat.IsInShape)
        {
            PointF startPoint = table.TextBoxFormat.StartPoint;
            if (table.TextBoxFormat.IsInGroupShape)
            {
                // In a group shape the start point is offset by the shape's own position; for
                // example, start (10,20) with positions (5,7) gives (15,27).
                bounds = new RectangleF(startPoint.X + table.TextBoxFormat.HorizontalPosition, startPoint.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                return;
            }
            bounds = new RectangleF(startPoint.X, startPoint.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
            // This branch also switches qbe's vertical relation, not the table's, to Paragraph
            // before returning.
            qbe.TableFormat.Positioning.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
            return;
        }

        // The incoming top is kept so that an upward move can be given back as extra height near
        // the end.
        float originalTop = bounds.Y;
        var positioning = table.TableFormat.Positioning;

        // When qbh is set, vertical placement is skipped entirely.
        if (!qbh)
        {
            switch (positioning.VertRelationTo)
            {
                case WelriTec.VerticalRelation.Margin:
                    // Only a relative offset (VertPositionAbs None) moves Y here; other values
                    // leave Y as passed in.
                    if (positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        if (table.Owner is WelriTec.TableCell)
                        {
                            // A nested table outside an SDT table converts Y from page to
                            // margin-relative: Y=100, Top=72, offset 10 gives 38.
                            if ((table.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                                bounds.Y += positioning.VertPosition;
                            else
                                bounds.Y = bounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && !(table.Owner.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else
                        {
                            // A table that is not nested ignores the incoming Y and measures from
                            // the top margin.
                            bounds.Y = margins.Top + positioning.VertPosition;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Page:
                    if (positioning.VertPositionAbs == WelriTec.VerticalPosition.None)
                    {
                        if (table.Owner is WelriTec.TableCell && !(table.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell
                            && !(table.Owner.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            // A text box allowed in a cell is measured from the top of the
                            // enclosing table's bounds, four owner levels up.
                            RectangleF outerBounds = (table.Owner.Owner.Owner.Owner as WelriTec.Table).TableBounds;
                            bounds.Y = outerBounds.Y - margins.Top + positioning.VertPosition;
                        }
                        else
                        {
                            // Otherwise the offset is an absolute page coordinate.
                            bounds.Y = positioning.VertPosition;
                        }
                    }
                    break;
                case WelriTec.VerticalRelation.Paragraph:
                    if (table.IsTextBox)
                    {
                        // The paragraph two owner levels above the format supplies the reference
                        // top through its layout info.
                        WelriTec.Documents.Paragraph paragraph = table.TextBoxFormat.OwnerBase.OwnerBase as WelriTec.Documents.Paragraph;
                        bounds.Y = (((IIndexable)paragraph).GetLayoutInfo() as ParagraphLayoutInfo).GetTop() + positioning.VertPosition;
                    }
                    else
                    {
                        bounds.Y += positioning.VertPosition;
                        // Height shrinks by a downward offset so the bottom edge stays where it
                        // was; an upward one is given back further below.
                        bounds.Height -= System.Math.Max(0f, positioning.VertPosition);
                    }
                    break;
            }
        }

        // For a character origin, X is set absolutely first; the horizontal switch below may still
        // add to it.
        if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Character)
            bounds.X = positioning.HorizPosition;

        switch (positioning.HorizRelationTo)
        {
            case WelriTec.HorizontalRelation.Column:
                // A nonzero offset is applied relative to the current X; only a zero offset falls
                // through to alignment.
                if (positioning.HorizPosition != 0f)
                {
                    if (table.IsTextBoxInTable)
                        bounds.X += positioning.HorizPosition - GetTextBoxFirstLineIndent(table);
                    else
                        bounds.X += positioning.HorizPosition;
                }
                else
                {
                    switch (positioning.HorizPositionAbs)
                    {
                        case WelriTec.HorizontalPosition.Left:
                            if (table.IsTextBox && table.IsTextBoxInTable)
                                bounds.X += positioning.HorizPosition - GetTextBoxFirstLineIndent(table);
                            else
                                AlignToLeft(table, margins, ref bounds);
                            break;
                        case WelriTec.HorizontalPosition.Center:
                            CenterHorizontally(table, margins, ref bounds);
                            break;
                        case WelriTec.HorizontalPosition.Right:
                            // With a percentage width the right edges line up: X=0, width 400 and
                            // 50% give X=400-200=200. If neither width applies, X is unchanged.
                            if (table.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Percentage)
                                bounds.X = bounds.Right - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f;
                            else if (table.LayoutWidth != 0f)
                                bounds.X = bounds.Right - table.LayoutWidth;
                            break;
                    }
                }
                break;
            case WelriTec.HorizontalRelation.Margin:
                // Text boxes in tables shift by offset minus indent regardless of alignment;
                // HorizPositionAbs Right has no case here and leaves X alone.
                if (table.IsTextBoxInTable)
                {
                    bounds.X += positioning.HorizPosition - GetTextBoxFirstLineIndent(table);
                }
                else
                {
                    switch (positioning.HorizPositionAbs)
                    {
                        case WelriTec.HorizontalPosition.None:
                            bounds.X += positioning.HorizPosition;
                            break;
                        case WelriTec.HorizontalPosition.Left:
                            AlignToLeft(table, margins, ref bounds);
                            break;
                        case WelriTec.HorizontalPosition.Center:
                            CenterHorizontally(table, margins, ref bounds);
                            break;
                    }
                }
                break;
            case WelriTec.HorizontalRelation.Page:
                if (table.IsTextBox && !table.IsTextBoxInTable
                    && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column
                    && table.TextBox.OwnerParagraph != null)
                {
                    WelriTec.Documents.Paragraph paragraph = table.TextBox.OwnerParagraph;
                    // The value from ComputeTextBoxY is used as the base for X; zero means no
                    // base, and the offset is applied as in the non-text-box cases.
                    float paragraphPosition = eiq().GetActiveItem().ComputeTextBoxY(paragraph, ((IIndexable)paragraph).GetLayoutInfo() as ParagraphLayoutInfo, bounds.Location, eiq(), table.TextBoxFormat);
                    if (paragraphPosition != 0f)
                        bounds.X = paragraphPosition + table.TextBoxFormat.HorizontalPosition;
                    else if (table.Owner is WelriTec.TableCell)
                        bounds.X += positioning.HorizPosition;
                    else
                        bounds.X = positioning.HorizPosition;
                }
                else if (table.Owner is WelriTec.TableCell)
                {
                    // X and width move together, so the right edge of the cell area stays fixed.
                    bounds.X += positioning.HorizPosition;
                    bounds.Width -= positioning.HorizPosition;
                }
                else
                {
                    bounds.X = positioning.HorizPosition;
                }
                break;
        }

        // If the top moved up, the height grows by the same amount; with the earlier shrink for
        // downward moves the bottom edge stays put. For example, a top of 100 moved to 80 adds 20.
        if (originalTop > bounds.Y)
            bounds.Height = bounds.Height + (originalTop - bounds.Y);

        // A top above the page is cut off only for wrapping objects: Y=-15 with height 200 becomes
        // Y=0 with height 185.
        if (bounds.Y < 0f)
        {
            bool clipToTop;
            if (table.IsTextBox)
            {
                WelriTec.Documents.TextWrappingStyle wrappingStyle = table.TextBoxFormat.TextWrappingStyle;
                // Text boxes behind text, in front of text or inline keep their negative top.
                clipToTop = wrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                    && wrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && wrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline;
            }
            else
            {
                clipToTop = table.TableFormat.WrapTextAround;
            }
            if (clipToTop)
            {
                bounds.Height += bounds.Y;
                bounds.Y = 0f;
            }
        }

        // A non-text-box qbe outside a cell, aligned on the page with zero offset, takes its
        // height from eij's last bounds instead.
        if (!qbe.IsTextBox
            && qbe.TableFormat.Positioning.VertPositionAbs != WelriTec.VerticalPosition.None
            && qbe.TableFormat.Positioning.VertPosition == 0f
            && qbe.TableFormat.Positioning.VertRelationTo == WelriTec.VerticalRelation.Page
            && !(qbe.OwnerTextBody is WelriTec.TableCell))
        {
            RectangleF columnBounds = (eij as SectionLayouter).LastBounds;
            bounds.Height = columnBounds.Height;
        }
    }

    /// <summary>
    /// Gives the owning paragraph's first-line indent only when positive; a null paragraph or a
    /// hanging or zero indent yields 0.
    /// </summary>
    private static float GetTextBoxFirstLineIndent(WelriTec.Table table)
    {
        if (table.TextBox.OwnerParagraph != null && table.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f)
            return table.TextBox.OwnerParagraph.Format.FirstLineIndent;
        return 0f;
    }

    private void AlignToLeft(WelriTec.Table table, WelriTec.Documents.MarginsF margins, ref RectangleF bounds)
    {
        float horizontalPosition = table.TableFormat.Positioning.HorizPosition;
        if (table.Owner is WelriTec.TableCell)
        {
            if ((table.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
            {
                bounds.X += horizontalPosition;
            }
            else
            {
                // With bounds.X=50 and GetLeftOffset() of 10, an offset of -30 gives 20, which is
                // below 40, so X becomes 40.
                float position = bounds.X + horizontalPosition;
                // A table in a cell may move left by at most GetLeftOffset(); a larger negative offset is
                // limited to that amount.
                if (position < bounds.X - GetLeftOffset())
                    bounds.X -= GetLeftOffset();
                else
                    bounds.X = position;
            }
        }
        else
        {
            // A table that is not nested is placed from the left page margin, ignoring the
            // incoming X.
            bounds.X = margins.Left + horizontalPosition;
        }
    }

    private void CenterHorizontally(WelriTec.Table table, WelriTec.Documents.MarginsF margins, ref RectangleF bounds)
    {
        // Nested tables center within their current bounds; others are measured from the left
        // margin.
        float origin = table.Owner is WelriTec.TableCell ? bounds.X : margins.Left;
        if (table.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Percentage)
        {
            // The unused percentage is split evenly: width 400 at 60% gives origin + 400*40/100/2
            // = origin + 80.
            bounds.X = origin + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
        }
        else if (table.LayoutWidth != 0f)
        {
            // A fixed width centers in the section's client width when a section is found,
            // otherwise in the bounds width. A zero LayoutWidth without a percentage width leaves
            // X unchanged.
            WelriTec.Section section = qbe.OwnerSection();
            if (section == null)
                bounds.X = origin + (bounds.Width - table.LayoutWidth) / 2f;
            else
                bounds.X = origin + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
        }
    }
}
