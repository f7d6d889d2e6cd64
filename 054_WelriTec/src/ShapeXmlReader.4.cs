/*
 * Reads theme, color-scheme and package parts into the shared document object, creating
 * document.Themes first whenever a theme reader needs it. The theme-part reader finds a key
 * element and copies two kinds of child into standalone memory streams, which ReadFontScheme
 * parses into the major or minor font dictionaries. ReadThemeDocument fills both
 * document.ColorScheme and Themes.ThemeColors from the color groups, and ReadThemeStreams stores a
 * whole element in Themes.Contents. Other methods walk a compound-file directory to feed property
 * readers through the shared xmlReader field, keep a VBA stream, or send a root element's children
 * to the VBA data and event readers. Most loops step with Read and then SkipWhitespace, so each
 * pass starts on the next sibling element.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using Spire.CompoundFile.Doc;

internal partial class ShapeXmlReader : IDisposable
{
    #region Load Themes and ColorScheme 

    /// <summary>
    /// Finds the first element with the encoded name and namespace and walks its direct element
    /// children, returning silently if the element is absent. Two child names are copied out and
    /// parsed as font lists, with true marking major fonts and false minor fonts.
    /// </summary>
    private void ReadThemeParts(Stream A_0)
    {
        bool handled = default(bool);
        string localName = default(string);
        MemoryStream memoryStream = default(MemoryStream);
        if (document.Themes == null)
        {
            document.Themes = new DocumentThemes(document);
        }
        string tagName = ClipboardData.b("", 18);
        // The stream is rewound because the caller may already have read it, and ReadToFollowing
        // only scans forward.
        A_0.Position = 0L;
        XmlReader reader = XmlReader.Create(A_0);
        reader.ReadToFollowing(tagName, ClipboardData.b("", 18));
        if (reader.EOF)
        {
            return;
        }
        // The handled flag records whether CopyNodeToStream already moved the reader past the
        // child. If it did not, the Read below advances, so the loop never stalls on the same
        // node.
        handled = false;
        reader.Read();
        SkipWhitespace(reader);
        // The loop ends at the first node that is not an element, such as the parent's end tag, or
        // at an element with the parent's own local name.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != ClipboardData.b("", 18))
        {
            handled = false;
            localName = reader.LocalName;
            if (localName == "theme")
            {
                memoryStream = CopyNodeToStream(reader);
                ReadFontScheme(memoryStream, true);
                handled = true;
            }
            else if (localName == "themeElements")
            {
                memoryStream = CopyNodeToStream(reader);
                ReadFontScheme(memoryStream, false);
                handled = true;
            }
            if (!handled)
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Copies the first matching element into a memory stream and stores it in Themes.Contents
    /// under the search name. Any earlier entry is replaced, so a repeated read keeps the latest
    /// copy.
    /// </summary>
    private void ReadThemeStreams(Stream A_0)
    {
        MemoryStream memoryStream = default(MemoryStream);
        if (document.Themes == null)
        {
            document.Themes = new DocumentThemes(document);
        }
        string tagName = ClipboardData.b("", 5);
        A_0.Position = 0L;
        XmlReader reader = XmlReader.Create(A_0);
        reader.ReadToFollowing(tagName, ClipboardData.b("", 5));
        if (reader.EOF)
        {
            return;
        }
        memoryStream = CopyNodeToStream(reader);
        if (document.Themes.Contents.ContainsKey(tagName))
        {
            document.Themes.Contents[tagName] = memoryStream;
        }
        else
        {
            document.Themes.Contents.Add(tagName, memoryStream);
        }
    }

    /// <summary>
    /// Parses the children of the stream's root element into ThemeFonts entries, and A_1 selects
    /// the major dictionary and font type over the minor ones. One group of tag names is keyed by
    /// its own local name and reads a single typeface attribute. Another tag is keyed by its script
    /// attribute, so two entries with the same script overwrite each other. Children that match
    /// neither are skipped.
    /// </summary>
    private void ReadFontScheme(Stream A_0, bool A_1)
    {
        string parentName = default(string);
        ThemeFonts font = default(ThemeFonts);
        string script = default(string);
        string tagName = default(string);
        string typeface;
        A_0.Position = 0L;
        XmlReader reader = TextFormatHelpers.OpenXmlReader(A_0);
        if (reader.EOF)
        {
            return;
        }
        // The root's local name is the stop marker for the loop below.
        parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != parentName)
        {
            // A new ThemeFonts object is made for each child, so every dictionary entry holds its
            // own instance.
            font = new ThemeFonts();
            if (A_1)
            {
                font.FontType = ThemeFontTypes.majorFont;
            }
            else
            {
                font.FontType = ThemeFontTypes.minorFont;
            }
            tagName = reader.LocalName;
            if (tagName == ClipboardData.b("", 1) || tagName == ClipboardData.b("", 1) || tagName == ClipboardData.b("", 1))
            {
                typeface = reader.GetAttribute(ClipboardData.b("", 1));
                font.Typeface = typeface;
                font.Name = reader.LocalName;
                if (A_1)
                {
                    if (document.Themes.ThemeMajorFonts.ContainsKey(reader.LocalName))
                    {
                        document.Themes.ThemeMajorFonts[reader.LocalName] = font;
                    }
                    else
                    {
                        document.Themes.ThemeMajorFonts.Add(reader.LocalName, font);
                    }
                }
                else
                {
                    if (document.Themes.ThemeMinorFonts.ContainsKey(reader.LocalName))
                    {
                        document.Themes.ThemeMinorFonts[reader.LocalName] = font;
                    }
                    else
                    {
                        document.Themes.ThemeMinorFonts.Add(reader.LocalName, font);
                    }
                }
            }
            else if (tagName == ClipboardData.b("", 1))
            {
                typeface = reader.GetAttribute(ClipboardData.b("", 1));
                script = reader.GetAttribute(ClipboardData.b("", 1));
                font.Typeface = typeface;
                font.Script = script;
                // Name is set to the script value, so the entry's Name matches its dictionary key.
                font.Name = script;
                if (A_1)
                {
                    if (document.Themes.ThemeMajorFonts.ContainsKey(script))
                    {
                        document.Themes.ThemeMajorFonts[script] = font;
                    }
                    else
                    {
                        document.Themes.ThemeMajorFonts.Add(script, font);
                    }
                }
                else
                {
                    if (document.Themes.ThemeMinorFonts.ContainsKey(script))
                    {
                        document.Themes.ThemeMinorFonts[script] = font;
                    }
                    else
                    {
                        document.Themes.ThemeMinorFonts.Add(script, font);
                    }
                }
            }
            // Each child advances by a single Read, so children are expected to be empty elements.
            // If a child had content, its inner nodes would be visited by this same loop.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Walks every file in one named directory of the compound file. Three recognised entries go to
    /// the document, built-in and custom property readers through the shared xmlReader field, which
    /// is closed after each one. A stream is fetched for every key, but entries that match none of
    /// the three names are otherwise ignored.
    /// </summary>
    private void ReadThemePackage(CustomXmlPartLoader A_0)
    {
        Stream stream = default(Stream);
        DirectoryNode oPCPackage = A_0.GetDirectory(ClipboardData.b("", 1));
        foreach (string key in oPCPackage.Files().Keys)
        {
            stream = oPCPackage.Files()[key].GetStream();
            if (ClipboardData.b("", 1) == key)
            {
                xmlReader = TextFormatHelpers.OpenXmlReader(stream);
                ReadDocumentProperties(xmlReader);
                xmlReader.Close();
            }
            else if (ClipboardData.b("", 1) == key)
            {
                xmlReader = TextFormatHelpers.OpenXmlReader(stream);
                ReadBuiltinProperties(xmlReader);
                xmlReader.Close();
            }
            else if (ClipboardData.b("", 1) == key)
            {
                xmlReader = TextFormatHelpers.OpenXmlReader(stream);
                ReadCustomProperties(xmlReader);
                xmlReader.Close();
            }
        }
    }

    /// <summary>
    /// Reads a color scheme from the root element located in the DrawingML main namespace, where
    /// each child is a named group and each group's children are colors. A system color adds its
    /// value attribute, or the group name when the value is absent, to ColorScheme, and is keyed in
    /// ThemeColors by that value. An sRGB color is keyed by the group name. For example, a group g
    /// whose sRGB child carries hex h yields ColorScheme[g] = h and ThemeColors[g] of type srgbClr.
    /// ColorScheme keeps the first entry for a key, while ThemeColors keeps the last.
    /// </summary>
    private void ReadThemeDocument(Stream stream)
    {
        //Xml Element Local Names
        String localName;
        String tagName;

        ThemeColorEntry themeColor;
        String hexCode, value, srgbValue;
        XmlReader reader = default(XmlReader);
        if (document.Themes == null)
        {
            document.Themes = new DocumentThemes(document);
        }
        String theme = ClipboardData.b("", 6);
        stream.Position = 0;
        reader = XmlReader.Create(stream);
        reader.ReadToFollowing(theme, "http://schemas.openxmlformats.org/drawingml/2006/main");
        if (reader.EOF)
        {
            return;
        }
        // No whitespace is skipped after this Read or the one inside the loop, so the first group
        // and its first color must directly follow their start tags.
        reader.Read();
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != ClipboardData.b("", 6))
        {
            localName = reader.LocalName;
            reader.Read();
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName != localName)
            {
                themeColor = new ThemeColorEntry();
                tagName = reader.LocalName;
                if (tagName == ClipboardData.b("", 6))
                {
                    hexCode = reader.GetAttribute(ClipboardData.b("", 6));
                    value = reader.GetAttribute(ClipboardData.b("", 6));
                    if (!document.ColorScheme.ContainsKey(value))
                    {
                        if (value != null)
                        {
                            document.ColorScheme.Add(value, hexCode);
                        }
                        else
                        {
                            document.ColorScheme.Add(localName, hexCode);
                        }
                    }
                    themeColor.ThemeColorType = ThemeColorTypes.sysClr;
                    themeColor.Name = localName;
                    themeColor.Value = value;
                    themeColor.HexCode = hexCode;
                    if (document.Themes.ThemeColors.ContainsKey(themeColor.Value))
                    {
                        document.Themes.ThemeColors[themeColor.Value] = themeColor;
                    }
                    else
                    {
                        document.Themes.ThemeColors.Add(themeColor.Value, themeColor);
                    }
                }
                else if (tagName == ClipboardData.b("", 6))
                {
                    srgbValue = reader.GetAttribute(ClipboardData.b("", 6));
                    if (!document.ColorScheme.ContainsKey(localName))
                    {
                        document.ColorScheme.Add(localName, srgbValue);
                    }
                    themeColor.ThemeColorType = ThemeColorTypes.srgbClr;
                    themeColor.Name = localName;
                    themeColor.HexCode = srgbValue;
                    if (document.Themes.ThemeColors.ContainsKey(themeColor.Name))
                    {
                        document.Themes.ThemeColors[themeColor.Name] = themeColor;
                    }
                    else
                    {
                        document.Themes.ThemeColors.Add(themeColor.Name, themeColor);
                    }
                }
                reader.Read();
                SkipWhitespace(reader);
            }
            // Steps past the group's end tag so the outer loop moves on to the next group.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Only a reference to the caller's stream is kept, so that stream must stay open while the
    /// document uses VbaProject.
    /// </summary>
    private void ReadVbaProject(Stream A_0)
    {
        document.VbaProject = A_0;
    }

    /// <summary>
    /// Requires the first element to carry one specific name and throws XmlException otherwise; a
    /// null reader throws a plain Exception. An empty root returns at once. Children with two
    /// recognised names are entered and passed to ReadVbaData or ReadDocEvents. The loop ends at
    /// the first node bearing the root's local name.
    /// </summary>
    private void ReadThemeElements(Stream A_0)
    {
        string localName = default(string);
        XmlReader reader = TextFormatHelpers.OpenXmlReader(A_0);
        if (reader == null)
        {
            throw new Exception(ClipboardData.b("", 2));
        }
        // Skips the XML declaration and any other leading nodes until the reader reaches the root
        // element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != ClipboardData.b("", 2))
        {
            throw new XmlException(ClipboardData.b("", 2));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != ClipboardData.b("", 2))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                localName = reader.LocalName;
                if (localName == ClipboardData.b("", 2))
                {
                    reader.Read();
                    ReadVbaData(reader);
                }
                else if (localName == ClipboardData.b("", 2))
                {
                    reader.Read();
                    ReadDocEvents(reader);
                }
            }
            // This Read runs after each handler returns, so the node that follows depends on where
            // the handler left the reader.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
	   #endregion
}
