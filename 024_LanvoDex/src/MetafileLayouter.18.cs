/*
 * Picks where a metafile spread over several pages is cut, so the cut avoids text lines or images
 * unless the layout format allows splitting them, and it adds link annotations for each slice.
 * NormalizeBounds converts the cut from points to pixels at the metafile's vertical resolution,
 * asks the text and image region objects for an adjusted bottom, and converts it back. Links above
 * the cut become annotations, and OffsetHyperlinks then shifts the remaining links up for the next
 * slice. MeasureHeight searches downward for a bottom reported by those region objects.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : PageLayout
{
    public MetafileLayouter(PdfMetafile metafile) : base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        get { return ShapeWidget as PdfMetafile; }
    }

    private PenObject TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private BrushObject ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    /// <summary>
    /// Placed links are removed so later pages do not annotate them again. The collection is cloned
    /// before it is cleared because re-adding while iterating it would throw. For example, a link
    /// at Y 820 with offset 750 moves to 70.
    /// </summary>
    internal void OffsetHyperlinks(ArrayList placedLinks, float offset)
    {
        foreach (HtmlHyperlink link in placedLinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        placedLinks.Clear();
        ArrayList remaining = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink link in remaining)
        {
            RectangleF bounds = link.god();
            float top = bounds.Y - offset;
            link.goe(new RectangleF(bounds.X, top, bounds.Width, bounds.Height));
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF NormalizeBounds(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (param == null)
        {
            // param is later dereferenced for Format and Page, so null is rejected here.
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }

        RectangleF result = base.NormalizeBounds(page, currentBounds, shapeBounds, param);
        PdfMetafileLayoutFormat format = param.Format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split but images may not.
        bool splitTextLines = format == null ? true : format.SplitTextLines;
        bool splitImages = format == null ? false : format.SplitImages;

        if (TextRegions != null && !splitTextLines)
        {
            float bottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            // yqq works in pixels, hence the conversions on both sides of each call.
            bottom = TextRegions.yqq(bottom);
            // When the slice is taller than the client area, the bottom moves up 2 pixels and is
            // queried again from there.
            if (result.Height > page.GetClientSize().Height)
            {
                bottom -= 2f;
                bottom = TextRegions.yqq(bottom);
            }
            bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            float height = bottom - shapeBounds.Y;
            result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;

            // A slice that does not start at the top can still overrun: with client height 700, Y
            // 100 and height 650, the end is 750 and the overflow is 50, so the height becomes 600
            // before being snapped again.
            if (result.Y != 0f)
            {
                float end = result.Y + height;
                if (end > page.GetClientSize().Height)
                {
                    float overflow = end - page.GetClientSize().Height;
                    result.Height = height - overflow;
                    bottom = shapeBounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = TextRegions.yqq(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    height = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            float previousHeight = result.Height;
            float bottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            bottom = ImageRegions.rlh(bottom);
            bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            // The bottom is floored only when the image query moved the cut, and rounding both
            // sides ignores small conversion drift.
            if (Math.Round(bottom) != Math.Round(shapeBounds.Y + result.Height))
            {
                bottom = (float)Math.Floor(bottom);
            }
            float height = bottom - shapeBounds.Y;

            // A zero image height or a zero from TextRegions.yqq() restores the height held before
            // this block.
            if (height != 0f && TextRegions.yqq() != 0)
            {
                PdfPageBase layoutPage = param.Page;
                // The image height replaces the result only for shapes taller than the layout
                // page, and text snapping then re-derives the height from the current result.
                if (shapeBounds.Height > layoutPage.Size.Height)
                {
                    result.Height = height;
                }

                if (TextRegions != null && !splitTextLines)
                {
                    bottom = shapeBounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = TextRegions.yqq(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    height = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
                else
                {
                    result.Height = height;
                }
            }
            else
            {
                result.Height = previousHeight;
            }
        }

        // Links are collected in a separate list because removing them inside this foreach would
        // throw.
        ArrayList placedLinks = new ArrayList();
        foreach (HtmlHyperlink link in Metafile.HtmlHyperlinksCollection)
        {
            float height = result.Height;
            // A link is annotated on this page when its top lies above the slice height, with a
            // zero-width border.
            if (height > link.god().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.god(), link.goe());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }
        OffsetHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Steps down one point at a time from the truncated height and stops when the yqs or rli query
    /// returns nonzero, setting the height one point above that bottom. It makes at most two
    /// passes, and if nothing is found the height is unchanged.
    /// </summary>
    protected override float MeasureHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page)
    {
        RectangleF result = currentBounds;
        int passes = 0;
        bool found;
        do
        {
            found = false;
            int height = (int)result.Height;
            while (height > 0)
            {
                float bottom = shapeBounds.Y + height;
                PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                bottom = TextRegions.yqs(bottom);
                bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                bool textHit = bottom != 0f;
                bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                bottom = ImageRegions.rli(bottom);
                bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                bool imageHit = bottom != 0f;
                found = textHit || imageHit;
                if (found)
                {
                    bottom -= shapeBounds.Y;
                    result.Height = bottom - 1f;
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
