/*
 * Draws a layout node and then, recursively, each of its child layouts, choosing for each child
 * whether to render it directly, rotated, or inside a clip. The clip keeps content within a frame
 * row, a table cell, a frame paragraph or an exact line height. Every drawing step supports two
 * backends: a canvas whose surface writes PDF content, or a System.Drawing Graphics. Each branch
 * saves the backend state, applies a clip or transform, renders the child, and then restores the
 * state. The node's background is drawn before its children and its foreground after them.
 * Floating layouts draw nothing here; in one case they only record the Graphics clip bounds into
 * the shared clipRegion field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FrameLayout : IDisposable
{
    public void Render(RenderContext context)
    {
        // A floating layout returns from this method without drawing. Its only side effect happens
        // when it is a text-box table whose shape uses Inline wrapping and the context is not
        // canvas-based: it stores the current clip.
        if (IsFloating())
        {
            Table floatingTable = currentNode as Table;
            if (floatingTable == null || !floatingTable.IsTextBox)
            {
                return;
            }

            TextBox textBox = floatingTable.TextBox as TextBox;
            if (textBox.ShapeInfo == null)
            {
                return;
            }

            if (textBox.ShapeInfo.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                return;
            }

            if (!context.UsesCanvas())
            {
                // ClipBounds is read from the live Graphics, so it reflects whatever clip the
                // caller has set at this moment.
                clipRegion = new RectangleF?(context.Graphics().ClipBounds);
            }

            return;
        }

        // Background goes first so that children paint over it.
        currentNode.DrawBackground(context, this);
        // Sections whose Text() matches the string returned by BookmarkStart.b are registered with
        // the context before their children render.
        if (currentNode is Section && Text() == BookmarkStart.b("", 17))
        {
            context.RegisterSection(this);
        }

        int count = Children().Count;
        // The child count is captured once before the loop, while Children() is still called on
        // every pass.
        for (int index = 0; index < count; index++)
        {
            FrameLayout child = Children()[index];
            if (child == null)
            {
                continue;
            }

            // When this node is a ParagraphItemWrapper and its first child lays out a table, each
            // cell layout in the table's first row is marked measured before any rendering. Later
            // rows are left as they are.
            if (currentNode is ParagraphItemWrapper && index == 0 && child.Parent() is Table
                && child.Children().Count > 0
                && child.Children()[0].Parent() is TableRow
                && child.Children()[0].Children().Count > 0
                && child.Children()[0].Children()[0].Parent() is TableCell)
            {
                foreach (FrameLayout cellLayout in child.Children()[0].Children())
                {
                    if (cellLayout.Parent() is TableCell)
                    {
                        cellLayout.IsMeasured(true);
                    }
                }
            }

            // A child table rotates around its own centre only when its TextBoxFormat has a
            // non-zero Rotation and TextboxRotateText is set. Otherwise it renders as is.
            if (child.Parent() is Table)
            {
                Table table = child.Parent() as Table;
                float angle = 0f;
                if (table.TextBoxFormat != null && table.TextBoxFormat.Rotation != 0f && table.TextBoxFormat.TextboxRotateText)
                {
                    angle = table.TextBoxFormat.Rotation;
                }

                if (angle == 0f)
                {
                    child.Render(context);
                    continue;
                }

                GraphicsState state = null;
                RectangleF bounds = child.Frame();
                // For bounds (10, 20, 100, 40) the centre is (60, 40). Translating there,
                // rotating, and translating back makes the rotation pivot on the centre rather
                // than the origin.
                float centerX = bounds.X + bounds.Width / 2f;
                float centerY = bounds.Y + bounds.Height / 2f;
                if (context.UsesCanvas())
                {
                    context.Canvas().Save();
                    // On canvas the same translate-rotate-translate matrix is built and
                    // concatenated into the PDF content stream. The Save/Restore pair keeps it
                    // from affecting later siblings.
                    TransformBuilder transform = new TransformBuilder();
                    transform.Translate(centerX, centerY);
                    transform.Rotate(angle);
                    transform.Translate(-centerX, -centerY);
                    ((CanvasSurface)context.Canvas().Surface()).PdfGraphics().ContentWriter().ConcatMatrix(transform.M11(), transform.M12(), transform.M21(), transform.M22(), transform.OffsetX(), transform.OffsetY());
                }
                else
                {
                    // The saved GraphicsState is restored after the child renders, which removes
                    // the rotation for the next child.
                    state = context.Graphics().Save();
                    context.Graphics().TranslateTransform(centerX, centerY);
                    context.Graphics().RotateTransform(angle);
                    context.Graphics().TranslateTransform(-centerX, -centerY);
                }

                child.Render(context);
                if (context.UsesCanvas())
                {
                    context.Canvas().Restore();
                }
                else
                {
                    context.Graphics().Restore(state);
                }

                continue;
            }

            // Rows of a frame table are clipped only when their bounds had to be adjusted. This
            // happens when an Exact frame height is smaller than the row height. It also happens
            // when the row starts at or beyond the table's right or bottom edge, in which case it
            // is moved back to the table's X or Y. Rows needing no adjustment render without a
            // clip.
            TableRow frameRow = child.Parent() as TableRow;
            if (frameRow != null && frameRow.OwnerTable.IsFrame && !Frame().IsEmpty)
            {
                RectangleF rowBounds = child.Frame();
                Table frameTable = frameRow.OwnerTable;
                bool adjusted = false;
                if (frameTable.FrameFormat.FrameHeightRule == FrameSizeRule.Exact && frameTable.FrameFormat.FrameHeightEx < rowBounds.Height)
                {
                    rowBounds.Height = frameTable.FrameFormat.FrameHeightEx;
                    adjusted = true;
                }

                if (rowBounds.X >= frameTable.TableBounds.Right)
                {
                    adjusted = true;
                    rowBounds.X = frameTable.TableBounds.X;
                }

                if (rowBounds.Y >= frameTable.TableBounds.Bottom)
                {
                    adjusted = true;
                    rowBounds.Y = frameTable.TableBounds.Y;
                }

                if (!adjusted)
                {
                    child.Render(context);
                    continue;
                }

                // The adjusted bounds are inset by this node's padding. With Left 5 and Right 5, X
                // 0 and width 100 become X 5 and width 95. Height is reduced by the bottom padding
                // only.
                rowBounds = new RectangleF(
                    (float)(rowBounds.X + currentNode.LayoutInfo().Padding().Left()),
                    (float)(rowBounds.Y + currentNode.LayoutInfo().Padding().Top()),
                    (float)(rowBounds.Width - currentNode.LayoutInfo().Padding().Right()),
                    (float)(rowBounds.Height - currentNode.LayoutInfo().Padding().Bottom()));
                if (context.UsesCanvas())
                {
                    context.Canvas().Save();
                    context.Canvas().SetClip(rowBounds);
                    child.Render(context);
                    context.Canvas().ResetClip();
                    context.Canvas().Restore();
                }
                else
                {
                    GraphicsState rowState = context.Graphics().Save();
                    context.Graphics().SetClip(rowBounds, CombineMode.Intersect);
                    child.Render(context);
                    context.Graphics().ResetClip();
                    context.Graphics().Restore(rowState);
                }

                continue;
            }

            // A cell child of a cell layout is clipped to this layout's frame, not to the child's
            // own frame. Cells of SDT tables skip this path.
            TableCell ownerCell = currentNode as TableCell;
            if (ownerCell != null && child.Parent() is TableCell && ownerCell.OwnerRow != null
                && !Frame().IsEmpty && !ownerCell.OwnerRow.OwnerTable.IsSDTTable)
            {
                RectangleF cellBounds = Frame();
                // With an Exactly row height, the clip height is capped at the absolute row
                // height. For example, a height of 50 with a row height of -30 becomes 30. There
                // is no cap when the row height is 0 or when the cell starts a vertical merge.
                if (ownerCell.OwnerRow.HeightType == TableRowHeightType.Exactly)
                {
                    float rowHeight = Math.Abs(ownerCell.OwnerRow.Height);
                    if (cellBounds.Height > rowHeight && rowHeight != 0f
                        && (child.Parent() as TableCell).CellFormat.VerticalMerge != CellMerge.Start)
                    {
                        cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, cellBounds.Width, rowHeight);
                    }
                }

                // In a text-box table, an empty child frame lets the clip widen to the left to
                // reach the child's minimum X, if that X is smaller beyond a 0.005 tolerance. For
                // X 20, width 80 and minX 15, the result is X 15 and width 85, so the right edge
                // stays at 100.
                if (child.Frame().IsEmpty && ownerCell.OwnerRow.OwnerTable.IsTextBox)
                {
                    float minX = child.ComputeMinX();
                    if (NumericHelper.Compare(minX, cellBounds.X, 0.005f) < 0)
                    {
                        float shift = cellBounds.X - minX;
                        cellBounds.X = minX;
                        cellBounds.Width += shift;
                    }
                }

                // Right and bottom padding are subtracted only when the width and height are still
                // positive after removing padding from both sides.
                if (ownerCell.OwnerRow.OwnerTable.TextBoxFormat != null)
                {
                    var padding = currentNode.LayoutInfo().Padding();
                    if (padding != null
                        && cellBounds.Width - (padding.Right() + padding.Left()) > 0d
                        && cellBounds.Height - (padding.Top() + padding.Bottom()) > 0d)
                    {
                        cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, (float)(cellBounds.Width - padding.Right()), (float)(cellBounds.Height - padding.Bottom()));
                    }
                }

                if (context.UsesCanvas())
                {
                    context.Canvas().Save();
                    context.Canvas().SetClip(cellBounds);
                    child.Render(context);
                    // The canvas branch also draws this node's foreground inside the cell clip.
                    // The Graphics branch does not. Both branches still reach the final foreground
                    // call after the loop.
                    currentNode.DrawForeground(context, this);
                    context.Canvas().ResetClip();
                    context.Canvas().Restore();
                }
                else
                {
                    GraphicsState cellState = context.Graphics().Save();
                    context.Graphics().SetClip(cellBounds, CombineMode.Intersect);
                    child.Render(context);
                    context.Graphics().ResetClip();
                    context.Graphics().Restore(cellState);
                }

                continue;
            }

            // A child whose first grandchild is not a paragraph gets clipped here when it belongs
            // to a frame paragraph outside any cell. That paragraph can be the child's own node or
            // the element of a ParagraphItemWrapper.
            if (child.Children().Count > 0 && !(child.Children()[0].Parent() is Paragraph))
            {
                bool standaloneFrame = false;
                Paragraph directParagraph = child.Parent() as Paragraph;
                if (directParagraph != null && directParagraph.Format.IsFrame && !directParagraph.IsInCell)
                {
                    standaloneFrame = true;
                }

                if (child.Parent() is ParagraphItemWrapper)
                {
                    Paragraph ownerParagraph = (child.Parent() as ParagraphItemWrapper).Element() as Paragraph;
                    if (ownerParagraph != null && ownerParagraph.Format.IsFrame && !ownerParagraph.IsInCell)
                    {
                        standaloneFrame = true;
                    }
                }

                if (standaloneFrame)
                {
                    // Arrange runs before any frame is read for the clip area.
                    child.Arrange();
                    RectangleF area;
                    if (child.Container() != null)
                    {
                        RectangleF childFrame = child.Frame();
                        // The width is the larger of the container's width and the child's width.
                        // A 200-wide container with a 150-wide child therefore yields a 200-wide
                        // clip.
                        area = new RectangleF(childFrame.Location, new SizeF(Math.Max(child.Container().Frame().Width, child.Frame().Width), child.Frame().Height));
                    }
                    else
                    {
                        area = child.Frame();
                    }

                    // Left padding shifts the area right and right padding narrows it.
                    // KeepTogether pushes the top down by the top padding, and KeepWithNext trims
                    // the bottom padding from the height.
                    area = new RectangleF((float)(area.X + currentNode.LayoutInfo().Padding().Left()), area.Y, (float)(area.Width - currentNode.LayoutInfo().Padding().Right()), area.Height);
                    if (child.KeepTogether())
                    {
                        area = new RectangleF(area.X, (float)(area.Y + currentNode.LayoutInfo().Padding().Top()), area.Width, area.Height);
                    }

                    if (child.KeepWithNext())
                    {
                        area = new RectangleF(area.X, area.Y, area.Width, (float)(area.Height - currentNode.LayoutInfo().Padding().Bottom()));
                    }

                    if (context.UsesCanvas())
                    {
                        context.Canvas().Save();
                        context.Canvas().SetClip(area);
                        child.Render(context);
                        context.Canvas().ResetClip();
                        context.Canvas().Restore();
                    }
                    else
                    {
                        GraphicsState areaState = context.Graphics().Save();
                        context.Graphics().SetClip(area, CombineMode.Intersect);
                        child.Render(context);
                        context.Graphics().ResetClip();
                        context.Graphics().Restore(areaState);
                    }

                    continue;
                }
            }

            // A leaf child has nothing beneath it to clip and renders directly.
            if (child.Children().Count <= 0)
            {
                child.Render(context);
                continue;
            }

            // The condition is true when the child is a paragraph, or a wrapper around one, whose
            // first grandchild is not of the same kind. Of these, only paragraphs with Exactly
            // line spacing get a line clip.
            bool paragraphLines = (child.Parent() is Paragraph && !(child.Children()[0].Parent() is Paragraph))
                || (child.Parent() is ParagraphItemWrapper
                    && (child.Parent() as ParagraphItemWrapper).Element() is Paragraph
                    && !(child.Children()[0].Parent() is ParagraphItemWrapper));
            if (!paragraphLines)
            {
                child.Render(context);
                continue;
            }

            if ((child.Parent().LayoutInfo() as ParagraphLayoutInfo).SpacingRule() != LineSpacingRule.Exactly)
            {
                child.Render(context);
                continue;
            }

            ParagraphLayoutInfo lineInfo = child.Parent().LayoutInfo() as ParagraphLayoutInfo;
            // The line spacing's absolute value is used as the fixed line height.
            float lineHeight = Math.Abs(lineInfo.LineSpacing());
            float spaceAfter = lineInfo.SpaceAfter();
            float spaceBefore = lineInfo.SpaceBefore();
            child.Arrange();
            float contentBottom = child.ContentBottom();
            RectangleF lineArea;
            if (child.Container() != null)
            {
                RectangleF childFrame = child.Frame();
                lineArea = new RectangleF(childFrame.Location, new SizeF(Math.Max(child.Container().Frame().Width, child.Frame().Width), child.Frame().Height));
            }
            else
            {
                lineArea = child.Frame();
            }

            // When the content bottom lies more than one line height below the area's top, the
            // area moves down to start there. With Top 100, contentBottom 120 and lineHeight 12,
            // the new top is 120. float.MaxValue means there is no content bottom.
            if (contentBottom != float.MaxValue && contentBottom - lineArea.Top > lineHeight)
            {
                lineArea = new RectangleF(new PointF(lineArea.X, contentBottom), lineArea.Size);
            }

            float height;
            // KeepTogether extends the area upward by spaceBefore and adds the top padding; with
            // both flags set it also adds spaceAfter. For lineHeight 12, spaceBefore 6 and top
            // padding 2, Y moves up by 6 and the height becomes 20. KeepWithNext alone adds only
            // spaceAfter.
            if (child.KeepTogether() && !child.KeepWithNext())
            {
                lineArea.Y = lineArea.Y - spaceBefore;
                height = lineHeight + spaceBefore + (float)currentNode.LayoutInfo().Padding().Top();
            }
            else if (child.KeepTogether())
            {
                lineArea.Y = lineArea.Y - spaceBefore;
                height = lineHeight + spaceBefore + (float)currentNode.LayoutInfo().Padding().Top() + spaceAfter;
            }
            else if (child.KeepWithNext())
            {
                height = lineHeight + spaceAfter;
            }
            else
            {
                height = lineHeight;
            }

            lineArea = new RectangleF(lineArea.X, lineArea.Y, lineArea.Width, height);

            Paragraph lineParagraph = child.Parent() as Paragraph;
            // For a paragraph inside a cell, the cell frame comes from the third container up, but
            // only when that container's parent is a TableCell; otherwise it is empty. The left
            // edge comes from the immediate container's frame when that frame is non-empty.
            if (lineParagraph != null && lineParagraph.IsInCell)
            {
                TableCell cell = lineParagraph.Owner as TableCell;
                RectangleF cellFrame = child.Container().Container().Container().Parent() is TableCell
                    ? child.Container().Container().Container().Frame()
                    : default(RectangleF);
                RectangleF containerFrame = ((child.Parent() is ParagraphItemWrapper && (child.Parent() as ParagraphItemWrapper).Element() is Paragraph) || child.Parent() is Paragraph)
                    ? child.Container().Frame()
                    : default(RectangleF);
                float left = !containerFrame.IsEmpty ? containerFrame.X : lineArea.X;
                // For RightToLeft and LeftToRight text directions, width and height are swapped.
                // The width becomes the line height, and the height becomes the larger of the old
                // width and the cell frame height. LeftToRightRotated and any other direction
                // leave the area unchanged.
                switch (cell.CellFormat.TextDirection)
                {
                    case TextDirection.RightToLeft:
                    case TextDirection.LeftToRight:
                        lineArea = new RectangleF(new PointF(left, lineArea.Y), new SizeF(lineArea.Height, Math.Max(lineArea.Width, cellFrame.Height)));
                        break;
                    case TextDirection.LeftToRightRotated:
                        break;
                }
            }

            // The line is clipped to the computed area, so text taller than the exact spacing is
            // cut off at the line's edges.
            if (context.UsesCanvas())
            {
                context.Canvas().Save();
                context.Canvas().SetClip(lineArea);
                child.Render(context);
                context.Canvas().ResetClip();
                context.Canvas().Restore();
            }
            else
            {
                GraphicsState lineState = context.Graphics().Save();
                context.Graphics().SetClip(lineArea, CombineMode.Intersect);
                child.Render(context);
                context.Graphics().ResetClip();
                context.Graphics().Restore(lineState);
            }
        }

        // Foreground is drawn after all children so it overlays them.
        currentNode.DrawForeground(context, this);
    }
}
