/*
 * Lays a metafile shape out one page slice at a time. Unless the layout format allows splitting,
 * LayoutPage adjusts each slice's height with the text-region and image-region helpers of the
 * metafile. Those helpers work in pixels at the metafile's vertical resolution, so each query
 * converts from points to pixels and back. Hyperlinks that fall inside the final slice become URI
 * annotations on the page. ShiftHyperlinks then moves the remaining links up by the slice height,
 * so the next page's pass sees them in its own coordinates. CalculateFittedHeight searches
 * downward from the current height for a position that the region helpers report as nonzero.
 */
#pragma warning disable 1591

using System;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System.Collections;
using System.Drawing;

internal class MetafileLayouter : ShapeWidgetLayout
{
    public MetafileLayouter(PdfMetafile metafile) : base(metafile) {
    }

    /// <summary>
    /// The `as` cast yields null when the base widget is not a PdfMetafile.
    /// </summary>
    public PdfMetafile GetMetafile() {
        return base.Widget() as PdfMetafile;
    }

    private PenState GetTextRegions() {
        return GetMetafile().TextRegions;
    }

    private BrushState GetImageRegions() {
        return GetMetafile().ImageRegions;
    }

    /// <summary>
    /// The caller's list is cleared, and the local reference is then pointed at a clone. Every link
    /// left in the collection is re-added with Y reduced by offset. For example, a link at Y=900
    /// with offset 700 moves to Y=200.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList hyperlinks, float offset) {
        foreach (HyperlinkItem obj in hyperlinks)
        {
            GetMetafile().HtmlHyperlinksCollection.Remove(obj);
        }
        hyperlinks.Clear();
        // The links are cloned first because the collection is cleared and refilled while they are
        // being enumerated.
        hyperlinks = GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        GetMetafile().HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem obj in hyperlinks)
        {
            RectangleF bounds = obj.gum();
            float num = bounds.Y - offset;
            obj.gun(new RectangleF(obj.gum().X, num, obj.gum().Width, obj.gum().Height));
            GetMetafile().HtmlHyperlinksCollection.Add(obj);
        }
    }

    protected override RectangleF LayoutPage(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param) {
        if (param == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        RectangleF bounds = base.ResolveBounds(page, currentBounds, shapeBounds, param);
        PdfTextLayout format = param.Format;
        PdfMetafileLayoutFormat metafileLayoutFormat = format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines count as splittable and images do not. In
        // that case only the image adjustment below runs.
        bool flag1 = metafileLayoutFormat == null ? true : metafileLayoutFormat.SplitTextLines;
        bool flag2;
        if (metafileLayoutFormat == null)
            flag2 = false;
        else
            flag2 = metafileLayoutFormat.SplitImages;
        // The slice bottom is converted to pixels, passed through zea, and converted back. The new
        // height is that result minus shapeBounds.Y, capped at the page's client height.
        if (GetTextRegions() != null && !flag1) {
            float num1 = shapeBounds.Y + bounds.Height;
            LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
            float pixels = pdfUnitConvertor.ConvertToPixels(num1, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float zea = GetTextRegions().zea(pixels);
            // When the slice is taller than the client area, the pixel result is moved back 2
            // pixels and zea is queried again.
            if (bounds.Height > page.GetClientSize().Height) {
                zea -= 2f;
                zea = GetTextRegions().zea(zea);
            }
            float from = pdfUnitConvertor.ConvertFromPixels(zea, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height1 = from - shapeBounds.Y;
            bounds.Height = page != null && page.GetClientSize().Height < height1 ? page.GetClientSize().Height : height1;
            // A slice that starts below the page top can still overflow. For example, Y=100 with
            // height1=750 on an 800-high client area overflows by 50, so the height becomes 700
            // and is re-queried through zea.
            if (bounds.Y != 0.0) {
                float num2 = bounds.Y + height1;
                if ((double)num2 > (double)page.GetClientSize().Height) {
                    num2 -= (float)page.GetClientSize().Height;
                    bounds.Height = height1 - num2;
                    float num3 = shapeBounds.Y + bounds.Height;
                    float pixelsError1 = pdfUnitConvertor.ConvertToPixels(num3, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    float num4 = GetTextRegions().zea(pixelsError1);
                    float from1 = pdfUnitConvertor.ConvertFromPixels(num4, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    float height2 = from1 - shapeBounds.Y;
                    bounds.Height = page != null && page.GetClientSize().Height < height2 ? page.GetClientSize().Height : height2;
                }
            }
        }
        if (GetImageRegions() != null && !flag2) {
            // height3 keeps the height from the text step so it can be restored when the image
            // query yields nothing usable.
            float height3 = bounds.Height;
            float num1 = shapeBounds.Y + bounds.Height;
            LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
            float pixels1 = pdfUnitConvertor.ConvertToPixels(num1, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float rxk = GetImageRegions().rxk(pixels1);
            float num2 = pdfUnitConvertor.ConvertFromPixels(rxk, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // The converted value is kept when it rounds to the same value as the current bottom,
            // and floored otherwise. For example, 612.7 against a bottom of 612.9 stays 612.7, but
            // against a bottom of 640 it becomes 612.
            float pixelsError2 = System.Math.Round((double)num2) == System.Math.Round((double)(shapeBounds.Y + bounds.Height)) ? num2 : (float)System.Math.Floor((double)num2);
            float num3 = pixelsError2 - shapeBounds.Y;
            if ((double)num3 == 0.0 || GetTextRegions().zea() == 0)
                bounds.Height = height3;
            else {
                if (shapeBounds.Height > param.Page.Size.Height)
                    bounds.Height = num3;
                // When text splitting is off, the image-derived height is realigned through zea so
                // the cut also satisfies the text regions. Otherwise the image height num3 is used
                // as it is.
                if (GetTextRegions() != null && !flag1) {
                    float num4 = shapeBounds.Y + bounds.Height;
                    float pixels2 = pdfUnitConvertor.ConvertToPixels(num4, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    float zea2 = GetTextRegions().zea(pixels2);
                    float from2 = pdfUnitConvertor.ConvertFromPixels(zea2, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    float height4 = from2 - shapeBounds.Y;
                    bounds.Height = page != null && page.GetClientSize().Height < height4 ? page.GetClientSize().Height : height4;
                } else
                    bounds.Height = num3;
            }
        }
        // A link whose top Y lies above the final slice height gets a borderless URI annotation on
        // this page. It is also collected so ShiftHyperlinks can remove it.
        ArrayList arrayList1 = new ArrayList();
        foreach (HyperlinkItem obj1 in GetMetafile().HtmlHyperlinksCollection)
        {
            float num = bounds.Height;
            if (num > obj1.gum().Y) {
                PdfUriAnnotation annotation = new PdfUriAnnotation(obj1.gum(), obj1.gun());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                arrayList1.Add(obj1);
            }
        }
        // Shifting by the slice height puts the remaining links into the next slice's coordinate
        // space.
        ShiftHyperlinks(arrayList1, bounds.Height);
        return bounds;
    }

    /// <summary>
    /// Scans whole-point offsets downward from the current height. Each position goes through zec
    /// and then rxl, and rxl receives zec's output rather than the original position. On the first
    /// nonzero result the height becomes that position minus shapeBounds.Y minus 1; for example,
    /// Y=50 with a hit at 430 gives 379. A second pass starts from the new height. The method
    /// returns early if a pass finds nothing, and otherwise after two passes.
    /// </summary>
    protected override float CalculateFittedHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page) {
        RectangleF bounds = currentBounds;
        int passes = 0;
        bool found = false;
        float position = 0f;
        do {
            int index = (int)bounds.Height;
            while (index > 0) {
                position = shapeBounds.Y + index;
                LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
                position = pdfUnitConvertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = GetTextRegions().zec(position);
                position = pdfUnitConvertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textFound = position != 0f;
                position = pdfUnitConvertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = GetImageRegions().rxl(position);
                position = pdfUnitConvertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageFound = position != 0f;
                found = textFound || imageFound;
                if (found) {
                    position -= shapeBounds.Y;
                    bounds.Height = position - 1f;
                    passes++;
                    break;
                }
                index--;
            }
            if (!found)
                return bounds.Height;
        } while (passes < 2);
        return bounds.Height;
    }
}
