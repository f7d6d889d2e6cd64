/*
 * Provides a font program that is either built from scratch, with an empty font file, its tables
 * and one default glyph, or wrapped around an existing font file and its owner. Glyph requests
 * arrive as an ElementIdentity (a numeric code) or a CharWrapper (a name), and each accessor,
 * drawer and width method dispatches on that type. When a parent font can be resolved, glyph
 * lookups go to it as a TrueTypeFont and drawing throws; otherwise everything is served from the
 * font file's tables. The parent font, name records and metrics are created lazily and cached, and
 * the name setters also write into the font file's name table when one is present.
 */
#nullable disable
using System;
using LanvoDex.General.Paper.Font.Common;

internal class EmbeddedFont : ResourceContainerBase, FontProgram3
{
  /// <summary>
  /// Assigned only by the owner-and-file constructor; GetGlyphElements uses its Result() as the
  /// glyph count.
  /// </summary>
  private CharMapTable charMap;
  private GlyphLookup glyphLookup;
  private FontMetrics fontMetrics;
  private FontFile3 fontFile;
  private FieldDescriptor owner;
  /// <summary>
  /// Cached together with parentResolved, so a null result is also remembered and the lookup runs
  /// at most once.
  /// </summary>
  private FontProgram3 parentFont;
  private bool parentResolved;
  private string fullName;
  private string familyName;
  private string subfamily;
  private FontStyle fontStyle;
  private LocaleNames nameRecords;
  private LocaleNames secondaryNameRecords;
  private bool ready;
  /// <summary>
  /// Each lazily created field has its own lock, so building one never waits on another.
  /// </summary>
  private object parentLock = new object();
  private object nameRecordsLock = new object();
  private object secondaryNameRecordsLock = new object();

  public EmbeddedFont(EmbeddedFont other)
  {
  }

  /// <summary>
  /// AddGlyph reads and updates the maximum-profile, offsets, hhea and metrics tables, so every
  /// table is attached before the first glyph is added. The code range is applied only after that
  /// glyph exists.
  /// </summary>
  public EmbeddedFont()
  {
    this.glyphLookup = new GlyphLookup(this);
    this.fontFile = FontFile3.asxe();
    this.fontFile.asxe(new HeadTable(this.fontFile));
    this.fontFile.asxg().amvg((short) 1);
    this.fontFile.asxe(new HheaTable(this.fontFile));
    this.fontFile.asxe(new HMetricsTable(this.fontFile));
    this.fontFile.asxe(new MaximumProfileTable(this.fontFile));
    this.fontFile.asxe(new Os2Table3(this.fontFile));
    this.fontFile.asxe(new FontNameTable(this.fontFile));
    this.fontFile.asxe(new CmapTable(this.fontFile));
    this.fontFile.asxe(new CMapTable(this.fontFile));
    this.fontFile.asxe(new LocaTable(this.fontFile));
    this.fontFile.asxe(new GlyfTable(this.fontFile));
    DocumentModel glyph = new DocumentModel();
    glyph.ujq(600.0);
    this.AddGlyph(glyph);
    this.fontFile.asxl().ApplyCodeRange((ushort) 65535 /*0xFFFF*/, (ushort) 0);
  }

  /// <summary>
  /// Uses the given file as it is and adds no tables. The style stays at its default value, not
  /// Regular, until SetSubfamily runs.
  /// </summary>
  internal EmbeddedFont(FieldDescriptor owner, FontFile3 fontFile)
  {
    this.glyphLookup = new GlyphLookup(this);
    this.fontFile = fontFile;
    this.charMap = new CharMapTable(this);
    this.owner = owner;
    this.fontStyle = default(FontStyle);
  }

  internal bool GetReady()
  {
    return this.ready;
  }

  internal void SetReady(bool value)
  {
    this.ready = value;
  }

  /// <summary>
  /// Reads the value through the same chain of the font file that SetPageSettings writes.
  /// </summary>
  internal FontFile GetPageSettings()
  {
    return this.GetFontFile().asxk().iwe().ugm();
  }

  internal void SetPageSettings(FontFile value)
  {
    this.GetFontFile().asxk().iwe().ugm(value);
  }

  public virtual FontFile3 GetFontFile()
  {
    return this.fontFile;
  }

  public virtual void SetFontFile(FontFile3 value)
  {
    this.fontFile = value;
  }

  /// <summary>
  /// The first call triggers the one-time parent resolution, and later calls return the cached
  /// result.
  /// </summary>
  public virtual FontProgram3 GetParentFont()
  {
    this.ResolveParentFont();
    return this.parentFont;
  }

  public KeyedItem GetFontKind()
  {
    return FontFactory4.ogw();
  }

  public virtual string GetFamilyName()
  {
    return this.familyName;
  }

  /// <summary>
  /// The field is always updated; the name table entry is written only when the file has a name
  /// table.
  /// </summary>
  public virtual void SetFamilyName(string value)
  {
    this.familyName = value;
    if (this.GetFontFile().asxh() == null)
      return;
    this.GetFontFile().asxh().SetName(FontNameTable.NameID.FamilyName, this.familyName);
  }

  public virtual string GetSubfamily()
  {
    return this.subfamily;
  }

  /// <summary>
  /// Also recomputes the cached style from the new name, so GetFontStyle follows the latest
  /// subfamily.
  /// </summary>
  public virtual void SetSubfamily(string value)
  {
    this.subfamily = value;
    this.fontStyle = this.ParseFontStyle(this.subfamily);
    if (this.GetFontFile().asxh() == null)
      return;
    this.GetFontFile().asxh().SetName(FontNameTable.NameID.SubfamilyName, this.subfamily);
  }

  public virtual FontStyle GetFontStyle()
  {
    return this.fontStyle;
  }

  public virtual string GetFullName()
  {
    return this.fullName;
  }

  /// <summary>
  /// A null name only clears the field. Otherwise the name table gets both the full name and a
  /// PostScript name, which is the full name with every occurrence of a fixed substring removed.
  /// </summary>
  public virtual void SetFullName(string value)
  {
    this.fullName = value;
    if (this.GetFontFile().asxh() == null || this.fullName == null)
      return;
    this.GetFontFile().asxh().SetName(FontNameTable.NameID.FullName, this.fullName);
    this.GetFontFile().asxh().SetName(FontNameTable.NameID.PostScriptName, this.fullName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 9), ""));
  }

  /// <summary>
  /// Double-checked lazy creation from the full name at first use. Later SetFullName calls do not
  /// refresh records that were already built.
  /// </summary>
  public virtual LocaleNames GetNameRecords()
  {
    if (this.nameRecords == (string) null)
    {
      lock (this.nameRecordsLock)
      {
        if (this.nameRecords == (string) null)
          this.nameRecords = new LocaleNames(this.GetFullName());
      }
    }
    return this.nameRecords;
  }

  public virtual void SetNameRecords(LocaleNames value)
  {
    this.nameRecords = value;
  }

  /// <summary>
  /// Built the same way as the primary records but under its own lock, and it also starts from the
  /// full name.
  /// </summary>
  public virtual LocaleNames GetSecondaryNameRecords()
  {
    if (this.secondaryNameRecords == (string) null)
    {
      lock (this.secondaryNameRecordsLock)
      {
        if (this.secondaryNameRecords == (string) null)
          this.secondaryNameRecords = new LocaleNames(this.GetFullName());
      }
    }
    return this.secondaryNameRecords;
  }

  public virtual void SetSecondaryNameRecords(LocaleNames value)
  {
    this.secondaryNameRecords = value;
  }

  public virtual DataSourceBase GetCharMap()
  {
    return this.charMap;
  }

  /// <summary>
  /// Built without a lock from whichever font file is set at the first call. A later SetFontFile
  /// does not rebuild it.
  /// </summary>
  public virtual IFontMetrics2 GetFontMetrics()
  {
    if (this.fontMetrics == null)
      this.fontMetrics = new FontMetrics(this.GetFontFile());
    return this.fontMetrics;
  }

  public virtual ICharGlyphMap GetGlyphLookup()
  {
    return this.glyphLookup;
  }

  /// <summary>
  /// An identity yields its stored value directly, and a name is resolved through the file's name
  /// lookup. Any other element, or a file without that lookup, gives 0.
  /// </summary>
  internal int GetGlyphIndex(ComparableElement element)
  {
    ElementIdentity identity = (object) element as ElementIdentity;
    if (ElementIdentity.IsNotEqualTo(identity, (object) null))
      return identity.Value;
    if (this.GetFontFile().asxo() == null)
      return 0;
    CharWrapper wrapper = (object) element as CharWrapper;
    if (wrapper != (object) null)
      return this.GetFontFile().asxo().aomq(wrapper.uis());
    return 0;
  }

  /// <summary>
  /// For a PageCollection, each page's primary is added recursively first and then the collection
  /// itself is added. An already cached glyph returns its existing index without changing any
  /// table.
  /// </summary>
  public ushort AddGlyph(DocumentModel glyph)
  {
    if ((object) glyph is PageCollection)
    {
      PageCollection collection = (PageCollection) (object) glyph;
      foreach (ResourcePair pair in collection.Pages())
        this.AddGlyph(pair.Primary());
    }
    if (this.GetFontFile().asxk().IsCached(glyph))
      return this.GetFontFile().asxk().GetGlyphIndex(glyph);
    if (this.GetFontFile().asxk() == null)
      return 0;
    // The new index is the glyph count before this call increments it. For example, with 3 glyphs
    // this returns 3 and leaves the count at 4.
    ushort index = this.GetFontFile().asxi().NumGlyphs();
    byte[] data;
    this.GetFontFile().asxk().SerializeGlyph(glyph, out data);
    // Seeding a zero when the offsets report none gives the lookup one below the count a starting
    // entry. The new end offset is that last entry plus the serialized length, so 120 plus 40
    // bytes gives 160.
    if (this.GetFontFile().asxj().GetOffsets().adex() == 0)
      this.GetFontFile().asxj().GetOffsets().adex(0);
    uint lastOffset = this.GetFontFile().asxj().GetOffsets().adey(this.GetFontFile().asxj().GetOffsets().adex() - 1);
    this.GetFontFile().asxj().GetOffsets().adex((uint) (lastOffset + data.Length));
    HheaTable hhea = this.GetFontFile().asxm();
    // The hhea count, the metrics list and the maximum-profile count are each advanced by one so
    // they stay in step with the new glyph.
    hhea.ahbw((ushort) (hhea.ahbv() + 1));
    this.GetFontFile().asxn().Metrics().aksa(new HMetricsTable.jf((ushort) glyph.ujp(), (short) glyph.ujn()));
    MaximumProfileTable maxp = this.GetFontFile().asxi();
    maxp.NumGlyphs((ushort) (maxp.NumGlyphs() + 1));
    return index;
  }

  /// <summary>
  /// Returns null for any element that is neither an identity nor a name wrapper.
  /// </summary>
  public virtual DocumentModel GetGlyph(ComparableElement element)
  {
    DocumentModel glyph = null;
    ElementIdentity identity = (object) element as ElementIdentity;
    if (ElementIdentity.IsNotEqualTo(identity, (object) null))
    {
      glyph = this.GetRunForCode(identity.Value);
    }
    else
    {
      CharWrapper wrapper = (object) element as CharWrapper;
      if (wrapper != (object) null)
        glyph = this.GetRunForText(wrapper.uis());
    }
    return glyph;
  }

  /// <summary>
  /// With a parent, the name goes to the parent cast to TrueTypeFont. Otherwise it is mapped to a
  /// code and handled by GetRunForCode, and the result is null when neither path applies.
  /// </summary>
  public DocumentModel GetRunForText(string name)
  {
    DocumentModel glyph = null;
    if (this.GetParentFont() != null)
      glyph = ((TrueTypeFont) (object) this.GetParentFont()).GetGlyphByName(name);
    else if (this.GetFontFile().asxo() != null)
    {
      int code = this.GetFontFile().asxo().aomq(name);
      glyph = this.GetRunForCode(code);
    }
    return glyph;
  }

  public DocumentModel GetRunForCode(int code)
  {
    DocumentModel glyph;
    if (this.GetParentFont() == null)
      glyph = this.GetFontFile().asxk().GetGlyph(code);
    else
      glyph = ((TrueTypeFont) (object) this.GetParentFont()).CreateGlyph(code);
    return glyph;
  }

  /// <summary>
  /// Produces one identity for each index from 0 up to the char map's count.
  /// </summary>
  public ComparableElement[] GetGlyphElements()
  {
    ComparableElement[] elements = new ComparableElement[this.GetCharMap().Result()];
    for (int i = 0; i < this.GetCharMap().Result(); i++)
      elements[i] = new ElementIdentity(i);
    return elements;
  }

  public GlyphIDTypeEnum GetGlyphIdType()
  {
    return GlyphIDTypeEnum.Int32Index;
  }

  public FieldDescriptor GetOwner()
  {
    return this.owner;
  }

  /// <summary>
  /// Each character's advance is normalised to 1000 units and the total is scaled by fontSize /
  /// 1000. For example, 600/1000 × 1000 = 600 per glyph, so three glyphs at size 12 give 1800 × 12
  /// / 1000 = 21.6. Characters without an element or glyph add nothing, and the result is 0 when
  /// asxl() is null.
  /// </summary>
  public double GetTextWidth(string text, double fontSize)
  {
    double width = 0.0;
    if (this.GetFontFile().asxl() != null)
    {
      for (int i = 0; i < text.Length; i++)
      {
        ComparableElement element = this.GetGlyphLookup().ToGlyph(text[i]);
        if (element != (object) null)
        {
          DocumentModel glyph = this.GetGlyph(element);
          if (glyph != null)
            width += glyph.ujp() / glyph.ujs() * 1000.0;
        }
      }
    }
    return width * fontSize / 1000.0;
  }

  public virtual void DrawElement(ComparableElement element, IDocumentOwner target)
  {
    ElementIdentity identity = (object) element as ElementIdentity;
    if (ElementIdentity.IsNotEqualTo(identity, (object) null))
    {
      this.DrawCode(identity.Value, target);
      return;
    }
    CharWrapper wrapper = (object) element as CharWrapper;
    if (wrapper != (object) null)
      this.DrawText(wrapper.uis(), target);
  }

  /// <summary>
  /// Drawing is supported only without a parent font. An unknown name lookup table makes this do
  /// nothing.
  /// </summary>
  public void DrawText(string name, IDocumentOwner target)
  {
    if (this.GetParentFont() != null)
      throw new NotImplementedException(LanvoDex.Actions.PdfNamedAction.b("", 2));
    if (this.GetFontFile().asxo() == null)
      return;
    int code = this.GetFontFile().asxo().aomq(name);
    this.DrawCode(code, target);
  }

  public void DrawCode(int code, IDocumentOwner target)
  {
    if (this.GetParentFont() != null)
      throw new NotImplementedException(LanvoDex.Actions.PdfNamedAction.b("", 17));
    // The glyph table writes the components of the glyph for the code into the target.
    this.GetFontFile().asxk().ReadComponentsInto(code, target);
  }

  /// <summary>
  /// Double-checked under parentLock. The flag is set even when no parent is found, so a missing
  /// parent is not looked up again.
  /// </summary>
  private void ResolveParentFont()
  {
    if (this.parentResolved)
      return;
    lock (this.parentLock)
    {
      if (this.parentResolved)
        return;
      if (this.GetFontFile().asxq() != null && this.GetFontFile().asxq().iwn() != null)
        this.parentFont = FontServiceLocator.amxq().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c((KeyedItem) FontFactory4.ogx(), this.GetFontFile().asxq().iwn());
      this.parentResolved = true;
    }
  }

  /// <summary>
  /// Lowercases the name and searches it for fixed substrings, adding a flag for each match. A null
  /// name or a name with no match yields Regular.
  /// </summary>
  private FontStyle ParseFontStyle(string styleName)
  {
    FontStyle style = default(FontStyle);
    if (styleName != null)
    {
      string lowered = styleName.ToLower();
      if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 1)) != -1)
        style |= FontStyle.Italic;
      if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 1)) != -1)
        style |= FontStyle.Bold;
    }
    if (style == default(FontStyle))
      style = FontStyle.Regular;
    return style;
  }
}
