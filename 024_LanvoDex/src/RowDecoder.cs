/*
 * Decodes a symbol dictionary. ReadHeader first reads the flags, the per-template value pairs and
 * two counts: oyx for exported symbols and oyy for new ones. Decode then collects the exported
 * symbols of every referred type-0 segment, and decodes the new symbols one height class at a
 * time, using either fixed tables from ozd or the kcs decoder. It then picks the exported symbols
 * into oyz through alternating skip and export runs. Referred dictionaries must already be
 * decoded, because their oyx, oyz and saved states are read directly.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class RowDecoder : DataHandle
{
    #region Properties
    /// <summary>
    /// Holds the exported-symbol count set by ReadHeader; dictionaries that refer to this one read
    /// the oyx field directly to size their input.
    /// </summary>
    internal int GetSampleCount()
    {
        return oyx;
    }

    internal void SetSampleCount(int value)
    {
        oyx = value;
    }
    #endregion

    #region Constructor
    /// <summary>
    /// ozg/ozh (four entries) and ozi/ozj (two entries) are filled by ReadHeader and later handed
    /// to the bitmap and refinement decoding calls.
    /// </summary>
    public RowDecoder(CodeOptions options)
        : base(options)
    {
        oza = new spr4427();
        ozd = new TableSource();
        oze = new BitPatternReader();
        ozf = new TableBuilder();
        ozg = new short[4];
        ozh = new short[4];
        ozi = new short[2];
        ozj = new short[2];
    }
    #endregion

    #region Methods
    public override void Decode()
    {
        // ReadHeader must run first: it consumes the flag bytes and sets oyx and oyy, which every
        // count and array size below depends on.
        ReadHeader();

        int inputSymbolCount = 0;
        int referredCount = Counter.mme();
        int[] referredSegments = Counter.mmf();
        // Sums the exported counts of the referred type-0 segments; checked turns an int overflow
        // into an OverflowException instead of a wrapped count.
        for (int e = 0; e < referredCount; e++)
        {
            DataHandle segment = Processor.alck(referredSegments[e]);
            int segmentType = segment.Counter.mmc();
            if (segmentType == 0)
            {
                inputSymbolCount = checked(inputSymbolCount + ((RowDecoder)segment).oyx);
            }
        }

        // The input plus the new symbols must fit in an int, and no more symbols can be exported
        // than exist; for example, 3 input and 5 new allow at most 8 exported.
        if ((long)inputSymbolCount + oyy > int.MaxValue || oyx > inputSymbolCount + oyy)
        {
            throw new InvalidDataException("Invalid symbol dictionary symbol count.");
        }

        // codeLength is the smallest n with 2^n at least the total symbol count. A total of 5
        // passes through powers 1, 2 and 4 to 8, giving 3; a total of 0 or 1 gives 0. A long keeps
        // the doubling from overflowing.
        int codeLength = 0;
        long power = 1;
        while (power < inputSymbolCount + oyy)
        {
            codeLength++;
            power <<= 1;
        }

        // Input symbols fill the front of this array in referral order, and new symbols go at
        // inputSymbolCount + index, so symbol ids cover both.
        MatrixCell[] symbols = new MatrixCell[inputSymbolCount + oyy];
        int symbolCount = 0;
        RowDecoder inputDecoder = null;
        // The second pass copies the input symbols; inputDecoder ends as the last referred type-0
        // segment, whose saved states are reused below.
        for (int s = 0; s < referredCount; s++)
        {
            DataHandle segment = Processor.alck(referredSegments[s]);
            if (segment.Counter.mmc() == 0)
            {
                inputDecoder = (RowDecoder)segment;
                for (int p = 0; p < inputDecoder.oyx; p++)
                {
                    symbols[symbolCount++] = inputDecoder.oyz[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // Selections of 0 or 1 pick a fixed table for heights and widths, and only 0 does so for
        // sizes and aggregates; any other value leaves that table null.
        bool huffman = oza.GetFlagValue(PdfNamedAction.b("", 16)) != 0;
        int heightSelection = oza.GetFlagValue(PdfNamedAction.b("", 16));
        int widthSelection = oza.GetFlagValue(PdfNamedAction.b("", 16));
        int sizeSelection = oza.GetFlagValue(PdfNamedAction.b("", 16));
        int aggregateSelection = oza.GetFlagValue(PdfNamedAction.b("", 16));
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = ozd.aerx;
            }
            else if (heightSelection == 1)
            {
                heightTable = ozd.aery;
            }

            if (widthSelection == 0)
            {
                widthTable = ozd.aerv;
            }
            else if (widthSelection == 1)
            {
                widthTable = ozd.aerw;
            }

            if (sizeSelection == 0)
            {
                sizeTable = ozd.aeru;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = ozd.aeru;
            }
        }

        int contextUsed = oza.GetFlagValue(PdfNamedAction.b("", 16));
        int template = oza.GetFlagValue(PdfNamedAction.b("", 16));
        // Without Huffman, kcs is set up with the template and the input dictionary's ozb state
        // when context reuse is on and an input exists, or with null otherwise.
        if (!huffman)
        {
            if (contextUsed != 0 && inputDecoder != null)
            {
                kcs.zhj(template, inputDecoder.ozb);
            }
            else
            {
                kcs.zhj(template, (BlendParams)null);
            }
            kcs.zhj(codeLength);
            kcs.zhk();
        }

        int refineAggregate = oza.GetFlagValue(PdfNamedAction.b("", 16));
        int refineTemplate = oza.GetFlagValue(PdfNamedAction.b("", 16));
        // Refinement setup follows the same rule as above, but uses the input dictionary's ozc
        // state.
        if (refineAggregate != 0)
        {
            if (contextUsed != 0 && inputDecoder != null)
            {
                kcs.zgw(refineTemplate, inputDecoder.ozc);
            }
            else
            {
                kcs.zgw(refineTemplate, (BlendParams)null);
            }
        }

        // widths is only filled on the Huffman path without refinement, where bitmaps are cut from
        // a collective bitmap after each height class.
        int[] widths = new int[oyy];
        int height = 0;
        int index = 0;
        // Each pass decodes one height class. Height deltas accumulate, so deltas 5 and then 2
        // give classes of height 5 and 7.
        while (index < oyy)
        {
            int heightDelta = huffman ? kcr.aesj(heightTable).zhs() : kcs.zgw(kcs.zgv()).zhs();
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstIndex = index;

            // Width deltas are read until widthCode.zht() is true, which ends the class; widths
            // accumulate within the class, so deltas 4 and 1 give widths 4 and 5.
            while (true)
            {
                spr2892 widthCode = huffman ? kcr.aesj(widthTable) : kcs.zgw(kcs.zgw());
                if (widthCode.zht())
                {
                    break;
                }

                // A width code that would add a symbol past the oyy new symbols means the data
                // declares more symbols than the header allowed.
                if (index >= oyy)
                {
                    throw new InvalidDataException("Invalid symbol dictionary symbol count.");
                }

                width += widthCode.zhs();
                // Only the width is recorded here; the pixels come later from the shared bitmap of
                // the whole height class.
                if (huffman && refineAggregate == 0)
                {
                    widths[index] = width;
                    totalWidth += width;
                }
                else if (refineAggregate != 1)
                {
                    MatrixCell cell = new MatrixCell(width, height, kcs, kcr, kct);
                    cell.ajqf(false, template, false, false, (MatrixCell)null, ozg, ozh, 0);
                    symbols[inputSymbolCount + index] = cell;
                }
                else
                {
                    // An instance count other than 1 decodes the symbol as an aggregate of the
                    // symbols so far; exactly 1 decodes a single refinement of one earlier symbol.
                    int instances = huffman ? kcr.aesj(aggregateTable).zhs() : kcs.zgw(kcs.zgy()).zhs();
                    if (instances != 1)
                    {
                        MatrixCell cell = new MatrixCell(width, height, kcs, kcr, kct);
                        cell.ajqf(huffman, true, instances, 0, inputSymbolCount + index, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0,
                            ozd.aerz, ozd.aesb, ozd.aese, ozd.aesi, ozd.aesi, ozd.aesi, ozd.aesi, ozd.aeru,
                            refineTemplate, ozi, ozj, Processor);
                        symbols[inputSymbolCount + index] = cell;
                    }
                    else
                    {
                        int symbolId;
                        int refineDx;
                        int refineDy;
                        // On the Huffman path, the symbol id is read with codeLength bits, then
                        // the two offsets, before the Processor.alci and kcs.zhk calls.
                        if (huffman)
                        {
                            symbolId = Processor.alcj(codeLength);
                            refineDx = kcr.aesj(ozd.aesi).zhs();
                            refineDy = kcr.aesj(ozd.aesi).zhs();
                            Processor.alci();
                            kcs.zhk();
                        }
                        else
                        {
                            symbolId = (int)kcs.zhj((long)codeLength, kcs.zhi());
                            refineDx = kcs.zgw(kcs.zhd()).zhs();
                            refineDy = kcs.zgw(kcs.zhe()).zhs();
                        }

                        // The reference must already exist: with 3 input symbols and index 2, only
                        // ids 0 through 4 are accepted.
                        if (symbolId < 0 || symbolId >= inputSymbolCount + index)
                        {
                            throw new InvalidDataException("Invalid symbol dictionary symbol id.");
                        }

                        MatrixCell reference = symbols[symbolId];
                        MatrixCell cell = new MatrixCell(width, height, kcs, kcr, kct);
                        cell.ajqf(refineTemplate, false, reference, refineDx, refineDy, ozi, ozj);
                        symbols[inputSymbolCount + index] = cell;
                    }
                }
                index++;
            }

            // All symbols of the class share one bitmap whose width is the sum of their widths. A
            // nonzero bitmapSize means coded data of that size; zero means raw bytes follow.
            if (huffman && refineAggregate == 0)
            {
                int bitmapSize = kcr.aesj(sizeTable).zhs();
                Processor.alci();
                MatrixCell collective = new MatrixCell(totalWidth, height, kcs, kcr, kct);
                if (bitmapSize != 0)
                {
                    collective.ajqf(true, 0, false, false, (MatrixCell)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    int padBits = totalWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    // byteCount equals height times bytesPerRow, so a class 13 pixels wide and 2
                    // rows high reads 2 bytes per row, 4 bytes in all, which are split into rows.
                    int byteCount = height * (totalWidth + 7 >> 3);
                    short[] data = new short[byteCount];
                    Processor.alcg(data);
                    short[][] rows = ozf.oyv(height, bytesPerRow);
                    int position = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = data[position];
                            position++;
                        }
                    }

                    // Pixels are unpacked most significant bit first; the last byte of each row
                    // also moves y down one row and x back to 0.
                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            short value = rows[row][column];
                            if (column != bytesPerRow - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajqf(x, y, pixel);
                                    x++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= padBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajqf(x, y, pixel);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // Cuts the shared bitmap into the class's symbols from left to right; widths 4 and
                // 5 become slices at offsets 0 and 4.
                int offset = 0;
                for (int k = firstIndex; k < index; k++)
                {
                    symbols[inputSymbolCount + k] = collective.ajqf(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Runs alternate, starting with a skip run; runs of 2 and 3 skip two symbols and export
        // the next three. A zero run only flips the state, which lets export begin at the first
        // symbol.
        oyz = new MatrixCell[oyx];
        int exportIndex = 0;
        index = 0;
        bool export = false;
        while (index < inputSymbolCount + oyy)
        {
            int runLength = huffman ? kcr.aesj(ozd.aeru).zhs() : kcs.zgw(kcs.zgx()).zhs();
            // Each run must fit in both the symbols left and, when exporting, the free export
            // slots.
            if (runLength < 0 || runLength > inputSymbolCount + oyy - index)
            {
                throw new InvalidDataException("Invalid symbol dictionary export run.");
            }
            if (export)
            {
                if (runLength > oyz.Length - exportIndex)
                {
                    throw new InvalidDataException("Invalid symbol dictionary export run.");
                }
                for (int k = 0; k < runLength; k++)
                {
                    oyz[exportIndex++] = symbols[index++];
                }
            }
            else
            {
                index += runLength;
            }
            export = !export;
        }

        // When kept, ozb (and ozc when refinement is on) are replaced by their zhp results, which
        // a later dictionary referring to this one passes to its decoder setup.
        int retainContext = oza.GetFlagValue(PdfNamedAction.b("", 16));
        if (!huffman && retainContext == 1)
        {
            ozb = ozb.zhp();
            if (refineAggregate == 1)
            {
                ozc = ozc.zhp();
            }
        }

        Processor.alci();
    }

    /// <summary>
    /// Reads two flag bytes into oza. kcx value pairs then fill ozg and ozh alternately: four pairs
    /// when the template value is 0 and one otherwise, and only when Huffman is off. Two more pairs
    /// fill ozi and ozj when refinement uses template 0. Last come two 4-byte counts, oyx for
    /// exported symbols and oyy for new ones, and a negative count is rejected.
    /// </summary>
    private void ReadHeader()
    {
        short[] flagBytes = new short[2];
        Processor.alcg(flagBytes);
        int flags = oze.pan(flagBytes);
        oza.setFlags(flags);

        int huffman = oza.GetFlagValue(PdfNamedAction.b("", 10));
        int template = oza.GetFlagValue(PdfNamedAction.b("", 10));
        if (huffman == 0)
        {
            if (template != 0)
            {
                ozg[0] = kcx();
                ozh[0] = kcx();
            }
            else
            {
                ozg[0] = kcx();
                ozh[0] = kcx();
                ozg[1] = kcx();
                ozh[1] = kcx();
                ozg[2] = kcx();
                ozh[2] = kcx();
                ozg[3] = kcx();
                ozh[3] = kcx();
            }
        }

        int refineAggregate = oza.GetFlagValue(PdfNamedAction.b("", 10));
        int refineTemplate = oza.GetFlagValue(PdfNamedAction.b("", 10));
        if (refineAggregate != 0 && refineTemplate == 0)
        {
            ozi[0] = kcx();
            ozj[0] = kcx();
            ozi[1] = kcx();
            ozj[1] = kcx();
        }

        short[] exportedBytes = new short[4];
        Processor.alcg(exportedBytes);
        oyx = oze.pam(exportedBytes);

        short[] newBytes = new short[4];
        Processor.alcg(newBytes);
        oyy = oze.pam(newBytes);

        if (oyx < 0 || oyy < 0)
        {
            throw new InvalidDataException("Invalid symbol dictionary symbol count.");
        }
    }

    /// <summary>
    /// Returns the exported symbols, which only Decode fills, in export-run order.
    /// </summary>
    public MatrixCell[] GetRows()
    {
        return oyz;
    }
    #endregion
}
