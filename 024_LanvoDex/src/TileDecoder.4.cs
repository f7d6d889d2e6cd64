/*
 * Decodes a dictionary of bitmaps and keeps the ones it exports for later segments to read through
 * GetEntries. Decode first calls ReadHeader, which sets the flags, the offset pairs and the two
 * counts. It then collects the symbols exported by referenced kind-0 segments and appends newly
 * decoded symbols after them, grouped into height classes. Every value comes either from
 * DataSink's context-based integer decoding or from SymbolReader's tables, depending on the
 * huffman flag. Alternating skip and export run lengths then choose which symbols go into
 * exported. When the retained flag is set on the non-huffman path, the generic and refinement
 * contexts are replaced by copies, which a later dictionary can pick up.
 */
using System;

internal partial class TileDecoder : ContextualOperationBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCount() {
        return exportCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCount(int value) {
        exportCount = value;
    }

    /// <summary>
    /// The four offset pairs serve the generic template and the two pairs serve refinement;
    /// ReadHeader fills only the entries its flags call for.
    /// </summary>
    public TileDecoder(ExecutionContext context) : base(context) {
        flags = new FlagReader();
        tables = new ReferenceTable();
        codec = new CodeCodec();
        matrixBuilder = new MatrixBuilder();
        atX = new short[4];
        atY = new short[4];
        refinementAtX = new short[2];
        refinementAtY = new short[2];
    }

    public override void Decode() {
        ReadHeader();
        int inputCount = 0;
        int referenceCount = IterationLimits.GetReferenceCount();
        int[] references = IterationLimits.GetReferences();
        int i;

        int seed = 2;
        // Only referenced segments of kind 0 contribute, and each of them must be a TileDecoder or
        // the cast throws; their export counts add up to the number of input symbols.
        for (int e = 0; e < referenceCount; e++) {
            ContextualOperationBase segment = BitmapHelper.FindSegment(references[e]);
            if (segment.IterationLimits.GetKind() == 0) {
                inputCount += ((TileDecoder)segment).exportCount;
            }
        }

        // The long cast keeps the sum from overflowing, and the export count cannot exceed the
        // total number of symbols; with 3 inputs and 5 new symbols, at most 8 may be exported.
        if (newCount < 0 || exportCount < 0 || (long)inputCount + newCount > int.MaxValue || exportCount > inputCount + newCount) {
            throw new InvalidOperationException("Invalid symbol dictionary counts.");
        }

        int codeLength = 0;
        // codeLength is the number of bits needed to index every symbol: a total of 5 gives i
        // values 1, 2, 4, 8 and codeLength 3, while a total of 0 or 1 gives 0.
        for (i = 1; i < inputCount + newCount; i <<= 1) {
            codeLength++;
        }

        // Input symbols fill the array first, in reference order, and new symbol i goes at
        // inputCount + i, so every index below the current one is already filled.
        BitRow[] symbols = new BitRow[inputCount + newCount];
        int symbolIndex = 0;
        // Ends as the last kind-0 reference; only its contexts can be reused below.
        TileDecoder lastDictionary = null;
        for (i = 0; i < referenceCount; i++) {
            ContextualOperationBase segment = BitmapHelper.FindSegment(references[i]);
            if (segment.IterationLimits.GetKind() == 0) {
                lastDictionary = (TileDecoder)segment;
                for (int p = 0; p < lastDictionary.exportCount; p++) {
                    symbols[symbolIndex++] = lastDictionary.exported[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed)) != 0;
        int heightSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        int widthSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        int sizeSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        int aggregateSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));

        // Selections 0 and 1 map to preset tables, and any other selection leaves the table null.
        if (huffman) {
            if (heightSelection == 0) {
                heightTable = tables.Table4;
            } else if (heightSelection == 1) {
                heightTable = tables.Table5;
            } else {
                heightTable = null;
            }
            if (widthSelection == 0) {
                widthTable = tables.Table2;
            } else if (widthSelection == 1) {
                widthTable = tables.Table3;
            } else {
                widthTable = null;
            }
            if (sizeSelection == 0) {
                sizeTable = tables.Table1;
            } else {
                sizeTable = null;
            }
            if (aggregateSelection == 0) {
                aggregateTable = tables.Table1;
            } else {
                aggregateTable = null;
            }
        }

        int contextUsed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        // Contexts are set up only on the non-huffman path: if contextUsed is set and an earlier
        // dictionary exists, its generic context is passed on, otherwise null is. The code length
        // configures DecodeId.
        if (!huffman) {
            if (contextUsed != 0 && lastDictionary != null) {
                DataSink.SetGenericContext(template, lastDictionary.genericContext);
            } else {
                DataSink.SetGenericContext(template, (PdfFormField)null);
            }
            DataSink.SetCodeLength(codeLength);
            DataSink.Reset();
        }

        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        // The refinement context follows the same reuse rule, but only when refinementAggregate is
        // set.
        if (refinementAggregate != 0) {
            if (contextUsed != 0 && lastDictionary != null) {
                DataSink.SetRefinementContext(refinementTemplate, lastDictionary.refinementContext);
            } else {
                DataSink.SetRefinementContext(refinementTemplate, (PdfFormField)null);
            }
        }

        // Widths are only recorded on the huffman path without refinement, where the symbols of
        // one class are later cut from one shared bitmap.
        int[] widths = new int[newCount];
        int height = 0;
        i = 0;
        // Each pass decodes one height class. The delta height accumulates across classes, so
        // deltas 5 then 2 give classes of height 5 and 7. The inner loop adds delta widths until a
        // decoded value has no value, which ends the class.
        while (i < newCount) {
            int deltaHeight = 0;
            if (!huffman) {
                deltaHeight = DataSink.DecodeInteger(DataSink.GetHeightContext()).GetValue();
            } else {
                deltaHeight = SymbolReader.Decode(heightTable).GetValue();
            }
            height += deltaHeight;
            if (height < 0) {
                throw new InvalidOperationException("Invalid symbol height.");
            }
            int width = 0;
            int totalWidth = 0;
            int firstIndex = i;

            while (true) {
                ValueCursor deltaWidth;
                if (!huffman) {
                    deltaWidth = DataSink.DecodeInteger(DataSink.GetWidthContext());
                } else {
                    deltaWidth = SymbolReader.Decode(widthTable);
                }
                if (!deltaWidth.HasValue()) {
                    break;
                }
                // A width value after all new symbols are decoded means the class claims more
                // symbols than newCount.
                if (i >= newCount) {
                    throw new InvalidOperationException("Too many symbols in height class.");
                }
                width += deltaWidth.GetValue();
                if (width < 0) {
                    throw new InvalidOperationException("Invalid symbol width.");
                }

                // There are three cases: record the width for the shared bitmap, decode an
                // aggregate or a refinement, or decode a generic bitmap directly.
                if (huffman && refinementAggregate == 0) {
                    widths[i] = width;
                    totalWidth += width;
                } else if (refinementAggregate == 1) {
                    // A count other than 1 decodes a text region that draws on symbols decoded so
                    // far; a count of exactly 1 refines one earlier symbol, shifted by refineX and
                    // refineY.
                    int instanceCount = 0;
                    if (!huffman) {
                        instanceCount = DataSink.DecodeInteger(DataSink.GetAggregateContext()).GetValue();
                    } else {
                        instanceCount = SymbolReader.Decode(aggregateTable).GetValue();
                    }
                    if (instanceCount != 1) {
                        BitRow aggregate = new BitRow(width, height, DataSink, SymbolReader, Settings);
                        aggregate.DecodeText(huffman, true, instanceCount, 0, inputCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, tables.Table6, tables.Table8, tables.Table11, tables.Table15, tables.Table15, tables.Table15, tables.Table15, tables.Table1, refinementTemplate, refinementAtX, refinementAtY, BitmapHelper);
                        symbols[inputCount + i] = aggregate;
                    } else {
                        int symbolId = 0;
                        int refineX = 0;
                        int refineY = 0;
                        if (!huffman) {
                            symbolId = (int)DataSink.DecodeId((long)codeLength, DataSink.GetIdContext());
                            refineX = DataSink.DecodeInteger(DataSink.GetRefineXContext()).GetValue();
                            refineY = DataSink.DecodeInteger(DataSink.GetRefineYContext()).GetValue();
                        } else {
                            symbolId = BitmapHelper.ReadBits(codeLength);
                            refineX = SymbolReader.Decode(tables.Table15).GetValue();
                            refineY = SymbolReader.Decode(tables.Table15).GetValue();
                            BitmapHelper.Align();
                            DataSink.Reset();
                        }
                        // Only symbols already decoded may be referenced, so the ID must be below
                        // inputCount + i; the symbol being built cannot refer to itself.
                        if (symbolId < 0 || symbolId >= inputCount + i) {
                            throw new InvalidOperationException("Invalid symbol reference.");
                        }
                        BitRow reference = symbols[symbolId];
                        BitRow refined = new BitRow(width, height, DataSink, SymbolReader, Settings);
                        refined.DecodeRefinement(refinementTemplate, false, reference, refineX, refineY, refinementAtX, refinementAtY);
                        symbols[inputCount + i] = refined;
                    }
                } else {
                    BitRow symbol = new BitRow(width, height, DataSink, SymbolReader, Settings);
                    symbol.DecodeGeneric(false, template, false, false, (BitRow)null, atX, atY, 0);
                    symbols[inputCount + i] = symbol;
                }
                i++;
            }

            // A nonzero bitmapSize decodes the class bitmap in the mode selected by the true first
            // argument, using bitmapSize; a zero size reads the bitmap as packed bytes.
            if (huffman && refinementAggregate == 0) {
                int bitmapSize = SymbolReader.Decode(sizeTable).GetValue();
                BitmapHelper.Align();
                BitRow collective = new BitRow(totalWidth, height, DataSink, SymbolReader, Settings);
                if (bitmapSize != 0) {
                    collective.DecodeGeneric(true, 0, false, false, (BitRow)null, (short[])null, (short[])null, bitmapSize);
                } else {
                    int remainder = totalWidth % 8;
                    // For totalWidth 13 and height 4, bytesPerRow is 2, remainder is 5 and size is
                    // 8 bytes.
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    int size = height * (totalWidth + 7 >> 3);
                    short[] data = new short[size];
                    BitmapHelper.ReadBytes(data);
                    short[][] rows = matrixBuilder.Create(height, bytesPerRow);
                    int position = 0;
                    for (int row = 0; row < height; row++) {
                        for (int column = 0; column < bytesPerRow; column++) {
                            rows[row][column] = data[position];
                            position++;
                        }
                    }

                    // Bytes before the last one in a row each give eight pixels, most significant
                    // bit first. The last byte reads from bit 7 down to remainder, then the loop
                    // moves to the next row.
                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++) {
                        for (int column = 0; column < bytesPerRow; column++) {
                            if (column != bytesPerRow - 1) {
                                short value = rows[row][column];
                                for (int bit = 7; bit >= 0; bit--) {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(x, y, pixel);
                                    x++;
                                }
                            } else {
                                short value = rows[row][column];
                                for (int bit = 7; bit >= remainder; bit--) {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(x, y, pixel);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // Each symbol is cut from the shared bitmap side by side: widths 3 and 5 give
                // regions starting at x 0 and x 3.
                int offset = 0;
                for (int k = firstIndex; k < i; k++) {
                    symbols[inputCount + k] = collective.GetRegion(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Runs alternate, starting with a skip. With 8 symbols and runs 2, 3, 3, symbols 0–1 are
        // skipped, 2–4 are exported and 5–7 are skipped, and the loop ends once i reaches the
        // total.
        exported = new BitRow[exportCount];
        int exportIndex = 0;
        i = 0;
        bool export = false;
        while (i < inputCount + newCount) {
            int run = 0;
            if (!huffman) {
                run = DataSink.DecodeInteger(DataSink.GetExportContext()).GetValue();
            } else {
                run = SymbolReader.Decode(tables.Table1).GetValue();
            }
            // A run may not go past the symbol count, and an export run may not overfill exported.
            if (run < 0 || run > inputCount + newCount - i || (export && run > exportCount - exportIndex)) {
                throw new InvalidOperationException("Invalid export run length.");
            }
            if (!export) {
                i += run;
            } else {
                for (int k = 0; k < run; k++) {
                    exported[exportIndex++] = symbols[i++];
                }
            }
            export = !export;
        }

        int retained = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", seed));
        // Replacing the contexts with copies is what a later dictionary reads through
        // lastDictionary when its contextUsed flag is set.
        if (!huffman && retained == 1) {
            genericContext = genericContext.Copy();
            if (refinementAggregate == 1) {
                refinementContext = refinementContext.Copy();
            }
        }
        BitmapHelper.Align();
    }

    /// <summary>
    /// Reads the header in a fixed order: a two-byte flags word, then the offset pairs the flags
    /// call for, then the 32-bit export and new counts. Changing this order would misread every
    /// later field. A nonzero template reads one generic pair and a zero template reads four;
    /// refinement pairs are read only when refinementAggregate is set and refinementTemplate is 0.
    /// </summary>
    private void ReadHeader() {
        short[] flagBytes = new short[2];
        BitmapHelper.ReadBytes(flagBytes);
        int flagValue = codec.ToInt16(flagBytes);
        flags.SetFlags(flagValue);
        int huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        if (huffman == 0) {
            if (template != 0) {
                atX[0] = ReadOffset();
                atY[0] = ReadOffset();
            } else {
                atX[0] = ReadOffset();
                atY[0] = ReadOffset();
                atX[1] = ReadOffset();
                atY[1] = ReadOffset();
                atX[2] = ReadOffset();
                atY[2] = ReadOffset();
                atX[3] = ReadOffset();
                atY[3] = ReadOffset();
            }
        }
        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        if (refinementAggregate != 0 && refinementTemplate == 0) {
            refinementAtX[0] = ReadOffset();
            refinementAtY[0] = ReadOffset();
            refinementAtX[1] = ReadOffset();
            refinementAtY[1] = ReadOffset();
        }
        short[] exportBytes = new short[4];
        BitmapHelper.ReadBytes(exportBytes);
        int exported = codec.ToInt32(exportBytes);
        exportCount = exported;
        short[] newBytes = new short[4];
        BitmapHelper.ReadBytes(newBytes);
        int created = codec.ToInt32(newBytes);
        newCount = created;
    }

    /// <summary>
    /// Returns the array Decode fills; symbols from other dictionaries appear here only if they
    /// were exported again.
    /// </summary>
    public BitRow[] GetEntries() {
        return exported;
    }
}
