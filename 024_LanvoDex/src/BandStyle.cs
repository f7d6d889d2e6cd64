/*
 * Decodes a list of character property modifiers (sprms) into run-formatting fields, then emits
 * those fields as named values on a content node or as an ordered list of child elements. Load
 * sends each sprm first to the font and language holders, and decodes the rest by code into
 * toggles, colors, sizes and enumerations. A toggle whose operand is neither 0 nor 1 is resolved
 * against style entries: the first such toggle collects their property lists into inheritedSprms,
 * and later toggles on the same object reuse that list. Load has to run before Write or
 * GetChildren, since both only read the fields it fills.
 */
using System;
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Each field stays null until Load meets the sprm that sets it (textEffect and runStyleIndex start
/// at marker values instead), and Write emits only the non-null ones, so an object reflects just
/// the sprms it was given.
/// </summary>
internal class BandStyle : ElementBase
{

    #region instance variables

    ///<summary>
    /// sprmCIstd
    ///</summary>
    private FontIndex runStyle;

    /// <summary>
    /// Created fresh at the start of each Load and filled by its TryApply; reset to null when it
    /// ends up with no content, so Write skips it and GetChildren passes null.
    /// </summary>
    private BorderSettings fonts;

    ///<summary>
    /// sprmCFBold
    ///</summary>
    private CellMargin bold;

    ///<summary>
    /// sprmCFBoldBi
    ///</summary>
    private CellMargin boldBi;

    ///<summary>
    /// sprmCFItalic
    ///</summary>
    private CellMargin italic;

    ///<summary>
    /// sprmCFItalicBi
    ///</summary>
    private CellMargin italicBi;

    ///<summary>
    /// sprmCFCaps
    ///</summary>
    private CellMargin caps;

    ///<summary>
    /// sprmCFSmallCaps
    ///</summary>
    private CellMargin smallCaps;

    ///<summary>
    /// sprmCFStrike
    ///</summary>
    private CellMargin strike;

    ///<summary>
    /// sprmCFDStrike
    ///</summary>
    private CellMargin doubleStrike;

    ///<summary>
    /// sprmCFOutline
    ///</summary>
    private CellMargin outline;

    ///<summary>
    /// sprmCFShadow
    ///</summary>
    private CellMargin shadow;

    ///<summary>
    /// sprmCFEmboss
    ///</summary>
    private CellMargin emboss;

    ///<summary>
    /// sprmCFImprint
    ///</summary>
    private CellMargin imprint;

    ///<summary>
    /// sprmCFNoProof
    ///</summary>
    private CellMargin noProof;

    ///<summary>
    /// sprmCFUsePgsuSettings
    ///</summary>
    private CellMargin snapToGrid;

    ///<summary>
    /// sprmCFVanish
    ///</summary>
    private CellMargin vanish;

    ///<summary>
    /// sprmCFWebHidden
    ///</summary>
    private CellMargin hidden;

    ///<summary>
    /// sprmCCv and sprmCIco
    ///</summary>
    private LineColor color;

    ///<summary>
    /// sprmCDxaSpace
    ///</summary>
    private ActionListProvider spacing;

    ///<summary>
    /// sprmCCharScale
    ///</summary>
    private MergeSpan characterSpacing;

    ///<summary>
    /// sprmCHpsKern
    ///</summary>
    private FontSizeSpec kern;

    /// <summary>
    /// Load has no case that sets this field, so its value comes only through the Position setter;
    /// Write halves it before output.
    /// </summary>
    private ValueWrapper position;

    ///<summary>
    /// sprmCHps
    ///</summary>
    private FontSizeSpec size;

    ///<summary>
    /// sprmCHpsBi
    ///</summary>
    private FontSizeSpec sizeBi;

    ///<summary>
    /// sprmCHighlight
    ///</summary>
    private HighlightColor highLight;

    ///<summary>
    /// sprmCKul
    ///</summary>
    private UnderlineStyle underline;

    ///<summary>
    /// sprmCBrc and sprmCBrc80
    ///</summary>
    private RunBorder border;

    ///<summary>
    /// sprmCShd and sprmCShd80
    ///</summary>
    private RunShading shading;

    private FitText fitText;

    ///<summary>
    /// sprmCIss
    ///</summary>
    private VerticalAlignRunFormatter vertAlign;

    ///<summary>
    /// sprmCFBiDi
    ///</summary>
    private CellMargin biDi;

    ///<summary>
    /// sprmCFComplexScripts
    ///</summary>
    private CellMargin complexScripts;

    private CellMargin emphasisMark;

    /// <summary>
    /// Like the other fields that Load does not touch, this is only passed on as-is by GetChildren.
    /// </summary>
    private Twips charWidth;

    /// <summary>
    /// Built the same way as fonts: new on each Load, filled by TryApply, and nulled when empty.
    /// </summary>
    private LanguageSettings languages;

    private CombineOptions eastAsianLayout;

    ///<summary>
    /// sprmCFSpecVanish
    ///</summary>
    private CellMargin specVanish;

    /// <summary>
    /// Write does not output this object directly; it passes its Text to styles.Section().Lookup
    /// and writes the result.
    /// </summary>
    private FontIndex linkedStyle;

    private MergeSpan extendedScale;

    private MergeSpan extendedSpacing;

    ///<summary>
    /// property lists collected from the style chain, used to resolve toggle values
    ///</summary>
    private ArrayList inheritedSprms;

    /// <summary>
    /// NullValue marks that no sprmCSfxText operand from 0 to 6 was read; GetChildren still passes
    /// the value on.
    /// </summary>
    private BandStyle.WtextEffectValues textEffect = BandStyle.WtextEffectValues.NullValue;

    /// <summary>
    /// 65535 marks that no sprmCIstd has been read; once set, ReadToggle prefers it over the
    /// parentStyleIndex argument when it resolves a toggle against styles.
    /// </summary>
    private ushort runStyleIndex = 65535;
    #endregion


    #region getters and setters
    /// <summary>
    /// These properties read and write the fields directly with no checks; Write reads through
    /// them, so a value assigned here is output even if Load never saw its sprm.
    /// </summary>
    public CellMargin Bold
    {
        get
        {
            return bold;
        }
        set { bold = value; }
    }
    public CellMargin Italic
    {
        get
        {
            return italic;
        }
        set { italic = value; }
    }

    public CellMargin Caps
    {
        get
        {
            return caps;
        }
        set { caps = value; }
    }

    public CellMargin SmallCaps
    {
        get
        {
            return smallCaps;
        }
        set { smallCaps = value; }
    }

    public CellMargin Strike
    {
        get
        {
            return strike;
        }
        set { strike = value; }
    }
    public CellMargin DoubleStrike
    {
        get
        {
            return doubleStrike;
        }
        set { doubleStrike = value; }
    }

    public LineColor Color
    {
        get
        {
            return color;
        }
        set { color = value; }
    }

    public ActionListProvider Spacing
    {
        get
        {
            return spacing;
        }
        set { spacing = value; }
    }

    public ValueWrapper Position
    {
        get
        {
            return position;
        }
        set { position = value; }
    }

    public FontSizeSpec Size
    {
        get
        {
            return size;
        }
        set { size = value; }
    }

    public FontSizeSpec SizeBi
    {
        get
        {
            return sizeBi;
        }
        set { sizeBi = value; }
    }

    public HighlightColor HighLight
    {
        get
        {
            return highLight;
        }
        set { highLight = value; }
    }

    public UnderlineStyle Underline
    {
        get
        {
            return underline;
        }
        set { underline = value; }
    }

    public RunShading Shading
    {
        get
        {
            return shading;
        }
        set { shading = value; }
    }

    public VerticalAlignRunFormatter VertAlign
    {
        get
        {
            return vertAlign;
        }
        set { vertAlign = value; }
    }

    public FontIndex LinkedStyle
    {
        get
        {
            return linkedStyle;
        }
        set { linkedStyle = value; }
    }

    public LanguageSettings Languages
    {
        get
        {
            return languages;
        }
        set { languages = value; }
    }

    public FontIndex RunStyle
    {
        get
        {
            return runStyle;
        }
        set { runStyle = value; }
    }

    public BorderSettings Fonts
    {
        get
        {
            return fonts;
        }
        set { fonts = value; }
    }
    #endregion


    #region WtextEffectValues enum
    /// <summary>
    /// The Description attribute holds each value's text form; the member order here differs from
    /// the sprmCSfxText operand order, which Load maps case by case (operand 1 is Lights, 2 is
    /// Blink_background).
    /// </summary>
    internal enum WtextEffectValues
    {
        /// <summary>
        /// blink-background - The text has a blinking background, i.e. the background animates between visible and hidden states.
        /// </summary>
        [Description("blink-background")]
        Blink_background,
        /// <summary>
        /// lights - Lights are displayed around the text and move around text.
        /// </summary>
        [Description("lights")]
        Lights,
        /// <summary>
        /// ants-black - Black pixels chase around the text.
        /// </summary>
        [Description("ants-black")]
        Ants_black,
        /// <summary>
        /// ants-red - Red pixels chase around the text.
        /// </summary>
        [Description("ants-red")]
        Ants_red,
        /// <summary>
        /// shimmer - A luster effect is displayed around the text and continually repeats around the text.
        /// </summary>
        [Description("shimmer")]
        Shimmer,
        /// <summary>
        /// sparkle - Sparkles are displayed around the text and move around it.
        /// </summary>
        [Description("sparkle")]
        Sparkle,
        /// <summary>
        /// none - No text effect should be applied to this text.
        /// </summary>
        [Description("none")]
        None,
        /// <summary>
        /// null value
        /// </summary>
        [Description("null value")]
        NullValue
    }
    #endregion



    #region methods

    ///<summary>
    /// collects the property lists of the style entries starting at the given index
    ///</summary>
    private static ArrayList CollectStyleSprms(PropertyListRecord styles, int styleIndex)
    {
        // Index 4095 yields null instead of a list; ReadToggle then leaves inheritedSprms null, so
        // IsSetInStyles returns false and the next unresolved toggle tries the collection again.
        if (styleIndex == 4095)
        {
            return null;
        }
        ArrayList result = new ArrayList();
        int index = styleIndex;
        try
        {
            // Walks entries forward from styleIndex one at a time; it does not follow base-style
            // links. The kind of each entry's footer record picks which payload type holds its
            // sprm list.
            while (true)
            {
                StateSnapshot snapshot = ((StyleDefinition)styles.Entries[index]).Snapshot();
                PayloadRecord2 record = snapshot.Footer();
                bool stop = false;
                switch (record.Kind)
                {
                    // Kinds 1, 2 and 3 each reach the sprm list through a different payload type;
                    // any kind other than 1 to 4 adds nothing and the walk goes on.
                    case 1:
                        result.Add(((CharacterStyleRecord)record.Payload()).Properties().Grpprl().Sprms());
                        break;
                    case 2:
                        result.Add(((IndexedRecord)record.Payload()).Trailer().Grpprl().Sprms());
                        break;
                    case 3:
                        result.Add(((Container)record.Payload()).Footer().Grpprl().Sprms());
                        break;
                    // Kind 4 ends the walk without adding a list for that entry.
                    case 4:
                        stop = true;
                        break;
                }
                // The pre-increment moves to the next entry before the bound check. Example with 5
                // entries starting at 3: entries 3 and 4 are read, then index 5 is not below the
                // count and the loop ends.
                if (stop || styles.Entries.Count <= ++index)
                {
                    break;
                }
            }
        }
        catch (Exception)
        {
        }
        // Any exception, such as a start index beyond the entry list or a payload of a different
        // type than the kind implies, ends the walk early; the lists gathered before it are still
        // returned, and an empty list is possible.
        return result;
    }

    /// <summary>
    /// Folds toggle operands across the collected lists in order, starting from false: in each list
    /// only the first sprm with the same code counts, and it is applied through ApplyToggle.
    /// Example: one list with operand 1 and a later one with 129 give true, then false.
    /// </summary>
    private bool IsSetInStyles(SprmRecord sprm)
    {
        bool result = false;
        if (inheritedSprms != null)
        {
            foreach (ArrayList list in inheritedSprms)
            {
                foreach (SprmRecord item in list)
                {
                    if (item.Sprm().Code() == sprm.Sprm().Code())
                    {
                        // The break stops at the first match within this list, so a duplicate code
                        // later in the same list is ignored; the outer loop still goes on to the
                        // next list.
                        result = ApplyToggle(result, item.Operand[0]);
                        break;
                    }
                }
            }
        }
        return result;
    }

    ///<summary>
    /// 0 off, 1 on, 128 same as the style, 129 opposite of the style
    ///</summary>
    private static bool ApplyToggle(bool current, byte value)
    {
        // Operand 1 forces true, 128 keeps the running value, 129 flips it; 0 and any other value
        // reset to false.
        if (value == 1)
        {
            return true;
        }
        if (value == 128)
        {
            return current;
        }
        if (value == 129)
        {
            return !current;
        }
        return false;
    }

    /// <summary>
    /// Operands 0 and 1 give the value directly; any other operand is resolved against the style
    /// lists, so runStyleIndex and inheritedSprms affect only those cases.
    /// </summary>
    protected CellMargin ReadToggle(WordDocument document, SprmRecord sprm, bool resolveFromBase, ushort parentStyleIndex)
    {
        byte operand = sprm.Operand[0];
        if (operand == 0)
        {
            return new CellMargin(false);
        }
        if (operand == 1)
        {
            return new CellMargin(true);
        }
        // With neither a run style from sprmCIstd nor a parent index, the lookup starts at entry
        // 0.
        ushort styleIndex = 0;
        if (runStyleIndex != 65535)
        {
            styleIndex = runStyleIndex;
        }
        else if (parentStyleIndex != 65535)
        {
            styleIndex = parentStyleIndex;
        }
        // When resolveFromBase is set, the chosen entry is replaced by the base style index stored
        // in its header, so the walk starts one level up.
        if (resolveFromBase)
        {
            styleIndex = ((StyleDefinition)document.Styles().Entries()[styleIndex]).Snapshot().Header().StyleFields().BaseStyleIndex();
        }
        // Collected only once per object: the first unresolved toggle fixes the list, and a
        // sprmCIstd read later in the same Load does not change it.
        if (inheritedSprms == null)
        {
            inheritedSprms = CollectStyleSprms(document.Styles(), styleIndex);
        }
        bool inherited = IsSetInStyles(sprm);
        // Operand 128 takes the value found in the styles; every other operand that reaches here,
        // 129 included, takes its opposite. Example: styles give true and the operand is 129, so
        // the result is off.
        return new CellMargin(operand == 128 ? inherited : !inherited);
    }

    /// <summary>
    /// Sprms are handled in list order, so a later sprm for the same property overwrites an earlier
    /// one, and sprmCIstd affects only toggles that come after it.
    /// </summary>
    internal void Load(WordDocument document, ArrayList sprms, bool resolveFromBase, ushort parentStyleIndex)
    {
        fonts = new BorderSettings();
        languages = new LanguageSettings();
        foreach (SprmRecord sprm in sprms)
        {
            // A sprm accepted by the font holder or then the language holder never reaches the
            // switch below; codes that match no case are skipped.
            if (fonts.TryApply(document, sprm))
            {
                continue;
            }
            if (languages.TryApply(sprm))
            {
                continue;
            }
            SprmEnum code = (SprmEnum)sprm.Sprm().Code();
            switch (code)
            {
                case SprmEnum.sprmCFBold:
                    bold = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFItalic:
                    italic = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFStrike:
                    strike = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFOutline:
                    outline = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFShadow:
                    shadow = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFSmallCaps:
                    smallCaps = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFCaps:
                    caps = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFVanish:
                    vanish = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFDStrike:
                    doubleStrike = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFEmboss:
                    emboss = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFImprint:
                    imprint = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFBiDi:
                    biDi = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFBoldBi:
                    boldBi = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFItalicBi:
                    italicBi = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFNoProof:
                    noProof = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFUsePgsuSettings:
                    snapToGrid = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFWebHidden:
                    hidden = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFSpecVanish:
                    specVanish = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                case SprmEnum.sprmCFComplexScripts:
                    complexScripts = ReadToggle(document, sprm, resolveFromBase, parentStyleIndex);
                    break;
                // Both index sprms build the color from a single operand byte and share the color
                // field with sprmCCv, so whichever comes last wins.
                case SprmEnum.sprmCIco:
                case SprmEnum.sprmCIcoBi:
                    color = new LineColor(sprm.Operand[0]);
                    break;
                // This form builds the color from the first three operand bytes.
                case SprmEnum.sprmCCv:
                    color = new LineColor(sprm.Operand[0], sprm.Operand[1], sprm.Operand[2]);
                    break;
                // Keeps the raw index so later toggles in this list resolve against this run
                // style; the same two operand bytes select the style entry that runStyle wraps.
                case SprmEnum.sprmCIstd:
                    runStyleIndex = BitConverter.ToUInt16(sprm.Operand, 0);
                    runStyle = new FontIndex(WordStyle.FromDefinition((StyleDefinition)document.Styles().Entries()[(int)BitConverter.ToInt16(sprm.Operand, 0)]));
                    break;
                case SprmEnum.sprmCHpsKern:
                    // Read as a signed 16-bit value and then cast to uint.
                    kern = new FontSizeSpec((uint)BitConverter.ToInt16(sprm.Operand, 0));
                    break;
                case SprmEnum.sprmCDxaSpace:
                    // Spacing keeps the signed 16-bit operand; Write passes its RawValue to
                    // FormatUtil.Format.
                    spacing = new ActionListProvider(BitConverter.ToInt16(sprm.Operand, 0));
                    break;
                case SprmEnum.sprmCCharScale:
                    // Read as an unsigned 16-bit value.
                    characterSpacing = new MergeSpan((int)BitConverter.ToUInt16(sprm.Operand, 0));
                    break;
                case SprmEnum.sprmCHps:
                    // Kept as read; Write halves it for output, so an operand of 21 is written as
                    // 10.5.
                    size = new FontSizeSpec((uint)BitConverter.ToUInt16(sprm.Operand, 0));
                    break;
                case SprmEnum.sprmCHpsBi:
                    sizeBi = new FontSizeSpec((uint)BitConverter.ToUInt16(sprm.Operand, 0));
                    break;
                // Both shading sprm variants are passed whole to RunShading, which decodes the
                // operand.
                case SprmEnum.sprmCShd80:
                case SprmEnum.sprmCShd:
                    shading = new RunShading(sprm);
                    break;
                // Likewise both border sprm variants go whole to RunBorder.
                case SprmEnum.sprmCBrc80:
                case SprmEnum.sprmCBrc:
                    border = new RunBorder(sprm);
                    break;
                case SprmEnum.sprmCKul:
                    underline = new UnderlineStyle(sprm.Operand[0]);
                    break;
                // Operands 0, 1 and 2 map to baseline, superscript and subscript; any other value
                // leaves vertAlign as it was.
                case SprmEnum.sprmCIss:
                    switch (sprm.Operand[0])
                    {
                        case 0:
                            vertAlign = new VerticalAlignRunFormatter(VerticalAlignRunFormatter.OmlverticalAlignRunType.Baseline);
                            break;
                        case 1:
                            vertAlign = new VerticalAlignRunFormatter(VerticalAlignRunFormatter.OmlverticalAlignRunType.Superscript);
                            break;
                        case 2:
                            vertAlign = new VerticalAlignRunFormatter(VerticalAlignRunFormatter.OmlverticalAlignRunType.Subscript);
                            break;
                    }
                    break;
                // Operands 0 to 6 each set one effect; any other value leaves textEffect
                // unchanged.
                case SprmEnum.sprmCSfxText:
                    switch (sprm.Operand[0])
                    {
                        case 0:
                            textEffect = BandStyle.WtextEffectValues.None;
                            break;
                        case 1:
                            textEffect = BandStyle.WtextEffectValues.Lights;
                            break;
                        case 2:
                            textEffect = BandStyle.WtextEffectValues.Blink_background;
                            break;
                        case 3:
                            textEffect = BandStyle.WtextEffectValues.Sparkle;
                            break;
                        case 4:
                            textEffect = BandStyle.WtextEffectValues.Ants_black;
                            break;
                        case 5:
                            textEffect = BandStyle.WtextEffectValues.Ants_red;
                            break;
                        case 6:
                            textEffect = BandStyle.WtextEffectValues.Shimmer;
                            break;
                    }
                    break;
                // Operands 1 to 16 each pick one highlight color; 0 and values above 16 leave
                // highLight unchanged.
                case SprmEnum.sprmCHighlight:
                    switch (sprm.Operand[0])
                    {
                        case 1:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Black);
                            break;
                        case 2:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Blue);
                            break;
                        case 3:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Cyan);
                            break;
                        case 4:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Green);
                            break;
                        case 5:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Magenta);
                            break;
                        case 6:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Red);
                            break;
                        case 7:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Yellow);
                            break;
                        case 8:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.White);
                            break;
                        case 9:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_blue);
                            break;
                        case 10:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_cyan);
                            break;
                        case 11:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_green);
                            break;
                        case 12:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_magenta);
                            break;
                        case 13:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_red);
                            break;
                        case 14:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_yellow);
                            break;
                        case 15:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_gray);
                            break;
                        case 16:
                            highLight = new HighlightColor(HighlightColor.WhighlightColorValues.Light_gray);
                            break;
                    }
                    break;
            }
        }
        // Holders that received nothing are dropped so Write skips them and GetChildren passes
        // null for them.
        if (ChildElement.CountContent(fonts) == 0)
        {
            fonts = null;
        }
        if (ChildElement.CountContent(languages) == 0)
        {
            languages = null;
        }
    }


    #region public methods

    ///<summary>
    /// header is output independently
    ///</summary>
    internal void Write(ContentNode node, StyleContext styles)
    {

        // Each toggle is written only when set, with one of two values chosen by IsOn(); the
        // header is left to the caller.
        if (Bold != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , Bold.IsOn() ? PdfNamedAction.DecodeString("", 1)
                : PdfNamedAction.DecodeString("", 1)));
        }

        if (Italic != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , Italic.IsOn() ? PdfNamedAction.DecodeString("", 1)
                : PdfNamedAction.DecodeString("", 1)));
        }

        if (Caps != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , Caps.IsOn() ? PdfNamedAction.DecodeString("", 1)
                : PdfNamedAction.DecodeString("", 1)));
        }

        if (SmallCaps != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , SmallCaps.IsOn() ? PdfNamedAction.DecodeString("", 1)
                : PdfNamedAction.DecodeString("", 1)));
        }

        if (Strike != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , Strike.IsOn() ? PdfNamedAction.DecodeString("", 1)
                : PdfNamedAction.DecodeString("", 1)));
        }

        if (DoubleStrike != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , DoubleStrike.IsOn() ? PdfNamedAction.DecodeString("", 1)
                : PdfNamedAction.DecodeString("", 1)));
        }

        // The font holder writes its own items and uses styles for that.
        if (Fonts != null)
        {
            Fonts.Write(node, styles);
        }

        // The color is written as a fixed prefix followed by Color.ToHex().
        if (Color != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , PdfNamedAction.DecodeString("", 1) + Color.ToHex()));
        }

        if (Spacing != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , FormatUtil.Format(Spacing.RawValue())));
        }

        // The stored value is halved and formatted as a decimal: a value of 7 is written as 3.5.
        if (Position != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , FormatUtil.FormatDecimal(Position.Value() / 2f)));
        }

        // Size is halved as a float before formatting, so 24 is written as 12.
        if (Size != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , FormatUtil.Format((float)Size.Value() / 2f)));
        }

        if (HighLight != null)
        {
            HighLight.Write(node);
        }

        // NullValue writes nothing; None writes one value and any other underline style writes the
        // other.
        if (Underline != null)
        {
            if (Underline.Value() != UnderlineStyle.WunderlineValues.NullValue)
            {
                node.AddItem(new NamedValue(
                    PdfNamedAction.DecodeString("", 1)
                    ,
                    Underline.Value() == UnderlineStyle.WunderlineValues.None ? PdfNamedAction.DecodeString("", 1)
                    : PdfNamedAction.DecodeString("", 1)));
            }
        }

        // Shading, vertical alignment and highlight each write their own items to the node.
        if (Shading != null)
        {
            Shading.WriteShading(node);
        }

        if (VertAlign != null)
        {
            VertAlign.ApplyAlignment(node);
        }

        // Languages.Value() is written as a single item.
        if (Languages != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , Languages.Value()));
        }

        // Only the looked-up result is written.
        if (LinkedStyle != null)
        {
            node.AddItem(new NamedValue(
                PdfNamedAction.DecodeString("", 1)
                , styles.Section().Lookup(LinkedStyle.Text)));
        }
    }

    /// <summary>
    /// Returns an empty array; this element has no attributes.
    /// </summary>
    public ElementAttribute[] GetAttributes()
    {
        return new ElementAttribute[0];
    }

    /// <summary>
    /// Explicit interface member that forwards to the public method.
    /// </summary>
    ElementAttribute[] ElementBase.GetAttributes()
    {
        return this.GetAttributes();
    }

    /// <summary>
    /// Adds one child per field in a fixed order, null fields included, so that order is the order
    /// in which the children are emitted.
    /// </summary>
    public ChildElement[] GetChildren()
    {
        ArrayList al = new ArrayList();
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), runStyle));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), fonts));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), bold));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), boldBi));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), italic));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), italicBi));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), caps));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), smallCaps));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), strike));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), doubleStrike));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), outline));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), shadow));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), emboss));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), imprint));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), noProof));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), snapToGrid));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), vanish));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), hidden));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), color));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), spacing));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), characterSpacing));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), kern));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), position));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), size));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), sizeBi));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), highLight));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), underline));
        // textEffect is boxed as an Enum and passed even when it is still NullValue.
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), (Enum)textEffect));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), border));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), shading));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), fitText));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), vertAlign));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), biDi));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), complexScripts));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), emphasisMark));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), charWidth));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), languages));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), eastAsianLayout));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), specVanish));
        al.Add(new ChildElement(PdfNamedAction.DecodeString("", 14), linkedStyle));
        {
            // The last two children differ from the rest only in having a namespace set on them
            // before they are added.
            ChildElement child = new ChildElement(PdfNamedAction.DecodeString("", 14), extendedScale);
            child.SetNamespace(PdfNamedAction.DecodeString("", 14));
            al.Add(child);
        }
        {
            ChildElement child = new ChildElement(PdfNamedAction.DecodeString("", 14), extendedSpacing);
            child.SetNamespace(PdfNamedAction.DecodeString("", 14));
            al.Add(child);
        }
        return (ChildElement[])al.ToArray(typeof(ChildElement));
    }

    /// <summary>
    /// Explicit interface member that forwards to the public GetChildren.
    /// </summary>
    ChildElement[] ElementBase.GetChildren()
    {
        return this.GetChildren();
    }
    #endregion

    #endregion
}
