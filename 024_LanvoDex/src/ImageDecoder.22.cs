/*
 * Decodes a symbol dictionary segment. ReadHeader takes the flags, template offsets and the
 * exported and new symbol counts. Decode then gathers the exported symbols of referenced type-0
 * segments, decodes the new symbols one height class at a time, and picks which symbols this
 * segment exports. All symbols are PageState bitmaps held in one array, inputs first and new ones
 * after. Coding is either Huffman with tables from tableSource or the shared arithmetic decoder,
 * chosen by a header flag. Later decoders read items and the context tables of their last
 * referenced input, so Decode must finish before GetItems is used.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ImageDecoder : ContextualInstruction {
    /// <summary>
    /// Number of symbols this segment exports, read from the header and summed by later decoders
    /// that reference this segment.
    /// </summary>
    private int itemCount;
    /// <summary>
    /// Number of new symbols defined here, read from the header and added to the referenced input
    /// count to size the symbol array.
    /// </summary>
    private int tileCount;
    /// <summary>
    /// Exported symbols, filled at the end of Decode; other decoders copy them directly through
    /// lastInput.items.
    /// </summary>
    private PageState[] items;
    private FlagReader flagReader;
    /// <summary>
    /// Context tables handed to the arithmetic decoder reset of later decoders that reference this
    /// segment and reuse its contexts.
    /// </summary>
    private ColorTable genericTable;
    private ColorTable refinementTable;
    private TableSource tableSource;
    private CodeReader codeReader;
    private BitmapReader bitmapReader;
    /// <summary>
    /// Offset pairs read in ReadHeader for the generic template, four pairs for template 0 and one
    /// otherwise, then passed to DecodeGeneric.
    /// </summary>
    private short[] codeValuesA;
    private short[] codeValuesB;
    /// <summary>
    /// Two offset pairs for refinement template 0, passed to every refinement and text-region
    /// decode.
    /// </summary>
    private short[] offsetsA;
    private short[] offsetsB;

    internal int ItemCount {
        get { return itemCount; }
        set { itemCount = value; }
    }

    /// <summary>
    /// Readers and offset arrays are created once; ReadHeader later fills the offset arrays in
    /// place.
    /// </summary>
    public ImageDecoder(Context context) : base(context) {
        flagReader = new FlagReader();
        tableSource = new TableSource();
        codeReader = new CodeReader();
        bitmapReader = new BitmapReader();
        codeValuesA = new short[4];
        codeValuesB = new short[4];
        offsetsA = new short[2];
        offsetsB = new short[2];
    }

    public override void Decode() {
        int key = 16;
        // The header must be read first because it loads the flags that every later GetFlagValue
        // call reads and sets itemCount and tileCount.
        ReadHeader();

        int inputCount = 0;
        int referenceCount = ItemCounter.ReferenceCount();
        int[] references = ItemCounter.References();
        // Sums the export counts of referenced type-0 segments; the check keeps the running total
        // from overflowing int.
        for (int e = 0; e < referenceCount; e++) {
            ContextualInstruction segment = Sequencer.FindSegment(references[e]);
            int type = segment.ItemCounter.SegmentType();
            if (type == 0) {
                int count = ((ImageDecoder)segment).itemCount;
                CheckData(count >= 0 && count <= int.MaxValue - inputCount);
                inputCount += count;
            }
        }

        // Guards inputCount + tileCount against overflow, then requires that no more symbols are
        // exported than exist in total.
        CheckData(tileCount <= int.MaxValue - inputCount);
        CheckData(itemCount <= inputCount + tileCount);

        // codeLength is the bit width of a symbol id, the smallest n with 2^n at least the symbol
        // total: for 5 symbols range runs 1, 2, 4, giving 3; for 0 or 1 symbols it stays 0.
        int codeLength = 0;
        for (long range = 1; range < inputCount + tileCount; range <<= 1) {
            codeLength++;
        }

        // Inputs fill indices below inputCount in reference order; the new symbol decoded at step
        // index goes to inputCount + index.
        PageState[] symbols = new PageState[inputCount + tileCount];
        int symbolIndex = 0;
        // lastInput ends as the last referenced type-0 segment, whose context tables may be reused
        // below.
        ImageDecoder lastInput = null;
        for (int e = 0; e < referenceCount; e++) {
            ContextualInstruction segment = Sequencer.FindSegment(references[e]);
            if (segment.ItemCounter.SegmentType() == 0) {
                lastInput = (ImageDecoder)segment;
                for (int p = 0; p < lastInput.itemCount; p++) {
                    symbols[symbolIndex++] = lastInput.items[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // huffman selects Huffman tables instead of arithmetic coding for the whole segment.
        bool huffman = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key)) != 0;
        int heightSelection = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        int widthSelection = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        int sizeSelection = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        int aggregateSelection = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));

        // Selection 0 or 1 picks a standard table for height and width deltas; size and aggregate
        // tables are set only for selection 0.
        if (huffman) {
            if (heightSelection == 0) {
                heightTable = tableSource.TableD;
            } else if (heightSelection == 1) {
                heightTable = tableSource.TableE;
            }

            if (widthSelection == 0) {
                widthTable = tableSource.TableB;
            } else if (widthSelection == 1) {
                widthTable = tableSource.TableC;
            }

            if (sizeSelection == 0) {
                sizeTable = tableSource.TableA;
            }

            if (aggregateSelection == 0) {
                aggregateTable = tableSource.TableA;
            }
        }

        int contextUsed = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        int template = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));

        // In arithmetic mode generic contexts come from lastInput's table when reuse is flagged,
        // or are reset fresh; the id length is set before the decoder starts.
        if (!huffman) {
            if (contextUsed != 0 && lastInput != null) {
                ArithmeticDecoder.ResetGenericContexts(template, lastInput.genericTable);
            } else {
                ArithmeticDecoder.ResetGenericContexts(template, null);
            }
            ArithmeticDecoder.SetCodeLength(codeLength);
            ArithmeticDecoder.Start();
        }

        int refineAggregate = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        int refinementTemplate = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));

        // Refinement contexts are set up only when refinement or aggregation is used, with the
        // same reuse rule.
        if (refineAggregate != 0) {
            if (contextUsed != 0 && lastInput != null) {
                ArithmeticDecoder.ResetRefinementContexts(refinementTemplate, lastInput.refinementTable);
            } else {
                ArithmeticDecoder.ResetRefinementContexts(refinementTemplate, null);
            }
        }

        // widths is used only on the Huffman path without refinement, where bitmaps come later
        // from one collective bitmap.
        int[] widths = new int[tileCount];
        int height = 0;
        int index = 0;
        // Each pass is one height class: a delta is added to the running height, then symbols of
        // that height are decoded until a width delta has no value.
        while (index < tileCount) {
            int heightDelta;
            if (huffman) {
                heightDelta = HuffmanDecoder.Decode(heightTable).Value();
            } else {
                heightDelta = ArithmeticDecoder.Decode(ArithmeticDecoder.HeightContext()).Value();
            }
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            // firstIndex marks the start of this class so the collective bitmap can be sliced back
            // over symbols firstIndex to index - 1.
            int firstIndex = index;

            while (true) {
                Cursor widthDelta;
                if (huffman) {
                    widthDelta = HuffmanDecoder.Decode(widthTable);
                } else {
                    widthDelta = ArithmeticDecoder.Decode(ArithmeticDecoder.WidthContext());
                }

                if (!widthDelta.HasValue()) {
                    break;
                }

                // Stops the stream from defining more symbols than the header declared.
                CheckData(index < tileCount);

                // Widths accumulate within a class: deltas 3 then 2 give widths 3 and 5.
                width += widthDelta.Value();

                // Huffman without refinement only records the width here; the bitmap is filled
                // after the class ends.
                if (huffman && refineAggregate == 0) {
                    widths[index] = width;
                    totalWidth += width;
                } else if (refineAggregate == 1) {
                    int instanceCount;
                    if (huffman) {
                        instanceCount = HuffmanDecoder.Decode(aggregateTable).Value();
                    } else {
                        instanceCount = ArithmeticDecoder.Decode(ArithmeticDecoder.AggregateContext()).Value();
                    }

                    // One instance means the symbol refines an earlier symbol shifted by dx and
                    // dy; otherwise a text region with instanceCount placements is decoded.
                    if (instanceCount == 1) {
                        int symbolId;
                        int dx;
                        int dy;
                        if (huffman) {
                            // The Huffman path reads the id as codeLength raw bits and both
                            // offsets from TableO, then realigns the stream.
                            symbolId = Sequencer.ReadBits(codeLength);
                            dx = HuffmanDecoder.Decode(tableSource.TableO).Value();
                            dy = HuffmanDecoder.Decode(tableSource.TableO).Value();
                            Sequencer.AlignToByte();
                            ArithmeticDecoder.Start();
                        } else {
                            symbolId = (int)ArithmeticDecoder.DecodeId(codeLength, ArithmeticDecoder.IdContext());
                            dx = ArithmeticDecoder.Decode(ArithmeticDecoder.RefinementDxContext()).Value();
                            dy = ArithmeticDecoder.Decode(ArithmeticDecoder.RefinementDyContext()).Value();
                        }

                        // The reference may be any input or any new symbol already decoded, never
                        // the current or a later one.
                        CheckData(symbolId >= 0 && symbolId < inputCount + index);
                        PageState reference = symbols[symbolId];
                        PageState refined = new PageState(width, height, ArithmeticDecoder, HuffmanDecoder, GenericDecoder);
                        refined.DecodeRefinement(refinementTemplate, false, reference, dx, dy, offsetsA, offsetsB);
                        symbols[inputCount + index] = refined;
                    } else {
                        PageState aggregate = new PageState(width, height, ArithmeticDecoder, HuffmanDecoder, GenericDecoder);
                        // The text region sees only the first inputCount + index symbols, all
                        // decoded before this one.
                        aggregate.DecodeTextRegion(huffman, true, instanceCount, 0, inputCount + index, null, codeLength, symbols, 0, 0, false, 1, 0, tableSource.TableF, tableSource.TableH, tableSource.TableK, tableSource.TableO, tableSource.TableO, tableSource.TableO, tableSource.TableO, tableSource.TableA, refinementTemplate, offsetsA, offsetsB, Sequencer);
                        symbols[inputCount + index] = aggregate;
                    }
                } else {
                    // Arithmetic mode without refinement decodes each bitmap directly with the
                    // header template offsets.
                    PageState bitmap = new PageState(width, height, ArithmeticDecoder, HuffmanDecoder, GenericDecoder);
                    bitmap.DecodeGeneric(false, template, false, false, null, codeValuesA, codeValuesB, 0);
                    symbols[inputCount + index] = bitmap;
                }

                index++;
            }

            // After a Huffman class without refinement, one bitmap of totalWidth by height holds
            // all symbols of the class side by side.
            if (huffman && refineAggregate == 0) {
                int bitmapSize = HuffmanDecoder.Decode(sizeTable).Value();
                Sequencer.AlignToByte();
                PageState collective = new PageState(totalWidth, height, ArithmeticDecoder, HuffmanDecoder, GenericDecoder);

                // A nonzero size means compressed generic data of that many bytes; zero means raw
                // rows, each padded to a whole byte.
                if (bitmapSize != 0) {
                    collective.DecodeGeneric(true, 0, false, false, null, null, null, bitmapSize);
                } else {
                    int lastBit = totalWidth % 8;
                    int rowLength = (int)Math.Ceiling(totalWidth / 8d);
                    // For totalWidth 10 and height 2, rowLength is 2 and 4 bytes are read.
                    int size = height * (totalWidth + 7 >> 3);
                    short[] data = new short[size];
                    Sequencer.ReadBytes(data);
                    short[][] rows = bitmapReader.Allocate(height, rowLength);

                    int position = 0;
                    for (int row = 0; row < height; row++) {
                        for (int column = 0; column < rowLength; column++) {
                            rows[row][column] = data[position];
                            position++;
                        }
                    }

                    int x = 0;
                    int y = 0;
                    // Unpacks each byte most significant bit first, setting pixels left to right;
                    // the last byte of a row ends that row and resets x.
                    for (int row = 0; row < height; row++) {
                        for (int column = 0; column < rowLength; column++) {
                            short value = rows[row][column];
                            if (column == rowLength - 1) {
                                for (int bit = 7; bit >= lastBit; bit--) {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(x, y, pixel);
                                    x++;
                                }
                                y++;
                                x = 0;
                            } else {
                                for (int bit = 7; bit >= 0; bit--) {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(x, y, pixel);
                                    x++;
                                }
                            }
                        }
                    }
                }

                // Slices the collective bitmap at cumulative offsets: widths 3 and 5 give slices
                // starting at x 0 and x 3.
                int offset = 0;
                for (int k = firstIndex; k < index; k++) {
                    symbols[inputCount + k] = collective.Extract(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Export flags arrive as alternating run lengths over all symbols, starting with a run
        // that is skipped.
        items = new PageState[itemCount];
        int exported = 0;
        index = 0;
        bool export = false;
        // With 5 symbols and runs 2 and 3, symbols 0 and 1 are skipped and 2 to 4 exported; the
        // checks keep each run inside the remaining symbols and the free export slots.
        while (index < inputCount + tileCount) {
            int runLength;
            if (huffman) {
                runLength = HuffmanDecoder.Decode(tableSource.TableA).Value();
            } else {
                runLength = ArithmeticDecoder.Decode(ArithmeticDecoder.ExportContext()).Value();
            }

            CheckData(runLength >= 0 && runLength <= inputCount + tileCount - index);
            CheckData(!export || runLength <= itemCount - exported);

            if (export) {
                for (int k = 0; k < runLength; k++) {
                    items[exported++] = symbols[index++];
                }
            } else {
                index += runLength;
            }

            export = !export;
        }

        // When contexts are retained in arithmetic mode the tables are replaced by copies, the
        // refinement table only when refinement was used.
        int contextRetained = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        if (!huffman && contextRetained == 1) {
            genericTable = genericTable.Copy();
            if (refineAggregate == 1) {
                refinementTable = refinementTable.Copy();
            }
        }

        // Leaves the stream at a byte boundary once the segment is done.
        Sequencer.AlignToByte();
    }

    /// <summary>
    /// Reads the header in stream order: two flag bytes, optional template offset bytes, then the
    /// four-byte export and new symbol counts.
    /// </summary>
    private void ReadHeader() {
        int key = 15;
        short[] flagBytes = new short[2];
        Sequencer.ReadBytes(flagBytes);
        int flags = codeReader.ToInt16(flagBytes);
        flagReader.setFlags(flags);

        int huffman = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        int template = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));

        // Template offsets are present only in arithmetic mode.
        if (huffman == 0) {
            if (template == 0) {
                codeValuesA[0] = ReadSignedByte();
                codeValuesB[0] = ReadSignedByte();
                codeValuesA[1] = ReadSignedByte();
                codeValuesB[1] = ReadSignedByte();
                codeValuesA[2] = ReadSignedByte();
                codeValuesB[2] = ReadSignedByte();
                codeValuesA[3] = ReadSignedByte();
                codeValuesB[3] = ReadSignedByte();
            } else {
                codeValuesA[0] = ReadSignedByte();
                codeValuesB[0] = ReadSignedByte();
            }
        }

        int refineAggregate = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));
        int refinementTemplate = flagReader.GetFlagValue(PdfNamedAction.DecodeString("", key));

        // Refinement offsets are present only when refinement is used with template 0.
        if (refineAggregate != 0 && refinementTemplate == 0) {
            offsetsA[0] = ReadSignedByte();
            offsetsB[0] = ReadSignedByte();
            offsetsA[1] = ReadSignedByte();
            offsetsB[1] = ReadSignedByte();
        }

        short[] exportedBytes = new short[4];
        Sequencer.ReadBytes(exportedBytes);
        itemCount = codeReader.ToInt32(exportedBytes);

        short[] newBytes = new short[4];
        Sequencer.ReadBytes(newBytes);
        tileCount = codeReader.ToInt32(newBytes);

        // Negative counts are rejected before they size any array.
        CheckData(itemCount >= 0 && tileCount >= 0);
    }

    /// <summary>
    /// Every validation in the decoder goes through here, so malformed data ends decoding with
    /// InvalidDataException before an index or overflow error can occur.
    /// </summary>
    private static void CheckData(bool valid) {
        if (!valid) {
            throw new InvalidDataException("Symbol dictionary data is invalid.");
        }
    }

    /// <summary>
    /// Returns null until Decode has run.
    /// </summary>
    public PageState[] GetItems() {
        return items;
    }
}
