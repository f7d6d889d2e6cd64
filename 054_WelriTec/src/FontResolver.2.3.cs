/*
 * FontResolver.cs
 */

using System;

internal partial class FontResolver : PageLayouter, System.IDisposable {

    /// <summary>获取指定段落的边框矩形。</summary>
    /// <param name="paragraph">段落对象。</param>
    /// <param name="layoutItem">段落的布局项。</param>
    internal System.Drawing.RectangleF GetParagraphBounds(WelriTec.Documents.Paragraph paragraph, LayoutItem layoutItem) {
        bool drawBottomBorder = true;
        bool drawTopBorder = true;
        return ComputeParagraphBounds(paragraph, layoutItem, out drawBottomBorder, out drawTopBorder);
    }

    /// <summary>获取指定段落的边框矩形。</summary>
    /// <param name="paragraph">段落对象。</param>
    /// <param name="layoutItem">段落的布局项。</param>
    /// <param name="drawBottomBorder">是否需要绘制下边框；与下一段落边框相同时为 false。</param>
    /// <param name="drawTopBorder">是否需要绘制上边框；与上一段落边框相同时为 false。</param>
    private System.Drawing.RectangleF ComputeParagraphBounds(WelriTec.Documents.Paragraph paragraph, LayoutItem layoutItem, out bool drawBottomBorder, out bool drawTopBorder) {
        // Both flags start true and are only cleared further down, when a neighbouring paragraph
        // carries a matching border, so callers that ignore them still see full borders.
        drawBottomBorder = true;
        drawTopBorder = true;
        WelriTec.Formatting.ParagraphFormat paragraphFormat = paragraph.Format;
        WelriTec.Documents.Borders borders = paragraphFormat.Borders;
        WelriTec.Documents.Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;

        // A side uses the paragraph's own border when it has a visible type or has been marked
        // changed, and otherwise falls back to the style's border. A border explicitly set to None
        // therefore stays None rather than inheriting from the style.
        WelriTec.Formatting.Border leftBorder = (borders.Left.BorderType != WelriTec.Documents.BorderStyle.None || borders.Left.IsChanged) ? borders.Left : styleBorders.Left;
        WelriTec.Formatting.Border rightBorder = (borders.Right.BorderType != WelriTec.Documents.BorderStyle.None || borders.Right.IsChanged) ? borders.Right : styleBorders.Right;
        WelriTec.Formatting.Border topBorder = (borders.Top.BorderType != WelriTec.Documents.BorderStyle.None || borders.Top.IsChanged) ? borders.Top : styleBorders.Top;
        WelriTec.Formatting.Border bottomBorder = (borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None || borders.Bottom.IsChanged) ? borders.Bottom : styleBorders.Bottom;

        System.Drawing.RectangleF result = layoutItem.itg();
        SpacingInfo spacing = layoutItem.itk().__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6();

        // When the item has exactly one child and that child holds a paragraph, a first line
        // starting left of the item is absorbed. For example, result.X 72 and line X 54 give shift
        // 18, so X becomes 54 and the width grows by 18.
        if (layoutItem.itl().Count == 1 && layoutItem.itl().iue(0).itk() is WelriTec.Documents.Paragraph) {
            System.Drawing.RectangleF firstLine = layoutItem.itl().iue(0).itg();
            if (firstLine.X < result.X) {
                float shift = result.X - firstLine.X;
                result = new System.Drawing.RectangleF(new System.Drawing.PointF(result.X - shift, result.Y), new System.Drawing.SizeF(result.Width + shift, result.Height));
            }
        }

        // Only the width shrinks by both indents; X is not moved here, so the right edge pulls in
        // by the sum of the indents.
        result.Width = result.Width - paragraphFormat.LeftIndent - paragraphFormat.RightIndent;
        float rightEdge = result.Right;

        if (paragraph.IsInCell) {
            WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
            WelriTec.TableRow ownerRow = tableCell.OwnerRow;
            WelriTec.Table ownerTable = ownerRow.OwnerTable;
            if (tableCell != null) {
                float cellLeft = tableCell.Bounds.Left;
                float cellWidth = tableCell.LayoutWidth;
                float rightPadding = 0f;
                // A row cell spacing of -1 means the row has none of its own, so the table's value
                // is used. Negative results are clamped to zero on the next line.
                float cellSpacing = (ownerRow.RowFormat != null && ownerRow.RowFormat.CellSpacingEx != -1f)
                    ? ownerRow.RowFormat.CellSpacingEx
                    : ownerTable.TableFormat.CellSpacingEx;
                cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;

                // Right padding comes from the first source that applies: the cell's own paddings,
                // then non-empty row paddings, then non-empty table paddings, then 5.4 when both
                // row and table are default.
                if (!tableCell.CellFormat.SamePaddingsAsTable) {
                    rightPadding = tableCell.CellFormat.Paddings.Right;
                } else if (!ownerRow.RowFormat.Paddings.IsEmpty) {
                    rightPadding = ownerRow.RowFormat.Paddings.Right;
                } else if (!ownerTable.TableFormat.Paddings.IsEmpty) {
                    rightPadding = ownerTable.TableFormat.Paddings.Right;
                } else if (ownerRow.RowFormat.Paddings.IsDefault && ownerTable.TableFormat.Paddings.IsDefault) {
                    rightPadding = 5.4f;
                }
                // With cellLeft 100, width 200, spacing 2, padding 5.4 and no indent, the right
                // edge is 292.6.
                rightEdge = cellLeft + cellWidth - cellSpacing - rightPadding - paragraphFormat.RightIndent;
            }
        } else {
            WelriTec.Section section;
            // The section comes from the layout parent when itj().lhn() is set, else from
            // paragraph.adne(). Only single-column sections reset the right edge; multi-column
            // ones keep result.Right.
            if (layoutItem.itj() != null && layoutItem.itj().lhn() != null) {
                section = layoutItem.itj().lhn() as WelriTec.Section;
            } else {
                section = paragraph.adne();
            }
            if (section != null && section.Columns.Count <= 1) {
                System.Drawing.SizeF pageSize = section.PageSetup.PageSize;
                // For a page width of 612, a right margin of 72 and no indent, this gives 540.
                rightEdge = pageSize.Width - section.PageSetup.Margins.Right - paragraphFormat.RightIndent;
            }
        }

        // Both edges are rounded to two decimals, so 540.004 and 540.001 count as equal and the
        // width is left alone.
        if (System.Math.Round((double)result.Right, 2) != System.Math.Round((double)rightEdge, 2)) {
            result.Width = rightEdge - result.X;
        }

        float borderTop = ComputeBorderOffset(layoutItem);
        // The top is moved up to the offset from ComputeBorderOffset only when taldaren reports a
        // nonzero result, at 0.005 tolerance, both for it against result.Top and for result.Top
        // plus spacing.ipd() against it. Height grows by the same amount, so the bottom stays
        // fixed.
        if (FloatComparer.taldaren(borderTop, result.Top, 0.005f) != 0
            && FloatComparer.taldaren((float)(result.Top + spacing.ipd()), borderTop, 0.005f) != 0) {
            float offset = result.Y - borderTop;
            result.Y = borderTop;
            result.Height = result.Height + offset;
        }

        // For frame paragraphs the box is rebuilt from the child lines. The width starts at the
        // first line's right edge minus result.X, or is FrameWidthEx under the Exact rule. Under
        // Auto it widens to the farthest line, and heights are summed over all lines.
        if (paragraphFormat.IsFrame && layoutItem.itl().Count > 0 && layoutItem.itl().iue(0).itk() is WelriTec.Documents.Paragraph) {
            System.Drawing.RectangleF firstLine = layoutItem.itl().iue(0).itg();
            System.Drawing.SizeF frameSize = new System.Drawing.SizeF(firstLine.Right - result.X, firstLine.Height);
            if (paragraphFormat.FrameWidthRule == FrameHeightRule2.Exact) {
                frameSize.Width = paragraphFormat.FrameWidthEx;
            }
            int count = layoutItem.itl().Count;
            for (int i = 1; i < count; i++) {
                System.Drawing.RectangleF lineBounds = layoutItem.itl().iue(i).itg();
                if (paragraphFormat.FrameWidthRule == FrameHeightRule2.Auto) {
                    frameSize.Width = System.Math.Max(frameSize.Width, lineBounds.Right - result.X);
                }
                frameSize.Height = frameSize.Height + lineBounds.Height;
            }
            if (paragraphFormat.LeftIndent != 0f) {
                frameSize.Width = frameSize.Width - paragraphFormat.LeftIndent;
            }
            if (paragraphFormat.RightIndent != 0f) {
                frameSize.Width = frameSize.Width - paragraphFormat.RightIndent;
            }
            result = new System.Drawing.RectangleF(result.Location, frameSize);
        }

        // In column layout with more than two entries in itj().lgt(), any part of the box below
        // the top of entry 1 is cut off. A bottom at 700 against a top at 680 loses 20 of height.
        if (layoutItem.itj() != null
            && layoutItem.itj().lgq() == LayoutMode.Columns
            && layoutItem.itj().lgt().Count > 2
            && !paragraph.adnd()) {
            System.Drawing.RectangleF nextColumn = layoutItem.itj().lgt().iue(1).itg();
            if (result.Bottom > nextColumn.Top) {
                float overlap = result.Bottom - nextColumn.Top;
                result = new System.Drawing.RectangleF(result.Location, new System.Drawing.SizeF(result.Width, result.Height - overlap));
            }
        }

        if (leftBorder != null) {
            // The extra width is 1.4 minus 0.6 times the line width, floored at zero. A line width
            // of 1 gives 0.8, and with a Space of 4 the box grows 4.8 to the left.
            float leftWidth = 1.4f - leftBorder.LineWidth * 0.6f;
            leftWidth = leftWidth > 0f ? leftWidth : 0f;
            float leftOffset = leftBorder.Space + leftWidth;
            result.X = result.X - leftOffset;
            result.Width = result.Width + leftOffset;
        }

        // The right side only adds width, because X marks the left edge.
        if (rightBorder != null) {
            float rightWidth = 1.4f - rightBorder.LineWidth * 0.6f;
            rightWidth = rightWidth > 0f ? rightWidth : 0f;
            float rightOffset = rightBorder.Space + rightWidth;
            result.Width = result.Width + rightOffset;
        }

        WelriTec.Documents.Paragraph nextParagraph = paragraph.NextSibling as WelriTec.Documents.Paragraph;
        if (nextParagraph != null) {
            WelriTec.Documents.Borders nextBorders;
            // The next paragraph's own borders win, and its style's borders are used only when its
            // own set has no border.
            if (!nextParagraph.Format.Borders.NoBorder) {
                nextBorders = nextParagraph.Format.Borders;
            } else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null) {
                nextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
            } else {
                nextBorders = null;
            }

            if (nextBorders != null && !nextBorders.NoBorder) {
                // An empty paragraph that is also a section end mark is not compared, so the
                // bottom border still draws against it.
                if (!nextParagraph.SectionEndMark || !nextParagraph.IsEmptyParagraph) {
                    // The bottom border is dropped when the next paragraph starts with a visible
                    // matching top border, or when its top and bottom both match this paragraph's
                    // top and bottom.
                    if (nextBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None && BordersEquivalent(nextBorders.Top, bottomBorder)) {
                        drawBottomBorder = false;
                    } else if (BordersEquivalent(nextBorders.Bottom, bottomBorder) && BordersEquivalent(nextBorders.Top, topBorder)) {
                        drawBottomBorder = false;
                    }
                }
                // When the borders merge, the box extends down through the after spacing plus
                // spacing.iph() to meet the next box. This is skipped under contextual spacing
                // between paragraphs whose style names match.
                if (!drawBottomBorder
                    && (!paragraphFormat.IsContextualSpacing || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name)) {
                    result.Height = result.Height + (paragraphFormat.AfterSpacing + (float)spacing.iph());
                }
            }
        }

        WelriTec.Documents.Paragraph previousParagraph = paragraph.PreviousSibling as WelriTec.Documents.Paragraph;
        if (previousParagraph != null) {
            WelriTec.Documents.Borders previousBorders;
            if (!previousParagraph.Format.Borders.NoBorder) {
                previousBorders = previousParagraph.Format.Borders;
            } else if (previousParagraph.ParaStyle != null && previousParagraph.ParaStyle.ParagraphFormat != null) {
                previousBorders = previousParagraph.ParaStyle.ParagraphFormat.Borders;
            } else {
                previousBorders = null;
            }

            if (previousBorders != null && !previousBorders.NoBorder) {
                // This mirrors the next-paragraph check. A matching visible bottom on the previous
                // paragraph, or a full top-and-bottom match, drops this paragraph's top border.
                if (previousBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None && BordersEquivalent(previousBorders.Bottom, topBorder)) {
                    drawTopBorder = false;
                } else if (BordersEquivalent(previousBorders.Bottom, bottomBorder) && BordersEquivalent(previousBorders.Top, topBorder)) {
                    drawTopBorder = false;
                }
                if (!drawTopBorder
                    && (!paragraphFormat.IsContextualSpacing || paragraph.ParaStyle.Name != previousParagraph.ParaStyle.Name)) {
                    // The box is moved up by the before spacing and grows by the same amount, so
                    // the bottom edge stays put.
                    result.Y = result.Y - paragraphFormat.BeforeSpacing;
                    result.Height = result.Height + paragraphFormat.BeforeSpacing;
                }
            }
        }

        float labelWidth = 0f;
        MeasureListLabel(paragraph, layoutItem, ref labelWidth);

        ParagraphLayoutFormatter formatter = layoutItem.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter;
        // The net effect sets X to formatter.pbm() and keeps the right edge. For example, X 90
        // with pbm 72 gives an offset of 18, so X becomes 72 and the width grows by 18.
        if (formatter != null && formatter.pbm() != 0f) {
            float indentOffset = result.X - formatter.pbm();
            result.X = result.X - indentOffset;
            result.Width = result.Width + indentOffset;
        }
        return result;
    }

    /// <summary>查找包含指定对象的节或表格单元格。</summary>
    /// <param name="documentObject">文档对象。</param>
    private WelriTec.DocumentObject FindLayoutContainer(WelriTec.DocumentObject documentObject) {
        // Each step climbs to the owner until a Section or TableCell is reached. If the chain ends
        // first, null is returned.
        while (documentObject != null
            && !(documentObject is WelriTec.Section)
            && !(documentObject is WelriTec.TableCell)) {
            documentObject = documentObject.Owner;
        }
        return documentObject;
    }
}
