/*
 * Lays out a metafile widget on a page. LayoutBlock starts from the bounds the base class resolves
 * and, unless the layout format allows splitting, moves the block's bottom edge so text regions or
 * image regions are not cut. Each such adjustment converts points to pixels at the metafile's
 * vertical resolution, queries the region object and converts back. Hyperlinks above the final
 * height become URI annotations on the page, and ShiftHyperlinks moves the remaining links up by
 * that height. MeasureBlockHeight probes downward one point at a time for a region boundary,
 * taking at most two passes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using LanvoDex.Actions;

internal class MetafileLayouter : ShapeWidgetLayouter
{
    public MetafileLayouter(PdfMetafile metafile)
        : base(metafile)
    { }

    #region Properties

    /// <summary>
    /// The as cast gives null when the widget is another type, so TextRegions and ImageRegions
    /// depend on the constructor having received a PdfMetafile.
    /// </summary>
    [SpecialName]
    public PdfMetafile Metafile()
    {
        return Widget() as PdfMetafile;
    }

    [SpecialName]
    private GdiObject TextRegions()
    {
        return Metafile().TextRegions;
    }

    [SpecialName]
    private GraphicsHandle ImageRegions()
    {
        return Metafile().ImageRegions;
    }
    #endregion

    /// <summary>
    /// Empties the caller's list after removing its links from the metafile, then rebuilds the
    /// collection with each remaining link moved up by offset. For example, a link at Y 500 with
    /// offset 300 ends at Y 200. The reassignment of hyperlinks below does not reach the caller's
    /// variable.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList hyperlinks, float offset)
    {
        foreach (HtmlHyperlink link in hyperlinks)
        {
            Metafile().HtmlHyperlinksCollection.Remove(link);
        }

        hyperlinks.Clear();

        // The copy is iterated while the live collection is cleared and refilled with the moved
        // rectangles.
        hyperlinks = Metafile().HtmlHyperlinksCollection.Clone() as ArrayList;

        Metafile().HtmlHyperlinksCollection.Clear();

        foreach (HtmlHyperlink link in hyperlinks)
        {
            float y = link.grw().Y - offset;

            link.grx(new RectangleF(link.grw().X, y, link.grw().Width, link.grw().Height));

            Metafile().HtmlHyperlinksCollection.Add(link);
        }
    }

    #region Override methods

    protected override RectangleF LayoutBlock(PdfPageBase page, RectangleF currentBounds,
        RectangleF bounds, PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }

        RectangleF result = base.ResolveBounds(page, currentBounds, bounds, param);

        PdfMetafileLayoutFormat format = param.Format as PdfMetafileLayoutFormat;

        // With no metafile-specific format, text lines may be split and images may not.
        bool splitTextLines = format != null ? format.SplitTextLines : true;

        bool splitImages = format != null ? format.SplitImages : false;

        if (TextRegions() != null && !splitTextLines)
        {
            // The bottom edge, in points, goes to pixels for aanh and back to points, and the
            // height is then measured from bounds.Y.
            float bottom = bounds.Y + result.Height;

            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);

            bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);

            bottom = TextRegions().aanh(bottom);

            // When the block is taller than the page's client area, the bottom moves up 2 pixels
            // and is passed through aanh again.
            if (result.Height > page.GetClientSize().Height)
            {
                bottom -= 2f;

                bottom = TextRegions().aanh(bottom);
            }

            bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);

            float height = bottom - bounds.Y;

            result.Height = page != null && page.GetClientSize().Height < height
                ? page.GetClientSize().Height
                : height;

            // For a block not at the top, any part past the client height is trimmed and the
            // bottom is re-snapped. For example, Y 100 with height 800 on an 842 client ends at
            // 900, so 58 is cut and the height becomes 742 before snapping.
            if (result.Y != 0f)
            {
                float end = result.Y + height;

                if (end > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;

                    float overflow = end - clientHeight;

                    result.Height = height - overflow;

                    bottom = bounds.Y + result.Height;

                    bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);

                    bottom = TextRegions().aanh(bottom);

                    bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);

                    height = bottom - bounds.Y;

                    result.Height = page != null && page.GetClientSize().Height < height
                        ? page.GetClientSize().Height
                        : height;
                }
            }
        }

        if (ImageRegions() != null && !splitImages)
        {
            float originalHeight = result.Height;

            float bottom = bounds.Y + result.Height;

            PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);

            bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);

            bottom = ImageRegions().sib(bottom);

            bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);

            // Floors only when the image adjustment moved the bottom. For example, 412.7 against
            // an unadjusted 400 becomes 412.
            if (Math.Round((double)bottom) != Math.Round((double)(bounds.Y + result.Height)))
            {
                bottom = (float)Math.Floor((double)bottom);
            }

            float height = bottom - bounds.Y;

            // A zero image height keeps the height from the text step.
            if (height == 0f || TextRegions().aanh() == 0)
            {
                result.Height = originalHeight;
            }
            else
            {
                PdfPageBase layoutPage = param.Page;

                if (bounds.Height > layoutPage.Size.Height)
                {
                    result.Height = height;
                }

                // When text is not protected the image-based height stands; otherwise the text
                // regions snap the bottom once more.
                if (TextRegions() == null || splitTextLines)
                {
                    result.Height = height;
                }
                else
                {
                    bottom = bounds.Y + result.Height;

                    bottom = convertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);

                    bottom = TextRegions().aanh(bottom);

                    bottom = convertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);

                    height = bottom - bounds.Y;

                    result.Height = page != null && page.GetClientSize().Height < height
                        ? page.GetClientSize().Height
                        : height;
                }
            }
        }

        // Link rectangles are in the metafile's own coordinates, so a link whose top lies above
        // the placed height falls on this page and is annotated with no border.
        ArrayList placed = new ArrayList();

        foreach (HtmlHyperlink link in Metafile().HtmlHyperlinksCollection)
        {
            if (result.Height > link.grw().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.grw(), link.grx());

                annotation.Border.Width = 0f;

                page.AnnotationsWidget.Add(annotation);

                placed.Add(link);
            }
        }

        // Runs after the loop because ShiftHyperlinks changes the collection being enumerated.
        ShiftHyperlinks(placed, result.Height);

        return result;
    }

    #endregion

    /// <summary>
    /// Each pass steps the integer height down by one point from the current height. It stops at
    /// the first probe where the text or image search gives a non-zero Y, then sets the height to
    /// that Y minus bounds.Y minus 1. For example, with bounds.Y 50 and height 700, the first probe
    /// is 750; a result of 740 gives height 689. The method returns when a pass finds nothing or
    /// after two successful passes, and a height below 1 returns at once.
    /// </summary>
    protected override float MeasureBlockHeight(RectangleF currentBounds, RectangleF bounds,
            PdfPageBase page)
    {
        RectangleF result = currentBounds;

        int passes = 0;

        bool found = false;

        float y = 0f;

        while (true)
        {
            int height = (int)result.Height;

            while (height > 0)
            {
                y = bounds.Y + height;

                PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);

                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);

                y = TextRegions().aanj(y);

                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);

                bool textFound = y != 0f;

                // The image search starts from the text search's result, not from the probe
                // itself.
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);

                y = ImageRegions().sic(y);

                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);

                bool imageFound = y != 0f;

                found = textFound || imageFound;

                if (found)
                {
                    y -= bounds.Y;

                    result.Height = y - 1f;

                    passes++;

                    break;
                }

                height--;
            }

            if (!found || passes >= 2)
            {
                return result.Height;
            }
        }
    }
}
