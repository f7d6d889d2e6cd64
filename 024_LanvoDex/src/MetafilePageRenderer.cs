/*
 * Decides how much of a PdfMetafile's height goes on the current page. AdjustBounds starts from
 * the base layout result. Unless the layout format allows splitting, it moves the cut through the
 * metafile's TextRegions (qxb) and ImageRegions (lhd), converting points to pixels at the
 * metafile's vertical resolution. It then turns hyperlinks above the cut into page annotations and
 * shifts the remaining links up by the placed height. MeasureHeight separately searches downward
 * for a cut reported by the qxd and lhe mappings.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafilePageRenderer : ShapeWidgetPageLayout
{
    public MetafilePageRenderer(PdfMetafile metafile) : base(metafile)
    {
    }

    public PdfMetafile GetMetafile()
    {
        return this.GetShapeWidget() as PdfMetafile;
    }

    private PenCache GetTextRegions()
    {
        return GetMetafile().TextRegions;
    }

    private BrushCache GetImageRegions()
    {
        return GetMetafile().ImageRegions;
    }

    /// <summary>
    /// Drops links already placed on this page from the metafile's collection, then moves each
    /// remaining link up by offset, so a link at Y 900 with offset 700 ends at Y 200.
    /// </summary>
    internal void AdjustHyperlinks(ArrayList links, float offset)
    {
        foreach (HyperlinkItem item in links)
        {
            this.GetMetafile().HtmlHyperlinksCollection.Remove(item);
        }
        // This clears the caller's list; the reassignment below only rebinds the local parameter,
        // so the caller never sees the clone.
        links.Clear();
        links = GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        // The collection is emptied and refilled from the clone so each link is re-added after its
        // bounds are shifted, keeping the original order.
        GetMetafile().HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem link in links)
        {
            RectangleF bounds = link.egp();
            float y = bounds.Y - offset;
            link.egq(new RectangleF(link.egp().X, y, link.egp().Width, link.egp().Height));
            GetMetafile().HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF AdjustBounds(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
    {
        RectangleF result;
        if (layoutParams == null)
        {
            throw new ArgumentNullException("layout");
        }
        result = base.AdjustBounds(page, currentBounds, shapeBounds, layoutParams);
        PdfMetafileLayoutFormat format = layoutParams.Format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split but images may not.
        bool splitTextLines = format != null ? format.SplitTextLines : true;
        bool splitImages = format != null ? format.SplitImages : false;
        if (GetTextRegions() != null && !splitTextLines)
        {
            // The bottom edge is converted to pixels at the metafile's vertical resolution for qxb
            // and back to points afterwards.
            float textBottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor textConvertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
            textBottom = textConvertor.ConvertToPixels(textBottom, PdfGraphicsUnit.Point);
            textBottom = GetTextRegions().qxb(textBottom);
            // When the base result is taller than the page's client area, the pixel position is
            // moved back 2 pixels and mapped through qxb again.
            if (result.Height > page.GetClientSize().Height)
            {
                textBottom -= 2;
                textBottom = GetTextRegions().qxb(textBottom);
            }
            textBottom = textConvertor.ConvertFromPixels(textBottom, PdfGraphicsUnit.Point);
            float textHeight = textBottom - shapeBounds.Y;
            result.Height = (page != null && page.GetClientSize().Height < textHeight) ? page.GetClientSize().Height : textHeight;
            // A block not at the top may still run past the client area: Y 100, text height 750
            // and client height 800 give overflow 50, so the height becomes 700 and is remapped.
            if (result.Y != 0)
            {
                float overflowBottom = result.Y + textHeight;
                if (overflowBottom > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = overflowBottom - clientHeight;
                    result.Height = textHeight - overflow;
                    textBottom = shapeBounds.Y + result.Height;
                    textBottom = textConvertor.ConvertToPixels(textBottom, PdfGraphicsUnit.Point);
                    textBottom = GetTextRegions().qxb(textBottom);
                    textBottom = textConvertor.ConvertFromPixels(textBottom, PdfGraphicsUnit.Point);
                    textHeight = textBottom - shapeBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < textHeight) ? page.GetClientSize().Height : textHeight;
                }
            }
        }
        if (GetImageRegions() != null && !splitImages)
        {
            float originalHeight = result.Height;
            float imageBottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor imageConvertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
            imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
            imageBottom = GetImageRegions().lhd(imageBottom);
            imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
            // If the mapped bottom differs from the unmapped bottom after rounding, it is floored
            // to a whole point.
            if (Math.Round(imageBottom) != Math.Round(shapeBounds.Y + result.Height))
            {
                imageBottom = (float)Math.Floor(imageBottom);
            }
            float imageHeight = imageBottom - shapeBounds.Y;
            if (imageHeight == 0 || GetTextRegions().qxb() == 0)
            {
                result.Height = originalHeight;
            }
            else
            {
                PdfPageBase currentPage = layoutParams.Page;
                // The image-based height is adopted only when the whole shape is taller than the
                // page.
                if (shapeBounds.Height > currentPage.Size.Height)
                {
                    result.Height = imageHeight;
                }
                // With unsplittable text, the image-adjusted bottom is passed through qxb again
                // and clamped to the client height.
                if (GetTextRegions() != null && !splitTextLines)
                {
                    imageBottom = shapeBounds.Y + result.Height;
                    imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
                    imageBottom = GetTextRegions().qxb(imageBottom);
                    imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
                    imageHeight = imageBottom - shapeBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight;
                }
                else
                {
                    result.Height = imageHeight;
                }
            }
        }
        // Links whose top lies above the cut become borderless URI annotations; those are then
        // removed and the rest shifted by the cut height.
        ArrayList placedLinks = new ArrayList();
        foreach (HyperlinkItem link in GetMetafile().HtmlHyperlinksCollection)
        {
            if (result.Height > link.egp().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.egp(), link.egq());
                annotation.Border.Width = 0;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }
        AdjustHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Scans candidate bottoms downward one point at a time; the first nonzero mapped position sets
    /// the height to that position minus shapeBounds.Y minus 1, and at most one more pass rescans
    /// from there. A pass that finds nothing ends the loop. For example, shapeBounds.Y 20 and a
    /// mapped position of 400 give 379.
    /// </summary>
    protected override float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        RectangleF result = bounds;
        int passes = 0;
        bool found = false;
        float position = 0;
        do
        {
            int height = (int)result.Height;
            while (height > 0)
            {
                position = shapeBounds.Y + height;
                PdfUnitConvertor converter = new PdfUnitConvertor(GetMetafile().VerticalResolution);
                position = converter.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = GetTextRegions().qxd(position);
                position = converter.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool hasText = position != 0;

                // The image mapping takes the text-mapped position, not the original candidate, so
                // hasImage reflects both steps.
                position = converter.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = this.GetImageRegions().lhe(position);
                position = converter.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool hasImage = position != 0;

                found = hasText || hasImage;
                if (found)
                {
                    position -= shapeBounds.Y;
                    result.Height = position - 1;
                    passes++;
                    break;
                }
                height--;
            }
        }
        while (found && passes < 2);
        return result.Height;
    }
}
