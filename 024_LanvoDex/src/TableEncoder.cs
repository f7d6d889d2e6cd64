/*
 * Decodes a region built from symbol bitmaps, gathering the pages of referenced segments whose
 * nwq() is 0. It reads the region's flag words and optional offset pairs. When table coding is on,
 * it picks predefined tables and decodes a per-symbol code table from a run-length coded stream.
 * Everything then goes into a single BitmapRegion.aobo call. The constructor flag decides whether
 * the result is stored on its own or combined into another segment's bitmap.
 */
using System.Collections;
using LanvoDex.Actions;

internal class TableEncoder : FilterBase
{
    /// <summary>
    /// The first flag word, filled in ReadRegionFlags; its bits decide table coding, refinement and
    /// the later region parameters.
    /// </summary>
    private StateFlags _named;
    /// <summary>
    /// The second flag word, read only when table coding is on; its fields choose the predefined
    /// tables.
    /// </summary>
    private OptionFlags _action;
    private int _instanceCount;
    private bool _nextActionPresent;
    /// <summary>
    /// Filled from four signed shorts only when refinement is on and the template value is 0;
    /// otherwise it stays {0, 0} and is still passed to aobo.
    /// </summary>
    private short[] _destination;
    private short[] _nextDestination;
    private DataReader2 _util;
    private BitReader _converter;
    private ArrayFactory _arrUtil;

    public TableEncoder(DecoderContext dictionary, bool next)
        : base(dictionary)
    {
        _named = new StateFlags();
        _action = new OptionFlags();
        _destination = new short[2];
        _nextDestination = new short[2];

        _util = new DataReader2();
        _converter = new BitReader();
        _arrUtil = new ArrayFactory();
        // False stores the decoded region as its own result, and true combines it into another
        // segment's bitmap.
        _nextActionPresent = next;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int key = 11;

        base.__n5feceb66ffc86f38d952786c();
        // This has to come before any _named or _action lookup below, since it fills both flag
        // sets.
        ReadRegionFlags();

        short[] header = new short[4];
        // Four shorts form one big-endian 32-bit number, which is the instance count passed to
        // aobo.
        Context.apus(header);
        _instanceCount = _converter.ReadInt32BigEndian(header);

        int referredCount = CurrentFrame.nws();
        int[] referred = CurrentFrame.nww();
        IList dictionaries = new ArrayList();
        int symbolCount = 0;

        // Only referred segments whose nwq() is 0 are kept, and their page counts add up to
        // symbolCount.
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase2 segment = Context.apuv(referred[index]);
            int segmentType = segment.CurrentFrame.nwq();
            if (segmentType == 0)
            {
                dictionaries.Add(segment);
                symbolCount += ((PageDecoder)(object)segment).PageCount;
            }
        }

        // symbolCodeLength is the smallest n with 2^n >= symbolCount. For 5 symbols, range goes 1,
        // 2, 4, 8 and n ends at 3; for 0 or 1 symbols n stays 0.
        int symbolCodeLength = 0;
        int range = 1;
        while (range < symbolCount)
        {
            symbolCodeLength++;
            range <<= 1;
        }

        // The dictionaries' pages are joined in reference order, so a symbol's index is its
        // position across all dictionaries.
        int symbolIndex = 0;
        BitmapRegion[] symbols = new BitmapRegion[symbolCount];
        IEnumerator enumerator = dictionaries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DecoderBase2 source = (DecoderBase2)enumerator.Current;
            if (source.CurrentFrame.nwq() != 0)
                continue;

            BitmapRegion[] pages = ((PageDecoder)(object)source).GetPages();
            for (int pageIndex = 0; pageIndex < pages.Length; pageIndex++)
            {
                symbols[symbolIndex] = pages[pageIndex];
                symbolIndex++;
            }
        }

        // Each table stays null unless table coding is on and its selector equals one of the
        // values listed below.
        int[][] firstTable = null;
        int[][] deltaTable = null;
        int[][] stripTable = null;
        int[][] widthTable = null;
        int[][] heightTable = null;
        int[][] offsetXTable = null;
        int[][] offsetYTable = null;
        int[][] sizeTable = null;

        bool huffman = _named.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        if (huffman)
        {
            // Selectors are taken one after another from _action. Width, height and both offsets
            // choose between the same two tables, and the size table has only option 0.
            int selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                firstTable = _util.aijp;
            else if (selector == 1)
                firstTable = _util.aijq;

            selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                deltaTable = _util.aijr;
            else if (selector == 1)
                deltaTable = _util.aijs;
            else if (selector == 2)
                deltaTable = _util.aijt;

            selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                stripTable = _util.aiju;
            else if (selector == 1)
                stripTable = _util.aijv;
            else if (selector == 2)
                stripTable = _util.aijw;

            selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                widthTable = _util.aijx;
            else if (selector == 1)
                widthTable = _util.aijy;

            selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                heightTable = _util.aijx;
            else if (selector == 1)
                heightTable = _util.aijy;

            selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                offsetXTable = _util.aijx;
            else if (selector == 1)
                offsetXTable = _util.aijy;

            selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                offsetYTable = _util.aijx;
            else if (selector == 1)
                offsetYTable = _util.aijy;

            selector = _action.GetFlagValue(PdfNamedAction.b("", key));
            if (selector == 0)
                sizeTable = _util.aijk;
        }

        int[][] runCodes = _arrUtil.qqy(36, 4);
        int[][] symbolCodes = _arrUtil.qqy(symbolCount + 1, 4);

        if (huffman)
        {
            Context.apuu();
            // Each of the 35 entries takes its second field from Context.apux(4), read in entry
            // order. Rows 32 to 34 carry values 259, 515 and 523 with third fields 2, 3 and 7, and
            // row 35 closes the list with _util.aijj.
            for (int i = 0; i < 32; i++)
                runCodes[i] = new int[] { i, Context.apux(4), 0, 0 };

            runCodes[32] = new int[] { 259, Context.apux(4), 2, 0 };
            runCodes[33] = new int[] { 515, Context.apux(4), 3, 0 };
            runCodes[34] = new int[] { 523, Context.apux(4), 7, 0 };
            runCodes[35] = new int[] { 0, 0, _util.aijj };
            runCodes = _util.aijz(runCodes, 35);

            // Each symbol's row starts with its own index, and the loop below fills its second
            // field.
            for (int i = 0; i < symbolCount; i++)
                symbolCodes[i] = new int[] { i, 0, 0, 0 };

            // Values up to 256 set one symbol directly, 257 to 512 copy the previous symbol's
            // value code-256 times, and above 512 write code-512 zeros. Repeats stop at
            // symbolCount, so 260 copies the previous value 4 times and 515 writes 3 zeros.
            int codeIndex = 0;
            while (codeIndex < symbolCount)
            {
                int code = DataSource.aijz(runCodes).aciq();
                if (code <= 256)
                {
                    symbolCodes[codeIndex++][1] = code;
                }
                else if (code <= 512)
                {
                    code -= 256;
                    while (code != 0 && codeIndex < symbolCount)
                    {
                        symbolCodes[codeIndex][1] = symbolCodes[codeIndex - 1][1];
                        codeIndex++;
                        code--;
                    }
                }
                else
                {
                    code -= 512;
                    while (code != 0 && codeIndex < symbolCount)
                    {
                        symbolCodes[codeIndex++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra final row closes the list with _util.aijj, the same way row 35 does for
            // the run codes.
            symbolCodes[symbolCount][1] = 0;
            symbolCodes[symbolCount][2] = _util.aijj;
            symbolCodes = _util.aijz(symbolCodes, symbolCount);
            Context.apuu();
        }
        else
        {
            // Without table coding there is no per-symbol table, and only the code length derived
            // from the count reaches ColorTable.
            symbolCodes = null;
            ColorTable.acih(symbolCodeLength);
            ColorTable.acii();
        }

        // The remaining region parameters come from _named. Refinement also passes the template
        // value on to ColorTable.acih.
        bool refine = _named.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        int stripValue = _named.GetFlagValue(PdfNamedAction.b("", key));
        int cornerValue = _named.GetFlagValue(PdfNamedAction.b("", key));
        int transposedValue = _named.GetFlagValue(PdfNamedAction.b("", key));
        bool combineFlag = _named.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        int pixelValue = _named.GetFlagValue(PdfNamedAction.b("", key));
        int offsetValue = _named.GetFlagValue(PdfNamedAction.b("", key));
        int templateValue = _named.GetFlagValue(PdfNamedAction.b("", key));

        if (refine)
            ColorTable.acih(templateValue, (PageInfo)null);

        // The null tables and the null symbolCodes of the non-table path are passed through to
        // aobo as they are.
        BitmapRegion region = new BitmapRegion(qse, qsf, ColorTable, DataSource, Options);
        region.aobo(huffman, refine, _instanceCount, stripValue, symbolCount, symbolCodes, symbolCodeLength, symbols,
            cornerValue, transposedValue, combineFlag, pixelValue, offsetValue,
            firstTable, deltaTable, stripTable, widthTable, heightTable, offsetXTable, offsetYTable, sizeTable,
            templateValue, _destination, _nextDestination, Context);

        if (_nextActionPresent == false)
        {
            region.aobm = CurrentFrame.nwo();
            Context.apus(region);
        }
        else
        {
            // The target bitmap comes from the writer of segment nwu(), and qsi's flag value gives
            // the operation applied at position qsg, qsh.
            BlockWriter writer = Context.aput(CurrentFrame.nwu());
            BitmapRegion target = writer.txu();
            int operation = qsi.GetFlagValue(PdfNamedAction.b("", key));
            target.aobo(region, qsg, qsh, (long)operation);
        }

        Context.apuu();
    }

    private void ReadRegionFlags()
    {
        int key = 3;

        // Two shorts form the big-endian 16-bit flag word for _named.
        short[] buf = new short[2];
        Context.apus(buf);
        int val = _converter.ReadInt16BigEndian(buf);
        _named.setFlags(val);

        // The table-selection word is present only when this flag is set; otherwise _action is
        // never filled.
        bool huffman = _named.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        if (huffman)
        {
            short[] tableBuf = new short[2];
            Context.apus(tableBuf);
            val = _converter.ReadInt16BigEndian(tableBuf);
            _action.setFlags(val);
        }

        bool refine = _named.GetFlagValue(PdfNamedAction.b("", key)) != 0;
        int template = _named.GetFlagValue(PdfNamedAction.b("", key));
        // Four signed shorts are read alternately into _destination and _nextDestination: index 0
        // of each first, then index 1.
        if (refine && template == 0)
        {
            _destination[0] = ReadSignedShort();
            _nextDestination[0] = ReadSignedShort();
            _destination[1] = ReadSignedShort();
            _nextDestination[1] = ReadSignedShort();
        }
    }
}
