/// <summary>
/// Lays out a metafile widget across pages. When the layout format forbids splitting text lines or
/// images, it moves each page break to a position reported by the metafile's text and image region
/// sets. It also places the metafile's hyperlinks that fall on the current slice as page
/// annotations.
/// </summary>
internal class MetafileLayouter : PdfShapeWidgetLayouter {
    public MetafileLayouter(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile) {
    }
    public LanvoDex.Graphics.PdfMetafile Metafile {
        get {
            // The 'as' cast yields null when the widget is not a PdfMetafile, and every member
            // below dereferences this property.
            return Widget as LanvoDex.Graphics.PdfMetafile;
        }
    }
    private PenState TextRegions {
        get {
            return Metafile.TextRegions;
        }
    }
    private BrushState ImageRegions {
        get {
            return Metafile.ImageRegions;
        }
    }
    /// <summary>
    /// Drops the links already placed on the current page from the metafile's collection. It then
    /// moves every remaining link up by offset, so its Y becomes relative to the next page slice.
    /// Example: with an offset of 700, a link at Y 900 moves to Y 200.
    /// </summary>
    internal void ShiftHyperlinks(System.Collections.ArrayList links, float offset) {
        foreach (object item in links) {
            HyperlinkItem link = (HyperlinkItem)item;
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        // This empties the caller's list. The reassignment that follows only changes the local
        // variable, so the caller never sees the clone.
        links.Clear();
        links = Metafile.HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
        // The collection is rebuilt from the clone so that each link is re-added after its bounds
        // are changed.
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (object item in links) {
            HyperlinkItem link = (HyperlinkItem)item;
            float top = link.GetBounds().Y - offset;
            link.SetBounds(new System.Drawing.RectangleF(link.GetBounds().X, top, link.GetBounds().Width, link.GetBounds().Height));
            Metafile.HtmlHyperlinksCollection.Add(link);
        }
    }
    protected override System.Drawing.RectangleF FillEmptyBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF layoutBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
        }
        // Starts from the base height and then trims it. The region sets work in pixels, so every
        // bottom edge is converted to pixels at the metafile's vertical resolution, snapped, and
        // converted back to points.
        System.Drawing.RectangleF result = base.FillEmptyBounds(page, currentBounds, layoutBounds, param);
        LanvoDex.Graphics.PdfTextLayout format = param.Format;
        LanvoDex.Graphics.PdfMetafileLayoutFormat metafileFormat = format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split but images may not.
        bool splitTextLines = metafileFormat != null ? metafileFormat.SplitTextLines : true;
        bool splitImages = metafileFormat != null ? metafileFormat.SplitImages : false;
        if (TextRegions != null && !splitTextLines) {
            float bottom = layoutBounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
            bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            bottom = TextRegions.GetSplitPosition(bottom);
            // When the slice is taller than the page's client area, the code backs off 2 pixels
            // and asks again, so the split lands on an earlier boundary.
            if (result.Height > page.GetClientSize().Height) {
                bottom -= 2f;
                bottom = TextRegions.GetSplitPosition(bottom);
            }
            bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = bottom - layoutBounds.Y;
            result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
            // A slice that does not start at the top can still run past the client area. The
            // overflow is trimmed and the bottom is snapped again. Example: Y 100, height 750 and
            // client height 800 give an end of 850 and an overflow of 50, so the height is 700
            // before snapping.
            if (result.Y != 0f) {
                float end = result.Y + height;
                if (end > page.GetClientSize().Height) {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = end - clientHeight;
                    result.Height = height - overflow;
                    bottom = layoutBounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    bottom = TextRegions.GetSplitPosition(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    height = bottom - layoutBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < height) ? page.GetClientSize().Height : height;
                }
            }
        }
        if (ImageRegions != null && !splitImages) {
            float originalHeight = result.Height;
            float imageBottom = layoutBounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor imageConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
            imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            imageBottom = ImageRegions.GetSplitPosition(imageBottom);
            imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // When snapping to an image boundary moved the bottom by a rounded point or more, the
            // bottom is floored to a whole point, which moves it up.
            if (System.Math.Round(imageBottom) != System.Math.Round(layoutBounds.Y + result.Height)) {
                imageBottom = (float)System.Math.Floor(imageBottom);
            }
            float imageHeight = imageBottom - layoutBounds.Y;
            // The image-based height is used only when it is non-zero and text regions exist.
            // Otherwise the height reverts to its value before image handling.
            if (imageHeight != 0f && TextRegions.GetRegionCount() != 0) {
                LanvoDex.PdfPageBase layoutPage = param.Page;
                // The image result replaces the height here only when the layout bounds are taller
                // than the page's full size.
                if (layoutBounds.Height > layoutPage.Size.Height) {
                    result.Height = imageHeight;
                }
                // The height is snapped again to a text boundary, so a cut chosen for images does
                // not split a text line.
                if (TextRegions != null && !splitTextLines) {
                    imageBottom = layoutBounds.Y + result.Height;
                    imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageBottom = TextRegions.GetSplitPosition(imageBottom);
                    imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageHeight = imageBottom - layoutBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight;
                }
                else {
                    result.Height = imageHeight;
                }
            }
            else {
                result.Height = originalHeight;
            }
        }
        // A link is placed when its top is above the slice height. It becomes a borderless URI
        // annotation with its bounds unchanged. Example: with a height of 700, a link at Y 650 is
        // placed, while one at Y 900 is shifted to Y 200 by ShiftHyperlinks.
        System.Collections.ArrayList placedLinks = new System.Collections.ArrayList();
        foreach (object item in Metafile.HtmlHyperlinksCollection) {
            HyperlinkItem link = (HyperlinkItem)item;
            float limit = result.Height;
            if (limit > link.GetBounds().Y) {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.GetBounds(), link.GetUrl());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }
        ShiftHyperlinks(placedLinks, result.Height);
        return result;
    }
    /// <summary>
    /// Probes bottom positions one point at a time, moving upward from the integer part of the
    /// height. Each probe asks the text regions and then the image regions for a crossing. On the
    /// first crossing, the height is set to one point above it and the scan restarts from there.
    /// There are at most two passes, and the height is unchanged if nothing crosses. Example: Y 100
    /// and a crossing at 580 give a height of 479.
    /// </summary>
    protected override float GetLayoutHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF layoutBounds, LanvoDex.PdfPageBase page) {
        System.Drawing.RectangleF result = bounds;
        int attempts = 0;
        bool found = false;
        float position = 0f;
        do {
            int height = (int)result.Height;
            while (height > 0) {
                position = layoutBounds.Y + height;
                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile.VerticalResolution);
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = TextRegions.GetCrossingPosition(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                // A crossing position of zero means nothing crosses this bottom edge.
                bool textCrossed = !(position == 0f);
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                // The image query receives the position returned by the text query, not the probed
                // position.
                position = ImageRegions.GetCrossingPosition(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageCrossed = !(position == 0f);
                found = textCrossed || imageCrossed;
                if (found) {
                    position -= layoutBounds.Y;
                    result.Height = position - 1f;
                    attempts++;
                    break;
                }
                height--;
            }
        } while (found && attempts < 2);
        return result.Height;
    }
}
/// <summary>
/// Pops one operand, converts it with ToNumber and pushes its ceiling. Popping an empty Stack
/// throws InvalidOperationException.
/// </summary>
internal class CeilingOperation : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Ceiling(ToNumber(stack.Pop())));
    }
}
/// <summary>
/// Pops one operand, converts it with ToNumber and pushes its absolute value.
/// </summary>
internal class AbsoluteOperation : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Abs(ToNumber(stack.Pop())));
    }
}
internal partial class GlyphRasterizer : RasterizerBase {
    internal GlyphRasterizer(ExecutionContext context, bool isImmediate) : base(context) {
        flagStore = new FlagStore();
        sizeCoder = new SizeCoder();
        immediate = isImmediate;
    }
    /// <summary>
    /// Decodes a grid of pattern indices and draws the indexed patterns into a region bitmap. The
    /// region is composited onto the page or stored. The flags must be read first, and the six grid
    /// fields must then be read in this order, because each read consumes the stream.
    /// </summary>
    public override void Execute() {
        const int flagKey = 5;
        base.Execute();
        ReadFlags();
        short[] buffer = new short[4];
        LoopBody.ReadShorts(buffer);
        int gridWidth = sizeCoder.ReadInt32(buffer);
        buffer = new short[4];
        LoopBody.ReadShorts(buffer);
        int gridHeight = sizeCoder.ReadInt32(buffer);
        buffer = new short[4];
        LoopBody.ReadShorts(buffer);
        int gridX = sizeCoder.ReadInt32(buffer);
        buffer = new short[4];
        LoopBody.ReadShorts(buffer);
        int gridY = sizeCoder.ReadInt32(buffer);
        buffer = new short[2];
        LoopBody.ReadShorts(buffer);
        int stepX = sizeCoder.ReadInt16(buffer);
        buffer = new short[2];
        LoopBody.ReadShorts(buffer);
        int stepY = sizeCoder.ReadInt16(buffer);
        // grayValues is sized width times height. Negative sizes and products above int.MaxValue
        // are rejected. Example: 50000 by 50000 gives 2.5e9, which is rejected.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue) {
            throw new System.IO.InvalidDataException();
        }
        int[] referredSegments = DataSources.GetReferredSegments();
        // The first referred segment is cast to the pattern collection that supplies every
        // drawable pattern.
        FrameHandle handle = LoopBody.FindSegment(referredSegments[0]);
        FrameCollection patterns = (FrameCollection)(object)handle;
        int bitsPerValue = 0;
        int capacity = 1;
        // bitsPerValue is the number of bits needed to index every pattern. Example: 5 patterns
        // take capacity through 2, 4 and 8, giving 3 bits. With 1 pattern it stays 0, no planes
        // are decoded, and every cell draws pattern 0.
        while (capacity < patterns.GetCount()) {
            bitsPerValue++;
            capacity <<= 1;
        }
        // The first pattern's size is used for all patterns when testing whether a cell can be
        // skipped.
        CodecFrame firstPattern = patterns.GetFrames()[0];
        int patternWidth = firstPattern.GetWidth();
        int patternHeight = firstPattern.GetHeight();
        bool isMmr = !(flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", flagKey)) == 0);
        int template = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", flagKey));
        // Arithmetic decoder contexts are reset and the decoder is started only when MMR coding is
        // off.
        if (!isMmr) {
            ArithmeticDecoder.ResetContexts(template, (RenderSettings)null);
            ArithmeticDecoder.Start();
        }
        int defaultPixel = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", flagKey));
        CodecFrame region = new CodecFrame(RegionWidth, RegionHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
        // The region starts filled with the default pixel, and patterns are then drawn over it.
        region.Fill(defaultPixel);
        bool enableSkip = !(flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", flagKey)) == 0);
        CodecFrame skipMap = null;
        if (enableSkip) {
            skipMap = new CodecFrame(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
            skipMap.Fill(0);
            for (int row = 0; row < gridHeight; row++) {
                for (int column = 0; column < gridWidth; column++) {
                    // Grid positions are fixed point with 8 fractional bits, and shifting right by
                    // 8 gives pixels. Example: gridX 512, stepX 256, stepY 0, row 0 and column 2
                    // give x 1024, which is pixel 4.
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    // Since + binds tighter than >>, each test shifts the sum. A cell is marked as
                    // skipped when its pattern would lie wholly left of or above the region, or
                    // would start past its right or bottom edge.
                    if (x + patternWidth >> 8 <= 0 || x >> 8 >= RegionWidth || y + patternHeight >> 8 <= 0 || y >> 8 >= RegionHeight) {
                        skipMap.SetPixel(row, column, 1);
                    }
                }
            }
        }
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // These are the adaptive template pixel offsets, and only the first X depends on the
        // template.
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        // Bit planes are decoded from the most significant down, and each plane is a gridWidth by
        // gridHeight bitmap.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--) {
            CodecFrame planeFrame = new CodecFrame(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
            planeFrame.Decode(isMmr, template, false, enableSkip, skipMap, atX, atY, -1);
            int bitIndex = 0;
            for (int y = 0; y < gridHeight; y++) {
                for (int x = 0; x < gridWidth; x++) {
                    // Since & binds tighter than ^, each plane bit is XORed with the value's
                    // current low bit, which turns Gray-coded planes into binary. Example: planes
                    // 1 then 1 give 1, then (1 << 1) | 0, which is 2.
                    int bit = planeFrame.GetPixel(x, y) ^ grayValues[bitIndex] & 1;
                    grayValues[bitIndex] = grayValues[bitIndex] << 1 | bit;
                    bitIndex++;
                }
            }
        }
        int combinationOperator = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", flagKey));
        int cellIndex = 0;
        for (int row = 0; row < gridHeight; row++) {
            // Each row starts from the grid origin offset by the row. Across the row, x grows by
            // stepX and y shrinks by stepY, matching the coordinates used for the skip map.
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++) {
                if (!enableSkip || skipMap.GetPixel(row, column) != 1) {
                    int patternIndex = grayValues[cellIndex];
                    // A decoded value outside the pattern collection is rejected before it is used
                    // as an index.
                    if (patternIndex < 0 || patternIndex >= patterns.GetCount()) {
                        throw new System.IO.InvalidDataException();
                    }
                    CodecFrame pattern = patterns.GetFrames()[patternIndex];
                    region.DrawFrame(pattern, x >> 8, y >> 8, combinationOperator);
                }
                x += stepX;
                y -= stepY;
                cellIndex++;
            }
        }
        // In immediate mode the region is composited onto its associated page frame at RegionX and
        // RegionY and is not stored.
        if (immediate) {
            FrameWriter pageWriter = LoopBody.FindPage(DataSources.GetPageAssociation());
            CodecFrame pageFrame = pageWriter.GetPageFrame();
            int pageOperator = RegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", flagKey));
            pageFrame.DrawFrame(region, RegionX, RegionY, pageOperator);
            return;
        }
        // Otherwise the region is tagged with this segment's number and kept in LoopBody.
        region.SegmentNumber = DataSources.GetSegmentNumber();
        LoopBody.StoreFrame(region);
    }
    /// <summary>
    /// Must run before any flagStore lookup, and Execute calls it right after the base step.
    /// </summary>
    private void ReadFlags() {
        short flags = LoopBody.ReadShort();
        flagStore.setFlags(flags);
    }
}
