/// <summary>
/// Lays out a metafile's part on a page and adjusts the height that the base layout returns, using
/// the metafile's text and image region caches unless the layout format's SplitTextLines or
/// SplitImages flags turn that off. It then turns hyperlinks that lie above the final height into
/// URI annotations on the page. LayoutHyperlinks works in this order: it calls base.ResolveBounds,
/// snaps the bottom edge in pixel space, places the links, and then calls RepositionHyperlinks.
/// RepositionHyperlinks shifts the remaining links by the height used, so the next call measures
/// them from its own top. GetFittedHeight searches downward for a height where a region lookup
/// returns non-zero. The metafile's hyperlink collection is state that each layout call changes.
/// </summary>
internal class MetafileHyperlinkLayouter : ShapeWidgetLayouter
{
    public MetafileHyperlinkLayouter(LanvoDex.Graphics.PdfMetafile metafile)
        : base(metafile)
    {
    }

    public LanvoDex.Graphics.PdfMetafile Metafile
    {
        get
        {
            // The result is null if the widget is not a PdfMetafile.
            return Widget as LanvoDex.Graphics.PdfMetafile;
        }
    }

    private PenCache TextRegions
    {
        get
        {
            return Metafile.TextRegions;
        }
    }

    private BrushCache ImageRegions
    {
        get
        {
            return Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Placed links are removed from the collection, and the caller's list is emptied. Every
    /// remaining link is then moved up by offset: a link at Y 500 with offset 300 ends at Y 200.
    /// </summary>
    internal void RepositionHyperlinks(System.Collections.ArrayList links, float offset)
    {
        foreach (HtmlHyperlink placed in links)
        {
            Metafile.HtmlHyperlinksCollection.Remove(placed);
        }

        links.Clear();

        // The clone is a separate list, so the collection can be cleared and refilled while the
        // loop walks the copy.
        links = Metafile.HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;

        Metafile.HtmlHyperlinksCollection.Clear();

        foreach (HtmlHyperlink link in links)
        {
            System.Drawing.RectangleF bounds = link.yrg();

            float y = bounds.Y - offset;

            // Only Y changes. X, Width and Height are read back from yrg.
            link.yrh(new System.Drawing.RectangleF(link.yrg().X, y, link.yrg().Width, link.yrg().Height));

            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override System.Drawing.RectangleF LayoutHyperlinks(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        System.Drawing.RectangleF result = default(System.Drawing.RectangleF);

        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.ColorSpace.PdfICCColor.b("", 16));
        }

        result = base.ResolveBounds(page, currentBounds, shapeBounds, param);

        LanvoDex.Graphics.PdfTextLayout format = param.Format;

        LanvoDex.Graphics.PdfMetafileLayoutFormat metafileFormat = format as LanvoDex.Graphics.PdfMetafileLayoutFormat;

        // With no metafile format, splitTextLines is true, so the text step is skipped, and
        // splitImages is false, so the image step runs.
        bool splitTextLines = metafileFormat == null ? true : metafileFormat.SplitTextLines;

        bool splitImages = metafileFormat == null ? false : metafileFormat.SplitImages;

        if (TextRegions != null && !splitTextLines)
        {
            float bottom = shapeBounds.Y + result.Height;

            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);

            // The region caches are queried in pixels at the metafile's vertical resolution. Each
            // bottom edge is therefore converted to pixels before the lookup and back to points
            // after it.
            bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            bottom = TextRegions.tzp(bottom);

            // When the result is taller than the page's client area, the edge moves up 2 pixels
            // and is looked up again.
            if (result.Height > page.GetClientSize().Height)
            {
                bottom -= 2f;

                bottom = TextRegions.tzp(bottom);
            }

            bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            float height = bottom - shapeBounds.Y;

            result.Height = page == null || page.GetClientSize().Height >= height ? height : page.GetClientSize().Height;

            // A shape that does not start at the top can still run past the client area. For
            // example, Y 100, height 800 and client height 842 give end 900 and overflow 58, so
            // the height becomes 742 before it is snapped again.
            if (result.Y != 0)
            {
                float end = result.Y + height;

                if (end > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;

                    float overflow = end - clientHeight;

                    result.Height = height - overflow;

                    bottom = shapeBounds.Y + result.Height;

                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    bottom = TextRegions.tzp(bottom);

                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    height = bottom - shapeBounds.Y;

                    result.Height = page == null || page.GetClientSize().Height >= height ? height : page.GetClientSize().Height;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            float previousHeight = result.Height;

            float bottom = shapeBounds.Y + result.Height;

            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);

            bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            bottom = ImageRegions.mon(bottom);

            bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            // The edge is floored only when snapping changed its rounded value. For example, 412.6
            // against an original 400 becomes 412.
            if (System.Math.Round(bottom) != System.Math.Round(shapeBounds.Y + result.Height))
            {
                bottom = (float) System.Math.Floor(bottom);
            }

            float height = bottom - shapeBounds.Y;

            // A zero image height, or a zero result from TextRegions.tzp(), keeps the height from
            // the text step.
            if (height == 0)
            {
                result.Height = previousHeight;
            }
            else if (TextRegions.tzp() == 0)
            {
                result.Height = previousHeight;
            }
            else
            {
                LanvoDex.PdfPageBase targetPage = param.Page;

                // The image-snapped height replaces the result only when the shape is taller than
                // the target page. The text snap below always starts from the current result.
                if (shapeBounds.Height > targetPage.Size.Height)
                {
                    result.Height = height;
                }

                if (TextRegions != null && !splitTextLines)
                {
                    bottom = shapeBounds.Y + result.Height;

                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    bottom = TextRegions.tzp(bottom);

                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    height = bottom - shapeBounds.Y;

                    result.Height = page == null || page.GetClientSize().Height >= height ? height : page.GetClientSize().Height;
                }
                else
                {
                    result.Height = height;
                }
            }
        }

        System.Collections.ArrayList placedLinks = new System.Collections.ArrayList();

        foreach (HtmlHyperlink link in Metafile.HtmlHyperlinksCollection)
        {
            // Link Y values are relative to the current top, because RepositionHyperlinks
            // subtracts the height used by each earlier call.
            float layoutHeight = result.Height;

            if (layoutHeight > link.yrg().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.yrg(), link.yrh());

                // A border width of 0 gives the annotation no visible frame.
                annotation.Border.Width = 0;

                page.AnnotationsWidget.Add(annotation);

                placedLinks.Add(link);
            }
        }

        RepositionHyperlinks(placedLinks, result.Height);

        return result;
    }

    /// <summary>
    /// The height is counted down in whole points. At each step the absolute edge goes through tzr
    /// and then moo, and the first non-zero result ends the pass. A second pass starts just below
    /// that point, and there are at most two passes. If nothing is found, the incoming height is
    /// returned unchanged.
    /// </summary>
    protected override float GetFittedHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        System.Drawing.RectangleF bounds = currentBounds;

        int passes = 0;

        bool found = false;

        float y = 0;

        do
        {
            // The cast truncates the height, so a height below 1 skips the search.
            for (int height = (int) bounds.Height; height > 0; height--)
            {
                y = shapeBounds.Y + height;

                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);

                y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                y = TextRegions.tzr(y);

                y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                bool inText = y != 0;

                y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                // moo receives the value returned by tzr, not the original edge.
                y = ImageRegions.moo(y);

                y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                bool inImage = y != 0;

                found = inText || inImage;

                if (found)
                {
                    y -= shapeBounds.Y;

                    // Subtracting 1 makes the next pass start strictly below the height just
                    // found.
                    bounds.Height = y - 1;

                    passes++;

                    break;
                }
            }
        }
        while (found && passes < 2);

        return bounds.Height;
    }
}
