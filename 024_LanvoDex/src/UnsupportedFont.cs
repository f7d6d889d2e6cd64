/*
 * A font whose names and style are read from the lazily loaded FontFile2 instead of from font
 * data. Members that need parsed font data or charstrings throw SyntaxException, and SetFontData
 * ignores its argument. An ItemCounter built in the constructor serves as the encoding handler,
 * and FontCore.GetStringWidth checks for this type so widths come from the font file.
 */
using LanvoDex.General.Paper.Font.Common;
using System;

internal class UnsupportedFont : FontCore, Brush2
{
    private ItemCounter counter;
    internal UnsupportedFont(FontSource fontSource) : 
      base(fontSource)
    {
      this.counter = new ItemCounter(this);
    }

    /// <summary>
    /// Any inherited member that reads font data throws too, which is why the name members below go
    /// through the font file.
    /// </summary>
    internal override FontDataReader2 GetFontData()
    {
      throw new SyntaxException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 3));
    }

    internal override void SetFontData(FontDataReader2 value)
    {
    }

    public override FontDescriptorBase LoadFontDescriptor()
    {
      return base.LoadFontDescriptor();
    }

    public override string ComputeFontName()
    {
      return ((FontFile2) this.LoadFontFile()).GetFontName();
    }

    public override string ComputeFamilyName()
    {
      return ((FontFile2) this.LoadFontFile()).GetFamilyName();
    }

    public override string ComputeBaseName()
    {
      return ((FontFile2) this.LoadFontFile()).GetFullName();
    }

    public virtual FontStyle GetStyle()
    {
      return this.ComputeStyle();
    }

    public override FontHandler ResolveEncoding()
    {
      return (FontHandler) this.counter;
    }

    public override Viewport GetGlyphByName(string name)
    {
      throw new SyntaxException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
    }

    public override Viewport GetGlyphById(ChangeInfo glyphId)
    {
      throw new SyntaxException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1));
    }

    public override ChangeInfo[] ComputeGlyphs()
    {
      throw new SyntaxException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
    }

    /// <summary>
    /// Follows the same bold, italic and regular rules as FontCore, but uses the font file's full
    /// name and italic angle, with the tested substrings decoded at run time. A null full name
    /// gives Regular.
    /// </summary>
    private FontStyle ComputeStyle()
    {
      FontStyle fontStyle = default(FontStyle);
      string str = ((FontFile2) this.LoadFontFile()).GetFullName();
      if (str != null)
      {
        double num = ((FontFile2) this.LoadFontFile()).GetItalicAngle();
        string lower = str.ToLower();
        if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17)) != -1)
          fontStyle |= FontStyle.Bold;
        if (num != 0.0 || lower.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17)) != -1 || lower.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17)) != -1)
          fontStyle |= FontStyle.Italic;
      }
      if (fontStyle == default(FontStyle))
        fontStyle = FontStyle.Regular;
      return fontStyle;
    }
}
