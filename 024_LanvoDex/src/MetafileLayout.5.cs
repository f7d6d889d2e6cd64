/*
 * Places a metafile shape across pages and trims the height of the base-calculated bounds so a
 * page break lands at a break point of the metafile's text or image regions, unless the layout
 * format allows splitting them. Break positions are found in pixels at the metafile's vertical
 * resolution and converted back to points. After the height is set, hyperlinks inside the placed
 * part become URI annotations on the page, and the remaining ones are shifted up by that height
 * for the next part. MeasureHeight searches separately, downward in one-point steps, for a height
 * ending where a region is found.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

class MetafileLayout : ShapeWidgetLayouter
{
    public MetafileLayout(PdfMetafile metafile)
        : base(metafile)
    {

    }

    /// <summary>
    /// The as-cast yields null when the shape is not a PdfMetafile. Callers in this class use the
    /// result without checking.
    /// </summary>
    public PdfMetafile Metafile()
    {
        return this.Shape() as PdfMetafile;
    }
    private PenSource GetTextRegions()
    {
        return this.Metafile().TextRegions;
    }
    private BrushSource GetImageRegions()
    {
        return Metafile().ImageRegions;
    }
    /// <summary>
    /// Removes the placed links from the metafile's collection and clears the caller's list. Each
    /// remaining link is then moved up by pageHeight so its Y becomes relative to the next part.
    /// For example, Y 900 with pageHeight 700 becomes 200.
    /// </summary>
    internal void RepositionHyperlinks(ArrayList htmlHyperlinksCollection, float pageHeight)
    {
        foreach (HtmlHyperlink item in htmlHyperlinksCollection)
		{
		     this.Metafile().HtmlHyperlinksCollection.Remove(item);
		}
		
		htmlHyperlinksCollection.Clear();
        
		// The parameter now refers to a clone, so the caller's list stays empty. The metafile
		// collection can then be cleared and refilled while the clone is enumerated.
		htmlHyperlinksCollection = this.Metafile().HtmlHyperlinksCollection.Clone() as ArrayList;
		this.Metafile().HtmlHyperlinksCollection.Clear();
		
		foreach (HtmlHyperlink item in htmlHyperlinksCollection)
		{
			System.Drawing.RectangleF rec = item.GetBounds();
			float y = rec.Y - pageHeight;
			item.SetBounds(new System.Drawing.RectangleF(item.GetBounds().X, y, item.GetBounds().Width, item.GetBounds().Height));
			this.Metafile().HtmlHyperlinksCollection.Add(item);
		}
    }

    protected override RectangleF LayoutMetafile(PdfPageBase page, RectangleF bounds, RectangleF cropBox, PdfLayoutParams result)
    {

        if (result == null)
        {
            throw new ArgumentNullException("result");
        }
        RectangleF rectangleF = base.CalculateBounds(page, bounds, cropBox, result);

        // Without a PdfMetafileLayoutFormat, text lines may be split and images may not.
        PdfMetafileLayoutFormat pdfTextLayout = result.Format as PdfMetafileLayoutFormat;

        bool splitTextLines = true;
        if (pdfTextLayout != null)
        {
            splitTextLines = pdfTextLayout.SplitTextLines;
        }

        bool splitImages = false;

        if (pdfTextLayout != null)
        {
            splitImages = pdfTextLayout.SplitImages;
        }

        // The bottom edge is moved to a text break. When the bounds are not shorter than the
        // client height, it steps back 2 pixels and searches again, which gives an earlier break.
        if (GetTextRegions() != null && !splitTextLines)
        {
            float num = cropBox.Y + rectangleF.Height;
            PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(this.Metafile().VerticalResolution);
            num = pdfUnitConvertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
            num = GetTextRegions().FindBreak(num);
            if (!(rectangleF.Height < page.GetClientSize().Height))
            {
                num -= 2f;
                num = GetTextRegions().FindBreak(num);
            }

            num = pdfUnitConvertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
            float num2 = num - cropBox.Y;
            rectangleF.Height = (page != null && page.GetClientSize().Height < num2) ? page.GetClientSize().Height : num2;

            // For bounds that do not start at the top, any overflow past the client height is cut
            // and the break is searched again. Example: Y 100, height 800, client 842 gives an
            // overflow of 58 and a height of 742.
            if (rectangleF.Y != 0f)
            {
                float num3 = rectangleF.Y + num2;
                if (num3 > page.GetClientSize().Height)
                {
                    float height = page.GetClientSize().Height;
                    float num4 = num3 - height;
                    float num5 = num2 - num4;
                    rectangleF.Height = num5;
                    num = cropBox.Y + rectangleF.Height;
                    num = pdfUnitConvertor.ConvertToPixels(num, PdfGraphicsUnit.Point);
                    num = GetTextRegions().FindBreak(num);
                    num = pdfUnitConvertor.ConvertFromPixels(num, PdfGraphicsUnit.Point);
                    num2 = num - cropBox.Y;
                    rectangleF.Height = (page != null && page.GetClientSize().Height < num2) ? page.GetClientSize().Height : num2;
                }
            }
        }
        if (GetImageRegions() != null && !splitImages)
        {
            // height2 keeps the current height, to be restored when the image break gives zero
            // height or there are no text regions.
            float height2 = rectangleF.Height;
            float num6 = cropBox.Y + rectangleF.Height;
            PdfUnitConvertor pdfUnitConvertor2 = new PdfUnitConvertor(this.Metafile().VerticalResolution);
            num6 = pdfUnitConvertor2.ConvertToPixels(num6, PdfGraphicsUnit.Point);
            num6 = GetImageRegions().FindBreak(num6);
            num6 = pdfUnitConvertor2.ConvertFromPixels(num6, PdfGraphicsUnit.Point);
            // The break is floored only when it differs, after rounding, from the original bottom
            // edge.
            if (Math.Round((double)num6) != Math.Round((double)(cropBox.Y + rectangleF.Height)))
            {
                num6 = (float)Math.Floor((double)num6);
            }

            float num7 = num6 - cropBox.Y;
            if (num7 != 0f && GetTextRegions().RegionCount() != 0)
            {
                PdfPageBase page2 = result.Page;
                // The image break replaces the height only when the crop box is taller than the
                // page.
                if (cropBox.Height > page2.Size.Height)
                {
                    rectangleF.Height = num7;
                }

                // The text break is then applied again from the current height, capped at the
                // client height.
                if (GetTextRegions() != null && !splitTextLines)
                {
                    num6 = cropBox.Y + rectangleF.Height;
                    num6 = pdfUnitConvertor2.ConvertToPixels(num6, PdfGraphicsUnit.Point);
                    num6 = GetTextRegions().FindBreak(num6);
                    num6 = pdfUnitConvertor2.ConvertFromPixels(num6, PdfGraphicsUnit.Point);
                    num7 = num6 - cropBox.Y;
                    rectangleF.Height = (page != null && page.GetClientSize().Height < num7) ? page.GetClientSize().Height : num7;
                }
                else
                {
                    rectangleF.Height = num7;
                }
            }
            else
            {
                rectangleF.Height = height2;
            }
        }

        // A link whose top Y lies above the placed height gets an annotation with a zero-width
        // border and is collected, so RepositionHyperlinks removes it from the metafile.
        ArrayList htmlHyperlinks = new ArrayList();
        foreach (HtmlHyperlink hyperlink in this.Metafile().HtmlHyperlinksCollection)
        {
            if (rectangleF.Height > hyperlink.GetBounds().Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(hyperlink.GetBounds(), hyperlink.GetUrl());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                htmlHyperlinks.Add(hyperlink);
            }
        }

        RepositionHyperlinks(htmlHyperlinks, rectangleF.Height);
        return rectangleF;
    }

    /// <summary>
    /// Starting from the page height truncated to whole points, this steps down one point at a time
    /// until FindRegion returns non-zero for text or image. The height is then set to one point
    /// above the found position, measured from bounds.Y. This repeats at most twice and stops early
    /// when nothing is found.
    /// </summary>
    protected override float MeasureHeight(RectangleF pageBounds, RectangleF bounds, PdfPageBase page)
    {
        RectangleF rectangleF = pageBounds;
        int num2 = 0;
        bool flag = false;
        float num3 = 0f;
        do
        {
            int num = (int)rectangleF.Height;
            while (num > 0)
            {
                num3 = bounds.Y + num;
                PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(this.Metafile().VerticalResolution);
                num3 = pdfUnitConvertor.ConvertToPixels(num3, PdfGraphicsUnit.Point);
                num3 = this.GetTextRegions().FindRegion(num3);
                num3 = pdfUnitConvertor.ConvertFromPixels(num3, PdfGraphicsUnit.Point);
                bool inTextRegion = (num3 != 0f);
                num3 = pdfUnitConvertor.ConvertToPixels(num3, PdfGraphicsUnit.Point);
                // The image lookup is given the text lookup's result, converted back to pixels.
                num3 = this.GetImageRegions().FindRegion(num3);
                num3 = pdfUnitConvertor.ConvertFromPixels(num3, PdfGraphicsUnit.Point);
                bool inImageRegion = (num3 != 0f);

                flag = inTextRegion || inImageRegion;
                if (flag)
                {
                    num3 -= bounds.Y;
                    // Example: bounds.Y 50 and a region found at 600 give a height of 549.
                    rectangleF.Height = num3 - 1f;
                    num2++;
                    break;
                }

                num--;
            }

            if (!flag)
            {
                break;
            }
        }
        while (num2 < 2);

        return rectangleF.Height;
    }
}
