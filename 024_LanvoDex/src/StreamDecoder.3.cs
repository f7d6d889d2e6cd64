/*
 * Decodes one field structure in a fixed order. First it runs the base step and ReadFlags. It then
 * gathers the page widgets of qualifying loaders and, when a header flag allows it, picks up to
 * eight tables from tkw and run-length decodes one entry per widget. Last, it reads the remaining
 * settings and builds a FieldWidget from all of them. The order of the tkq and tkr lookups
 * matters: every lookup passes the same arguments, so each result is bound to its variable only by
 * its position in the sequence.
 */
using System.Collections;

internal partial class StreamDecoder : DecoderBase
{
    /// <summary>
    /// A_1 is kept in tkt, which decides at the end whether the new widget is passed to an existing
    /// target or handed to BufferHelper.
    /// </summary>
    public StreamDecoder(DecodeContext A_0, bool A_1) : base(A_0)
    {
        tkq = new HeaderFlags();
        tkr = new BodyFlags();
        // tku and tkv start as zeros and stay zero unless ReadFlags fills them.
        tku = new short[2];
        tkv = new short[2];
        tkw = new TableBuilder2();
        tkx = new ChecksumProvider();
        tky = new MatrixBuilder();
        tkt = A_1;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int key = 7;

        base.__n5feceb66ffc86f38d952786c();
        // ReadFlags must come first because it loads tkq and tkr, and every flag lookup below
        // reads from them.
        ReadFlags();

        short[] header = new short[4];
        BufferHelper.akxb(header);
        tks = tkx.ozk(header);

        int count = Counters.mla();
        int[] ids = Counters.mlb();

        ArrayList loaders = new ArrayList();
        int widgetCount = 0;

        // Only nodes whose Counters.mky() is 0 are kept, and widgetCount is the sum of their
        // PageCount values.
        for (int index = 0; index < count; index++)
        {
            FieldNodeBase node = BufferHelper.akxf(ids[index]);
            if (node.Counters.mky() == 0)
            {
                loaders.Add(node);
                widgetCount += ((PageFieldLoader)(object)node).PageCount();
            }
        }

        // bits becomes the smallest power-of-two exponent that covers widgetCount: 5 gives
        // capacities 1, 2, 4, 8 and so bits 3; 0 or 1 gives bits 0.
        int bits = 0;
        int capacity = 1;
        while (capacity < widgetCount)
        {
            bits++;
            capacity <<= 1;
        }

        int position = 0;
        FieldWidget[] widgets = new FieldWidget[widgetCount];
        // Pages are copied in loader order into an array sized from PageCount, so GetPages must
        // return exactly PageCount elements for position to stay in range.
        foreach (FieldNodeBase loader in loaders)
        {
            if (loader.Counters.mky() != 0)
            {
                continue;
            }

            FieldWidget[] pages = ((PageFieldLoader)(object)loader).GetPages();
            for (int i = 0; i < pages.Length; i++)
            {
                widgets[position] = pages[i];
                position++;
            }
        }

        int[][] tableA = null;
        int[][] tableB = null;
        int[][] tableC = null;
        int[][] tableD = null;
        int[][] tableE = null;
        int[][] tableF = null;
        int[][] tableG = null;
        int[][] tableH = null;

        // A table is left null when its mode has no match, for example tableB with mode 3. tableD
        // through tableG all choose between the same pair, aejz and aeka, and tableH is set only
        // for mode 0.
        bool hasTables = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (hasTables)
        {
            int mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableA = tkw.aejr;
            }
            else if (mode == 1)
            {
                tableA = tkw.aejs;
            }

            mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableB = tkw.aejt;
            }
            else if (mode == 1)
            {
                tableB = tkw.aeju;
            }
            else if (mode == 2)
            {
                tableB = tkw.aejv;
            }

            mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableC = tkw.aejw;
            }
            else if (mode == 1)
            {
                tableC = tkw.aejx;
            }
            else if (mode == 2)
            {
                tableC = tkw.aejy;
            }

            mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableD = tkw.aejz;
            }
            else if (mode == 1)
            {
                tableD = tkw.aeka;
            }

            mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableE = tkw.aejz;
            }
            else if (mode == 1)
            {
                tableE = tkw.aeka;
            }

            mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableF = tkw.aejz;
            }
            else if (mode == 1)
            {
                tableF = tkw.aeka;
            }

            mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableG = tkw.aejz;
            }
            else if (mode == 1)
            {
                tableG = tkw.aeka;
            }

            mode = tkr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (mode == 0)
            {
                tableH = tkw.aejm;
            }
        }

        int[][] lengths = tky.oxn(36, 4);
        int[][] entries = tky.oxn(widgetCount + 1, 4);

        if (!hasTables)
        {
            // Without tables, no entries are decoded and StatusReporter gets only the bit width.
            entries = null;
            StatusReporter.zaw(bits);
            StatusReporter.zax();
        }
        else
        {
            BufferHelper.akxd();
            // Rows 0–31 map each index to a four-bit value from akxe(4). Rows 32–34 carry fixed
            // first values 259, 515 and 523. Row 35 has only three elements and holds tkw.aejl,
            // and 35 is the count passed to aekb.
            for (int i = 0; i < 32; i++)
            {
                lengths[i] = new int[] { i, BufferHelper.akxe(4), 0, 0 };
            }

            lengths[32] = new int[] { 259, BufferHelper.akxe(4), 2, 0 };
            lengths[33] = new int[] { 515, BufferHelper.akxe(4), 3, 0 };
            lengths[34] = new int[] { 523, BufferHelper.akxe(4), 7, 0 };
            lengths[35] = new int[] { 0, 0, tkw.aejl };
            lengths = tkw.aekb(lengths, 35);

            for (int i = 0; i < widgetCount; i++)
            {
                entries[i] = new int[] { i, 0, 0, 0 };
            }

            // Codes up to 256 are stored as is. Codes 257–512 repeat the previous value code−256
            // times, and codes above 512 write code−512 zeros. Both kinds of run stop at
            // widgetCount. For example, codes 5 and then 259 fill entries 0–3 with 5.
            int filled = 0;
            while (filled < widgetCount)
            {
                int code = SummaryCalculator.aekb(lengths).zbf();
                if (code <= 256)
                {
                    entries[filled++][1] = code;
                }
                else if (code <= 512)
                {
                    code -= 256;
                    while (code != 0 && filled < widgetCount)
                    {
                        entries[filled][1] = entries[filled - 1][1];
                        filled++;
                        code--;
                    }
                }
                else
                {
                    code -= 512;
                    while (code != 0 && filled < widgetCount)
                    {
                        entries[filled++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra final entry mirrors row 35 of lengths: value 0 and tkw.aejl in slot 2.
            entries[widgetCount][1] = 0;
            entries[widgetCount][2] = tkw.aejl;
            entries = tkw.aekb(entries, widgetCount);
            BufferHelper.akxd();
        }

        bool hasStatus = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int settingA = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int settingB = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int settingC = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        bool settingD = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int settingE = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int settingF = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int settingG = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));

        // settingG is passed to StatusReporter here only when hasStatus is set, but it is always
        // passed on to ajlc.
        if (hasStatus)
        {
            StatusReporter.zaj(settingG, (FieldAction)null);
        }

        FieldWidget widget = new FieldWidget(oyz, oza, StatusReporter, SummaryCalculator, kbp);
        widget.ajlc(hasTables, hasStatus, tks, settingA, widgetCount, entries, bits, widgets, settingB, settingC, settingD, settingE, settingF,
            tableA, tableB, tableC, tableD, tableE, tableF, tableG, tableH, settingG, tku, tkv, BufferHelper);

        // When tkt is set, a handle is looked up from Counters.mlc(), and the new widget, together
        // with a length read from ozd, is passed to that handle's target. Otherwise the widget is
        // tagged with Counters.mkw() and given to BufferHelper.
        if (tkt)
        {
            ResourceHandle handle = BufferHelper.akxa(Counters.mlc());
            FieldWidget target = handle.rvh();
            int length = ozd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            target.ajlc(widget, ozb, ozc, (long)length);
        }
        else
        {
            widget.ajla = Counters.mkw();
            BufferHelper.akxb(widget);
        }

        // akxd is called here and also around the entry decoding, so it runs one to three times
        // per call depending on hasTables.
        BufferHelper.akxd();
    }

    private void ReadFlags()
    {
        int key = 7;

        short[] header = new short[2];
        BufferHelper.akxb(header);
        int flags = tkx.ozl(header);
        tkq.setFlags(flags);

        // tkr gets flags only when this header bit is set; otherwise it keeps the state it had
        // after construction, and the mode lookups in the main method read that state.
        bool hasBody = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (hasBody)
        {
            short[] body = new short[2];
            BufferHelper.akxb(body);
            flags = tkx.ozl(body);
            tkr.setFlags(flags);
        }

        bool hasValues = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int skipValues = tkq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // The four values are read alternately into tku and tkv, and only when the first flag is
        // nonzero and the second is zero.
        if (hasValues && skipValues == 0)
        {
            tku[0] = kbt();
            tkv[0] = kbt();
            tku[1] = kbt();
            tkv[1] = kbt();
        }
    }
}
