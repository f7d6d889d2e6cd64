using System;
using System.Drawing;
using System.Drawing.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    private void ApplyStyleFlags(CharacterFormat charFormat, ref FontStyle fontStyle)
    {
        FontStyle tempFormattedStyle = charFormat.FontStyleEx;

        if ((tempFormattedStyle & FontStyle.Underline) != FontStyle.Underline)
        {
            if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
                fontStyle = fontStyle & ~FontStyle.Underline;
        }
        else
            fontStyle = fontStyle | FontStyle.Underline;

        if ((tempFormattedStyle & FontStyle.Italic) != FontStyle.Italic)
        {
            if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
                fontStyle = fontStyle & ~FontStyle.Italic;
        }
        else
            fontStyle = fontStyle | FontStyle.Italic;

        if ((tempFormattedStyle & FontStyle.Bold) != FontStyle.Bold)
        {
            if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
                fontStyle = fontStyle & ~FontStyle.Bold;
        }
        else
            fontStyle = fontStyle | FontStyle.Bold;

        if ((tempFormattedStyle & FontStyle.Strikeout) != FontStyle.Strikeout)
        {
            if ((fontStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
                fontStyle = fontStyle & ~FontStyle.Strikeout;
        }
        else
            fontStyle = fontStyle | FontStyle.Strikeout;       
    }

    /// <summary>
    /// Gets the format string based on char format.
    /// </summary>
    /// <param name="charFormat">The char format.</param>
    /// <returns>the format information</returns>
    private string BuildStyleSuffix(FontStyle charFormat)
    {
        // clear the Underline and Strikeout styles
        FontStyle charFormat2 = charFormat & ~FontStyle.Underline;
        charFormat2 &= ~FontStyle.Strikeout;

        string tmpstr = string.Empty;

        switch (charFormat2)
        {
            case FontStyle.Bold:
                tmpstr += "b";
                break;
            case FontStyle.Italic:
                tmpstr += "i";
                break;
            case FontStyle.Bold | FontStyle.Italic:
                tmpstr = "bi";
                break;
            default:
                break;
        }

        if ((charFormat & FontStyle.Underline) == FontStyle.Underline)
            tmpstr += "u";

        if ((charFormat & FontStyle.Strikeout) == FontStyle.Strikeout)
            tmpstr += "s";

        return tmpstr;
    }

    /// <summary>
    /// Gets the font style name.
    /// </summary>
    /// <param name="charFormat">The char format.</param>
    /// <returns>the font style name, or an empty string for the regular style</returns>
    private string GetStyleKeyword(FontStyle charFormat)
    {
        if ((charFormat & FontStyle.Bold) == FontStyle.Bold)
        {
            if (((charFormat & FontStyle.Italic) == FontStyle.Italic))
                return "BoldItalic";
            return "Bold";
        }
        else if ((charFormat & FontStyle.Italic) == FontStyle.Italic)
        {
            return "Italic";
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the string key for storing font instance(types: none, bold, italic, bold and italic)
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="size">The size.</param>
    /// <param name="style">The style.</param>
    /// <returns>The cache key.</returns>
    private string BuildFontKey(string name, float size, FontStyle style)
    {
        return name.ToLower() + "_" + size + this.BuildStyleSuffix(style);
    }

    /// <summary>
    /// Gets the font.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="size">The size.</param>
    /// <param name="fontStyle">The font style.</param>
    /// <param name="charFormat">The char format.</param>
    /// <returns>The font instance.</returns>
    private Font ResolveFont(string name, float size, FontStyle fontStyle, CharacterFormat charFormat)
    {
        return ResolveCachedFont2(name, name, size, fontStyle);
    }

    private Font ResolveCachedFont2(string name, string asciiName, float size, FontStyle fontStyle)
    {
        Font font = null;
        string key;
        string ascfontName;

        key = BuildFontKey(name, size, fontStyle);
        if (this.FormatedFontCollection().ContainsKey(key))
        {
            return this.FormatedFontCollection()[key];
        }

        font = FontFactory.CreateFont(name, size, fontStyle);
        ascfontName = name.ToLower();

        if (font.Name.ToLower() == "fallback font" || !font.Name.ToLower().Equals(ascfontName))
        {
            if (!string.IsNullOrEmpty(asciiName) && !name.Equals(asciiName))
            {
                font = FontFactory.CreateFont(asciiName, size, fontStyle);
                ascfontName = asciiName.ToLower();
            }
        }

        if ((font.Name.ToLower() == "fallback font" || !font.Name.ToLower().Equals(ascfontName))
            && this.EmbeddedFonts().Count > 0)
        {
            string familyName = !string.IsNullOrEmpty(asciiName) ? asciiName : name;
            string styledName = familyName.ToLower() + GetStyleKeyword(fontStyle);

            if (this.EmbeddedFonts().ContainsKey(styledName))
            {
                FontEntry entry = this.EmbeddedFonts()[styledName];
                PrivateFontCollection collection = entry.GetFontCollection();
                font = FontFactory.CreateFont(collection.Families[0], size, fontStyle);
            }
            else if (this.EmbeddedFonts().ContainsKey(familyName.ToLower()))
            {
                FontEntry entry = this.EmbeddedFonts()[familyName.ToLower()];
                PrivateFontCollection collection = entry.GetFontCollection();
                font = FontFactory.CreateFont(collection.Families[0], size, fontStyle);
            }
        }

        key = BuildFontKey(font.Name, size, fontStyle);
        if (!this.FormatedFontCollection().ContainsKey(key))
        {
            this.FormatedFontCollection().Add(key, font);
        }
        return font;
    }
		
    /// <summary>
    /// To get the mapped char format fonts
    /// </summary>
    /// <param name="charFormat">The char format.</param>
    /// <returns>The font for ASCII characters.</returns>
    internal Font GetFont(CharacterFormat charFormat)
    {
        return GetFontForCategory(charFormat, CharacterCategory.Ascii);
    }

    /// <summary>
    /// To get the mapped char format fonts
    /// </summary>
    /// <param name="charFormat">The char format.</param>
    /// <param name="type">The character category.</param>
    /// <returns>The font for the given character category.</returns>
    internal Font GetFontForCategory(CharacterFormat charFormat, CharacterCategory type)
    {
        float size = 0f;
        CharacterFormatInfo renderer = ((FormatHolder)charFormat).GetFormatInfo() as CharacterFormatInfo;
        RectangleF bound = new RectangleF();
        Font font = renderer.GetUsedFont();
        FontStyle formatStyle = font.Style;
        FontTypeHint hint = renderer.GetFontTypeHint();
        string fontName = GetFontNameFromStyle(renderer, hint);
        CharacterCategory characterType = type;
        switch(characterType)
        {
            case CharacterCategory.FarEast:
                {
                    fontName = renderer.GetFarEastFontName();
                    break;
                }
            case CharacterCategory.ComplexScript:
                {
                    fontName = renderer.GetComplexScriptFontName();
                    break;
                }
            default:
                {
                    if (characterType == CharacterCategory.Other && !charFormat.IdctHint)
                    {
                        fontName = renderer.GetOtherFontName();
                    }
                    break;
                }
        }

        size = this.AdjustScriptPosition(renderer.GetSubSuperScript(), font, ref bound);

        if (charFormat.CharStyleName != null && charFormat.CharStyleName.ToLower().Equals("endnote reference"))
        {
            if (charFormat.UnderlineStyle == UnderlineStyle.Single)
            {
                if ((this.CurrentRange == null || !this.IsInHyperlinkField(this.CurrentRange)) && !charFormat.HasKey(140))
                {
                    formatStyle = formatStyle | FontStyle.Underline;
                }
            }
        }

        if (this.PendingFlush && this.CurrentParagraph != null
            && this.CurrentParagraph.ListFormat.ListType == ListType.Numbered
            && this.CurrentParagraph.ListFormat.CurrentListLevel != null)
        {
            if (this.CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
            {
                formatStyle = formatStyle | FontStyle.Underline;
            }
            else
            {
                formatStyle = formatStyle & ~FontStyle.Underline;
            }
        }

        if (charFormat.Bidi && !string.IsNullOrEmpty(renderer.GetComplexScriptFontName())
            && renderer.GetBidiFontName() != charFormat.FontNameBidi)
        {
            fontName = renderer.GetComplexScriptFontName();
        }

        font = CreateStyledFont(fontName, size, formatStyle, charFormat);

        if (type == CharacterCategory.FarEast && !IsDefaultFont(font))
        {
            Font farEastFont = ResolveFarEastFontFromFormat(charFormat, font);
            if (farEastFont != null)
            {
                font = farEastFont;
            }
        }
        
        return font;
    }
    
    /// <summary>
    /// To get the used font size of rendered char format object
    /// </summary>
    /// <param name="textrange">The text range.</param>
    /// <returns>The font of the text range.</returns>
    internal Font GetRangeFont(TextRange textrange)
    {
        if (textrange == null)
        {
            throw new NullReferenceException("TextRange");
        }
        RectangleF bound = new RectangleF();
        return GetRangeFontWithBounds(textrange, ref bound);
    }

    /// <summary>
    /// To get the used font size of rendered char format object
    /// </summary>
    /// <param name="textrange">The text range.</param>
    /// <param name="bound">The bounds.</param>
    /// <returns>The font of the text range.</returns>
    internal Font GetRangeFontWithBounds(TextRange textrange, ref RectangleF bound)
    {
        if (textrange == null)
        {
            throw new NullReferenceException("CharacterFormat");
        }

        return GetRangeFontWithFormat(textrange, textrange.CharacterFormat, ref bound);
    }

    /// <summary>
    /// To get the used font size of rendered char format object
    /// </summary>
    /// <param name="textrange">The text range.</param>
    /// <param name="charFormat">The char format.</param>
    /// <param name="bound">The bounds.</param>
    /// <returns>The font of the text range.</returns>
    internal Font GetRangeFontWithFormat(TextRange textrange, CharacterFormat charFormat, ref RectangleF bound)
    {
        return ResolveRunFont(textrange, charFormat, ref bound, false);
    }
}
