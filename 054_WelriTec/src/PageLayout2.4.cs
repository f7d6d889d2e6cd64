/*
 * Lays out and draws one page. LayoutParagraph measures the first word of a paragraph and finds a
 * left offset that keeps it clear of floating shapes that wrap text. PlaceFloatingObject chooses
 * each new position to try while that search runs. DrawPage paints the page layer by layer:
 * background, watermark, borders, shapes behind text, header, footer, body, shapes in front of
 * text, then the side and shape frames. DrawShapeCollection draws one list of shapes, selecting by
 * the behind-text flag, and DrawPage calls it twice per list so behind-text and front shapes land
 * on either side of the frames.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;

internal partial class PageLayout2 : IDisposable
{
    internal float LayoutParagraph(Paragraph paragraph, PointF pointFOrigion, RenderContext context, PointF lineOrigin, ref bool isAnchored, DocumentObject currentItem)
    {
        if (context.SkipLayout())
        {
            return 0f;
        }
        float borderLeft = 0f;
        // A paragraph with no text range gets a new one carrying the paragraph's break character
        // format, so the measurement below always has a font.
        TextRange m_defaultTextRange = paragraph.GetTextRange();
        if (m_defaultTextRange == null)
        {
            m_defaultTextRange = new TextRange(paragraph.Document);
            m_defaultTextRange.ApplyCharacterFormat(paragraph.BreakCharacterFormat);
        }
        string strText = m_defaultTextRange.Text;
        // Only the first space-separated word is measured; a blank or empty text falls back to the
        // page-break hold character so the measured size is not empty.
        string[] temp = strText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (temp.Length > 0)
        {
            strText = temp[0];
        }
        else
        {
            strText = BookmarkStart.m___(TextHolder.pageBreakHoldChar);
        }
        strText = strText.Replace(BookmarkStart.m___(TextHolder.lineBreakChar), BookmarkStart.m___(TextHolder.lineBreakChar));

        SizeF sizeF;
        if (context.UsesClipTracker())
        {
            sizeF = context.MeasureTrackedString(strText, context.GetTrackedFont(m_defaultTextRange.CharacterFormat), (StringFormat)null);
        }
        else
        {
            sizeF = context.MeasureString(strText, context.GetFont(m_defaultTextRange.CharacterFormat), (StringFormat)null);
        }
        Section section = paragraph.GetOwnerSection();
        float innerLeft = section.PageSetup.Margins.Left;
        // innerRight is the rightmost X at which the measured text still fits inside the client
        // width; with a 72 left margin, a 468 client width and text 30 wide it is 72 + 468 - 30 =
        // 510.
        float innerRight = innerLeft + section.PageSetup.ClientWidth - sizeF.Width;
        pointFOrigion = new PointF(innerLeft, pointFOrigion.Y);
        RectangleF newRect = new RectangleF(pointFOrigion, sizeF);
        ShapeRegion region = FindLayoutEntry(newRect, (IRenderSurface)m_defaultTextRange);
        // Each pass either moves the probe rectangle beside or below a wrapping shape and loops,
        // or returns the offset found so far.
        while (true)
        {
            bool wrapsText = false;
            if (!region.Bounds.IsEmpty)
            {
                TextWrappingStyle wrapping = region.Style().TextWrapping();
                // Only Square, Through and Tight wrapping push text aside; any other style, or a
                // region with empty bounds, falls through to the line-origin check.
                wrapsText = wrapping == TextWrappingStyle.Square
                    || wrapping == TextWrappingStyle.Through
                    || wrapping == TextWrappingStyle.Tight;
            }
            if (wrapsText)
            {
                bool placeBeside = true;
                object anchor = region.Row();
                // A shape anchored in this paragraph sets isAnchored; when its anchor comes after
                // currentItem in the item list, the text is not moved beside it and the offset
                // resets to zero.
                if (anchor is ParagraphBase && paragraph.Items.Contains((DocumentObject)anchor))
                {
                    isAnchored = true;
                    if (currentItem != null && paragraph.Items.InnerList.IndexOf(anchor) > paragraph.Items.InnerList.IndexOf(currentItem))
                    {
                        borderLeft = 0f;
                        placeBeside = false;
                    }
                }
                if (placeBeside)
                {
                    RectangleF placedRect = PlaceFloatingObject(region, pointFOrigion, innerLeft, innerRight, sizeF, ref borderLeft);
                    if (placedRect.IsEmpty)
                    {
                        // When no placement is found, the region is replaced with a new default
                        // ShapeRegion before looping again.
                        region = new ShapeRegion();
                    }
                    else
                    {
                        region = FindLayoutEntry(placedRect, (IRenderSurface)m_defaultTextRange);
                    }
                    continue;
                }
            }
            // Layout stops when there is no line origin or when the origin is already at or below
            // the line origin's Y, within a 0.05 tolerance.
            if (lineOrigin.IsEmpty || FloatComparer.Compare(pointFOrigion.Y, lineOrigin.Y, 0.05f) >= 0)
            {
                return borderLeft;
            }
            // Probes the line origin's row at the current offset; if no shape is found there the
            // offset is final, otherwise that spot becomes the new origin and is checked again.
            RectangleF layoutArea = new RectangleF(new PointF(borderLeft, lineOrigin.Y), sizeF);
            region = FindLayoutEntry(layoutArea, (IRenderSurface)m_defaultTextRange);
            if (region.Bounds.IsEmpty)
            {
                return borderLeft;
            }
            pointFOrigion = layoutArea.Location;
            newRect = layoutArea;
            region = FindLayoutEntry(newRect, (IRenderSurface)m_defaultTextRange);
        }
    }

    /// <summary>
    /// Returns the next rectangle to test and updates the left offset through zorderPar; an empty
    /// result means no further placement and resets the offset to zero.
    /// </summary>
    private RectangleF PlaceFloatingObject(ShapeRegion region, PointF lineTop, float innerLeft, float innerRight, SizeF textSize, ref float zorderPar)
    {
        // A negative innerRight means the text is wider than the space from the margin to the
        // right edge, so nothing can be placed.
        if (innerRight < 0f)
        {
            zorderPar = 0f;
            return RectangleF.Empty;
        }
        // If the line start lies inside the shape horizontally and the shape ends before
        // innerRight, the text goes right after it: a shape spanning X 100 to 250, a line at X 100
        // and innerRight 510 give a new X of 250.
        if (lineTop.X >= region.Bounds.X && lineTop.X < region.Bounds.Right && region.Bounds.Right < innerRight)
        {
            zorderPar = region.Bounds.Right;
            return new RectangleF(new PointF(zorderPar, lineTop.Y), textSize);
        }
        // Once the offset has reached innerRight, the text drops one text height and restarts at
        // the left margin.
        if (zorderPar >= innerRight)
        {
            zorderPar = 0f;
            lineTop.Y += textSize.Height;
            return new RectangleF(new PointF(innerLeft, lineTop.Y), textSize);
        }
        zorderPar = 0f;
        return RectangleF.Empty;
    }

    #region Draw page content
    public void DrawPage(RenderContext context)
    {
        if (PageSetup().Document.ViewSetup.DisplayBackgroundShape)
        {
            if (backgroundImage != null)
            {
                context.DrawBackgroundImage(backgroundImage, PageSetup());
            }
            // The fill uses the page size truncated to integers.
            context.FillBackground(backgroundColor, (int)PageSetup().PageSize.Width, (int)PageSetup().PageSize.Height);
        }
        //draw watermark
        if (Frames().Count > 2)
        {
            context.DrawWatermark(CurrentHeaderFooter().Watermark, this);
        }
        // Page borders go below the content here unless they are set to the front, in which case
        // they are drawn after everything else.
        if (!PageSetup().IsFrontPageBorder)
        {
            ApplyPageBorders(this, context);
        }
        DrawShapeCollection(TopBorder(), context, true);
        for (int i = 0; i < Frames().Count; i++)
        {
            LayoutElement frame = Frames().ItemAt(i);
            // Frame 0 is drawn as the header, frame 1 as the footer, and every later frame as
            // body.
            if (i < 1)
            {
                drawState = DrawPageState.DrawHeader;
            }
            else if (i != 1)
            {
                drawState = DrawPageState.DrawBody;
            }
            else
            {
                drawState = DrawPageState.DrawFooter;
            }
            frame.Render(context);
            // Right after the footer, the behind-text shapes of the primary and bottom lists are
            // drawn so they sit under the body frames that follow, along with the top list's front
            // shapes.
            if (i == 1)
            {
                DrawShapeCollection(PrimaryBorder(), context, true);
                DrawShapeCollection(BottomBorder(), context, true);
                DrawShapeCollection(TopBorder(), context, false);
            }
        }
        DrawShapeCollection(PrimaryBorder(), context, false);
        DrawShapeCollection(BottomBorder(), context, false);
        if (PageSetup().IsFrontPageBorder)
        {
            ApplyPageBorders(this, context);
        }
        DrawFrontPageBorders(context);
        DrawBackPageBorders(context);
    }
    #endregion

    #region Draw page borders
    private void DrawFrontPageBorders(RenderContext context)
    {
        if (SideFrames().Count <= 0)
        {
            return;
        }
        RectangleF bounds = SideFrames().ItemAt(0).Bounds();
        // The separator line sits 6 units above the first side frame and is 144 units long, or the
        // full client width when that frame's owner is a LayoutContainer.
        PointF point1 = new PointF(bounds.Location.X, SideFrames().ItemAt(0).Bounds().Y - 6f);
        PointF point2 = new PointF(point1.X + 144f, point1.Y);
        object owner = SideFrames().ItemAt(0).Owner();
        if (owner is LayoutContainer)
        {
            point2 = new PointF(point1.X + PageSetup().ClientWidth, point1.Y);
        }
        // Each draw goes to the Graphics object directly, or to the clip tracker when the context
        // uses one; the same split recurs below.
        if (!context.UsesClipTracker())
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                context.Graphics().DrawLine(pen, point1, point2);
            }
        }
        else
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                context.ClipTracker().DrawLine(pen, point1, point2);
            }
        }
        foreach (LayoutElement element in SideFrames())
        {
            element.Render(context);
        }
    }

    private void DrawBackPageBorders(RenderContext context)
    {
        if (ShapeFrames().Count <= 0)
        {
            return;
        }
        RectangleF bounds = ShapeFrames().ItemAt(0).Bounds();
        // Same separator as the side frames, but always 144 units long.
        PointF point1 = new PointF(bounds.Location.X, ShapeFrames().ItemAt(0).Bounds().Y - 6f);
        PointF point2 = new PointF(point1.X + 144f, point1.Y);
        if (!context.UsesClipTracker())
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                context.Graphics().DrawLine(pen, point1, point2);
            }
        }
        else
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                context.ClipTracker().DrawLine(pen, point1, point2);
            }
        }
        foreach (LayoutElement element in ShapeFrames())
        {
            element.Render(context);
        }
    }
    #endregion

    #region Draw Shape
    internal void DrawShapeCollection(PictureItemList objs, RenderContext context, bool behindText)
    {
        if (objs.Count <= 0)
        {
            return;
        }
        // The list is sorted in place before drawing, so the draw order follows PictureItemList's
        // own ordering.
        objs.Sort();
        int count = objs.Count;
        for (int i = 0; i < count; i++)
        {
            PictureItem item = objs[i];
            // Items on the other side of the text are skipped; DrawPage calls this once per side
            // for each list.
            if (item.IsBehindText() != behindText)
            {
                continue;
            }
            // Shapes are tried in a fixed order: image shapes, then shape groups, then any other
            // shape; only items without a shape go on to element rendering.
            if (item.Shape() != null && item.Shape().HasImage)
            {
                context.DrawImageShape(item.Shape(), item.Element(), item.Bounds());
                continue;
            }
            if (item.Shape() != null && item.Shape().ShapeInfo != null && item.Shape().ShapeInfo is ShapeGroup)
            {
                context.DrawShapeGroup(item.Shape().ShapeInfo, item.Element());
                continue;
            }
            if (item.Shape() != null)
            {
                context.DrawShape((ShapeObject)item.Shape(), item.Element());
                continue;
            }
            if (item.Element() == null)
            {
                continue;
            }
            object owner = item.Element().Owner();
            // Elements not owned by a Table render directly; table-owned ones are wrapped in a
            // saved graphics state so their clip and rotation do not leak into later items.
            if (!(owner is Table))
            {
                item.Element().Render(context);
                continue;
            }
            Table table = owner as Table;
            // Keep-together is switched off for this render and set back to true afterward,
            // whatever its earlier value.
            item.Element().IsKeepTogether(false);
            GraphicsState gs = null;
            if (!context.UsesClipTracker())
            {
                gs = context.Graphics().Save();
            }
            else
            {
                context.ClipTracker().Save();
            }
            RectangleF? clip = item.Element().ClipBounds();
            if (clip.HasValue)
            {
                if (!context.UsesClipTracker())
                {
                    // The element's clip bounds are intersected with the current clip, not
                    // substituted for it.
                    context.Graphics().SetClip(item.Element().ClipBounds().Value, CombineMode.Intersect);
                }
                else
                {
                    context.ClipTracker().IntersectClip(item.Element().ClipBounds().Value);
                }
            }
            // Rotated text boxes turn about the centre of the element's bounds; the rotation is
            // applied only on the direct Graphics path, not through the clip tracker.
            if (table.IsTextBox && table.TextBoxFormat.Rotation != 0f && !context.UsesClipTracker())
            {
                RectangleF rectange = item.Element().Bounds();
                context.Graphics().TranslateTransform(rectange.X + rectange.Width / 2f, rectange.Y + rectange.Height / 2f);
                context.Graphics().RotateTransform(table.TextBoxFormat.Rotation);
                context.Graphics().TranslateTransform(-(rectange.X + rectange.Width / 2f), -(rectange.Y + rectange.Height / 2f));
            }
            item.Element().Render(context);
            item.Element().IsKeepTogether(true);
            RectangleF? oldClip = item.Element().ClipBounds();
            if (oldClip.HasValue)
            {
                if (!context.UsesClipTracker())
                {
                    context.Graphics().ResetClip();
                }
                else
                {
                    context.ClipTracker().ResetClip();
                }
            }
            // Restoring the saved state undoes the translate and rotate transforms applied above.
            if (!context.UsesClipTracker())
            {
                context.Graphics().Restore(gs);
            }
            else
            {
                context.ClipTracker().Restore();
            }
        }
    }
    #endregion
}
