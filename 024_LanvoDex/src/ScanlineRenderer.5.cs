/*
 * Decodes a region built from a grid of pattern bitmaps. It reads flags and grid geometry, takes
 * the pattern set from the first referenced item, and decodes bit planes into one Gray-coded value
 * per cell. Each value selects a pattern drawn at that cell's position. The finished region is
 * then combined into the page buffer or handed to ItemProcessor, depending on the constructor's
 * immediate argument.
 */
using System;

internal partial class ScanlineRenderer : CodecBase
{
    internal ScanlineRenderer(BuildContext context, bool immediate) : base(context)
    {
        aacn = new FlagStore2();
        aaco = new BitReader();
        aacp = immediate;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int stringIndex = 7;
        base.__n5feceb66ffc86f38d952786c();
        this.ReadFlags();
        // Each grid parameter is read into a fresh buffer: four shorts through kcy for width,
        // height and origin, two through kcz for the step vector.
        short[] buffer = new short[4];
        ItemProcessor.abhb(buffer);
        int gridWidth = this.aaco.kcy(buffer);
        buffer = new short[4];
        ItemProcessor.abhb(buffer);
        int gridHeight = this.aaco.kcy(buffer);
        buffer = new short[4];
        ItemProcessor.abhb(buffer);
        int gridX = this.aaco.kcy(buffer);
        buffer = new short[4];
        ItemProcessor.abhb(buffer);
        int gridY = this.aaco.kcy(buffer);
        buffer = new short[2];
        ItemProcessor.abhb(buffer);
        int vectorX = this.aaco.kcz(buffer);
        buffer = new short[2];
        ItemProcessor.abhb(buffer);
        int vectorY = this.aaco.kcz(buffer);
        // The first referenced item must be an ImageBlockSet, or the cast throws
        // InvalidCastException.
        int[] references = ItemCounter.hwu();
        ActionInstructionBase instruction = ItemProcessor.abhf(references[0]);
        ImageBlockSet patterns = (ImageBlockSet)instruction;

        // bitsPerValue is the smallest b with 2^b at least the pattern count: 5 patterns give 3,
        // and 1 pattern gives 0, leaving every gray value 0.
        int bitsPerValue = 0;
        int limit = 1;
        while (limit < patterns.tal())
        {
            bitsPerValue++;
            limit <<= 1;
        }

        BlockBuffer firstPattern = patterns.tam()[0];
        int patternWidth = firstPattern.aack();
        int patternHeight = firstPattern.aacl();
        bool useMmr = this.aacn.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringIndex)) != 0;
        int template = this.aacn.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringIndex));
        if (!useMmr)
        {
            gso.rev(template, (BlockCallback)null);
            gso.rew();
        }

        int defaultPixel = this.aacn.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringIndex));
        BlockBuffer region = new BlockBuffer(kcn, kco, gso, gsn, gsp);
        region.aacl(defaultPixel);
        bool enableSkip = this.aacn.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringIndex)) != 0;
        BlockBuffer skip = null;
        // Cells whose pattern lies wholly outside the region are marked 1; positions carry 8
        // fractional bits, so left -600 with width 16 gives -584 >> 8 = -3, and the cell is
        // skipped.
        if (enableSkip)
        {
            skip = new BlockBuffer(gridWidth, gridHeight, gso, gsn, gsp);
            skip.aacl(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int left = gridX + row * vectorY + column * vectorX;
                    int top = gridY + row * vectorX - column * vectorY;
                    if ((left + patternWidth) >> 8 <= 0 || left >> 8 >= kcn || (top + patternHeight) >> 8 <= 0 || top >> 8 >= kco)
                    {
                        skip.aacl(row, column, 1);
                    }
                }
            }
        }

        // Rejects negative sizes and products that overflow int before the gray-value array is
        // allocated.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new InvalidOperationException();
        }
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        // Adaptive pixel offsets for the bit-plane decoder; only the first X varies, 3 for
        // templates 0 and 1, otherwise 2.
        adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;
        // Planes run from the most significant bit down, each bit XORed with the value's low bit
        // to turn Gray code into binary: bits 1 then 1 give 1, then 1 ^ 1 = 0, so 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            BlockBuffer bitPlane = new BlockBuffer(gridWidth, gridHeight, gso, gsn, gsp);
            bitPlane.aacl(useMmr, template, false, enableSkip, skip, adaptiveX, adaptiveY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = bitPlane.aacm(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combination = this.aacn.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringIndex));
        int valueIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            // A row starts at origin plus row times (vectorY, vectorX), and each column steps by
            // (vectorX, -vectorY), matching the skip-mask positions.
            int left = gridX + row * vectorY;
            int top = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skip.aacm(row, column) != 1)
                {
                    int grayValue = grayValues[valueIndex];
                    if (grayValue < 0 || grayValue >= patterns.tal())
                    {
                        throw new InvalidOperationException();
                    }
                    BlockBuffer pattern = patterns.tam()[grayValue];
                    region.aacl(pattern, left >> 8, top >> 8, (long)combination);
                }
                left += vectorX;
                top -= vectorY;
                valueIndex++;
            }
        }

        // In immediate mode the region is drawn onto the page buffer at kcp, kcq with the operator
        // read from kcr; otherwise it is tagged with hwp and passed to ItemProcessor.abhb.
        if (aacp)
        {
            PageDescriptor page = ItemProcessor.abha(ItemCounter.hwv());
            BlockBuffer pageBuffer = page.lpt();
            int pageCombination = this.kcr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringIndex));
            pageBuffer.aacl(region, this.kcp, this.kcq, (long)pageCombination);
        }
        else
        {
            region.aacj = ItemCounter.hwp();
            ItemProcessor.abhb(region);
        }
    }

    /// <summary>
    /// Loads the flag word that the aacn reads below depend on, so it must run before them.
    /// </summary>
    private void ReadFlags()
    {
        short flags = ItemProcessor.abhj();
        this.aacn.setFlags(flags);
    }
}
