/*
 * Decodes a grid of pattern indices and draws the matching patterns into a new bitmap. It reads
 * the grid size, origin and step vectors, finds the pattern set through a referenced segment, and
 * can mark grid cells whose pattern lies fully outside the region to skip. Each index is built
 * from bit-plane bitmaps, from the most significant plane down. Each pattern is then combined into
 * the region at a fixed-point position. In immediate mode the region is drawn onto the page
 * bitmap; otherwise it is stored with its number.
 */
using System.IO;
using LanvoDex.Actions;

internal class RasterEncoder : BaseTableBuilder
{
    private FlagStore flags = new FlagStore();
    private BitPacker packer = new BitPacker();
    private bool immediate;

    internal RasterEncoder(BitmapStreamBuilder builder, bool immediate)
        : base(builder)
    {
        this.immediate = immediate;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        ReadFlags();

        // The grid size, origin and steps are read in sequence. Four shorts are packed by pak and
        // two by pal.
        short[] wordBuffer = new short[4];
        kcq.akxc(wordBuffer);
        int gridWidth = packer.pak(wordBuffer);

        wordBuffer = new short[4];
        kcq.akxc(wordBuffer);
        int gridHeight = packer.pak(wordBuffer);

        // The long product stops gridWidth * gridHeight from overflowing before the grayValues
        // array is sized. For example, 70000 × 70000 is rejected.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new InvalidDataException("Invalid halftone grid size.");
        }

        wordBuffer = new short[4];
        kcq.akxc(wordBuffer);
        int gridX = packer.pak(wordBuffer);

        wordBuffer = new short[4];
        kcq.akxc(wordBuffer);
        int gridY = packer.pak(wordBuffer);

        wordBuffer = new short[2];
        kcq.akxc(wordBuffer);
        int stepX = packer.pal(wordBuffer);

        wordBuffer = new short[2];
        kcq.akxc(wordBuffer);
        int stepY = packer.pal(wordBuffer);

        int[] refs = kcm.mmb();
        ContentObject segment = kcq.akxg(refs[0]);
        FrameSet patterns = (FrameSet)segment;

        int patternCount = patterns.abdd();
        int bitsPerValue = 0;
        // bitsPerValue is the ceiling of log2 of the pattern count. With 5 patterns, count goes 1,
        // 2, 4, 8, giving 3 bits. With 1 pattern it is 0, no planes are decoded, and every value
        // stays 0.
        int count = 1;
        while (count < patterns.abdd())
        {
            bitsPerValue++;
            count <<= 1;
        }

        CodeBlock region = patterns.abde()[0];
        int patternWidth = region.ajle();
        int patternHeight = region.ajlf();

        bool mmr = flags.GetFlagValue(PdfNamedAction.b("", 9)) != 0;
        int templateId = flags.GetFlagValue(PdfNamedAction.b("", 9));

        if (!mmr)
        {
            kco.zbs(templateId, (ByteSource2)null);
            kco.zbt();
        }

        int defaultPixel = flags.GetFlagValue(PdfNamedAction.b("", 9));
        region = new CodeBlock(ozz, paa, kco, kcn, kcp);
        region.ajlf(defaultPixel);

        bool enableSkip = flags.GetFlagValue(PdfNamedAction.b("", 9)) != 0;
        CodeBlock skip = null;

        // Positions carry 8 fraction bits, so >> 8 gives pixels. A cell is skipped when its
        // pattern box ends at or before pixel 0, or starts at or beyond ozz or paa, the sizes the
        // region was built with.
        if (enableSkip)
        {
            skip = new CodeBlock(gridWidth, gridHeight, kco, kcn, kcp);
            skip.ajlf(0);

            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int x = gridX + row * stepY + col * stepX;
                    int y = gridY + row * stepX - col * stepY;

                    if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= ozz
                        || (y + patternHeight) >> 8 <= 0 || y >> 8 >= paa)
                    {
                        skip.ajlf(row, col, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];

        // The first adaptive template pixel sits at x 3 for template ids 0 and 1, and at x 2
        // otherwise.
        atX[0] = (short)(templateId <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;

        int index;

        // Planes are decoded from the most significant bit down. Each value is shifted left, and
        // the new bit is the plane bit XORed with the previous low bit, which turns Gray-coded
        // planes into binary. For example, plane bits 1 then 1 give 1, then 0 ^ 1 = 1, so the
        // value is 3.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            CodeBlock bitplane = new CodeBlock(gridWidth, gridHeight, kco, kcn, kcp);
            bitplane.ajlf(mmr, templateId, false, enableSkip, skip, atX, atY, -1);

            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int bit = bitplane.ajlg(col, row) ^ grayValues[index] & 1;
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combination = flags.GetFlagValue(PdfNamedAction.b("", 9));
        index = 0;

        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;

            for (int col = 0; col < gridWidth; col++)
            {
                if (!enableSkip || skip.ajlg(row, col) != 1)
                {
                    int grayValue = grayValues[index];
                    // An index out of range is clamped to the last pattern. With 4 patterns, an
                    // index of 6 draws pattern 3.
                    if (grayValue < 0 || grayValue >= patternCount)
                    {
                        grayValue = patternCount - 1;
                    }
                    CodeBlock pattern = patterns.abde()[grayValue];
                    region.ajlf(pattern, x >> 8, y >> 8, combination);
                }

                // Each column moves the position by (stepX, -stepY), and each row starts at the
                // origin offset by (stepY, stepX), matching the skip-test formula above.
                x += stepX;
                y -= stepY;
                index++;
            }
        }

        // In immediate mode the region is combined onto the page bitmap at pab, pac and is not
        // stored.
        if (immediate)
        {
            ResourceHandle handle = kcq.akxb(kcm.mmc());
            CodeBlock pageBitmap = handle.rwh();
            int pageCombination = pad.GetFlagValue(PdfNamedAction.b("", 9));
            pageBitmap.ajlf(region, pab, pac, pageCombination);
            return;
        }

        region.ajld = kcm.mlw();
        kcq.akxc(region);
    }

    #region Functions

    private void ReadFlags()
    {
        short k1 = kcq.akxk();
        flags.setFlags(k1);
    }

    #endregion
}
