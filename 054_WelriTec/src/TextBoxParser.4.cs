/*
 * Reads border and theme XML for a text box parser, keeping results on the shared document object.
 * The two Parse helpers turn attribute strings into alignment enums by exact comparison, and
 * ReadBorders walks nested border elements recursively. LoadTheme makes one pass over a theme
 * stream for each part it reads: the major and minor font names, the color scheme, the major and
 * minor format sections, and the image content. Each pass sets stream.Position to 0 and opens a
 * new XmlReader, so the stream must be seekable. Results go into document.ColorScheme and several
 * dictionaries on document.Themes.
 */
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class TextBoxParser
{
    /// <summary>
    /// Compares value against four constant strings in turn, and the first match decides the
    /// result. A null value, or any string matching none of them, gives ColumnAlignment.None.
    /// </summary>
    private ColumnAlignment ParseMode(string value)
    {
        if (value != null)
        {
            if (value == BookmarkStart.b("", 16))
            {
                return ColumnAlignment.Left;
            }
            if (value == BookmarkStart.b("", 16))
            {
                return ColumnAlignment.Center;
            }
            if (value == BookmarkStart.b("", 16))
            {
                return ColumnAlignment.Right;
            }
            if (value == BookmarkStart.b("", 16))
            {
                return ColumnAlignment.Distributed;
            }
        }
        return ColumnAlignment.None;
    }

    /// <summary>
    /// Expects the reader on a border start element. int.Parse throws if the identifier attribute
    /// is missing or not numeric. The level passed in is stored through nfc, and child elements are
    /// read until the loop meets a non-element node or another element with the starting element's
    /// local name.
    /// </summary>
    private BorderNode ReadBorders(XmlReader reader, int level)
    {
        // float.MaxValue marks an attribute that ReadTwipsAttribute did not find. The four side
        // branches only assign a side when a real value came back, so a missing side keeps
        // whatever nfb() already holds.
        float value = float.MaxValue;
        string elementName = reader.LocalName;
        BorderNode node = new BorderNode(document);
        node.nfa(int.Parse(reader.GetAttribute(BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)])));
        node.nfc(level);
        reader.Read();
        // After SkipWhitespace, an end tag is not an Element node, so reaching the closing tag of
        // this border element ends the loop.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != elementName)
        {
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 3))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
                    if (value != float.MaxValue)
                    {
                        node.nfb().Left = value;
                    }
                }
                else if (localName == BookmarkStart.b("", 3))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
                    if (value != float.MaxValue)
                    {
                        node.nfb().Right = value;
                    }
                }
                else if (localName == BookmarkStart.b("", 3))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
                    if (value != float.MaxValue)
                    {
                        node.nfb().Top = value;
                    }
                }
                else if (localName == BookmarkStart.b("", 3))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", 3), namespaceUris[BookmarkStart.b("", 3)]);
                    if (value != float.MaxValue)
                    {
                        node.nfb().Bottom = value;
                    }
                }
                else if (localName == BookmarkStart.b("", 3))
                {
                    ReadIntAttribute(reader, node.nfc());
                }
                else if (localName == BookmarkStart.b("", 3))
                {
                    // For this container child, each inner element is parsed by a recursive call,
                    // using this node's nfd() value as its level. The result is passed to
                    // document.WebSettings.neh().agyw and is not attached to this node.
                    string childName = reader.LocalName;
                    reader.Read();
                    while (reader.NodeType == XmlNodeType.Element && reader.LocalName != childName)
                    {
                        document.WebSettings.neh().agyw(ReadBorders(reader, node.nfd()));
                        reader.Read();
                        SkipWhitespace(reader);
                    }
                }
            }
            // Moves past the child just handled and any whitespace, so that the loop test sees the
            // next sibling or the closing tag.
            reader.Read();
            SkipWhitespace(reader);
        }
        return node;
    }

    /// <summary>
    /// Creates document.Themes if it is absent, then reads the theme parts in a fixed order. The
    /// major font name goes into majorFont, then the minor one into currentName, followed by
    /// colors, formats and images. ExitNamespace pairs with the EnterNamespace call, so both stay
    /// around the whole sequence.
    /// </summary>
    private void LoadTheme(Stream stream)
    {
        EnterNamespace(XmlReader.Create(stream), BookmarkStart.b("", 12));
        if (document.Themes == null)
        {
            document.Themes = new ThemeCollection(document);
        }
        majorFont = ReadFontName(stream, true);
        currentName = ReadFontName(stream, false);
        ReadColorScheme(stream);
        ReadThemeFormats(stream);
        ReadThemeImages(stream);
        ExitNamespace();
    }

    /// <summary>
    /// Same scheme as ParseMode. The four known strings map to Top, Baseline, Bottom and Center,
    /// and null or anything else gives TextAlignment.Auto.
    /// </summary>
    private TextAlignment ParseTextAlignment(string value)
    {
        if (value != null)
        {
            if (value == BookmarkStart.b("", 5))
            {
                return TextAlignment.Top;
            }
            if (value == BookmarkStart.b("", 5))
            {
                return TextAlignment.Baseline;
            }
            if (value == BookmarkStart.b("", 5))
            {
                return TextAlignment.Bottom;
            }
            if (value == BookmarkStart.b("", 5))
            {
                return TextAlignment.Center;
            }
        }
        return TextAlignment.Auto;
    }

    /// <summary>
    /// The major flag picks which element name to seek. From there the method reads forward until
    /// some element with the matching local name carries the typeface attribute. It returns null
    /// when the seek reaches the end of the stream, or when no such element turns up before the
    /// end.
    /// </summary>
    private string ReadFontName(Stream stream, bool major)
    {
        string elementName;
        if (major)
        {
            elementName = BookmarkStart.b("", 18);
        }
        else
        {
            elementName = BookmarkStart.b("", 18);
        }
        // Rewinding makes the search start from the top of the document, whatever an earlier pass
        // over the same stream left behind.
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        SeekElement(reader, elementName, BookmarkStart.b("", 18));
        if (reader.EOF)
        {
            return null;
        }
        while (reader.Read())
        {
            if (reader.LocalName == BookmarkStart.b("", 18))
            {
                string typeface = reader.GetAttribute(BookmarkStart.b("", 18));
                if (typeface != null)
                {
                    // The stream is rewound again before returning, so the next reader created
                    // over it starts at the beginning.
                    stream.Position = 0L;
                    return typeface;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the children of the color scheme element, where each child is a named color holding
    /// inner elements. Each inner element is one of two recognized kinds. Either kind records its
    /// value in document.ColorScheme under the color name, and also stores a ThemeEntry in
    /// document.Themes.hoj().
    /// </summary>
    private void ReadColorScheme(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeCollection(document);
        }
        string elementName = BookmarkStart.b("", 10);
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        SeekElement(reader, elementName, BookmarkStart.b("", 10));
        if (reader.EOF)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        // The outer loop handles one named color per pass. The inner loop reads that color's
        // children until it reaches an element with the same name or a non-element node.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != BookmarkStart.b("", 10))
        {
            string colorName = reader.LocalName;
            reader.Read();
            SkipWhitespace(reader);
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName != colorName)
            {
                // A fresh entry is built for every inner element, including ones whose name
                // matches neither branch; those entries are then dropped.
                ThemeEntry entry = new ThemeEntry();
                string localName = reader.LocalName;
                if (localName != null)
                {
                    if (localName == BookmarkStart.b("", 10))
                    {
                        string value = reader.GetAttribute(BookmarkStart.b("", 10));
                        string lastColor = reader.GetAttribute(BookmarkStart.b("", 10));
                        // The second attribute may be null, and then only colorName is recorded.
                        // Each Add is guarded by ContainsKey, so if two colors produce the same
                        // key, the first value stays.
                        if (lastColor != null && !document.ColorScheme.ContainsKey(lastColor))
                        {
                            document.ColorScheme.Add(lastColor, value);
                        }
                        if (!document.ColorScheme.ContainsKey(colorName))
                        {
                            document.ColorScheme.Add(colorName, value);
                        }
                        entry.hqa(ThemeEntryKind.SystemColor);
                        entry.hqd(colorName);
                        entry.hpy(lastColor);
                        entry.hqc(value);
                        // Stores the entry under its key in hoj(). A later entry with the same key
                        // replaces the earlier one instead of failing on a duplicate Add.
                        if (document.Themes.hoj().ContainsKey(entry.hqa()))
                        {
                            document.Themes.hoj()[entry.hqa()] = entry;
                        }
                        else
                        {
                            document.Themes.hoj().Add(entry.hqa(), entry);
                        }
                    }
                    else if (localName == BookmarkStart.b("", 10))
                    {
                        // In this branch a single attribute supplies the value, and the entry is
                        // tagged RgbColor with no second name.
                        string rgbValue = reader.GetAttribute(BookmarkStart.b("", 10));
                        if (!document.ColorScheme.ContainsKey(colorName))
                        {
                            document.ColorScheme.Add(colorName, rgbValue);
                        }
                        entry.hqa(ThemeEntryKind.RgbColor);
                        entry.hqd(colorName);
                        entry.hqc(rgbValue);
                        if (document.Themes.hoj().ContainsKey(entry.hpz()))
                        {
                            document.Themes.hoj()[entry.hpz()] = entry;
                        }
                        else
                        {
                            document.Themes.hoj().Add(entry.hpz(), entry);
                        }
                    }
                }
                reader.Read();
                SkipWhitespace(reader);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Scans the children of the format element for two known section names. The first is copied
    /// out and parsed as the major section (true), the second as the minor section (false). Any
    /// other child is stepped over one node at a time.
    /// </summary>
    private void ReadThemeFormats(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeCollection(document);
        }
        string elementName = BookmarkStart.b("", 9);
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        SeekElement(reader, elementName, BookmarkStart.b("", 9));
        if (reader.EOF)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != BookmarkStart.b("", 9))
        {
            // When a child was copied by CopyNodeToStream, the loop does not call Read itself. For
            // any other child it advances one node, so the loop always moves forward.
            bool consumed = false;
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 9))
                {
                    MemoryStream majorStream = CopyNodeToStream(reader);
                    ReadThemeSection(majorStream, true);
                    consumed = true;
                }
                else if (localName == BookmarkStart.b("", 9))
                {
                    MemoryStream minorStream = CopyNodeToStream(reader);
                    ReadThemeSection(minorStream, false);
                    consumed = true;
                }
            }
            if (!consumed)
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Copies the whole matched element into a memory stream and stores it in hom(), using the
    /// element name as the key. A later load replaces the stream stored by an earlier one. If the
    /// element is not found, nothing is stored.
    /// </summary>
    private void ReadThemeImages(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeCollection(document);
        }
        string elementName = BookmarkStart.b("", 3);
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        SeekElement(reader, elementName, BookmarkStart.b("", 3));
        if (reader.EOF)
        {
            return;
        }
        MemoryStream content = CopyNodeToStream(reader);
        if (document.Themes.hom().ContainsKey(elementName))
        {
            document.Themes.hom()[elementName] = content;
        }
        else
        {
            document.Themes.hom().Add(elementName, content);
        }
    }

    /// <summary>
    /// Parses a section copied into its own stream, and takes the section name from the reader's
    /// first node. Each child element becomes a ThemeItem tagged Major or Minor. Major items go to
    /// hol() and minor items to hok(), with a later item replacing any earlier one under the same
    /// key.
    /// </summary>
    private void ReadThemeSection(Stream stream, bool major)
    {
        stream.Position = 0L;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
        // An empty copied stream leaves the reader at EOF, and the section then adds nothing.
        if (reader.EOF)
        {
            return;
        }
        string sectionName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != sectionName)
        {
            ThemeItem item = new ThemeItem();
            if (major)
            {
                item.hpn(ImageCompression.Major);
            }
            else
            {
                item.hpn(ImageCompression.Minor);
            }
            string localName = reader.LocalName;
            if (localName != null)
            {
                // Three element names share this branch. Each reads one attribute and is keyed by
                // its own local name, so each name holds at most one item per section.
                if (localName == BookmarkStart.b("", 12)
                    || localName == BookmarkStart.b("", 12)
                    || localName == BookmarkStart.b("", 12))
                {
                    string typeface = reader.GetAttribute(BookmarkStart.b("", 12));
                    item.hpn(typeface);
                    item.hpl(reader.LocalName);
                    if (major)
                    {
                        if (document.Themes.hol().ContainsKey(reader.LocalName))
                        {
                            document.Themes.hol()[reader.LocalName] = item;
                        }
                        else
                        {
                            document.Themes.hol().Add(reader.LocalName, item);
                        }
                    }
                    else
                    {
                        if (document.Themes.hok().ContainsKey(reader.LocalName))
                        {
                            document.Themes.hok()[reader.LocalName] = item;
                        }
                        else
                        {
                            document.Themes.hok().Add(reader.LocalName, item);
                        }
                    }
                }
                else if (localName == BookmarkStart.b("", 12))
                {
                    // In this branch the item is keyed by the second attribute, which is also
                    // stored through hpp and hpl. Two children with the same attribute value
                    // therefore keep only the later item.
                    string fontName = reader.GetAttribute(BookmarkStart.b("", 12));
                    string script = reader.GetAttribute(BookmarkStart.b("", 12));
                    item.hpn(fontName);
                    item.hpp(script);
                    item.hpl(script);
                    if (major)
                    {
                        if (document.Themes.hol().ContainsKey(script))
                        {
                            document.Themes.hol()[script] = item;
                        }
                        else
                        {
                            document.Themes.hol().Add(script, item);
                        }
                    }
                    else
                    {
                        if (document.Themes.hok().ContainsKey(script))
                        {
                            document.Themes.hok()[script] = item;
                        }
                        else
                        {
                            document.Themes.hok().Add(script, item);
                        }
                    }
                }
            }
            // Advances past the child just handled, so the loop stops at the section's closing
            // tag.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
