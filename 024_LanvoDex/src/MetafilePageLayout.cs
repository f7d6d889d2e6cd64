/*
 * Lays out a PdfMetafile across pages and decides where each page slice ends. FitBounds starts
 * from the base layouter's bounds and moves the slice bottom with the metafile's text and image
 * region queries, unless the layout format allows lines or images to be split. It then turns the
 * hyperlinks that fall inside the slice into page annotations. ShiftHyperlinks removes those links
 * from the metafile and moves the rest up by the slice height, so the next call can use the same
 * test. MeasureHeight searches downward from a height for a point where the text or image region
 * queries report a split.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafilePageLayout : PdfShapeWidgetLayouter
{
    public MetafilePageLayout(PdfMetafile metafile)
        : base(metafile)
    {
    }

    #region CustomProperties

    public PdfMetafile Metafile
    {
        get { return Widget as PdfMetafile; }
    }

    private TextRegionCollection TextRegions
    {
        get { return Metafile.TextRegions; }
    }


    private ImageRegionCollection ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }


    #endregion

    /// <summary>
    /// Removes the links already placed, then rebuilds the collection so every remaining link
    /// rectangle has its Y reduced by offset. With offset 300, a link at Y 450 ends at Y 150.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList links, float offset)
    {
        foreach (LinkRegion item in links)
        {
            Metafile.HtmlHyperlinksCollection.Remove(item);
        }
        // This clears the caller's list; the parameter is then pointed at a new list, so the
        // caller's list is left empty.
        links.Clear();

        // The clone is needed because the loop below re-adds items to the collection it empties
        // first; enumerating the live collection would not work.
        links = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;

        Metafile.HtmlHyperlinksCollection.Clear();

        foreach (LinkRegion item in links)
        {
            RectangleF r = item.Rectangle;

            item.Rectangle = new RectangleF(r.X, r.Y - offset, r.Width, r.Height);

            Metafile.HtmlHyperlinksCollection.Add(item);
        }
    }

    protected override RectangleF FitBounds(PdfPageBase page,
        RectangleF currentBounds, RectangleF shapeBounds,
        PdfLayoutParams param)
    {
        if (null == param)
            throw new ArgumentNullException("");

        RectangleF r = base.FitBounds(page, currentBounds, shapeBounds, param);

        PdfMetafileLayoutFormat pltf = param.Format as PdfMetafileLayoutFormat;

        // When the format is not a PdfMetafileLayoutFormat, text lines may be split and images may
        // not.
        bool splitLines = null == pltf ? true : pltf.SplitTextLines;

        bool splitImages = null == pltf ? false : pltf.SplitImages;

        float screenY = 0;
        float screenH = 0;

        if (!splitLines && null != TextRegions)
        {
            // The slice bottom is converted from points to metafile pixels at its vertical
            // resolution for the ysp query, then back to points.
            screenY = shapeBounds.Y + r.Height;

            PdfUnitConvertor cvt = new PdfUnitConvertor(Metafile.VerticalResolution);

            screenY = cvt.ConvertToPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            screenY = TextRegions.ysp(screenY);

            // When the slice is taller than the page client area, the position is moved up 2
            // pixels and queried again.
            if (r.Height > page.GetClientSize().Height)
            {
                screenY = screenY - 2;

                screenY = TextRegions.ysp(screenY);
            }

            screenY = cvt.ConvertFromPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            screenH = screenY - shapeBounds.Y;

            // The height is capped at the page client height.
            r.Height = null != page && page.GetClientSize().Height < screenH ? page.GetClientSize().Height : screenH;

            // A slice that starts below the page top and runs past the client height is shortened
            // by the overshoot, and the text query is run again on the new bottom.
            if (r.Y != 0)
            {
                float y4 = r.Y + screenH;

                if (y4 > page.GetClientSize().Height)
                {
                    float dy = y4 - page.GetClientSize().Height;

                    r.Height = screenH - dy;

                    screenY = shapeBounds.Y + r.Height;

                    screenY = cvt.ConvertToPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    screenY = TextRegions.ysp(screenY);

                    screenY = cvt.ConvertFromPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    screenH = screenY - shapeBounds.Y;

                    r.Height = null != page && page.GetClientSize().Height < screenH ? page.GetClientSize().Height : screenH;
                }
            }
        }

        // h keeps the height before the image query, so the earlier height can be restored below.
        if (!splitImages && null != ImageRegions)
        {
            float h = r.Height;

            screenY = shapeBounds.Y + r.Height;

            PdfUnitConvertor cvt = new PdfUnitConvertor(Metafile.VerticalResolution);

            screenY = cvt.ConvertToPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            screenY = ImageRegions.rmt(screenY);

            screenY = cvt.ConvertFromPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            // The image result is floored only when, after rounding, it differs from the current
            // bottom.
            if (Math.Round(screenY) != Math.Round(shapeBounds.Y + r.Height))
            {
                screenY = (float)Math.Floor(screenY);
            }

            screenH = screenY - shapeBounds.Y;

            // When the image query gives no height change, or TextRegions.ysp() returns 0, the
            // earlier height is kept.
            if (screenH == 0 || TextRegions.ysp() == 0)
            {
                r.Height = h;
            }
            else
            {
                PdfPageBase pg = param.Page;

                // The image-adjusted height is applied here only when the shape is taller than the
                // page; the text query below may change it again.
                if (shapeBounds.Height > pg.Size.Height)
                {
                    r.Height = screenH;
                }

                if (!splitLines && null != TextRegions)
                {
                    screenY = shapeBounds.Y + r.Height;

                    screenY = cvt.ConvertToPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    screenY = TextRegions.ysp(screenY);

                    screenY = cvt.ConvertFromPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    screenH = screenY - shapeBounds.Y;

                    r.Height = null != page && page.GetClientSize().Height < screenH ? page.GetClientSize().Height : screenH;
                }
                else
                {
                    r.Height = screenH;
                }
            }
        }

        // Links whose top Y is less than the slice height get a borderless URI annotation on this
        // page and are collected for removal.
        ArrayList moved = new ArrayList();

        IEnumerator e6 = Metafile.HtmlHyperlinksCollection.GetEnumerator();

        try
        {
            while (e6.MoveNext())
            {
                LinkRegion link = (LinkRegion)e6.Current;

                if (r.Height > link.Rectangle.Y)
                {
                    PdfUriAnnotation aa = new PdfUriAnnotation(link.Rectangle, link.Url);

                    aa.Border.Width = 0;

                    page.AnnotationsWidget.Add(aa);

                    moved.Add(link);
                }
            }
        }
        finally
        {
            // The enumerator is disposed in finally so it is released even if adding an annotation
            // throws.
            if (e6 is IDisposable)
                (e6 as IDisposable).Dispose();
        }

        // The remaining links are moved up by the slice height, so on the next page they are
        // measured from the new slice top.
        ShiftHyperlinks(moved, r.Height);

        return r;
    }

    /// <summary>
    /// Truncates the height to whole points, then steps the candidate bottom down one point at a
    /// time until a region query reports a split. Up to two passes are made, and each pass restarts
    /// from the height found before it. When no split is found, the bounds height is returned
    /// unchanged.
    /// </summary>
    protected override float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        RectangleF r = bounds;

        int passes = 0;

        bool split = false;

        float screenY = 0;

        do
        {
            int outHeight = (int)r.Height;

            while (outHeight > 0)
            {
                screenY = shapeBounds.Y + outHeight;

                PdfUnitConvertor cvt = new PdfUnitConvertor(Metafile.VerticalResolution);

                screenY = cvt.ConvertToPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                // The ysr result, not the original bottom, is what goes on to the image query. A
                // result of 0 counts as no split.
                screenY = TextRegions.ysr(screenY);

                screenY = cvt.ConvertFromPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                bool txtSplit = 0 == screenY ? false : true;

                screenY = cvt.ConvertToPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                screenY = ImageRegions.rmu(screenY);

                screenY = cvt.ConvertFromPixels(screenY, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                bool imgSplit = 0 == screenY ? false : true;

                split = txtSplit || imgSplit;

                if (split)
                {
                    screenY = screenY - shapeBounds.Y;

                    // The new height ends one point above the split. For example, with
                    // shapeBounds.Y 100 and a split at 400, the height becomes 299.
                    r.Height = screenY - 1;

                    passes++;

                    break;
                }

                outHeight--;
            }
        }
        while (split && passes < 2);

        return r.Height;
    }
}
