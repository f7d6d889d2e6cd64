/*
 * Lays out a PdfMetafile across PDF pages so that page breaks need not cut through text lines or
 * images, and turns the metafile's HTML hyperlinks into page annotations. LayoutPage starts from
 * the base layout height and, unless the layout format allows splitting, moves the break to a
 * position returned by the text or image region objects. These objects work in pixels, so values
 * are converted from points at the metafile's vertical resolution and back. Links above the chosen
 * height are annotated on the page, and ShiftHyperlinks shifts the remaining ones up by that
 * height. MeasureFittingHeight searches downward for a height at which either region object
 * reports a break.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

#region Class MetafileLayouter
internal class MetafileLayouter : ShapeWidgetLayout
{
    /// <summary>
    /// Passes the metafile to the base layout, which exposes it as ShapeWidget.
    /// </summary>
    public MetafileLayouter(PdfMetafile metafile) : base(metafile)
    {

    }

    #region Properties
    /// <summary>
    ///     <para> Gets the metafile. </para>
    /// </summary>
    public PdfMetafile Metafile
    {
        get
        {
            // The as cast yields null when ShapeWidget is not a PdfMetafile.
            return base.ShapeWidget as PdfMetafile;
        }
    }

    /// <summary>
    /// Shortcut to the metafile's text region data, which the text break calculations below query.
    /// </summary>
    private PenCache TextRegions
    {
        get
        {
            return this.Metafile.TextRegions;
        }
    }

    /// <summary>
    /// Shortcut to the metafile's image region data, which the image break calculations below
    /// query.
    /// </summary>
    private FontCacheEntry ImageRegions
    {
        get
        {
            return this.Metafile.ImageRegions;
        }
    }
    #endregion

    /// <summary>
    /// Removes the links already placed on the current page from the metafile's collection and
    /// moves every remaining link up by groupHeight, so its Y becomes relative to the content still
    /// to be laid out. For example, a link at Y 900 with groupHeight 650 ends at Y 250. The
    /// caller's list is emptied; the clone assigned afterwards replaces only the local reference.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList structures, float groupHeight)
    {
        foreach (HyperlinkRegion link in structures)
        {
            this.Metafile.HtmlHyperlinksCollection.Remove(link);
        }

        structures.Clear();
        // A copy is enumerated because the collection itself is cleared and refilled inside the
        // loop, and changing an ArrayList while enumerating it throws.
        structures = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkRegion structure in structures)
        {
            float height = structure.Bounds.Y - groupHeight;
            // RectangleF is a struct returned by value, so a new rectangle with only Y changed is
            // assigned instead of editing Bounds.Y.
            structure.Bounds = new RectangleF(structure.Bounds.X, height, structure.Bounds.Width, structure.Bounds.Height);
            this.Metafile.HtmlHyperlinksCollection.Add(structure);
        }
    }

    #region Internal functions
    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF bounds, RectangleF currentRenderBounds, PdfLayoutParams layoutParams)
    {
        // Null layout parameters are rejected before any layout work is done.
        if (layoutParams == null)
        {
            throw new ArgumentNullException();
        }

        // The code below changes only the Height of this base layout result.
        RectangleF size = base.layoutContent(page, bounds, currentRenderBounds, layoutParams);
        PdfMetafileLayoutFormat metaLayoutFormat = layoutParams.Format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may split (true) and images may not
        // (false), so by default only the image adjustment runs.
        bool blockSplit = true;
        if (metaLayoutFormat != null)
        {
            blockSplit = metaLayoutFormat.SplitTextLines;
        }
        bool imageSplit = false;
        if (metaLayoutFormat != null)
        {
            imageSplit = metaLayoutFormat.SplitImages;
        }
        if (this.TextRegions != null && !blockSplit)
        {
            float height = 0, textHeight = 0;
            // The bottom of the laid-out content in points, converted to pixels for the region
            // query.
            height = currentRenderBounds.Y + size.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            height = convertor.ConvertToPixels(height, PdfGraphicsUnit.Point);
            height = this.TextRegions.CalculateYForTextBreakUp(height);
            // When the content is taller than the page client area, a break is requested again
            // from a point 2 pixels higher than the first result.
            if (size.Height > page.GetClientSize().Height)
            {
                height -= 2f;
                height = this.TextRegions.CalculateYForTextBreakUp(height);
            }
            height = convertor.ConvertFromPixels(height, PdfGraphicsUnit.Point);
            // textHeight is the break position relative to the render origin; the result is capped
            // at the client height.
            textHeight = height - currentRenderBounds.Y;

            if (page != null && page.GetClientSize().Height < textHeight)
            {
                size.Height = page.GetClientSize().Height;
            }
            else
            {
                size.Height = textHeight;
            }

            // When the content does not start at the page top, its end is checked against the
            // client height. For example, size.Y 50, textHeight 680 and client height 700 give an
            // overflow of 30 and a height of 650. The text break is then recomputed from that
            // height and capped again.
            if (size.Y != 0)
            {
                float bottom = size.Y + textHeight;
                if (bottom > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = bottom - clientHeight;
                    size.Height = textHeight - overflow;
                    height = currentRenderBounds.Y + size.Height;
                    height = convertor.ConvertToPixels(height, PdfGraphicsUnit.Point);
                    height = this.TextRegions.CalculateYForTextBreakUp(height);
                    height = convertor.ConvertFromPixels(height, PdfGraphicsUnit.Point);
                    textHeight = height - currentRenderBounds.Y;

                    if (page != null && page.GetClientSize().Height < textHeight)
                    {
                        size.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        size.Height = textHeight;
                    }
                }
            }
        }
        //do the same for images
        if (this.ImageRegions != null && !imageSplit)
        {
            // The image break starts from the height left by the text step, and previousHeight
            // keeps that height so it can be restored.
            float height = 0, imageHeight = 0;
            float previousHeight = size.Height;
            height = currentRenderBounds.Y + size.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            height = convertor.ConvertToPixels(height, PdfGraphicsUnit.Point);
            height = this.ImageRegions.CalculateYForImageBreakUp(height);
            height = convertor.ConvertFromPixels(height, PdfGraphicsUnit.Point);
            // If the returned position rounds to a different whole number than the original
            // bottom, it is floored to a whole point; an unchanged bottom keeps its fraction.
            if (System.Math.Round(height) != System.Math.Round(currentRenderBounds.Y + size.Height))
            {
                height = (float)Math.Floor(height);
            }
            imageHeight = height - currentRenderBounds.Y;

            // The image break is applied only when it is nonzero and the text regions report a
            // nonzero break; otherwise the height from the text step is restored.
            if (imageHeight != 0 && this.TextRegions.CalculateYForTextBreakUp() != 0)
            {
                PdfPageBase currentPage = layoutParams.Page;
                // Only render bounds taller than the whole page take imageHeight here; otherwise
                // the text recalculation below starts from the earlier height.
                if (currentRenderBounds.Height > currentPage.Size.Height)
                {
                    size.Height = imageHeight;
                }

                // When text lines must not split, the break is moved again through the text
                // regions and capped at the client height.
                if (this.TextRegions != null && !blockSplit)
                {
                    height = currentRenderBounds.Y + size.Height;
                    height = convertor.ConvertToPixels(height, PdfGraphicsUnit.Point);
                    height = this.TextRegions.CalculateYForTextBreakUp(height);
                    height = convertor.ConvertFromPixels(height, PdfGraphicsUnit.Point);
                    imageHeight = height - currentRenderBounds.Y;

                    if (page != null && page.GetClientSize().Height < imageHeight)
                    {
                        size.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        size.Height = imageHeight;
                    }
                }
                else
                {
                    size.Height = imageHeight;
                }
            }
            else
            {
                size.Height = previousHeight;
            }
        }

        ArrayList links = new ArrayList();
        // Each link whose top lies above the final height becomes a borderless URI annotation on
        // this page at its unchanged bounds. The link is also collected so that ShiftHyperlinks
        // can remove it.
        foreach (HyperlinkRegion structure in this.Metafile.HtmlHyperlinksCollection)
        {
            float pageHeight = size.Height;
            if (pageHeight > structure.Bounds.Y)
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(structure.Bounds, structure.HyperLink);
                uriAnnotation.Border.Width = 0;
                page.AnnotationsWidget.Add(uriAnnotation);
                links.Add(structure);
            }
        }

        // This must run after the annotations are added, because it shifts the remaining links by
        // the height just used.
        this.ShiftHyperlinks(links, size.Height);
        return size;
    }

    /// <summary>
    /// Method for calculating page height for metafile with large image.
    /// </summary>
    /// <param name="currentRenderBounds">Rectangle bounds available for entire rendering</param>
    /// <param name="bounds">Current page bounds</param>
    /// <param name="currentPage">Current Page</param>
    protected override float MeasureFittingHeight(RectangleF currentRenderBounds, RectangleF bounds, PdfPageBase currentPage)
    {
        bool shouldConsiderChar = false, shouldConsiderImage = false;
        bool shouldConsider = false;
        RectangleF tempRect = currentRenderBounds;
        int more = 0;
        float pageHeight = 0;
        // The outer loop runs the downward search at most twice. It ends when a pass finds no
        // break, or after the second pass that finds one.
        while (true)
        {
            int sizeOfPage = (int)tempRect.Height;
            // Tries whole-point heights from the current height down to 1. Each candidate bottom,
            // bounds.Y plus the height, goes in pixels through the text regions, and that result
            // goes through the image regions.
            while (sizeOfPage > 0)
            {
                pageHeight = bounds.Y + sizeOfPage;
                PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
                pageHeight = convertor.ConvertToPixels(pageHeight, PdfGraphicsUnit.Point);
                pageHeight = this.TextRegions.CalculateBrokeregions(pageHeight);
                pageHeight = convertor.ConvertFromPixels(pageHeight, PdfGraphicsUnit.Point);
                // A nonzero result from either region object makes the candidate usable.
                shouldConsiderChar = (pageHeight != 0);
                pageHeight = convertor.ConvertToPixels(pageHeight, PdfGraphicsUnit.Point);
                pageHeight = this.ImageRegions.CalculateBrokeregions(pageHeight);
                pageHeight = convertor.ConvertFromPixels(pageHeight, PdfGraphicsUnit.Point);
                shouldConsiderImage = (pageHeight != 0);
                shouldConsider = shouldConsiderChar || shouldConsiderImage;
                if (shouldConsider)
                {
                    // The found position, made relative to bounds.Y and reduced by 1 point,
                    // becomes the start of the next pass. For example, bounds.Y 10 and a result of
                    // 95 give 84.
                    pageHeight -= bounds.Y;
                    tempRect.Height = pageHeight - 1f;
                    more++;
                    break;
                }
                sizeOfPage--;
            }
            // If no candidate gave a nonzero result, the height from the previous pass is
            // returned, or the original height if there was no earlier pass.
            if (!shouldConsider || more >= 2)
            {
                return tempRect.Height;
            }
        }
    }
    #endregion
}
#endregion
