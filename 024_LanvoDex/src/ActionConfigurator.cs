/*
 * Builds one rendered entry from values read through kku, kkq and kkx. ReadHeaderFlags first fills
 * the uiq and uir flag stores and, in one case, the uiu/uiv pairs. The main method then gathers
 * the rendered items of qualifying references and works out a bit width for them. It picks
 * optional tables from uiw and, when tables are on, decodes a code table and a per-entry length
 * table. Everything goes into RenderedEntry.alua, and the entry is then either merged into a
 * referenced target or stored through kku.anjl.
 */
using System.Collections;
/// <summary>
/// Reads region settings, builds the code tables and hands the rendered entry on.
/// </summary>
internal partial class ActionConfigurator : ActionBase
{
    #region Constructors

    /// <summary>
    /// Public constructor.
    /// </summary>
    /// <param name="context">The action context.</param>
    /// <param name="forwardResult">Indicates whether the result is handed to the referenced source.</param>
    public ActionConfigurator(ActionContext context, bool forwardResult) : base(context)
    {
        // uiq holds the main header flags and uir the table selection flags; both are filled by
        // ReadHeaderFlags before any GetFlagValue call in the main method.
        this.uiq = new FlagStore();
        this.uir = new FlagRegister();
        // uiu and uiv are only set in ReadHeaderFlags when refinement is on and the template
        // setting is zero; otherwise both stay at two zeros but are still passed to alua.
        this.uiu = new short[2];
        this.uiv = new short[2];
        this.uiw = new TableProvider();
        this.uix = new ArrayEncoder();
        this.uiy = new TableGenerator();
        // Decides at the end whether the entry is merged into a target taken from kkq.muz() or
        // stored directly through kku.anjl.
        this.uit = forwardResult;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads the settings, builds the lookup tables and passes the result on.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // ReadHeaderFlags also calls kku.anjl and kkx, so running it here keeps its reads ahead of
        // the four header values below.
        ReadHeaderFlags();

        short[] headerValues = new short[4];
        kku.anjl(headerValues);
        this.uis = this.uix.pme(headerValues);

        int referenceCount = kkq.mux();
        int[] references = kkq.muy();
        IList entries = new ArrayList();
        int entryCount = 0;
        // Only handles whose kkq.muv() is zero are kept, and entryCount sums their pla() values
        // rather than counting handles.
        for (int index = 0; index < referenceCount; index++)
        {
            FontHandle handle = kku.anjp(references[index]);
            if (handle.kkq.muv() == 0)
            {
                entries.Add(handle);
                entryCount += ((ListItem)(object)handle).pla();
            }
        }

        int codeLength = 0;
        int capacity = 1;
        // Finds the smallest codeLength with 2^codeLength >= entryCount. For 5 entries, capacity
        // goes 1, 2, 4, 8, so codeLength is 3. For zero or one entry the loop never runs and
        // codeLength stays 0.
        while (capacity < entryCount)
        {
            codeLength++;
            capacity <<= 1;
        }

        int position = 0;
        RenderedEntry[] renderedEntries = new RenderedEntry[entryCount];
        // Copies the items in handle order into one flat array; this relies on each pld() array
        // being as long as the pla() value summed above.
        foreach (FontHandle handle in entries)
        {
            if (handle.kkq.muv() != 0)
                continue;
            RenderedEntry[] items = ((ListItem)(object)handle).pld();
            for (int index = 0; index < items.Length; index++)
                renderedEntries[position++] = items[index];
        }

        int[][] firstTable = null;
        int[][] secondTable = null;
        int[][] thirdTable = null;
        int[][] fourthTable = null;
        int[][] fifthTable = null;
        int[][] sixthTable = null;
        int[][] seventhTable = null;
        int[][] eighthTable = null;
        // Every table stays null unless this flag is set, and a selection value with no matching
        // branch also leaves its table null.
        bool useTables = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) != 0;
        if (useTables)
        {
            int selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (selection == 0)
                firstTable = this.uiw.agil;
            else if (selection == 1)
                firstTable = this.uiw.agim;

            selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (selection == 0)
                secondTable = this.uiw.agin;
            else if (selection == 1)
                secondTable = this.uiw.agio;
            else if (selection == 2)
                secondTable = this.uiw.agip;

            selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (selection == 0)
                thirdTable = this.uiw.agiq;
            else if (selection == 1)
                thirdTable = this.uiw.agir;
            else if (selection == 2)
                thirdTable = this.uiw.agis;

            selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            // The fourth to seventh tables all choose between the same agit/agiu pair, while the
            // eighth can only be agig.
            if (selection == 0)
                fourthTable = this.uiw.agit;
            else if (selection == 1)
                fourthTable = this.uiw.agiu;

            selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (selection == 0)
                fifthTable = this.uiw.agit;
            else if (selection == 1)
                fifthTable = this.uiw.agiu;

            selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (selection == 0)
                sixthTable = this.uiw.agit;
            else if (selection == 1)
                sixthTable = this.uiw.agiu;

            selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (selection == 0)
                seventhTable = this.uiw.agit;
            else if (selection == 1)
                seventhTable = this.uiw.agiu;

            selection = this.uir.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (selection == 0)
                eighthTable = this.uiw.agig;
        }

        int[][] codeTable = this.uiy.pki(36, 4);
        int[][] entryTable = this.uiy.pki(entryCount + 1, 4);
        if (useTables)
        {
            kku.anjn();
            // Rows 0 to 31 map directly to their own index with a 4-bit value read from kku and a
            // zero third field. Rows 32 to 34 add codes 259, 515 and 523 with third fields 2, 3
            // and 7. Row 35 is a three-element row carrying agif, and agiv is given 35 as the
            // count.
            for (int index = 0; index < 32; index++)
                codeTable[index] = new int[] { index, kku.anjo(4), 0, 0 };
            codeTable[32] = new int[] { 259, kku.anjo(4), 2, 0 };
            codeTable[33] = new int[] { 515, kku.anjo(4), 3, 0 };
            codeTable[34] = new int[] { 523, kku.anjo(4), 7, 0 };
            codeTable[35] = new int[] { 0, 0, this.uiw.agif };
            codeTable = this.uiw.agiv(codeTable, 35);

            for (int index = 0; index < entryCount; index++)
                entryTable[index] = new int[] { index, 0, 0, 0 };

            int current = 0;
            // Decoded codes of 256 or less are stored as the next length. Codes 257 to 512 repeat
            // the previous length code-256 times, and codes above 512 write code-512 zeros. For
            // example, 259 copies the last length into 3 rows, and 515 writes 3 zeros. Both runs
            // stop early at entryCount.
            while (current < entryCount)
            {
                int code = kkr.agiv(codeTable).aaor();
                if (code <= 256)
                {
                    entryTable[current++][1] = code;
                }
                else if (code <= 512)
                {
                    // Repeat the previous length.
                    for (code -= 256; code != 0 && current < entryCount; code--, current++)
                        entryTable[current][1] = entryTable[current - 1][1];
                }
                else
                {
                    // Fill with zero lengths.
                    for (code -= 512; code != 0 && current < entryCount; code--)
                        entryTable[current++][1] = 0;
                }
            }

            // The extra last row mirrors row 35 of the code table: length 0 with agif in its third
            // field.
            entryTable[entryCount][1] = 0;
            entryTable[entryCount][2] = this.uiw.agif;
            entryTable = this.uiw.agiv(entryTable, entryCount);
            kku.anjn();
        }
        else
        {
            // Without tables there is no length table, and kks is set up from the bit width
            // computed earlier.
            entryTable = null;
            kks.aaoi(codeLength);
            kks.aaoj();
        }

        // These eight settings are read in this fixed order after the table branch; refinement
        // additionally passes the template setting to kks.aanv.
        bool refinementEnabled = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) != 0;
        int stripSetting = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int cornerSetting = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int orientationSetting = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        bool transposedFlag = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) != 0;
        int combinationSetting = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int offsetSetting = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int templateSetting = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (refinementEnabled)
            kks.aanv(templateSetting, (ClipState)null);

        RenderedEntry entry = new RenderedEntry(plt, plu, kks, kkr, kkt);
        entry.alua(useTables, refinementEnabled, this.uis, stripSetting, entryCount, entryTable, codeLength, renderedEntries, cornerSetting, orientationSetting, transposedFlag, combinationSetting, offsetSetting, firstTable, secondTable, thirdTable, fourthTable, fifthTable, sixthTable, seventhTable, eighthTable, templateSetting, this.uiu, this.uiv, kku);

        if (this.uit)
        {
            NodeSource source = kku.anjk(kkq.muz());
            RenderedEntry target = source.soj();
            // The flag value from plx is widened to long for the target's alua overload, which
            // takes the new entry along with plv and plw.
            int flagValue = plx.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            target.alua(entry, plv, plw, (long)flagValue);
        }
        else
        {
            entry.alty = kkq.mut();
            kku.anjl(entry);
        }
        // anjn runs on both the forwarding and the storing path.
        kku.anjn();
    }

    /// <summary>
    /// Reads the header flags and, where needed, the table selection flags and offsets.
    /// </summary>
    private void ReadHeaderFlags()
    {
        short[] values = new short[2];
        kku.anjl(values);
        // The two shorts are combined by pmf into one int flag word for uiq.
        int flags = this.uix.pmf(values);
        this.uiq.setFlags(flags);

        bool useTables = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        if (useTables)
        {
            // A second pair is read for uir only when tables are on, so the number of values read
            // depends on this flag.
            short[] tableValues = new short[2];
            kku.anjl(tableValues);
            flags = this.uix.pmf(tableValues);
            this.uir.setFlags(flags);
        }

        bool refinementEnabled = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        int templateSetting = this.uiq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (refinementEnabled && templateSetting == 0)
        {
            // The assignments interleave the two arrays: first uiu[0], then uiv[0], then uiu[1],
            // then uiv[1], matching the order in which kkx returns values.
            this.uiu[0] = kkx();
            this.uiv[0] = kkx();
            this.uiu[1] = kkx();
            this.uiv[1] = kkx();
        }
    }

    #endregion
}
