/*
 * Draws a tree of layout items by walking each item's children and sending every child down one
 * path: plain rendering, rotation about its center, or rendering under a clip rectangle. The clip
 * rectangle is derived from bounds adjusted by owner padding, frame size rules, exact row heights
 * or exact line spacing. Render brackets the child loop between the owner's BeginItemRender and
 * EndItemRender and recurses through each child's Render. PDF output goes through the PDF canvas
 * save/restore; other output goes through the GDI+ Graphics state, with an optional media context
 * kept in step by push and pop. RenderChildWithClip is the shared helper for all clipped paths.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class LayoutItem : IDisposable
{
    /// <summary>
    /// Each non-null child goes through exactly one branch of the loop below, so it is rendered
    /// once per pass, either directly, rotated, or through RenderChildWithClip.
    /// </summary>
    public void Render(DrawingContext2 context)
    {
        // Items first on their line draw nothing; for inline text boxes on non-PDF output this
        // only stores the current GDI+ clip bounds in clipRegion, and the return happens before
        // BeginItemRender, so the Begin/End pair stays matched.
        if (IsFirstOnLine)
        {
            Table ownerTable = owner as Table;
            if (ownerTable != null && ownerTable.IsTextBox)
            {
                WelriTec.Fields.TextBox textBox = ownerTable.TextBox as WelriTec.Fields.TextBox;
                if (textBox.ShapeInfo != null
                    && textBox.ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline
                    && !context.IsPdfOutput())
                {
                    clipRegion = context.GetGraphics().ClipBounds;
                }
            }
            return;
        }

        owner.BeginItemRender(context, this);
        // For Section owners, this item becomes the context's current item only when its Text
        // equals the value returned by ColumnCollection.Decrypt.
        if (owner is Section && Text == ColumnCollection.Decrypt("", 5))
        {
            context.SetCurrentItem(this);
        }

        // Count is read once and children are reached by index; null slots are skipped without
        // rendering.
        int count = Children.Count;
        for (int index = 0; index < count; index++)
        {
            LayoutItem child = Children[index];
            if (child == null)
            {
                continue;
            }

            // When the owner is an ItemSlice and its first child is a table whose first row holds
            // cell items, every cell item of that row is marked sealed before the table is
            // rendered below.
            if (owner is ItemSlice && index == 0 && child.Element is Table
                && child.Children.Count > 0 && child.Children[0].Element is TableRow
                && child.Children[0].Children.Count > 0 && child.Children[0].Children[0].Element is TableCell)
            {
                foreach (LayoutItem cellItem in child.Children[0].Children)
                {
                    if (cellItem.Element is TableCell)
                    {
                        cellItem.IsSealed = true;
                    }
                }
            }

            // Tables are never clipped here; they render directly unless their TextBoxFormat
            // carries a non-zero rotation.
            if (child.Element is Table)
            {
                Table childTable = child.Element as Table;
                // Rotation stays 0 when TextBoxFormat is null, so such tables take the direct
                // path.
                float rotation = 0f;
                if (childTable.TextBoxFormat != null && childTable.TextBoxFormat.Rotation != 0f)
                {
                    rotation = childTable.TextBoxFormat.Rotation;
                }
                if (rotation == 0f)
                {
                    child.Render(context);
                    continue;
                }

                GraphicsState state = null;
                RectangleF tableBounds = child.Bounds;
                // Example: bounds (10, 20, 100, 40) give a center of (60, 40); translating to the
                // center, rotating and translating back spins the table in place rather than about
                // the surface origin.
                float centerX = tableBounds.X + tableBounds.Width / 2f;
                float centerY = tableBounds.Y + tableBounds.Height / 2f;
                if (context.IsPdfOutput())
                {
                    // The PDF path concatenates the translate-rotate-translate matrix onto the
                    // content stream inside a saved canvas state, so RestoreState after the child
                    // removes the rotation before later siblings draw.
                    context.GetPdfCanvas().SaveState();
                    TransformBuilder transform = new TransformBuilder();
                    transform.Translate(centerX, centerY);
                    transform.Rotate(rotation);
                    transform.Translate(-centerX, -centerY);
                    ((PdfCanvas)context.GetPdfCanvas().GetNativeCanvas()).GetGraphics().GetContentStream().ConcatMatrix(
                        transform.GetM11(), transform.GetM12(), transform.GetM21(),
                        transform.GetM22(), transform.GetOffsetX(), transform.GetOffsetY());
                    child.Render(context);
                    context.GetPdfCanvas().RestoreState();
                }
                else
                {
                    // Restoring this saved GraphicsState after the child renders undoes all three
                    // transforms at once.
                    state = context.GetGraphics().Save();
                    context.GetGraphics().TranslateTransform(centerX, centerY);
                    context.GetGraphics().RotateTransform(rotation);
                    context.GetGraphics().TranslateTransform(-centerX, -centerY);
                    // When a media context is present it gets its own transform group pushed, and
                    // the Pop after the child renders removes it.
                    if (context.GetMediaContext() != null)
                    {
                        System.Windows.Media.TransformGroup group = new System.Windows.Media.TransformGroup();
                        group.Children.Add(new System.Windows.Media.TranslateTransform(centerX, centerY));
                        group.Children.Add(new System.Windows.Media.RotateTransform(rotation));
                        context.GetMediaContext().PushTransform(group);
                        context.GetMediaContext().DrawRectangle(null,
                            new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 1d),
                            new System.Windows.Rect(0d, 0d, tableBounds.Width, tableBounds.Height));
                        context.GetMediaContext().DrawLine(
                            new System.Windows.Media.Pen(System.Windows.Media.Brushes.GreenYellow, 1d),
                            new System.Windows.Point(0d, 0d), new System.Windows.Point(100d, 100d));
                    }
                    child.Render(context);
                    context.GetGraphics().Restore(state);
                    if (context.GetMediaContext() != null)
                    {
                        context.GetMediaContext().Pop();
                    }
                }
                continue;
            }

            // Rows of frame tables are clipped only when the frame rules below push them out of
            // place; otherwise they render directly. This item's own Bounds must be non-empty to
            // enter this branch.
            if (child.Element is TableRow && (child.Element as TableRow).OwnerTable.IsFrame && !Bounds.IsEmpty)
            {
                RectangleF rowBounds = child.Bounds;
                Table frameTable = (child.Element as TableRow).OwnerTable;
                bool needsClip = false;
                // An Exact frame height smaller than the row trims the row, e.g. a 50-unit row in
                // a frame of exact height 30 is clipped to 30.
                if (frameTable.FrameFormat.FrameHeightRule == FrameSizeRule.Exact
                    && frameTable.FrameFormat.FrameHeightEx < rowBounds.Height)
                {
                    rowBounds.Height = frameTable.FrameFormat.FrameHeightEx;
                    needsClip = true;
                }
                // A row starting at or past the table's right or bottom edge is moved back to the
                // table's X or Y origin and clipped there.
                if (rowBounds.X >= frameTable.TableBounds.Right)
                {
                    needsClip = true;
                    rowBounds.X = frameTable.TableBounds.X;
                }
                if (rowBounds.Y >= frameTable.TableBounds.Bottom)
                {
                    needsClip = true;
                    rowBounds.Y = frameTable.TableBounds.Y;
                }
                if (!needsClip)
                {
                    child.Render(context);
                    continue;
                }

                // Left and top padding shift the origin while right and bottom padding only shrink
                // the size; e.g. X 10, width 100, left 5, right 5 gives X 15, width 95, so the
                // right edge stays at 110.
                var rowPadding = owner.GetLayoutFormat().GetPadding();
                rowBounds = new RectangleF(
                    (float)(rowBounds.X + rowPadding.GetLeft()),
                    (float)(rowBounds.Y + rowPadding.GetTop()),
                    (float)(rowBounds.Width - rowPadding.GetRight()),
                    (float)(rowBounds.Height - rowPadding.GetBottom()));
                RenderChildWithClip(context, child, rowBounds);
                continue;
            }

            // Cell children of a cell owner, outside SDT tables, are clipped to this item's Bounds
            // rather than the child's.
            TableCell ownerCell = owner as TableCell;
            if (ownerCell != null && child.Element is TableCell && ownerCell.OwnerRow != null
                && !Bounds.IsEmpty && !ownerCell.OwnerRow.OwnerTable.IsSDTTable)
            {
                RectangleF cellBounds = Bounds;
                // Exact-height rows cap the clip at the absolute row height, except when that
                // height is zero or the child cell starts a vertical merge, which may extend past
                // the row.
                if (ownerCell.OwnerRow.HeightType == TableRowHeightType.Exactly)
                {
                    float rowHeight = Math.Abs(ownerCell.OwnerRow.Height);
                    if (cellBounds.Height > rowHeight && rowHeight != 0f
                        && (child.Element as TableCell).CellFormat.VerticalMerge != CellMerge.Start)
                    {
                        cellBounds = new RectangleF(cellBounds.X, cellBounds.Y, cellBounds.Width, rowHeight);
                    }
                }
                // An empty-bounds child in a text-box table widens the clip leftward to the
                // child's CalculateMinX when that is smaller.
                if (child.Bounds.IsEmpty && ownerCell.OwnerRow.OwnerTable.IsTextBox)
                {
                    float minX = child.CalculateMinX();
                    cellBounds.X = Math.Min(minX, cellBounds.X);
                }
                if (ownerCell.OwnerRow.OwnerTable.TextBoxFormat != null)
                {
                    var cellPadding = owner.GetLayoutFormat().GetPadding();
                    // Padding trims only right and bottom, and only when both the padded width and
                    // the padded height stay positive; the origin is kept.
                    if (cellPadding != null
                        && cellBounds.Width - (cellPadding.GetRight() + cellPadding.GetLeft()) > 0d
                        && cellBounds.Height - (cellPadding.GetTop() + cellPadding.GetBottom()) > 0d)
                    {
                        cellBounds = new RectangleF(cellBounds.X, cellBounds.Y,
                            (float)(cellBounds.Width - cellPadding.GetRight()),
                            (float)(cellBounds.Height - cellPadding.GetBottom()));
                    }
                }
                RenderChildWithClip(context, child, cellBounds);
                continue;
            }

            // A child counts as a frame when it is a frame-formatted paragraph outside a cell, or
            // an ItemSlice rooted in one, and its first child is not a Paragraph.
            bool isFrame = false;
            if (child.Children.Count > 0 && !(child.Children[0].Element is Paragraph))
            {
                Paragraph paragraph = child.Element as Paragraph;
                if (paragraph != null && paragraph.Format.IsFrame && !paragraph.IsInCell)
                {
                    isFrame = true;
                }
                else if (child.Element is ItemSlice)
                {
                    Paragraph root = (child.Element as ItemSlice).Root as Paragraph;
                    if (root != null && root.Format.IsFrame && !root.IsInCell)
                    {
                        isFrame = true;
                    }
                }
            }

            if (isFrame)
            {
                // RecalculateWidth runs before Bounds is read, so the clip uses the updated width.
                child.RecalculateWidth();
                RectangleF frameBounds;
                if (child.Parent != null)
                {
                    // The clip takes the wider of the child and its parent, so frame content is
                    // not cut to a narrower child width.
                    frameBounds = new RectangleF(child.Bounds.Location,
                        new SizeF(Math.Max(child.Parent.Bounds.Width, child.Bounds.Width), child.Bounds.Height));
                }
                else
                {
                    frameBounds = child.Bounds;
                }
                // Left and right padding always apply; top padding is added only for IsVisible
                // children and bottom padding removed only for IsLocked ones.
                var framePadding = owner.GetLayoutFormat().GetPadding();
                frameBounds = new RectangleF(
                    (float)(frameBounds.X + framePadding.GetLeft()),
                    frameBounds.Y,
                    (float)(frameBounds.Width - framePadding.GetRight()),
                    frameBounds.Height);
                if (child.IsVisible)
                {
                    frameBounds = new RectangleF(frameBounds.X, (float)(frameBounds.Y + framePadding.GetTop()),
                        frameBounds.Width, frameBounds.Height);
                }
                if (child.IsLocked)
                {
                    frameBounds = new RectangleF(frameBounds.X, frameBounds.Y, frameBounds.Width,
                        (float)(frameBounds.Height - framePadding.GetBottom()));
                }
                RenderChildWithClip(context, child, frameBounds);
                continue;
            }

            // Exact line spacing is checked for paragraphs, or ItemSlices rooted in paragraphs,
            // whose first child is not of the same kind.
            bool checkSpacing = false;
            if (child.Children.Count > 0)
            {
                if (child.Element is Paragraph && !(child.Children[0].Element is Paragraph))
                {
                    checkSpacing = true;
                }
                else if (child.Element is ItemSlice && (child.Element as ItemSlice).Root is Paragraph
                    && !(child.Children[0].Element is ItemSlice))
                {
                    checkSpacing = true;
                }
            }

            // Short-circuiting keeps the LineSpacingFormat cast from running unless checkSpacing
            // is true; any rule other than Exactly renders the child directly.
            if (!checkSpacing
                || (child.Element.GetLayoutFormat() as LineSpacingFormat).GetLineSpacingRule() != LineSpacingRule.Exactly)
            {
                child.Render(context);
                continue;
            }

            LineSpacingFormat spacingFormat = child.Element.GetLayoutFormat() as LineSpacingFormat;
            // Math.Abs makes the spacing positive whatever sign it is stored with.
            float lineSpacing = Math.Abs(spacingFormat.GetLineSpacing());
            float spaceAfter = spacingFormat.GetSpacingAfter();
            float spaceBefore = spacingFormat.GetSpacingBefore();
            child.RecalculateWidth();
            float minTop = child.GetMinTop();

            RectangleF lineBounds;
            if (child.Parent != null)
            {
                lineBounds = new RectangleF(child.Bounds.Location,
                    new SizeF(Math.Max(child.Parent.Bounds.Width, child.Bounds.Width), child.Bounds.Height));
            }
            else
            {
                lineBounds = child.Bounds;
            }

            // A float.MaxValue minTop is ignored; otherwise the top moves down to minTop only when
            // the gap exceeds one line spacing, e.g. top 100, spacing 12, minTop 115 moves the
            // clip to 115 while minTop 110 leaves it.
            if (minTop != float.MaxValue && minTop - lineBounds.Top > lineSpacing)
            {
                lineBounds = new RectangleF(new PointF(lineBounds.X, minTop), lineBounds.Size);
            }

            float lineHeight;
            // IsVisible lifts the top by spaceBefore and adds spaceBefore plus top padding, and
            // IsLocked adds spaceAfter; e.g. spacing 12, before 6, after 4, top padding 2 with
            // both flags set gives a height of 24 and Y raised by 6, while neither flag gives just
            // 12.
            if (child.IsVisible && !child.IsLocked)
            {
                lineBounds.Y = lineBounds.Y - spaceBefore;
                lineHeight = lineSpacing + spaceBefore + (float)owner.GetLayoutFormat().GetPadding().GetTop();
            }
            else if (!child.IsVisible && child.IsLocked)
            {
                lineHeight = lineSpacing + spaceAfter;
            }
            else if (child.IsVisible && child.IsLocked)
            {
                lineBounds.Y = lineBounds.Y - spaceBefore;
                lineHeight = lineSpacing + spaceBefore + (float)owner.GetLayoutFormat().GetPadding().GetTop() + spaceAfter;
            }
            else
            {
                lineHeight = lineSpacing;
            }
            lineBounds = new RectangleF(lineBounds.X, lineBounds.Y, lineBounds.Width, lineHeight);

            // For a paragraph in a right-to-left cell, the clip's width and height are swapped.
            if (child.Element is Paragraph && (child.Element as Paragraph).IsInCell)
            {
                TableCell cell = (child.Element as Paragraph).Owner as TableCell;
                if (cell.CellFormat.TextDirection == TextDirection.RightToLeft)
                {
                    lineBounds = new RectangleF(lineBounds.Location, new SizeF(lineBounds.Height, lineBounds.Width));
                }
            }

            RenderChildWithClip(context, child, lineBounds);
        }

        // Runs after every child, matching the BeginItemRender call before the loop.
        owner.EndItemRender(context, this);
    }

    /// <summary>
    /// Renders one child under a rectangular clip, then restores the surface so later siblings are
    /// not clipped.
    /// </summary>
    private static void RenderChildWithClip(DrawingContext2 context, LayoutItem child, RectangleF clip)
    {
        // On PDF the clip is set inside a saved canvas state and reset and restored after the
        // child, then the method returns before the GDI+ path.
        if (context.IsPdfOutput())
        {
            context.GetPdfCanvas().SaveState();
            context.GetPdfCanvas().SetClip(clip);
            child.Render(context);
            context.GetPdfCanvas().ResetClip();
            context.GetPdfCanvas().RestoreState();
            return;
        }

        GraphicsState state = context.GetGraphics().Save();
        // Intersect combines the new clip with any clip already active, so nested clips can only
        // narrow; restoring the saved state brings back the outer clip after ResetClip.
        context.GetGraphics().SetClip(clip, CombineMode.Intersect);
        if (context.GetMediaContext() != null)
        {
            // The converter is disposed as soon as the rectangle has become a path for PushClip;
            // the matching Pop comes after the child renders.
            using (DrawingConverter converter = new DrawingConverter())
            {
                context.GetMediaContext().PushClip(converter.ToRectanglePath(clip));
            }
        }
        child.Render(context);
        context.GetGraphics().ResetClip();
        context.GetGraphics().Restore(state);
        if (context.GetMediaContext() != null)
        {
            context.GetMediaContext().Pop();
        }
    }
}
