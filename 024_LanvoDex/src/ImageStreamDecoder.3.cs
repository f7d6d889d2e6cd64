/*
 * Decodes a segment whose result is a list of bitmap blocks. ReadHeader reads the flag field, the
 * adaptive-template offsets and two counts. BuildSegments then gathers the segments arrays of
 * every referred segment of type 0 and decodes newPlaneCount further blocks, grouped by height. It
 * keeps a subset chosen by alternating run lengths as this segment's own segments. A flag picks
 * the Huffman decoder or the arithmetic decoder, and each new block is generic, a refinement of
 * one earlier block, or built from several earlier blocks.
 */
using System;

internal partial class ImageStreamDecoder : DecoderBase
{
    internal int GetPlaneCount()
    {
        return planeCount;
    }

    /// <summary>
    /// Segments that refer to this one read planeCount to size their inputs and copy that many
    /// entries from segments, so a value above segments' length makes their BuildSegments throw.
    /// </summary>
    internal void SetPlaneCount(int value)
    {
        planeCount = value;
    }

    /// <summary>
    /// ReadHeader writes into these AT offset arrays without allocating them: four X/Y pairs for
    /// generic decoding and two for refinement.
    /// </summary>
    public ImageStreamDecoder(DecodeContext context) : base(context)
    {
        flags = new FlagSource();
        tables = new LayoutTables();
        valueReader = new ValueReader();
        arrayFactory = new ArrayFactory();
        genericAtX = new short[4];
        genericAtY = new short[4];
        refinementAtX = new short[2];
        refinementAtY = new short[2];
    }

    public override void BuildSegments()
    {
        ReadHeader();

        // Sums planeCount over the referred segments of type 0; the cast throws
        // InvalidCastException if such a segment is not an ImageStreamDecoder.
        int inputCount = 0;
        int referredCount = header.GetReferredCount();
        int[] referredNumbers = header.GetReferredNumbers();
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase referred = reader.FindSegment(referredNumbers[index]);
            if (referred.header.GetSegmentType() == 0)
            {
                inputCount += ((ImageStreamDecoder)referred).planeCount;
            }
        }

        // Rejects a negative sum and any total that would overflow int, so the array size and
        // index arithmetic below stay in range.
        if (inputCount < 0 || newPlaneCount > int.MaxValue - inputCount)
        {
            throw new IndexOutOfRangeException("Symbol count is out of range.");
        }

        // codeLength is the smallest n with 2^n >= total: for a total of 5, value goes 1, 2, 4, 8,
        // giving 3; a total of 0 or 1 gives 0.
        int codeLength = 0;
        for (int value = 1; value < inputCount + newPlaneCount; value <<= 1)
        {
            codeLength++;
        }

        // Input blocks fill indices 0 to inputCount-1 in reference order, and new blocks go at
        // inputCount + planeIndex, so later blocks can refer to any earlier one by a single index.
        DecodeBlock[] blocks = new DecodeBlock[inputCount + newPlaneCount];
        int blockIndex = 0;
        // Ends as the last referred segment of type 0; its statistics can seed the arithmetic
        // contexts below.
        ImageStreamDecoder lastInput = null;
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase referred = reader.FindSegment(referredNumbers[index]);
            if (referred.header.GetSegmentType() != 0)
            {
                continue;
            }
            lastInput = (ImageStreamDecoder)referred;
            for (int position = 0; position < lastInput.planeCount; position++)
            {
                blocks[blockIndex++] = lastInput.segments[position];
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool useHuffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) != 0;
        int heightSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        int widthSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        int sizeSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        int aggregateSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        // Selection values 0 and 1 pick fixed tables; any other value leaves the table null.
        if (useHuffman)
        {
            if (heightSelection == 0)
                heightTable = tables.TableD;
            else if (heightSelection == 1)
                heightTable = tables.TableE;
            else
                heightTable = null;

            if (widthSelection == 0)
                widthTable = tables.TableB;
            else if (widthSelection == 1)
                widthTable = tables.TableC;
            else
                widthTable = null;

            sizeTable = sizeSelection == 0 ? tables.TableA : null;
            aggregateTable = aggregateSelection == 0 ? tables.TableA : null;
        }

        int contextUsed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        // The generic statistics are seeded from the last input's genericStats only when
        // contextUsed is set and an input exists; otherwise null is passed.
        if (!useHuffman)
        {
            if (contextUsed != 0 && lastInput != null)
                arithmeticDecoder.ResetGenericStats(template, lastInput.genericStats);
            else
                arithmeticDecoder.ResetGenericStats(template, null);
            // The symbol-ID code length must be set before decoding starts, because refinement
            // references are read with it.
            arithmeticDecoder.SetIdCodeLength(codeLength);
            arithmeticDecoder.Start();
        }

        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        // Refinement statistics are set up only when refinementAggregate is nonzero, since only
        // that path decodes refinements.
        if (refinementAggregate != 0)
        {
            if (contextUsed != 0 && lastInput != null)
                arithmeticDecoder.ResetRefinementStats(refinementTemplate, lastInput.refinementStats);
            else
                arithmeticDecoder.ResetRefinementStats(refinementTemplate, null);
        }

        // widths is filled only on the Huffman path without aggregation, where it is used to cut
        // the shared class bitmap into blocks.
        int[] widths = new int[newPlaneCount];
        int height = 0;
        int planeIndex = 0;
        // Each pass handles one height class. A height delta is added to the running height, then
        // width deltas are decoded until an out-of-band value ends the class. For example, a
        // height delta of 10 and width deltas 4, +2, out-of-band give blocks 4x10 and 6x10.
        while (planeIndex < newPlaneCount)
        {
            int heightDelta = useHuffman
                ? huffmanDecoder.Decode(heightTable).GetValue()
                : arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetHeightContext()).GetValue();
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            // Remembers where this class starts so its blocks can later be cut from the shared
            // class bitmap.
            int firstInClass = planeIndex;

            while (true)
            {
                ByteRange widthDelta = useHuffman
                    ? huffmanDecoder.Decode(widthTable)
                    : arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetWidthContext());
                if (!widthDelta.HasValue())
                {
                    break;
                }
                width += widthDelta.GetValue();
                // This check comes after a valid width is decoded, so a class that tries to add
                // more blocks than newPlaneCount throws.
                if (planeIndex >= newPlaneCount)
                {
                    throw new IndexOutOfRangeException("Symbol index is out of range.");
                }

                // Huffman without aggregation only records widths here, because the pixels come
                // later as one bitmap per class.
                if (useHuffman && refinementAggregate == 0)
                {
                    widths[planeIndex] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate != 1)
                {
                    DecodeBlock block = new DecodeBlock(width, height, arithmeticDecoder, huffmanDecoder, imageDecoder);
                    block.DecodeGeneric(false, template, false, false, null, genericAtX, genericAtY, 0);
                    blocks[inputCount + planeIndex] = block;
                }
                else
                {
                    // An instance count other than 1 builds the block as a text region from the
                    // inputCount + planeIndex blocks available so far; a count of 1 refines a
                    // single earlier block.
                    int instanceCount = useHuffman
                        ? huffmanDecoder.Decode(aggregateTable).GetValue()
                        : arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetAggregateContext()).GetValue();
                    if (instanceCount != 1)
                    {
                        DecodeBlock block = new DecodeBlock(width, height, arithmeticDecoder, huffmanDecoder, imageDecoder);
                        block.DecodeTextRegion(useHuffman, true, instanceCount, 0, inputCount + planeIndex, null, codeLength, blocks, 0, 0, false, 1, 0,
                            tables.TableF, tables.TableH, tables.TableK, tables.TableO, tables.TableO, tables.TableO, tables.TableO, tables.TableA,
                            refinementTemplate, refinementAtX, refinementAtY, reader);
                        blocks[inputCount + planeIndex] = block;
                    }
                    else
                    {
                        int referenceId;
                        int offsetX;
                        int offsetY;
                        if (useHuffman)
                        {
                            // On the Huffman path, the reference ID is read as codeLength raw bits
                            // and the offsets from TableO. The reader is then byte-aligned and the
                            // arithmetic decoder restarted before DecodeRefinement runs.
                            referenceId = reader.ReadBits(codeLength);
                            offsetX = huffmanDecoder.Decode(tables.TableO).GetValue();
                            offsetY = huffmanDecoder.Decode(tables.TableO).GetValue();
                            reader.SkipToByteBoundary();
                            arithmeticDecoder.Start();
                        }
                        else
                        {
                            referenceId = (int)arithmeticDecoder.DecodeSymbolId(codeLength, arithmeticDecoder.GetSymbolIdContext());
                            offsetX = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetOffsetXContext()).GetValue();
                            offsetY = arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetOffsetYContext()).GetValue();
                        }
                        // Only blocks already present may be referenced: with inputCount 3 and
                        // planeIndex 2, the valid IDs are 0 to 4.
                        if (referenceId < 0 || referenceId >= inputCount + planeIndex)
                        {
                            throw new IndexOutOfRangeException("Symbol reference is out of range.");
                        }
                        DecodeBlock reference = blocks[referenceId];
                        DecodeBlock block = new DecodeBlock(width, height, arithmeticDecoder, huffmanDecoder, imageDecoder);
                        block.DecodeRefinement(refinementTemplate, false, reference, offsetX, offsetY, refinementAtX, refinementAtY);
                        blocks[inputCount + planeIndex] = block;
                    }
                }
                planeIndex++;
            }

            // After a Huffman class without aggregation, one bitmap of totalWidth x height is
            // decoded for the whole class. A size of 0 means raw rows follow; otherwise
            // DecodeGeneric consumes collectiveSize bytes.
            if (useHuffman && refinementAggregate == 0)
            {
                int collectiveSize = huffmanDecoder.Decode(sizeTable).GetValue();
                reader.SkipToByteBoundary();
                DecodeBlock collective = new DecodeBlock(totalWidth, height, arithmeticDecoder, huffmanDecoder, imageDecoder);
                if (collectiveSize != 0)
                {
                    collective.DecodeGeneric(true, 0, false, false, null, null, null, collectiveSize);
                }
                else
                {
                    // Raw rows are padded to whole bytes. For totalWidth 10, bytesPerRow is 2,
                    // size is height*2, remainder is 2 and lastBit is 6, so the last byte of each
                    // row supplies bits 7 and 6, giving 8+2=10 pixels.
                    int remainder = totalWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    int size = height * (totalWidth + 7 >> 3);
                    short[] data = new short[size];
                    reader.ReadBytes(data);
                    short[][] rows = arrayFactory.CreateShortArray(height, bytesPerRow);
                    int dataIndex = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = data[dataIndex];
                            dataIndex++;
                        }
                    }

                    int pixelY = 0;
                    int pixelX = 0;
                    int lastBit = remainder == 0 ? 0 : 8 - remainder;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            short value = rows[row][column];
                            // Full bytes give 8 pixels, most significant bit first. The last byte
                            // of a row stops at lastBit so padding bits are dropped, then the next
                            // row starts at column 0.
                            if (column != bytesPerRow - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= lastBit; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                                pixelY++;
                                pixelX = 0;
                            }
                        }
                    }
                }

                // The class bitmap is cut into consecutive sub-blocks: widths 4 and 6 give blocks
                // at x offsets 0 and 4.
                int offset = 0;
                for (; firstInClass < planeIndex; firstInClass++)
                {
                    blocks[inputCount + firstInClass] = collective.GetSubBlock(offset, 0, widths[firstInClass], height);
                    offset += widths[firstInClass];
                }
            }
        }

        // segments is sized from the header's planeCount. Run lengths alternate between skip and
        // export, starting with skip: runs 2 and 3 over 5 blocks skip blocks 0-1 and export blocks
        // 2-4. Entries not filled stay null.
        segments = new DecodeBlock[planeCount];
        int exportIndex = 0;
        int sourceIndex = 0;
        bool export = false;
        while (sourceIndex < inputCount + newPlaneCount)
        {
            int runLength = useHuffman
                ? huffmanDecoder.Decode(tables.TableA).GetValue()
                : arithmeticDecoder.DecodeInteger(arithmeticDecoder.GetExportContext()).GetValue();
            // A run may not pass the end of blocks. A run of 0 is allowed and only switches
            // between skip and export.
            if (runLength < 0 || runLength > inputCount + newPlaneCount - sourceIndex)
            {
                throw new IndexOutOfRangeException("Export run length is out of range.");
            }
            if (export)
            {
                // Exported blocks may not exceed planeCount, which keeps writes inside segments.
                if (runLength > planeCount - exportIndex)
                {
                    throw new IndexOutOfRangeException("Export run length is out of range.");
                }
                for (int count = 0; count < runLength; count++)
                {
                    segments[exportIndex++] = blocks[sourceIndex++];
                }
            }
            else
            {
                sourceIndex += runLength;
            }
            export = !export;
        }

        int contextRetained = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        // When arithmetic coding is used and contextRetained is 1, the statistics are replaced by
        // their Copy(), and the refinement statistics only when refinement was used.
        if (!useHuffman && contextRetained == 1)
        {
            genericStats = genericStats.Copy();
            if (refinementAggregate == 1)
            {
                refinementStats = refinementStats.Copy();
            }
        }

        // Leaves the reader on a byte boundary for whatever data follows this segment.
        reader.SkipToByteBoundary();
    }

    /// <summary>
    /// Reads the 2-byte flag field, then AT offsets only for arithmetic coding: four pairs for
    /// template 0 and one pair otherwise. Two refinement pairs follow only when refinementAggregate
    /// is set with refinementTemplate 0. Last come two 4-byte counts. planeCount is assigned before
    /// the negativity check, so it keeps a negative value when the check throws.
    /// </summary>
    private void ReadHeader()
    {
        short[] flagBytes = new short[2];
        reader.ReadBytes(flagBytes);
        int flagValue = valueReader.ReadShort(flagBytes);
        flags.setFlags(flagValue);
        int useHuffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        if (useHuffman == 0)
        {
            if (template == 0)
            {
                genericAtX[0] = ReadSignedByte();
                genericAtY[0] = ReadSignedByte();
                genericAtX[1] = ReadSignedByte();
                genericAtY[1] = ReadSignedByte();
                genericAtX[2] = ReadSignedByte();
                genericAtY[2] = ReadSignedByte();
                genericAtX[3] = ReadSignedByte();
                genericAtY[3] = ReadSignedByte();
            }
            else
            {
                genericAtX[0] = ReadSignedByte();
                genericAtY[0] = ReadSignedByte();
            }
        }

        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
        if (refinementAggregate != 0 && refinementTemplate == 0)
        {
            refinementAtX[0] = ReadSignedByte();
            refinementAtY[0] = ReadSignedByte();
            refinementAtX[1] = ReadSignedByte();
            refinementAtY[1] = ReadSignedByte();
        }

        short[] countBytes = new short[4];
        reader.ReadBytes(countBytes);
        int count = valueReader.ReadInt(countBytes);
        planeCount = count;
        short[] newCountBytes = new short[4];
        reader.ReadBytes(newCountBytes);
        int newCount = valueReader.ReadInt(newCountBytes);
        if (count < 0 || newCount < 0)
        {
            throw new IndexOutOfRangeException("Symbol count is out of range.");
        }
        newPlaneCount = newCount;
    }

    /// <summary>
    /// Returns null until BuildSegments has run.
    /// </summary>
    public DecodeBlock[] GetSegments()
    {
        return segments;
    }
}
