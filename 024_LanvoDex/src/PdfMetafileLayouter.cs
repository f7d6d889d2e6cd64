/*
 * Lays out a metafile widget on a page and, when the layout format turns off SplitTextLines or
 * SplitImages, adjusts the page-break height through the metafile's text and image region
 * collections. LayoutContent starts from the base layout bounds, converts the bottom edge into the
 * metafile's pixel space for each region query and back to points, and clamps the height to the
 * page client area. It then adds URI annotations for the hyperlinks above the break and, through
 * RepositionHyperlinks, shifts the rest up so they are measured from the next part's top.
 * CalculateLayoutHeight runs its own downward scan over the same two collections.
 */
using System;


using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Widget;
using System.Collections.Generic;

/// <summary>
/// Lays out a metafile across pages.
/// </summary>
internal class PdfMetafileLayouter : PdfShapeWidgetLayout
{
    public PdfMetafileLayouter(PdfMetafile isEmf):base (isEmf)
    {
    }

    /// <summary>
    /// Returns null when the widget is not a PdfMetafile, since it casts with as.
    /// </summary>
    public PdfMetafile GetMetafile()
    {
        return GetWidget() as PdfMetafile;
    }

    /// <summary>
    /// Re-read from the metafile on every access; nothing is cached.
    /// </summary>
    private TextRegionCollection getTextRegions
    {
        get
        {
            return GetMetafile().TextRegions;
        }
    }

    private ImageRegionCollection getImageRegions
    {
        get
        {
            return GetMetafile().ImageRegions;
        }
    }

    /// <summary>
    /// Removes the links already placed, clears the caller's list, then re-adds the rest with Y
    /// moved up by startY: a link at 900 with startY 700 ends at 200. Reassigning annotationlist
    /// changes only the local variable.
    /// </summary>
    internal void RepositionHyperlinks(ArrayList annotationlist, float startY)
    {
        HtmlHyperlink annotation;
        foreach (HtmlHyperlink u in annotationlist)
        {
            this.GetMetafile().HtmlHyperlinksCollection.Remove(u);
        }
        annotationlist.Clear();
        // Copied before the collection is cleared so the links can be re-added to it.
        annotationlist = this.GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        this.GetMetafile().HtmlHyperlinksCollection.Clear();

        foreach (object u in annotationlist)
        {
            annotation = (HtmlHyperlink)u;
            RectangleF annotationBounds = annotation.hni();
            float helpY = annotationBounds.Y - startY;
            annotation.hnj(new RectangleF(annotationBounds.X, helpY,
                    annotationBounds.Width, annotationBounds.Height));
            this.GetMetafile().HtmlHyperlinksCollection.Add(annotation);
        }
    }

    protected override RectangleF LayoutContent(PdfPageBase currentPage, RectangleF layoutRectangle, RectangleF clipRectangle, PdfLayoutParams htmlLayoutParams)
    {
        RectangleF result = new RectangleF();
        if (htmlLayoutParams == null)
        {
            throw new System.ArgumentNullException("htmlLayoutParams");
        }

        result = base.GetLayoutBounds(currentPage, layoutRectangle, clipRectangle, htmlLayoutParams);
        PdfTextLayout format = htmlLayoutParams.Format;
        PdfMetafileLayoutFormat fmt = format as PdfMetafileLayoutFormat;

        // Without a PdfMetafileLayoutFormat, text lines may split and images may not.
        bool splitTextLines = fmt != null ? fmt.SplitTextLines : true;
        bool splitImages = fmt != null ? fmt.SplitImages : false;

        if (getTextRegions != null && !splitTextLines)
        {
            // The bottom edge goes to pixels at the metafile's vertical resolution for zwg, then
            // back to points.
            float origYFromTop = clipRectangle.Y + result.Height;
            PdfUnitConvertor textConvertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
            origYFromTop = textConvertor.ConvertToPixels(origYFromTop, PdfGraphicsUnit.Point);
            origYFromTop = getTextRegions.zwg(origYFromTop);
            // When the bounds are taller than the client area, the edge steps back 2 pixels and is
            // adjusted again.
            if (result.Height > currentPage.GetClientSize().Height)
            {
                origYFromTop = origYFromTop - 2;
                origYFromTop = getTextRegions.zwg(origYFromTop);
            }
            origYFromTop = textConvertor.ConvertFromPixels(origYFromTop, PdfGraphicsUnit.Point);
            float metafileHeight = origYFromTop - clipRectangle.Y;
            float dHeight = currentPage == null ? metafileHeight : (currentPage.GetClientSize().Height >= metafileHeight ?
              metafileHeight: currentPage.GetClientSize().Height);
            result.Height = dHeight;
            // A block not starting at the top has its overflow trimmed and the edge re-snapped: Y
            // 100 with height 700 on a 750 client area ends at 800, so 50 is cut, giving 650
            // before re-snapping.
            if (result.Y != 0)
            {
                float newEndY = result.Y + metafileHeight;
                if (newEndY > currentPage.GetClientSize().Height)
                {
                    float diff = newEndY - currentPage.GetClientSize().Height;
                    result.Height = metafileHeight - diff;
                    origYFromTop = clipRectangle.Y + result.Height;
                    origYFromTop = textConvertor.ConvertToPixels(origYFromTop, PdfGraphicsUnit.Point);
                    origYFromTop = getTextRegions.zwg(origYFromTop);
                    origYFromTop = textConvertor.ConvertFromPixels(origYFromTop, PdfGraphicsUnit.Point);
                    metafileHeight = origYFromTop - clipRectangle.Y ;
                    dHeight = currentPage == null ? metafileHeight : (currentPage.GetClientSize().Height >= metafileHeight ?
                  metafileHeight : currentPage.GetClientSize().Height);
                    result.Height = dHeight;
                }
            }
        }
        if (getImageRegions != null && !splitImages)
        {
            float orighYFromTop = result.Height;
            float origYFromTop = clipRectangle.Y + result.Height;
            PdfUnitConvertor otitConvertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
            origYFromTop = otitConvertor.ConvertToPixels(origYFromTop, PdfGraphicsUnit.Point);
            origYFromTop = getImageRegions.spt(origYFromTop);
            origYFromTop = otitConvertor.ConvertFromPixels(origYFromTop, PdfGraphicsUnit.Point);
            // Floored only when the adjusted edge rounds differently from the original edge.
            if (Math.Round(origYFromTop) != Math.Round(clipRectangle.Y + result.Height))
            {
                origYFromTop = (float)Math.Floor(origYFromTop);
            }
            float imageHeight = origYFromTop - clipRectangle.Y;
            // A zero image height, or zwe() returning 0 on the text regions, keeps the height from
            // before the image step.
            if (imageHeight == 0 || getTextRegions.zwe() == 0)
            {
                result.Height = orighYFromTop;
            }
            else
            {
                PdfPageBase page = htmlLayoutParams.Page;
                if (clipRectangle.Height > page.Size.Height)
                {
                    result.Height = imageHeight;
                }
                // When text lines may not split, the edge is re-snapped through the text regions
                // and clamped to the client height.
                if (getTextRegions == null || splitTextLines)
                {
                    result.Height = imageHeight;
                }
                else
                {
                    origYFromTop = clipRectangle.Y + result.Height;
                    origYFromTop = otitConvertor.ConvertToPixels(origYFromTop, PdfGraphicsUnit.Point);
                    origYFromTop = getTextRegions.zwg(origYFromTop);
                    origYFromTop = otitConvertor.ConvertFromPixels(origYFromTop, PdfGraphicsUnit.Point);
                    imageHeight = origYFromTop - clipRectangle.Y ;
                    float hHeight = currentPage == null ? imageHeight : (currentPage.GetClientSize().Height >= imageHeight ?
              imageHeight : currentPage.GetClientSize().Height);
                    result.Height = hHeight;
                }
            }
        }
        // Each hyperlink whose top lies above the break gets a borderless URI annotation on this
        // page and is collected for removal.
        ArrayList annotationlist = new ArrayList();
        foreach (HtmlHyperlink annotation in this.GetMetafile().HtmlHyperlinksCollection)
        {
            if (result.Height > annotation.hni().Y)
            {
                PdfUriAnnotation revAnnotation = new PdfUriAnnotation(annotation.hni(), annotation.hnj());
                revAnnotation.Border.Width = 0f;
                currentPage.AnnotationsWidget.Add(revAnnotation);
                annotationlist.Add(annotation);
            }
        }
        RepositionHyperlinks(annotationlist, result.Height);
        return result;
    }


    /// <summary>
    /// Scans r downward from the bounds height: clipBounds.Y plus r goes to pixels, through zwe on
    /// the text regions, and that result is fed to spu on the image regions; the first r where
    /// either returns nonzero stops the scan. The height becomes that final value minus
    /// clipBounds.Y minus 1, and the scan runs once more from there; if no r hits, the current
    /// height is returned.
    /// </summary>
    protected override float CalculateLayoutHeight(RectangleF origBounds, RectangleF clipBounds, PdfPageBase page)
    {
        bool u = false;
        int r = 0;
        RectangleF bounds = origBounds;
        int a = 0;
        bool v = false;
        float x = 0;
        bool w;
        PdfUnitConvertor y;
        do
        {
            u = false;
            r = (int)bounds.Height;
            for (; 0 < r; --r)
            {
                x = clipBounds.Y + r;
                y = new PdfUnitConvertor(this.GetMetafile().VerticalResolution);
                x = y.ConvertToPixels(x, PdfGraphicsUnit.Point);
                x = this.getTextRegions.zwe(x);
                x = y.ConvertFromPixels(x, PdfGraphicsUnit.Point);
                w = (x != 0);
                x = y.ConvertToPixels(x, PdfGraphicsUnit.Point);
                x = this.getImageRegions.spu(x);
                x = y.ConvertFromPixels(x, PdfGraphicsUnit.Point);
                v = (x != 0);
                u = w ? true : v;
                if (u)
                {
                    break;
                }
            }
            if (!u)
            {
                break;
            }
            x -= clipBounds.Y;
            bounds.Height = x - 1;
            ++a;
        }
        while (a < 2);
        
        return bounds.Height;
    }
}
