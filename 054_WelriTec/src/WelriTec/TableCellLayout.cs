/*
 * Works out where a floating table, or a table that stands for a text box, goes on the page, by
 * rewriting the rectangle passed in by reference. A text box inside a shape takes its rectangle
 * straight from its text box format and returns early. Any other table first gets its vertical
 * position from the vertical relation, unless qbw is set, and then its horizontal position from
 * the horizontal relation. Last, the height is corrected for any upward move, the top may be
 * clamped to zero, and for one case of the qbt table the height is taken from the section
 * layouter. Note that qbt is read and written next to the parameter table.
 */
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.License;

namespace WelriTec
{
	internal partial class TableCellLayout : LayoutBase
	{
        private void PositionTableRelativeToTextBox(WelriTec.Table table, WelriTec.Documents.MarginsF margins, ref System.Drawing.RectangleF bounds)
        {
            // A text box inside a shape skips every relation, clamp and height step below, so its
            // rectangle is exactly the one built here.
            if (table.IsTextBox && table.TextBoxFormat.IsInShape)
            {
                System.Drawing.PointF startPoint = table.TextBoxFormat.StartPoint;
                // In a group shape the text box's own positions are offsets from the shape's start
                // point, for example start (100, 50) with positions (20, 10) gives a top-left of
                // (120, 60).
                if (table.TextBoxFormat.IsInGroupShape)
                {
                    bounds = new System.Drawing.RectangleF(startPoint.X + table.TextBoxFormat.HorizontalPosition, startPoint.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                    return;
                }
                bounds = new System.Drawing.RectangleF(startPoint.X, startPoint.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
                // This writes the vertical relation of qbt, not of the table parameter, before
                // returning.
                qbt.TableFormat.Positioning.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
                return;
            }

            // The Y before any move is kept so that an upward shift can be given back to the
            // height after both switches.
            float originalY = bounds.Y;

            // When qbw is set the vertical switch is skipped, so Y changes only through the later
            // clamp to zero.
            if (!qbw)
            {
                switch (table.TableFormat.Positioning.VertRelationTo)
                {
                    case VerticalRelation.Margin:
                        // An absolute vertical alignment leaves Y as it came in; this method
                        // applies only numeric offsets.
                        if (table.TableFormat.Positioning.VertPositionAbs != VerticalPosition.None)
                        {
                            break;
                        }
                        if ((table.Owner as WelriTec.TableCell) != null)
                        {
                            if ((table.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                            {
                                bounds.Y += table.TableFormat.Positioning.VertPosition;
                            }
                            else
                            {
                                // Inside a cell the top margin is removed before the offset is
                                // added, for example Y 150, top margin 72 and offset 10 give 88.
                                bounds.Y = bounds.Y - margins.Top + table.TableFormat.Positioning.VertPosition;
                            }
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && !(table.Owner.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + table.TableFormat.Positioning.VertPosition;
                        }
                        else
                        {
                            // A table in the body is placed from the top margin, whatever Y it
                            // came in with.
                            bounds.Y = margins.Top + table.TableFormat.Positioning.VertPosition;
                        }
                        break;
                    case VerticalRelation.Page:
                        if (table.TableFormat.Positioning.VertPositionAbs != VerticalPosition.None)
                        {
                            break;
                        }
                        if ((table.Owner as WelriTec.TableCell) != null && !(table.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            bounds.Y = bounds.Y - margins.Top + table.TableFormat.Positioning.VertPosition;
                        }
                        else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell && !(table.Owner.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                        {
                            // A text box allowed in a cell is measured from the top of the table
                            // four levels up its owner chain, not from the incoming Y.
                            RectangleF outerTableBounds = (table.Owner.Owner.Owner.Owner as WelriTec.Table).TableBounds;
                            bounds.Y = outerTableBounds.Y - margins.Top + table.TableFormat.Positioning.VertPosition;
                        }
                        else
                        {
                            // Outside a cell a page-relative offset is used directly as the
                            // absolute Y.
                            bounds.Y = table.TableFormat.Positioning.VertPosition;
                        }
                        break;
                    case VerticalRelation.Paragraph:
                        if (table.IsTextBox)
                        {
                            WelriTec.Documents.Paragraph anchorParagraph = table.TextBoxFormat.OwnerBase.OwnerBase as WelriTec.Documents.Paragraph;
                            // A text box anchored to a paragraph takes its Y from that paragraph's
                            // layout info, found two owners up from the text box format, plus the
                            // offset.
                            bounds.Y = (((LayoutItem)anchorParagraph).Bounds() as ParagraphLayoutInfo).cdl() + table.TableFormat.Positioning.VertPosition;
                        }
                        else
                        {
                            bounds.Y += table.TableFormat.Positioning.VertPosition;
                            // A downward offset is taken from the height as well, so the bottom
                            // edge stays put; an upward one is given back further below.
                            bounds.Height -= System.Math.Max(0f, table.TableFormat.Positioning.VertPosition);
                        }
                        break;
                }
            }

            // A character-origin text box first gets X set to the raw offset; the horizontal
            // switch below may then shift it further.
            if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Character)
            {
                bounds.X = table.TableFormat.Positioning.HorizPosition;
            }

            // Relations not listed here leave X unchanged.
            switch (table.TableFormat.Positioning.HorizRelationTo)
            {
                case WelriTec.HorizontalRelation.Column:
                    // Alignment values are consulted only when the numeric offset is zero; a
                    // nonzero offset is added to X directly further below.
                    if (table.TableFormat.Positioning.HorizPosition == 0f)
                    {
                        switch (table.TableFormat.Positioning.HorizPositionAbs)
                        {
                            case HorizontalPosition.Left:
                                if (table.IsTextBox && table.IsTextBoxInTable)
                                {
                                    // Only a positive first-line indent of the owning paragraph is
                                    // taken off; a negative indent or a missing paragraph counts
                                    // as zero.
                                    float indent = table.TextBox.OwnerParagraph != null && table.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f ? table.TextBox.OwnerParagraph.Format.FirstLineIndent : 0f;
                                    bounds.X += table.TableFormat.Positioning.HorizPosition - indent;
                                }
                                else if ((table.Owner as WelriTec.TableCell) != null && !(table.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                                {
                                    float shiftedX = bounds.X + table.TableFormat.Positioning.HorizPosition;
                                    // The test is true only when the offset is below the negative
                                    // of qcj(), so a leftward shift is capped at qcj(), for
                                    // example qcj() 5 and offset -12 give X minus 5.
                                    if (shiftedX < bounds.X - qcj())
                                    {
                                        bounds.X = bounds.X - qcj();
                                    }
                                    else
                                    {
                                        bounds.X = shiftedX;
                                    }
                                }
                                else if ((table.Owner as WelriTec.TableCell) != null)
                                {
                                    bounds.X = bounds.X + table.TableFormat.Positioning.HorizPosition;
                                }
                                else
                                {
                                    bounds.X = margins.Left + table.TableFormat.Positioning.HorizPosition;
                                }
                                break;
                            case HorizontalPosition.Center:
                                {
                                    // Centering measures from the incoming X inside a cell and
                                    // from the left margin elsewhere.
                                    float originX = (table.Owner as WelriTec.TableCell) != null ? bounds.X : margins.Left;
                                    if (table.PreferredTableWidth.biy() == WelriTec.FtsWidth.Percentage)
                                    {
                                        // With a percentage width the free space is split evenly,
                                        // for example width 500 and 80 percent give originX plus
                                        // 500 * 20 / 100 / 2 = originX + 50.
                                        bounds.X = originX + bounds.Width * (100f - table.PreferredTableWidth.biw()) / 100f / 2f;
                                    }
                                    else if (table.LayoutWidth != 0f)
                                    {
                                        // When qbt.bif() yields a section, centering uses the page
                                        // client width instead of the incoming rectangle's width.
                                        WelriTec.Section section = qbt.bif();
                                        if (section != null)
                                            bounds.X = originX + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                                        else
                                            bounds.X = originX + (bounds.Width - table.LayoutWidth) / 2f;
                                    }
                                }
                                break;
                            case HorizontalPosition.Right:
                                if (table.PreferredTableWidth.biy() == WelriTec.FtsWidth.Percentage)
                                {
                                    // With a percentage width the right edge is kept, for example
                                    // Right 600, width 500 and 80 percent give 600 - 400 = 200.
                                    bounds.X = bounds.Right - bounds.Width * table.PreferredTableWidth.biw() / 100f;
                                }
                                else if (table.LayoutWidth != 0f)
                                {
                                    // A zero layout width leaves X unchanged.
                                    bounds.X = bounds.Right - table.LayoutWidth;
                                }
                                break;
                        }
                    }
                    else if (table.IsTextBoxInTable)
                    {
                        float indent = table.TextBox.OwnerParagraph != null && table.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f ? table.TextBox.OwnerParagraph.Format.FirstLineIndent : 0f;
                        bounds.X += table.TableFormat.Positioning.HorizPosition - indent;
                    }
                    else
                    {
                        bounds.X += table.TableFormat.Positioning.HorizPosition;
                    }
                    break;
                case WelriTec.HorizontalRelation.Margin:
                    // A text box in a table takes the offset minus any positive first-line indent
                    // and never reaches the alignment switch.
                    if (table.IsTextBoxInTable)
                    {
                        float indent = table.TextBox.OwnerParagraph != null && table.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f ? table.TextBox.OwnerParagraph.Format.FirstLineIndent : 0f;
                        bounds.X += table.TableFormat.Positioning.HorizPosition - indent;
                        break;
                    }
                    switch (table.TableFormat.Positioning.HorizPositionAbs)
                    {
                        // With no alignment the offset is added to the current X; a Right
                        // alignment has no case here and leaves X unchanged.
                        case HorizontalPosition.None:
                            bounds.X += table.TableFormat.Positioning.HorizPosition;
                            break;
                        case HorizontalPosition.Left:
                            if ((table.Owner as WelriTec.TableCell) != null && !(table.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
                            {
                                float shiftedX = bounds.X + table.TableFormat.Positioning.HorizPosition;
                                // Same cap as in the column case: a leftward shift inside a
                                // non-SDT cell goes no further than qcj().
                                if (shiftedX < bounds.X - qcj())
                                {
                                    bounds.X = bounds.X - qcj();
                                }
                                else
                                {
                                    bounds.X = shiftedX;
                                }
                            }
                            else if ((table.Owner as WelriTec.TableCell) != null)
                            {
                                bounds.X = bounds.X + table.TableFormat.Positioning.HorizPosition;
                            }
                            else
                            {
                                bounds.X = margins.Left + table.TableFormat.Positioning.HorizPosition;
                            }
                            break;
                        case HorizontalPosition.Center:
                            {
                                float originX = (table.Owner as WelriTec.TableCell) != null ? bounds.X : margins.Left;
                                if (table.PreferredTableWidth.biy() == WelriTec.FtsWidth.Percentage)
                                {
                                    bounds.X = originX + bounds.Width * (100f - table.PreferredTableWidth.biw()) / 100f / 2f;
                                }
                                else if (table.LayoutWidth != 0f)
                                {
                                    WelriTec.Section section = qbt.bif();
                                    if (section != null)
                                        bounds.X = originX + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                                    else
                                        bounds.X = originX + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                            }
                            break;
                    }
                    break;
                case WelriTec.HorizontalRelation.Page:
                    // A column-origin text box that is not in a table and has an owner paragraph
                    // is placed from an X computed for that paragraph.
                    if (table.IsTextBox && !table.IsTextBoxInTable && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column && table.TextBox.OwnerParagraph != null)
                    {
                        WelriTec.Documents.Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
                        float paragraphX = eje().hzj().vkg(ownerParagraph, ((LayoutItem)ownerParagraph).Bounds() as ParagraphLayoutInfo, bounds.Location, eje(), table.TextBoxFormat);
                        // A result of zero counts as no position, so the fallbacks below use the
                        // offset instead.
                        if (paragraphX != 0f)
                        {
                            bounds.X = paragraphX + table.TextBoxFormat.HorizontalPosition;
                        }
                        else if ((table.Owner as WelriTec.TableCell) != null)
                        {
                            bounds.X += table.TableFormat.Positioning.HorizPosition;
                        }
                        else
                        {
                            bounds.X = table.TableFormat.Positioning.HorizPosition;
                        }
                    }
                    else if ((table.Owner as WelriTec.TableCell) != null)
                    {
                        bounds.X += table.TableFormat.Positioning.HorizPosition;
                        // The width shrinks by the same amount, so a page-relative shift inside a
                        // cell keeps the right edge in place.
                        bounds.Width -= table.TableFormat.Positioning.HorizPosition;
                    }
                    else
                    {
                        bounds.X = table.TableFormat.Positioning.HorizPosition;
                    }
                    break;
            }

            // If the table moved up, the height grows by the same amount, for example original Y
            // 100 and new Y 40 add 60.
            if (originalY > bounds.Y)
            {
                bounds.Height = bounds.Height + (originalY - bounds.Y);
            }
            // A negative Y is clamped only for wrapping content; text boxes behind, in front of or
            // inline with the text, and tables without text wrapping around them, keep their
            // negative Y.
            if (bounds.Y < 0f)
            {
                bool moveToTop;
                if (table.IsTextBox)
                {
                    WelriTec.Documents.TextWrappingStyle wrappingStyle = table.TextBoxFormat.TextWrappingStyle;
                    moveToTop = wrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                        && wrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                        && wrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline;
                }
                else
                {
                    moveToTop = table.TableFormat.WrapTextAround;
                }
                if (moveToTop)
                {
                    // Because Y is negative, adding it to the height takes the part above the page
                    // out, for example Y -20 and height 300 give Y 0 and height 280.
                    bounds.Height += bounds.Y;
                    bounds.Y = 0f;
                }
            }
            // This last step reads qbt, not the parameter: a non-text-box table aligned to the
            // page with a zero offset that is not inside a cell.
            if (!qbt.IsTextBox
                && qbt.TableFormat.Positioning.VertPositionAbs != VerticalPosition.None
                && qbt.TableFormat.Positioning.VertPosition == 0f
                && qbt.TableFormat.Positioning.VertRelationTo == VerticalRelation.Page
                && (qbt.OwnerTextBody as WelriTec.TableCell) == null)
            {
                // The height is replaced by that of the section layouter's last bounds, which
                // needs eix to be a SectionLayouter.
                RectangleF lastBounds = (eix as SectionLayouter).LastBounds();
                bounds.Height = lastBounds.Height;
            }
        }
    }
}
