using System;
using System.Collections.Generic;
using System.IO;

internal class DivideOperator : InstructionBase, IInstruction
{
    public override void Execute(Stack<object> stack)
    {
        // The top of the stack is the divisor, so it is popped first; with 6 pushed then 3, the
        // result is 6 / 3 = 2. A zero divisor gives infinity or NaN under double rules rather than
        // an exception.
        double divisor = ToDouble(stack.Pop());
        double dividend = ToDouble(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
internal class CeilingOperator : InstructionBase, IInstruction
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(ToDouble(stack.Pop())));
    }
}
internal class AbsoluteOperator : InstructionBase, IInstruction
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Abs(ToDouble(stack.Pop())));
    }
}
internal partial class TileRenderer : BitmapRenderer
{
    internal TileRenderer(Context context, bool immediate)
      : base(context)
    {
        flags = new FlagTable();
        codeReader = new CodeReader();
        isImmediate = immediate;
    }

    public override void Decode()
    {
        // The base decode and the flag read must come first, because the grid fields follow them
        // in the stream.
        base.Decode();
        ReadFlags();
        short[] buffer = new short[4];
        Sequencer.Read(buffer);
        int gridWidth = codeReader.ReadInt32(buffer);
        buffer = new short[4];
        Sequencer.Read(buffer);
        int gridHeight = codeReader.ReadInt32(buffer);
        buffer = new short[4];
        Sequencer.Read(buffer);
        int gridX = codeReader.ReadInt32(buffer);
        buffer = new short[4];
        Sequencer.Read(buffer);
        int gridY = codeReader.ReadInt32(buffer);
        buffer = new short[2];
        Sequencer.Read(buffer);
        int vectorX = codeReader.ReadInt16(buffer);
        buffer = new short[2];
        Sequencer.Read(buffer);
        int vectorY = codeReader.ReadInt16(buffer);
        // The 64-bit product stops a huge width times height from overflowing the gray-value array
        // size further down.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new InvalidDataException("Invalid halftone grid size.");
        }
        int[] referredSegments = ItemCounter.GetReferredSegments();
        if (referredSegments == null || referredSegments.Length == 0)
        {
            throw new InvalidDataException("Halftone region refers to no pattern dictionary.");
        }
        // Only the first referred segment is used, and it is cast to a pattern set.
        ContextualInstruction segment = Sequencer.FindSegment(referredSegments[0]);
        BitmapSet patterns = (BitmapSet)(object)segment;
        int patternCount = patterns.Count();
        if (patternCount <= 0)
        {
            throw new InvalidDataException("Pattern dictionary is empty.");
        }
        int bitsPerValue = 0;
        long count = 1;
        // Finds the smallest bit count that can index every pattern. For 5 patterns, count goes 1,
        // 2, 4, 8, which gives 3 bits. For 1 pattern it gives 0 bits, so no planes are read and
        // every cell takes pattern 0.
        while (count < patternCount)
        {
            bitsPerValue++;
            count <<= 1;
        }
        // Every cell is assumed to have the first pattern's size.
        PageState firstPattern = patterns.Bitmaps()[0];
        int patternWidth = firstPattern.Width();
        int patternHeight = firstPattern.Height();
        bool useMmr = !(flags.GetFlagValue("") == 0);
        int template = flags.GetFlagValue("");
        if (!useMmr)
        {
            // Arithmetic contexts are reset only for the arithmetic path; the MMR path does not
            // use them.
            arithmeticDecoder.ResetContexts(template, (ColorTable)null);
            arithmeticDecoder.Reset();
        }
        int defaultPixel = flags.GetFlagValue("");
        PageState region = new PageState(regionWidth, regionHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
        region.Clear(defaultPixel);
        bool enableSkip = !(flags.GetFlagValue("") == 0);
        PageState skipMap = null;
        if (enableSkip)
        {
            skipMap = new PageState(gridWidth, gridHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
            skipMap.Clear(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Grid positions are in 1/256 pixel units, which is why they are shifted right
                    // by 8 before comparing with the region. For example, an x of 512 is pixel 2.
                    int x = gridX + row * vectorY + column * vectorX;
                    int y = gridY + row * vectorX - column * vectorY;
                    // A cell is marked skipped when its pattern would lie wholly left of, right
                    // of, above or below the region.
                    if (x + patternWidth >> 8 <= 0 || x >> 8 >= regionWidth || y + patternHeight >> 8 <= 0 || y >> 8 >= regionHeight)
                    {
                        skipMap.SetPixel(row, column, 1);
                    }
                }
            }
        }
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // These are the adaptive template pixel offsets passed to each plane's generic-region
        // read; only the first x depends on the template.
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        // Planes arrive most significant bit first, and each new bit is shifted into the low end
        // of the cell's value.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            PageState planeBitmap = new PageState(gridWidth, gridHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
            planeBitmap.ReadGenericRegion(useMmr, template, false, enableSkip, skipMap, atX, atY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // The & binds tighter than ^, so the bit is the plane pixel XOR the previous
                    // low bit, which turns gray code into binary. With an earlier value of 1 and a
                    // pixel of 1, the bit is 0 and the value becomes 2.
                    int bit = planeBitmap.GetPixel(column, row) ^ grayValues[index] & 1;
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }
        int combinationOperator = flags.GetFlagValue("");
        int cellIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * vectorY;
            int y = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!(enableSkip && skipMap.GetPixel(row, column) == 1))
                {
                    int grayValue = grayValues[cellIndex];
                    // Values outside the dictionary are clamped to the last pattern rather than
                    // rejected.
                    if (grayValue < 0 || grayValue >= patternCount)
                    {
                        grayValue = patternCount - 1;
                    }
                    PageState pattern = patterns.Bitmaps()[grayValue];
                    region.Combine(pattern, x >> 8, y >> 8, combinationOperator);
                }
                // Moving one column adds vectorX to x and subtracts vectorY from y; each row
                // starts from the grid origin offset by the row vector.
                x += vectorX;
                y -= vectorY;
                cellIndex++;
            }
        }
        // A region that is not immediate is stored under its segment number for later lookup. An
        // immediate one is drawn into its associated page at regionX and regionY, using the page's
        // combination flag.
        if (!isImmediate)
        {
            region.SegmentNumber = ItemCounter.GetSegmentNumber();
            Sequencer.Add(region);
        }
        else
        {
            Node pageNode = Sequencer.GetNode(ItemCounter.GetPageAssociation());
            PageState page = pageNode.GetPage();
            int pageCombination = regionFlags.GetFlagValue("");
            page.Combine(region, regionX, regionY, pageCombination);
        }
    }

    private void ReadFlags()
    {
        short value = Sequencer.ReadShort();
        flags.setFlags(value);
    }
}
