/*
 * Lays a metafile out on a page and shortens the laid-out height so the page break avoids cutting
 * through text lines or images when the layout format forbids splitting them. Every trim follows
 * the same round trip: the bottom in points is converted to pixels at the metafile's vertical
 * resolution, passed to a region query, and converted back to points. It is then clamped to the
 * page's client height. After the height is settled, hyperlinks starting above it become URI
 * annotations on this page. ShiftHyperlinks then removes those links and moves the remaining ones
 * up by the kept height for the next page.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;

/// <summary>
/// All members reach the metafile through GetMetafile, which uses an as cast, so a shape widget of
/// another type yields null and the properties then throw NullReferenceException.
/// </summary>
internal class MetafileLayout : ShapeWidgetLayouter
{
    #region Constructors
    public MetafileLayout(PdfMetafile metafile)
        : base(metafile)
    {
    }
    #endregion

    #region Properties
    public PdfMetafile GetMetafile()
    {
        return this.GetShapeWidget() as PdfMetafile;
    }
    private PenObject TextRegions
    {
        get
        {
            return this.GetMetafile().TextRegions;
        }
    }
    private BrushObject ImageRegions
    {
        get
        {
            return this.GetMetafile().ImageRegions;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Reassigning the hyperlinks parameter does not reach the caller, but the caller's list is
    /// cleared. The remaining links are re-added with Y reduced by left; for example, a link at Y
    /// 900 with left 700 ends up at Y 200.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList hyperlinks, float left)
    {
        foreach (HtmlHyperlink hyperlink in hyperlinks)
        {
            this.GetMetafile().HtmlHyperlinksCollection.Remove(hyperlink);
        }
        hyperlinks.Clear();
        hyperlinks = this.GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        this.GetMetafile().HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink hyperlink in hyperlinks)
        {
            float rawindex = hyperlink.Rectangle.Y - left;
            hyperlink.Rectangle = new RectangleF(hyperlink.Rectangle.X, rawindex, hyperlink.Rectangle.Width, hyperlink.Rectangle.Height);
            this.GetMetafile().HtmlHyperlinksCollection.Add(hyperlink);
        }
    }
    #endregion

    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF layoutArea, RectangleF clipBounds, PdfLayoutParams param)
    {
        // Only param is checked here; page is dereferenced later without the null checks used
        // elsewhere in this method.
        if (param == null)
            throw new ArgumentNullException("parameter");
        RectangleF bounds = base.LayoutPage(page, layoutArea, clipBounds, param);
        PdfTextLayout format = param.Format;
        PdfMetafileLayoutFormat metafileLayoutFormat = format as PdfMetafileLayoutFormat;
        // Without a metafile layout format, text lines may be split, so text trimming is skipped,
        // but images are not split, so image trimming runs.
        bool splitTextLines = (metafileLayoutFormat != null) ? metafileLayoutFormat.SplitTextLines : true;
        bool splitImages = (metafileLayoutFormat != null) ? metafileLayoutFormat.SplitImages : false;
        if (this.TextRegions != null && !splitTextLines)
        {
            float maxBottom = clipBounds.Y + bounds.Height;
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor(this.GetMetafile().VerticalResolution);
            maxBottom = unitCvtr.ConvertToPixels(maxBottom, PdfGraphicsUnit.Point);
            maxBottom = this.TextRegions.TrimWithAdjacentTextTop(maxBottom);
            // When the laid-out content is taller than the client area, the bottom is pulled up 2
            // pixels and trimmed again so it does not sit on the same text line.
            if (bounds.Height > page.GetClientSize().Height)
            {
                maxBottom -= 2f;
                maxBottom = this.TextRegions.TrimWithAdjacentTextTop(maxBottom);
            }
            maxBottom = unitCvtr.ConvertFromPixels(maxBottom, PdfGraphicsUnit.Point);
            float res = maxBottom - clipBounds.Y;
            SizeF dd2;
            if (page != null)
            {
                dd2 = page.GetClientSize();
                if (dd2.Height < res)
                {
                    SizeF dd3;
                    if (page != null)
                    {
                        dd3 = page.GetClientSize();
                        res = dd3.Height;
                    }
                }
            }
            bounds.Height = res;
            // This single-pass loop runs only for a non-zero Y: if Y plus the height overruns the
            // client height, the overrun is removed and text trimming is redone; for example, Y
            // 100, height 750 and client 800 give an overrun of 50 and a height of 700.
            if (bounds.Y != 0)
            {
                for (int i = 0; i < 1; i++)
                {
                    float offset1 = bounds.Y + res;
                    SizeF dd4;
                    if (offset1 > (dd4 = page.GetClientSize()).Height)
                    {
                        SizeF dd5 = page.GetClientSize();
                        float offset = offset1 - dd5.Height;
                        bounds.Height = res - offset;
                        maxBottom = clipBounds.Y + bounds.Height;
                        maxBottom = unitCvtr.ConvertToPixels(maxBottom, PdfGraphicsUnit.Point);
                        maxBottom = this.TextRegions.TrimWithAdjacentTextTop(maxBottom);
                        maxBottom = unitCvtr.ConvertFromPixels(maxBottom, PdfGraphicsUnit.Point);
                        res = maxBottom - clipBounds.Y;
                        SizeF dd6;
                        if (page != null)
                        {
                            dd6 = page.GetClientSize();
                            if (dd6.Height < res)
                            {
                                SizeF dd7;
                                if (page != null)
                                {
                                    dd7 = page.GetClientSize();
                                    res = dd7.Height;
                                }
                            }
                        }
                        bounds.Height = res;
                    }
                }
            }
        }
        if (this.ImageRegions != null && !splitImages)
        {
            // The original height is kept so it can be restored when the image query leaves
            // nothing to split at.
            float htmlHeight = bounds.Height;
            float maxBottom = clipBounds.Y + bounds.Height;
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor(this.GetMetafile().VerticalResolution);
            maxBottom = unitCvtr.ConvertToPixels(maxBottom, PdfGraphicsUnit.Point);
            maxBottom = this.ImageRegions.BottomWithTopElementTop(maxBottom);
            maxBottom = unitCvtr.ConvertFromPixels(maxBottom, PdfGraphicsUnit.Point);
            // The bottom is floored only when the image query moved it by at least a rounded
            // point, so an unchanged bottom keeps its fractional part.
            if (Math.Round((double)maxBottom) != Math.Round((double)(clipBounds.Y + bounds.Height)))
            {
                maxBottom = (float)Math.Floor((double)maxBottom);
            }
            float imageSplitBottom = maxBottom - clipBounds.Y;
            if (imageSplitBottom == 0 || this.TextRegions.GetCount() == 0)
            {
                bounds.Height = htmlHeight;
            }
            else
            {
                PdfPageBase currentPage = param.Page;
                // The image-based height replaces the current one only when the clip is taller
                // than the page; text trimming is then redone from whichever height stands.
                if (clipBounds.Height > currentPage.Size.Height)
                {
                    bounds.Height = imageSplitBottom;
                }
                if (this.TextRegions != null && !splitTextLines)
                {
                    maxBottom = clipBounds.Y + bounds.Height;
                    maxBottom = unitCvtr.ConvertToPixels(maxBottom, PdfGraphicsUnit.Point);
                    maxBottom = this.TextRegions.TrimWithAdjacentTextTop(maxBottom);
                    maxBottom = unitCvtr.ConvertFromPixels(maxBottom, PdfGraphicsUnit.Point);
                    imageSplitBottom = maxBottom - clipBounds.Y;
                    float res = imageSplitBottom;
                    if (page != null && page.GetClientSize().Height < imageSplitBottom)
                    {
                        res = page.GetClientSize().Height;
                    }
                    bounds.Height = res;
                }
                else
                {
                    bounds.Height = imageSplitBottom;
                }
            }
        }
        // A link counts as placed when its top lies above the kept height; its annotation gets a
        // zero-width border, and only placed links are removed and the rest shifted.
        ArrayList uriAnnotationCollection = new ArrayList();
        foreach (HtmlHyperlink hyperlink in this.GetMetafile().HtmlHyperlinksCollection)
        {
            if (bounds.Height > hyperlink.Rectangle.Y)
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(hyperlink.Rectangle, hyperlink.Uri);
                uriAnnotation.Border.Width = 0;
                page.AnnotationsWidget.Add(uriAnnotation);
                uriAnnotationCollection.Add(hyperlink);
            }
        }
        this.ShiftHyperlinks(uriAnnotationCollection, bounds.Height);
        return bounds;
    }

    /// <summary>
    /// Scans integer heights downward from the truncated html height; for each candidate it trims
    /// the bottom first by text bottoms and then by image tops. The first non-zero result sets the
    /// height to that bottom minus Y minus 1, and the search repeats from there at most twice. For
    /// example, Y 50 and height 300 test 350; a trim to 320 gives 269, and the second pass starts
    /// from 269. If no candidate gives a non-zero result, or the height is at most 0, the height
    /// comes back unchanged.
    /// </summary>
    protected override float CalculateFittingHeight(RectangleF htmlbound, RectangleF initLayoutBound, PdfPageBase currPage)
    {
        RectangleF html = htmlbound;
        int attempts = 0;
        bool found = false;
        float secondHeight = 0;
        do
        {
            int height = (int)html.Height;
            while (height > 0)
            {
                secondHeight = initLayoutBound.Y + height;
                PdfUnitConvertor unitCvtr = new PdfUnitConvertor(this.GetMetafile().VerticalResolution);
                secondHeight = unitCvtr.ConvertToPixels(secondHeight, PdfGraphicsUnit.Point);
                secondHeight = this.TextRegions.TrimWithAdjacentTextBottom(secondHeight);
                secondHeight = unitCvtr.ConvertFromPixels(secondHeight, PdfGraphicsUnit.Point);
                bool textFound = secondHeight != 0f;
                secondHeight = unitCvtr.ConvertToPixels(secondHeight, PdfGraphicsUnit.Point);
                secondHeight = this.ImageRegions.TopWithTopElementBottom(secondHeight);
                secondHeight = unitCvtr.ConvertFromPixels(secondHeight, PdfGraphicsUnit.Point);
                bool imageFound = secondHeight != 0f;
                found = textFound || imageFound;
                if (found)
                {
                    secondHeight -= initLayoutBound.Y;
                    html.Height = secondHeight - 1f;
                    attempts++;
                    break;
                }
                height--;
            }
        }
        while (found && attempts < 2);
        return html.Height;
    }
}
