/*
 * Decodes a JBIG2 symbol dictionary segment into an array of exported symbol bitmaps. Decode first
 * calls ReadHeader, which stores the flag word in ovu, fills the offset arrays and sets ovr from
 * exportedCount and ovs from newCount; each later GetFlagValue call depends on that order. It then
 * collects the exported symbols of referred type-0 segments and decodes ovs new symbols one height
 * class at a time, using either Huffman tables or the arithmetic decoder. Finally it picks the
 * exported symbols into ovt through alternating run lengths. Referred dictionaries must already be
 * decoded, because their ovr, ovt, ovv and ovw are read directly.
 */
using System;
using System.IO;

internal partial class ImageTileDecoder : ReaderBase
{
    /// <summary>
    /// Returns the value ReadHeader read as exportedCount; after Decode it is also the length of
    /// the array GetItems returns.
    /// </summary>
    internal int GetItemCount()
    {
        return ovr;
    }

    /// <summary>
    /// Decode reassigns this field when it reads the header, so a value set before Decode does not
    /// survive it.
    /// </summary>
    internal void SetItemCount(int value)
    {
        ovr = value;
    }

    /// <summary>
    /// ReadHeader fills owa and owb with up to four offset pairs and owc and owd with up to two
    /// refinement pairs, which sets the sizes allocated here.
    /// </summary>
    public ImageTileDecoder(Jbig2Decoder decoder) : base(decoder)
    {
        ovu = new spr4116();
        ovx = new ReadCursor();
        ovy = new ChecksumCalculator();
        ovz = new TableGrid();
        owa = new short[4];
        owb = new short[4];
        owc = new short[2];
        owd = new short[2];
    }

    public override void Decode()
    {
        ReadHeader();
        // Sum of the exported counts of all referred type-0 segments; those symbols come first in
        // the symbol array, ahead of the new ones.
        int inputSymbolCount = 0;
        int referredCount = Primary.mko();
        int[] referredSegments = Primary.mkp();

        for (int segmentIndex = 0; segmentIndex < referredCount; segmentIndex++)
        {
            ReaderBase segment = Source.GetRegionSegment(referredSegments[segmentIndex]);
            int segmentType = segment.Primary.mkm();
            if (segmentType == 0)
            {
                inputSymbolCount += ((ImageTileDecoder)segment).ovr;
                // Adding a large ovr can wrap the int past int.MaxValue into a negative value,
                // which this check catches.
                if (inputSymbolCount < 0)
                {
                    throw new InvalidDataException("Symbol count out of range.");
                }
            }
        }

        // The sum is taken in long so the check itself cannot overflow; the total sizes the symbol
        // array below.
        if ((long)inputSymbolCount + ovs > int.MaxValue)
        {
            throw new InvalidDataException("Symbol count out of range.");
        }

        // Finds the smallest n with 2^n >= total, the bit length of a symbol id: for 5 symbols,
        // index goes 1, 2, 4, 8 and the length ends at 3; a total of 0 or 1 gives 0.
        int symbolCodeLength = 0;
        int index = 1;
        while (index < inputSymbolCount + ovs)
        {
            symbolCodeLength++;
            index <<= 1;
        }

        // Input symbols fill the front in referral order; new symbol i is later stored at
        // inputSymbolCount + i.
        ByteImage[] symbols = new ByteImage[inputSymbolCount + ovs];
        int symbolPosition = 0;
        // Ends up as the last referred type-0 segment, whose stored contexts the arithmetic setup
        // can reuse.
        ImageTileDecoder lastDictionary = null;
        for (index = 0; index < referredCount; index++)
        {
            ReaderBase referred = Source.GetRegionSegment(referredSegments[index]);
            if (referred.Primary.mkm() == 0)
            {
                lastDictionary = (ImageTileDecoder)referred;
                for (int k = 0; k < lastDictionary.ovr; k++)
                {
                    symbols[symbolPosition++] = lastDictionary.ovt[k];
                }
            }
        }

        // The table selectors matter only when huffman is set; each flag value comes from the word
        // that ReadHeader stored in ovu.
        int[][] heightTable = null, widthTable = null, bitmapSizeTable = null, aggregateTable = null;
        bool huffman = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9)) != 0;
        int heightSelection = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        int widthSelection = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        int bitmapSizeSelection = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        int aggregateSelection = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));

        // Selector 0 or 1 picks one of the fixed tables held by ovx for heights and for widths;
        // the bitmap-size and aggregate tables are set only for selector 0.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = ovx.aenz;
            }
            else if (heightSelection == 1)
            {
                heightTable = ovx.aeoa;
            }

            if (widthSelection == 0)
            {
                widthTable = ovx.aenx;
            }
            else if (widthSelection == 1)
            {
                widthTable = ovx.aeny;
            }

            if (bitmapSizeSelection == 0)
            {
                bitmapSizeTable = ovx.aenw;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = ovx.aenw;
            }
        }

        int contextUsed = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        int template = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));

        // With arithmetic coding, generic contexts start from the last referred dictionary's ovv
        // when contextUsed is set and such a dictionary exists, and from null otherwise; the
        // symbol code length is passed in before any symbol is decoded.
        if (!huffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                Buffer.zcq(template, lastDictionary.ovv);
            }
            else
            {
                Buffer.zcq(template, (LockInfo)null);
            }

            Buffer.zcq(symbolCodeLength);
            Buffer.zcr();
        }

        int refinement = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        int refinementTemplate = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));

        // Refinement contexts follow the same reuse rule, taking ovw and the refinement template.
        if (refinement != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                Buffer.zcd(refinementTemplate, lastDictionary.ovw);
            }
            else
            {
                Buffer.zcd(refinementTemplate, (LockInfo)null);
            }
        }

        // widths is filled only on the Huffman path without refinement, where one collective
        // bitmap per height class is later cut into its symbols.
        int[] widths = new int[ovs];
        int height = 0;
        index = 0;

        // Each pass handles one height class, and heights are delta-coded: deltas 5 then 3 give
        // classes of height 5 and 8.
        while (index < ovs)
        {
            int heightDelta = 0;
            if (huffman)
            {
                heightDelta = Cursor.aeol(heightTable).zcz();
            }
            else
            {
                heightDelta = Buffer.zcd(Buffer.zcc()).zcz();
            }

            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstInClass = index;

            // Widths are delta-coded within a class and restart from 0 for each class; a decode
            // result whose zda() is false ends the class.
            while (true)
            {
                int widthDelta = 0;
                spr5456 decoded;
                if (huffman)
                {
                    decoded = Cursor.aeol(widthTable);
                }
                else
                {
                    decoded = Buffer.zcd(Buffer.zcd());
                }

                if (!decoded.zda())
                {
                    break;
                }

                // A class that goes on after ovs new symbols have been decoded is rejected before
                // it can write past widths or the symbol array.
                if (index >= ovs)
                {
                    throw new InvalidDataException("Symbol count out of range.");
                }

                widthDelta = decoded.zcz();
                width += widthDelta;

                // Three cases: Huffman without refinement only records the width, refinement equal
                // to 1 builds an aggregate or a refined symbol, and every other case decodes the
                // bitmap directly with the template and the owa/owb offsets.
                if (huffman && refinement == 0)
                {
                    widths[index] = width;
                    totalWidth += width;
                }
                else if (refinement == 1)
                {
                    int instanceCount = 0;
                    if (huffman)
                    {
                        instanceCount = Cursor.aeol(aggregateTable).zcz();
                    }
                    else
                    {
                        instanceCount = Buffer.zcd(Buffer.zcf()).zcz();
                    }

                    // An instance count other than 1 builds the symbol from instanceCount placed
                    // symbols, drawing on the input symbols and the new ones decoded so far.
                    if (instanceCount != 1)
                    {
                        ByteImage aggregate = new ByteImage(width, height, Buffer, Cursor, Table);
                        aggregate.ajkn(huffman, true, instanceCount, 0, inputSymbolCount + index, (int[][])null, symbolCodeLength, symbols, 0, 0, false, 1, 0, ovx.aeob, ovx.aeod, ovx.aeog, ovx.aeok, ovx.aeok, ovx.aeok, ovx.aeok, ovx.aenw, refinementTemplate, owc, owd, Source);
                        symbols[inputSymbolCount + index] = aggregate;
                    }
                    else
                    {
                        // A single instance refines one existing symbol, picked by a
                        // symbolCodeLength-bit id and shifted by deltaX and deltaY.
                        int symbolId, deltaX, deltaY;
                        if (huffman)
                        {
                            symbolId = Source.ReadBits(symbolCodeLength);
                            deltaX = Cursor.aeol(ovx.aeok).zcz();
                            deltaY = Cursor.aeol(ovx.aeok).zcz();
                            // On the Huffman path the stream is brought to a byte boundary before
                            // the refinement decoding that follows.
                            Source.AlignToByte();
                            Buffer.zcr();
                        }
                        else
                        {
                            symbolId = (int)Buffer.zcq((long)symbolCodeLength, Buffer.zcp());
                            deltaX = Buffer.zcd(Buffer.zck()).zcz();
                            deltaY = Buffer.zcd(Buffer.zcl()).zcz();
                        }

                        // Valid ids cover the input symbols and the new symbols already decoded:
                        // with 4 input symbols and index 2, the id must be 0 to 5.
                        if (symbolId < 0 || symbolId >= inputSymbolCount + index)
                        {
                            throw new InvalidDataException("Symbol index out of range.");
                        }

                        ByteImage reference = symbols[symbolId];
                        ByteImage refined = new ByteImage(width, height, Buffer, Cursor, Table);
                        refined.ajkn(refinementTemplate, false, reference, deltaX, deltaY, owc, owd);
                        symbols[inputSymbolCount + index] = refined;
                    }
                }
                else
                {
                    ByteImage bitmap = new ByteImage(width, height, Buffer, Cursor, Table);
                    bitmap.ajkn(false, template, false, false, (ByteImage)null, owa, owb, 0);
                    symbols[inputSymbolCount + index] = bitmap;
                }

                index++;
            }

            // After a Huffman class without refinement, its symbols sit side by side in one bitmap
            // of totalWidth by height; a nonzero bitmapSize is passed to the decoding call, while
            // zero means raw rows follow in the stream.
            if (huffman && refinement == 0)
            {
                int bitmapSize = Cursor.aeol(bitmapSizeTable).zcz();
                Source.AlignToByte();
                ByteImage collective = new ByteImage(totalWidth, height, Buffer, Cursor, Table);

                if (bitmapSize != 0)
                {
                    collective.ajkn(true, 0, false, false, (ByteImage)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    int lastBits = totalWidth % 8;
                    // Rows are padded to whole bytes: a totalWidth of 10 gives 2 bytes per row and
                    // a dataSize of height times 2, since both formulas round up.
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    int dataSize = height * (totalWidth + 7 >> 3);
                    short[] data = new short[dataSize];
                    Source.ReadShorts(data);
                    // The flat data is copied row by row into the grid returned by ovz.ovp.
                    short[][] rows = ovz.ovp(height, bytesPerRow);
                    int dataIndex = 0;

                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = data[dataIndex];
                            dataIndex++;
                        }
                    }

                    // Pixels are unpacked from the most significant bit first; after the last byte
                    // of each row, y advances and x resets to 0.
                    int y = 0;
                    int x = 0;
                    for (int rowIndex = 0; rowIndex < height; rowIndex++)
                    {
                        for (int byteIndex = 0; byteIndex < bytesPerRow; byteIndex++)
                        {
                            if (byteIndex == bytesPerRow - 1)
                            {
                                short value = rows[rowIndex][byteIndex];
                                for (int bit = 7; bit >= lastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajkn(x, y, pixel);
                                    x++;
                                }

                                y++;
                                x = 0;
                            }
                            else
                            {
                                short value = rows[rowIndex][byteIndex];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajkn(x, y, pixel);
                                    x++;
                                }
                            }
                        }
                    }
                }

                // Cuts the collective bitmap into the class's symbols from left to right: widths 3
                // and 5 give slices at offsets 0 and 3.
                int offset = 0;
                while (firstInClass < index)
                {
                    symbols[inputSymbolCount + firstInClass] = collective.ajkn(offset, 0, widths[firstInClass], height);
                    offset += widths[firstInClass];
                    firstInClass++;
                }
            }
        }

        // Export flags are run-length coded over all input and new symbols, starting with a
        // skipped run and then alternating: with 5 symbols, runs of 2 and 3 skip the first two and
        // export the last three.
        ovt = new ByteImage[ovr];
        int exportIndex = index = 0;
        bool exporting = false;

        while (index < inputSymbolCount + ovs)
        {
            int runLength = 0;
            if (huffman)
            {
                runLength = Cursor.aeol(ovx.aenw).zcz();
            }
            else
            {
                runLength = Buffer.zcd(Buffer.zce()).zcz();
            }

            // Each run must fit in the symbols still left, and an exporting run must also fit in
            // the free slots of ovt.
            if (runLength < 0 || runLength > inputSymbolCount + ovs - index || (exporting && runLength > ovr - exportIndex))
            {
                throw new InvalidDataException("Export run length out of range.");
            }

            if (exporting)
            {
                for (int k = 0; k < runLength; k++)
                {
                    ovt[exportIndex++] = symbols[index++];
                }
            }
            else
            {
                index += runLength;
            }

            exporting = !exporting;
        }

        // With arithmetic coding and a retained flag of 1, ovv (and ovw when refinement is 1) are
        // replaced by their zcw() results; these are the fields a later dictionary reads when it
        // reuses contexts.
        int retained = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
        if (!huffman && retained == 1)
        {
            ovv = ovv.zcw();
            if (refinement == 1)
            {
                ovw = ovw.zcw();
            }
        }

        // Leaves the stream on a byte boundary for whatever is read next.
        Source.AlignToByte();
    }


    /// <summary>
    /// Reads the header in stream order: two shorts for the flag word, the template offsets, the
    /// refinement offsets, then four shorts for each of the two counts; each GetFlagValue call here
    /// depends on setFlags having run first.
    /// </summary>
    private void ReadHeader()
    {
        short[] flagBytes = new short[2];
        Source.ReadShorts(flagBytes);
        int flags = ovy.oxf(flagBytes);
        ovu.setFlags(flags);

        int huffman = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        int template = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));

        // Template offsets appear only with arithmetic coding: template 0 has four pairs and any
        // other template has one, stored alternately in owa and owb.
        if (huffman == 0)
        {
            if (template == 0)
            {
                owa[0] = ReadInt16Value();
                owb[0] = ReadInt16Value();
                owa[1] = ReadInt16Value();
                owb[1] = ReadInt16Value();
                owa[2] = ReadInt16Value();
                owb[2] = ReadInt16Value();
                owa[3] = ReadInt16Value();
                owb[3] = ReadInt16Value();
            }
            else
            {
                owa[0] = ReadInt16Value();
                owb[0] = ReadInt16Value();
            }
        }

        int refinement = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        int refinementTemplate = ovu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));

        // Refinement offsets, two pairs stored alternately in owc and owd, appear only when
        // refinement is on and the refinement template is 0.
        if (refinement != 0 && refinementTemplate == 0)
        {
            owc[0] = ReadInt16Value();
            owd[0] = ReadInt16Value();
            owc[1] = ReadInt16Value();
            owd[1] = ReadInt16Value();
        }

        short[] exportedBytes = new short[4];
        Source.ReadShorts(exportedBytes);
        int exportedCount = ovy.oxe(exportedBytes);
        ovr = exportedCount;

        short[] newBytes = new short[4];
        Source.ReadShorts(newBytes);
        int newCount = ovy.oxe(newBytes);
        ovs = newCount;

        // Negative counts are rejected only after both fields are set; Decode uses ovs to size its
        // arrays.
        if (exportedCount < 0 || newCount < 0)
        {
            throw new InvalidDataException("Symbol count out of range.");
        }
    }


    /// <summary>
    /// Returns the exported symbols, which can include both input and new symbols; the array is
    /// null until Decode has run.
    /// </summary>
    public ByteImage[] GetItems()
    {
        return ovt;
    }
}
