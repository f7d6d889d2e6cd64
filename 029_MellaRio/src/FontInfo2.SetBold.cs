// Other names under which the callers (table and chart style factories, style merger, record copier) call members of
// FontInfo2: each forwards to the member of FontInfo2.cs that does the work.
internal partial class FontInfo2
{
  // Bold or not (weight 700 / 400).
  internal void ntl(bool value) => this.SetIsBold(value);

  internal void vjc(bool value) => this.SetIsBold(value);

  internal void SetBold(bool value) => this.SetIsBold(value);

  internal void SetEnabled(bool value) => this.SetIsBold(value);

  internal void SetFlag(bool value) => this.SetIsBold(value);

  // Colour of the font (the field the Color property sets).
  internal ColorValue2 vig
  {
    get { return this.formatData; }
    set { this.formatData = value; }
  }

  internal ColorValue2 nsr
  {
    get { return this.formatData; }
    set { this.formatData = value; }
  }

  // Size in points.
  internal void vjc(double size) => this.SetSize(size);

  // The font properties the record copier (vj*/vi* names) and the style merger (nt*/nu* names) copy one by one, in the
  // same order in both: name with its font scheme (ConnectorKind2), size, italic, bold, underline, strikeout.
  internal string vja() => this.FontName();

  internal string ntk() => this.FontName();

  internal ConnectorKind2 vjw() => this.LineMode;

  internal ConnectorKind2 nuf() => this.LineMode;

  internal void viv(string name, ConnectorKind2 mode) => this.SetNameMode(name, mode);

  internal void ntf(string name, ConnectorKind2 mode) => this.SetNameMode(name, mode);

  internal void SetFontName(string name, ConnectorKind2 mode) => this.SetNameMode(name, mode);

  internal void SetName(string name, ConnectorKind2 mode) => this.SetNameMode(name, mode);

  internal double vjp() => this.Size();

  internal double nty() => this.Size();

  internal void ntl(double size) => this.SetSize(size);

  internal bool viz() => this.IsItalic();

  internal bool ntj() => this.IsItalic();

  internal void vja(bool value) => this.SetIsItalic(value);

  internal void ntk(bool value) => this.SetIsItalic(value);

  internal bool vjb() => this.IsBold();

  internal bool ntd() => this.IsBold();

  internal MellaRio.FontUnderlineType vjl() => this.UnderlineKind();

  internal MellaRio.FontUnderlineType ntv() => this.UnderlineKind();

  internal void viv(MellaRio.FontUnderlineType value) => this.SetUnderlineKind(value);

  internal void ntf(MellaRio.FontUnderlineType value) => this.SetUnderlineKind(value);

  // Super/subscript (FontScript in both lists): the offset from the baseline, which holds both.
  internal int vjh() => this.RawScriptOffset;

  internal int ntr() => this.RawScriptOffset;

  internal void vit(int value) => this.RawScriptOffset = value;

  internal void ntm(int value) => this.RawScriptOffset = value;

  internal bool vjf() => this.IsStrikeout();

  internal bool ntp() => this.IsStrikeout();

  internal void vjb(bool value) => this.SetIsStrikeout(value);

  internal void ntd(bool value) => this.SetIsStrikeout(value);

  // Font scheme (none / major / minor), the style builders' name for LineMode.
  internal ConnectorKind2 FontScheme() => this.LineMode;

  // The record readers' and built-in style builders' setters.
  internal void SetItalic(bool value) => this.SetIsItalic(value);

  internal void SetStrikeout(bool value) => this.SetIsStrikeout(value);

  internal void SetSuperscript(bool value) => this.IsSuperscript(value);

  internal void SetSubscript(bool value) => this.IsSubscript(value);

  internal void SetUnderline(MellaRio.FontUnderlineType value) => this.SetUnderlineKind(value);

  // Underlined (single) or not.
  internal void SetUnderline(bool value) => this.SetUnderlineKind(value ? MellaRio.FontUnderlineType.Single : MellaRio.FontUnderlineType.None);

  internal void SetWeight(int value) => this.Weight = value;

  internal void SetFamily(int value) => this.FontFamily = (byte) value;

  internal System.Drawing.Color GetColor() => this.Color();

  internal ColorValue2 FontColor => this.formatData;

  // Colour (RGB), as the chart and table style factories set it.
  internal void viv(System.Drawing.Color value) => this.SetColor(value);
}
