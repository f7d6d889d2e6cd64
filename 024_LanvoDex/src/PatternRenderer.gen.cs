/*
 * Decodes a region made from a grid of pattern images. It reads the grid layout, then decodes one
 * Gray-coded bit plane per index bit. Finally it draws each cell's pattern using a combination
 * operator taken from the flags.
 */
using LanvoDex.Actions;

internal partial class PatternRenderer : PageWriterBase {
    /// <summary>
    /// isHollow decides at the end whether the region is combined into another image or stored.
    /// </summary>
    internal PatternRenderer(DocumentContext context, bool isHollow) : base(context) {
        flagStore = new FlagStore();
        bitPacker = new BitPacker();
        this.isHollow = isHollow;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        int stringKey = 6;
        base.__n5feceb66ffc86f38d952786c();
        // Flags must be loaded before any GetFlagValue call below.
        ReadFlags();

        // Fields are read in a fixed order, each into a fresh buffer: four shorts packed by pho
        // for size and origin, two by php for the step vectors.
        short[] buffer = new short[4];
        BufferUtil.alyc(buffer);
        int gridWidth = bitPacker.pho(buffer);
        buffer = new short[4];
        BufferUtil.alyc(buffer);
        int gridHeight = bitPacker.pho(buffer);
        buffer = new short[4];
        BufferUtil.alyc(buffer);
        int gridX = bitPacker.pho(buffer);
        buffer = new short[4];
        BufferUtil.alyc(buffer);
        int gridY = bitPacker.pho(buffer);
        buffer = new short[2];
        BufferUtil.alyc(buffer);
        int vectorX = bitPacker.php(buffer);
        buffer = new short[2];
        BufferUtil.alyc(buffer);
        int vectorY = bitPacker.php(buffer);

        int[] references = Limits.mrk();
        DecoderBase decoder = BufferUtil.alyg(references[0]);
        PatternImageSet patterns = (PatternImageSet)decoder;

        int bitsPerValue = 0;
        // bitsPerValue becomes the smallest b with 2^b not below abtw(); e.g. 5 patterns step
        // count 1, 2, 4, 8, giving 3 bits. A single pattern gives no planes, so every index stays
        // 0.
        for (int count = 1; count < patterns.abtw(); count <<= 1) {
            bitsPerValue++;
        }

        DecodedBlock pattern = patterns.abtx()[0];
        int patternWidth = pattern.aklw();
        int patternHeight = pattern.aklx();
        bool useMmr = flagStore.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int template = flagStore.GetFlagValue(PdfNamedAction.b("", stringKey));
        // When useMmr is false, khx is set up with the template and zsc is called before any plane
        // is decoded.
        if (!useMmr) {
            khx.zsb(template, (PatternState)null);
            khx.zsc();
        }

        int defaultPixel = flagStore.GetFlagValue(PdfNamedAction.b("", stringKey));
        DecodedBlock region = new DecodedBlock(phd, phe, khx, khw, khy);
        region.aklx(defaultPixel);
        bool enableSkip = flagStore.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        DecodedBlock skipMask = null;
        // With skipping on, cells whose shifted position puts the pattern wholly outside the phd
        // by phe region are marked 1 and are not drawn.
        if (enableSkip) {
            skipMask = new DecodedBlock(gridWidth, gridHeight, khx, khw, khy);
            skipMask.aklx(0);
            for (int row = 0; row < gridHeight; row++) {
                for (int column = 0; column < gridWidth; column++) {
                    int x = gridX + row * vectorY + column * vectorX;
                    int y = gridY + row * vectorX - column * vectorY;
                    if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= phd || (y + patternHeight) >> 8 <= 0 || y >> 8 >= phe) {
                        skipMask.aklx(row, column, 1);
                    }
                }
            }
        }

        int[] values = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // Fixed offsets for each plane decode; only the first x depends on the template, 3 for
        // templates 0 and 1, else 2.
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        for (int plane = bitsPerValue - 1; plane >= 0; plane--) {
            DecodedBlock bitPlane = new DecodedBlock(gridWidth, gridHeight, khx, khw, khy);
            bitPlane.aklx(useMmr, template, false, enableSkip, skipMask, atX, atY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++) {
                for (int column = 0; column < gridWidth; column++) {
                    // Planes arrive most significant first, and each bit is XORed with the
                    // previous low bit; e.g. planes 1 then 1 give 1, then 1 XOR 1 = 0, so the
                    // index is 2.
                    int bit = bitPlane.akly(column, row) ^ values[index] & 1;
                    values[index] = values[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combinationOperator = flagStore.GetFlagValue(PdfNamedAction.b("", stringKey));
        int valueIndex = 0;
        for (int row = 0; row < gridHeight; row++) {
            // Positions match the skip test, stepping by vectorX and minus vectorY per column;
            // shifting by 8 drops the fractional bits.
            int x = gridX + row * vectorY;
            int y = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++) {
                if (!enableSkip || skipMask.akly(row, column) != 1) {
                    DecodedBlock patternImage = patterns.abtx()[values[valueIndex]];
                    region.aklx(patternImage, x >> 8, y >> 8, (long)combinationOperator);
                }
                x += vectorX;
                y -= vectorY;
                valueIndex++;
            }
        }

        // A hollow region is combined into the target at phf, phg with an operator from phh and is
        // not stored.
        if (isHollow) {
            FontHandle2 handle = BufferUtil.alyb(Limits.mrl());
            DecodedBlock target = handle.shd();
            int operation = phh.GetFlagValue(PdfNamedAction.b("", stringKey));
            target.aklx(region, phf, phg, (long)operation);
            return;
        }
        region.aklv = Limits.mrf();
        BufferUtil.alyc(region);
    }

    private void ReadFlags() {
        short flags = BufferUtil.alyk();
        flagStore.setFlags(flags);
    }
}
