/// <summary>
/// Works out how much of a metafile fits in the current piece of a page layout and places that
/// piece's hyperlinks. LayoutBounds starts from the base bounds, then, unless the layout format
/// allows splitting, moves the bottom edge by asking TextRegions and ImageRegions in pixel space at
/// the metafile's vertical resolution. It converts back to points and caps the height at the page
/// client height. Hyperlinks whose top lies within the resulting height become borderless URI
/// annotations on the page. ShiftHyperlinks then drops those links and moves the rest up by the
/// placed height for the next piece. MeasureFittedHeight separately scans downward for a position
/// the two region sets report, narrowing the height at most twice.
/// </summary>
internal class MetafileLayouter : MetafileLayoutBase
{
    public MetafileLayouter(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile) { }

    /// <summary>
    /// Null when the widget is not a PdfMetafile.
    /// </summary>
    public LanvoDex.Graphics.PdfMetafile Metafile
    {
        get { return this.Widget as LanvoDex.Graphics.PdfMetafile; }
    }

    private PenState TextRegions
    {
        get { return this.Metafile.TextRegions; }
    }

    private BrushState ImageRegions
    {
        get { return this.Metafile.ImageRegions; }
    }

    /// <summary>
    /// Clears the caller's list, then rebuilds the collection from a clone of what remains, moving
    /// each link up by offset: a link at Y 500 with offset 300 ends at Y 200. The parameter is
    /// reassigned locally, so the caller's list stays empty.
    /// </summary>
    internal void ShiftHyperlinks(System.Collections.ArrayList placedLinks, float offset)
    {
        foreach (ElementPlacement link in placedLinks)
        {
            this.Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        placedLinks.Clear();
        placedLinks = this.Metafile.HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();
        foreach (ElementPlacement link in placedLinks)
        {
            System.Drawing.RectangleF bounds = link.Bounds;
            float top = bounds.Y - offset;
            link.Bounds = new System.Drawing.RectangleF(link.Bounds.X, top, link.Bounds.Width, link.Bounds.Height);
            this.Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override System.Drawing.RectangleF LayoutBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        System.Drawing.RectangleF result = base.AdjustBounds(page, currentBounds, shapeBounds, param);
        LanvoDex.Graphics.PdfMetafileLayoutFormat format = param.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
        // Without a metafile format, text lines may be split and images may not.
        bool splitTextLines = format != null ? format.SplitTextLines : true;
        bool splitImages = format != null ? format.SplitImages : false;

        if (this.TextRegions != null && !splitTextLines)
        {
            // The bottom edge in points is converted to pixels, because TextRegions.qmf takes and
            // returns a pixel position.
            float bottom = shapeBounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile.VerticalResolution);
            bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            bottom = this.TextRegions.qmf(bottom);
            // When the content is taller than the page's client area, the bottom is moved up 2
            // pixels and passed through qmf again.
            if (result.Height > page.GetClientSize().Height)
            {
                bottom -= 2f;
                bottom = this.TextRegions.qmf(bottom);
            }
            bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = bottom - shapeBounds.Y;
            result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
            // For a piece not starting at the top, an overflow past the client height is cut off
            // and the bottom is re-adjusted. Example: Y 100, height 750, client 800 gives end 850
            // and overflow 50, so height becomes 700 before qmf runs again.
            if (result.Y != 0f)
            {
                float end = result.Y + height;
                if (end > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = end - clientHeight;
                    result.Height = height - overflow;
                    bottom = shapeBounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    bottom = this.TextRegions.qmf(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    height = bottom - shapeBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }

        if (this.ImageRegions != null && !splitImages)
        {
            float previousHeight = result.Height;
            float bottom = shapeBounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile.VerticalResolution);
            bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            bottom = this.ImageRegions.kvj(bottom);
            bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // A bottom that moved after rounding is floored to a whole point.
            if (System.Math.Round((double)bottom) != System.Math.Round((double)(shapeBounds.Y + result.Height)))
            {
                bottom = (float)System.Math.Floor((double)bottom);
            }
            float imageHeight = bottom - shapeBounds.Y;
            // If the image adjustment leaves no height or TextRegions.qmf() reports 0, the height
            // from the text step is kept.
            if (imageHeight == 0f || this.TextRegions.qmf() == 0)
            {
                result.Height = previousHeight;
            }
            else
            {
                LanvoDex.PdfPageBase layoutPage = param.Page;
                // The image-adjusted height replaces the result only when the shape is taller than
                // the layout page, before the text adjustment runs again on the result.
                if (shapeBounds.Height > layoutPage.Size.Height)
                {
                    result.Height = imageHeight;
                }
                if (this.TextRegions != null && !splitTextLines)
                {
                    bottom = shapeBounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    bottom = this.TextRegions.qmf(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageHeight = bottom - shapeBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight;
                }
                else
                {
                    result.Height = imageHeight;
                }
            }
        }

        // Links are compared against the placed height alone, and each match is added to the page
        // as a URI annotation with no border.
        System.Collections.ArrayList placedLinks = new System.Collections.ArrayList();
        foreach (ElementPlacement link in this.Metafile.HtmlHyperlinksCollection)
        {
            float height = result.Height;
            if (height > link.Bounds.Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.Bounds, link.Label);
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }
        // Placed links are removed and the rest shifted by the placed height.
        this.ShiftHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Steps down one point at a time from the whole-number height. At each step the position goes
    /// through qmh and then kvk, and a nonzero result ends the step. The height becomes that
    /// position minus shapeBounds.Y minus 1 point, and the scan restarts from it. It returns when a
    /// scan finds nothing or after the second hit.
    /// </summary>
    protected override float MeasureFittedHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        System.Drawing.RectangleF result = bounds;
        int passes = 0;
        bool found;
        while (true)
        {
            found = false;
            int offset = (int)result.Height;
            while (offset > 0)
            {
                float position = shapeBounds.Y + offset;
                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile.VerticalResolution);
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = this.TextRegions.qmh(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool inText = position != 0f;
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = this.ImageRegions.kvk(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool inImage = position != 0f;
                found = inText || inImage;
                if (found)
                {
                    position -= shapeBounds.Y;
                    result.Height = position - 1f;
                    passes++;
                    break;
                }
                offset--;
            }
            if (!found || passes >= 2)
            {
                return result.Height;
            }
        }
    }
}
