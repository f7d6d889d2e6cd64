/*
 * Lays out a metafile shape across pages, choosing how much of it goes on the current page so that
 * the cut falls where TextRegions and ImageRegions allow, unless the layout format permits
 * splitting text lines or images. Heights are handled in points, but each candidate bottom edge is
 * converted to pixels at the metafile's vertical resolution, adjusted through the region lists,
 * and converted back. Once the height is settled, hyperlinks above the cut become borderless URI
 * annotations on the page. The remaining links are shifted up by that height so they line up with
 * the next part of the metafile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.Texts;

internal class MetafileLayouter : ShapeLayouter
{
    public MetafileLayouter(PdfMetafile metafile)
        : base(metafile)
    {
    }

    public PdfMetafile Metafile()
    {
        return Shape() as PdfMetafile;
    }

    private IntervalList TextRegions()
    {
        return Metafile().TextRegions;
    }

    private BrushTableItem ImageRegions()
    {
        return Metafile().ImageRegions;
    }

    /// <summary>
    /// Removes each placed link from the metafile's collection and empties the caller's list. It
    /// then rebuilds the collection from a copy, moving every remaining link's rectangle up by
    /// height, so a link at Y 620 with a height of 500 ends up at Y 120. Reassigning links changes
    /// only the local reference, so the caller's list stays empty.
    /// </summary>
    internal void AdjustHyperlinks(ArrayList links, float height)
    {
        foreach (HyperlinkItem placed in links)
        {
            Metafile().HtmlHyperlinksCollection.Remove(placed);
        }
        links.Clear();

        links = Metafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile().HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem row in links)
        {
            float Y = row.gqo().Y - height;
            row.gqp(new RectangleF(row.gqo().X, Y, row.gqo().Width, row.gqo().Height));
            Metafile().HtmlHyperlinksCollection.Add(row);
        }
        return;
    }

    /// <summary>
    /// Starts from the base bounds and changes only Height. Each later step reads the height left
    /// by the earlier ones, so the text pass must run before the image pass, with the hyperlink
    /// pass last.
    /// </summary>
    protected override RectangleF ComputeBounds(PdfPageBase currentPage, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        RectangleF lastResult = base.ComputeBounds(currentPage, currentBounds, shapeBounds, param);
        PdfTextLayout te = param.Format;
        PdfMetafileLayoutFormat mllf = te as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split but images may not.
        bool splitTextLines = (mllf == null ? true : mllf.SplitTextLines);
        bool splitImages = (mllf == null ? false : mllf.SplitImages);

        // To keep text lines whole, the bottom edge in pixels goes through CoveredLength and back
        // to points, and the height is capped at the page's client height.
        if (TextRegions() != null && !splitTextLines)
        {
            float yFix = shapeBounds.Y + lastResult.Height;
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor(Metafile().VerticalResolution);
            yFix = unitCvtr.ConvertToPixels(yFix, PdfGraphicsUnit.Point);
            yFix = TextRegions().CoveredLength(yFix);

            float whole = lastResult.Height;
            // When the base height already exceeds the client area, the edge is moved up 2 pixels
            // and passed through CoveredLength again.
            if (whole > currentPage.GetClientSize().Height)
            {
                yFix -= 2;
                yFix = TextRegions().CoveredLength(yFix);
            }
            yFix = unitCvtr.ConvertFromPixels(yFix, PdfGraphicsUnit.Point);
            float fixedHeight = yFix - shapeBounds.Y;

            lastResult.Height = (currentPage == null ? fixedHeight : (currentPage.GetClientSize().Height < fixedHeight
                ? currentPage.GetClientSize().Height : fixedHeight));

            // For a part that does not start at the top, Y + fixedHeight may pass the client area,
            // so the excess is cut off and the edge adjusted once more. With Y 100, fixedHeight
            // 750 and a client height of 800, the excess is 50 and the height drops to 700 before
            // the next CoveredLength pass.
            if (lastResult.Y != 0)
            {
                float bottom = lastResult.Y + fixedHeight;
                if (bottom > currentPage.GetClientSize().Height)
                {
                    float overflow = bottom - currentPage.GetClientSize().Height;
                    lastResult.Height = fixedHeight - overflow;

                    float y = shapeBounds.Y + lastResult.Height;
                    PdfUnitConvertor pxCvtr = new PdfUnitConvertor(Metafile().VerticalResolution);
                    y = pxCvtr.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = TextRegions().CoveredLength(y);
                    y = pxCvtr.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    fixedHeight = y - shapeBounds.Y;

                    lastResult.Height = (currentPage == null ? fixedHeight : (currentPage.GetClientSize().Height < fixedHeight
                    ? currentPage.GetClientSize().Height : fixedHeight));
                }
            }
        }

        // To keep images whole, the edge goes through rjg instead. If its rounded value differs
        // from the rounded original edge, it is floored to whole points.
        if (ImageRegions() != null && !splitImages)
        {
            float origHeight = lastResult.Height;
            float yApp = shapeBounds.Y + lastResult.Height;
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor(Metafile().VerticalResolution);
            yApp = unitCvtr.ConvertToPixels(yApp, PdfGraphicsUnit.Point);
            yApp = ImageRegions().rjg(yApp);
            yApp = unitCvtr.ConvertFromPixels(yApp, PdfGraphicsUnit.Point);
            if (Math.Round((double)yApp) != Math.Round(shapeBounds.Y + lastResult.Height))
            {
                yApp = (float)Math.Floor((double)yApp);
            }
            // overflow holds the candidate height, measured from shapeBounds.Y to the adjusted
            // edge.
            float overflow = yApp - shapeBounds.Y;
            // If the edge did not move, or there are no text regions at all, the height from
            // before the image pass is restored.
            if (overflow == 0
                || TextRegions().Count() == 0)
            {
                lastResult.Height = origHeight;
            }
            else
            {
                // The image-adjusted height is adopted here only when the shape is taller than the
                // page. The text pass below then recomputes from whatever height is current; with
                // text splitting allowed, the image height is taken directly instead.
                if (shapeBounds.Height > param.Page.Size.Height)
                {
                    lastResult.Height = overflow;
                }

                if (TextRegions() != null && !splitTextLines)
                {
                    yApp = shapeBounds.Y + lastResult.Height;
                    yApp = unitCvtr.ConvertToPixels(yApp, PdfGraphicsUnit.Point);
                    yApp = TextRegions().CoveredLength(yApp);
                    yApp = unitCvtr.ConvertFromPixels(yApp, PdfGraphicsUnit.Point);

                    overflow = yApp - shapeBounds.Y;
                    lastResult.Height = (currentPage == null ? overflow : (currentPage.GetClientSize().Height < overflow
                    ? currentPage.GetClientSize().Height : overflow));
                }
                else
                {
                    lastResult.Height = overflow;
                }
            }
        }

        // Each link's rectangle Y is tested against the final height. Each link that passes is
        // added to the page with a zero-width border and collected for AdjustHyperlinks.
        ArrayList ht = new ArrayList();
        foreach (HyperlinkItem link in Metafile().HtmlHyperlinksCollection)
        {
            if (lastResult.Height > link.gqo().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.gqo(), link.gqp());
                annotation.Border.Width = 0;
                currentPage.AnnotationsWidget.Add(annotation);
                ht.Add(link);
            }
        }
        AdjustHyperlinks(ht, lastResult.Height);

        return lastResult;
    }

    /// <summary>
    /// Scans candidate heights from the current bounds' integer height down to 1 and stops at the
    /// first edge where UncoveredLength gives a nonzero value, or where rjh, given that value,
    /// does. The height then becomes that edge minus shapeBounds.Y minus 1. The scan repeats from
    /// the new height at most once more, and if no candidate stops it, the height is returned
    /// unchanged.
    /// </summary>
    protected override float MeasureHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase currentPage)
    {
        RectangleF remainingBounds = currentBounds;
        int tries = 0;
        bool mightNotFit = false;
        float baseline = 0;

        do
        {
            int i = (int)remainingBounds.Height;
            while (i > 0)
            {
                baseline = shapeBounds.Y + i;
                PdfUnitConvertor unitCvtr = new PdfUnitConvertor(Metafile().VerticalResolution);
                baseline = unitCvtr.ConvertToPixels(baseline, PdfGraphicsUnit.Point);
                baseline = TextRegions().UncoveredLength(baseline);
                baseline = unitCvtr.ConvertFromPixels(baseline, PdfGraphicsUnit.Point);
                bool textFound = baseline != 0;

                // rjh receives the UncoveredLength result, not the original candidate edge.
                baseline = unitCvtr.ConvertToPixels(baseline, PdfGraphicsUnit.Point);
                baseline = ImageRegions().rjh(baseline);
                baseline = unitCvtr.ConvertFromPixels(baseline, PdfGraphicsUnit.Point);
                mightNotFit = textFound ? true : baseline != 0;

                if (mightNotFit)
                {
                    baseline -= shapeBounds.Y;
                    remainingBounds.Height = baseline - 1;
                    tries++;
                    break;
                }
                i--;
            }
        }
        while (mightNotFit && tries < 2);

        return remainingBounds.Height;
    }
}
