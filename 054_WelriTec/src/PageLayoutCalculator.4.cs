/*
 * Lays out and paints a page: it finds where a paragraph's first word can start beside floating
 * shapes that wrap text, and it draws the page in layers. MeasureParagraphHeight measures the
 * first word and asks FindTopLayoutItem for a shape that overlaps the word's rectangle.
 * PlaceWrappedShape then pushes that rectangle to the right of each shape, until no wrapping shape
 * is hit. DrawPage paints the background, watermark, page borders, shapes behind and in front of
 * text and each header, footer and body block, then hands off to DrawColumnLines and
 * DrawPageLines. Drawing goes through the layouter's Graphics when byx() is false and through its
 * ClipController otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;

#pragma warning disable
internal partial class PageLayoutCalculator : IDisposable
{
    /// <summary>
    /// Gets the horizontal offset at which the first word of a paragraph fits beside wrapped shapes.
    /// </summary>
    internal float MeasureParagraphHeight(Paragraph paragraph, PointF position, ParagraphLayouter layouter, PointF limit, ref bool hasWrappedShape, DocumentObject lastItem)
    {
        // A pending marked run on the layouter stops the search at once, with a zero offset.
        if (layouter.HasPendingMarkedRun())
        {
            return 0f;
        }

        float offset = 0f;
        TextRange range = paragraph.ksc();
        // When ksc() gives no range, an empty range with the paragraph's break-character format is
        // used, so the measurement still follows the paragraph mark's font.
        if (range == null)
        {
            range = new TextRange(paragraph.Document);
            range.ApplyCharacterFormat(paragraph.BreakCharacterFormat);
        }

        string text = range.Text;
        // Only the first space-separated word is measured, because only that word must fit beside
        // a shape. RemoveEmptyEntries skips leading spaces, and when there are no words the string
        // from BookmarkStart.b is measured instead.
        string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0)
        {
            text = words[0];
        }
        else
        {
            text = BookmarkStart.b("", 4);
        }
        text = text.Replace(BookmarkStart.b("", 4), BookmarkStart.b("", 4));

        SizeF size;
        // byx() chooses the measuring path: the ASCII format through MeasureString7 or the
        // character format's font through MeasureStringWithFont. Either way, the result is the
        // size of the probe rectangle.
        if (layouter.byx())
        {
            size = layouter.MeasureString7(text, layouter.GetAsciiFormat(range.CharacterFormat), (StringFormat)null);
        }
        else
        {
            size = layouter.MeasureStringWithFont(text, layouter.GetFont(range.CharacterFormat), (StringFormat)null);
        }

        Section section = paragraph.GetOwnerSection();
        float left = section.PageSetup.Margins.Left;
        // right is the last X at which the word still fits before the right margin; for example,
        // left 72, client width 468 and word width 40 give 500.
        float right = left + section.PageSetup.ClientWidth - size.Width;
        // The probe always starts at the left margin, whatever X the caller passed in.
        position = new PointF(left, position.Y);
        RectangleF bounds = new RectangleF(position, size);
        WrapShape shape = FindTopLayoutItem(bounds, (LayoutElement2)range);

        // Each pass either steps past a wrapping shape and continues, or, when no wrapping shape
        // is hit, decides whether to retry at limit.Y. The loop ends only by returning offset.
        while (true)
        {
            RectangleF shapeBounds = shape.Bounds;
            if (!shapeBounds.IsEmpty)
            {
                TextWrappingStyle style = shape.Format.WrappingStyle;
                // Only Square, Through and Tight wrapping push the word aside; any other style
                // falls through as if no shape were hit.
                if (style == TextWrappingStyle.Square || style == TextWrappingStyle.Through || style == TextWrappingStyle.Tight)
                {
                    bool place = true;
                    object parent = shape.Parent;
                    // A shape anchored inside this paragraph sets hasWrappedShape. If its anchor
                    // comes after lastItem in the item list, it is not laid out yet, so the offset
                    // is cleared and the shape is skipped.
                    if (parent != null && parent is ParagraphBase && paragraph.Items.Contains((DocumentObject)parent))
                    {
                        hasWrappedShape = true;
                        if (lastItem != null && paragraph.Items.InnerList.IndexOf(parent) > paragraph.Items.InnerList.IndexOf(lastItem))
                        {
                            offset = 0f;
                            place = false;
                        }
                    }

                    if (place)
                    {
                        // PlaceWrappedShape updates offset. An empty result ends the chain with an
                        // empty WrapShape; otherwise the moved rectangle is probed again for the
                        // next shape to its right.
                        RectangleF placed = PlaceWrappedShape(shape, position, left, right, size, ref offset);
                        if (placed.IsEmpty)
                        {
                            shape = new WrapShape();
                        }
                        else
                        {
                            shape = FindTopLayoutItem(placed, (LayoutElement2)range);
                        }
                        continue;
                    }
                }
            }

            // With no limit, the offset found on the current line is final.
            if (limit.IsEmpty)
            {
                return offset;
            }
            if (FloatComparer.ᜀ(position.Y, limit.Y, 0.05f) >= 0)
            {
                return offset;
            }

            // The probe is retried at limit.Y, keeping the current offset as its X. If no shape is
            // found there, offset is returned; otherwise the loop restarts from that position.
            RectangleF next = new RectangleF(new PointF(offset, limit.Y), size);
            shape = FindTopLayoutItem(next, (LayoutElement2)range);
            RectangleF nextBounds = shape.Bounds;
            if (nextBounds.IsEmpty)
            {
                return offset;
            }

            position = next.Location;
            bounds = next;
            shape = FindTopLayoutItem(bounds, (LayoutElement2)range);
        }
    }

    /// <summary>
    /// Places a text rectangle to the right of a wrapped shape or on the next line.
    /// </summary>
    private RectangleF PlaceWrappedShape(WrapShape shape, PointF position, float left, float right, SizeF size, ref float offset)
    {
        // A negative right means the word is wider than the left margin plus the client width, so
        // no placement is possible.
        if (right < 0f)
        {
            offset = 0f;
            return default(RectangleF);
        }

        RectangleF shapeBounds = shape.Bounds;
        // When the probe's X lies inside the shape's horizontal span and the shape ends before
        // right, the word moves to the shape's right edge; a shape spanning 100 to 220 with right
        // 500 sets offset to 220.
        if (position.X >= shapeBounds.X && position.X < shape.Bounds.Right && shape.Bounds.Right < right)
        {
            offset = shape.Bounds.Right;
            return new RectangleF(new PointF(offset, position.Y), size);
        }

        // An offset already past right means the word can't fit on this line, so it restarts at
        // the left margin one word-height lower.
        if (offset >= right)
        {
            offset = 0f;
            position.Y += size.Height;
            return new RectangleF(new PointF(left, position.Y), size);
        }

        // Any other case, such as a shape reaching past right, clears offset and ends the search.
        offset = 0f;
        return default(RectangleF);
    }

    /// <summary>
    /// Draws the whole page.
    /// </summary>
    public void DrawPage(ParagraphLayouter layouter)
    {
        // The background image is drawn before the color fill, and both only when the view shows
        // background shapes.
        if (Layout.Document.ViewSetup.DisplayBackgroundShape)
        {
            if (backgroundImage != null)
            {
                layouter.DrawBackgroundImage(backgroundImage, Layout);
            }
            layouter.FillBackground(backgroundColor, (int)Layout.PageSize.Width, (int)Layout.PageSize.Height);
        }

        // The watermark of CurrentHeaderFooter is drawn only when HeaderFooters holds more than
        // two blocks.
        if (HeaderFooters.Count > 2)
        {
            layouter.DrawWatermark(CurrentHeaderFooter.Watermark, this);
        }

        // Borders are painted under the content here, unless IsFrontPageBorder is set; in that
        // case they are applied after every shape, near the end.
        if (!Layout.IsFrontPageBorder)
        {
            ApplyPageBorders(this, layouter);
        }

        // Primary behind-text shapes go down first, beneath all blocks.
        DrawShapes(BorderSetPrimary, layouter, true);
        for (int i = 0; i < HeaderFooters.Count; i++)
        {
            LayoutBlock block = HeaderFooters.ᜀ(i);
            // Index 0 is drawn as the header, index 1 as the footer and every later index as the
            // body; the choice is stored in drawState before Render.
            if (i < 1)
            {
                drawState = DrawPageState.DrawHeader;
            }
            else if (i == 1)
            {
                drawState = DrawPageState.DrawFooter;
            }
            else
            {
                drawState = DrawPageState.DrawBody;
            }

            block.Render(layouter);
            // Right after the footer block, the even and first behind-text shapes and the primary
            // in-front shapes are drawn, so they sit between the footer and the body blocks.
            if (i == 1)
            {
                DrawShapes(BorderSetEven, layouter, true);
                DrawShapes(BorderSetFirst, layouter, true);
                DrawShapes(BorderSetPrimary, layouter, false);
            }
        }

        // The remaining in-front shapes of the even and first sets go on top of all blocks.
        DrawShapes(BorderSetEven, layouter, false);
        DrawShapes(BorderSetFirst, layouter, false);
        if (Layout.IsFrontPageBorder)
        {
            ApplyPageBorders(this, layouter);
        }

        // The footer separator and then the header separator, each with its blocks, are drawn
        // last.
        DrawColumnLines(layouter);
        DrawPageLines(layouter);
    }

    /// <summary>
    /// Draws the separator line above the first footer blocks and renders them.
    /// </summary>
    private void DrawColumnLines(ParagraphLayouter layouter)
    {
        if (FirstPageFooters.Count <= 0)
        {
            return;
        }

        // The line starts at the first footer block's left X, 6 units above its top, and spans 144
        // units; a block at (72, 700) gives a line from (72, 694) to (216, 694).
        RectangleF firstBounds = FirstPageFooters.ᜀ(0).Bounds();
        float x = firstBounds.Location.X;
        RectangleF topBounds = FirstPageFooters.ᜀ(0).Bounds();
        PointF start = new PointF(x, topBounds.Y - 6f);
        PointF end = new PointF(start.X + 144f, start.Y);

        object owner = FirstPageFooters.ᜀ(0).Owner();
        // When the first block's owner is sprẎ, the line spans the full client width instead.
        if (owner is sprẎ)
        {
            end = new PointF(start.X + Layout.ClientWidth, start.Y);
        }

        // A black pen of width 0.5 draws the line through Graphics or through ClipController, and
        // it is disposed right after that one line.
        if (!layouter.byx())
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                layouter.ᜐ().DrawLine(pen, start, end);
            }
        }
        else
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                layouter.ᜍ().ᜀ(pen, start, end);
            }
        }

        // The blocks render after the line, so they paint over it where the two overlap.
        foreach (LayoutBlock block in FirstPageFooters)
        {
            block.Render(layouter);
        }
    }

    /// <summary>
    /// Draws the separator line above the first header blocks and renders them.
    /// </summary>
    private void DrawPageLines(ParagraphLayouter layouter)
    {
        // This works like DrawColumnLines but for FirstPageHeaders, without the full-width case:
        // the line always spans 144 units.
        if (FirstPageHeaders.Count <= 0)
        {
            return;
        }

        RectangleF firstBounds = FirstPageHeaders.ᜀ(0).Bounds();
        float x = firstBounds.Location.X;
        RectangleF topBounds = FirstPageHeaders.ᜀ(0).Bounds();
        PointF start = new PointF(x, topBounds.Y - 6f);
        PointF end = new PointF(start.X + 144f, start.Y);

        if (!layouter.byx())
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                layouter.ᜐ().DrawLine(pen, start, end);
            }
        }
        else
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                layouter.ᜍ().ᜀ(pen, start, end);
            }
        }

        foreach (LayoutBlock block in FirstPageHeaders)
        {
            block.Render(layouter);
        }
    }

    /// <summary>
    /// Draws the floating shapes that lie in front of or behind the text.
    /// </summary>
    internal void DrawShapes(BorderItemList shapes, ParagraphLayouter layouter, bool behindText)
    {
        if (shapes.Count <= 0)
        {
            return;
        }

        // The list is sorted in place by z-order, so later entries paint over earlier ones.
        shapes.SortByZOrder();
        int count = shapes.Count;
        for (int i = 0; i < count; i++)
        {
            BorderItem entry = shapes[i];
            // Each call draws one layer only; DrawPage calls it with both flag values for every
            // set.
            if (entry.IsBehindText() != behindText)
            {
                continue;
            }

            // The checks run in order: image shapes, then shape groups, then other shapes. Only
            // entries without a shape fall back to their node.
            if (entry.GetShape() != null && entry.GetShape().HasImage)
            {
                layouter.ᜀ(entry.GetShape(), entry.GetNode(), entry.GetImageMode());
                continue;
            }

            if (entry.GetShape() != null && entry.GetShape().ShapeInfo != null && entry.GetShape().ShapeInfo is ShapeGroup)
            {
                layouter.ᜀ(entry.GetShape().ShapeInfo, entry.GetNode());
                continue;
            }

            if (entry.GetShape() != null)
            {
                layouter.ᜀ((ShapeObject)entry.GetShape(), entry.GetNode());
                continue;
            }

            if (entry.GetNode() == null)
            {
                continue;
            }

            object owner = entry.GetNode().GetElement();
            // Non-table nodes render directly; tables also need their clip and transform set and
            // then undone.
            if (!(owner is Table))
            {
                entry.GetNode().Render(layouter);
                continue;
            }

            Table table = owner as Table;
            // IsLastOnLine is set to false before the table renders and to true after it.
            entry.GetNode().IsLastOnLine(false);
            GraphicsState state = null;
            // The graphics state is saved on the path byx() selects, so the clip and rotation
            // changes can be undone after rendering.
            if (!layouter.byx())
            {
                state = layouter.ᜐ().Save();
            }
            else
            {
                layouter.ᜍ().ᜀ();
            }

            RectangleF? clip = entry.GetNode().ClipRegion();
            if (clip.HasValue)
            {
                if (!layouter.byx())
                {
                    Graphics graphics = layouter.ᜐ();
                    RectangleF? region = entry.GetNode().ClipRegion();
                    graphics.SetClip(region.Value, CombineMode.Intersect);
                }
                else
                {
                    ClipController clipController = layouter.ᜍ();
                    RectangleF? region = entry.GetNode().ClipRegion();
                    clipController.ᜀ(region.Value);
                }
            }

            // A rotated text box is turned about the centre of its bounds by translating there,
            // rotating and translating back. This happens only on the Graphics path.
            if (table.IsTextBox && table.TextBoxFormat.Rotation != 0f && !layouter.byx())
            {
                RectangleF blockBounds = entry.GetNode().GetBounds();
                layouter.ᜐ().TranslateTransform(blockBounds.X + blockBounds.Width / 2f, blockBounds.Y + blockBounds.Height / 2f);
                layouter.ᜐ().RotateTransform(table.TextBoxFormat.Rotation);
                layouter.ᜐ().TranslateTransform(-(blockBounds.X + blockBounds.Width / 2f), -(blockBounds.Y + blockBounds.Height / 2f));
            }

            entry.GetNode().Render(layouter);
            entry.GetNode().IsLastOnLine(true);
            RectangleF? drawnClip = entry.GetNode().ClipRegion();
            // The clip is reset only when ClipRegion reports one, matching the earlier SetClip or
            // ClipController call.
            if (drawnClip.HasValue)
            {
                if (!layouter.byx())
                {
                    layouter.ᜐ().ResetClip();
                }
                else
                {
                    layouter.ᜍ().ᜄ();
                }
            }

            // Restoring the saved state also undoes the rotation transform before the next entry
            // is drawn.
            if (!layouter.byx())
            {
                layouter.ᜐ().Restore(state);
            }
            else
            {
                layouter.ᜍ().ᜃ();
            }
        }
    }
}
