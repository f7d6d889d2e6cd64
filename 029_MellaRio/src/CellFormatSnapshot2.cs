/// <summary>
/// Holds a detached copy of one FontInfo2's color, style flags, font name, size and underline kind,
/// taken once at construction, and exposes each value through a getter and a setter overload of the
/// same name; the setters change only this snapshot and leave Source as it was.
/// </summary>
internal class CellFormatSnapshot2
{
  private System.Drawing.Color fillColor;

  private bool isLocked;

  private bool isWrapped;

  private bool isItalic;

  private bool isUnderlined;

  private bool isBold;

  private string fontName;

  private double fontSize;

  private MellaRio.FontUnderlineType border;

  internal FontInfo2 Source;

  /// <summary>
  /// Stays true when no font or a null font is given; otherwise it takes the result of
  /// font.formatData.fqf().
  /// </summary>
  internal bool UseDefaults = true;

  internal CellFormatSnapshot2()
  {
  }

  internal CellFormatSnapshot2(FontInfo2 font)
  {
    // A null font is not an error: every field keeps its default and Source stays null.
    bool flag = font == null;
    if (!flag)
    {
      this.Source = font;
      this.UseDefaults = font.formatData.fqf();
      this.fillColor = font.Color();
      // The flags map bold, italic, strikeout, subscript and superscript onto isLocked through
      // isBold in that order, so IsLocked() returns the font's bold flag and IsBold() its
      // superscript flag.
      this.isLocked = font.IsBold();
      this.isWrapped = font.IsItalic();
      this.isItalic = font.IsStrikeout();
      this.isUnderlined = font.IsSubscript();
      this.isBold = font.IsSuperscript();
      this.fontName = font.FontName();
      this.fontSize = font.Size();
      this.border = font.UnderlineKind();
    }
  }

  internal System.Drawing.Color FillColor()
  {
    return this.fillColor;
  }

  internal void FillColor(System.Drawing.Color value)
  {
    this.fillColor = value;
  }

  internal bool IsLocked()
  {
    return this.isLocked;
  }

  internal void IsLocked(bool value)
  {
    this.isLocked = value;
  }

  internal bool IsWrapped()
  {
    return this.isWrapped;
  }

  internal void IsWrapped(bool value)
  {
    this.isWrapped = value;
  }

  internal bool IsItalic()
  {
    return this.isItalic;
  }

  internal void IsItalic(bool value)
  {
    this.isItalic = value;
  }

  internal bool IsUnderlined()
  {
    return this.isUnderlined;
  }

  internal void IsUnderlined(bool value)
  {
    this.isUnderlined = value;
  }

  internal bool IsBold()
  {
    return this.isBold;
  }

  internal void IsBold(bool value)
  {
    this.isBold = value;
  }

  internal string FontName()
  {
    return this.fontName;
  }

  internal void FontName(string value)
  {
    this.fontName = value;
  }

  internal double FontSize()
  {
    return this.fontSize;
  }

  internal void FontSize(double value)
  {
    this.fontSize = value;
  }

  internal MellaRio.FontUnderlineType Border()
  {
    return this.border;
  }

  internal void Border(MellaRio.FontUnderlineType value)
  {
    this.border = value;
  }
}
