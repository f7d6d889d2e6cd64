/*
 * Lays out a metafile widget across pages by changing the slice height the base shape layouter
 * computes, so that a page break avoids text lines or images unless the layout format allows
 * splitting them. FitBounds takes the base rectangle and converts its bottom edge to pixels at the
 * metafile's vertical resolution. It passes that value to the text and image region collections,
 * converts the result back to points and caps it at the page client height. It then annotates the
 * hyperlinks that fall inside the slice and shifts the rest upward, so the shared hyperlink
 * collection always holds the remaining links relative to the next slice. MeasureHeight searches
 * downward from the area height for a position where the region lookups report a match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using System.Drawing;
using LanvoDex.Widget;
using System.Web.Hosting;

internal class MetafileWidgetLayouter : ShapeWidgetLayouter
{
    public MetafileWidgetLayouter(PdfMetafile metafile):base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        get
        {
            return Widget as PdfMetafile;
        }
    }

    private ItemCollection2 TextRegions
    {
        get
        {
            return Metafile.TextRegions;
        }
    }

    private ItemCollection ImageRegions
    {
        get
        {
            return Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Drops the links already annotated on this page from the metafile's collection, then refills
    /// it with each remaining link moved up by pageHeightChange; a link at Y 900 after a 700-point
    /// slice ends up at Y 200.
    /// </summary>
    internal void AdjustHyperlinks(ArrayList hyperlinks, float pageHeightChange)
    {
        foreach (TextBlock htmlHyperlinks in hyperlinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(htmlHyperlinks);
        }
        hyperlinks.Clear();
        // The caller's list is already cleared; rebinding the parameter to a snapshot lets the
        // collection be emptied and refilled without iterating over it.
        hyperlinks = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (TextBlock htmlHyperlinks in hyperlinks)
        {
            float y = htmlHyperlinks.Bounds.Y - pageHeightChange;
            htmlHyperlinks.Bounds = new RectangleF(htmlHyperlinks.Bounds.X, y, htmlHyperlinks.Bounds.Width, htmlHyperlinks.Bounds.Height);
            Metafile.HtmlHyperlinksCollection.Add(htmlHyperlinks);
        }
    }

    /// <summary>
    /// Adjusts the base rectangle's height so the page break falls where the text and image region
    /// lookups allow, then places the hyperlinks on this page.
    /// </summary>
    protected override RectangleF FitBounds(PdfPageBase page, RectangleF bounds, RectangleF currentBounds, PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(nameof(param));
        }
        RectangleF rectangle = base.FitBounds(page, bounds, currentBounds, param);
        PdfTextLayout format = param.Format;
        PdfMetafileLayoutFormat tparam = format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may split (true) but images may not
        // (false).
        bool spage = tparam != null ? tparam.SplitTextLines : true;
        bool topRegion = spage;
        bool flag = tparam != null ? tparam.SplitImages : false;
        bool weightLow = flag;
        if (TextRegions != null && !topRegion)
        {
            float yImagePosition = currentBounds.Y + rectangle.Height;
            PdfUnitConvertor cal = new PdfUnitConvertor(Metafile.VerticalResolution);
            // Region lookups work in pixels, so the point value is converted at the metafile's
            // vertical resolution and converted back after the lookup.
            yImagePosition = cal.ConvertToPixels(yImagePosition, PdfGraphicsUnit.Point);
            yImagePosition = TextRegions.FindStart(yImagePosition);
            if (rectangle.Height > page.GetClientSize().Height)
            {
                // When the base slice is taller than the page client area, the position is moved
                // up 2 pixels and looked up again.
                yImagePosition -= 2f;
                yImagePosition = TextRegions.FindStart(yImagePosition);
            }
            yImagePosition = cal.ConvertFromPixels(yImagePosition, PdfGraphicsUnit.Point);
            float height = yImagePosition - currentBounds.Y;
            // Example: with currentBounds.Y 0, a snapped bottom at 820 and a client height of 780,
            // the height becomes 780.
            rectangle.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
            // For a slice not starting at Y 0 whose bottom passes the client height, the overflow
            // is removed and the bottom is snapped again; Y 100, height 750 and client 780 give
            // 850, overflow 70, height 680.
            if (rectangle.Y != 0f)
            {
                float yAxisPostion = rectangle.Y + height;
                if (yAxisPostion > page.GetClientSize().Height)
                {
                    float BottomRemain = page.GetClientSize().Height;
                    float MinusHeight = yAxisPostion - BottomRemain;
                    rectangle.Height = height - MinusHeight;
                    yImagePosition = currentBounds.Y + rectangle.Height;
                    yImagePosition = cal.ConvertToPixels(yImagePosition, PdfGraphicsUnit.Point);
                    yImagePosition = TextRegions.FindStart(yImagePosition);
                    yImagePosition = cal.ConvertFromPixels(yImagePosition, PdfGraphicsUnit.Point);
                    height = yImagePosition - currentBounds.Y;
                    rectangle.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }
        if (ImageRegions != null && !weightLow)
        {
            float imageHeight = rectangle.Height;
            float imageYPosition = currentBounds.Y + rectangle.Height;
            PdfUnitConvertor cal = new PdfUnitConvertor(Metafile.VerticalResolution);
            imageYPosition = cal.ConvertToPixels(imageYPosition, PdfGraphicsUnit.Point);
            imageYPosition = ImageRegions.ComputeOffset(imageYPosition);
            imageYPosition = cal.ConvertFromPixels(imageYPosition, PdfGraphicsUnit.Point);
            // If the offset lookup moved the bottom edge (compared after rounding), the new
            // position is floored to whole points.
            if (Math.Round(imageYPosition) != Math.Round(currentBounds.Y + rectangle.Height))
            {
                imageYPosition = (float)(Math.Floor(imageYPosition));
            }
            float changeheight = imageYPosition - currentBounds.Y;
            // A zero change or an empty text region list keeps the height from before this block.
            if (changeheight == 0f || TextRegions.Count == 0)
            {
                rectangle.Height = imageHeight;
            }
            else
            {
                // The later branch may overwrite this height.
                if (currentBounds.Height > param.Page.Size.Height)
                {
                    rectangle.Height = changeheight;
                }
                // When text lines may split, the image-adjusted height stands; otherwise the
                // bottom is snapped to text regions again, starting from the rectangle's current
                // height rather than the image-adjusted one.
                if (TextRegions == null || topRegion)
                {
                    rectangle.Height = changeheight;
                }
                else
                {
                    imageYPosition = currentBounds.Y + rectangle.Height;
                    imageYPosition = cal.ConvertToPixels(imageYPosition, PdfGraphicsUnit.Point);
                    imageYPosition = TextRegions.FindStart(imageYPosition);
                    imageYPosition = cal.ConvertFromPixels(imageYPosition, PdfGraphicsUnit.Point);
                    changeheight = imageYPosition - currentBounds.Y;
                    rectangle.Height = (page != null && page.GetClientSize().Height < changeheight) ? page.GetClientSize().Height : changeheight;
                }
            }
        }
        // Links starting above the fitted height get a borderless URI annotation on this page and
        // are collected for AdjustHyperlinks to remove.
        ArrayList pageLink = new ArrayList();
        foreach (TextBlock hyperlink in Metafile.HtmlHyperlinksCollection)
        {
            float height = rectangle.Height;
            if (height > hyperlink.Bounds.Y)
            {
                PdfUriAnnotation uri = new PdfUriAnnotation(hyperlink.Bounds, hyperlink.Caption);
                uri.Border.Width = 0;
                page.AnnotationsWidget.Add(uri);
                pageLink.Add(hyperlink);
            }
        }
        AdjustHyperlinks(pageLink, rectangle.Height);
        return rectangle;
    }

    /// <summary>
    /// Scans one point at a time from the area height downward until FindEnd, or ComputeExtent
    /// applied to its result, returns non-zero; the hit minus bounds.Y minus 1 becomes the new
    /// limit and the scan runs again.
    /// </summary>
    protected override float MeasureHeight(RectangleF area, RectangleF bounds, PdfPageBase page)
    {
        RectangleF LastTextReg = area;
        int count = 0;
        bool amendChange = false;
        float height = 0f;
        do
        {
            int position = (int)LastTextReg.Height;
            while (position > 0)
            {
                height = bounds.Y + position;
                PdfUnitConvertor cal = new PdfUnitConvertor(Metafile.VerticalResolution);
                height = cal.ConvertToPixels(height, PdfGraphicsUnit.Point);
                height = TextRegions.FindEnd(height);
                height = cal.ConvertFromPixels(height, PdfGraphicsUnit.Point);
                // A lookup result of zero is treated as no match at this position.
                bool Amend = height != 0f;
                height = cal.ConvertToPixels(height, PdfGraphicsUnit.Point);
                height = ImageRegions.ComputeExtent(height);
                height = cal.ConvertFromPixels(height, PdfGraphicsUnit.Point);
                bool Correct = height != 0f;
                amendChange = Amend || Correct;
                if (amendChange)
                {
                    height -= bounds.Y;
                    // With bounds.Y 50 and a hit at 400, the new limit is 349, so the next pass
                    // starts one point short of that hit.
                    LastTextReg.Height = height - 1f;
                    ++count;
                    break;
                }
                position--;
            }
        }
        while (amendChange && count < 2);
        return LastTextReg.Height;
    }
}
