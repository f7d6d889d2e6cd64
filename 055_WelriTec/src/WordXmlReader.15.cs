/*
 * Turns attribute strings from an XmlReader into formatting values on a CharacterFormat: texture
 * styles, sub/superscript, underline style and color, per-script font names and theme fonts, and
 * locale ids. Most string lookups build a Dictionary once, store it in a static LookupTables
 * field, and then switch on the small integer index it returns to pick the enum value. The
 * two-argument GetAttribute calls use the standard XmlReader overload (localName, namespaceURI),
 * so the second argument, read from this.attributeDefaults under the same name, is the namespace
 * URI. Theme font attributes need document.Themes to turn a theme name into a concrete font name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Maps a texture or shading name to a TextureStyle enum value. A null argument and any string
    /// not in the table both give TextureStyle.TextureNone, so callers never receive an exception
    /// for unknown input.
    /// </summary>
    private TextureStyle GetTextureStyle(string value)
    {
        string a = value;
        if (a != null)
        {
            int b;
            // The table is built on the first call and stored in LookupTables.TextureStyleKeys.
            // Every later call from any reader instance reuses it, so the cost of building it is
            // paid only once.
            if (LookupTables.TextureStyleKeys == null)
            {
                // The capacity of 36 matches the 36 entries added below, whose indexes run from 0
                // to 35 and line up one to one with the switch cases.
                Dictionary<string, int> by = new Dictionary<string, int>(36);
                by.Add(ColumnCollection.Decode("ûٜޙࢷझ৾ੵଡ࠼๺", 10), 0);
                by.Add(ColumnCollection.Decode("Ñِސࢬजঃਪଜ", 10), 1);
                by.Add(ColumnCollection.Decode("Êٞޗࢺ", 10), 2);
                by.Add(ColumnCollection.Decode("Ôفޏࢮज़চਤ", 10), 3);
                by.Add(ColumnCollection.Decode("Íَޔࢧ", 10), 4);
                by.Add(ColumnCollection.Decode("Ãٍޖࢱज़ও", 10), 5);
                by.Add(ColumnCollection.Decode("Ì٘ޏ", 10), 6);
                by.Add(ColumnCollection.Decode("èَ", 10), 7);
                by.Add(ColumnCollection.Decode("", 10), 8);
                by.Add(ColumnCollection.Decode("Þٌޖࢴदਯଉระྛ", 10), 9);
                by.Add(ColumnCollection.Decode("", 10), 10);
                by.Add(ColumnCollection.Decode("", 10), 11);
                by.Add(ColumnCollection.Decode("ûٜޙࢷझ৾ੵଡࠣปྗ", 10), 12);
                by.Add(ColumnCollection.Decode("ï٪ࣞझ৺ࠪ๵", 10), 13);
                by.Add(ColumnCollection.Decode("ܶٲࢱजਗ਼অভବ࠼", 10), 14);
                by.Add(ColumnCollection.Decode("Ï٬ࣆचঢ়ਬ༷บ༽༲", 10), 15);
                by.Add(ColumnCollection.Decode("", 10), 16);
                by.Add(ColumnCollection.Decode("Ê٠ࣆचঢ়ਬ", 10), 17);
                by.Add(ColumnCollection.Decode("", 10), 18);
                by.Add(ColumnCollection.Decode("", 10), 19);
                by.Add(ColumnCollection.Decode("", 10), 20);
                by.Add(ColumnCollection.Decode("", 10), 21);
                by.Add(ColumnCollection.Decode("", 10), 22);
                by.Add(ColumnCollection.Decode("", 10), 23);
                by.Add(ColumnCollection.Decode("", 10), 24);
                by.Add(ColumnCollection.Decode("ûٜޙࢷࢰଽୱༀ༿ࢣ୰ጴ", 10), 25);
                by.Add(ColumnCollection.Decode("ÑࢷझŜॖବ༦༶༵୳ፙ", 10), 26);
                by.Add(ColumnCollection.Decode("Ê٠ࣅझŜॖବ༦༶༵୳ፙ", 10), 27);
                by.Add(ColumnCollection.Decode("Ôٳࢳज", 10), 28);
                by.Add(ColumnCollection.Decode("", 10), 29);
                by.Add(ColumnCollection.Decode("", 10), 30);
                by.Add(ColumnCollection.Decode("", 10), 31);
                by.Add(ColumnCollection.Decode("", 10), 32);
                by.Add(ColumnCollection.Decode("ܶٲݾड़Ŝଘୱ༙࠼ጳ", 10), 33);
                by.Add(ColumnCollection.Decode("ÜٲࢷझȜਫ଼ଘ", 10), 34);
                by.Add(ColumnCollection.Decode("", 10), 35);
                LookupTables.TextureStyleKeys = by;
            }
            // The dictionary gives only an index, and the switch turns that index into the enum.
            // For example, the key stored with 9 gives index 9, and case 9 returns
            // Texture40Percent. Adding a key means adding both a table entry and a case with the
            // same number.
            if (LookupTables.TextureStyleKeys.TryGetValue(a, out b))
            {
                switch (b)
                {
                    case 0:
                        return TextureStyle.Texture5Percent;
                    case 1:
                        return TextureStyle.Texture10Percent;
                    case 2:
                        return TextureStyle.Texture12Pt5Percent;
                    case 3:
                        return TextureStyle.Texture15Percent;
                    case 4:
                        return TextureStyle.Texture20Percent;
                    case 5:
                        return TextureStyle.Texture25Percent;
                    case 6:
                        return TextureStyle.Texture30Percent;
                    case 7:
                        return TextureStyle.Texture35Percent;
                    case 8:
                        return TextureStyle.Texture37Pt5Percent;
                    case 9:
                        return TextureStyle.Texture40Percent;
                    case 10:
                        return TextureStyle.Texture45Percent;
                    case 11:
                        return TextureStyle.Texture50Percent;
                    case 12:
                        return TextureStyle.Texture55Percent;
                    case 13:
                        return TextureStyle.Texture60Percent;
                    case 14:
                        return TextureStyle.Texture62Pt5Percent;
                    case 15:
                        return TextureStyle.Texture65Percent;
                    case 16:
                        return TextureStyle.Texture70Percent;
                    case 17:
                        return TextureStyle.Texture75Percent;
                    case 18:
                        return TextureStyle.Texture80Percent;
                    case 19:
                        return TextureStyle.Texture85Percent;
                    case 20:
                        return TextureStyle.Texture87Pt5Percent;
                    case 21:
                        return TextureStyle.Texture90Percent;
                    case 22:
                        return TextureStyle.Texture95Percent;
                    case 23:
                        return TextureStyle.TextureCross;
                    case 24:
                        return TextureStyle.TextureDarkCross;
                    case 25:
                        return TextureStyle.TextureDarkDiagonalCross;
                    case 26:
                        return TextureStyle.TextureDarkDiagonalDown;
                    case 27:
                        return TextureStyle.TextureDarkDiagonalUp;
                    case 28:
                        return TextureStyle.TextureDarkHorizontal;
                    case 29:
                        return TextureStyle.TextureDarkVertical;
                    case 30:
                        return TextureStyle.TextureDiagonalCross;
                    case 31:
                        return TextureStyle.TextureDiagonalDown;
                    case 32:
                        return TextureStyle.TextureDiagonalUp;
                    case 33:
                        return TextureStyle.TextureHorizontal;
                    case 34:
                        return TextureStyle.TextureSolid;
                    case 35:
                        return TextureStyle.TextureVertical;
                }
            }
        }
        // This is reached when the argument is null, the key is not in the table, or the index has
        // no case. All three give TextureNone.
        return TextureStyle.TextureNone;
    }

    /// <summary>
    /// Sets format.SubSuperScript from one attribute that has three accepted values. A missing
    /// attribute or any other value leaves the existing setting untouched, so an earlier or
    /// inherited value survives.
    /// </summary>
    private void ReadSubSuperScript(XmlReader reader, CharacterFormat format)
    {
        var a = reader.GetAttribute(ColumnCollection.Decode("Âٞޛࣆॽவɘସେ", 12), this.attributeDefaults[ColumnCollection.Decode("Âٞޛࣆॽவɘସେ", 12)]);
        if (null != a)
        {
            if (a == ColumnCollection.Decode("÷ْނ考ऩஷɰଈछॕ౒ગॺና", 12))
            {
                format.SubSuperScript = SubSuperScript.None;
                // The early returns stop the remaining string comparisons once a match is found.
                // Each branch sets the property at most once.
                return;
            }
            if (a == ColumnCollection.Decode("Éٌޖࢴऺர", 12))
            {
                format.SubSuperScript = SubSuperScript.SubScript;
                return;
            }
            if (a == ColumnCollection.Decode("Úٌޖ", 12))
            {
                format.SubSuperScript = SubSuperScript.SuperScript;
            }
        }
    }

    /// <summary>
    /// Reads the underline style attribute and then the underline color attribute. If the style
    /// attribute is missing, the method returns at once, so neither the style nor the color is
    /// changed, even if the element carries a color.
    /// </summary>
    private void ReadUnderline(XmlReader reader, CharacterFormat format)
    {
        var a = reader.GetAttribute(ColumnCollection.Decode("”ݏࣻॣத", 7), this.attributeDefaults[ColumnCollection.Decode("”ݏࣻॣத", 7)]);
        if (a == null)
        {
            return;
        }
        // The table is lazily cached in LookupTables.UnderlineStyleKeys on the first call and
        // shared by later calls. Its 17 indexes, 0 to 16, each map to one UnderlineStyle case
        // below.
        if (LookupTables.UnderlineStyleKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(17);
            keys.Add(ColumnCollection.Decode("ù٬ޯࣶओৼੵଯॱ౬ຕ༟ྺᑑ", 7), 0);
            keys.Add(ColumnCollection.Decode("÷٬ޯࣶओৼੵଯॱ౬ຕ༟ྺᑣߜ", 7), 1);
            keys.Add(ColumnCollection.Decode("", 7), 2);
            keys.Add(ColumnCollection.Decode("ù٬ޯࣶओৼੵଯॱ౬ຕ༟ྺᑱ", 7), 3);
            keys.Add(ColumnCollection.Decode("", 7), 4);
            keys.Add(ColumnCollection.Decode("", 7), 5);
            keys.Add(ColumnCollection.Decode("", 7), 6);
            keys.Add(ColumnCollection.Decode("\";٪ޜࣹझ৾ੵଯॱ౥ຜ༟ྺᑔߚ", 7), 7);
            keys.Add(ColumnCollection.Decode("Ú٬ࢱझਯ௲", 7), 8);
            keys.Add(ColumnCollection.Decode("\";٪ޜࣹझ৾ੵଯॱ౥ຜ༟ྺᑔߚ", 7), 9);
            keys.Add(ColumnCollection.Decode("Ü٬ࣅଯ", 7), 10);
            keys.Add(ColumnCollection.Decode("", 7), 11);
            keys.Add(ColumnCollection.Decode("Ú٬ࢱझਯௗྜ", 7), 12);
            keys.Add(ColumnCollection.Decode("", 7), 13);
            keys.Add(ColumnCollection.Decode("Ú٬ࢱझਯ௢", 7), 14);
            keys.Add(ColumnCollection.Decode("", 7), 15);
            keys.Add(ColumnCollection.Decode("", 7), 16);
            LookupTables.UnderlineStyleKeys = keys;
        }
        int s;
        // Unlike ReadSubSuperScript, an unrecognized style value here does not leave the old value
        // in place. It resets UnderlineStyle to None in the else branch.
        if (LookupTables.UnderlineStyleKeys.TryGetValue(a, out s))
        {
            // The case number is the index stored with the key. For example, a key added with 8
            // selects UnderlineStyle.Wavy.
            switch (s)
            {
                case 0:
                    format.UnderlineStyle = UnderlineStyle.Single;
                    break;
                case 1:
                    format.UnderlineStyle = UnderlineStyle.Words;
                    break;
                case 2:
                    format.UnderlineStyle = UnderlineStyle.Double;
                    break;
                case 3:
                    format.UnderlineStyle = UnderlineStyle.Dotted;
                    break;
                case 4:
                    format.UnderlineStyle = UnderlineStyle.Thick;
                    break;
                case 5:
                    format.UnderlineStyle = UnderlineStyle.Dash;
                    break;
                case 6:
                    format.UnderlineStyle = UnderlineStyle.DotDash;
                    break;
                case 7:
                    format.UnderlineStyle = UnderlineStyle.DotDotDash;
                    break;
                case 8:
                    format.UnderlineStyle = UnderlineStyle.Wavy;
                    break;
                case 9:
                    format.UnderlineStyle = UnderlineStyle.DashLong;
                    break;
                case 10:
                    format.UnderlineStyle = UnderlineStyle.DottedHeavy;
                    break;
                case 11:
                    format.UnderlineStyle = UnderlineStyle.DashHeavy;
                    break;
                case 12:
                    format.UnderlineStyle = UnderlineStyle.DashLongHeavy;
                    break;
                case 13:
                    format.UnderlineStyle = UnderlineStyle.DotDashHeavy;
                    break;
                case 14:
                    format.UnderlineStyle = UnderlineStyle.DotDotDashHeavy;
                    break;
                case 15:
                    format.UnderlineStyle = UnderlineStyle.WavyHeavy;
                    break;
                case 16:
                    format.UnderlineStyle = UnderlineStyle.WavyDouble;
                    break;
                default:
                    format.UnderlineStyle = UnderlineStyle.None;
                    break;
            }
        }
        else
        {
            format.UnderlineStyle = UnderlineStyle.None;
        }
        // The color is read only after a style attribute was found, and it is applied whether or
        // not the style value was recognized. ParseColor2 converts the raw string.
        string b = reader.GetAttribute(ColumnCollection.Decode("Çٜޙࢷॳʩ", 7), this.attributeDefaults[ColumnCollection.Decode("Çٜޙࢷॳʩ", 7)]);
        if (b != null)
        {
            format.UnderlineColor = ParseColor2(b);
        }
    }

    /// <summary>
    /// Walks every attribute of the current element by position and copies the recognized font
    /// attributes onto the format. Attributes are handled in document order, and each assignment
    /// overwrites the one before. If an explicit font-name attribute comes after its matching theme
    /// attribute, the explicit name wins; if it comes before, a resolved theme name replaces it.
    /// </summary>
    private void ReadFonts(XmlReader reader, CharacterFormat format)
    {
        int a = 0;
        int b = reader.AttributeCount;
        while (a < b)
        {
            // MoveToAttribute moves the reader's position onto the attribute, so after the loop
            // the reader rests on the last attribute rather than the element. Callers that go on
            // reading the element may need to move back to it.
            reader.MoveToAttribute(a);
            // Matching uses LocalName, so the namespace prefix plays no part in choosing the case.
            var on = reader.LocalName;
            if (on != null)
            {
                // Nine keys with indexes 0 to 8 are cached in LookupTables.FontAttributeKeys the
                // first time any element reaches this point. Unknown attribute names simply fall
                // through and are ignored.
                if (LookupTables.FontAttributeKeys == null)
                {
                    Dictionary<string, int> keys = new Dictionary<string, int>(9);
                    keys.Add(ColumnCollection.Decode("øُވࢽਡʱ«", 7), 0);
                    keys.Add(ColumnCollection.Decode("úيޒࢤਚࣉ౬タᇼፉ", 7), 1);
                    keys.Add(ColumnCollection.Decode("Éٽޜࢳʞඕᆶ", 7), 2);
                    keys.Add(ColumnCollection.Decode("", 7), 3);
                    keys.Add(ColumnCollection.Decode("Èٵޙࢷਰʰඥᆾ቗ૄ", 7), 4);
                    keys.Add(ColumnCollection.Decode("Áࣅअʬඥᆾ", 7), 5);
                    keys.Add(ColumnCollection.Decode("Ìࣜलʬඈᆾ", 7), 6);
                    keys.Add(ColumnCollection.Decode("ï٪ࣞझʾඔᆬ", 7), 7);
                    keys.Add(ColumnCollection.Decode("ïْޢࣽଂ", 7), 8);
                    LookupTables.FontAttributeKeys = keys;
                }
                int index;
                if (LookupTables.FontAttributeKeys.TryGetValue(on, out index))
                {
                    switch (index)
                    {
                        case 0:
                            {
                                // GetAttribute(int) reads the value of the attribute at the
                                // current index, which is the same attribute the name was taken
                                // from.
                                string c = reader.GetAttribute(a);
                                format.FontNameAscii = c;
                                break;
                            }
                        case 1:
                            format.FontNameNonFarEast = reader.GetAttribute(a);
                            break;
                        case 2:
                            format.FontNameFarEast = reader.GetAttribute(a);
                            break;
                        case 3:
                            format.FontNameBidi = reader.GetAttribute(a);
                            break;
                        // Stores the theme name itself, and then, if the document has themes,
                        // looks up the concrete font. The ASCII font name is replaced only when
                        // the lookup returns a non-empty name, so an unresolvable theme keeps any
                        // name set earlier.
                        case 4:
                            {
                                string theme = reader.GetAttribute(a);
                                format.AsciiTheme = theme;
                                if (document.Themes != null)
                                {
                                    string fontName = document.Themes.GetFontName(theme, FontTypeHint.Default);
                                    if (!string.IsNullOrEmpty(fontName))
                                    {
                                        format.FontNameAscii = fontName;
                                    }
                                }
                                break;
                            }
                        case 5:
                            {
                                string theme = reader.GetAttribute(a);
                                format.EastAsiaTheme = theme;
                                if (document.Themes != null)
                                {
                                    string fontName = document.Themes.GetFontName(theme, FontTypeHint.EastAsia);
                                    if (!string.IsNullOrEmpty(fontName))
                                    {
                                        format.FontNameFarEast = fontName;
                                    }
                                }
                                break;
                            }
                        // The hAnsi theme is resolved with the same Default hint as the ASCII
                        // theme, but the result goes to FontNameNonFarEast.
                        case 6:
                            {
                                string theme = reader.GetAttribute(a);
                                format.HAnsiTheme = theme;
                                if (document.Themes != null)
                                {
                                    string hansi = document.Themes.GetFontName(theme, FontTypeHint.Default);
                                    if (!string.IsNullOrEmpty(hansi))
                                    {
                                        format.FontNameNonFarEast = hansi;
                                    }
                                }
                                break;
                            }
                        // Complex-script themes are resolved with the ComplexScript hint, and the
                        // result is written to FontNameBidi.
                        case 7:
                            {
                                string theme = reader.GetAttribute(a);
                                format.CsTheme = theme;
                                if (document.Themes != null)
                                {
                                    string fontName = document.Themes.GetFontName(theme, FontTypeHint.ComplexScript);
                                    if (!string.IsNullOrEmpty(fontName))
                                    {
                                        format.FontNameBidi = fontName;
                                    }
                                }
                                break;
                            }
                        // A null value sets FontTypeHint to Default, and so does any value not
                        // matched by the two comparisons below. A present but unrecognized hint
                        // therefore never leaves an earlier hint in place.
                        case 8:
                            {
                                string nl = reader.GetAttribute(a);
                                if (nl == null)
                                {
                                    format.FontTypeHint = FontTypeHint.Default;
                                }
                                else if (nl == ColumnCollection.Decode("Èٺख़ীਫబ", 7))
                                {
                                    format.FontTypeHint = FontTypeHint.EastAsia;
                                }
                                else if (nl == ColumnCollection.Decode("", 7))
                                {
                                    format.FontTypeHint = FontTypeHint.ComplexScript;
                                }
                                else
                                {
                                    format.FontTypeHint = FontTypeHint.Default;
                                }
                                break;
                            }
                    }
                }
            }
            // The index is advanced outside the null check, so an attribute with no local name is
            // skipped instead of stalling the loop.
            a++;
        }
    }

    /// <summary>
    /// Returns true only when the value, with hyphens changed to underscores, is the exact name of
    /// a LocaleIDs member. For example, "ab-cd" is checked as "ab_cd". Enum.IsDefined with a string
    /// matches member names only and is case-sensitive, so numeric strings and differently cased
    /// names are rejected. Null or empty gives false.
    /// </summary>
    private bool IsValidLocaleId(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        string a = value.Replace('-', '_');
        return Enum.IsDefined(typeof(LocaleIDs), a);
    }

    /// <summary>
    /// Converts a locale string to the integer value of the matching LocaleIDs member, with hyphens
    /// changed to underscores just as in IsValidLocaleId. Null or empty returns -1. Enum.Parse
    /// throws ArgumentException for names it cannot match, so callers that must not throw can check
    /// IsValidLocaleId first. Enum.Parse also accepts a numeric string and returns that number even
    /// when no member has it.
    /// </summary>
    private int ParseLocaleId(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return -1;
        }
        string a = value.Replace('-', '_');
        return (int)(LocaleIDs)Enum.Parse(typeof(LocaleIDs), a);
    }
}
