/*
 * Decodes one region for a Jbig2Decoder segment, with A_1 deciding where the result goes.
 * __n5feceb66ffc86f38d952786c runs the base read, then ReadFlags, then a four-short header, and
 * gathers the symbol images of referred type-0 segments. It then builds either a decoded code
 * table for symbol indexes or a fixed index bit width. These values, the fixed tables chosen by
 * tmk flags and the pairs in tmn and tmo all go to ByteImage.ajkn. The finished region is then
 * stored as its own segment or drawn into a page image. Reads from Source follow stream order, so
 * the steps must keep this sequence.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal partial class TableBuilder : RegionSegmentBase
{
    // Methods
    public TableBuilder(Jbig2Decoder A_0, bool A_1) : base(A_0)
    {
        // tmn and tmo stay zero unless ReadFlags fills them, and tmm (A_1) picks whether the
        // region becomes a segment or is drawn into a page.
        this.tmj = new FlagStore();
        this.tmk = new FlagRegister();
        this.tmn = new short[2];
        this.tmo = new short[2];
        this.tmp = new ReadCursor();
        this.tmq = new ChecksumCalculator();
        this.tmr = new TableGrid();
        this.tmm = A_1;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // ReadFlags must come first because it consumes the flag words from Source that precede
        // the four header shorts.
        this.ReadFlags();
        short[] header = new short[4];
        Source.ReadShorts(header);
        this.tml = this.tmq.oxe(header);
        int segmentCount = Primary.mko();
        int[] segmentNumbers = Primary.mkp();
        IList tableSegments = new ArrayList();
        IList symbolSegments = new ArrayList();
        int symbolCount = 0;
        for (int index = 0; index < segmentCount; index++)
        {
            ReaderBase segment = Source.GetRegionSegment(segmentNumbers[index]);
            int segmentType = segment.Primary.mkm();
            if (segmentType == 0)
            {
                symbolSegments.Add(segment);
                // The cast expects each type-0 segment to be an ImageTileDecoder, and symbolCount
                // totals their item counts to size the symbol array.
                symbolCount += ((ImageTileDecoder)(object)segment).GetItemCount();
            }
            else if (segmentType == 53)
            {
                tableSegments.Add(segment);
            }
        }

        int codeLength = 0;
        // This gives the ceiling of log2(symbolCount). For 5 symbols, limit runs 1, 2, 4 and
        // codeLength ends at 3, while 0 or 1 symbol gives 0.
        for (int limit = 1; limit < symbolCount; limit <<= 1)
        {
            codeLength++;
        }

        int symbolIndex = 0;
        // Symbols are concatenated in referral order, so a symbol's index is its position across
        // all type-0 segments, and each GetItems must return as many images as GetItemCount
        // reported.
        ByteImage[] symbols = new ByteImage[symbolCount];
        IEnumerator enumerator = symbolSegments.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ReaderBase current = (ReaderBase)enumerator.Current;
            if (current.Primary.mkm() != 0)
            {
                continue;
            }
            ByteImage[] items = ((ImageTileDecoder)(object)current).GetItems();
            for (int item = 0; item < items.Length; item++)
            {
                symbols[symbolIndex] = items[item];
                symbolIndex++;
            }
        }

        int[][] tableFirstS = null;
        int[][] tableDeltaS = null;
        int[][] tableDeltaT = null;
        int[][] tableRefinementWidth = null;
        int[][] tableRefinementHeight = null;
        int[][] tableRefinementX = null;
        int[][] tableRefinementY = null;
        int[][] tableRefinementSize = null;
        // When this flag is set, each later tmk flag picks one fixed table from tmp for one field,
        // and any unlisted value leaves that table null. ReadFlags loads tmk only under this same
        // flag.
        bool useHuffman = this.tmj.GetFlagValue(PdfNamedAction.b("", 17)) != 0;
        if (useHuffman)
        {
            int selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableFirstS = this.tmp.aeob;
            }
            else if (selection == 1)
            {
                tableFirstS = this.tmp.aeoc;
            }

            selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableDeltaS = this.tmp.aeod;
            }
            else if (selection == 1)
            {
                tableDeltaS = this.tmp.aeoe;
            }
            else if (selection == 2)
            {
                tableDeltaS = this.tmp.aeof;
            }

            selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableDeltaT = this.tmp.aeog;
            }
            else if (selection == 1)
            {
                tableDeltaT = this.tmp.aeoh;
            }
            else if (selection == 2)
            {
                tableDeltaT = this.tmp.aeoi;
            }

            selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableRefinementWidth = this.tmp.aeoj;
            }
            else if (selection == 1)
            {
                tableRefinementWidth = this.tmp.aeok;
            }

            selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableRefinementHeight = this.tmp.aeoj;
            }
            else if (selection == 1)
            {
                tableRefinementHeight = this.tmp.aeok;
            }

            selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableRefinementX = this.tmp.aeoj;
            }
            else if (selection == 1)
            {
                tableRefinementX = this.tmp.aeok;
            }

            selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableRefinementY = this.tmp.aeoj;
            }
            else if (selection == 1)
            {
                tableRefinementY = this.tmp.aeok;
            }

            selection = this.tmk.GetFlagValue(PdfNamedAction.b("", 17));
            if (selection == 0)
            {
                tableRefinementSize = this.tmp.aenw;
            }
        }

        // symbolCodes has one row per symbol plus an extra row that is filled after the lengths
        // are decoded.
        int[][] codeTable = this.tmr.ovm(36, 4);
        int[][] symbolCodes = this.tmr.ovm(symbolCount + 1, 4);
        if (useHuffman)
        {
            // Bit reads start on a byte boundary, then 35 four-bit values follow: one each for
            // values 0 to 31 and one for each of 259, 515 and 523.
            Source.AlignToByte();
            for (int code = 0; code < 32; code++)
            {
                codeTable[code] = new int[] { code, Source.ReadBits(4), 0, 0 };
            }
            codeTable[32] = new int[] { 259, Source.ReadBits(4), 2, 0 };
            codeTable[33] = new int[] { 515, Source.ReadBits(4), 3, 0 };
            codeTable[34] = new int[] { 523, Source.ReadBits(4), 7, 0 };
            codeTable[35] = new int[] { 0, 0, this.tmp.aenv };
            codeTable = this.tmp.aeol(codeTable, 35);

            for (int symbol = 0; symbol < symbolCount; symbol++)
            {
                symbolCodes[symbol] = new int[] { symbol, 0, 0, 0 };
            }

            int position = 0;
            while (position < symbolCount)
            {
                // A value above 512 writes value-512 zero lengths, and a value from 257 to 512
                // repeats the previous length value-256 times. Anything else is the length itself,
                // so 515 zeroes three symbols and 258 copies the previous length twice.
                int runCode = Cursor.aeol(codeTable).zcz();
                if (runCode > 512)
                {
                    // Runs stop at symbolCount, so a run longer than the symbols left is cut
                    // short.
                    for (runCode -= 512; runCode != 0 && position < symbolCount; runCode--)
                    {
                        symbolCodes[position++][1] = 0;
                    }
                }
                else if (runCode > 256)
                {
                    // At the first symbol there is no previous length to repeat, so a repeat there
                    // is rejected.
                    if (position == 0)
                    {
                        throw new InvalidOperationException();
                    }
                    for (runCode -= 256; runCode != 0 && position < symbolCount; runCode--)
                    {
                        symbolCodes[position][1] = symbolCodes[position - 1][1];
                        position++;
                    }
                }
                else
                {
                    symbolCodes[position++][1] = runCode;
                }
            }

            // The extra row gets length 0 and tmp.aenv before tmp.aeol builds the table from the
            // symbolCount decoded lengths.
            symbolCodes[symbolCount][1] = 0;
            symbolCodes[symbolCount][2] = this.tmp.aenv;
            symbolCodes = this.tmp.aeol(symbolCodes, symbolCount);
            Source.AlignToByte();
        }
        else
        {
            // Without the flag, no index table is built and Buffer is set up with the fixed
            // codeLength instead.
            symbolCodes = null;
            Buffer.zcq(codeLength);
            Buffer.zcr();
        }

        // These values come from the tmj word loaded in ReadFlags, and templateValue also
        // configures Buffer when refine is set.
        bool refine = this.tmj.GetFlagValue(PdfNamedAction.b("", 17)) != 0;
        int stripSize = this.tmj.GetFlagValue(PdfNamedAction.b("", 17));
        int referenceCorner = this.tmj.GetFlagValue(PdfNamedAction.b("", 17));
        int modeValue = this.tmj.GetFlagValue(PdfNamedAction.b("", 17));
        bool transposed = this.tmj.GetFlagValue(PdfNamedAction.b("", 17)) != 0;
        int pixelValue = this.tmj.GetFlagValue(PdfNamedAction.b("", 17));
        int offsetValue = this.tmj.GetFlagValue(PdfNamedAction.b("", 17));
        int templateValue = this.tmj.GetFlagValue(PdfNamedAction.b("", 17));
        if (refine)
        {
            Buffer.zcd(templateValue, (LockInfo)null);
        }

        // The region takes its size from owt and owu and shares Buffer, Cursor and Table. ajkn
        // then receives every value gathered above, including the tmn and tmo pairs and Source.
        ByteImage region = new ByteImage(owt, owu, Buffer, Cursor, Table);
        region.ajkn(useHuffman, refine, this.tml, stripSize, symbolCount, symbolCodes, codeLength, symbols, referenceCorner, modeValue, transposed, pixelValue, offsetValue, tableFirstS, tableDeltaS, tableDeltaT, tableRefinementWidth, tableRefinementHeight, tableRefinementX, tableRefinementY, tableRefinementSize, templateValue, this.tmn, this.tmo, Source);
        // With tmm false, the region is added as a segment tagged by Primary.mkk(). Otherwise it
        // is drawn into the referenced page's image at owv, oww using the combination value read
        // from owx.
        if (!this.tmm)
        {
            region.ajkl = Primary.mkk();
            Source.AddSegment(region);
        }
        else
        {
            StreamHeader2 page = Source.GetPageSegment(Primary.mkq());
            ByteImage pageImage = page.Segment();
            int combination = owx.GetFlagValue(PdfNamedAction.b("", 17));
            pageImage.ajkn(region, owv, oww, (long)combination);
        }
        Source.AlignToByte();
    }

    /// <summary>
    /// Loads tmj from two shorts, then loads tmk from two more only when the flag tested as huffman
    /// is set. When refine is set and template is 0, it reads four signed values alternately into
    /// tmn[0], tmo[0], tmn[1] and tmo[1].
    /// </summary>
    private void ReadFlags()
    {
        short[] flags = new short[2];
        Source.ReadShorts(flags);
        int value = this.tmq.oxf(flags);
        this.tmj.setFlags(value);
        bool huffman = this.tmj.GetFlagValue(PdfNamedAction.b("", 17)) != 0;
        if (huffman)
        {
            short[] tableFlags = new short[2];
            Source.ReadShorts(tableFlags);
            value = this.tmq.oxf(tableFlags);
            this.tmk.setFlags(value);
        }

        bool refine = this.tmj.GetFlagValue(PdfNamedAction.b("", 17)) != 0;
        int template = this.tmj.GetFlagValue(PdfNamedAction.b("", 17));
        if (refine && template == 0)
        {
            this.tmn[0] = ReadInt16Value();
            this.tmo[0] = ReadInt16Value();
            this.tmn[1] = ReadInt16Value();
            this.tmo[1] = ReadInt16Value();
        }
    }
}
