// Other names under which the callers (built-in table-style factories, style merger, record copier) call members of
// CellFormat7: each forwards to the member of CellFormat7.cs that does the work. The colour kinds carry the codes of
// FormulaErrorKind (none 0, automatic 1, RGB 2, indexed 3, theme 4; see ColorKind.cs).
internal partial class CellFormat7
{
  // Fill pattern of the format.
  internal void apam(FillPattern3 value) => this.PatternKind(value);

  internal void SetFillPattern(FillPattern3 value) => this.PatternKind(value);

  internal void SetStyle(FillPattern3 value) => this.PatternKind(value);

  internal FillPattern3 apaq() => this.PatternKind();

  // Colour of the font (0), fill background (1) or fill foreground (2).
  internal void apam(int target, ColorKind colorKind, int colorValue, double tint)
  {
    this.SetRangeValue(target, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  internal void SetColor(int target, ColorKind colorKind, int colorValue, double tint)
  {
    this.SetRangeValue(target, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  internal void SetStyle(int target, ColorKind colorKind, int colorValue, double tint)
  {
    this.SetRangeValue(target, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  // Line style (by its name) and colour of a border edge (0 bottom .. 8 diagonal).
  internal void apam(int kind, string value, ColorKind colorKind, int colorValue, double tint)
  {
    this.SetCustomValue(kind, value, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  internal void SetColor(int kind, string value, ColorKind colorKind, int colorValue, double tint)
  {
    this.SetCustomValue(kind, value, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  internal void SetStyle(int kind, string value, ColorKind colorKind, int colorValue, double tint)
  {
    this.SetCustomValue(kind, value, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  internal void SetBorder(int kind, string value, ColorKind colorKind, int colorValue, double tint)
  {
    this.SetCustomValue(kind, value, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  // The same by the edge (TableStyleFactory.CreateTableStyleVariant1): the edges in SetCustomValue's order (the border slots of CellBorders),
  // 63 and 64 being its kinds 7 and 8.
  internal void apam(BorderEdge edge, string value, ColorKind colorKind, int colorValue, double tint)
  {
    int kind;
    switch (edge)
    {
      case BorderEdge.Bottom: kind = 0; break;
      case BorderEdge.DiagonalDown: kind = 1; break;
      case BorderEdge.DiagonalUp: kind = 2; break;
      case BorderEdge.Left: kind = 3; break;
      case BorderEdge.Right: kind = 4; break;
      case BorderEdge.Top: kind = 5; break;
      case BorderEdge.AllEdges: kind = 7; break;
      case BorderEdge.Edge64: kind = 8; break;
      default: return;
    }
    this.SetCustomValue(kind, value, (FormulaErrorKind) (int) colorKind, colorValue, tint);
  }

  // The six "apply" bits of the format (number format, font, alignment, borders, fill, protection): 0 none, 252 all.
  internal void apam(byte value) => this.Flags(value);

  internal void apam(CellFormat7 source) => this.CopyFrom(source);

  // The six "apply" bits one by one (as Merge reads them: 4 number format, 8 font, 16 alignment, 32 borders, 64 fill,
  // 128 protection): the style merger's and style readers' names.
  internal bool apbd() => this.HasBottomBorder();

  internal bool apbe() => this.HasLeftBorder();

  internal bool apay() => this.HasDiagonal();

  internal bool apbc() => this.HasPattern();

  internal void apax(bool value) => this.HasTopBorder(value);

  internal void apaj(bool value) => this.HasBottomBorder(value);

  internal void apbf(bool value) => this.HasLeftBorder(value);

  internal void apav(bool value) => this.HasRightBorder(value);

  internal void apat(bool value) => this.HasDiagonal(value);

  internal void apbi(bool value) => this.HasPattern(value);

  // Index of the parent (style) format.
  internal int apax() => this.SheetIndex();

  // Font of the format.
  internal FontInfo2 apbm() => this.Rules();

  internal FontInfo2 GetFont() => this.Rules();

  internal FontInfo2 GetOrCreateFont() => this.Rules();

  internal FontInfo2 SetFont() => this.Rules();

  // Colours of the fill: FillProps (marked BackColor, written as the fill's first colour), ForeProps (ForeColor).
  internal ColorValue2 amhr
  {
    get { return this.ForeProps; }
    set { this.ForeProps = value; }
  }

  internal ColorValue2 aozs
  {
    get { return this.FillProps; }
    set { this.FillProps = value; }
  }

  internal ColorValue2 aozr
  {
    get { return this.ForeProps; }
    set { this.ForeProps = value; }
  }

  // Borders of the format (made on first use).
  internal CellBorders apar() => this.Annotation2();

  internal CellBorders Borders() => this.Annotation2();

  internal CellBorders GetBorders() => this.Annotation2();

  internal CellBorders amir() => this.Annotation2();

  // Whether a property is set in the format, and marking it set.
  internal bool amim(RecordKind4 kind) => this.IsChanged(kind);

  internal void amij(RecordKind4 kind) => this.MarkChanged(kind);

  internal bool apam(RecordKind4 kind) => this.IsChanged(kind);

  internal bool HasProperty(RecordKind4 kind) => this.IsChanged(kind);

  internal bool IsSpecified(RecordKind4 kind) => this.IsChanged(kind);

  internal bool HasFlag(RecordKind4 kind) => this.IsChanged(kind);

  internal bool IsSet(RecordKind4 kind) => this.IsChanged(kind);

  internal bool HasOption(RecordKind4 kind) => this.IsChanged(kind);

  internal void SetApplied(RecordKind4 kind) => this.MarkChanged(kind);

  internal void apaj(RecordKind4 kind) => this.MarkChanged(kind);

  internal void SetOption(RecordKind4 kind) => this.MarkChanged(kind);

  internal void SetModified(RecordKind4 kind) => this.MarkChanged(kind);

  internal void SetFlag(RecordKind4 kind) => this.MarkChanged(kind);

  internal bool IsPropertySet(RecordKind4 kind) => this.IsChanged(kind);

  // Text rotation in degrees (255 vertical text), indent level, number format index and the horizontal alignment code
  // (the XF record's three low bits: 0 general, 1 left, 2 center ... 7 distributed) under the names the alignment
  // record (Spire.cs PageRecord), the cell renderer and the formula text converter give them.
  internal int apbn() => this.Rotation();

  internal void apav(int value) => this.Rotation(value);

  internal int apbk() => this.Indent();

  internal void apao(int value) => this.Indent(value);

  internal void apap(int value) => this.SetIndentRaw(value);

  internal int apbs() => this.TagId();

  internal int GetNumberFormatIndex() => this.TagId();

  internal void SetNumberFormatIndex(int value) => this.TagId(value);

  // Number format text (null or empty clears it), and the indent, as the BIFF8 XF reader sets them.
  internal void SetNumberFormat(string value) => this.Name2(value);

  internal void SetIndent(int value) => this.Indent(value);

  // Reading order (LockMode: context, left-to-right, right-to-left), as the XF readers and writers name it.
  internal LockMode amjy() => this.ReadingOrder();

  internal LockMode LockState() => this.ReadingOrder();

  internal void LockState(LockMode value) => this.ReadingOrder(value);

  internal void SetLockMode(LockMode value) => this.ReadingOrder(value);

  internal void SetReadingOrder(LockMode value) => this.ReadingOrder(value);

  // Index of the parent (style) format, as the style table builder names it.
  internal int GetParentIndex() => this.SheetIndex();

  internal string apbw() => this.NameRaw();

  internal Alignment2 apbq() => (Alignment2) (this.alignment & 7);

  // The pattern's second colour under the callers' other names: ForeProps (bits 7-13 of the XF pattern colours, which
  // RecordWriter5 writes from BackFillProps; made as a system colour like ForeColorProps; CellRangeScanner copies
  // BackgroundProps as the fill background and makes it the fill colour FillProps only for a solid fill).
  internal ColorValue2 BackgroundProps
  {
    get { return this.ForeProps; }
    set { this.ForeProps = value; }
  }

  internal ColorValue2 BackFillProps
  {
    get { return this.ForeProps; }
    set { this.ForeProps = value; }
  }

  internal ColorValue2 ForeColorProps
  {
    get { return this.ForeProps; }
    set { this.ForeProps = value; }
  }

  // The "changed" bits (borders from 0x01000000 up) that BorderFormat sets when an edge changes.
  internal uint EdgeMask
  {
    get { return this.changeFlags; }
    set { this.changeFlags = value; }
  }
}
