/*
 * Decodes one region. After the base step it loads flag words, reads a four-short header and
 * gathers symbol counts and segments from the referenced pages of kind 0. When a flag in upq is
 * set, it picks lookup tables from upw by choices read from upr and decodes per-symbol code
 * lengths from a run-length stream; otherwise it passes a computed bit count to kkd. The settings
 * read next configure a new GlyphRun, which is merged into a target or stored, as the constructor
 * argument decides.
 */
using System.Collections;
using LanvoDex.Actions;

internal partial class TableReader : DecoderBase {
    /// <summary>
    /// attachToPage picks, at the end of decoding, whether the region is merged into an existing
    /// target or stored on its own; upu and upv start as two zeros each.
    /// </summary>
    public TableReader(ExecutionContext context, bool attachToPage) : base(context) {
        upq = new FlagSet();
        upr = new FlagReader();
        upu = new short[2];
        upv = new short[2];
        upw = new ReferenceTable();
        upx = new BitCodec();
        upy = new BlockBuilder();
        upt = attachToPage;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        int keySeed = 16;

        base.__n5feceb66ffc86f38d952786c();

        // ReadFlags must run before any GetFlagValue call below, because it loads the flag words
        // that upq and possibly upr read from.
        this.ReadFlags();
        short[] header = new short[4];
        Log.aoaf(header);
        this.ups = upx.pqn(header);

        int numPages = Limits.mwt();
        int[] pages = Limits.mwu();
        IList symbolSources = new ArrayList();
        int symbolCount = 0;
        for (int i = 0; i < numPages; i++)
        {
            ImageSource source = Log.aoaj(pages[i]);
            int kind = source.Limits.mwr();
            if (kind == 0)
            {
                symbolSources.Add(source);
                symbolCount += ((PageDecoder)(object)source).GetNodeCount();
            }
        }

        // codeLength is the smallest bit count whose range covers symbolCount: for 5 symbols
        // capacity goes 1, 2, 4, 8, giving 3; for 0 or 1 symbols it stays 0.
        int codeLength = 0;
        int capacity = 1;
        while (capacity < symbolCount)
        {
            codeLength++;
            capacity <<= 1;
        }

        // Segments are copied in page order into one array sized by symbolCount, so their total
        // must not exceed the summed node counts.
        int segmentIndex = 0;
        GlyphRun[] segments = new GlyphRun[symbolCount];
        foreach (ImageSource source in symbolSources)
        {
            if (source.Limits.mwr() != 0)
            {
                continue;
            }
            GlyphRun[] sourceSegments = ((PageDecoder)(object)source).GetSegments();
            for (int t = 0; t < sourceSegments.Length; t++)
            {
                segments[segmentIndex] = sourceSegments[t];
                segmentIndex++;
            }
        }

        int[][] table1 = null;
        int[][] table2 = null;
        int[][] table3 = null;
        int[][] table4 = null;
        int[][] table5 = null;
        int[][] table6 = null;
        int[][] table7 = null;
        int[][] table8 = null;
        // Each table variable gets its own choice read from upr; a choice outside the listed
        // values leaves that table null, and table8 is set only for choice 0.
        bool useHuffman = upq.GetFlagValue(PdfNamedAction.b("", keySeed)) != 0;
        if (useHuffman)
        {
            int choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table1 = upw.agwa;
            else if (choice == 1)
                table1 = upw.agwb;

            choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table2 = upw.agwc;
            else if (choice == 1)
                table2 = upw.agwd;
            else if (choice == 2)
                table2 = upw.agwe;

            choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table3 = upw.agwf;
            else if (choice == 1)
                table3 = upw.agwg;
            else if (choice == 2)
                table3 = upw.agwh;

            choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table4 = upw.agwi;
            else if (choice == 1)
                table4 = upw.agwj;

            choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table5 = upw.agwi;
            else if (choice == 1)
                table5 = upw.agwj;

            choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table6 = upw.agwi;
            else if (choice == 1)
                table6 = upw.agwj;

            choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table7 = upw.agwi;
            else if (choice == 1)
                table7 = upw.agwj;

            choice = upr.GetFlagValue(PdfNamedAction.b("", keySeed));
            if (choice == 0)
                table8 = upw.agvv;
        }

        // Rows 0 to 34 of runCodes each take their second entry from Log.aoai(4), and row 35 has
        // the same three-entry form as the extra codeLengths row below; upw.agwk then builds the
        // table that the loop decodes with.
        int[][] runCodes = upy.pon(36, 4);
        int[][] codeLengths = upy.pon(symbolCount + 1, 4);
        if (useHuffman)
        {
            Log.aoah();
            for (int i = 0; i < 32; i++)
            {
                runCodes[i] = new int[] { i, Log.aoai(4), 0, 0 };
            }
            runCodes[32] = new int[] { 259, Log.aoai(4), 2, 0 };
            runCodes[33] = new int[] { 515, Log.aoai(4), 3, 0 };
            runCodes[34] = new int[] { 523, Log.aoai(4), 7, 0 };
            runCodes[35] = new int[] { 0, 0, upw.agvu };
            runCodes = upw.agwk(runCodes, 35);

            for (int i = 0; i < symbolCount; i++)
            {
                codeLengths[i] = new int[4];
                codeLengths[i][0] = i;
            }

            // A decoded value above 512 writes value-512 zeros, one above 256 copies the previous
            // length value-256 times, and any other value is the length itself: 515 writes three
            // zeros and 260 repeats the prior length four times. No run writes past symbolCount.
            int index = 0;
            while (index < symbolCount)
            {
                int run = kkc.agwk(runCodes).aaxw();
                if (run > 512)
                {
                    run -= 512;
                    while (run != 0 && index < symbolCount)
                    {
                        codeLengths[index++][1] = 0;
                        run--;
                    }
                }
                else if (run > 256)
                {
                    if (index == 0)
                    {
                        // A repeat needs a length before it, so a repeat at index 0 is rejected.
                        throw new System.IO.InvalidDataException("Text region code length run repeats a length before the first symbol.");
                    }
                    run -= 256;
                    while (run != 0 && index < symbolCount)
                    {
                        codeLengths[index][1] = codeLengths[index - 1][1];
                        index++;
                        run--;
                    }
                }
                else
                {
                    codeLengths[index++][1] = run;
                }
            }
            // The extra row after the last symbol is given the same form as runCodes[35] before
            // upw.agwk converts the table.
            codeLengths[symbolCount][1] = 0;
            codeLengths[symbolCount][2] = upw.agvu;
            codeLengths = upw.agwk(codeLengths, symbolCount);
            Log.aoah();
        }
        else
        {
            codeLengths = null;
            kkd.aaxn(codeLength);
            kkd.aaxo();
        }

        // These values are read in a fixed order and go straight into region.amku; when refine is
        // set, template is also passed to kkd.
        bool refine = upq.GetFlagValue(PdfNamedAction.b("", keySeed)) != 0;
        int settingA = upq.GetFlagValue(PdfNamedAction.b("", keySeed));
        int settingB = upq.GetFlagValue(PdfNamedAction.b("", keySeed));
        int settingC = upq.GetFlagValue(PdfNamedAction.b("", keySeed));
        bool settingD = upq.GetFlagValue(PdfNamedAction.b("", keySeed)) != 0;
        int settingE = upq.GetFlagValue(PdfNamedAction.b("", keySeed));
        int settingF = upq.GetFlagValue(PdfNamedAction.b("", keySeed));
        int template = upq.GetFlagValue(PdfNamedAction.b("", keySeed));
        if (refine)
        {
            kkd.aaxa(template, (FontHandle)null);
        }

        GlyphRun region = new GlyphRun(pqc, pqd, kkd, kkc, kke);
        region.amku(useHuffman, refine, ups, settingA, symbolCount, codeLengths, codeLength, segments, settingB, settingC, settingD, settingE, settingF, table1, table2, table3, table4, table5, table6, table7, table8, template, upu, upv, Log);
        // With attachToPage the region is combined into the run of the target from Limits.mwv(),
        // using a combination value read from pqg; otherwise amks is set from Limits.mwp() and the
        // region goes to Log.aoaf.
        if (upt)
        {
            FontSource target = Log.aoae(Limits.mwv());
            GlyphRun targetRun = target.stv();
            int combination = pqg.GetFlagValue(PdfNamedAction.b("", keySeed));
            targetRun.amku(region, pqe, pqf, combination);
        }
        else
        {
            region.amks = Limits.mwp();
            Log.aoaf(region);
        }
        Log.aoah();
    }

    /// <summary>
    /// Loads upq from one two-short flag word, loads upr from a second one only when upq says so,
    /// and may then read four values into upu and upv.
    /// </summary>
    private void ReadFlags() {
        int keySeed = 6;

        short[] flagData = new short[2];
        Log.aoaf(flagData);
        int flagBits = upx.pqo(flagData);
        upq.setFlags(flagBits);

        bool hasExtraFlags = upq.GetFlagValue(PdfNamedAction.b("", keySeed)) != 0;
        if (hasExtraFlags)
        {
            short[] extraData = new short[2];
            Log.aoaf(extraData);
            flagBits = upx.pqo(extraData);
            upr.setFlags(flagBits);
        }

        bool hasAdjustments = upq.GetFlagValue(PdfNamedAction.b("", keySeed)) != 0;
        int adjustMode = upq.GetFlagValue(PdfNamedAction.b("", keySeed));
        // The four kki() results go in the order upu[0], upv[0], upu[1], upv[1]; when this is
        // skipped, both arrays keep their earlier values, which are zero after construction.
        if (hasAdjustments && adjustMode == 0)
        {
            upu[0] = kki();
            upv[0] = kki();
            upu[1] = kki();
            upv[1] = kki();
        }
    }
}
