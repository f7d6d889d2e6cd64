/*
 * Provides a stack operator that replaces the top value with its absolute value, and a region
 * decoder that rebuilds a halftone image from a grid of gray values. The decoder reads header
 * flags and six grid parameters in stream order, then takes the pattern set from the first
 * referred segment. It decodes one bitplane per bit of the pattern index, turns the Gray-coded
 * planes into indexes, and stamps the chosen patterns onto a region bitmap. Depending on the mode
 * set at construction, the result is either merged into the page bitmap or stored as a segment.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperator : OperationBase, IOperation
{
    public override void Run(Stack<object> stack)
    {
        double num = AsDouble(stack.Pop());
        stack.Push(Math.Abs(num));
    }
}
internal class DitherRenderer : CacheBase
{
    private FlagStore flagStore;
    private CodeReader codeReader;
    private bool writingMode;

    internal DitherRenderer(BuildContext interpreter, bool writingMode) : base(interpreter)
    {
        this.flagStore = new FlagStore();
        this.codeReader = new CodeReader();
        this.writingMode = writingMode;
    }

    public override void Decode()
    {
        base.Decode();
        this.ReadHeaderFlags();
        short[] arguments = new short[4];
        // The stream is read in a fixed order: flags, four four-part values, then two two-part
        // values.
        this.Handler.ReadBytes(arguments);
        int num = this.codeReader.GetSignedValue(arguments);
        arguments = new short[4];
        this.Handler.ReadBytes(arguments);
        int num2 = this.codeReader.GetSignedValue(arguments);
        arguments = new short[4];
        this.Handler.ReadBytes(arguments);
        int num3 = this.codeReader.GetSignedValue(arguments);
        arguments = new short[4];
        this.Handler.ReadBytes(arguments);
        int num4 = this.codeReader.GetSignedValue(arguments);
        arguments = new short[2];
        this.Handler.ReadBytes(arguments);
        int num5 = this.codeReader.MapSigned(arguments);
        arguments = new short[2];
        this.Handler.ReadBytes(arguments);
        int num6 = this.codeReader.MapSigned(arguments);
        // Only the first referred segment is used, and the cast to BitmapSet requires it to hold
        // the pattern collection.
        int[] numArray2 = this.ElementCounter.GetReferredSegments();
        BlockDecoderBase symbDict = this.Handler.FindSegment(numArray2[0]);
        BitmapSet tree = (BitmapSet) symbDict;
        // bitsPerValue becomes the smallest b with 2^b >= pattern count. For 5 patterns, num8 goes
        // 1, 2, 4, 8 and b ends at 3. For 1 pattern no plane is decoded and every index stays 0.
        int bitsPerValue = 0;
        int num8 = 1;
        while (num8 < tree.GetCount())
        {
            bitsPerValue++;
            num8 <<= 1;
        }
        BitmapGrid first = tree.GetBitmaps()[0];
        int patternWidth = first.GetWidth();
        int patternHeight = first.GetHeight();
        bool mmr = this.flagStore.GetFlagValue("") != 0;
        int template = this.flagStore.GetFlagValue("");
        if (!mmr)
        {
            this.Decoder.Initialize(template, (OutputSink) null);
            this.Decoder.Start();
        }
        int defaultPixel = this.flagStore.GetFlagValue("");
        BitmapGrid region = new BitmapGrid(this.RegionWidth, this.RegionHeight, this.Decoder, this.Reader, this.MmrDecoder);
        region.Clear(defaultPixel);
        bool enableSkip = this.flagStore.GetFlagValue("") != 0;
        BitmapGrid skip = null;
        if (enableSkip)
        {
            skip = new BitmapGrid(num, num2, this.Decoder, this.Reader, this.MmrDecoder);
            skip.Clear(0);
            for (int row = 0; row < num2; row++)
            {
                for (int col = 0; col < num; col++)
                {
                    // Grid positions carry 8 fractional bits, so >> 8 gives whole pixels. Cells
                    // whose pattern would fall outside the region on any side are flagged in the
                    // skip bitmap.
                    int x = num3 + row * num6 + col * num5;
                    int y = num4 + row * num5 - col * num6;
                    if ((((x + patternWidth) >> 8) <= 0) || ((x >> 8) >= this.RegionWidth) || (((y + patternHeight) >> 8) <= 0) || ((y >> 8) >= this.RegionHeight))
                    {
                        skip.SetPixel(row, col, 1);
                    }
                }
            }
        }
        // Rejects negative grid sizes and any width times height that would overflow int, before
        // one gray value per cell is allocated.
        if ((num < 0) || (num2 < 0) || ((num2 != 0) && (num > int.MaxValue / num2)))
        {
            throw new InvalidOperationException("Halftone grid dimensions are out of range.");
        }
        int[] grayValues = new int[num * num2];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // Sets four adaptive template offsets for bitplane decoding; only the first depends on the
        // template number.
        atX[0] = (short) ((template <= 1) ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        // Planes arrive most significant first and are Gray-coded: each new bit is XORed with the
        // value's current lowest bit and then shifted in. Planes 1 then 1 give 1, then
        // (1<<1)|(1^1) = 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            BitmapGrid bitplane = new BitmapGrid(num, num2, this.Decoder, this.Reader, this.MmrDecoder);
            bitplane.ReadGeneric(mmr, template, false, enableSkip, skip, atX, atY, -1);
            int index = 0;
            for (int row = 0; row < num2; row++)
            {
                for (int col = 0; col < num; col++)
                {
                    int bit = bitplane.GetPixel(col, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }
        int combinationOperator = this.flagStore.GetFlagValue("");
        int patternCount = tree.GetCount();
        int position = 0;
        for (int row = 0; row < num2; row++)
        {
            int x = num3 + row * num6;
            int y = num4 + row * num5;
            for (int col = 0; col < num; col++)
            {
                if (!enableSkip || (skip.GetPixel(row, col) != 1))
                {
                    int patternIndex = grayValues[position];
                    // The unsigned compare also catches negative indexes, and any out-of-range
                    // index is clamped to the last pattern.
                    if ((uint) patternIndex >= (uint) patternCount)
                    {
                        patternIndex = patternCount - 1;
                    }
                    BitmapGrid pattern = tree.GetBitmaps()[patternIndex];
                    region.Combine(pattern, x >> 8, y >> 8, (long) combinationOperator);
                }
                // Each step along a row moves by (num5, -num6), and each row starts offset by
                // (num6, num5), so the grid can be rotated.
                x += num5;
                y -= num6;
                position++;
                    }
        }
        // Writing mode merges the region into the associated page's bitmap at the region offset
        // and stores nothing.
        if (this.writingMode)
        {
            ObjectFactory tempRg = this.Handler.FindPage(this.ElementCounter.GetPageAssociation());
            BitmapGrid pageBitmap = tempRg.GetBitmap();
            int pageOperator = this.RegionFlags.GetFlagValue("");
            pageBitmap.Combine(region, this.RegionX, this.RegionY, (long) pageOperator);
            return;
        }
        region.SegmentNumber = this.ElementCounter.GetSegmentNumber();
        this.Handler.StoreRegion(region);
    }

    private void ReadHeaderFlags()
    {
        short num = this.Handler.ReadFlags();
        this.flagStore.SetFlags(num);
    }
}
