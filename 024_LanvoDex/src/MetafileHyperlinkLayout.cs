/*
 * Lays out a PdfMetafile page by page and turns its hyperlink list into URI annotations.
 * LayoutHyperlinks starts from the area given by base.ComputeArea. When the layout format forbids
 * splitting text lines or images, it converts the slice bottom to pixels at the metafile's
 * vertical resolution, passes it through TextRegions().abep or ImageRegions().ssr, converts it
 * back to points and trims the height to that, capped at the page's client height. Each hyperlink
 * whose top lies above the final height becomes a borderless annotation on the page.
 * ShiftHyperlinks then removes those links from the metafile's shared collection and moves the
 * rest up by that height, so the next page's call sees them in its own coordinates.
 */
using System;

internal class MetafileHyperlinkLayout : ShapeWidgetLayouter
{
    public MetafileHyperlinkLayout(LanvoDex.Graphics.PdfMetafile metafile)
        : base(metafile)
    {
        return;
    }

    /// <summary>
    /// The cast uses as, so this is null when the shape widget is not a PdfMetafile; every caller
    /// in this class dereferences it without a check.
    /// </summary>
    public LanvoDex.Graphics.PdfMetafile Metafile()
    {
        return GetShapeWidget() as LanvoDex.Graphics.PdfMetafile;
    }

    private PenHandle TextRegions()
    {
        return Metafile().TextRegions;
    }

    private BrushHandle ImageRegions()
    {
        return Metafile().ImageRegions;
    }

    /// <summary>
    /// Rebuilds HtmlHyperlinksCollection without the links in placedLinks and with every remaining
    /// link's Y reduced by offset, keeping X, width and height; for example, a link at Y 700 with
    /// offset 650 ends at Y 50. placedLinks is emptied as a side effect.
    /// </summary>
    internal void ShiftHyperlinks(System.Collections.ArrayList placedLinks, float offset)
    {
        HyperlinkItem placedLink;
        System.Collections.ArrayList remainingLinks;
        HyperlinkItem link;
        float newY;
        System.Collections.IEnumerator enumerator;
        System.Drawing.RectangleF bounds;
        System.Drawing.RectangleF boundsX;
        System.Drawing.RectangleF boundsSize;

        foreach (object item in placedLinks)
        {
            placedLink = (HyperlinkItem)item;

            Metafile().HtmlHyperlinksCollection.Remove(placedLink);
        }

        placedLinks.Clear();
        // The clone is iterated because the live collection is cleared and refilled inside the
        // loop, and adding to an ArrayList while enumerating it would throw.
        remainingLinks = Metafile().HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
        Metafile().HtmlHyperlinksCollection.Clear();

        enumerator = remainingLinks.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                link = (HyperlinkItem)enumerator.Current;

                bounds = link.gus();
                newY = bounds.Y - offset;

                boundsX = link.gus();

                boundsSize = link.gus();

                link.gut(new System.Drawing.RectangleF(
                    boundsX.X,
                    newY,
                    boundsSize.Width,
                    boundsSize.Height));
               
                Metafile().HtmlHyperlinksCollection.Add(link);
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) disposable.Dispose();
        }
    }

    protected override System.Drawing.RectangleF LayoutHyperlinks(
        LanvoDex.PdfPageBase page,
        System.Drawing.RectangleF pageBounds,
        System.Drawing.RectangleF currentBounds,
        LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        System.Drawing.RectangleF region;

        float yy;
        LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor;

        float yy1;
        float delta;
        LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor1;
        float height;
        float positionY = 0;
        float positionY13 = 0;

        LanvoDex.PdfPageBase rttt;
        LanvoDex.Graphics.PdfMetafileLayoutFormat format;
        bool splitTextLines;
        bool splitImages;
        System.Collections.ArrayList placedLinks;
        System.Collections.IEnumerator enumerator;
        HyperlinkItem link;

        // All of the work reads layoutParams.Format and layoutParams.Page, so a null argument is
        // rejected before any state is touched.
        if (null == layoutParams)
        {
            throw new System.ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        region = base.ComputeArea(
            page,
            pageBounds,
            currentBounds,
            layoutParams);

        format = layoutParams.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
        // With no metafile-specific format, text lines may be split and images may not, so the
        // image block below runs by default whenever ImageRegions exist.
        splitTextLines = format != null ? format.SplitTextLines : true;
        splitImages = format != null ? format.SplitImages : false;

        if (TextRegions() != null &&
            splitTextLines == false)
        {
            // The slice bottom is the absolute metafile position currentBounds.Y plus the height,
            // because abep works on whole-metafile pixel positions.
            yy = currentBounds.Y + region.Height;
            pdfUnitConvertor = new LanvoDex.Graphics.PdfUnitConvertor(
                Metafile().VerticalResolution);
            yy = pdfUnitConvertor.ConvertToPixels(
                yy,
                LanvoDex.Graphics.PdfGraphicsUnit.Point);
            yy = TextRegions().abep(yy);

            // When the slice is taller than the page client area, the snapped bottom is moved 2
            // pixels up and snapped a second time.
            if (region.Height > page.GetClientSize().Height)
            {
                yy -= 2f;
                yy = TextRegions().abep(yy);
            }

            yy = pdfUnitConvertor.ConvertFromPixels(yy,
                LanvoDex.Graphics.PdfGraphicsUnit.Point);

            // delta is the snapped height measured from the slice top; for example, Y 100 snapped
            // to 780 gives 680, which is kept because it is under a client height of 700.
            delta = yy - currentBounds.Y;
            if (page != null && page.GetClientSize().Height < delta)
            {
                region.Height = page.GetClientSize().Height;
            }
            else
            {
                region.Height = delta;
            }


            // A slice that does not start at the page top can still overflow: with region.Y 50,
            // delta 680 and client height 700, yy1 is 730, so the height drops by the 30-point
            // excess to 650 and is snapped again.
            if (0 != region.Y)
            {
                yy1 = region.Y + delta;
                if (yy1 > page.GetClientSize().Height)
                {
                    float hhreqa = page.GetClientSize().Height;
                    float delta1 = yy1 - hhreqa;
                    region.Height = delta - delta1;

                    yy = currentBounds.Y + region.Height;
                    yy = pdfUnitConvertor.ConvertToPixels(yy,
                        LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    yy = TextRegions().abep(yy);
                    yy = pdfUnitConvertor.ConvertFromPixels(yy,
                            LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    delta = yy - currentBounds.Y;

                    if (page != null && page.GetClientSize().Height < delta)
                    {
                        region.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        region.Height = delta;
                    }
                }
            }
        }


        if (ImageRegions() != null &&
            splitImages == false)
        {
            // The height is saved so it can be restored when the image adjustment yields no
            // offset.
            height = region.Height;
            yy1 = currentBounds.Y + region.Height;
            pdfUnitConvertor1 = new LanvoDex.Graphics.PdfUnitConvertor(
                Metafile().VerticalResolution);
            yy1 = pdfUnitConvertor1.ConvertToPixels(yy1,
                LanvoDex.Graphics.PdfGraphicsUnit.Point);
            yy1 = ImageRegions().ssr(yy1);
            yy1 = pdfUnitConvertor1.ConvertFromPixels(yy1,
                LanvoDex.Graphics.PdfGraphicsUnit.Point);

            // If the image-snapped bottom differs from the unsnapped bottom after rounding, it is
            // floored to a whole point.
            if (Math.Round(yy1) != Math.Round(currentBounds.Y + region.Height))
            {
                yy1 = (float)Math.Floor(yy1);
            }
            positionY13 = yy1 - currentBounds.Y;

            // A zero image offset, or a zero from the parameterless abep, keeps the height that
            // the text step produced.
            if (positionY13 == 0 || TextRegions().abep() == 0)
            {
                region.Height = height;
            }
            else
            {
                rttt = layoutParams.Page;

                // The image offset replaces the height only when the current bounds are taller
                // than the layout page.
                if (currentBounds.Height > rttt.Size.Height)
                {
                    region.Height = positionY13;
                }

                // Text snapping is repeated on the image-adjusted height, so moving the bottom for
                // an image does not leave it in the middle of a text line.
                if (TextRegions() != null && splitTextLines == false)
                {
                    yy = currentBounds.Y + region.Height;
                    yy = pdfUnitConvertor1.ConvertToPixels(yy,
                        LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    yy = TextRegions().abep(yy);
                    yy = pdfUnitConvertor1.ConvertFromPixels(yy,
                        LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    positionY = yy - currentBounds.Y;

                    if (page != null && page.GetClientSize().Height < positionY)
                    {
                        region.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        region.Height = positionY;
                    }
                }
                else
                {
                    region.Height = positionY13;
                }
            }
        }

        // Collects the links annotated on this page; they are removed only after the enumeration
        // ends, because changing the collection while enumerating it would throw.
        placedLinks = new System.Collections.ArrayList();
        enumerator = Metafile().HtmlHyperlinksCollection.GetEnumerator();

        try
        {
            while (enumerator.MoveNext() == true)
            {
                link = (HyperlinkItem)enumerator.Current;

                // Link Y values are relative to the current slice top, because each earlier page
                // shifted them by its own height. A link is placed when its top is above the slice
                // bottom, even if it extends past it.
                if (region.Height > (link.gus()).Y)
                {
                    LanvoDex.Annotations.PdfUriAnnotation annotation = new
                        LanvoDex.Annotations.PdfUriAnnotation(
                        link.gus(),
                        link.gut());

                    // A zero border width keeps the annotation from drawing a visible frame over
                    // the metafile content.
                    annotation.Border.Width = 0;
                    page.AnnotationsWidget.Add(annotation);
                    placedLinks.Add(link);
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) disposable.Dispose();
        }

        // Shifting by the final region height lines up the remaining links with the top of the
        // next slice.
        this.ShiftHyperlinks(placedLinks, region.Height);
        return region;
    }

    /// <summary>
    /// Searches downward, one point at a time from the truncated height, for the first height whose
    /// bottom gives a nonzero result from TextRegions().aber or ImageRegions().sst. It then
    /// restarts from just above that point, for at most two hits in total. If no height in a pass
    /// gives a hit, the last height is returned, which is bounds.Height when the first pass finds
    /// nothing.
    /// </summary>
    protected override float MeasureHeight(
        System.Drawing.RectangleF bounds,
        System.Drawing.RectangleF currentBounds,
        LanvoDex.PdfPageBase page)
    {
        int height;
        System.Drawing.RectangleF region;
        int passes = 0;
        bool found = false;
        float yy = 0;

        bool ishasheightC = false;
        bool ishaspheightC = false;

        region = bounds;

        // For example, with currentBounds.Y 0 and height 500, a first hit at 480 sets the height
        // to 479 and the second pass searches downward from 479.
        do
        {
            height = (int)region.Height;
            while (height > 0)
            {
                yy = currentBounds.Y + height;
                LanvoDex.Graphics.PdfUnitConvertor pdfUnitConvertor1 =
                    new LanvoDex.Graphics.PdfUnitConvertor(
                    Metafile().VerticalResolution);

                yy = pdfUnitConvertor1.ConvertToPixels(
                    yy,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);

                yy = TextRegions().aber(yy);
                yy = pdfUnitConvertor1.ConvertFromPixels(
                    yy,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);

                // A nonzero converted result counts as a text hit.
                ishasheightC = !(yy == 0);

                yy = pdfUnitConvertor1.ConvertToPixels(
                    yy,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);

                // sst receives the output of aber converted back to pixels, not the original
                // bottom.
                yy = ImageRegions().sst(yy);
                yy = pdfUnitConvertor1.ConvertFromPixels(
                    yy,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);

                ishaspheightC = !(yy == 0);

                found = ishasheightC || ishaspheightC;
                if (found)
                {
                    yy -= currentBounds.Y;
                    // One point is subtracted so that the next pass starts strictly above the
                    // position just found.
                    region.Height = yy - 1f;
                    passes++;
                    break;
                }

                height--;
            }
        }
        while (found && passes < 2);

        return region.Height;
    }
}
