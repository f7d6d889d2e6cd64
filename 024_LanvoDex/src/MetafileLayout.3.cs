/*
 * Lays out a metafile widget on PDF pages, one block per page, and adjusts where each block ends
 * so the cut falls on a break position of the metafile's text regions and image regions instead of
 * through them, unless the layout format allows splitting. Break positions are looked up in
 * pixels, so each candidate bottom is converted from points to pixels at the metafile's vertical
 * resolution and back. After a block's height is fixed, hyperlinks starting above that height
 * become URI annotations on the page, and the rest are shifted up by the height so they line up
 * with the next block.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;

internal class MetafileLayout : PageLayouter
{
    public MetafileLayout(PdfMetafile metafile)
        : base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        get
        {
            return (GetWidget() as PdfMetafile);
        }
    }

    private PenState TextResultCollection
    {
        get
        {
            return Metafile.TextRegions;
        }
    }

    private BrushState ImageResultCollection
    {
        get
        {

            return Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Removes the links already placed, then rebuilds the collection from the remaining links with
    /// each top moved up by Y; for example, a link at Y 500 after a 400-point block ends at 100.
    /// The caller's list is cleared here, and the parameter is then pointed at a new clone.
    /// </summary>
    internal void RelocateHyperlinks(ArrayList removedHtmlLinks, float Y)
    {
        foreach (HyperlinkRegion link in removedHtmlLinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        removedHtmlLinks.Clear();
        // 备份创建的HTML连接；
        removedHtmlLinks = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        // 重新计算创建的连接
        foreach (HyperlinkRegion link in removedHtmlLinks)
        {
            RectangleF linkrect = link.Bounds;
            float lastLinkY = linkrect.Y - Y;
            link.Bounds = new RectangleF(linkrect.X, lastLinkY, linkrect.Width, linkrect.Height);
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF LayoutBlock(PdfPageBase page, RectangleF Bounds, RectangleF ClipBounds, PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");
        // The base result gives the first guess at the block height; the steps below only move its
        // bottom.
        RectangleF res = base.LayoutBlock(page, Bounds, ClipBounds, param);
        PdfMetafileLayoutFormat format = param.Format as PdfMetafileLayoutFormat;
        // With no metafile format, text lines may be split, so the text pass is skipped, and
        // images may not be split, so the image pass runs.
        bool SplitTextLine = (format == null) ? true : format.SplitTextLines;
        bool SplitImage = (format == null) ? false : format.SplitImages;
        if (this.TextResultCollection != null && !SplitTextLine)
        {
            // Absolute bottom of the block in points, snapped below to the greatest text break
            // position at or before it.
            float Y = ClipBounds.Y + res.Height;
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            Y = unitCvtr.ConvertToPixels(Y, PdfGraphicsUnit.Point);
            Y = this.TextResultCollection.FindMaxBreakLinePosition(Y);
            SizeF pageClientSize = page.GetClientSize();
            // When the block is taller than the page's client area, stepping back 2 pixels and
            // searching again picks an earlier text break.
            if (res.Height > pageClientSize.Height)
            {
                Y -= 2;
                Y = this.TextResultCollection.FindMaxBreakLinePosition(Y);
            }
            Y = unitCvtr.ConvertFromPixels(Y, PdfGraphicsUnit.Point);
            float offset = Y - ClipBounds.Y;
            // Height becomes the distance from the clip top to the snapped break, capped at the
            // page's client height.
            res.Height = (page != null && page.GetClientSize().Height < offset) ? page.GetClientSize().Height : offset;
            // For a block not starting at the top, the bottom must still fit: with res.Y 100,
            // offset 700 and client height 750, overflow is 50, height becomes 650, and that
            // bottom is snapped to a text break again.
            if (res.Y != 0)
            {
                float bottom = res.Y + offset;
                if (bottom > page.GetClientSize().Height)
                {
                    float overflow = bottom - page.GetClientSize().Height;
                    res.Height = offset - overflow;
                    Y = ClipBounds.Y + res.Height;
                    Y = unitCvtr.ConvertToPixels(Y, PdfGraphicsUnit.Point);
                    Y = this.TextResultCollection.FindMaxBreakLinePosition(Y);
                    Y = unitCvtr.ConvertFromPixels(Y, PdfGraphicsUnit.Point);
                    offset = Y - ClipBounds.Y;
                    res.Height = (page != null && page.GetClientSize().Height < offset) ? page.GetClientSize().Height : offset;
                }
            }
        }
        if (this.ImageResultCollection != null && !SplitImage)
        {
            float heigh = res.Height;
            float Y = ClipBounds.Y + res.Height;
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor(this.Metafile.VerticalResolution);
            Y = unitCvtr.ConvertToPixels(Y, PdfGraphicsUnit.Point);
            Y = this.ImageResultCollection.FindMaxBreakLinePosition(Y);
            Y = unitCvtr.ConvertFromPixels(Y, PdfGraphicsUnit.Point);
            // The image break is floored only when it differs, after rounding, from the unsnapped
            // bottom, so a bottom already on a break is kept as is.
            if (Math.Round(Y) != Math.Round(ClipBounds.Y + res.Height))
            {
                Y = (float)Math.Floor(Y);
            }
            float offset = Y - ClipBounds.Y;
            // A zero offset or a zero result from the text lookup keeps the height from before the
            // image pass.
            if (offset == 0 || this.TextResultCollection.FindMaxBreakLinePosition() == 0)
            {
                res.Height = heigh;
            }
            else
            {
                PdfPageBase nextPage = param.Page;
                // The image-based height is used only when the clip area is taller than the page
                // in the layout parameters.
                if (ClipBounds.Height > nextPage.Size.Height)
                {
                    res.Height = offset;
                }
                // After an image adjustment the bottom is snapped to text breaks again so the new
                // cut does not split a text line.
                if (this.TextResultCollection != null && !SplitTextLine)
                {
                    Y = ClipBounds.Y + res.Height;
                    Y = unitCvtr.ConvertToPixels(Y, PdfGraphicsUnit.Point);
                    Y = this.TextResultCollection.FindMaxBreakLinePosition(Y);
                    Y = unitCvtr.ConvertFromPixels(Y, PdfGraphicsUnit.Point);
                    offset = Y - ClipBounds.Y;
                    res.Height = (page != null && page.GetClientSize().Height < offset) ? page.GetClientSize().Height : offset;
                }
                else
                {
                    res.Height = offset;
                }
            }
        }
        ArrayList removedHtmlLinks = new ArrayList();
        foreach (HyperlinkRegion link in this.Metafile.HtmlHyperlinksCollection)
        {
            // Links are compared in coordinates relative to the current block top, which
            // RelocateHyperlinks keeps by shifting them after every block.
            if (res.Height > link.Bounds.Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.Bounds, link.Uri);
                // A zero border width keeps the annotation from drawing a visible frame around the
                // link area.
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                removedHtmlLinks.Add(link);
            }
        }
        RelocateHyperlinks(removedHtmlLinks, res.Height);
        return res;
    }

    /// <summary>
    /// Searches down from the integer part of Bounds.Height one point at a time for the first
    /// candidate where the text or image break lookup returns nonzero, then sets the height to that
    /// break minus the clip top minus 1. The search repeats from the new height at most twice; if
    /// no break is found down to 1, the original height is returned. The image lookup is given the
    /// text lookup's result, not the original candidate. Example: height 300, clip top 0, text
    /// gives 0 and image gives 280, so height becomes 279 and a second pass starts at 279.
    /// </summary>
    protected override float MeasureHeight(RectangleF Bounds, RectangleF ClipBounds, PdfPageBase page)
    {
        RectangleF bounds = Bounds;
        int page_offset = 0;
        bool offseted = false;
        float newDrawOffset = 0;
        do
        {
            int pre_offset = (int)bounds.Height;
            while (pre_offset > 0)
            {
                newDrawOffset = ClipBounds.Y + pre_offset;
                PdfUnitConvertor pc = new PdfUnitConvertor(this.Metafile.VerticalResolution);
                newDrawOffset = pc.ConvertToPixels(newDrawOffset, PdfGraphicsUnit.Point);
                newDrawOffset = this.TextResultCollection.FindMinBreakLinePosition(newDrawOffset);
                newDrawOffset = pc.ConvertFromPixels(newDrawOffset, PdfGraphicsUnit.Point);
                bool condition1 = newDrawOffset != 0;
                newDrawOffset = pc.ConvertToPixels(newDrawOffset, PdfGraphicsUnit.Point);
                newDrawOffset = this.ImageResultCollection.FindMinBreakLinePosition(newDrawOffset);
                newDrawOffset = pc.ConvertFromPixels(newDrawOffset, PdfGraphicsUnit.Point);
                bool condition2 = newDrawOffset != 0;
                offseted = condition1 || condition2;
                if (offseted)
                {
                    newDrawOffset -= ClipBounds.Y;
                    bounds.Height = newDrawOffset - 1;
                    page_offset++;
                    break;
                }
                pre_offset--;
            }
        }
        while (offseted && page_offset < 2);
        return bounds.Height;
    }
}
