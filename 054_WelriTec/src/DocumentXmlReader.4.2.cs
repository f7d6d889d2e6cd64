/*
 * Reads theme, package and VBA XML into the shared document. Colour entries go into
 * document.ColorScheme and Themes.Colors, and font entries go into the Themes font dictionaries. A
 * theme element's raw content is kept in Themes.Streams, and VBA data items are appended to
 * document.VbaData. Each theme reader creates document.Themes on first use, so they can run in any
 * order and still share one ThemeResolver. Every loop calls Read and then SkipWhitespace, so the
 * next node test sees an element or end tag rather than whitespace.
 */
using System;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;

internal partial class DocumentXmlReader
{
    /// <summary>
    /// read the colour scheme of a theme
    /// </summary>
    /// <param name="stream"></param>
    void ReadColorScheme(Stream stream)
    {
        // Only the first theme reader to run builds the resolver; the later ones add to that same
        // instance.
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }
        string schemeName = ClipboardData.Decode("", 4);
        // The stream is rewound because ReadToFollowing only searches forward from the current
        // position.
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        reader.ReadToFollowing(schemeName, ClipboardData.Decode("", 4));
        // EOF here means the scheme element was not found, so nothing is added.
        if (reader.EOF)
        {
            return;
        }
        // Moves onto the first child; the outer loop then visits each colour slot element.
        reader.Read();
        // The loop ends at the first node that is not an element, such as the scheme's end tag, or
        // at an element with the decoded stop name.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != ClipboardData.Decode("", 4))
        {
            // The slot element's own name is used as the key whenever no scheme attribute supplies
            // one.
            string colorName = reader.LocalName;
            reader.Read();
            // The inner loop reads the slot's children until its end tag.
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName != colorName)
            {
                ThemeColor color = new ThemeColor();
                string elementName = reader.LocalName;
                if (elementName == ClipboardData.Decode("", 4))
                {
                    string rgbHex = reader.GetAttribute(ClipboardData.Decode("", 4));
                    string scheme = reader.GetAttribute(ClipboardData.Decode("", 4));
                    // ColorScheme keeps the first value stored for a key. Themes.Colors below is
                    // overwritten instead, so for two slots naming the same scheme, ColorScheme
                    // keeps the first hex and Themes.Colors the second.
                    if (!document.ColorScheme.ContainsKey(scheme))
                    {
                        if (scheme == null)
                        {
                            document.ColorScheme.Add(colorName, rgbHex);
                        }
                        else
                        {
                            document.ColorScheme.Add(scheme, rgbHex);
                        }
                    }
                    // This branch keys Themes.Colors by the scheme attribute, while the branch
                    // below keys it by the slot name.
                    color.ColorType = ThemeColorTypes.sysClr;
                    color.Name = colorName;
                    color.SchemeName = scheme;
                    color.RgbHex = rgbHex;
                    if (document.Themes.Colors.ContainsKey(color.SchemeName))
                    {
                        document.Themes.Colors[color.SchemeName] = color;
                    }
                    else
                    {
                        document.Themes.Colors.Add(color.SchemeName, color);
                    }
                }
                else if (elementName == ClipboardData.Decode("", 4))
                {
                    string rgbHex = reader.GetAttribute(ClipboardData.Decode("", 4));
                    if (!document.ColorScheme.ContainsKey(colorName))
                    {
                        document.ColorScheme.Add(colorName, rgbHex);
                    }
                    color.ColorType = ThemeColorTypes.srgbClr;
                    color.Name = colorName;
                    color.RgbHex = rgbHex;
                    if (document.Themes.Colors.ContainsKey(color.Name))
                    {
                        document.Themes.Colors[color.Name] = color;
                    }
                    else
                    {
                        document.Themes.Colors.Add(color.Name, color);
                    }
                }
                // Steps past the child and any whitespace, so the loop test sees the next child or
                // the slot's end tag.
                reader.Read();
                SkipWhitespace(reader);
            }
            // Moves past the slot's end tag to the next slot.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Locates the font scheme element and passes each of two child collections, copied into its
    /// own stream, to ReadFontCollection: isMajor is true for the first decoded name and false for
    /// the second.
    /// </summary>
    void ReadFontScheme(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }
        string schemeName = ClipboardData.Decode("", 15);
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        reader.ReadToFollowing(schemeName, ClipboardData.Decode("", 15));
        if (reader.EOF)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != ClipboardData.Decode("", 15))
        {
            // After a collection is handled, this method does not advance the reader itself; for
            // any other element, a single Read moves on.
            bool handled = false;
            string elementName = reader.LocalName;
            if (elementName == ClipboardData.Decode("", 15))
            {
                MemoryStream majorStream = ReadElementStream(reader);
                ReadFontCollection(majorStream, true);
                handled = true;
            }
            else if (elementName == ClipboardData.Decode("", 15))
            {
                MemoryStream minorStream = ReadElementStream(reader);
                ReadFontCollection(minorStream, false);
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
    /// Copies the matched element's content through ReadElementStream into Themes.Streams under the
    /// decoded part name, replacing any earlier entry with that name.
    /// </summary>
    void ReadThemeElement(Stream stream)
    {
        if (document.Themes == null)
        {
            document.Themes = new ThemeResolver(document);
        }
        string partName = ClipboardData.Decode("", 16);
        stream.Position = 0;
        XmlReader reader = XmlReader.Create(stream);
        reader.ReadToFollowing(partName, ClipboardData.Decode("", 16));
        if (reader.EOF)
        {
            return;
        }
        MemoryStream content = ReadElementStream(reader);
        if (document.Themes.Streams.ContainsKey(partName))
        {
            document.Themes.Streams[partName] = content;
        }
        else
        {
            document.Themes.Streams.Add(partName, content);
        }
    }

    void ReadFontCollection(Stream stream, bool isMajor)
    {
        // The stream is the copy made by ReadFontScheme, so it is rewound before it is parsed.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(stream);
        // If the reader is already at the end, no fonts are added.
        if (reader.EOF)
        {
            return;
        }
        // The current node is taken as the enclosing collection element, and its name ends the
        // loop below.
        string groupName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != groupName)
        {
            // A new ThemeFont is made for each child, so stored entries never share an object.
            ThemeFont font = new ThemeFont();
            if (isMajor)
            {
                font.FontType = ThemeFontTypes.majorFont;
            }
            else
            {
                font.FontType = ThemeFontTypes.minorFont;
            }
            string elementName = reader.LocalName;
            // These three element names are keyed by their own local name; the branch below keys
            // by the script attribute.
            if (elementName == ClipboardData.Decode("", 6)
                || elementName == ClipboardData.Decode("", 6)
                || elementName == ClipboardData.Decode("", 6))
            {
                string typeface = reader.GetAttribute(ClipboardData.Decode("", 6));
                font.Typeface = typeface;
                font.Name = reader.LocalName;
                if (isMajor)
                {
                    // Existing keys are replaced, so the last child with a given name wins.
                    if (document.Themes.MinorFonts.ContainsKey(reader.LocalName))
                    {
                        document.Themes.MinorFonts[reader.LocalName] = font;
                    }
                    else
                    {
                        document.Themes.MinorFonts.Add(reader.LocalName, font);
                    }
                }
                else
                {
                    if (document.Themes.MajorFonts.ContainsKey(reader.LocalName))
                    {
                        document.Themes.MajorFonts[reader.LocalName] = font;
                    }
                    else
                    {
                        document.Themes.MajorFonts.Add(reader.LocalName, font);
                    }
                }
            }
            else if (elementName == ClipboardData.Decode("", 6))
            {
                string typeface = reader.GetAttribute(ClipboardData.Decode("", 6));
                string script = reader.GetAttribute(ClipboardData.Decode("", 6));
                font.Typeface = typeface;
                font.Script = script;
                // Name is set to the script so the stored font carries the same value as its
                // dictionary key.
                font.Name = script;
                if (isMajor)
                {
                    if (document.Themes.MinorFonts.ContainsKey(script))
                    {
                        document.Themes.MinorFonts[script] = font;
                    }
                    else
                    {
                        document.Themes.MinorFonts.Add(script, font);
                    }
                }
                else
                {
                    if (document.Themes.MajorFonts.ContainsKey(script))
                    {
                        document.Themes.MajorFonts[script] = font;
                    }
                    else
                    {
                        document.Themes.MajorFonts.Add(script, font);
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Opens the package found under the decoded name and sends the three recognised parts to their
    /// readers. Each reader uses the shared xmlReader field, which is closed afterwards; parts with
    /// any other name are ignored.
    /// </summary>
    void ReadPackageParts(DocxPackage2 docxPackage)
    {
        OpcPackage package = docxPackage.GetPackage(ClipboardData.Decode("", 9));
        foreach (string partName in package.GetParts().Keys)
        {
            Stream partStream = package.GetParts()[partName].BaseStream;
            if (partName == ClipboardData.Decode("", 9))
            {
                xmlReader = XmlReaderFactory.Create(partStream);
                ReadMainPartXml(xmlReader);
                xmlReader.Close();
            }
            else if (partName == ClipboardData.Decode("", 9))
            {
                xmlReader = XmlReaderFactory.Create(partStream);
                ReadLinkedPartXml(xmlReader);
                xmlReader.Close();
            }
            else if (partName == ClipboardData.Decode("", 9))
            {
                xmlReader = XmlReaderFactory.Create(partStream);
                ReadExtendedPartXml(xmlReader);
                xmlReader.Close();
            }
        }
    }

    /// <summary>
    /// Keeps the stream object itself on the document; nothing is read from it here.
    /// </summary>
    void ReadVbaProject(Stream stream)
    {
        document.VbaProject = stream;
    }

    void ReadVbaData(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader == null)
        {
            throw new Exception(ClipboardData.Decode("", 12));
        }
        // Skips the declaration, whitespace and similar nodes to reach the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // The root must have the decoded name, or an XmlException is thrown.
        if (reader.LocalName != ClipboardData.Decode("", 12))
        {
            throw new XmlException(ClipboardData.Decode("", 12));
        }
        // An empty root element means there is no VBA data to read.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        // Non-element nodes pass through this loop until a node with the decoded closing name is
        // reached.
        while (reader.LocalName != ClipboardData.Decode("", 12))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                if (elementName == ClipboardData.Decode("", 12))
                {
                    // Read moves inside the child, so each helper starts at the child's first
                    // node.
                    reader.Read();
                    ReadVbaDataItems(reader);
                }
                else if (elementName == ClipboardData.Decode("", 12))
                {
                    reader.Read();
                    ReadDocEvents(reader);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    void ReadVbaDataItems(XmlReader reader)
    {
        if (reader == null)
        {
            throw new Exception(ClipboardData.Decode("", 9));
        }
        // Advances to the first element, which must be the item container.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != ClipboardData.Decode("", 9))
        {
            throw new XmlException(ClipboardData.Decode("", 9));
        }
        SkipWhitespace(reader);
        // Scans nodes until the closing name appears; only elements with the item name create
        // entries.
        while (reader.LocalName != ClipboardData.Decode("", 9))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ClipboardData.Decode("", 9))
            {
                VbaDataItem item = new VbaDataItem();
                // Each attribute is read by local name and namespace; an absent attribute leaves
                // its property null.
                item.Key = reader.GetAttribute(ClipboardData.Decode("", 9), ClipboardData.Decode("", 9));
                item.Name = reader.GetAttribute(ClipboardData.Decode("", 9), ClipboardData.Decode("", 9));
                item.Description = reader.GetAttribute(ClipboardData.Decode("", 9), ClipboardData.Decode("", 9));
                // Items are appended in document order, and duplicates are kept.
                document.VbaData.Add(item);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
