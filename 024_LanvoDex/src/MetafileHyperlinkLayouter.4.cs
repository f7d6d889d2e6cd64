/*
 * Lays out a PdfMetafile across pages and turns its hyperlink regions into URI annotations.
 * ResolveRegion starts from the base layouter's region and, unless the layout format allows
 * splitting, moves the cut to a boundary reported by the metafile's text regions and image
 * regions. Those lookups work in pixels, so positions are converted from points at the metafile's
 * vertical resolution and back. Links above the final height get annotations on the current page,
 * and ShiftHyperlinks then moves the remaining links up by that height. GetRequiredHeight scans
 * down from the current height for a position the text or image regions report, adjusting at most
 * twice.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileHyperlinkLayouter : ShapeWidgetLayouter
{
    public MetafileHyperlinkLayouter(PdfMetafile metafile)
        : base(metafile)
    {
    }

    /// <summary>
    /// Uses an as cast, so it yields null if base.ShapeWidget is not a PdfMetafile.
    /// </summary>
    public PdfMetafile Metafile
    {
        get
        {
            return base.ShapeWidget as PdfMetafile;
        }
    }

    private StateStackHandle TextRegions
    {
        get
        {
            return this.Metafile.TextRegions;
        }
    }

    private ImageRegionCollection ImageRegions
    {
        get
        {
            return this.Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Removes the links already placed from the metafile's collection, then rebuilds it from a
    /// copy of what remains with each link's Y reduced by offset; e.g. a link at Y 900 with offset
    /// 700 ends at Y 200. The caller's list is cleared before the parameter is reassigned to the
    /// copy.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList links, float offset)
    {
        foreach (HyperlinkRegion link in links)
        {
            this.Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();
        // The copy lets the loop below iterate while the collection itself is cleared and
        // refilled.
        links = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkRegion link in links)
        {
            RectangleF linkBounds = link.gmc();
            float top = linkBounds.Y - offset;
            // Only Y changes; X, width and height come from the link's current rectangle.
            link.gmd(new RectangleF(link.gmc().X, top, link.gmc().Width, link.gmc().Height));
            this.Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF ResolveRegion(PdfPageBase page, RectangleF currentBounds, RectangleF bounds, PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("毾毿氀氃漆漅瀆瀈濊濌瀎瀐氒气氖氘漚漜瀞瀠瀢", 31803));
        RectangleF result = base.ResolveRegion(page, currentBounds, bounds, param);
        PdfTextLayout layout = param.Format;
        PdfMetafileLayoutFormat format = layout as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split but images may not, so only
        // the image adjustment below runs.
        bool splitTextLines = format != null ? format.SplitTextLines : true;
        bool splitImages = format != null && format.SplitImages;
        if (this.TextRegions != null && !splitTextLines)
        {
            // Bottom of the proposed region in points, converted to pixels so TextRegions.ypz can
            // move it, then converted back to points.
            float position = bounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
            position = this.TextRegions.ypz(position);
            // When the region is taller than the page's client area, the position is moved up 2
            // pixels and resolved again.
            if (result.Height > page.GetClientSize().Height)
            {
                position -= 2f;
                position = this.TextRegions.ypz(position);
            }
            position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
            float height = position - bounds.Y;
            // The height is capped at the client height: bounds.Y 100 and an adjusted position 900
            // give 800, cut to 742 if the client area is 742 tall.
            result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
            // For a region not starting at Y 0, a bottom past the client area is pulled back by
            // the overflow and snapped again; e.g. Y 300 with height 600 against a 742 client
            // height overflows by 158, leaving 442 before snapping.
            if (result.Y != 0f)
            {
                float bottom = result.Y + height;
                if (bottom > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = bottom - clientHeight;
                    result.Height = height - overflow;
                    position = bounds.Y + result.Height;
                    position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                    position = this.TextRegions.ypz(position);
                    position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                    height = position - bounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }
        // Snaps the bottom to a position from ImageRegions.rjz in the same pixel space; if
        // rounding shows it moved, it is floored to a whole point.
        if (this.ImageRegions != null && !splitImages)
        {
            float previousHeight = result.Height;
            float imageBottom = bounds.Y + result.Height;
            PdfUnitConvertor imageConvertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
            imageBottom = this.ImageRegions.rjz(imageBottom);
            imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
            if (Math.Round(imageBottom) != Math.Round(bounds.Y + result.Height))
            {
                imageBottom = (float)Math.Floor(imageBottom);
            }
            float imageHeight = imageBottom - bounds.Y;
            // A zero image height or a zero from TextRegions.ypz() restores the height from before
            // this block.
            if (imageHeight == 0f || this.TextRegions.ypz() == 0)
            {
                result.Height = previousHeight;
            }
            else
            {
                PdfPageBase layoutPage = param.Page;
                // Only bounds taller than the page take the image-snapped height before the text
                // snap that follows.
                if (bounds.Height > layoutPage.Size.Height)
                {
                    result.Height = imageHeight;
                }
                // When text may not be split, the bottom is snapped to a text boundary after the
                // image adjustment, and the result is capped at the client height.
                if (this.TextRegions != null && !splitTextLines)
                {
                    imageBottom = bounds.Y + result.Height;
                    imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
                    imageBottom = this.TextRegions.ypz(imageBottom);
                    imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
                    imageHeight = imageBottom - bounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight;
                }
                else
                {
                    result.Height = imageHeight;
                }
            }
        }
        // Each link whose top lies above the final height gets a borderless PdfUriAnnotation built
        // from link.gmc() and link.gmd().
        ArrayList placedLinks = new ArrayList();
        foreach (HyperlinkRegion link in this.Metafile.HtmlHyperlinksCollection)
        {
            float limit = result.Height;
            if (limit > link.gmc().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.gmc(), link.gmd());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }
        // Placed links are removed and the rest shifted up by the consumed height, so their Y is
        // measured from where this page's portion ends.
        this.ShiftHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Walks offsets down from the current height one point at a time; rka receives the position
    /// already produced by yqb. The first nonzero result, minus bounds.Y and 1, becomes the new
    /// height and the scan restarts from it. If nothing is found, or the height is below 1, the
    /// height is returned unchanged.
    /// </summary>
    protected override float GetRequiredHeight(RectangleF currentBounds, RectangleF bounds, PdfPageBase page)
    {
        RectangleF result = currentBounds;
        int attempts = 0;
        bool found = false;
        float position = 0f;
        do
        {
            found = false;
            int offset = (int)result.Height;
            while (offset > 0)
            {
                position = bounds.Y + offset;
                PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
                position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = this.TextRegions.yqb(position);
                position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool inText = position != 0f;
                position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = this.ImageRegions.rka(position);
                position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool inImage = position != 0f;
                found = inText || inImage;
                if (found)
                {
                    position -= bounds.Y;
                    // E.g. bounds.Y 50 and a found position 450 give height 399, and the next pass
                    // scans down from offset 399.
                    result.Height = position - 1f;
                    attempts++;
                    break;
                }
                offset--;
            }
        }
        while (found && attempts < 2);
        return result.Height;
    }
}
