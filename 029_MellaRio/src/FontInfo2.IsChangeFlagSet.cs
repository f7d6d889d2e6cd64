// Written from its callers, for the chart, comment and sheet-shape code that names the font
// FontFormat: src/FontFormat.cs (out) is a second rendering of FontInfo2 (the same fields, flag bits, change mask and
// BIFF FONT reader; owner Workbook2 where FontInfo2 holds the sheet list WorkbookContext, ColorSpec = ColorValue2), and
// the workbook font list fge() that both read holds FontInfo2, so FontFormat is FontInfo2. The callers use
// FontInfo2's names (the Workbook2 owner passes its sheet list, book.Sheets()); the names below are still called by
// the NodeFlag-typed change queries of TextBoxFormat (and of SheetShape, out).
global using FontFormat = global::FontInfo2;

internal partial class FontInfo2
{
  // FontFormat.IsChangeFlagSet/MarkChanged over the NodeFlag names: each NodeFlag case of FontFormat's switches is the
  // RecordKind4 case of FontInfo2's that tests or sets the same bit of the change mask; the flags FontFormat did not
  // list test false and mark no bit (Value0 is in neither switch) but still notify the owner.
  internal bool IsChangeFlagSet(NodeFlag flag) => this.ShouldNotify(FontKind(flag));

  internal void MarkChanged(NodeFlag flag) => this.RaiseChange(FontKind(flag));

  private static RecordKind4 FontKind(NodeFlag flag)
  {
    switch (flag)
    {
      case NodeFlag.Any: return RecordKind4.Any;
      case NodeFlag.Size: return RecordKind4.FontSize;
      case NodeFlag.FontName: return RecordKind4.FontName;
      case NodeFlag.PitchFamily: return RecordKind4.FontFamily;
      case NodeFlag.Charset: return RecordKind4.CharSet;
      case NodeFlag.Color: return RecordKind4.FontColor;
      case NodeFlag.Bold: return RecordKind4.FontWeight;
      case NodeFlag.Italic: return RecordKind4.Italic;
      case NodeFlag.Underline: return RecordKind4.Underline;
      case NodeFlag.Strikethrough: return RecordKind4.Strikeout;
      case NodeFlag.Subscript: return RecordKind4.Subscript;
      case NodeFlag.Superscript: return RecordKind4.Superscript;
      case NodeFlag.ScriptOffset: return RecordKind4.ScriptOffset;
      case NodeFlag.VerticalAlign: return RecordKind4.Baseline;
      case NodeFlag.Shadow: return RecordKind4.Outline;
      case NodeFlag.Condensed: return RecordKind4.Emboss;
      case NodeFlag.Extended: return RecordKind4.Engrave;
      default: return RecordKind4.Value0;
    }
  }
}
