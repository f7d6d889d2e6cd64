/*
 * Decodes a grid of pixels. The grid's width, height, origin and two step values are read from
 * Dispatcher through codeTable. Bit planes give each pixel an index into a palette operation's
 * entries. The chosen entry is drawn into a new LayoutEntry at a position walked in 8-bit fixed
 * point. LoadFlags must run before any flag is read. The result is then either handed back to
 * Dispatcher or composed into a region buffer, depending on allowPartial.
 */
using System;
using LanvoDex.Actions;

internal partial class PixelScanner : ContentBase
{
    #region constructors

    internal PixelScanner(ContentSource source, bool allowPartial)
        : base(source)
    {
        flagSet = new FlagSet();

        codeTable = new CodeTable();

        this.allowPartial = allowPartial;
    }

    #endregion

    #region methods

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        LoadFlags();

        short[] buffer = new short[4];
        Dispatcher.anyh(buffer);
        int width = codeTable.ppj(buffer);

        buffer = new short[4];
        Dispatcher.anyh(buffer);
        int height = codeTable.ppj(buffer);

        // Negative sizes throw, and so does a product that overflows int in the checked multiply,
        // such as 100000 by 100000.
        if (width < 0 || height < 0)
        {
            throw new OverflowException();
        }

        int pixelCount = checked(width * height);

        buffer = new short[4];
        Dispatcher.anyh(buffer);
        int originX = codeTable.ppj(buffer);

        buffer = new short[4];
        Dispatcher.anyh(buffer);
        int originY = codeTable.ppj(buffer);

        buffer = new short[2];
        Dispatcher.anyh(buffer);
        int cosine = codeTable.ppk(buffer);

        buffer = new short[2];
        Dispatcher.anyh(buffer);
        int sine = codeTable.ppk(buffer);

        int[] limits = Limits.mvw();

        LoopOperationBase operation = Dispatcher.anyl(limits[0]);

        // The cast throws InvalidCastException unless the operation is an spr4080.
        spr4080 palette = (spr4080)operation;

        int bitCount = 0;

        int index = 1;

        // bitCount is the number of bits needed to index every palette entry. For 5 entries, index
        // goes 1, 2, 4, 8, giving 3; a single entry gives 0 planes, so every code stays 0.
        while (index < palette.aczc())
        {
            bitCount++;
            index <<= 1;
        }

        // The first palette entry must exist; its two values widen the lower bound of the mask
        // test.
        LayoutEntry entry = palette.aczd()[0];

        int offsetX = entry.amiv();

        int offsetY = entry.amiw();

        bool enabled = flagSet.GetFlagValue(PdfNamedAction.b("", 2)) != 0;

        int mode = flagSet.GetFlagValue(PdfNamedAction.b("", 2));

        if (!enabled)
        {
            DocumentBuilder.aawl(mode, (ResourceHandle)null);
            DocumentBuilder.aawm();
        }

        int value = flagSet.GetFlagValue(PdfNamedAction.b("", 2));

        entry = new LayoutEntry(pox, poy, DocumentBuilder, ByteDecoder, kjg);

        entry.amiw(value);

        bool masked = flagSet.GetFlagValue(PdfNamedAction.b("", 2)) != 0;

        LayoutEntry mask = null;

        // Mask value 1 marks pixels whose source position, after the 8-bit shift, lies outside the
        // entry's pox by poy extent; those pixels are skipped when drawing.
        if (masked)
        {
            mask = new LayoutEntry(width, height, DocumentBuilder, ByteDecoder, kjg);

            mask.amiw(0);

            for (int x = 0; x < height; x++)
            {
                for (int y = 0; y < width; y++)
                {
                    int sourceX = originX + x * sine + y * cosine;
                    int sourceY = originY + x * cosine - y * sine;

                    // Addition binds tighter than the shift, so this is (sourceX + offsetX) >> 8.
                    // For example, -300 + 256 gives -44 >> 8 = -1, which is masked.
                    if (sourceX + offsetX >> 8 <= 0 || sourceX >> 8 >= pox
                        || sourceY + offsetY >> 8 <= 0 || sourceY >> 8 >= poy)
                    {
                        mask.amiw(x, y, 1);
                    }
                }
            }
        }

        int[] codes = new int[pixelCount];

        short[] offsetsX = new short[4];

        short[] offsetsY = new short[4];

        offsetsX[0] = (short)(mode <= 1 ? 3 : 2);
        offsetsY[0] = -1;
        offsetsX[1] = -3;
        offsetsY[1] = -1;
        offsetsX[2] = 2;
        offsetsY[2] = -2;
        offsetsX[3] = -2;
        offsetsY[3] = -2;

        // Planes are read from the most significant bit down, each shifting the code left. The &
        // binds tighter than ^, so each plane's bit is XORed with the previous plane's bit for
        // that pixel. For example, planes 1 then 1 give 1, then 1 ^ 1 = 0, so the code is binary
        // 10.
        for (int plane = bitCount - 1; plane >= 0; plane--)
        {
            LayoutEntry bits = new LayoutEntry(width, height, DocumentBuilder, ByteDecoder, kjg);

            bits.amiw(enabled, mode, false, masked, mask, offsetsX, offsetsY, -1);

            index = 0;

            for (int row = 0; row < height; row++)
            {
                for (int column = 0; column < width; column++)
                {
                    int bit = bits.amix(column, row) ^ codes[index] & 1;

                    codes[index] = codes[index] << 1 | bit;

                    index++;
                }
            }
        }

        int color = flagSet.GetFlagValue(PdfNamedAction.b("", 2));

        index = 0;

        for (int row = 0; row < height; row++)
        {
            int positionX = originX + row * sine;
            int positionY = originY + row * cosine;

            for (int column = 0; column < width; column++)
            {
                // Skipped pixels still advance the position and index below.
                if (!masked || mask.amix(row, column) != 1)
                {
                    // Codes past the palette clamp to its last entry; for example, code 7 with 5
                    // entries picks entry 4.
                    int code = Math.Min(codes[index], palette.aczc() - 1);

                    LayoutEntry source = palette.aczd()[code];

                    entry.amiw(source, positionX >> 8, positionY >> 8, (long)color);
                }

                // Across a row, X gains cosine and Y loses sine, while each row starts at origin
                // plus row times sine and row times cosine.
                positionX += cosine;
                positionY -= sine;
                index++;
            }
        }

        // When partial output is not allowed, the stamped entry goes to Dispatcher and nothing is
        // composed.
        if (!allowPartial)
        {
            entry.amiu = Limits.mvr();

            Dispatcher.anyh(entry);

            return;
        }

        RegionBuffer region = Dispatcher.anyg(Limits.mvx());

        LayoutEntry target = region.ssr();

        int blend = ppb.GetFlagValue(PdfNamedAction.b("", 2));

        target.amiw(entry, poz, ppa, (long)blend);
    }

    private void LoadFlags()
    {
        short flags = Dispatcher.anyp();

        this.flagSet.setFlags(flags);
    }

    #endregion
}
