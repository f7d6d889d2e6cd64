/*
 * Decodes a halftone region: it reads the grid geometry, takes the pattern dictionary from the
 * first referred segment, decodes one gray value per grid cell bit-plane by bit-plane, and draws
 * the pattern each value selects into a region bitmap. ReadSegment calls the base reader first and
 * then reads its own flag byte, so the grid fields that follow are read in stream order. The
 * finished region is either combined onto the page bitmap or stored on the data source under this
 * segment's number, depending on the mode fixed in the constructor.
 */
using System;
using LanvoDex.Actions;

partial class CodeBlockEncoder : DecoderStateBase
{
    /// <summary>
    /// useDirectMode decides whether ReadSegment draws the region onto the page or stores it for
    /// later segments.
    /// </summary>
    internal CodeBlockEncoder(DocumentContext graphics, bool useDirectMode)
        : base(graphics)
    {
        this.flags = new FlagCollection();
        this.mathHelper = new CodeDecoder();
        this.useDirectMode = useDirectMode;
    }

    public override void ReadSegment()
    {
        base.ReadSegment();
        this.ReadFlags();

        // Each field gets a fresh buffer: four entries for the 32-bit width, height and origin,
        // two for the 16-bit step vector. The read order must match the stream.
        short[] buffer = new short[4];
        base.mDataSource.ReadBytes(buffer);
        int gridWidth = this.mathHelper.ReadInt32(buffer);
        buffer = new short[4];
        base.mDataSource.ReadBytes(buffer);
        int gridHeight = this.mathHelper.ReadInt32(buffer);
        buffer = new short[4];
        base.mDataSource.ReadBytes(buffer);
        int gridX = this.mathHelper.ReadInt32(buffer);
        buffer = new short[4];
        base.mDataSource.ReadBytes(buffer);
        int gridY = this.mathHelper.ReadInt32(buffer);
        buffer = new short[2];
        base.mDataSource.ReadBytes(buffer);
        int stepX = this.mathHelper.ReadInt16(buffer);
        buffer = new short[2];
        base.mDataSource.ReadBytes(buffer);
        int stepY = this.mathHelper.ReadInt16(buffer);

        // grayValues is allocated with gridWidth * gridHeight entries, so negative sizes and
        // products above int.MaxValue are rejected. For example, 70000 x 70000 is about 4.9e9
        // cells and is refused.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new InvalidOperationException("Invalid halftone grid size.");
        }

        // Only the first referred segment is used, and it must be a GlyphTable with at least one
        // pattern.
        int[] referredSegments = base.mSegmentHeader.ReferredSegments();
        if (referredSegments == null || referredSegments.Length == 0)
        {
            throw new InvalidOperationException("Halftone region has no pattern dictionary.");
        }

        DecoderBase referredSegment = base.mDataSource.FindSegment(referredSegments[0]);
        GlyphTable patternTable = referredSegment as GlyphTable;
        if (patternTable == null || patternTable.PatternCount() <= 0)
        {
            throw new InvalidOperationException("Halftone region has no pattern dictionary.");
        }

        int patternCount = patternTable.PatternCount();

        // bitsPerValue is the smallest n with 2^n >= patternCount, which is the number of bit
        // planes. With 5 patterns, count goes 1, 2, 4, 8, giving 3. With one pattern it is 0, so
        // no plane is decoded and every cell keeps value 0.
        int bitsPerValue = 0;
        int count = 1;
        while (count < patternTable.PatternCount())
        {
            bitsPerValue++;
            count <<= 1;
        }

        // The first pattern's size stands for all patterns in the skip test below.
        Block firstPattern = patternTable.Patterns()[0];
        int patternWidth = firstPattern.Width();
        int patternHeight = firstPattern.Height();
        bool useMmr = this.flags.GetFlagValue(PdfNamedAction.DecodeString("", 4)) != 0;
        int template = this.flags.GetFlagValue(PdfNamedAction.DecodeString("", 4));
        // Contexts and statistics are reset only on the arithmetic path, and before any plane is
        // decoded.
        if (!useMmr)
        {
            this.arithmeticDecoder.ResetContexts(template, (RenderTarget)null);
            this.arithmeticDecoder.ResetStatistics();
        }

        int defaultPixel = this.flags.GetFlagValue(PdfNamedAction.DecodeString("", 4));
        Block regionBlock = new Block(this.regionWidth, this.regionHeight, this.arithmeticDecoder, this.huffmanDecoder, this.mmrDecoder);
        // The region starts filled with the default pixel, and patterns are combined over it.
        regionBlock.Fill(defaultPixel);

        bool enableSkip = this.flags.GetFlagValue(PdfNamedAction.DecodeString("", 4)) != 0;
        Block skipBlock = null;
        if (enableSkip)
        {
            // A cell is marked 1 when its pattern lies wholly outside the region. Positions carry
            // 8 fractional bits, hence the >> 8.
            skipBlock = new Block(gridWidth, gridHeight, this.arithmeticDecoder, this.huffmanDecoder, this.mmrDecoder);
            skipBlock.Fill(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Example: with gridX = 0, stepX = 256 and stepY = 0, column 3 gives x = 768,
                    // which is pixel 3.
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    if (((x + patternWidth) >> 8) <= 0
                        || (x >> 8) >= this.regionWidth
                        || ((y + patternHeight) >> 8) <= 0
                        || (y >> 8) >= this.regionHeight)
                    {
                        skipBlock.SetPixel(row, column, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        // These are the adaptive template offsets. The first X offset is 3 for templates 0 and 1,
        // and 2 otherwise.
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;

        // Planes run from the most significant bit down. Each decoded bit is XORed with the
        // current low bit before being shifted in, which converts Gray code to binary. Example:
        // plane bits 1 then 1 give 1, then (1 ^ 1) gives binary 10, value 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            Block planeBlock = new Block(gridWidth, gridHeight, this.arithmeticDecoder, this.huffmanDecoder, this.mmrDecoder);
            planeBlock.ReadGenericRegion(useMmr, template, false, enableSkip, skipBlock, adaptiveX, adaptiveY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = planeBlock.GetPixel(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }

        int combinationOperator = this.flags.GetFlagValue(PdfNamedAction.DecodeString("", 4));
        int cellIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            // Row origin. The inner loop adds stepX to x and subtracts stepY from y, the same
            // positions the skip test used.
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skipBlock.GetPixel(row, column) != 1)
                {
                    int grayValue = grayValues[cellIndex];
                    // Out-of-range values are clamped to the last pattern instead of indexing
                    // outside the table.
                    if (grayValue < 0 || grayValue >= patternCount)
                    {
                        grayValue = patternCount - 1;
                    }

                    Block pattern = patternTable.Patterns()[grayValue];
                    regionBlock.Combine(pattern, x >> 8, y >> 8, combinationOperator);
                }

                x += stepX;
                y -= stepY;
                cellIndex++;
            }
        }

        // In direct mode the region is combined at regionX and regionY with the operator from the
        // region flags, and nothing is stored.
        if (this.useDirectMode)
        {
            Codec pageCodec = base.mDataSource.FindPageSegment(base.mSegmentHeader.PageAssociation());
            Block pageBlock = pageCodec.PageBlock();
            int externalOperator = this.regionFlags.GetFlagValue(PdfNamedAction.DecodeString("", 4));
            pageBlock.Combine(regionBlock, this.regionX, this.regionY, externalOperator);
            return;
        }

        // Otherwise the region is tagged with this segment's number so later segments can find it.
        regionBlock.SegmentNumber = base.mSegmentHeader.SegmentNumber();
        base.mDataSource.StoreBlock(regionBlock);
    }

    private void ReadFlags()
    {
        // A single flag byte is read, which must come before the grid fields in ReadSegment.
        short value = base.mDataSource.ReadByte();
        this.flags.setFlags(value);
    }
}
