/*
 * Decodes a paragraph's list of property modifiers (PrlEntry items) into typed sub-objects and
 * exposes them for output. ParseSprms must run first: it creates fresh sub-objects, offers each
 * modifier to them in turn, and handles toggles, shading, a group id and tab changes itself. It
 * then drops any sub-object that ended up with no nodes. ApplyActions writes the properties that
 * are set into an ElementContainer2, GetProperties lists every field as a NamedActionItem, and
 * TryFindTab searches the decoded tabs. All three only read fields, so calling them before
 * ParseSprms sees nulls.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word;
using System;
using System.Collections;
using System.Drawing.Imaging;

/// <summary>
/// Holds one paragraph's decoded properties. A null field means the property was absent or empty,
/// and the output methods skip or list it as such.
/// </summary>
internal class ParagraphPropertyDecoder : PropertyBase
{
    /// <summary>
    /// Built in ParseSprms from the style-sheet entry at styleIndex, whatever modifiers are
    /// present.
    /// </summary>
    private SectionInfo sectionInfo = null;
    /// <summary>
    /// Each ToggleProperty field stays null unless its modifier code appears, and it is built from
    /// the first data byte.
    /// </summary>
    private ToggleProperty keepWithNext = null;
    private ToggleProperty keepLines = null;
    private ToggleProperty pageBreakBefore = null;
    private FrameProperties frameProperties = null;
    private ToggleProperty widowControl = null;
    private BorderSet borders = null;
    private ToggleProperty suppressLineNumbers = null;
    private StyleReference styleReference = null;
    private ShadingStyle shading = null;
    /// <summary>
    /// Cleared entries come first, followed by added ones. The array is replaced, not merged, when
    /// another tab modifier is seen.
    /// </summary>
    private TabStop[] tabs = null;
    private ToggleProperty suppressAutoHyphens = null;
    private ToggleProperty kinsoku = null;
    private ToggleProperty wordWrap = null;
    private ToggleProperty overflowPunctuation = null;
    private ToggleProperty topLinePunctuation = null;
    private ToggleProperty autoSpaceDE = null;
    private ToggleProperty autoSpaceDN = null;
    private ToggleProperty bidi = null;
    private ToggleProperty toggleProperty1 = null;
    private ToggleProperty toggleProperty2 = null;
    private ParagraphSpacing spacing = null;
    private NumberingData numbering = null;
    private ToggleProperty contextualSpacing = null;
    private ToggleProperty suppressOverlap = null;
    private PropertyAlignmentHandler alignment = null;
    private TextDirectionProperty textDirection = null;
    private CellAlignmentProperty cellAlignment = null;
    private IntegerItem integerValue = null;
    private IntegerItem paragraphGroupId = null;
    /// <summary>
    /// Set only when ParseSprms receives run properties; otherwise it keeps its earlier value.
    /// </summary>
    private HtmlStyle tableRow = null;
    /// <summary>
    /// Set only when ParseSprms receives section properties.
    /// </summary>
    private SectionPropertyLoader paragraphFrame = null;
    private IntegerItem reservedValue = null;

    #region

    public BorderSet Borders
    {
        get { return borders; }
        set { borders = value; }
    }

    public TabStop[] Tabs
    {
        get { return tabs; }
        set { tabs = value; }
    }

    public NumberingData Numbering
    {
        get { return numbering; }
        set { numbering = value; }
    }

    public HtmlStyle TableRow
    {
        get { return tableRow; }
        set
        {
            tableRow = value;

        }
    }

    public SectionPropertyLoader ParagraphFrame
    {
        get { return paragraphFrame; }
        set { paragraphFrame = value; }
    }

    public SectionInfo SectionInfo
    {
        get { return sectionInfo; }
        set
        {
            sectionInfo = value;

        }
    }

    /// <summary>
    /// Returns the frame-properties object, which is null after ParseSprms if it collected no
    /// nodes.
    /// </summary>
    public FrameProperties ListData
    {
        get { return frameProperties; }
    }

    /// <summary>
    /// Returns the paragraph-spacing object, not the shading field.
    /// </summary>
    public ParagraphSpacing Shading
    {
        get { return spacing; }
    }

    #endregion

    internal void ParseSprms(DocumentContext2 document, ArrayList sprms, int styleIndex, EntryList runProperties, ItemList2 sectionProperties, int length)
    {
        // These six objects are recreated on every call. The toggle, shading, tab and group-id
        // fields are not reset, so a repeated call keeps their earlier values unless the new list
        // sets them again.
        frameProperties = new FrameProperties();
        styleReference = new StyleReference();
        numbering = new NumberingData();
        spacing = new ParagraphSpacing();
        alignment = new PropertyAlignmentHandler();
        borders = new BorderSet();

        if (runProperties != null)
        {
            tableRow = new HtmlStyle();
            // The unchecked ushort cast wraps a styleIndex above 65535, while the same index is
            // used unwrapped for the style-sheet lookup below.
            tableRow.ApplyRunProperties(document, runProperties.Entries(), false, (ushort)styleIndex);
        }

        // styleIndex must be a valid position in the style sheet's items, and that item must cast
        // to FlaggedValue.
        sectionInfo = new SectionInfo(CharacterStyle.FromValue((FlaggedValue)document.GetStyleSheet().GetItems()[styleIndex]));

        foreach (PrlEntry prl in sprms)
        {
            // Each handler returns true when it claims a modifier, and the first claim wins.
            // Reordering these checks can change which object records a code that more than one of
            // them accepts.
            if (numbering.ParseSprm(prl))
                continue;
            if (spacing.ReadParagraphSprm(prl))
                continue;
            if (alignment.ParseSprm(prl))
                continue;
            if (styleReference.ParseSprm(prl))
                continue;
            if (frameProperties.ApplySprm(prl))
                continue;
            if (borders.ParseSprm(prl))
                continue;

            // Only modifiers that no handler claimed reach this switch, and codes not listed are
            // ignored.
            switch ((SprmEnum)prl.Sprm.GetCode())
            {
                case SprmEnum.sprmPFKeep:
                    keepLines = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFKeepFollow:
                    keepWithNext = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFPageBreakBefore:
                    pageBreakBefore = new ToggleProperty((int)prl.RawData[0]);
                    break;
                case SprmEnum.sprmPFNoLineNumb:
                    suppressLineNumbers = new ToggleProperty((int)prl.RawData[0]);
                    break;
                case SprmEnum.sprmPFNoAutoHyph:
                    suppressAutoHyphens = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFWidowControl:
                    widowControl = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFKinsoku:
                    kinsoku = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFWordWrap:
                    wordWrap = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFOverflowPunct:
                    overflowPunctuation = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFTopLinePunct:
                    topLinePunctuation = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFAutoSpaceDE:
                    autoSpaceDE = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFAutoSpaceDN:
                    autoSpaceDN = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFBiDi:
                    bidi = new ToggleProperty((int)prl.RawData[0]);

                    break;
                case SprmEnum.sprmPFNoAllowOverlap:
                    suppressOverlap = new ToggleProperty((int)prl.RawData[0]);
                    break;
                case SprmEnum.sprmPFContextualSpacing:
                    contextualSpacing = new ToggleProperty((int)prl.RawData[0]);
                    break;
                case SprmEnum.sprmPIpgp:
                    // Reads four bytes from the start of the data in machine byte order, so the
                    // data must hold at least four bytes.
                    paragraphGroupId = new IntegerItem(BitConverter.ToInt32(prl.RawData, 0));
                    break;
                case SprmEnum.sprmPShd:
                case SprmEnum.sprmPShd80:
                    // Both shading codes share one constructor, which receives the whole entry.
                    shading = new ShadingStyle(prl);

                    break;
                case SprmEnum.sprmPChgTabs:
                case SprmEnum.sprmPChgTabsPapx:

                    // Layout read here: byte 1 holds the delete count, followed by that many
                    // positions, then the add count, then the added positions (two bytes each),
                    // then one descriptor byte per added tab. Byte 0 is skipped.
                    ArrayList tabList = new ArrayList();
                    int offset = 1;
                    byte deleteCount = prl.RawData[offset];
                    offset++;
                    for (int deleteIndex = 0; deleteIndex < deleteCount; deleteIndex++)
                    {
                        TabStop cleared = new TabStop();
                        cleared.Alignment(TabStop.WtabJCValue.Clear);
                        cleared.Position(new TabPosition(BitConverter.ToInt16(prl.RawData, offset)));
                        tabList.Add(cleared);
                        // Code 50709 uses four bytes per deleted entry, while every other code
                        // uses two. Only the first two bytes of each entry are read as the
                        // position.
                        if (prl.Sprm.GetCode() != 50709)
                        {
                            offset += 2;
                        }
                        else
                        {
                            offset += 4;
                        }
                    }
                    byte addCount = prl.RawData[offset];
                    offset++;
                    for (int addIndex = 0; addIndex < addCount; addIndex++)
                    {
                        // Descriptors sit after all added positions. For example, with one
                        // deletion under a two-byte stride, addCount is at byte 4 and offset
                        // becomes 5. With addCount 2, the positions are at bytes 5–6 and 7–8, and
                        // the descriptors are at 5+4+0=9 and 10.
                        byte descriptor = prl.RawData[offset + addCount * 2 + addIndex];
                        // The low three bits and the remaining upper bits become the two
                        // constructor values. For example, descriptor 17 gives 17&7=1 and 17>>3=2.
                        TabStop added = new TabStop(Convert.ToByte(Convert.ToInt32(descriptor) & 7), Convert.ToByte(descriptor >> 3));
                        added.Position(new TabPosition(BitConverter.ToInt16(prl.RawData, offset + addIndex * 2)));
                        tabList.Add(added);
                    }
                    // offset is not advanced past the added entries, because nothing follows them
                    // in this decoding.
                    tabs = (TabStop[])tabList.ToArray(typeof(TabStop));
                    break;
                default:
                    break;
            }
        }

        if (sectionProperties != null)
        {
            paragraphFrame = new SectionPropertyLoader();
            paragraphFrame.ApplySectionProperties(document, sectionProperties);
        }
        // Emptied sub-objects become null so that ApplyActions skips them and GetProperties
        // reports them as null.
        if (NamedActionItem.CountNodes(frameProperties) == 0)
        {
            frameProperties = null;
        }
        if (NamedActionItem.CountNodes(styleReference) == 0)
        {
            styleReference = null;
        }
        if (NamedActionItem.CountNodes(numbering) == 0)
        {
            numbering = null;
        }
        if (NamedActionItem.CountNodes(spacing) == 0)
        {
            spacing = null;
        }
        if (NamedActionItem.CountNodes(alignment) == 0)
        {
            alignment = null;
        }
        if (NamedActionItem.CountNodes(borders) == 0)
        {
            borders = null;
        }
    }

    internal void ApplyActions(ElementContainer2 container, RenderContext context)
    {
        // The same key goes to every PdfNamedAction.b call in this method.
        int key = 9;
        if (widowControl != null)
        {
            // An on toggle is written as "2" and an off toggle as "1".
            int widowValue = widowControl.IsOn() ? 2 : 1;
            container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b(" ", key), widowValue.ToString()));
            container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b(" ", key), widowValue.ToString()));
        }
        if (keepWithNext != null)
        {
            container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b(" ", key), keepWithNext.IsOn() ? LanvoDex.Actions.PdfNamedAction.b(" ", key) : LanvoDex.Actions.PdfNamedAction.b(" ", key)));
        }
        if (keepLines != null)
        {
            container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b(" ", key), keepLines.IsOn() ? LanvoDex.Actions.PdfNamedAction.b(" ", key) : LanvoDex.Actions.PdfNamedAction.b(" ", key)));
        }
        if (pageBreakBefore != null)
        {
            container.AddDrawing(new PdfEntry(LanvoDex.Actions.PdfNamedAction.b(" ", key), pageBreakBefore.IsOn() ? LanvoDex.Actions.PdfNamedAction.b(" ", key) : LanvoDex.Actions.PdfNamedAction.b(" ", key)));
        }
        // Entries are added in a fixed sequence: toggles, style reference, shading, spacing,
        // borders. Only non-null parts are written.
        if (styleReference != null)
        {
            styleReference.WriteActions(container, context);
        }
        if (shading != null)
        {
            shading.WriteColors(container);
        }
        if (spacing != null)
        {
            spacing.WriteParagraphAttributes(container, "");
        }
        if (borders != null)
        {
            // Passes this decoder so the border writer can read the other decoded properties.
            borders.WriteActions(container, context, this);
        }
    }

    /// <summary>
    /// This is a linear search that returns the first tab with a matching alignment. It returns
    /// false when no tab matches or when ParseSprms set no tabs. Searching for Clear finds the
    /// first deleted position.
    /// </summary>
    internal bool TryFindTab(TabStop.WtabJCValue value, out TabStop result)
    {
        result = null;
        if (tabs == null)
        {
            return false;
        }

        foreach (TabStop tab in tabs)
        {
            if (tab.Alignment() == value)
            {
                result = tab;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Always returns an empty array, so this decoder reports no child nodes.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    public NamedActionItem[] GetProperties()
    {
        // The order of this list is fixed. Null fields are still added as items carrying null.
        int key = 4;
        ArrayList ar = new ArrayList();
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), sectionInfo));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), keepWithNext));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), keepLines));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), pageBreakBefore));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), frameProperties));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), widowControl));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), borders));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), suppressLineNumbers));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), styleReference));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), shading));
        // Tabs are wrapped in a TabStopCollection and listed only when present, so the list is one
        // item shorter when tabs is null.
        if (tabs != null)
        {
            TabStopCollection tabCollection = new TabStopCollection(tabs);
            ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), tabCollection));
        }
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), suppressAutoHyphens));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), kinsoku));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), wordWrap));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), overflowPunctuation));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), topLinePunctuation));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), autoSpaceDE));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), autoSpaceDN));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), bidi));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), toggleProperty1));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), toggleProperty2));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), spacing));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), numbering));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), contextualSpacing));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), suppressOverlap));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), alignment));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), textDirection));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), cellAlignment));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), integerValue));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), paragraphGroupId));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), tableRow));
        ar.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b(" ", key), paragraphFrame));
        return (NamedActionItem[])(ar.ToArray(typeof(NamedActionItem)));
    }
}
