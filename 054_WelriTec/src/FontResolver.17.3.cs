internal partial class FontResolver : PageLayouter, System.IDisposable {
    /// <summary>
    /// Draws the left, top, right, bottom and between borders around one laid-out paragraph item.
    /// It picks each side from the paragraph's own format or its style, and sizes a box from the
    /// item, the indents, a cell or page limit and the border spacing. It drops the top or bottom
    /// where a neighbouring paragraph has matching borders, so adjacent bordered paragraphs render
    /// as one box.
    /// </summary>
    private void DrawBorders(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format, LayoutItem item) {
        // When the item's grandparent chain ends in a Break that is not a line break, the method
        // returns before any clip is set, so nothing has to be undone at the end.
        if (item.itl().iua() != null && item.itl().iua().itl().iua() != null && item.itl().iua().itl().iua().itk() is WelriTec.Break) {
            if ((item.itl().iua().itl().iua().itk() as WelriTec.Break).BreakType != WelriTec.Documents.BreakType.LineBreak) {
                return;
            }
        }
        // effectiveFormat is compared with each neighbour's format later through ajdr and ajdz to
        // decide whether borders merge.
        WelriTec.Formatting.ParagraphFormat effectiveFormat = paragraph.admq();
        WelriTec.Section section = paragraph.adne();
        // When the section asks for borders aligned with edges, a clip is set here; the block at
        // the end of the method must undo it, and graphicsState carries what the non-PS path
        // restores.
        bool alignBorders = section.PageSetup.AlignBordersAndEdges;
        System.Drawing.Drawing2D.GraphicsState graphicsState = null;
        if (alignBorders) {
            MeasureSectionEdges(section, item);
            // A float.MinValue edge is treated as unmeasured and falls back to one unit outside
            // the page area; for example, a page area 595 wide gives a clip running from -1 to
            // 596.
            float leftEdge = leftBorderX == float.MinValue ? -1f : leftBorderX;
            float rightEdge;
            if (rightBorderX == float.MinValue) {
                System.Drawing.SizeF pageArea = ell();
                rightEdge = pageArea.Width + 1f;
            }
            else {
                rightEdge = rightBorderX;
            }
            System.Drawing.SizeF clipArea = ell();
            // The clip spans from y = -1 down to the page area's height plus one, with width
            // rightEdge - leftEdge; for example, edges at 50 and 545 give a strip 495 wide.
            System.Drawing.RectangleF clipBounds = new System.Drawing.RectangleF(leftEdge, -1f, rightEdge - leftEdge, clipArea.Height + 1f);
            // The teardown at the end calls UsePsCoversion() again and has to take the same branch
            // as here, so the elf() clip and the elw() clip are each released the way they were
            // set.
            if (UsePsCoversion()) {
                elf().hfc();
                elf().hfb(clipBounds);
            }
            else {
                graphicsState = elw().Save();
                elw().SetClip(clipBounds);
            }
        }
        WelriTec.Documents.Borders ownBorders = format.Borders;
        WelriTec.Documents.Borders styleBorders = paragraph.ParaStyle.ParagraphFormat.Borders;
        WelriTec.Documents.Borders nextContextBorders = null;
        // A side comes from the paragraph's own borders when its type is not None or it was
        // explicitly changed, so an explicit None overrides the style; otherwise the style's
        // border is used.
        WelriTec.Formatting.Border left = ownBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None || ownBorders.Left.IsChanged ? ownBorders.Left : styleBorders.Left;
        WelriTec.Formatting.Border right = ownBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None || ownBorders.Right.IsChanged ? ownBorders.Right : styleBorders.Right;
        WelriTec.Formatting.Border top = ownBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None || ownBorders.Top.IsChanged ? ownBorders.Top : styleBorders.Top;
        WelriTec.Formatting.Border bottom = ownBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None || ownBorders.Bottom.IsChanged ? ownBorders.Bottom : styleBorders.Bottom;
        WelriTec.Formatting.Border between = ownBorders.Horizontal.BorderType != WelriTec.Documents.BorderStyle.None || ownBorders.Horizontal.IsChanged ? ownBorders.Horizontal : styleBorders.Horizontal;
        // Nothing is drawn unless at least one of the five chosen sides has a type other than
        // None, but the clip teardown below still runs.
        if (left.BorderType != WelriTec.Documents.BorderStyle.None || right.BorderType != WelriTec.Documents.BorderStyle.None || top.BorderType != WelriTec.Documents.BorderStyle.None || bottom.BorderType != WelriTec.Documents.BorderStyle.None || between.BorderType != WelriTec.Documents.BorderStyle.None) {
            System.Drawing.RectangleF bounds = item.itg();
            bool drawBottom = true;
            bool drawTop = true;
            // spacingInfo supplies the extra spacing values (ipd, iph) that are added to the box
            // when borders merge with a neighbour.
            SpacingInfo spacingInfo = item.itk().__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6();
            // If the first child paragraph starts left of the item, the box moves left by the
            // difference and widens by the same amount so its right edge stays; for example, item
            // X 100 and child X 90 move the box 10 left.
            if (item.itl().Count >= 1 && item.itl().iue(0).itk() is WelriTec.Documents.Paragraph) {
                System.Drawing.RectangleF firstBounds = item.itl().iue(0).itg();
                if (firstBounds.X < bounds.X) {
                    float boundsX = bounds.X;
                    firstBounds = item.itl().iue(0).itg();
                    float offset = boundsX - firstBounds.X;
                    bounds = new System.Drawing.RectangleF(new System.Drawing.PointF(bounds.X - offset, bounds.Y), new System.Drawing.SizeF(bounds.Width + offset, bounds.Height));
                }
            }
            // Both indents come off the width while X stays; for example, width 400 with left
            // indent 20 and right indent 10 gives 370.
            bounds.Width = bounds.Width - format.LeftIndent - format.RightIndent;
            // rightLimit defaults to the indented box's own right edge and is replaced below by a
            // cell limit or a page limit.
            float rightLimit = bounds.Right;
            if (paragraph.IsInCell) {
                WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
                WelriTec.TableRow row = cell.OwnerRow;
                WelriTec.Table table = row.OwnerTable;
                if (cell != null) {
                    System.Drawing.RectangleF cellBounds = cell.Bounds;
                    float cellLeft = cellBounds.Left;
                    float cellWidth = cell.LayoutWidth;
                    float padding = 0f;
                    float cellSpacing;
                    // The row's cell spacing wins unless it is -1, in which case the table's
                    // spacing is used; a negative result is clamped to 0.
                    if (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f) {
                        cellSpacing = row.RowFormat.CellSpacingEx;
                    }
                    else {
                        cellSpacing = table.TableFormat.CellSpacingEx;
                    }
                    cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;
                    // Padding falls through cell, then row, then table. When both row and table
                    // paddings are default, a fixed 5.4 is used; otherwise it stays 0. Example:
                    // cell left 72, width 150, spacing 0, padding 5.4 and right indent 0 give a
                    // limit of 216.6.
                    if (!cell.CellFormat.SamePaddingsAsTable) {
                        padding = cell.CellFormat.Paddings.Right;
                    }
                    else if (!row.RowFormat.Paddings.IsEmpty) {
                        padding = row.RowFormat.Paddings.Right;
                    }
                    else if (!table.TableFormat.Paddings.IsEmpty) {
                        padding = table.TableFormat.Paddings.Right;
                    }
                    else if (row.RowFormat.Paddings.IsDefault && table.TableFormat.Paddings.IsDefault) {
                        padding = 5.4f;
                    }
                    rightLimit = cellLeft + cellWidth - cellSpacing - padding - format.RightIndent;
                }
            }
            else {
                WelriTec.Section ownerSection = paragraph.adne();
                // Outside a cell, only sections with at most one column take page width minus
                // right margin minus right indent as the limit; sections with more columns keep
                // the box's own right edge.
                if (ownerSection != null && ownerSection.Columns.Count <= 1) {
                    _ = ownerSection.PageSetup.ClientWidth;
                    System.Drawing.SizeF pageSize = ownerSection.PageSetup.PageSize;
                    rightLimit = pageSize.Width - ownerSection.PageSetup.Margins.Right - format.RightIndent;
                }
            }
            // Both values are rounded to two decimals so tiny float drift does not trigger a
            // resize; otherwise the width is reset so the right edge lands on rightLimit while X
            // stays.
            if (System.Math.Round((double)bounds.Right, 2) != System.Math.Round((double)rightLimit, 2)) {
                bounds.Width = rightLimit - bounds.X;
            }
            // The box top moves only if borderTop differs, within 0.005, from both bounds.Top and
            // bounds.Top plus the ipd spacing. The height then grows by the shift so the bottom
            // stays; for example, Y 120 and borderTop 110 give Y 110 and a height 10 larger.
            float borderTop = ComputeBorderOffset(item);
            if (FloatComparer.taldaren(borderTop, bounds.Top, 0.005f) != 0 && FloatComparer.taldaren((float)(bounds.Top + spacingInfo.ipd()), borderTop, 0.005f) != 0) {
                float shift = bounds.Y - borderTop;
                bounds.Y = borderTop;
                bounds.Height += shift;
            }
            // A framed paragraph sizes the box from its children. Width starts at the first
            // child's right minus box X and height sums every child's height. An exact width rule
            // uses FrameWidthEx, an auto rule grows to the widest child, and then any indents are
            // subtracted.
            if (format.IsFrame && item.itl().Count > 0 && item.itl().iue(0).itk() is WelriTec.Documents.Paragraph) {
                System.Drawing.RectangleF firstBounds = item.itl().iue(0).itg();
                float frameWidth = firstBounds.Right - bounds.X;
                firstBounds = item.itl().iue(0).itg();
                System.Drawing.SizeF frameSize = new System.Drawing.SizeF(frameWidth, firstBounds.Height);
                if (format.FrameWidthRule == FrameHeightRule2.Exact) {
                    frameSize.Width = format.FrameWidthEx;
                }
                for (int i = 1, count = item.itl().Count; i < count; i++) {
                    System.Drawing.RectangleF itemBounds = item.itl().iue(i).itg();
                    if (format.FrameWidthRule == FrameHeightRule2.Auto) {
                        frameSize.Width = System.Math.Max(frameSize.Width, itemBounds.Right - bounds.X);
                    }
                    frameSize.Height += itemBounds.Height;
                }
                if (format.LeftIndent != 0f) {
                    frameSize.Width -= format.LeftIndent;
                }
                if (format.RightIndent != 0f) {
                    frameSize.Width -= format.RightIndent;
                }
                bounds = new System.Drawing.RectangleF(bounds.Location, frameSize);
            }
            // A ParagraphLayoutFormatter with a nonzero pbm() sets X to that value, and the width
            // absorbs the difference so the right edge does not move.
            if (item.itk().__n6b86b273ff34fce19d6b804e() is ParagraphLayoutFormatter && (item.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pbm() != 0f) {
                float indent = (item.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pbm();
                float shift = bounds.X - indent;
                bounds.X -= shift;
                bounds.Width += shift;
            }
            if (left != null) {
                // Each side border pushes the box outward by its Space plus 1.4 minus 0.6 of its
                // line width; for example, Space 4 and width 0.5 give 5.1.
                float leftSpace = left.Space + (1.4f - left.LineWidth * 0.6f);
                bounds.X -= leftSpace;
                bounds.Width += leftSpace;
            }
            if (right != null) {
                float rightSpace = right.Space + (1.4f - right.LineWidth * 0.6f);
                bounds.Width += rightSpace;
            }
            // If the paragraph is the last child of a content control's content, the element after
            // the control in that control's container is used instead, or null when the control is
            // last.
            WelriTec.Interface.IDocumentObject next = paragraph.NextSibling;
            if (!(next is WelriTec.Documents.Paragraph) && paragraph.Owner is WelriTec.Documents.SDTContent && paragraph.Owner.Owner is WelriTec.Documents.StructureDocumentTag) {
                WelriTec.Interface.ICompositeObject parentContainer = paragraph.Owner.Owner.Owner as WelriTec.Interface.ICompositeObject;
                int sdtIndex = parentContainer.ChildObjects.IndexOf(paragraph.Owner.Owner);
                if (sdtIndex >= 0 && sdtIndex <= parentContainer.ChildObjects.Count - 2) {
                    next = parentContainer.ChildObjects[sdtIndex + 1];
                }
                else {
                    next = null;
                }
            }
            // A following content control is replaced by its first child, so the borders of the
            // paragraph inside it are the ones compared.
            if (next is WelriTec.Documents.StructureDocumentTag) {
                next = (next as WelriTec.Documents.StructureDocumentTag).ChildObjects.FirstItem;
            }
            if (next is WelriTec.Documents.Paragraph) {
                WelriTec.Documents.Paragraph nextParagraph = next as WelriTec.Documents.Paragraph;
                WelriTec.Formatting.ParagraphFormat nextFormat = nextParagraph.admq();
                // nextBorders, tested with NoBorder, decides merging; nextContextBorders, tested
                // with NoBorderEx, gates the between line later. Each falls back to the style's
                // borders.
                WelriTec.Documents.Borders nextBorders;
                if (!nextParagraph.Format.Borders.NoBorder) {
                    nextBorders = nextParagraph.Format.Borders;
                }
                else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null) {
                    nextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
                }
                else {
                    nextBorders = null;
                }
                if (!nextParagraph.Format.Borders.NoBorderEx) {
                    nextContextBorders = nextParagraph.Format.Borders;
                }
                else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null) {
                    nextContextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;
                }
                else {
                    nextContextBorders = null;
                }
                // The bottom is dropped when the next paragraph has borders, ajdr and ajdz both
                // hold for the two formats, and it is not an empty section-end paragraph. Its top
                // must also match this bottom, or its top and bottom must match this paragraph's
                // top and bottom.
                if (nextBorders != null && !nextBorders.NoBorder && effectiveFormat.ajdr(nextFormat) && effectiveFormat.ajdz(nextFormat) && (!nextParagraph.SectionEndMark || !string.IsNullOrEmpty(nextParagraph.Text))) {
                    if ((nextBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None && BordersEquivalent(nextBorders.Top, bottom)) || (BordersEquivalent(nextBorders.Bottom, bottom) && BordersEquivalent(nextBorders.Top, top))) {
                        drawBottom = false;
                    }
                }
                // With a merged bottom, the after-spacing and the iph spacing are added to the
                // height so the side lines run on into the next paragraph, unless contextual
                // spacing applies between two paragraphs of the same style name.
                if (!drawBottom && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != nextParagraph.ParaStyle.Name)) {
                    bounds.Height += format.AfterSpacing;
                    bounds.Height += (float)spacingInfo.iph();
                }
            }
            // The previous neighbour is resolved the same way; a content control at index 0 of its
            // container gives null.
            WelriTec.Interface.IDocumentObject previous = paragraph.PreviousSibling;
            if (!(previous is WelriTec.Documents.Paragraph) && paragraph.Owner is WelriTec.Documents.SDTContent && paragraph.Owner.Owner is WelriTec.Documents.StructureDocumentTag) {
                WelriTec.Interface.ICompositeObject container = paragraph.Owner.Owner.Owner as WelriTec.Interface.ICompositeObject;
                int index = container.ChildObjects.IndexOf(paragraph.Owner.Owner);
                if (index >= 1 && index <= container.ChildObjects.Count - 1) {
                    previous = container.ChildObjects[index - 1];
                }
                else {
                    previous = null;
                }
            }
            if (previous is WelriTec.Documents.StructureDocumentTag) {
                previous = (previous as WelriTec.Documents.StructureDocumentTag).ChildObjects.LastItem;
            }
            if (previous is WelriTec.Documents.Paragraph) {
                WelriTec.Documents.Paragraph previousParagraph = previous as WelriTec.Documents.Paragraph;
                WelriTec.Formatting.ParagraphFormat previousFormat = previousParagraph.admq();
                WelriTec.Documents.Borders previousBorders;
                if (!previousParagraph.Format.Borders.NoBorder) {
                    previousBorders = previousParagraph.Format.Borders;
                }
                else if (previousParagraph.ParaStyle != null && previousParagraph.ParaStyle.ParagraphFormat != null) {
                    previousBorders = previousParagraph.ParaStyle.ParagraphFormat.Borders;
                }
                else {
                    previousBorders = null;
                }
                // The test mirrors the bottom case: the top is dropped when the previous
                // paragraph's bottom matches this top, or when both of its borders match this
                // paragraph's.
                if (previousBorders != null && !previousBorders.NoBorder && effectiveFormat.ajdr(previousFormat) && effectiveFormat.ajdz(previousFormat)) {
                    if ((previousBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None && BordersEquivalent(previousBorders.Bottom, top)) || (BordersEquivalent(previousBorders.Bottom, bottom) && BordersEquivalent(previousBorders.Top, top))) {
                        drawTop = false;
                    }
                }
                // The box grows upward by the before-spacing plus the ipd spacing, and its height
                // grows by the same amount, so the bottom stays fixed.
                if (!drawTop && (!format.IsContextualSpacing || paragraph.ParaStyle.Name != previousParagraph.ParaStyle.Name)) {
                    bounds.Y -= format.BeforeSpacing;
                    bounds.Height += format.BeforeSpacing;
                    bounds.Y -= (float)spacingInfo.ipd();
                    bounds.Height += (float)spacingInfo.ipd();
                }
            }
            float leftWidth = left.LineWidth;
            float rightWidth = right.LineWidth;
            float topWidth = top.LineWidth;
            float bottomWidth = bottom.LineWidth;
            // bottomY pulls up by the bottom line width only when a bottom is drawn; a merged
            // bottom keeps the full box bottom so the sides meet the next paragraph.
            float bottomY = drawBottom ? bounds.Bottom - bottomWidth : bounds.Bottom;
            float betweenWidth = between.LineWidth;
            bool bottomDrawn = false;
            if (left.BorderType != WelriTec.Documents.BorderStyle.None) {
                // Vertical lines sit 0.6 of their width outside the box, and their ends shift by
                // half the width difference and 0.6 of the top or bottom width so the corners
                // meet.
                DrawBorderLine(left, new System.Drawing.PointF(bounds.Left - leftWidth * 0.6f, bounds.Top + (leftWidth - topWidth) / 2f - topWidth * 0.6f), new System.Drawing.PointF(bounds.Left - leftWidth * 0.6f, bottomY - (leftWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
            }
            if (top.BorderType != WelriTec.Documents.BorderStyle.None && drawTop) {
                DrawBorderLine(top, new System.Drawing.PointF(bounds.Left + (topWidth - leftWidth) / 2f, bounds.Top - topWidth * 0.6f), new System.Drawing.PointF(bounds.Right - (topWidth - rightWidth) / 2f, bounds.Top - topWidth * 0.6f));
            }
            if (right.BorderType != WelriTec.Documents.BorderStyle.None) {
                // The black shadow is drawn first, one line width further out, so the border line
                // painted after it lies on top.
                if (right.Shadow) {
                    DrawColoredBorderLine(right, new System.Drawing.PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Top - (rightWidth - topWidth) / 2f - topWidth * 0.6f + topWidth), new System.Drawing.PointF(bounds.Right + rightWidth * 0.6f + rightWidth, bounds.Bottom + (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f + bottomWidth), System.Drawing.Color.Black);
                }
                DrawBorderLine(right, new System.Drawing.PointF(bounds.Right + rightWidth * 0.6f, bounds.Top + (rightWidth - topWidth) / 2f - topWidth * 0.6f), new System.Drawing.PointF(bounds.Right + rightWidth * 0.6f, bottomY - (rightWidth - bottomWidth) / 2f + bottomWidth * 0.6f));
            }
            if (bottom.BorderType != WelriTec.Documents.BorderStyle.None && drawBottom) {
                if (bottom.Shadow) {
                    DrawColoredBorderLine(bottom, new System.Drawing.PointF(bounds.Left + (bottomWidth - leftWidth) / 2f + leftWidth, bottomY + bottomWidth * 0.6f + bottomWidth), new System.Drawing.PointF(bounds.Right - (bottomWidth - rightWidth) / 2f + leftWidth, bottomY + bottomWidth * 0.6f + bottomWidth), System.Drawing.Color.Black);
                }
                DrawBorderLine(bottom, new System.Drawing.PointF(bounds.Left + (bottomWidth - leftWidth) / 2f, bottomY + bottomWidth * 0.6f), new System.Drawing.PointF(bounds.Right - (bottomWidth - rightWidth) / 2f, bottomY + bottomWidth * 0.6f));
                bottomDrawn = true;
            }
            // The between line takes the bottom line's place only when no bottom was drawn, the
            // immediate next sibling is a paragraph, its context borders are not empty, and a
            // between border is set.
            if (!bottomDrawn && paragraph.NextSibling is WelriTec.Documents.Paragraph && nextContextBorders != null && !nextContextBorders.NoBorderEx && between.BorderType != WelriTec.Documents.BorderStyle.None) {
                DrawBorderLine(between, new System.Drawing.PointF(bounds.Left + (bottomWidth - leftWidth) / 2f, bottomY + betweenWidth * 0.6f), new System.Drawing.PointF(bounds.Right - (bottomWidth - rightWidth) / 2f, bottomY + betweenWidth * 0.6f));
            }
        }
        // Undoes the clip set at the start: hfe and hfd on one path, and ResetClip plus Restore of
        // the saved state on the other.
        if (alignBorders) {
            if (UsePsCoversion()) {
                elf().hfe();
                elf().hfd();
            }
            else if (graphicsState != null) {
                elw().ResetClip();
                elw().Restore(graphicsState);
            }
        }
    }
}
