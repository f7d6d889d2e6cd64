internal partial class ImageBlockDecoder : ByteSource
{
    /// <summary>
    /// Backs owd, which ReadHeader fills from a four-byte count and which sizes the exported array
    /// owf; a later decoder adds this value into its own inputCount.
    /// </summary>
    internal int BlockWidth
    {
        get { return owd; }
        set { owd = value; }
    }

    /// <summary>
    /// owm and own hold up to four offset pairs for generic decoding; owo and owp hold two pairs
    /// for refinement decoding. ReadHeader fills all of them.
    /// </summary>
    public ImageBlockDecoder(DecodeContext context)
        : base(context)
    {
        owg = new FlagReader();
        owj = new TableSource();
        owk = new CodewordCalculator();
        owl = new BitmapBuilder();
        owm = new short[4];
        own = new short[4];
        owo = new short[2];
        owp = new short[2];
    }

    public override void Decode()
    {
        // The header must be read first, because the flags, the offsets, owd and owe all come from
        // it.
        ReadHeader();
        int inputCount = 0;
        // In the first pass, each referred segment whose jzy.mjk() is 0 counts as an input
        // decoder, and its exported count is added to inputCount.
        int segmentCount = jzy.mjm();
        int[] segmentIds = jzy.mjn();
        for(int segment = 0; segment < segmentCount; segment++)
        {
            ByteSource source = kac.akuw(segmentIds[segment]);
            if(source.jzy.mjk() == 0)
            {
                inputCount += ((ImageBlockDecoder)source).owd;
            }
        }

        int codeLength = 0;
        // codeLength is the number of bits needed to index every block. With 5 blocks in total,
        // size runs 1, 2, 4 and stops at 8, so codeLength is 3. With 1 block it is 0.
        for(int size = 1; size < inputCount + owe; size <<= 1)
        {
            codeLength++;
        }

        // Input blocks take indices 0 to inputCount-1, and new block i goes to inputCount + i.
        var symbols = new DecodedBlock[inputCount + owe];
        int symbolIndex = 0;
        ImageBlockDecoder lastInput = null;
        // The second pass copies the exported blocks in segment order. lastInput ends as the last
        // input decoder, and its saved contexts owh and owi can be reused below.
        for(int segment = 0; segment < segmentCount; segment++)
        {
            ByteSource source = kac.akuw(segmentIds[segment]);
            if(source.jzy.mjk() == 0)
            {
                lastInput = (ImageBlockDecoder)source;
                for(int k = 0; k < lastInput.owd; k++)
                {
                    symbols[symbolIndex++] = lastInput.owf[k];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // Each table selection is used only for the values 0 and 1, or only 0 for the size and
        // aggregate tables. Any other value leaves that table null.
        bool useHuffman = owg.GetFlagValue("F") != 0;
        int heightSelection = owg.GetFlagValue("Quote");
        int widthSelection = owg.GetFlagValue("EndOfLine");
        int sizeSelection = owg.GetFlagValue("EndOfBlock");
        int aggregateSelection = owg.GetFlagValue("ByteAlign");
        if(useHuffman)
        {
            if(heightSelection == 0)
            {
                heightTable = owj.aeho;
            }
            else if(heightSelection == 1)
            {
                heightTable = owj.aehp;
            }

            if(widthSelection == 0)
            {
                widthTable = owj.aehm;
            }
            else if(widthSelection == 1)
            {
                widthTable = owj.aehn;
            }

            if(sizeSelection == 0)
            {
                sizeTable = owj.aehl;
            }

            if(aggregateSelection == 0)
            {
                aggregateTable = owj.aehl;
            }
        }

        int contextUsed = owg.GetFlagValue("StripByteAlign");
        int genericTemplate = owg.GetFlagValue("IsJBIG2");
        // In arithmetic mode the generic context is taken from lastInput.owh when contextUsed is
        // set and an input exists; otherwise it starts from null. kaa is then given codeLength
        // before yzd is called.
        if(!useHuffman)
        {
            if(contextUsed != 0 && lastInput != null)
            {
                kaa.yzc(genericTemplate, lastInput.owh);
            }
            else
            {
                kaa.yzc(genericTemplate, (MaskPattern)null);
            }

            kaa.yzc(codeLength);
            kaa.yzd();
        }

        int refinement = owg.GetFlagValue("Rows");
        int refinementTemplate = owg.GetFlagValue("UsePrefix");
        // The refinement context follows the same rule, using lastInput.owi.
        if(refinement != 0)
        {
            if(contextUsed != 0 && lastInput != null)
            {
                kaa.yyp(refinementTemplate, lastInput.owi);
            }
            else
            {
                kaa.yyp(refinementTemplate, (MaskPattern)null);
            }
        }

        // widths keeps each new block's width so that a collective bitmap can be cut into pieces
        // later.
        var widths = new int[owe];
        int height = 0;
        int i = 0;
        // Each outer pass is one height class. Its height is the running sum of height deltas, for
        // example 10 then +3 gives 13. The inner loop adds blocks of that height until the width
        // cursor's yzm() returns false. The loop ends once i reaches owe.
        while(i < owe)
        {
            int heightDelta = useHuffman ? jzz.aeia(heightTable).yzl() : kaa.yyp(kaa.yyo()).yzl();
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstIndex = i;
            while(true)
            {
                StreamCursor widthCursor;
                if(useHuffman)
                {
                    widthCursor = jzz.aeia(widthTable);
                }
                else
                {
                    widthCursor = kaa.yyp(kaa.yyp());
                }

                if(!widthCursor.yzm())
                {
                    break;
                }

                // Widths also accumulate within a class. Deltas 4 then 2 give widths 4 and 6.
                width += widthCursor.yzl();
                // There are three cases. Huffman without refinement only records widths and leaves
                // pixel data to one collective bitmap. Refinement decodes each block now.
                // Otherwise each block is decoded generically with the owm and own offsets.
                if(useHuffman && refinement == 0)
                {
                    widths[i] = width;
                    totalWidth += width;
                }
                else if(refinement == 1)
                {
                    // An instanceCount of 1 refines one existing block, symbols[symbolId], shifted
                    // by dx and dy. Any other count builds an aggregate from several instances,
                    // using the symbols already filled.
                    int instanceCount = useHuffman ? jzz.aeia(aggregateTable).yzl() : kaa.yyp(kaa.yyr()).yzl();
                    if(instanceCount == 1)
                    {
                        int symbolId;
                        int dx;
                        int dy;
                        if(useHuffman)
                        {
                            symbolId = kac.akuv(codeLength);
                            dx = jzz.aeia(owj.aehz).yzl();
                            dy = jzz.aeia(owj.aehz).yzl();
                            kac.akuu();
                            kaa.yzd();
                        }
                        else
                        {
                            symbolId = (int)kaa.yzc((long)codeLength, kaa.yzb());
                            dx = kaa.yyp(kaa.yyw()).yzl();
                            dy = kaa.yyp(kaa.yyx()).yzl();
                        }

                        // symbolId may point at an input block or at a new block decoded earlier.
                        // Entries not yet decoded are still null.
                        DecodedBlock reference = symbols[symbolId];
                        var refined = new DecodedBlock(width, height, kaa, jzz, kab);
                        refined.ajiv(refinementTemplate, false, reference, dx, dy, owo, owp);
                        symbols[inputCount + i] = refined;
                    }
                    else
                    {
                        var aggregate = new DecodedBlock(width, height, kaa, jzz, kab);
                        aggregate.ajiv(useHuffman, true, instanceCount, 0, inputCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, owj.aehq, owj.aehs, owj.aehv, owj.aehz, owj.aehz, owj.aehz, owj.aehz, owj.aehl, refinementTemplate, owo, owp, kac);
                        symbols[inputCount + i] = aggregate;
                    }
                }
                else
                {
                    var generic = new DecodedBlock(width, height, kaa, jzz, kab);
                    generic.ajiv(false, genericTemplate, false, false, (DecodedBlock)null, owm, own, 0);
                    symbols[inputCount + i] = generic;
                }

                i++;
            }

            // Once a Huffman height class without refinement ends, all its blocks are stored side
            // by side in one bitmap, totalWidth by height.
            if(useHuffman && refinement == 0)
            {
                // A non-zero bitmapSize means the collective bitmap is decoded through ajiv using
                // that size. A size of zero means raw packed rows follow.
                int bitmapSize = jzz.aeia(sizeTable).yzl();
                kac.akuu();
                var collective = new DecodedBlock(totalWidth, height, kaa, jzz, kab);
                if(bitmapSize != 0)
                {
                    collective.ajiv(true, 0, false, false, (DecodedBlock)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    int trailingBits = totalWidth % 8;
                    // Rows are padded to whole bytes. A totalWidth of 13 gives 2 bytes per row,
                    // which matches (13 + 7) >> 3 in the rawBytes size.
                    int bytesPerRow = (int)System.Math.Ceiling(totalWidth / 8d);
                    var rawBytes = new short[height * (totalWidth + 7 >> 3)];
                    kac.akus(rawBytes);
                    short[][] rows = owl.owb(height, bytesPerRow);
                    int byteIndex = 0;
                    for(int row = 0; row < height; row++)
                    {
                        for(int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = rawBytes[byteIndex];
                            byteIndex++;
                        }
                    }

                    // Bits are unpacked starting from the most significant bit. After each row's
                    // last byte, x resets to 0 and y moves to the next row.
                    int y = 0;
                    int x = 0;
                    for(int row = 0; row < height; row++)
                    {
                        for(int column = 0; column < bytesPerRow; column++)
                        {
                            short value = rows[row][column];
                            if(column != bytesPerRow - 1)
                            {
                                for(int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    collective.ajiv(x, y, (value & mask) >> bit);
                                    x++;
                                }
                            }
                            else
                            {
                                for(int bit = 7; bit >= trailingBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    collective.ajiv(x, y, (value & mask) >> bit);
                                    x++;
                                }

                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // The collective bitmap is cut at running offsets. Widths 4, 6 and 3 give slices
                // starting at x = 0, 4 and 10.
                int offset = 0;
                for(int k = firstIndex; k < i; k++)
                {
                    symbols[inputCount + k] = collective.ajiv(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Export flags are run lengths that alternate, starting with a skip run. Runs 2 then 3
        // skip blocks 0 and 1 and export blocks 2, 3 and 4. exportIndex must stay below owd.
        owf = new DecodedBlock[owd];
        int exportIndex = 0;
        i = 0;
        bool exporting = false;
        while(i < inputCount + owe)
        {
            int runLength = useHuffman ? jzz.aeia(owj.aehl).yzl() : kaa.yyp(kaa.yyq()).yzl();
            if(exporting)
            {
                for(int k = 0; k < runLength; k++)
                {
                    owf[exportIndex++] = symbols[i++];
                }
            }
            else
            {
                i += runLength;
            }

            exporting = !exporting;
        }

        // In arithmetic mode with retention set, owh (and owi when refinement is used) is replaced
        // by its yzi() result. A later decoder reads these through lastInput when its contextUsed
        // flag is set.
        int contextRetained = owg.GetFlagValue("RunLengthTableLength");
        if(!useHuffman && contextRetained == 1)
        {
            owh = owh.yzi();
            if(refinement == 1)
            {
                owi = owi.yzi();
            }
        }

        kac.akuu();
    }

    /// <summary>
    /// Reads in stream order: two flag bytes, which oxr turns into the flag set, then the offset
    /// pairs, then two four-byte counts that oxq turns into owd and owe.
    /// </summary>
    private void ReadHeader()
    {
        FlagReader flagReader = owg;
        var flagBytes = new short[2];
        kac.akus(flagBytes);
        int flags = owk.oxr(flagBytes);
        flagReader.setFlags(flags);
        int huffman = owg.GetFlagValue("EncodedByteAlign");
        int template = owg.GetFlagValue("Columns");
        // Generic offsets are present only when huffman is 0. A non-zero template reads one pair,
        // and template 0 reads four pairs. Each kaf() call alternates between owm and own.
        if(huffman == 0)
        {
            if(template != 0)
            {
                owm[0] = kaf();
                own[0] = kaf();
            }
            else
            {
                owm[0] = kaf();
                own[0] = kaf();
                owm[1] = kaf();
                own[1] = kaf();
                owm[2] = kaf();
                own[2] = kaf();
                owm[3] = kaf();
                own[3] = kaf();
            }
        }

        int refinement = owg.GetFlagValue("BlockAlign");
        int refinementTemplate = owg.GetFlagValue("DamagedRowsBeforeError");
        // Refinement offsets (two pairs) are read only when refinement is on and its template is
        // 0.
        if(refinement != 0 && refinementTemplate == 0)
        {
            owo[0] = kaf();
            owp[0] = kaf();
            owo[1] = kaf();
            owp[1] = kaf();
        }

        var exportedBytes = new short[4];
        kac.akus(exportedBytes);
        owd = owk.oxq(exportedBytes);
        var newBytes = new short[4];
        kac.akus(newBytes);
        owe = owk.oxq(newBytes);
    }

    /// <summary>
    /// Returns the owf array itself, which is assigned during Decode.
    /// </summary>
    public DecodedBlock[] GetBlocks()
    {
        return owf;
    }
}
