/*
 * Turns a list of character property modifiers (PrlEntry items keyed by SprmEnum) into typed
 * run-formatting fields, then writes them out as drawing entries or as named property items.
 * ApplyRunProperties is the entry point: it offers each entry first to a fresh ListTable and
 * EmphasisMark, then switches on the sprm code to fill one field. Toggle operands other than a
 * plain 0 or 1 go to BuildToggle, which resolves them against a style chain that CollectStyleChain
 * gathers from the document records and that styleChain caches for the life of the instance.
 * WriteActions then reads the fields through the public accessors, several of which are bound to
 * differently named fields (for example Strike reads caps), and GetPropertyItems reads the fields
 * directly.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Holds one run's character formatting; each property field stays null until a matching sprm is
/// applied or a setter is called, and null means the property is left out of WriteActions output.
/// </summary>
internal class HtmlStyle : PropertyBase
{
    private SectionInfo characterStyle;
    private ListTable listTable;
    private ToggleProperty bold;
    private ToggleProperty boldBi;
    private ToggleProperty italic;
    private ToggleProperty italicBi;
    private ToggleProperty caps;
    private ToggleProperty smallCaps;
    private ToggleProperty strike;
    private ToggleProperty doubleStrike;
    private ToggleProperty outline;
    private ToggleProperty shadow;
    private ToggleProperty emboss;
    private ToggleProperty imprint;
    private ToggleProperty noProof;
    private ToggleProperty usePgsuSettings;
    private ToggleProperty vanish;
    private ToggleProperty webHidden;
    private ColorTriple color;
    private ShortValue spacing;
    private IntegerItem charScale;
    private UnsignedValue kerning;
    private NumericElement halfPointSize;
    private UnsignedValue fontSize;
    private UnsignedValue fontSizeBi;
    private HighlightColorItem highlight;
    private Underline2 underline;
    /// <summary>
    /// Starts as NullValue, so a run with no sprmCSfxText entry, or one whose operand is outside
    /// 0..6, still has a definite value to report in GetPropertyItems.
    /// </summary>
    private WtextEffectValues textEffect = WtextEffectValues.NullValue;
    private BorderElement border;
    private ShadingStyle shading;
    private SettingsNode settings;
    private VerticalAlignValue verticalAlign;
    private ToggleProperty bidi;
    private ToggleProperty complexScripts;
    private ToggleProperty toggleValue;
    private TwipsValue twipsValue;
    private EmphasisMark emphasisMark;
    private CombineOperator combineOperator;
    private ToggleProperty specVanish;
    private SectionInfo styleReference;
    private IntegerItem firstInteger;
    private IntegerItem secondInteger;
    /// <summary>
    /// Built lazily by the first BuildToggle call that needs style inheritance and then reused for
    /// every later toggle on this instance, even if the style index changes afterwards.
    /// </summary>
    private ArrayList styleChain;
    /// <summary>
    /// 65535 (ushort.MaxValue) marks "no sprmCIstd seen yet"; once set it persists across later
    /// ApplyRunProperties calls on the same instance and takes priority over the styleIndex
    /// argument of BuildToggle.
    /// </summary>
    private ushort currentStyleIndex = 65535;

    public HtmlStyle()
    {
    }

    public ToggleProperty Bold()
    {
        return bold;
    }

    /// <summary>
    /// Writes the same field that Bold() reads and that sprmCFBold fills.
    /// </summary>
    public void SetBoldToggle(ToggleProperty value)
    {
        bold = value;
    }

    public ToggleProperty Italic()
    {
        return italic;
    }

    public void SetItalic(ToggleProperty value)
    {
        italic = value;
    }

    /// <summary>
    /// Reads the caps field, which ApplyRunProperties fills from sprmCFCaps; SetStrike writes that
    /// same field, so WriteActions emits the caps value under this accessor.
    /// </summary>
    public ToggleProperty Strike()
    {
        return caps;
    }

    public void SetStrike(ToggleProperty value)
    {
        caps = value;
    }

    /// <summary>
    /// Reads smallCaps (filled from sprmCFSmallCaps); SetBold below is the setter that writes it.
    /// </summary>
    public ToggleProperty Outline()
    {
        return smallCaps;
    }

    /// <summary>
    /// Writes smallCaps, the field Outline() returns, not the bold field that SetBoldToggle writes.
    /// </summary>
    public void SetBold(ToggleProperty value)
    {
        smallCaps = value;
    }

    /// <summary>
    /// Reads strike (filled from sprmCFStrike); SetShadow writes the same field.
    /// </summary>
    public ToggleProperty Shadow()
    {
        return strike;
    }

    public void SetShadow(ToggleProperty value)
    {
        strike = value;
    }

    /// <summary>
    /// Reads doubleStrike (filled from sprmCFDStrike); SetEmboss writes the same field.
    /// </summary>
    public ToggleProperty Emboss()
    {
        return doubleStrike;
    }

    public void SetEmboss(ToggleProperty value)
    {
        doubleStrike = value;
    }

    public ColorTriple Color()
    {
        return color;
    }

    public void SetColor(ColorTriple value)
    {
        color = value;
    }

    /// <summary>
    /// Returns spacing, the signed value ApplyRunProperties reads from sprmCDxaSpace; WriteActions
    /// formats it through FormatIntegerWithSuffix.
    /// </summary>
    public ShortValue HighlightValue()
    {
        return spacing;
    }

    public void SetHighlightValue(ShortValue value)
    {
        spacing = value;
    }

    /// <summary>
    /// Returns halfPointSize, which ApplyRunProperties never assigns, so this is non-null only
    /// after SetFontSize has been called.
    /// </summary>
    public NumericElement FontSize()
    {
        return halfPointSize;
    }

    public void SetFontSize(NumericElement value)
    {
        halfPointSize = value;
    }

    /// <summary>
    /// Returns fontSize, the value ApplyRunProperties reads from sprmCHps; the kerning field filled
    /// from sprmCHpsKern is reachable only through GetPropertyItems.
    /// </summary>
    public UnsignedValue Kerning()
    {
        return fontSize;
    }

    public void SetKerning(UnsignedValue value)
    {
        fontSize = value;
    }

    /// <summary>
    /// Returns fontSizeBi, filled from sprmCHpsBi.
    /// </summary>
    public UnsignedValue Spacing()
    {
        return fontSizeBi;
    }

    public void SetSpacing(UnsignedValue value)
    {
        fontSizeBi = value;
    }

    /// <summary>
    /// Returns the highlight colour item filled from sprmCHighlight; WriteActions asks it to write
    /// its colour via ApplyColor.
    /// </summary>
    public HighlightColorItem Border()
    {
        return highlight;
    }

    public void SetBorder(HighlightColorItem value)
    {
        highlight = value;
    }

    public Underline2 Underline()
    {
        return underline;
    }

    public void SetUnderline(Underline2 value)
    {
        underline = value;
    }

    public ShadingStyle Shading()
    {
        return shading;
    }

    public void SetShading(ShadingStyle value)
    {
        shading = value;
    }

    /// <summary>
    /// Returns the vertical alignment set from sprmCIss (baseline, superscript or subscript).
    /// </summary>
    public VerticalAlignValue Language()
    {
        return verticalAlign;
    }

    public void SetLanguage(VerticalAlignValue value)
    {
        verticalAlign = value;
    }

    /// <summary>
    /// Returns styleReference, which ApplyRunProperties never assigns; it is set only through
    /// SetHighlight.
    /// </summary>
    public SectionInfo Highlight()
    {
        return styleReference;
    }

    public void SetHighlight(SectionInfo value)
    {
        styleReference = value;
    }

    /// <summary>
    /// Returns the EmphasisMark that ApplyRunProperties builds; it is null when that object
    /// consumed no entries.
    /// </summary>
    public EmphasisMark Hidden()
    {
        return emphasisMark;
    }

    public void SetHidden(EmphasisMark value)
    {
        emphasisMark = value;
    }

    /// <summary>
    /// Returns the character style wrapper created when sprmCIstd is applied.
    /// </summary>
    public SectionInfo Style()
    {
        return characterStyle;
    }

    public void SetStyle(SectionInfo value)
    {
        characterStyle = value;
    }

    /// <summary>
    /// Returns the ListTable built by ApplyRunProperties, or null when it consumed no entries.
    /// </summary>
    public ListTable ListTableValue()
    {
        return listTable;
    }

    public void SetListTableValue(ListTable value)
    {
        listTable = value;
    }

    /// <summary>
    /// Walks the style records forward from styleIndex, adding one value per record whose trailer
    /// kind is 1, 2 or 3, and stops at a kind 4 trailer or at the end of the record list. Other
    /// kinds add nothing but the walk continues. For example, records at 5, 6, 7 with kinds 1, 3, 4
    /// give a two-element chain from records 5 and 6.
    /// </summary>
    private static ArrayList CollectStyleChain(RecordCollection records, int styleIndex)
    {
        // Index 4095 yields no chain; ResolveFromStyles then treats every inherited toggle as
        // false.
        if (styleIndex == 4095)
            return null;
        ArrayList chain = new ArrayList();
        int index = styleIndex;
        // Any failure while casting or reading a record ends the walk quietly, and the elements
        // gathered before it are still returned.
        try
        {
            while (true)
            {
                StateRecord state = ((FlaggedValue)records.Records()[index]).Payload();
                SwitchRecord trailer = state.GetTrailer();
                bool stop = false;
                switch (trailer.Kind())
                {
                    case 1:
                        chain.Add(((NamedRecord)trailer.Payload()).qws().lmo().aikj());
                        break;
                    case 2:
                        chain.Add(((PairRecord2)trailer.Payload()).Item().lmo().aikj());
                        break;
                    case 3:
                        chain.Add(((CompositeRecord)trailer.Payload()).Third().lmo().aikj());
                        break;
                    case 4:
                        stop = true;
                        break;
                }
                if (stop)
                    break;
                // Pre-increments the index and stops once it reaches Count, so the last record is
                // still visited.
                if (records.Records().Count <= ++index)
                    break;
            }
        }
        catch (Exception)
        {
        }
        return chain;
    }

    /// <summary>
    /// Folds the matching toggle operand from each chain element, in chain order, into one
    /// inherited value that starts as false. Each element is enumerated as a list of PrlEntry, and
    /// only the first entry whose sprm code equals the requested one counts for that element.
    /// </summary>
    private bool ResolveFromStyles(PrlEntry entry)
    {
        bool result = false;
        if (styleChain == null)
            return result;
        foreach (ArrayList chainEntries in styleChain)
        {
            foreach (PrlEntry styleEntry in chainEntries)
            {
                if (styleEntry.Sprm.aafc() == entry.Sprm.aafc())
                {
                    // Example: chain operands 1 then 129 give true, then !true = false; an element
                    // without a matching sprm leaves the result unchanged.
                    result = CombineToggle(result, styleEntry.RawData[0]);
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Applies one toggle operand to the value inherited so far: 1 sets true, 128 keeps it, 129
    /// flips it, and every other byte (0 included) yields false.
    /// </summary>
    private static bool CombineToggle(bool current, byte operand)
    {
        if (operand == 1)
            return true;
        if (operand == 128)
            return current;
        if (operand == 129)
            return !current;
        return false;
    }

    /// <summary>
    /// Produces a ToggleProperty from a toggle operand: 0 and 1 are taken literally, while other
    /// operands are resolved against inherited style values. The style used is, in order of
    /// priority, the one from an earlier sprmCIstd, then styleIndex, then index 0.
    /// </summary>
    protected ToggleProperty BuildToggle(DocumentContext2 context, PrlEntry entry, bool useHeader, ushort styleIndex)
    {
        byte operand = entry.RawData[0];
        if (operand == 0)
            return new ToggleProperty(false);
        if (operand == 1)
            return new ToggleProperty(true);
        ushort index = 0;
        if (currentStyleIndex != 65535)
            index = currentStyleIndex;
        else if (styleIndex != 65535)
            index = styleIndex;
        // With useHeader the chosen index is not used directly but replaced by a style index read
        // from that record's header.
        if (useHeader)
            index = ((FlaggedValue)context.agvh().Records()[index]).Payload().GetHeader().amop().aclg();
        // The chain is gathered only once per instance, so the index in effect at the first
        // non-literal toggle decides inheritance for all later toggles.
        if (styleChain == null)
            styleChain = CollectStyleChain(context.agvh(), index);
        bool inherited = ResolveFromStyles(entry);
        // Operand 128 keeps the inherited value; any other operand (129, for example) returns its
        // inverse, so an inherited true with 129 yields false.
        if (operand == 128)
            return new ToggleProperty(inherited);
        return new ToggleProperty(!inherited);
    }

    /// <summary>
    /// Replaces the list table and emphasis mark with fresh objects and then applies each entry in
    /// order; a later entry for the same sprm overwrites the earlier one. A sprmCIstd only affects
    /// toggles that come after it, and only while styleChain has not been built yet.
    /// </summary>
    internal void ApplyRunProperties(DocumentContext2 context, ArrayList entries, bool useHeader, ushort styleIndex)
    {
        listTable = new ListTable();
        emphasisMark = new EmphasisMark();
        foreach (PrlEntry entry in entries)
        {
            // ListTable and then EmphasisMark each get first claim on an entry; when either
            // reports it consumed the entry, the sprm switch is skipped for it.
            if (listTable.ammw(context, entry))
                continue;
            if (emphasisMark.aogz(entry))
                continue;
            SprmEnum sprm = (SprmEnum)entry.Sprm.aafc();
            switch (sprm)
            {
                case SprmEnum.sprmCFBold:
                    bold = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFItalic:
                    italic = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFStrike:
                    strike = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFOutline:
                    outline = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFShadow:
                    shadow = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFSmallCaps:
                    smallCaps = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFCaps:
                    caps = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFVanish:
                    vanish = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFDStrike:
                    doubleStrike = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFEmboss:
                    emboss = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFImprint:
                    imprint = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFBiDi:
                    bidi = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFBoldBi:
                    boldBi = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFItalicBi:
                    italicBi = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFNoProof:
                    noProof = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFComplexScripts:
                    complexScripts = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFUsePgsuSettings:
                    usePgsuSettings = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFWebHidden:
                    webHidden = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCFSpecVanish:
                    specVanish = BuildToggle(context, entry, useHeader, styleIndex);
                    break;
                case SprmEnum.sprmCIstd:
                    // The two bytes are read as an unsigned style index for toggle resolution,
                    // while the record lookup on the next line reads the same bytes as a signed
                    // Int16.
                    currentStyleIndex = BitConverter.ToUInt16(entry.RawData, 0);
                    characterStyle = new SectionInfo(CharacterStyle.aofr((FlaggedValue)context.agvh().Records()[BitConverter.ToInt16(entry.RawData, 0)]));
                    break;
                case SprmEnum.sprmCIss:
                    // Operand bytes 0, 1 and 2 map to baseline, superscript and subscript; any
                    // other byte leaves verticalAlign as it was.
                    switch (entry.RawData[0])
                    {
                        case 0:
                            verticalAlign = new VerticalAlignValue(VerticalAlignValue.OmlverticalAlignRunType.Baseline);
                            break;
                        case 1:
                            verticalAlign = new VerticalAlignValue(VerticalAlignValue.OmlverticalAlignRunType.Superscript);
                            break;
                        case 2:
                            verticalAlign = new VerticalAlignValue(VerticalAlignValue.OmlverticalAlignRunType.Subscript);
                            break;
                    }
                    break;
                case SprmEnum.sprmCIco:
                // Both sprms build the colour from one byte, so whichever comes later in the list
                // wins.
                case SprmEnum.sprmCIcoBi:
                    color = new ColorTriple(entry.RawData[0]);
                    break;
                case SprmEnum.sprmCCv:
                    // The colour is built from the first three operand bytes; a shorter RawData
                    // makes the indexing throw.
                    color = new ColorTriple(entry.RawData[0], entry.RawData[1], entry.RawData[2]);
                    break;
                case SprmEnum.sprmCSfxText:
                    // The byte values do not match the enum's numbers (byte 0 gives None, whose
                    // value is 6); bytes above 6 leave textEffect unchanged.
                    switch (entry.RawData[0])
                    {
                        case 0:
                            textEffect = WtextEffectValues.None;
                            break;
                        case 1:
                            textEffect = WtextEffectValues.Lights;
                            break;
                        case 2:
                            textEffect = WtextEffectValues.Blink_background;
                            break;
                        case 3:
                            textEffect = WtextEffectValues.Sparkle;
                            break;
                        case 4:
                            textEffect = WtextEffectValues.Ants_black;
                            break;
                        case 5:
                            textEffect = WtextEffectValues.Ants_red;
                            break;
                        case 6:
                            textEffect = WtextEffectValues.Shimmer;
                            break;
                    }
                    break;
                case SprmEnum.sprmCHpsKern:
                    // Read as a signed Int16 and cast to uint in an unchecked context, so bytes FF
                    // FF give -1, which becomes 4294967295.
                    kerning = new UnsignedValue((uint)BitConverter.ToInt16(entry.RawData, 0));
                    break;
                case SprmEnum.sprmCDxaSpace:
                    spacing = new ShortValue(BitConverter.ToInt16(entry.RawData, 0));
                    break;
                case SprmEnum.sprmCCharScale:
                    // Read unsigned, so 0xFFFF becomes 65535 rather than -1.
                    charScale = new IntegerItem((int)BitConverter.ToUInt16(entry.RawData, 0));
                    break;
                case SprmEnum.sprmCHps:
                    fontSize = new UnsignedValue((uint)BitConverter.ToUInt16(entry.RawData, 0));
                    break;
                case SprmEnum.sprmCHpsBi:
                    fontSizeBi = new UnsignedValue((uint)BitConverter.ToUInt16(entry.RawData, 0));
                    break;
                case SprmEnum.sprmCHighlight:
                    // Bytes 1 through 16 select a named colour; 0 and any larger byte leave
                    // highlight unchanged, which keeps it null when it was never set.
                    switch (entry.RawData[0])
                    {
                        case 1:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Black);
                            break;
                        case 2:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Blue);
                            break;
                        case 3:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Cyan);
                            break;
                        case 4:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Green);
                            break;
                        case 5:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Magenta);
                            break;
                        case 6:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Red);
                            break;
                        case 7:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Yellow);
                            break;
                        case 8:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.White);
                            break;
                        case 9:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Dark_blue);
                            break;
                        case 10:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Dark_cyan);
                            break;
                        case 11:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Dark_green);
                            break;
                        case 12:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Dark_magenta);
                            break;
                        case 13:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Dark_red);
                            break;
                        case 14:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Dark_yellow);
                            break;
                        case 15:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Dark_gray);
                            break;
                        case 16:
                            highlight = new HighlightColorItem(HighlightColorItem.WhighlightColorValues.Light_gray);
                            break;
                    }
                    break;
                case SprmEnum.sprmCShd80:
                case SprmEnum.sprmCShd:
                    // Both the older and current shading sprm are parsed by the same constructor
                    // from the whole entry.
                    shading = new ShadingStyle(entry);
                    break;
                case SprmEnum.sprmCBrc80:
                case SprmEnum.sprmCBrc:
                    border = new BorderElement(entry);
                    break;
                case SprmEnum.sprmCKul:
                    underline = new Underline2(entry.RawData[0]);
                    break;
            }
        }
        // A list table or emphasis mark that consumed nothing is dropped to null so the writers
        // below skip it instead of emitting an empty item.
        if (NamedActionItem.CountNodes(listTable) == 0)
            listTable = null;
        if (NamedActionItem.CountNodes(emphasisMark) == 0)
            emphasisMark = null;
    }

    /// <summary>
    /// Emits one drawing entry per property that is set, always in the same fixed order. The list
    /// table, highlight colour, shading and vertical alignment are handed the container and write
    /// their own entries. Every name passed to PdfEntry comes from PdfNamedAction.b with key 16.
    /// </summary>
    internal void WriteActions(ElementContainer2 container, RenderContext renderContext)
    {
        int key = 16;
        if (Bold() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Bold().aogp() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        if (Italic() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Italic().aogp() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        if (Strike() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Strike().aogp() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        if (Outline() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Outline().aogp() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        if (Shadow() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Shadow().aogp() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        if (Emboss() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Emboss().aogp() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        if (ListTableValue() != null)
            ListTableValue().ammw(container, renderContext);
        if (Color() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), string.Concat(PdfNamedAction.b("", key), Color().__n5feceb66ffc86f38d952786c())));
        if (HighlightValue() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatIntegerWithSuffix(HighlightValue().aogb())));
        // The stored value is divided by 2 for output, so 24 is written as 12.
        if (FontSize() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimal(FontSize().Number / 2f)));
        // Kerning() returns fontSize from sprmCHps, halved for output, so an operand of 22 is
        // written as 11.
        if (Kerning() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), NumberFormatter.FormatDecimalWithSuffix((float)Kerning().aaau() / 2f)));
        if (Border() != null)
            Border().ApplyColor(container);
        // An underline whose style is NullValue writes nothing; the None style is passed to the
        // ternary separately from the other styles.
        if (Underline() != null && Underline().Style() != Underline2.WunderlineValues.NullValue)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Underline().Style() == Underline2.WunderlineValues.None ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        if (Shading() != null)
            Shading().WriteColors(container);
        if (Language() != null)
            Language().__n5feceb66ffc86f38d952786c(container);
        if (Hidden() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), Hidden().aogz()));
        // The style reference is resolved through the render context before it is written.
        if (Highlight() != null)
            container.AddDrawing(new PdfEntry(PdfNamedAction.b("", key), renderContext.ubh().wdd(Highlight().ygj())));
    }

    /// <summary>
    /// Always returns an empty array, so this style has no child nodes.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Lists every property field as a named item, null or not, in fixed field order: 40 plain
    /// pairs and then two integer items whose Action is also set. ListTable and EmphasisMark appear
    /// as null here when ApplyRunProperties found them empty.
    /// </summary>
    public NamedActionItem[] GetPropertyItems()
    {
        int key = 16;
        ArrayList items = new ArrayList();
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), characterStyle));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), listTable));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), bold));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), boldBi));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), italic));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), italicBi));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), caps));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), smallCaps));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), strike));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), doubleStrike));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), outline));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), shadow));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), emboss));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), imprint));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), noProof));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), usePgsuSettings));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), vanish));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), webHidden));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), color));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), spacing));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), charScale));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), kerning));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), halfPointSize));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), fontSize));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), fontSizeBi));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), highlight));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), underline));
        // textEffect is boxed as Enum, so NullValue is still passed when no effect was applied.
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), (Enum)textEffect));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), border));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), shading));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), settings));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), verticalAlign));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), bidi));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), complexScripts));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), toggleValue));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), twipsValue));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), emphasisMark));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), combineOperator));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), specVanish));
        items.Add(new NamedActionItem(PdfNamedAction.b("", key), styleReference));
        NamedActionItem item = new NamedActionItem(PdfNamedAction.b("", key), firstInteger);
        item.Action = PdfNamedAction.b("", key);
        items.Add(item);
        item = new NamedActionItem(PdfNamedAction.b("", key), secondInteger);
        item.Action = PdfNamedAction.b("", key);
        items.Add(item);
        return (NamedActionItem[])items.ToArray(typeof(NamedActionItem));
    }

    /// <summary>
    /// The Description attributes carry the hyphenated text names of the effects, and NullValue
    /// serves as the field's "not set" default.
    /// </summary>
    internal enum WtextEffectValues : int
    {
        [Description("blink-background")]
        Blink_background = 0,
        [Description("lights")]
        Lights = 1,
        [Description("ants-black")]
        Ants_black = 2,
        [Description("ants-red")]
        Ants_red = 3,
        [Description("shimmer")]
        Shimmer = 4,
        [Description("sparkle")]
        Sparkle = 5,
        [Description("none")]
        None = 6,
        [Description("null value")]
        NullValue = 7,
    }
}
