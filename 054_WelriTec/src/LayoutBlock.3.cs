/*
 * Paints a layout block tree to either a PDF canvas or a GDI+ Graphics surface. Render draws the
 * container background, then walks the child blocks in order and chooses one case per child:
 * rotated text-box tables, framed table rows, cell content, framed paragraphs, exact-spaced lines,
 * or plain recursion. It then draws the container decorations over the children. Each clipped or
 * rotated case saves the surface state first and restores it afterwards, so that no transform or
 * clip carries over to later siblings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutBlock : IDisposable
{
    /// <summary>
    /// Renders this block and its children, clipping each child to the area it may occupy.
    /// </summary>
    public void Render(ParagraphLayouter layouter)
    {
        // A block that is last on its line draws nothing. For an inline text-box table on the GDI
        // path, it only records the current clip bounds in clipRegion.
        if (IsLastOnLine)
        {
            Table table = container as Table;
            if (table != null && table.IsTextBox)
            {
                TextBox textBox = table.TextBox as TextBox;
                if (textBox.ShapeInfo != null && textBox.ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline && !layouter.UsePdfCanvas)
                    clipRegion = layouter.Graphics.ClipBounds;
            }
            return;
        }

        container.RenderBackground(layouter, this);
        // The leading line is drawn only for Section containers whose Label equals the string
        // returned by that DecryptString call, and it is drawn before any child.
        if (container is Section && Label == BookmarkStart.DecryptString("", 18))
            layouter.DrawLeadingLine(this);

        // The count is read once, but Children() is called again on each pass to fetch the child
        // at index i.
        int count = Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock child = Children()[i];
            if (child == null)
                continue;

            // Cells of the first row of a table are marked as measured.
            if (container is LayoutContainer && i == 0 && child.Owner() is Table && child.Children().Count > 0
                && child.Children()[0].Owner() is TableRow && child.Children()[0].Children().Count > 0
                && child.Children()[0].Children()[0].Owner() is TableCell)
            {
                // Only the first child is checked, and only through a Table → TableRow → TableCell
                // chain. Only the blocks directly under that first row block are flagged, and only
                // when they are owned by cells.
                foreach (LayoutBlock cellBlock in child.Children()[0].Children())
                {
                    if (cellBlock.Owner() is TableCell)
                        cellBlock.IsMeasured = true;
                }
            }

            // Tables inside rotated text boxes.
            if (child.Owner() is Table)
            {
                float rotation = 0f;
                Table ownerTable = child.Owner() as Table;
                // The rotation applies only when the text box both has a non-zero angle and has
                // TextboxRotateText set. Otherwise the table renders like any other child.
                if (ownerTable.TextBoxFormat != null && ownerTable.TextBoxFormat.Rotation != 0f && ownerTable.TextBoxFormat.TextboxRotateText)
                    rotation = ownerTable.TextBoxFormat.Rotation;
                if (rotation == 0f)
                {
                    child.Render(layouter);
                    continue;
                }

                RectangleF bounds = child.Bounds();
                // The rotation pivots on the child's center. For bounds (100, 200, 50, 40), the
                // center is (125, 220).
                float centerX = bounds.X + bounds.Width / 2f;
                float centerY = bounds.Y + bounds.Height / 2f;
                GraphicsState state = null;
                if (layouter.UsePdfCanvas)
                {
                    layouter.PdfCanvas.SaveState();
                    TransformMatrix matrix = new TransformMatrix();
                    // Translate, rotate, then translate back, so the table turns about its own
                    // center rather than about the page origin.
                    matrix.Translate(centerX, centerY);
                    matrix.Rotate(rotation);
                    matrix.Translate(-centerX, -centerY);
                    ((PdfGraphicsImpl)layouter.PdfCanvas.InnerGraphics).StreamWriter.Writer.ModifyTransform(
                        matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
                }
                else
                {
                    state = layouter.Graphics.Save();
                    layouter.Graphics.TranslateTransform(centerX, centerY);
                    layouter.Graphics.RotateTransform(rotation);
                    layouter.Graphics.TranslateTransform(-centerX, -centerY);
                }
                child.Render(layouter);
                // The saved state is restored right after this child, so siblings and decorations
                // are drawn unrotated.
                if (layouter.UsePdfCanvas)
                    layouter.PdfCanvas.RestoreState();
                else
                    layouter.Graphics.Restore(state);
                continue;
            }

            // Rows of framed tables are kept inside the table bounds.
            if (child.Owner() is TableRow && (child.Owner() as TableRow).OwnerTable.IsFrame && !Bounds().IsEmpty)
            {
                RectangleF rowBounds = child.Bounds();
                Table frameTable = (child.Owner() as TableRow).OwnerTable;
                bool clipped = false;
                // An exact frame height that is shorter than the row cuts the row. For example,
                // FrameHeightEx 50 against a row height of 80 gives a clip height of 50.
                if (frameTable.FrameFormat.FrameHeightRule == FrameSizeRule.Exact && frameTable.FrameFormat.FrameHeightEx < rowBounds.Height)
                {
                    rowBounds.Height = frameTable.FrameFormat.FrameHeightEx;
                    clipped = true;
                }
                // A row that starts at or past the table's right or bottom edge is pulled back to
                // the table's left or top edge.
                if (rowBounds.X >= frameTable.TableBounds.Right)
                {
                    clipped = true;
                    rowBounds.X = frameTable.TableBounds.X;
                }
                if (rowBounds.Y >= frameTable.TableBounds.Bottom)
                {
                    clipped = true;
                    rowBounds.Y = frameTable.TableBounds.Y;
                }
                // When nothing was adjusted, the row renders unclipped.
                if (!clipped)
                {
                    child.Render(layouter);
                    continue;
                }

                var paddings = container.GetLayoutInfo().Paddings;
                // Left and top paddings shift the origin, and only right and bottom are subtracted
                // from the size. Row (10, 20, 100, 50) with paddings L2 T3 R4 B5 becomes (12, 23,
                // 96, 45).
                rowBounds = new RectangleF((float)(rowBounds.X + paddings.Left), (float)(rowBounds.Y + paddings.Top),
                    (float)(rowBounds.Width - paddings.Right), (float)(rowBounds.Height - paddings.Bottom));
                RenderClipped(layouter, child, rowBounds, false);
                continue;
            }

            // Cell content is clipped to the cell.
            TableCell containerCell = container as TableCell;
            if (containerCell != null && child.Owner() is TableCell && containerCell.OwnerRow != null
                && !Bounds().IsEmpty && !containerCell.OwnerRow.OwnerTable.IsSDTTable)
            {
                RectangleF clip = Bounds();
                // Rows of exact height cap the clip to the absolute row height. Clip height 30
                // with row Height -20 gives 20. A zero height or a vertical-merge start cell
                // leaves the clip as is.
                if (containerCell.OwnerRow.HeightType == TableRowHeightType.Exactly)
                {
                    float rowHeight = Math.Abs(containerCell.OwnerRow.Height);
                    if (clip.Height > rowHeight && rowHeight != 0f
                        && (child.Owner() as TableCell).CellFormat.VerticalMerge != CellMerge.Start)
                        clip = new RectangleF(clip.X, clip.Y, clip.Width, rowHeight);
                }
                // In text-box tables, a child with empty bounds may reach left of the clip. The
                // clip's left edge then moves out to the child's minimum left, and its width grows
                // by the same amount. Clip X 50 and width 100 with minLeft 45 become X 45 and
                // width 105.
                if (child.Bounds().IsEmpty && containerCell.OwnerRow.OwnerTable.IsTextBox)
                {
                    float minLeft = child.ComputeMinLeft();
                    if (FloatComparer.Compare(minLeft, clip.X, 0.005f) < 0)
                    {
                        float shift = clip.X - minLeft;
                        clip.X = minLeft;
                        clip.Width += shift;
                    }
                }
                if (containerCell.OwnerRow.OwnerTable.TextBoxFormat != null && container.GetLayoutInfo().Paddings != null)
                {
                    var paddings = container.GetLayoutInfo().Paddings;
                    // Right and bottom paddings are trimmed only when the clip stays positive
                    // after removing both paddings on each axis.
                    if (clip.Width - (paddings.Right + paddings.Left) > 0d && clip.Height - (paddings.Top + paddings.Bottom) > 0d)
                        clip = new RectangleF(clip.X, clip.Y, (float)(clip.Width - paddings.Right), (float)(clip.Height - paddings.Bottom));
                }
                RenderClipped(layouter, child, clip, true);
                continue;
            }

            // Framed paragraphs outside tables.
            if (child.Children().Count > 0 && !(child.Children()[0].Owner() is Paragraph)
                && (IsFrameOutsideCell(child.Owner() as Paragraph)
                    || (child.Owner() is LayoutContainer && IsFrameOutsideCell((child.Owner() as LayoutContainer).Root as Paragraph))))
            {
                // The child is fitted, then widened to at least its parent's width before
                // clipping.
                child.FitWidth();
                RectangleF frameBounds = GetParentWideBounds(child);
                var paddings = container.GetLayoutInfo().Paddings;
                // Left padding always applies. Top padding applies only to visible children, and
                // bottom padding only to page-break children.
                frameBounds = new RectangleF((float)(frameBounds.X + paddings.Left), frameBounds.Y,
                    (float)(frameBounds.Width - paddings.Right), frameBounds.Height);
                if (child.IsVisible)
                    frameBounds = new RectangleF(frameBounds.X, (float)(frameBounds.Y + paddings.Top), frameBounds.Width, frameBounds.Height);
                if (child.IsPageBreak)
                    frameBounds = new RectangleF(frameBounds.X, frameBounds.Y, frameBounds.Width, (float)(frameBounds.Height - paddings.Bottom));
                RenderClipped(layouter, child, frameBounds, false);
                continue;
            }

            // Lines with exact line spacing are clipped to the line height.
            if (child.Children().Count > 0
                && ((child.Owner() is Paragraph && !(child.Children()[0].Owner() is Paragraph))
                    || (child.Owner() is LayoutContainer && (child.Owner() as LayoutContainer).Root is Paragraph
                        && !(child.Children()[0].Owner() is LayoutContainer)))
                && (child.Owner().GetLayoutInfo() as ParagraphLayoutInfo).LineSpacingRule == LineSpacingRule.Exactly)
            {
                ParagraphLayoutInfo format = child.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
                // The absolute value is used, so a negative LineSpacing still gives a positive
                // line height.
                float lineHeight = Math.Abs(format.LineSpacing);
                float spaceAfter = format.SpacingAfter;
                float spaceBefore = format.SpacingBefore;
                child.FitWidth();
                float minTop = child.GetMinTop();
                RectangleF lineBounds = GetParentWideBounds(child);
                // When the child's minimum top lies more than one line height below the bounds'
                // top, the clip starts at that minimum top. float.MaxValue means no minimum was
                // found.
                if (minTop != float.MaxValue && minTop - lineBounds.Top > lineHeight)
                    lineBounds = new RectangleF(new PointF(lineBounds.X, minTop), lineBounds.Size);

                float height;
                if (child.IsVisible && !child.IsPageBreak)
                {
                    lineBounds.Y = lineBounds.Y - spaceBefore;
                    height = lineHeight + spaceBefore + (float)container.GetLayoutInfo().Paddings.Top;
                }
                else if (!child.IsVisible && child.IsPageBreak)
                {
                    height = lineHeight + spaceAfter;
                }
                else if (child.IsVisible)
                {
                    lineBounds.Y = lineBounds.Y - spaceBefore;
                    height = lineHeight + spaceBefore + (float)container.GetLayoutInfo().Paddings.Top + spaceAfter;
                }
                else
                {
                    height = lineHeight;
                }
                lineBounds = new RectangleF(lineBounds.X, lineBounds.Y, lineBounds.Width, height);

                Paragraph paragraph = child.Owner() as Paragraph;
                if (paragraph != null && paragraph.IsInCell)
                {
                    TableCell cell = paragraph.Owner as TableCell;
                    // The cell bounds come from the great-grandparent block only when that block
                    // is owned by a cell. Otherwise they are empty, and their height of 0 leaves
                    // Max returning the width.
                    RectangleF cellBounds = child.Parent().Parent().Parent().Owner() is TableCell
                        ? child.Parent().Parent().Parent().Bounds()
                        : default(RectangleF);
                    RectangleF parentBounds = child.Parent().Bounds();
                    float left = parentBounds.IsEmpty ? lineBounds.X : parentBounds.X;
                    TextDirection direction = cell.CellFormat.TextDirection;
                    // For these two text directions the clip's width and height are swapped. The
                    // new height is at least the cell height, and the left edge comes from the
                    // parent's bounds unless those are empty.
                    if (direction == TextDirection.RightToLeft || direction == TextDirection.LeftToRight)
                        lineBounds = new RectangleF(new PointF(left, lineBounds.Y),
                            new SizeF(lineBounds.Height, Math.Max(lineBounds.Width, cellBounds.Height)));
                }
                RenderClipped(layouter, child, lineBounds, false);
                continue;
            }

            // Children that match no case render directly, with no extra clip or transform.
            child.Render(layouter);
        }
        // Decorations are drawn last, so they paint over the children's content.
        container.RenderDecorations(layouter, this);
    }

    private static bool IsFrameOutsideCell(Paragraph paragraph)
    {
        // A null paragraph, such as a failed cast of a non-paragraph owner, yields false.
        return paragraph != null && paragraph.Format.IsFrame && !paragraph.IsInCell;
    }

    /// <summary>
    /// Bounds of the block, widened to its parent's width when it has a parent.
    /// </summary>
    private static RectangleF GetParentWideBounds(LayoutBlock block)
    {
        if (block.Parent == null)
            return block.Bounds();
        // Location and height are kept, and the width becomes the larger of the block's own width
        // and its parent's width.
        return new RectangleF(block.Bounds().Location,
            new SizeF(Math.Max(block.Parent().Bounds().Width, block.Bounds().Width), block.Bounds().Height));
    }

    private void RenderClipped(ParagraphLayouter layouter, LayoutBlock child, RectangleF clip, bool renderContainer)
    {
        // The surface state is saved before clipping and restored afterwards, so the clip covers
        // only this child.
        if (layouter.UsePdfCanvas)
        {
            layouter.PdfCanvas.SaveState();
            layouter.PdfCanvas.SetClip(clip);
            child.Render(layouter);
            // On the PDF path, renderContainer also draws the container's decorations while the
            // clip is still active.
            if (renderContainer)
                container.RenderDecorations(layouter, this);
            layouter.PdfCanvas.ResetClip();
            layouter.PdfCanvas.RestoreState();
        }
        else
        {
            GraphicsState state = layouter.Graphics.Save();
            // Intersect combines this clip with any clip already set, so nested clipping can only
            // narrow the visible area.
            layouter.Graphics.SetClip(clip, CombineMode.Intersect);
            child.Render(layouter);
            layouter.Graphics.ResetClip();
            layouter.Graphics.Restore(state);
        }
    }
}
