/*
 * Decodes a dictionary of bitmap symbols. Decode first has ReadHeader parse the flag word, the
 * offset pairs and the exported and new symbol counts. It then gathers the symbols exported by
 * referred decoders of the same kind and decodes the new ones class by class, each class sharing
 * one height. New bitmaps come from generic, text-region or refinement decoding, or, for Huffman
 * without refinement, from one collective bitmap cut apart by width. Alternating run lengths then
 * choose which of the combined symbols go into segments, which GetSegments returns and later
 * decoders read through pageCount.
 */
using System;

using System.Data;


using System.Collections;

using System.Collections.Generic;

using System.IO;

using System.Text;


internal partial class PageDecoder : DecoderBase
{
    /// <summary>
    /// Number of symbols this dictionary exports. ReadHeader sets it, Decode sizes segments from
    /// it, and other decoders add it to their input count.
    /// </summary>
    internal int PageCount
    {
        get
        {
            return pageCount;
        }
        set
        {
            pageCount = value;
        }
    }

    /// <summary>
    /// atX and atY receive up to four offset pairs and refinementAtX and refinementAtY two, all
    /// filled by ReadHeader; Decode passes them to the bitmap decoders.
    /// </summary>
    public PageDecoder(Context context)
        : base(context)
    {
        flags = new FlagReader();
        tables = new TableSet();
        bitReader = new BitReader();
        arrayBuilder = new ArrayBuilder();
        atX = new short[4];
        atY = new short[4];
        refinementAtX = new short[2];
        refinementAtY = new short[2];
    }

    /// <summary>
    /// Referred segments are looked up through Executor.FindSegment and their pageCount and
    /// segments are read, so those segments must already be decoded. ReadHeader runs first because
    /// every count and offset below comes from it.
    /// </summary>
    public override void Decode()
    {
        ReadHeader();
        IList tableSegments = new ArrayList();
        int inputCount = 0;
        // Referred segments of type 0 contribute their exported symbols as inputs; those of type
        // 53 are collected in tableSegments.
        int referredCount = Limits.GetReferredCount();
        int[] referred = Limits.GetReferredSegments();
        for (int referredIndex = 0; referredIndex < referredCount; referredIndex++)
        {
            DecoderBase segment = Executor.FindSegment(referred[referredIndex]);
            int type = segment.Limits.GetSegmentType();
            if (type == 0)
            {
                inputCount += ((PageDecoder)segment).pageCount;
            }
            else if (type == 53)
            {
                tableSegments.Add(segment);
            }
        }

        // newCount is compared with int.MaxValue - inputCount before the sum is used, so the last
        // test and the array sizes below cannot overflow. For example, inputCount 10 and newCount
        // 5 allow pageCount up to 15.
        if (newCount < 0 || pageCount < 0 || newCount > int.MaxValue - inputCount || pageCount > inputCount + newCount)
        {
            throw new InvalidDataException("Symbol counts out of range");
        }

        // codeLength is the smallest n with 2^n >= inputCount + newCount, the bit width of a
        // symbol index. A total of 5 takes limit through 1, 2, 4 and 8, giving codeLength 3; a
        // total of 0 or 1 gives 0.
        int codeLength = 0;
        int limit = 1;
        while (limit < inputCount + newCount)
        {
            codeLength++;
            limit <<= 1;
        }

        // Inherited symbols come first, in referral order, and new symbols go at inputCount plus
        // their decode index; references and exports both index into this combined array.
        Frame[] symbols = new Frame[inputCount + newCount];
        int symbolIndex = 0;
        // previous ends as the last referred type-0 decoder, whose stored tables are reused when
        // contextUsed is set.
        PageDecoder previous = null;
        for (int sourceIndex = 0; sourceIndex < referredCount; sourceIndex++)
        {
            DecoderBase source = Executor.FindSegment(referred[sourceIndex]);
            if (source.Limits.GetSegmentType() == 0)
            {
                previous = (PageDecoder)source;
                for (int p = 0; p < previous.pageCount; p++)
                {
                    symbols[symbolIndex++] = previous.segments[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // These flag values come from the word loaded by ReadHeader and select Huffman or
        // arithmetic coding and, for Huffman, the built-in tables for heights, widths, collective
        // sizes and instance counts.
        bool huffman = !(flags.GetFlagValue(Encoding.ASCII.GetByteCount("0")) == 0);
        int heightSelection = flags.GetFlagValue(8 >> 3);
        int widthSelection = flags.GetFlagValue(!"0".Equals(string.Empty) ? 1 : 0);
        int sizeSelection = flags.GetFlagValue(Encoding.ASCII.GetByteCount("0"));
        int aggregateSelection = flags.GetFlagValue(4 / "0".Length);
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = tables.TableD;
            }
            else if (heightSelection == 1)
            {
                heightTable = tables.TableE;
            }

            if (widthSelection == 0)
            {
                widthTable = tables.TableB;
            }
            else if (widthSelection == 1)
            {
                widthTable = tables.TableC;
            }

            if (sizeSelection == 0)
            {
                sizeTable = tables.TableA;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = tables.TableA;
            }
        }

        // With arithmetic coding, the generic statistics start from previous.genericTable when
        // contextUsed is set and a previous decoder exists, and start fresh otherwise. The integer
        // statistics are sized by codeLength before the decoder starts.
        int contextUsed = flags.GetFlagValue("0".Length * 5 - 1);
        int template = flags.GetFlagValue(!"0".Equals(string.Empty) ? 1 : 0);
        if (!huffman)
        {
            if (contextUsed != 0 && previous != null)
            {
                ArithmeticDecoder.ResetGenericStats(template, previous.genericTable);
            }
            else
            {
                ArithmeticDecoder.ResetGenericStats(template, null);
            }

            ArithmeticDecoder.ResetIntStats(codeLength);
            ArithmeticDecoder.Start();
        }

        // Refinement statistics are reset only when refinementAggregate is nonzero, and they reuse
        // previous.refinementTable under the same condition as the generic ones.
        int refinementAggregate = flags.GetFlagValue(!"0".Equals(string.Empty) ? 1 : 0);
        int refinementTemplate = flags.GetFlagValue(8 >> 3);
        if (refinementAggregate != 0)
        {
            if (contextUsed != 0 && previous != null)
            {
                ArithmeticDecoder.ResetRefinementStats(refinementTemplate, previous.refinementTable);
            }
            else
            {
                ArithmeticDecoder.ResetRefinementStats(refinementTemplate, null);
            }
        }

        // widths is only filled on the Huffman path without refinement, where it is later used to
        // cut the collective bitmap.
        int[] widths = new int[newCount];
        int height = 0;
        int decoded = 0;
        // Each outer pass is one height class: a height delta is added to the running height, so
        // deltas 3 then 2 give classes of height 3 and 5.
        while (decoded < newCount)
        {
            int heightDelta = 0;
            if (!huffman)
            {
                heightDelta = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.HeightStats()).GetValue();
            }
            else
            {
                heightDelta = HuffmanDecoder.DecodeInt(heightTable).GetValue();
            }

            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int classStart = decoded;
            // Width deltas accumulate within a class, so deltas 4, 1 and 2 give widths 4, 5 and 7.
            // A result with no value ends the class.
            while (true)
            {
                ValueReader result;
                if (!huffman)
                {
                    result = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.WidthStats());
                }
                else
                {
                    result = HuffmanDecoder.DecodeInt(widthTable);
                }

                if (!result.HasValue())
                {
                    break;
                }

                // This check runs after the end-of-class test, so a class may end exactly at
                // newCount; it keeps writes to symbols and widths within newCount entries.
                if (decoded >= newCount)
                {
                    throw new InvalidDataException("Too many symbols decoded");
                }

                int widthDelta = result.GetValue();
                width += widthDelta;
                // There are three ways to obtain the bitmap. Huffman without refinement only
                // records the width for the collective bitmap decoded after the class. Other cases
                // without refinement decode a generic region at once. Refinement cases read an
                // instance count first.
                if (huffman && refinementAggregate == 0)
                {
                    widths[decoded] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate != 1)
                {
                    Frame symbol = new Frame(width, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
                    symbol.ReadGeneric(false, template, false, false, null, atX, atY, 0);
                    symbols[inputCount + decoded] = symbol;
                }
                else
                {
                    int instanceCount = 0;
                    if (!huffman)
                    {
                        instanceCount = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.AggregateStats()).GetValue();
                    }
                    else
                    {
                        instanceCount = HuffmanDecoder.DecodeInt(aggregateTable).GetValue();
                    }

                    // A count other than 1 decodes the symbol as a text region with that many
                    // instances, passing the combined symbol array and inputCount + decoded.
                    if (instanceCount != 1)
                    {
                        Frame symbol = new Frame(width, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
                        symbol.ReadTextRegion(huffman, true, instanceCount, 0, inputCount + decoded, null, codeLength, symbols, 0, 0, false, 1, 0, tables.TableF, tables.TableH, tables.TableK, tables.TableO, tables.TableO, tables.TableO, tables.TableO, tables.TableA, refinementTemplate, refinementAtX, refinementAtY, Executor);
                        symbols[inputCount + decoded] = symbol;
                    }
                    else
                    {
                        // A count of exactly 1 refines one existing symbol, offset by deltaX and
                        // deltaY.
                        int referenceIndex = 0;
                        int deltaX = 0;
                        int deltaY = 0;
                        if (!huffman)
                        {
                            referenceIndex = (int)ArithmeticDecoder.DecodeId((long)codeLength, ArithmeticDecoder.IdStats());
                            deltaX = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.RefinementXStats()).GetValue();
                            deltaY = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.RefinementYStats()).GetValue();
                        }
                        else
                        {
                            // On the Huffman path the index is codeLength raw bits and the deltas
                            // use TableO. Leftover bits are then dropped and the arithmetic
                            // decoder is started before the refinement bitmap is decoded.
                            referenceIndex = Executor.ReadBits(codeLength);
                            deltaX = HuffmanDecoder.DecodeInt(tables.TableO).GetValue();
                            deltaY = HuffmanDecoder.DecodeInt(tables.TableO).GetValue();
                            Executor.ConsumeRemainingBits();
                            ArithmeticDecoder.Start();
                        }

                        // Only symbols already present can be referenced: the inherited ones plus
                        // new ones decoded earlier. With inputCount 4 and decoded 2, valid indexes
                        // are 0 to 5.
                        if (referenceIndex < 0 || referenceIndex >= inputCount + decoded)
                        {
                            throw new InvalidDataException("Symbol reference out of range");
                        }

                        Frame reference = symbols[referenceIndex];
                        Frame symbol = new Frame(width, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
                        symbol.ReadRefinement(refinementTemplate, false, reference, deltaX, deltaY, refinementAtX, refinementAtY);
                        symbols[inputCount + decoded] = symbol;
                    }
                }

                // decoded counts symbols across all classes and also gives this symbol's position
                // after the inherited ones.
                decoded++;
            }

            // After a Huffman class without refinement, all of the class's symbols come from one
            // bitmap that is totalWidth wide and height tall.
            if (huffman && refinementAggregate == 0)
            {
                int collectiveSize = HuffmanDecoder.DecodeInt(sizeTable).GetValue();
                // A collective size of 0 means raw bytes follow; any other value is passed to
                // ReadGeneric with the first argument true.
                Executor.ConsumeRemainingBits();
                Frame collective = new Frame(totalWidth, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
                if (collectiveSize != 0)
                {
                    collective.ReadGeneric(true, 0, false, false, null, null, null, collectiveSize);
                }
                else
                {
                    // Raw rows are padded to whole bytes. For totalWidth 16, bytesPerRow is 2 and
                    // remainder is 0, so size is 2 * height bytes.
                    int remainder = totalWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    int size = height * (totalWidth + 7 >> 3);
                    short[] data = new short[size];
                    Executor.ReadBytes(data);
                    // data is copied row-major into a grid that is height rows by bytesPerRow
                    // bytes.
                    short[][] rows = arrayBuilder.Create(height, bytesPerRow);
                    int position = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = data[position];
                            position++;
                        }
                    }

                    // Pixels are unpacked most significant bit first. The last byte of a row stops
                    // at bit remainder and then moves X back to 0 on the next row.
                    int pixelY = 0;
                    int pixelX = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            if (column != bytesPerRow - 1)
                            {
                                short value = rows[row][column];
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
                                short value = rows[row][column];
                                for (int bit = 7; bit >= remainder; bit--)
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

                // The class's symbols are cropped out left to right by width: widths 3, 5 and 2
                // start at x = 0, 3 and 8.
                int offset = 0;
                for (int k = classStart; k < decoded; k++)
                {
                    symbols[inputCount + k] = collective.Crop(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Exports are chosen by alternating run lengths over the combined array, starting with a
        // run that is skipped. For a total of 6 with runs 2, 3 and 1, symbols 0–1 are skipped, 2–4
        // are exported and 5 is skipped. Slots that no exporting run fills stay null.
        segments = new Frame[pageCount];
        int exportIndex = 0;
        int current = 0;
        bool exporting = false;
        while (current < inputCount + newCount)
        {
            int runLength = 0;
            if (!huffman)
            {
                runLength = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.ExportStats()).GetValue();
            }
            else
            {
                runLength = HuffmanDecoder.DecodeInt(tables.TableA).GetValue();
            }

            // Each run must fit within the symbols left, and an exporting run must fit within the
            // slots left in segments, so neither current nor exportIndex can run past its array.
            if (runLength < 0 || runLength > inputCount + newCount - current)
            {
                throw new InvalidDataException("Export run length out of range");
            }

            if (exporting && runLength > pageCount - exportIndex)
            {
                throw new InvalidDataException("Too many exported symbols");
            }

            if (!exporting)
            {
                current += runLength;
            }
            else
            {
                for (int k = 0; k < runLength; k++)
                {
                    segments[exportIndex++] = symbols[current++];
                }
            }

            exporting = !exporting;
        }

        // When this flag is 1 and arithmetic coding is used, the stored tables are replaced by
        // their Copy results. Later decoders read them through previous.genericTable and
        // previous.refinementTable.
        int retained = flags.GetFlagValue(8 >> 3);
        if (!huffman && retained == 1)
        {
            genericTable = genericTable.Copy();
            if (refinementAggregate == 1)
            {
                refinementTable = refinementTable.Copy();
            }
        }

        // Discards the bits left over from decoding before the segment ends.
        Executor.ConsumeRemainingBits();
    }

    /// <summary>
    /// Reads the header fields in stream order: the two-byte flag word into flags, then the offset
    /// pairs, then the 4-byte exported and new symbol counts. Reordering these reads would misalign
    /// every later field.
    /// </summary>
    private void ReadHeader()
    {
        short[] flagBytes = new short[2];
        Executor.ReadBytes(flagBytes);
        int flagValue = bitReader.ReadInt16(flagBytes);
        flags.setFlags(flagValue);
        int huffman = flags.GetFlagValue(!"0".Equals(string.Empty) ? 1 : 0);
        int template = flags.GetFlagValue(8 >> 3);
        // Offset pairs are present only with arithmetic coding. Template 0 carries four pairs and
        // any other template carries one.
        if (huffman == 0)
        {
            if (template != 0)
            {
                atX[0] = ReadByteValue();
                atY[0] = ReadByteValue();
            }
            else
            {
                atX[0] = ReadByteValue();
                atY[0] = ReadByteValue();
                atX[1] = ReadByteValue();
                atY[1] = ReadByteValue();
                atX[2] = ReadByteValue();
                atY[2] = ReadByteValue();
                atX[3] = ReadByteValue();
                atY[3] = ReadByteValue();
            }
        }

        int refinementAggregate = flags.GetFlagValue(!"0".Equals(string.Empty) ? 1 : 0);
        int refinementTemplate = flags.GetFlagValue(8 >> 3);
        // Two refinement offset pairs follow only when refinementAggregate is nonzero and the
        // refinement template is 0.
        if (refinementAggregate != 0 && refinementTemplate == 0)
        {
            refinementAtX[0] = ReadByteValue();
            refinementAtY[0] = ReadByteValue();
            refinementAtX[1] = ReadByteValue();
            refinementAtY[1] = ReadByteValue();
        }

        short[] exportBytes = new short[4];
        Executor.ReadBytes(exportBytes);
        int exportCount = bitReader.ReadInt32(exportBytes);
        // A negative count stops decoding here, before Decode sizes any array from it.
        if (exportCount < 0)
        {
            throw new InvalidDataException("Negative export count");
        }

        pageCount = exportCount;
        short[] newBytes = new short[4];
        Executor.ReadBytes(newBytes);
        int decodedCount = bitReader.ReadInt32(newBytes);
        if (decodedCount < 0)
        {
            throw new InvalidDataException("Negative symbol count");
        }

        newCount = decodedCount;
    }

    /// <summary>
    /// Returns the array that Decode filled with the exported symbols.
    /// </summary>
    public Frame[] GetSegments()
    {
        return segments;
    }
}
