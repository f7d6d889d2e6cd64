/*
 * Reads character-formatting attributes from the element an XmlReader is positioned on and stores
 * them on a CharacterFormat or a FontLanguageInfo. Attribute names and expected values come from
 * ClipboardData.b at run time and are compared with ordinal, case-sensitive string equality.
 * Underline and hint values are mapped to enum members, with None or Default as the fallback.
 * Locale strings become LocaleIDs member names by swapping hyphens for underscores before the enum
 * lookup. Theme font attributes are resolved through the document's Themes when the document has
 * any.
 */
using System;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Reads one namespaced attribute and maps its value to an UnderlineStyle. If the attribute is
    /// absent, the existing style is left untouched. If it is present but matches none of the keys,
    /// the style is reset to None. The branches are tested top to bottom, and the first match wins.
    /// </summary>
    private void ReadUnderline(XmlReader reader, CharacterFormat format)
    {
        string underlineString = reader.GetAttribute(ClipboardData.b("٤", 13), ClipboardData.b("٤", 13));
        if (underlineString == null)
        {
            return;
        }
        if (underlineString == ClipboardData.b("٦", 13))
        {
            format.UnderlineStyle = UnderlineStyle.Single;
        }
        else if (underlineString == ClipboardData.b("٧", 13))
        {
            format.UnderlineStyle = UnderlineStyle.Words;
        }
        else if (underlineString == ClipboardData.b("٨", 13))
        {
            format.UnderlineStyle = UnderlineStyle.Double;
        }
        else if (underlineString == ClipboardData.b("١٩", 13))
        {
            format.UnderlineStyle = UnderlineStyle.Dotted;
        }
        else if (underlineString == ClipboardData.b("٩", 13))
        {
            format.UnderlineStyle = UnderlineStyle.Thick;
        }
        else if (underlineString == ClipboardData.b("١٠", 13))
        {
            format.UnderlineStyle = UnderlineStyle.Dash;
        }
        else if (underlineString == ClipboardData.b("١٢", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DotDash;
        }
        else if (underlineString == ClipboardData.b("١٥", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DotDotDash;
        }
        else if (underlineString == ClipboardData.b("١٧", 13))
        {
            format.UnderlineStyle = UnderlineStyle.Wavy;
        }
        else if (underlineString == ClipboardData.b("٢٣", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DashLong;
        }
        else if (underlineString == ClipboardData.b("١٤", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DottedHeavy;
        }
        else if (underlineString == ClipboardData.b("١١", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DashHeavy;
        }
        else if (underlineString == ClipboardData.b("٢١", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DashLongHeavy;
        }
        else if (underlineString == ClipboardData.b("١٣", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DotDashHeavy;
        }
        else if (underlineString == ClipboardData.b("١٦", 13))
        {
            format.UnderlineStyle = UnderlineStyle.DotDotDashHeavy;
        }
        else if (underlineString == ClipboardData.b("١٩", 13))
        {
            format.UnderlineStyle = UnderlineStyle.WavyHeavy;
        }
        else if (underlineString == ClipboardData.b("٢٠", 13))
        {
            format.UnderlineStyle = UnderlineStyle.WavyDouble;
        }
        else
        {
            // A present but unrecognised value clears any underline inherited from earlier
            // formatting rather than keeping it.
            format.UnderlineStyle = UnderlineStyle.None;
        }
    }

    /// <summary>
    /// Walks the attributes by index instead of looking them up by name, so they are handled in the
    /// order they appear in the element. Because MoveToAttribute is used, the reader is left on the
    /// last attribute when the element has any. Callers that need the element position again must
    /// call MoveToElement.
    /// </summary>
    private void ReadFontProperties(XmlReader reader, CharacterFormat format)
    {
        int attributePos = 0;
        int attributeCount = reader.AttributeCount;
        while (attributePos < attributeCount)
        {
            // After MoveToAttribute(int), LocalName gives the attribute name without its prefix,
            // so prefixed and unprefixed forms of a name are compared the same way.
            reader.MoveToAttribute(attributePos);
            string localName = reader.LocalName;
            if (localName == null)
            {
            }
            else if (localName == ClipboardData.b("", 6))
            {
                // Writes the value to both the ASCII name and the general FontName, so code that
                // reads only FontName sees this font unless a theme branch later replaces it.
                string sName = reader.GetAttribute(attributePos);
                format.FontNameAscii = sName;
                format.FontName = sName;
            }
            else if (localName == ClipboardData.b("", 6))
            {
                format.FontNameNonFarEast = reader.GetAttribute(attributePos);
            }
            else if (localName == ClipboardData.b("", 6))
            {
                format.FontNameFarEast = reader.GetAttribute(attributePos);
            }
            else if (localName == ClipboardData.b("", 6))
            {
                format.FontNameBidi = reader.GetAttribute(attributePos);
            }
            else if (localName == ClipboardData.b("", 6))
            {
                // Keeps the raw theme name and, when the theme lookup returns a non-empty font,
                // replaces FontName with it. Attributes are handled in document order, so a theme
                // attribute that comes after an explicit font name overrides it. One that comes
                // before is overwritten by the explicit name.
                string ascii = reader.GetAttribute(attributePos);
                format.AsciiTheme = ascii;
                if (this.document.Themes != null)
                {
                    string fonts = this.document.Themes.tmp(ascii);
                    // An empty result means the theme gave no font, and the font name set earlier
                    // stays in place.
                    if (fonts != string.Empty)
                    {
                        format.FontName = fonts;
                    }
                }
            }
            else if (localName == ClipboardData.b("", 6))
            {
                // Same pattern as the ASCII theme, but the resolved font goes to FontNameFarEast.
                string eastAsia = reader.GetAttribute(attributePos);
                format.EastAsiaTheme = eastAsia;
                if (this.document.Themes != null)
                {
                    string fonts = this.document.Themes.tmp(eastAsia);
                    if (fonts != string.Empty)
                    {
                        format.FontNameFarEast = fonts;
                    }
                }
            }
            else if (localName == ClipboardData.b("", 6))
            {
                // Same pattern, with the resolved font stored in FontNameNonFarEast.
                string hAnsiTheme = reader.GetAttribute(attributePos);
                format.HAnsiTheme = hAnsiTheme;
                if (this.document.Themes != null)
                {
                    string fonts = this.document.Themes.tmp(hAnsiTheme);
                    if (fonts != string.Empty)
                    {
                        format.FontNameNonFarEast = fonts;
                    }
                }
            }
            else if (localName == ClipboardData.b("", 6))
            {
                // Same pattern for the complex-script theme, stored in CsTheme, with the resolved
                // font going to FontNameBidi.
                string bidiTheme = reader.GetAttribute(attributePos);
                format.CsTheme = bidiTheme;
                if (this.document.Themes != null)
                {
                    string fonts = this.document.Themes.tmp(bidiTheme);
                    if (fonts != string.Empty)
                    {
                        format.FontNameBidi = fonts;
                    }
                }
            }
            else if (localName == ClipboardData.b("", 6))
            {
                // A missing or unrecognised hint value both map to IdctHint.Default, so only the
                // two matched keys produce a non-default hint.
                string hint = reader.GetAttribute(attributePos);
                if (hint == null)
                {
                    format.IdctHintValue = IdctHint.Default;
                }
                else if (hint == ClipboardData.b("٧٣٧", 6))
                {
                    format.IdctHintValue = IdctHint.EastAsia;
                }
                else if (hint == ClipboardData.b("٤٥٧", 6))
                {
                    format.IdctHintValue = IdctHint.ComplexScript;
                }
                else
                {
                    format.IdctHintValue = IdctHint.Default;
                }
            }
            attributePos++;
        }
    }

    /// <summary>
    /// Checks whether a locale string names a LocaleIDs member; for example "ab-CD" is looked up as
    /// "ab_CD". Null or empty input returns false instead of reaching Enum.IsDefined, which matches
    /// names case-sensitively.
    /// </summary>
    private bool IsValidLocaleId(String localeId)
    {
        if (string.IsNullOrEmpty(localeId))
        {
            return false;
        }
        string _Idvalue = localeId.Replace('-', '_');
        return Enum.IsDefined(typeof(LocaleIDs), _Idvalue);
    }

    /// <summary>
    /// Returns -1 for null or empty input. Otherwise Enum.Parse throws ArgumentException for a name
    /// that is not defined, so IsValidLocaleId should pass first.
    /// </summary>
    private int ParseLocaleId(String localeId)
    {
        if (string.IsNullOrEmpty(localeId))
        {
            return -1;
        }
        string _Idvalue = localeId.Replace('-', '_');
        return (int)Enum.Parse(typeof(LocaleIDs), _Idvalue);
    }

    /// <summary>
    /// Reads three locale attributes and sets the matching LocaleId property for each one that is
    /// present and names a defined LocaleIDs member. Each IsDefined check runs before Parse, so
    /// unknown names are skipped rather than throwing, and the property keeps its earlier value.
    /// </summary>
    private void ReadLocaleIds(XmlReader reader, CharacterFormat format)
    {
        //Get value of Id attributes from xml reader
        String strLocalizeIdAscii = reader.GetAttribute(ClipboardData.b("٧٣٧", 18), ClipboardData.b("٧٣٧", 18));

        if (!string.IsNullOrEmpty(strLocalizeIdAscii)
            && Enum.IsDefined(typeof(LocaleIDs), strLocalizeIdAscii.Replace('-', '_')))
        {
            //Set the localize id attribute
            format.LocaleIdASCII = (Int16)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), strLocalizeIdAscii.Replace('-', '_'));
        }

        String strLocalizeIdEastAsia = reader.GetAttribute(ClipboardData.b("٤٥٧", 18), ClipboardData.b("٤٥٧", 18));

        if (!string.IsNullOrEmpty(strLocalizeIdEastAsia)
            && Enum.IsDefined(typeof(LocaleIDs), strLocalizeIdEastAsia.Replace('-', '_')))
        {
            //Set the localize id attribute
            format.LocaleIdFarEast = (Int16)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), strLocalizeIdEastAsia.Replace('-', '_'));
        }

        String strLocalizeIdComplexScript = reader.GetAttribute(ClipboardData.b("٤٥٧", 18), ClipboardData.b("٤٥٧", 18));

        if (!string.IsNullOrEmpty(strLocalizeIdComplexScript)
            && Enum.IsDefined(typeof(LocaleIDs), strLocalizeIdComplexScript.Replace('-', '_')))
        {
            //Set the localize id attribute
            format.LocaleIdBi = (Int16)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), strLocalizeIdComplexScript.Replace('-', '_'));
        }
    }

    /// <summary>
    /// Reads the highlight attribute, and if it is absent the existing HighlightColor is kept. The
    /// value is lowercased before it is compared with the one special key that maps to Color.Gold,
    /// so that key matches in any letter case. Every other value is handed to ParseColor.
    /// </summary>
    private void ReadHighlight(XmlReader reader, CharacterFormat format)
    {
        String parseValue = reader.GetAttribute(ClipboardData.b("٥٩", 18), ClipboardData.b("٥٩", 18));
        if (parseValue == null)
        {
            return;
        }
        if (parseValue.ToLower() == ClipboardData.b("٥١٧", 18))
        {
            format.HighlightColor = Color.Gold;
        }
        else
        {
            format.HighlightColor = this.ParseColor(parseValue);
        }
    }

    /// <summary>
    /// Uses the same read, check and parse steps as ReadLocaleIds, but reads attributes named with
    /// the second argument 1. It passes each Int16 locale value to the FontLanguageInfo methods
    /// lwp, lwq and lwo instead of setting CharacterFormat properties.
    /// </summary>
    private void ReadLocaleTarget(XmlReader reader, FontLanguageInfo languageInfo)
    {
        String strLocalizeIdAscii = reader.GetAttribute(ClipboardData.b("٧٣٧", 1), ClipboardData.b("٧٣٧", 1));

        // Parse runs only after IsDefined succeeds, so a missing or unknown locale string leaves
        // languageInfo unchanged.
        if (!string.IsNullOrEmpty(strLocalizeIdAscii)
        && Enum.IsDefined(typeof(LocaleIDs), strLocalizeIdAscii.Replace('-', '_')))
        {
            languageInfo.lwp((Int16)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), strLocalizeIdAscii.Replace('-', '_')));
        }

        String strLocalizeIdEastAsia = reader.GetAttribute(ClipboardData.b("٤٥٧", 1), ClipboardData.b("٤٥٧", 1));

        if (!string.IsNullOrEmpty(strLocalizeIdEastAsia)
            && Enum.IsDefined(typeof(LocaleIDs), strLocalizeIdEastAsia.Replace('-', '_')))
        {
            languageInfo.lwq((Int16)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), strLocalizeIdEastAsia.Replace('-', '_')));
        }

        String strLocalizeIdComplexScript = reader.GetAttribute(ClipboardData.b("٤٥٧", 1), ClipboardData.b("٤٥٧", 1));

        if (!string.IsNullOrEmpty(strLocalizeIdComplexScript)
            && Enum.IsDefined(typeof(LocaleIDs), strLocalizeIdComplexScript.Replace('-', '_')))
        {
            languageInfo.lwo((Int16)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), strLocalizeIdComplexScript.Replace('-', '_')));
        }
    }
}
