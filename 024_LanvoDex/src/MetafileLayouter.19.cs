/*
 * Lays a metafile widget out over pages by shrinking the height the base layout computes, so that
 * a page cut does not pass through a text line or an image unless splitting is allowed. Y
 * positions are converted to pixels at the metafile's vertical resolution before the text and
 * image region collections crop them, and then converted back to points. After the height is
 * fixed, hyperlink regions inside the placed part become URI annotations on the page. The
 * remaining regions are shifted up by that height for the next part. GetHeightOffset searches
 * downward for a cut position.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Annotations;

internal class MetafileLayouter : ShapeWidgetLayout
{
    public MetafileLayouter(PdfMetafile metafile) : base(metafile)
    {
    }
    /// <summary>
    /// Returns null when the widget is not a PdfMetafile.
    /// </summary>
    public PdfMetafile Metafile
    {
        get { return GetWidget() as PdfMetafile; }
    }
    private ObjectCache TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private ImageRegionCollection ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }
    /// <summary>
    /// Changes the Y coordinate of the areas corresponding to HTML hyperlinks.
    /// </summary>
    /// <param name="htmlHyperlinksCollection">Array list storing only hyperlink areas.</param>
    /// <param name="shiftY">Value for shifting hyperlink areas.</param>
    internal void RepositionHyperlinks(ArrayList htmlHyperlinksCollection, float shiftY)
    {
        // The loop body runs once, because it always ends with break.
        while (true)
        {
            foreach (HyperlinkRegion link in htmlHyperlinksCollection)
                Metafile.HtmlHyperlinksCollection.Remove(link);
            // Clearing the argument empties the caller's list; the parameter is then reused to
            // hold the leftover links.
            htmlHyperlinksCollection.Clear();
            // ArrayList.Clone is shallow, so the same HyperlinkRegion objects get new rectangles
            // and are re-added.
            htmlHyperlinksCollection = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
            Metafile.HtmlHyperlinksCollection.Clear();
            foreach (HyperlinkRegion link in htmlHyperlinksCollection)
            {
                // Example: a link at Y 700 with shiftY 500 moves to 200, measured from the top of
                // the next part.
                float linkY = link.Rect.Y - shiftY;
                link.Rect = new RectangleF(link.Rect.X, linkY, link.Rect.Width, link.Rect.Height);
                Metafile.HtmlHyperlinksCollection.Add(link);
            }
            break;
        }
    }

    protected override RectangleF ComputeBounds(PdfPageBase page, RectangleF layoutBounds,
        RectangleF currentClipBounds, PdfLayoutParams layoutParams)
    {
        // The null check must come first, because Format is read from layoutParams below.
        if (layoutParams == null)
            throw new ArgumentNullException("");

        RectangleF prBounds = base.ComputeBounds(page, layoutBounds, currentClipBounds, layoutParams);

        PdfTextLayout layout = layoutParams.Format as PdfTextLayout;
        PdfMetafileLayoutFormat format = layout as PdfMetafileLayoutFormat;
        // With no metafile format, text lines may split and images may not.
        bool splitTextLines = (format == null) || format.SplitTextLines;
        bool splitImages = (format != null) && format.SplitImages;

        if (TextRegions != null && !splitTextLines)
        {
            // If layout format for splitting is 'none', crops the text 
            // so it does not exceed the height of the destination rectangle.
            float lineClipY = currentClipBounds.Y + prBounds.Height;

            // The converter uses the metafile's vertical resolution, so point and pixel values
            // match the region collections' coordinates.
            PdfUnitConvertor unitMgr = new PdfUnitConvertor(Metafile.VerticalResolution);
            lineClipY = unitMgr.ConvertToPixels(lineClipY, PdfGraphicsUnit.Point);

            lineClipY = TextRegions.CropYBottom(lineClipY);
            // When the base height exceeds the page client height, the bottom moves up 2 pixels
            // and is cropped again, landing above the line found the first time.
            if (prBounds.Height > page.GetClientSize().Height)
            {
                lineClipY -= 2;
                lineClipY = TextRegions.CropYBottom(lineClipY);
            }
            lineClipY = unitMgr.ConvertFromPixels(lineClipY, PdfGraphicsUnit.Point);

            float reverse = lineClipY - currentClipBounds.Y;
            // The cropped height is capped at the page client height.
            if (page != null && (page.GetClientSize().Height < reverse))
                prBounds.Height = page.GetClientSize().Height;
            else
                prBounds.Height = reverse;

            // For a part that does not start at the top, a bottom past the page is pulled back and
            // cropped again. Example: Y 100, height 750, client 800 gives an overflow of 50 and a
            // trial height of 700.
            if (prBounds.Y != 0)
            {
                float nextBottomY = prBounds.Y + reverse;
                if (nextBottomY > page.GetClientSize().Height)
                {
                    float need = nextBottomY - page.GetClientSize().Height;
                    prBounds.Height = reverse - need;
                    lineClipY = currentClipBounds.Y + prBounds.Height;
                    lineClipY = unitMgr.ConvertToPixels(lineClipY, PdfGraphicsUnit.Point);
                    lineClipY = TextRegions.CropYBottom(lineClipY);
                    lineClipY = unitMgr.ConvertFromPixels(lineClipY, PdfGraphicsUnit.Point);
                    reverse = lineClipY - currentClipBounds.Y;
                    if (page != null && (page.GetClientSize().Height < reverse))
                        prBounds.Height = page.GetClientSize().Height;
                    else
                        prBounds.Height = reverse;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            // The height before image cropping is saved so it can be restored when image cropping
            // gives nothing usable.
            float resultHeight = prBounds.Height;

            float imageClipY = currentClipBounds.Y + prBounds.Height;
            PdfUnitConvertor unitMgr = new PdfUnitConvertor(Metafile.VerticalResolution);
            imageClipY = unitMgr.ConvertToPixels(imageClipY, PdfGraphicsUnit.Point);
            imageClipY = ImageRegions.CropAtBottom(imageClipY);
            imageClipY = unitMgr.ConvertFromPixels(imageClipY, PdfGraphicsUnit.Point);

            // If cropping moved the bottom, it is floored to a whole point so it does not round
            // back down into the image.
            if (Math.Round(imageClipY) != Math.Round(currentClipBounds.Y + prBounds.Height))
                imageClipY = (float)Math.Floor(imageClipY);
            float imageHeight = imageClipY - currentClipBounds.Y;

            // TextRegions is dereferenced here, before the null test further down.
            if (imageHeight == 0 || TextRegions.GetCount() == 0)
            {
                prBounds.Height = resultHeight;
            }
            else
            {
                if (currentClipBounds.Height > layoutParams.Page.Size.Height)
                    prBounds.Height = imageHeight;

                // When text cannot be split, the text crop is recomputed from the current height
                // instead of using the image height.
                if (TextRegions == null || splitTextLines)
                {
                    prBounds.Height = imageHeight;
                }
                else
                {
                    imageClipY = currentClipBounds.Y + prBounds.Height;
                    imageClipY = unitMgr.ConvertToPixels(imageClipY, PdfGraphicsUnit.Point);
                    imageClipY = TextRegions.CropYBottom(imageClipY);
                    imageClipY = unitMgr.ConvertFromPixels(imageClipY, PdfGraphicsUnit.Point);
                    float nextY = imageClipY - currentClipBounds.Y;
                    if (page != null && (page.GetClientSize().Height < nextY))
                        prBounds.Height = page.GetClientSize().Height;
                    else
                        prBounds.Height = nextY;
                }
            }
        }

        ArrayList arrHyperlinks = new ArrayList();

        foreach (HyperlinkRegion link in Metafile.HtmlHyperlinksCollection)
        {
            // Only links whose top lies above the placed height are annotated, with a zero-width
            // border, and collected.
            if (prBounds.Height > link.Rect.Y)
            {
                PdfUriAnnotation lunch =
                    new PdfUriAnnotation(link.Rect, link.Link);
                lunch.Border.Width = 0;
                page.AnnotationsWidget.Add(lunch);

                arrHyperlinks.Add(link);
            }
        }
        // Collected links are removed and the rest are shifted by the placed height.
        RepositionHyperlinks(arrHyperlinks, prBounds.Height);
        return prBounds;
    }

    /// <summary>
    /// Tries candidate heights from the truncated clip height down, one point at a time. The first
    /// nonzero crop sets the height just above that position. The outer loop runs at most two
    /// passes, the second starting from the new height. With no crop found, the clip height is
    /// returned unchanged.
    /// </summary>
    protected override float GetHeightOffset(RectangleF clipBounds, RectangleF currentClipBounds, PdfPageBase page)
    {
        RectangleF resultBounds = clipBounds;
        int steeps = 0;
        bool isCropYUpdated = false;
        float cropY1 = 0;
        while (true)
        {
            int clipHeight = (int)resultBounds.Height;
            while (clipHeight > 0)
            {
                cropY1 = currentClipBounds.Y + clipHeight;
                PdfUnitConvertor resolutionConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                cropY1 = resolutionConvertor.ConvertToPixels(cropY1, PdfGraphicsUnit.Point);
                cropY1 = TextRegions.CropYTop(cropY1);
                cropY1 = resolutionConvertor.ConvertFromPixels(cropY1, PdfGraphicsUnit.Point);

                bool isCropY1Updated = (cropY1 != 0);
                // The text-cropped value, not the raw candidate, is passed to the image query.
                cropY1 = resolutionConvertor.ConvertToPixels(cropY1, PdfGraphicsUnit.Point);
                cropY1 = ImageRegions.QueryImagesY_Intersect(cropY1);
                cropY1 = resolutionConvertor.ConvertFromPixels(cropY1, PdfGraphicsUnit.Point);
                bool isCropY2Updated = (cropY1 != 0);

                isCropYUpdated = isCropY1Updated || isCropY2Updated;
                if (isCropYUpdated)
                {
                    cropY1 -= currentClipBounds.Y;
                    // Subtracting 1 leaves the bottom one point above the crop position, relative
                    // to the clip top.
                    resultBounds.Height = cropY1 - 1;
                    steeps++;
                    break;
                }
                clipHeight--;
            }
            if (!isCropYUpdated || steeps >= 2)
                break;
        }
        return resultBounds.Height;
    }
}
