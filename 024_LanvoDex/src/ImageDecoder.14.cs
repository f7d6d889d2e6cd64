/*
 * Decodes a symbol dictionary segment. ReadHeader reads a flags word, adaptive-pixel offsets and
 * two symbol counts. DecodeBlocks then gathers the exported symbols of referred dictionaries and
 * decodes the new symbols one height class at a time, using either Huffman tables or the
 * arithmetic decoder, and finally picks the exported symbols through alternating run lengths.
 * Imported symbols come first in one shared bitmap array and new symbols follow, so a single
 * symbol ID can address both. The exported array is read back through GetSubBlocks and by later
 * dictionaries that refer to this segment.
 */
using System.Collections;
using System;
using System.IO;
internal class ImageDecoder : DecoderBase {
    /// <summary>
    /// Returns exportedCount, the number of symbols this segment exports as read by ReadHeader, not
    /// a pixel width.
    /// </summary>
    internal int GetWidth() {
        return exportedCount;
    }
    internal void SetWidth(int p1) {
        exportedCount = p1;
    }
    /// <summary>
    /// Sets up the flag reader, the standard tables, the byte packer and the row helper. It also
    /// sizes the adaptive-pixel arrays: four offset pairs for generic coding and two for refinement
    /// coding.
    /// </summary>
    public ImageDecoder(DocumentContext context) : base(context) {
        flags = new FlagReader();
        tables = new TableSet();
        packer = new BitPacker();
        segments = new SegmentTable();
        atX = new short[4];
        atY = new short[4];
        refAtX = new short[2];
        refAtY = new short[2];
    }
    /// <summary>
    /// Calls ReadHeader first, because every flag lookup and both counts below depend on the values
    /// it stores.
    /// </summary>
    public override void DecodeBlocks() {
        ReadHeader();
        ArrayList listBand = new ArrayList();
        int importedCount = 0;
        // Referred segments of type 0 are input dictionaries whose exports are imported. The cast
        // assumes each such segment is an ImageDecoder.
        int nBands = header.GetReferredCount();
        int[] csizes = header.GetReferredSegments();
        for (int b0 = 0; b0 < nBands; b0++) {
            DecoderBase atable = reader.FindSegment(csizes[b0]);
            int subtype = atable.header.GetSegmentType();
            if (subtype == 0) {
                int referredExported = ((ImageDecoder) atable).exportedCount;
                // Checks for overflow before adding, so the running import total can never wrap
                // past int.MaxValue.
                if (referredExported < 0 || referredExported > int.MaxValue - importedCount) {
                    throw new InvalidDataException("Invalid symbol count in symbol dictionary segment.");
                }
                importedCount += referredExported;
            }
            else if (subtype == 53) {
                listBand.Add(atable);
            }
        }
        // Rejects negative counts, a total that would overflow, and exporting more symbols than
        // are imported plus newly defined.
        if (newCount < 0 || exportedCount < 0 || newCount > int.MaxValue - importedCount || exportedCount > importedCount + newCount) {
            throw new InvalidDataException("Invalid symbol count in symbol dictionary segment.");
        }
        int codeLength = 0;
        int i = 1;
        // codeLength becomes the number of bits needed to address every symbol. For a total of 5,
        // range goes 1, 2, 4, 8, so codeLength is 3. For a total of 1 or 0 it stays 0.
        long range = 1;
        while (range < importedCount + newCount) {
            codeLength++;
            range <<= 1;
        }
        DecodedBlock[] bitmaps = new DecodedBlock[importedCount + newCount];
        int bitmapIndex = 0;
        ImageDecoder inputDictionary = null;
        // This second pass copies imported bitmaps in reference order, so their indices match the
        // symbol IDs that refinement and aggregate coding use. inputDictionary ends up as the last
        // type-0 segment.
        for (i = 0; i < nBands; i++) {
            DecoderBase referred = reader.FindSegment(csizes[i]);
            if (referred.header.GetSegmentType() == 0) {
                inputDictionary = (ImageDecoder) referred;
                for (int p = 0; p < inputDictionary.exportedCount; p++) {
                    bitmaps[bitmapIndex++] = inputDictionary.symbols[p];
                }
            }
        }
        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
        int heightSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        int widthSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        int sizeSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        int aggregateSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        // In Huffman mode, each selection value of 0 or 1 picks one of the standard tables. Any
        // other value leaves that table null.
        if (huffman) {
            if (heightSelection == 0) {
                heightTable = tables.TableD;
            }
            else if (heightSelection == 1) {
                heightTable = tables.TableE;
            }
            else {
                heightTable = null;
            }
            if (widthSelection == 0) {
                widthTable = tables.TableB;
            }
            else if (widthSelection == 1) {
                widthTable = tables.TableC;
            }
            else {
                widthTable = null;
            }
            if (sizeSelection == 0) {
                sizeTable = tables.TableA;
            }
            else {
                sizeTable = null;
            }
            if (aggregateSelection == 0) {
                aggregateTable = tables.TableA;
            }
            else {
                aggregateTable = null;
            }
        }
        int contextUsed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        // Generic statistics are seeded from the input dictionary's retained context only when the
        // flag is set and such a dictionary exists. Otherwise they start fresh. The integer
        // statistics are sized from codeLength before the decoder starts.
        if (!huffman) {
            if (contextUsed != 0 && inputDictionary != null) {
                arithmeticDecoder.ResetGenericStats(template, inputDictionary.genericContext);
            }
            else {
                arithmeticDecoder.ResetGenericStats(template, (PatternState) null);
            }
            arithmeticDecoder.ResetIntStats(codeLength);
            arithmeticDecoder.Start();
        }
        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (refinementAggregate != 0) {
            if (contextUsed != 0 && inputDictionary != null) {
                arithmeticDecoder.ResetRefinementStats(refinementTemplate, inputDictionary.refinementContext);
            }
            else {
                arithmeticDecoder.ResetRefinementStats(refinementTemplate, (PatternState) null);
            }
        }
        // deltaWidths holds each new symbol's width. The collective-bitmap path needs it to cut
        // its slices.
        int[] deltaWidths = new int[newCount];
        int height = 0;
        i = 0;
        // Each outer pass is one height class. A height delta is added to the running height, then
        // widths are decoded until an out-of-band result ends the class. Example: deltas 7 then 2
        // give classes of height 7 and 9.
        while (i < newCount) {
            int heightDelta = 0;
            if (huffman) {
                heightDelta = huffmanDecoder.Decode(heightTable).GetValue();
            }
            else {
                heightDelta = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetHeightDeltaStats()).GetValue();
            }
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstInClass = i;
            while (true) {
                int widthDelta = 0;
                BitCursor result;
                if (huffman) {
                    result = huffmanDecoder.Decode(widthTable);
                }
                else {
                    result = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetWidthDeltaStats());
                }
                if (!result.HasValue()) {
                    break;
                }
                // A width that arrives after all newCount symbols are filled would write past
                // deltaWidths and the new-symbol slots.
                if (i >= newCount) {
                    throw new InvalidDataException("Too many symbols in symbol dictionary segment.");
                }
                widthDelta = result.GetValue();
                width += widthDelta;
                // In Huffman mode without refinement, only the width is stored here. The pixels
                // come later from the shared collective bitmap.
                if (huffman && refinementAggregate == 0) {
                    deltaWidths[i] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate == 1) {
                    int instanceCount = 0;
                    if (huffman) {
                        instanceCount = huffmanDecoder.Decode(aggregateTable).GetValue();
                    }
                    else {
                        instanceCount = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetAggregateStats()).GetValue();
                    }
                    // An instance count of 1 means the symbol is a refinement of one earlier
                    // symbol shifted by (referenceDX, referenceDY). Larger counts decode the
                    // symbol as a small text region built from earlier symbols.
                    if (instanceCount == 1) {
                        int symbolId = 0;
                        int referenceDX = 0;
                        int referenceDY = 0;
                        if (huffman) {
                            symbolId = reader.ReadBits(codeLength);
                            referenceDX = huffmanDecoder.Decode(tables.TableO).GetValue();
                            referenceDY = huffmanDecoder.Decode(tables.TableO).GetValue();
                            // In Huffman mode the reader is realigned to a byte and the arithmetic
                            // decoder restarted before the refinement region is read from the
                            // following bytes.
                            reader.ConsumeRemainingBits();
                            arithmeticDecoder.Start();
                        }
                        else {
                            symbolId = (int) arithmeticDecoder.DecodeId((long) codeLength, arithmeticDecoder.GetIdStats());
                            referenceDX = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetRefinementXStats()).GetValue();
                            referenceDY = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetRefinementYStats()).GetValue();
                        }
                        // A reference may only name an imported symbol or a new symbol already
                        // decoded, meaning an index below importedCount + i.
                        if (symbolId < 0 || symbolId >= importedCount + i) {
                            throw new InvalidDataException("Invalid symbol reference in symbol dictionary segment.");
                        }
                        DecodedBlock reference = bitmaps[symbolId];
                        DecodedBlock refined = new DecodedBlock(width, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
                        refined.ReadRefinementRegion(refinementTemplate, false, reference, referenceDX, referenceDY, refAtX, refAtY);
                        // New symbol i is stored at importedCount + i, after all imported symbols.
                        bitmaps[importedCount + i] = refined;
                    }
                    else {
                        DecodedBlock aggregate = new DecodedBlock(width, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
                        aggregate.ReadTextRegion(huffman, true, instanceCount, 0, importedCount + i, (int[][]) null, codeLength, bitmaps, 0, 0, false, 1, 0, tables.TableF, tables.TableH, tables.TableK, tables.TableO, tables.TableO, tables.TableO, tables.TableO, tables.TableA, refinementTemplate, refAtX, refAtY, reader);
                        bitmaps[importedCount + i] = aggregate;
                    }
                }
                else {
                    DecodedBlock symbol = new DecodedBlock(width, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
                    symbol.ReadGenericBitmap(false, template, false, false, (DecodedBlock) null, atX, atY, 0);
                    bitmaps[importedCount + i] = symbol;
                }
                i++;
            }
            // The class's symbols are packed side by side in one bitmap totalWidth wide. A size of
            // 0 means the bitmap is stored uncompressed. Otherwise it is read as generic data of
            // collectiveSize bytes.
            if (huffman && refinementAggregate == 0) {
                int collectiveSize = huffmanDecoder.Decode(sizeTable).GetValue();
                reader.ConsumeRemainingBits();
                DecodedBlock collective = new DecodedBlock(totalWidth, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
                if (collectiveSize != 0) {
                    collective.ReadGenericBitmap(true, 0, false, false, (DecodedBlock) null, (short[]) null, (short[]) null, collectiveSize);
                }
                else {
                    // Uses long arithmetic so that a huge height or width is rejected before the
                    // byte buffer is allocated.
                    if (height < 0 || totalWidth < 0 || (long) height * ((totalWidth + 7L) >> 3) > int.MaxValue) {
                        throw new InvalidDataException("Invalid collective bitmap size in symbol dictionary segment.");
                    }
                    // Each row is padded to whole bytes. For totalWidth 10: bytesPerRow is 2,
                    // lastBits is 2, and the final byte's loop runs bits 7 to 6, giving 10 pixels.
                    // When lastBits is 0, the bound (8-0)%8 is 0, so all 8 bits are used.
                    int lastBits = totalWidth % 8;
                    int bytesPerRow = (int) Math.Ceiling(totalWidth / 8d);
                    int size = height * ((totalWidth + 7) >> 3);
                    short[] data = new short[size];
                    reader.ReadBytes(data);
                    short[][] pixels = segments.CreateRows(height, bytesPerRow);
                    int q = 0;
                    for (int row = 0; row < height; row++) {
                        for (int col = 0; col < bytesPerRow; col++) {
                            pixels[row][col] = data[q];
                            q++;
                        }
                    }
                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++) {
                        for (int col = 0; col < bytesPerRow; col++) {
                            if (col == bytesPerRow - 1) {
                                short pixelValue = pixels[row][col];
                                // Pixels are taken from the most significant bit down, so bit 7 of
                                // each byte is the leftmost pixel.
                                for (int bit = 7; bit >= (8 - lastBits) % 8; bit--) {
                                    short mask = (short) (1 << bit);
                                    int pixelSample = (pixelValue & mask) >> bit;
                                    collective.SetPixel(x, y, pixelSample);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                            else {
                                short pixelValue = pixels[row][col];
                                for (int bit = 7; bit >= 0; bit--) {
                                    short mask = (short) (1 << bit);
                                    int pixelSample = (pixelValue & mask) >> bit;
                                    collective.SetPixel(x, y, pixelSample);
                                    x++;
                                }
                            }
                        }
                    }
                }
                // Slices are cut left to right in decode order. For widths 3 and 5, the slices
                // start at offsets 0 and 3.
                int offset = 0;
                for (; firstInClass < i; firstInClass++) {
                    bitmaps[importedCount + firstInClass] = collective.GetSlice(offset, 0, deltaWidths[firstInClass], height);
                    offset += deltaWidths[firstInClass];
                }
            }
        }
        symbols = new DecodedBlock[exportedCount];
        int exportIndex = i = 0;
        bool exportFlag = false;
        // Export flags are run-length coded over all symbols, alternating between not exported and
        // exported, starting with not exported. For a total of 5 with runs 2 and 3, the first two
        // are skipped and the last three are exported.
        while (i < importedCount + newCount) {
            int runLength = 0;
            if (huffman) {
                runLength = huffmanDecoder.Decode(tables.TableA).GetValue();
            }
            else {
                runLength = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetExportStats()).GetValue();
            }
            // Each run must fit within the symbols left and, when exporting, within the free
            // export slots, so neither array index can overrun.
            if (runLength < 0 || runLength > importedCount + newCount - i || (exportFlag && runLength > exportedCount - exportIndex)) {
                throw new InvalidDataException("Invalid export run length in symbol dictionary segment.");
            }
            if (exportFlag) {
                for (int count = 0; count < runLength; count++) {
                    symbols[exportIndex++] = bitmaps[i++];
                }
            }
            else {
                i += runLength;
            }
            exportFlag = !exportFlag;
        }
        int contextRetained = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        // When contexts are retained in arithmetic mode, copies are kept so that a later
        // dictionary using this one as input can seed its statistics from them.
        if (!huffman && contextRetained == 1) {
            genericContext = genericContext.Copy();
            if (refinementAggregate == 1) {
                refinementContext = refinementContext.Copy();
            }
        }
        // Leaves the reader on a byte boundary at the end of the segment data.
        reader.ConsumeRemainingBits();
    }
    /// <summary>
    /// Fills the flags, adaptive-pixel offsets and counts that DecodeBlocks relies on. The field
    /// order is fixed: two flag bytes, the offsets, then two 4-byte counts.
    /// </summary>
    private void ReadHeader() {
        short[] flagBytes = new short[2];
        reader.ReadBytes(flagBytes);
        int flagValue = packer.PackShort(flagBytes);
        flags.setFlags(flagValue);
        int huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        // Adaptive offsets are present only in arithmetic mode: one pair when the template is
        // nonzero, four pairs when it is 0.
        if (huffman == 0) {
            if (template != 0) {
                atX[0] = ReadSignedByte();
                atY[0] = ReadSignedByte();
            }
            else {
                atX[0] = ReadSignedByte();
                atY[0] = ReadSignedByte();
                atX[1] = ReadSignedByte();
                atY[1] = ReadSignedByte();
                atX[2] = ReadSignedByte();
                atY[2] = ReadSignedByte();
                atX[3] = ReadSignedByte();
                atY[3] = ReadSignedByte();
            }
        }
        int refinementAggregate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        // Refinement offsets are present only when refinement is used with template 0.
        if (refinementAggregate != 0 && refinementTemplate == 0) {
            refAtX[0] = ReadSignedByte();
            refAtY[0] = ReadSignedByte();
            refAtX[1] = ReadSignedByte();
            refAtY[1] = ReadSignedByte();
        }
        short[] exportedBytes = new short[4];
        reader.ReadBytes(exportedBytes);
        exportedCount = packer.PackInt(exportedBytes);
        short[] newBytes = new short[4];
        reader.ReadBytes(newBytes);
        newCount = packer.PackInt(newBytes);
        // A packed value above int.MaxValue would come back negative, so both counts are checked
        // here as well.
        if (exportedCount < 0 || newCount < 0) {
            throw new InvalidDataException("Invalid symbol count in symbol dictionary segment.");
        }
    }
    /// <summary>
    /// Returns the exported symbols in export order, as filled at the end of DecodeBlocks.
    /// </summary>
    public DecodedBlock[] GetSubBlocks() {
        return symbols;
    }
}
