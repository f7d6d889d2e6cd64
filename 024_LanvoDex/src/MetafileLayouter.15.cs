/*
 * Lays out a metafile across pages so that a page break does not cut through a text line or an
 * image. NormalizeBounds converts the proposed bottom edge from points to pixels at the metafile's
 * vertical resolution. It passes that position through the text-region and image-region
 * collections and converts the result back to trim the slice height. It then turns hyperlink
 * regions above the cut into link annotations and shifts the remaining regions up for the next
 * slice. GetPageHeight searches downward from the current height for the next region boundary.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : ShapeWidgetLayouter
{
    #region ctor
    public MetafileLayouter(PdfMetafile metafile) : base(metafile)
    {
    }
    #endregion

    #region 属性
    public PdfMetafile Metafile
    {
        get
        {
            return GetShapeWidget() as PdfMetafile;
        }
    }

    private TextRegionCollection TextRegions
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
    #endregion

    #region 方法
    /// <summary>
    /// Removes the hyperlinks already placed, then moves every remaining region up by offset. For
    /// example, with offset 500, a region at Y 620 moves to Y 120. The caller's list is emptied,
    /// and the local variable is then pointed at a copy.
    /// </summary>
    internal void RepositionHyperlinks(ArrayList hyperlinks, float offset)
    {
        foreach (PdfRegion region in hyperlinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(region);
        }

        hyperlinks.Clear();
        // A copy is iterated because the shared collection is cleared and refilled inside the
        // loop.
        hyperlinks = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();

        foreach (PdfRegion region in hyperlinks)
        {
            RectangleF regionBounds = region.GetBounds();

            float y = regionBounds.Y - offset;

            region.SetBounds(new RectangleF(regionBounds.X, y, regionBounds.Width, regionBounds.Height));

            Metafile.HtmlHyperlinksCollection.Add(region);
        }
    }

    protected override RectangleF NormalizeBounds(PdfPageBase page, RectangleF currentBounds, RectangleF bounds, PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("Surface");
        }

        RectangleF result = base.NormalizeBounds(page, currentBounds, bounds, param);

        PdfTextLayout format = param.Format;
        PdfMetafileLayoutFormat metafileFormat = format as PdfMetafileLayoutFormat;

        // If the format is not a metafile format, text lines may be split, but the image
        // adjustment below still runs.
        bool splitTextLines = metafileFormat != null ? metafileFormat.SplitTextLines : true;
        bool splitImages = metafileFormat != null && metafileFormat.SplitImages;

        if (TextRegions != null && !splitTextLines)
        {
            // The proposed bottom edge in points is converted to pixels, because the region
            // collections are queried in pixels.
            float position = bounds.Y + result.Height;

            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);

            position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
            position = TextRegions.Calculate(position);

            // If the slice is taller than the page's client area, the boundary is recomputed from
            // 2 pixels higher.
            if (result.Height > page.GetClientSize().Height)
            {
                position -= 2f;
                position = TextRegions.Calculate(position);
            }

            position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);

            float height = position - bounds.Y;

            result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;

            // A slice that does not start at the top can overrun the page. For example, with Y
            // 100, height 750 and client height 800, the overflow is 50. The height becomes 700
            // and is then snapped to a text boundary again.
            if (result.Y != 0f)
            {
                float bottom = result.Y + height;
                if (bottom > page.GetClientSize().Height)
                {
                    float overflow = bottom - page.GetClientSize().Height;
                    result.Height = height - overflow;

                    position = bounds.Y + result.Height;
                    position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                    position = TextRegions.Calculate(position);
                    position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                    height = position - bounds.Y;

                    result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            // The text-adjusted height is kept so it can be restored if the image adjustment gives
            // nothing.
            float previousHeight = result.Height;

            float position = bounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
            position = ImageRegions.Calculate(position);
            position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);

            // The position is floored to whole points only when the image lookup actually moved
            // the edge.
            if (Math.Round(position) != Math.Round(bounds.Y + result.Height))
            {
                position = (float)Math.Floor(position);
            }

            float height = position - bounds.Y;

            // A zero height or an empty text-region collection leaves the text-adjusted height in
            // place.
            if (height == 0f || TextRegions.Count == 0)
            {
                result.Height = previousHeight;
            }
            else
            {
                PdfPageBase layoutPage = param.Page;
                if (bounds.Height > layoutPage.Size.Height)
                {
                    result.Height = height;
                }

                if (TextRegions == null || splitTextLines)
                {
                    result.Height = height;
                }
                else
                {
                    // After images are considered, the bottom edge is snapped to a text-line
                    // boundary again and clamped to the client height.
                    position = bounds.Y + result.Height;
                    position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                    position = TextRegions.Calculate(position);
                    position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                    height = position - bounds.Y;

                    result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }

        // Only hyperlinks that start above the cut become annotations on this page, and their
        // borders are drawn with zero width.
        ArrayList placed = new ArrayList();

        foreach (PdfRegion region in Metafile.HtmlHyperlinksCollection)
        {
            if (result.Height > region.GetBounds().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(region.GetBounds(), region.GetLabel());
                annotation.Border.Width = 0f;

                page.AnnotationsWidget.Add(annotation);

                placed.Add(region);
            }
        }

        // The remaining links are shifted by the height just placed.
        RepositionHyperlinks(placed, result.Height);

        return result;
    }

    /// <summary>
    /// Steps down one point at a time from the current height until a text or image boundary is
    /// found, and sets the height 1 point above it. The search runs at most twice, the second time
    /// from the new height. For example, with bounds.Y 0, height 700 and a boundary at 690, the
    /// height becomes 689.
    /// </summary>
    protected override float GetPageHeight(RectangleF currentBounds, RectangleF bounds, PdfPageBase page)
    {
        RectangleF result = currentBounds;
        int passes = 0;
        bool found = false;
        float position = 0f;

        while (true)
        {
            // The fractional part of the height is dropped, so the search works on whole points.
            int height = (int)result.Height;

            while (height > 0)
            {
                position = bounds.Y + height;
                PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = TextRegions.CalculateNext(position);
                position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool textFound = position != 0f;

                position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                // The image search starts from the text search's result rather than from the
                // original position.
                position = ImageRegions.CalculateNext(position);
                position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool imageFound = position != 0f;

                found = textFound || imageFound;

                if (found)
                {
                    position -= bounds.Y;
                    result.Height = position - 1f;
                    passes++;
                    break;
                }

                height--;
            }

            // The search stops when no boundary was found down to zero, or after two passes.
            if (!found || passes >= 2)
            {
                return result.Height;
            }
        }
    }
    #endregion
}
