/*
 * Decodes a segment that holds a dictionary of bitmap symbols and picks which of them it exports
 * to later segments. DecodeTiles first calls ReadHeader, which reads the flags, the adaptive pixel
 * offsets and the two symbol counts. It then collects the exported symbols of every referred
 * type-0 segment as input symbols. New symbols are decoded height class by height class, with
 * either the Huffman or the arithmetic decoder, and are stored after the inputs in one array. A
 * run-length pass then copies the exported subset into exportedSymbols, which GetTiles returns and
 * which later dictionaries read through exportedCount.
 */
using System;
using System.IO;
using LanvoDex.Actions;

partial class ImageDecoder : DecoderBase
{
    /// <summary>
    /// Number of exported symbols
    /// </summary>
    internal int EntryCount
    {
        // Shares the field that ReadHeader fills from the stream, and that referring dictionaries
        // read to size their input.
        get { return exportedCount; }
        set { exportedCount = value; }
    }

    /// <summary>Ctor</summary>
    public ImageDecoder(ExecutionContext pdfDocument)
        : base(pdfDocument)
    {
        // The adaptive pixel arrays are sized to the most entries ReadHeader can fill: four
        // generic pairs and two refinement pairs.
        flags = new FlagReader();
        tables = new StreamTables();
        converter = new CodeTable();
        allocator = new BitmapAllocator();
        atX = new short[4];
        atY = new short[4];
        refinementAtX = new short[2];
        refinementAtY = new short[2];
    }

    /// <summary>
    /// Decodes the new symbols and selects the exported ones
    /// </summary>
    public override void DecodeTiles()
    {
        const int key = 14;

        // Must run first: it fills the flags, the adaptive pixels, exportedCount and
        // newSymbolCount that everything below uses.
        ReadHeader();
        int inputCount = 0;
        int referredCount = header.GetReferredSegmentCount();
        int[] referred = header.GetReferredSegments();

        // The first pass only counts input symbols, so that the symbol array can be sized before
        // any symbol is copied.
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase segment = streamDecoder.FindSegment(referred[index]);
            if (segment.header.GetSegmentType() == 0)
                inputCount += ((ImageDecoder)segment).exportedCount;
        }

        // A negative sum means the counts from the referred dictionaries overflowed. The second
        // test keeps inputCount + newSymbolCount within int range.
        if (inputCount < 0 || newSymbolCount > int.MaxValue - inputCount)
            throw new InvalidDataException("Invalid symbol count.");
        if (exportedCount > inputCount + newSymbolCount)
            throw new InvalidDataException("Invalid exported symbol count.");

        int codeLength = 0;
        // codeLength is the smallest n with 2^n >= the total symbol count. For 5 symbols, range
        // goes 1, 2, 4, so codeLength is 3. For 0 or 1 symbols it stays 0.
        for (int range = 1; range < inputCount + newSymbolCount; range <<= 1)
            codeLength++;

        SampleBuffer[] symbols = new SampleBuffer[inputCount + newSymbolCount];
        int symbolCount = 0;
        ImageDecoder lastDictionary = null;
        // The second pass copies the inputs in referral order, so a symbol id equals its position
        // here. lastDictionary ends as the last referred dictionary, whose statistics may be
        // reused below.
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase segment = streamDecoder.FindSegment(referred[index]);
            if (segment.header.GetSegmentType() != 0)
                continue;
            lastDictionary = (ImageDecoder)segment;
            for (int k = 0; k < lastDictionary.exportedCount; k++)
                symbols[symbolCount++] = lastDictionary.exportedSymbols[k];
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = flags.GetFlagValue(PdfNamedAction.DecryptString("", key)) != 0;
        int heightSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int widthSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int sizeSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int aggregateSelection = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        // In Huffman mode, selection values 0 and 1 map to fixed tables from the tables object.
        if (huffman)
        {
            if (heightSelection == 0)
                heightTable = tables.TableB4;
            else if (heightSelection == 1)
                heightTable = tables.TableB5;

            if (widthSelection == 0)
                widthTable = tables.TableB2;
            else if (widthSelection == 1)
                widthTable = tables.TableB3;

            if (sizeSelection == 0)
                sizeTable = tables.TableB1;

            if (aggregateSelection == 0)
                aggregateTable = tables.TableB1;
        }

        int contextUsed = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int template = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        // Only arithmetic mode resets the generic statistics. When contextUsed is set and a
        // dictionary was referred, that dictionary's generic statistics are passed in. The IAID
        // context is sized by codeLength.
        if (!huffman)
        {
            arithmeticDecoder.ResetGenericStats(template,
                contextUsed != 0 && lastDictionary != null ? lastDictionary.genericStats : null);
            arithmeticDecoder.ResetIaidContext(codeLength);
            arithmeticDecoder.Start();
        }

        int refineAggregate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int refinementTemplate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        // Refinement statistics are reset whenever refinement or aggregation is enabled, in either
        // coding mode.
        if (refineAggregate != 0)
        {
            arithmeticDecoder.ResetRefinementStats(refinementTemplate,
                contextUsed != 0 && lastDictionary != null ? lastDictionary.refinementStats : null);
        }

        int[] widths = new int[newSymbolCount];
        int classHeight = 0;
        int symbolIndex = 0;
        // Each outer pass is one height class. The class height is the running sum of the decoded
        // deltas, so it must never become negative.
        while (symbolIndex < newSymbolCount)
        {
            int heightDelta = huffman
                ? huffmanDecoder.DecodeInt(heightTable).IntValue()
                : arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIadhContext()).IntValue();
            classHeight += heightDelta;
            if (classHeight < 0)
                throw new InvalidDataException("Invalid symbol height.");
            int symbolWidth = 0;
            int totalWidth = 0;
            int firstIndex = symbolIndex;

            while (true)
            {
                ValueReader widthDelta = huffman
                    ? huffmanDecoder.DecodeInt(widthTable)
                    : arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIadwContext());
                // An invalid value from the decoder ends the current height class.
                if (!widthDelta.IsValid())
                    break;
                // This check comes after the end-of-class test, so a class may end exactly at
                // newSymbolCount, but no symbol may be added beyond it.
                if (symbolIndex >= newSymbolCount)
                    throw new InvalidDataException("Too many symbols in height class.");
                symbolWidth += widthDelta.IntValue();
                if (symbolWidth < 0)
                    throw new InvalidDataException("Invalid symbol width.");

                if (refineAggregate == 1)
                {
                    int instanceCount = huffman
                        ? huffmanDecoder.DecodeInt(aggregateTable).IntValue()
                        : arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIaaiContext()).IntValue();

                    // An instance count other than 1 builds the symbol as a text region from
                    // existing symbols. Exactly one instance refines a single reference symbol.
                    if (instanceCount != 1)
                    {
                        SampleBuffer region = new SampleBuffer(symbolWidth, classHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
                        region.DecodeText(huffman, true, instanceCount, 0, inputCount + symbolIndex, null, codeLength, symbols,
                            0, 0, false, 1, 0, tables.TableB6, tables.TableB8, tables.TableB11,
                            tables.TableB15, tables.TableB15, tables.TableB15, tables.TableB15, tables.TableB1,
                            refinementTemplate, refinementAtX, refinementAtY, streamDecoder);
                        symbols[inputCount + symbolIndex] = region;
                    }
                    else
                    {
                        int symbolId;
                        int refX;
                        int refY;
                        if (huffman)
                        {
                            symbolId = streamDecoder.ReadBits(codeLength);
                            refX = huffmanDecoder.DecodeInt(tables.TableB15).IntValue();
                            refY = huffmanDecoder.DecodeInt(tables.TableB15).IntValue();
                            // The refinement that follows runs through the arithmetic decoder, so
                            // the bit reader is aligned to a byte and the arithmetic decoder is
                            // started here.
                            streamDecoder.ConsumeRemainingBits();
                            arithmeticDecoder.Start();
                        }
                        else
                        {
                            symbolId = (int)arithmeticDecoder.DecodeIaid((long)codeLength, arithmeticDecoder.GetIaidContext());
                            refX = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIardxContext()).IntValue();
                            refY = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIardyContext()).IntValue();
                        }

                        // A reference may name any input symbol or any new symbol already decoded,
                        // which means an index below inputCount + symbolIndex.
                        if (symbolId < 0 || symbolId >= inputCount + symbolIndex)
                            throw new InvalidDataException("Invalid symbol id.");
                        SampleBuffer reference = symbols[symbolId];
                        SampleBuffer refined = new SampleBuffer(symbolWidth, classHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
                        refined.DecodeRefinement(refinementTemplate, false, reference, refX, refY, refinementAtX, refinementAtY);
                        symbols[inputCount + symbolIndex] = refined;
                    }
                }
                else
                {
                    // This branch runs in arithmetic mode. In Huffman mode without refinement, the
                    // bitmaps come from the collective bitmap after the class ends, so only their
                    // widths are kept.
                    if (!huffman || refineAggregate != 0)
                    {
                        SampleBuffer generic = new SampleBuffer(symbolWidth, classHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
                        generic.DecodeGeneric(false, template, false, false, null, atX, atY, 0);
                        symbols[inputCount + symbolIndex] = generic;
                    }

                    widths[symbolIndex] = symbolWidth;
                    // The checked addition throws OverflowException if the class's combined width
                    // exceeds int range.
                    totalWidth = checked(totalWidth + symbolWidth);
                }

                symbolIndex++;
            }

            // Only Huffman mode without refinement or aggregation stores a height class as one
            // collective bitmap, which is read next.
            if (!huffman || refineAggregate != 0)
                continue;

            int bitmapSize = huffmanDecoder.DecodeInt(sizeTable).IntValue();
            streamDecoder.ConsumeRemainingBits();
            SampleBuffer collective = new SampleBuffer(totalWidth, classHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);

            // A nonzero size decodes the collective bitmap through DecodeGeneric. A size of zero
            // means raw rows of ceil(totalWidth / 8) bytes follow, read as classHeight * rowBytes
            // values.
            if (bitmapSize != 0)
            {
                collective.DecodeGeneric(true, 0, false, false, null, null, null, bitmapSize);
            }
            else
            {
                int remainder = totalWidth % 8;
                int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
                int size = checked(classHeight * rowBytes);
                short[] data = new short[size];
                streamDecoder.ReadBytes(data);
                short[][] rows = allocator.CreateArray(classHeight, rowBytes);

                int position = 0;
                for (int row = 0; row < classHeight; row++)
                {
                    for (int column = 0; column < rowBytes; column++)
                        rows[row][column] = data[position++];
                }

                int y = 0;
                int x = 0;
                // Bits are read most significant first. After the last byte of each row, x returns
                // to 0 and y moves down one row.
                for (int row = 0; row < classHeight; row++)
                {
                    for (int column = 0; column < rowBytes; column++)
                    {
                        short value = rows[row][column];
                        int lastBit = column != rowBytes - 1 ? 0 : remainder;
                        for (int bitIndex = 7; bitIndex >= lastBit; bitIndex--)
                        {
                            short mask = (short)(1 << bitIndex);
                            int pixel = (value & mask) >> bitIndex;
                            collective.SetPixel(x, y, pixel);
                            x++;
                        }

                        if (column == rowBytes - 1)
                        {
                            y++;
                            x = 0;
                        }
                    }
                }
            }

            // The collective bitmap is cut into the class's symbols from left to right by their
            // widths. With widths 3 and 5, the pieces start at x = 0 and x = 3.
            int offset = 0;
            for (int k = firstIndex; k < symbolIndex; k++)
            {
                symbols[inputCount + k] = collective.Extract(offset, 0, widths[k], classHeight);
                offset += widths[k];
            }
        }

        exportedSymbols = new SampleBuffer[exportedCount];
        int exportIndex = 0;
        int current = 0;
        bool exporting = false;
        // Runs alternate between skipping and exporting, starting with skipping. For 5 symbols,
        // runs 2 and 3 skip symbols 0 and 1, then export symbols 2 to 4. A run of zero only
        // switches the state.
        while (current < inputCount + newSymbolCount)
        {
            int runLength = huffman
                ? huffmanDecoder.DecodeInt(tables.TableB1).IntValue()
                : arithmeticDecoder.DecodeInt(arithmeticDecoder.GetIaexContext()).IntValue();

            // Runs may not pass the end of the symbol array, and exporting runs may not overflow
            // exportedSymbols.
            if (runLength < 0 || runLength > inputCount + newSymbolCount - current)
                throw new InvalidDataException("Invalid export run length.");
            if (exporting && runLength > exportedCount - exportIndex)
                throw new InvalidDataException("Invalid export run length.");

            if (exporting)
            {
                for (int k = 0; k < runLength; k++)
                    exportedSymbols[exportIndex++] = symbols[current++];
            }
            else
            {
                current += runLength;
            }

            exporting = !exporting;
        }

        // In arithmetic mode, the retained flag replaces the statistics with their Copy() results.
        // Later dictionaries that set contextUsed take lastDictionary.genericStats and
        // lastDictionary.refinementStats from this instance.
        int retained = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        if (!huffman && retained == 1)
        {
            genericStats = genericStats.Copy();
            if (refineAggregate == 1)
                refinementStats = refinementStats.Copy();
        }

        // Leaves the stream aligned to a byte after the segment's data.
        streamDecoder.ConsumeRemainingBits();
    }

    /// <summary>
    /// Reads the flags, the adaptive pixels and the symbol counts
    /// </summary>
    private void ReadHeader()
    {
        const int key = 17;

        short[] flagBytes = new short[2];
        streamDecoder.ReadBytes(flagBytes);

        // Two flag bytes become one value. All later GetFlagValue calls in both methods read from
        // it.
        int flagValue = converter.ReadShort(flagBytes);
        flags.setFlags(flagValue);

        int huffman = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int template = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));

        // The adaptive pixel offsets are present only in arithmetic mode. A nonzero template
        // carries one x/y pair, and template 0 carries four. The reads must stay in this order to
        // match the stream.
        if (huffman == 0)
        {
            if (template != 0)
            {
                atX[0] = ReadAtPixel();
                atY[0] = ReadAtPixel();
            }
            else
            {
                atX[0] = ReadAtPixel();
                atY[0] = ReadAtPixel();
                atX[1] = ReadAtPixel();
                atY[1] = ReadAtPixel();
                atX[2] = ReadAtPixel();
                atY[2] = ReadAtPixel();
                atX[3] = ReadAtPixel();
                atY[3] = ReadAtPixel();
            }
        }

        int refineAggregate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));
        int refinementTemplate = flags.GetFlagValue(PdfNamedAction.DecryptString("", key));

        // Refinement adaptive pixels, two x/y pairs, follow only when refinement is on and the
        // refinement template is 0.
        if (refineAggregate != 0 && refinementTemplate == 0)
        {
            refinementAtX[0] = ReadAtPixel();
            refinementAtY[0] = ReadAtPixel();
            refinementAtX[1] = ReadAtPixel();
            refinementAtY[1] = ReadAtPixel();
        }

        // The exported count comes before the new symbol count, each as four bytes turned into an
        // int by the converter.
        short[] exportedBytes = new short[4];
        streamDecoder.ReadBytes(exportedBytes);
        exportedCount = converter.ReadInt(exportedBytes);

        short[] newBytes = new short[4];
        streamDecoder.ReadBytes(newBytes);
        newSymbolCount = converter.ReadInt(newBytes);

        if (exportedCount < 0 || newSymbolCount < 0)
            throw new InvalidDataException("Invalid symbol count.");
    }

    /// <summary>
    /// Gets the exported symbols
    /// </summary>
    public SampleBuffer[] GetTiles()
    {
        // Returns the array built by DecodeTiles, so this is null until DecodeTiles has run.
        return exportedSymbols;
    }
}
