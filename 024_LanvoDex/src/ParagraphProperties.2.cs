/*
 * Holds the paragraph-level formatting read from a list of property records and turns it back into
 * output entries. ApplySprms fills the state: it creates fresh group objects, offers each record
 * to those groups in a fixed order, and stores single-byte flags, shading, a group value and tab
 * stops from the records no group claims. At the end it sets any group that gathered nothing to
 * null. WriteActions and GetProperties read this state, so they belong after ApplySprms;
 * WriteActions emits only non-null parts, while GetProperties lists nearly every field whether
 * null or not, and TryFindTab searches the tab stops ApplySprms built.
 */
using System;
using System.Collections;

internal class ParagraphProperties : PropertyBase2
{
    private StyleReference style;

    /// <summary>
    /// This and the other CellMargin fields each hold one flag, built from the first operand byte
    /// of its record, and stay null until a matching record is applied.
    /// </summary>
    private CellMargin keepWithNext;

    private CellMargin keepTogether;

    private CellMargin pageBreakBefore;

    /// <summary>
    /// keepRules, numbering, spacing, lineSpacing, frameFlags and borders are recreated at the
    /// start of every ApplySprms call and set back to null at its end when they collected no
    /// entries.
    /// </summary>
    private KeepRules keepRules;

    private CellMargin widowControl;

    private BorderSet borders;

    private CellMargin noLineNumbers;

    private NumberingSettings numbering;

    private ShadingProperties shading;

    /// <summary>
    /// Cleared tabs come first, in record order, followed by the added tabs; each tab record that
    /// is applied replaces the whole array rather than merging into it.
    /// </summary>
    private CellProperty[] tabStops;

    private CellMargin noAutoHyphenation;

    private CellMargin kinsoku;

    private CellMargin wordWrap;

    private CellMargin overflowPunctuation;

    private CellMargin topLinePunctuation;

    private CellMargin autoSpaceDE;

    private CellMargin autoSpaceDN;

    private CellMargin bidi;

    private CellMargin auxiliaryFlag;

    private CellMargin secondaryFlag;

    private LineSpacingRule lineSpacing;

    private SpacingSettings spacing;

    private CellMargin contextualSpacing;

    private CellMargin noAllowOverlap;

    private FrameFlags frameFlags;

    private ExtendedSettings extendedSettings;

    private AnnotationSettings annotationSettings;

    private CellSpanValue spanValue;

    private CellSpanValue paragraphGroup;

    private RunFormatter runFormatter;

    private FrameSettings frame;

    private CellSpanValue extraSpanValue;

    public BorderSet Borders
    {
        get
        {
            return this.borders;
        }
        set
        {
            this.borders = value;
        }
    }

    public CellProperty[] TabStops
    {
        get
        {
            return this.tabStops;
        }
        set
        {
            this.tabStops = value;
        }
    }

    public SpacingSettings Spacing
    {
        get
        {
            return this.spacing;
        }
        set
        {
            this.spacing = value;
        }
    }

    /// <summary>
    /// Exposes the runFormatter field, which ApplySprms creates only when a command is supplied.
    /// </summary>
    public RunFormatter Section
    {
        get
        {
            return this.runFormatter;
        }
        set
        {
            this.runFormatter = value;
        }
    }

    public FrameSettings Frame
    {
        get
        {
            return this.frame;
        }
        set
        {
            this.frame = value;
        }
    }

    public StyleReference Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    public KeepRules Keep
    {
        get
        {
            return this.keepRules;
        }
    }

    /// <summary>
    /// Returns the lineSpacing field; the shading field is reached only through GetProperties.
    /// </summary>
    public LineSpacingRule Shading
    {
        get
        {
            return this.lineSpacing;
        }
    }

    /// <summary>
    /// Fills this object from the records in properties, using styleIndex both to pick the
    /// paragraph style and to seed run formatting, and frameRecord, when given, to build frame
    /// settings. Records are handled in list order, so when two records of the same opcode appear,
    /// the later one wins.
    /// </summary>
    internal void ApplySprms(CellContext context, ArrayList properties, int styleIndex, PropertyCommand command, EntryListRecord frameRecord, int options)
    {
        PropertyReader reader;
        ArrayList arrayList;
        int num;
        byte b;
        byte b2;
        int num2;
        int num3;
        IEnumerator enumerator;
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum;
        IDisposable disposable;
        // The six group objects start empty on every call. The flag, shading, tab and group-value
        // fields are not reset here, so on a repeated call a field whose record is absent from the
        // new list keeps its earlier value.
        keepRules = new KeepRules();
        numbering = new NumberingSettings();
        spacing = new SpacingSettings();
        lineSpacing = new LineSpacingRule();
        frameFlags = new FrameFlags();
        borders = new BorderSet();
        // Without a command, runFormatter is left as it was rather than cleared.
        if (command != null)
        {
            runFormatter = new RunFormatter();
            runFormatter.ApplyRunProperties(context, command.ackg(), false, (ushort)styleIndex);
        }

        // styleIndex selects the style entry from the context; the same value is cast to ushort
        // above, so it is truncated when it exceeds 65535.
        style = new StyleReference(FormatInfo.annx((ParagraphPart)context.agdo().adyo()[styleIndex]));
        enumerator = properties.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                reader = (PropertyReader)enumerator.Current;
                // The || chain stops at the first group that claims the record, so each record
                // lands in at most one group, tried in this order, and a claimed record never
                // reaches the switch below.
                if (spacing.abti(reader) || lineSpacing.afwy(reader) || frameFlags.vlk(reader) || numbering.ajnc(reader) || keepRules.adxm(reader) || borders.ajnk(reader))
                {
                    continue;
                }

                // Records whose opcode matches no case are ignored.
                sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)reader.anpx().znh();
                switch (sprmEnum)
                {
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFKeep:
                        // Each flag case wraps only byte 0 of the operand; any further bytes are
                        // not read.
                        keepTogether = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFKeepFollow:
                        keepWithNext = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFPageBreakBefore:
                        pageBreakBefore = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFNoLineNumb:
                        noLineNumbers = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFNoAutoHyph:
                        noAutoHyphenation = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFWidowControl:
                        widowControl = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFKinsoku:
                        kinsoku = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFWordWrap:
                        wordWrap = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFOverflowPunct:
                        overflowPunctuation = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFTopLinePunct:
                        topLinePunctuation = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDE:
                        autoSpaceDE = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFAutoSpaceDN:
                        autoSpaceDN = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFBiDi:
                        bidi = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFNoAllowOverlap:
                        noAllowOverlap = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFContextualSpacing:
                        contextualSpacing = new CellMargin(reader.anqa()[0]);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPShd80:
                    // Both shading opcodes are handed whole to ShadingProperties, which reads the
                    // record itself.
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPShd:
                        shading = new ShadingProperties(reader);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPIpgp:
                        // Reads the first four operand bytes as a little-endian or big-endian
                        // Int32 according to the platform's BitConverter byte order.
                        paragraphGroup = new CellSpanValue(BitConverter.ToInt32(reader.anqa(), 0));
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabsPapx:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                        {
                            // Operand layout as read here: byte 0 is skipped, byte 1 counts
                            // cleared tabs, then their positions, then a count of added tabs, then
                            // their 2-byte positions, then one descriptor byte per added tab.
                            arrayList = new ArrayList();
                            num = 1;
                            b = reader.anqa()[num];
                            num++;
                            num2 = 0;
                            while (num2 < b)
                            {
                                CellProperty clearedTab = new CellProperty();
                                clearedTab.qdm(CellProperty.WtabJCValue.Clear);
                                clearedTab.qdm(new SignedMeasure(BitConverter.ToInt16(reader.anqa(), num)));
                                arrayList.Add(clearedTab);
                                // Each cleared entry takes 2 bytes, except for the opcode 50709,
                                // where 4 bytes are stepped over and only the first 2 are read as
                                // the position.
                                if (reader.anpx().znh() != 50709)
                                {
                                    num += 2;
                                }
                                else
                                {
                                    num += 4;
                                }

                                num2++;
                            }

                            // num now points at the added-tab count. For a 2-byte-step record with
                            // one cleared tab, the cleared position sits at bytes 2–3 and this
                            // count at byte 4.
                            b2 = reader.anqa()[num];
                            num++;
                            num3 = 0;
                            while (num3 < b2)
                            {
                                // Descriptors follow all added positions. Continuing the example
                                // with two added tabs, num is 5, the positions are at bytes 5 and
                                // 7, and the descriptors at 5 + 4 + 0 = 9 and 10.
                                byte descriptor = reader.anqa()[num + (b2 * 2) + num3];
                                // The low three bits give the alignment and the remaining bits the
                                // leader, so a descriptor of 11 yields alignment 3 and leader 1.
                                byte alignment = Convert.ToByte(Convert.ToInt32(descriptor) & 7);
                                byte leader = Convert.ToByte(descriptor >> 3);
                                CellProperty addedTab = new CellProperty(alignment, leader);
                                addedTab.qdm(new SignedMeasure(BitConverter.ToInt16(reader.anqa(), num + (num3 * 2))));
                                arrayList.Add(addedTab);
                                num3++;
                            }

                            // Replaces tabStops even when both counts are zero, which yields an
                            // empty array rather than null.
                            tabStops = (CellProperty[])arrayList.ToArray(typeof(CellProperty));
                            break;
                        }
                }
            }
        }
        finally
        {
            // Disposes the enumerator the same way a foreach loop would, so it is released even
            // when a record throws while being parsed.
            disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // Without a frame record, the frame field keeps whatever value it had before.
        if (frameRecord != null)
        {
            frame = new FrameSettings();
            frame.qej(context, frameRecord);
        }

        // Nulling empty groups lets WriteActions skip them through its null checks and lets
        // GetProperties report them as absent.
        if (ActionEntry.CountEntries((PropertyBase2)keepRules) == 0)
        {
            keepRules = null;
        }

        if (ActionEntry.CountEntries((PropertyBase2)numbering) == 0)
        {
            numbering = null;
        }

        if (ActionEntry.CountEntries((PropertyBase2)spacing) == 0)
        {
            spacing = null;
        }

        if (ActionEntry.CountEntries((PropertyBase2)lineSpacing) == 0)
        {
            lineSpacing = null;
        }

        if (ActionEntry.CountEntries((PropertyBase2)frameFlags) == 0)
        {
            frameFlags = null;
        }

        if (ActionEntry.CountEntries((PropertyBase2)borders) == 0)
        {
            borders = null;
        }
    }

    /// <summary>
    /// Emits output entries in a fixed order: widow control, keep-with-next, keep-together, page
    /// break, numbering, shading, line spacing and borders. Every other flag field is left out here
    /// and appears only in GetProperties.
    /// </summary>
    internal void WriteActions(PropertyWriter writer, DocumentContext2 documentContext)
    {
        if (widowControl != null)
        {
            // Widow control produces two entries with different keys but the same value: "2" when
            // anov() is true and "1" otherwise.
            writer.ajmd(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b(".", 8), (widowControl.anov() ? 2 : 1).ToString()));
            writer.ajmd(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b(";", 8), (widowControl.anov() ? 2 : 1).ToString()));
        }

        if (keepWithNext != null)
        {
            // keepWithNext, keepTogether and pageBreakBefore each choose between two fixed values
            // according to anov().
            writer.ajmd(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 8), keepWithNext.anov() ? LanvoDex.Actions.PdfNamedAction.b("09", 8) : LanvoDex.Actions.PdfNamedAction.b("08", 8)));
        }

        if (keepTogether != null)
        {
            writer.ajmd(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("", 8), keepTogether.anov() ? LanvoDex.Actions.PdfNamedAction.b("&'", 8) : LanvoDex.Actions.PdfNamedAction.b("'", 8)));
        }

        if (pageBreakBefore != null)
        {
            writer.ajmd(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b(" ", 8), pageBreakBefore.anov() ? LanvoDex.Actions.PdfNamedAction.b("#", 8) : LanvoDex.Actions.PdfNamedAction.b("$", 8)));
        }

        // numbering, lineSpacing and borders write themselves, and borders also receives this
        // object as an argument.
        if (numbering != null)
        {
            numbering.ajnc(writer, documentContext);
        }

        if (shading != null)
        {
            shading.WriteBorders(writer);
        }

        if (lineSpacing != null)
        {
            lineSpacing.afwy(writer, "");
        }

        if (borders != null)
        {
            borders.ajnk(writer, documentContext, this);
        }
    }

    /// <summary>
    /// Linear search that returns the first tab with the given alignment in array order, so cleared
    /// tabs are found before added ones. When there is no match or tabStops is null, tab is null
    /// and the result is false.
    /// </summary>
    internal bool TryFindTab(CellProperty.WtabJCValue alignment, out CellProperty tab)
    {
        tab = null;
        if (tabStops != null)
        {
            CellProperty[] array = tabStops;
            for (int num = 0; num < array.Length; num++)
            {
                CellProperty candidate = array[num];
                if (candidate.qdl() == alignment)
                {
                    tab = candidate;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Always returns an empty array.
    /// </summary>
    public ActionInfo[] GetActions()
    {
        return new ActionInfo[0];
    }

    /// <summary>
    /// Builds the list in a fixed order, pairing a key from PdfNamedAction.b with each field. Null
    /// fields are added too, so callers must handle null values.
    /// </summary>
    public ActionEntry[] GetProperties()
    {
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8<", 4), (PropertyBase2)style));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8=", 4), (PropertyBase2)keepWithNext));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8>", 4), (PropertyBase2)keepTogether));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8?", 4), (PropertyBase2)pageBreakBefore));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8@", 4), (PropertyBase2)keepRules));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8A", 4), (PropertyBase2)widowControl));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8B", 4), (PropertyBase2)borders));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8C", 4), (PropertyBase2)noLineNumbers));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8D", 4), (PropertyBase2)numbering));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8E", 4), (PropertyBase2)shading));
        // The only conditional entry: the tab stops are wrapped in a CellPropertyList and added
        // only when tabStops is non-null.
        if (tabStops != null)
        {
            CellPropertyList tabList = new CellPropertyList(tabStops);
            arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8L", 4), (PropertyBase2)tabList));
        }

        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8Z", 4), (PropertyBase2)noAutoHyphenation));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8[", 4), (PropertyBase2)kinsoku));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8\\", 4), (PropertyBase2)wordWrap));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8]", 4), (PropertyBase2)overflowPunctuation));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8^", 4), (PropertyBase2)topLinePunctuation));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8_", 4), (PropertyBase2)autoSpaceDE));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8`", 4), (PropertyBase2)autoSpaceDN));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8a", 4), (PropertyBase2)bidi));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8b", 4), (PropertyBase2)auxiliaryFlag));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8k", 4), (PropertyBase2)secondaryFlag));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8l", 4), (PropertyBase2)lineSpacing));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8m", 4), (PropertyBase2)spacing));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8n", 4), (PropertyBase2)contextualSpacing));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8o", 4), (PropertyBase2)noAllowOverlap));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8p", 4), (PropertyBase2)frameFlags));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8r", 4), (PropertyBase2)extendedSettings));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8\u007f", 4), (PropertyBase2)annotationSettings));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8", 4), (PropertyBase2)spanValue));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8", 4), (PropertyBase2)paragraphGroup));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8", 4), (PropertyBase2)runFormatter));
        arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\u001b8", 4), (PropertyBase2)frame));
        // Copies the list into a typed array, so later changes to the fields do not change the
        // returned array's length or order.
        return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
    }
}
