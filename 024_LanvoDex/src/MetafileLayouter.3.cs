/*
 * Decides how much of a metafile fits on the current page. Unless the layout format allows
 * splitting, the cut is converted to pixels, snapped to a boundary reported by the text or image
 * region objects, converted back to points and clamped to the page's client height. Hyperlinks
 * whose top falls inside the placed height become URI annotations. The remaining links are shifted
 * up by that height, so their positions count from the next page's start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : PageLayouter
{
    public MetafileLayouter(PdfMetafile owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Returns null when the owning widget is not a PdfMetafile.
    /// </summary>
    public PdfMetafile Metafile()
    {
        return this.Widget() as PdfMetafile;
    }


    private PenHandle TextRegions()
    {
        return this.Metafile().TextRegions;
    }

    private FontHandle2 ImageRegions()
    {
        return this.Metafile().ImageRegions;
    }

    /// <summary>
    /// Removes the already placed links, then moves every remaining link up by diff; a link at Y
    /// 500 with diff 300 ends at Y 200. The parameter is reassigned to a clone, so the caller's
    /// list is only cleared.
    /// </summary>
    internal void RepositionHyperlinks(ArrayList needToDelHyperlinkList, float diff)
    {
        foreach (HtmlHyperlink hyperLinkItem in needToDelHyperlinkList)
        {
            this.Metafile().HtmlHyperlinksCollection.Remove(hyperLinkItem);
        }
        needToDelHyperlinkList.Clear();

        //save hyper links into a list.
        needToDelHyperlinkList = this.Metafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        // Emptied and refilled so that each link is re-added with its shifted bounds.
        this.Metafile().HtmlHyperlinksCollection.Clear();

        foreach (HtmlHyperlink hyperlink in needToDelHyperlinkList)
        {
            RectangleF bounds = hyperlink.gva();
            float top = bounds.Y - diff;
            hyperlink.gvb(new RectangleF(hyperlink.gva().X, top, hyperlink.gva().Width,
                hyperlink.gva().Height));

            //Add into hyperlinks collections.
            this.Metafile().HtmlHyperlinksCollection.Add(hyperlink);
        }
    }

    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF layoutArea, RectangleF parentBounds, PdfLayoutParams layoutFormat)
    {
        if (layoutFormat == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        RectangleF bounds = base.FillBounds(page, layoutArea, parentBounds, layoutFormat);
        PdfTextLayout textLayout = layoutFormat.Format;
        PdfMetafileLayoutFormat format = textLayout as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split but images may not.
        bool splitTextLines = (format == null) ? true : format.SplitTextLines;
        bool splitImages = (format == null) ? false : format.SplitImages;
        // Snapping works in pixels at the metafile's vertical resolution, so the bottom edge goes
        // to pixels, through abfc, and back to points.
        if (TextRegions() != null && !splitTextLines)
        {
            float top = parentBounds.Y + bounds.Height;
            PdfUnitConvertor unitcvt = new PdfUnitConvertor(Metafile().VerticalResolution);
            top = unitcvt.ConvertToPixels(top, PdfGraphicsUnit.Point);
            top = TextRegions().abfc(top);
            // When the filled height exceeds the client area, the pixel position moves up 2 before
            // it is snapped again.
            if (bounds.Height > page.GetClientSize().Height)
            {
                top -= 2;
                top = TextRegions().abfc(top);
            }
            top = unitcvt.ConvertFromPixels(top, PdfGraphicsUnit.Point);
            float height = top - parentBounds.Y;
            bounds.Height = height;
            if (page != null
                && page.GetClientSize().Height < bounds.Height)
            {
                bounds.Height = page.GetClientSize().Height;
            }
            // For a block that starts below the page top, the overflow is removed and the cut is
            // snapped again. With Y 100 and height 800 on an 842 client height, diff is 58 and the
            // height is 742 before snapping.
            if (bounds.Y != 0)
            {
                float totalHeight = bounds.Y + height;
                if (totalHeight > page.GetClientSize().Height)
                {
                    float diff = totalHeight - page.GetClientSize().Height;
                    bounds.Height = height - diff;

                    top = parentBounds.Y + bounds.Height;
                    top = unitcvt.ConvertToPixels(top, PdfGraphicsUnit.Point);
                    top = TextRegions().abfc(top);
                    top = unitcvt.ConvertFromPixels(top, PdfGraphicsUnit.Point);
                    height = top - parentBounds.Y;
                    bounds.Height = height;
                    if (page != null
                        && page.GetClientSize().Height < bounds.Height)
                    {
                        bounds.Height = page.GetClientSize().Height;
                    }
                }
            }
        }

        if (ImageRegions() != null && !splitImages)
        {
            float height = bounds.Height;
            float top = parentBounds.Y + bounds.Height;
            PdfUnitConvertor unitcvt = new PdfUnitConvertor(Metafile().VerticalResolution);
            top = unitcvt.ConvertToPixels(top, PdfGraphicsUnit.Point);
            top = ImageRegions().ssx(top);
            top = unitcvt.ConvertFromPixels(top, PdfGraphicsUnit.Point);
            // If image snapping moved the bottom to a different whole point, the new value is
            // floored.
            if (Math.Round(top) != Math.Round(parentBounds.Y + bounds.Height))
            {
                top = (float)Math.Floor(top);
            }

            float newHeight = top - parentBounds.Y;
            // A zero snapped height, or abfc() returning 0, keeps the height from before image
            // snapping.
            if (newHeight == 0 || TextRegions().abfc() == 0)
            {
                bounds.Height = height;
            }
            else
            {
                PdfPageBase currentPage = layoutFormat.Page;
                // The image-snapped height is used only when the parent block is taller than the
                // layout page; if text snapping is required, it then runs from the current height.
                if (parentBounds.Height > currentPage.Size.Height)
                {
                    bounds.Height = newHeight;
                }
                if (TextRegions() != null && !splitTextLines)
                {
                    top = parentBounds.Y + bounds.Height;
                    top = unitcvt.ConvertToPixels(top, PdfGraphicsUnit.Point);
                    top = TextRegions().abfc(top);
                    top = unitcvt.ConvertFromPixels(top, PdfGraphicsUnit.Point);
                    newHeight = top - parentBounds.Y;
                    bounds.Height = newHeight;
                    if (page != null
                        && page.GetClientSize().Height < bounds.Height)
                    {
                        bounds.Height = page.GetClientSize().Height;
                    }
                }
                else
                {
                    bounds.Height = newHeight;
                }
            }
        }

        #region Hyper link

        //store all the added hyper links.
        ArrayList needToDelHyperlinkList = new ArrayList();

        //Add into hyper links
        foreach (HtmlHyperlink hyperlink in
            this.Metafile().HtmlHyperlinksCollection)
        {
            // A link is placed when its top lies within the placed height; its Y counts from where
            // the remaining metafile starts, because RepositionHyperlinks shifts it.
            if (bounds.Height > hyperlink.gva().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(hyperlink.gva(), hyperlink.gvb());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                needToDelHyperlinkList.Add(hyperlink);
            }
        }

        RepositionHyperlinks(needToDelHyperlinkList, bounds.Height);
        #endregion

        return bounds;
    }

    /// <summary>
    /// Steps the proposed height down one point at a time until its bottom snaps to a nonzero text
    /// (abfe) or image (ssy) boundary, then sets the height one point above that boundary. The
    /// search repeats from the new height, for at most two passes. It returns the last aligned
    /// height, or the input height if none aligns.
    /// </summary>
    protected override float MeasureBlockHeight(RectangleF bounds, RectangleF parentBounds, PdfPageBase page)
    {
        bool aligned = false;
        float top = 0;
        RectangleF newBounds = bounds;
        int maxPassNum = 2;
        int numPass = 0;
        do
        {
            aligned = false;
            int proposedHeight = (int)newBounds.Height;
            while (proposedHeight > 0)
            {
                top = parentBounds.Y + proposedHeight;
                PdfUnitConvertor unitcvt = new PdfUnitConvertor(Metafile().VerticalResolution);
                top = unitcvt.ConvertToPixels(top, PdfGraphicsUnit.Point);
                top = TextRegions().abfe(top);
                top = unitcvt.ConvertFromPixels(top, PdfGraphicsUnit.Point);
                bool alignText = top != 0;
                top = unitcvt.ConvertToPixels(top, PdfGraphicsUnit.Point);
                // The image lookup takes the text-snapped value, not the original bottom.
                top = ImageRegions().ssy(top);
                top = unitcvt.ConvertFromPixels(top, PdfGraphicsUnit.Point);
                bool alignImage = (top != 0);
                aligned = alignText || alignImage;
                if (aligned)
                {
                    // With a parent Y of 100 and a boundary at 580, the height becomes 479, and
                    // the next pass starts from there.
                    top -= parentBounds.Y;
                    newBounds.Height = top - 1;
                    numPass++;
                    break;
                }
                proposedHeight--;
            }
        }
        while (aligned && numPass < maxPassNum);
        return newBounds.Height;
    }
}
