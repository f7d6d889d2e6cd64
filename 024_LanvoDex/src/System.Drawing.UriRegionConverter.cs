/*
 * Lays out a metafile widget on a page so that a break does not cut through text lines or images
 * when splitting them is turned off. After the base class computes bounds, the height is snapped
 * to region boundaries: point positions are converted to pixels at the metafile's vertical
 * resolution, the text or image region sets are queried, and the result is converted back.
 * Hyperlinks that start inside the final height become URI annotations on the page. The remaining
 * hyperlinks are moved up by that height for the next piece.
 */
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Drawing;

internal class MetafileLayoutHelper : ShapeWidgetLayouter
{
    public MetafileLayoutHelper(PdfMetafile metafile) : base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        get
        {
            // Null when the widget is not a PdfMetafile.
            return this.GetWidget() as PdfMetafile;
        }
    }

    private ClipState TextRegions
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
    /// Removes already-placed links from the metafile's collection and clears the caller's list.
    /// Each remaining link is then re-added with its Y reduced by heightAddon, so a link at Y 900
    /// with heightAddon 700 moves to Y 200.
    /// </summary>
    internal void AdjustHyperlinks(ArrayList linksList, float heightAddon)
    {
        foreach (HtmlHyperlink link2 in linksList)
        {
            this.Metafile.HtmlHyperlinksCollection.Remove(link2);
        }
        linksList.Clear();
        linksList = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink link in linksList)
        {
            RectangleF bounds = link.Bounds;
            float y = bounds.Y - heightAddon;
            HtmlHyperlink local2 = link;
            bounds = link.Bounds;
            float x = bounds.X;
            float num3 = y;
            bounds = link.Bounds;
            float width = bounds.Width;
            bounds = link.Bounds;
            local2.Bounds = new RectangleF(x, num3, width, bounds.Height);
            this.Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF LayoutElement(PdfPageBase page, RectangleF currentBounds, RectangleF defaultBounds, PdfLayoutParams prms)
    {
        if (prms == null)
        {
            throw new ArgumentNullException(nameof(prms));
        }
        RectangleF ef = base.ComputeBounds(page, currentBounds, defaultBounds, prms);
        PdfMetafileLayoutFormat format = prms.Format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split and images may not.
        bool splitTextLines = (format != null) ? format.SplitTextLines : true;
        bool split = (format != null) ? format.SplitImages : false;
        // Moves the proposed bottom, in pixel space, to the text regions' next lower bound so that
        // no text line is cut.
        if ((this.TextRegions != null) && !splitTextLines)
        {
            float num = defaultBounds.Y + ef.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            num = convertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
            num = this.TextRegions.GetNextLowerBound(num);
            // If the content is taller than the page client area, the search is repeated from 2
            // pixels above the first result.
            if (ef.Height > page.GetClientSize().Height)
            {
                num -= 2f;
                num = this.TextRegions.GetNextLowerBound(num);
            }
            num = convertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
            float num2 = num - defaultBounds.Y;
            ef.Height = ((page != null) && (page.GetClientSize().Height < num2)) ? page.GetClientSize().Height : num2;
            // For bounds not at the page top, the part running past the client area is cut off and
            // the shorter bottom is snapped to text bounds again.
            if (ef.Y != 0f)
            {
                float num3 = ef.Y + num2;
                if (num3 > page.GetClientSize().Height)
                {
                    float height = page.GetClientSize().Height;
                    num3 = num3 - height;
                    ef.Height = num2 - num3;
                    num = defaultBounds.Y + ef.Height;
                    num = convertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
                    num = this.TextRegions.GetNextLowerBound(num);
                    num = convertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
                    num2 = num - defaultBounds.Y;
                    ef.Height = ((page != null) && (page.GetClientSize().Height < num2)) ? page.GetClientSize().Height : num2;
                }
            }
        }
        // Images are snapped the same way; the prior height is kept so it can be restored when
        // there is no offset or no text regions exist.
        if ((this.ImageRegions != null) && !split)
        {
            float height = ef.Height;
            float num5 = defaultBounds.Y + ef.Height;
            PdfUnitConvertor convertor2 = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            num5 = convertor2.ConvertToPixels(num5, PdfGraphicsUnit.Point);
            num5 = this.ImageRegions.GetNextLowerBound(num5);
            num5 = convertor2.ConvertFromPixels(num5, PdfGraphicsUnit.Point);
            // A bound whose rounded value differs from the unsnapped bottom is floored to whole
            // points.
            if (Math.Round((double) num5) != Math.Round((double) (defaultBounds.Y + ef.Height)))
            {
                num5 = (float) Math.Floor((double) num5);
            }
            float num6 = num5 - defaultBounds.Y;
            if ((num6 != 0f) && (this.TextRegions.Count != 0))
            {
                PdfPageBase base3 = prms.Page;
                // The offset replaces the height only when the default bounds are taller than the
                // page being laid out, before text snapping refines it.
                if (defaultBounds.Height > base3.Size.Height)
                {
                    ef.Height = num6;
                }
                if ((this.TextRegions != null) && !splitTextLines)
                {
                    float num7 = defaultBounds.Y + ef.Height;
                    num7 = convertor2.ConvertToPixels(num7, PdfGraphicsUnit.Point);
                    num7 = this.TextRegions.GetNextLowerBound(num7);
                    num7 = convertor2.ConvertFromPixels(num7, PdfGraphicsUnit.Point);
                    num6 = num7 - defaultBounds.Y;
                    ef.Height = ((page != null) && (page.GetClientSize().Height < num6)) ? page.GetClientSize().Height : num6;
                }
                else
                {
                    ef.Height = num6;
                }
            }
            else
            {
                ef.Height = height;
            }
        }
        // Each link starting above the final height becomes a borderless URI annotation on this
        // page.
        ArrayList list2 = new ArrayList();
        foreach (HtmlHyperlink current in this.Metafile.HtmlHyperlinksCollection)
        {
            float num10 = ef.Height;
            if (num10 > current.Bounds.Y)
            {
                PdfUriAnnotation item = new PdfUriAnnotation(current.Bounds, current.Uri);
                item.Border.Width = 0f;
                page.AnnotationsWidget.Add(item);
                list2.Add(current);
            }
        }
        // Placed links are removed and the rest are shifted up by the height laid out on this
        // page.
        this.AdjustHyperlinks(list2, ef.Height);
        return ef;
    }

    protected override float MeasureHeight(RectangleF r, RectangleF claimed, PdfPageBase page)
    {
        // Searches downward from the current height in one-point steps for a bottom that a text or
        // image clip reports. On a hit, the height becomes that bottom relative to claimed.Y,
        // minus 1, and the scan restarts from there, at most twice in total. If no step hits, the
        // height is returned unchanged.
        RectangleF ef = r;
        int num = 0;
        bool flag = false;
        float num6 = 0f;
        do
        {
            int num5 = (int) ef.Height;
            while (num5 > 0)
            {
                num6 = claimed.Y + num5;
                PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
                num6 = convertor.ConvertToPixels(num6, PdfGraphicsUnit.Point);
                // The text result feeds straight into the image query, so the image check uses the
                // text-adjusted position.
                num6 = this.TextRegions.GetLastClipBottom(num6);
                num6 = convertor.ConvertFromPixels(num6, PdfGraphicsUnit.Point);
                bool flag3 = num6 != 0f;
                num6 = convertor.ConvertToPixels(num6, PdfGraphicsUnit.Point);
                num6 = this.ImageRegions.GetLastClippedTop(num6);
                num6 = convertor.ConvertFromPixels(num6, PdfGraphicsUnit.Point);
                bool flag4 = num6 != 0f;
                flag = flag3 || flag4;
                if (flag)
                {
                    num6 -= claimed.Y;
                    ef.Height = num6 - 1f;
                    num++;
                    break;
                }
                num5--;
            }
        }
        while (flag && (num < 2));
        return ef.Height;
    }
}
