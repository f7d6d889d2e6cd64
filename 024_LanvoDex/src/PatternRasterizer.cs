internal partial class PatternRasterizer : BaseDecoder
{
    /// <summary>
    /// useHandler decides, at the end of Decode, whether the result is composited into a handler's
    /// output or stored directly.
    /// </summary>
    internal PatternRasterizer(DecoderContext context, bool useHandler)
        : base(context)
    {
        ajjw = new FlagHolder(); ajjx = new BitDecoder(); ajjy = useHandler;
    }

    public override void Decode()
    {
        // The base decoding runs first, and then the flag value is read; the GetFlagValue calls
        // below depend on it.
        base.Decode();
        ReadFlags();
        short[] buffer = new short[4];
        kbs.akvr(buffer);
        int width = ajjx.oyt(buffer);
        buffer = new short[4];
        kbs.akvr(buffer);
        int height = ajjx.oyt(buffer);
        // Rejecting a width times height above int.MaxValue keeps the indices array size from
        // overflowing.
        if (width < 0 || height < 0 || (long)width * height > int.MaxValue)
        {
            throw new System.FormatException("Invalid pattern grid size.");
        }
        buffer = new short[4];
        kbs.akvr(buffer);
        int originX = ajjx.oyt(buffer);
        buffer = new short[4];
        kbs.akvr(buffer);
        int originY = ajjx.oyt(buffer);
        buffer = new short[2];
        kbs.akvr(buffer);
        int stepX = ajjx.oyu(buffer);
        buffer = new short[2];
        kbs.akvr(buffer);
        int stepY = ajjx.oyu(buffer);
        int[] ids = kbo.mld();
        DecoderBase decoder = kbs.akvv(ids[0]);
        ImageBlockList blocks = (ImageBlockList)(object)decoder;
        // levels is the smallest n with 2^n at least the number of blocks: 5 blocks give 3 levels,
        // and 1 block gives 0, so all indices stay 0.
        int levels = 0;
        int count = 1;
        while (count < blocks.abbl())
        {
            levels++;
            count <<= 1;
        }

        BlockWriter tile = blocks.abbm()[0];
        int tileWidth = tile.ajjt();
        int tileHeight = tile.ajju();
        bool preserve = ajjw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
        int mode = ajjw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (!preserve)
        {
            kbq.zaa(mode, (Handle)null);
            kbq.zab();
        }

        int background = ajjw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        BlockWriter target = new BlockWriter(oyi, oyj, kbq, kbp, kbr);
        target.ajju(background);
        bool clip = ajjw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
        BlockWriter mask = null;
        // When clipping, a mask marks grid cells whose tile, in whole pixels after the shift by 8,
        // lies entirely outside the oyi by oyj target; those cells are skipped when drawing.
        if (clip)
        {
            mask = new BlockWriter(width, height, kbq, kbp, kbr);
            mask.ajju(0);
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    // Grid positions carry 8 fractional bits, and each step is rotated by stepX
                    // and stepY. Example: 0x0500 >> 8 gives pixel 5.
                    int sourceX = originX + row * stepY + col * stepX;
                    int sourceY = originY + row * stepX - col * stepY;
                    if (((sourceX + tileWidth) >> 8) <= 0 || (sourceX >> 8) >= oyi
                        || ((sourceY + tileHeight) >> 8) <= 0 || (sourceY >> 8) >= oyj)
                    {
                        mask.ajju(row, col, 1);
                    }
                }
            }
        }

        int[] indices = new int[width * height];
        short[] offsetsX = new short[4];
        short[] offsetsY = new short[4];
        // These four offset pairs go to every plane decode; only the first X offset depends on
        // mode.
        offsetsX[0] = (short)(mode <= 1 ? 3 : 2);
        offsetsY[0] = -1;
        offsetsX[1] = -3;
        offsetsY[1] = -1;
        offsetsX[2] = 2;
        offsetsY[2] = -2;
        offsetsX[3] = -2;
        offsetsY[3] = -2;
        // Planes are read from the most significant level down, and each one adds one bit to every
        // cell's index.
        for (int level = levels - 1; level >= 0; level--)
        {
            BlockWriter plane = new BlockWriter(width, height, kbq, kbp, kbr);
            plane.ajju(preserve, mode, false, clip, mask, offsetsX, offsetsY, -1);
            count = 0;
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    // Since & binds tighter than ^, the new bit is the plane bit XOR the previous
                    // low bit, so the planes are combined as a Gray code.
                    int bit = plane.ajjv(col, row) ^ indices[count] & 1;
                    indices[count] = indices[count] << 1 | bit;
                    count++;
                }
            }
        }

        int operation = ajjw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        count = 0;
        for (int row = 0; row < height; row++)
        {
            int sourceX = originX + row * stepY;
            int sourceY = originY + row * stepX;
            for (int col = 0; col < width; col++)
            {
                if (!clip || mask.ajjv(row, col) != 1)
                {
                    int index = indices[count];
                    // Any decoded index outside the block list aborts with a FormatException.
                    if (index < 0 || index >= blocks.abbl())
                    {
                        throw new System.FormatException("Invalid pattern index.");
                    }
                    BlockWriter block = blocks.abbm()[index];
                    target.ajju(block, sourceX >> 8, sourceY >> 8, (long)operation);
                }
                // The position advances along the row by the same rotation used for the mask.
                sourceX += stepX;
                sourceY -= stepY;
                count++;
            }
        }

        // In handler mode the finished target is drawn onto the handler's output at oyk, oyl, and
        // the method returns early.
        if (ajjy)
        {
            Handler handler = kbs.akvq(kbo.mle());
            BlockWriter output = handler.ruq();
            int outputMode = oym.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
            output.ajju(target, oyk, oyl, (long)outputMode);
            return;
        }

        target.ajjs = kbo.mky();
        kbs.akvr(target);
    }

    /// <summary>
    /// Reads one value from kbs into the flag holder that GetFlagValue queries.
    /// </summary>
    private void ReadFlags()
    {
        ajjw.setFlags(
            (short)kbs.akvz());
    }
}
