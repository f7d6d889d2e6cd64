/*
 * Decodes a grid of pattern indices and places the matching patterns into a region. After the base
 * step and ReadFlags, it reads six numbers giving the grid size, origin and step. It then builds
 * an optional skip mask, assembles each cell's index from bit planes, and passes the pattern with
 * the cell's pixel position to region.acif. The finished region is either combined onto a target
 * block or handed to BufferUtil.
 */
using System;
using LanvoDex.Actions;

internal partial class TileEncoder : EncoderBase
{
    internal TileEncoder(EncoderSource source, bool extended)
        : base(source)
    {
        this.flagStore = new FlagStore2();
        this.decoder = new ValueDecoder();
        this.useExtended = extended;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        // The six values are decoded in a fixed order, four from four-short buffers and two from
        // two-short ones; each gets a fresh array, so nothing carries over between fields.
        short[] children_points = new short[4];
        BufferUtil.adnb(children_points);
        int children_min_x = decoder.lpu(children_points);
        children_points = new short[4];
        BufferUtil.adnb(children_points);
        int children_max_x = decoder.lpu(children_points);
        children_points = new short[4];
        BufferUtil.adnb(children_points);
        int children_min_y = decoder.lpu(children_points);
        children_points = new short[4];
        BufferUtil.adnb(children_points);
        int children_max_y = decoder.lpu(children_points);
        children_points = new short[2];
        BufferUtil.adnb(children_points);
        int dx = decoder.lpv(children_points);
        children_points = new short[2];
        BufferUtil.adnb(children_points);
        int dy = decoder.lpv(children_points);
        // children_min_x is used as the column count and children_max_x as the row count; the
        // product is computed in long, so a grid that would overflow int is rejected before the
        // contexts array is sized.
        if (children_min_x < 0 || children_max_x < 0
            || (long)children_min_x * children_max_x > int.MaxValue)
        {
            throw new InvalidOperationException("Grid size is out of range.");
        }
        int[] stack = ItemSource.jhk();
        DecoderBase o_0 = BufferUtil.adnf(stack[0]);
        ShapeSet olist = (ShapeSet)o_0;
        int count = 0;
        // count is the number of bits needed to index olist.uyh() patterns: for 5 patterns i goes
        // 1, 2, 4, 8, giving 3; with one pattern or none it stays 0 and every index is 0.
        int i = 1;
        while (i < olist.uyh())
        {
            count++;
            i <<= 1;
        }

        ContentBlock firstPattern = olist.uyi()[0];
        int patternWidth = firstPattern.acie();
        int patternHeight = firstPattern.acif();
        // Every setting comes from flagStore, which ReadFlags filled; when hasMode is false,
        // modeValue is passed to hfk.tbk before decoding.
        bool hasMode = flagStore.GetFlagValue(PdfNamedAction.b("", 17)) != 0;
        int modeValue = flagStore.GetFlagValue(PdfNamedAction.b("", 17));
        if (!hasMode)
        {
            hfk.tbk(modeValue, (ObjectReference)null);
            hfk.tbl();
        }

        int defaultValue = flagStore.GetFlagValue(PdfNamedAction.b("", 17));
        ContentBlock region = new ContentBlock(lpj, lpk, hfk, hfj, hfl);
        region.acif(defaultValue);
        bool useSkip = flagStore.GetFlagValue(PdfNamedAction.b("", 17)) != 0;
        ContentBlock skipBitmap = null;
        if (useSkip)
        {
            skipBitmap = new ContentBlock(children_min_x, children_max_x, hfk, hfj, hfl);
            skipBitmap.acif(0);
            for (int x = 0; x < children_max_x; x++)
            {
                for (int y = 0; y < children_min_x; y++)
                {
                    int posX = children_min_y + x * dy + y * dx;
                    int posY = children_max_y + x * dx - y * dy;
                    // Positions are fixed-point with 8 fractional bits (posX 1280 is pixel 5); a
                    // cell is marked when its pattern would lie wholly outside the lpj by lpk
                    // region.
                    if (((posX + patternWidth) >> 8) <= 0 || (posX >> 8) >= lpj
                        || ((posY + patternHeight) >> 8) <= 0 || (posY >> 8) >= lpk)
                    {
                        skipBitmap.acif(x, y, 1);
                    }
                }
            }
        }

        int[] contexts = new int[children_min_x * children_max_x];
        short[] pixelmove = new short[4];
        short[] pixelmove_1 = new short[4];
        // Only the first x offset varies: 3 when modeValue is at most 1, otherwise 2.
        pixelmove[0] = (short)(modeValue <= 1 ? 3 : 2);
        pixelmove_1[0] = -1;
        pixelmove[1] = -3;
        pixelmove_1[1] = -1;
        pixelmove[2] = 2;
        pixelmove_1[2] = -2;
        pixelmove[3] = -2;
        pixelmove_1[3] = -2;
        // Planes arrive most significant first; each bit is XORed with the last bit already in the
        // cell's value before being shifted in, which turns Gray-coded planes into a binary index.
        for (int plane = count - 1; plane >= 0; plane--)
        {
            ContentBlock min_0_to_max_1_bitmap = new ContentBlock(children_min_x, children_max_x, hfk, hfj, hfl);
            min_0_to_max_1_bitmap.acif(hasMode, modeValue, false, useSkip, skipBitmap, pixelmove, pixelmove_1, -1);
            i = 0;
            for (int row = 0; row < children_max_x; row++)
            {
                for (int col = 0; col < children_min_x; col++)
                {
                    int bit = min_0_to_max_1_bitmap.acig(col, row) ^ (contexts[i] & 1);
                    contexts[i] = (contexts[i] << 1) | bit;
                    i++;
                }
            }
        }

        int combination = flagStore.GetFlagValue(PdfNamedAction.b("", 17));
        i = 0;
        for (int row = 0; row < children_max_x; row++)
        {
            int pix_x_off = children_min_y + row * dy;
            int pix_y_off = children_max_y + row * dx;
            for (int col = 0; col < children_min_x; col++)
            {
                if (!useSkip || skipBitmap.acig(row, col) != 1)
                {
                    // The unsigned comparison rejects negative indices as well as indices past the
                    // pattern count.
                    if ((uint)contexts[i] >= (uint)olist.uyh())
                    {
                        throw new InvalidOperationException("Pattern index is out of range.");
                    }
                    ContentBlock pattern = olist.uyi()[contexts[i]];
                    region.acif(pattern, pix_x_off >> 8, pix_y_off >> 8, (long)combination);
                }
                // Moving one column adds dx to x and subtracts dy from y, matching the skip-mask
                // formula.
                pix_x_off += dx;
                pix_y_off -= dy;
                i++;
            }
        }

        // In extended mode the region is combined into the factory's block at lpl, lpm with the
        // operator read from lpn.
        if (useExtended)
        {
            RenderFactory factory = BufferUtil.adna(ItemSource.jhl());
            ContentBlock target = factory.ndn();
            int operation = lpn.GetFlagValue(PdfNamedAction.b("", 17));
            target.acif(region, lpl, lpm, (long)operation);
        }
        else
        {
            region.acid = ItemSource.jhf();
            BufferUtil.adnb(region);
        }
    }

    private void ReadFlags()
    {
        // Must run before any GetFlagValue call, since every flag is read from this stored code.
        short code = BufferUtil.adnj();
        flagStore.setFlags(code);
    }
}
