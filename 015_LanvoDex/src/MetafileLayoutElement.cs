/*
 * Lays out a PdfMetafile across pages. It moves the cut-off height so that text lines and images
 * are not sliced in two unless the layout format allows it. In Layout the base result is adjusted
 * in stages: first snapped to text regions, then to image regions, and then the hyperlinks above
 * the cut become URI annotations on the page. RepositionHyperlinks then shifts the hyperlinks that
 * are left so that they are relative to the next part. MeasureHeight searches downward for a
 * height that ends at a region boundary.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayoutElement : LayoutElementBase
{
    public MetafileLayoutElement(PdfMetafile metafile)
        : base(metafile)
    {
    }

    public PdfMetafile Metafile
    {
        get
        {
            return base.GetElement() as PdfMetafile;
        }
    }

    private TextRegionCollection TextRegions
    {
        get
        {
            return Metafile.TextRegions;
        }
    }

    private ImageRegionCollection ImageRegions
    {
        get
        {
            return Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Takes out the hyperlinks already placed, then subtracts offset from the Y of each remaining
    /// one. For example, with an offset of 300 a link at Y 420 moves to Y 120 for the next page.
    /// </summary>
    internal void RepositionHyperlinks(ArrayList hyperlinks, float offset)
    {
        foreach (HtmlHyperlink item in hyperlinks)
        {
            Metafile.HtmlHyperlinksCollection.Remove(item);
        }

        // This empties the caller's list too. The reassignment below only changes the local
        // reference, so the caller is left holding an empty list.
        hyperlinks.Clear();
        // The collection is cloned before it is cleared, because it is rebuilt from the copy while
        // changed bounds are written back.
        hyperlinks = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink item2 in hyperlinks)
        {
            RectangleF rectangleF = item2.Bounds;
            float value = rectangleF.Y - offset;
            item2.Bounds = new RectangleF(item2.Bounds.X, value, item2.Bounds.Width, item2.Bounds.Height);
            Metafile.HtmlHyperlinksCollection.Add(item2);
        }
    }

    protected override RectangleF Layout(PdfPageBase page, RectangleF currentBounds, RectangleF bounds, PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
        {
            throw new ArgumentNullException("");
        }

        RectangleF result = base.Layout(page, currentBounds, bounds, layoutParams);
        PdfTextLayout format = layoutParams.Format;
        PdfMetafileLayoutFormat pdfMetafileLayoutFormat = format as PdfMetafileLayoutFormat;
        // When the format is not a PdfMetafileLayoutFormat, text lines count as splittable and
        // images do not, so only the image snapping below applies.
        bool flag;
        if (pdfMetafileLayoutFormat != null)
        {
            flag = pdfMetafileLayoutFormat.SplitTextLines;
        }
        else
        {
            flag = true;
        }

        bool splitTextLines = flag;
        bool flag2;
        if (pdfMetafileLayoutFormat != null)
        {
            flag2 = pdfMetafileLayoutFormat.SplitImages;
        }
        else
        {
            flag2 = false;
        }

        bool splitImages = flag2;
        if (TextRegions != null && !splitTextLines)
        {
            // The bottom edge in points is turned into pixels at the metafile's vertical
            // resolution. That is the unit the region collections use to find a safe split point.
            float num2 = bounds.Y + result.Height;
            PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            num2 = pdfUnitConvertor.ConvertToPixels(num2, PdfGraphicsUnit.Point);
            num2 = TextRegions.GetSplitPosition(num2);
            if (result.Height > page.GetClientSize().Height)
            {
                // When the content is taller than the page client area, the cut moves back 2
                // pixels and is snapped again, so that it falls before the line that touches the
                // cut.
                num2 -= 2f;
                num2 = TextRegions.GetSplitPosition(num2);
            }

            num2 = pdfUnitConvertor.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
            float textHeight = num2 - bounds.Y;
            // The snapped height is capped at the page client height.
            result.Height = ((page == null || !(page.GetClientSize().Height < textHeight)) ? textHeight : page.GetClientSize().Height);
            // When the element does not start at the page top, its bottom can still go past the
            // page. The overflow is removed and the cut is snapped to a text line again.
            if (result.Y != 0f)
            {
                float bottom = result.Y + textHeight;
                if (bottom > page.GetClientSize().Height)
                {
                    float num3 = bottom - page.GetClientSize().Height;
                    result.Height = textHeight - num3;
                    num2 = bounds.Y + result.Height;
                    num2 = pdfUnitConvertor.ConvertToPixels(num2, PdfGraphicsUnit.Point);
                    num2 = TextRegions.GetSplitPosition(num2);
                    num2 = pdfUnitConvertor.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
                    textHeight = num2 - bounds.Y;
                    result.Height = ((page == null || !(page.GetClientSize().Height < textHeight)) ? textHeight : page.GetClientSize().Height);
                }
            }
        }

        if (ImageRegions != null && !splitImages)
        {
            float height = result.Height;
            float num4 = bounds.Y + result.Height;
            PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
            num4 = pdfUnitConvertor.ConvertToPixels(num4, PdfGraphicsUnit.Point);
            num4 = ImageRegions.GetSplitPosition(num4);
            num4 = pdfUnitConvertor.ConvertFromPixels(num4, PdfGraphicsUnit.Point);
            // The snapped position is floored only when it differs, after rounding, from the
            // unsnapped bottom edge, so a cut that did not move keeps its fractional value.
            if (Math.Round(num4) != Math.Round(bounds.Y + result.Height))
            {
                num4 = (float)Math.Floor(num4);
            }

            float num5 = num4 - bounds.Y;
            // The image-based height is used only when it is nonzero and text regions exist.
            // Otherwise the height from the text step is put back.
            if (num5 != 0f && TextRegions.Count != 0)
            {
                PdfPageBase layoutPage = layoutParams.Page;
                // The height is replaced only when the bounds are taller than the layout page. It
                // is then snapped back to a text line if lines must not be split.
                if (bounds.Height > layoutPage.Size.Height)
                {
                    result.Height = num5;
                }

                if (TextRegions != null && !splitTextLines)
                {
                    num4 = bounds.Y + result.Height;
                    num4 = pdfUnitConvertor.ConvertToPixels(num4, PdfGraphicsUnit.Point);
                    num4 = TextRegions.GetSplitPosition(num4);
                    num4 = pdfUnitConvertor.ConvertFromPixels(num4, PdfGraphicsUnit.Point);
                    num5 = num4 - bounds.Y;
                    result.Height = ((page == null || !(page.GetClientSize().Height < num5)) ? num5 : page.GetClientSize().Height);
                }
                else
                {
                    result.Height = num5;
                }
            }
            else
            {
                result.Height = height;
            }
        }

        ArrayList arrayList = new ArrayList();
        foreach (HtmlHyperlink item in Metafile.HtmlHyperlinksCollection)
        {
            float num6 = result.Height;
            // Only hyperlinks whose top lies above the cut height are placed on this page, as URI
            // annotations without a border. The others wait for a later part.
            if (num6 > item.Bounds.Y)
            {
                PdfUriAnnotation pdfUriAnnotation = new PdfUriAnnotation(item.Bounds, item.Url);
                pdfUriAnnotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(pdfUriAnnotation);
                arrayList.Add(item);
            }
        }

        RepositionHyperlinks(arrayList, result.Height);
        return result;
    }

    /// <summary>
    /// Starting from the integer part of the height, the candidate drops by 1 point until the
    /// bottom edge lands on a region position. The text lookup is fed into the image lookup, and
    /// either one being nonzero counts as a match. On a match the height becomes that position
    /// minus currentBounds.Y minus 1, and the search runs again at most twice. For example, with Y
    /// 100 and height 50, a match at 140 gives 39. With no match the height is kept.
    /// </summary>
    protected override float MeasureHeight(RectangleF bounds, RectangleF currentBounds, PdfPageBase page)
    {
        RectangleF rectangleF = bounds;
        int num = 0;
        bool flag = false;
        float num2 = 0f;
        do
        {
            int candidate = (int)rectangleF.Height;
            while (candidate > 0)
            {
                num2 = currentBounds.Y + candidate;
                PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
                num2 = pdfUnitConvertor.ConvertToPixels(num2, PdfGraphicsUnit.Point);
                num2 = TextRegions.GetRegionPosition(num2);
                num2 = pdfUnitConvertor.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
                bool flag2 = num2 != 0f;
                num2 = pdfUnitConvertor.ConvertToPixels(num2, PdfGraphicsUnit.Point);
                num2 = ImageRegions.GetRegionPosition(num2);
                num2 = pdfUnitConvertor.ConvertFromPixels(num2, PdfGraphicsUnit.Point);
                bool flag3 = num2 != 0f;
                flag = flag2 || flag3;
                if (flag)
                {
                    num2 -= currentBounds.Y;
                    rectangleF.Height = num2 - 1f;
                    num++;
                    break;
                }

                candidate--;
            }
        }
        while (flag && num < 2);

        return rectangleF.Height;
    }
}
