/// <summary>
/// Builds a picture by decoding a grid of frame indices from bit planes and drawing the chosen
/// frame at each rotated grid position on a new canvas. Render first loads the flag bits and then
/// reads six grid values through ImageHelper.Transfer. It derives the plane count from the frame
/// count and optionally marks grid cells that land outside the canvas. It then accumulates each
/// cell's index plane by plane and draws the frames. The finished canvas is either transferred
/// onward with a tag or drawn onto a writer's target at Left/Top.
/// </summary>
internal class ImageScanRenderer : ImageRenderBase
{
    /// <summary>
    /// Filled by ReadFlags at the start of Render, so every GetFlagValue call in Render depends on
    /// that call coming first.
    /// </summary>
    private FlagStore flags;
    private BitReader bitReader;
    /// <summary>
    /// Chooses the last step of Render: false transfers the canvas onward, and true draws it onto
    /// the writer's target.
    /// </summary>
    private bool writeOutput;

    internal ImageScanRenderer(DocumentContext context, bool writeOutput)
        : base(context)
    {
        this.flags = new FlagStore();
        this.bitReader = new BitReader();
        this.writeOutput = writeOutput;
    }

    public override void Render()
    {
        base.Render();
        this.ReadFlags();

        // The order of the Transfer calls fixes which value is which: four four-short buffers are
        // read as 32-bit columns, rows, startX and startY, then two two-short buffers are read as
        // 16-bit steps.
        short[] buffer = new short[4];
        ImageHelper.Transfer(buffer);
        int columns = this.bitReader.ToInt32(buffer);
        buffer = new short[4];
        ImageHelper.Transfer(buffer);
        int rows = this.bitReader.ToInt32(buffer);
        buffer = new short[4];
        ImageHelper.Transfer(buffer);
        int startX = this.bitReader.ToInt32(buffer);
        buffer = new short[4];
        ImageHelper.Transfer(buffer);
        int startY = this.bitReader.ToInt32(buffer);
        buffer = new short[2];
        ImageHelper.Transfer(buffer);
        int stepCos = this.bitReader.ToInt16(buffer);
        buffer = new short[2];
        ImageHelper.Transfer(buffer);
        int stepSin = this.bitReader.ToInt16(buffer);

        // Rejects negative sizes and grids whose cell count cannot index the int array below; for
        // example, 50000 x 50000 = 2.5e9 cells exceeds int.MaxValue and throws.
        if (columns < 0 || rows < 0 || (long)columns * rows > int.MaxValue)
        {
            throw new System.InvalidOperationException("Invalid halftone grid size.");
        }

        int[] decoderIds = ImageUtil.GetDecoderIds();
        DecoderBase decoder = ImageHelper.GetDecoder(decoderIds[0]);
        ImageFrameSet frameSet = (ImageFrameSet)decoder;

        // Computes the smallest bitPlanes with 2^bitPlanes >= frame count; with 5 frames, count
        // goes 1, 2, 4, 8, giving 3 planes, and with 0 or 1 frames no plane is decoded and every
        // index stays 0.
        int bitPlanes = 0;
        int count = 1;
        while (count < frameSet.GetFrameCount())
        {
            bitPlanes++;
            count <<= 1;
        }

        // The first frame's offsets widen the left and top bounds of the outside test below.
        BlockSegment segment = frameSet.GetFrames()[0];
        int frameOffsetX = segment.GetOffsetX();
        int frameOffsetY = segment.GetOffsetY();
        bool useTemplate = this.flags.GetFlagValue("") != 0;
        int template = this.flags.GetFlagValue("");
        if (!useTemplate)
        {
            this.Filters.SetFilter(template, (ImageFilter)null);
            this.Filters.Apply();
        }

        int fillValue = this.flags.GetFlagValue("");
        segment = new BlockSegment(this.Width, this.Height, this.Filters, this.PixelFormat, this.Palette);
        segment.Initialize(fillValue);

        bool skipOutside = this.flags.GetFlagValue("") != 0;
        BlockSegment skipMask = null;
        if (skipOutside)
        {
            skipMask = new BlockSegment(columns, rows, this.Filters, this.PixelFormat, this.Palette);
            skipMask.Initialize(0);
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    // Positions carry 8 fractional bits, so >> 8 yields the pixel: each column
                    // adds stepCos to x and subtracts stepSin from y, and each row adds stepSin to
                    // x and stepCos to y.
                    int x = startX + row * stepSin + column * stepCos;
                    int y = startY + row * stepCos - column * stepSin;
                    if ((x + frameOffsetX >> 8) <= 0 || (x >> 8) >= this.Width
                        || (y + frameOffsetY >> 8) <= 0 || (y >> 8) >= this.Height)
                    {
                        skipMask.SetValue(row, column, 1);
                    }
                }
            }
        }

        int[] indices = new int[columns * rows];
        short[] templateX = new short[4];
        short[] templateY = new short[4];
        // The first template offset depends on the template value: 3 when it is at most 1,
        // otherwise 2; the other three offsets are fixed.
        templateX[0] = (short)(template <= 1 ? 3 : 2);
        templateY[0] = -1;
        templateX[1] = -3;
        templateY[1] = -1;
        templateX[2] = 2;
        templateY[2] = -2;
        templateX[3] = -2;
        templateY[3] = -2;

        int index;
        // Planes run from the most significant down, so each new bit is shifted in at the bottom.
        // Because & binds tighter than ^, the decoded bit is XORed with the previous lowest bit,
        // which is Gray-code decoding: decoded bits 1 then 1 give 1, then (1 ^ 1) = 0 appended, so
        // index 2.
        for (int plane = bitPlanes - 1; plane >= 0; plane--)
        {
            BlockSegment planeSegment = new BlockSegment(columns, rows, this.Filters, this.PixelFormat, this.Palette);
            planeSegment.Decode(useTemplate, template, false, skipOutside, skipMask, templateX, templateY, -1);
            index = 0;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    int bit = planeSegment.GetValue(column, row) ^ indices[index] & 1;
                    indices[index] = indices[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combination = this.flags.GetFlagValue("");
        index = 0;
        for (int row = 0; row < rows; row++)
        {
            // Each row starts at the origin plus row times (stepSin, stepCos); the column steps
            // are added at the bottom of the inner loop, so skipped cells still advance the
            // position.
            int x = startX + row * stepSin;
            int y = startY + row * stepCos;
            for (int column = 0; column < columns; column++)
            {
                if (!skipOutside || skipMask.GetValue(row, column) != 1)
                {
                    int patternIndex = indices[index];
                    // With a frame count that is not a power of two, the planes can form indices
                    // past the last frame (5 frames, 3 planes allow up to 7), and those throw
                    // here.
                    if (patternIndex < 0 || patternIndex >= frameSet.GetFrameCount())
                    {
                        throw new System.InvalidOperationException("Invalid halftone pattern index.");
                    }
                    BlockSegment pattern = frameSet.GetFrames()[patternIndex];
                    segment.Draw(pattern, x >> 8, y >> 8, (long)combination);
                }
                x += stepCos;
                y -= stepSin;
                index++;
            }
        }

        if (!this.writeOutput)
        {
            segment.Tag = ImageUtil.CreateTag();
            ImageHelper.Transfer(segment);
        }
        else
        {
            ImageWriter writer = ImageHelper.GetWriter(ImageUtil.GetWriterId());
            BlockSegment target = writer.GetTarget();
            int targetCombination = this.Settings.GetFlagValue("");
            target.Draw(segment, this.Left, this.Top, (long)targetCombination);
        }
    }

    private void ReadFlags()
    {
        short value = ImageHelper.ReadFlagBits();
        this.flags.setFlags(value);
    }
}
