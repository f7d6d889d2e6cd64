internal partial class ContourTracer : RegionDecoderBase
{
    internal ContourTracer(PdfDocumentReader2 reader, bool immediate) : base(reader)
    {
        this.zut = new FlagSet();
        this.zuu = new ByteConverter();
        this.zuv = immediate;
    }

    /// <summary>
    /// The base step runs first and the flags must be read next, because every later GetFlagValue
    /// call reads from zut and the grid fields follow the flags in the stream order used here.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        this.ReadFlags();

        // Reads, in order, grid width, grid height and the grid origin as 32-bit values from four
        // shorts each, then the two step components as 16-bit values from two shorts each.
        short[] buffer = new short[4];
        this.gdx.ReadShorts(buffer);
        int gridWidth = this.zuu.ToInt32(buffer);
        buffer = new short[4];
        this.gdx.ReadShorts(buffer);
        int gridHeight = this.zuu.ToInt32(buffer);
        buffer = new short[4];
        this.gdx.ReadShorts(buffer);
        int gridX = this.zuu.ToInt32(buffer);
        buffer = new short[4];
        this.gdx.ReadShorts(buffer);
        int gridY = this.zuu.ToInt32(buffer);
        buffer = new short[2];
        this.gdx.ReadShorts(buffer);
        int stepX = this.zuu.ToInt16(buffer);
        buffer = new short[2];
        this.gdx.ReadShorts(buffer);
        int stepY = this.zuu.ToInt16(buffer);
        // Rejects negative sizes and any width and height whose product would overflow int,
        // because grayValues is allocated with gridWidth * gridHeight cells.
        if (gridWidth < 0 || gridHeight < 0 || (gridHeight != 0 && gridWidth > int.MaxValue / gridHeight))
        {
            throw new System.IO.InvalidDataException();
        }

        int[] references = this.gdt.hlb();
        DictionaryNode dictionary = (DictionaryNode)this.gdx.FindContentNode(references[0]);

        // Finds the fewest bits that can index every pattern by doubling until the count is
        // reached: 5 patterns gives 1, 2, 4, 8, so 3 bits, and a single pattern gives 0 bits,
        // which leaves every gray value at 0.
        int bitsPerValue = 0;
        int patternCount = 1;
        while (patternCount < dictionary.spk())
        {
            bitsPerValue++;
            patternCount <<= 1;
        }

        // Pattern size comes from the first dictionary entry.
        BitmapBuffer2 firstPattern = dictionary.spl()[0];
        int patternWidth = firstPattern.zuq();
        int patternHeight = firstPattern.zur();
        bool useMmr = this.zut.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9)) != 0;
        int template = this.zut.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        // The decoder state is set up with the template only for the non-MMR path.
        if (!useMmr)
        {
            this.gdv.qtw(template, (DecoderState)null);
            this.gdv.qtx();
        }

        int defaultPixel = this.zut.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        // The output region is created and filled with the default pixel before any pattern is
        // drawn.
        BitmapBuffer2 region = new BitmapBuffer2(this.jqy, this.jqz, this.gdv, this.gdu, this.gdw);
        region.zur(defaultPixel);
        bool enableSkip = this.zut.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("8{3rKBg", 9)) != 0;
        BitmapBuffer2 skip = null;
        // A cell is marked 1 in the skip bitmap when its pattern lies wholly left of or above
        // pixel 0, or at or beyond jqy horizontally or jqz vertically. Positions carry 8
        // fractional bits, so x >> 8 is the pixel column: x = 770 gives pixel 3.
        if (enableSkip)
        {
            skip = new BitmapBuffer2(gridWidth, gridHeight, this.gdv, this.gdu, this.gdw);
            skip.zur(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= this.jqy || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= this.jqz)
                    {
                        skip.zur(row, column, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        // Four extra template pixel offsets for bitplane decoding; only the first x offset depends
        // on the template, 3 for templates 0 and 1 and 2 otherwise.
        short[] atX = new short[4];
        short[] atY = new short[4];
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;

        // Bitplanes are decoded from the most significant bit down. Each cell's new bit is XORed
        // with the cell's previous low bit, which turns Gray-coded planes into a binary value:
        // planes 1 then 1 give 1, then 1 ^ 1 = 0, so the value is binary 10, which is 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            BitmapBuffer2 bitplane = new BitmapBuffer2(gridWidth, gridHeight, this.gdv, this.gdu, this.gdw);
            bitplane.zur(useMmr, template, false, enableSkip, skip, atX, atY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = bitplane.zus(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }

        int combinationOperator = this.zut.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        int cell = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            // Each row starts at the origin moved by the row times the step with its components
            // swapped. Each column then adds stepX to x and subtracts stepY from y, which matches
            // the positions tested for skipping.
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skip.zus(row, column) != 1)
                {
                    int grayValue = grayValues[cell];
                    // Gray values outside the dictionary are clamped to the first or last pattern,
                    // so the index into spl() stays in range.
                    if (grayValue < 0)
                    {
                        grayValue = 0;
                    }
                    else if (grayValue >= dictionary.spk())
                    {
                        grayValue = (int)(dictionary.spk() - 1);
                    }
                    BitmapBuffer2 pattern = dictionary.spl()[grayValue];
                    region.zur(pattern, x >> 8, y >> 8, (long)combinationOperator);
                }
                x += stepX;
                y -= stepY;
                cell++;
            }
        }

        // In immediate mode the region is combined straight into the page bitmap at jra, jrb with
        // the page's operator and is not stored; otherwise it is tagged via hkw() and added to the
        // reader for later lookup.
        if (this.zuv)
        {
            ChainFactory factory = this.gdx.FindObjectNode(this.gdt.hlc());
            BitmapBuffer2 pageBitmap = factory.ldy();
            int pageOperator = this.jrc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("{{ZHwgfHB7fHx8fH57fn5+e359fnx8fH57fn5+e359fnx8fH57fn5+e359fnx8fH57fn5+e359fnx8fH57fn5+e359fnx8fH57fn5+e356fHqBrK2ArKqCrKaArE", 9));
            pageBitmap.zur(region, this.jra, this.jrb, (long)pageOperator);
            return;
        }
        region.zup = this.gdt.hkw();
        this.gdx.AddElement(region);
    }

    private void ReadFlags()
    {
        short flags = this.gdx.ReadShort();
        this.zut.setFlags(flags);
    }
}
