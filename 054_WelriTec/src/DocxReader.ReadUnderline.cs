/*
 * Copies run-property attributes from the "w" namespace onto a CharacterFormat: vertical
 * alignment, underline style and color, and the four font slots with their theme references. It
 * also has helpers that turn locale text into LocaleIDs values and shading pattern names into
 * TextureStyle values. Each Read method reads attributes from the element the XmlReader is on.
 * ReadFonts also asks document.Themes for theme font names. Unknown values are handled differently
 * by each method: vertical alignment keeps its current value, while underline, texture and font
 * hint fall back to None, TextureNone or Default.
 */
using System;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    private void ReadSubSuperScript(XmlReader reader, CharacterFormat format)
    {
        //for "vertAlign" node "parser and set the format Element
        string val = reader.GetAttribute("val", this.namespaceUris["w"]);
        // A null or unrecognised value matches no case, so SubSuperScript keeps its previous
        // value. ReadUnderline behaves differently and resets to None.
        switch (val)
        {
            case "superscript":
                format.SubSuperScript = SubSuperScript.SuperScript;
                break;
            case "subscript":
                format.SubSuperScript = SubSuperScript.SubScript;
                break;
            case "baseline":
                format.SubSuperScript = SubSuperScript.None;
                break;
        }
    }
    /// <summary>
    /// Hyphens become underscores before the check against the enum's member names, so "en-US" is
    /// tested as "en_US". The string overload of Enum.IsDefined matches names only and is
    /// case-sensitive. Null or empty text returns false.
    /// </summary>
    private bool IsLocaleId(string localeText)
    {
        if (string.IsNullOrEmpty(localeText))
            return false;
        string localeName = localeText.Replace('-', '_');
        return Enum.IsDefined(typeof(LocaleIDs), localeName);
    }
    /// <summary>
    /// Returns -1 for null or empty text. Other text is converted the same way as in IsLocaleId and
    /// then parsed.
    /// </summary>
    private int GetLocaleId(string localeText)
    {
        if (string.IsNullOrEmpty(localeText))
            return -1;
        string localeName = localeText.Replace('-', '_');
        // Enum.Parse throws ArgumentException for a name the enum does not define, so call
        // IsLocaleId first. Numeric text such as "1033" parses as that number even if no member
        // has that value.
        return (int)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), localeName);
    }

    /// <summary>
    /// Maps a shading pattern name to a TextureStyle. The truncated names stand for fractional
    /// percentages: "pct12" gives 12.5, "pct37" gives 37.5, "pct62" gives 62.5 and "pct87" gives
    /// 87.5 percent. Null, "clear" and any unlisted name fall to the default, TextureNone.
    /// </summary>
    private TextureStyle ParseTextureStyle(string value)
    {
        switch (value)
        {
            case "pct10":
                return TextureStyle.Texture10Percent;
            case "pct12":
                return TextureStyle.Texture12Pt5Percent;
            case "pct15":
                return TextureStyle.Texture15Percent;
            case "pct20":
                return TextureStyle.Texture20Percent;
            case "pct25":
                return TextureStyle.Texture25Percent;
            case "pct30":
                return TextureStyle.Texture30Percent;
            case "pct35":
                return TextureStyle.Texture35Percent;
            case "pct37":
                return TextureStyle.Texture37Pt5Percent;
            case "pct40":
                return TextureStyle.Texture40Percent;
            case "pct45":
                return TextureStyle.Texture45Percent;
            case "pct5":
                return TextureStyle.Texture5Percent;
            case "pct50":
                return TextureStyle.Texture50Percent;
            case "pct55":
                return TextureStyle.Texture55Percent;
            case "pct60":
                return TextureStyle.Texture60Percent;
            case "pct62":
                return TextureStyle.Texture62Pt5Percent;
            case "pct65":
                return TextureStyle.Texture65Percent;
            case "pct70":
                return TextureStyle.Texture70Percent;
            case "pct75":
                return TextureStyle.Texture75Percent;
            case "pct80":
                return TextureStyle.Texture80Percent;
            case "pct85":
                return TextureStyle.Texture85Percent;
            case "pct87":
                return TextureStyle.Texture87Pt5Percent;
            case "pct90":
                return TextureStyle.Texture90Percent;
            case "pct95":
                return TextureStyle.Texture95Percent;
            case "darkDiagonalCross":
                return TextureStyle.TextureDarkDiagonalCross;
            case "darkDiagonalDown":
                return TextureStyle.TextureDarkDiagonalDown;
            case "darkDiagonalUp":
                return TextureStyle.TextureDarkDiagonalUp;
            case "darkHorizontal":
                return TextureStyle.TextureDarkHorizontal;
            case "darkVertical":
                return TextureStyle.TextureDarkVertical;
            case "diagonalCross":
                return TextureStyle.TextureDiagonalCross;
            case "diagonalDown":
                return TextureStyle.TextureDiagonalDown;
            case "diagonalUp":
                return TextureStyle.TextureDiagonalUp;
            case "horizontal":
                return TextureStyle.TextureHorizontal;
            case "reverseDiagonalDown":
                return TextureStyle.TextureCross;
            case "reverseDiagonalUp":
                return TextureStyle.TextureDarkCross;
            case "solid":
                return TextureStyle.TextureSolid;
            case "vertical":
                return TextureStyle.TextureVertical;
            default:
                return TextureStyle.TextureNone;
        }
    }
    /// <summary>
    /// Sets UnderlineStyle from the val attribute, then sets UnderlineColor from the optional color
    /// attribute.
    /// </summary>
    private void ReadUnderline(XmlReader reader, CharacterFormat format)
    {
        string val = reader.GetAttribute("val", this.namespaceUris["w"]);
        // When val is missing the method returns early, so the format is untouched and any color
        // attribute on the element is not read.
        if (val == null)
        {
            return;
        }
        switch (val)
        {
            case "single":
                format.UnderlineStyle = UnderlineStyle.Single;
                break;
            case "words":
                format.UnderlineStyle = UnderlineStyle.Words;
                break;
            case "double":
                format.UnderlineStyle = UnderlineStyle.Double;
                break;
            case "dotted":
                format.UnderlineStyle = UnderlineStyle.Dotted;
                break;
            case "thick":
                format.UnderlineStyle = UnderlineStyle.Thick;
                break;
            case "dash":
                format.UnderlineStyle = UnderlineStyle.Dash;
                break;
            case "dotDash":
                format.UnderlineStyle = UnderlineStyle.DotDash;
                break;
            case "dotDotDash":
                format.UnderlineStyle = UnderlineStyle.DotDotDash;
                break;
            case "wave":
                format.UnderlineStyle = UnderlineStyle.Wavy;
                break;
            case "dashLong":
                format.UnderlineStyle = UnderlineStyle.DashLong;
                break;
            case "dottedHeavy":
                format.UnderlineStyle = UnderlineStyle.DottedHeavy;
                break;
            case "dashedHeavy":
                format.UnderlineStyle = UnderlineStyle.DashHeavy;
                break;
            case "dashLongHeavy":
                format.UnderlineStyle = UnderlineStyle.DashLongHeavy;
                break;
            case "dashDotHeavy":
                format.UnderlineStyle = UnderlineStyle.DotDashHeavy;
                break;
            case "dashDotDotHeavy":
                format.UnderlineStyle = UnderlineStyle.DotDotDashHeavy;
                break;
            case "wavyHeavy":
                format.UnderlineStyle = UnderlineStyle.WavyHeavy;
                break;
            case "wavyDouble":
                format.UnderlineStyle = UnderlineStyle.WavyDouble;
                break;
            // Any value not listed, "none" included, explicitly clears the underline. This
            // overrides a style set earlier on the same format.
            default:
                format.UnderlineStyle = UnderlineStyle.None;
                break;
        }
        // UnderlineColor is changed only when a color attribute is present. Otherwise an earlier
        // color stays in place.
        string fontcolor = reader.GetAttribute("color", this.namespaceUris["w"]);
        if (fontcolor != null)
        {
            format.UnderlineColor = ParseColor(fontcolor);
        }
    }

    /// <summary>
    /// Walks every attribute by index and dispatches on LocalName. The prefix is ignored, so the
    /// match depends only on the local name, compared case-sensitively.
    /// </summary>
    private void ReadFonts(XmlReader reader, CharacterFormat format)
    {
        for (int index = 0; index < reader.AttributeCount; ++index)
        {
            // After the loop the reader is left on the last attribute, not on the element.
            reader.MoveToAttribute(index);
            switch (reader.LocalName)
            {
                case "ascii":
                    // GetAttribute(index) reads the value of the attribute the reader has just
                    // moved to.
                    string ascii = reader.GetAttribute(index);
                    format.FontNameAscii = ascii;
                    break;
                case "hAnsi":
                    string hAnsi = reader.GetAttribute(index);
                    format.FontNameNonFarEast = hAnsi;
                    break;
                case "eastAsia":
                    string eastAsia = reader.GetAttribute(index);
                    format.FontNameFarEast = eastAsia;
                    break;
                case "cs":
                    string complexScript = reader.GetAttribute(index);
                    format.FontNameBidi = complexScript;
                    break;
                // Theme attributes always store the theme name. They replace the direct font name
                // only when themes are loaded and the lookup returns a non-empty name. Attributes
                // are handled in document order, so with ascii="Arial" followed by asciiTheme
                // resolving to a theme font, the theme font wins; with the order reversed, Arial
                // wins.
                case "asciiTheme":
                    string asciiTheme = reader.GetAttribute(index);
                    format.AsciiTheme = asciiTheme;
                    if (document.Themes != null)
                    {
                        // The ascii and hAnsi lookups pass FontTypeHint.Default. The eastAsia
                        // lookup passes EastAsia and the cstheme lookup passes ComplexScript.
                        string asciiFont = document.Themes.GetFontName(asciiTheme, FontTypeHint.Default);
                        if (!string.IsNullOrEmpty(asciiFont))
                        {
                            format.FontNameAscii = asciiFont;
                        }
                    }
                    break;
                case "hAnsiTheme":
                    string hAnsiTheme = reader.GetAttribute(index);
                    // The hAnsi theme fills FontNameNonFarEast, the same slot as the direct hAnsi
                    // attribute.
                    format.HAnsiTheme = hAnsiTheme;
                    if (document.Themes != null)
                    {
                        string hAnsiFont = document.Themes.GetFontName(hAnsiTheme, FontTypeHint.Default);
                        if (!string.IsNullOrEmpty(hAnsiFont))
                        {
                            format.FontNameNonFarEast = hAnsiFont;
                        }
                    }
                    break;
                case "eastAsiaTheme":
                    string eastAsiaTheme = reader.GetAttribute(index);
                    format.EastAsiaTheme = eastAsiaTheme;
                    if (document.Themes != null)
                    {
                        string eastAsiaFont = document.Themes.GetFontName(eastAsiaTheme, FontTypeHint.EastAsia);
                        if (!string.IsNullOrEmpty(eastAsiaFont))
                        {
                            format.FontNameFarEast = eastAsiaFont;
                        }
                    }
                    break;
                case "cstheme":
                    string csTheme = reader.GetAttribute(index);
                    // The resolved theme font goes into FontNameBidi, the slot the direct cs
                    // attribute also writes.
                    format.CsTheme = csTheme;
                    if (document.Themes != null)
                    {
                        string bidiFont = document.Themes.GetFontName(csTheme, FontTypeHint.ComplexScript);
                        if (!string.IsNullOrEmpty(bidiFont))
                        {
                            format.FontNameBidi = bidiFont;
                        }
                    }
                    break;
                // Only "eastAsia" and "cs" select a specific hint. Any other value, or an empty
                // one, sets Default, which replaces a hint set earlier.
                case "hint":
                    string str = reader.GetAttribute(index);
                    switch (str)
                    {
                        case "eastAsia":
                            format.FontTypeHint = FontTypeHint.EastAsia;
                            break;
                        case "cs":
                            format.FontTypeHint = FontTypeHint.ComplexScript;
                            break;
                        default:
                            format.FontTypeHint = FontTypeHint.Default;
                            break;
                    }
                    break;
                // Attributes not listed are skipped without changing the format.
                default:
                    break;
            }
        }
    }
}
