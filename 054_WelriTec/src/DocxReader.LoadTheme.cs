/*
 * Reads the theme part of a document package and the web division settings. Each theme reader
 * rewinds the same seekable stream to position 0, opens its own XmlReader and looks for one
 * element. The results are merged into the document's ThemeResolver, its ColorScheme map and the
 * reader's majorFontName and currentHref fields. The font scheme is handled in two passes: each
 * font group is copied into its own MemoryStream and then parsed by ReadFonts. The division reader
 * recurses for nested divisions, and each nested result is passed to the web settings helper.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Maps a web-target attribute value to a WebTarget by testing the resource strings in order,
    /// so the first match wins. A null value or a value that matches none of them gives
    /// WebTarget.None.
    /// </summary>
    private WebTarget ParseWebTarget(string value)
    {
        if (value == null)
        {
            return WebTarget.None;
        }
        if (value == BookmarkStart.GetResourceString("", 9))
        {
            return WebTarget.XhtmlPlusCss1;
        }
        if (value == BookmarkStart.GetResourceString("", 9))
        {
            return WebTarget.Html4PlusCss1;
        }
        if (value == BookmarkStart.GetResourceString("", 9))
        {
            return WebTarget.XhtmlPlusCss2;
        }
        if (value == BookmarkStart.GetResourceString("", 9))
        {
            return WebTarget.Html4PlusCss2;
        }
        return WebTarget.None;
    }

    /// <summary>
    /// Parses one division element with the reader on its start tag. It reads child elements until
    /// it meets a node that is not an element or an element whose local name equals the division's
    /// own. The caller receives the top-level division, while nested divisions are applied here.
    /// </summary>
    private WebSection ReadMarginSettings(XmlReader reader, int parentId)
    {
        // float.MaxValue is the sentinel for "no value", so a margin is only set when
        // ReadTwipsAttribute returns something else.
        float value = float.MaxValue;
        string divName = reader.LocalName;
        WebSection div = new WebSection(document);
        // int.Parse throws if the id attribute is missing or not an integer, so a division without
        // a numeric id stops the whole parse.
        div.Id = int.Parse(reader.GetAttribute(BookmarkStart.GetResourceString("", 10), namespaceUris[BookmarkStart.GetResourceString("", 10)]));
        div.SetParentId(parentId);
        reader.Read();
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != divName)
        {
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == BookmarkStart.GetResourceString("", 10))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.GetResourceString("", 10), namespaceUris[BookmarkStart.GetResourceString("", 10)]);
                    if (value != float.MaxValue)
                    {
                        div.Margins.Left = value;
                    }
                }
                else if (name == BookmarkStart.GetResourceString("", 10))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.GetResourceString("", 10), namespaceUris[BookmarkStart.GetResourceString("", 10)]);
                    if (value != float.MaxValue)
                    {
                        div.Margins.Right = value;
                    }
                }
                else if (name == BookmarkStart.GetResourceString("", 10))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.GetResourceString("", 10), namespaceUris[BookmarkStart.GetResourceString("", 10)]);
                    if (value != float.MaxValue)
                    {
                        div.Margins.Top = value;
                    }
                }
                else if (name == BookmarkStart.GetResourceString("", 10))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.GetResourceString("", 10), namespaceUris[BookmarkStart.GetResourceString("", 10)]);
                    if (value != float.MaxValue)
                    {
                        div.Margins.Bottom = value;
                    }
                }
                else if (name == BookmarkStart.GetResourceString("", 10))
                {
                    // Borders are read into the division's own border collection rather than being
                    // returned.
                    ReadBorderElements(reader, div.Borders);
                }
                else if (name == BookmarkStart.GetResourceString("", 10))
                {
                    // A child list holds nested divisions. Each one is parsed recursively with
                    // this division's Id as its parent, so a three-level nest yields ids chained
                    // child-to-parent, and each nested division is handed to
                    // WebSettings.Helper.Apply.
                    string childrenName = reader.LocalName;
                    reader.Read();
                    while (reader.NodeType == XmlNodeType.Element && reader.LocalName != childrenName)
                    {
                        document.WebSettings.Helper.Apply(ReadMarginSettings(reader, div.Id));
                        reader.Read();
                        SkipToElement(reader);
                    }
                }
            }
            // Each pass moves off the current child and then on to the next element, so the loop
            // condition sees either a sibling or the closing node.
            reader.Read();
            SkipToElement(reader);
        }
        return div;
    }

    /// <summary>
    /// The major font name is stored first, then the minor one, and then the color scheme, font
    /// scheme and theme streams are read. Because every reader rewinds the stream, these calls do
    /// not depend on where the previous one left it. The stream must therefore support seeking.
    /// </summary>
    private void LoadTheme(Stream stream)
    {
        // EnterNamespace is paired with the PopNamespace at the end. An exception in between
        // leaves that namespace entered.
        EnterNamespace(XmlReader.Create(stream), BookmarkStart.GetResourceString("", 6));
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }
        majorFontName = ReadFontName(stream, true);
        currentHref = ReadFontName(stream, false);
        ReadColorScheme(stream);
        ReadFontScheme(stream);
        ReadThemeStreams(stream);
        PopNamespace();
    }

    /// <summary>
    /// Maps a text-alignment attribute value to a TextAlignment, testing the resource strings in
    /// order. Null or an unmatched value gives TextAlignment.Auto.
    /// </summary>
    private TextAlignment ParseTextAlignment(string value)
    {
        if (value == null)
        {
            return TextAlignment.Auto;
        }
        if (value == BookmarkStart.GetResourceString("", 1))
        {
            return TextAlignment.Top;
        }
        if (value == BookmarkStart.GetResourceString("", 1))
        {
            return TextAlignment.Baseline;
        }
        if (value == BookmarkStart.GetResourceString("", 1))
        {
            return TextAlignment.Bottom;
        }
        if (value == BookmarkStart.GetResourceString("", 1))
        {
            return TextAlignment.Center;
        }
        return TextAlignment.Auto;
    }

    /// <summary>
    /// Returns the typeface of the major or minor font group, depending on the flag, or null when
    /// the group or the attribute is absent.
    /// </summary>
    private string ReadFontName(Stream stream, bool major)
    {
        string targetName;
        if (major)
        {
            targetName = BookmarkStart.GetResourceString("", 16);
        }
        else
        {
            targetName = BookmarkStart.GetResourceString("", 16);
        }
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        FindElement(reader, targetName, BookmarkStart.GetResourceString("", 16));
        // An EOF reader here means the target element was not found.
        if (reader.EOF)
        {
            return null;
        }
        // The scan runs over all following nodes, not only those inside the target element. It
        // returns the first element of the expected name that carries the attribute.
        while (reader.Read())
        {
            if (reader.LocalName == BookmarkStart.GetResourceString("", 16))
            {
                string fontName = reader.GetAttribute(BookmarkStart.GetResourceString("", 16));
                if (fontName != null)
                {
                    // The stream is rewound only on success. The other theme readers rewind anyway
                    // before they use it.
                    stream.Position = 0L;
                    return fontName;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the color scheme, where each child element names a color slot and its single child
    /// says how the color is given. Each slot is recorded twice: as a string in
    /// document.ColorScheme and as a ThemeColor in Themes.FontEntries().
    /// </summary>
    private void ReadColorScheme(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }
        string schemeName = BookmarkStart.GetResourceString("", 5);
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        FindElement(reader, schemeName, BookmarkStart.GetResourceString("", 5));
        if (reader.EOF)
        {
            return;
        }
        reader.Read();
        SkipToElement(reader);
        // The outer loop ends at the closing scheme element. The inner loop ends at the closing
        // element of the current slot, whose name is kept in colorName.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != BookmarkStart.GetResourceString("", 5))
        {
            string colorName = reader.LocalName;
            reader.Read();
            SkipToElement(reader);
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName != colorName)
            {
                ThemeColor entry = new ThemeColor();
                string kind = reader.LocalName;
                if (kind != null)
                {
                    if (kind == BookmarkStart.GetResourceString("", 5))
                    {
                        // For a system color, lastColor is the stored fallback value and
                        // systemColor is the system color's name.
                        string lastColor = reader.GetAttribute(BookmarkStart.GetResourceString("", 5));
                        string systemColor = reader.GetAttribute(BookmarkStart.GetResourceString("", 5));
                        // ColorScheme keeps the first value seen for a key, so a repeated slot
                        // does not overwrite an earlier one.
                        if (!document.ColorScheme.ContainsKey(systemColor))
                        {
                            if (systemColor != null)
                            {
                                document.ColorScheme.Add(systemColor, lastColor);
                            }
                        }
                        if (!document.ColorScheme.ContainsKey(colorName))
                        {
                            document.ColorScheme.Add(colorName, lastColor);
                        }
                        entry.SetColorType(ThemeColorTypes.sysClr);
                        entry.SetName(colorName);
                        entry.SetSystemName(systemColor);
                        entry.SetValue(lastColor);
                        // FontEntries, unlike ColorScheme, keeps the last entry seen: an existing
                        // key is overwritten. System colors are keyed by GetKey().
                        if (document.Themes.FontEntries().ContainsKey(entry.GetKey()))
                        {
                            document.Themes.FontEntries()[entry.GetKey()] = entry;
                        }
                        else
                        {
                            document.Themes.FontEntries().Add(entry.GetKey(), entry);
                        }
                    }
                    else if (kind == BookmarkStart.GetResourceString("", 5))
                    {
                        string rgbValue = reader.GetAttribute(BookmarkStart.GetResourceString("", 5));
                        if (!document.ColorScheme.ContainsKey(colorName))
                        {
                            document.ColorScheme.Add(colorName, rgbValue);
                        }
                        entry.SetColorType(ThemeColorTypes.srgbClr);
                        entry.SetName(colorName);
                        entry.SetValue(rgbValue);
                        // Colors given as RGB are keyed by GetName(), which here is the slot name.
                        if (document.Themes.FontEntries().ContainsKey(entry.GetName()))
                        {
                            document.Themes.FontEntries()[entry.GetName()] = entry;
                        }
                        else
                        {
                            document.Themes.FontEntries().Add(entry.GetName(), entry);
                        }
                    }
                }
                reader.Read();
                SkipToElement(reader);
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Finds the font scheme and hands each recognized font group to ReadFonts. The major group is
    /// passed with major = true and the minor group with false.
    /// </summary>
    private void ReadFontScheme(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }
        string schemeName = BookmarkStart.GetResourceString("", 6);
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        FindElement(reader, schemeName, BookmarkStart.GetResourceString("", 6));
        if (reader.EOF)
        {
            return;
        }
        reader.Read();
        SkipToElement(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != BookmarkStart.GetResourceString("", 6))
        {
            bool copied = false;
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == BookmarkStart.GetResourceString("", 6))
                {
                    // CopyNodeToStream is expected to move the reader past the copied group. That
                    // is why copied suppresses the extra Read below, which would otherwise skip
                    // the next sibling.
                    MemoryStream majorFonts = CopyNodeToStream(reader);
                    ReadFonts(majorFonts, true);
                    copied = true;
                }
                else if (name == BookmarkStart.GetResourceString("", 6))
                {
                    MemoryStream minorFonts = CopyNodeToStream(reader);
                    ReadFonts(minorFonts, false);
                    copied = true;
                }
            }
            if (!copied)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Copies the whole matched element into a MemoryStream and stores it in Themes.FontStreams()
    /// under the element name, replacing any stream stored earlier under that name.
    /// </summary>
    private void ReadThemeStreams(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }
        string partName = BookmarkStart.GetResourceString("", 2);
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        FindElement(reader, partName, BookmarkStart.GetResourceString("", 2));
        if (reader.EOF)
        {
            return;
        }
        MemoryStream content = CopyNodeToStream(reader);
        if (document.Themes.FontStreams().ContainsKey(partName))
        {
            document.Themes.FontStreams()[partName] = content;
        }
        else
        {
            document.Themes.FontStreams().Add(partName, content);
        }
    }

    /// <summary>
    /// Parses one copied font group. The reader's current local name is taken as the group wrapper,
    /// and its children are read until the matching closing element. Major fonts go to
    /// EastAsiaFonts() and minor fonts to LatinFonts(), and an existing key is always overwritten.
    /// </summary>
    private void ReadFonts(Stream stream, bool major)
    {
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader.EOF)
        {
            return;
        }
        string groupName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != groupName)
        {
            // A ThemeFont is created for every child, and one whose name matches no branch is
            // simply discarded.
            ThemeFont face = new ThemeFont();
            if (major)
            {
                face.SetFontType(ThemeFontTypes.Major);
            }
            else
            {
                face.SetFontType(ThemeFontTypes.Minor);
            }
            string name = reader.LocalName;
            if (name != null)
            {
                // These three element kinds are keyed by the element's own local name. So a group
                // holding two elements of the same kind keeps only the second.
                if (name == BookmarkStart.GetResourceString("", 10)
                    || name == BookmarkStart.GetResourceString("", 10)
                    || name == BookmarkStart.GetResourceString("", 10))
                {
                    string typeface = reader.GetAttribute(BookmarkStart.GetResourceString("", 10));
                    face.SetTypeface(typeface);
                    face.SetName(reader.LocalName);
                    if (major)
                    {
                        if (document.Themes.EastAsiaFonts().ContainsKey(reader.LocalName))
                        {
                            document.Themes.EastAsiaFonts()[reader.LocalName] = face;
                        }
                        else
                        {
                            document.Themes.EastAsiaFonts().Add(reader.LocalName, face);
                        }
                    }
                    else if (document.Themes.LatinFonts().ContainsKey(reader.LocalName))
                    {
                        document.Themes.LatinFonts()[reader.LocalName] = face;
                    }
                    else
                    {
                        document.Themes.LatinFonts().Add(reader.LocalName, face);
                    }
                }
                else if (name == BookmarkStart.GetResourceString("", 10))
                {
                    // This kind is keyed by its script attribute, which also becomes the font's
                    // name. One entry is kept per script, and the later entry wins.
                    string typeface = reader.GetAttribute(BookmarkStart.GetResourceString("", 10));
                    string script = reader.GetAttribute(BookmarkStart.GetResourceString("", 10));
                    face.SetTypeface(typeface);
                    face.SetScript(script);
                    face.SetName(script);
                    if (major)
                    {
                        if (document.Themes.EastAsiaFonts().ContainsKey(script))
                        {
                            document.Themes.EastAsiaFonts()[script] = face;
                        }
                        else
                        {
                            document.Themes.EastAsiaFonts().Add(script, face);
                        }
                    }
                    else if (document.Themes.LatinFonts().ContainsKey(script))
                    {
                        document.Themes.LatinFonts()[script] = face;
                    }
                    else
                    {
                        document.Themes.LatinFonts().Add(script, face);
                    }
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }
}
