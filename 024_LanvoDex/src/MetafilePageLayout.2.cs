/*
 * Lays out a metafile shape across pages, trimming each page's slice so its bottom edge is snapped
 * through TextRegions and ImageRegions, unless the layout format allows splitting. Snapping
 * happens in pixels at the metafile's vertical resolution, so every adjustment converts points to
 * pixels and back. After the height is fixed, hyperlinks above the cut become URI annotations on
 * the page. The remaining links are moved up by the used height so the next page measures them
 * from its own top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;

internal class MetafilePageLayout : PdfShapeLayout
{
    public MetafilePageLayout(PdfMetafile metafile) : base(metafile)
    {
    }

    public PdfMetafile CurrentMetafile
    {
        get { return ShapeWidget as PdfMetafile; }
    }

    private CanvasProxy TextRegions
    {
        get { return CurrentMetafile.TextRegions; }
    }

    private ClipTracker ImageRegions
    {
        get { return CurrentMetafile.ImageRegions; }
    }

    /// <summary>
    /// Removes the placed links and clears the caller's list. The remaining links are rebuilt from
    /// a clone, because the collection is cleared before they are re-added. Each link's Y drops by
    /// offset; for example, Y 700 with offset 600 becomes 100.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList links, float offset)
    {
        foreach (HyperlinkItem link in links)
        {
            CurrentMetafile.HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();
        links = CurrentMetafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        CurrentMetafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem link in links)
        {
            RectangleF rect = link.eji();
            float y = rect.Y - offset;
            link.ejj(new RectangleF(link.eji().X, y, link.eji().Width, link.eji().Height));
            CurrentMetafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
        {
            throw new ArgumentNullException("layoutParam");
        }
        RectangleF result = base.__n5feceb66ffc86f38d952786c(page, currentBounds, shapeBounds, layoutParams);
        PdfTextLayout textLayout = layoutParams.Format;
        PdfMetafileLayoutFormat metafileFormat = textLayout as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may split, so the text block is skipped,
        // but images may not, so the image block runs.
        bool splitTextLines = metafileFormat != null ? metafileFormat.SplitTextLines : true;
        bool splitImages = metafileFormat != null ? metafileFormat.SplitImages : false;

        if (TextRegions != null && !splitTextLines)
        {
            // The slice bottom in points is moved to pixels, snapped by spb, and converted back.
            float bottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor unitConvertor = new PdfUnitConvertor(CurrentMetafile.VerticalResolution);
            bottom = unitConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            bottom = TextRegions.spb(bottom);
            // When the slice is taller than the page's client area, the snap is redone from 2
            // pixels higher.
            if (result.Height > page.GetClientSize().Height)
            {
                bottom -= 2f;
                bottom = TextRegions.spb(bottom);
            }
            bottom = unitConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            float height = bottom - shapeBounds.Y;
            result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
            // For a slice that does not start at the top, any part past the client height is cut
            // and the bottom is snapped again. Example: Y 100, height 800 and client height 842
            // give a bottom of 900 and an overflow of 58, so the height becomes 742 before
            // snapping.
            if (result.Y != 0f)
            {
                float pageBottom = result.Y + height;
                if (pageBottom > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = pageBottom - clientHeight;
                    result.Height = height - overflow;
                    bottom = shapeBounds.Y + result.Height;
                    bottom = unitConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = TextRegions.spb(bottom);
                    bottom = unitConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    height = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            float originalHeight = result.Height;
            float bottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor unitConvertor = new PdfUnitConvertor(CurrentMetafile.VerticalResolution);
            bottom = unitConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            bottom = ImageRegions.mtc(bottom);
            bottom = unitConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            // Flooring applies only when snapping moved the bottom by enough to change its rounded
            // value.
            if (Math.Round(bottom) != Math.Round(shapeBounds.Y + result.Height))
            {
                bottom = (float)Math.Floor(bottom);
            }
            float imageHeight = bottom - shapeBounds.Y;
            // A zero image height, or spb() returning 0, restores the height from before this
            // block.
            if (imageHeight == 0f || TextRegions.spb() == 0)
            {
                result.Height = originalHeight;
            }
            else
            {
                PdfPageBase layoutPage = layoutParams.Page;
                // The image-snapped height replaces the current one only for shapes taller than
                // the page.
                if (shapeBounds.Height > layoutPage.Size.Height)
                {
                    result.Height = imageHeight;
                }
                // When text lines may not split, the result is snapped again to text so the image
                // cut cannot end inside a line.
                if (TextRegions != null && !splitTextLines)
                {
                    bottom = shapeBounds.Y + result.Height;
                    bottom = unitConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = TextRegions.spb(bottom);
                    bottom = unitConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    imageHeight = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < imageHeight ? page.GetClientSize().Height : imageHeight;
                }
                else
                {
                    result.Height = imageHeight;
                }
            }
        }

        // A link counts as placed when its top lies within the used height; it gets a borderless
        // URI annotation here and is then dropped from the collection.
        ArrayList placedLinks = new ArrayList();
        foreach (HyperlinkItem link in CurrentMetafile.HtmlHyperlinksCollection)
        {
            if (result.Height > link.eji().Y)
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(link.eji(), link.ejj());
                uriAnnotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(uriAnnotation);
                placedLinks.Add(link);
            }
        }
        ShiftHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Makes up to two passes. Each pass walks offset down from the current height in whole-point
    /// steps and sends shapeBounds.Y + offset through spd and then mtd. At the first nonzero
    /// result, the height becomes that position minus shapeBounds.Y minus 1, and the next pass
    /// starts from there. A pass with no hit stops the search, and the last height is returned.
    /// </summary>
    protected override float CalculateHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page)
    {
        RectangleF bounds = currentBounds;
        int passes = 0;
        bool found = false;
        float y = 0f;
        do
        {
            // The cast truncates, so a height of 300.7 starts the scan at 300.
            int offset = (int)bounds.Height;
            while (offset > 0)
            {
                y = shapeBounds.Y + offset;
                PdfUnitConvertor unitConvertor = new PdfUnitConvertor(CurrentMetafile.VerticalResolution);
                y = unitConvertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = TextRegions.spd(y);
                y = unitConvertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                // mtd receives spd's output, not the original position, so the image check works
                // on the text-adjusted value.
                bool textFound = y != 0f;
                y = unitConvertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = ImageRegions.mtd(y);
                y = unitConvertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool imageFound = y != 0f;
                found = textFound || imageFound;
                if (found)
                {
                    y -= shapeBounds.Y;
                    // Example: shapeBounds.Y 50 and a snapped position of 320 give a height of
                    // 269.
                    bounds.Height = y - 1f;
                    passes++;
                    break;
                }
                offset--;
            }
            if (!found)
            {
                break;
            }
        }
        while (passes < 2);
        return bounds.Height;
    }
}
