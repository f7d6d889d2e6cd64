/*
 * Lays out a PdfMetafile widget over pages. LayoutElement takes the page bounds from the base
 * class and may shorten them. If text lines must not be split, the cut is snapped to a text-region
 * boundary, and if images must not be split, to an image-region boundary. Each snap converts
 * points to pixels at the metafile's vertical resolution and back. Links above the cut become URI
 * annotations on the page. ShiftHyperlinks then moves the remaining links up, so the metafile's
 * shared link collection holds only what is left for later pages. MeasureHeight scans downward for
 * a region edge.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : PdfWidgetLayoutPage
{
    public MetafileLayouter(PdfMetafile metafile)
        : base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        // Uses "as", so this is null when the widget is not a PdfMetafile; every region and link
        // lookup below goes through it.
        get { return Widget as PdfMetafile; }
    }

    private Brush3 TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private ImageRegionCollection ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    /// <summary>
    /// When split to next page, need remove some links.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList links, float offset)
    {
        // Links already annotated on this page leave the metafile's collection, and the caller's
        // list is emptied before the parameter is reassigned.
        foreach (HyperlinkItem link in links)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();
        // Looping over a clone lets the loop below clear and refill the collection the links came
        // from.
        links = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem link in links)
        {
            RectangleF linkBounds = link.goa();
            // Example: a link at Y 700 with offset 500 is rewritten at Y 200, its position within
            // the part left for the next page.
            float y = linkBounds.Y - offset;
            link.gob(new RectangleF(link.goa().X, y, link.goa().Width, link.goa().Height));
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF LayoutElement(PdfPageBase page, RectangleF currentBounds,
        RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        RectangleF bounds = base.GetPageBounds(
            page, currentBounds, shapeBounds, param);

        var f = param.Format;

        var format = f as PdfMetafileLayoutFormat;

        // With no PdfMetafileLayoutFormat, text lines may be split and images may not.
        bool splitTextLines = format == null || format.SplitTextLines;
        bool splitImages = format != null && format.SplitImages;

        if (TextRegions != null && !splitTextLines)
        {
            // The proposed cut is the shape's top plus the page height; it is snapped in pixels
            // and converted back to points.
            float yb = shapeBounds.Y + bounds.Height;

            var convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            yb = convertor.ConvertToPixels(yb, PdfGraphicsUnit.Point);
            yb = TextRegions.yqx(yb);

            // When the content is taller than the page, the cut moves 2 pixels up and is snapped
            // again, so it lands on an earlier boundary.
            if (bounds.Height > page.GetClientSize().Height)
            {
                yb -= 2;
                yb = TextRegions.yqx(yb);
            }

            yb = convertor.ConvertFromPixels(yb, PdfGraphicsUnit.Point);

            float lh = yb - shapeBounds.Y;
            bounds.Height = page != null && page.GetClientSize().Height < lh
                ? page.GetClientSize().Height
                : lh;

            // Example: Y 100, lh 750 and client height 800 give a bottom of 850 and an overflow of
            // 50. The height becomes 700, and that cut is snapped to text again.
            if (bounds.Y != 0)
            {
                float bottom = bounds.Y + lh;
                if (bottom > page.GetClientSize().Height)
                {
                    float overflow = bottom - page.GetClientSize().Height;
                    bounds.Height = lh - overflow;

                    yb = shapeBounds.Y + bounds.Height;
                    yb = convertor.ConvertToPixels(yb, PdfGraphicsUnit.Point);
                    yb = TextRegions.yqx(yb);
                    yb = convertor.ConvertFromPixels(yb, PdfGraphicsUnit.Point);

                    lh = yb - shapeBounds.Y;
                    bounds.Height = page != null && page.GetClientSize().Height < lh
                        ? page.GetClientSize().Height
                        : lh;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            // g keeps the text-adjusted height so it can be restored when no image cut applies.
            float g = bounds.Height;
            float yb = shapeBounds.Y + bounds.Height;

            var convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            yb = convertor.ConvertToPixels(yb, PdfGraphicsUnit.Point);
            yb = ImageRegions.rlc(yb);
            yb = convertor.ConvertFromPixels(yb, PdfGraphicsUnit.Point);
            // When snapping moved the cut, it is floored to a whole point.
            if (Math.Round(yb) != Math.Round(shapeBounds.Y + bounds.Height))
            {
                yb = (float)Math.Floor(yb);////Make sure the image no missing.
            }

            float imageHeight = yb - shapeBounds.Y;
            // A zero image height, or a zero from TextRegions.yqx(), leaves the earlier height in
            // place.
            if (imageHeight == 0 || TextRegions.yqx() == 0)
            {
                bounds.Height = g;
            }
            else
            {
                var currentPage = param.Page;
                if (shapeBounds.Height > currentPage.Size.Height)
                {
                    bounds.Height = imageHeight;
                }

                // After the image cut, the text rule is applied again, so both constraints hold
                // together.
                if (TextRegions != null && !splitTextLines)
                {
                    yb = shapeBounds.Y + bounds.Height;
                    yb = convertor.ConvertToPixels(yb, PdfGraphicsUnit.Point);
                    yb = TextRegions.yqx(yb);
                    yb = convertor.ConvertFromPixels(yb, PdfGraphicsUnit.Point);

                    imageHeight = yb - shapeBounds.Y;
                    bounds.Height = page != null && page.GetClientSize().Height < imageHeight
                        ? page.GetClientSize().Height
                        : imageHeight;
                }
                else
                {
                    bounds.Height = imageHeight;
                }
            }
        }

        var list = new ArrayList();
        foreach (HyperlinkItem link in Metafile.HtmlHyperlinksCollection)//Original links.
        {
            float height = bounds.Height;
            // A link gets an annotation only if its Y lies above the cut, and its Y is measured
            // from the top of the part still to place.
            if (height > link.goa().Y)
            {
                var uriAnnotation = new PdfUriAnnotation(link.goa(), link.gob());
                uriAnnotation.Border.Width = 0;

                page.AnnotationsWidget.Add(uriAnnotation);
                list.Add(link);
            }
        }

        // The remaining links shift by the height placed here, so the next call sees them relative
        // to the next part.
        ShiftHyperlinks(list, bounds.Height);

        return bounds;
    }

    /// <summary>
    /// Scans from the integer height down to 1 until a text or image query returns a nonzero y.
    /// Each pass that finds one sets the height to that y minus the shape top minus 1, and the
    /// second pass starts from that height. The scan stops after two hits, or when a pass finds
    /// nothing; with no hit, bounds.Height is returned unchanged.
    /// </summary>
    protected override float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        RectangleF result = bounds;
        int passes = 0;
        bool found = false;
        while (true)
        {
            int height = (int)result.Height;
            while (height > 0)
            {
                float y = shapeBounds.Y + height;
                var convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = TextRegions.yqz(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);

                bool hasText = y != 0;

                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                // The image query takes the text query's output as input, not the original
                // candidate y.
                y = ImageRegions.rld(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);

                bool hasImage = y != 0;

                found = hasText || hasImage;
                if (found)
                {
                    y -= shapeBounds.Y;
                    result.Height = y - 1;
                    passes++;
                    break;
                }

                height--;
            }

            if (!found || passes >= 2)
            {
                break;
            }
        }

        return result.Height;
    }
}
