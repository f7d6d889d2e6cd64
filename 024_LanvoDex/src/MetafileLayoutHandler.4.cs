/*
 * Lays out a metafile shape across pages so that, when splitting is turned off, a page break is
 * moved to avoid cutting a text line or an image, using pixel-based region tables of the metafile.
 * ResolveBounds takes the base bounds and converts the break position from points to pixels at the
 * metafile's vertical resolution. It adjusts the position through the text regions and then the
 * image regions, and converts it back to set the height. It then turns each hyperlink above the
 * break into a borderless URI annotation on the page. ShiftHyperlinks moves the remaining links up
 * so they are positioned for the next part. MeasureHeight separately scans downward for the
 * nearest region boundary.
 */
using System; 
using LanvoDex.Graphics; 
using System.Collections; 
using System.Drawing; 
using LanvoDex; 
using System.Collections.Generic; 
using LanvoDex.Annotations;
internal class MetafileLayoutHandler : ShapeWidgetLayouter
{
    public MetafileLayoutHandler(LanvoDex.Graphics.PdfMetafile metafile)
      : base(metafile)
    {
    }

    public LanvoDex.Graphics.PdfMetafile Metafile
    {
        get { return Widget as LanvoDex.Graphics.PdfMetafile; }
    }

    private PenState TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private FontState ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    /// <summary>
    /// The passed-in list holds links that are already placed. They are removed from the metafile's
    /// collection, and each link that remains has its top reduced by offset. For example, a link at
    /// 900 with an offset of 700 moves to 200.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList links, float offset)
    {
        foreach (HyperlinkItem link in links)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();
        links = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem link in links)
        {
            RectangleF bounds = link.GetBounds(); float y = bounds.Y - offset;
            link.SetBounds(new RectangleF(link.GetBounds().X, y, link.GetBounds().Width, link.GetBounds().Height));
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF ResolveBounds(LanvoDex.PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        RectangleF result;
        if (layoutParams == null)
            throw new ArgumentNullException("layoutParams");
        result = base.ResolveBounds(page, currentBounds, shapeBounds, layoutParams);
        PdfTextLayout layoutFormat = layoutParams.Format;
        var metafileFormat = layoutFormat as PdfMetafileLayoutFormat;
        // Without a metafile-specific format, text lines may be split and images may not.
        bool splitTextLines = true;
        if (metafileFormat != null)
            splitTextLines = metafileFormat.SplitTextLines;
        bool splitImages = false;
        if (metafileFormat != null)
            splitImages = metafileFormat.SplitImages;
        if ((TextRegions != null) && !splitTextLines)
        {
            float y = shapeBounds.Y + result.Height;
            // Region tables work in pixels, so the break is converted to pixels, adjusted there,
            // and converted back to points.
            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
            y = TextRegions.AdjustY(y);
            // When the content is taller than the page, the break is stepped back 2 pixels and
            // adjusted again, so it does not land on the same boundary.
            if (result.Height > page.GetClientSize().Height)
            {
                y = y - 2;
                y = TextRegions.AdjustY(y);
            }
            y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
            float height = y - shapeBounds.Y;
            // The height is clamped to the page's client height.
            result.Height = ((page != null) && (page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
            // On a page with a nonzero top offset, any overflow past the client area is cut, and
            // the text adjustment is repeated on the shorter height.
            if (result.Y != 0)
            {
                float bottom = result.Y + height;
                if (bottom > page.GetClientSize().Height)
                {
                    float overflow = bottom - page.GetClientSize().Height;
                    result.Height = height - overflow;
                    y = shapeBounds.Y + result.Height;
                    y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = TextRegions.AdjustY(y);
                    y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    height = y - shapeBounds.Y;
                    result.Height = ((page != null) && (page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
                }
            }
        }
        if ((ImageRegions != null) && !splitImages)
        {
            float previousHeight = result.Height;
            float y = shapeBounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
            y = ImageRegions.AdjustY(y);
            y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
            // If the image adjustment moved the break by a rounded point or more, it is floored to
            // a whole point.
            if (Math.Round((double)y) != Math.Round((double)(shapeBounds.Y + result.Height)))
            {
                y = (float)Math.Floor((double)y);
            }
            float height = y - shapeBounds.Y;
            // A zero height or an empty text region table keeps the height from before the image
            // step.
            if ((height == 0) || (TextRegions.Count() == 0))
            {
                result.Height = previousHeight;
            }
            else
            {
                LanvoDex.PdfPageBase layoutPage = layoutParams.Page;
                if (shapeBounds.Height > layoutPage.Size.Height)
                {
                    result.Height = height;
                }
                // After an image adjustment, text alignment is applied again so the new break does
                // not fall inside a line.
                if ((TextRegions != null) && !splitTextLines)
                {
                    y = shapeBounds.Y + result.Height;
                    y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = TextRegions.AdjustY(y);
                    y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    height = y - shapeBounds.Y;
                    result.Height = ((page != null) && (page.GetClientSize().Height < height) ? page.GetClientSize().Height : height);
                }
                else
                {
                    result.Height = height;
                }
            }
        }
        ArrayList placedLinks = new ArrayList();
        foreach (HyperlinkItem link in Metafile.HtmlHyperlinksCollection)
        {
            float limit = result.Height;
            // Only links whose top lies above the break are placed on this page; the height is
            // both the limit and the shift for the rest.
            if (limit > link.GetBounds().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.GetBounds(), link.GetUri());
                annotation.Border.Width = 0;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }
        ShiftHyperlinks(placedLinks, result.Height);
        return result;
    }

    protected override float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        RectangleF result;
        int passes;
        bool found;
        float y;
        result = bounds;
        passes = 0;
        found = false;
        y = 0;
        do
        {
            found = false;
            // Tries every whole-point offset from the current height down to 1. At the first
            // offset where either region lookup returns a nonzero y, the height becomes that y
            // relative to the shape minus 1. The scan then restarts from the new height, for at
            // most two hits.
            int offset = (int)result.Height;
            while (offset > 0)
            {
                y = shapeBounds.Y + offset;
                PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = TextRegions.FindRegionY(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool inText = !(y == 0);
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = ImageRegions.FindRegionY(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool inImage = !(y == 0);
                found = inText || inImage;
                if (found)
                {
                    y -= shapeBounds.Y;
                    result.Height = y - 1;
                    passes++;
                    break;
                }
                offset--;
            }
        }
        while (found && passes < 2);
        return result.Height;
    }
}
