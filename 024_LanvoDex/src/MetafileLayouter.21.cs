/*
 * Lays out a PdfMetafile across pages. When the layout format forbids it, each page's slice is
 * shortened so the break does not fall through text lines or images. LayoutOnPage takes the height
 * from the base layouter and snaps its bottom edge against the metafile's text and image regions
 * in pixel units. It then turns hyperlinks that start inside the slice into page annotations and
 * shifts the remaining links upward for the next page. MeasureHeight searches for a break point on
 * its own, without changing hyperlinks.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Collections;

internal class MetafileLayouter : ShapeWidgetLayouter
{
    public MetafileLayouter(PdfMetafile metafile): base(metafile) {
    }

    public PdfMetafile Metafile
    {
        get
        {
            return this.Shape as PdfMetafile;
        }
    }

    private ClipState TextRegions
    {
        get
        {
            return Metafile.TextRegions;
        }
    }

    private ImageRegionCollection ImageRegions
    {
        get
        {
            return Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Removes the links already placed on the page, then rebuilds the collection with every
    /// remaining link moved up by offset, so its Y is measured from the content left for the next
    /// page; for example, a link at Y 900 after a 750-point slice ends up at Y 150. The caller's
    /// list is cleared as a side effect.
    /// </summary>
    internal void OffsetHyperlinks(ArrayList regions, float offset)
    {
        foreach (HyperlinkItem hyperlinkRegion in regions)
        {
            Metafile.HtmlHyperlinksCollection.Remove(hyperlinkRegion);
        }
        regions.Clear();
        // Works on a copy because the collection itself is cleared and refilled by the loop below.
        regions = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem hyperlinkRegion in regions)
        {
            float num = hyperlinkRegion.ekz().Y - offset;
            hyperlinkRegion.ela(new RectangleF(hyperlinkRegion.ekz().X, num, hyperlinkRegion.ekz().Width,
                hyperlinkRegion.ekz().Height));
            Metafile.HtmlHyperlinksCollection.Add(hyperlinkRegion);
        }
    }

    protected override RectangleF LayoutOnPage(PdfPageBase page, RectangleF layoutRectangle, 
        RectangleF currentPageBounds, PdfLayoutParams parameter)
    {
        if (parameter != null)
        {
            RectangleF bounds = base.__n5feceb66ffc86f38d952786c(page, layoutRectangle, currentPageBounds, parameter);
            PdfMetafileLayoutFormat format =
                parameter.Format as PdfMetafileLayoutFormat;
            // Without a PdfMetafileLayoutFormat, text lines may be split but images may not.
            bool splitTextLines = format != null ? format.SplitTextLines : true;
            bool splitImages = format != null ? format.SplitImages : false;
            if (null != this.TextRegions && !splitTextLines)
            {
                // Regions are kept in pixels, so the slice bottom is converted from points at the
                // metafile's vertical resolution, snapped with sso, and converted back.
                float yCoordinate = currentPageBounds.Y + bounds.Height;
                PdfUnitConvertor convertor = new PdfUnitConvertor(
                    Metafile.VerticalResolution);
                yCoordinate = convertor.ConvertToPixels(yCoordinate,
                    PdfGraphicsUnit.Point);
                yCoordinate = this.TextRegions.sso(yCoordinate);
                float currentHeight = bounds.Height;
                // When the slice is taller than the page's client area, the pixel position is
                // moved up by 2 and snapped again.
                if (currentHeight > page.GetClientSize().Height)
                {
                    yCoordinate -= 2;
                    yCoordinate = this.TextRegions.sso(yCoordinate);
                }
                yCoordinate = convertor.ConvertFromPixels(yCoordinate, 
                    PdfGraphicsUnit.Point);
                float textHeight = yCoordinate - currentPageBounds.Y;
                bounds.Height = (page != null && page.GetClientSize().Height < textHeight)
                    ? page.GetClientSize().Height : textHeight;
                // With a non-zero top, Y plus textHeight can pass the client area; for example, Y
                // 50, textHeight 780 and client height 800 give an overflow of 30 and a height of
                // 750, which is then snapped again and clamped.
                if (bounds.Y != 0)
                {
                    float bottom = bounds.Y + textHeight;
                    if (bottom > page.GetClientSize().Height)
                    {
                        float overflow = bottom - page.GetClientSize().Height;
                        bounds.Height = textHeight - overflow;
                        yCoordinate = currentPageBounds.Y + bounds.Height;
                        yCoordinate = convertor.ConvertToPixels(yCoordinate, PdfGraphicsUnit.Point);
                        yCoordinate = this.TextRegions.sso(yCoordinate);
                        yCoordinate = convertor.ConvertFromPixels(yCoordinate, PdfGraphicsUnit.Point);
                        textHeight = yCoordinate - currentPageBounds.Y;
                        bounds.Height = (page != null && page.GetClientSize().Height < textHeight)
                            ? page.GetClientSize().Height : textHeight;
                    }
                }
            }
            // The same pixel-space snapping is done against the image regions, using mum.
            if (null != this.ImageRegions && !splitImages)
            {
                float previousHeight = bounds.Height;
                float imageBottom = currentPageBounds.Y + bounds.Height;
                PdfUnitConvertor convertor2 = new PdfUnitConvertor(Metafile.VerticalResolution);
                imageBottom = convertor2.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
                imageBottom = this.ImageRegions.mum(imageBottom);
                imageBottom = convertor2.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
                // If snapping moved the bottom far enough to change its rounded value, the bottom
                // is floored to a whole point; for example, 700.6 against an unsnapped 700.2
                // rounds to 701 versus 700, so 700 is used.
                if (Math.Round((double)imageBottom) != Math.Round((double)(currentPageBounds.Y + bounds.Height)))
                {
                    imageBottom = (float)Math.Floor((double)imageBottom);
                }
                float imageHeight = imageBottom - currentPageBounds.Y;
                // A zero image height, or sso() returning 0, restores the height from before the
                // image step.
                if (0f == imageHeight || 0 == this.TextRegions.sso())
                {
                    bounds.Height = previousHeight;
                }
                else
                {
                    PdfPageBase layoutPage = parameter.Page;
                    if (currentPageBounds.Height > layoutPage.Size.Height)
                    {
                        bounds.Height = imageHeight;
                    }
                    // When text may be split, the image-snapped height stands; otherwise the
                    // current bottom is snapped again against the text regions and clamped to the
                    // client height.
                    if (this.TextRegions == null || splitTextLines)
                    {
                        bounds.Height = imageHeight;
                    }
                    else
                    {
                        imageBottom = currentPageBounds.Y + bounds.Height;
                        imageBottom = convertor2.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
                        imageBottom = this.TextRegions.sso(imageBottom);
                        imageBottom = convertor2.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
                        imageHeight = imageBottom - currentPageBounds.Y;
                        bounds.Height = (page != null && page.GetClientSize().Height < imageHeight)
                            ? page.GetClientSize().Height : imageHeight;
                    }
                }
            }

            // A link whose Y lies above the slice height starts on this page, so it becomes a
            // borderless URI annotation and is collected for OffsetHyperlinks to drop.
            ArrayList regionsToRemove = new ArrayList();
            foreach (HyperlinkItem hyperlinkRegion in Metafile.HtmlHyperlinksCollection)
            {
                float num9 = bounds.Height;
                if (num9 > hyperlinkRegion.ekz().Y)
                {
                    PdfUriAnnotation annotation = new PdfUriAnnotation(
                        hyperlinkRegion.ekz(), hyperlinkRegion.ela());
                    annotation.Border.Width = 0;
                    page.AnnotationsWidget.Add(annotation);
                    regionsToRemove.Add(hyperlinkRegion);
                }
            }
            // Runs after the loop because it changes HtmlHyperlinksCollection, and an ArrayList
            // cannot be modified while it is being enumerated.
            this.OffsetHyperlinks(regionsToRemove, bounds.Height);
            
            return bounds;
        }
        else
        {
            // A null parameter is rejected because the format and the layout page both come from
            // it.
            throw new ArgumentNullException(PdfNamedAction.b(
                "Ծǯ˰ͱϲѳӶիضܹܾ๿", 12));
        }
    }

    /// <summary>
    /// Walks down from the bounds height one point at a time, converting each candidate bottom to
    /// pixels and querying ssq and then mun; a non-zero result sets the height one point above that
    /// position. The scan restarts from the new height and stops after two hits or when a full pass
    /// finds none.
    /// </summary>
    protected override float MeasureHeight(RectangleF bounds, RectangleF currentPageBounds, PdfPageBase page)
    {
        RectangleF rectangle = bounds;
        int lines = 0;
        bool isTextRegionIntersected = false;
        float w = 0;
        do
        {
            int y = (int)rectangle.Height;
            while (y > 0)
            {
                w = currentPageBounds.Y + y;
                PdfUnitConvertor converter = new PdfUnitConvertor(Metafile.VerticalResolution);
                w = converter.ConvertToPixels(w, PdfGraphicsUnit.Point);
                w = this.TextRegions.ssq(w);
                w = converter.ConvertFromPixels(w, PdfGraphicsUnit.Point);
                bool shift = w == 0 ? false : true;
                w = converter.ConvertToPixels(w, PdfGraphicsUnit.Point);
                w = this.ImageRegions.mun(w);
                w = converter.ConvertFromPixels(w, PdfGraphicsUnit.Point);
                var imageShift = w == 0 ? false : true;
                isTextRegionIntersected = shift || imageShift;
                if (isTextRegionIntersected)
                {
                    // w is an absolute position, so the page top is subtracted before it is used
                    // as a height.
                    w -= currentPageBounds.Y;
                    rectangle.Height = w - 1;
                    lines++;
                    break;
                }
                y--;
            }
        }
        while (isTextRegionIntersected && lines < 2);
        return rectangle.Height;
    }
}
