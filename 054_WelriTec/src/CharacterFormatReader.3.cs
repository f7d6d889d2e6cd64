/*
 * Reads theme data and border and alignment settings from XML streams into the document held by
 * this reader. LoadThemes wraps a fresh reader in EnterNamespace, makes sure document.Themes
 * exists, then makes separate passes: two FindThemeName lookups, ReadColorScheme, ReadThemeSet and
 * ReadThemeImages. Each pass sets the stream back to position 0 and creates its own XmlReader, so
 * the stream must be seekable. ReadThemeSet copies matched children into MemoryStreams that
 * ReadThemeStyles parses again, and ReadBorder builds BorderBox objects, recursing for nested
 * groups.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class CharacterFormatReader : IDisposable
{
    // Methods
    ThemeAttributeKind ParseAttributeKind(string value)
    {
        // A null or an unmatched string both give Unknown, so a caller cannot tell a missing
        // attribute from an unrecognised one.
        if (value == null)
            return ThemeAttributeKind.Unknown;
        // Comparisons use exact, case-sensitive string equality, and the first branch that matches
        // decides the result.
        if (value == WelriTec.BookmarkStart.b("", 19))
            return ThemeAttributeKind.Text1;
        if (value == WelriTec.BookmarkStart.b("", 19))
            return ThemeAttributeKind.Text2;
        if (value == WelriTec.BookmarkStart.b("", 19))
            return ThemeAttributeKind.Image;
        if (value == WelriTec.BookmarkStart.b("", 19))
            return ThemeAttributeKind.Table;
        return ThemeAttributeKind.Unknown;
    }

    /// <summary>
    /// The reader must be on the border's start element. Children are read until a node is not an
    /// element or has the start element's own name, and the reader is left on that node when the
    /// box is returned.
    /// </summary>
    BorderBox ReadBorder(XmlReader reader, int level)
    {
        // The code treats float.MaxValue from ReadTwipsAttribute as "no value", so a side is
        // assigned only when a real number came back.
        float value = float.MaxValue;
        string elementName = reader.LocalName;
        BorderBox box = new BorderBox(document);
        // int.Parse throws if GetAttribute returns null (attribute absent) or text that is not an
        // integer, which aborts the whole border read.
        box.nfv(int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)])));
        box.nfx(level);
        // Moves off the start element to its first child so the loop below sees children only.
        reader.Read();
        // The loop ends at the first non-element node, such as an end tag. The SkipWhitespace
        // calls after each Read keep whitespace nodes from ending it early.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != elementName)
        {
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 18))
            {
                value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                if (value != float.MaxValue)
                    box.nfw().Left = value;
            }
            else if (name == WelriTec.BookmarkStart.b("", 18))
            {
                value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                if (value != float.MaxValue)
                    box.nfw().Right = value;
            }
            else if (name == WelriTec.BookmarkStart.b("", 18))
            {
                value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                if (value != float.MaxValue)
                    box.nfw().Top = value;
            }
            else if (name == WelriTec.BookmarkStart.b("", 18))
            {
                value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
                if (value != float.MaxValue)
                    box.nfw().Bottom = value;
            }
            else if (name == WelriTec.BookmarkStart.b("", 18))
            {
                // Receives the level stored on the box through nfx.
                ReadIntAttribute(reader, box.nfx());
            }
            else if (name == WelriTec.BookmarkStart.b("", 18))
            {
                // In a nested group, each child element is parsed by a recursive ReadBorder call,
                // with box.nfy() as its level. The result goes to document.WebSettings.nfd()
                // through agzs, not into this box.
                string childrenName = reader.LocalName;
                reader.Read();
                while (reader.NodeType == XmlNodeType.Element && reader.LocalName != childrenName)
                {
                    document.WebSettings.nfd().agzs(ReadBorder(reader, box.nfy()));
                    // After the recursive call the reader sits on the child's closing node, and
                    // this Read steps past it.
                    reader.Read();
                    SkipWhitespace(reader);
                }
            }
            // Advances only one node, so each handled child is expected to be empty or already
            // fully consumed by its branch.
            reader.Read();
            SkipWhitespace(reader);
        }
        return box;
    }

    /// <summary>
    /// The passes run in a fixed order, and each one finds its own element from the start of the
    /// stream.
    /// </summary>
    void LoadThemes(Stream stream)
    {
        // ExitNamespace at the end pairs with this call. An exception in any pass skips it.
        EnterNamespace(XmlReader.Create(stream), WelriTec.BookmarkStart.b("", 15));
        if (document.Themes == null)
            document.Themes = new FontRegistry2(document);
        // Both fields stay null when their element or attribute is not found.
        primaryThemeName = FindThemeName(stream, true);
        lastValue = FindThemeName(stream, false);
        ReadColorScheme(stream);
        ReadThemeSet(stream);
        ReadThemeImages(stream);
        ExitNamespace();
    }

    WelriTec.Documents.TextAlignment ParseTextAlignment(string value)
    {
        // A null or an unmatched value falls back to Auto, and the first match wins.
        if (value == null)
            return WelriTec.Documents.TextAlignment.Auto;
        if (value == WelriTec.BookmarkStart.b("", 14))
            return WelriTec.Documents.TextAlignment.Top;
        if (value == WelriTec.BookmarkStart.b("", 14))
            return WelriTec.Documents.TextAlignment.Baseline;
        if (value == WelriTec.BookmarkStart.b("", 14))
            return WelriTec.Documents.TextAlignment.Bottom;
        if (value == WelriTec.BookmarkStart.b("", 14))
            return WelriTec.Documents.TextAlignment.Center;
        return WelriTec.Documents.TextAlignment.Auto;
    }

    /// <summary>
    /// The method rewinds, moves to the requested element, then scans forward for a child with the
    /// expected local name that carries the attribute. The first non-null value found is returned.
    /// </summary>
    string FindThemeName(Stream stream, bool primary)
    {
        string elementName;
        if (primary)
            elementName = WelriTec.BookmarkStart.b("", 18);
        else
            elementName = WelriTec.BookmarkStart.b("", 18);
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        MoveToNamedElement(reader, elementName, WelriTec.BookmarkStart.b("", 18));
        // EOF here means MoveToNamedElement did not find the element anywhere in the stream.
        if (reader.EOF)
            return null;
        // The scan is not limited to the found element's subtree, so a match can come from later
        // in the document.
        while (reader.Read())
        {
            if (reader.LocalName == WelriTec.BookmarkStart.b("", 18))
            {
                string name = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                if (name != null)
                {
                    // Position is reset only on success. Later passes rewind the stream themselves
                    // anyway.
                    stream.Position = 0;
                    return name;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The scheme is read on two levels. Outer children give the colour name, and inner children
    /// carry the value, which is recorded both in document.ColorScheme and as a FontStyleEntry in
    /// Themes.LatinFonts().
    /// </summary>
    void ReadColorScheme(Stream stream)
    {
        if (document.Themes == null)
            document.Themes = new FontRegistry2(document);
        string schemeName = WelriTec.BookmarkStart.b("", 18);
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        MoveToNamedElement(reader, schemeName, WelriTec.BookmarkStart.b("", 18));
        if (reader.EOF)
            return;
        reader.Read();
        SkipWhitespace(reader);
        // The loop stops at the scheme's own closing node or any non-element node.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != WelriTec.BookmarkStart.b("", 18))
        {
            string colorName = reader.LocalName;
            reader.Read();
            SkipWhitespace(reader);
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName != colorName)
            {
                // A new entry is made for every inner child. One that matches neither branch is
                // simply dropped.
                FontStyleEntry entry = new FontStyleEntry();
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 18))
                {
                    string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                    string lastColor = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                    if (!document.ColorScheme.ContainsKey(lastColor) && lastColor != null)
                        document.ColorScheme.Add(lastColor, value);
                    // The first value seen for a colour name is kept in ColorScheme, and later
                    // duplicates are ignored there.
                    if (!document.ColorScheme.ContainsKey(colorName))
                        document.ColorScheme.Add(colorName, value);
                    entry.hqq(FontSlot.SystemColor);
                    entry.hqt(colorName);
                    entry.hqo(lastColor);
                    entry.hqs(value);
                    // Existing keys are overwritten, so the last entry read under the key from
                    // entry.hqq() is kept.
                    if (document.Themes.LatinFonts().ContainsKey(entry.hqq()))
                        document.Themes.LatinFonts()[entry.hqq()] = entry;
                    else
                        document.Themes.LatinFonts().Add(entry.hqq(), entry);
                }
                else if (name == WelriTec.BookmarkStart.b("", 18))
                {
                    string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                    if (!document.ColorScheme.ContainsKey(colorName))
                        document.ColorScheme.Add(colorName, value);
                    entry.hqq(FontSlot.RgbColor);
                    entry.hqt(colorName);
                    entry.hqs(value);
                    // This branch keys LatinFonts by entry.hqp() instead of entry.hqq(), with the
                    // same last-one-wins replacement.
                    if (document.Themes.LatinFonts().ContainsKey(entry.hqp()))
                        document.Themes.LatinFonts()[entry.hqp()] = entry;
                    else
                        document.Themes.LatinFonts().Add(entry.hqp(), entry);
                }
                reader.Read();
                SkipWhitespace(reader);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Matched children of the set element are copied whole and parsed by ReadThemeStyles, with
    /// major set to true for one name and false for the other.
    /// </summary>
    void ReadThemeSet(Stream stream)
    {
        if (document.Themes == null)
            document.Themes = new FontRegistry2(document);
        string setName = WelriTec.BookmarkStart.b("", 1);
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        MoveToNamedElement(reader, setName, WelriTec.BookmarkStart.b("", 1));
        if (reader.EOF)
            return;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != WelriTec.BookmarkStart.b("", 1))
        {
            // Read is skipped after ReadNodeToStream, relying on it to leave the reader past the
            // copied node. Unmatched children are stepped over by one Read.
            bool consumed = false;
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 1))
            {
                MemoryStream majorStream = ReadNodeToStream(reader);
                ReadThemeStyles(majorStream, true);
                consumed = true;
            }
            else if (name == WelriTec.BookmarkStart.b("", 1))
            {
                MemoryStream minorStream = ReadNodeToStream(reader);
                ReadThemeStyles(minorStream, false);
                consumed = true;
            }
            if (!consumed)
                reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// The whole matched element is stored as a MemoryStream in Themes.FontStreams() under
    /// partName, replacing any earlier stream.
    /// </summary>
    void ReadThemeImages(Stream stream)
    {
        if (document.Themes == null)
            document.Themes = new FontRegistry2(document);
        string partName = WelriTec.BookmarkStart.b("", 19);
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        MoveToNamedElement(reader, partName, WelriTec.BookmarkStart.b("", 19));
        // If the element is absent, nothing is stored and any existing entry stays.
        if (reader.EOF)
            return;
        MemoryStream content = ReadNodeToStream(reader);
        if (document.Themes.FontStreams().ContainsKey(partName))
            document.Themes.FontStreams()[partName] = content;
        else
            document.Themes.FontStreams().Add(partName, content);
    }

    /// <summary>
    /// The stream is a copied element, so the first node read is taken as the group's root. Its
    /// name is also the end marker for the loop.
    /// </summary>
    void ReadThemeStyles(Stream stream, bool major)
    {
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.cnm(stream);
        if (reader.EOF)
            return;
        string groupName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != groupName)
        {
            // The major flag chooses both the family and the target dictionary: ComplexScriptFonts
            // when true, EastAsiaFonts when false.
            FontEntry entry = new FontEntry();
            if (major)
                entry.SetFontFamily(FontFamilyData.Major);
            else
                entry.SetFontFamily(FontFamilyData.Minor);
            string name = reader.LocalName;
            // These three element kinds are keyed by the element's own local name, so each kind
            // keeps only its last occurrence.
            if (name == WelriTec.BookmarkStart.b("", 18)
                || name == WelriTec.BookmarkStart.b("", 18)
                || name == WelriTec.BookmarkStart.b("", 18))
            {
                string typeface = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                entry.SetResolvedName(typeface);
                entry.FontName(reader.LocalName);
                if (major)
                {
                    if (document.Themes.ComplexScriptFonts().ContainsKey(reader.LocalName))
                        document.Themes.ComplexScriptFonts()[reader.LocalName] = entry;
                    else
                        document.Themes.ComplexScriptFonts().Add(reader.LocalName, entry);
                }
                else
                {
                    if (document.Themes.EastAsiaFonts().ContainsKey(reader.LocalName))
                        document.Themes.EastAsiaFonts()[reader.LocalName] = entry;
                    else
                        document.Themes.EastAsiaFonts().Add(reader.LocalName, entry);
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", 18))
            {
                // This kind is keyed by its second attribute, which also becomes the alternate and
                // font name. Repeated values therefore replace earlier entries.
                string typeface = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                string script = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
                entry.SetResolvedName(typeface);
                entry.SetAltName(script);
                entry.FontName(script);
                if (major)
                {
                    if (document.Themes.ComplexScriptFonts().ContainsKey(script))
                        document.Themes.ComplexScriptFonts()[script] = entry;
                    else
                        document.Themes.ComplexScriptFonts().Add(script, entry);
                }
                else
                {
                    if (document.Themes.EastAsiaFonts().ContainsKey(script))
                        document.Themes.EastAsiaFonts()[script] = entry;
                    else
                        document.Themes.EastAsiaFonts().Add(script, entry);
                }
            }
            // Advances one node, which assumes each font child is an empty element.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
