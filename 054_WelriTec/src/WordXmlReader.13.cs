internal partial class WordXmlReader : System.IDisposable {
    /// <summary>
    /// Reads the subscript / superscript setting of a run.
    /// </summary>
    /// <param name="reader">Reader positioned on the element.</param>
    /// <param name="format">Character format to fill.</param>
    private void ReadSubSuperScript(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        // The attribute is fetched by local name and namespace URI, with the URI taken from
        // namespaceUris under the same key, so only an attribute in that namespace matches.
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 6), namespaceUris[WelriTec.BookmarkStart.b("", 6)]);
        // A missing attribute returns at once and leaves the format's current SubSuperScript as it
        // was, rather than resetting it.
        if (value == null)
        {
            return;
        }
        // The three comparisons are ordinal and case-sensitive. A value that matches none of them
        // falls through every branch and also leaves SubSuperScript unchanged.
        if (value == WelriTec.BookmarkStart.b("", 6))
        {
            format.SubSuperScript = WelriTec.Documents.SubSuperScript.SubScript;
        }
        else if (value == WelriTec.BookmarkStart.b("", 6))
        {
            format.SubSuperScript = WelriTec.Documents.SubSuperScript.SuperScript;
        }
        else if (value == WelriTec.BookmarkStart.b("", 6))
        {
            format.SubSuperScript = WelriTec.Documents.SubSuperScript.None;
        }
    }

    /// <summary>
    /// Reads the underline style and underline colour of a run.
    /// </summary>
    /// <param name="reader">Reader positioned on the element.</param>
    /// <param name="format">Character format to fill.</param>
    private void ReadUnderline(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        // One attribute selects the style, and the underline colour is read separately further
        // down, so either can be present without the other.
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), namespaceUris[WelriTec.BookmarkStart.b("", 15)]);
        if (value == null)
        {
            return;
        }
        // The lookup table is built on the first call that reaches this point and reused by later
        // calls. It maps each accepted attribute value to an index from 0 to 16, which the switch
        // below turns into a style.
        if (KeywordTables.TokenTable096 == null)
        {
            KeywordTables.TokenTable096 = new System.Collections.Generic.Dictionary<string, int>(17)
            {
                { WelriTec.BookmarkStart.b("", 15), 0 },
                { WelriTec.BookmarkStart.b("", 15), 1 },
                { WelriTec.BookmarkStart.b("", 15), 2 },
                { WelriTec.BookmarkStart.b("", 15), 3 },
                { WelriTec.BookmarkStart.b("", 15), 4 },
                { WelriTec.BookmarkStart.b("", 15), 5 },
                { WelriTec.BookmarkStart.b("", 15), 6 },
                { WelriTec.BookmarkStart.b("", 15), 7 },
                { WelriTec.BookmarkStart.b("", 15), 8 },
                { WelriTec.BookmarkStart.b("", 15), 9 },
                { WelriTec.BookmarkStart.b("", 15), 10 },
                { WelriTec.BookmarkStart.b("", 15), 11 },
                { WelriTec.BookmarkStart.b("", 15), 12 },
                { WelriTec.BookmarkStart.b("", 15), 13 },
                { WelriTec.BookmarkStart.b("", 15), 14 },
                { WelriTec.BookmarkStart.b("", 15), 15 },
                { WelriTec.BookmarkStart.b("", 15), 16 }
            };
        }
        int index;
        // TryGetValue with the default string comparer matches ordinally and case-sensitively.
        if (KeywordTables.TokenTable096.TryGetValue(value, out index))
        {
            // Each index selects one style. For example, a value stored with index 8 yields Wavy
            // and one stored with index 16 yields WavyDouble.
            switch (index)
            {
                case 0:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
                    break;
                case 1:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Words;
                    break;
                case 2:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Double;
                    break;
                case 3:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Dotted;
                    break;
                case 4:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Thick;
                    break;
                case 5:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Dash;
                    break;
                case 6:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DotDash;
                    break;
                case 7:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DotDotDash;
                    break;
                case 8:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Wavy;
                    break;
                case 9:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DashLong;
                    break;
                case 10:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DottedHeavy;
                    break;
                case 11:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DashHeavy;
                    break;
                case 12:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DashLongHeavy;
                    break;
                case 13:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DotDashHeavy;
                    break;
                case 14:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.DotDotDashHeavy;
                    break;
                case 15:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.WavyHeavy;
                    break;
                case 16:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.WavyDouble;
                    break;
                // The table holds only indices 0 to 16, and each has its own case. This branch
                // covers any other index.
                default:
                    format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.None;
                    break;
            }
        }
        else
        {
            // A value absent from the table sets the style to None instead of keeping the previous
            // one. This differs from a missing attribute, which returns early above without
            // touching the style.
            format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.None;
        }
        // The colour is read whether or not the style was recognised, so a run can end with style
        // None and a colour set.
        string color = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), namespaceUris[WelriTec.BookmarkStart.b("", 15)]);
        if (color != null)
        {
            // Without this attribute, UnderlineColor keeps whatever value it held before.
            format.UnderlineColor = ParseColor(color);
        }
    }

    /// <summary>
    /// Reads the font names, theme fonts and font hint of a run.
    /// </summary>
    /// <param name="reader">Reader positioned on the element.</param>
    /// <param name="format">Character format to fill.</param>
    private void ReadFonts(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        // Attributes are visited by position rather than looked up by name, so they are handled in
        // document order and later ones can overwrite earlier results.
        int count = reader.AttributeCount;
        for (int i = 0; i < count; i++)
        {
            // MoveToAttribute moves the reader onto the attribute, and nothing moves it back to
            // the element. After the loop the reader sits on the last attribute, and a caller that
            // reads further must account for that position.
            reader.MoveToAttribute(i);
            string localName = reader.LocalName;
            if (localName == null)
            {
                continue;
            }
            // Built on first need and then reused, this table maps the nine handled local names to
            // indices 0 to 8. Attributes with any other name are skipped by the continue below.
            if (KeywordTables.TokenTable097 == null)
            {
                KeywordTables.TokenTable097 = new System.Collections.Generic.Dictionary<string, int>(9)
                {
                    { WelriTec.BookmarkStart.b("", 13), 0 },
                    { WelriTec.BookmarkStart.b("", 13), 1 },
                    { WelriTec.BookmarkStart.b("", 13), 2 },
                    { WelriTec.BookmarkStart.b("", 13), 3 },
                    { WelriTec.BookmarkStart.b("", 13), 4 },
                    { WelriTec.BookmarkStart.b("", 13), 5 },
                    { WelriTec.BookmarkStart.b("", 13), 6 },
                    { WelriTec.BookmarkStart.b("", 13), 7 },
                    { WelriTec.BookmarkStart.b("", 13), 8 }
                };
            }
            int index;
            // Matching uses the local name only, so the attribute's namespace prefix plays no part
            // here.
            if (!KeywordTables.TokenTable097.TryGetValue(localName, out index))
            {
                continue;
            }
            // Cases 0 to 3 copy explicit font names, cases 4 to 7 handle theme references, and
            // case 8 sets the font hint.
            switch (index)
            {
                case 0:
                    format.FontNameAscii = reader.GetAttribute(i);
                    break;
                case 1:
                    format.FontNameNonFarEast = reader.GetAttribute(i);
                    break;
                case 2:
                    format.FontNameFarEast = reader.GetAttribute(i);
                    break;
                case 3:
                    format.FontNameBidi = reader.GetAttribute(i);
                    break;
                case 4:
                {
                    // The theme reference is stored even when no theme data is loaded or the
                    // lookup yields nothing.
                    string theme = reader.GetAttribute(i);
                    format.AsciiTheme = theme;
                    // With no Themes, any explicit ASCII font name already set by case 0 is kept.
                    if (document.Themes != null)
                    {
                        // A non-empty result overrides FontNameAscii. Because attributes are
                        // processed in order, a theme attribute that follows the explicit name
                        // wins, while an explicit name that follows the theme attribute replaces
                        // the resolved one.
                        string fontName = document.Themes.ᜀ(theme, WelriTec.Documents.FontTypeHint.Default);
                        if (!string.IsNullOrEmpty(fontName))
                        {
                            format.FontNameAscii = fontName;
                        }
                    }
                    break;
                }
                case 5:
                {
                    string theme = reader.GetAttribute(i);
                    format.EastAsiaTheme = theme;
                    if (document.Themes != null)
                    {
                        // The East Asian theme is looked up with the EastAsia hint, and a
                        // non-empty result fills the Far East font name.
                        string fontName = document.Themes.ᜀ(theme, WelriTec.Documents.FontTypeHint.EastAsia);
                        if (!string.IsNullOrEmpty(fontName))
                        {
                            format.FontNameFarEast = fontName;
                        }
                    }
                    break;
                }
                case 6:
                {
                    string theme = reader.GetAttribute(i);
                    format.HAnsiTheme = theme;
                    if (document.Themes != null)
                    {
                        // This uses the same Default hint as the ASCII theme but writes the
                        // non-Far-East font name instead.
                        string fontName = document.Themes.ᜀ(theme, WelriTec.Documents.FontTypeHint.Default);
                        if (!string.IsNullOrEmpty(fontName))
                        {
                            format.FontNameNonFarEast = fontName;
                        }
                    }
                    break;
                }
                case 7:
                {
                    string theme = reader.GetAttribute(i);
                    format.CsTheme = theme;
                    if (document.Themes != null)
                    {
                        // Complex-script themes are looked up with the ComplexScript hint, and a
                        // non-empty result fills the bidi font name.
                        string fontName = document.Themes.ᜀ(theme, WelriTec.Documents.FontTypeHint.ComplexScript);
                        if (!string.IsNullOrEmpty(fontName))
                        {
                            format.FontNameBidi = fontName;
                        }
                    }
                    break;
                }
                case 8:
                {
                    string hint = reader.GetAttribute(i);
                    // Two fixed strings select EastAsia or ComplexScript. Null or any other value
                    // sets Default, so an unrecognised hint resets the previous hint rather than
                    // keeping it.
                    if (hint != null && hint == WelriTec.BookmarkStart.b("", 13))
                    {
                        format.FontTypeHint = WelriTec.Documents.FontTypeHint.EastAsia;
                    }
                    else if (hint != null && hint == WelriTec.BookmarkStart.b("", 13))
                    {
                        format.FontTypeHint = WelriTec.Documents.FontTypeHint.ComplexScript;
                    }
                    else
                    {
                        format.FontTypeHint = WelriTec.Documents.FontTypeHint.Default;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Tells whether the given name is a known locale.
    /// </summary>
    /// <param name="name">Locale name, with '-' or '_' separators.</param>
    /// <returns>True if the locale is defined.</returns>
    private bool IsValidLocale(string name)
    {
        // A null or empty name counts as unknown without consulting the enum.
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        // Enum member names cannot contain '-', so a hyphenated name such as "en-US" is rewritten
        // to "en_US" before the check, and both spellings give the same answer.
        string value = name.Replace('-', '_');
        // With a string argument, Enum.IsDefined compares against member names case-sensitively,
        // so "EN_us" and "en_US" can give different results.
        return System.Enum.IsDefined(typeof(WelriTec.LocaleIDs), value);
    }

    /// <summary>
    /// Converts a locale name into its locale id.
    /// </summary>
    /// <param name="name">Locale name, with '-' or '_' separators.</param>
    /// <returns>The locale id, or -1 when no name is given.</returns>
    private int ParseLocaleId(string name)
    {
        // -1 signals that no name was supplied and is returned before any lookup takes place.
        if (string.IsNullOrEmpty(name))
        {
            return -1;
        }
        // This is the same '-' to '_' rewrite as in IsValidLocale, so either separator is
        // accepted.
        string text = name.Replace('-', '_');
        // The enum result is returned as its underlying integer value.
        return (int)EnumStringMaps.LocaleIdFromName(text);
    }

    /// <summary>
    /// Reads the language settings of a run.
    /// </summary>
    /// <param name="reader">Reader positioned on the element.</param>
    /// <param name="format">Character format to fill.</param>
    private void ReadLocaleFormat(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        // Three attributes are read in turn, one for each locale slot of the format. Each is
        // applied on its own, so any subset of them may be present.
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        // An empty value is treated the same as a missing one, and the slot is left alone.
        if (!string.IsNullOrEmpty(value))
        {
            // Unlike ParseLocaleId, the value is passed on exactly as read, with no '-' to '_'
            // rewrite.
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(value);
            // A result of x_none is not stored, so LocaleIdASCII keeps its earlier value.
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                // The enum value is narrowed to short to fit the format's field.
                format.LocaleIdASCII = (short)localeId;
            }
        }
        // The second attribute reuses the value variable and follows the same empty and x_none
        // checks, filling the Far East slot.
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(value))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(value);
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                format.LocaleIdFarEast = (short)localeId;
            }
        }
        // The third attribute follows the same checks and fills the bidi slot.
        string bidiValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(bidiValue))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(bidiValue);
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                format.LocaleIdBi = (short)localeId;
            }
        }
    }

    /// <summary>
    /// Reads the language settings into a locale set.
    /// </summary>
    /// <param name="reader">Reader positioned on the element.</param>
    /// <param name="locales">Locale set to fill.</param>
    private void ReadLocaleTarget(System.Xml.XmlReader reader, LocaleIds locales)
    {
        // This follows the same reading pattern as ReadLocaleFormat but fills a LocaleIds set. The
        // first attribute goes to TertiaryLocale, the second to SecondaryLocale and the third to
        // PrimaryLocale.
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(value))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(value);
            // x_none is skipped, so the set keeps its earlier value for that slot.
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                locales.TertiaryLocale = (short)localeId;
            }
        }
        value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(value))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(value);
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                locales.SecondaryLocale = (short)localeId;
            }
        }
        // The third attribute fills PrimaryLocale, the last slot written by this method.
        string bidiValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (!string.IsNullOrEmpty(bidiValue))
        {
            WelriTec.LocaleIDs localeId = EnumStringMaps.LocaleIdFromName(bidiValue);
            if (localeId != WelriTec.LocaleIDs.x_none)
            {
                locales.PrimaryLocale = (short)localeId;
            }
        }
    }

    /// <summary>
    /// Reads the highlight colour of a run.
    /// </summary>
    /// <param name="reader">Reader positioned on the element.</param>
    /// <param name="format">Character format to fill.</param>
    private void ReadHighlight(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        // A missing attribute returns early and leaves HighlightColor unchanged.
        string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), namespaceUris[WelriTec.BookmarkStart.b("", 0)]);
        if (value == null)
        {
            return;
        }
        // ToLower uses the current culture, which makes this one comparison case-insensitive. A
        // match sets Gold and returns before ParseColor is reached.
        if (value.ToLower() == WelriTec.BookmarkStart.b("", 0))
        {
            format.HighlightColor = System.Drawing.Color.Gold;
            return;
        }
        // Every other value goes to ParseColor, the same parser that ReadUnderline uses for the
        // underline colour.
        format.HighlightColor = ParseColor(value);
    }
}
