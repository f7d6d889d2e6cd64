/// <summary>
/// Lays out a PdfMetafile shape page by page by adjusting the rectangle that the base layout
/// returns. ResolveBounds takes the base bounds and, when the metafile layout format forbids
/// splitting text lines or images, moves the bottom edge through textRegions and imageRegions. That
/// work is done in pixels at the metafile's vertical resolution, and the result is kept within the
/// page's client height. Hyperlinks that start above the final height become URI annotations on the
/// page. ShiftHyperlinks then removes them and moves the remaining links up for the next page.
/// MeasureHeight separately shrinks a clip height, making at most two reductions.
/// </summary>
internal class HtmlMetafileLayouter : ShapeWidgetLayout
{
    public HtmlMetafileLayouter(
        LanvoDex.Graphics.PdfMetafile pdfMetafile) : base(
        pdfMetafile)
    {
    }

    public LanvoDex.Graphics.PdfMetafile Metafile
    {
        get
        {
            return GetShape() as LanvoDex.Graphics.PdfMetafile;
        }
    }

    private PenHandle
            textRegions
    {
        get
        {
            return Metafile.TextRegions;
        }
    }

    private BrushHandle
            imageRegions
    {
        get
        {
            return Metafile.ImageRegions;
        }
    }

    /// <summary>
    /// Takes the links already placed (arg1) and the height consumed on this page (arg2). It
    /// deletes those links from the collection and empties the caller's list. It then re-adds every
    /// remaining link with its top moved up by arg2; for example, Y=500 with arg2=300 becomes
    /// Y=200.
    /// </summary>
    internal void ShiftHyperlinks(
            System.Collections.ArrayList arg1, float arg2)
    {
        foreach (HyperlinkItem pdfUriObject in arg1)
          Metafile.HtmlHyperlinksCollection.Remove(pdfUriObject);

        arg1.Clear();

        // This rebinds only the local parameter, so the caller's list stays empty after the Clear
        // above. ArrayList.Clone is shallow, so the same HyperlinkItem objects are moved and
        // re-added.
        arg1 = Metafile.HtmlHyperlinksCollection.Clone()
            as System.Collections.ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();

        foreach (HyperlinkItem pdfUriObject in arg1)
        {
            System.Drawing.RectangleF bounds = pdfUriObject.gvs();
            float y = bounds.Y - arg2;

            pdfUriObject.gvt(new System.Drawing.RectangleF(
                    bounds.X, y, bounds.Width, bounds.Height));

            Metafile.HtmlHyperlinksCollection.Add(pdfUriObject);
        }
    }

    protected override System.Drawing.RectangleF ResolveBounds(LanvoDex.PdfPageBase
            arg1, System.Drawing.RectangleF arg2, System.Drawing.RectangleF
            arg3, LanvoDex.Graphics.PdfLayoutParams arg4)
    {
        // The exception reports the parameter name "layoutParams" for arg4.
        if (arg4 == null)
          throw new System.ArgumentNullException("layoutParams");

        System.Drawing.RectangleF rcLaout = base.ResolveBounds(
                arg1, arg2, arg3, arg4);

        LanvoDex.Graphics.PdfMetafileLayoutFormat format =
            arg4.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;

        // Without a PdfMetafileLayoutFormat, text lines may split and images may not, so only the
        // image adjustment below can run.
        bool bSplitTextLines = format != null ? format.SplitTextLines : true;
        bool bSplitImageLines = format != null ? format.SplitImages : false;

        // Converts the bottom edge (arg3.Y plus the base height) to pixels, passes it through
        // textRegions.abfo and converts it back to points. The resulting height is then clamped to
        // the page's client height.
        if (textRegions != null && (
                bSplitTextLines == false))
        {
            float yBottom = arg3.Y + rcLaout.Height;

            LanvoDex.Graphics.PdfUnitConvertor unitCvtr =
                new LanvoDex.Graphics.PdfUnitConvertor(
                    Metafile.VerticalResolution);
            yBottom = unitCvtr.ConvertToPixels(yBottom,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);
            yBottom = textRegions.abfo(yBottom);

            // When the base height already exceeds the client area, it steps back 2 pixels and
            // asks abfo again, so the edge is recomputed from just above the first answer.
            if (rcLaout.Height > arg1.GetClientSize().Height)
            {
              yBottom = yBottom - 2.0f;

              yBottom = textRegions.abfo(yBottom);
            }

            yBottom = unitCvtr.ConvertFromPixels(yBottom,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);

            float nHeight = yBottom - arg3.Y;

            rcLaout.Height = arg1 != null ? arg1.GetClientSize().Height <
                nHeight ? arg1.GetClientSize().Height : nHeight : nHeight;

            // For a layout that does not start at the top, the overflow past the client height is
            // cut off before the edge is adjusted again. For example, Y=100, nHeight=750 and
            // client height 800 give a bottom of 850, an overflow of 50 and a height of 700.
            if (rcLaout.Y != 0)
            {
                float yLayoutBottom = rcLaout.Y + nHeight;

                if (yLayoutBottom > arg1.GetClientSize().Height)
                {
                    float dift = yLayoutBottom - arg1.GetClientSize().Height;

                    rcLaout.Height = nHeight - dift;

                    yBottom = arg3.Y + rcLaout.Height;

                    yBottom = unitCvtr.ConvertToPixels(yBottom,
                            LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    yBottom = textRegions.abfo(yBottom);
                    yBottom = unitCvtr.ConvertFromPixels(yBottom,
                            LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    nHeight = yBottom - arg3.Y;

                    rcLaout.Height = arg1 != null ? arg1.GetClientSize().Height <
                        nHeight ? arg1.GetClientSize().Height :
                        nHeight : nHeight;
                }
            }
        }

        float nHeightImageLayout = 0f;
        float nHeightLayoutedToBottom = 0f;

        if (imageRegions != null && (
                bSplitImageLines == false))
        {
            // Keeps the height reached so far so it can be restored when the image adjustment
            // yields nothing usable.
            nHeightImageLayout = rcLaout.Height;

            float yBottom = arg3.Y + rcLaout.Height;

            LanvoDex.Graphics.PdfUnitConvertor unitCvtr =
                new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
            yBottom = unitCvtr.ConvertToPixels(yBottom,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);
            yBottom = imageRegions.stm(yBottom);
            yBottom = unitCvtr.ConvertFromPixels(yBottom,
                    LanvoDex.Graphics.PdfGraphicsUnit.Point);

            // The adjusted edge is floored only when it differs from the unadjusted edge after
            // rounding; for example, 412.6 against 400 becomes 412.
            if (System.Math.Round(yBottom) != System.Math.Round(arg3.Y + rcLaout.Height))
            {
                yBottom = (float) System.Math.Floor(yBottom);
            }

            nHeightLayoutedToBottom = yBottom - arg3.Y;

            // A zero height from the image adjustment restores the height from before this block.
            if (nHeightLayoutedToBottom == 0 || textRegions.abfo() == 0)
              rcLaout.Height = nHeightImageLayout;
            else
            {
                LanvoDex.PdfPageBase pagePrevious = arg4.Page;

                // The image-adjusted height replaces the current one only when arg2 is taller than
                // the page. The text adjustment then runs again from that height and is clamped to
                // the client height.
                if (arg2.Height > pagePrevious.Size.Height)
                {
                    rcLaout.Height = nHeightLayoutedToBottom;
                }

                if (textRegions != null && bSplitTextLines == false)
                {
                    yBottom = arg3.Y + rcLaout.Height;

                    yBottom = unitCvtr.ConvertToPixels(yBottom,
                            LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    yBottom = textRegions.abfo(yBottom);
                    yBottom = unitCvtr.ConvertFromPixels(yBottom,
                            LanvoDex.Graphics.PdfGraphicsUnit.Point);

                    nHeightLayoutedToBottom = yBottom - arg3.Y;

                    if (arg1 != null && arg1.GetClientSize().Height <
                            nHeightLayoutedToBottom)
                      rcLaout.Height = arg1.GetClientSize().Height;
                    else
                      rcLaout.Height = nHeightLayoutedToBottom;
                }
                else
                {
                  rcLaout.Height = nHeightLayoutedToBottom;
                }
            }
        }

        // Any link whose top is above the laid-out height is placed on this page as a borderless
        // URI annotation. Only the top is compared, so a link crossing the cut stays whole on this
        // page.
        System.Collections.ArrayList arrObjectWIndowsHyperlinkObjs =
            new System.Collections.ArrayList();

        foreach (HyperlinkItem pdfUriObject in Metafile.HtmlHyperlinksCollection)
        {
            if (rcLaout.Height > pdfUriObject.gvs().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation pdfUriLink = new
                    LanvoDex.Annotations.PdfUriAnnotation(pdfUriObject.gvs(),
                        pdfUriObject.gvt());

                pdfUriLink.Border.Width = 0.0f;
                arg1.AnnotationsWidget.Add(pdfUriLink);

                arrObjectWIndowsHyperlinkObjs.Add(pdfUriObject);
            }
        }

        ShiftHyperlinks(arrObjectWIndowsHyperlinkObjs, rcLaout.Height);

        return rcLaout;
    }

    /// <summary>
    /// Scans candidate heights from the truncated height of arg1 down to 1. At each step the bottom
    /// arg2.Y plus the candidate goes through textRegions.abfq and then imageRegions.stn in pixels.
    /// On the first nonzero result the clip height becomes that result minus arg2.Y minus 1, and
    /// the scan restarts from the new height. It stops after two reductions or after a full scan
    /// with no hit, returning the last height. For example, a result of 320 with arg2.Y=50 gives
    /// 269.
    /// </summary>
    protected override float MeasureHeight(System.Drawing.RectangleF arg1, System.Drawing.RectangleF arg2, LanvoDex.PdfPageBase arg3)
    {
        System.Drawing.RectangleF rcClip = arg1;
        int nPasses = 0;
        bool bReduce = false;

        float yBottom = 0.0f;

        do
        {
            // The cast truncates the height, so 300.7 starts the scan at 300.
            int nClipXCor = (int) (rcClip.Height);

            while (nClipXCor > 0)
            {
                yBottom = arg2.Y + nClipXCor;

                LanvoDex.Graphics.PdfUnitConvertor unitCvtr =
                    new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);

                yBottom = unitCvtr.ConvertToPixels(yBottom,
                        LanvoDex.Graphics.PdfGraphicsUnit.Point);
                yBottom = textRegions.abfq(yBottom);
                yBottom = unitCvtr.ConvertFromPixels(yBottom,
                        LanvoDex.Graphics.PdfGraphicsUnit.Point);

                // The value passed to stn is the output of abfq, not the original candidate.
                bool bShiftLeftToBottom = yBottom != 0.0f;

                yBottom = unitCvtr.ConvertToPixels(yBottom,
                        LanvoDex.Graphics.PdfGraphicsUnit.Point);
                yBottom = imageRegions.stn(yBottom);
                yBottom = unitCvtr.ConvertFromPixels(yBottom,
                        LanvoDex.Graphics.PdfGraphicsUnit.Point);

                bool bShiftRightToBottom = yBottom != 0.0f;

                bReduce = bShiftLeftToBottom || bShiftRightToBottom;

                if (bReduce)
                {
                    yBottom -= arg2.Y;
                    rcClip.Height = yBottom - 1.0f;

                    ++nPasses;
                    break;
                }

                --nClipXCor;
            }
        }
        while (bReduce && nPasses < 2);

        return rcClip.Height;
    }
}
