/*
 * Decodes a set of content blocks. It reads a header of flags, template offsets and two counts,
 * then takes the exported elements of each referred decoder whose type code is 0 as input blocks.
 * Next it decodes addedCount new blocks grouped by shared height; each one is decoded directly,
 * built by refinement or aggregation over earlier blocks, or cut from one collective bitmap per
 * height class. A run-length pass then alternately skips and copies blocks from the combined
 * input-plus-new list into elements, which Elements() returns. Populate calls ReadHeader itself,
 * but each referred decoder must already have been populated.
 */
using System;

internal class ContentDecoder : DecoderBase
{
    #region properties and fields
    /// <summary>
    /// Exported blocks, filled at the end of Populate and sized by sourceCount.
    /// </summary>
    private ContentBlock[] elements;
    /// <summary>
    /// Number of blocks this decoder exports; later decoders also sum it to size their input list.
    /// </summary>
    internal int sourceCount;
    /// <summary>
    /// Number of new blocks decoded here, read from the header right after sourceCount.
    /// </summary>
    private int addedCount;
    /// <summary>
    /// Context kept for later decoders that set contextUsed; they take it from their last type-0
    /// input.
    /// </summary>
    internal ObjectReference genericContext;
    internal ObjectReference refinementContext;

    internal int SourceCount()
    {
        return sourceCount;
    }

    internal void SetSourceCount(int value)
    {
        this.sourceCount = value;
    }

    public FlagStore flags;
    public ResourceTable tables;
    public ValueDecoder valueDecoder;
    public ImageBitmapTable bitmapTable;
    /// <summary>
    /// Four pixel offset pairs for direct decoding; ReadHeader fills one pair or all four,
    /// depending on the template.
    /// </summary>
    private short[] pixelOffsetsX;
    private short[] pixelOffsetsY;
    /// <summary>
    /// Two refinement offset pairs, read only when refinement aggregate is set and the refinement
    /// template is 0.
    /// </summary>
    private short[] refinementOffsetsX;
    private short[] refinementOffsetsY;

    #endregion
    #region constructor
    public ContentDecoder(EncoderSource source)
        : base(source)
    {
        this.flags = new FlagStore();
        this.tables = new ResourceTable();
        this.valueDecoder = new ValueDecoder();
        this.bitmapTable = new ImageBitmapTable();
        this.pixelOffsetsX = new short[4];
        this.pixelOffsetsY = new short[4];
        this.refinementOffsetsX = new short[2];
        this.refinementOffsetsY = new short[2];
    }
    #endregion

    #region methods

    public override void Populate()
    {
        int stringKey = 11;
        int inputCount;
        int decoderCount;
        int[] decoderIds;
        DecoderBase decoder;
        int decoderType;
        int codeLength;
        int index;
        ContentBlock[] blocks;
        int blockIndex;
        ContentDecoder lastInput;
        int elementIndex;
        int[][] heightTable, widthTable, sizeTable, aggregateTable;
        bool huffman;
        int heightSelection, widthSelection, sizeSelection, aggregateSelection;
        int contextUsed, template, refinementAggregate, refinementTemplate;
        int[] widths;
        int totalHeight, heightDelta, symbolWidth, collectiveWidth, firstIndex;
        TokenValue widthDelta;
        int instanceCount, referenceIndex, offsetX, offsetY;
        int bitmapSize;
        ContentBlock collective;
        ContentBlock block;
        int lastBits, bytesPerRow;
        short[] buffer;
        short[][] rows;
        int bufferIndex, row, column, pixelX, pixelY, bit, offset;
        short value;
        int exportIndex, runLength, count;
        bool exporting;
        int retained;

        // The header must be read first, because it sets the flags and both counts that every
        // later step uses.
        ReadHeader();
        inputCount = 0;
        decoderCount = hfi.jhj();
        decoderIds = hfi.jhk();
        // This first pass only counts: decoders with type code 0 are cast to ContentDecoder, and
        // their sourceCount values add up to the number of input blocks.
        for (index = 0; index < decoderCount; index++)
        {
            decoder = hfm.adnf(decoderIds[index]);
            decoderType = decoder.hfi.jhh();
            if (decoderType == 0)
            {
                inputCount += ((ContentDecoder)decoder).sourceCount;
            }
        }

        // codeLength is the smallest n with 2^n ≥ inputCount + addedCount, the bits needed to
        // index any block; for 5 blocks index doubles through 1, 2 and 4 and stops at 8, giving 3,
        // and for 0 or 1 block it stays 0.
        codeLength = 0;
        for (index = 1; index < inputCount + addedCount; index <<= 1)
        {
            codeLength++;
        }

        // Inputs fill the front of blocks in referral order and new blocks go after them at
        // inputCount + index, so one reference index covers both.
        blocks = new ContentBlock[inputCount + addedCount];
        blockIndex = 0;
        // lastInput ends as the last type-0 decoder in the list; its contexts are the ones reused
        // when contextUsed is set.
        lastInput = null;
        for (index = 0; index < decoderCount; index++)
        {
            decoder = hfm.adnf(decoderIds[index]);
            if (decoder.hfi.jhh() == 0)
            {
                lastInput = (ContentDecoder)decoder;
                for (elementIndex = 0; elementIndex < lastInput.sourceCount; elementIndex++)
                {
                    // This reads lastInput.elements directly, so each referred decoder must
                    // already have run Populate or the array is still null.
                    blocks[blockIndex++] = lastInput.elements[elementIndex];
                }
            }
        }

        heightTable = null;
        widthTable = null;
        sizeTable = null;
        aggregateTable = null;
        huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
        heightSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        widthSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        sizeSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        aggregateSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Tables are chosen only in Huffman mode, and a selection value other than the ones tested
        // leaves that table null.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = tables.xvm;
            }
            else if (heightSelection == 1)
            {
                heightTable = tables.xvn;
            }

            if (widthSelection == 0)
            {
                widthTable = tables.xvk;
            }
            else if (widthSelection == 1)
            {
                widthTable = tables.xvl;
            }

            if (sizeSelection == 0)
            {
                sizeTable = tables.xvj;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = tables.xvj;
            }
        }

        contextUsed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // In arithmetic mode the decoding state is set up before new blocks are read: from the
        // last input's context when contextUsed is set, otherwise from null.
        if (!huffman)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                hfk.tbk(template, lastInput.genericContext);
            }
            else
            {
                hfk.tbk(template, (ObjectReference)null);
            }
            hfk.tbk(codeLength);
            hfk.tbl();
        }

        refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // A refinement context is prepared only when refinement aggregate is set, which matches
        // the later use of refinementContext.
        if (refinementAggregate != 0)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                hfk.tax(refinementTemplate, lastInput.refinementContext);
            }
            else
            {
                hfk.tax(refinementTemplate, (ObjectReference)null);
            }
        }

        widths = new int[addedCount];
        totalHeight = 0;
        index = 0;
        // Each pass of the outer loop handles one height class: the height delta adds to
        // totalHeight, and every block decoded until the width loop ends shares that height.
        while (index < addedCount)
        {
            if (huffman)
            {
                heightDelta = hfj.xvy(heightTable).tbt();
            }
            else
            {
                heightDelta = hfk.tax(hfk.taw()).tbt();
            }
            totalHeight += heightDelta;
            symbolWidth = 0;
            collectiveWidth = 0;
            // firstIndex marks where this height class starts and is used when the collective
            // bitmap is cut up.
            firstIndex = index;

            while (true)
            {
                if (huffman)
                {
                    widthDelta = hfj.xvy(widthTable);
                }
                else
                {
                    widthDelta = hfk.tax(hfk.tax());
                }

                // A width value for which tbu() returns false ends the height class.
                if (!widthDelta.tbu())
                {
                    break;
                }

                // This check runs before widths or blocks is written, so a stream with more blocks
                // than addedCount cannot write past either array.
                if (index >= addedCount)
                {
                    throw new InvalidOperationException("Symbol count exceeds the declared number of new symbols.");
                }

                // Widths are delta-coded within a height class: deltas 3 then 1 give widths 3 and
                // 4.
                symbolWidth += widthDelta.tbt();
                // Huffman mode without refinement aggregate only records widths here; the blocks
                // are cut later from one collective bitmap.
                if (huffman && refinementAggregate == 0)
                {
                    widths[index] = symbolWidth;
                    collectiveWidth += symbolWidth;
                }
                else if (refinementAggregate != 1)
                {
                    block = new ContentBlock(symbolWidth, totalHeight, hfk, hfj, hfl);
                    block.acif(false, template, false, false, (ContentBlock)null, pixelOffsetsX, pixelOffsetsY, 0);
                    blocks[inputCount + index] = block;
                }
                else
                {
                    // When refinement aggregate is exactly 1, an instance count picks the case:
                    // any count other than 1 builds an aggregate block over all blocks so far, and
                    // exactly 1 refines a single referenced block.
                    if (huffman)
                    {
                        instanceCount = hfj.xvy(aggregateTable).tbt();
                    }
                    else
                    {
                        instanceCount = hfk.tax(hfk.taz()).tbt();
                    }

                    if (instanceCount != 1)
                    {
                        block = new ContentBlock(symbolWidth, totalHeight, hfk, hfj, hfl);
                        block.acif(huffman, true, instanceCount, 0, inputCount + index, (int[][])null, codeLength, blocks, 0, 0, false, 1, 0, tables.xvo, tables.xvq, tables.xvt, tables.xvx, tables.xvx, tables.xvx, tables.xvx, tables.xvj, refinementTemplate, refinementOffsetsX, refinementOffsetsY, hfm);
                        blocks[inputCount + index] = block;
                    }
                    else
                    {
                        if (huffman)
                        {
                            // A reference index read with codeLength bits is followed by the x and
                            // y offsets for the refinement.
                            referenceIndex = hfm.adne(codeLength);
                            offsetX = hfj.xvy(tables.xvx).tbt();
                            offsetY = hfj.xvy(tables.xvx).tbt();
                            hfm.adnd();
                            hfk.tbl();
                        }
                        else
                        {
                            referenceIndex = (int)hfk.tbk((long)codeLength, hfk.tbj());
                            offsetX = hfk.tax(hfk.tbe()).tbt();
                            offsetY = hfk.tax(hfk.tbf()).tbt();
                        }

                        // Only inputs and new blocks already decoded in this call may be
                        // referenced; any other index is rejected before use.
                        if (referenceIndex < 0 || referenceIndex >= inputCount + index || blocks[referenceIndex] == null)
                        {
                            throw new InvalidOperationException("Symbol reference index is out of range.");
                        }

                        block = new ContentBlock(symbolWidth, totalHeight, hfk, hfj, hfl);
                        block.acif(refinementTemplate, false, blocks[referenceIndex], offsetX, offsetY, refinementOffsetsX, refinementOffsetsY);
                        blocks[inputCount + index] = block;
                    }
                }
                index++;
            }

            // Huffman mode without refinement aggregate then decodes one collective bitmap for the
            // class: a nonzero size is passed to acif, and a size of zero means the bitmap follows
            // as packed raw bytes.
            if (huffman && refinementAggregate == 0)
            {
                bitmapSize = hfj.xvy(sizeTable).tbt();
                hfm.adnd();
                collective = new ContentBlock(collectiveWidth, totalHeight, hfk, hfj, hfl);
                if (bitmapSize != 0)
                {
                    collective.acif(true, 0, false, false, (ContentBlock)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    lastBits = collectiveWidth % 8;
                    // Rows are padded to whole bytes; a width of 10 gives bytesPerRow 2, and the
                    // buffer holds 2 values per row.
                    bytesPerRow = (int)Math.Ceiling(collectiveWidth / 8d);
                    buffer = new short[totalHeight * (collectiveWidth + 7 >> 3)];
                    hfm.adnb(buffer);
                    rows = bitmapTable.lnz(totalHeight, bytesPerRow);
                    bufferIndex = 0;
                    // Raw bytes are copied row by row into the table from bitmapTable.lnz, so each
                    // row can be unpacked on its own.
                    for (row = 0; row < totalHeight; row++)
                    {
                        for (column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = buffer[bufferIndex];
                            bufferIndex++;
                        }
                    }

                    pixelY = 0;
                    pixelX = 0;
                    // Bits are unpacked from the most significant down: full bytes give 8 pixels,
                    // the row's last byte stops at bit lastBits, and then pixelX resets for the
                    // next row.
                    for (row = 0; row < totalHeight; row++)
                    {
                        for (column = 0; column < bytesPerRow; column++)
                        {
                            value = rows[row][column];
                            if (column != bytesPerRow - 1)
                            {
                                for (bit = 7; bit >= 0; bit--)
                                {
                                    collective.acif(pixelX, pixelY, (value & (1 << bit)) >> bit);
                                    pixelX++;
                                }
                            }
                            else
                            {
                                for (bit = 7; bit >= lastBits; bit--)
                                {
                                    collective.acif(pixelX, pixelY, (value & (1 << bit)) >> bit);
                                    pixelX++;
                                }
                                pixelY++;
                                pixelX = 0;
                            }
                        }
                    }
                }

                // Each new block of the class is cut from the collective bitmap at a running x
                // offset; widths 3 and 4 give regions starting at 0 and 3.
                offset = 0;
                for (; firstIndex < index; firstIndex++)
                {
                    blocks[inputCount + firstIndex] = collective.acif(offset, 0, widths[firstIndex], totalHeight);
                    offset += widths[firstIndex];
                }
            }
        }

        // In the export pass, run lengths alternate between skipping and copying, starting with a
        // skip; with 5 blocks and runs of 2 and 3, blocks 0–1 are skipped and blocks 2–4 are
        // exported.
        elements = new ContentBlock[sourceCount];
        exportIndex = 0;
        index = 0;
        exporting = false;
        while (index < inputCount + addedCount)
        {
            if (huffman)
            {
                runLength = hfj.xvy(tables.xvj).tbt();
            }
            else
            {
                runLength = hfk.tax(hfk.tay()).tbt();
            }

            // Negative runs and runs that go past the end of the combined block list are both
            // rejected.
            if (runLength < 0 || runLength > inputCount + addedCount - index)
            {
                throw new InvalidOperationException("Export run length is out of range.");
            }

            if (exporting)
            {
                // Copying is bounded by elements.Length, which is this decoder's sourceCount from
                // the header.
                if (runLength > elements.Length - exportIndex)
                {
                    throw new InvalidOperationException("Exported symbol count exceeds the declared number of symbols.");
                }
                for (count = 0; count < runLength; count++)
                {
                    elements[exportIndex++] = blocks[index++];
                }
            }
            else
            {
                index += runLength;
            }
            exporting = !exporting;
        }

        retained = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Contexts are replaced by their tbq() result only in arithmetic mode with the retained
        // flag equal to 1, and the refinement context only when refinement aggregate was 1.
        if (!huffman && retained == 1)
        {
            genericContext = genericContext.tbq();
            if (refinementAggregate == 1)
            {
                refinementContext = refinementContext.tbq();
            }
        }
        hfm.adnd();
    }

    /// <summary>
    /// Reads the header fields in stream order: a two-value flag buffer, the optional pixel and
    /// refinement offsets, then two four-value buffers for sourceCount and addedCount. Each read
    /// takes the next values, so reordering them would shift every later field.
    /// </summary>
    private void ReadHeader()
    {
        int stringKey = 6;
        short[] flagBuffer;
        int huffman;
        int template;
        int refinementAggregate;
        int refinementTemplate;
        short[] countBuffer;
        short[] addedBuffer;

        flagBuffer = new short[2];
        hfm.adnb(flagBuffer);
        flags.setFlags(valueDecoder.lpv(flagBuffer));
        huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Pixel offsets are present only in arithmetic mode: a nonzero template has one pair and
        // template 0 has four.
        if (huffman == 0)
        {
            if (template != 0)
            {
                pixelOffsetsX[0] = hfp();
                pixelOffsetsY[0] = hfp();
            }
            else
            {
                pixelOffsetsX[0] = hfp();
                pixelOffsetsY[0] = hfp();
                pixelOffsetsX[1] = hfp();
                pixelOffsetsY[1] = hfp();
                pixelOffsetsX[2] = hfp();
                pixelOffsetsY[2] = hfp();
                pixelOffsetsX[3] = hfp();
                pixelOffsetsY[3] = hfp();
            }
        }

        refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Refinement offsets are read only when refinement aggregate is set and its template is 0.
        if (refinementAggregate != 0 && refinementTemplate == 0)
        {
            refinementOffsetsX[0] = hfp();
            refinementOffsetsY[0] = hfp();
            refinementOffsetsX[1] = hfp();
            refinementOffsetsY[1] = hfp();
        }

        countBuffer = new short[4];
        hfm.adnb(countBuffer);
        sourceCount = valueDecoder.lpu(countBuffer);
        addedBuffer = new short[4];
        hfm.adnb(addedBuffer);
        addedCount = valueDecoder.lpu(addedBuffer);
        // Negative counts are rejected here because Populate uses them to size arrays.
        if (sourceCount < 0 || addedCount < 0)
        {
            throw new InvalidOperationException("Symbol counts must not be negative.");
        }
    }

    /// <summary>
    /// Returns null until Populate has run.
    /// </summary>
    public ContentBlock[] Elements()
    {
        return elements;
    }
    #endregion
}
