/*
 * Lays out a metafile widget across pages. It starts from the base class page bounds, then, when
 * text lines or images must not be split, moves the bottom edge of the slice to a boundary
 * returned by TextRegions or ImageRegions, converting between points and pixels at the metafile's
 * vertical resolution. Once the height is settled, hyperlinks that start above it become
 * annotations on the page, and the rest are shifted up by that height so their coordinates fit the
 * next slice. FitHeight finds a height by scanning downward for a position that the region queries
 * accept.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : PdfShapeWidgetLayouter
{
    public MetafileLayouter(PdfMetafile metafile) : base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        get { return Widget as PdfMetafile; }
    }

    private GraphicsState2 TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private FontContext ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    /// <summary>
    /// Removes the links already placed on this page from the metafile's collection, then rebuilds
    /// the collection from a clone of what remains, moving each rectangle up by offset. The
    /// caller's list is cleared as a side effect. Example: a link at Y 900 with offset 742 ends up
    /// at Y 158.
    /// </summary>
    internal void OffsetHyperlinks(ArrayList links, float offset)
    {
        foreach (HyperlinkEntry link in links)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }

        links.Clear();
        links = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();

        foreach (HyperlinkEntry link in links)
        {
            float y = link.gts().Y - offset;
            float x = link.gts().X;
            float width = link.gts().Width;
            float height = link.gts().Height;
            link.gtt(new RectangleF(x, y, width, height));
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF currentBounds, RectangleF bounds, PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));

        RectangleF result = base.ComputePageBounds(page, currentBounds, bounds, param);
        PdfTextLayout layout = param.Format;
        PdfMetafileLayoutFormat format = layout as PdfMetafileLayoutFormat;
        // Without a metafile layout format, text lines may be split and images may not, so the
        // image step below runs whenever ImageRegions exists.
        bool splitTextLines = format != null ? format.SplitTextLines : true;
        bool splitImages = format != null ? format.SplitImages : false;

        if (TextRegions != null && !splitTextLines)
        {
            // The bottom is computed in points, converted to pixels for TextRegions.aaex, then
            // converted back. Example: bounds.Y 50 and height 700 give a bottom of 750 points
            // before conversion.
            float bottom = bounds.Y + result.Height;
            PdfUnitConvertor converter = new PdfUnitConvertor(Metafile.VerticalResolution);
            bottom = converter.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            bottom = TextRegions.aaex(bottom);
            // When the slice is taller than the page client area, the query is repeated from 2
            // pixels above the value it returned.
            if (result.Height > page.GetClientSize().Height)
            {
                bottom -= 2f;
                bottom = TextRegions.aaex(bottom);
            }
            bottom = converter.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            float height = bottom - bounds.Y;
            result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;

            // For a slice that does not start at the top, the part past the client height is cut
            // off and the shorter bottom is snapped again. Example: Y 100 and height 800 on a
            // client height of 842 end at 900, so 58 is removed, leaving 742.
            if (result.Y != 0f)
            {
                float end = result.Y + height;
                if (end > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = end - clientHeight;
                    result.Height = height - overflow;
                    bottom = bounds.Y + result.Height;
                    bottom = converter.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = TextRegions.aaex(bottom);
                    bottom = converter.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    height = bottom - bounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            float previousHeight = result.Height;
            float bottom = bounds.Y + result.Height;
            PdfUnitConvertor converter = new PdfUnitConvertor(Metafile.VerticalResolution);
            bottom = converter.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            bottom = ImageRegions.sep(bottom);
            bottom = converter.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            // The snapped value is floored only when it and the unsnapped bottom round to
            // different whole points. Example: 748.7 against 750 gives 748.
            if (System.Math.Round(bottom) != System.Math.Round(bounds.Y + result.Height))
                bottom = (float)System.Math.Floor(bottom);
            float height = bottom - bounds.Y;

            // A zero image height, or TextRegions.aaex() returning 0, keeps the height from the
            // text step.
            if (height == 0f || TextRegions.aaex() == 0)
            {
                result.Height = previousHeight;
            }
            else
            {
                PdfPageBase layoutPage = param.Page;
                // The image height is adopted only when the requested bounds are taller than the
                // layout page, and it is then re-aligned to a text boundary when text must not
                // split.
                if (bounds.Height > layoutPage.Size.Height)
                    result.Height = height;

                if (TextRegions != null && !splitTextLines)
                {
                    bottom = bounds.Y + result.Height;
                    bottom = converter.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = TextRegions.aaex(bottom);
                    bottom = converter.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    height = bottom - bounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
                else
                {
                    result.Height = height;
                }
            }
        }

        // Links whose top Y is less than the final height become borderless URI annotations on
        // this page.
        ArrayList placedLinks = new ArrayList();
        foreach (HyperlinkEntry link in Metafile.HtmlHyperlinksCollection)
        {
            float pageHeight = result.Height;
            if (pageHeight > link.gts().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.gts(), link.gtt());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }

        OffsetHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Makes up to two passes, each scanning down from the current height in 1-point steps and
    /// stopping at the first position where the text query, or the image query applied to the text
    /// result, returns non-zero. The found position, minus currentBounds.Y and 1, becomes the
    /// height for the next pass. If nothing is found, the height stays as it is. Example: Y 20 and
    /// a found position of 520 give 499.
    /// </summary>
    protected override float FitHeight(RectangleF bounds, RectangleF currentBounds, PdfPageBase page)
    {
        RectangleF region = bounds;
        int passes = 0;
        bool found = false;
        float position = 0f;

        do
        {
            found = false;
            for (int offset = (int)region.Height; offset > 0; offset--)
            {
                position = currentBounds.Y + offset;
                PdfUnitConvertor converter = new PdfUnitConvertor(Metafile.VerticalResolution);
                position = converter.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = TextRegions.aaez(position);
                position = converter.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool textFound = position != 0f;
                position = converter.ConvertToPixels(position, PdfGraphicsUnit.Point);
                position = ImageRegions.seq(position);
                position = converter.ConvertFromPixels(position, PdfGraphicsUnit.Point);
                bool imageFound = position != 0f;
                found = textFound || imageFound;
                if (found)
                    break;
            }

            if (!found)
                break;

            position -= currentBounds.Y;
            region.Height = position - 1f;
            passes++;
        }
        while (passes < 2);

        return region.Height;
    }
}
