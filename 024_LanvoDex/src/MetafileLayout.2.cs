/*
 * Lays out a metafile widget on a page by taking the height the base layout allows and moving the
 * cut so it does not pass through text lines or images unless the layout format permits splitting
 * them. Each cut position goes from points to pixels at the metafile's vertical resolution, is
 * adjusted by the text or image region object, and goes back to points. After the height is fixed,
 * hyperlinks above the cut become URI annotations on the page and the rest are moved up for the
 * next page. MeasureHeight2 separately steps downward through the bounds to find the last line
 * that carries text or image content.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.Annotations;
using LanvoDex.Graphics;

#pragma warning disable 1591, 0693, 1572, 1573, 1584, 1587, 1734

internal class MetafileLayout : WidgetPageLayout
{
    public PdfMetafile Metafile
    {
        get { return Widget as PdfMetafile; }
    }

    private PenObject TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private BrushObject ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    public MetafileLayout(PdfMetafile metafile) : base(metafile) { }

    /// <summary>
    /// Takes the hyperlinks already placed on this page out of the metafile's collection, then
    /// rebuilds the collection from a copy with each remaining link's Y reduced by offset; e.g.
    /// offset 600 moves a link at Y 750 to Y 150. The caller's list is cleared as a side effect.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList hyperlinks, float offset)
    {
        foreach (HyperlinkRegion var in hyperlinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(var);
        }
        hyperlinks.Clear();
        hyperlinks = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkRegion var in hyperlinks)
        {
            RectangleF rectangelfTemp = var.gqt();
            float num = rectangelfTemp.Y - offset;
            var.gqu(new RectangleF(var.gqt().X, num, var.gqt().Width, var.gqt().Height));
            Metafile.HtmlHyperlinksCollection.Add(var);
        }
    }

    /// <summary>
    /// Throws ArgumentNullException when layoutParams is null. When the format is not a
    /// PdfMetafileLayoutFormat, text lines may be split and images may not.
    /// </summary>
    protected override RectangleF LayoutElement(LanvoDex.PdfPageBase page, RectangleF bounds, RectangleF elementBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(@"", 0));
        }
        var bbbb = base.ClampBounds(page, bounds, elementBounds, layoutParams);
        PdfMetafileLayoutFormat paramFormat = layoutParams.Format as PdfMetafileLayoutFormat;
        var splitText = (paramFormat != null ? paramFormat.SplitTextLines : true);
        var splitImage = (paramFormat != null ? paramFormat.SplitImages : false);
        // Snaps the bottom edge (element top plus clamped height) to a text-region position, but
        // only when text lines must stay whole.
        if (TextRegions != null && !splitText)
        {
            float num3 = elementBounds.Y + bbbb.Height;
            LanvoDex.Graphics.PdfUnitConvertor unitCvtrToPixel = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
            num3 = unitCvtrToPixel.ConvertToPixels(num3, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            num3 = TextRegions.yta(num3);
            // When the clamped height exceeds the page's client area, the position moves up 2
            // pixels and is queried again, so the cut lands on an earlier position.
            if (bbbb.Height > page.GetClientSize().Height)
            {
                num3 -= 2f;
                num3 = TextRegions.yta(num3);
            }
            num3 = unitCvtrToPixel.ConvertFromPixels(num3, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float num6 = num3 - elementBounds.Y;
            if (page != null && page.GetClientSize().Height < num6)
            {
                bbbb.Height = page.GetClientSize().Height;
            }
            else
            {
                bbbb.Height = num6;
            }
            // For a nonzero Y the bottom can still pass the client area; the overflow is removed
            // and the new bottom is snapped again. E.g. Y 100, height 800, client height 700:
            // bottom 900, overflow 200, height 600 before snapping.
            if (bbbb.Y != 0f)
            {
                float num7 = bbbb.Y + num6;
                if (num7 > page.GetClientSize().Height)
                {
                    float num8 = page.GetClientSize().Height;
                    float num9 = num7 - num8;
                    bbbb.Height = num6 - num9;
                    num3 = elementBounds.Y + bbbb.Height;
                    num3 = unitCvtrToPixel.ConvertToPixels(num3, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    num3 = TextRegions.yta(num3);
                    num3 = unitCvtrToPixel.ConvertFromPixels(num3, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    num6 = num3 - elementBounds.Y;
                    if (page != null && page.GetClientSize().Height < num6)
                    {
                        bbbb.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        bbbb.Height = num6;
                    }
                }
            }
        }

        // Keeps the current height in num7 so it can be restored if the image snap gives nothing
        // usable.
        if (ImageRegions != null && !splitImage)
        {
            float num7 = bbbb.Height;
            float num8 = elementBounds.Y + bbbb.Height;
            LanvoDex.Graphics.PdfUnitConvertor unitCvtrToPixel = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
            num8 = unitCvtrToPixel.ConvertToPixels(num8, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            num8 = ImageRegions.rnu(num8);
            num8 = unitCvtrToPixel.ConvertFromPixels(num8, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // The snapped value is floored only when it rounds differently from the unsnapped
            // bottom edge.
            if (Math.Round((double)num8) != Math.Round((double)(elementBounds.Y + bbbb.Height)))
            {
                num8 = (float)System.Math.Floor((double)num8);
            }
            float num10 = num8 - elementBounds.Y;

            // A nonzero image height is used only when the text-region query also returns nonzero;
            // if text lines cannot be split, the text snap of the current height wins over the
            // image height.
            if (num10 != 0f && TextRegions.yta() != 0)
            {
                if (TextRegions != null && !splitText)
                {
                    num8 = elementBounds.Y + bbbb.Height;
                    num8 = unitCvtrToPixel.ConvertToPixels(num8, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    num8 = TextRegions.yta(num8);
                    num8 = unitCvtrToPixel.ConvertFromPixels(num8, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    float num = num8 - elementBounds.Y;
                    float num11 = num;
                    if (page != null && page.GetClientSize().Height < num11)
                    {
                        bbbb.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        bbbb.Height = num11;
                    }
                }
                else
                {
                    bbbb.Height = num10;
                }
            }
            else
            {
                bbbb.Height = num7;
            }
        }

        // Each hyperlink whose top lies above the final height becomes a borderless URI annotation
        // on this page and is collected so ShiftHyperlinks can drop it and move the rest up by
        // that height.
        ArrayList arrayList = new ArrayList();
        foreach (HyperlinkRegion get in Metafile.HtmlHyperlinksCollection)
        {
            float before = bbbb.Height;
            if (before > get.gqt().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation pdfUriAnnotation = new LanvoDex.Annotations.PdfUriAnnotation(get.gqt(), get.gqu());
                pdfUriAnnotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(pdfUriAnnotation);
                arrayList.Add(get);
            }
        }
        ShiftHyperlinks(arrayList, bbbb.Height);
        return bbbb;
    }

    /// <summary>
    /// Walks the candidate height down one point at a time from bounds.Height; at each step the
    /// text-region result is converted and passed on to the image-region query. The first nonzero
    /// result sets the height to that position minus the element top minus 1, and the scan repeats
    /// from there, at most twice. If no step gives a nonzero result, the height from the previous
    /// pass, or bounds.Height, is returned.
    /// </summary>
    protected override float MeasureHeight2(RectangleF bounds, RectangleF elementBounds, LanvoDex.PdfPageBase page)
    {
        RectangleF clonedRectangle = bounds;
        int passes = 0;
        Boolean isPrintedLine = false;
        float y = 0;
        do
        {
            int linesLeft = (int)clonedRectangle.Height;
            for (; linesLeft > 0; linesLeft--)
            {
                y = elementBounds.Y + linesLeft;
                LanvoDex.Graphics.PdfUnitConvertor unitCvtrToPixel;
                unitCvtrToPixel = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
                y = unitCvtrToPixel.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                y = TextRegions.ytc(y);
                y = unitCvtrToPixel.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                Boolean isTextLine = (y != 0);
                y = unitCvtrToPixel.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                y = ImageRegions.rnv(y);
                y = unitCvtrToPixel.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                Boolean isImageLine = (y != 0);
                isPrintedLine = isTextLine || isImageLine;
                if (isPrintedLine)
                {
                    y -= elementBounds.Y;
                    clonedRectangle.Height = y - 1f;
                    passes++;
                    break;
                }
            }
        }
        while (isPrintedLine && passes < 2);
        return clonedRectangle.Height;
    }
}
