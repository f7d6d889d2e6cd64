/*
 * Renders a layout block and, recursively, its children to one of two targets: a GDI+ Graphics, or
 * the PostScript renderer when paintContext.GetUsePsConversion() is true. The container's
 * background is drawn first, then each child goes through a chain of cases: a rotated text-box
 * table, a frame table row, a table cell, a framed paragraph, or a paragraph with exact line
 * spacing. Each of these cases wraps the child's own Render call in a rotation or a clip
 * rectangle. Each clip or transform is saved and restored around that one child, so later siblings
 * start from the same graphics state. The container's decorations are drawn last, after all
 * children.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;

internal partial class LayoutBlock : IDisposable {
    /// <summary>
    /// 渲染
    /// </summary>
    public void Render(FontResolver paintContext) {
        // A block that ends its line paints nothing. It only records the current GDI clip bounds
        // in clipRegion, and only when its container is an inline text-box table.
        if (IsLastOnLine) {
            Table textBoxTable = container as Table;
            if (textBoxTable == null || !textBoxTable.IsTextBox) {
                return;
            }
            WelriTec.Fields.TextBox textBox = textBoxTable.TextBox as WelriTec.Fields.TextBox;
            if (textBox.ShapeInfo == null || textBox.ShapeInfo.TextWrappingStyle != TextWrappingStyle.Inline) {
                return;
            }
            // clipRegion is set only on the GDI path. The PostScript path leaves it unchanged.
            if (!paintContext.GetUsePsConversion()) {
                clipRegion = paintContext.GetGraphics().ClipBounds;
            }
            return;
        }

        container.RenderBackground(paintContext, this);
        // Section blocks whose Label equals the value returned by this BookmarkStart.b call are
        // registered with the paint context before their children are drawn.
        if (container is Section && Label == BookmarkStart.b("", 15)) {
            paintContext.RegisterNode(this);
        }

        // The child count is read once, so children added during rendering are not visited.
        for (int i = 0, arrLen = GetChildren().Count; i < arrLen; i++) {
            LayoutBlock item = GetChildren().GetAt(i);
            if (item == null) {
                continue;
            }
            object owner = item.Owner();

            // When a ParagraphHolder's first child is a table whose first row starts with a cell,
            // every cell block in that first row is flagged IsMeasured before anything is drawn.
            // Later rows are not touched.
            if (container is ParagraphHolder && i == 0 && owner is Table && item.GetChildren().Count > 0) {
                LayoutBlock rowNode = item.GetChildren().GetAt(0);
                if (rowNode.Owner() is TableRow && rowNode.GetChildren().Count > 0 && rowNode.GetChildren().GetAt(0).Owner() is TableCell) {
                    foreach (LayoutBlock cellItem in rowNode.GetChildren()) {
                        if (cellItem.Owner() is TableCell) {
                            cellItem.IsMeasured = true;
                        }
                    }
                }
            }

            // A table is rotated only if its TextBoxFormat exists, its Rotation is nonzero and
            // TextboxRotateText is set. Otherwise it renders directly with no transform.
            if (owner is Table) {
                Table tar = owner as Table;
                float rotate = 0f;
                if (tar.TextBoxFormat != null && tar.TextBoxFormat.Rotation != 0f && tar.TextBoxFormat.TextboxRotateText) {
                    rotate = tar.TextBoxFormat.Rotation;
                }
                if (rotate == 0f) {
                    item.Render(paintContext);
                    continue;
                }

                // state is filled only on the GDI branch and is restored only there.
                GraphicsState state = null;
                RectangleF itemBounds = item.GetBounds();
                // Rotation pivots on the child's centre. For bounds (10,20,100,40) the centre is
                // (60,40): the code translates to that point, rotates, and translates back.
                float centerX = itemBounds.X + itemBounds.Width / 2f;
                float centerY = itemBounds.Y + itemBounds.Height / 2f;
                if (paintContext.GetUsePsConversion()) {
                    paintContext.GetPsRenderer().SaveState();
                    TransformMatrix matrix = new TransformMatrix();
                    matrix.Translate(centerX, centerY);
                    matrix.Rotate(rotate);
                    matrix.Translate(-centerX, -centerY);
                    // The composed translate-rotate-translate matrix is copied element by element
                    // into a GDI+ Matrix and applied to the PostScript renderer's inner graphics.
                    paintContext.GetPsRenderer().InnerGraphics.MultiplyTransform(new Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY));
                } else {
                    state = paintContext.GetGraphics().Save();
                    paintContext.GetGraphics().TranslateTransform(centerX, centerY);
                    paintContext.GetGraphics().RotateTransform(rotate);
                    paintContext.GetGraphics().TranslateTransform(-centerX, -centerY);
                }
                item.Render(paintContext);
                if (paintContext.GetUsePsConversion()) {
                    paintContext.GetPsRenderer().RestoreState();
                } else {
                    paintContext.GetGraphics().Restore(state);
                }
                continue;
            }

            // Frame table rows are clipped only when this block has non-empty bounds and the row
            // needs an adjustment. Otherwise they render as they are.
            if (owner is TableRow && (owner as TableRow).OwnerTable.IsFrame && !GetBounds().IsEmpty) {
                RectangleF rowBounds = item.GetBounds();
                Table frameTable = (owner as TableRow).OwnerTable;
                bool adjusted = false;
                // With an exact frame height smaller than the row, the clip height is capped. For
                // example, a frame height of 50 and a row of 80 give a clip of 50.
                if (frameTable.FrameFormat.FrameHeightRule == FrameSizeRule.Exact && frameTable.FrameFormat.FrameHeightEx < rowBounds.Height) {
                    rowBounds.Height = frameTable.FrameFormat.FrameHeightEx;
                    adjusted = true;
                }
                // A row whose origin lies at or past the table's right or bottom edge is moved
                // back to the table's X or Y.
                if (rowBounds.X >= frameTable.TableBounds.Right) {
                    adjusted = true;
                    rowBounds.X = frameTable.TableBounds.X;
                }
                if (rowBounds.Y >= frameTable.TableBounds.Bottom) {
                    adjusted = true;
                    rowBounds.Y = frameTable.TableBounds.Y;
                }
                if (!adjusted) {
                    item.Render(paintContext);
                    continue;
                }

                var rowPaddings = (container.GetLayoutInfo() as LayoutInfo).GetPaddings();
                // The paddings come from the container's layout info, not the row's. Left and top
                // shift the origin, while right and bottom only shrink the size. For example,
                // (0,0,200,50) with paddings 5/3/5/3 becomes (5,3,195,47).
                rowBounds = new RectangleF((float)(rowBounds.X + rowPaddings.GetLeft()), (float)(rowBounds.Y + rowPaddings.GetTop()), (float)(rowBounds.Width - rowPaddings.GetRight()), (float)(rowBounds.Height - rowPaddings.GetBottom()));
                if (paintContext.GetUsePsConversion()) {
                    paintContext.GetPsRenderer().SaveState();
                    paintContext.GetPsRenderer().SetClip(rowBounds);
                    item.Render(paintContext);
                    paintContext.GetPsRenderer().ResetClip();
                    paintContext.GetPsRenderer().RestoreState();
                } else {
                    GraphicsState old = paintContext.GetGraphics().Save();
                    paintContext.GetGraphics().SetClip(rowBounds, CombineMode.Intersect);
                    item.Render(paintContext);
                    paintContext.GetGraphics().ResetClip();
                    paintContext.GetGraphics().Restore(old);
                }
                continue;
            }

            TableCell tc = container as TableCell;
            // The cell clip starts from this block's bounds, not the child's. Tables marked
            // IsSDTTable skip this case and fall through to the paragraph cases below.
            if (tc != null && owner is TableCell && tc.OwnerRow != null && !GetBounds().IsEmpty && !tc.OwnerRow.OwnerTable.IsSDTTable) {
                RectangleF cellBounds = GetBounds();
                // Under an exact row height, the clip is capped at the absolute row height. For
                // example, a 30-high cell in a row with Height -20 clips to 20. A zero height, or
                // a cell whose VerticalMerge is Start, keeps the full height.
                if (tc.OwnerRow.HeightType == TableRowHeightType.Exactly) {
                    float rowHeight = Math.Abs(tc.OwnerRow.Height);
                    if (cellBounds.Height > rowHeight && rowHeight != 0f && (owner as TableCell).CellFormat.VerticalMerge != CellMerge.Start) {
                        cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, cellBounds.Width, rowHeight);
                    }
                }

                // For an empty child inside a text-box table, the clip is widened to the left so
                // that it reaches the child's smallest left. The right edge stays fixed: with X 50
                // and minLeft 40, X becomes 40 and the width grows by 10.
                if (item.GetBounds().IsEmpty && tc.OwnerRow.OwnerTable.IsTextBox) {
                    float minLeft = item.ComputeMinLeft();
                    if (FloatComparer.Compare(minLeft, cellBounds.X, 0.005f) < 0) {
                        float delta = cellBounds.X - minLeft;
                        cellBounds.X = minLeft;
                        cellBounds.Width += delta;
                    }
                }

                // Text-box padding trims only the width and height, by the right and bottom
                // paddings. It applies only when both dimensions stay positive after subtracting
                // both paddings on that axis.
                if (tc.OwnerRow.OwnerTable.TextBoxFormat != null) {
                    var cellPaddings = (container.GetLayoutInfo() as LayoutInfo).GetPaddings();
                    if (cellPaddings != null && cellBounds.Width - (cellPaddings.GetRight() + cellPaddings.GetLeft()) > 0d && cellBounds.Height - (cellPaddings.GetTop() + cellPaddings.GetBottom()) > 0d) {
                        cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, (float)(cellBounds.Width - cellPaddings.GetRight()), (float)(cellBounds.Height - cellPaddings.GetBottom()));
                    }
                }

                // On the PostScript path, the container's decorations are also drawn inside the
                // cell clip before the clip is reset. The GDI branch does not do this.
                if (paintContext.GetUsePsConversion()) {
                    paintContext.GetPsRenderer().SaveState();
                    paintContext.GetPsRenderer().SetClip(cellBounds);
                    item.Render(paintContext);
                    container.RenderDecorations(paintContext, this);
                    paintContext.GetPsRenderer().ResetClip();
                    paintContext.GetPsRenderer().RestoreState();
                } else {
                    GraphicsState old = paintContext.GetGraphics().Save();
                    paintContext.GetGraphics().SetClip(cellBounds, CombineMode.Intersect);
                    item.Render(paintContext);
                    paintContext.GetGraphics().ResetClip();
                    paintContext.GetGraphics().Restore(old);
                }
                continue;
            }

            // The frame paragraph is either the owner itself or the paragraph wrapped by a
            // ParagraphHolder owner.
            Paragraph framePara = owner as Paragraph;
            if (framePara == null && owner is ParagraphHolder) {
                framePara = (owner as ParagraphHolder).GetParagraph() as Paragraph;
            }
            // This case applies only to a framed paragraph outside a cell whose child block holds
            // non-paragraph children.
            if (item.GetChildren().Count > 0 && !(item.GetChildren().GetAt(0).Owner() is Paragraph) && framePara != null && framePara.Format.IsFrame && !framePara.IsInCell) {
                // FitWidth runs before the bounds are read, so the clip uses the fitted size. The
                // width is then widened to the parent's width when the parent is wider.
                item.FitWidth();
                RectangleF floatingBounds;
                if (item.Parent() != null) {
                    floatingBounds = new RectangleF(item.GetBounds().Location, new SizeF(Math.Max(item.Parent().GetBounds().Width, item.GetBounds().Width), item.GetBounds().Height));
                } else {
                    floatingBounds = item.GetBounds();
                }

                var framePaddings = (container.GetLayoutInfo() as LayoutInfo).GetPaddings();
                // Left padding shifts X and right padding shrinks the width. Top padding is added
                // only when the child is visible, and bottom padding is subtracted only when it is
                // a page break.
                floatingBounds = new RectangleF((float)(floatingBounds.X + framePaddings.GetLeft()), floatingBounds.Y, (float)(floatingBounds.Width - framePaddings.GetRight()), floatingBounds.Height);
                if (item.IsVisible) {
                    floatingBounds = new RectangleF(floatingBounds.X, (float)(floatingBounds.Y + framePaddings.GetTop()), floatingBounds.Width, floatingBounds.Height);
                }
                if (item.IsPageBreak) {
                    floatingBounds = new RectangleF(floatingBounds.X, floatingBounds.Y, floatingBounds.Width, (float)(floatingBounds.Height - framePaddings.GetBottom()));
                }

                if (paintContext.GetUsePsConversion()) {
                    paintContext.GetPsRenderer().SaveState();
                    paintContext.GetPsRenderer().SetClip(floatingBounds);
                    item.Render(paintContext);
                    paintContext.GetPsRenderer().ResetClip();
                    paintContext.GetPsRenderer().RestoreState();
                } else {
                    GraphicsState old = paintContext.GetGraphics().Save();
                    paintContext.GetGraphics().SetClip(floatingBounds, CombineMode.Intersect);
                    item.Render(paintContext);
                    paintContext.GetGraphics().ResetClip();
                    paintContext.GetGraphics().Restore(old);
                }
                continue;
            }

            // holdsLines is true when a paragraph or paragraph-holder block contains children of a
            // different kind, meaning line blocks rather than nested paragraphs.
            bool holdsLines = false;
            if (item.GetChildren().Count > 0) {
                object firstOwner = item.GetChildren().GetAt(0).Owner();
                if (owner is Paragraph) {
                    holdsLines = !(firstOwner is Paragraph);
                } else if (owner is ParagraphHolder && (owner as ParagraphHolder).GetParagraph() is Paragraph) {
                    holdsLines = !(firstOwner is ParagraphHolder);
                }
            }
            // Only blocks holding lines under the Exactly line-spacing rule get a line clip. Every
            // other child renders directly.
            if (!holdsLines || (item.Owner().GetLayoutInfo() as ParagraphLayoutInfo).GetLineSpacingRule() != LineSpacingRule.Exactly) {
                item.Render(paintContext);
                continue;
            }

            ParagraphLayoutInfo para = item.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
            // The absolute line spacing is the base clip height for the line.
            float lineHeight = Math.Abs(para.GetLineSpacing());
            float spaceAfter = para.GetSpaceAfter();
            float spaceBefore = para.GetSpaceBefore();
            item.FitWidth();
            // GetMinTop returns float.MaxValue as a sentinel when it finds no value. In that case
            // the clip top stays at the block's top.
            float minTop = item.GetMinTop();
            RectangleF lineBounds;
            if (item.Parent() != null) {
                lineBounds = new RectangleF(item.GetBounds().Location, new SizeF(Math.Max(item.Parent().GetBounds().Width, item.GetBounds().Width), item.GetBounds().Height));
            } else {
                lineBounds = item.GetBounds();
            }
            // The clip moves down to minTop only when the gap exceeds one line height. For
            // example, with top 100, minTop 130 and lineHeight 20, the gap of 30 is larger than
            // 20, so Y becomes 130.
            if (minTop != float.MaxValue && minTop - lineBounds.Top > lineHeight) {
                lineBounds = new RectangleF(new PointF(lineBounds.X, minTop), lineBounds.Size);
            }

            float clipHeight;
            // The clip height depends on the visibility and page-break flags. For example, a
            // visible block that is not a page break, with lineHeight 20, spaceBefore 6 and top
            // padding 4, moves up by 6 and clips to a height of 30.
            if (item.IsVisible && !item.IsPageBreak) {
                lineBounds.Y = lineBounds.Y - spaceBefore;
                clipHeight = lineHeight + spaceBefore + (float)(container.GetLayoutInfo() as LayoutInfo).GetPaddings().GetTop();
            } else if (!item.IsVisible && item.IsPageBreak) {
                // An invisible page-break block keeps its Y and extends the clip by the space
                // after.
                clipHeight = lineHeight + spaceAfter;
            } else if (item.IsVisible && item.IsPageBreak) {
                lineBounds.Y = lineBounds.Y - spaceBefore;
                clipHeight = lineHeight + spaceBefore + (float)(container.GetLayoutInfo() as LayoutInfo).GetPaddings().GetTop() + spaceAfter;
            } else {
                // A block that is neither visible nor a page break clips to exactly one line
                // height.
                clipHeight = lineHeight;
            }
            lineBounds = new RectangleF(lineBounds.X, lineBounds.Y, lineBounds.Width, clipHeight);

            Paragraph p = owner as Paragraph;
            // For a paragraph inside a cell, the block three levels up is taken as the cell block.
            // If its owner is not a TableCell, the cell bounds stay empty and contribute zero
            // height.
            if (p != null && p.IsInCell) {
                TableCell ownerCell = p.Owner as TableCell;
                LayoutBlock cellNode = item.Parent().Parent().Parent();
                RectangleF ownerCellBounds = cellNode.Owner() is TableCell ? cellNode.GetBounds() : default(RectangleF);
                RectangleF parentBounds = item.Parent().GetBounds();
                float left = !parentBounds.IsEmpty ? parentBounds.X : lineBounds.X;
                // For the two listed text directions the clip's width and height swap roles. The
                // new width is the line height, and the new height is the larger of the line width
                // and the cell height. Other directions keep the clip unchanged.
                switch (ownerCell.CellFormat.TextDirection) {
                    case TextDirection.RightToLeft:
                    case TextDirection.LeftToRight:
                        lineBounds = new RectangleF(new PointF(left, lineBounds.Y), new SizeF(lineBounds.Height, Math.Max(lineBounds.Width, ownerCellBounds.Height)));
                        break;
                }
            }

            // The child is drawn inside the final line clip. The clip is then reset and the saved
            // state restored, so the next sibling draws unclipped.
            if (paintContext.GetUsePsConversion()) {
                paintContext.GetPsRenderer().SaveState();
                paintContext.GetPsRenderer().SetClip(lineBounds);
                item.Render(paintContext);
                paintContext.GetPsRenderer().ResetClip();
                paintContext.GetPsRenderer().RestoreState();
            } else {
                GraphicsState old = paintContext.GetGraphics().Save();
                paintContext.GetGraphics().SetClip(lineBounds, CombineMode.Intersect);
                item.Render(paintContext);
                paintContext.GetGraphics().ResetClip();
                paintContext.GetGraphics().Restore(old);
            }
        }

        // Decorations are drawn after all children, so they paint over the child content.
        container.RenderDecorations(paintContext, this);
    }
}
