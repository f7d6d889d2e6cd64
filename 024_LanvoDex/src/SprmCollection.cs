/*
 * Turns a list of paragraph sprms into typed fields, replays them as actions, and lists them as
 * named properties of a leaf node. ParseSprms builds the state. Each sprm goes first to six
 * collector objects. Codes that none of them claims go through a switch that fills flag, shading,
 * group-index and tab-stop fields. After the loop, collectors that spr᷌.ᜀ reports as zero are set
 * to null. ApplyActions, TryFindTab and GetProperties only read that state, so they see nothing
 * useful until ParseSprms has run.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.Actions;

/// <summary>
/// Acts as a leaf in the node tree: GetChildren gives no children, and all state is exposed through
/// GetProperties.
/// </summary>
internal class SprmCollection : INode
{
    /// <summary>
    /// Rebuilt on every ParseSprms call from the context entry at the index passed in.
    /// </summary>
    private PropertyList propertyList;
    /// <summary>
    /// Each ByteProperty field stays null until a sprm with its code is parsed; ApplyActions skips
    /// null flags and GetProperties lists them as null.
    /// </summary>
    private ByteProperty keepFollow;
    private ByteProperty keep;
    private ByteProperty pageBreakBefore;
    private FontTable fontTable;
    private ByteProperty widowControl;
    /// <summary>
    /// Like fontTable, numberingTable, listDefinitions, styleSheet and frameSettings, this
    /// collector is recreated at the start of ParseSprms and nulled at its end when spr᷌.ᜀ returns
    /// zero for it.
    /// </summary>
    private sprṀ borders;
    private ByteProperty noLineNumbers;
    private NumberingTable numberingTable;
    private sprᵿ shading;
    /// <summary>
    /// Holds deleted tabs (marked Clear) first, then added tabs, from the last tab sprm parsed;
    /// null when none was seen.
    /// </summary>
    private TabStop[] tabStops;
    private ByteProperty noAutoHyphenation;
    private ByteProperty kinsoku;
    private ByteProperty wordWrap;
    private ByteProperty overflowPunctuation;
    private ByteProperty topLinePunctuation;
    private ByteProperty autoSpaceDE;
    private ByteProperty autoSpaceDN;
    private ByteProperty bidi;
    private ByteProperty reserved1;
    private ByteProperty reserved2;
    private StyleSheet2 styleSheet;
    private ListDefinition listDefinitions;
    private ByteProperty contextualSpacing;
    private ByteProperty noAllowOverlap;
    private FrameSettings frameSettings;
    private RawData rawData;
    private SectionSettings sectionSettings;
    private IdValue idValue;
    private IdValue paragraphGroupIndex;
    private ParagraphFormat paragraphFormat;
    private LayoutFormat layoutFormat;
    private IdValue reservedId;

    /// <summary>
    /// These Get/Set pairs read and write the field directly with no validation; a later ParseSprms
    /// call overwrites borders, tabStops, listDefinitions and propertyList, and overwrites
    /// paragraphFormat and layoutFormat only when their sources are given.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public sprṀ GetBorders()
    {
        return this.borders;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBorders(sprṀ value)
    {
        this.borders = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TabStop[] GetTabStops()
    {
        return this.tabStops;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTabStops(TabStop[] value)
    {
        this.tabStops = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ListDefinition GetListDefinitions()
    {
        return this.listDefinitions;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetListDefinitions(ListDefinition value)
    {
        this.listDefinitions = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ParagraphFormat GetParagraphFormat()
    {
        return this.paragraphFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetParagraphFormat(ParagraphFormat value)
    {
        this.paragraphFormat = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutFormat GetLayoutFormat()
    {
        return this.layoutFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLayoutFormat(LayoutFormat value)
    {
        this.layoutFormat = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PropertyList GetPropertyList()
    {
        return this.propertyList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPropertyList(PropertyList value)
    {
        this.propertyList = value;
    }

    /// <summary>
    /// Null before ParseSprms runs, and after it when the font collector was trimmed, so callers
    /// must check for null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public FontTable GetFontTable()
    {
        return this.fontTable;
    }

    /// <summary>
    /// Can be null for the same reasons as GetFontTable.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public StyleSheet2 GetStyleSheet()
    {
        return this.styleSheet;
    }

    /// <summary>
    /// Fills the fields from the sprms list in one pass; index selects both the paragraphFormat
    /// entry and the context entry for propertyList, and an index outside that collection throws.
    /// </summary>
    internal void ParseSprms(DocumentContext context, ArrayList sprms, int index, PropertySource source, sprᾸ layoutSource, int reserved)
    {
        sprᵻ sprm;
        ArrayList tabs;
        int offset;
        byte deletedCount;
        byte addedCount;
        byte descriptor;
        byte alignment;
        byte leader;
        TabStop tab;
        IEnumerator enumerator;
        SprmEnum sprmCode;

        // Fresh collectors on every call keep sprms from an earlier call from leaking into this
        // one.
        this.fontTable = new FontTable();
        this.numberingTable = new NumberingTable();
        this.listDefinitions = new ListDefinition();
        this.styleSheet = new StyleSheet2();
        this.frameSettings = new FrameSettings();
        this.borders = new sprṀ();

        // With no source, paragraphFormat keeps its earlier value, including one set through
        // SetParagraphFormat.
        if (source != null)
        {
            this.paragraphFormat = new ParagraphFormat();
            this.paragraphFormat.ᜀ(context, source.ᜁ(), false, (ushort)index);
        }

        this.propertyList = new PropertyList(sprឿ.ᜀ((sprᰵ)context.ᜊ().ᜁ()[index]));
        enumerator = sprms.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprm = (sprᵻ)enumerator.Current;
                // The || chain stops at the first collector that returns true, so the order
                // decides which one claims a sprm, and a claimed sprm never reaches the switch.
                if (this.listDefinitions.ᜀ(sprm) || this.styleSheet.ᜀ(sprm) || this.frameSettings.ᜀ(sprm)
                    || this.numberingTable.ᜀ(sprm) || this.fontTable.ᜀ(sprm) || this.borders.ᜀ(sprm))
                {
                    continue;
                }

                // Codes not listed in the switch are ignored.
                sprmCode = (SprmEnum)sprm.ᜀ().ᜀ();
                switch (sprmCode)
                {
                    // Each flag reads only the operand's first byte, so an empty operand throws; a
                    // repeated code replaces the earlier ByteProperty, so the last one wins.
                    case SprmEnum.sprmPFKeep:
                        this.keep = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFKeepFollow:
                        this.keepFollow = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFPageBreakBefore:
                        this.pageBreakBefore = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFNoLineNumb:
                        this.noLineNumbers = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFNoAutoHyph:
                        this.noAutoHyphenation = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFWidowControl:
                        this.widowControl = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFKinsoku:
                        this.kinsoku = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFWordWrap:
                        this.wordWrap = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFOverflowPunct:
                        this.overflowPunctuation = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFTopLinePunct:
                        this.topLinePunctuation = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFAutoSpaceDE:
                        this.autoSpaceDE = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFAutoSpaceDN:
                        this.autoSpaceDN = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFBiDi:
                        this.bidi = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFNoAllowOverlap:
                        this.noAllowOverlap = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    case SprmEnum.sprmPFContextualSpacing:
                        this.contextualSpacing = new ByteProperty((int)sprm.ᜃ()[0]);
                        break;
                    // Both shading codes share one constructor that gets the whole sprm.
                    case SprmEnum.sprmPShd80:
                    case SprmEnum.sprmPShd:
                        this.shading = new sprᵿ(sprm);
                        break;
                    case SprmEnum.sprmPIpgp:
                        // Needs at least four operand bytes; the group index comes from the first
                        // four.
                        this.paragraphGroupIndex = new IdValue(BitConverter.ToInt32(sprm.ᜃ(), 0));
                        break;
                    case SprmEnum.sprmPChgTabsPapx:
                    case SprmEnum.sprmPChgTabs:
                        tabs = new ArrayList();
                        // Byte 0 of the operand is skipped, so the delete count is read from byte
                        // 1.
                        offset = 1;
                        deletedCount = sprm.ᜃ()[offset];
                        offset++;
                        for (int i = 0; i < deletedCount; i++)
                        {
                            tab = new TabStop();
                            tab.ᜀ(TabStop.WtabJCValue.Clear);
                            tab.ᜀ(new SprmValue((int)BitConverter.ToInt16(sprm.ᜃ(), offset)));
                            tabs.Add(tab);
                            // Each deleted entry takes 4 bytes when the sprm code is 50709 and 2
                            // otherwise, though only the first two are read as the position.
                            offset += sprm.ᜀ().ᜀ() != 50709 ? 2 : 4;
                        }

                        // The add count follows right after the deleted entries.
                        addedCount = sprm.ᜃ()[offset];
                        offset++;
                        for (int i = 0; i < addedCount; i++)
                        {
                            // Positions come first as Int16 pairs, then one descriptor byte per
                            // tab; with offset 5 and two tabs, positions are at 5 and 7 and
                            // descriptors at 9 and 10.
                            descriptor = sprm.ᜃ()[offset + addedCount * 2 + i];
                            // The low three bits give the alignment and the rest give the leader;
                            // descriptor 26 gives alignment 2 and leader 3.
                            alignment = Convert.ToByte(Convert.ToInt32(descriptor) & 7);
                            leader = Convert.ToByte(descriptor >> 3);
                            tab = new TabStop(alignment, leader);
                            tab.ᜀ(new SprmValue((int)BitConverter.ToInt16(sprm.ᜃ(), offset + i * 2)));
                            tabs.Add(tab);
                        }
                        // Replaces any earlier tab list completely instead of merging with it.
                        this.tabStops = (TabStop[])tabs.ToArray(typeof(TabStop));
                        break;
                }
            }
        }
        finally
        {
            // Disposes the enumerator when it supports IDisposable, as foreach would, even if a
            // cast or read in the loop throws.
            IDisposable disposable = enumerator as IDisposable;
            disposable?.Dispose();
        }

        // Built after the loop and only when a layout source is given; otherwise layoutFormat
        // keeps its earlier value.
        if (layoutSource != null)
        {
            this.layoutFormat = new LayoutFormat();
            this.layoutFormat.ᜀ(context, layoutSource);
        }

        // Nulling here lets ApplyActions and GetProperties skip or report collectors for which
        // spr᷌.ᜀ returned zero.
        if (spr᷌.ᜀ(this.fontTable) == 0)
        {
            this.fontTable = null;
        }

        if (spr᷌.ᜀ(this.numberingTable) == 0)
        {
            this.numberingTable = null;
        }

        if (spr᷌.ᜀ(this.listDefinitions) == 0)
        {
            this.listDefinitions = null;
        }

        if (spr᷌.ᜀ(this.styleSheet) == 0)
        {
            this.styleSheet = null;
        }

        if (spr᷌.ᜀ(this.frameSettings) == 0)
        {
            this.frameSettings = null;
        }

        if (spr᷌.ᜀ(this.borders) == 0)
        {
            this.borders = null;
        }
    }

    /// <summary>
    /// Sends an sprḚ entry to the handler for each set flag, then lets the numbering, shading,
    /// style and border objects add their own, in that fixed order.
    /// </summary>
    internal void ApplyActions(ActionHandler handler, sprṫ state)
    {
        if (this.widowControl != null)
        {
            // True from ᜂ() maps to 2 and false to 1.
            int profileValue = this.widowControl.ᜂ() ? 2 : 1;
            // Two entries with different keys carry the same value.
            handler.ᜀ(new sprḚ(PdfNamedAction.b("=Yedzw~pr}", 13), profileValue.ToString()));
            handler.ᜀ(new sprḚ(PdfNamedAction.b("=Pbdkx=Yedzw~pr}", 13), profileValue.ToString()));
        }

        if (this.keepFollow != null)
        {
            // The value is one of two fixed strings, chosen by ᜂ().
            handler.ᜀ(new sprḚ(PdfNamedAction.b("=Ybzd=Bneedy", 13), this.keepFollow.ᜂ() ? PdfNamedAction.b("Ooyr<_a", 13) : PdfNamedAction.b("Ii~l<Qf", 13)));
        }

        if (this.keep != null)
        {
            // Same pattern as keepFollow, with its own key and value strings.
            handler.ᜀ(new sprḚ(PdfNamedAction.b("ddgqpei=Ybzd=Bneedy", 13), this.keep.ᜂ() ? PdfNamedAction.b("?Rpf<bF", 13) : PdfNamedAction.b("Dok}<Nh", 13)));
        }

        if (this.pageBreakBefore != null)
        {
            handler.ᜀ(new sprḚ(PdfNamedAction.b("pbdkx=Ybzd=Bneedy", 13), this.pageBreakBefore.ᜂ() ? PdfNamedAction.b("Tcrj<_d", 13) : PdfNamedAction.b("Wlfg<YC~y", 13)));
        }

        if (this.numberingTable != null)
        {
            this.numberingTable.ᜀ(handler, state);
        }

        if (this.shading != null)
        {
            this.shading.ᜀ(handler);
        }

        if (this.styleSheet != null)
        {
            this.styleSheet.ᜀ(handler, "");
        }

        if (this.borders != null)
        {
            // The borders object also gets this collection, so it can read the other fields
            // through the public getters.
            this.borders.ᜀ(handler, state, this);
        }
    }

    /// <summary>
    /// Returns the first tab whose ᜂ() equals the alignment; gives false with found null when
    /// tabStops is null or nothing matches.
    /// </summary>
    internal bool TryFindTab(TabStop.WtabJCValue alignment, out TabStop found)
    {
        TabStop[] array;
        TabStop tab;

        found = null;
        if (this.tabStops == null)
        {
            return false;
        }

        bool result;
        result = false;
        array = this.tabStops;
        int num;
        num = 0;
        while (num < array.Length)
        {
            tab = array[num];
            // Deleted tabs carry Clear, so searching for Clear can return a deleted entry.
            if (tab.ᜂ() == alignment)
            {
                found = tab;
                result = true;
                break;
            }
            num++;
        }
        return result;
    }

    /// <summary>
    /// A new empty array on each call; this node never has children.
    /// </summary>
    public sprḾ[] GetChildren()
    {
        return new sprḾ[0];
    }

    sprḾ[] INode.ᜀ()
    {
        return this.GetChildren();
    }

    /// <summary>
    /// Builds name/value pairs in a fixed order; null fields are still listed, so consumers must
    /// handle null values.
    /// </summary>
    public spr᷌[] GetProperties()
    {
        ArrayList arrayList;
        sprὣ tabList;
        arrayList = new ArrayList();
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe", 1), this.propertyList));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe3", 1), this.keepFollow));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe4", 1), this.keep));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe5", 1), this.pageBreakBefore));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe6", 1), this.fontTable));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe7", 1), this.widowControl));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe8", 1), this.borders));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe9", 1), this.noLineNumbers));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe:", 1), this.numberingTable));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe;", 1), this.shading));
        // The tab entry is added only when tabStops is set, so the list has one fewer entry
        // without tabs.
        if (this.tabStops != null)
        {
            tabList = new sprὣ(this.tabStops);
            arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe<", 1), tabList));
        }

        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe=", 1), this.noAutoHyphenation));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe>", 1), this.kinsoku));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe?", 1), this.wordWrap));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boe@", 1), this.overflowPunctuation));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeA", 1), this.topLinePunctuation));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeB", 1), this.autoSpaceDE));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeC", 1), this.autoSpaceDN));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeD", 1), this.bidi));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeE", 1), this.reserved1));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeF", 1), this.reserved2));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeG", 1), this.styleSheet));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeH", 1), this.listDefinitions));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeI", 1), this.contextualSpacing));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeJ", 1), this.noAllowOverlap));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeK", 1), this.frameSettings));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeL", 1), this.rawData));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeM", 1), this.sectionSettings));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeN", 1), this.idValue));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeO", 1), this.paragraphGroupIndex));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeP", 1), this.paragraphFormat));
        arrayList.Add(new spr᷌(PdfNamedAction.b("<5boeQ", 1), this.layoutFormat));
        // A typed copy is returned, so changes to it do not affect this object's fields.
        return (spr᷌[])arrayList.ToArray(typeof(spr᷌));
    }

    spr᷌[] INode.ᜁ()
    {
        return this.GetProperties();
    }
}
