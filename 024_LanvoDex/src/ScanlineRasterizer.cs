internal partial class ScanlineRasterizer : ActionBase {
    /// <summary>
    /// flagged decides at the end whether the decoded region is composed onto the page bitmap or
    /// stored through DiagnosticsHelper.
    /// </summary>
    internal ScanlineRasterizer(ActionContext context, bool flagged) : base(context) {
        flags = new FlagTable();
        measurer = new ArrayEncoder();
        isFlagged = flagged;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        base.__n5feceb66ffc86f38d952786c();
        // The flags must be loaded before any GetFlagValue call below.
        ReadFlags();
        // Four 4-short values are decoded by pme into the grid width, height and origin. Two
        // 2-short values are then decoded by pmf into the grid vector.
        short[] buffer = new short[4];
        DiagnosticsHelper.anjl(buffer);
        int gridWidth = measurer.pme(buffer);
        buffer = new short[4];
        DiagnosticsHelper.anjl(buffer);
        int gridHeight = measurer.pme(buffer);
        buffer = new short[4];
        DiagnosticsHelper.anjl(buffer);
        int gridX = measurer.pme(buffer);
        buffer = new short[4];
        DiagnosticsHelper.anjl(buffer);
        int gridY = measurer.pme(buffer);
        // The product is computed as a long because grayValues is sized width × height. For
        // example, 65536 × 65536 is 2^32, which is above int.MaxValue.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue) {
            throw new System.IO.InvalidDataException();
        }

        buffer = new short[2];
        DiagnosticsHelper.anjl(buffer);
        int vectorX = measurer.pmf(buffer);
        buffer = new short[2];
        DiagnosticsHelper.anjl(buffer);
        int vectorY = measurer.pmf(buffer);
        int[] referredSegments = RuntimeHelper.muy();
        FontHandle handle = DiagnosticsHelper.anjp(referredSegments[0]);
        GlyphCollection patterns = (GlyphCollection)handle;
        int keyIndex = 7;
        int bitsPerValue = 0;
        int counter = 1;
        int patternCount = patterns.acqw();
        // An empty pattern set is rejected. Otherwise the clamp at the render step would index
        // patternCount - 1, which would be -1.
        if (patternCount <= 0) {
            throw new System.IO.InvalidDataException();
        }

        // bitsPerValue becomes the smallest n with 2^n ≥ patternCount. Five patterns give 3 bits.
        // A single pattern gives 0 bits, so no bitplane is decoded and every gray value stays 0.
        while (counter < patternCount) {
            bitsPerValue++;
            counter <<= 1;
        }

        RenderedEntry bitmap = patterns.acqx()[0];
        int patternWidth = bitmap.altz();
        int patternHeight = bitmap.alua();
        bool useMmr = !(flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == 0);
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        if (!useMmr) {
            kks.aaoi(template, (ClipState)null);
            kks.aaoj();
        }

        int defaultPixel = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        // The region bitmap is plt × plu, the same limits used in the skip test, and it is filled
        // with the default pixel value.
        bitmap = new RenderedEntry(plt, plu, kks, kkr, kkt);
        bitmap.alua(defaultPixel);
        bool enableSkip = !(flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) == 0);
        RenderedEntry skipBitmap = null;
        // Marks grid cells whose pattern lies wholly outside the region. Grid coordinates carry 8
        // fractional bits, and >> 8 divides by 256 with flooring, so patternX 768 is pixel 3.
        if (enableSkip) {
            skipBitmap = new RenderedEntry(gridWidth, gridHeight, kks, kkr, kkt);
            skipBitmap.alua(0);
            for (int row = 0; row < gridHeight; row++) {
                for (int column = 0; column < gridWidth; column++) {
                    int patternX = gridX + row * vectorY + column * vectorX;
                    int patternY = gridY + row * vectorX - column * vectorY;
                    if (patternX + patternWidth >> 8 <= 0 || patternX >> 8 >= plt || patternY + patternHeight >> 8 <= 0 || patternY >> 8 >= plu) {
                        skipBitmap.alua(row, column, 1);
                    }
                }
            }
        }

        // Holds one gray value per cell in row-major order, indexed row × gridWidth + column.
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        int firstAtX;
        // Only the first adaptive pixel's X depends on the template: 2 for templates above 1,
        // otherwise 3.
        if (template > 1) {
            firstAtX = 2;
        } else {
            firstAtX = 3;
        }

        atX[0] = (short)firstAtX;
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        // Bitplanes are decoded from the most significant plane down. Because & binds tighter than
        // ^, each bit is XORed with the low bit already accumulated, which turns Gray-coded planes
        // into binary. For example, planes 1 then 1 give 1, then 10.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--) {
            RenderedEntry bitplane = new RenderedEntry(gridWidth, gridHeight, kks, kkr, kkt);
            bitplane.alua(useMmr, template, false, enableSkip, skipBitmap, atX, atY, -1);
            counter = 0;
            for (int row = 0; row < gridHeight; row++) {
                for (int column = 0; column < gridWidth; column++) {
                    int bit = bitplane.alub(column, row) ^ grayValues[counter] & 1;
                    grayValues[counter] = grayValues[counter] << 1 | bit;
                    counter++;
                }
            }
        }

        int combinationOperator = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
        counter = 0;
        for (int row = 0; row < gridHeight; row++) {
            // Each row starts at the origin plus the row offset and steps by (vectorX, -vectorY)
            // per cell, which matches the skip test's formula.
            int positionX = gridX + row * vectorY;
            int positionY = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++) {
                if (!enableSkip || skipBitmap.alub(row, column) != 1) {
                    int grayValue = grayValues[counter];
                    // Gray values are clamped to the range 0 to patternCount - 1 before the
                    // pattern is selected.
                    if (grayValue < 0) {
                        grayValue = 0;
                    } else if (grayValue >= patternCount) {
                        grayValue = patternCount - 1;
                    }

                    RenderedEntry pattern = patterns.acqx()[grayValue];
                    bitmap.alua(pattern, positionX >> 8, positionY >> 8, (long)combinationOperator);
                }

                positionX += vectorX;
                positionY -= vectorY;
                counter++;
            }
        }

        // A flagged region is composed onto the page bitmap at plv and plw with plx's operator and
        // is not stored.
        if (isFlagged) {
            NodeSource source = DiagnosticsHelper.anjk(RuntimeHelper.muz());
            RenderedEntry pageBitmap = source.soj();
            int pageOperator = plx.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
            pageBitmap.alua(bitmap, plv, plw, (long)pageOperator);
            return;
        }

        bitmap.alty = RuntimeHelper.mut();
        DiagnosticsHelper.anjl(bitmap);
    }

    /// <summary>
    /// Reads one short and loads it into the flag table that the decode steps read.
    /// </summary>
    private void ReadFlags() {
        short value = DiagnosticsHelper.anjt();
        flags.setFlags(value);
    }
}
