/*
 * Turns a run's list of binary character properties into typed formatting values, then writes them
 * out as named action entries. ApplyRunProperties walks the readers in list order. It offers each
 * reader first to a RunProperties collector and then to a StyleSheet2 collector, and decodes into
 * this object's fields only the readers that neither one takes. For on/off properties,
 * ReadPropertyValue builds a style chain once with CollectStyleChain, caches it in m_styleChain,
 * and folds the matching style operands through ResolveToggle. WriteRunActions and
 * GetAllProperties only report what ApplyRunProperties (or the setters) stored, so decoding has to
 * happen first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.Actions;

class RunFormatter : PropertyBase2
{
  /// <summary>
  /// Set only by a sprmCIstd reader in ApplyRunProperties, from the style entry its operand
  /// indexes. It is exposed as Style but WriteRunActions does not write it.
  /// </summary>
  StyleReference m_oStyle;
  /// <summary>
  /// Created fresh at the start of each ApplyRunProperties call. It takes the readers it recognises
  /// before the switch sees them, and is set back to null if it ends up with no entries.
  /// </summary>
  RunProperties m_oStyleDynamic;
  /// <summary>
  /// The CellMargin fields hold resolved on/off values from ReadPropertyValue. Null means no
  /// matching reader was seen, and WriteRunActions then writes nothing for that property.
  /// </summary>
  CellMargin m_oFontBold;
  CellMargin m_oFontBoldBi;
  CellMargin m_oFontItalic;
  CellMargin m_oFontItalicBi;
  CellMargin m_oCaps;
  CellMargin m_oSmallCaps;
  CellMargin m_oFontStrikeThrough;
  CellMargin m_oFontDoubleStrikeThrough;
  CellMargin m_oOutlineBorder;
  CellMargin m_oShadow;
  CellMargin m_oEmboss;
  CellMargin m_oEngrave;
  CellMargin m_oNoProof;
  CellMargin m_oUsePgsuSettings;
  CellMargin m_oVanish;
  CellMargin m_oWebHidden;
  /// <summary>
  /// Filled either from a one-byte operand (sprmCIco or sprmCIcoBi) or from three operand bytes
  /// (sprmCCv). Whichever of these readers comes last in the list wins.
  /// </summary>
  BorderSpec m_oColorValues;
  SpacingValue2 m_oSpacing;
  CellSpanValue m_oCharScale;
  HalfPointSize m_oKerning;
  /// <summary>
  /// Assigned only through the FontSize setter; ApplyRunProperties fills m_oFontSizeHalfPoints
  /// instead.
  /// </summary>
  IntegerValueNode m_oFontSize;
  HalfPointSize m_oFontSizeHalfPoints;
  HalfPointSize m_oComplexFontSize;
  HighlightValue m_oWhighlightColor;
  UnderlineStyle m_oWunderline;
  BorderData m_oBorder;
  ShadingProperties m_oShading;
  RunFlag m_oRunFlag;
  VerticalAlignValue2 m_oVerticalAlignRun;
  CellMargin m_oRightToLeftText;
  CellMargin m_oComplexScript;
  CellMargin m_oExtraToggle;
  TwipLength m_oTwipLength;
  /// <summary>
  /// Like m_oStyleDynamic, it is rebuilt on each ApplyRunProperties call, offered readers before
  /// the switch, and nulled when it takes none.
  /// </summary>
  StyleSheet2 m_oStyleSheet;
  SymbolRunValue m_oWtextBorder;
  CellMargin m_oSpecVanish;
  StyleReference m_oTabs;
  CellSpanValue m_oFirstSpan;
  CellSpanValue m_oSecondSpan;
  /// <summary>
  /// Built by the first ReadPropertyValue call that needs style inheritance, then reused for every
  /// later toggle, even across ApplyRunProperties calls. Each element is a list of PropertyReader
  /// objects, searched in chain order by ResolveFromStyles.
  /// </summary>
  ArrayList m_styleChain;
  /// <summary>
  /// NullValue marks that no sprmCSfxText reader has been seen.
  /// </summary>
  private WtextEffectValues m_oWtextEffect = WtextEffectValues.NullValue;
  /// <summary>
  /// 65535 means no sprmCIstd reader has set a style index yet, so ReadPropertyValue falls back to
  /// its styleIndex argument.
  /// </summary>
  private ushort m_styleIndex = 65535;

  /// <summary>
  /// Setting a toggle property directly bypasses style resolution; whatever is stored is what
  /// WriteRunActions writes.
  /// </summary>
  public CellMargin Bold
  {
    get { return this.m_oFontBold; }
    set { this.m_oFontBold = value; }
  }

  public CellMargin Italic
  {
    get { return this.m_oFontItalic; }
    set { this.m_oFontItalic = value; }
  }

  public CellMargin AllCaps
  {
    get { return this.m_oCaps; }
    set { this.m_oCaps = value; }
  }

  public CellMargin SmallCaps
  {
    get { return this.m_oSmallCaps; }
    set { this.m_oSmallCaps = value; }
  }

  public CellMargin Strike
  {
    get { return this.m_oFontStrikeThrough; }
    set { this.m_oFontStrikeThrough = value; }
  }

  public CellMargin DoubleStrike
  {
    get { return this.m_oFontDoubleStrikeThrough; }
    set { this.m_oFontDoubleStrikeThrough = value; }
  }

  public BorderSpec Color
  {
    get { return this.m_oColorValues; }
    set { this.m_oColorValues = value; }
  }

  public SpacingValue2 Spacing
  {
    get { return this.m_oSpacing; }
    set { this.m_oSpacing = value; }
  }

  public IntegerValueNode FontSize
  {
    get { return this.m_oFontSize; }
    set { this.m_oFontSize = value; }
  }

  /// <summary>
  /// Holds the raw half-point count; WriteRunActions halves it, so 24 is written as 12.
  /// </summary>
  public HalfPointSize FontSizeHalfPoints
  {
    get { return this.m_oFontSizeHalfPoints; }
    set { this.m_oFontSizeHalfPoints = value; }
  }

  public HalfPointSize ComplexFontSize
  {
    get { return this.m_oComplexFontSize; }
    set { this.m_oComplexFontSize = value; }
  }

  public HighlightValue Highlight
  {
    get { return this.m_oWhighlightColor; }
    set { this.m_oWhighlightColor = value; }
  }

  public UnderlineStyle Underline
  {
    get { return this.m_oWunderline; }
    set { this.m_oWunderline = value; }
  }

  public ShadingProperties Shading
  {
    get { return this.m_oShading; }
    set { this.m_oShading = value; }
  }

  public VerticalAlignValue2 VerticalAlign
  {
    get { return this.m_oVerticalAlignRun; }
    set { this.m_oVerticalAlignRun = value; }
  }

  /// <summary>
  /// ApplyRunProperties never assigns this; when set, WriteRunActions writes it through a lookup on
  /// the DocumentContext2.
  /// </summary>
  public StyleReference Tabs
  {
    get { return this.m_oTabs; }
    set { this.m_oTabs = value; }
  }

  public StyleSheet2 StyleSheet
  {
    get { return this.m_oStyleSheet; }
    set { this.m_oStyleSheet = value; }
  }

  public StyleReference Style
  {
    get { return this.m_oStyle; }
    set { this.m_oStyle = value; }
  }

  public RunProperties RunProperties
  {
    get { return this.m_oStyleDynamic; }
    set { this.m_oStyleDynamic = value; }
  }

  /// <summary>
  /// Walks the document's style entries forward from styleIndex, one index at a time, and collects
  /// a property list from each entry whose descriptor kind is 1, 2 or 3. Kind 4 ends the walk,
  /// other kinds are skipped, and the walk also ends at the end of the entry list. A styleIndex of
  /// 4095 returns null, so callers get no chain at all. Any exception stops collection and returns
  /// what was gathered so far, so a bad index yields an empty or partial chain rather than an
  /// error.
  /// </summary>
  private static ArrayList CollectStyleChain(DocumentRoot root, int styleIndex)
  {
    ArrayList chain;
    int index;

    if(styleIndex == 4095)
    {
      return null;
    }

    chain = new ArrayList();
    index = styleIndex;

    try
    {
      do
      {
        ParagraphEntry entry;
        RunDescriptor descriptor;
        bool stop = false;
        ushort kind;

        // The index is advanced only in the loop condition, so styleIndex itself is the first
        // entry visited.
        entry = ((ParagraphPart)root.adyo()[index]).vok();
        descriptor = entry.tju();
        kind = descriptor.nka();

        // Each of the three kinds reaches its property list through a different cast and accessor,
        // but each adds exactly one element, so chain order matches entry order.
        switch(kind)
        {
          case 1:
            chain.Add(((TextFieldRun)descriptor.nkb()).qfb().kvi().ahsp());
            break;
          case 2:
            chain.Add(((RunText)descriptor.nkb()).afzr().kvi().ahsp());
            break;
          case 3:
            chain.Add(((RunPicture)descriptor.nkb()).afzm().kvi().ahsp());
            break;
          case 4:
            stop = true;
            break;
        }

        // Kind 4 must leave the do-while here, because the break inside the switch only leaves the
        // switch.
        if(stop)
        {
          break;
        }
      }
      while(root.adyo().Count > ++index);
    }
    catch(Exception)
    {
    }

    return chain;
  }

  /// <summary>
  /// Folds inherited toggle state across the cached chain, starting from false. Each style list
  /// that holds a reader with the same property code contributes that reader's first operand byte
  /// through ResolveToggle, and only the first match in a list counts. For example, lists with
  /// operands 1 then 129 give false, then true, then false. With no chain or no match the result
  /// stays false.
  /// </summary>
  private bool ResolveFromStyles(PropertyReader reader)
  {
    bool value = false;

    if(this.m_styleChain == null)
    {
      return value;
    }

    foreach(ArrayList styleProperties in this.m_styleChain)
    {
      foreach(PropertyReader styleReader in styleProperties)
      {
        if(styleReader.anpx().znh() == reader.anpx().znh())
        {
          value = ResolveToggle(value, styleReader.anqa()[0]);
          break;
        }
      }
    }

    return value;
  }

  /// <summary>
  /// 1 forces true, 128 keeps the inherited value, 129 flips it, and every other byte, 0 included,
  /// forces false.
  /// </summary>
  private static bool ResolveToggle(bool inherited, byte operand)
  {
    switch(operand)
    {
      case 1:
        return true;
      case 128:
        return inherited;
      case 129:
        return !inherited;
      default:
        return false;
    }
  }

  /// <summary>
  /// Operands 0 and 1 are explicit off and on and need no style lookup. Any other operand is
  /// resolved against styles: ResolveFromStyles supplies the inherited value, 128 returns it
  /// unchanged, and every remaining operand, 129 included, returns its negation. For example, an
  /// inherited true with operand 129 gives false.
  /// </summary>
  protected CellMargin ReadPropertyValue(CellContext context, PropertyReader reader, bool useBaseStyle, ushort styleIndex)
  {
    byte operand;
    ushort index;
    bool value;

    operand = reader.anqa()[0];

    if(operand == 0)
    {
      return new CellMargin(false);
    }

    if(operand == 1)
    {
      return new CellMargin(true);
    }

    // Style index priority is: one set earlier by sprmCIstd on this object, then the caller's
    // styleIndex, then 0. 65535 marks "not given" for both.
    index = 0;
    if(this.m_styleIndex != 65535)
    {
      index = this.m_styleIndex;
    }
    else if(styleIndex != 65535)
    {
      index = styleIndex;
    }

    // With useBaseStyle, the chosen index is replaced by the index read from that style entry, so
    // the chain starts from that entry instead.
    if(useBaseStyle)
    {
      index = ((ParagraphPart)context.agdo().adyo()[index]).vok().tjs().alxc().abts();
    }

    // The chain is built only once, so later toggles reuse it even if m_styleIndex has changed
    // since. If CollectStyleChain returned null, this check runs again on the next call.
    if(this.m_styleChain == null)
    {
      this.m_styleChain = CollectStyleChain(context.agdo(), index);
    }

    value = this.ResolveFromStyles(reader);

    if(operand == 128)
    {
      return new CellMargin(value);
    }

    // Reached for every operand other than 0, 1 and 128; for example, 129 over an inherited false
    // yields true.
    return new CellMargin(!value);
  }

  /// <summary>
  /// Decodes one list of property readers into this object's fields. A later reader for the same
  /// field overwrites an earlier one. Fields no reader touches keep whatever they held before,
  /// since only m_oStyleDynamic and m_oStyleSheet are recreated here.
  /// </summary>
  internal void ApplyRunProperties(CellContext context, ArrayList properties, bool useBaseStyle, ushort styleIndex)
  {
    SprmEnum sprm;
    byte highlight;

    this.m_oStyleDynamic = new RunProperties();
    this.m_oStyleSheet = new StyleSheet2();

    // A reader accepted by either collector never reaches the switch, so a new case below has no
    // effect for codes those collectors take.
    foreach(PropertyReader reader in properties)
    {
      if(this.m_oStyleDynamic.alvi(context, reader))
      {
        continue;
      }

      if(this.m_oStyleSheet.anpg(reader))
      {
        continue;
      }

      // Codes with no case fall to default and are ignored.
      sprm = (SprmEnum)reader.anpx().znh();

      switch(sprm)
      {
        case SprmEnum.sprmCHpsKern:
          // Reads the first two operand bytes as a signed 16-bit value in the platform's byte
          // order.
          m_oKerning = new HalfPointSize((uint)BitConverter.ToInt16(reader.anqa(), 0));
          break;
        case SprmEnum.sprmCIco:
        case SprmEnum.sprmCIcoBi:
          m_oColorValues = new BorderSpec(reader.anqa()[0]);
          break;
        case SprmEnum.sprmCCv:
          m_oColorValues = new BorderSpec(reader.anqa()[0], reader.anqa()[1], reader.anqa()[2]);
          break;
        case SprmEnum.sprmCFBold:
          m_oFontBold = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFBoldBi:
          m_oFontBoldBi = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFItalic:
          m_oFontItalic = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFItalicBi:
          m_oFontItalicBi = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCDxaSpace:
          m_oSpacing = new SpacingValue2(BitConverter.ToInt16(reader.anqa(), 0));
          break;
        case SprmEnum.sprmCCharScale:
          m_oCharScale = new CellSpanValue(BitConverter.ToUInt16(reader.anqa(), 0));
          break;
        case SprmEnum.sprmCHighlight:
          // Bytes 1 to 16 each select a named color; 0 and anything above 16 leave the highlight
          // as it was.
          highlight = reader.anqa()[0];

          if(highlight == 1)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Black);
          }
          else if(highlight == 2)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Blue);
          }
          else if(highlight == 3)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Cyan);
          }
          else if(highlight == 4)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Green);
          }
          else if(highlight == 5)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Magenta);
          }
          else if(highlight == 6)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Red);
          }
          else if(highlight == 7)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Yellow);
          }
          else if(highlight == 8)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.White);
          }
          else if(highlight == 9)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Dark_blue);
          }
          else if(highlight == 10)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Dark_cyan);
          }
          else if(highlight == 11)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Dark_green);
          }
          else if(highlight == 12)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Dark_magenta);
          }
          else if(highlight == 13)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Dark_red);
          }
          else if(highlight == 14)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Dark_yellow);
          }
          else if(highlight == 15)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Dark_gray);
          }
          else if(highlight == 16)
          {
            m_oWhighlightColor = new HighlightValue(HighlightValue.WhighlightColorValues.Light_gray);
          }
          break;
        case SprmEnum.sprmCKul:
          m_oWunderline = new UnderlineStyle(reader.anqa()[0]);
          break;
        case SprmEnum.sprmCFStrike:
          m_oFontStrikeThrough = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFDStrike:
          m_oFontDoubleStrikeThrough = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCIss:
          // 0, 1 and 2 select baseline, superscript and subscript; any other byte leaves the
          // current value unchanged.
          switch(reader.anqa()[0])
          {
            case 0:
              m_oVerticalAlignRun = new VerticalAlignValue2(VerticalAlignValue2.OmlverticalAlignRunType.Baseline);
              break;
            case 1:
              m_oVerticalAlignRun = new VerticalAlignValue2(VerticalAlignValue2.OmlverticalAlignRunType.Superscript);
              break;
            case 2:
              m_oVerticalAlignRun = new VerticalAlignValue2(VerticalAlignValue2.OmlverticalAlignRunType.Subscript);
              break;
            default:
              break;
          }
          break;
        case SprmEnum.sprmCSfxText:
          // The byte is mapped by name, not by number, because the enum's ordinals differ from the
          // byte values. For example, byte 0 maps to None, whose ordinal is 6. Bytes above 6 leave
          // the effect unchanged.
          switch(reader.anqa()[0])
          {
            case 0:
              m_oWtextEffect = WtextEffectValues.None;
              break;
            case 1:
              m_oWtextEffect = WtextEffectValues.Lights;
              break;
            case 2:
              m_oWtextEffect = WtextEffectValues.Blink_background;
              break;
            case 3:
              m_oWtextEffect = WtextEffectValues.Sparkle;
              break;
            case 4:
              m_oWtextEffect = WtextEffectValues.Ants_black;
              break;
            case 5:
              m_oWtextEffect = WtextEffectValues.Ants_red;
              break;
            case 6:
              m_oWtextEffect = WtextEffectValues.Shimmer;
              break;
          }
          break;
        case SprmEnum.sprmCBrc:
        case SprmEnum.sprmCBrc80:
          // Both border codes share one field and pass the whole reader on, so the last of them in
          // the list wins; the two shading codes below behave the same way.
          m_oBorder = new BorderData(reader);
          break;
        case SprmEnum.sprmCShd:
        case SprmEnum.sprmCShd80:
          m_oShading = new ShadingProperties(reader);
          break;
        case SprmEnum.sprmCFComplexScripts:
          m_oComplexScript = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFWebHidden:
          this.m_oWebHidden = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFBiDi:
          m_oRightToLeftText = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFOutline:
          m_oOutlineBorder = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFShadow:
          m_oShadow = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFEmboss:
          m_oEmboss = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFImprint:
          m_oEngrave = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFSmallCaps:
          m_oSmallCaps = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFCaps:
          m_oCaps = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFVanish:
          m_oVanish = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFSpecVanish:
          m_oSpecVanish = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFNoProof:
          m_oNoProof = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCFUsePgsuSettings:
          m_oUsePgsuSettings = this.ReadPropertyValue(context, reader, useBaseStyle, styleIndex);
          break;
        case SprmEnum.sprmCHps:
          // Stored as a raw half-point count; WriteRunActions divides it by two.
          m_oFontSizeHalfPoints = new HalfPointSize((uint)BitConverter.ToUInt16(reader.anqa(), 0));
          break;
        case SprmEnum.sprmCHpsBi:
          m_oComplexFontSize = new HalfPointSize((uint)BitConverter.ToUInt16(reader.anqa(), 0));
          break;
        case SprmEnum.sprmCIstd:
          // Any toggle decoded after this reader then uses this style index, unless the style
          // chain has already been built. The same two operand bytes, read as signed, select the
          // style entry for m_oStyle.
          this.m_styleIndex = BitConverter.ToUInt16(reader.anqa(), 0);
          this.m_oStyle = new StyleReference(FormatInfo.annx(
            (ParagraphPart)context.agdo().adyo()[BitConverter.ToInt16(reader.anqa(), 0)]));
          break;
        default :
          break;
      }
    }

    // Collectors that took no readers are dropped so that WriteRunActions skips them.
    if(ActionEntry.CountEntries(this.m_oStyleDynamic) == 0)
    {
      this.m_oStyleDynamic = null;
    }

    if(ActionEntry.CountEntries(this.m_oStyleSheet) == 0)
    {
      this.m_oStyleSheet = null;
    }
  }

  /// <summary>
  /// Writes each non-null exposed property as an entry, in a fixed order, and each toggle writes
  /// one of two values depending on anov(). Fields without a public property, such as kerning, the
  /// complex-script toggles or the text effect, are not written here and appear only in
  /// GetAllProperties. Style is not written either.
  /// </summary>
  internal void WriteRunActions(PropertyWriter writer, DocumentContext2 context)
  {
    if(this.Bold != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",954),
        this.Bold.anov()? PdfNamedAction.b("",958):PdfNamedAction.b("",959)));
    }

    if(this.Italic != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",952),
        this.Italic.anov()? PdfNamedAction.b("",958):PdfNamedAction.b("",959)));
    }

    if(this.AllCaps != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",936),
        this.AllCaps.anov()? PdfNamedAction.b("",958):PdfNamedAction.b("",959)));
    }

    if(this.SmallCaps != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",938),
        this.SmallCaps.anov()? PdfNamedAction.b("",958):PdfNamedAction.b("",959)));
    }

    if(this.Strike != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",950),
        this.Strike.anov()? PdfNamedAction.b("",958):PdfNamedAction.b("",959)));
    }

    if(this.DoubleStrike != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",948),
        this.DoubleStrike.anov()? PdfNamedAction.b("",958):PdfNamedAction.b("",959)));
    }

    // RunProperties writes its own entries to the writer instead of one entry built here.
    if(this.RunProperties != null)
    {
      this.RunProperties.alvi(writer, context);
    }

    if(this.Color != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",904),
        string.Concat(PdfNamedAction.b("",910), this.Color.__n5feceb66ffc86f38d952786c())));
    }

    if(this.Spacing != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",916),
        NumberFormatter.aluz(this.Spacing.anoh())));
    }

    // Both font sizes are halved before formatting, so 24 becomes 12; the two use different
    // NumberFormatter methods.
    if(this.FontSize != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",920),
        NumberFormatter.aluy(this.FontSize.Value / 2f)));
    }

    if(this.FontSizeHalfPoints != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",918),
        NumberFormatter.aluz(this.FontSizeHalfPoints.zjb() / 2f)));
    }

    if(this.Highlight != null)
    {
      this.Highlight.apfl(writer);
    }

    // An underline of NullValue writes nothing, None writes the value the toggles use for off, and
    // every other style writes the value for on.
    if(this.Underline != null && this.Underline.ajmg() != UnderlineStyle.WunderlineValues.NullValue)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",906),
        this.Underline.ajmg() == UnderlineStyle.WunderlineValues.None?
          PdfNamedAction.b("",959):PdfNamedAction.b("",958)));
    }

    if(this.Shading != null)
    {
      this.Shading.WriteBorders(writer);
    }

    if(this.VerticalAlign != null)
    {
      this.VerticalAlign.__n5feceb66ffc86f38d952786c(writer);
    }

    if(this.StyleSheet != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",956), this.StyleSheet.anpf()));
    }

    if(this.Tabs != null)
    {
      writer.ajmd(new ActionEntry2(PdfNamedAction.b("",960),
        context.tji().vln(this.Tabs.xon())));
    }
  }

  /// <summary>
  /// Always returns an empty array.
  /// </summary>
  public ActionInfo[] GetActions()
  {
    return new ActionInfo[0];
  }

  /// <summary>
  /// Lists one entry per field in a fixed order, including fields that are still null or default,
  /// so callers see every slot whether or not ApplyRunProperties set it. Every entry is created
  /// with the same name argument.
  /// </summary>
  public ActionEntry[] GetAllProperties()
  {
    ArrayList properties;
    ActionEntry entry;

    properties = new ArrayList();
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oStyle));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oStyleDynamic));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontBold));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontBoldBi));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontItalic));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontItalicBi));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oCaps));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oSmallCaps));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontStrikeThrough));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontDoubleStrikeThrough));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oOutlineBorder));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oShadow));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oEmboss));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oEngrave));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oNoProof));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oUsePgsuSettings));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oVanish));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oWebHidden));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oColorValues));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oSpacing));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oCharScale));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oKerning));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontSize));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oFontSizeHalfPoints));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oComplexFontSize));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oWhighlightColor));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oWunderline));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oWtextEffect));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oBorder));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oShading));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oRunFlag));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oVerticalAlignRun));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oRightToLeftText));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oComplexScript));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oExtraToggle));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oTwipLength));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oStyleSheet));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oWtextBorder));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oSpecVanish));
    properties.Add(new ActionEntry(PdfNamedAction.b("",3774), m_oTabs));

    // The two span fields are the only entries that also get a Prefix.
    entry = new ActionEntry(PdfNamedAction.b("",3774), m_oFirstSpan);
    entry.Prefix = PdfNamedAction.b("",3774);
    properties.Add(entry);

    entry = new ActionEntry(PdfNamedAction.b("",3774), m_oSecondSpan);
    entry.Prefix = PdfNamedAction.b("",3774);
    properties.Add(entry);

    return (ActionEntry[])properties.ToArray(typeof(ActionEntry));
  }

  /// <summary>
  /// Ordinals here do not follow the sprmCSfxText byte values; ApplyRunProperties relies on member
  /// names, so any new byte value needs its own case there.
  /// </summary>
  internal enum WtextEffectValues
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
    /// <summary>
    /// Default for m_oWtextEffect; no decoded byte maps to it.
    /// </summary>
    [Description("null value")]
    NullValue = 7,
  }
}
