/*
 * Decodes a symbol dictionary segment into an array of bitmaps. DecodeBlocks first calls ReadFlags
 * for the flag word, adaptive pixel offsets and the two symbol counts, then gathers the symbols
 * exported by referred type-0 segments. New symbols are decoded one height class at a time with
 * the Huffman or the arithmetic decoder, as generic, refinement or aggregate regions, or as one
 * collective bitmap cut into slices. Alternating export runs then choose which input and new
 * symbols go into the blocks array, which GetBlocks returns and which later dictionaries count
 * through rowCount.
 */
namespace pdfLib {
using System;

internal partial class CodeBlockDecoder : ColorMap
{
    /// <summary>
    /// Number of symbols this dictionary exports, read by ReadFlags. It sizes the blocks array, and
    /// a later dictionary that refers to this one adds it to its own input count.
    /// </summary>
    internal int RowCount
    {
        get
        {
            return this.rowCount;
        }
        set
        {
            this.rowCount = value;
        }
    }

    /// <summary>
    /// The atX/atY arrays hold four adaptive pixel offset pairs for generic regions and
    /// refinementAtX/refinementAtY hold two pairs for refinement regions; ReadFlags fills only the
    /// pairs the flags call for.
    /// </summary>
    public CodeBlockDecoder(DecodeContext A_0) : base(A_0)
    {
        this.flags = new FlagStore2();
        this.tableSet = new OffsetTable();
        this.packer = new FlagPacker();
        this.matrixBuilder = new SubtableBuilder();
        this.atX = new short[4];
        this.atY = new short[4];
        this.refinementAtX = new short[2];
        this.refinementAtY = new short[2];
    }

    public override void DecodeBlocks()
    {
        int key = 15;
        // ReadFlags must run first: it sets rowCount, newRowCount and the offset arrays that
        // everything below relies on.
        this.ReadFlags();
        int inputCount = 0;
        int referredCount = this.header.GetReferredCount();
        int[] referred = this.header.GetReferredSegments();
        // Only referred segments of type 0 count as inputs; each is cast to CodeBlockDecoder and
        // adds its exported rowCount. Referrals exporting 3 and 5 symbols give inputCount 8.
        for (int index = 0; index < referredCount; index++)
        {
            ColorMap segment = this.reader.FindSegment(referred[index]);
            if (segment.header.GetSegmentType() == 0)
            {
                inputCount += ((CodeBlockDecoder) segment).rowCount;
            }
        }

        // Rejects negative counts, a sum that would pass int.MaxValue, and an export count larger
        // than all available symbols. Testing newRowCount against int.MaxValue - inputCount avoids
        // computing the overflowing sum itself.
        if (this.newRowCount < 0 || this.rowCount < 0 || inputCount < 0 || this.newRowCount > int.MaxValue - inputCount || this.rowCount > inputCount + this.newRowCount)
        {
            throw new InvalidOperationException("Symbol dictionary symbol counts are out of range.");
        }

        // codeLength is the bit width of a symbol index, the smallest n with 2^n at least the
        // total. For 10 symbols step runs 1, 2, 4, 8, 16, so codeLength is 4; a total of 0 or 1
        // gives 0.
        int codeLength = 0;
        for (int step = 1; step < inputCount + this.newRowCount; step <<= 1)
        {
            codeLength++;
        }

        // Input symbols fill the front of bitmaps in referral order; the new symbol with index i
        // goes at inputCount + i.
        Canvas5[] bitmaps = new Canvas5[inputCount + this.newRowCount];
        int current = 0;
        CodeBlockDecoder input = null;
        for (int index = 0; index < referredCount; index++)
        {
            ColorMap segment = this.reader.FindSegment(referred[index]);
            if (segment.header.GetSegmentType() == 0)
            {
                // input ends up as the last type-0 referred segment, whose stored statistics can
                // seed the arithmetic decoder below.
                input = (CodeBlockDecoder) segment;
                for (int j = 0; j < input.rowCount; j++)
                {
                    bitmaps[current++] = input.blocks[j];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int heightSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int widthSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int sizeSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int aggregateSelection = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // Each table selector value of 0 or 1 picks a fixed table from tableSet; any other value
        // leaves that table null.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = this.tableSet.TableD;
            }
            else if (heightSelection == 1)
            {
                heightTable = this.tableSet.TableE;
            }

            if (widthSelection == 0)
            {
                widthTable = this.tableSet.TableB;
            }
            else if (widthSelection == 1)
            {
                widthTable = this.tableSet.TableC;
            }

            if (sizeSelection == 0)
            {
                sizeTable = this.tableSet.TableA;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = this.tableSet.TableA;
            }
        }

        int contextUsed = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int template = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // In arithmetic mode the generic statistics come from the last input dictionary when the
        // flag read into contextUsed is set and such an input exists, and are fresh otherwise.
        // Integer statistics are sized by codeLength, and Start begins decoding at the current
        // position.
        if (!huffman)
        {
            if (contextUsed != 0 && input != null)
            {
                this.arithmeticDecoder.ResetGenericStats(template, input.genericStats);
            }
            else
            {
                this.arithmeticDecoder.ResetGenericStats(template, (PageState) null);
            }
            this.arithmeticDecoder.ResetIntStats(codeLength);
            this.arithmeticDecoder.Start();
        }

        int refinement = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int refinementTemplate = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // Refinement statistics follow the same inherit-or-reset choice, but only when refinement
        // is enabled.
        if (refinement != 0)
        {
            if (contextUsed != 0 && input != null)
            {
                this.arithmeticDecoder.ResetRefinementStats(refinementTemplate, input.refinementStats);
            }
            else
            {
                this.arithmeticDecoder.ResetRefinementStats(refinementTemplate, (PageState) null);
            }
        }

        // widths is filled only in Huffman mode without refinement, where it records each symbol's
        // width for slicing the collective bitmap.
        int[] widths = new int[this.newRowCount];
        int height = 0;
        int i = 0;
        // The outer loop handles one height class. height accumulates the decoded deltas, so
        // deltas 5 then 3 give classes of height 5 and 8.
        while (i < this.newRowCount)
        {
            int heightDelta;
            if (huffman)
            {
                heightDelta = this.huffmanDecoder.DecodeInt(heightTable).GetLimit();
            }
            else
            {
                heightDelta = this.arithmeticDecoder.DecodeInt(this.arithmeticDecoder.GetHeightStats()).GetLimit();
            }
            height += heightDelta;
            // width restarts at 0 for each height class and grows by each decoded delta, so deltas
            // 4, 2 and 1 give symbols 4, 6 and 7 wide.
            int width = 0;
            int totalWidth = 0;
            int first = i;

            while (true)
            {
                Limiter result;
                if (huffman)
                {
                    result = this.huffmanDecoder.DecodeInt(widthTable);
                }
                else
                {
                    result = this.arithmeticDecoder.DecodeInt(this.arithmeticDecoder.GetWidthStats());
                }
                // A result that is not enabled marks the end of the current height class.
                if (!result.IsEnabled())
                {
                    break;
                }
                // Stops a stream that keeps decoding symbols after all newRowCount slots are
                // filled.
                if (i >= this.newRowCount)
                {
                    throw new InvalidOperationException("Symbol dictionary holds more symbols than declared.");
                }
                width += result.GetLimit();

                // In Huffman mode without refinement, symbol bitmaps are not decoded one by one;
                // only widths are stored until the class ends.
                if (huffman && refinement == 0)
                {
                    widths[i] = width;
                    totalWidth += width;
                }
                else if (refinement == 1)
                {
                    int instances;
                    if (huffman)
                    {
                        instances = this.huffmanDecoder.DecodeInt(aggregateTable).GetLimit();
                    }
                    else
                    {
                        instances = this.arithmeticDecoder.DecodeInt(this.arithmeticDecoder.GetAggregateStats()).GetLimit();
                    }

                    // An instance count of 1 means one symbol refined from an existing one; any
                    // other count builds the symbol as a text region of that many placed symbols.
                    if (instances == 1)
                    {
                        int symbol;
                        int dx;
                        int dy;
                        if (huffman)
                        {
                            // In Huffman mode the reference index is read as codeLength raw bits
                            // and the offsets come from table O. The reader is then byte-aligned
                            // and the arithmetic decoder restarted there, since the refinement
                            // region itself is decoded arithmetically.
                            symbol = this.reader.ReadBits(codeLength);
                            dx = this.huffmanDecoder.DecodeInt(this.tableSet.TableO).GetLimit();
                            dy = this.huffmanDecoder.DecodeInt(this.tableSet.TableO).GetLimit();
                            this.reader.ConsumeRemainingBits();
                            this.arithmeticDecoder.Start();
                        }
                        else
                        {
                            symbol = (int) this.arithmeticDecoder.DecodeId((long) codeLength, this.arithmeticDecoder.GetIdStats());
                            dx = this.arithmeticDecoder.DecodeInt(this.arithmeticDecoder.GetRefinementDxStats()).GetLimit();
                            dy = this.arithmeticDecoder.DecodeInt(this.arithmeticDecoder.GetRefinementDyStats()).GetLimit();
                        }
                        // Valid references are the input symbols plus the new symbols decoded so
                        // far, so the bound is inputCount + i.
                        if (symbol < 0 || symbol >= inputCount + i)
                        {
                            throw new InvalidOperationException("Symbol dictionary refers to an unknown symbol.");
                        }
                        Canvas5 reference = bitmaps[symbol];
                        Canvas5 bitmap = new Canvas5(width, height, this.arithmeticDecoder, this.huffmanDecoder, this.mmrDecoder);
                        bitmap.ReadRefinementRegion(refinementTemplate, false, reference, dx, dy, this.refinementAtX, this.refinementAtY);
                        bitmaps[inputCount + i] = bitmap;
                    }
                    else
                    {
                        Canvas5 bitmap = new Canvas5(width, height, this.arithmeticDecoder, this.huffmanDecoder, this.mmrDecoder);
                        // Passes every bitmap decoded so far and the inputCount + i symbols
                        // available, so a new symbol can be built from input symbols and from
                        // earlier new symbols.
                        bitmap.ReadTextRegion(huffman, true, instances, 0, inputCount + i, (int[][]) null, codeLength, bitmaps, 0, 0, false, 1, 0, this.tableSet.TableF, this.tableSet.TableH, this.tableSet.TableK, this.tableSet.TableO, this.tableSet.TableO, this.tableSet.TableO, this.tableSet.TableO, this.tableSet.TableA, refinementTemplate, this.refinementAtX, this.refinementAtY, this.reader);
                        bitmaps[inputCount + i] = bitmap;
                    }
                }
                else
                {
                    // Without refinement in arithmetic mode, each symbol is a generic region using
                    // the template and the offsets read by ReadFlags.
                    Canvas5 bitmap = new Canvas5(width, height, this.arithmeticDecoder, this.huffmanDecoder, this.mmrDecoder);
                    bitmap.ReadBitmap(false, template, false, false, (Canvas5) null, this.atX, this.atY, 0);
                    bitmaps[inputCount + i] = bitmap;
                }
                i++;
            }

            // After a Huffman class without refinement, one bitmap as wide as all the class's
            // symbols together is read. A decoded size of 0 means raw bytes follow; otherwise
            // ReadBitmap decodes it with size passed through.
            if (huffman && refinement == 0)
            {
                int size = this.huffmanDecoder.DecodeInt(sizeTable).GetLimit();
                this.reader.ConsumeRemainingBits();
                Canvas5 collective = new Canvas5(totalWidth, height, this.arithmeticDecoder, this.huffmanDecoder, this.mmrDecoder);
                if (size == 0)
                {
                    // Each row takes bytesPerRow bytes, rounded up to whole bytes. Width 16 and
                    // height 3 give 2 bytes per row and 6 bytes in all.
                    int padding = totalWidth % 8;
                    int bytesPerRow = (int) Math.Ceiling(totalWidth / 8d);
                    int byteCount = height * ((totalWidth + 7) >> 3);
                    short[] data = new short[byteCount];
                    this.reader.ReadBytes(data);
                    short[][] rows = this.matrixBuilder.CreateMatrix(height, bytesPerRow);
                    int position = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < bytesPerRow; col++)
                        {
                            rows[row][col] = data[position];
                            position++;
                        }
                    }

                    // Bits are unpacked most significant first, one pixel per bit left to right.
                    // Reaching the last byte of a row stops at the padding bit, moves down one row
                    // and resets the column.
                    int targetRow = 0;
                    int targetCol = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < bytesPerRow; col++)
                        {
                            if (col == bytesPerRow - 1)
                            {
                                short value = rows[row][col];
                                for (int bit = 7; bit >= padding; bit--)
                                {
                                    short mask = (short) (1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(targetCol, targetRow, pixel);
                                    targetCol++;
                                }
                                targetRow++;
                                targetCol = 0;
                            }
                            else
                            {
                                short value = rows[row][col];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short) (1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.SetPixel(targetCol, targetRow, pixel);
                                    targetCol++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    collective.ReadBitmap(true, 0, false, false, (Canvas5) null, (short[]) null, (short[]) null, size);
                }

                // The collective bitmap is cut left to right by the stored widths. Widths 3 and 5
                // give slices at x 0 (3 wide) and x 3 (5 wide), stored over the class's new
                // symbols starting from first.
                int x = 0;
                while (first < i)
                {
                    bitmaps[inputCount + first] = collective.GetSlice(x, 0, widths[first], height);
                    x += widths[first];
                    first++;
                }
            }
        }

        // Export runs alternate, starting with a run that is skipped. Over 5 symbols, runs 2 and 3
        // skip the first two and export the last three into blocks.
        this.blocks = new Canvas5[this.rowCount];
        int exported = i = 0;
        bool export = false;
        while (i < inputCount + this.newRowCount)
        {
            int run;
            if (huffman)
            {
                run = this.huffmanDecoder.DecodeInt(this.tableSet.TableA).GetLimit();
            }
            else
            {
                run = this.arithmeticDecoder.DecodeInt(this.arithmeticDecoder.GetExportStats()).GetLimit();
            }

            // A run may not pass the end of the symbol list, and an export run may not add more
            // than rowCount symbols in all.
            if (run < 0 || run > inputCount + this.newRowCount - i || (export && run > this.rowCount - exported))
            {
                throw new InvalidOperationException("Symbol dictionary export run is out of range.");
            }

            if (export)
            {
                for (int count = 0; count < run; count++)
                {
                    this.blocks[exported++] = bitmaps[i++];
                }
            }
            else
            {
                i += run;
            }
            export = !export;
        }

        // With arithmetic decoding and the retained flag equal to 1, this segment's generic
        // statistics, and its refinement statistics when refinement is on, are replaced by copies.
        int retained = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (!huffman && retained == 1)
        {
            this.genericStats = this.genericStats.Copy();
            if (refinement == 1)
            {
                this.refinementStats = this.refinementStats.Copy();
            }
        }

        // Byte-aligns the reader so the next segment starts on a byte boundary.
        this.reader.ConsumeRemainingBits();
    }

    /// <summary>
    /// Reads the header fields in stream order: a 2-byte flag word, then in arithmetic mode four
    /// offset pairs for template 0 or one pair otherwise, then two refinement pairs when refinement
    /// uses template 0. Last come the 4-byte exported count and the 4-byte new symbol count.
    /// Reading them in any other order would misalign every later field.
    /// </summary>
    private void ReadFlags()
    {
        int key = 4;
        short[] flagBytes = new short[2];
        this.reader.ReadBytes(flagBytes);
        int value = this.packer.GetInt16(flagBytes);
        this.flags.setFlags(value);
        int huffman = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int template = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (huffman == 0)
        {
            if (template == 0)
            {
                this.atX[0] = this.ReadSignedByte();
                this.atY[0] = this.ReadSignedByte();
                this.atX[1] = this.ReadSignedByte();
                this.atY[1] = this.ReadSignedByte();
                this.atX[2] = this.ReadSignedByte();
                this.atY[2] = this.ReadSignedByte();
                this.atX[3] = this.ReadSignedByte();
                this.atY[3] = this.ReadSignedByte();
            }
            else
            {
                this.atX[0] = this.ReadSignedByte();
                this.atY[0] = this.ReadSignedByte();
            }
        }

        int refinement = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int refinementTemplate = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (refinement != 0 && refinementTemplate == 0)
        {
            this.refinementAtX[0] = this.ReadSignedByte();
            this.refinementAtY[0] = this.ReadSignedByte();
            this.refinementAtX[1] = this.ReadSignedByte();
            this.refinementAtY[1] = this.ReadSignedByte();
        }

        short[] exportedBytes = new short[4];
        this.reader.ReadBytes(exportedBytes);
        this.rowCount = this.packer.GetInt32(exportedBytes);
        short[] newBytes = new short[4];
        this.reader.ReadBytes(newBytes);
        this.newRowCount = this.packer.GetInt32(newBytes);
    }

    /// <summary>
    /// Returns the exported symbols in export order; other dictionaries reach them through
    /// rowCount.
    /// </summary>
    public Canvas5[] GetBlocks()
    {
        return this.blocks;
    }
}
}
