/*
 * Lays out a metafile page by page. When splitting text lines or images is turned off, it trims
 * each page's height by snapping the bottom edge with TextRegions or ImageRegions. Edges are
 * converted from points to pixels at the metafile's vertical resolution, snapped, and converted
 * back. Once the height is set, links above it become URI annotations on the page, and the
 * remaining links are shifted up by that height.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;

internal class MetafileLayouter : PageLayouter
{
    public MetafileLayouter(PdfMetafile metafile) : base(metafile) { }

    public PdfMetafile GetMetafile()
    {
        // Returns null when the widget is not a PdfMetafile; both region properties fetch it again
        // on every access.
        return ShapeWidget() as PdfMetafile;
    }

    private PenState TextRegions
    {
        get { return GetMetafile().TextRegions; }
    }

    private BrushState ImageRegions
    {
        get { return GetMetafile().ImageRegions; }
    }

    /// <summary>
    /// Removes the placed links from the metafile's collection and empties the caller's list. It
    /// then iterates a clone so the real collection can be cleared and refilled, with each
    /// remaining link's Y lowered by offset: a link at 700 with offset 500 ends at 200.
    /// </summary>
    internal void RepositionLinks(ArrayList links, float offset)
    {
        foreach (HyperlinkItem link in links)
        {
            GetMetafile().HtmlHyperlinksCollection.Remove(link);
        }

        links.Clear();
        links = GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        GetMetafile().HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem link in links)
        {
            float y = link.hnw().Y - offset;
            RectangleF linkBounds = link.hnw();
            link.hnx(new RectangleF(linkBounds.X, y, linkBounds.Width, linkBounds.Height));
            GetMetafile().HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF currentBounds, RectangleF bounds, PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));

        RectangleF result = base.ResolveBounds(page, currentBounds, bounds, param);
        PdfMetafileLayoutFormat format = param.Format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may split and images may not.
        bool splitTextLines = format != null ? format.SplitTextLines : true;
        bool splitImages = format != null ? format.SplitImages : false;

        // The bottom edge is snapped with abyi. If the result is taller than the page client area,
        // the edge steps back 2 pixels and is snapped again, and the height is capped at the
        // client height.
        if (TextRegions != null && !splitTextLines)
        {
            float y = bounds.Y + result.Height;
            PdfUnitConvertor textConvertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
            y = textConvertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
            y = TextRegions.abyi(y);
            if (result.Height > page.GetClientSize().Height)
            {
                y -= 2f;
                y = TextRegions.abyi(y);
            }

            y = textConvertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
            float height = y - bounds.Y;
            result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;

            // When the result does not start at 0, a bottom edge past the client area is pulled
            // back by the overflow and snapped once more.
            if (result.Y != 0f)
            {
                float bottom = result.Y + height;
                if (bottom > page.GetClientSize().Height)
                {
                    float overflow = bottom - page.GetClientSize().Height;
                    result.Height = height - overflow;
                    y = bounds.Y + result.Height;
                    y = textConvertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = TextRegions.abyi(y);
                    y = textConvertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    height = y - bounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            float previousHeight = result.Height;
            float y = bounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
            y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
            y = ImageRegions.tlz(y);
            y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
            // The snapped edge is floored only when it rounds to a different whole value than the
            // unsnapped bottom.
            if (Math.Round(y) != Math.Round(bounds.Y + result.Height))
                y = (float)Math.Floor(y);

            float height = y - bounds.Y;
            // A zero height, or an abyg() result of zero, restores the height from before image
            // snapping.
            if (height == 0f || TextRegions.abyg() == 0)
            {
                result.Height = previousHeight;
            }
            else
            {
                if (bounds.Height > param.Page.Size.Height)
                    result.Height = height;

                if (TextRegions != null && !splitTextLines)
                {
                    y = bounds.Y + result.Height;
                    y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = TextRegions.abyi(y);
                    y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    height = y - bounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
                else
                {
                    result.Height = height;
                }
            }
        }

        // Each link whose top lies above the chosen height becomes a borderless URI annotation.
        ArrayList placedLinks = new ArrayList();
        foreach (HyperlinkItem link in GetMetafile().HtmlHyperlinksCollection)
        {
            if (result.Height > link.hnw().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.hnw(), link.hnx());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }

        RepositionLinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Scans down one point at a time from the whole-number part of the height, querying text and
    /// then image regions at each offset. The image query receives the text query's result.
    /// </summary>
    protected override float MeasureHeight2(RectangleF bounds, RectangleF currentBounds, PdfPageBase page)
    {
        RectangleF result = bounds;
        int passes = 0;
        bool found = false;
        float y = 0f;
        while (true)
        {
            int offset = (int)result.Height;
            while (offset > 0)
            {
                y = currentBounds.Y + offset;
                PdfUnitConvertor convertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = TextRegions.abyg(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool textFound = y != 0f;
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = ImageRegions.tma(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool imageFound = y != 0f;
                found = textFound || imageFound;
                // On a hit, the height becomes the found edge relative to currentBounds.Y, minus
                // 1: an edge at 250 with currentBounds.Y 50 gives 199.
                if (found)
                {
                    y -= currentBounds.Y;
                    result.Height = y - 1f;
                    passes++;
                    break;
                }

                offset--;
            }

            // The outer loop rescans with the reduced height and returns once found is false or
            // passes has reached two.
            if (!found || passes >= 2)
                return result.Height;
        }
    }
}
