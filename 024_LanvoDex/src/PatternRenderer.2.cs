/*
 * Builds a region image by reading a grid's size, origin and step vectors, decoding one gray value
 * per grid cell from bit planes, and drawing the pattern that value selects from a referenced
 * pattern group at each cell's position. Grid coordinates carry 8 fractional bits, so they are
 * shifted right by 8 to get pixels. ReadFlags must run before any flag is queried, and the six
 * grid values must be read in the order shown because each read takes the next values from the
 * same source. The finished region is either combined into a target image or handed on as a
 * result, as isEnabled decides.
 */
using System;

#pragma warning disable 1591, 0693, 1572, 1573, 1584, 1587, 1734

/// <summary>
/// Renders a region by placing the patterns of a pattern group on a grid.
/// </summary>
internal class PatternRenderer : FilterBase
{
    #region Readers

    /// <summary>
    /// The flags read for the region.
    /// </summary>
    private readonly FlagStore2 flags;

    /// <summary>
    /// Reads the grid values of the region.
    /// </summary>
    private BitSelector bitSelector;
    #endregion

    #region Fields

    /// <summary>
    /// Indicates if the rendered region is combined into another image.
    /// </summary>
    private Boolean isEnabled;
    #endregion

    #region Ctor

    internal PatternRenderer(DecodeContext context, bool isEnabled) : base(context)
    {
        this.flags = new FlagStore2();
        this.bitSelector = new BitSelector();
        this.isEnabled = isEnabled;
    }
    #endregion

    #region Methods

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        this.ReadFlags();

        // Width, height and origin are read from four shorts each, the two step vectors from two
        // shorts each.
        short[] buffer = new short[4];
        StepRunner.akxw(buffer);
        int gridWidth = this.bitSelector.pbl(buffer);
        buffer = new short[4];
        StepRunner.akxw(buffer);
        int gridHeight = this.bitSelector.pbl(buffer);
        buffer = new short[4];
        StepRunner.akxw(buffer);
        int gridX = this.bitSelector.pbl(buffer);
        buffer = new short[4];
        StepRunner.akxw(buffer);
        int gridY = this.bitSelector.pbl(buffer);
        buffer = new short[2];
        StepRunner.akxw(buffer);
        int vectorX = this.bitSelector.pbm(buffer);
        buffer = new short[2];
        StepRunner.akxw(buffer);
        int vectorY = this.bitSelector.pbm(buffer);

        int[] references = MathLimits.mnq();
        DecoderBase referenced = StepRunner.akya(references[0]);
        PatternGroup patterns = (PatternGroup)referenced;

        // Finds the smallest bit count whose power of two covers the pattern count; e.g. 5
        // patterns go through count 1, 2, 4, 8 and give 3 bits. With one pattern or none the count
        // stays 0, no planes are decoded and every cell uses pattern 0.
        int bitsPerValue = 0;
        int count = 1;
        while (count < patterns.abdl())
        {
            bitsPerValue++;
            count <<= 1;
        }

        ImageRow pattern = patterns.abdm()[0];
        int patternWidth = pattern.ajlz();
        int patternHeight = pattern.ajma();
        bool mmr = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) != 0;
        int template = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        // The context setup runs only when the mmr flag is zero.
        if (!mmr)
        {
            kee.zcb(template, (ContentSink)null);
            kee.zcc();
        }

        int defaultPixel = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        ImageRow region = new ImageRow(pba, pbb, kee, ked, kef);
        region.ajma(defaultPixel);
        bool enableSkip = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12)) != 0;
        ImageRow skipMask = null;
        // Marks cells whose pattern would lie wholly left, right, above or below the region, using
        // pba and pbb as the region size, so the bit-plane decoding and the drawing both skip
        // them.
        if (enableSkip)
        {
            skipMask = new ImageRow(gridWidth, gridHeight, kee, ked, kef);
            skipMask.ajma(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Cell position is origin plus row times the rotated vector plus column times
                    // the vector; e.g. gridX 256, vectorX 512, vectorY 0, row 0, column 2 gives
                    // 1280, which is pixel 5 after the shift.
                    int cellX = gridX + row * vectorY + column * vectorX;
                    int cellY = gridY + row * vectorX - column * vectorY;
                    if ((cellX + patternWidth >> 8) <= 0 || (cellX >> 8) >= pba
                        || (cellY + patternHeight >> 8) <= 0 || (cellY >> 8) >= pbb)
                    {
                        skipMask.ajma(row, column, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // Fixed offsets handed to each bit-plane decode; only the first X depends on the template
        // value.
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;

        // Planes are read from the most significant down; each new bit is XORed with the value's
        // previous low bit before being shifted in, which turns Gray-coded planes into plain
        // binary indexes.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            ImageRow bitplane = new ImageRow(gridWidth, gridHeight, kee, ked, kef);
            bitplane.ajma(mmr, template, false, enableSkip, skipMask, atX, atY, -1);
            int valueIndex = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = bitplane.ajmb(column, row) ^ (grayValues[valueIndex] & 1);
                    grayValues[valueIndex] = grayValues[valueIndex] << 1 | bit;
                    valueIndex++;
                }
            }
        }

        int combination = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        int cellIndex = 0;
        // Positions advance per column by adding vectorX to X and subtracting vectorY from Y,
        // matching the formula used for the skip mask.
        for (int row = 0; row < gridHeight; row++)
        {
            int offsetX = gridX + row * vectorY;
            int offsetY = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skipMask.ajmb(row, column) != 1)
                {
                    ImageRow selected = patterns.abdm()[grayValues[cellIndex]];
                    region.ajma(selected, offsetX >> 8, offsetY >> 8, (long)combination);
                }
                offsetX += vectorX;
                offsetY -= vectorY;
                cellIndex++;
            }
        }

        // When enabled, the region is drawn into the image from the handle at pbc, pbd with the
        // operation read from pbe; otherwise it is tagged and passed on.
        if (this.isEnabled)
        {
            ObjectHandle handle = StepRunner.akxv(MathLimits.mnr());
            ImageRow target = handle.rxf();
            int operation = pbe.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
            target.ajma(region, pbc, pbd, (long)operation);
        }
        else
        {
            region.ajly = MathLimits.mnl();
            StepRunner.akxw(region);
        }
    }

    private void ReadFlags()
    {
        short value = StepRunner.akye();
        this.flags.setFlags(value);
    }
    #endregion
}
