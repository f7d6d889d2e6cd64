/*
 * Draws a layout element and its subtree. The owning document object draws the element first, then
 * each child is rendered recursively, sometimes inside a rotation transform or a clip rectangle
 * chosen from the type of the child's owner. Every case has two paths: a GDI+ Graphics object, or
 * a canvas whose state is pushed with Save and popped with Restore; context.UsesCanvas() picks
 * between them. Each path saves state before changing the transform or clip and restores it after
 * the child renders, so later siblings draw unaffected. Keep-together elements draw nothing, and
 * the owner's Arrange runs once all children are done.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutElement : IDisposable
{
    /// <summary>
    /// For each child, the first case that matches decides how it renders, and each case ends with
    /// continue so no later case runs. The one exception is the first-row cell marking, which runs
    /// before the other cases.
    /// </summary>
    public void Render(RenderContext context)
    {
        // A keep-together element draws nothing. Its only effect is to store the current Graphics
        // clip bounds in clipBounds, and only for an inline text box table outside canvas mode.
        if (IsKeepTogether)
        {
            // If owner is not a Table, the as cast yields null and the method returns.
            Table textBoxTable = owner as Table;
            if (textBoxTable == null || !textBoxTable.IsTextBox)
            {
                return;
            }

            TextBox textBox = textBoxTable.TextBox as TextBox;
            // Text boxes with no shape info, or with a wrapping style other than Inline, return
            // without storing anything.
            if (textBox.ShapeInfo == null || textBox.ShapeInfo.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                return;
            }

            if (!context.UsesCanvas())
            {
                // Only the GDI+ path records the clip. In canvas mode clipBounds keeps its
                // previous value.
                clipBounds = new Nullable<RectangleF>(context.Graphics().ClipBounds);
            }
            return;
        }

        // The owner draws this element before any child, so the children paint over it.
        owner.Render(context, this);
        // An element owned by a Section is registered with the context when its Text equals the
        // string returned by the resource lookup.
        if (owner is Section && Text == BookmarkStart.GetResourceString(string.Empty, 1))
        {
            context.RegisterElement(this);
        }

        // The count is read once before the loop, and Children() is called again for each index.
        int count = Children().Count;
        float angle = 0f;
        for (int index = 0; index < count; index++)
        {
            LayoutElement child = Children().GetItem(index);
            if (child == null)
            {
                continue;
            }

            // When the first child of a body region is a table whose first row holds cells, every
            // cell of that row gets IsMeasured set. The table then falls through to the table case
            // below.
            if (owner is BodyRegion && index == 0 && child.Owner() is Table && child.Children().Count > 0
                && child.Children().GetItem(0).Owner() is TableRow && child.Children().GetItem(0).Children().Count > 0
                && child.Children().GetItem(0).Children().GetItem(0).Owner() is TableCell)
            {
                foreach (LayoutElement cell in child.Children().GetItem(0).Children())
                {
                    if (cell.Owner() is TableCell)
                    {
                        cell.IsMeasured = true;
                    }
                }
            }

            // A table child is rotated only when its text box format has a nonzero Rotation and
            // TextboxRotateText is set. angle is reset for each table, so one table's rotation
            // never carries over to the next.
            if (child.Owner() is Table)
            {
                angle = 0f;
                Table table = child.Owner() as Table;
                if (table.TextBoxFormat != null && table.TextBoxFormat.Rotation != 0f && table.TextBoxFormat.TextboxRotateText)
                {
                    angle = table.TextBoxFormat.Rotation;
                }

                if (angle == 0f)
                {
                    child.Render(context);
                    continue;
                }

                // The rotation turns about the table's centre by translating to the centre,
                // rotating, then translating back. Example: bounds X=100, Y=200, W=40, H=20 give
                // the centre (120, 210), and the table turns in place about that point.
                GraphicsState rotationState = null;
                RectangleF tableBounds = child.Bounds();
                if (!context.UsesCanvas())
                {
                    rotationState = context.Graphics().Save();
                    context.Graphics().TranslateTransform(tableBounds.X + tableBounds.Width / 2f, tableBounds.Y + tableBounds.Height / 2f);
                    context.Graphics().RotateTransform(angle);
                    context.Graphics().TranslateTransform(-(tableBounds.X + tableBounds.Width / 2f), -(tableBounds.Y + tableBounds.Height / 2f));
                }
                else
                {
                    // The canvas path builds the same three-step matrix and concatenates its six
                    // components onto the writer's current transform. The Canvas Save/Restore pair
                    // around it undoes the rotation.
                    context.Canvas().Save();
                    TransformMatrix matrix = new TransformMatrix();
                    matrix.Translate(tableBounds.X + tableBounds.Width / 2f, tableBounds.Y + tableBounds.Height / 2f);
                    matrix.Rotate(angle);
                    matrix.Translate(-(tableBounds.X + tableBounds.Width / 2f), -(tableBounds.Y + tableBounds.Height / 2f));
                    ((CanvasTarget)context.Canvas().Target()).Surface().Writer().ConcatTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
                }

                child.Render(context);
                // The state is restored on the same back end that saved it, so the rotation never
                // leaks to later siblings.
                if (!context.UsesCanvas())
                {
                    context.Graphics().Restore(rotationState);
                }
                else
                {
                    context.Canvas().Restore();
                }
                continue;
            }

            // Handles rows of framed tables, but only when this element has non-empty bounds. A
            // row is adjusted when the frame has an exact height smaller than the row, or when the
            // row starts at or past the table's right or bottom edge.
            if (child.Owner() is TableRow && (child.Owner() as TableRow).OwnerTable.IsFrame && !Bounds().IsEmpty)
            {
                RectangleF rowBounds = child.Bounds();
                Table frameTable = (child.Owner() as TableRow).OwnerTable;
                bool adjusted = false;
                if (frameTable.FrameFormat.FrameHeightRule == FrameSizeRule.Exact && frameTable.FrameFormat.FrameHeightEx < rowBounds.Height)
                {
                    rowBounds.Height = frameTable.FrameFormat.FrameHeightEx;
                    adjusted = true;
                }

                // Example: TableBounds X=50, W=100 gives Right=150, so a row at X=160 is moved
                // back to X=50.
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

                // A row that needs no adjustment renders without any extra clip.
                if (!adjusted)
                {
                    child.Render(context);
                    continue;
                }

                // The rectangle is shifted by the left and top paddings of the owner's parent, and
                // the right and bottom paddings are subtracted from its size.
                rowBounds = new RectangleF((float)(rowBounds.X + owner.Parent().Paddings().Left()), (float)(rowBounds.Y + owner.Parent().Paddings().Top()), (float)(rowBounds.Width - owner.Parent().Paddings().Right()), (float)(rowBounds.Height - owner.Parent().Paddings().Bottom()));
                if (!context.UsesCanvas())
                {
                    GraphicsState rowState = context.Graphics().Save();
                    // Intersect combines the row rectangle with any clip already active, so nested
                    // clips can only narrow the drawable area.
                    context.Graphics().SetClip(rowBounds, CombineMode.Intersect);
                    child.Render(context);
                    context.Graphics().ResetClip();
                    context.Graphics().Restore(rowState);
                }
                else
                {
                    context.Canvas().Save();
                    context.Canvas().SetClip(rowBounds);
                    child.Render(context);
                    context.Canvas().ResetClip();
                    context.Canvas().Restore();
                }
                continue;
            }

            // A cell child inside a cell-owned element is clipped to this element's bounds. This
            // case is skipped when there is no owner row, when the bounds are empty, or when the
            // table is an SDT table.
            TableCell ownerCell = owner as TableCell;
            if (ownerCell != null && child.Owner() is TableCell && ownerCell.OwnerRow != null && !Bounds().IsEmpty && !ownerCell.OwnerRow.OwnerTable.IsSDTTable)
            {
                RectangleF cellClip = Bounds();
                // For exact-height rows the clip height is cut to the absolute row height. The cut
                // is skipped when that height is zero or when the child cell starts a vertical
                // merge. Example: clip height 30 with row Height -18 gives 18, so the clip becomes
                // 18 high.
                if (ownerCell.OwnerRow.HeightType == TableRowHeightType.Exactly)
                {
                    float rowHeight = Math.Abs(ownerCell.OwnerRow.Height);
                    if (cellClip.Height > rowHeight && rowHeight != 0f && (child.Owner() as TableCell).CellFormat.VerticalMerge != CellMerge.Start)
                    {
                        cellClip = new RectangleF(cellClip.X, cellClip.Y, cellClip.Width, rowHeight);
                    }
                }

                // For text box tables whose child has empty bounds, the clip's left edge moves to
                // the child's minimum width when the comparer ranks that value below clip X. The
                // width grows by the same shift. Example: X=40, W=60, left=35 gives X=35, W=65, so
                // the right edge stays at 100.
                if (child.Bounds().IsEmpty && ownerCell.OwnerRow.OwnerTable.IsTextBox)
                {
                    float left = child.ComputeMinimumWidth();
                    if (FloatComparer.Compare(left, cellClip.X, 0.005f) < 0)
                    {
                        float shift = cellClip.X - left;
                        cellClip.X = left;
                        cellClip.Width += shift;
                    }
                }

                // For text box tables, the clip loses the right and bottom paddings, but only when
                // the width and height stay positive after subtracting both paddings on each axis.
                if (ownerCell.OwnerRow.OwnerTable.TextBoxFormat != null && owner.Parent().Paddings() != null
                    && cellClip.Width - (owner.Parent().Paddings().Right() + owner.Parent().Paddings().Left()) > 0d
                    && cellClip.Height - (owner.Parent().Paddings().Top() + owner.Parent().Paddings().Bottom()) > 0d)
                {
                    cellClip = new RectangleF(cellClip.X, cellClip.Y, (float)(cellClip.Width - owner.Parent().Paddings().Right()), (float)(cellClip.Height - owner.Parent().Paddings().Bottom()));
                }

                if (!context.UsesCanvas())
                {
                    GraphicsState cellState = context.Graphics().Save();
                    context.Graphics().SetClip(cellClip, CombineMode.Intersect);
                    child.Render(context);
                    context.Graphics().ResetClip();
                    context.Graphics().Restore(cellState);
                }
                else
                {
                    context.Canvas().Save();
                    context.Canvas().SetClip(cellClip);
                    child.Render(context);
                    // Only in canvas mode, the owner's Arrange also runs for this element right
                    // after the child, while the cell clip is still set.
                    owner.Arrange(context, this);
                    context.Canvas().ResetClip();
                    context.Canvas().Restore();
                }
                continue;
            }

            // A child whose first grandchild is not a paragraph is clipped as a floating frame
            // when its owner is a frame paragraph outside a cell. The same applies when its owner
            // is a body region whose parent is such a paragraph.
            if (child.Children().Count > 0 && !(child.Children().GetItem(0).Owner() is Paragraph))
            {
                bool isFloatingFrame = false;
                Paragraph ownerParagraph = child.Owner() as Paragraph;
                if (ownerParagraph != null && ownerParagraph.Format.IsFrame && !ownerParagraph.IsInCell)
                {
                    isFloatingFrame = true;
                }
                else if (child.Owner() is BodyRegion)
                {
                    Paragraph parentParagraph = (child.Owner() as BodyRegion).Parent() as Paragraph;
                    if (parentParagraph != null && parentParagraph.Format.IsFrame && !parentParagraph.IsInCell)
                    {
                        isFloatingFrame = true;
                    }
                }

                if (isFloatingFrame)
                {
                    // ComputeMaxWidth is called before the child's bounds are read.
                    child.ComputeMaxWidth();
                    RectangleF frameBounds;
                    if (child.Parent() != null)
                    {
                        // The width is widened to the parent's width when that is larger, so the
                        // clip spans the parent's full width.
                        frameBounds = new RectangleF(child.Bounds().Location, new SizeF(Math.Max(child.Parent().Bounds().Width, child.Bounds().Width), child.Bounds().Height));
                    }
                    else
                    {
                        frameBounds = child.Bounds();
                    }

                    // The left padding shifts X and the right padding reduces the width. Wrapped
                    // children also move down by the top padding, and start children lose the
                    // bottom padding from their height.
                    frameBounds = new RectangleF((float)(frameBounds.X + owner.Parent().Paddings().Left()), (float)frameBounds.Y, (float)(frameBounds.Width - owner.Parent().Paddings().Right()), (float)frameBounds.Height);
                    if (child.IsWrapped)
                    {
                        frameBounds = new RectangleF((float)frameBounds.X, (float)(frameBounds.Y + owner.Parent().Paddings().Top()), (float)frameBounds.Width, (float)frameBounds.Height);
                    }

                    if (child.IsStart)
                    {
                        frameBounds = new RectangleF((float)frameBounds.X, (float)frameBounds.Y, (float)frameBounds.Width, (float)(frameBounds.Height - owner.Parent().Paddings().Bottom()));
                    }

                    if (!context.UsesCanvas())
                    {
                        GraphicsState frameState = context.Graphics().Save();
                        context.Graphics().SetClip(frameBounds, CombineMode.Intersect);
                        child.Render(context);
                        context.Graphics().ResetClip();
                        context.Graphics().Restore(frameState);
                    }
                    else
                    {
                        context.Canvas().Save();
                        context.Canvas().SetClip(frameBounds);
                        child.Render(context);
                        context.Canvas().ResetClip();
                        context.Canvas().Restore();
                    }
                    continue;
                }
            }

            // A line container is either a paragraph-owned child whose first grandchild is not a
            // paragraph, or a child owned by a body region inside a paragraph whose first
            // grandchild is not a body region.
            bool isLineContainer = false;
            if (child.Children().Count > 0)
            {
                if (child.Owner() is Paragraph && !(child.Children().GetItem(0).Owner() is Paragraph))
                {
                    isLineContainer = true;
                }
                else if (child.Owner() is BodyRegion && (child.Owner() as BodyRegion).Parent() is Paragraph && !(child.Children().GetItem(0).Owner() is BodyRegion))
                {
                    isLineContainer = true;
                }
            }

            // Children that are not line containers, and line containers without exact line
            // spacing, render with no clip. Because of the short-circuit, the LayoutContainer cast
            // happens only for line containers.
            if (!isLineContainer || (child.Owner().Indexer() as LayoutContainer).SpacingRule() != LineSpacingRule.Exactly)
            {
                child.Render(context);
                continue;
            }

            LayoutContainer format = child.Owner().Indexer() as LayoutContainer;
            // The magnitude of the line spacing is used, so a negative stored value still gives a
            // positive height.
            float lineSpacing = Math.Abs(format.LineSpacing());
            float spacingAfter = format.SpacingAfter();
            float spacingBefore = format.SpacingBefore();
            child.ComputeMaxWidth();
            // A measured top of float.MaxValue is treated as having no measured top.
            float measuredTop = child.MeasureTop();

            RectangleF lineBounds;
            if (child.Parent() != null)
            {
                lineBounds = new RectangleF(child.Bounds().Location, new SizeF(Math.Max(child.Parent().Bounds().Width, child.Bounds().Width), child.Bounds().Height));
            }
            else
            {
                lineBounds = child.Bounds();
            }

            // If the measured top lies more than one line spacing below the bounds' top, the clip
            // starts at the measured top. Example: top 100, measured 120, spacing 12 gives a gap
            // of 20, which is more than 12, so Y becomes 120.
            if (measuredTop != float.MaxValue && measuredTop - lineBounds.Top > lineSpacing)
            {
                lineBounds = new RectangleF(new PointF(lineBounds.X, measuredTop), lineBounds.Size);
            }

            // The clip height is the exact line spacing plus extras that depend on IsWrapped and
            // IsStart. Example: spacing 12, before 6, after 4, top padding 2, with the child both
            // wrapped and start, moves Y up by 6 and sets the height to 12+6+2+4=24.
            float lineHeight;
            if (child.IsWrapped && !child.IsStart)
            {
                lineBounds.Y = lineBounds.Y - spacingBefore;
                lineHeight = lineSpacing + spacingBefore + (float)owner.Parent().Paddings().Top();
            }
            else if (!child.IsWrapped && child.IsStart)
            {
                lineHeight = lineSpacing + spacingAfter;
            }
            else if (child.IsWrapped && child.IsStart)
            {
                lineBounds.Y = lineBounds.Y - spacingBefore;
                lineHeight = lineSpacing + spacingBefore + (float)owner.Parent().Paddings().Top() + spacingAfter;
            }
            else
            {
                lineHeight = lineSpacing;
            }

            // The rectangle is rebuilt so that only the height changes to the computed line
            // height.
            lineBounds = new RectangleF((float)lineBounds.X, (float)lineBounds.Y, (float)lineBounds.Width, (float)lineHeight);

            // For a paragraph in a cell whose text direction is RightToLeft or LeftToRight, the
            // clip's width and height are exchanged. The new height is at least the cell's height,
            // and X comes from the parent area's X unless that area is empty.
            if (child.Owner() is Paragraph && (child.Owner() as Paragraph).IsInCell)
            {
                TableCell textCell = (child.Owner() as Paragraph).Owner as TableCell;
                RectangleF cellBounds;
                // The cell is looked up three levels above the child. If that element is not owned
                // by a cell, cellBounds stays empty and Math.Max falls back to the line width.
                if (child.Parent().Parent().Parent().Owner() is TableCell)
                {
                    cellBounds = child.Parent().Parent().Parent().Bounds();
                }
                else
                {
                    cellBounds = default(RectangleF);
                }

                RectangleF areaBounds;
                if ((child.Owner() is BodyRegion && (child.Owner() as BodyRegion).Parent() is Paragraph) || child.Owner() is Paragraph)
                {
                    areaBounds = child.Parent().Bounds();
                }
                else
                {
                    areaBounds = default(RectangleF);
                }

                float left = !areaBounds.IsEmpty ? areaBounds.X : lineBounds.X;
                switch (textCell.CellFormat.TextDirection)
                {
                    case TextDirection.RightToLeft:
                    case TextDirection.LeftToRight:
                        lineBounds = new RectangleF(new PointF(left, lineBounds.Y), new SizeF(lineBounds.Height, Math.Max(lineBounds.Width, cellBounds.Height)));
                        break;
                }
            }

            // The child is clipped to the computed line rectangle, so content taller than the
            // exact spacing is cut off.
            if (!context.UsesCanvas())
            {
                GraphicsState lineState = context.Graphics().Save();
                context.Graphics().SetClip(lineBounds, CombineMode.Intersect);
                child.Render(context);
                context.Graphics().ResetClip();
                context.Graphics().Restore(lineState);
            }
            else
            {
                context.Canvas().Save();
                context.Canvas().SetClip(lineBounds);
                child.Render(context);
                context.Canvas().ResetClip();
                context.Canvas().Restore();
            }
        }

        // After every child has rendered, the owner arranges this element.
        owner.Arrange(context, this);
    }
}
