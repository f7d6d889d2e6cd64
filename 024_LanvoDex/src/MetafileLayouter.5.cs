/*
 * Works out how much of a metafile shape goes on the current page, and may move the cut so that it
 * lands on a position returned by a text-region or image-region lookup. Each lookup converts a
 * point position to pixels at the metafile's vertical resolution, queries the region object and
 * converts the result back to points. Hyperlinks above the final cut become annotations on the
 * page. The remaining links are shifted up by the cut height in the metafile's shared hyperlink
 * collection.
 */
using System;
using LanvoDex.Graphics;
using System.Collections;
using LanvoDex;
using LanvoDex.Annotations;
using System.Drawing;

internal class MetafileLayouter : ShapeWidgetLayouter
{
    public MetafileLayouter(PdfMetafile metafile)
     : base(metafile)
    {
    }
    public PdfMetafile Metafile
    {
        // Cast with as, so this is null when the widget given to the constructor is not a
        // PdfMetafile.
        get { return base.Widget as PdfMetafile; }
    }
    private PenResource TextRegions
    {
        get { return Metafile.TextRegions; }
    }
    private BrushResource ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }
    /// <summary>
    /// Removes the links that LayoutPage just placed, then moves every remaining link up by offset;
    /// a link with top 700 and offset 500 ends at top 200, with X, width and height unchanged.
    /// </summary>
    internal void OffsetHyperlinks(ArrayList hyperlinks, float offset)
    {
        foreach (HtmlHyperlink link in hyperlinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        // The caller's list is emptied here, and the parameter is then pointed at a copy of the
        // links that remain.
        hyperlinks.Clear();
        hyperlinks = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        // Iterating the copy lets the collection be cleared and refilled with the moved links in
        // their old order.
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink link in hyperlinks)
        {
            RectangleF linkBounds = link.gzj();
            float top = linkBounds.Y - offset;
            link.gzk(new RectangleF(link.gzj().X, top, link.gzj().Width, link.gzj().Height));
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }
    /// <summary>
    /// A null layoutParams throws ArgumentNullException with an empty parameter name.
    /// </summary>
    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
    {
        if (layoutParams != null)
        {
            RectangleF bounds = base.ComputeBounds(page, currentBounds, shapeBounds, layoutParams);
            PdfTextLayout format = layoutParams.Format;
            PdfMetafileLayoutFormat metafileFormat = format as PdfMetafileLayoutFormat;
            // Without a PdfMetafileLayoutFormat, text lines count as splittable and images do not,
            // so by default only the image adjustment runs.
            bool splitTextLines = true;
            if (metafileFormat != null)
                splitTextLines = metafileFormat.SplitTextLines;
            bool splitImages = false;
            if (metafileFormat != null)
                splitImages = metafileFormat.SplitImages;
            if (TextRegions != null)
            {
                if (!splitTextLines)
                {
                    // The cut is measured from the shape top: shapeBounds.Y plus the proposed
                    // height, in points.
                    float position = (shapeBounds.Y + bounds.Height);
                    PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                    position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                    position = TextRegions.ablh(position);
                    // When the proposed height exceeds the page's client height, the pixel
                    // position is moved back 2 pixels and looked up again.
                    if (bounds.Height > page.GetClientSize().Height)
                    {
                        position -= 2;
                        position = TextRegions.ablh(position);
                    }
                    position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                    float height = position - shapeBounds.Y;

                    // Caps the height at the client height, so a result of 900 on an 842 client
                    // area becomes 842.
                    bounds.Height = (((page != null) && (page.GetClientSize().Height < height)) ? page.GetClientSize().Height : height);

                    // A part not starting at Y 0 can still run past the bottom. With Y 100, height
                    // 800 and client height 842, the bottom is 900 and the overflow is 58, so the
                    // height becomes 742 before the position is realigned.
                    if (bounds.Y != 0)
                    {
                        float bottom = bounds.Y + height;
                        if (bottom > page.GetClientSize().Height)
                        {
                            float clientHeight = page.GetClientSize().Height;
                            float overflow = bottom - clientHeight;
                            bounds.Height = height - overflow;

                            position = (shapeBounds.Y + bounds.Height);
                            position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                            position = TextRegions.ablh(position);
                            position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                            height = position - shapeBounds.Y;

                            bounds.Height = (((page != null) && (page.GetClientSize().Height < height)) ? page.GetClientSize().Height : height);

                        }
                    }
                }
            }
            if (ImageRegions != null)
            {
                if (!splitImages)
                {
                    float originalHeight = bounds.Height;
                    float imagePosition = (shapeBounds.Y + bounds.Height);
                    PdfUnitConvertor imageConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                    imagePosition = imageConvertor.ConvertToPixels(imagePosition, PdfGraphicsUnit.Point);
                    imagePosition = ImageRegions.sxg(imagePosition);
                    imagePosition = imageConvertor.ConvertFromPixels(imagePosition, PdfGraphicsUnit.Point);
                    float imageHeight;
                    // A looked-up position that rounds to the same whole number as the current cut
                    // is kept; any other is floored. With a cut at 400.2, a result of 399.7 stays
                    // and 350.6 becomes 350.
                    if (Math.Round(imagePosition) == Math.Round(shapeBounds.Y + bounds.Height))
                        imageHeight = imagePosition - shapeBounds.Y;
                    else
                    {
                        imagePosition = (float)Math.Floor(imagePosition);
                        imageHeight = imagePosition - shapeBounds.Y;
                    }

                    // A zero image height, or a zero from TextRegions.ablh(), restores the height
                    // left by the text step.
                    if (imageHeight == 0 || TextRegions.ablh() == 0)
                    {
                        bounds.Height = originalHeight;
                    }
                    else
                    {
                        PdfPageBase currentPage = layoutParams.Page;
                        // The image height replaces the current height here only when the whole
                        // shape is taller than the page.
                        if (shapeBounds.Height > currentPage.Size.Height)
                            bounds.Height = imageHeight;
                        // When text lines may not split, the image-based cut is realigned through
                        // the text lookup and capped at the client height.
                        if (TextRegions != null && !splitTextLines)
                        {
                            imagePosition = (shapeBounds.Y + bounds.Height);
                            imagePosition = imageConvertor.ConvertToPixels(imagePosition, PdfGraphicsUnit.Point);
                            imagePosition = TextRegions.ablh(imagePosition);
                            imagePosition = imageConvertor.ConvertFromPixels(imagePosition, PdfGraphicsUnit.Point);
                            imageHeight = imagePosition - shapeBounds.Y;

                            bounds.Height = (((page != null) && (page.GetClientSize().Height < imageHeight)) ? page.GetClientSize().Height : imageHeight);
                        }
                        else
                            bounds.Height = imageHeight;
                    }
                }
            }

            // A link is placed when its top, relative to the shape, lies above the cut; each one
            // gets a URI annotation with border width 0.
            ArrayList addedLinks = new ArrayList();
            foreach (HtmlHyperlink link in Metafile.HtmlHyperlinksCollection)
            {
                float boundsHeight = bounds.Height;
                if (boundsHeight > link.gzj().Y)
                {
                    PdfUriAnnotation annotation = new PdfUriAnnotation(link.gzj(), link.gzk());
                    annotation.Border.Width = 0;
                    page.AnnotationsWidget.Add(annotation);
                    addedLinks.Add(link);
                }
            }

            OffsetHyperlinks(addedLinks, bounds.Height);
            return bounds;
        }
        else
            throw new ArgumentNullException("");
    }
    /// <summary>
    /// Steps offsets down from the whole part of result.Height to 1. At each offset, shapeBounds.Y
    /// plus the offset goes in pixels through TextRegions.ablj, and that result then goes through
    /// ImageRegions.sxh. The loop stops at the first nonzero answer.
    /// </summary>
    protected override float MeasureLayoutHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        RectangleF result = bounds;
        int passes = 0;
        bool found = false;
        float position = 0;
        do
        {
            int offset = (int)result.Height;
            while (offset > 0)
            {
                position = shapeBounds.Y + offset;
                PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = TextRegions.ablj(position);
                position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                // hasText reflects only the text probe; the image probe receives the text probe's
                // result, not the original position.
                bool hasText = (position != 0) ? true : false;

                position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = ImageRegions.sxh(position);
                position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);

                bool hasImage = (position != 0) ? true : false;
                found = hasText || hasImage;
                if (found)
                {
                    // The new height is the found position relative to the shape top, minus 1, and
                    // the outer loop probes once more with it.
                    position -= shapeBounds.Y;
                    result.Height = position - 1;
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
