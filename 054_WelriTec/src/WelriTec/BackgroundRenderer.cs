/*
 * Draws the borders of one laid-out paragraph, working from the paragraph, its format and the
 * layouter that holds its line widgets. It resolves each side's border from the paragraph's own
 * format or, failing that, its style, then builds a border box from the layout bounds. That box is
 * corrected for hanging first lines, indents, the cell or page right edge, gaps after the previous
 * widget, frame sizing and border spacing. Neighbouring paragraphs, including those reached
 * through a content control, are checked so that matching bordered paragraphs share one box
 * without a line between them. When the section aligns borders with page edges, drawing is clipped
 * and the PDF or GDI graphics state is saved first and restored at the end.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using WelriTec.Fields;

namespace WelriTec
{
    internal partial class BackgroundRenderer : JobBase, IDisposable
    {
        #region Paragraph Background Draw

        /// <summary>
        /// Draws the left, top, right, bottom and between-paragraph borders for the paragraph laid
        /// out by the layouter, using paraFormat for indents, spacing and frame data. It also uses
        /// the effective format to compare this paragraph with its neighbours. It draws nothing
        /// when no resolved border has a type other than None.
        /// </summary>
        private void DrawParagraphBackground(Paragraph para, ParagraphFormat paraFormat, PageLayouter layouter)
        {
            //A paragraph whose last line ends with a break other than a line break is skipped.
            if (layouter.GetChildWidgets().GetLast() != null && layouter.GetChildWidgets().GetLast().GetChildWidgets().GetLast() != null)
            {
                // The entity of the last child of the last line widget is tested, so a paragraph
                // ending in a page, column or other non-line break returns before any clip is set.
                Break lastBreak = layouter.GetChildWidgets().GetLast().GetChildWidgets().GetLast().GetEntity() as Break;
                if (lastBreak != null && lastBreak.BreakType != BreakType.LineBreak)
                    return;
            }

            //get paragraph format
            ParagraphFormat effectiveFormat = para.GetEffectiveFormat();
            Section section = para.GetOwnerSection();
            // When this flag is set, page borders are drawn first and the paragraph borders are
            // clipped to the horizontal clip range. Otherwise no clip or saved state is used.
            bool altBorder = section.PageSetup.AlignBordersAndEdges;

            GraphicsState state = null;
            if (altBorder)
            {
                DrawAlignedPageBorders(section, layouter);
                // float.MinValue marks an unset clip edge. It is widened to just past the page, so
                // on a 612-wide page an unset right edge gives 613 and the clip covers the whole
                // width.
                float clipLeft = m_clipLeft == float.MinValue ? -1f : m_clipLeft;
                float clipRight = m_clipRight == float.MinValue ? GetPageSize().Width + 1f : m_clipRight;
                RectangleF clipBounds = new RectangleF(clipLeft, -1f, clipRight - clipLeft, GetPageSize().Height + 1f);
                if (IsPdfRendering())
                {
                    // The PDF graphics keep their own saved state, which the later Restore call
                    // pops. The GDI path instead holds the returned GraphicsState in state.
                    GetPdfGraphics().Save();
                    GetPdfGraphics().SetClip(clipBounds);
                }
                else
                {
                    state = graphics.Save();
                    graphics.SetClip(clipBounds);
                }
            }

            Borders paraBorders = paraFormat.Borders;
            Borders styleBorders = para.ParaStyle.ParagraphFormat.Borders;
            Borders nextHorizontalBorders = null;

            // A direct border wins when it has a type or was explicitly changed, so an explicit
            // None on the paragraph overrides a style border. An untouched None falls back to the
            // style's border.
            Border leftBorder = (paraBorders.Left.BorderType != BorderStyle.None || paraBorders.Left.IsChanged) ? paraBorders.Left : styleBorders.Left;
            Border rightBorder = (paraBorders.Right.BorderType != BorderStyle.None || paraBorders.Right.IsChanged) ? paraBorders.Right : styleBorders.Right;
            Border topBorder = (paraBorders.Top.BorderType != BorderStyle.None || paraBorders.Top.IsChanged) ? paraBorders.Top : styleBorders.Top;
            Border bottomBorder = (paraBorders.Bottom.BorderType != BorderStyle.None || paraBorders.Bottom.IsChanged) ? paraBorders.Bottom : styleBorders.Bottom;
            Border horizontalBorder = (paraBorders.Horizontal.BorderType != BorderStyle.None || paraBorders.Horizontal.IsChanged) ? paraBorders.Horizontal : styleBorders.Horizontal;

            if (leftBorder.BorderType != BorderStyle.None || rightBorder.BorderType != BorderStyle.None || topBorder.BorderType != BorderStyle.None
                || bottomBorder.BorderType != BorderStyle.None || horizontalBorder.BorderType != BorderStyle.None)
            {
                //get bounds of paragraph
                RectangleF paraBounds = layouter.GetBounds();
                bool drawBottom = true;
                bool drawTop = true;
                LineSpacingInfo spacing = layouter.GetEntity().GetLayoutInfo().GetSpacing();

                // If the first line starts left of the paragraph bounds, as with a hanging indent,
                // the box is widened to the left by that offset and keeps its right edge.
                if (layouter.GetChildWidgets().Count >= 1 && layouter.GetChildWidgets().GetItem(0).GetEntity() is Paragraph)
                {
                    RectangleF firstLineBounds = layouter.GetChildWidgets().GetItem(0).GetBounds();
                    if (firstLineBounds.X < paraBounds.X)
                    {
                        float offset = paraBounds.X - firstLineBounds.X;
                        paraBounds = new RectangleF(new PointF(paraBounds.X - offset, paraBounds.Y), new SizeF(paraBounds.Width + offset, paraBounds.Height));
                    }
                }

                //restrict the left and right part
                paraBounds.Width = paraBounds.Width - paraFormat.LeftIndent - paraFormat.RightIndent;
                float right = paraBounds.Right;

                // Inside a table cell the right edge is the cell's right side minus cell spacing,
                // right padding and right indent. For example, cellLeft 100, width 200, no
                // spacing, padding 5.4 and no indent give right = 294.6.
                if (para.IsInCell)
                {
                    TableCell cell = para.Owner as TableCell;
                    TableRow row = cell.OwnerRow;
                    Table table = row.OwnerTable;
                    // The row and table are read from cell before this null check.
                    if (cell != null)
                    {
                        float cellLeft = cell.Bounds.Left;
                        float cellWidth = cell.LayoutWidth;
                        float rightPadding = 0f;
                        float currentCellSpacing;
                        // A row spacing of -1 means the row has no own value, so the table's
                        // spacing applies. Negative results are then clamped to zero.
                        if (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f)
                            currentCellSpacing = row.RowFormat.CellSpacingEx;
                        else
                            currentCellSpacing = table.TableFormat.CellSpacingEx;
                        currentCellSpacing = currentCellSpacing > 0f ? currentCellSpacing : 0f;

                        // Right padding is looked up in order: the cell's own, then non-empty row
                        // padding, then non-empty table padding. The 5.4 default is used only when
                        // both row and table paddings are default, and otherwise it stays 0.
                        if (!cell.CellFormat.SamePaddingsAsTable)
                            rightPadding = cell.CellFormat.Paddings.Right;
                        else if (!row.RowFormat.Paddings.IsEmpty)
                            rightPadding = row.RowFormat.Paddings.Right;
                        else if (!table.TableFormat.Paddings.IsEmpty)
                            rightPadding = table.TableFormat.Paddings.Right;
                        else if (row.RowFormat.Paddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                            rightPadding = 5.4f;

                        right = cellLeft + cellWidth - currentCellSpacing - rightPadding - paraFormat.RightIndent;
                    }
                }
                else
                {
                    Section ownerSection = para.GetOwnerSection();
                    // Outside tables the right edge is taken from the page margin only for
                    // single-column sections. Multi-column sections keep the layout's right edge.
                    if (ownerSection != null && ownerSection.Columns.Count <= 1)
                    {
                        SizeF size = ownerSection.PageSetup.PageSize;
                        right = size.Width - ownerSection.PageSetup.Margins.Right - paraFormat.RightIndent;
                    }
                }

                // Edges are compared after rounding to two decimals so float noise does not resize
                // the box. When they differ, the width is reset so the box ends exactly at right.
                if (Math.Round((double)paraBounds.Right, 2) != Math.Round((double)right, 2))
                    paraBounds.Width = right - paraBounds.X;

                float previousBottom = GetPreviousBottom(layouter);
                // If the box neither touches the previous widget's bottom nor meets it after
                // adding the top spacing, it is stretched upward to that bottom. With a previous
                // bottom of 100 and a top of 110, Y becomes 100 and the height grows by 10.
                if (FloatHelper.Compare(previousBottom, paraBounds.Top, 0.005f) != 0
                    && FloatHelper.Compare((float)(paraBounds.Top + spacing.GetTopSpacing()), previousBottom, 0.005f) != 0)
                {
                    float offset = paraBounds.Y - previousBottom;
                    paraBounds.Y = previousBottom;
                    paraBounds.Height += offset;
                }

                //Frame paragraphs take the size of their lines.
                if (paraFormat.IsFrame && layouter.GetChildWidgets().Count > 0 && layouter.GetChildWidgets().GetItem(0).GetEntity() is Paragraph)
                {
                    // The frame width starts as the first line's right minus the box left, and its
                    // height as that line's height. Exact replaces the width with the frame width,
                    // and AtLeast grows it to the widest line. Every further line adds its height,
                    // and indents are subtracted at the end.
                    RectangleF firstLineBounds = layouter.GetChildWidgets().GetItem(0).GetBounds();
                    SizeF frameSize = new SizeF(firstLineBounds.Right - paraBounds.X, firstLineBounds.Height);
                    if (paraFormat.FrameWidthRule == FrameSizeRule.Exact)
                        frameSize.Width = paraFormat.FrameWidthEx;

                    int lineCount = layouter.GetChildWidgets().Count;
                    for (int i = 1; i < lineCount; i++)
                    {
                        RectangleF lineBounds = layouter.GetChildWidgets().GetItem(i).GetBounds();
                        if (paraFormat.FrameWidthRule == FrameSizeRule.AtLeast)
                            frameSize.Width = Math.Max(frameSize.Width, lineBounds.Right - paraBounds.X);
                        frameSize.Height += lineBounds.Height;
                    }

                    if (paraFormat.LeftIndent != 0f)
                        frameSize.Width -= paraFormat.LeftIndent;
                    if (paraFormat.RightIndent != 0f)
                        frameSize.Width -= paraFormat.RightIndent;
                    paraBounds = new RectangleF(paraBounds.Location, frameSize);
                }

                ParagraphLayoutInfo layoutInfo = layouter.GetEntity().GetLayoutInfo() as ParagraphLayoutInfo;
                // When the layout info has a nonzero X position, the box moves left to it and
                // widens by the same shift, so its right edge stays put. A zero position leaves
                // the box unchanged.
                if (layoutInfo != null && layoutInfo.GetXPosition() != 0f)
                {
                    float shift = paraBounds.X - layoutInfo.GetXPosition();
                    paraBounds.X -= shift;
                    paraBounds.Width += shift;
                }

                if (leftBorder != null)
                {
                    // Each side is pushed out by the border's space plus 1.4 minus 0.6 of its line
                    // width. A space of 4 with a 1-point line moves the edge out by 4 + 0.8 = 4.8.
                    float extent = leftBorder.Space + (1.4f - leftBorder.LineWidth * 0.6f);
                    paraBounds.X -= extent;
                    paraBounds.Width += extent;
                }
                if (rightBorder != null)
                {
                    float extent = rightBorder.Space + (1.4f - rightBorder.LineWidth * 0.6f);
                    paraBounds.Width += extent;
                }

                //Find the next paragraph, also beyond a content control.
                IDocumentObject next = para.NextSibling;
                // A paragraph that is the last child of a content control has no paragraph
                // sibling, so the object after the control in the control's owner is used instead.
                // The index <= Count - 2 check keeps index + 1 inside the list and yields null
                // otherwise.
                if (!(next is Paragraph) && para.Owner is SDTContent && para.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject ico = para.Owner.Owner.Owner as ICompositeObject;
                    int index = ico.ChildObjects.IndexOf(para.Owner.Owner);
                    next = (index >= 0 && index <= ico.ChildObjects.Count - 2) ? ico.ChildObjects[index + 1] : null;
                }
                // A following content control is entered, and its first child stands in as the
                // next paragraph.
                if (next is StructureDocumentTag)
                    next = (next as StructureDocumentTag).ChildObjects.FirstItem;

                if (next is Paragraph)
                {
                    Paragraph nextPara = next as Paragraph;
                    ParagraphFormat nextFormat = nextPara.GetEffectiveFormat();
                    Borders nextBorders;
                    // The next paragraph's borders come from its direct format or else its style.
                    // Two flags are checked separately: NoBorder selects the borders used for
                    // merging, and NoBorderEx selects those used for the horizontal line.
                    if (!nextPara.Format.Borders.NoBorder)
                        nextBorders = nextPara.Format.Borders;
                    else if (nextPara.ParaStyle != null && nextPara.ParaStyle.ParagraphFormat != null)
                        nextBorders = nextPara.ParaStyle.ParagraphFormat.Borders;
                    else
                        nextBorders = null;

                    if (!nextPara.Format.Borders.NoBorderEx)
                        nextHorizontalBorders = nextPara.Format.Borders;
                    else if (nextPara.ParaStyle != null && nextPara.ParaStyle.ParagraphFormat != null)
                        nextHorizontalBorders = nextPara.ParaStyle.ParagraphFormat.Borders;
                    else
                        nextHorizontalBorders = null;

                    //Paragraphs with the same borders and indents share one border box.
                    if (nextBorders != null && !nextBorders.NoBorder && effectiveFormat.HasSameBorders(nextFormat) && effectiveFormat.HasSameIndents(nextFormat)
                        && (!nextPara.SectionEndMark || !string.IsNullOrEmpty(nextPara.Text)))
                    {
                        // The bottom line is suppressed when the next paragraph's top border
                        // exists and matches this bottom, or when its top and bottom both match
                        // this paragraph's.
                        if ((nextBorders.Top.BorderType != BorderStyle.None && IsSameBorder(nextBorders.Top, bottomBorder))
                            || (IsSameBorder(nextBorders.Bottom, bottomBorder) && IsSameBorder(nextBorders.Top, topBorder)))
                            drawBottom = false;
                    }

                    // When merged, the box is extended by this paragraph's after-spacing and
                    // bottom line spacing so the side borders run through the gap. The extension
                    // is skipped when contextual spacing is on and both paragraphs share a style
                    // name.
                    if (!drawBottom && (!paraFormat.IsContextualSpacing || para.ParaStyle.Name != nextPara.ParaStyle.Name))
                    {
                        paraBounds.Height += paraFormat.AfterSpacing;
                        paraBounds.Height += (float)spacing.GetBottomSpacing();
                    }
                }

                //Find the previous paragraph, also beyond a content control.
                IDocumentObject obj = para.PreviousSibling;
                // This mirrors the next-paragraph search: index >= 1 makes index - 1 valid, and
                // the last child of a preceding content control stands in as the previous
                // paragraph.
                if (!(obj is Paragraph) && para.Owner is SDTContent && para.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject ico = para.Owner.Owner.Owner as ICompositeObject;
                    int index = ico.ChildObjects.IndexOf(para.Owner.Owner);
                    obj = (index >= 1 && index <= ico.ChildObjects.Count - 1) ? ico.ChildObjects[index - 1] : null;
                }
                if (obj is StructureDocumentTag)
                    obj = (obj as StructureDocumentTag).ChildObjects.LastItem;

                if (obj is Paragraph)
                {
                    Paragraph previousPara = obj as Paragraph;
                    ParagraphFormat previousFormat = previousPara.GetEffectiveFormat();
                    Borders previousBorders;
                    if (!previousPara.Format.Borders.NoBorder)
                        previousBorders = previousPara.Format.Borders;
                    else if (previousPara.ParaStyle != null && previousPara.ParaStyle.ParagraphFormat != null)
                        previousBorders = previousPara.ParaStyle.ParagraphFormat.Borders;
                    else
                        previousBorders = null;

                    if (previousBorders != null && !previousBorders.NoBorder && effectiveFormat.HasSameBorders(previousFormat) && effectiveFormat.HasSameIndents(previousFormat))
                    {
                        // The top line is suppressed when the previous bottom border exists and
                        // matches this top, or when its bottom and top both match this
                        // paragraph's.
                        if ((previousBorders.Bottom.BorderType != BorderStyle.None && IsSameBorder(previousBorders.Bottom, topBorder))
                            || (IsSameBorder(previousBorders.Bottom, bottomBorder) && IsSameBorder(previousBorders.Top, topBorder)))
                            drawTop = false;
                    }

                    // The box then moves up and grows by the before-spacing and the top line
                    // spacing, closing the gap to the previous paragraph's box.
                    if (!drawTop && (!paraFormat.IsContextualSpacing || para.ParaStyle.Name != previousPara.ParaStyle.Name))
                    {
                        paraBounds.Y -= paraFormat.BeforeSpacing;
                        paraBounds.Height += paraFormat.BeforeSpacing;
                        paraBounds.Y -= (float)spacing.GetTopSpacing();
                        paraBounds.Height += (float)spacing.GetTopSpacing();
                    }
                }

                float leftWidth = leftBorder.LineWidth;
                float rightWidth = rightBorder.LineWidth;
                float topWidth = topBorder.LineWidth;
                float bottomWidth = bottomBorder.LineWidth;
                // Only when a bottom line is drawn is the bottom edge pulled up by its width, so
                // the line sits inside the box. A merged paragraph keeps the full bottom so its
                // side borders meet the next one.
                float bottom = drawBottom ? paraBounds.Bottom - bottomWidth : paraBounds.Bottom;
                float horizontalWidth = horizontalBorder.LineWidth;
                bool bottomDrawn = false;

                //Get the left border of paragraph
                if (leftBorder.BorderType != BorderStyle.None)
                {
                    // Side lines sit 0.6 of their width outside the box edge, so a 1-point left
                    // border is centred 0.6 left of paraBounds.Left. The end points are shifted by
                    // half the width difference and 0.6 of the top and bottom widths so the
                    // corners meet.
                    DrawBorder(leftBorder, new PointF(paraBounds.Left - leftWidth * 0.6f, paraBounds.Top + (leftWidth - topWidth) / 2 - topWidth * 0.6f),
                        new PointF(paraBounds.Left - leftWidth * 0.6f, bottom - (leftWidth - bottomWidth) / 2 + bottomWidth * 0.6f));
                }
                //Get the top border of paragraph
                if (topBorder.BorderType != BorderStyle.None && drawTop)
                {
                    DrawBorder(topBorder, new PointF(paraBounds.Left + (topWidth - leftWidth) / 2, paraBounds.Top - topWidth * 0.6f),
                        new PointF(paraBounds.Right - (topWidth - rightWidth) / 2, paraBounds.Top - topWidth * 0.6f));
                }
                //Get the right border of paragraph
                if (rightBorder.BorderType != BorderStyle.None)
                {
                    // A shadow is drawn first in black, one line width further out and one top or
                    // bottom width lower, and the border itself is drawn over it.
                    if (rightBorder.Shadow)
                    {
                        DrawBorder(rightBorder, new PointF(paraBounds.Right + rightWidth * 0.6f + rightWidth, paraBounds.Top - (rightWidth - topWidth) / 2 - topWidth * 0.6f + topWidth),
                            new PointF(paraBounds.Right + rightWidth * 0.6f + rightWidth, paraBounds.Bottom + (rightWidth - bottomWidth) / 2 + bottomWidth * 0.6f + bottomWidth), Color.Black);
                    }
                    DrawBorder(rightBorder, new PointF(paraBounds.Right + rightWidth * 0.6f, paraBounds.Top + (rightWidth - topWidth) / 2 - topWidth * 0.6f),
                        new PointF(paraBounds.Right + rightWidth * 0.6f, bottom - (rightWidth - bottomWidth) / 2 + bottomWidth * 0.6f));
                }
                //Get the bottom border of paragraph
                if (bottomBorder.BorderType != BorderStyle.None && drawBottom)
                {
                    if (bottomBorder.Shadow)
                    {
                        DrawBorder(bottomBorder, new PointF(paraBounds.Left + (bottomWidth - leftWidth) / 2 + leftWidth, bottom + bottomWidth * 0.6f + bottomWidth),
                            new PointF(paraBounds.Right - (bottomWidth - rightWidth) / 2 + leftWidth, bottom + bottomWidth * 0.6f + bottomWidth), Color.Black);
                    }
                    DrawBorder(bottomBorder, new PointF(paraBounds.Left + (bottomWidth - leftWidth) / 2, bottom + bottomWidth * 0.6f),
                        new PointF(paraBounds.Right - (bottomWidth - rightWidth) / 2, bottom + bottomWidth * 0.6f));
                    // This records that a bottom line was drawn, which rules out the
                    // between-paragraph line below.
                    bottomDrawn = true;
                }
                //Get the border between this paragraph and the next one
                if (!bottomDrawn && para.NextSibling is Paragraph && nextHorizontalBorders != null && !nextHorizontalBorders.NoBorderEx
                    && horizontalBorder.BorderType != BorderStyle.None)
                {
                    DrawBorder(horizontalBorder, new PointF(paraBounds.Left + (bottomWidth - leftWidth) / 2, bottom + horizontalWidth * 0.6f),
                        new PointF(paraBounds.Right - (bottomWidth - rightWidth) / 2, bottom + horizontalWidth * 0.6f));
                }
            }

            if (altBorder)
            {
                // The clip is reset and the state restored only on the branch that set it, which
                // mirrors the earlier Save and SetClip calls.
                if (IsPdfRendering())
                {
                    GetPdfGraphics().ResetClip();
                    GetPdfGraphics().Restore();
                }
                else if (state != null)
                {
                    graphics.ResetClip();
                    graphics.Restore(state);
                }
            }
        }

        #endregion
    }
}
