/*
 * Lays out a metafile across pages. When text lines or images may not be split, each page's slice
 * height is pulled up to one of their boundaries. Links lying above the cut become borderless URI
 * annotations on that page, and the remaining links are shifted up by the cut height so the next
 * page measures them from its own top. ResolveBounds does the cutting and link placement, then
 * calls ReattachHyperlinks; GetHeight separately searches downward for a break point. Boundary
 * lookups work in pixels at the metafile's vertical resolution, so each is wrapped in a
 * point-to-pixel conversion and back.
 */
using System;
using System.Collections;
using System.Drawing;

internal class MetafileHyperlinkLayouter : PageLayouter
{
    public MetafileHyperlinkLayouter(LanvoDex.Graphics.PdfMetafile metafile)
        : base(metafile)
    {
    }

    /// <summary>
    /// The widget passed to the constructor, cast back; null if it is not a PdfMetafile.
    /// </summary>
    public LanvoDex.Graphics.PdfMetafile Metafile
    {
        get { return GetWidget() as LanvoDex.Graphics.PdfMetafile; }
    }

    private ObjectTable TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private ImageRegionCollection ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    /// <summary>
    /// Drops already placed links from the metafile's collection and empties the caller's list.
    /// Every remaining link is then re-added with its Y reduced by offset: a link at Y 700 after a
    /// 500 cut moves to 200.
    /// </summary>
    internal void ReattachHyperlinks(ArrayList placedLinks, float offset)
    {
        foreach (HyperlinkItem link in placedLinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }

        placedLinks.Clear();
        // The local variable now refers to a copy of the remaining links, so the collection can be
        // cleared and refilled while this copy is iterated.
        placedLinks = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();

        foreach (HyperlinkItem link in placedLinks)
        {
            RectangleF linkBounds = link.gos();
            float top = linkBounds.Y - offset;
            link.got(new RectangleF(link.gos().X, top, link.gos().Width, link.gos().Height));
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override System.Drawing.RectangleF ResolveBounds(LanvoDex.PdfPageBase page,
        System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF bounds,
        LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));

        RectangleF result = base.ResolveBounds(page, currentBounds, bounds, param);

        LanvoDex.Graphics.PdfMetafileLayoutFormat format = param.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may split and images may not.
        bool splitTextLines = (format != null) ? format.SplitTextLines : true;
        bool splitImages = (format != null) ? format.SplitImages : false;

        if (TextRegions != null && !splitTextLines)
        {
            // The slice bottom is snapped to a text boundary through yyf in pixel space.
            float bottom = bounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
            bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            bottom = TextRegions.yyf(bottom);

            // When the slice is already taller than the page client area, the bottom is moved up 2
            // pixels and snapped again.
            if (result.Height > page.GetClientSize().Height)
            {
                bottom -= 2;
                bottom = TextRegions.yyf(bottom);
            }

            bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = bottom - bounds.Y;

            // Height is capped at the page client height.
            result.Height = (page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height);

            // For a slice that does not start at the top, an end beyond the client area shrinks
            // the height by the overrun, and the bottom is snapped once more.
            if (result.Y != 0)
            {
                float end = result.Y + height;

                if (end > page.GetClientSize().Height)
                {
                    result.Height = height - (end - page.GetClientSize().Height);
                    bottom = bounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    bottom = TextRegions.yyf(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    height = bottom - bounds.Y;

                    result.Height = (page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height);
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            float previousHeight = result.Height;
            float imageBottom = bounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor imageConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
            imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            imageBottom = ImageRegions.rrn(imageBottom);
            imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            // If the image snap changed the rounded bottom, the bottom is floored to a whole
            // point.
            if (Math.Round(imageBottom) != Math.Round(bounds.Y + result.Height))
            {
                imageBottom = (float)Math.Floor(imageBottom);
            }

            float imageHeight = imageBottom - bounds.Y;

            // The image-adjusted height is used only when it is non-zero and yyf() reports a
            // non-zero value; otherwise the height from the text step is restored.
            if (imageHeight != 0 && TextRegions.yyf() != 0)
            {
                LanvoDex.PdfPageBase targetPage = param.Page;

                // The image height replaces the current height only when the bounds exceed the
                // target page.
                if (bounds.Height > targetPage.Size.Height)
                {
                    result.Height = imageHeight;
                }

                // When text lines may not split, the height is re-snapped to a text boundary and
                // capped at the client height.
                if (TextRegions != null && !splitTextLines)
                {
                    imageBottom = bounds.Y + result.Height;
                    imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageBottom = TextRegions.yyf(imageBottom);
                    imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageHeight = imageBottom - bounds.Y;

                    result.Height = (page != null && page.GetClientSize().Height < imageHeight ? page.GetClientSize().Height : imageHeight);
                }
                else
                {
                    result.Height = imageHeight;
                }
            }
            else
            {
                result.Height = previousHeight;
            }
        }

        ArrayList placedLinks = new ArrayList();

        foreach (HyperlinkItem link in Metafile.HtmlHyperlinksCollection)
        {
            // A link is placed on this page when its top lies above the slice height.
            if (result.Height > link.gos().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.gos(), link.got());
                annotation.Border.Width = 0.0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }

        // Remaining links are shifted by this slice's height before the next page is laid out.
        ReattachHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Scans down from the fitted height one point at a time until the text lookup yyh, or the
    /// image lookup rro fed with the text result, gives a non-zero position. The height is then set
    /// to one point above that position. A second pass repeats from the new height; the loop ends
    /// when a pass finds nothing or after two hits. With Y 100 and a hit at 280, the height becomes
    /// 179.
    /// </summary>
    protected override float GetHeight(RectangleF bounds, RectangleF currentBounds, LanvoDex.PdfPageBase page)
    {
        RectangleF fitted = bounds;
        int passes = 0;
        bool found = false;
        float position = 0;

        while (true)
        {
            int offset = (int)fitted.Height;

            while (offset > 0)
            {
                position = currentBounds.Y + offset;
                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = TextRegions.yyh(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textFound = (position != 0);
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = ImageRegions.rro(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageFound = (position != 0);

                found = textFound || imageFound;

                if (found)
                {
                    // Height is measured from currentBounds.Y, ending one point above the found
                    // position.
                    position -= currentBounds.Y;
                    fitted.Height = position - 1;
                    passes++;
                    break;
                }

                offset--;
            }

            // With no hit on the first pass, bounds.Height is returned unchanged.
            if (!found || passes >= 2)
                return fitted.Height;
        }
    }
}
