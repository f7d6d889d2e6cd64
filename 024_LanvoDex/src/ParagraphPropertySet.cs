/*
 * Holds the properties of one paragraph, read from a list of sprm records and later written out or
 * listed. ApplySprms builds a fresh group object for each kind of property, gives every record to
 * those groups in a fixed order, and handles whatever none of them claims in its own switch. Any
 * group that ends up with no nodes is set back to null. WriteActions and GetPropertyWrappers only
 * read the fields, so they see nothing until ApplySprms has run. FindTab and the accessors expose
 * the parsed results to other code, including the tab-stop list, which is handed this instance
 * while writing.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ParagraphPropertySet : ActionBase4 {
    /// <summary>
    /// Holds the style-sheet entry chosen by the style index in ApplySprms; despite its type it is
    /// not the paragraph shading, which lives in the shading field.
    /// </summary>
    private ShadingInfo styleSheet;
    /// <summary>
    /// Each ActionSource flag stays null until a matching sprm arrives, and null means the property
    /// is neither written nor set.
    /// </summary>
    private ActionSource keepFollow;
    private ActionSource keep;
    private ActionSource pageBreakBefore;
    private FramePosition framePosition;
    private ActionSource widowControl;
    private TabStopList tabStopList;
    private ActionSource noLineNumbers;
    private BorderProperties borders;
    private ShadingProperties shading;
    /// <summary>
    /// Tab stops parsed from the tab-change sprms, with deleted stops listed before added ones; the
    /// last such record replaces the whole array.
    /// </summary>
    private TabStop[] tabs;
    private ActionSource noAutoHyphenation;
    private ActionSource kinsoku;
    private ActionSource wordWrap;
    private ActionSource overflowPunctuation;
    private ActionSource topLinePunctuation;
    private ActionSource autoSpaceDE;
    private ActionSource autoSpaceDN;
    private ActionSource bidi;
    private ActionSource extraFlag;
    private ActionSource extraFlag2;
    private NumberingSet numbering;
    private FrameSet frame;
    private ActionSource contextualSpacing;
    private ActionSource noAllowOverlap;
    private Justification justification;
    private ColumnSpacingSetting columnSpacing;
    private IndentSet indents;
    private NumberValue numberValue;
    private NumberValue paragraphGroup;
    private CharacterFormatter characterFormatter;
    private SectionPropertyReader sectionReader;
    private NumberValue extraNumber;

    [System.Runtime.CompilerServices.SpecialName]
    public TabStopList GetTabStops() {
        return tabStopList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTabStops(TabStopList value) {
        tabStopList = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TabStop[] GetTabs() {
        return tabs;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTabs(TabStop[] value) {
        tabs = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FrameSet Frame() {
        return frame;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFrame(FrameSet value) {
        frame = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CharacterFormatter GetSection() {
        return characterFormatter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSection(CharacterFormatter value) {
        characterFormatter = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SectionPropertyReader GetLayout() {
        return sectionReader;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLayout(SectionPropertyReader value) {
        sectionReader = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShadingInfo GetStyleSheet() {
        return styleSheet;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStyleSheet(ShadingInfo value) {
        styleSheet = value;
    }

    /// <summary>
    /// Returns framePosition, not the borders field, whatever the name suggests.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public FramePosition Borders() {
        return framePosition;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NumberingSet GetNumbering() {
        return numbering;
    }

    /// <summary>
    /// The six group objects are rebuilt on every call, but the single-value flags, shading,
    /// paragraphGroup and tabs are not cleared here, so a value from an earlier call survives
    /// unless a record overwrites it.
    /// </summary>
    internal void ApplySprms(DocumentContext5 context, System.Collections.ArrayList sprms, int styleIndex, PropertyGroup group, EntryCollection entries, int reserved) {
        framePosition = new FramePosition();
        borders = new BorderProperties();
        frame = new FrameSet();
        numbering = new NumberingSet();
        justification = new Justification();
        tabStopList = new TabStopList();
        // The character formatter and section reader are rebuilt only when their inputs are
        // non-null; otherwise the instance from any earlier call is kept.
        if (group != null) {
            characterFormatter = new CharacterFormatter();
            characterFormatter.ApplyCharacterProperties(context, group.adcd(), false, (ushort)styleIndex);
        }
        // styleIndex must be a valid index into the collection returned by aeql(), or this lookup
        // throws before any record is read.
        styleSheet = new ShadingInfo(PropertyFactory.aogf((DocumentElement)context.agvv().aeql()[styleIndex]));
        foreach (SprmRecord record in sprms) {
            // Each handler returns true when it has used the record, and the first one to do so
            // wins. Reordering these checks changes which object gets a record that two handlers
            // could both accept, and a record claimed here never reaches the switch below.
            if (frame.aclf(record))
                continue;
            if (numbering.agpd(record))
                continue;
            if (justification.ReadSprm(record))
                continue;
            if (borders.ParseBorderFlag(record))
                continue;
            if (framePosition.ApplySprm(record))
                continue;
            if (tabStopList.akfs(record))
                continue;
            // The switch ignores sprm codes it does not list.
            SprmEnum sprm = (SprmEnum)record.Sprm().aaff();
            switch (sprm) {
                case SprmEnum.sprmPFKeep:
                    // Only the first operand byte is used; any further bytes in the operand are
                    // ignored.
                    keep = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFKeepFollow:
                    keepFollow = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFPageBreakBefore:
                    pageBreakBefore = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFNoLineNumb:
                    noLineNumbers = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFNoAutoHyph:
                    noAutoHyphenation = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFWidowControl:
                    widowControl = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFKinsoku:
                    kinsoku = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFWordWrap:
                    wordWrap = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFOverflowPunct:
                    overflowPunctuation = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFTopLinePunct:
                    topLinePunctuation = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFAutoSpaceDE:
                    autoSpaceDE = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFAutoSpaceDN:
                    autoSpaceDN = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFBiDi:
                    bidi = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFNoAllowOverlap:
                    noAllowOverlap = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPFContextualSpacing:
                    contextualSpacing = new ActionSource((int)record.OperandData()[0]);
                    break;
                case SprmEnum.sprmPShd80:
                case SprmEnum.sprmPShd:
                    shading = new ShadingProperties(record);
                    break;
                case SprmEnum.sprmPIpgp:
                    // Reads four bytes from the start of the operand with BitConverter, so the
                    // operand must be at least four bytes long.
                    paragraphGroup = new NumberValue(System.BitConverter.ToInt32(record.OperandData(), 0));
                    break;
                case SprmEnum.sprmPChgTabsPapx:
                case SprmEnum.sprmPChgTabs:
                    System.Collections.ArrayList tabList = new System.Collections.ArrayList();
                    // Byte 0 of the operand is skipped; byte 1 holds the number of deleted stops.
                    int offset = 1;
                    byte deleteCount = record.OperandData()[offset];
                    offset++;
                    for (int index = 0; index < deleteCount; index++) {
                        TabStop cleared = new TabStop();
                        // A deleted stop is stored as a TabStop with the Clear alignment and only
                        // a position, so later code can tell it apart from added stops.
                        cleared.qvb(TabStop.WtabJCValue.Clear);
                        cleared.qvb(new SignedTwips((int)System.BitConverter.ToInt16(record.OperandData(), offset)));
                        tabList.Add(cleared);
                        // When the sprm code is 0xC615, each deleted entry takes 4 bytes and only
                        // its first two are read as the position; for other codes each entry takes
                        // 2 bytes.
                        if (record.Sprm().aaff() != 0xC615)
                            offset += 2;
                        else
                            offset += 4;
                    }
                    // For a code other than 0xC615 with one deletion, the add count sits at byte
                    // 4, so the added positions start at byte 5.
                    byte addCount = record.OperandData()[offset];
                    offset++;
                    for (int index = 0; index < addCount; index++) {
                        // The added stops are laid out as addCount 2-byte positions followed by
                        // one descriptor byte each. For example, with an offset of 5 and an
                        // addCount of 2, the positions sit at bytes 5 and 7 and the descriptors at
                        // bytes 9 and 10.
                        byte descriptor = record.OperandData()[offset + addCount * 2 + index];
                        // The low three bits of the descriptor give the alignment and the
                        // remaining bits give the leader; for example, descriptor 0x0A gives jc 2
                        // and leader 1.
                        byte jc = System.Convert.ToByte(System.Convert.ToInt32(descriptor) & 0x07);
                        byte leader = System.Convert.ToByte(descriptor >> 3);
                        TabStop added = new TabStop(jc, leader);
                        added.qvb(new SignedTwips((int)System.BitConverter.ToInt16(record.OperandData(), offset + index * 2)));
                        tabList.Add(added);
                    }
                    // Deletions come first in the array, then additions in operand order.
                    tabs = (TabStop[])(tabList.ToArray(typeof(TabStop)));
                    break;
            }
        }
        if (entries != null) {
            sectionReader = new SectionPropertyReader();
            sectionReader.ReadSectionProperties(context, entries);
        }
        // Groups that received no nodes are set back to null, so WriteActions skips them and
        // GetPropertyWrappers wraps null for them.
        if (FormField.CountNodes(framePosition) == 0)
            framePosition = null;
        if (FormField.CountNodes(borders) == 0)
            borders = null;
        if (FormField.CountNodes(frame) == 0)
            frame = null;
        if (FormField.CountNodes(numbering) == 0)
            numbering = null;
        if (FormField.CountNodes(justification) == 0)
            justification = null;
        if (FormField.CountNodes(tabStopList) == 0)
            tabStopList = null;
    }

    /// <summary>
    /// Writes entries only for widow control, keep-with-next, keep-together, page break before,
    /// borders, shading, numbering and the tab-stop list, in that order; the other parsed fields
    /// are not written here.
    /// </summary>
    internal void WriteActions(ElementWriter writer, RenderContext2 renderContext) {
        if (widowControl != null) {
            // A set flag gives the value 2 and a cleared flag gives 1, and the same value is
            // written in two consecutive entries.
            int widowValue = widowControl.aohd() ? 2 : 1;
            writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 15), widowValue.ToString()));
            writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 15), widowValue.ToString()));
        }
        if (keepFollow != null) {
            // The value written depends on the flag's aohd() result, choosing between two named
            // values.
            writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 15), keepFollow.aohd() ? LanvoDex.Actions.PdfNamedAction.b("", 15) : LanvoDex.Actions.PdfNamedAction.b("", 15)));
        }
        if (keep != null) {
            writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 15), keep.aohd() ? LanvoDex.Actions.PdfNamedAction.b("", 15) : LanvoDex.Actions.PdfNamedAction.b("", 15)));
        }
        if (pageBreakBefore != null) {
            writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 15), pageBreakBefore.aohd() ? LanvoDex.Actions.PdfNamedAction.b("", 15) : LanvoDex.Actions.PdfNamedAction.b("", 15)));
        }
        // borders, numbering and tabStopList may have been set to null by ApplySprms when they
        // were empty, which is why each one is checked before use.
        if (borders != null) {
            borders.WriteBorder(writer, renderContext);
        }
        if (shading != null) {
            shading.WriteShading(writer);
        }
        if (numbering != null) {
            numbering.agpd(writer, "");
        }
        if (tabStopList != null) {
            // The tab-stop list receives this instance along with the writer and render context.
            tabStopList.akfs(writer, renderContext, this);
        }
    }

    /// <summary>
    /// Scans tabs in order and returns the first stop whose alignment matches. The result is null
    /// and the return value false when tabs is null or nothing matches; searching for Clear finds a
    /// deleted stop, because deletions come first.
    /// </summary>
    internal bool FindTab(TabStop.WtabJCValue alignment, out TabStop result) {
        TabStop tab = null;
        bool found = false;
        result = null;
        if (tabs != null) {
            TabStop[] candidates = tabs;
            for (int index = 0; index < candidates.Length; index++) {
                tab = candidates[index];
                if (tab.qva() == alignment) {
                    result = tab;
                    found = true;
                    break;
                }
            }
            return found;
        }
        return false;
    }

    /// <summary>
    /// This property set has no child nodes, so the result is always an empty array.
    /// </summary>
    public ChildNode[] GetChildNodes() {
        return new ChildNode[0];
    }

    /// <summary>
    /// Wraps every field in a FormField in a fixed order, null fields included, so consumers get
    /// one entry per field whether or not it was set.
    /// </summary>
    public FormField[] GetPropertyWrappers() {
        System.Collections.ArrayList wrappers = new System.Collections.ArrayList();
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), styleSheet));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), keepFollow));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), keep));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), pageBreakBefore));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), framePosition));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), widowControl));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), tabStopList));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), noLineNumbers));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), borders));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), shading));

        // The tabs entry is added only when tabs is non-null, so every entry after it moves by one
        // position depending on whether tabs were parsed.
        if (tabs != null) {
            TabArrayWrapper tabWrapper = new TabArrayWrapper(tabs);
            wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), tabWrapper));
        }

        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), noAutoHyphenation));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), kinsoku));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), wordWrap));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), overflowPunctuation));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), topLinePunctuation));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), autoSpaceDE));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), autoSpaceDN));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), bidi));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), extraFlag));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), extraFlag2));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), numbering));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), frame));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), contextualSpacing));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), noAllowOverlap));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), justification));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), columnSpacing));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), indents));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), numberValue));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), paragraphGroup));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), characterFormatter));
        wrappers.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 8), sectionReader));
        // Turns the ArrayList into a typed FormField array.
        return (FormField[])(wrappers.ToArray(typeof(FormField)));
    }
}
