/*
 * Lays out a metafile widget page by page. The height of each page's slice is adjusted so it does
 * not cut through text lines, or images, unless the layout format allows splitting them.
 * Hyperlinks that start inside the slice become borderless URI annotations on that page. The
 * remaining links are then shifted up so their positions are relative to the next slice.
 * CalculateHeight separately scans down from a height for a break point that lies outside text and
 * image regions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Security;
using LanvoDex.Fonts;
using LanvoDex.Exporting;
using LanvoDex.Xml;
using LanvoDex.Print;
using System.Drawing.Imaging;
using LanvoDex.Exchange;
using LanvoDex.Xmp;
using LanvoDex.Widget;
using LanvoDex.Annotations;
using LanvoDex.Tables;
using LanvoDex.Layout.Text;

internal class MetafileLayouter : ShapeWidgetLayout
{
    public MetafileLayouter(PdfMetafile metafile)
        :
        base(metafile)
    {
    }
    /// <summary>
    /// Returns null when the widget is not a PdfMetafile.
    /// </summary>
    public PdfMetafile Metafile
    {
        get
        {
            return this.Widget as PdfMetafile;
        }
    }
    private BrushTable TextRegions
    {
        get
        {
            return this.Metafile.TextRegions;
        }
    }
    private ImageRegionList ImageRegions
    {
        get
        {
            return this.Metafile.ImageRegions;
        }
    }
    /// <summary>
    /// Removes the links already placed, then re-adds every remaining link with its Y reduced by
    /// offset. A link at Y = 900 with offset 700 moves to 200. The caller's list is cleared; the
    /// reassignment of links stays local.
    /// </summary>
    internal void OffsetHyperlinks(ArrayList links, float offset)
    {
        foreach (HtmlHyperlink placedLink in links)
            this.Metafile.HtmlHyperlinksCollection.Remove(placedLink);

        links.Clear();
        // The collection is cloned before it is cleared, so the loop enumerates the copy while the
        // original is refilled.
        links = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();

        foreach (HtmlHyperlink link in links)
        {
            RectangleF bounds = link.Bounds;
            float y = bounds.Y - offset;
            link.Bounds = new RectangleF(link.Bounds.X, y, link.Bounds.Width, link.Bounds.Height);
            this.Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }
    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        RectangleF rect = default(RectangleF);
        PdfMetafileLayoutFormat pdfMetafileLayoutFormat = null;

        if (param == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("[Grants", 6));

        rect = base.ResolveBounds(page, currentBounds, shapeBounds, param);

        PdfTextLayout layout = param.Format;
        pdfMetafileLayoutFormat = layout as PdfMetafileLayoutFormat;

        bool splitTextLines;

        // With no metafile format, text lines may be split but images may not.
        if (pdfMetafileLayoutFormat != null)
        {
            splitTextLines = pdfMetafileLayoutFormat.SplitTextLines;
        }
        else
        {
            splitTextLines = true;
        }

        bool splitImages;

        if (pdfMetafileLayoutFormat != null)
        {
            splitImages = pdfMetafileLayoutFormat.SplitImages;
        }
        else
        {
            splitImages = false;
        }

        // Converts the slice bottom to pixels at the metafile's vertical resolution, snaps it to a
        // text break, then converts it back to points.
        if (this.TextRegions != null && !splitTextLines)
        {
            float f = shapeBounds.Y + rect.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            f = convertor.ConvertToPixels(f, PdfGraphicsUnit.Point);
            f = this.TextRegions.GetBreakPosition(f);
            // When the slice is taller than the page's client area, stepping back 2 pixels and
            // asking again moves the break above the current line.
            if (rect.Height > page.GetClientSize().Height)
            {
                f -= 2f;
                f = this.TextRegions.GetBreakPosition(f);
            }
            f = convertor.ConvertFromPixels(f, PdfGraphicsUnit.Point);
            float height = f - shapeBounds.Y;
            rect.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;

            // A slice that does not start at the top can overrun the page. With Y = 100, height
            // 750 and a client height of 800, the overflow is 50, so the height is trimmed to 700
            // and snapped to a text break again.
            if (rect.Y != 0f)
            {
                float bottom = rect.Y + height;

                if (bottom > page.GetClientSize().Height)
                {
                    float overflow = bottom - page.GetClientSize().Height;
                    rect.Height = height - overflow;
                    f = shapeBounds.Y + rect.Height;
                    f = convertor.ConvertToPixels(f, PdfGraphicsUnit.Point);
                    f = this.TextRegions.GetBreakPosition(f);
                    f = convertor.ConvertFromPixels(f, PdfGraphicsUnit.Point);
                    height = f - shapeBounds.Y;
                    rect.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }

        if (this.ImageRegions != null && !splitImages)
        {
            // Kept so the height can be restored if image snapping gives nothing usable.
            float originalHeight = rect.Height;
            float y = shapeBounds.Y + rect.Height;
            PdfUnitConvertor pdfUnitConvertor2 = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            y = pdfUnitConvertor2.ConvertToPixels(y, PdfGraphicsUnit.Point);
            y = this.ImageRegions.GetBreakPosition(y);
            y = pdfUnitConvertor2.ConvertFromPixels(y, PdfGraphicsUnit.Point);
            // When the image break moved the bottom, flooring it puts the break on a whole point.
            if (Math.Round((double)y) != Math.Round((double)(shapeBounds.Y + rect.Height)))
            {
                y = (float)Math.Floor((double)y);
            }
            float height = y - shapeBounds.Y;
            // A zero height would leave an empty slice, so the earlier height is restored instead.
            if (height == 0f || this.TextRegions.Count == 0)
            {
                rect.Height = originalHeight;
            }
            else
            {
                PdfPageBase layoutPage = param.Page;
                // The image break replaces the height only when the shape is taller than the page.
                if (shapeBounds.Height > layoutPage.Size.Height)
                    rect.Height = height;

                // After the image adjustment, the bottom is snapped to a text break again unless
                // text lines may split.
                if (this.TextRegions != null && !splitTextLines)
                {
                    y = shapeBounds.Y + rect.Height;
                    y = pdfUnitConvertor2.ConvertToPixels(y, PdfGraphicsUnit.Point);
                    y = this.TextRegions.GetBreakPosition(y);
                    y = pdfUnitConvertor2.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                    height = y - shapeBounds.Y;
                    rect.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
                else
                {
                    rect.Height = height;
                }
            }
        }

        ArrayList arrayList = new ArrayList();

        // A link is placed on this page when its top lies above the slice height, even if it
        // extends below it.
        foreach (HtmlHyperlink link in this.Metafile.HtmlHyperlinksCollection)
        {
            if (rect.Height > link.Bounds.Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.Bounds, link.Url);
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                arrayList.Add(link);
            }
        }

        // Placed links are removed, and the rest are shifted up by the height just used.
        this.OffsetHyperlinks(arrayList, rect.Height);

        return rect;
    }

    /// <summary>
    /// Walks the candidate bottom upward one point at a time from the current height. At each step
    /// it asks the text regions and then the image regions whether the position falls inside one.
    /// The image lookup receives the text lookup's result, not the original position. On a hit, the
    /// height becomes the found position minus shapeBounds.Y minus 1, and the scan restarts from
    /// that height.
    /// </summary>
    protected override float CalculateHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page)
    {
        RectangleF rectangleF = currentBounds;
        int passes = 0;
        bool inRegion = false;
        float returnValue = 0;

        do
        {
            // The starting height is truncated to whole points; if no hit occurs before num
            // reaches 0, the height is left unchanged.
            int num = (int)rectangleF.Height;

            while (num > 0)
            {
                returnValue = shapeBounds.Y + num;
                PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
                returnValue = pdfUnitConvertor.ConvertToPixels(returnValue, PdfGraphicsUnit.Point);
                returnValue = this.TextRegions.FindRegion(returnValue);
                returnValue = pdfUnitConvertor.ConvertFromPixels(returnValue, PdfGraphicsUnit.Point);
                bool inText = returnValue != 0;

                returnValue = pdfUnitConvertor.ConvertToPixels(returnValue, PdfGraphicsUnit.Point);
                returnValue = this.ImageRegions.FindRegion(returnValue);
                returnValue = pdfUnitConvertor.ConvertFromPixels(returnValue, PdfGraphicsUnit.Point);
                bool inImage = returnValue != 0;

                inRegion = inText || inImage;

                if (inRegion)
                {
                    returnValue -= shapeBounds.Y;
                    rectangleF.Height = returnValue - 1f;
                    passes++;
                    break;
                }

                num--;
            }
        }
        while (inRegion && passes < 2);

        return rectangleF.Height;
    }
}
