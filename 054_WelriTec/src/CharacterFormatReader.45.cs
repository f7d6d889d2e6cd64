/*
 * Translates attribute strings read from character-formatting XML elements into values on a
 * CharacterFormat: texture names to TextureStyle, vertical-alignment and underline values to their
 * enums, and font attributes to per-script font names. Each Read method takes an XmlReader already
 * positioned on the element and writes straight into the format it is given. Attributes that are
 * missing or not recognized usually leave the format as it was, though the underline and font-hint
 * readers fall back to a default value. Theme font attributes are resolved through the document's
 * Themes, and locale names are turned into enum member names by swapping hyphens for underscores.
 */
using System;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatReader
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "Solid" or " 50%" is not recognized. Any value
        /// not listed, including null, falls through to TextureNone rather than throwing.
        /// Fractional shades use "Pt" in the member name, so "12.5%" gives Texture12Pt5Percent.
        /// </summary>
        private TextureStyle ParseTextureStyle(String value )
        {
            switch (value)
            {
                case "95%":
                    return TextureStyle.Texture95Percent;
                case "darkDiagonalUp":
                    return TextureStyle.TextureDarkDiagonalUp;
                case "80%":
                    return TextureStyle.Texture80Percent;
                case "20%":
                    return TextureStyle.Texture20Percent;
                case "diagonalCross":
                    return TextureStyle.TextureDiagonalCross;
                case "vertical":
                    return TextureStyle.TextureVertical;
                case "50%":
                    return TextureStyle.Texture50Percent;
                case "12.5%":
                    return TextureStyle.Texture12Pt5Percent;
                case "10%":
                    return TextureStyle.Texture10Percent;
                case "15%":
                    return TextureStyle.Texture15Percent;
                case "30%":
                    return TextureStyle.Texture30Percent;
                case "diagonalDown":
                    return TextureStyle.TextureDiagonalDown;
                case "diagonalUp":
                    return TextureStyle.TextureDiagonalUp;
                case "darkDiagonalDown":
                    return TextureStyle.TextureDarkDiagonalDown;
                case "55%":
                    return TextureStyle.Texture55Percent;
                case "45%":
                    return TextureStyle.Texture45Percent;
                case "87.5%":
                    return TextureStyle.Texture87Pt5Percent;
                case "37.5%":
                    return TextureStyle.Texture37Pt5Percent;
                case "25%":
                    return TextureStyle.Texture25Percent;
                case "35%":
                    return TextureStyle.Texture35Percent;
                case "40%":
                    return TextureStyle.Texture40Percent;
                case "5%":
                    return TextureStyle.Texture5Percent;
                case "85%":
                    return TextureStyle.Texture85Percent;
                case "darkVertical":
                    return TextureStyle.TextureDarkVertical;
                case "70%":
                    return TextureStyle.Texture70Percent;
                case "75%":
                    return TextureStyle.Texture75Percent;
                case "62.5%":
                    return TextureStyle.Texture62Pt5Percent;
                case "darkHorizontal":
                    return TextureStyle.TextureDarkHorizontal;
                case "65%":
                    return TextureStyle.Texture65Percent;
                case "horizontal":
                    return TextureStyle.TextureHorizontal;
                case "solid":
                    return TextureStyle.TextureSolid;
                case "60%":
                    return TextureStyle.Texture60Percent;
                case "90%":
                    return TextureStyle.Texture90Percent;
                case "darkDiagonalCross":
                    return TextureStyle.TextureDarkDiagonalCross;
                case "darkCross":
                    return TextureStyle.TextureDarkCross;
                case "cross":
                    return TextureStyle.TextureCross;
            }
            return TextureStyle.TextureNone;
        }
        
        private void ReadVerticalAlignment(XmlReader reader , WelriTec.Formatting.CharacterFormat format )
        {
            // The namespace for each attribute is looked up in namespaceUris using the attribute's
            // local name as the key.
            String value = reader.GetAttribute("val", namespaceUris["val"]);
            // A missing attribute returns early, so a value the format already holds is kept.
            if (value == null)
            {
                return;
            }
            // There is no default case, so an unrecognized value leaves SubSuperScript unchanged,
            // unlike ReadUnderline, which resets to None.
            switch (value)
            {
                case "subscript":
                    format.SubSuperScript = SubSuperScript.SubScript;
                    break;
                case "superscript":
                    format.SubSuperScript = SubSuperScript.SuperScript;
                    break;
                case "none":
                    format.SubSuperScript = SubSuperScript.None;
                    break;
            }
        }
        
        private void ReadUnderline(XmlReader reader , WelriTec.Formatting.CharacterFormat format )
        {
            String value = reader.GetAttribute("val", namespaceUris["val"]);
            if (value == null)
            {
                return;
            }
            // Several enum names differ from their XML values: "wave" gives Wavy, "dashedHeavy"
            // gives DashHeavy, "dashDotHeavy" gives DotDashHeavy and "dashDotDotHeavy" gives
            // DotDotDashHeavy.
            switch (value)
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
                // Any value not listed, such as "none" or a misspelling, clears the underline
                // style.
                default:
                    format.UnderlineStyle = UnderlineStyle.None;
                    break;
            }
            // The colour string is passed to ParseColor only when the attribute exists, so an
            // element with no colour keeps the previous UnderlineColor.
            String color = reader.GetAttribute("color", namespaceUris["color"]);
            if (color != null)
            {
                format.UnderlineColor = ParseColor(color);
            }
        }
        
        private void ReadFonts(XmlReader reader , WelriTec.Formatting.CharacterFormat format )
        {
            // The count is read once before the loop starts. Attributes are then visited in
            // document order, and a later one overwrites a font name set by an earlier one.
            int count = reader.AttributeCount;
            for (int index = 0; index < count; index++)
            {
                // Moving onto an attribute changes the reader's position, and the loop leaves the
                // reader on the last attribute rather than on the element.
                reader.MoveToAttribute(index);
                String name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }
                String themeName;
                String fontName;
                // The match uses only the local name, so the attribute's prefix or namespace plays
                // no part here.
                switch (name)
                {
                    case "ascii":
                        format.FontNameAscii = reader.GetAttribute(index);
                        break;
                    case "hAnsi":
                        format.FontNameNonFarEast = reader.GetAttribute(index);
                        break;
                    case "eastAsia":
                        format.FontNameFarEast = reader.GetAttribute(index);
                        break;
                    case "cs":
                        format.FontNameBidi = reader.GetAttribute(index);
                        break;
                    // The theme name is always stored, even when there are no Themes or the lookup
                    // returns null or empty. The resolved name replaces FontNameAscii only when it
                    // is non-empty. For example, ascii="Arial" followed by asciiTheme with a
                    // non-empty lookup ends with the looked-up name, but in the reverse order
                    // "Arial" wins.
                    case "asciiTheme":
                        themeName = reader.GetAttribute(index);
                        format.AsciiTheme = themeName;
                        if (document.Themes != null)
                        {
                            // The Ascii theme lookup passes FontTypeHint.Default, the same hint
                            // used for hAnsiTheme below.
                            fontName = document.Themes.hpd(themeName, FontTypeHint.Default);
                            if (!String.IsNullOrEmpty(fontName))
                            {
                                format.FontNameAscii = fontName;
                            }
                        }
                        break;
                    case "eastAsiaTheme":
                        themeName = reader.GetAttribute(index);
                        format.EastAsiaTheme = themeName;
                        if (document.Themes != null)
                        {
                            // The East Asian theme passes FontTypeHint.EastAsia, and a non-empty
                            // result goes into FontNameFarEast.
                            fontName = document.Themes.hpd(themeName, FontTypeHint.EastAsia);
                            if (!String.IsNullOrEmpty(fontName))
                            {
                                format.FontNameFarEast = fontName;
                            }
                        }
                        break;
                    case "hAnsiTheme":
                        themeName = reader.GetAttribute(index);
                        format.HAnsiTheme = themeName;
                        if (document.Themes != null)
                        {
                            fontName = document.Themes.hpd(themeName, FontTypeHint.Default);
                            if (!String.IsNullOrEmpty(fontName))
                            {
                                format.FontNameNonFarEast = fontName;
                            }
                        }
                        break;
                    case "csTheme":
                        themeName = reader.GetAttribute(index);
                        format.CsTheme = themeName;
                        if (document.Themes != null)
                        {
                            // The complex-script theme passes FontTypeHint.ComplexScript, and a
                            // non-empty result goes into FontNameBidi, the same property the plain
                            // "cs" attribute sets.
                            fontName = document.Themes.hpd(themeName, FontTypeHint.ComplexScript);
                            if (!String.IsNullOrEmpty(fontName))
                            {
                                format.FontNameBidi = fontName;
                            }
                        }
                        break;
                    case "hint":
                        String hint = reader.GetAttribute(index);
                        // Only "eastAsia" and "csAsia" are recognized. Every other value,
                        // including null, sets FontTypeHint.Default.
                        switch (hint)
                        {
                            case "eastAsia":
                                format.FontTypeHint = FontTypeHint.EastAsia;
                                break;
                            case "csAsia":
                                format.FontTypeHint = FontTypeHint.ComplexScript;
                                break;
                            default:
                                format.FontTypeHint = FontTypeHint.Default;
                                break;
                        }
                        break;
                }
            }
        }
        
        /// <summary>
        /// Returns true only when the name, with hyphens changed to underscores, is exactly a
        /// defined LocaleIDs member name. For example, "en-US" is checked as "en_US".
        /// Enum.IsDefined compares names case-sensitively, so a name in different case fails.
        /// </summary>
        private Boolean IsValidLocaleId(String localeName )
        {
            // Null and empty names return false here rather than reaching Enum.IsDefined.
            if (String.IsNullOrEmpty(localeName))
            {
                return false;
            }
            String enumName = localeName.Replace('-', '_');
            return System.Enum.IsDefined(typeof(LocaleIDs), enumName);
        }
        
        /// <summary>
        /// Null or empty input returns -1. Any other name is converted the same way IsValidLocaleId
        /// converts it, but this method does not call IsValidLocaleId first, so callers wanting
        /// only known locales must check that themselves.
        /// </summary>
        private Int32 GetLocaleId(String localeName )
        {
            if(true == String.IsNullOrEmpty(localeName))
            {
                return -1;
            }
            String enumName = localeName.Replace('-', '_');
            // The converted name is handed to AlignmentFormatter.abjh, and its result is cast to
            // Int32.
            return (Int32)AlignmentFormatter.abjh(enumName);
        }
    }
