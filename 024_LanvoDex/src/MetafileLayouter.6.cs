/*
 * Lays out a PDF metafile page by page, trimming each page's height so that text lines, and by
 * default images, are not cut at the page bottom. Positions are kept in points but converted to
 * pixels with the metafile's vertical resolution before the TextRegions and ImageRegions
 * collections are queried, then converted back. LayoutPage starts from the base class's computed
 * bounds, adjusts the height for text, then for images, and finally turns the hyperlinks inside
 * the laid-out height into page annotations. ShiftHyperlinks then moves the remaining links up for
 * the next page, while MeasureHeight searches downward for a break position.
 */
using System;
using System.Drawing;
using System.Collections;
using ss=LanvoDex.Graphics;

internal class MetafileLayouter : PageLayouter
{
    public MetafileLayouter(ss::PdfMetafile metafile):base(metafile)
    {}

    public ss::PdfMetafile Metafile
    {
        get { return base.GetShapeWidget() as ss::PdfMetafile; }
    }

    private TextRegionCollection TextRegions
    {
        get { return this.Metafile.TextRegions; }
    }

    private ImageRegionCollection ImageRegions
    {
        get { return this.Metafile.ImageRegions; }
    }

    /// <summary>
    /// The entries in hyperlinks are dropped from the metafile's collection, and the collection is
    /// rebuilt from what remains with each entry's Y reduced by offset. For example, Y=700 with
    /// offset 500 becomes 200. The caller's list is cleared here, because only the local variable
    /// is later reassigned to the clone.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList hyperlinks, float offset)
    {
        foreach (HyperlinkEntry iterator in hyperlinks)
        {
            (this.Metafile.HtmlHyperlinksCollection).Remove(iterator);
        }
        hyperlinks.Clear();
        // The clone is iterated while the original collection is cleared and refilled, so the
        // collection is not modified while it is being enumerated.
        hyperlinks = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        (this.Metafile.HtmlHyperlinksCollection).Clear();
        foreach (HyperlinkEntry iterator in hyperlinks)
        {
            RectangleF bounds = iterator.hbo();
            float num = bounds.Y - offset;
            iterator.hbp(new RectangleF(iterator.hbo().X,num, iterator.hbo().Width, iterator.hbo().Height));
            (this.Metafile.HtmlHyperlinksCollection).Add(iterator);
        }
    }

    /// <summary>
    /// Returns the bounds to use on this page, where the height is the part of the metafile placed
    /// here. Hyperlinks are added to page, so page must be non-null when the metafile has any
    /// links.
    /// </summary>
    protected override RectangleF LayoutPage(LanvoDex.PdfPageBase page, RectangleF pageBounds, RectangleF layoutBounds, ss::PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        RectangleF outResult = base.ComputePageBounds(page, pageBounds, layoutBounds, layoutParams);
        ss::PdfTextLayout format = layoutParams.Format;
        ss::PdfMetafileLayoutFormat metafileFormat = format as ss::PdfMetafileLayoutFormat;
        // A format that is not a PdfMetafileLayoutFormat defaults to splitting text lines but not
        // images, so the image adjustment below runs by default.
        bool splitTextLines = (metafileFormat!=null ? metafileFormat.SplitTextLines : true);
        bool splitImages = (metafileFormat!=null ? metafileFormat.SplitImages : false);
        // When text lines must not be split, the bottom edge (layoutBounds.Y plus the height) is
        // moved to the position abnb returns for it in pixels.
        if (this.TextRegions != null && !splitTextLines)
        {
            float multiframepos_ycellpad = layoutBounds.Y + outResult.Height;
            ss::PdfUnitConvertor multiframepos_ycellpad_cvt = new ss::PdfUnitConvertor(this.Metafile.VerticalResolution);
            multiframepos_ycellpad = multiframepos_ycellpad_cvt.ConvertToPixels(multiframepos_ycellpad, ss::PdfGraphicsUnit.Point);
            multiframepos_ycellpad = this.TextRegions.abnb(multiframepos_ycellpad);
            // If the content is taller than the page's client area, the query is repeated 2 pixels
            // higher.
            if (outResult.Height > page.GetClientSize().Height )
            {
                multiframepos_ycellpad -= 2;
                multiframepos_ycellpad = this.TextRegions.abnb(multiframepos_ycellpad);
            }
            multiframepos_ycellpad = multiframepos_ycellpad_cvt.ConvertFromPixels(multiframepos_ycellpad, ss::PdfGraphicsUnit.Point);
            float textHeight = multiframepos_ycellpad - layoutBounds.Y;
            // The height is capped at the page's client height.
            if (page != null && (page.GetClientSize().Height) < textHeight)
                outResult.Height=page.GetClientSize().Height ;
            else
                outResult.Height =textHeight;
            // With a nonzero top, the top plus the text height can still pass the client area. For
            // example, Y=100 and textHeight=800 on a client height of 842 gives a total of 900 and
            // an overflow of 58, so the height becomes 742 and the text bottom is realigned from
            // there.
            if (outResult.Y != 0)
            {
                float outResult_totalHeight = outResult.Y + textHeight;
                if (outResult_totalHeight > page.GetClientSize().Height )
                {
                    float cur_maxHeight = page.GetClientSize().Height ;
                    float over_maxheight = outResult_totalHeight - cur_maxHeight;
                    outResult.Height = textHeight - over_maxheight;
                    multiframepos_ycellpad = layoutBounds.Y + outResult.Height;
                    multiframepos_ycellpad = multiframepos_ycellpad_cvt.ConvertToPixels(multiframepos_ycellpad, ss::PdfGraphicsUnit.Point);
                    multiframepos_ycellpad = this.TextRegions.abnb(multiframepos_ycellpad);
                    multiframepos_ycellpad = multiframepos_ycellpad_cvt.ConvertFromPixels(multiframepos_ycellpad, ss::PdfGraphicsUnit.Point);
                    textHeight = multiframepos_ycellpad - layoutBounds.Y;
                    if (page != null && page.GetClientSize().Height < textHeight)
                        outResult.Height = page.GetClientSize().Height ;
                    else
                        outResult.Height = textHeight;
                }
            }
        }
        // When images must not be split, the height is first saved so it can be restored when the
        // image query gives no usable position.
        if (this.ImageRegions != null && !splitImages)
        {
            float outResult_height = outResult.Height;
            float multiframepos_ycell_imageMultiFrames = layoutBounds.Y + outResult.Height;
            ss::PdfUnitConvertor multiframepos_ycell_imageMultiFrames_cvt = new ss::PdfUnitConvertor(this.Metafile.VerticalResolution);
            multiframepos_ycell_imageMultiFrames = multiframepos_ycell_imageMultiFrames_cvt.ConvertToPixels(multiframepos_ycell_imageMultiFrames, ss::PdfGraphicsUnit.Point);
            multiframepos_ycell_imageMultiFrames = this.ImageRegions.szd(multiframepos_ycell_imageMultiFrames);
            multiframepos_ycell_imageMultiFrames = multiframepos_ycell_imageMultiFrames_cvt.ConvertFromPixels(multiframepos_ycell_imageMultiFrames, ss::PdfGraphicsUnit.Point);
            // The adjusted bottom is floored only when it rounds differently from the unadjusted
            // bottom, so fractional drift from the unit conversion alone leaves it unchanged.
            if (Math.Round(multiframepos_ycell_imageMultiFrames) != Math.Round(layoutBounds.Y + outResult.Height))
            {
                multiframepos_ycell_imageMultiFrames = (float)Math.Floor(multiframepos_ycell_imageMultiFrames);
            }
            float outResult_OffsetY = multiframepos_ycell_imageMultiFrames - layoutBounds.Y;
            // An offset of zero, or an abnb() result of zero, keeps the height as it was before
            // the image step.
            if (outResult_OffsetY == 0)
            {
                outResult.Height = outResult_height;
            }
            else
            {
                if (this.TextRegions.abnb() == 0)
                {
                    outResult.Height = outResult_height;
                }
                else
                {
                    LanvoDex.PdfPageBase layoutPage = layoutParams.Page;
                    // The image offset replaces the height at this point only when the layout area
                    // is taller than the page itself.
                    if (layoutBounds.Height > layoutPage.Size.Height)
                    {
                        outResult.Height = outResult_OffsetY;
                    }
                    // After an image change, the bottom is realigned to the text regions again so
                    // the image step cannot leave a text line cut, and it is again capped at the
                    // client height.
                    if (this.TextRegions != null && !splitTextLines)
                    {
                        multiframepos_ycell_imageMultiFrames = layoutBounds.Y + outResult.Height;
                        multiframepos_ycell_imageMultiFrames = multiframepos_ycell_imageMultiFrames_cvt.ConvertToPixels(multiframepos_ycell_imageMultiFrames, ss::PdfGraphicsUnit.Point);
                        multiframepos_ycell_imageMultiFrames = this.TextRegions.abnb(multiframepos_ycell_imageMultiFrames);
                        multiframepos_ycell_imageMultiFrames = multiframepos_ycell_imageMultiFrames_cvt.ConvertFromPixels(multiframepos_ycell_imageMultiFrames, ss::PdfGraphicsUnit.Point);
                        outResult_OffsetY = multiframepos_ycell_imageMultiFrames - layoutBounds.Y;
                        if (page != null && page.GetClientSize().Height < outResult_OffsetY)
                            outResult.Height = page.GetClientSize().Height;
                        else
                            outResult.Height = outResult_OffsetY;
                    }
                    else
                    {
                        outResult.Height = outResult_OffsetY;
                    }
                }
            }
        }
        // The links are collected first and shifted afterwards, because ShiftHyperlinks rewrites
        // the collection that is being enumerated here.
        ArrayList newlineArray = new ArrayList();
        foreach (HyperlinkEntry iterator in this.Metafile.HtmlHyperlinksCollection)
        {
            // Link Y values are compared with the placed height, so they are relative to the
            // current page's top. ShiftHyperlinks keeps this true for the next page.
            if (outResult.Height > iterator.hbo().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation link = new LanvoDex.Annotations.PdfUriAnnotation(iterator.hbo(), iterator.hbp());
                // A border width of 0 keeps the link area invisible over the rendered content.
                link.Border.Width = 0;
                page.AnnotationsWidget.Add(link);
                newlineArray.Add(iterator);
            }
        }
        this.ShiftHyperlinks(newlineArray, outResult.Height);
        return outResult;
    }

    /// <summary>
    /// Tries candidate heights from the whole-point value of currentBounds.Height down to 1. At
    /// each one, the text query (abnd) is run and its result is then passed through the image query
    /// (sze). A nonzero result ends the scan, and the height becomes that position minus
    /// layoutBounds.Y minus 1. The scan then restarts from the new height, at most twice in all. If
    /// no candidate gives a nonzero result, the last height is returned unchanged.
    /// </summary>
    protected override float MeasureHeight(RectangleF currentBounds, RectangleF layoutBounds, LanvoDex.PdfPageBase page)
    {
        RectangleF blockClip = currentBounds;
        int pagecount = 0;
        bool startOnBreak = false;
        float content_YPos = 0;
        do
        {
            int pageHeight = (int)blockClip.Height;
            while (pageHeight > 0)
            {
                content_YPos = layoutBounds.Y + pageHeight;
                ss::PdfUnitConvertor cvt = new ss::PdfUnitConvertor(this.Metafile.VerticalResolution);
                content_YPos = cvt.ConvertToPixels(content_YPos, ss::PdfGraphicsUnit.Point);
                content_YPos = this.TextRegions.abnd(content_YPos);
                content_YPos = cvt.ConvertFromPixels(content_YPos, ss::PdfGraphicsUnit.Point);
                bool textStartOnBreak = content_YPos != 0;
                content_YPos = cvt.ConvertToPixels(content_YPos, ss::PdfGraphicsUnit.Point);
                content_YPos = this.ImageRegions.sze(content_YPos);
                content_YPos = cvt.ConvertFromPixels(content_YPos, ss::PdfGraphicsUnit.Point);
                bool imageStartOnBreak = content_YPos != 0;
                startOnBreak = textStartOnBreak || imageStartOnBreak;
                if (startOnBreak)
                {
                    content_YPos -= layoutBounds.Y;
                    blockClip.Height = content_YPos - 1;
                    pagecount++;
                    break;
                }
                pageHeight--;
            }
        }
        while (startOnBreak && pagecount < 2);
        return blockClip.Height;
    }

}
