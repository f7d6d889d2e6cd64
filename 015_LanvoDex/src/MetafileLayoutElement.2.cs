/*
 * Lays a metafile out on a page and chooses where it breaks across pages. LayoutElement starts
 * from the base layout's bounds. Unless the layout format allows splitting, it moves the bottom
 * edge to a split position reported by the metafile's text or image regions, converting points to
 * pixels at the metafile's vertical resolution and back. Hyperlinks above the cut become URI
 * annotations on the page, and ShiftHyperlinks moves the remaining links up. CalculateFittedHeight
 * searches downward for a height that crosses no text or image region.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing.Printing;


internal class MetafileLayoutElement : LayoutElementBase
{
    public MetafileLayoutElement(PdfMetafile mf)
        : base(mf)
    {
    }
    public PdfMetafile Metafile()
    {
        return (this.GetElement() as PdfMetafile);
    }

    private TextRegionCollection GetTextRegions()
    {
        return Metafile().TextRegions;
    }

    private ImageRegionCollection GetImageRegions()
    {
        return Metafile().ImageRegions;
    }

    /// <summary>
    /// Removes the links already placed on this page from the metafile, then rebuilds the
    /// collection from a clone of the remaining links, raising each top edge by full_factor; a link
    /// at Y 500 with full_factor 300 ends at Y 200. The caller's list is cleared, and the
    /// reassignment below only changes the local variable.
    /// </summary>
    internal void ShiftHyperlinks(System.Collections.ArrayList hyperlinkInfo, float full_factor)
    {
        foreach (HtmlHyperlink s in hyperlinkInfo)
        {
            Metafile().HtmlHyperlinksCollection.Remove(s);
        }
        hyperlinkInfo.Clear();
        hyperlinkInfo = Metafile().HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
        Metafile().HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink s in hyperlinkInfo)
        {
            RectangleF rect = s.GetBounds();
            float f = rect.Y - full_factor;
            s.SetBounds(new RectangleF(rect.X, f, s.GetBounds().Width, s.GetBounds().Height));
            Metafile().HtmlHyperlinksCollection.Add(s);
        }
    }
    protected override RectangleF LayoutElement(LanvoDex.PdfPageBase page, RectangleF bounds, RectangleF rectangle, LanvoDex.Graphics.PdfLayoutParams param)
    {
        // Format and Page are read from param below, so a null param is rejected before the base
        // layout runs.
        if (param == null)
        {
            throw new System.ArgumentNullException();
        }

        RectangleF retBounds = base.LayoutElement(page, bounds, rectangle, param);

        PdfTextLayout textLayout = param.Format;

        PdfMetafileLayoutFormat metaLayout = textLayout as PdfMetafileLayoutFormat;

        // Without a PdfMetafileLayoutFormat, text lines may be split and images may not.
        bool splitTextLines = metaLayout != null ? metaLayout.SplitTextLines : true;
        bool splitImages = metaLayout != null ? metaLayout.SplitImages : false;

        // When text lines must stay whole, the bottom edge in points is converted to pixels,
        // snapped by the text regions to a split position, and converted back.
        if (this.GetTextRegions() != null && !splitTextLines)
        {
            float factor = rectangle.Y + retBounds.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile().VerticalResolution);
            factor = convertor.ConvertToPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            factor = this.GetTextRegions().GetSplitPosition(factor);

            // If the laid-out height exceeds the page's client height, the position is moved up 2
            // pixels and snapped again.
            if (retBounds.Height > page.GetClientSize().Height)
            {
                factor = factor - 2;
                factor = this.GetTextRegions().GetSplitPosition(factor);
            }

            factor = convertor.ConvertFromPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float full_factor = factor - rectangle.Y;

            retBounds.Height = page != null && page.GetClientSize().Height < full_factor ? page.GetClientSize().Height : full_factor;

            // An element that does not start at the top can run past the page bottom. For example,
            // with Y 100, height 750 and client height 800, the overflow is 50, so the height
            // becomes 700 and is snapped to a text split again.
            if (retBounds.Y != 0f)
            {
                float nextPageY = retBounds.Y + full_factor;
                if (nextPageY > page.GetClientSize().Height)
                {
                    float overflow = nextPageY - page.GetClientSize().Height;
                    retBounds.Height = full_factor - overflow;
                    factor = rectangle.Y + retBounds.Height;
                    factor = convertor.ConvertToPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    factor = this.GetTextRegions().GetSplitPosition(factor);
                    factor = convertor.ConvertFromPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    full_factor = factor - rectangle.Y;

                    retBounds.Height = page != null && page.GetClientSize().Height < full_factor ? page.GetClientSize().Height : full_factor;
                }
            }
        }

        if (this.GetImageRegions() != null && !splitImages)
        {
            float pageHeight = retBounds.Height;
            float factor = rectangle.Y + retBounds.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile().VerticalResolution);
            factor = convertor.ConvertToPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            factor = this.GetImageRegions().GetSplitPosition(factor);
            factor = convertor.ConvertFromPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);

            // A split position that differs from the current bottom after rounding is floored to a
            // whole point.
            if (Math.Round(factor) != Math.Round(rectangle.Y + retBounds.Height))
            {
                factor = (float)Math.Floor(factor);
            }

            float full_factor = factor - rectangle.Y;

            // If there is no image cut or no text region, the height from before this block is
            // kept.
            if (full_factor == 0f || this.GetTextRegions().GetCount() == 0)
            {
                retBounds.Height = pageHeight;
            }
            else
            {
                PdfPageBase pb = param.Page;
                // The image cut height is used only when the element is taller than the layout
                // page. It is still re-snapped to a text line afterwards when text must stay
                // whole.
                if (rectangle.Height > pb.Size.Height)
                {
                    retBounds.Height = full_factor;
                }

                if (this.GetTextRegions() != null && !splitTextLines)
                {
                    factor = rectangle.Y + retBounds.Height;
                    factor = convertor.ConvertToPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    factor = this.GetTextRegions().GetSplitPosition(factor);
                    factor = convertor.ConvertFromPixels(factor, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    full_factor = factor - rectangle.Y;

                    retBounds.Height = page != null && page.GetClientSize().Height < full_factor ? page.GetClientSize().Height : full_factor;
                }
                else
                {
                    retBounds.Height = full_factor;
                }
            }
        }

        // Links whose top lies above the cut are placed on this page as borderless URI
        // annotations. They are also collected so that ShiftHyperlinks can drop them and move the
        // other links up by the used height.
        System.Collections.ArrayList hyperlinksTemp = new System.Collections.ArrayList();
        foreach (HtmlHyperlink s in this.Metafile().HtmlHyperlinksCollection)
        {
            if (retBounds.Height > s.GetBounds().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation uriAnn = new LanvoDex.Annotations.PdfUriAnnotation(s.GetBounds(), s.GetUrl());
                uriAnn.Border.Width = 0;
                page.AnnotationsWidget.Add(uriAnn);
                hyperlinksTemp.Add(s);
            }
        }
        this.ShiftHyperlinks(hyperlinksTemp, retBounds.Height);
        return retBounds;
    }

    /// <summary>
    /// Starting from the original height truncated to whole points, the height steps down one point
    /// at a time until the text or image regions report a nonzero crossed position. The height then
    /// becomes one point above that position, measured from currentBounds.Y; for example, Y 50 and
    /// a crossing at 400 give 349. The search runs at most twice, and the original height is
    /// returned when nothing is crossed.
    /// </summary>
    protected override float CalculateFittedHeight(RectangleF originalBounds, RectangleF currentBounds, LanvoDex.PdfPageBase page)
    {
        RectangleF newBounds = originalBounds;
        int radix = 0;
        bool hasSplit = false;
        float offset = 0;
        do
        {
            int height = (int)newBounds.Height;
            while (height > 0)
            {
                offset = currentBounds.Y + height;

                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile().VerticalResolution);
                offset = convertor.ConvertToPixels(offset, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                offset = this.GetTextRegions().GetCrossedPosition(offset);
                offset = convertor.ConvertFromPixels(offset, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                bool hasSplitOnText = offset != 0;

                offset = convertor.ConvertToPixels(offset, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                // The image regions receive the result of the text query, not the original edge.
                offset = this.GetImageRegions().GetCrossedPosition(offset);
                offset = convertor.ConvertFromPixels(offset, LanvoDex.Graphics.PdfGraphicsUnit.Point);

                bool hasSplitOnImage = offset != 0;

                hasSplit = hasSplitOnText || hasSplitOnImage;
                if (hasSplit)
                {
                    offset -= currentBounds.Y;
                    newBounds.Height = offset - 1;
                    radix++;
                    break;
                }
                height--;
            }
        }
        while (hasSplit && radix < 2);

        return newBounds.Height;
    }
}
