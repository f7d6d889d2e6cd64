/// <summary>
/// Lays out a metafile across PDF pages, moving each page break so it does not cut through text
/// lines or images, and turns the metafile's hyperlinks into URI annotations page by page. It also
/// holds a stack operator that replaces the top value with its absolute value, and a decoder that
/// builds a bitmap by stamping patterns chosen by per-cell gray values. LayoutPage takes the base
/// height, snaps its bottom edge through the text and image region lookups in pixel units, then
/// annotates the links above the cut and calls ShiftHyperlinks so the rest are measured from the
/// next page's top. ContourRasterizer reads its flags first, then the grid size, origin and step
/// vector, decodes bit planes into gray values and stamps patterns either onto a target surface or
/// into a newly stored grid.
/// </summary>
internal class MetafileLayoutHandler : ShapeWidgetLayout {
    public MetafileLayoutHandler(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Graphics.PdfMetafile Metafile() {
        return Widget() as LanvoDex.Graphics.PdfMetafile;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private GraphicsContext TextRegions() {
        return Metafile().TextRegions;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private ImageRegionCollection ImageRegions() {
        return Metafile().ImageRegions;
    }
    /// <summary>
    /// Removes the links already placed from the metafile's collection, then moves every remaining
    /// link up by offset: a link at Y=900 with offset 700 ends at Y=200. The caller's list is
    /// emptied, and the parameter is then rebound to a clone, so the caller's list stays empty.
    /// </summary>
    internal void ShiftHyperlinks(System.Collections.ArrayList links, float offset) {
        foreach (HtmlHyperlink link in links) {
            Metafile().HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();
        // The loop runs over a clone because the live collection is cleared and refilled inside
        // it.
        links = Metafile().HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
        Metafile().HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink link in links) {
            System.Drawing.RectangleF linkBounds = link.gpd();
            float top = linkBounds.Y - offset;
            link.gpe(new System.Drawing.RectangleF(linkBounds.X, top, linkBounds.Width, linkBounds.Height));
            Metafile().HtmlHyperlinksCollection.Add(link);
        }
    }
    protected override System.Drawing.RectangleF LayoutPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        System.Drawing.RectangleF result = base.__n5feceb66ffc86f38d952786c(page, currentBounds, bounds, param);
        LanvoDex.Graphics.PdfMetafileLayoutFormat format = param.Format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split and images may not.
        bool splitTextLines = format != null ? format.SplitTextLines : true;
        bool splitImages = format != null ? format.SplitImages : false;
        if (TextRegions() != null && !splitTextLines) {
            // The bottom edge is in points and is converted to pixels at the metafile's vertical
            // resolution before yrj sees it, then converted back.
            float bottom = bounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile().VerticalResolution);
            bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            bottom = TextRegions().yrj(bottom);
            // When the base result is taller than the page client area, the snapped bottom is
            // moved 2 pixels up and passed through yrj again.
            if (result.Height > page.GetClientSize().Height) {
                bottom -= 2;
                bottom = TextRegions().yrj(bottom);
            }
            bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = bottom - bounds.Y;
            result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
            // For a result starting below the page top, Y plus height can pass the client bottom:
            // Y=100, height=750, client 792 gives overflow 58, height 692, which is then
            // re-snapped and clamped.
            if (result.Y != 0) {
                float overflowBottom = result.Y + height;
                if (overflowBottom > page.GetClientSize().Height) {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = overflowBottom - clientHeight;
                    result.Height = height - overflow;
                    bottom = bounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    bottom = TextRegions().yrj(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    height = bottom - bounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
            }
        }
        // Runs after the text step, so it starts from the text-adjusted height.
        if (ImageRegions() != null && !splitImages) {
            float originalHeight = result.Height;
            float imageBottom = bounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor imageConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile().VerticalResolution);
            imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            imageBottom = ImageRegions().rmi(imageBottom);
            imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // Only when rounding shows the bottom moved is it floored: 612.7 against 600.0 becomes
            // 612.
            if (System.Math.Round((double)imageBottom) != System.Math.Round((double)(bounds.Y + result.Height))) {
                imageBottom = (float)System.Math.Floor((double)imageBottom);
            }
            float imageHeight = imageBottom - bounds.Y;
            // A zero image height or a zero from yrj() keeps the height from before this step.
            if (imageHeight == 0 || TextRegions().yrj() == 0) {
                result.Height = originalHeight;
            } else {
                LanvoDex.PdfPageBase currentPage = param.Page;
                // The image height is applied only when the bounds are taller than the page size.
                if (bounds.Height > currentPage.Size.Height) {
                    result.Height = imageHeight;
                }
                // The image-adjusted bottom is snapped through yrj once more so a text line is not
                // cut again.
                if (TextRegions() != null && !splitTextLines) {
                    imageBottom = bounds.Y + result.Height;
                    imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageBottom = TextRegions().yrj(imageBottom);
                    imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageHeight = imageBottom - bounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < imageHeight ? page.GetClientSize().Height : imageHeight;
                } else {
                    result.Height = imageHeight;
                }
            }
        }
        // A link whose Y is less than the placed height gets a borderless URI annotation: with
        // height 500, a link at Y=320 is placed and one at Y=640 waits for a later page.
        System.Collections.ArrayList placedLinks = new System.Collections.ArrayList();
        foreach (HtmlHyperlink link in Metafile().HtmlHyperlinksCollection) {
            float visibleHeight = result.Height;
            if (visibleHeight > link.gpd().Y) {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.gpd(), link.gpe());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                placedLinks.Add(link);
            }
        }
        ShiftHyperlinks(placedLinks, result.Height);
        return result;
    }
    /// <summary>
    /// Scans whole-point heights downward from the current height and stops at the first bottom
    /// where yrl, or rmj applied to yrl's result, returns nonzero. The area is then set to that
    /// bottom relative to bounds.Y minus 1, and the scan repeats from there at most twice. If a
    /// pass finds nothing, or the height is under 1, the last area height is returned unchanged.
    /// </summary>
    protected override float GetFittingHeight(System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page) {
        System.Drawing.RectangleF area = currentBounds;
        int attempts = 0;
        bool found = false;
        float bottom = 0;
        do {
            for (int height = (int)area.Height; height > 0; height--) {
                bottom = bounds.Y + height;
                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile().VerticalResolution);
                bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bottom = TextRegions().yrl(bottom);
                bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textFound = bottom != 0;
                bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bottom = ImageRegions().rmj(bottom);
                bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageFound = bottom != 0;
                found = textFound || imageFound;
                if (found) {
                    bottom -= bounds.Y;
                    area.Height = bottom - 1;
                    attempts++;
                    break;
                }
            }
        } while (found && attempts < 2);
        return area.Height;
    }
}
internal class AbsOperator : OperatorBase, IOperator {
    /// <summary>
    /// Pops one value, converts it through gwf and pushes its absolute value, so the stack depth is
    /// unchanged.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        stack.Push(System.Math.Abs(gwf(stack.Pop())));
    }
    public AbsOperator() {
    }
}
internal partial class ContourRasterizer : DecoderBase2 {
    /// <summary>
    /// renderToSurface is kept in ajju and decides at the end whether the result goes onto a
    /// surface or is stored as a grid.
    /// </summary>
    internal ContourRasterizer(DecodeContext context, bool renderToSurface) : base(context) {
        ajjs = new FlagStore2();
        ajjt = new CodeBuilder();
        ajju = renderToSurface;
    }
    public override void __n5feceb66ffc86f38d952786c() {
        // Key passed to every PdfNamedAction.b lookup of a flag name below.
        int stringKey = 16;
        base.__n5feceb66ffc86f38d952786c();
        // Flags must be loaded into ajjs before any GetFlagValue call.
        ReadFlags();
        // Width, height and origin are each read as four shorts and combined by ozz; the step
        // vector uses two shorts and paa.
        short[] buffer = new short[4];
        kcu.akvn(buffer);
        int width = ajjt.ozz(buffer);
        buffer = new short[4];
        kcu.akvn(buffer);
        int height = ajjt.ozz(buffer);
        // grayValues holds width*height entries, so a product above int.MaxValue is rejected:
        // 50000 by 50000 gives 2.5e9 and throws.
        if (width < 0 || height < 0 || (long)width * height > int.MaxValue) {
            throw new System.IO.InvalidDataException();
        }
        buffer = new short[4];
        kcu.akvn(buffer);
        int originX = ajjt.ozz(buffer);
        buffer = new short[4];
        kcu.akvn(buffer);
        int originY = ajjt.ozz(buffer);
        buffer = new short[2];
        kcu.akvn(buffer);
        int vectorX = ajjt.paa(buffer);
        buffer = new short[2];
        kcu.akvn(buffer);
        int vectorY = ajjt.paa(buffer);
        // The pattern set comes from the decoder of the first referred code.
        int[] codes = kcq.mmd();
        DecoderBase decoder = kcu.akvr(codes[0]);
        GlyphData patterns = (GlyphData)(object)decoder;
        int bitPlanes = 0;
        int index = 1;
        // Counts the bits needed to index every pattern: 5 patterns take index 1, 2, 4, 8, giving
        // 3 planes; a single pattern gives 0 planes, leaving every gray value 0.
        while (index < patterns.abbu()) {
            bitPlanes++;
            index <<= 1;
        }
        BitGrid grid = patterns.abbv()[0];
        int patternWidth = grid.ajjp();
        int patternHeight = grid.ajjq();
        bool useMmr = ajjs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
        int template = ajjs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Only the non-MMR path prepares kcs with zak and zal before any plane is decoded.
        if (!useMmr) {
            kcs.zak(template, (ColorSpace2)null);
            kcs.zal();
        }
        int defaultPixel = ajjs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // The output grid is ozo by ozp, filled with defaultPixel.
        grid = new BitGrid(ozo, ozp, kcs, kcr, kct);
        grid.ajjq(defaultPixel);
        bool useSkipMask = ajjs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
        BitGrid skipMask = null;
        // Marks cells whose pattern would lie wholly outside the grid; positions carry 8 fraction
        // bits. With posX=-3000 and pattern width 8, (-2992)>>8 is -12, so the cell is marked.
        if (useSkipMask) {
            skipMask = new BitGrid(width, height, kcs, kcr, kct);
            skipMask.ajjq(0);
            for (int x = 0; x < height; x++) {
                for (int y = 0; y < width; y++) {
                    int posX = originX + x * vectorY + y * vectorX;
                    int posY = originY + x * vectorX - y * vectorY;
                    if (posX + patternWidth >> 8 <= 0 || posX >> 8 >= ozo || posY + patternHeight >> 8 <= 0 || posY >> 8 >= ozp) {
                        skipMask.ajjq(x, y, 1);
                    }
                }
            }
        }
        int[] grayValues = new int[width * height];
        short[] templateX = new short[4];
        short[] templateY = new short[4];
        // The first template offset depends on the template: 2 when it is above 1, otherwise 3.
        templateX[0] = (short)(template > 1 ? 2 : 3);
        templateY[0] = -1;
        templateX[1] = -3;
        templateY[1] = -1;
        templateX[2] = 2;
        templateY[2] = -2;
        templateX[3] = -2;
        templateY[3] = -2;
        // Planes are read from the highest bit down; each bit is XORed with the low bit gathered
        // so far, then shifted in. Bits 1 then 1 give 1, then 1^1=0 appended, so the value becomes
        // 2.
        for (int plane = bitPlanes - 1; plane >= 0; plane--) {
            BitGrid planeBits = new BitGrid(width, height, kcs, kcr, kct);
            planeBits.ajjq(useMmr, template, false, useSkipMask, skipMask, templateX, templateY, -1);
            index = 0;
            for (int row = 0; row < height; row++) {
                for (int column = 0; column < width; column++) {
                    int bit = planeBits.ajjr(column, row) ^ grayValues[index] & 1;
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }
        int combinationOperator = ajjs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        index = 0;
        for (int gridRow = 0; gridRow < height; gridRow++) {
            int posX = originX + gridRow * vectorY;
            int posY = originY + gridRow * vectorX;
            for (int gridColumn = 0; gridColumn < width; gridColumn++) {
                if (!useSkipMask || skipMask.ajjr(gridRow, gridColumn) != 1) {
                    BitGrid[] patternTable = patterns.abbv();
                    int patternIndex = grayValues[index];
                    // Out-of-range gray values fall back to the last pattern.
                    if (patternIndex < 0 || patternIndex >= patternTable.Length) {
                        patternIndex = patternTable.Length - 1;
                    }
                    BitGrid pattern = patternTable[patternIndex];
                    grid.ajjq(pattern, posX >> 8, posY >> 8, (long)combinationOperator);
                }
                // Each cell steps X by vectorX and Y by minus vectorY; each row start steps by
                // vectorY and vectorX.
                posX += vectorX;
                posY -= vectorY;
                index++;
            }
        }
        // The grid is combined into the surface's grid at ozq, ozr using the operator from ozs,
        // and nothing is stored.
        if (ajju) {
            BitmapSurface surface = kcu.akvm(kcq.mme());
            BitGrid target = surface.rvp();
            int targetOperator = ozs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            target.ajjq(grid, ozq, ozr, (long)targetOperator);
            return;
        }
        // Otherwise the grid takes the value from kcq.mly() and is handed to kcu.akvn.
        grid.ajjo = kcq.mly();
        kcu.akvn(grid);
    }
    /// <summary>
    /// Reads one short of flag bits from kcu and loads it into ajjs.
    /// </summary>
    private void ReadFlags() {
        short flagBits = kcu.akvv();
        ajjs.setFlags(flagBits);
    }
}
