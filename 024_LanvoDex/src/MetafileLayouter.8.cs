/*
 * Splits a metafile across pages by choosing how much of its height fits on the current page.
 * LayoutPage starts from the base class's clamped bounds. When text lines or images may not be
 * split, it moves the cut through TextRegions and ImageRegions lookups, working in pixels at the
 * metafile's vertical resolution and converting back to points. It then turns the hyperlinks above
 * the cut into page annotations and shifts the rest up by the used height, so the next page sees
 * them in its own coordinates. CalculateHeight searches downward from the current height for a
 * position either lookup reports.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

using System;
using System.Collections;
using System.Drawing;

internal class MetafileLayouter : ShapeWidgetLayout
{
    public MetafileLayouter(PdfMetafile metafile) : base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        get
        {
            return this.Widget as PdfMetafile;
        }
    }

    private StateStack TextRegions
    {
        get
        {
            return this.Metafile.TextRegions;
        }
    }

    private ImageRegionCollection ImageRegions
    {
        get
        {
            return this.Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Drops the links already placed, then rebuilds the collection with each remaining link moved
    /// up by offset; e.g. a link at Y 700 with offset 500 ends at Y 200. After Clear only the local
    /// reference is replaced, so the caller's list ends up empty.
    /// </summary>
    internal void AdjustHyperlinks(ArrayList hyperlinks, float offset)
    {
        foreach (HyperlinkItem html in hyperlinks)
        {
            this.Metafile.HtmlHyperlinksCollection.Remove(html);
        }
        hyperlinks.Clear();
        // The copy lets the collection be cleared and refilled while iterating.
        hyperlinks = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem html in hyperlinks)
        {
            RectangleF bounds = html.gtm();
            float y = bounds.Y - offset;
            // Only Y changes; X, width and height are kept.
            html.gtn(new RectangleF(html.gtm().X, y, html.gtm().Width, html.gtm().Height));
            this.Metafile.HtmlHyperlinksCollection.Add(html);
        }
    }

    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        RectangleF result = base.ClampBounds(page, currentBounds, shapeBounds, layoutParams);
        // Without a metafile format, text lines may be split and images may not.
        PdfMetafileLayoutFormat format = layoutParams.Format as PdfMetafileLayoutFormat;
        bool splitTextLines;
        if (format == null)
        {
            splitTextLines = true;
        }
        else
        {
            splitTextLines = format.SplitTextLines;
        }
        bool splitImages;
        if (format == null)
        {
            splitImages = false;
        }
        else
        {
            splitImages = format.SplitImages;
        }
        if (this.TextRegions != null && !splitTextLines)
        {
            // The cut is the bottom of the clamped result, converted to pixels before the
            // TextRegions lookup.
            float y = shapeBounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
            y = this.TextRegions.aaoz(y);
            // When the result is taller than the client area, the cut moves up 2 pixels and is
            // looked up again.
            if (result.Height > page.GetClientSize().Height)
            {
                y -= 2f;
                y = this.TextRegions.aaoz(y);
            }
            y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
            float height = y - shapeBounds.Y;
            if (page != null && page.GetClientSize().Height < height)
            {
                result.Height = page.GetClientSize().Height;
            }
            else
            {
                result.Height = height;
            }
            // For a result not starting at the top, the part below the client area is removed and
            // the shorter cut is looked up again; e.g. Y 300, height 600 and client height 800
            // give height 500 before that lookup.
            if (result.Y != 0f)
            {
                float bottom = result.Y + height;
                if (bottom > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = bottom - clientHeight;
                    result.Height = height - overflow;
                    y = shapeBounds.Y + result.Height;
                    y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = this.TextRegions.aaoz(y);
                    y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    height = y - shapeBounds.Y;
                    if (page != null && page.GetClientSize().Height < height)
                    {
                        result.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        result.Height = height;
                    }
                }
            }
        }
        if (this.ImageRegions != null && !splitImages)
        {
            float originalHeight = result.Height;
            float y = shapeBounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
            y = this.ImageRegions.sjo(y);
            y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
            // The looked-up position is floored only when it rounds differently from the original
            // cut.
            if ((float)Math.Round((double)y) != (float)Math.Round((double)(shapeBounds.Y + result.Height)))
            {
                y = (float)Math.Floor((double)y);
            }
            float height = y - shapeBounds.Y;
            // A zero height or a zero from TextRegions.aaoz() keeps the height from before the
            // image pass.
            if (height == 0f || this.TextRegions.aaoz() == 0)
            {
                result.Height = originalHeight;
            }
            else
            {
                PdfPageBase layoutPage = layoutParams.Page;
                // The image cut is applied outright only when the shape is taller than the layout
                // page; afterwards the text lookup runs again if lines may not split.
                if (shapeBounds.Height > layoutPage.Size.Height)
                {
                    result.Height = height;
                }
                if (this.TextRegions != null && !splitTextLines)
                {
                    y = shapeBounds.Y + result.Height;
                    y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = this.TextRegions.aaoz(y);
                    y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    height = y - shapeBounds.Y;
                    if (page != null && page.GetClientSize().Height < height)
                    {
                        result.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        result.Height = height;
                    }
                }
                else
                {
                    result.Height = height;
                }
            }
        }
        ArrayList links = new ArrayList();
        foreach (HyperlinkItem html in this.Metafile.HtmlHyperlinksCollection)
        {
            // Links whose top lies above the used height become borderless URI annotations on this
            // page and are collected for removal.
            if (result.Height > html.gtm().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(html.gtm(), html.gtn());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                links.Add(html);
            }
        }
        // The links left over are shifted by the used height for the next page.
        this.AdjustHyperlinks(links, result.Height);
        return result;
    }

    protected override float CalculateHeight(
        RectangleF currentBounds,
        RectangleF shapeBounds,
        PdfPageBase page)
    {
        // Scans from the current height down one point at a time and stops at the first offset
        // where either lookup returns nonzero.
        RectangleF bounds = currentBounds;
        int passes = 0;
        bool found = false;
        float y = 0f;
        do
        {
            int offset = (int)bounds.Height;
            while (offset > 0)
            {
                y = shapeBounds.Y + offset;
                PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
                y = pdfUnitConvertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = this.TextRegions.aapb(y);
                y = pdfUnitConvertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool textFound = y != 0f;
                y = pdfUnitConvertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                // The image lookup gets the text lookup's result, not the original position.
                y = this.ImageRegions.sjp(y);
                y = pdfUnitConvertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool imageFound = y != 0f;
                found = textFound || imageFound;
                if (found)
                {
                    // The height becomes one point above the found position relative to the shape;
                    // e.g. shape Y 100 and found 350 give 249.
                    y -= shapeBounds.Y;
                    bounds.Height = y - 1f;
                    passes++;
                    break;
                }
                offset--;
            }
        }
        while (found && passes < 2);
        return bounds.Height;
    }
}
