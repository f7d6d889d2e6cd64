/*
 * Copies run-level character formatting from the attributes of the element an XmlReader is
 * positioned on into a CharacterFormat, and locale targets into a LocaleSettings. Each reader
 * method fetches attributes by names and namespaces that come from BookmarkStart.DecryptString and
 * the attributeNames map. It then turns the text into enum values, either by direct string
 * comparison or through string-to-index dictionaries that are built on first use and kept in
 * LookupTables for later calls. An attribute that is absent leaves the matching property
 * untouched. Theme font names are resolved through document.Themes when that object exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Sets SubSuperScript from one of three recognised values; any other non-null value falls
    /// through every branch and leaves the current setting as it was.
    /// </summary>
    private void ReadVerticalAlign(XmlReader reader, CharacterFormat format)
    {
        string value = reader.GetAttribute(BookmarkStart.DecryptString("", 19), attributeNames[BookmarkStart.DecryptString("", 19)]);
        // A missing attribute means the element says nothing about vertical alignment, so the
        // format is not touched.
        if (value == null)
        {
            return;
        }
        if (value == BookmarkStart.DecryptString("", 19))
        {
            format.SubSuperScript = SubSuperScript.SubScript;
        }
        else if (value == BookmarkStart.DecryptString("", 19))
        {
            format.SubSuperScript = SubSuperScript.SuperScript;
        }
        else if (value == BookmarkStart.DecryptString("", 19))
        {
            format.SubSuperScript = SubSuperScript.None;
        }
    }

    /// <summary>
    /// Maps the underline value to an UnderlineStyle through a cached string-to-index table, then
    /// reads an optional underline colour from a second attribute.
    /// </summary>
    private void ReadUnderline(XmlReader reader, CharacterFormat format)
    {
        const int key = 15;
        string value = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        // Returning here also skips the colour attribute, so a colour on an element without a
        // style value is never applied.
        if (value == null)
        {
            return;
        }

        // The table is built only once, on the first underline read, and reused afterwards; its
        // capacity of 17 matches the 17 entries for indices 0 to 16. Dictionary.Add throws if two
        // keys are equal, so every key added must be distinct.
        if (LookupTables.UnderlineStyleIndices == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(17);
            map.Add(BookmarkStart.DecryptString("", key), 0);
            map.Add(BookmarkStart.DecryptString("", key), 1);
            map.Add(BookmarkStart.DecryptString("", key), 2);
            map.Add(BookmarkStart.DecryptString("", key), 3);
            map.Add(BookmarkStart.DecryptString("", key), 4);
            map.Add(BookmarkStart.DecryptString("", key), 5);
            map.Add(BookmarkStart.DecryptString("", key), 6);
            map.Add(BookmarkStart.DecryptString("", key), 7);
            map.Add(BookmarkStart.DecryptString("", key), 8);
            map.Add(BookmarkStart.DecryptString("", key), 9);
            map.Add(BookmarkStart.DecryptString("", key), 10);
            map.Add(BookmarkStart.DecryptString("", key), 11);
            map.Add(BookmarkStart.DecryptString("", key), 12);
            map.Add(BookmarkStart.DecryptString("", key), 13);
            map.Add(BookmarkStart.DecryptString("", key), 14);
            map.Add(BookmarkStart.DecryptString("", key), 15);
            map.Add(BookmarkStart.DecryptString("", key), 16);
            LookupTables.UnderlineStyleIndices = map;
        }

        int index;
        // An unrecognised value gets index -1, which the switch sends to the default branch.
        if (!LookupTables.UnderlineStyleIndices.TryGetValue(value, out index))
        {
            index = -1;
        }
        switch (index)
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
            // Unlike a missing attribute, a present but unknown value actively resets the style to
            // None.
            default:
                format.UnderlineStyle = UnderlineStyle.None;
                break;
        }

        // The colour is parsed only when its attribute exists, so an earlier UnderlineColor
        // survives when only the style is given.
        string color = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        if (color != null)
        {
            format.UnderlineColor = ParseColor(color);
        }
    }

    /// <summary>
    /// Walks every attribute of the current element by index and dispatches on its local name, so
    /// the namespace prefix plays no part in the match. The result depends on attribute order,
    /// because explicit font names and theme-resolved names write the same properties. For example,
    /// an explicit ASCII name followed by an ASCII theme that resolves to a non-empty name ends
    /// with the theme's font. The reverse order ends with the explicit name.
    /// </summary>
    private void ReadFonts(XmlReader reader, CharacterFormat format)
    {
        const int key = 1;
        int count = reader.AttributeCount;
        // MoveToAttribute changes the reader position, and nothing here moves back to the element,
        // so afterwards the reader rests on the last attribute visited.
        for (int i = 0; i < count; i++)
        {
            reader.MoveToAttribute(i);
            string localName = reader.LocalName;
            if (localName == null)
            {
                continue;
            }

            // Built on first use inside the loop, then cached; the check on later iterations and
            // later calls just finds it already set.
            if (LookupTables.FontAttributeIndices == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(9);
                map.Add(BookmarkStart.DecryptString("", key), 0);
                map.Add(BookmarkStart.DecryptString("", key), 1);
                map.Add(BookmarkStart.DecryptString("", key), 2);
                map.Add(BookmarkStart.DecryptString("", key), 3);
                map.Add(BookmarkStart.DecryptString("", key), 4);
                map.Add(BookmarkStart.DecryptString("", key), 5);
                map.Add(BookmarkStart.DecryptString("", key), 6);
                map.Add(BookmarkStart.DecryptString("", key), 7);
                map.Add(BookmarkStart.DecryptString("", key), 8);
                LookupTables.FontAttributeIndices = map;
            }

            int index;
            // Attributes whose local names are not in the table, such as unrelated namespaced
            // ones, are skipped without error.
            if (!LookupTables.FontAttributeIndices.TryGetValue(localName, out index))
            {
                continue;
            }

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
                // The theme name is always stored. It replaces FontNameAscii only when Themes
                // exists and resolves it to a non-empty name, so an unresolvable theme keeps any
                // explicit name.
                case 4:
                {
                    string theme = reader.GetAttribute(i);
                    format.AsciiTheme = theme;
                    if (document.Themes != null)
                    {
                        string fontName = document.Themes.ResolveFontName(theme, FontTypeHint.Default);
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
                        string fontName = document.Themes.ResolveFontName(theme, FontTypeHint.EastAsia);
                        if (!string.IsNullOrEmpty(fontName))
                        {
                            format.FontNameFarEast = fontName;
                        }
                    }
                    break;
                }
                // The complex-script theme resolves with the ComplexScript hint and writes
                // FontNameBidi, mirroring the pairing used for the east-Asian and high-ANSI themes
                // above.
                case 6:
                {
                    string theme = reader.GetAttribute(i);
                    format.HAnsiTheme = theme;
                    if (document.Themes != null)
                    {
                        string fontName = document.Themes.ResolveFontName(theme, FontTypeHint.Default);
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
                        string fontName = document.Themes.ResolveFontName(theme, FontTypeHint.ComplexScript);
                        if (!string.IsNullOrEmpty(fontName))
                        {
                            format.FontNameBidi = fontName;
                        }
                    }
                    break;
                }
                // Two recognised hint values select EastAsia or ComplexScript. Any other value,
                // including an unknown one, resets the hint to Default instead of keeping the
                // previous hint.
                case 8:
                {
                    string hint = reader.GetAttribute(i);
                    if (hint != null && hint == BookmarkStart.DecryptString("", key))
                    {
                        format.FontTypeHint = FontTypeHint.EastAsia;
                    }
                    else if (hint != null && hint == BookmarkStart.DecryptString("", key))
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

    /// <summary>
    /// Tests whether a culture tag names a LocaleIDs member after '-' is turned into '_', so
    /// "en-US" is checked as "en_US". Enum.IsDefined matches names case-sensitively, and null or
    /// empty input gives false without calling it.
    /// </summary>
    private bool IsLocaleIdDefined(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        string name = value.Replace('-', '_');
        return Enum.IsDefined(typeof(LocaleIDs), name);
    }

    /// <summary>
    /// Uses the same '-' to '_' rewrite, then returns the numeric value of the ToLocaleId result,
    /// with -1 reserved for null or empty input.
    /// </summary>
    private int ParseLocaleId(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return -1;
        }
        string name = value.Replace('-', '_');
        return (int)AlignmentHelper.ToLocaleId(name);
    }

    /// <summary>
    /// Reads three locale attributes into the ASCII, far-east and bidi locale IDs. Each is passed
    /// to ToLocaleId exactly as read, and each is applied independently, so one bad value does not
    /// block the others.
    /// </summary>
    private void ReadLocale(XmlReader reader, CharacterFormat format)
    {
        const int key = 15;
        string value = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs asciiId = AlignmentHelper.ToLocaleId(value);
            // A result of x_none counts as "not understood" and leaves the existing ID in place.
            // Accepted values are narrowed to short to fit the format's fields.
            if (asciiId != LocaleIDs.x_none)
            {
                format.LocaleIdASCII = (short)asciiId;
            }
        }

        value = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs farEastId = AlignmentHelper.ToLocaleId(value);
            if (farEastId != LocaleIDs.x_none)
            {
                format.LocaleIdFarEast = (short)farEastId;
            }
        }

        string bidiValue = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        if (!string.IsNullOrEmpty(bidiValue))
        {
            LocaleIDs bidiId = AlignmentHelper.ToLocaleId(bidiValue);
            if (bidiId != LocaleIDs.x_none)
            {
                format.LocaleIdBi = (short)bidiId;
            }
        }
    }

    /// <summary>
    /// Same three-step pattern as ReadLocale, but it reads attributes looked up with a different
    /// key and stores the results through LocaleSettings setters instead of CharacterFormat fields.
    /// </summary>
    private void ReadLocaleTarget(XmlReader reader, LocaleSettings settings)
    {
        const int key = 6;
        string value = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs asciiId = AlignmentHelper.ToLocaleId(value);
            if (asciiId != LocaleIDs.x_none)
            {
                settings.SetAsciiLocaleId((short)asciiId);
            }
        }

        value = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        if (!string.IsNullOrEmpty(value))
        {
            LocaleIDs farEastId = AlignmentHelper.ToLocaleId(value);
            if (farEastId != LocaleIDs.x_none)
            {
                settings.SetFarEastLocaleId((short)farEastId);
            }
        }

        string bidiValue = reader.GetAttribute(BookmarkStart.DecryptString("", key), attributeNames[BookmarkStart.DecryptString("", key)]);
        if (!string.IsNullOrEmpty(bidiValue))
        {
            LocaleIDs bidiId = AlignmentHelper.ToLocaleId(bidiValue);
            if (bidiId != LocaleIDs.x_none)
            {
                settings.SetBidiLocaleId((short)bidiId);
            }
        }
    }

    /// <summary>
    /// Sets HighlightColor either to Color.Gold for one special value or to whatever ParseColor
    /// makes of the raw text.
    /// </summary>
    private void ReadHighlight(XmlReader reader, CharacterFormat format)
    {
        string value = reader.GetAttribute(BookmarkStart.DecryptString("", 16), attributeNames[BookmarkStart.DecryptString("", 16)]);
        if (value == null)
        {
            return;
        }
        // Only this comparison ignores case, through the current culture's ToLower. Every other
        // value reaches ParseColor with its original casing.
        if (value.ToLower() == BookmarkStart.DecryptString("", 16))
        {
            format.HighlightColor = Color.Gold;
        }
        else
        {
            format.HighlightColor = ParseColor(value);
        }
    }
}
