/// <summary>
/// Computes how much of a metafile fits on the current page, pulling the cut line back with
/// text-region and image-region lookups unless the layout format allows splitting text lines or
/// images. After choosing the height, it adds borderless URI annotations for hyperlinks above the
/// cut and removes them. It then shifts the remaining hyperlinks up by that height, so the next
/// page's coordinates start at zero. GetPageHeight scans downward for a usable cut in up to two
/// passes.
/// </summary>
internal class MetafileLayouter : ShapeWidgetLayouter
{
    public MetafileLayouter(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile)
    {
    }

    /// <summary>
    /// Returns null when the widget is not a PdfMetafile.
    /// </summary>
    public LanvoDex.Graphics.PdfMetafile Metafile
    {
        get { return ShapeWidget as LanvoDex.Graphics.PdfMetafile; }
    }

    private BrushState TextRegions
    {
        get { return this.Metafile.TextRegions; }
    }

    private ImageRegionCollection ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    /// <summary>
    /// Removes the links already placed, then rebuilds the collection from a clone with every
    /// remaining link's Y reduced by metafileHeight. A link at Y 900 after a cut at 700 moves to
    /// 200.
    /// </summary>
    internal void OffsetHyperlinks(System.Collections.ArrayList list, System.Single metafileHeight)
    {
        foreach (HyperlinkItem html in list)
            Metafile.HtmlHyperlinksCollection.Remove(html);
        // Clearing empties the caller's list. The reassignment below only rebinds the local
        // parameter.
        list.Clear();

        list = Metafile.HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;

        Metafile.HtmlHyperlinksCollection.Clear();

        foreach (HyperlinkItem html in list)
        {
            System.Drawing.RectangleF rect = html.gqy();
            float newY = rect.Y - metafileHeight;
            html.gqz(new System.Drawing.RectangleF(rect.X, newY, rect.Width, rect.Height));
            Metafile.HtmlHyperlinksCollection.Add(html);
        }
    }

    protected override System.Drawing.RectangleF ResolveBounds(LanvoDex.PdfPageBase currentPdfPageBase, 
         System.Drawing.RectangleF layoutbounds, System.Drawing.RectangleF pageBounds, LanvoDex.Graphics.PdfLayoutParams param)
        {
            if (param == null)
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));

            System.Drawing.RectangleF rl = base.ResolveBounds(currentPdfPageBase, layoutbounds, pageBounds, param);

            LanvoDex.Graphics.PdfLayoutFormat format = param.Format;
            // When the format is not a PdfMetafileLayoutFormat, text lines may split and images
            // may not, so only the image adjustment can run.
            System.Boolean splitTextLines = (format is LanvoDex.Graphics.PdfMetafileLayoutFormat) ? ((LanvoDex.Graphics.PdfMetafileLayoutFormat)format).SplitTextLines : true;
            System.Boolean slite = (format is LanvoDex.Graphics.PdfMetafileLayoutFormat) ? ((LanvoDex.Graphics.PdfMetafileLayoutFormat)format).SplitImages : false;


            if (TextRegions != null && !splitTextLines)
            {
                float bottom = pageBounds.Y + rl.Height;
                // The lookups work in pixels at the metafile's vertical resolution, so each bottom
                // edge is converted from points and back.
                LanvoDex.Graphics.PdfUnitConvertor cvt = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
                bottom = cvt.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bottom = TextRegions.yuw(bottom);

                // When the bounds are taller than the page client area, the edge is moved 2 pixels
                // up and looked up again.
                if (rl.Height > currentPdfPageBase.GetClientSize().Height)
                {
                    bottom -= 2;
                    bottom = TextRegions.yuw(bottom);
                }

                bottom = cvt.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                float textHeight = bottom - pageBounds.Y;

                // The height is capped at the client height when a page is present.
                rl.Height = (currentPdfPageBase == null || currentPdfPageBase.GetClientSize().Height >= textHeight) ? textHeight : currentPdfPageBase.GetClientSize().Height;

                if (rl.Y != 0)
                {
                    float textBottom = rl.Y + textHeight;
                    // For bounds that do not start at the top, the overflow past the client area
                    // is removed and the text lookup is repeated on the shorter height. For
                    // example, Y 100 with text height 700 on a 750 client area gives an overflow
                    // of 50 and a height of 650.
                    if (textBottom > currentPdfPageBase.GetClientSize().Height)
                    {
                        float overflow = textBottom - currentPdfPageBase.GetClientSize().Height;
                        rl.Height = textHeight - overflow;
                        bottom = pageBounds.Y + rl.Height;
                        bottom = cvt.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        bottom = TextRegions.yuw(bottom);
                        bottom = cvt.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        textHeight = bottom - pageBounds.Y;
                        rl.Height = (currentPdfPageBase == null || currentPdfPageBase.GetClientSize().Height >= textHeight) ? textHeight : currentPdfPageBase.GetClientSize().Height;
                    }
                }
            }

            if (ImageRegions != null && !slite)
            {
                float oldRecHeight = rl.Height;
                float bottom = pageBounds.Y + rl.Height;
                LanvoDex.Graphics.PdfUnitConvertor cvt = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
                bottom = cvt.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bottom = ImageRegions.roy(bottom);
                bottom = cvt.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                // The floor is taken only when the image lookup moved the edge by more than
                // rounding.
                if (System.Math.Round(bottom) != System.Math.Round((pageBounds.Y + rl.Height)))
                {
                    bottom = (float)System.Math.Floor(bottom);
                }

                float undreqionsHeight = bottom - pageBounds.Y;

                // A zero image height, or a zero result from TextRegions.yuw(), keeps the height
                // from before the image step.
                if (undreqionsHeight == 0) { rl.Height = oldRecHeight; }
                else if (TextRegions.yuw() == 0)
                    rl.Height = oldRecHeight;
                else
                {
                    LanvoDex.PdfPageBase metaPage = param.Page;
                    if (pageBounds.Height > metaPage.Size.Height)
                        rl.Height = undreqionsHeight;

                    // The image cut can land mid-line, so when text must not split the text lookup
                    // runs again on the new height.
                    if (TextRegions != null && !splitTextLines)
                    {
                        bottom = pageBounds.Y + rl.Height;
                        bottom = cvt.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        bottom = TextRegions.yuw(bottom);
                        bottom = cvt.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        undreqionsHeight = bottom - pageBounds.Y;
                        rl.Height = (currentPdfPageBase == null || currentPdfPageBase.GetClientSize().Height >= undreqionsHeight) ? undreqionsHeight : currentPdfPageBase.GetClientSize().Height;
                    }
                    else
                        rl.Height = undreqionsHeight;
                }
            }

            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (HyperlinkItem html in Metafile.HtmlHyperlinksCollection)
            {
                // Only links whose top lies above the cut are annotated on this page.
                if (rl.Height > html.gqy().Y)
                {
                    LanvoDex.Annotations.PdfUriAnnotation uriAnntation = new LanvoDex.Annotations.PdfUriAnnotation(html.gqy(), html.gqz());
                    uriAnntation.Border.Width = 0;
                    currentPdfPageBase.AnnotationsWidget.Add(uriAnntation);
                    list.Add(html);
                }
            }

            // The rest are shifted so they line up with the part of the metafile left after the
            // cut.
            OffsetHyperlinks(list, rl.Height);

            return rl;
        }

        /// <summary>
        /// Returns layoutBounds.Height unchanged when no candidate cut gives a nonzero result.
        /// </summary>
        protected override float GetPageHeight(System.Drawing.RectangleF layoutBounds, System.Drawing.RectangleF pageBounds, LanvoDex.PdfPageBase currentPdfPageBase)
        {
            int pass = 0;
            System.Boolean found = false;
            float resultHeight = 0f;

            while (true)
            {
                int leftlinecount = (int)layoutBounds.Height;

                // Tries every whole-point height from the current one down to 1.
                while (leftlinecount > 0)
                {
                    resultHeight = (float)pageBounds.Y + leftlinecount;
                    LanvoDex.Graphics.PdfUnitConvertor hightCalc = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
                    resultHeight = hightCalc.ConvertToPixels(resultHeight, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    resultHeight = TextRegions.yuy(resultHeight);

                    resultHeight = hightCalc.ConvertFromPixels(resultHeight, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    // The text result is converted back to pixels and fed to the image lookup, so
                    // both tests apply to the same edge.
                    System.Boolean textBeginZero = resultHeight != 0;
                    resultHeight = hightCalc.ConvertToPixels(resultHeight, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    resultHeight = ImageRegions.roz(resultHeight);
                    resultHeight = hightCalc.ConvertFromPixels(resultHeight, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    System.Boolean imagBeginZero = resultHeight != 0;

                    found = textBeginZero || imagBeginZero;
                    if (found)
                    {
                        resultHeight -= pageBounds.Y;
                        // The next pass starts 1 point above the cut that was found. With
                        // pageBounds.Y 0 and a result of 480, the next scan starts at 479.
                        layoutBounds.Height = resultHeight - 1f;
                        pass++;
                        break;
                    }
                    leftlinecount--;
                }

                // The scan stops after two cuts have been found, or when a full scan finds none.
                if (!found || pass >= 2)
                    break;
            }

            return layoutBounds.Height;
        }
}
