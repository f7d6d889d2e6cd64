internal partial class DitherRenderer : OptionsBase {
    /// <summary>
    /// Sets up its own flag table and reader; useDither decides at the end of ReadSegment whether
    /// the region goes onto the page or is stored.
    /// </summary>
    internal DitherRenderer(DocumentContext context, bool useDither) : base(context) {
        flagStore = new FlagTable();
        tableReader = new CodeReader();
        this.useDither = useDither;
    }
    /// <summary>
    /// The base data is read before the flag byte, then four Int32 grid values (width, height,
    /// origin x, origin y) and two Int16 step values; the stream must be read in exactly this
    /// order.
    /// </summary>
    public override void ReadSegment() {
        base.ReadSegment();
        ReadFlags();
        short[] buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridWidth = tableReader.GetInt32(buffer);
        buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridHeight = tableReader.GetInt32(buffer);
        buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridX = tableReader.GetInt32(buffer);
        buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridY = tableReader.GetInt32(buffer);
        // Negative sizes, or a cell count above int.MaxValue (computed as a long so it cannot
        // wrap), are rejected before grayValues is sized from them.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue) {
            throw new System.IO.InvalidDataException();
        }
        buffer = new short[2];
        decoder.ReadBytes(buffer);
        int vectorX = tableReader.GetInt16(buffer);
        buffer = new short[2];
        decoder.ReadBytes(buffer);
        int vectorY = tableReader.GetInt16(buffer);
        int[] referredSegments = segmentHeader.GetReferredSegments();
        // The first referred segment must be a pattern collection; the cast throws if it is
        // another kind.
        DecoderBase segment = decoder.FindSegment(referredSegments[0]);
        ImageFrame patterns = (ImageFrame)segment;
        // bitsPerValue is the smallest n with 2^n >= pattern count: for 5 patterns index runs 1,
        // 2, 4, 8 and n is 3; for one pattern n is 0, so no planes are read and every cell uses
        // pattern 0.
        int bitsPerValue = 0;
        int index = 1;
        while (index < patterns.GetCount()) {
            bitsPerValue++;
            index <<= 1;
        }
        DecodedBlock firstPattern = patterns.GetBlocks()[0];
        int patternWidth = firstPattern.GetWidth();
        int patternHeight = firstPattern.GetHeight();
        bool useMmr = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) != 0;
        int template = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        // Arithmetic contexts are reset and the decoder restarted only on the non-MMR path.
        if (!useMmr) {
            arithmeticDecoder.ResetContexts(template, (PdfDestination)null);
            arithmeticDecoder.Restart();
        }
        int defaultPixel = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        DecodedBlock region = new DecodedBlock(regionWidth, regionHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
        region.Clear(defaultPixel);
        bool enableSkip = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) != 0;
        DecodedBlock skip = null;
        if (enableSkip) {
            skip = new DecodedBlock(gridWidth, gridHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
            skip.Clear(0);
            for (int row = 0; row < gridHeight; row++) {
                for (int column = 0; column < gridWidth; column++) {
                    // Positions are in 1/256-pixel units, hence the >> 8; a cell is marked skipped
                    // when this test places it outside the region's width or height.
                    int x = gridX + row * vectorY + column * vectorX;
                    int y = gridY + row * vectorX - column * vectorY;
                    if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= regionWidth || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= regionHeight) {
                        skip.SetPixel(row, column, 1);
                    }
                }
            }
        }
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        // Fixed adaptive-pixel offsets; only the first x depends on the template (3 for templates
        // 0 and 1, otherwise 2).
        adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;
        // Planes arrive most significant first and are Gray-coded: each bit is XORed with the
        // previous plane's bit before being appended, so planes 1 then 1 give binary 10, value 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--) {
            DecodedBlock bitPlane = new DecodedBlock(gridWidth, gridHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
            bitPlane.ReadBitmap(useMmr, template, false, enableSkip, skip, adaptiveX, adaptiveY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++) {
                for (int column = 0; column < gridWidth; column++) {
                    int bit = bitPlane.GetPixel(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }
        int combinationOperator = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        index = 0;
        for (int row = 0; row < gridHeight; row++) {
            // Each row starts at the origin shifted by the row step; along a row x grows by
            // vectorX and y falls by vectorY, the same walk as the skip test.
            int x = gridX + row * vectorY;
            int y = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++) {
                // Skipped cells draw nothing, but x, y and index still advance so later cells stay
                // aligned.
                if (!enableSkip || skip.GetPixel(row, column) != 1) {
                    // A gray value outside the pattern list is treated as corrupt data.
                    if (grayValues[index] < 0 || grayValues[index] >= patterns.GetCount()) {
                        throw new System.IO.InvalidDataException();
                    }
                    DecodedBlock pattern = patterns.GetBlocks()[grayValues[index]];
                    region.Combine(pattern, x >> 8, y >> 8, (long)combinationOperator);
                }
                x += vectorX;
                y -= vectorY;
                index++;
            }
        }
        // With dithering on, the region is combined onto the page block at its offset using the
        // region flags' operator and is not kept; otherwise it gets this segment's number and is
        // stored for later segments.
        if (useDither) {
            GraphicsTarget pageInfo = decoder.FindPageInfo(segmentHeader.GetPageAssociation());
            DecodedBlock pageBlock = pageInfo.GetPageBlock();
            int externalOperator = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
            pageBlock.Combine(region, regionX, regionY, (long)externalOperator);
            return;
        }
        region.SegmentNumber = segmentHeader.GetSegmentNumber();
        decoder.StoreBlock(region);
    }
    /// <summary>
    /// Loads the one flag byte that every later GetFlagValue call reads from.
    /// </summary>
    private void ReadFlags() {
        short flags = decoder.ReadUnsignedByte();
        flagStore.setFlags(flags);
    }
}
