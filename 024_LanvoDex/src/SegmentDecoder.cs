/*
 * Decodes a set of symbol bitmaps for one segment and keeps the exported subset in oyj for later
 * segments to import. DecodeSegments first calls ReadHeader, which loads the flag word into oyk,
 * fills the template offset arrays and sets the exported count oyh and the new-symbol count oyi.
 * It then copies the exported symbols of each referred type-0 segment and decodes oyi new bitmaps,
 * one height class at a time, through kce or through kcd with tables from oyn. Alternating run
 * lengths then decide which entries go into oyj, which GetSegments returns.
 */
using System;
using LanvoDex.Actions;

internal partial class SegmentDecoder : DecoderBase
{
    /// <summary>
    /// The four-element oyq/oyr arrays hold up to four template offset pairs and the two-element
    /// oys/oyt arrays hold up to two; ReadHeader fills them and the bitmap decoding calls receive
    /// them.
    /// </summary>
    public SegmentDecoder(DecodeContext context)
        : base(context)
    {
        oyk = new FlagStore2();
        oyn = new TableSet();
        oyo = new CodecHelper();
        oyp = new GridBuilder();
        oyq = new short[4];
        oyr = new short[4];
        oys = new short[2];
        oyt = new short[2];
    }

    #region Function behaviors

    internal int PrimaryCount
    {
        get
        {
            return oyh;
        }
        set
        {
            oyh = value;
        }
    }

    public override void DecodeSegments()
    {
        ReadHeader();

        int importedCount = 0;
        // The referred segment ids come from Limits; each id is resolved through Engine.
        int referredCount = Limits.mlq();
        int[] referredSegments = Limits.mlr();
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase referred = Engine.akwx(referredSegments[index]);
            int segmentType = referred.Limits.mlo();
            // Only referred segments of type 0 add symbols, and each of them is cast to
            // SegmentDecoder, so a type-0 decoder of another class throws InvalidCastException.
            if (segmentType == 0)
            {
                importedCount += ((SegmentDecoder)referred).oyh;
            }
        }

        // codeLength is the smallest n with 2^n >= total symbols: for 5 imported plus 3 new, range
        // goes 1, 2, 4, 8 and codeLength ends at 3; a total of 0 or 1 gives 0.
        int codeLength = 0;
        for (int range = 1; range < importedCount + oyi; range <<= 1)
        {
            codeLength++;
        }

        // Imported symbols fill the front in referral order, and new symbols go after them at
        // importedCount + symbolIndex.
        BitmapBuffer[] symbols = new BitmapBuffer[importedCount + oyi];
        int symbolCount = 0;
        // Ends as the last type-0 referred segment, whose oyl and oym states are reused when the
        // context-used flag is set.
        SegmentDecoder lastDictionary = null;
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase referred = Engine.akwx(referredSegments[index]);
            if (referred.Limits.mlo() == 0)
            {
                lastDictionary = (SegmentDecoder)referred;
                for (int k = 0; k < lastDictionary.oyh; k++)
                {
                    symbols[symbolCount++] = lastDictionary.oyj[k];
                }
            }
        }

        int key = 11;
        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = oyk.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        int heightSelection = oyk.GetFlagValue(PdfNamedAction.b("", key));
        int widthSelection = oyk.GetFlagValue(PdfNamedAction.b("", key));
        int sizeSelection = oyk.GetFlagValue(PdfNamedAction.b("", key));
        int aggregateSelection = oyk.GetFlagValue(PdfNamedAction.b("", key));
        // A selection of 0 or 1 picks one of two fixed oyn tables for heights and widths; for
        // sizes and aggregates only 0 picks a table; any other value leaves the table null.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = oyn.aejr;
            }
            else if (heightSelection == 1)
            {
                heightTable = oyn.aejs;
            }

            if (widthSelection == 0)
            {
                widthTable = oyn.aejp;
            }
            else if (widthSelection == 1)
            {
                widthTable = oyn.aejq;
            }

            if (sizeSelection == 0)
            {
                sizeTable = oyn.aejo;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = oyn.aejo;
            }
        }

        int contextUsed = oyk.GetFlagValue(PdfNamedAction.b("", key));
        int genericTemplate = oyk.GetFlagValue(PdfNamedAction.b("", key));
        // kce is set up with the generic template, reusing the previous segment's oyl state only
        // when contextUsed is nonzero and such a segment exists.
        if (!huffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                kce.zbe(genericTemplate, lastDictionary.oyl);
            }
            else
            {
                kce.zbe(genericTemplate, (DecodeCallback)null);
            }

            kce.zbe(codeLength);
            kce.zbf();
        }

        int refinementAggregation = oyk.GetFlagValue(PdfNamedAction.b("", key));
        int refinementTemplate = oyk.GetFlagValue(PdfNamedAction.b("", key));
        // Refinement state is prepared the same way, reusing oym from the previous segment.
        if (refinementAggregation != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                kce.zar(refinementTemplate, lastDictionary.oym);
            }
            else
            {
                kce.zar(refinementTemplate, (DecodeCallback)null);
            }
        }

        // Widths are recorded only on the huffman path without refinement, where they are used to
        // cut the collective bitmap.
        int[] widths = new int[oyi];
        int classHeight = 0;
        int symbolIndex = 0;
        // Each outer pass is one height class; heights are delta-coded, so deltas 5 then 2 give
        // classes of height 5 and 7.
        while (symbolIndex < oyi)
        {
            int heightDelta;
            if (!huffman)
            {
                heightDelta = kce.zar(kce.zaq()).zbn();
            }
            else
            {
                heightDelta = kcd.aekd(heightTable).zbn();
            }

            classHeight += heightDelta;
            int symbolWidth = 0;
            int totalWidth = 0;
            int firstIndex = symbolIndex;
            // Widths are delta-coded within a class, so deltas 4 then 1 give symbols 4 and 5 wide;
            // the class ends when zbo() returns false.
            while (true)
            {
                SymbolValue widthValue;
                if (!huffman)
                {
                    widthValue = kce.zar(kce.zar());
                }
                else
                {
                    widthValue = kcd.aekd(widthTable);
                }

                if (!widthValue.zbo())
                {
                    break;
                }

                symbolWidth += widthValue.zbn();
                // Three cases: huffman without refinement only records widths;
                // refinementAggregation other than 1 decodes each symbol directly; 1 decodes an
                // aggregate or a refinement.
                if (huffman && refinementAggregation == 0)
                {
                    widths[symbolIndex] = symbolWidth;
                    totalWidth += symbolWidth;
                }
                else if (refinementAggregation != 1)
                {
                    BitmapBuffer symbol = new BitmapBuffer(symbolWidth, classHeight, kce, kcd, kcf);
                    // Direct decoding uses the generic template and the oyq/oyr offsets read in
                    // ReadHeader.
                    symbol.ajkw(false, genericTemplate, false, false, (BitmapBuffer)null, oyq, oyr, 0);
                    symbols[importedCount + symbolIndex] = symbol;
                }
                else
                {
                    int instanceCount;
                    if (!huffman)
                    {
                        instanceCount = kce.zar(kce.zat()).zbn();
                    }
                    else
                    {
                        instanceCount = kcd.aekd(aggregateTable).zbn();
                    }

                    // A count other than 1 decodes an aggregate built from earlier symbols;
                    // importedCount + symbolIndex is the number of entries in symbols filled so
                    // far.
                    if (instanceCount != 1)
                    {
                        BitmapBuffer symbol = new BitmapBuffer(symbolWidth, classHeight, kce, kcd, kcf);
                        symbol.ajkw(huffman, true, instanceCount, 0, importedCount + symbolIndex, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, oyn.aejt, oyn.aejv, oyn.aejy, oyn.aekc, oyn.aekc, oyn.aekc, oyn.aekc, oyn.aejo, refinementTemplate, oys, oyt, Engine);
                        symbols[importedCount + symbolIndex] = symbol;
                    }
                    else
                    {
                        // A count of 1 refines a single earlier symbol, chosen by a codeLength-bit
                        // index and shifted by deltaX and deltaY.
                        int referenceId;
                        int deltaX;
                        int deltaY;
                        if (!huffman)
                        {
                            referenceId = (int)kce.zbe((long)codeLength, kce.zbd());
                            deltaX = kce.zar(kce.zay()).zbn();
                            deltaY = kce.zar(kce.zaz()).zbn();
                        }
                        else
                        {
                            referenceId = Engine.akww(codeLength);
                            deltaX = kcd.aekd(oyn.aekc).zbn();
                            deltaY = kcd.aekd(oyn.aekc).zbn();
                            Engine.akwv();
                            kce.zbf();
                        }

                        // referenceId indexes symbols directly; a value past the array end throws
                        // IndexOutOfRangeException, and a slot not yet filled yields null.
                        BitmapBuffer reference = symbols[referenceId];
                        BitmapBuffer symbol = new BitmapBuffer(symbolWidth, classHeight, kce, kcd, kcf);
                        symbol.ajkw(refinementTemplate, false, reference, deltaX, deltaY, oys, oyt);
                        symbols[importedCount + symbolIndex] = symbol;
                    }
                }

                // symbolIndex runs across classes and is never checked against oyi inside this
                // loop, so a class with more widths than remain makes the next store throw
                // IndexOutOfRangeException.
                symbolIndex++;
            }

            // All symbols of the class are stored side by side in one bitmap totalWidth wide,
            // which is then cut into the separate symbols.
            if (huffman && refinementAggregation == 0)
            {
                int collectiveSize = kcd.aekd(sizeTable).zbn();
                Engine.akwv();
                BitmapBuffer collective = new BitmapBuffer(totalWidth, classHeight, kce, kcd, kcf);
                // A nonzero size decodes the collective bitmap through ajkw; a size of 0 reads its
                // pixels directly from the stream.
                if (collectiveSize != 0)
                {
                    collective.ajkw(true, 0, false, false, (BitmapBuffer)null, (short[])null, (short[])null, collectiveSize);
                }
                else
                {
                    int lastBits = totalWidth % 8;
                    int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
                    // Rows are padded to whole bytes, so the buffer holds classHeight * rowBytes
                    // values, read here row by row into rows.
                    short[] data = new short[classHeight * ((totalWidth + 7) >> 3)];
                    Engine.akwt(data);
                    short[][] rows = oyp.oyf(classHeight, rowBytes);
                    int offset = 0;
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            rows[row][column] = data[offset];
                            offset++;
                        }
                    }

                    int pixelY = 0;
                    int pixelX = 0;
                    // Bits are read most significant first; with totalWidth 16, rowBytes is 2 and
                    // lastBits 0, so both bytes give 8 pixels each.
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            if (column != rowBytes - 1)
                            {
                                short value = rows[row][column];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajkw(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                            }
                            else
                            {
                                short value = rows[row][column];
                                for (int bit = 7; bit >= lastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajkw(pixelX, pixelY, pixel);
                                    pixelX++;
                                }

                                // The last byte of a row ends that pixel row, so the next row
                                // starts at x 0.
                                pixelY++;
                                pixelX = 0;
                            }
                        }
                    }
                }

                // Symbols are cut at a running x offset, so widths 4 and 5 start at x 0 and x 4.
                int offsetX = 0;
                for (int index = firstIndex; index < symbolIndex; index++)
                {
                    symbols[importedCount + index] = collective.ajkw(offsetX, 0, widths[index], classHeight);
                    offsetX += widths[index];
                }
            }
        }

        // Run lengths alternate between skipping and exporting, starting with a skip: over 5
        // symbols, runs 2 and 3 skip the first two and export the last three into oyj.
        oyj = new BitmapBuffer[oyh];
        int exported = 0;
        int position = 0;
        bool export = false;
        while (position < importedCount + oyi)
        {
            int runLength;
            if (!huffman)
            {
                runLength = kce.zar(kce.zas()).zbn();
            }
            else
            {
                runLength = kcd.aekd(oyn.aejo).zbn();
            }

            if (export)
            {
                // oyj has oyh slots, so exported runs totalling more than oyh throw
                // IndexOutOfRangeException.
                for (int k = 0; k < runLength; k++)
                {
                    oyj[exported++] = symbols[position++];
                }
            }
            else
            {
                position += runLength;
            }

            export = !export;
        }

        int retained = oyk.GetFlagValue(PdfNamedAction.b("", key));
        if (!huffman && retained == 1)
        {
            oyl = oyl.zbk();
            if (refinementAggregation == 1)
            {
                oym = oym.zbk();
            }
        }

        Engine.akwv();
    }

    /// <summary>
    /// Reads the segment header in stream order: the flag word, the template offsets, the exported
    /// count, then the new-symbol count; changing the order would misread every later field.
    /// </summary>
    private void ReadHeader()
    {
        int key = 17;
        short[] flagBytes = new short[2];
        Engine.akwt(flagBytes);
        int flags = oyo.ozz(flagBytes);
        oyk.setFlags(flags);
        int huffman = oyk.GetFlagValue(PdfNamedAction.b("", key));
        int template = oyk.GetFlagValue(PdfNamedAction.b("", key));
        // Offsets are read only when the huffman flag is 0: one x/y pair for a nonzero template
        // and four for template 0, each pair read x then y into oyq and oyr.
        if (huffman == 0)
        {
            if (template != 0)
            {
                oyq[0] = kcj();
                oyr[0] = kcj();
            }
            else
            {
                oyq[0] = kcj();
                oyr[0] = kcj();
                oyq[1] = kcj();
                oyr[1] = kcj();
                oyq[2] = kcj();
                oyr[2] = kcj();
                oyq[3] = kcj();
                oyr[3] = kcj();
            }
        }

        int refinementAggregation = oyk.GetFlagValue(PdfNamedAction.b("", key));
        int refinementTemplate = oyk.GetFlagValue(PdfNamedAction.b("", key));
        // Refinement offsets, two x/y pairs, are read only when aggregation is set and the
        // refinement template is 0.
        if (refinementAggregation != 0 && refinementTemplate == 0)
        {
            oys[0] = kcj();
            oyt[0] = kcj();
            oys[1] = kcj();
            oyt[1] = kcj();
        }

        // The exported count must be read before the new count; both are then used by
        // DecodeSegments to size the arrays.
        short[] exportedBytes = new short[4];
        Engine.akwt(exportedBytes);
        int exportedCount = oyo.ozy(exportedBytes);
        oyh = exportedCount;
        short[] newBytes = new short[4];
        Engine.akwt(newBytes);
        int newCount = oyo.ozy(newBytes);
        oyi = newCount;
    }

    /// <summary>
    /// Returns the oyj array itself, so callers share it with this decoder.
    /// </summary>
    public BitmapBuffer[] GetSegments()
    {
        return oyj;
    }
    #endregion
}
