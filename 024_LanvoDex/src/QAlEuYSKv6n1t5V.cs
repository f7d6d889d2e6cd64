/*
 * Splits a metafile widget across PDF pages so the cut avoids slicing text lines or images. It
 * turns the metafile's hyperlinks above each cut into URI annotations and moves the rest up for
 * the next page. ResolveBounds takes the base layout bounds, pulls the bottom edge to a boundary
 * from the text and image region objects, places the links, then calls ShiftHyperlinks, which
 * rewrites the shared HtmlHyperlinksCollection. Three small operators pop numbers from a shared
 * object stack and push one double result. ContourTracer reads grid values, builds one pattern
 * index per grid cell from Gray-coded bit planes, and combines the chosen patterns into a region.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// This class handles layout of PDF metafiles
/// </summary>
internal class MetafileHyperlinkLayouter : PdfShapeWidgetLayouter
{
    /// <summary>
    /// Constructs a Pdf metafile widget
    /// </summary>
    /// <param name="metafile">The metafile</param>
    public MetafileHyperlinkLayouter(LanvoDex.Graphics.PdfMetafile metafile)
        : base(metafile)
    {
    }

    #region metafile members

    /// <summary>
    /// Gets widgeted PDF metafile
    /// </summary>
    public LanvoDex.Graphics.PdfMetafile Metafile
    {
        // The as-cast yields null rather than throwing when the widget is not a PdfMetafile.
        get { return GetWidget() as LanvoDex.Graphics.PdfMetafile; }
    }

    /// <summary>
    /// Gets regions of text within the PDF metafile
    /// </summary>
    private PenObject TextRegions
    {
        get { return this.Metafile.TextRegions; }
    }

    /// <summary>
    /// Gets regions of images within the PDF metafile
    /// </summary>
    private BrushObject ImageRegions
    {
        get { return this.Metafile.ImageRegions; }
    }

    /// <summary>
    /// Runs after a page is laid out. Links already placed on that page are dropped from the
    /// metafile's collection, and every remaining link moves up by offset so its Y is relative to
    /// the next page's portion. The caller's list is emptied.
    /// </summary>
    internal void ShiftHyperlinks(ArrayList links, float offset)
    {
        foreach (HyperlinkItem link in links)
        {
            this.Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();

        // The clone gives a separate list to enumerate while the collection itself is cleared and
        // refilled; reassigning links only changes this local variable.
        links = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem link in links)
        {
            RectangleF Rect = link.gor();
            // Example: a link at Y 900 after a page that took 750 points moves to Y 150.
            float shiftedY = Rect.Y - offset;
            link.gos(new RectangleF(Rect.X, shiftedY, Rect.Width, Rect.Height));
            this.Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }

    #endregion

    #region protected members

    /// <summary>
    /// Performs widget layout on page area.
    /// </summary>
    /// <param name="currentPage">Current page</param>
    /// <param name="bounds">Widget bounds</param>
    /// <param name="cropBox">Crop box bounds</param>
    /// <param name="param">Layout params</param>
    /// <returns>Widget layout result</returns>
    protected override RectangleF ResolveBounds(LanvoDex.PdfPageBase currentPage, RectangleF bounds, RectangleF cropBox, LanvoDex.Graphics.PdfLayoutParams param)
    {
        // Checked first because the format and the page are read from param further down.
        if (param == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        RectangleF result = base.ResolveBounds(currentPage, bounds, cropBox, param);

        LanvoDex.Graphics.PdfMetafileLayoutFormat metafileFormat = param.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;

        // A format that is not a metafile layout format behaves as if text lines may be split and
        // images may not.
        bool splitTextLines =
            (null == metafileFormat) ?
            true : metafileFormat.SplitTextLines;

        bool splitImages =
            (null == metafileFormat) ?
            false : metafileFormat.SplitImages;

        // When text lines must not be split, the bottom edge moves to a boundary from
        // TextRegions.ysn, which works in pixels at the metafile's vertical resolution, so the Y
        // is converted there and back.
        if (null != this.TextRegions && !splitTextLines)
        {
            float textY = cropBox.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor unit_cvtr = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile.VerticalResolution);
            textY = unit_cvtr.ConvertToPixels(textY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            textY = this.TextRegions.ysn(textY);
            // If the base result is taller than the page's client area, the lookup is repeated 2
            // pixels higher, starting from the boundary just found.
            if (result.Height > currentPage.GetClientSize().Height)
            {
                textY -= 2f;
                textY = this.TextRegions.ysn(textY);
            }
            textY = unit_cvtr.ConvertFromPixels(textY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float fYInPage = textY - cropBox.Y;
            result.Height = (currentPage == null ? fYInPage : Math.Min(fYInPage, currentPage.GetClientSize().Height));
            // A result that does not start at the page top can still overrun the client area, so
            // the overflow is removed and the boundary is looked up again. Example: Y 50 and
            // height 780 on an 800-point client area give bottom 830, overflow 30 and a trial
            // height of 750 before re-snapping.
            if (result.Y != 0)
            {
                float bottom = result.Y + fYInPage;
                if (bottom > currentPage.GetClientSize().Height)
                {
                    float clientHeight = currentPage.GetClientSize().Height;
                    float overflow = bottom - clientHeight;
                    result.Height = fYInPage - overflow;
                    textY = cropBox.Y + result.Height;
                    textY = unit_cvtr.ConvertToPixels(textY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    textY = this.TextRegions.ysn(textY);
                    textY = unit_cvtr.ConvertFromPixels(textY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    fYInPage = textY - cropBox.Y;
                    result.Height = (currentPage == null ? fYInPage : Math.Min(fYInPage, currentPage.GetClientSize().Height));
                }
            }
        }

        // When images must not be split, ImageRegions.rmq supplies a boundary for the current
        // bottom edge, again in pixels.
        if (null != this.ImageRegions && !splitImages)
        {
            float originalHeight = result.Height;
            float imageY = cropBox.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor unit_cvtr = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile.VerticalResolution);
            imageY = unit_cvtr.ConvertToPixels(imageY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            imageY = this.ImageRegions.rmq(imageY);
            imageY = unit_cvtr.ConvertFromPixels(imageY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // Only a boundary that moved is floored; an unchanged one keeps its fraction.
            if (Math.Round(imageY) != Math.Round(cropBox.Y + result.Height))
            {
                //to avoid overlap pics
                imageY = (float)Math.Floor(imageY);
            }

            float fYInPage = imageY - cropBox.Y;
            // A zero offset, or a zero from the argument-less ysn, keeps the height from the text
            // step.
            if (fYInPage != 0 && this.TextRegions.ysn() != 0)
            {
                LanvoDex.PdfPageBase layoutPage = param.Page;
                SizeF pageSize = layoutPage.Size;
                // A crop box taller than the page takes the image boundary directly.
                if (cropBox.Height > pageSize.Height)
                {
                    result.Height = fYInPage;
                }

                // Without text protection the image boundary becomes the height; otherwise the
                // text boundary is looked up again from the current height so the cut also lands
                // on a text boundary.
                if (null == this.TextRegions || splitTextLines)
                {
                    result.Height = fYInPage;
                }
                else
                {
                    imageY = cropBox.Y + result.Height;
                    imageY = unit_cvtr.ConvertToPixels(imageY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageY = this.TextRegions.ysn(imageY);
                    imageY = unit_cvtr.ConvertFromPixels(imageY, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    fYInPage = imageY - cropBox.Y;
                    result.Height = (currentPage == null ? fYInPage : Math.Min(fYInPage, currentPage.GetClientSize().Height));
                }
            }
            else
            {
                result.Height = originalHeight;
            }
        }

        // Links go into a separate list because removing them from HtmlHyperlinksCollection while
        // it is enumerated would break the loop.
        ArrayList placedLinks = new ArrayList();
        foreach (HyperlinkItem link in this.Metafile.HtmlHyperlinksCollection)
        {
            float height = result.Height;
            // A link belongs to this page when its top Y lies above the cut; its rectangle is
            // still in this portion's coordinates.
            if (height > link.gor().Y)
            {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.gor(), link.gos());
                annotation.Border.Width = 0f;
                currentPage.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }

        // Must follow the annotation loop: it removes the placed links and shifts the rest by the
        // height used on this page.
        this.ShiftHyperlinks(placedLinks, result.Height);
        return result;
    }

    /// <summary>
    /// Steps down one point at a time from the current height until the text lookup ysp, or the
    /// image lookup rmr, gives a non-zero Y. It then sets the height one point above that Y and
    /// repeats, for at most two passes; a pass that finds nothing returns the height so far.
    /// Example: crop Y 0 and height 500.7 start at 500, and a hit at 480 gives height 479 for the
    /// second pass.
    /// </summary>
    protected override float MeasureHeight(RectangleF currentBounds, RectangleF cropBox, LanvoDex.PdfPageBase currentPage)
    {
        RectangleF bounds = currentBounds;
        int passCount = 0;
        bool hasOverlapRemoved = false;
        float fYPos = 0;

        do
        {
            // Truncated to whole points; each step lowers the trial Y by one.
            int height = (int)bounds.Height;
            while (height > 0)
            {
                fYPos = cropBox.Y + height;
                LanvoDex.Graphics.PdfUnitConvertor unit_cvtr = new LanvoDex.Graphics.PdfUnitConvertor(this.Metafile.VerticalResolution);
                fYPos = unit_cvtr.ConvertToPixels(fYPos, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                fYPos = this.TextRegions.ysp(fYPos);
                fYPos = unit_cvtr.ConvertFromPixels(fYPos, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textFound = (fYPos != 0);

                // The image lookup receives the text lookup's result, not the trial Y.
                fYPos = unit_cvtr.ConvertToPixels(fYPos, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                fYPos = this.ImageRegions.rmr(fYPos);
                fYPos = unit_cvtr.ConvertFromPixels(fYPos, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageFound = (fYPos != 0);

                hasOverlapRemoved = textFound || imageFound;
                if (hasOverlapRemoved)
                {
                    break;
                }
                height--;
            }

            if (!hasOverlapRemoved)
            {
                break;
            }

            if (height > 0)
            {
                fYPos -= cropBox.Y;
                bounds.Height = fYPos - 1;
                passCount++;
            }
        } while (passCount < 2);

        return bounds.Height;
    }

    #endregion
}

internal class DivideOperator : StackOperation, IStackOperator
{
    /// <summary>
    /// The divisor is on top of the stack, so operands pushed as a then b give a / b. Double
    /// division gives infinity or NaN for a zero divisor instead of throwing.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double divisor = gvv(stack.Pop());
        double dividend = gvv(stack.Pop());
        stack.Push(dividend / divisor);
    }
}

internal class CeilingOperator : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Replaces the top value with the smallest whole number not below it, e.g. 2.1 becomes 3
        // and -2.1 becomes -2.
        stack.Push(Math.Ceiling(gvv(stack.Pop())));
    }
}

internal class AbsoluteOperator : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Replaces the top value with its magnitude, so the stack depth is unchanged.
        stack.Push(Math.Abs(gvv(stack.Pop())));
    }
}

internal partial class ContourTracer : RegionDecoderBase
{
    /// <summary>
    /// The last argument decides whether the finished region is combined into a page region or
    /// handed on by itself.
    /// </summary>
    internal ContourTracer(DecodingContext context, bool composeIntoPage)
        : base(context)
    {
        ajly = new FlagStore2();
        ajlz = new BitCodeReader();
        ajma = composeIntoPage;
    }

    /// <summary>
    /// Reads flags and six grid values, builds one pattern index per grid cell, and combines the
    /// selected patterns into a region filled first with a default pixel.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // Flags must be loaded before any GetFlagValue call below.
        ReadFlags();
        short[] buffer = new short[4];
        // Each value is read into a fresh buffer: four shorts for the grid size and origin, two
        // for the step vector.
        Diagnostics.akxt(buffer);
        int gridWidth = ajlz.pah(buffer);
        buffer = new short[4];
        Diagnostics.akxt(buffer);
        int gridHeight = ajlz.pah(buffer);
        buffer = new short[4];
        Diagnostics.akxt(buffer);
        int gridX = ajlz.pah(buffer);
        buffer = new short[4];
        Diagnostics.akxt(buffer);
        int gridY = ajlz.pah(buffer);
        buffer = new short[2];
        Diagnostics.akxt(buffer);
        int vectorX = ajlz.pai(buffer);
        buffer = new short[2];
        Diagnostics.akxt(buffer);
        int vectorY = ajlz.pai(buffer);
        // The width-by-height product sizes the code array below, so it must be non-negative and
        // fit in an int; the long multiplication keeps it from wrapping before the test.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new OverflowException();
        }
        int[] limits = Limits.mma();
        object decoder = Diagnostics.akxx(limits[0]);
        ContourSet patterns = (ContourSet)decoder;

        int bitCount = 0;
        int patternIndex = 1;
        // bitCount becomes the bits needed to index all patterns: 5 patterns give 1, 2, 4, 8 and 3
        // bits; a single pattern gives no bit planes, so every code stays 0.
        while (patternIndex < patterns.abdb())
        {
            bitCount++;
            patternIndex <<= 1;
        }

        ContextState state = patterns.abdc()[0];
        // The first pattern supplies the offsets used by the skip test.
        int patternOffsetX = state.ajlv();
        int patternOffsetY = state.ajlw();
        bool useMmr = !(ajly.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) == 0);
        int template = ajly.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        // kcn is prepared only when the MMR flag is zero.
        if (!useMmr)
        {
            kcn.zbq(template, (OutputSink)null);
            kcn.zbr();
        }

        int defaultPixel = ajly.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        // The output region is created and filled with the default pixel value before patterns are
        // combined into it.
        state = new ContextState(ozw, ozx, kcn, kcm, kco);
        state.ajlw(defaultPixel);
        bool enableSkip = !(ajly.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) == 0);
        ContextState skipMap = null;
        if (enableSkip)
        {
            skipMap = new ContextState(gridWidth, gridHeight, kcn, kcm, kco);
            skipMap.ajlw(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Cell positions carry 8 fractional bits, so >> 8 gives whole pixels; e.g. 640
                    // maps to pixel 2. A cell is marked 1 when its pattern would lie wholly left
                    // of, right of, above or below the region.
                    int cellX = gridX + row * vectorY + column * vectorX;
                    int cellY = gridY + row * vectorX - column * vectorY;
                    if ((cellX + patternOffsetX) >> 8 <= 0
                        || cellX >> 8 >= ozw
                        || (cellY + patternOffsetY) >> 8 <= 0
                        || cellY >> 8 >= ozx)
                    {
                        skipMap.ajlw(row, column, 1);
                    }
                }
            }
        }

        int[] grayCodes = new int[gridWidth * gridHeight];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        // Adaptive pixel offsets relative to the pixel being read; only the first X depends on the
        // template, 3 for templates 0 and 1, otherwise 2.
        adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;

        // Planes run from the most significant bit down. Each bit is XORed with the code's
        // previous lowest bit, turning Gray code into binary: plane bits 1 then 1 give code 1,
        // then 1 ^ 1 = 0 is appended for code 2.
        for (int plane = bitCount - 1; plane >= 0; plane--)
        {
            ContextState bitPlane = new ContextState(gridWidth, gridHeight, kcn, kcm, kco);
            bitPlane.ajlw(useMmr, template, false, enableSkip, skipMap, adaptiveX, adaptiveY, -1);
            int cell = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = bitPlane.ajlx(column, row) ^ (grayCodes[cell] & 1);
                    grayCodes[cell] = (grayCodes[cell] << 1) | bit;
                    cell++;
                }
            }
        }

        int combinationOperator = ajly.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        int codeIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * vectorY;
            int y = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skipMap.ajlx(row, column) != 1)
                {
                    int patternCount = patterns.abdb();
                    int grayCode = grayCodes[codeIndex];
                    // Codes beyond the last pattern are clamped to it.
                    if (grayCode >= patternCount)
                    {
                        grayCode = patternCount - 1;
                    }
                    ContextState pattern = patterns.abdc()[grayCode];
                    state.ajlw(pattern, x >> 8, y >> 8, combinationOperator);
                }
                // Positions and codeIndex advance even for skipped cells, keeping codes aligned
                // with the row-major order of the bit-plane loop.
                x += vectorX;
                y -= vectorY;
                codeIndex++;
            }
        }

        // Composing uses the page region's state, the ozy and ozz position and an operator read
        // from paa's flags.
        if (ajma)
        {
            RegionInfo pageRegion = Diagnostics.akxs(Limits.mmb());
            ContextState pageState = pageRegion.rwe();
            int pageOperator = paa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
            pageState.ajlw(state, ozy, ozz, pageOperator);
        }
        else
        {
            state.ajlu = Limits.mlv();
            Diagnostics.akxt(state);
        }
    }

    /// <summary>
    /// Reads one 16-bit value and stores it as the flag set that every GetFlagValue call on ajly
    /// reads.
    /// </summary>
    private void ReadFlags()
    {
        short flags = Diagnostics.akyb();
        ajly.setFlags(flags);
    }
}
