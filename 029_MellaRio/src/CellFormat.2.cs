/*
 * Wraps one styled object, held as an untyped source plus a kind code, and gives it font, border,
 * fill, details and shadow sub-formats that are created lazily and take this instance as owner.
 * The kind code decides which concrete type the source is cast to in the four lookup switches, and
 * a kind that a switch does not list yields null. Peek accessors read a sub-format without
 * creating it, while the plain accessors allocate it on first use. Most Has checks and the clear
 * helpers read the fields directly, so they do not allocate. ApplyFromSource and ApplyToTarget
 * move one boolean between the source and the fill state in opposite directions.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class CellFormat
{
  private EvaluationContext context;
  internal object source;
  /// <summary>
  /// Chooses the cast applied to source in every kind switch; a kind that does not match the real
  /// type of source makes those casts throw InvalidCastException.
  /// </summary>
  internal CellKind5 kind;
  /// <summary>
  /// The sub-formats stay null until an accessor or a copy creates them, and several checks below
  /// treat null as absent without allocating.
  /// </summary>
  private FontFormat fontFormat;
  private BorderFormat2 borderFormat;
  private FillFormat fillFormat;
  private DetailsFormat details;
  private ShadowFormat shadowFormat;

  internal CellFormat(EvaluationContext context, object source, CellKind5 kind)
  {
    this.context = context;
    this.source = source;
    this.kind = kind;
  }

  internal CellFormat(SheetModel model, object source, CellKind5 kind)
  {
    // The context is taken from the model here rather than passed in, so both constructors leave
    // the same three fields set.
    this.context = model.apjq().fev();
    this.source = source;
    this.kind = kind;
  }

  [SpecialName]
  internal EvaluationContext GetOwner() => this.context;

  /// <summary>
  /// Returns the font format without creating it, so the result can be null; FontFormat() instead
  /// allocates on first call.
  /// </summary>
  internal FontFormat PeekFontFormat() => this.fontFormat;

  [SpecialName]
  internal FontFormat FontFormat()
  {
    if (this.fontFormat == null)
      this.fontFormat = new FontFormat(this);
    return this.fontFormat;
  }

  [SpecialName]
  internal void SetFontFormat(FontFormat value) => this.fontFormat = value;

  internal void ClearFontFormat() => this.fontFormat = (FontFormat) null;

  internal BorderFormat2 PeekBorderFormat() => this.borderFormat;

  [SpecialName]
  internal BorderFormat2 BorderFormat()
  {
    if (this.borderFormat == null)
      this.borderFormat = new BorderFormat2(this);
    return this.borderFormat;
  }

  [SpecialName]
  internal void SetBorderFormat(BorderFormat2 value) => this.borderFormat = value;

  internal FillFormat PeekFillFormat() => this.fillFormat;

  [SpecialName]
  internal FillFormat FillFormat()
  {
    if (this.fillFormat == null)
      this.fillFormat = new FillFormat(this);
    return this.fillFormat;
  }

  /// <summary>
  /// Copies only the fill, font and border parts that exist on other, each into a fresh instance
  /// owned by this, so the two never share a sub-format. Parts missing on other leave this
  /// instance's current parts untouched rather than clearing them.
  /// </summary>
  internal void CopyFrom(CellFormat other)
  {
    if (other.fillFormat != null)
    {
      this.fillFormat = new FillFormat(this);
      this.fillFormat.ppl(other.fillFormat);
    }
    if (other.fontFormat != null)
    {
      this.fontFormat = new FontFormat(this);
      this.fontFormat.pgr(other.fontFormat);
    }
    // Border is the last step, so this early return skips nothing.
    if (other.borderFormat == null)
      return;
    this.borderFormat = new BorderFormat2(this);
    this.borderFormat.phn(other.borderFormat);
  }

  /// <summary>
  /// Does the same three copies as CopyFrom, then copies the value object and style record read
  /// from other into the objects this kind exposes through GetDefaultValue and GetStyleRecordCopy.
  /// If this kind yields null there, that part is skipped without error.
  /// </summary>
  internal void CopyStyleFrom(CellFormat other)
  {
    if (other.fillFormat != null)
    {
      this.fillFormat = new FillFormat(this);
      this.fillFormat.ppl(other.fillFormat);
    }
    if (other.fontFormat != null)
    {
      this.fontFormat = new FontFormat(this);
      this.fontFormat.pgr(other.fontFormat);
    }
    if (other.borderFormat != null)
    {
      this.borderFormat = new BorderFormat2(this);
      this.borderFormat.phn(other.borderFormat);
    }
    if (other.GetValueObject() != null)
    {
      FillFormat2 defaultValue = this.GetDefaultValue();
      if (defaultValue != null)
        defaultValue.CopyFrom(other.GetValueObject());
    }
    if (other.GetStyleRecord() == null)
      return;
    CellValue4 target = this.GetStyleRecordCopy();
    if (target != null)
      target.CopyFrom(other.GetStyleRecord());
  }

  /// <summary>
  /// Pushes HasFillValue into the source for kinds 11, 8 and 5 only; every other kind does nothing.
  /// </summary>
  internal void ApplyToTarget()
  {
    if (this.kind == (CellKind5) 11)
      ((Book2) this.source).nzu(this.HasFillValue());
    else if (this.kind == (CellKind5) 8)
      ((Cell2) this.source).xbm(this.HasFillValue());
    else if (this.kind == (CellKind5) 5)
      ((CellRecord2) this.source).iim(this.HasFillValue());
  }

  /// <summary>
  /// Reverse of ApplyToTarget: reads the flag from the source for the same three kinds, and flag1
  /// records whether the kind is one of them.
  /// </summary>
  internal void ApplyFromSource()
  {
    bool flag1 = false;
    bool flag2 = false;
    if (this.kind == (CellKind5) 11)
    {
      flag1 = true;
      flag2 = ((Book2) this.source).nzt();
    }
    else if (this.kind == (CellKind5) 8)
    {
      flag1 = true;
      flag2 = ((Cell2) this.source).xct();
    }
    else if (this.kind == (CellKind5) 5)
    {
      flag1 = true;
      flag2 = ((CellRecord2) this.source).iim();
    }
    // Returning when the flag already matches avoids ApplyStyle, which calls ppl() on the fill
    // every time and, for true, overwrites the style values.
    if (!flag1 || this.HasFillValue() == flag2)
      return;
    this.ApplyStyle(flag2);
  }

  [SpecialName]
  internal bool HasFillValue() => this.fillFormat != null && this.fillFormat.pps() != null;

  [SpecialName]
  internal void ApplyStyle(bool value)
  {
    // Runs for both values and creates the fill format if it is absent; with false nothing else
    // happens.
    this.FillFormat().ppl();
    if (!value)
      return;
    CellStyle7 style = this.FillFormat().ppr();
    // The color is built on this instance's context and set to black before it is attached to the
    // style.
    CellsColor cellsColor = new CellsColor(this.context);
    cellsColor.bant.amzd((ColorKind) 2, Color.Black.ToArgb());
    style.aezi(cellsColor);
    style.aezb = 2700000;
    style.aezc = 35921;
    style.aeza = (AlignmentKind3) 2;
  }

  /// <summary>
  /// Creates the font format first if it does not exist.
  /// </summary>
  internal void ResetFontFormat() => this.FontFormat().pgr((FontKind) 2);

  /// <summary>
  /// Looks up the value object for the kind. Kinds 1 to 3, 6, 7 and 12 to 16 are not listed and
  /// return null, and for kind 10 the source itself is the result.
  /// </summary>
  internal FillFormat2 GetValueObject()
  {
    switch (this.kind)
    {
      case (CellKind5) 0:
        return ((CellFormat15) this.source).xhs();
      case (CellKind5) 4:
        return ((StyleWriter) this.source).ifc();
      case (CellKind5) 5:
        return ((CellRecord2) this.source).iiu();
      case (CellKind5) 8:
        // Cells whose shape passes IsSpecialShape yield null here, and the same check guards
        // GetDefaultValue.
        return this.IsSpecialShape((Cell2) this.source) ? (FillFormat2) null : ((Cell2) this.source).xbt();
      case (CellKind5) 9:
        return ((SessionContext) this.source).GetContent();
      case (CellKind5) 10:
        return (FillFormat2) this.source;
      case (CellKind5) 11:
        return ((Book2) this.source).nyw();
      default:
        return (FillFormat2) null;
    }
  }

  /// <summary>
  /// True when the shape type passes ofu or ofe (except type 43), passes ofr, or equals 57 or 58.
  /// Example: a type that passes ofe but equals 43 is true only if it also passes ofr.
  /// </summary>
  private bool IsSpecialShape(Cell2 cell)
  {
    CellChar shapeType = cell.xdc().ShapeType();
    bool matches = CharTests.ofu(shapeType) || CharTests.ofe(shapeType);
    bool flag = CharTests.ofr(shapeType);
    if (matches && shapeType != (CellChar) 43)
      return true;
    if (flag || shapeType == (CellChar) 57)
      return true;
    return shapeType == (CellChar) 58;
  }

  /// <summary>
  /// Counterpart of GetValueObject that CopyStyleFrom uses as its copy target. It handles the same
  /// kinds, and case 9 reads the Content property rather than calling GetContent.
  /// </summary>
  [SpecialName]
  internal FillFormat2 GetDefaultValue()
  {
    switch (this.kind)
    {
      case (CellKind5) 0:
        return ((CellFormat15) this.source).xhr();
      case (CellKind5) 4:
        return ((StyleWriter) this.source).iey();
      case (CellKind5) 5:
        return ((CellRecord2) this.source).iit();
      case (CellKind5) 8:
        return this.IsSpecialShape((Cell2) this.source) ? (FillFormat2) null : ((Cell2) this.source).xbs();
      case (CellKind5) 9:
        return ((SessionContext) this.source).Content;
      case (CellKind5) 10:
        return (FillFormat2) this.source;
      case (CellKind5) 11:
        return ((Book2) this.source).nyv();
      default:
        return (FillFormat2) null;
    }
  }

  /// <summary>
  /// Covers kinds 0 through 16. Kinds 6 and 7 return the source itself, and kinds 12 to 15 read the
  /// ShapeFormat through its Peek members.
  /// </summary>
  internal CellValue4 GetStyleRecord()
  {
    switch (this.kind)
    {
      case (CellKind5) 0:
        return ((CellFormat15) this.source).xil();
      case (CellKind5) 1:
        return ((CellFormat15) this.source).xjk();
      case (CellKind5) 2:
        return ((CellFormat15) this.source).xjm();
      case (CellKind5) 3:
        return ((ExtraSource) this.source).apgj();
      case (CellKind5) 4:
        return ((StyleWriter) this.source).ifd();
      case (CellKind5) 5:
        return ((CellRecord2) this.source).iis();
      case (CellKind5) 6:
        return (CellValue4) this.source;
      case (CellKind5) 7:
        return (CellValue4) this.source;
      case (CellKind5) 8:
        return ((Cell2) this.source).xbw();
      case (CellKind5) 9:
        return ((SessionContext) this.source).GetHeaders();
      case (CellKind5) 10:
        return ((ArraySource) this.source).lkp();
      case (CellKind5) 11:
        return ((Book2) this.source).nyu();
      case (CellKind5) 12:
        return ((ShapeFormat) this.source).PeekFill();
      case (CellKind5) 13:
        return ((ShapeFormat) this.source).PeekShadow();
      case (CellKind5) 14:
        return ((ShapeFormat) this.source).PeekOutline();
      case (CellKind5) 15:
        return ((ShapeFormat) this.source).PeekSoftEdge();
      case (CellKind5) 16:
        return ((Cell2) this.source).xep();
      default:
        return (CellValue4) null;
    }
  }

  [SpecialName]
  internal CellValue4 GetStyleRecordCopy()
  {
    switch (this.kind)
    {
      case (CellKind5) 0:
        return ((CellFormat15) this.source).xik();
      case (CellKind5) 1:
        return ((CellFormat15) this.source).xjl();
      case (CellKind5) 2:
        return ((CellFormat15) this.source).xjn();
      case (CellKind5) 3:
        return ((ExtraSource) this.source).apgd();
      case (CellKind5) 4:
        return ((StyleWriter) this.source).iex();
      case (CellKind5) 5:
        return ((CellRecord2) this.source).iir();
      case (CellKind5) 6:
        return (CellValue4) this.source;
      case (CellKind5) 7:
        return (CellValue4) this.source;
      case (CellKind5) 8:
        return ((Cell2) this.source).xbv();
      case (CellKind5) 9:
        return ((SessionContext) this.source).Headers;
      case (CellKind5) 10:
        return ((ArraySource) this.source).lkp();
      case (CellKind5) 11:
        return ((Book2) this.source).nyt();
      case (CellKind5) 12:
        return ((ShapeFormat) this.source).Fill();
      case (CellKind5) 13:
        return ((ShapeFormat) this.source).Shadow();
      case (CellKind5) 14:
        return ((ShapeFormat) this.source).Outline();
      case (CellKind5) 15:
        return ((ShapeFormat) this.source).GetOrCreateSoftEdge();
      case (CellKind5) 16:
        return ((Cell2) this.source).xeo();
      default:
        return (CellValue4) null;
    }
  }

  /// <summary>
  /// Creates the fill format on first use, unlike ClearFill and HasFill.
  /// </summary>
  [SpecialName]
  public StyleId FillFormatId() => this.FillFormat().ppn();

  public void ClearFill()
  {
    // Does nothing when no fill exists, so it never allocates one.
    if (this.fillFormat != null)
      this.fillFormat.ppl((StyleId) null);
  }

  public bool HasFill()
  {
    // Both ppo() calls must return non-null before arif() is reached.
    return this.fillFormat != null && this.fillFormat.ppo() != null && this.fillFormat.ppo().arif();
  }

  [SpecialName]
  public DetailsFormat Details()
  {
    if (this.details == null)
      this.details = new DetailsFormat(this);
    return this.details;
  }

  /// <summary>
  /// Returns true only when both a border and a font format exist, not when just one does.
  /// </summary>
  public bool HasFontOrBorder()
  {
    if (this.borderFormat == null)
      return false;
    return this.fontFormat != null;
  }

  public void ClearFontAndBorder()
  {
    this.fontFormat = (FontFormat) null;
    this.borderFormat = (BorderFormat2) null;
  }

  /// <summary>
  /// Returns 0.0 without allocating when no fill exists, while the setter below creates the fill.
  /// </summary>
  [SpecialName]
  public double FillWidth() => this.fillFormat == null ? 0.0 : this.FillFormat().ppx();

  [SpecialName]
  public void SetFillWidth(double value) => this.FillFormat().ppl(value);

  [SpecialName]
  public ShadowFormat ShadowFormat()
  {
    if (this.shadowFormat == null)
      this.shadowFormat = new ShadowFormat(this);
    return this.shadowFormat;
  }

  public void ResetFill()
  {
    if (this.fillFormat == null)
      return;
    this.fillFormat.ppl();
  }

  public bool HasStyleData()
  {
    // Reads pps() and ppq() without allocating the fill, and a non-null result from either one
    // counts.
    if (this.fillFormat == null)
      return false;
    CellStyle7 style = this.fillFormat.pps();
    CellFormat3 format = this.fillFormat.ppq();
    return style != null || format != null;
  }
}
