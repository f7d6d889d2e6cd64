/*
 * Decodes a symbol dictionary. DecodeContent first has ReadFlags read the header flags, the
 * adaptive pixel offsets and two counts. It then gathers the glyphs exported by the referenced
 * dictionaries and decodes the new glyphs one height class at a time, using either Huffman tables
 * or the arithmetic decoder. Last, it picks which of the combined glyphs to export into segments.
 * Referenced dictionaries are other PageDecoder instances found through Log, and their nodeCount
 * and segments must already be filled, so they have to be decoded first. Arithmetic statistics can
 * be taken over from the last referenced dictionary and, when retained, are copied for later ones.
 */
using System;

internal partial class PageDecoder : ImageSource
{

    /// <summary>
    /// nodeCount is the number of glyphs this dictionary exports; ReadFlags fills it, and other
    /// decoders read it when they reference this one.
    /// </summary>
    internal int GetNodeCount()
    {
        return this.nodeCount;
    }

    internal void SetNodeCount(int value)
    {
        this.nodeCount = value;
    }

    /// <summary>
    /// The offset arrays are sized for the most pairs ReadFlags can read: four generic pairs and
    /// two refinement pairs.
    /// </summary>
    public PageDecoder(ExecutionContext context) : base(context)
    {
        this.flagHolder = new FlagHolder();
        this.tables = new ReferenceTable();
        this.codec = new BitCodec();
        this.builder = new BlockBuilder();
        this.atX = new short[4];
        this.atY = new short[4];
        this.refinementAtX = new short[2];
        this.refinementAtY = new short[2];
    }

    /// <summary>
    /// Log must be positioned at the segment data, because ReadFlags reads the header first; bad
    /// counts, heights, widths, references or export runs all throw InvalidDataException.
    /// </summary>
    public override void DecodeContent()
    {
        int num = 8;
        this.ReadFlags();
        int inputCount = 0;
        // The first pass adds up the exported glyph counts of every referenced source of kind 0,
        // which fixes where the new glyphs start in the combined array.
        int referenceCount = this.Limits.GetReferenceCount();
        int[] references = this.Limits.GetReferences();
        for (int index = 0; index < referenceCount; index++)
        {
            ImageSource source = this.Log.FindSource(references[index]);
            if (source.Limits.GetKind() == 0)
            {
                inputCount += ((PageDecoder)source).nodeCount;
            }
        }

        // Rejects negative counts, a sum that would overflow int, and an export count larger than
        // all available glyphs; the overflow test is written as a subtraction so the check itself
        // cannot overflow.
        if (this.newCount < 0 || this.nodeCount < 0 || this.newCount > int.MaxValue - inputCount || this.nodeCount > inputCount + this.newCount)
        {
            throw new System.IO.InvalidDataException("Invalid symbol dictionary counts.");
        }

        int codeLength = 0;
        int i;
        // codeLength is the number of bits needed to index any glyph, the smallest n with 2^n >=
        // total. For 5 glyphs, i goes 1, 2, 4, 8 and codeLength ends at 3; for 0 or 1 glyph it
        // stays 0.
        for (i = 1; i < inputCount + this.newCount; i <<= 1)
        {
            codeLength++;
        }

        GlyphRun[] glyphs = new GlyphRun[inputCount + this.newCount];
        int position = 0;
        PageDecoder previous = null;
        // The second pass copies the referenced glyphs, in reference order, into the front of
        // glyphs, and leaves previous pointing at the last kind-0 source, whose statistics may be
        // reused below.
        for (i = 0; i < referenceCount; i++)
        {
            ImageSource source = this.Log.FindSource(references[i]);
            if (source.Limits.GetKind() == 0)
            {
                previous = (PageDecoder)source;
                for (int k = 0; k < previous.nodeCount; k++)
                {
                    glyphs[position++] = previous.segments[k];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num)) != 0;
        int heightSelection = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        int widthSelection = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        int sizeSelection = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        int aggregateSelection = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        i = 0;
        // In Huffman mode each selection value picks a standard table; any other selection value
        // leaves that table null.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = this.tables.TableD;
            }
            else if (heightSelection == 1)
            {
                heightTable = this.tables.TableE;
            }

            if (widthSelection == 0)
            {
                widthTable = this.tables.TableB;
            }
            else if (widthSelection == 1)
            {
                widthTable = this.tables.TableC;
            }

            if (sizeSelection == 0)
            {
                sizeTable = this.tables.TableA;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = this.tables.TableA;
            }
        }

        int contextUsed = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        int template = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        // In arithmetic mode the generic statistics are reset, taking over those of previous when
        // the context flag is set and a referenced dictionary exists. The integer statistics are
        // then sized by codeLength before the decoder starts.
        if (!huffman)
        {
            if (contextUsed != 0 && previous != null)
            {
                this.ArithmeticDecoder.ResetGenericStats(template, previous.genericHandle);
            }
            else
            {
                this.ArithmeticDecoder.ResetGenericStats(template, null);
            }
            this.ArithmeticDecoder.ResetIntStats(codeLength);
            this.ArithmeticDecoder.Start();
        }

        int aggregate = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        int refinementTemplate = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        // Refinement statistics are needed only when aggregate is set, and follow the same choice
        // between inherited and fresh statistics.
        if (aggregate != 0)
        {
            if (contextUsed != 0 && previous != null)
            {
                this.ArithmeticDecoder.ResetRefinementStats(refinementTemplate, previous.refinementHandle);
            }
            else
            {
                this.ArithmeticDecoder.ResetRefinementStats(refinementTemplate, null);
            }
        }

        int[] widths = new int[this.newCount];
        int height = 0;
        i = 0;
        // Each outer pass is one height class: a height delta, then width deltas until the decoder
        // returns no value. Heights and widths are running sums that must stay non-negative.
        while (i < this.newCount)
        {
            int deltaHeight;
            if (huffman)
            {
                deltaHeight = this.HuffmanDecoder.DecodeInt(heightTable).IntResult();
            }
            else
            {
                deltaHeight = this.ArithmeticDecoder.DecodeInt(this.ArithmeticDecoder.GetHeightStats()).IntResult();
            }
            height += deltaHeight;
            if (height < 0)
            {
                throw new System.IO.InvalidDataException("Invalid symbol height.");
            }
            int width = 0;
            int totalWidth = 0;
            int first = i;

            while (true)
            {
                NumberDecoder deltaWidth;
                if (huffman)
                {
                    deltaWidth = this.HuffmanDecoder.DecodeInt(widthTable);
                }
                else
                {
                    deltaWidth = this.ArithmeticDecoder.DecodeInt(this.ArithmeticDecoder.GetWidthStats());
                }
                if (!deltaWidth.HasValue())
                {
                    break;
                }
                width += deltaWidth.IntResult();
                // This is checked after a width has been read, so a class that tries to add a
                // glyph past newCount is rejected before any array write.
                if (i >= this.newCount)
                {
                    throw new System.IO.InvalidDataException("Too many symbols in dictionary.");
                }
                if (width < 0)
                {
                    throw new System.IO.InvalidDataException("Invalid symbol width.");
                }

                // A glyph is built one of three ways. Huffman without aggregation only records the
                // width and leaves the pixels to one shared bitmap per class. Otherwise, when
                // aggregate is not 1, each glyph is decoded by itself. When aggregate is 1, the
                // glyph is built from earlier glyphs.
                if (huffman && aggregate == 0)
                {
                    widths[i] = width;
                    totalWidth += width;
                }
                else if (aggregate != 1)
                {
                    GlyphRun glyph = new GlyphRun(width, height, this.ArithmeticDecoder, this.HuffmanDecoder, this.MmrDecoder);
                    glyph.DecodeGeneric(false, template, false, false, null, this.atX, this.atY, 0);
                    glyphs[inputCount + i] = glyph;
                }
                else
                {
                    int instanceCount;
                    if (huffman)
                    {
                        instanceCount = this.HuffmanDecoder.DecodeInt(aggregateTable).IntResult();
                    }
                    else
                    {
                        instanceCount = this.ArithmeticDecoder.DecodeInt(this.ArithmeticDecoder.GetAggregateStats()).IntResult();
                    }

                    // Any instance count other than one decodes the glyph as an aggregate of
                    // instanceCount earlier glyphs; exactly one instance makes it a refinement of
                    // a single referenced glyph, shifted by refX and refY.
                    if (instanceCount != 1)
                    {
                        GlyphRun glyph = new GlyphRun(width, height, this.ArithmeticDecoder, this.HuffmanDecoder, this.MmrDecoder);
                        glyph.DecodeAggregate(huffman, true, instanceCount, 0, inputCount + i, null, codeLength, glyphs, 0, 0, false, 1, 0, this.tables.TableF, this.tables.TableH, this.tables.TableK, this.tables.TableO, this.tables.TableO, this.tables.TableO, this.tables.TableO, this.tables.TableA, refinementTemplate, this.refinementAtX, this.refinementAtY, this.Log);
                        glyphs[inputCount + i] = glyph;
                    }
                    else
                    {
                        int referenceIndex;
                        int refX;
                        int refY;
                        if (huffman)
                        {
                            // In Huffman mode the index is read as a raw codeLength-bit field.
                            // After the offsets are read, the stream is byte-aligned and the
                            // arithmetic decoder is restarted before the refinement bitmap.
                            referenceIndex = this.Log.ReadBits(codeLength);
                            refX = this.HuffmanDecoder.DecodeInt(this.tables.TableO).IntResult();
                            refY = this.HuffmanDecoder.DecodeInt(this.tables.TableO).IntResult();
                            this.Log.AlignToByte();
                            this.ArithmeticDecoder.Start();
                        }
                        else
                        {
                            referenceIndex = (int)this.ArithmeticDecoder.DecodeId(codeLength, this.ArithmeticDecoder.GetIdStats());
                            refX = this.ArithmeticDecoder.DecodeInt(this.ArithmeticDecoder.GetRefineXStats()).IntResult();
                            refY = this.ArithmeticDecoder.DecodeInt(this.ArithmeticDecoder.GetRefineYStats()).IntResult();
                        }
                        // The reference must be a glyph that already exists: an imported one, or a
                        // new one decoded before index i.
                        if (referenceIndex < 0 || referenceIndex >= inputCount + i)
                        {
                            throw new System.IO.InvalidDataException("Invalid symbol reference.");
                        }
                        GlyphRun reference = glyphs[referenceIndex];
                        GlyphRun glyph = new GlyphRun(width, height, this.ArithmeticDecoder, this.HuffmanDecoder, this.MmrDecoder);
                        glyph.DecodeRefinement(refinementTemplate, false, reference, refX, refY, this.refinementAtX, this.refinementAtY);
                        glyphs[inputCount + i] = glyph;
                    }
                }
                i++;
            }

            // After a Huffman class without aggregation, one bitmap of totalWidth by height holds
            // every glyph of the class side by side. A nonzero byteCount means DecodeGeneric
            // decodes it from that many bytes; zero means the rows are stored raw and packed.
            if (huffman && aggregate == 0)
            {
                int byteCount = this.HuffmanDecoder.DecodeInt(sizeTable).IntResult();
                this.Log.AlignToByte();
                GlyphRun collective = new GlyphRun(totalWidth, height, this.ArithmeticDecoder, this.HuffmanDecoder, this.MmrDecoder);
                if (byteCount != 0)
                {
                    collective.DecodeGeneric(true, 0, false, false, null, null, null, byteCount);
                }
                else
                {
                    // Raw rows are padded to whole bytes: totalWidth 10 and height 2 give columns
                    // 2 and size 4. The first byte of each row is used in full, and its last byte
                    // only in part.
                    int padding = totalWidth % 8;
                    int columns = (int)Math.Ceiling(totalWidth / 8d);
                    int size = height * (totalWidth + 7 >> 3);
                    short[] data = new short[size];
                    this.Log.ReadBytes(data);
                    short[][] matrix = this.builder.CreateMatrix(height, columns);
                    int offset = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < columns; col++)
                        {
                            matrix[row][col] = data[offset];
                            offset++;
                        }
                    }

                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < columns; col++)
                        {
                            // Pixels are taken most significant bit first; the last byte of a row
                            // stops at bit padding, then x goes back to 0 and y moves to the next
                            // row.
                            if (col == columns - 1)
                            {
                                short current = matrix[row][col];
                                for (int bit = 7; bit >= padding; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int value = (current & mask) >> bit;
                                    collective.SetPixel(x, y, value);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                            else
                            {
                                short current = matrix[row][col];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int value = (current & mask) >> bit;
                                    collective.SetPixel(x, y, value);
                                    x++;
                                }
                            }
                        }
                    }
                }

                // Cuts the class bitmap into the glyphs first through i-1, each widths[k] wide,
                // moving left along by that width each time.
                int left = 0;
                for (int k = first; k < i; k++)
                {
                    glyphs[inputCount + k] = collective.Extract(left, 0, widths[k], height);
                    left += widths[k];
                }
            }
        }

        // Export runs alternate across all imported and new glyphs, starting with a run to skip,
        // then a run to export, and so on. With 5 glyphs, runs of 2 and 3 skip glyphs 0 and 1 and
        // export glyphs 2 to 4.
        this.segments = new GlyphRun[this.nodeCount];
        int exported = 0;
        i = 0;
        bool export = false;
        while (i < inputCount + this.newCount)
        {
            int run;
            if (huffman)
            {
                run = this.HuffmanDecoder.DecodeInt(this.tables.TableA).IntResult();
            }
            else
            {
                run = this.ArithmeticDecoder.DecodeInt(this.ArithmeticDecoder.GetExportStats()).IntResult();
            }

            // A run may not pass the end of the glyph list, and exported runs may not add up to
            // more than nodeCount; if fewer glyphs are exported, the remaining segments entries
            // stay null.
            if (run < 0 || run > inputCount + this.newCount - i)
            {
                throw new System.IO.InvalidDataException("Invalid export run length.");
            }

            if (export)
            {
                if (run > this.nodeCount - exported)
                {
                    throw new System.IO.InvalidDataException("Too many exported symbols.");
                }
                for (int k = 0; k < run; k++)
                {
                    this.segments[exported++] = glyphs[i++];
                }
            }
            else
            {
                i += run;
            }
            export = !export;
        }

        // When contexts are retained in arithmetic mode, genericHandle is replaced by a copy, and
        // so is refinementHandle when aggregate is 1. These are the fields a later dictionary
        // reads through previous.
        int contextRetained = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        if (!huffman && contextRetained == 1)
        {
            this.genericHandle = this.genericHandle.Copy();
            if (aggregate == 1)
            {
                this.refinementHandle = this.refinementHandle.Copy();
            }
        }
        // Leaves Log on a byte boundary for whatever reads next.
        this.Log.AlignToByte();
    }

    /// <summary>
    /// Reads the segment header in stream order: two flag bytes, the generic adaptive offsets, the
    /// refinement offsets, then two four-byte counts. The order of the reads must match the data
    /// layout.
    /// </summary>
    private void ReadFlags()
    {
        int num = 6;
        short[] array = new short[2];
        this.Log.ReadBytes(array);
        int flags = this.codec.ToInt16(array);
        this.flagHolder.setFlags(flags);
        int flagValue = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        int flagValue2 = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        // Generic offsets are read only when the first flag is 0: one pair when the second flag is
        // nonzero, otherwise four pairs.
        if (flagValue == 0)
        {
            if (flagValue2 != 0)
            {
                this.atX[0] = this.ReadSignedByte();
                this.atY[0] = this.ReadSignedByte();
            }
            else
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
        }
        int flagValue3 = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        int flagValue4 = this.flagHolder.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
        // The two refinement offset pairs are read only when the third flag is nonzero and the
        // fourth is zero.
        if (flagValue3 != 0 && flagValue4 == 0)
        {
            this.refinementAtX[0] = this.ReadSignedByte();
            this.refinementAtY[0] = this.ReadSignedByte();
            this.refinementAtX[1] = this.ReadSignedByte();
            this.refinementAtY[1] = this.ReadSignedByte();
        }
        short[] array2 = new short[4];
        this.Log.ReadBytes(array2);
        // The exported count comes before the count of new glyphs; neither is range-checked until
        // DecodeContent.
        int exportedCount = this.codec.ToInt32(array2);
        this.nodeCount = exportedCount;
        short[] array3 = new short[4];
        this.Log.ReadBytes(array3);
        int createdCount = this.codec.ToInt32(array3);
        this.newCount = createdCount;
    }

    /// <summary>
    /// Returns the exported glyphs that DecodeContent stores in segments.
    /// </summary>
    public GlyphRun[] GetSegments()
    {
        return this.segments;
    }
}
