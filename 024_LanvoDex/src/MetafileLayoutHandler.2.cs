/// <summary>
/// Decides where a metafile is cut when it is laid out across pages, so that, unless the layout
/// format allows splitting, the cut avoids text lines and images. NormalizeBounds starts from the
/// base bounds, converts the bottom edge from points to pixels at the metafile's vertical
/// resolution, snaps it through the text and image region collections, and converts it back. It
/// then turns hyperlinks above the cut into page annotations and calls OffsetHyperlinks to shift
/// the rest, so the metafile's hyperlink list changes on every call. GetLayoutHeight searches
/// downward for a cut position.
/// </summary>
internal class MetafileLayoutHandler : ShapeWidgetLayouter
{
    public MetafileLayoutHandler(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile)
    {
    }

    protected override System.Drawing.RectangleF NormalizeBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF layoutBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        LanvoDex.Graphics.PdfMetafileLayoutFormat pdfMetafileLayoutFormat;
        // param is checked first because its Format and Page are read later.
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        System.Drawing.RectangleF result = base.NormalizeBounds(page, currentBounds, layoutBounds, param);
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        pdfMetafileLayoutFormat = (param.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat);
        // Without a PdfMetafileLayoutFormat, text lines may be split but images may not.
        bool splitTextLines = (pdfMetafileLayoutFormat == null) ? true : pdfMetafileLayoutFormat.SplitTextLines;
        bool splitImages = (pdfMetafileLayoutFormat == null) ? false : pdfMetafileLayoutFormat.SplitImages;
        if (this.TextRegions() != null)
        {
            if (!splitTextLines)
            {
                // Snapping works in pixels: bottom is converted, passed through aafu, and
                // converted back to points measured from layoutBounds.Y.
                float bottom = layoutBounds.Y + result.Height;
                LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile().VerticalResolution);
                bottom = pdfUnitConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bottom = this.TextRegions().aafu(bottom);
                // When the slice is taller than the page's client area, the snapped bottom is
                // moved up 2 pixels and snapped again.
                if (result.Height > page.GetClientSize().Height)
                {
                    bottom -= 2f;
                    bottom = this.TextRegions().aafu(bottom);
                }
                bottom = pdfUnitConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                float height = bottom - layoutBounds.Y;
                // Height is capped at the client height.
                result.Height = ((page == null || page.GetClientSize().Height >= height) ? height : page.GetClientSize().Height);
                // For slices not starting at the top, an end past the client height is trimmed and
                // re-snapped: Y 100, height 750 and client height 800 give an end of 850, an
                // overflow of 50, and a new bottom at layoutBounds.Y + 700 before snapping.
                if (result.Y != 0f)
                {
                    float end = result.Y + height;
                    if (end > page.GetClientSize().Height)
                    {
                        float clientHeight = page.GetClientSize().Height;
                        float overflow = end - clientHeight;
                        result.Height = height - overflow;
                        bottom = layoutBounds.Y + result.Height;
                        bottom = pdfUnitConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        bottom = this.TextRegions().aafu(bottom);
                        bottom = pdfUnitConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        height = bottom - layoutBounds.Y;
                        result.Height = ((page == null || page.GetClientSize().Height >= height) ? height : page.GetClientSize().Height);
                    }
                }
            }
        }
        if (this.ImageRegions() != null)
        {
            if (!splitImages)
            {
                // originalHeight keeps the text-adjusted height so it can be restored when aafu()
                // reports zero.
                float originalHeight = result.Height;
                float imageBottom = layoutBounds.Y + result.Height;
                LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor2 = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile().VerticalResolution);
                imageBottom = pdfUnitConvertor2.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                imageBottom = this.ImageRegions().sfk(imageBottom);
                imageBottom = pdfUnitConvertor2.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                // If snapping moved the image bottom off the rounded original bottom, it is
                // floored to a whole point, so 412.7 becomes 412.
                if (System.Math.Round((double)imageBottom) != System.Math.Round((double)(layoutBounds.Y + result.Height)))
                {
                    imageBottom = (float)(System.Math.Floor((double)imageBottom));
                }
                float imageHeight = imageBottom - layoutBounds.Y;
                // A snapped bottom equal to layoutBounds.Y gives zero height and leaves result
                // untouched.
                if (imageHeight != 0f)
                {
                    // When aafu() is nonzero, the image height replaces the current one only for
                    // layout bounds taller than the page; then, if text must not split, the bottom
                    // is snapped again against text and capped at client height, otherwise the
                    // image height is used.
                    if (this.TextRegions().aafu() != 0)
                    {
                        LanvoDex.PdfPageBase currentPage = param.Page;
                        if (layoutBounds.Height > currentPage.Size.Height)
                        {
                            result.Height = imageHeight;
                        }
                        if (this.TextRegions() != null && !splitTextLines)
                        {
                            imageBottom = layoutBounds.Y + result.Height;
                            imageBottom = pdfUnitConvertor2.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                            imageBottom = this.TextRegions().aafu(imageBottom);
                            imageBottom = pdfUnitConvertor2.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                            imageHeight = imageBottom - layoutBounds.Y;
                            result.Height = ((page == null || page.GetClientSize().Height >= imageHeight) ? imageHeight : page.GetClientSize().Height);
                        }
                        else
                        {
                            result.Height = imageHeight;
                        }
                    }
                    else
                    {
                        result.Height = originalHeight;
                    }
                }
            }
        }
        // Each hyperlink whose top lies above the cut becomes a borderless PdfUriAnnotation on
        // page and is queued for removal.
        foreach (HyperlinkRegion hyperlink in this.Metafile().HtmlHyperlinksCollection)
        {
            if (result.Height > hyperlink.gtu().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation rec = new LanvoDex.Annotations.PdfUriAnnotation(hyperlink.gtu(), hyperlink.gtv());
                rec.Border.Width = 0f;
                page.AnnotationsWidget.Add(rec);
                arrayList.Add(hyperlink);
            }
        }
        // The remaining hyperlinks are moved up by the slice height so they line up with the next
        // slice.
        this.OffsetHyperlinks(arrayList, result.Height);
        return result;
    }

    /// <summary>
    /// Starting from the whole-point height of bounds, tries each offset downward one point at a
    /// time. Each position goes through aafw, and that result, not the original position, through
    /// sfl; a nonzero result from either ends the scan with height set to the final position minus
    /// layoutBounds.Y minus 1. The search repeats from the new height, at most twice in all; if
    /// nothing is found, bounds.Height is returned.
    /// </summary>
    protected override float GetLayoutHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF layoutBounds, LanvoDex.PdfPageBase page)
    {
        System.Drawing.RectangleF rectangleF = bounds;
        int passes = 0;
        bool found = false;
        do
        {
            int offset = (int)rectangleF.Height;
            while (offset > 0)
            {
                float position = layoutBounds.Y + offset;
                LanvoDex.Graphics.PdfUnitConvertor unitCvtr = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile().VerticalResolution);
                position = unitCvtr.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = this.TextRegions().aafw(position);
                position = unitCvtr.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textFound = position != 0f;
                position = unitCvtr.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = this.ImageRegions().sfl(position);
                position = unitCvtr.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageFound = position != 0f;
                found = textFound || imageFound;
                if (found)
                {
                    position -= layoutBounds.Y;
                    rectangleF.Height = position - 1f;
                    passes++;
                    break;
                }
                offset--;
            }
        }
        while (found && passes < 2);
        return rectangleF.Height;
    }

    /// <summary>
    /// Removes the placed hyperlinks, then clears the caller's list through the shared reference.
    /// The rest are copied with ArrayList.Clone, which is shallow, so the same HyperlinkRegion
    /// objects get rectangles with their top reduced by offset and are re-added in order: a top of
    /// 900 with offset 700 becomes 200.
    /// </summary>
    internal void OffsetHyperlinks(System.Collections.ArrayList hyperlinks, float offset)
    {
        foreach (object obj in hyperlinks)
        {
            HyperlinkRegion rec = (HyperlinkRegion)obj;
            this.Metafile().HtmlHyperlinksCollection.Remove(rec);
        }
        hyperlinks.Clear();
        hyperlinks = (this.Metafile().HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList);
        this.Metafile().HtmlHyperlinksCollection.Clear();
        foreach (object obj2 in hyperlinks)
        {
            HyperlinkRegion hyperlink = (HyperlinkRegion)obj2;
            float top = hyperlink.gtu().Y - offset;
            hyperlink.gtv(new System.Drawing.RectangleF(hyperlink.gtu().X, top, hyperlink.gtu().Width, hyperlink.gtu().Height));
            this.Metafile().HtmlHyperlinksCollection.Add(hyperlink);
        }
    }

    /// <summary>
    /// The as cast gives null when the base widget is not a PdfMetafile; every helper here
    /// dereferences the result.
    /// </summary>
    public LanvoDex.Graphics.PdfMetafile Metafile()
    {
        return base.Widget() as LanvoDex.Graphics.PdfMetafile;
    }

    private ResourceTable2 TextRegions()
    {
        return this.Metafile().TextRegions;
    }

    private ImageRegionCollection ImageRegions()
    {
        return this.Metafile().ImageRegions;
    }
}
