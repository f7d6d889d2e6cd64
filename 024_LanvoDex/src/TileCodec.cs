/*
 * Decodes a segment that holds a set of bitmap blocks and chooses which of them to export.
 * ReadHeader reads the flag word, the per-template value pairs and two counts: qpy is the number
 * of exported blocks and qpz the number of new blocks. Decode gathers the exported blocks of
 * referred type-0 segments as its inputs. It then decodes qpz new blocks in height classes, either
 * through tables (when the huffman flag is set) or through context state in lgv. Finally it reads
 * alternating run lengths to copy a chosen subset into qqa. A referred segment must already be
 * decoded, because its qpy and qqa are read here.
 */
using System;
using System.Collections.Generic;

internal class TileCodec : BaseCodec
{

    /// <summary>
    /// Referring segments add this count across their type-0 references to size their input, so it
    /// must be set before they decode.
    /// </summary>
    internal int GetBlockCount() { return qpy; }

    internal void SetBlockCount(int count) { qpy = count; }

    /// <summary>
    /// The value-pair arrays hold four pairs for the general template and two for refinement, and
    /// ReadHeader fills them.
    /// </summary>
    public TileCodec(ByteBuffer2 buffer)
        : base(buffer)
    {
        qqb = new FlagStore();
        qqe = new ContextTables();
        qqf = new BitSource();
        qqg = new ByteEncoder();
        qqh = new short[4];
        qqi = new short[4];
        qqj = new short[2];
        qqk = new short[2];
    }

    public override void Decode()
    {
        // Must run first: qpy, qpz, qqb and the value pairs used below all come from the header.
        ReadHeader();
        System.Collections.IList aggregated = new System.Collections.ArrayList();
        int inputCount = 0;
        // First pass counts input blocks: each referred type-0 segment adds its exported count,
        // and the checked addition throws on overflow rather than wrapping.
        int referredCount = lgt.nvm();
        int[] referred = lgt.nvq();
        for (int e = 0; e < referredCount; e++)
        {
            BaseCodec segment = lgx.aptr(referred[e]);
            int segmentType = segment.lgt.nvk();
            if (segmentType == 0)
            {
                inputCount = checked(inputCount + ((TileCodec)segment).qpy);
            }
            else if (segmentType == 53)
            {
                aggregated.Add(segment);
            }
        }

        // Rejects negative counts, totals above int.MaxValue (tested in long so the test itself
        // cannot overflow) and exports beyond the blocks available; e.g. 3 inputs, qpz 2 and qpy 6
        // throws.
        if (qpz < 0 || qpy < 0 || (long)inputCount + qpz > int.MaxValue || qpy > inputCount + qpz)
        {
            throw new System.IO.InvalidDataException("Invalid symbol count.");
        }

        // codeLength is the smallest bit count whose range covers all blocks: a total of 5 steps
        // range through 1, 2, 4 and 8, giving 3, while a total of 0 or 1 gives 0.
        int codeLength = 0;
        int range = 1;
        while (range < inputCount + qpz)
        {
            codeLength++;
            range <<= 1;
        }

        // Inputs fill indices 0 to inputCount-1, and new block number symbol goes to inputCount +
        // symbol, so new blocks can refer to every earlier block.
        BlockDescriptor[] blocks = new BlockDescriptor[inputCount + qpz];
        int blockIndex = 0;
        TileCodec lastInput = null;
        // Second pass copies each type-0 segment's exported blocks in reference order, and
        // lastInput ends as the last such segment, whose stored context state may be reused below.
        for (int i = 0; i < referredCount; i++)
        {
            BaseCodec segment = lgx.aptr(referred[i]);
            if (segment.lgt.nvk() != 0)
            {
                continue;
            }
            lastInput = (TileCodec)segment;
            for (int p = 0; p < lastInput.qpy; p++)
            {
                blocks[blockIndex++] = lastInput.qqa[p];
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // The selections choose which qqe table each later table read uses; a selection value not
        // matched here leaves that table null.
        bool huffman = (qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) != 0);
        int heightSelection = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int widthSelection = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int sizeSelection = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int aggregateSelection = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = qqe.aiia;
            }
            else if (heightSelection == 1)
            {
                heightTable = qqe.aiib;
            }

            if (widthSelection == 0)
            {
                widthTable = qqe.aihy;
            }
            else if (widthSelection == 1)
            {
                widthTable = qqe.aihz;
            }

            if (sizeSelection == 0)
            {
                sizeTable = qqe.aihx;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = qqe.aihx;
            }
        }

        // Without the huffman flag, the context state is set up with the template and, if
        // contextUsed is set and an input segment exists, with that segment's retained qqc;
        // otherwise it starts from null.
        int contextUsed = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int template = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (!huffman)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                lgv.acgr(template, lastInput.qqc);
            }
            else
            {
                lgv.acgr(template, (Marker2)null);
            }
            lgv.achc(codeLength);
            lgv.achd();
        }

        // Refinement state is set up the same way, reusing lastInput.qqd when allowed.
        int refinement = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int refinementTemplate = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (refinement != 0)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                lgv.achc(refinementTemplate, lastInput.qqd);
            }
            else
            {
                lgv.achc(refinementTemplate, (Marker2)null);
            }
        }

        // widths is filled only for huffman without refinement, where it is later used to slice
        // the shared bitmap of each class.
        int[] widths = new int[qpz];
        int height = 0;
        int symbol = 0;
        // Each outer pass is one height class: the height delta is added to the running height, so
        // deltas 4 then 2 give classes of height 4 and 6.
        while (symbol < qpz)
        {
            int heightDelta;
            if (huffman)
            {
                heightDelta = lgu.aiim(heightTable).achl();
            }
            else
            {
                heightDelta = lgv.acgr(lgv.acgo()).achl();
            }
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstInClass = symbol;

            // Width deltas are read until the cursor's achm() returns false, which ends the class;
            // width restarts at 0 for each class.
            while (true)
            {
                ByteCursor cursor;
                if (huffman)
                {
                    cursor = lgu.aiim(widthTable);
                }
                else
                {
                    cursor = lgv.acgr(lgv.acgp());
                }
                if (!cursor.achm())
                {
                    break;
                }
                // Stops a class from producing more than qpz new blocks in total.
                if (symbol >= qpz)
                {
                    throw new System.IO.InvalidDataException("Invalid symbol count.");
                }
                // Width accumulates within a class: deltas 5 then 2 give widths 5 and 7.
                width += cursor.achl();

                // Three cases: huffman without refinement defers the bitmap to one shared bitmap
                // per class; refinement other than 1 decodes each bitmap directly with the
                // template pairs; refinement 1 reads an instance count first.
                if (huffman && refinement == 0)
                {
                    widths[symbol] = width;
                    totalWidth += width;
                }
                else if (refinement != 1)
                {
                    BlockDescriptor direct = new BlockDescriptor(width, height, lgv, lgu, lgw);
                    direct.aoak(false, template, false, false, (BlockDescriptor)null, qqh, qqi, 0);
                    blocks[inputCount + symbol] = direct;
                }
                else
                {
                    int instances;
                    if (huffman)
                    {
                        instances = lgu.aiim(aggregateTable).achl();
                    }
                    else
                    {
                        instances = lgv.acgr(lgv.acgr()).achl();
                    }

                    // A count other than 1 builds the block from an aggregate of earlier blocks
                    // (it is passed the array and the count inputCount + symbol); exactly 1
                    // refines one referenced block by an offset.
                    if (instances != 1)
                    {
                        BlockDescriptor aggregate = new BlockDescriptor(width, height, lgv, lgu, lgw);
                        aggregate.aoak(huffman, true, instances, 0, inputCount + symbol, (int[][])null, codeLength, blocks, 0, 0, false, 1, 0, qqe.aiic, qqe.aiie, qqe.aiih, qqe.aiil, qqe.aiil, qqe.aiil, qqe.aiil, qqe.aihx, refinementTemplate, qqj, qqk, lgx);
                        blocks[inputCount + symbol] = aggregate;
                    }
                    else
                    {
                        int referenceIndex;
                        int offsetX;
                        int offsetY;
                        if (huffman)
                        {
                            referenceIndex = lgx.aptt(codeLength);
                            offsetX = lgu.aiim(qqe.aiil).achl();
                            offsetY = lgu.aiim(qqe.aiil).achl();
                            lgx.aptq();
                            lgv.achd();
                        }
                        else
                        {
                            referenceIndex = (int)lgv.achc((long)codeLength, lgv.achb());
                            offsetX = lgv.acgr(lgv.acgw()).achl();
                            offsetY = lgv.acgr(lgv.acgx()).achl();
                        }
                        // The reference must name a block already filled: with 3 inputs and symbol
                        // 1, indices 0 to 3 are valid.
                        if (referenceIndex < 0 || referenceIndex >= inputCount + symbol)
                        {
                            throw new System.IO.InvalidDataException("Invalid symbol reference.");
                        }
                        BlockDescriptor reference = blocks[referenceIndex];
                        BlockDescriptor refined = new BlockDescriptor(width, height, lgv, lgu, lgw);
                        refined.aoak(refinementTemplate, false, reference, offsetX, offsetY, qqj, qqk);
                        blocks[inputCount + symbol] = refined;
                    }
                }
                symbol++;
            }

            // Only huffman without refinement reaches the per-class shared bitmap step; the other
            // paths already stored their blocks.
            if (!huffman || refinement != 0)
            {
                continue;
            }

            // A nonzero size means the shared bitmap is decoded by aoak with that size; zero means
            // the rows follow as raw bytes.
            int bitmapSize = lgu.aiim(sizeTable).achl();
            lgx.aptq();
            BlockDescriptor collective = new BlockDescriptor(totalWidth, height, lgv, lgu, lgw);
            if (bitmapSize != 0)
            {
                collective.aoak(true, 0, false, false, (BlockDescriptor)null, (short[])null, (short[])null, bitmapSize);
            }
            else
            {
                // Raw rows are padded to whole bytes: width 13 and height 2 give 2 bytes per row
                // and 4 bytes in all.
                int remainder = totalWidth % 8;
                int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
                int byteCount = height * (totalWidth + 7 >> 3);
                short[] data = new short[byteCount];
                lgx.apto(data);
                // Copies the flat bytes into rows in row-major order.
                short[][] rows = qqg.qpw(height, rowBytes);
                int position = 0;
                for (int row = 0; row < height; row++)
                {
                    for (int column = 0; column < rowBytes; column++)
                    {
                        rows[row][column] = data[position];
                        position++;
                    }
                }

                // Pixels are set most significant bit first; the last byte of each row stops at
                // bit remainder, then moves to the start of the next row.
                int pixelY = 0;
                int pixelX = 0;
                for (int row = 0; row < height; row++)
                {
                    for (int column = 0; column < rowBytes; column++)
                    {
                        short value = rows[row][column];
                        if (column != rowBytes - 1)
                        {
                            for (int bit = 7; bit >= 0; bit--)
                            {
                                short mask = (short)(1 << bit);
                                int pixel = (value & mask) >> bit;
                                collective.aoak(pixelX, pixelY, pixel);
                                pixelX++;
                            }
                        }
                        else
                        {
                            for (int bit = 7; bit >= remainder; bit--)
                            {
                                short mask = (short)(1 << bit);
                                int pixel = (value & mask) >> bit;
                                collective.aoak(pixelX, pixelY, pixel);
                                pixelX++;
                            }
                            pixelY++;
                            pixelX = 0;
                        }
                    }
                }
            }

            // Slices the shared bitmap left to right by each block's width: widths 5 and 7 take
            // columns 0 to 4 and 5 to 11.
            int sliceOffset = 0;
            for (int k = firstInClass; k < symbol; k++)
            {
                blocks[inputCount + k] = collective.aoak(sliceOffset, 0, widths[k], height);
                sliceOffset += widths[k];
            }
        }

        // Export runs alternate, starting with a skip: with 5 blocks, runs 2 and 3 skip blocks 0
        // and 1 and export blocks 2 to 4.
        qqa = new BlockDescriptor[qpy];
        int exported = 0;
        int index = 0;
        bool exporting = false;
        while (index < inputCount + qpz)
        {
            int run;
            if (huffman)
            {
                run = lgu.aiim(qqe.aihx).achl();
            }
            else
            {
                run = lgv.acgr(lgv.acgq()).achl();
            }

            // A run may not pass the end of the blocks, and an export run may not overflow the qpy
            // slots in qqa.
            if (run < 0 || run > inputCount + qpz - index || (exporting && run > qpy - exported))
            {
                throw new System.IO.InvalidDataException("Invalid export run length.");
            }

            if (exporting)
            {
                for (int k = 0; k < run; k++)
                {
                    qqa[exported++] = blocks[index++];
                }
            }
            else
            {
                index += run;
            }
            exporting = !exporting;
        }

        // With retain set and no huffman flag, qqc (and qqd under refinement) is replaced by its
        // achi() result, which a later segment referring to this one reads as lastInput.qqc or
        // qqd.
        int retain = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (!huffman && retain == 1)
        {
            qqc = qqc.achi();
            if (refinement == 1)
            {
                qqd = qqd.achi();
            }
        }
        lgx.aptq();
    }

    /// <summary>
    /// Reads the header in stream order: a two-byte flag word into qqb, the value pairs, then two
    /// four-byte counts. The number of pairs depends on the flags: one pair for a nonzero template,
    /// four for template 0, and two more for refinement template 0.
    /// </summary>
    private void ReadHeader()
    {
        short[] flagBytes = new short[2];
        lgx.apto(flagBytes);
        int flags = qqf.qrl(flagBytes);
        qqb.setFlags(flags);
        int huffman = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int template = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (huffman == 0)
        {
            if (template != 0)
            {
                qqh[0] = lha();
                qqi[0] = lha();
            }
            else
            {
                qqh[0] = lha();
                qqi[0] = lha();
                qqh[1] = lha();
                qqi[1] = lha();
                qqh[2] = lha();
                qqi[2] = lha();
                qqh[3] = lha();
                qqi[3] = lha();
            }
        }

        int refinement = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int refinementTemplate = qqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (refinement != 0 && refinementTemplate == 0)
        {
            qqj[0] = lha();
            qqk[0] = lha();
            qqj[1] = lha();
            qqk[1] = lha();
        }

        short[] exportedBytes = new short[4];
        lgx.apto(exportedBytes);
        int exportedCount = qqf.qrk(exportedBytes);
        qpy = exportedCount;
        short[] newBytes = new short[4];
        lgx.apto(newBytes);
        int newCount = qqf.qrk(newBytes);
        qpz = newCount;
    }

    /// <summary>
    /// Returns the exported blocks, which stay null until Decode has run.
    /// </summary>
    public BlockDescriptor[] GetBlocks()
    {
        return qqa;
    }
}
