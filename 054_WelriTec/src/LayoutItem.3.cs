/*
 * Draws a layout item's subtree by walking its children recursively and wrapping each child's
 * drawing in a clip or rotation chosen from the kind of document element that owns that child.
 * RenderFrameContent calls BeginDraw on the current element, sends each child to plain recursion,
 * RenderClipped or RenderRotated, and ends with EndDraw. The helpers save the canvas or Graphics
 * state before changing the clip or transform and restore it after the child draws, so a change
 * made for one child does not carry over to its siblings. Every path handles two back ends: a
 * vector canvas when IsVectorTarget is true, and a System.Drawing Graphics otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LayoutItem : IDisposable
{
public void RenderFrameContent(FontResolver renderer)
{
    // Floating items are not drawn here. The only work done is for a text box table with Inline
    // wrapping on a raster target, which records the current clip bounds; every other floating
    // item returns with no effect.
    if (this.IsFloating())
    {
        WelriTec.Table floatingTable = this.currentElement as WelriTec.Table;
        if (floatingTable == null || !floatingTable.IsTextBox)
        {
            return;
        }
        WelriTec.Fields.TextBox textBox = floatingTable.TextBox as WelriTec.Fields.TextBox;
        if (textBox.ShapeInfo == null || textBox.ShapeInfo.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
        {
            return;
        }
        if (!renderer.IsVectorTarget())
        {
            // Vector targets leave cachedBounds unchanged.
            this.cachedBounds = new System.Nullable<RectangleF>(renderer.Graphics().ClipBounds);
        }
        return;
    }

    // BeginDraw runs before any child is drawn and pairs with the EndDraw after the loop.
    this.currentElement.BeginDraw(renderer, this);
    if (this.currentElement is WelriTec.Section && this.Label() == WelriTec.BookmarkStart.b("", 0))
    {
        renderer.DrawVerticalRule(this);
    }

    // The count is read once and children are fetched by index; null entries are skipped.
    int count = this.Children().Count;
    for (int index = 0; index < count; index++)
    {
        LayoutItem child = this.Children().ItemAt(index);
        if (child == null)
        {
            continue;
        }

        // This case applies when the current element is an ElementWrapper and its first child is a
        // table whose first row starts with a cell. Every cell item in that first row is then
        // marked rendered before any dispatch below runs.
        if (this.currentElement is ElementWrapper && index == 0 && child.Owner() is WelriTec.Table
            && child.Children().Count > 0 && child.Children().ItemAt(0).Owner() is WelriTec.TableRow
            && child.Children().ItemAt(0).Children().Count > 0
            && child.Children().ItemAt(0).Children().ItemAt(0).Owner() is WelriTec.TableCell)
        {
            foreach (LayoutItem cellItem in child.Children().ItemAt(0).Children())
            {
                if (cellItem.Owner() is WelriTec.TableCell)
                {
                    cellItem.IsRendered(true);
                }
            }
        }

        // A table is rotated only when it has a TextBoxFormat with a nonzero Rotation and
        // TextboxRotateText set. In every other case it recurses with no transform.
        if (child.Owner() is WelriTec.Table)
        {
            WelriTec.Table childTable = child.Owner() as WelriTec.Table;
            float rotation = 0f;
            if (childTable.TextBoxFormat != null && childTable.TextBoxFormat.Rotation != 0f && childTable.TextBoxFormat.TextboxRotateText)
            {
                rotation = childTable.TextBoxFormat.Rotation;
            }
            if (rotation == 0f)
            {
                child.RenderFrameContent(renderer);
            }
            else
            {
                RenderRotated(renderer, child, rotation);
            }
            continue;
        }

        // A row of a frame table is clamped only when this item's box is non-empty. An Exact
        // height rule caps the row height at FrameHeightEx. A row starting at or past the table's
        // right or bottom edge snaps back to the table's X or Y; for example, with table X 100 and
        // width 200 (Right 300), a row at X 320 moves to X 100. If nothing changed, the row draws
        // unclipped.
        if (child.Owner() is WelriTec.TableRow && (child.Owner() as WelriTec.TableRow).OwnerTable.IsFrame && !this.Box().IsEmpty)
        {
            RectangleF rowBounds = child.Box();
            WelriTec.Table frameTable = (child.Owner() as WelriTec.TableRow).OwnerTable;
            bool adjusted = false;
            if (frameTable.FrameFormat.FrameHeightRule == FrameHeightRule2.Exact && frameTable.FrameFormat.FrameHeightEx < rowBounds.Height)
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
                child.RenderFrameContent(renderer);
                continue;
            }
            var rowPadding = this.currentElement.GetLayoutInfo().GetPadding();
            // Left and top padding move the origin, while width and height shrink only by right
            // and bottom padding. With padding 5 on all sides, 0,0,100,50 becomes 5,5,95,45, so
            // the right and bottom edges stay where they were.
            rowBounds = new RectangleF((float)(rowBounds.X + rowPadding.Left()), (float)(rowBounds.Y + rowPadding.Top()), (float)(rowBounds.Width - rowPadding.Right()), (float)(rowBounds.Height - rowPadding.Bottom()));
            RenderClipped(renderer, child, rowBounds);
            continue;
        }

        // A cell child nested under a cell is clipped to this item's box, except in SDT tables or
        // when that box is empty.
        WelriTec.TableCell ownerCell = this.currentElement as WelriTec.TableCell;
        if (ownerCell != null && child.Owner() is WelriTec.TableCell && ownerCell.OwnerRow != null && !this.Box().IsEmpty && !ownerCell.OwnerRow.OwnerTable.IsSDTTable)
        {
            RectangleF cellBounds = this.Box();
            if (ownerCell.OwnerRow.HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
            {
                float rowHeight = Math.Abs(ownerCell.OwnerRow.Height);
                // In an Exactly-height row, the clip height is capped at the absolute row height.
                // A zero row height leaves it uncapped, and a cell that starts a vertical merge
                // keeps the full box height.
                if (cellBounds.Height > rowHeight && rowHeight != 0f && (child.Owner() as WelriTec.TableCell).CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Start)
                {
                    cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, cellBounds.Width, rowHeight);
                }
            }
            // For an empty child box in a text box table, content whose MinimumLeft lies more than
            // 0.005 left of the clip widens the clip leftward and keeps its right edge. For
            // example, X 50, width 100 and MinimumLeft 40 give X 40 and width 110, so the right
            // edge stays at 150.
            if (child.Box().IsEmpty && ownerCell.OwnerRow.OwnerTable.IsTextBox)
            {
                float minimumLeft = child.MinimumLeft();
                if (FloatComparer.Compare(minimumLeft, cellBounds.X, 0.005f) < 0)
                {
                    float shift = cellBounds.X - minimumLeft;
                    cellBounds.X = minimumLeft;
                    cellBounds.Width += shift;
                }
            }
            if (ownerCell.OwnerRow.OwnerTable.TextBoxFormat != null)
            {
                var cellPadding = this.currentElement.GetLayoutInfo().GetPadding();
                // Padding is trimmed only if the box stays positive in both dimensions after
                // removing both paddings, yet only right and bottom padding are subtracted.
                if (cellPadding != null
                    && cellBounds.Width - (cellPadding.Right() + cellPadding.Left()) > 0d
                    && cellBounds.Height - (cellPadding.Top() + cellPadding.Bottom()) > 0d)
                {
                    cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, (float)(cellBounds.Width - cellPadding.Right()), (float)(cellBounds.Height - cellPadding.Bottom()));
                }
            }
            // The vector branch is written out here rather than calling RenderClipped because
            // EndDraw also runs while the cell clip is active.
            if (renderer.IsVectorTarget())
            {
                renderer.Canvas().SaveState();
                renderer.Canvas().SetClip(cellBounds);
                child.RenderFrameContent(renderer);
                this.currentElement.EndDraw(renderer, this);
                renderer.Canvas().ResetClip();
                renderer.Canvas().RestoreState();
            }
            else
            {
                RenderClipped(renderer, child, cellBounds);
            }
            continue;
        }

        // This case covers a standalone frame paragraph, either direct or wrapped in an
        // ElementWrapper, whose first child is not a paragraph. It is clipped to its box widened
        // to the parent and inset by left and right padding. A collapsed item also shifts down by
        // top padding, and a repeated item loses bottom padding from its height.
        if (child.Children().Count > 0 && !(child.Children().ItemAt(0).Owner() is WelriTec.Documents.Paragraph)
            && (IsStandaloneFrame(child.Owner() as WelriTec.Documents.Paragraph)
                || (child.Owner() is ElementWrapper && IsStandaloneFrame((child.Owner() as ElementWrapper).WrappedObject() as WelriTec.Documents.Paragraph))))
        {
            child.ClampWidthToChildren();
            RectangleF frameBounds = WidenToParent(child);
            var framePadding = this.currentElement.GetLayoutInfo().GetPadding();
            frameBounds = new RectangleF((float)(frameBounds.X + framePadding.Left()), frameBounds.Y, (float)(frameBounds.Width - framePadding.Right()), frameBounds.Height);
            if (child.IsCollapsed())
            {
                frameBounds = new RectangleF(frameBounds.X, (float)(frameBounds.Y + framePadding.Top()), frameBounds.Width, frameBounds.Height);
            }
            if (child.IsRepeated())
            {
                frameBounds = new RectangleF(frameBounds.X, frameBounds.Y, frameBounds.Width, (float)(frameBounds.Height - framePadding.Bottom()));
            }
            RenderClipped(renderer, child, frameBounds);
            continue;
        }

        // holdsLines is true for a paragraph, direct or wrapped, whose first child is not itself a
        // paragraph or wrapper. Only such items with Exactly line spacing are clipped below;
        // everything else recurses directly.
        bool holdsLines = child.Children().Count > 0
            && ((child.Owner() is WelriTec.Documents.Paragraph && !(child.Children().ItemAt(0).Owner() is WelriTec.Documents.Paragraph))
                || (child.Owner() is ElementWrapper && (child.Owner() as ElementWrapper).WrappedObject() is WelriTec.Documents.Paragraph && !(child.Children().ItemAt(0).Owner() is ElementWrapper)));
        if (!holdsLines || (child.Owner().GetLayoutInfo() as BoxMetrics).GetLineSpacingRule() != WelriTec.LineSpacingRule.Exactly)
        {
            child.RenderFrameContent(renderer);
            continue;
        }

        BoxMetrics metrics = child.Owner().GetLayoutInfo() as BoxMetrics;
        float lineHeight = Math.Abs(metrics.LineSpacing());
        float spaceAfter = metrics.SpaceAfter();
        float spaceBefore = metrics.SpaceBefore();
        child.ClampWidthToChildren();
        float minTop = child.GetMinTop();
        RectangleF lineBounds = WidenToParent(child);
        // float.MaxValue from GetMinTop means no top was found. Otherwise, if the content starts
        // more than one line height below the box top, the clip starts at that content.
        if (minTop != float.MaxValue && minTop - lineBounds.Top > lineHeight)
        {
            lineBounds = new RectangleF(new PointF(lineBounds.X, minTop), lineBounds.Size);
        }
        float height;
        // Example with lineHeight 12, spaceBefore 6, spaceAfter 4 and top padding 2: collapsed
        // only moves up 6 and gives height 20; repeated only gives 16; both gives 24; neither
        // gives 12.
        if (child.IsCollapsed() && !child.IsRepeated())
        {
            lineBounds.Y = lineBounds.Y - spaceBefore;
            height = lineHeight + spaceBefore + (float)this.currentElement.GetLayoutInfo().GetPadding().Top();
        }
        else if (!child.IsCollapsed() && child.IsRepeated())
        {
            height = lineHeight + spaceAfter;
        }
        else if (child.IsCollapsed() && child.IsRepeated())
        {
            lineBounds.Y = lineBounds.Y - spaceBefore;
            height = lineHeight + spaceBefore + (float)this.currentElement.GetLayoutInfo().GetPadding().Top() + spaceAfter;
        }
        else
        {
            height = lineHeight;
        }
        lineBounds = new RectangleF(lineBounds.X, lineBounds.Y, lineBounds.Width, height);

        WelriTec.Documents.Paragraph paragraph = child.Owner() as WelriTec.Documents.Paragraph;
        // For a paragraph in a cell whose TextDirection is RightToLeft or LeftToRight, width and
        // height swap. The width becomes the line height, and the height becomes the larger of the
        // line width and the great-grandparent cell box height, which is 0 when that ancestor is
        // not a cell. The left edge comes from the parent box when that box is non-empty.
        if (paragraph != null && paragraph.IsInCell)
        {
            WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
            RectangleF cellBox = child.Parent().Parent().Parent().Owner() is WelriTec.TableCell
                ? child.Parent().Parent().Parent().Box()
                : default(RectangleF);
            RectangleF parentBox = child.Parent().Box();
            float left = !parentBox.IsEmpty ? parentBox.X : lineBounds.X;
            WelriTec.Documents.TextDirection direction = cell.CellFormat.TextDirection;
            if (direction == WelriTec.Documents.TextDirection.RightToLeft || direction == WelriTec.Documents.TextDirection.LeftToRight)
            {
                lineBounds = new RectangleF(new PointF(left, lineBounds.Y), new SizeF(lineBounds.Height, Math.Max(lineBounds.Width, cellBox.Height)));
            }
        }
        RenderClipped(renderer, child, lineBounds);
    }

    this.currentElement.EndDraw(renderer, this);
}

/// <summary>
/// True only for a non-null paragraph that has frame formatting and is not inside a table cell.
/// </summary>
private static bool IsStandaloneFrame(WelriTec.Documents.Paragraph paragraph)
{
    return paragraph != null && paragraph.Format.IsFrame && !paragraph.IsInCell;
}

/// <summary>
/// Keeps the location and height and widens only the width, to the larger of its own and its
/// parent's width; for example, 80 inside a parent of 120 becomes 120. With no parent, the box is
/// returned as is.
/// </summary>
private static RectangleF WidenToParent(LayoutItem item)
{
    if (item.Parent() == null)
    {
        return item.Box();
    }
    RectangleF bounds = item.Box();
    return new RectangleF(bounds.Location, new SizeF(Math.Max(item.Parent().Box().Width, item.Box().Width), item.Box().Height));
}

/// <summary>
/// On raster targets the clip is intersected with the existing one. ResetClip clears it after
/// drawing, and Restore then brings back the state saved before the clip was set.
/// </summary>
private static void RenderClipped(FontResolver renderer, LayoutItem child, RectangleF clip)
{
    if (renderer.IsVectorTarget())
    {
        renderer.Canvas().SaveState();
        renderer.Canvas().SetClip(clip);
        child.RenderFrameContent(renderer);
        renderer.Canvas().ResetClip();
        renderer.Canvas().RestoreState();
    }
    else
    {
        GraphicsState graphicsState = renderer.Graphics().Save();
        renderer.Graphics().SetClip(clip, CombineMode.Intersect);
        child.RenderFrameContent(renderer);
        renderer.Graphics().ResetClip();
        renderer.Graphics().Restore(graphicsState);
    }
}

/// <summary>
/// Rotates the child about the center of its box by translating to the center, rotating, then
/// translating back; for example, box 0,0,100,50 turns about 50,25. On vector targets the composed
/// matrix is multiplied into the page matrix after SaveState, and RestoreState undoes it. On raster
/// targets the saved GraphicsState is restored after drawing.
/// </summary>
private static void RenderRotated(FontResolver renderer, LayoutItem child, float rotation)
{
    GraphicsState graphicsState = null;
    RectangleF bounds = child.Box();
    float centerX = bounds.X + bounds.Width / 2f;
    float centerY = bounds.Y + bounds.Height / 2f;
    if (renderer.IsVectorTarget())
    {
        renderer.Canvas().SaveState();
        TransformMatrix matrix = new TransformMatrix();
        matrix.Translate(centerX, centerY);
        matrix.Rotate(rotation);
        matrix.Translate(-centerX, -centerY);
        ((GraphicsHolder)renderer.Canvas().Holder()).Page().Matrix().Multiply(matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY());
    }
    else
    {
        graphicsState = renderer.Graphics().Save();
        renderer.Graphics().TranslateTransform(centerX, centerY);
        renderer.Graphics().RotateTransform(rotation);
        renderer.Graphics().TranslateTransform(-centerX, -centerY);
    }
    child.RenderFrameContent(renderer);
    if (renderer.IsVectorTarget())
    {
        renderer.Canvas().RestoreState();
    }
    else
    {
        renderer.Graphics().Restore(graphicsState);
    }
}
}
