/*
 * Places a metafile shape on a page. It trims the height the base layout returns so the page break
 * lands on a text-line or image boundary unless the layout format allows splitting. It then adds
 * URI annotations for the hyperlinks inside the placed part. The remaining hyperlinks are moved up
 * by the placed height, so the next page sees them relative to the rest of the metafile.
 * CalculateFittingHeight searches the same text and image regions to find a shorter height that
 * ends on a boundary.
 */
using LanvoDex;
using System.Collections;
using System.Drawing;

internal class MetafileLayoutHelper : ShapeWidgetLayouter
{
    public MetafileLayoutHelper(LanvoDex.Graphics.PdfMetafile metafile)
        : base(metafile)
    {
    }

    public LanvoDex.Graphics.PdfMetafile GetMetafile()
    {
        return ShapeWidget() as LanvoDex.Graphics.PdfMetafile;
    }

    private PenHandle GetTextRegions()
    {
        return GetMetafile().TextRegions;
    }

    private BrushHandle GetImageRegions()
    {
        return GetMetafile().ImageRegions;
    }

    /// <summary>
    /// Removes the links already placed, then rebuilds the collection from a copy of what is left.
    /// Each copy has its Y reduced by offset; for example, a link at Y 900 with offset 700 moves to
    /// Y 200. The rebuilt collection keeps the original order.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList hyperlinks, float offset)
    {
        HyperlinkItem hyperlink;
        foreach (HyperlinkItem placed in hyperlinks)
        {
            GetMetafile().HtmlHyperlinksCollection.Remove(placed);
        }
        hyperlinks.Clear();
        hyperlinks = GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        // The collection is cleared before the loop so each remaining link is added back exactly
        // once, with its shifted bounds.
        GetMetafile().HtmlHyperlinksCollection.Clear();
        using (System.IDisposable enumerator = (hyperlinks.GetEnumerator() as System.IDisposable as IEnumerator ?? hyperlinks.GetEnumerator()) as System.IDisposable)
        {
        }
        IEnumerator items = hyperlinks.GetEnumerator();
        try
        {
            while (items.MoveNext())
            {
                hyperlink = (HyperlinkItem)items.Current;
                RectangleF bounds = hyperlink.goq();
                float y = bounds.Y - offset;
                hyperlink.gor(new RectangleF(hyperlink.goq().X, y, hyperlink.goq().Width, hyperlink.goq().Height));
                GetMetafile().HtmlHyperlinksCollection.Add(hyperlink);
            }
        }
        finally
        {
            System.IDisposable disposable = items as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    protected override RectangleF LayoutHyperlinks(LanvoDex.PdfPageBase page, RectangleF bounds, RectangleF currentBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        RectangleF size = default(RectangleF);
        // The check runs before the base layout call, because the format and page are read from
        // layoutParams.
        if (layoutParams == null)
        {
            throw new System.ArgumentNullException("layoutParams");
        }
        size = base.__n5feceb66ffc86f38d952786c(page, bounds, currentBounds, layoutParams);
        LanvoDex.Graphics.PdfMetafileLayoutFormat pdfMetafileLayoutFormat = layoutParams.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
        // Without a metafile-specific format, text lines may be split but images are kept whole.
        bool splitTextLines = ((pdfMetafileLayoutFormat != null) ? pdfMetafileLayoutFormat.SplitTextLines : true);
        bool splitImages = pdfMetafileLayoutFormat != null && pdfMetafileLayoutFormat.SplitImages;
        // The bottom edge goes from points to pixels at the metafile's vertical resolution, is
        // snapped by ysf on the text regions, and is converted back to points.
        if (GetTextRegions() != null && !splitTextLines)
        {
            float bottom = currentBounds.Y + size.Height;
            LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
            bottom = pdfUnitConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            bottom = GetTextRegions().ysf(bottom);
            // When the base height is taller than the page client area, the bottom moves up 2
            // pixels and is snapped again, so it settles on an earlier text boundary.
            if (size.Height > page.GetClientSize().Height)
            {
                bottom -= 2f;
                bottom = GetTextRegions().ysf(bottom);
            }
            bottom = pdfUnitConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = bottom - currentBounds.Y;
            size.Height = ((page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
            // When the placed part starts below the top, the bottom may still pass the client
            // area. For example, Y 50 plus height 760 on a 792 client height is 18 too far, so the
            // height becomes 742 and is snapped to text again.
            if (size.Y != 0f)
            {
                float overflowBottom = size.Y + height;
                if (overflowBottom > page.GetClientSize().Height)
                {
                    float overflow = overflowBottom - page.GetClientSize().Height;
                    size.Height = height - overflow;
                    bottom = currentBounds.Y + size.Height;
                    bottom = pdfUnitConvertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    bottom = GetTextRegions().ysf(bottom);
                    bottom = pdfUnitConvertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    height = bottom - currentBounds.Y;
                    size.Height = ((page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
                }
            }
        }
        // Images get the same points-to-pixels snap, using rmk on the image regions.
        if (GetImageRegions() != null && !splitImages)
        {
            float previousHeight = size.Height;
            float imageBottom = currentBounds.Y + size.Height;
            LanvoDex.Graphics.PdfUnitConvertor imageConvertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
            imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            imageBottom = GetImageRegions().rmk(imageBottom);
            imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // If snapping changed the rounded bottom, the result is floored so fractional points
            // do not push it past the boundary.
            if (System.Math.Round(imageBottom) != System.Math.Round(currentBounds.Y + size.Height))
            {
                imageBottom = (float)System.Math.Floor(imageBottom);
            }
            float imageHeight = imageBottom - currentBounds.Y;
            // A zero image height, or a zero from ysf on the text regions, leaves the height as it
            // was before the image adjustment.
            if (imageHeight == 0f || GetTextRegions().ysf() == 0)
            {
                size.Height = previousHeight;
            }
            else
            {
                if (currentBounds.Height > layoutParams.Page.Size.Height)
                {
                    size.Height = imageHeight;
                }
                if (GetTextRegions() == null || splitTextLines)
                {
                    size.Height = imageHeight;
                }
                else
                {
                    // When text must not split, the bottom is snapped to text again, starting from
                    // the current size.Height. That height is the image height only if the current
                    // bounds are taller than the page.
                    imageBottom = currentBounds.Y + size.Height;
                    imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageBottom = GetTextRegions().ysf(imageBottom);
                    imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageHeight = imageBottom - currentBounds.Y;
                    size.Height = ((page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight);
                }
            }
        }
        ArrayList arrayList = new ArrayList();
        foreach (HyperlinkItem item in GetMetafile().HtmlHyperlinksCollection)
        {
            // Only links whose top lies above the placed height get an annotation on this page,
            // drawn with no border. The same links are collected so ShiftHyperlinks can remove
            // them.
            if (size.Height > item.goq().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation pdfUriAnnotation = new LanvoDex.Annotations.PdfUriAnnotation(item.goq(), item.gor());
                pdfUriAnnotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(pdfUriAnnotation);
                arrayList.Add(item);
            }
        }
        ShiftHyperlinks(arrayList, size.Height);
        return size;
    }

    /// <summary>
    /// Steps down one point at a time from the full height until a text boundary (ysh) or an image
    /// boundary (rml) is found. The text result, not the original position, is passed to the image
    /// lookup. A hit sets the height to 1 point above the boundary and starts another pass from
    /// that height. The search stops when a pass finds nothing, or after two successful passes.
    /// </summary>
    protected override float CalculateFittingHeight(RectangleF bounds, RectangleF currentBounds, LanvoDex.PdfPageBase page)
    {
        RectangleF rectangleF = bounds;
        int passes = 0;
        bool found = false;
        float position = 0f;
        while (true)
        {
            int offset = (int)rectangleF.Height;
            while (offset > 0)
            {
                position = currentBounds.Y + offset;
                LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
                position = pdfUnitConvertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = GetTextRegions().ysh(position);
                position = pdfUnitConvertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textFound = position != 0f;
                position = pdfUnitConvertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = GetImageRegions().rml(position);
                position = pdfUnitConvertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageFound = position != 0f;
                found = textFound || imageFound;
                if (found)
                {
                    position -= currentBounds.Y;
                    rectangleF.Height = position - 1f;
                    passes++;
                    break;
                }
                offset--;
            }
            if (!found || passes >= 2)
            {
                return rectangleF.Height;
            }
        }
    }
}
