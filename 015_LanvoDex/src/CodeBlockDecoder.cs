/*
 * Decodes one segment that builds a numbered list of blocks, each an ArithmeticContext of a given
 * width and height. ReadHeader reads the flag word, the adaptive and refinement positions, and the
 * exported and new counts. Decode then gathers blocks exported by referred type-0 segments,
 * decodes the new blocks grouped by shared height, and chooses which blocks to export through
 * alternating run lengths. Later decoders read exportedBlocks and blockCount directly when they
 * refer to this segment, and the last referred dictionary also lends its carried states. GetBlocks
 * returns null until Decode has run.
 */
using System;

internal class CodeBlockDecoder : ReaderBase
{
    /// <summary>
    /// Number of blocks this segment exports; later decoders add it into their input count and copy
    /// that many entries from exportedBlocks.
    /// </summary>
    private int blockCount;
    /// <summary>
    /// Number of blocks this segment decodes itself, taken from the last four header bytes.
    /// </summary>
    private int newBlockCount;
    /// <summary>
    /// Exported subset, filled by the run-length pass at the end of Decode.
    /// </summary>
    private ArithmeticContext[] exportedBlocks;
    private FlagReader flags;
    /// <summary>
    /// Carried state that a later decoder reuses when its context flag is nonzero and this is its
    /// last referred dictionary; refinementState is used the same way.
    /// </summary>
    private ArithmeticState genericState;
    private ArithmeticState refinementState;
    private ByteBuffer tableBuffer;
    private CodeTableBuilder codeTableBuilder;
    private GridBuilder gridBuilder;
    /// <summary>
    /// Four adaptive positions, read only in arithmetic mode; template 0 fills all four, and any
    /// other template fills only the first.
    /// </summary>
    private short[] adaptiveX;
    private short[] adaptiveY;
    /// <summary>
    /// Two refinement positions, read only when refinement is on and the refinement template is 0.
    /// </summary>
    private short[] refinementX;
    private short[] refinementY;

    internal int BlockCount
    {
        get { return blockCount; }
        set { blockCount = value; }
    }

    public CodeBlockDecoder(DecodeContext context) : base(context)
    {
        flags = new FlagReader();
        tableBuffer = new ByteBuffer();
        codeTableBuilder = new CodeTableBuilder();
        gridBuilder = new GridBuilder();
        adaptiveX = new short[4];
        adaptiveY = new short[4];
        refinementX = new short[2];
        refinementY = new short[2];
    }

    public override void Decode()
    {
        int stringKey = 6;
        // ReadHeader must come first, because it loads the flag word that every GetFlagValue call
        // below depends on and sets both counts.
        ReadHeader();

        int inputCount = 0;
        int referredCount = CurrentNode.mkm();
        int[] referred = CurrentNode.mkn();
        // Sums the exported counts of referred segments whose mkk() is 0. Such segments must be
        // CodeBlockDecoder instances, or the cast throws InvalidCastException.
        for (int index = 0; index < referredCount; index++)
        {
            ReaderBase segment = Context.aktp(referred[index]);
            int type = segment.CurrentNode.mkk();
            if (type == 0)
            {
                inputCount += ((CodeBlockDecoder)segment).blockCount;
            }
        }

        // Rejects negative counts, a total that does not fit in an int, and exporting more blocks
        // than exist; for example, 3 input blocks plus 2 new ones allow at most 5 exported.
        if (newBlockCount < 0 || blockCount < 0 || (long)inputCount + newBlockCount > int.MaxValue || blockCount > inputCount + newBlockCount)
        {
            throw new FormatException();
        }

        // codeLength is the bit count needed to index every block, the smallest n with 2^n >=
        // total. For 5 blocks, limit goes 1, 2, 4, 8 and codeLength ends at 3; a total of 0 or 1
        // gives 0. Using a long for limit keeps the shift from overflowing.
        int codeLength = 0;
        long limit = 1;
        while (limit < inputCount + newBlockCount)
        {
            codeLength++;
            limit <<= 1;
        }

        // Input blocks fill the first inputCount slots in referred order, and new block i goes to
        // inputCount + i, so a refinement can point at any earlier slot.
        ArithmeticContext[] blocks = new ArithmeticContext[inputCount + newBlockCount];
        int blockIndex = 0;
        // Ends as the last referred type-0 segment; its states seed the contexts below.
        CodeBlockDecoder lastDictionary = null;
        for (int index = 0; index < referredCount; index++)
        {
            ReaderBase segment = Context.aktp(referred[index]);
            if (segment.CurrentNode.mkk() == 0)
            {
                lastDictionary = (CodeBlockDecoder)segment;
                for (int p = 0; p < lastDictionary.blockCount; p++)
                {
                    blocks[blockIndex++] = lastDictionary.exportedBlocks[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = !(flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) == 0);
        int heightSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int widthSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int sizeSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int aggregateSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        // Selections 0 and 1 choose fixed tables from tableBuffer, and any other value leaves the
        // table null. The size and aggregate tables have only selection 0.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = tableBuffer.aeho;
            }
            else if (heightSelection == 1)
            {
                heightTable = tableBuffer.aehp;
            }
            else
            {
                heightTable = null;
            }

            if (widthSelection == 0)
            {
                widthTable = tableBuffer.aehm;
            }
            else if (widthSelection == 1)
            {
                widthTable = tableBuffer.aehn;
            }
            else
            {
                widthTable = null;
            }

            sizeTable = sizeSelection == 0 ? tableBuffer.aehl : null;
            aggregateTable = aggregateSelection == 0 ? tableBuffer.aehl : null;
        }

        int contextUsed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Arithmetic mode sets up Tokens before any value is decoded below: first with the
        // template, plus the last dictionary's genericState when contextUsed is nonzero and a
        // dictionary was referred, then with codeLength.
        if (!huffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                Tokens.yxg(template, lastDictionary.genericState);
            }
            else
            {
                Tokens.yxg(template, (ArithmeticState)null);
            }
            Tokens.yxg(codeLength);
            Tokens.yxh();
        }

        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Refinement setup happens in either mode and reuses the last dictionary's refinementState
        // under the same condition.
        if (refinementAggregate != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                Tokens.ywt(refinementTemplate, lastDictionary.refinementState);
            }
            else
            {
                Tokens.ywt(refinementTemplate, (ArithmeticState)null);
            }
        }

        // widths is filled only in Huffman mode without refinement, where it is used to slice the
        // shared block of each height class.
        int[] widths = new int[newBlockCount];
        int totalHeight = 0;
        int current = 0;
        // Each outer pass is one height class. The height delta is added to the running
        // totalHeight, then widths are read until widthResult.yxq() returns false. Width restarts
        // at 0 for each class and accumulates deltas, so deltas 3 then 2 give widths 3 and 5, both
        // at the class height.
        while (current < newBlockCount)
        {
            int heightDelta;
            if (huffman)
            {
                heightDelta = Buffer.aeia(heightTable).yxp();
            }
            else
            {
                heightDelta = Tokens.ywt(Tokens.yws()).yxp();
            }
            totalHeight += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int classStart = current;

            while (true)
            {
                BitCounter widthResult;
                if (huffman)
                {
                    widthResult = Buffer.aeia(widthTable);
                }
                else
                {
                    widthResult = Tokens.ywt(Tokens.ywt());
                }
                if (!widthResult.yxq())
                {
                    break;
                }
                // Stops more widths than newBlockCount announced, which would otherwise write past
                // the new slots.
                if (current >= newBlockCount)
                {
                    throw new FormatException();
                }

                int widthDelta = widthResult.yxp();
                width += widthDelta;

                // There are three cases. Huffman mode without refinement only records the width. A
                // refinementAggregate value other than 1 decodes each block alone with the
                // adaptive positions. A value of 1 decodes either an aggregate or a refinement.
                if (huffman && refinementAggregate == 0)
                {
                    widths[current] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate != 1)
                {
                    ArithmeticContext generic = new ArithmeticContext(width, totalHeight, Tokens, Buffer, Fonts);
                    generic.ajhh(false, template, false, false, (ArithmeticContext)null, adaptiveX, adaptiveY, 0);
                    blocks[inputCount + current] = generic;
                }
                else
                {
                    int instanceCount;
                    if (huffman)
                    {
                        instanceCount = Buffer.aeia(aggregateTable).yxp();
                    }
                    else
                    {
                        instanceCount = Tokens.ywt(Tokens.ywv()).yxp();
                    }

                    // A count other than 1 builds the block from instanceCount placements of
                    // blocks already in blocks. A count of exactly 1 refines a single earlier
                    // block shifted by deltaX and deltaY.
                    if (instanceCount != 1)
                    {
                        ArithmeticContext aggregate = new ArithmeticContext(width, totalHeight, Tokens, Buffer, Fonts);
                        aggregate.ajhh(huffman, true, instanceCount, 0, inputCount + current, (int[][])null, codeLength, blocks, 0, 0, false, 1, 0, tableBuffer.aehq, tableBuffer.aehs, tableBuffer.aehv, tableBuffer.aehz, tableBuffer.aehz, tableBuffer.aehz, tableBuffer.aehz, tableBuffer.aehl, refinementTemplate, refinementX, refinementY, Context);
                        blocks[inputCount + current] = aggregate;
                    }
                    else
                    {
                        int referenceIndex;
                        int deltaX;
                        int deltaY;
                        if (huffman)
                        {
                            // The Huffman path reads the reference index as codeLength bits and
                            // takes both offsets from the aehz table.
                            referenceIndex = Context.akto(codeLength);
                            deltaX = Buffer.aeia(tableBuffer.aehz).yxp();
                            deltaY = Buffer.aeia(tableBuffer.aehz).yxp();
                            Context.aktn();
                            Tokens.yxh();
                        }
                        else
                        {
                            referenceIndex = (int)Tokens.yxg((long)codeLength, Tokens.yxf());
                            deltaX = Tokens.ywt(Tokens.yxa()).yxp();
                            deltaY = Tokens.ywt(Tokens.yxb()).yxp();
                        }
                        // The reference must be an input block or a new block already decoded, so
                        // it must be below inputCount + current.
                        if (referenceIndex < 0 || referenceIndex >= inputCount + current)
                        {
                            throw new FormatException();
                        }
                        ArithmeticContext reference = blocks[referenceIndex];
                        ArithmeticContext refined = new ArithmeticContext(width, totalHeight, Tokens, Buffer, Fonts);
                        refined.ajhh(refinementTemplate, false, reference, deltaX, deltaY, refinementX, refinementY);
                        blocks[inputCount + current] = refined;
                    }
                }
                current++;
            }

            // In Huffman mode without refinement, the blocks of a class are cut from one
            // collective block totalWidth wide. A nonzero collectiveSize uses the ajhh path with
            // that size, and zero reads raw packed bytes.
            if (huffman && refinementAggregate == 0)
            {
                int collectiveSize = Buffer.aeia(sizeTable).yxp();
                Context.aktn();
                ArithmeticContext collective = new ArithmeticContext(totalWidth, totalHeight, Tokens, Buffer, Fonts);
                if (collectiveSize != 0)
                {
                    collective.ajhh(true, 0, false, false, (ArithmeticContext)null, (short[])null, (short[])null, collectiveSize);
                }
                else
                {
                    // Rows are packed most significant bit first and padded to whole bytes, and
                    // lastBit is the number of padding bits in each row's last byte. For
                    // totalWidth 13: remainder is 5, lastBit is 3 and rowBytes is 2, so the last
                    // byte yields bits 7 down to 3, which is five pixels, and 8 + 5 = 13.
                    int remainder = totalWidth % 8;
                    int lastBit = remainder == 0 ? 0 : 8 - remainder;
                    int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
                    // size equals totalHeight * rowBytes, the number of raw bytes read.
                    int size = totalHeight * (totalWidth + 7 >> 3);
                    short[] data = new short[size];
                    Context.aktl(data);
                    short[][] rows = gridBuilder.ovo(totalHeight, rowBytes);
                    int dataIndex = 0;
                    for (int row = 0; row < totalHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            rows[row][column] = data[dataIndex];
                            dataIndex++;
                        }
                    }

                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < totalHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            short value = rows[row][column];
                            if (column == rowBytes - 1)
                            {
                                for (int bit = 7; bit >= lastBit; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajhh(x, y, pixel);
                                    x++;
                                }
                                // The last byte ends the row, so y advances and x returns to 0.
                                y++;
                                x = 0;
                            }
                            else
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajhh(x, y, pixel);
                                    x++;
                                }
                            }
                        }
                    }
                }

                // Cuts the collective block into side-by-side slices in width order; widths 3 and
                // 5 give slices starting at x 0 and x 3, each totalHeight tall.
                int offset = 0;
                for (int k = classStart; k < current; k++)
                {
                    blocks[inputCount + k] = collective.ajhh(offset, 0, widths[k], totalHeight);
                    offset += widths[k];
                }
            }
        }

        // Export choices come as alternating run lengths over all input and new blocks, starting
        // with a run that is skipped. With 5 blocks and runs 3 then 2, the first three are skipped
        // and the last two are exported.
        exportedBlocks = new ArithmeticContext[blockCount];
        int exportIndex = 0;
        current = 0;
        bool export = false;
        while (current < inputCount + newBlockCount)
        {
            int runLength;
            if (huffman)
            {
                runLength = Buffer.aeia(tableBuffer.aehl).yxp();
            }
            else
            {
                runLength = Tokens.ywt(Tokens.ywu()).yxp();
            }

            // A run may not be negative or pass the end of blocks, and while exporting it may not
            // exceed the space left in exportedBlocks.
            if (runLength < 0 || runLength > inputCount + newBlockCount - current || (export && runLength > blockCount - exportIndex))
            {
                throw new FormatException();
            }

            if (export)
            {
                for (int k = 0; k < runLength; k++)
                {
                    exportedBlocks[exportIndex++] = blocks[current++];
                }
            }
            else
            {
                current += runLength;
            }
            export = !export;
        }

        // Only in arithmetic mode with a retained value of 1 are the carried states replaced by
        // their yxm() results, which later decoders may reuse.
        int retained = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        if (!huffman && retained == 1)
        {
            genericState = genericState.yxm();
            if (refinementAggregate == 1)
            {
                refinementState = refinementState.yxm();
            }
        }

        Context.aktn();
    }

    /// <summary>
    /// Reads fields in stream order, so the reads must not be reordered: two flag bytes, then
    /// adaptive positions only in arithmetic mode, then refinement positions when needed, then two
    /// four-byte counts.
    /// </summary>
    private void ReadHeader()
    {
        int stringKey = 19;
        short[] flagBytes = new short[2];
        Context.aktl(flagBytes);

        // oxe combines the two bytes into the flag word that flags then serves to GetFlagValue,
        // both here and in Decode.
        int flagValue = codeTableBuilder.oxe(flagBytes);
        flags.setFlags(flagValue);

        int huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        if (huffman == 0)
        {
            // A nonzero template reads one adaptive pair and leaves the other entries at their
            // current values.
            if (template != 0)
            {
                adaptiveX[0] = ReadCompressedShort();
                adaptiveY[0] = ReadCompressedShort();
            }
            else
            {
                adaptiveX[0] = ReadCompressedShort();
                adaptiveY[0] = ReadCompressedShort();
                adaptiveX[1] = ReadCompressedShort();
                adaptiveY[1] = ReadCompressedShort();
                adaptiveX[2] = ReadCompressedShort();
                adaptiveY[2] = ReadCompressedShort();
                adaptiveX[3] = ReadCompressedShort();
                adaptiveY[3] = ReadCompressedShort();
            }
        }

        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        if (refinementAggregate != 0 && refinementTemplate == 0)
        {
            refinementX[0] = ReadCompressedShort();
            refinementY[0] = ReadCompressedShort();
            refinementX[1] = ReadCompressedShort();
            refinementY[1] = ReadCompressedShort();
        }

        short[] exportedBytes = new short[4];
        Context.aktl(exportedBytes);
        // The first four bytes give the exported count and the next four give the new count.
        blockCount = codeTableBuilder.oxd(exportedBytes);

        short[] newBytes = new short[4];
        Context.aktl(newBytes);
        newBlockCount = codeTableBuilder.oxd(newBytes);
    }

    /// <summary>
    /// Returns null before Decode; afterwards it returns the blocks chosen by the export runs.
    /// </summary>
    public ArithmeticContext[] GetBlocks()
    {
        return exportedBlocks;
    }
}
