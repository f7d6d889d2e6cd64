// Other names under which the callers (table and chart style factories, style merger, record copier) call members of
// FontInfo2: each forwards to the member of FontInfo2.cs that does the work.
internal partial class FontInfo2
{
  // Bold or not (weight 700 / 400).
  internal void ntl(bool value) => this.IsBold = value;

  internal void vjc(bool value) => this.IsBold = value;

  internal void SetBold(bool value) => this.IsBold = value;

  internal void SetEnabled(bool value) => this.IsBold = value;

  internal void SetFlag(bool value) => this.IsBold = value;

  // Colour (RGB; an empty colour is the automatic one).
  internal void SetColor(System.Drawing.Color value) => this.Color = value;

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

  // Font name.
  internal void SetFontName(string name) => this.SetName(name);

  // Size in points.
  internal void vjc(double size) => this.SetSize(size);
}
