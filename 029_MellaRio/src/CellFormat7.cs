/*
 * Models one cell-format record and the rules for inheriting, comparing and decoding it. Most
 * state is kept in bit fields: options (bits read by IsLocked, IsItalic, IsShrunk, IsUnderlined,
 * IsMerged, IsStrikethrough, IsVisible, plus a date-format bit), alignment, fillFlags, flags
 * (which property groups this record defines itself) and changeFlags (which properties were set
 * explicitly, read by IsChanged and set by MarkChanged). The font and the border set are created
 * lazily by Rules() and Annotation2(). Records live in the collection returned by workbook.rhv().
 * parentIndex links a record to an entry there, and Apply and Combine copy each group a parent
 * defines into children that do not define it.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

#nullable disable

[Serializable]
internal partial class CellFormat7
{
  /// <summary>
  /// Fore color used by FontColor and as the second color of patterned and two-color fills. It
  /// starts as a system color, and FontColor() then derives the color from the pattern.
  /// </summary>
  internal ColorValue2 ForeProps;
  /// <summary>
  /// Background color read by BackColor. A system value means there is no explicit color, and
  /// BackColor reports it as Color.Empty.
  /// </summary>
  internal ColorValue2 FillProps;
  /// <summary>
  /// Name under which Apply and the Text setter register the record in the workbook collections.
  /// Null or empty means the record is not registered by name.
  /// </summary>
  private string text;
  private FillPattern3 pattern;
  private CellBorders borders;
  /// <summary>
  /// Index of the parent entry in workbook.rhv(). 0 means no parent, and SetMerged(true) resets it
  /// to 0. ParseRecord stores 4095 when the merged bit is clear.
  /// </summary>
  private int parentIndex;
  /// <summary>
  /// One bit per explicitly set property, for example 0x1 number format, 0x1000 fore color, 0x2000
  /// back color, 0x80000 pattern, and 0x01000000 to 0x80000000 for single border edges. IsChanged
  /// holds the full map.
  /// </summary>
  private uint changeFlags;
  /// <summary>
  /// Indent level. Indent(int) accepts 0 to 250, while ParseRecord stores only the low 4 bits of
  /// its byte.
  /// </summary>
  private byte indent;
  private FontInfo2 font;
  private WorkbookContext workbook;
  /// <summary>
  /// Text rotation in degrees, either -90 to 90 or 255. The Rotation setter ignores any other
  /// value.
  /// </summary>
  private int rotation;
  /// <summary>
  /// Bits 0-2 hold the horizontal code read by VerticalAlignment(), bits 3-5 the vertical code read
  /// by Alignment(), and bits 6-7 the reading order.
  /// </summary>
  private byte alignment;
  /// <summary>
  /// The low nibble is the FillStyle code, bits 4-6 hold FillIndex, and bit 7 is the two-color flag
  /// read by IsSuperscript.
  /// </summary>
  private byte fillFlags;
  /// <summary>
  /// Group bits that Merge and Combine use as follows: 0x04 number format, 0x08 font, 0x10
  /// alignment, 0x20 borders, 0x40 fill, and 0x80 the IsLocked/IsItalic option bits. All bits start
  /// set.
  /// </summary>
  private byte flags = byte.MaxValue;
  /// <summary>
  /// Built-in number format index. Name2 sets it to -1 when it stores a custom formatString.
  /// </summary>
  private int formatIndex = -1;
  private string formatString = "";
  /// <summary>
  /// Starts as 18, which is 0x10 (IsMerged) plus 0x02 (IsItalic). The other bits are 0x01 IsLocked,
  /// 0x04 IsShrunk, 0x08 IsUnderlined, 0x40 IsStrikethrough, 0x80 date-style format and 0x100
  /// IsVisible.
  /// </summary>
  private ushort options = 18;

  /// <summary>
  /// Creates a record with no workbook. Members that resolve colors, register text or read format
  /// tables dereference workbook, so they need it set first through Workbook(context).
  /// </summary>
  public CellFormat7()
  {
    this.workbook = null;
    this.pattern = FillPattern3.None;
    this.FillProps = new ColorValue2(false);
    this.ForeProps = new ColorValue2(false);
    this.ForeProps.IsSystem(true);
    this.FillProps.IsSystem(true);
    // Code 8 sets the vertical bits (3-5) to 1, which Alignment() reports as Center. The
    // horizontal code stays 0 (General).
    this.alignment = 8;
  }

  internal CellFormat7(WorkbookContext context)
  {
    this.workbook = context;
    this.pattern = FillPattern3.None;
    this.FillProps = new ColorValue2(false);
    this.ForeProps = new ColorValue2(false);
    this.ForeProps.IsSystem(true);
    this.FillProps.IsSystem(true);
    this.alignment = 8;
  }

  // The table-style builders pass the Workbook2 itself; its format tables are those of its WorkbookContext.
  internal CellFormat7(Workbook2 workbook)
    : this(workbook.adbc())
  {
  }

  /// <summary>
  /// Returns the theme reference and tint of ForeProps. Returns null when ForeProps holds an RGB,
  /// indexed or system color instead.
  /// </summary>
  public WeightedBinding FontColorInfo()
  {
    if (this.ForeProps.Kind() != FormulaErrorKind.Theme)
      return null;
    ResultKind binding = CodeConverter.IntToHandle(this.ForeProps.Rgb());
    return new WeightedBinding(binding, this.ForeProps.Tint());
  }

  /// <summary>
  /// Stores a theme reference: the binding becomes its integer code, the weight becomes the tint,
  /// and the ForeColor change bit 0x1000 is set.
  /// </summary>
  public void FontColorInfo(WeightedBinding value)
  {
    this.ForeProps.SetColor(FormulaErrorKind.Theme, CodeConverter.HandleToInt(value.Binding));
    this.ForeProps.Tint(value.Weight);
    this.MarkChanged(RecordKind4.ForeColor);
  }

  /// <summary>
  /// Fore color code. It is fixed at 65 with no pattern and at 64 with a solid pattern. For any
  /// other pattern, ForeProps is resolved against the workbook with 65 as the fallback.
  /// </summary>
  internal int FontColorCode()
  {
    switch (this.pattern)
    {
      case FillPattern3.None:
        return 65;
      case FillPattern3.Solid:
        return 64;
      default:
        return this.ResolveColor(this.ForeProps, 65);
    }
  }

  /// <summary>
  /// Background counterpart of FontColorInfo(). It yields a value only for theme colors.
  /// </summary>
  public WeightedBinding BackColorInfo()
  {
    if (this.FillProps.Kind() != FormulaErrorKind.Theme)
      return null;
    ResultKind binding = CodeConverter.IntToHandle(this.FillProps.Rgb());
    return new WeightedBinding(binding, this.FillProps.Tint());
  }

  public void BackColorInfo(WeightedBinding value)
  {
    this.FillProps.SetColor(FormulaErrorKind.Theme, CodeConverter.HandleToInt(value.Binding));
    this.FillProps.Tint(value.Weight);
    this.MarkChanged(RecordKind4.BackColor);
  }

  /// <summary>
  /// Background counterpart of FontColorCode. It is 64 with no pattern. Otherwise FillProps is
  /// resolved, falling back to 65 for a solid pattern and 64 for the others.
  /// </summary>
  internal int BackColorCode()
  {
    if (this.pattern == FillPattern3.None)
      return 64;
    if (this.pattern == FillPattern3.Solid)
      return this.ResolveColor(this.FillProps, 65);
    return this.ResolveColor(this.FillProps, 64);
  }

  public string Text() => this.text;

  /// <summary>
  /// Null or empty names are only stored. Any other name clears the merged bit, finds or appends
  /// the record in workbook.rhv(), and appends it to GetSharedStrings(), so workbook must be set.
  /// </summary>
  public void Text(string value)
  {
    this.text = value;
    if (value == null || value == "")
      return;
    this.SetMerged(false);
    this.workbook.rhv().FindOrAppendValue(this);
    this.workbook.GetSharedStrings().Append(this);
  }

  /// <summary>
  /// Raw accessors that skip the registration done by the Text setter.
  /// </summary>
  internal string GetText() => this.text;

  internal void SetText(string value) => this.text = value;

  internal FillPattern3 PatternKind() => this.pattern;

  /// <summary>
  /// Setting a pattern also marks the fill group as defined (HasDiagonal) and sets the Pattern
  /// change bit 0x80000.
  /// </summary>
  internal void PatternKind(FillPattern3 value)
  {
    this.pattern = value;
    this.HasDiagonal(true);
    this.changeFlags |= 524288U /*0x080000*/;
  }

  /// <summary>
  /// Returns the border set or null. Annotation2 creates the set on first use instead, so callers
  /// that must not create an empty set use Annotation().
  /// </summary>
  internal CellBorders Annotation() => this.borders;

  internal CellBorders Annotation2()
  {
    if (this.borders == null)
      this.borders = new CellBorders(this);
    return this.borders;
  }

  internal WorkbookContext Workbook() => this.workbook;

  /// <summary>
  /// Keeps an existing font pointing at the same context. A font created later by Rules() receives
  /// the context when it is constructed.
  /// </summary>
  internal void Workbook(WorkbookContext context)
  {
    this.workbook = context;
    if (this.font == null)
      return;
    this.font.sheet = this.workbook;
  }

  /// <summary>
  /// Explicit colors are resolved through workbook.rgl(). A system fore color depends on the
  /// pattern: Empty with no pattern, White with Solid, and Black for any other pattern.
  /// </summary>
  public Color FontColor()
  {
    if (!this.ForeProps.IsSystem())
      return this.ForeProps.ResolveColor(this.workbook.rgl());
    if (this.pattern == FillPattern3.None)
      return Color.Empty;
    return this.pattern == FillPattern3.Solid ? Color.White : Color.Black;
  }

  /// <summary>
  /// Color.Empty returns ForeProps to the system state. Any other color is stored as ARGB with its
  /// effects cleared. Both paths mark the fill group and set change bit 0x1000.
  /// </summary>
  public void FontColor(Color value)
  {
    if (value.IsEmpty)
    {
      this.HasDiagonal(true);
      this.ForeProps.IsSystem(true);
    }
    else
    {
      this.ForeProps.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
      this.ForeProps.ClearEffects();
      this.HasDiagonal(true);
    }
    this.changeFlags |= 4096U /*0x1000*/;
  }

  public Color BackColor()
  {
    return this.FillProps.IsSystem() ? Color.Empty : this.FillProps.ResolveColor(this.workbook.rgl());
  }

  /// <summary>
  /// Empty resets FillProps to system, and any other color is stored as ARGB. Effects are cleared
  /// either way, then change bit 0x2000 and the fill group bit are set.
  /// </summary>
  public void BackColor(Color value)
  {
    if (value.IsEmpty)
    {
      this.FillProps.IsSystem(true);
      this.FillProps.ClearEffects();
    }
    else
    {
      this.FillProps.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
      this.FillProps.ClearEffects();
    }
    this.changeFlags |= 8192U /*0x2000*/;
    this.HasDiagonal(true);
  }

  /// <summary>
  /// Drops the system-color flag. The resolution itself is done by ColorValue2.ResolveComponent
  /// against this record's workbook.
  /// </summary>
  internal int ResolveColor(ColorValue2 color, int defaultIndex)
  {
    bool isSystem = false;
    return this.ResolveColorFlagged(color, defaultIndex, out isSystem);
  }

  internal int ResolveColorFlagged(ColorValue2 color, int defaultIndex, out bool isSystem)
  {
    return color.ResolveComponent(this.workbook, defaultIndex, out isSystem);
  }

  /// <summary>
  /// Copies every property group from source, and adopts the source's workbook when this record has
  /// none. When the two records belong to different workbooks, indexed colors are converted to the
  /// ARGB that source's workbook resolves them to, because an index is only meaningful against its
  /// own workbook.
  /// </summary>
  public void CopyFrom(CellFormat7 source)
  {
    if (this.workbook == null)
      this.workbook = source.workbook;
    this.changeFlags = source.changeFlags;
    this.flags = source.flags;
    // When source has no font, this record's font is left as it was, whether or not it exists.
    if (source.font != null)
    {
      if (this.font == null)
        this.font = new FontInfo2(this.workbook, this, false);
      this.font.CopyFrom(source.font);
    }
    this.options = source.options;
    this.formatIndex = source.formatIndex;
    this.rotation = source.rotation;
    this.alignment = source.alignment;
    this.formatString = source.formatString;
    this.indent = source.indent;
    this.pattern = source.pattern;
    if (source.ForeProps.Kind() == FormulaErrorKind.Indexed && (object) source.workbook != (object) this.workbook)
      this.ForeProps.SetColor(FormulaErrorKind.Rgb, source.ForeProps.ResolveArgb(source.workbook.rgl()));
    else
      this.ForeProps.CopyFrom(source.ForeProps);
    if (source.FillProps.Kind() == FormulaErrorKind.Indexed && (object) source.workbook != (object) this.workbook)
      this.FillProps.SetColor(FormulaErrorKind.Rgb, source.FillProps.ResolveArgb(source.workbook.rgl()));
    else
      this.FillProps.CopyFrom(source.FillProps);
    this.fillFlags = source.fillFlags;
    // A new border set is made only when source shows borders. Otherwise any border set already on
    // this record is kept.
    if (source.HasAnnotation())
    {
      this.borders = new CellBorders(this);
      this.borders.CopyFrom(source.Annotation2());
    }
    // parentIndex points into the source workbook's collection, so it is copied only when both
    // records share a workbook.
    if ((object) source.workbook != (object) this.workbook)
      return;
    this.parentIndex = source.parentIndex;
  }

  /// <summary>
  /// True only when a border set exists and reports borders. An empty set created by Annotation2
  /// counts as no borders.
  /// </summary>
  internal bool HasAnnotation() => this.borders != null && this.borders.HasBorders;

  internal bool IsMerged() => (this.options & 16 /*0x10*/) != 0;

  /// <summary>
  /// Turning the bit on drops the parent link. 65519 is ~0x10, so clearing touches only the merged
  /// bit.
  /// </summary>
  internal void SetMerged(bool value)
  {
    if (value)
    {
      this.options |= 16 /*0x10*/;
      this.parentIndex = 0;
    }
    else
      this.options &= 65519;
  }

  internal int SheetIndex() => this.parentIndex;

  internal void SheetIndex(int value) => this.parentIndex = value;

  /// <summary>
  /// Looks up the parent entry. Any index outside 1 to Count-1, including the 0 used for no parent,
  /// gives null.
  /// </summary>
  public CellFormat7 SheetEntry()
  {
    if (this.parentIndex <= 0 || this.parentIndex >= this.workbook.rhv().Count)
      return null;
    return this.Workbook().rhv().yqz(this.parentIndex);
  }

  /// <summary>
  /// Copies the settings of entry index from the context's collection. A negative or too large
  /// index falls back to entry 15.
  /// </summary>
  internal void AttachTo(WorkbookContext context, int index)
  {
    CellFormat7 source;
    if (index >= 0 && index <= context.rhv().Count)
      source = context.rhv().yqz(index);
    else
      source = context.rhv().yqz(15);
    this.CopyFrom(source);
  }

  /// <summary>
  /// Empty names do nothing. The first entry that is this object, or has the same Text, is replaced
  /// by this object. With no match, the merged bit is cleared and the record is appended. After a
  /// replacement, each later entry whose SheetIndex equals the matched position receives, through
  /// Combine, the groups this record defines and the entry lacks.
  /// </summary>
  public void Apply()
  {
    if (this.text == null || this.text == "")
      return;
    // One particular name also installs this record's font as entry 0 of rht() and calls rih()
    // before the registration below.
    if (this.text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
    {
      this.workbook.rht()[0] = this.Rules();
      this.workbook.rih();
    }
    CellFormatRecords records = this.workbook.rhv();
    bool found = false;
    int index;
    for (index = 0; index < records.Count; ++index)
    {
      CellFormat7 record = records.yqz(index);
      if (record == null)
        continue;
      // Matching by reference as well as by Text keeps an already stored record from being
      // appended a second time.
      if ((object) record == (object) this || record.Text() == this.Text())
      {
        if ((object) record != (object) this)
          records[index] = this;
        found = true;
        break;
      }
    }
    if (!found)
    {
      this.SetMerged(false);
      records.Append(this);
      return;
    }
    int position = index;
    // Only entries after the matched position are scanned, so a child stored before its parent is
    // not updated here.
    for (++index; index < records.Count; ++index)
    {
      CellFormat7 child = records.yqz(index);
      if (child != null && child.SheetIndex() == position)
        this.Combine(child);
    }
  }

  /// <summary>
  /// Pulls each group that source defines into this record, then clears that group's bit on this
  /// record, not on source. Example: a source with flags 0x0C gives this record its number format
  /// and font, and this record loses bits 0x04 and 0x08.
  /// </summary>
  internal void Merge(CellFormat7 source)
  {
    if (source.HasTopBorder())
    {
      this.formatIndex = source.formatIndex;
      this.formatString = source.formatString;
      if ((source.options & 128 /*0x80*/) == 0)
        this.options &= 65407;
      else
        this.options |= 128 /*0x80*/;
      this.MarkChanged(RecordKind4.NumberFormat);
      this.HasTopBorder(false);
    }
    if (source.HasBottomBorder())
    {
      this.Rules().CopyFrom(source.Rules());
      this.HasBottomBorder(false);
    }
    if (source.HasLeftBorder())
    {
      this.alignment = source.alignment;
      this.rotation = source.rotation;
      this.indent = source.indent;
      // 65523 is ~0x0C. The shrink (0x04) and underline (0x08) option bits are taken from source
      // together with alignment, rotation and indent.
      this.options &= 65523;
      this.options |= (ushort) (source.options & 12);
      this.HasLeftBorder(false);
    }
    if (source.HasRightBorder())
    {
      this.Annotation2().CopyFrom(source.Annotation2());
      this.HasRightBorder(false);
    }
    if (source.HasDiagonal())
    {
      this.pattern = source.pattern;
      this.FillProps.CopyFrom(source.FillProps);
      this.ForeProps.CopyFrom(source.ForeProps);
      this.HasDiagonal(false);
    }
    if (!source.HasPattern())
      return;
    // 65532 is ~0x03, so the IsLocked and IsItalic bits come from source.
    this.options &= 65532;
    this.options |= (ushort) (source.options & 3);
    this.HasPattern(false);
  }

  /// <summary>
  /// Works in the opposite direction from Merge: this record acts as the parent and fills in each
  /// group that target does not define. target's flags and change bits stay as they were, so a
  /// later Combine from another parent can overwrite those groups again.
  /// </summary>
  internal void Combine(CellFormat7 target)
  {
    if (this.HasTopBorder() && !target.HasTopBorder())
    {
      target.formatIndex = this.formatIndex;
      target.formatString = this.formatString;
      if ((this.options & 128 /*0x80*/) == 0)
        target.options &= 65407;
      else
        target.options |= 128 /*0x80*/;
    }
    if (this.HasBottomBorder() && !target.HasBottomBorder())
      target.Rules().CopyFrom(this.Rules());
    if (this.HasLeftBorder() && !target.HasLeftBorder())
    {
      target.alignment = this.alignment;
      target.rotation = this.rotation;
      target.indent = this.indent;
      target.options &= 65523;
      target.options |= (ushort) (this.options & 12);
    }
    if (this.HasRightBorder() && !target.HasRightBorder())
      target.Annotation2().CopyFrom(this.Annotation2());
    if (this.HasDiagonal() && !target.HasDiagonal())
    {
      target.pattern = this.pattern;
      target.FillProps.CopyFrom(this.FillProps);
      target.ForeProps.CopyFrom(this.ForeProps);
    }
    if (!this.HasPattern() || target.HasPattern())
      return;
    target.options &= 65532;
    target.options |= (ushort) (this.options & 3);
  }

  internal byte Flags() => this.flags;

  internal void Flags(byte value) => this.flags = value;

  /// <summary>
  /// Each group bit has a getter and a setter. The setter clears the bit with its complement, for
  /// example 251 is ~0x04.
  /// </summary>
  internal bool HasTopBorder() => (this.flags & 4) != 0;

  internal void HasTopBorder(bool value)
  {
    if (value)
      this.flags |= 4;
    else
      this.flags &= 251;
  }

  internal bool HasBottomBorder() => (this.flags & 8) != 0;

  internal void HasBottomBorder(bool value)
  {
    if (value)
      this.flags |= 8;
    else
      this.flags &= 247;
  }

  internal bool HasLeftBorder() => (this.flags & 16 /*0x10*/) != 0;

  internal void HasLeftBorder(bool value)
  {
    if (value)
      this.flags |= 16 /*0x10*/;
    else
      this.flags &= 239;
  }

  internal bool HasRightBorder() => (this.flags & 32 /*0x20*/) != 0;

  internal void HasRightBorder(bool value)
  {
    if (value)
      this.flags |= 32 /*0x20*/;
    else
      this.flags &= 223;
  }

  internal bool HasDiagonal() => (this.flags & 64 /*0x40*/) != 0;

  internal void HasDiagonal(bool value)
  {
    if (value)
      this.flags |= 64 /*0x40*/;
    else
      this.flags &= 191;
  }

  internal bool HasPattern() => (this.flags & 128 /*0x80*/) != 0;

  internal void HasPattern(bool value)
  {
    if (value)
      this.flags |= 128 /*0x80*/;
    else
      this.flags &= 127;
  }

  /// <summary>
  /// Decodes a packed binary record of at least 20 bytes; a shorter array throws when an index runs
  /// past its end. workbook must be set, because fonts and format names come from rht() and rhu(),
  /// and the parent check reads rhv().
  /// </summary>
  internal void ParseRecord(byte[] data)
  {
    // Font indexes above 4 shift down by one, so raw 5 maps to entry 4 and raw 4 also stays 4. An
    // index past the end of rht() falls back to entry 0.
    ushort fontIndex = BitConverter.ToUInt16(data, 0);
    if (fontIndex > 4)
      --fontIndex;
    if (fontIndex >= this.workbook.rht().Count)
      fontIndex = 0;
    this.Rules().CopyFrom((FontInfo2) this.workbook.rht()[fontIndex]);
    ushort formatId = BitConverter.ToUInt16(data, 2);
    // Every entry of rhu() is scanned without stopping, so with duplicate indexes the last match
    // supplies the format string. The date bit 0x80 follows a regex test of the unquoted string.
    // With no match, the string and date bit stay as they were.
    for (int index = 0; index < this.workbook.rhu().Count; ++index)
    {
      DefinedNameRecord3 record = (DefinedNameRecord3) this.workbook.rhu()[index];
      if (record.Index != formatId)
        continue;
      if (record.Name() == null || record.Name() == "")
      {
        this.formatString = "";
        this.options &= 65407;
      }
      else
      {
        this.formatString = record.Name();
        string normalized = FormatHelper.UnquoteString(this.formatString);
        if (Regex.IsMatch(normalized, FormatHelper.DateTokenPattern, RegexOptions.IgnoreCase))
          this.options |= 128 /*0x80*/;
        else
          this.options &= 65407;
      }
    }
    // The id is stored even when no name matched, which is the case for a built-in index.
    this.formatIndex = formatId;
    // In byte 4, bit 0 feeds IsItalic (option 0x02), bit 1 feeds IsLocked (option 0x01), and bit 3
    // can only turn IsVisible on. The group bit these setters set is replaced when flags is
    // assigned at the end.
    this.IsItalic((data[4] & 1) != 0);
    this.IsLocked((data[4] & 2) != 0);
    if ((data[4] & 8) != 0)
      this.IsVisible(true);
    // changed is set by the alignment and shrink checks below. It decides at the end whether the
    // record claims the alignment group.
    bool changed = false;
    // alignment is rebuilt from zero, starting with bits 0-2 from byte 6. Example: byte 6 = 0x21
    // gives horizontal code 1 (Left) here and, further down, vertical code 2 (Bottom).
    this.alignment = 0;
    this.alignment |= (byte) (data[6] & 7);
    if (this.VerticalAlignment() != ItemKind.General)
    {
      this.MarkChanged(RecordKind4.HorizontalAlignment);
      changed = true;
    }
    if (this.Alignment() != ItemKind.Bottom)
    {
      this.MarkChanged(RecordKind4.VerticalAlignment);
      changed = true;
    }
    if ((data[6] & 8) != 0)
    {
      this.IsShrunk(true);
      changed = true;
    }
    else
      this.IsShrunk(false);
    // Bits 4-6 of byte 6 become the vertical code in bits 3-5 of alignment.
    this.alignment |= (byte) (((data[6] & 112) >> 4) << 3);
    // Values 0-90 and 255 are kept. Values 91-254 become negative angles as 90 minus the value, so
    // 135 gives -45 and 180 gives -90.
    this.rotation = data[7] <= (byte) 90 || data[7] == byte.MaxValue ? (int) data[7] : 90 - (int) data[7];
    // Byte 8 holds the indent in its low nibble, IsUnderlined (option 0x08) in bit 4, and the
    // reading order in bits 6-7, which are copied straight into alignment.
    this.indent = (byte) (data[8] & 15);
    this.IsUnderlined((data[8] & 16) != 0);
    this.alignment |= (byte) (data[8] & 192);
    // The merged bit is set when bit 2 of byte 4 is clear. The parent index is 12 bits: the high
    // nibble of byte 4 plus byte 5 shifted left by 4, so 0x30 and 0x01 give 3 + 16 = 19. All
    // twelve bits set becomes 0.
    this.SetMerged((data[4] & 4) == 0);
    if (this.IsMerged())
    {
      if (data[5] == byte.MaxValue && (data[4] & 240) == 240)
        this.parentIndex = 0;
      else
        this.parentIndex = ((data[4] & 240) >> 4) + (data[5] << 4);
    }
    else
      this.parentIndex = 4095;
    // Each nibble of bytes 10 and 11 is the line style code of one edge, mapped by ApplyLineStyle.
    this.ApplyLineStyle(data[10] & 15, BorderEdge.Left);
    this.ApplyLineStyle((data[10] & 240) >> 4, BorderEdge.Right);
    this.ApplyLineStyle(data[11] & 15, BorderEdge.Top);
    this.ApplyLineStyle((data[11] & 240) >> 4, BorderEdge.Bottom);
    // Edge colors are 7-bit indexes packed across byte boundaries; below 64 they are palette
    // indexes, otherwise system colors. Example: byte 12 = 0x88 and byte 13 = 0x05 give left 8 and
    // right 1 + (5 << 1) = 11.
    int colorIndex = data[12] & 127;
    this.Annotation2().ysb(BorderEdge.Left).line.SetColor(colorIndex < 64 ? FormulaErrorKind.Indexed : FormulaErrorKind.System, colorIndex);
    colorIndex = ((data[12] & 128) >> 7) + ((data[13] & 63) << 1);
    this.Annotation2().ysb(BorderEdge.Right).line.SetColor(colorIndex < 64 ? FormulaErrorKind.Indexed : FormulaErrorKind.System, colorIndex);
    // Bits 6-7 of byte 13 select the diagonals: 1 down, 2 up, 3 both, 0 none.
    int diagonalKind = (data[13] & 192) >> 6;
    colorIndex = data[14] & 127;
    this.Annotation2().ysb(BorderEdge.Top).line.SetColor(colorIndex < 64 ? FormulaErrorKind.Indexed : FormulaErrorKind.System, colorIndex);
    colorIndex = ((data[14] & 128) >> 7) + ((data[15] & 63) << 1);
    this.Annotation2().ysb(BorderEdge.Bottom).line.SetColor(colorIndex < 64 ? FormulaErrorKind.Indexed : FormulaErrorKind.System, colorIndex);
    // The diagonal color takes bits 6-7 of byte 15 plus the low 5 bits of byte 16 shifted left by
    // 2. The 4-bit line style takes bits 5-7 of byte 16 plus bit 0 of byte 17.
    colorIndex = ((data[15] & 192) >> 6) + ((data[16] & 31) << 2);
    ColorValue2 diagonalColor = new ColorValue2(false);
    diagonalColor.SetColor(colorIndex < 64 ? FormulaErrorKind.Indexed : FormulaErrorKind.System, colorIndex);
    int lineStyle = ((data[16] & 224) >> 5) + ((data[17] & 1) << 3);
    // With kind 3, both diagonal edges are given the same diagonalColor object.
    switch (diagonalKind)
    {
      case 1:
        this.Annotation2().ysb(BorderEdge.DiagonalDown).line = diagonalColor;
        this.ApplyLineStyle(lineStyle, BorderEdge.DiagonalDown);
        break;
      case 2:
        this.Annotation2().ysb(BorderEdge.DiagonalUp).line = diagonalColor;
        this.ApplyLineStyle(lineStyle, BorderEdge.DiagonalUp);
        break;
      case 3:
        this.Annotation2().ysb(BorderEdge.DiagonalDown).line = diagonalColor;
        this.ApplyLineStyle(lineStyle, BorderEdge.DiagonalDown);
        this.Annotation2().ysb(BorderEdge.DiagonalUp).line = diagonalColor;
        this.ApplyLineStyle(lineStyle, BorderEdge.DiagonalUp);
        break;
    }
    // The pattern code is the top six bits of byte 17. With no pattern, both fill colors become
    // system. Otherwise 7-bit indexes from bytes 18 and 19 are stored, and values of 64 or more
    // become system.
    this.pattern = (FillPattern3) ((data[17] & 252) >> 2);
    if (this.pattern == FillPattern3.None)
    {
      this.FillProps.IsSystem(true);
      this.ForeProps.IsSystem(true);
    }
    else
    {
      colorIndex = data[18] & 127;
      if (colorIndex < 64)
        this.FillProps.SetColor(FormulaErrorKind.Indexed, colorIndex);
      else
        this.FillProps.IsSystem(true);
      colorIndex = ((data[18] & 128) >> 7) + ((data[19] & 63) << 1);
      if (colorIndex < 64)
        this.ForeProps.SetColor(FormulaErrorKind.Indexed, colorIndex);
      else
        this.ForeProps.IsSystem(true);
    }
    // Bit 6 of byte 19 can only turn strikethrough on; it is never cleared here.
    if ((data[19] & 64) != 0)
      this.IsStrikethrough(true);
    // Byte 9 holds the group bits. A record without the merged bit stores them inverted and
    // limited to bits 2-7, so 0x04 becomes ~0x04 & 0xFC = 0xF8.
    if (!this.IsMerged())
    {
      this.flags = (byte) (~data[9] & 252);
      return;
    }
    // A record with the merged bit takes byte 9 as it is. If it does not define alignment but
    // changed is set, it claims alignment unless a valid parent entry already defines it.
    this.flags = data[9];
    if (this.HasLeftBorder() || !changed)
      return;
    if (this.parentIndex <= 0 || this.parentIndex >= this.Workbook().rhv().Count)
    {
      this.HasLeftBorder(true);
      return;
    }
    if (this.Workbook().rhv().yqz(this.parentIndex).HasLeftBorder())
      return;
    this.HasLeftBorder(true);
  }

  /// <summary>
  /// Maps line style codes 1-13 to ImageLayer values. Any other code sets None, but only on an
  /// existing border set, so a record without borders does not get an empty set.
  /// </summary>
  private void ApplyLineStyle(int code, BorderEdge edge)
  {
    ImageLayer style;
    switch (code)
    {
      case 1:
        style = ImageLayer.Thin;
        break;
      case 2:
        style = ImageLayer.Medium;
        break;
      case 3:
        style = ImageLayer.Dashed;
        break;
      case 4:
        style = ImageLayer.Dotted;
        break;
      case 5:
        style = ImageLayer.Thick;
        break;
      case 6:
        style = ImageLayer.Double;
        break;
      case 7:
        style = ImageLayer.Hair;
        break;
      case 8:
        style = ImageLayer.MediumDashed;
        break;
      case 9:
        style = ImageLayer.DashDot;
        break;
      case 10:
        style = ImageLayer.MediumDashDot;
        break;
      case 11:
        style = ImageLayer.DashDotDot;
        break;
      case 12:
        style = ImageLayer.MediumDashDotDot;
        break;
      case 13:
        style = ImageLayer.SlantedDashDot;
        break;
      default:
        if (this.borders != null)
          this.borders.ysb(edge).AssignStyle(ImageLayer.None);
        return;
    }
    this.Annotation2().ysb(edge).AssignStyle(style);
  }

  /// <summary>
  /// First requires equal change bits and equal option, alignment, indent, rotation and fillFlags
  /// fields. Pattern, colors, font, number format and border edges are then compared only where
  /// this record's group bits and change bits mark them as set. Colors are compared across the
  /// rgl() objects of both workbooks.
  /// </summary>
  internal bool IsEquivalentTo(CellFormat7 other)
  {
    Workbook2 book = this.workbook.rgl();
    Workbook2 otherBook = other.workbook.rgl();
    if (this.changeFlags != other.changeFlags || this.options != other.options || this.alignment != other.alignment || this.indent != other.indent || this.rotation != other.rotation || this.fillFlags != other.fillFlags)
      return false;
    if (this.IsSuperscript() && (this.FillProps.DiffersFrom(other.FillProps, book, otherBook) || this.ForeProps.DiffersFrom(other.ForeProps, book, otherBook)))
      return false;
    if (this.HasDiagonal())
    {
      if (this.IsChanged(RecordKind4.Pattern) && this.PatternKind() != other.PatternKind())
        return false;
      if (this.IsChanged(RecordKind4.BackColor) && this.FillProps.DiffersFrom(other.FillProps, book, otherBook))
        return false;
      if (this.IsChanged(RecordKind4.ForeColor) && this.ForeProps.DiffersFrom(other.ForeProps, book, otherBook))
        return false;
    }
    // Rules() creates a font on either record that lacks one, so this comparison can add fonts to
    // both records.
    if (this.HasBottomBorder() && !this.Rules().IsEqualWith(other.Rules(), book, otherBook))
      return false;
    // A non-empty format string must match exactly. When both strings are empty the indexes are
    // compared, and an index of 0 or less on this record counts as none. Examples: -1 and 0 match,
    // 0 and 5 differ, 3 and 3 match.
    if (this.IsChanged(RecordKind4.NumberFormat))
    {
      bool hasFormat = this.formatString != null && this.formatString != "";
      bool otherHasFormat = other.formatString != null && other.formatString != "";
      if (hasFormat)
      {
        if (other.formatString == null || this.formatString != other.formatString)
          return false;
      }
      else if (otherHasFormat)
        return false;
      if (!hasFormat && !otherHasFormat && (this.formatIndex > 0 ? this.formatIndex != other.formatIndex : other.formatIndex > 0))
        return false;
    }
    if (!this.HasRightBorder())
      return true;
    // kinds and edges are parallel arrays: the change kind at each position selects the edge
    // compared at that position.
    RecordKind4[] kinds = new RecordKind4[8]
    {
      RecordKind4.LeftBorder,
      RecordKind4.RightBorder,
      RecordKind4.TopBorder,
      RecordKind4.BottomBorder,
      RecordKind4.DiagonalDown,
      RecordKind4.DiagonalUp,
      RecordKind4.OutlineBorder,
      RecordKind4.DiagonalBorder
    };
    BorderEdge[] edges = new BorderEdge[8]
    {
      BorderEdge.Left,
      BorderEdge.Right,
      BorderEdge.Top,
      BorderEdge.Bottom,
      BorderEdge.DiagonalDown,
      BorderEdge.DiagonalUp,
      BorderEdge.Outline,
      BorderEdge.Diagonal
    };
    // Annotation2() creates a border set on any record that has none.
    for (int index = 0; index < kinds.Length; ++index)
    {
      if (this.IsChanged(kinds[index]) && !this.Annotation2().ysb(edges[index]).MatchesWith(other.Annotation2().ysb(edges[index]), book, otherBook))
        return false;
    }
    return true;
  }

  /// <summary>
  /// Every raw field, including flags and pattern, must match. Colors are compared only as far as
  /// the pattern uses them: none, back only for Solid, both otherwise, and both again in two-color
  /// mode. A missing font on one side is compared against workbook.rid(), and a missing border set
  /// equals a set without visible borders.
  /// </summary>
  internal bool MatchesStyle(CellFormat7 other)
  {
    if (this.flags != other.flags || this.options != other.options || this.alignment != other.alignment || this.indent != other.indent || this.rotation != other.rotation || this.pattern != other.pattern || this.fillFlags != other.fillFlags)
      return false;
    if (this.IsSuperscript() && (this.FillProps.DiffersFrom(other.FillProps, this.workbook.rgl(), other.workbook.rgl()) || this.ForeProps.DiffersFrom(other.ForeProps, this.workbook.rgl(), other.workbook.rgl())))
      return false;
    switch (this.pattern)
    {
      case FillPattern3.None:
        break;
      case FillPattern3.Solid:
        if (this.FillProps.DiffersFrom(other.FillProps, this.workbook.rgl(), other.workbook.rgl()))
          return false;
        break;
      default:
        if (this.FillProps.DiffersFrom(other.FillProps, this.workbook.rgl(), other.workbook.rgl()) || this.ForeProps.DiffersFrom(other.ForeProps, this.workbook.rgl(), other.workbook.rgl()))
          return false;
        break;
    }
    if (this.font != null)
    {
      if (other.font != null)
      {
        if (!this.font.IsEqualWith(other.font, this.workbook.rgl(), other.workbook.rgl()))
          return false;
      }
      else if (!this.font.IsEqualWith(this.workbook.rid(), this.workbook.rgl(), other.workbook.rgl()))
        return false;
    }
    else if (other.font != null && !other.font.IsEqualWith(this.workbook.rid(), other.workbook.rgl(), this.workbook.rgl()))
      return false;
    bool hasFormat = this.formatString != null && this.formatString != "";
    bool otherHasFormat = other.formatString != null && other.formatString != "";
    if (hasFormat)
    {
      if (other.formatString == null || this.formatString != other.formatString)
        return false;
    }
    else if (otherHasFormat)
      return false;
    if (!hasFormat && !otherHasFormat && (this.formatIndex > 0 ? this.formatIndex != other.formatIndex : other.formatIndex > 0))
      return false;
    if (other.borders != null)
    {
      if (this.borders != null)
        return this.borders.IsSameAs(other.borders, this.workbook.rgl(), other.workbook.rgl());
      return !other.HasAnnotation();
    }
    return !this.HasAnnotation();
  }

  /// <summary>
  /// Runs the same checks as MatchesStyle, except that flags and the two-color comparison are left
  /// out.
  /// </summary>
  internal bool MatchesMask(CellFormat7 other, byte mask)
  {
    if (this.options != other.options || this.alignment != other.alignment || this.indent != other.indent || this.rotation != other.rotation || this.pattern != other.pattern || this.fillFlags != other.fillFlags)
      return false;
    switch (this.pattern)
    {
      case FillPattern3.None:
        break;
      case FillPattern3.Solid:
        if (this.FillProps.DiffersFrom(other.FillProps, this.workbook.rgl(), other.workbook.rgl()))
          return false;
        break;
      default:
        if (this.FillProps.DiffersFrom(other.FillProps, this.workbook.rgl(), other.workbook.rgl()) || this.ForeProps.DiffersFrom(other.ForeProps, this.workbook.rgl(), other.workbook.rgl()))
          return false;
        break;
    }
    if (this.font != null)
    {
      if (other.font != null)
      {
        if (!this.font.IsEqualWith(other.font, this.workbook.rgl(), other.workbook.rgl()))
          return false;
      }
      else if (!this.font.IsEqualWith(this.workbook.rid(), this.workbook.rgl(), other.workbook.rgl()))
        return false;
    }
    else if (other.font != null && !other.font.IsEqualWith(this.workbook.rid(), other.workbook.rgl(), this.workbook.rgl()))
      return false;
    bool hasFormat = this.formatString != null && this.formatString != "";
    bool otherHasFormat = other.formatString != null && other.formatString != "";
    if (hasFormat)
    {
      if (other.formatString == null || this.formatString != other.formatString)
        return false;
    }
    else if (otherHasFormat)
      return false;
    if (!hasFormat && !otherHasFormat && (this.formatIndex > 0 ? this.formatIndex != other.formatIndex : other.formatIndex > 0))
      return false;
    if (other.borders != null)
    {
      if (this.borders != null)
        return this.borders.IsSameAs(other.borders, this.workbook.rgl(), other.workbook.rgl());
      return !other.HasAnnotation();
    }
    return !this.HasAnnotation();
  }

  /// <summary>
  /// Options, alignment, indent, rotation, number format and pattern must match. Fonts are compared
  /// with IsFormatEqual, and a font present on only one side must have Index() 0. Fore and back
  /// colors are compared after resolution with alpha dropped: Color.Empty (ARGB 0) and Color.Black
  /// (0xFF000000) both mask to 0 and match.
  /// </summary>
  internal bool MatchesColors(CellFormat7 other)
  {
    if (this.options != other.options || this.alignment != other.alignment || this.indent != other.indent)
      return false;
    if (this.font != null)
    {
      if (other.font != null)
      {
        if (!this.font.IsFormatEqual(other.font))
          return false;
      }
      else if (this.font.Index() != 0)
        return false;
    }
    else if (other.font != null && other.font.Index() != 0)
      return false;
    bool hasFormat = this.formatString != null && this.formatString != "";
    bool otherHasFormat = other.formatString != null && other.formatString != "";
    if (hasFormat)
    {
      if (other.formatString == null || this.formatString != other.formatString)
        return false;
    }
    else if (otherHasFormat)
      return false;
    // Here indexes are compared directly, so -1 and 0 differ.
    if (!hasFormat && !otherHasFormat && this.formatIndex != other.formatIndex)
      return false;
    if (this.rotation != other.rotation)
      return false;
    if ((this.FontColor().ToArgb() & 16777215 /*0xFFFFFF*/) != (other.FontColor().ToArgb() & 16777215 /*0xFFFFFF*/))
      return false;
    // When both records have border sets, six edges are compared by style and by ColorsEquivalent.
    // A border set on only one side fails the match even if it shows no borders.
    if (other.borders != null)
    {
      if (this.borders == null)
        return false;
      BorderEdge[] edges = new BorderEdge[6]
      {
        BorderEdge.Bottom,
        BorderEdge.DiagonalDown,
        BorderEdge.DiagonalUp,
        BorderEdge.Left,
        BorderEdge.Right,
        BorderEdge.Top
      };
      foreach (BorderEdge edge in edges)
      {
        BorderFormat mine = this.Annotation2().ysb(edge);
        BorderFormat theirs = other.Annotation2().ysb(edge);
        if (!CellFormat7.ColorsEquivalent(mine.Color, theirs.Color) || mine.Style() != theirs.Style())
          return false;
      }
    }
    else if (this.borders != null)
      return false;
    if ((this.BackColor().ToArgb() & 16777215 /*0xFFFFFF*/) != (other.BackColor().ToArgb() & 16777215 /*0xFFFFFF*/))
      return false;
    return this.pattern == other.pattern;
  }

  /// <summary>
  /// Treats an empty color and black as equal, in either order. Every other pair must pass
  /// ColorHelper.AreEqual.
  /// </summary>
  private static bool ColorsEquivalent(Color first, Color second)
  {
    if (ColorHelper.AreEqual(first, second))
      return true;
    if (ColorHelper.IsEmptyColor(first))
      return ColorHelper.AreEqual(second, Color.Black);
    if (ColorHelper.AreEqual(first, Color.Black))
      return ColorHelper.IsEmptyColor(second);
    return false;
  }

  internal uint ChangeFlags() => this.changeFlags;

  internal void ChangeFlags(uint value) => this.changeFlags = value;

  /// <summary>
  /// All is true when any change bit is set or the font reports a change. Group kinds test several
  /// bits: Fill tests 0x083000 (Pattern, BackColor, ForeColor) and Alignment tests 0xF4C000. Font
  /// kinds are delegated to the font and are false when no font exists. Unlisted kinds give false.
  /// </summary>
  public bool IsChanged(RecordKind4 kind)
  {
    switch (kind)
    {
      case RecordKind4.All:
        if (this.changeFlags != 0U)
          return true;
        return this.font != null && this.font.ShouldNotify(RecordKind4.Font);
      case RecordKind4.Borders:
        // Borders tests all eight high bits, including 0x80000000 for DiagonalBorder.
        return (this.changeFlags & 4278190080U /*0xFF000000*/) != 0U;
      case RecordKind4.LeftBorder:
        return (this.changeFlags & 16777216U /*0x01000000*/) != 0U;
      case RecordKind4.RightBorder:
        return (this.changeFlags & 33554432U /*0x02000000*/) != 0U;
      case RecordKind4.TopBorder:
        return (this.changeFlags & 67108864U /*0x04000000*/) != 0U;
      case RecordKind4.BottomBorder:
        return (this.changeFlags & 134217728U /*0x08000000*/) != 0U;
      case RecordKind4.OutlineBorder:
        return (this.changeFlags & 268435456U /*0x10000000*/) != 0U;
      case RecordKind4.DiagonalBorder:
        return (this.changeFlags & 2147483648U /*0x80000000*/) != 0U;
      case RecordKind4.DiagonalLines:
        return (this.changeFlags & 1610612736U /*0x60000000*/) != 0U;
      case RecordKind4.DiagonalDown:
        return (this.changeFlags & 1073741824U /*0x40000000*/) != 0U;
      case RecordKind4.DiagonalUp:
        return (this.changeFlags & 536870912U /*0x20000000*/) != 0U;
      case RecordKind4.Font:
      case RecordKind4.FontName:
      case RecordKind4.FontSize:
      case RecordKind4.FontBold:
      case RecordKind4.FontItalic:
      case RecordKind4.FontColor:
      case RecordKind4.FontUnderline:
      case RecordKind4.FontStrikeout:
      case RecordKind4.FontScript:
      case RecordKind4.FontFamily:
      case RecordKind4.FontCharSet:
      case RecordKind4.FontWeight:
      case RecordKind4.FontOutline:
        return this.font != null && this.font.ShouldNotify(kind);
      case RecordKind4.NumberFormat:
        return (this.changeFlags & 1U) != 0U;
      case RecordKind4.HorizontalAlignment:
        return (this.changeFlags & 16384U /*0x4000*/) != 0U;
      case RecordKind4.VerticalAlignment:
        return (this.changeFlags & 8388608U /*0x800000*/) != 0U;
      case RecordKind4.Indent:
        return (this.changeFlags & 32768U /*0x8000*/) != 0U;
      case RecordKind4.Rotation:
        return (this.changeFlags & 1048576U /*0x100000*/) != 0U;
      case RecordKind4.WrapText:
        return (this.changeFlags & 262144U /*0x040000*/) != 0U;
      case RecordKind4.ShrinkToFit:
        return (this.changeFlags & 2097152U /*0x200000*/) != 0U;
      case RecordKind4.ReadingOrder:
        return (this.changeFlags & 4194304U /*0x400000*/) != 0U;
      case RecordKind4.Fill:
        return (this.changeFlags & 536576U /*0x083000*/) != 0U;
      case RecordKind4.Pattern:
        return (this.changeFlags & 524288U /*0x080000*/) != 0U;
      case RecordKind4.BackColor:
        return (this.changeFlags & 8192U /*0x2000*/) != 0U;
      case RecordKind4.ForeColor:
        return (this.changeFlags & 4096U /*0x1000*/) != 0U;
      case RecordKind4.Locked:
        return (this.changeFlags & 131072U /*0x020000*/) != 0U;
      case RecordKind4.Hidden:
        return (this.changeFlags & 65536U /*0x010000*/) != 0U;
      case RecordKind4.Alignment:
        return (this.changeFlags & 16039936U /*0xF4C000*/) != 0U;
      default:
        return false;
    }
  }

  /// <summary>
  /// Sets the bits that IsChanged tests for the same kind, with these specifics: All sets
  /// 0x7FFFFFFF and raises a font change, and Borders sets 0x7F000000. Font kinds go to the font,
  /// which is created if missing. FontCharSet, FontWeight, Alignment and unlisted kinds set
  /// nothing.
  /// </summary>
  internal void MarkChanged(RecordKind4 kind)
  {
    switch (kind)
    {
      case RecordKind4.All:
        this.changeFlags = 2147483647U /*0x7FFFFFFF*/;
        this.Rules().RaiseChange(RecordKind4.Font);
        break;
      case RecordKind4.Borders:
        this.changeFlags |= 2130706432U /*0x7F000000*/;
        break;
      case RecordKind4.LeftBorder:
        this.changeFlags |= 16777216U /*0x01000000*/;
        break;
      case RecordKind4.RightBorder:
        this.changeFlags |= 33554432U /*0x02000000*/;
        break;
      case RecordKind4.TopBorder:
        this.changeFlags |= 67108864U /*0x04000000*/;
        break;
      case RecordKind4.BottomBorder:
        this.changeFlags |= 134217728U /*0x08000000*/;
        break;
      case RecordKind4.OutlineBorder:
        this.changeFlags |= 268435456U /*0x10000000*/;
        break;
      case RecordKind4.DiagonalBorder:
        this.changeFlags |= 2147483648U /*0x80000000*/;
        break;
      case RecordKind4.DiagonalLines:
        this.changeFlags |= 1610612736U /*0x60000000*/;
        break;
      case RecordKind4.DiagonalDown:
        this.changeFlags |= 1073741824U /*0x40000000*/;
        break;
      case RecordKind4.DiagonalUp:
        this.changeFlags |= 536870912U /*0x20000000*/;
        break;
      case RecordKind4.Font:
      case RecordKind4.FontName:
      case RecordKind4.FontSize:
      case RecordKind4.FontBold:
      case RecordKind4.FontItalic:
      case RecordKind4.FontColor:
      case RecordKind4.FontUnderline:
      case RecordKind4.FontStrikeout:
      case RecordKind4.FontScript:
      case RecordKind4.FontFamily:
      case RecordKind4.FontOutline:
        this.Rules().RaiseChange(kind);
        break;
      case RecordKind4.FontCharSet:
      case RecordKind4.FontWeight:
        break;
      case RecordKind4.NumberFormat:
        this.changeFlags |= 1U;
        break;
      case RecordKind4.HorizontalAlignment:
        this.changeFlags |= 16384U /*0x4000*/;
        break;
      case RecordKind4.VerticalAlignment:
        this.changeFlags |= 8388608U /*0x800000*/;
        break;
      case RecordKind4.Indent:
        this.changeFlags |= 32768U /*0x8000*/;
        break;
      case RecordKind4.Rotation:
        this.changeFlags |= 1048576U /*0x100000*/;
        break;
      case RecordKind4.WrapText:
        this.changeFlags |= 262144U /*0x040000*/;
        break;
      case RecordKind4.ShrinkToFit:
        this.changeFlags |= 2097152U /*0x200000*/;
        break;
      case RecordKind4.ReadingOrder:
        this.changeFlags |= 4194304U /*0x400000*/;
        break;
      case RecordKind4.Fill:
        this.changeFlags |= 536576U /*0x083000*/;
        break;
      case RecordKind4.Pattern:
        this.changeFlags |= 524288U /*0x080000*/;
        break;
      case RecordKind4.BackColor:
        this.changeFlags |= 8192U /*0x2000*/;
        break;
      case RecordKind4.ForeColor:
        this.changeFlags |= 4096U /*0x1000*/;
        break;
      case RecordKind4.Locked:
        this.changeFlags |= 131072U /*0x020000*/;
        break;
      case RecordKind4.Hidden:
        this.changeFlags |= 65536U /*0x010000*/;
        break;
    }
  }

  /// <summary>
  /// Equality is MatchesStyle, applied only when both objects have exactly the same runtime type.
  /// </summary>
  public override bool Equals(object obj)
  {
    if (obj == null || this.GetType() != obj.GetType())
      return false;
    return this.MatchesStyle((CellFormat7) obj);
  }

  /// <summary>
  /// Hashes a string built from the colors, border edges, indent, font, alignment, format index,
  /// pattern, rotation, parent index and options.
  /// </summary>
  public override int GetHashCode()
  {
    StringBuilder builder = new StringBuilder();
    builder.Append(this.ForeProps.ToString());
    if (this.Annotation() != null)
      this.AppendBorders(builder);
    builder.Append(this.indent.ToString());
    if (this.font != null)
      this.font.AppendTo(builder);
    builder.Append(this.FillProps.ToString());
    builder.Append(this.alignment.ToString());
    builder.Append(this.indent.ToString());
    builder.Append(this.formatIndex.ToString());
    builder.Append(EnumTextConverter.DescribeNumberFormat(this.pattern));
    builder.Append(this.rotation.ToString());
    builder.Append(this.parentIndex.ToString());
    builder.Append(this.options.ToString());
    return builder.ToString().GetHashCode();
  }

  /// <summary>
  /// Appends six edges in the same order that MatchesColors compares them.
  /// </summary>
  private void AppendBorders(StringBuilder builder)
  {
    this.AppendBorder(this.Annotation2().ysb(BorderEdge.Bottom), builder);
    this.AppendBorder(this.Annotation2().ysb(BorderEdge.DiagonalDown), builder);
    this.AppendBorder(this.Annotation2().ysb(BorderEdge.DiagonalUp), builder);
    this.AppendBorder(this.Annotation2().ysb(BorderEdge.Left), builder);
    this.AppendBorder(this.Annotation2().ysb(BorderEdge.Right), builder);
    this.AppendBorder(this.Annotation2().ysb(BorderEdge.Top), builder);
  }

  private void AppendBorder(BorderFormat border, StringBuilder builder)
  {
    builder.Append(EnumTextConverter.DescribeColorDepth(border.Sides));
    builder.Append(border.Color.ToString());
    builder.Append(EnumTextConverter.DescribeShapeKind(border.Style()));
  }

  public int Indent() => (int) this.indent & (int) byte.MaxValue;

  /// <summary>
  /// Accepts 0 to 250 and throws ArgumentException otherwise. Any horizontal code other than Left,
  /// Right or Distributed is switched to Left. A later switch to an indent-clearing code such as
  /// Center or Fill resets indent to 0. The alignment group bit and change bit 0x8000 are set.
  /// </summary>
  public void Indent(int value)
  {
    if (value < 0 || value > 250)
      throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    if (this.VerticalAlignment() != ItemKind.Right && this.VerticalAlignment() != ItemKind.Left && this.VerticalAlignment() != ItemKind.Distributed)
      this.VerticalAlignment(ItemKind.Left);
    this.indent = (byte) value;
    if (!this.HasLeftBorder())
      this.HasLeftBorder(true);
    this.changeFlags |= 32768U /*0x8000*/;
  }

  /// <summary>
  /// Stores the value without a range check or alignment change, truncating it to a byte, so 300
  /// becomes 44.
  /// </summary>
  internal void SetIndentRaw(int value)
  {
    this.indent = (byte) value;
    if (!this.HasLeftBorder())
      this.HasLeftBorder(true);
    this.changeFlags |= 32768U /*0x8000*/;
  }

  internal FontInfo2 ExistingRules() => this.font;

  /// <summary>
  /// Creates the font on first use. When rhv() holds more than 15 entries, the new font copies
  /// workbook.rid() and then has ResetExtraFlags applied. With no workbook or fewer entries, it
  /// keeps FontInfo2's own defaults.
  /// </summary>
  public FontInfo2 Rules()
  {
    if (this.font != null)
      return this.font;
    this.font = new FontInfo2(this.workbook, this, false);
    if (this.workbook != null && this.workbook.rhv().Count > 15)
    {
      this.font.CopyFrom(this.workbook.rid());
      this.font.ResetExtraFlags();
    }
    return this.font;
  }

  internal Color GetPaletteColor(int index) => this.workbook.rgk().GetColor(index);

  public int Rotation() => this.rotation;

  /// <summary>
  /// Out-of-range values are ignored without an exception, so 120 leaves rotation unchanged. 255 is
  /// accepted alongside -90 to 90.
  /// </summary>
  public void Rotation(int value)
  {
    if ((value < -90 || value > 90) && value != byte.MaxValue)
      return;
    this.rotation = value;
    if (!this.HasLeftBorder())
      this.HasLeftBorder(true);
    this.changeFlags |= 1048576U /*0x100000*/;
  }

  public int Rotation2() => this.rotation;

  public void Rotation2(int value) => this.Rotation(value);

  /// <summary>
  /// Vertical code in bits 3-5: 0 Top, 1 Center, 2 Bottom, 3 Justify, 4 Distributed. Codes 5-7 also
  /// read as Center.
  /// </summary>
  public ItemKind Alignment()
  {
    switch ((this.alignment & 56) >> 3)
    {
      case 0:
        return ItemKind.Top;
      case 1:
        return ItemKind.Center;
      case 2:
        return ItemKind.Bottom;
      case 3:
        return ItemKind.Justify;
      case 4:
        return ItemKind.Distributed;
      default:
        return ItemKind.Center;
    }
  }

  /// <summary>
  /// Left and Right are ignored, and unlisted kinds keep the default code 1 (Center). 199 (0xC7)
  /// clears bits 3-5 before the code is shifted in, so Bottom stores 2 &lt;&lt; 3 = 0x10.
  /// </summary>
  public void Alignment(ItemKind value)
  {
    byte code = 1;
    switch (value)
    {
      case ItemKind.Bottom:
        code = 2;
        break;
      case ItemKind.Center:
        code = 1;
        break;
      case ItemKind.Distributed:
        code = 4;
        break;
      case ItemKind.Justify:
        code = 3;
        break;
      case ItemKind.Left:
      case ItemKind.Right:
        return;
      case ItemKind.Top:
        code = 0;
        break;
    }
    this.alignment &= 199;
    this.alignment |= (byte) ((uint) code << 3);
    if (!this.HasLeftBorder())
      this.HasLeftBorder(true);
    this.changeFlags |= 8388608U /*0x800000*/;
  }

  /// <summary>
  /// Horizontal code in bits 0-2. All eight values are mapped, so the default branch is never
  /// reached.
  /// </summary>
  public ItemKind VerticalAlignment()
  {
    switch (this.alignment & 7)
    {
      case 0:
        return ItemKind.General;
      case 1:
        return ItemKind.Left;
      case 2:
        return ItemKind.Center;
      case 3:
        return ItemKind.Right;
      case 4:
        return ItemKind.Fill;
      case 5:
        return ItemKind.Justify;
      case 6:
        return ItemKind.CenterAcrossSelection;
      case 7:
        return ItemKind.Distributed;
      default:
        return ItemKind.General;
    }
  }

  /// <summary>
  /// Top and Bottom are ignored. Center, CenterAcrossSelection, Fill, General and Justify also
  /// reset indent to 0, while Left, Right and Distributed keep it. 248 clears bits 0-2. An unlisted
  /// kind ends as code 0 without resetting indent.
  /// </summary>
  public void VerticalAlignment(ItemKind value)
  {
    byte code = 0;
    switch (value)
    {
      case ItemKind.Bottom:
      case ItemKind.Top:
        return;
      case ItemKind.Center:
        this.indent = 0;
        code = 2;
        break;
      case ItemKind.CenterAcrossSelection:
        this.indent = 0;
        code = 6;
        break;
      case ItemKind.Distributed:
        code = 7;
        break;
      case ItemKind.Fill:
        this.indent = 0;
        code = 4;
        break;
      case ItemKind.General:
        this.indent = 0;
        break;
      case ItemKind.Justify:
        this.indent = 0;
        code = 5;
        break;
      case ItemKind.Left:
        code = 1;
        break;
      case ItemKind.Right:
        code = 3;
        break;
    }
    this.alignment &= 248;
    this.alignment |= code;
    if (!this.HasLeftBorder())
      this.HasLeftBorder(true);
    this.changeFlags |= 16384U /*0x4000*/;
  }

  /// <summary>
  /// Option bit 0x04, which ParseRecord sets from bit 3 of byte 6. The setter marks the alignment
  /// group and sets change bit 0x40000.
  /// </summary>
  public bool IsShrunk() => (this.options & 4) != 0;

  public void IsShrunk(bool value)
  {
    if (value)
      this.options |= 4;
    else
      this.options &= 65531;
    if (!this.HasLeftBorder())
      this.HasLeftBorder(true);
    this.changeFlags |= 262144U /*0x040000*/;
  }

  /// <summary>
  /// Returns formatIndex only for built-in indexes 0-58. The custom value -1 and larger indexes
  /// give 0.
  /// </summary>
  public int OutlineLevel()
  {
    if (this.formatIndex >= 0 && this.formatIndex < 59)
      return (byte) this.formatIndex;
    return 0;
  }

  /// <summary>
  /// A built-in index clears any custom format string, while larger values keep it. The
  /// number-format group bit and change bit 0x1 are set.
  /// </summary>
  public void OutlineLevel(int value)
  {
    if (value >= 0 && value < 59)
      this.formatString = "";
    this.formatIndex = value;
    this.HasTopBorder(true);
    this.changeFlags |= 1U;
  }

  internal void Decompose(out int index, out string format)
  {
    index = this.formatIndex;
    format = this.formatString;
  }

  /// <summary>
  /// Raw writes of index and string that leave the group, change and date bits untouched.
  /// </summary>
  internal void SetTag(int index, string format)
  {
    this.formatIndex = index;
    this.formatString = format;
  }

  /// <summary>
  /// Formats longer than 255 characters throw. The date bit 0x80 follows isDate instead of the
  /// regex that Name2 uses, and the group bit and change bit 0x1 are set.
  /// </summary>
  internal void SetTagChecked(int index, string format, bool isDate)
  {
    if (format == null || format == "")
    {
      this.formatString = "";
      this.options &= 65407;
    }
    else
    {
      if (format.Length > byte.MaxValue)
        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
      this.formatString = format;
      if (isDate)
        this.options |= 128 /*0x80*/;
      else
        this.options &= 65407;
    }
    this.formatIndex = index;
    this.HasTopBorder(true);
    this.changeFlags |= 1U;
  }

  internal int TagId() => this.formatIndex;

  internal void TagId(int value) => this.formatIndex = value;

  /// <summary>
  /// Returns whether the edge actually changed. It returns false when the requested style equals
  /// the current one and the color matches (Color.Black is passed as the default), or when None is
  /// requested for an edge without a style. In that second case no border set is created.
  /// </summary>
  internal bool SetFormatAttribute(BorderEdge edge, ImageLayer style, Color color)
  {
    BorderFormat border;
    if (style != ImageLayer.None)
    {
      border = this.Annotation2().ysb(edge);
      if (style == border.Style() && border.line.ColorsMatch(color, Color.Black, this.workbook.rgl()))
        return false;
    }
    else if (this.borders == null || this.borders.ysb(edge).Style() == ImageLayer.None)
      return false;
    border = this.Annotation2().ysb(edge);
    border.Style(style);
    border.Color = color;
    return true;
  }

  /// <summary>
  /// Option bit 0x02. Setting it marks the 0x80 group, which Merge and Combine copy together with
  /// IsLocked, and sets change bit 0x20000.
  /// </summary>
  public bool IsItalic() => (this.options & 2) != 0;

  public void IsItalic(bool value)
  {
    if (value)
      this.options |= 2;
    else
      this.options &= 65533;
    this.HasPattern(true);
    this.changeFlags |= 131072U /*0x020000*/;
  }

  public string Name() => this.formatString;

  /// <summary>
  /// Null or empty clears the string and the date bit, and strings over 255 characters throw.
  /// Otherwise the date bit follows a regex test of the unquoted string. formatIndex becomes -1, so
  /// OutlineLevel() then reports 0.
  /// </summary>
  public void Name2(string value)
  {
    if (value == null || value == "")
    {
      this.formatString = "";
      this.options &= 65407;
    }
    else
    {
      if (value.Length > byte.MaxValue)
        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
      this.formatString = value;
      string normalized = FormatHelper.UnquoteString(this.formatString);
      if (Regex.IsMatch(normalized, FormatHelper.DateTokenPattern, RegexOptions.IgnoreCase))
        this.options |= 128 /*0x80*/;
      else
        this.options &= 65407;
    }
    this.formatIndex = -1;
    this.HasTopBorder(true);
    this.changeFlags |= 1U;
  }

  /// <summary>
  /// Converts the stored format for the workbook's document with NormalizeSemicolons. A null format
  /// stays null.
  /// </summary>
  public string FormattedName()
  {
    return this.formatString == null ? null : RecordParser3.NormalizeSemicolons(this.formatString, this.workbook.rgl().Document());
  }

  /// <summary>
  /// Normalizes separators for the workbook's document and stores the result through Name2.
  /// </summary>
  public void Name(string value)
  {
    if (value == null || value == "")
      this.Name2("");
    this.Name2(RecordParser3.NormalizeSeparators(value, this.workbook.rgl().Document()));
  }

  internal string NameRaw() => this.formatString;

  /// <summary>
  /// Option bit 0x01, which shares the 0x80 group with IsItalic. The setter sets change bit
  /// 0x10000.
  /// </summary>
  public bool IsLocked() => (this.options & 1) != 0;

  public void IsLocked(bool value)
  {
    if (value)
      this.options |= 1;
    else
      this.options &= 65534;
    this.HasPattern(true);
    this.changeFlags |= 65536U /*0x010000*/;
  }

  public bool IsUnderlined() => (this.options & 8) != 0;

  /// <summary>
  /// Option bit 0x08, which belongs to the alignment group in Merge and Combine. The setter sets
  /// change bit 0x200000.
  /// </summary>
  public void IsUnderlined(bool value)
  {
    if (value)
      this.options |= 8;
    else
      this.options &= 65527;
    if (!this.HasLeftBorder())
      this.HasLeftBorder(true);
    this.changeFlags |= 2097152U /*0x200000*/;
  }

  /// <summary>
  /// Bits 6-7 of alignment: 0x40 means left-to-right, 0x80 right-to-left, and anything else
  /// context.
  /// </summary>
  public LockMode ReadingOrder()
  {
    switch (this.alignment & 192 /*0xC0*/)
    {
      case 64 /*0x40*/:
        return LockMode.LeftToRight;
      case 128 /*0x80*/:
        return LockMode.RightToLeft;
      default:
        return LockMode.Context;
    }
  }

  /// <summary>
  /// Both bits are cleared first, so any other LockMode value leaves the context setting.
  /// </summary>
  public void ReadingOrder(LockMode value)
  {
    this.alignment &= 63;
    switch (value)
    {
      case LockMode.LeftToRight:
        this.alignment |= 64 /*0x40*/;
        break;
      case LockMode.RightToLeft:
        this.alignment |= 128 /*0x80*/;
        break;
    }
    this.changeFlags |= 4194304U /*0x400000*/;
    if (this.HasLeftBorder())
      return;
    this.HasLeftBorder(true);
  }

  /// <summary>
  /// Option bit 0x100. No group bit or change bit is touched.
  /// </summary>
  internal bool IsVisible() => (this.options & 256) != 0;

  internal void IsVisible(bool value)
  {
    if (value)
      this.options |= 256;
    else
      this.options &= 65279;
  }

  internal bool IsStrikethrough() => (this.options & 64 /*0x40*/) != 0;

  internal void IsStrikethrough(bool value)
  {
    if (value)
      this.options |= 64 /*0x40*/;
    else
      this.options &= 65471;
  }

  /// <summary>
  /// Bit 7 of fillFlags switches on two-color mode. Only then do GetColors return real values and
  /// IsEquivalentTo and MatchesStyle compare both fill colors.
  /// </summary>
  public bool IsSuperscript() => (this.fillFlags & 128 /*0x80*/) != 0;

  public void IsSuperscript(bool value)
  {
    if (value)
      this.fillFlags |= 128 /*0x80*/;
    else
      this.fillFlags &= 127;
  }

  /// <summary>
  /// The low nibble holds codes 1-6. Codes 0 and 7-15 read as None.
  /// </summary>
  internal Orientation3 FillStyle()
  {
    switch (this.fillFlags & 15)
    {
      case 1:
        return Orientation3.FromCorner;
      case 2:
        return Orientation3.FromCenter;
      case 3:
        return Orientation3.Vertical;
      case 4:
        return Orientation3.Horizontal;
      case 5:
        return Orientation3.DiagonalUp;
      case 6:
        return Orientation3.DiagonalDown;
      default:
        return Orientation3.None;
    }
  }

  /// <summary>
  /// 0xF0 clears the low nibble and keeps bits 4-7, which hold the index and the two-color flag.
  /// </summary>
  internal void FillStyle(Orientation3 value)
  {
    this.fillFlags &= 240 /*0xF0*/;
    byte code;
    switch (value)
    {
      case Orientation3.Horizontal:
        code = 4;
        break;
      case Orientation3.Vertical:
        code = 3;
        break;
      case Orientation3.DiagonalUp:
        code = 5;
        break;
      case Orientation3.DiagonalDown:
        code = 6;
        break;
      case Orientation3.FromCorner:
        code = 1;
        break;
      case Orientation3.FromCenter:
        code = 2;
        break;
      default:
        code = 0;
        break;
    }
    this.fillFlags |= code;
  }

  /// <summary>
  /// Bits 4-6 of fillFlags. The setter accepts 0-4 and throws otherwise. 143 (0x8F) clears bits
  /// 4-6, so a value of 3 stores 0x30.
  /// </summary>
  internal int FillIndex() => (this.fillFlags & 112) >> 4;

  internal void FillIndex(int value)
  {
    if (value < 0 || value > 4)
      throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
    this.fillFlags &= 143;
    this.fillFlags |= (byte) (value << 4);
  }

  /// <summary>
  /// Enables two-color mode with two ARGB colors. PatternKind(Solid) also marks the fill group and
  /// the Pattern change bit. An index outside 0-4 throws from FillIndex after both colors have
  /// already been written.
  /// </summary>
  public void SetColors(Color backColor, Color foreColor, Orientation3 style, int index)
  {
    this.FillProps.SetColor(FormulaErrorKind.Rgb, backColor.ToArgb());
    this.ForeProps.SetColor(FormulaErrorKind.Rgb, foreColor.ToArgb());
    this.FillStyle(style);
    this.FillIndex(index);
    this.IsSuperscript(true);
    this.PatternKind(FillPattern3.Solid);
  }

  /// <summary>
  /// Works like SetColors but takes the ColorValue2 arguments as given, so their kind and tint are
  /// kept.
  /// </summary>
  internal void SetProps(
    ColorValue2 backColor,
    ColorValue2 foreColor,
    Orientation3 style,
    int index)
  {
    this.FillProps = backColor;
    this.ForeProps = foreColor;
    this.FillStyle(style);
    this.FillIndex(index);
    this.IsSuperscript(true);
    this.PatternKind(FillPattern3.Solid);
  }

  /// <summary>
  /// Outside two-color mode, every output is Empty, None or 0.
  /// </summary>
  public void GetColors(
    out Color backColor,
    out Color foreColor,
    out Orientation3 style,
    out int index)
  {
    if (this.IsSuperscript())
    {
      backColor = this.BackColor();
      foreColor = this.FontColor();
      style = this.FillStyle();
      index = this.FillIndex();
    }
    else
    {
      backColor = foreColor = Color.Empty;
      style = Orientation3.None;
      index = 0;
    }
  }

  /// <summary>
  /// A custom format is checked for one fixed substring. Without a custom format, only built-in
  /// indexes 9 and 10 count.
  /// </summary>
  public bool MatchesPattern()
  {
    string format = this.formatString;
    if (format != null && !format.Equals(""))
      return format.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("satisfied", 11)) > -1;
    switch (this.formatIndex)
    {
      case 9:
      case 10:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Only sets the 0x80 option bit. Passing false leaves the bit unchanged.
  /// </summary>
  internal void IsAutoWrap(bool value)
  {
    if (!value)
      return;
    this.options |= 128 /*0x80*/;
  }

  /// <summary>
  /// With a custom string, the 0x80 option bit decides, and the date regex in Name2 and ParseRecord
  /// sets that bit. Otherwise a fixed list of built-in indexes decides: 14-22, 27-36, 45-47 and
  /// 50-58.
  /// </summary>
  public bool IsAutoWrap()
  {
    if (this.formatString != "")
      return (this.options & 128 /*0x80*/) != 0;
    switch (this.formatIndex)
    {
      case 14:
      case 15:
      case 16:
      case 17:
      case 18:
      case 19:
      case 20:
      case 21:
      case 22:
      case 27:
      case 28:
      case 29:
      case 30:
      case 31:
      case 32:
      case 33:
      case 34:
      case 35:
      case 36:
      case 45:
      case 46:
      case 47:
      case 50:
      case 51:
      case 52:
      case 53:
      case 54:
      case 55:
      case 56:
      case 57:
      case 58:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Kinds 0-5 set the style of one edge: bottom, diagonal down, diagonal up, left, right, top.
  /// Kind 6 sets the set-wide Style, and kinds 7 and 8 replace Outline and Diagonal with new
  /// BorderFormat objects. A null value or any other kind does nothing, and no change bits are set.
  /// </summary>
  internal void SetTagged(int kind, string value)
  {
    if (value == null)
      return;
    switch (kind)
    {
      case 0:
        this.Annotation2().ysb(BorderEdge.Bottom).Style(CellTokenMapper.ParseKind(value));
        break;
      case 1:
        this.Annotation2().ysb(BorderEdge.DiagonalDown).Style(CellTokenMapper.ParseKind(value));
        break;
      case 2:
        this.Annotation2().ysb(BorderEdge.DiagonalUp).Style(CellTokenMapper.ParseKind(value));
        break;
      case 3:
        this.Annotation2().ysb(BorderEdge.Left).Style(CellTokenMapper.ParseKind(value));
        break;
      case 4:
        this.Annotation2().ysb(BorderEdge.Right).Style(CellTokenMapper.ParseKind(value));
        break;
      case 5:
        this.Annotation2().ysb(BorderEdge.Top).Style(CellTokenMapper.ParseKind(value));
        break;
      case 6:
        this.Annotation2().Style = CellTokenMapper.ParseKind(value);
        break;
      case 7:
        this.Annotation2().Outline = new BorderFormat(this.Annotation2(), BorderEdge.Outline);
        this.Annotation2().Outline.Style(CellTokenMapper.ParseKind(value));
        break;
      case 8:
        this.Annotation2().Diagonal = new BorderFormat(this.Annotation2(), BorderEdge.Diagonal);
        this.Annotation2().Diagonal.Style(CellTokenMapper.ParseKind(value));
        break;
    }
  }

  /// <summary>
  /// Uses the same kind numbering as SetTagged, but color and tint are applied even when value is
  /// null, and the matching change bit is marked. Kind 6 gives both diagonal edges one shared new
  /// color object and marks DiagonalLines.
  /// </summary>
  internal void SetCustomValue(int kind, string value, FormulaErrorKind colorKind, int colorValue, double tint)
  {
    switch (kind)
    {
      case 0:
        if (value != null)
          this.Annotation2().ysb(BorderEdge.Bottom).Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().ysb(BorderEdge.Bottom).line.SetColor(colorKind, colorValue);
        this.Annotation2().ysb(BorderEdge.Bottom).line.Tint(tint);
        this.MarkChanged(RecordKind4.BottomBorder);
        break;
      case 1:
        if (value != null)
          this.Annotation2().ysb(BorderEdge.DiagonalDown).Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().ysb(BorderEdge.DiagonalDown).line.SetColor(colorKind, colorValue);
        this.Annotation2().ysb(BorderEdge.DiagonalDown).line.Tint(tint);
        this.MarkChanged(RecordKind4.DiagonalDown);
        break;
      case 2:
        if (value != null)
          this.Annotation2().ysb(BorderEdge.DiagonalUp).Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().ysb(BorderEdge.DiagonalUp).line.SetColor(colorKind, colorValue);
        this.Annotation2().ysb(BorderEdge.DiagonalUp).line.Tint(tint);
        this.MarkChanged(RecordKind4.DiagonalUp);
        break;
      case 3:
        if (value != null)
          this.Annotation2().ysb(BorderEdge.Left).Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().ysb(BorderEdge.Left).line.SetColor(colorKind, colorValue);
        this.Annotation2().ysb(BorderEdge.Left).line.Tint(tint);
        this.MarkChanged(RecordKind4.LeftBorder);
        break;
      case 4:
        if (value != null)
          this.Annotation2().ysb(BorderEdge.Right).Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().ysb(BorderEdge.Right).line.SetColor(colorKind, colorValue);
        this.Annotation2().ysb(BorderEdge.Right).line.Tint(tint);
        this.MarkChanged(RecordKind4.RightBorder);
        break;
      case 5:
        if (value != null)
          this.Annotation2().ysb(BorderEdge.Top).Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().ysb(BorderEdge.Top).line.SetColor(colorKind, colorValue);
        this.Annotation2().ysb(BorderEdge.Top).line.Tint(tint);
        this.MarkChanged(RecordKind4.TopBorder);
        break;
      case 6:
      {
        if (value != null)
          this.Annotation2().Style = CellTokenMapper.ParseKind(value);
        ColorValue2 color = new ColorValue2(false);
        color.SetColor(colorKind, colorValue);
        color.Tint(tint);
        this.Annotation2().ysb(BorderEdge.DiagonalDown).line = color;
        this.Annotation2().ysb(BorderEdge.DiagonalUp).line = color;
        this.MarkChanged(RecordKind4.DiagonalLines);
        break;
      }
      case 7:
        this.Annotation2().Outline = new BorderFormat(this.Annotation2(), BorderEdge.Outline);
        if (value != null)
          this.Annotation2().Outline.Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().Outline.line.SetColor(colorKind, colorValue);
        this.Annotation2().Outline.line.Tint(tint);
        this.MarkChanged(RecordKind4.OutlineBorder);
        break;
      case 8:
        this.Annotation2().Diagonal = new BorderFormat(this.Annotation2(), BorderEdge.Diagonal);
        if (value != null)
          this.Annotation2().Diagonal.Style(CellTokenMapper.ParseKind(value));
        this.Annotation2().Diagonal.line.SetColor(colorKind, colorValue);
        this.Annotation2().Diagonal.line.Tint(tint);
        this.MarkChanged(RecordKind4.DiagonalBorder);
        break;
    }
  }

  /// <summary>
  /// Builds one tinted color and assigns it: target 0 to the font's formatData, 1 to FillProps, 2
  /// to ForeProps, each with its change bit. Any other target discards the color.
  /// </summary>
  internal void SetRangeValue(int target, FormulaErrorKind colorKind, int colorValue, double tint)
  {
    ColorValue2 color = new ColorValue2(false);
    color.SetColor(colorKind, colorValue);
    color.Tint(tint);
    switch (target)
    {
      case 0:
        // Rules() creates the font first if this record has none.
        this.Rules().formatData = color;
        this.MarkChanged(RecordKind4.FontColor);
        break;
      case 1:
        this.FillProps = color;
        this.MarkChanged(RecordKind4.BackColor);
        break;
      case 2:
        this.ForeProps = color;
        this.MarkChanged(RecordKind4.ForeColor);
        break;
    }
  }
}
