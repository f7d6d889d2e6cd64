/*
 * Reads theme data and web frame settings from XML streams into the shared document model, and
 * maps attribute strings to the WebTarget and TextAlignment enums. LoadFromStream drives the theme
 * pass: it pushes the office:word namespace URN, makes sure document.Themes exists, then runs the
 * font-name, color-scheme, theme-part and resource readers in that order before popping the
 * namespace. Each of those readers rewinds the same stream to position 0 and opens its own
 * XmlReader, so the stream must be seekable and no reader depends on where another stopped. Font
 * scheme subtrees are copied into memory streams and parsed on their own by LoadFontScheme.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Compares the string exactly and case-sensitively against each known value in order, and the
    /// first match decides the target; null or any unmatched string yields WebTarget.None.
    /// </summary>
    private WebTarget ParseWebTarget(string value)
    {
        if (value != null)
        {
            if (value == "")
            {
                return WebTarget.XhtmlPlusCss1;
            }
            if (value == "")
            {
                return WebTarget.Html4PlusCss1;
            }
            if (value == "")
            {
                return WebTarget.XhtmlPlusCss2;
            }
            if (value == "")
            {
                return WebTarget.Html4PlusCss2;
            }
        }
        return WebTarget.None;
    }

    /// <summary>
    /// Builds one frame from the element under the reader, taking its id from an attribute and its
    /// parent from the caller. int.Parse throws if that attribute is missing or not a whole number,
    /// so each frame element must carry one. The frame is returned, while frames nested inside it
    /// are added straight to the document's web settings.
    /// </summary>
    private WebFrame ParseBorder(XmlReader reader, int parentId)
    {
        string elementName = reader.LocalName;
        WebFrame frame = new WebFrame(this.document);
        frame.SetId(int.Parse(reader.GetAttribute("", this.attributeNames[""])));
        frame.SetParentId(parentId);
        reader.Read();
        // The loop ends at the closing tag with the same name as the frame or at any non-element
        // node, which is why whitespace is skipped after every child.
        while (reader.NodeType == XmlNodeType.Element && reader.LocalName != elementName)
        {
            string childName = reader.LocalName;
            if (childName == "")
            {
                float left = ReadTwipsAttribute(reader, "", this.attributeNames[""]);
                // float.MaxValue means no usable value was read, so the margin keeps whatever it
                // held before.
                if (left != float.MaxValue)
                {
                    frame.GetMargins().Left = left;
                }
            }
            else if (childName == "")
            {
                float right = ReadTwipsAttribute(reader, "", this.attributeNames[""]);
                if (right != float.MaxValue)
                {
                    frame.GetMargins().Right = right;
                }
            }
            else if (childName == "")
            {
                float top = ReadTwipsAttribute(reader, "", this.attributeNames[""]);
                if (top != float.MaxValue)
                {
                    frame.GetMargins().Top = top;
                }
            }
            else if (childName == "")
            {
                float bottom = ReadTwipsAttribute(reader, "", this.attributeNames[""]);
                if (bottom != float.MaxValue)
                {
                    frame.GetMargins().Bottom = bottom;
                }
            }
            else if (childName == "")
            {
                // ReadBorder fills the frame's own border object in place, so nothing needs to be
                // assigned afterwards.
                ReadBorder(reader, frame.GetBorder());
            }
            else if (childName == "")
            {
                string listName = reader.LocalName;
                reader.Read();
                while (reader.NodeType == XmlNodeType.Element && reader.LocalName != listName)
                {
                    // Recurses with this frame's id as the parent. For example, frame 3 holding
                    // frames 4 and 5 adds both with parent id 3, and deeper levels work the same
                    // way, so the settings keep a flat list linked by parent ids.
                    this.document.WebSettings.GetFrames().Add(ParseBorder(reader, frame.GetId()));
                    reader.Read();
                    SkipWhitespaceNodes(reader);
                }
            }
            // After a nested frame list this Read moves past the list's closing tag; for the other
            // children it steps past the element just handled.
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
        return frame;
    }

    private void LoadFromStream(Stream stream)
    {
        // This reader is used only to push the namespace; every theme loader below opens its own
        // reader on the stream.
        XmlReader xmlReader = XmlReader.Create(stream);
        string value = "urn:schemas-microsoft-com:office:word";
        PushNamespace(xmlReader, value);
        // Each loader repeats this null check, so any of them can run on its own without a prior
        // call creating the collection.
        if (this.document.Themes == null)
        {
            this.document.Themes = new ThemeCollection(this.document);
        }
        // The major font name goes into currentText and the minor one into minorFont; both calls
        // rewind the stream before reading.
        this.currentText = ReadThemeFontName(stream, true);
        this.minorFont = ReadThemeFontName(stream, false);
        LoadColorScheme(stream);
        LoadThemeParts(stream);
        LoadThemeResources(stream);
        PopNamespace();
    }

    /// <summary>
    /// Same exact, ordered matching as ParseWebTarget, but null or an unknown string falls back to
    /// TextAlignment.Auto.
    /// </summary>
    private TextAlignment ParseTextAlignment(string value)
    {
        if (value != null)
        {
            if (value == "")
            {
                return TextAlignment.Top;
            }
            if (value == "")
            {
                return TextAlignment.Baseline;
            }
            if (value == "")
            {
                return TextAlignment.Bottom;
            }
            if (value == "")
            {
                return TextAlignment.Center;
            }
        }
        return TextAlignment.Auto;
    }

    /// <summary>
    /// Picks the major or minor element name, rewinds, and lets MoveToElement find it. It then
    /// reads forward until the first node with the expected local name that has a typeface
    /// attribute, rewinds again and returns that value. The scan is not limited to the chosen
    /// element's subtree; if no typeface turns up before the end of input, null is returned.
    /// </summary>
    private string ReadThemeFontName(Stream stream, bool major)
    {
        string elementName;
        if (major)
        {
            elementName = "";
        }
        else
        {
            elementName = "";
        }
        stream.Position = 0L;
        XmlReader xmlReader = XmlReader.Create(stream);
        MoveToElement(xmlReader, elementName, "");
        // EOF right after MoveToElement means the element was not found.
        if (!xmlReader.EOF)
        {
            while (xmlReader.Read())
            {
                if (xmlReader.LocalName == "")
                {
                    string typeface = xmlReader.GetAttribute("");
                    if (typeface != null)
                    {
                        stream.Position = 0L;
                        return typeface;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Walks each child of the color scheme element; the child's name is the color slot, and its
    /// own child holds either a system color or an RGB value. ColorScheme keeps the first value
    /// stored for a key because every Add is guarded, while the theme color dictionary takes the
    /// latest value.
    /// </summary>
    private void LoadColorScheme(Stream stream)
    {
        if (this.document.Themes == null)
        {
            this.document.Themes = new ThemeCollection(this.document);
        }
        string elementName = "";
        stream.Position = 0L;
        XmlReader xmlReader = XmlReader.Create(stream);
        MoveToElement(xmlReader, elementName, "");
        if (xmlReader.EOF)
        {
            return;
        }
        xmlReader.Read();
        SkipWhitespaceNodes(xmlReader);
        while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != "")
        {
            string colorName = xmlReader.LocalName;
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
            while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != colorName)
            {
                // A fresh color is made for each value element; one that matches neither kind is
                // simply discarded.
                ThemeColor color = new ThemeColor();
                string valueName = xmlReader.LocalName;
                if (valueName == "")
                {
                    string systemValue = xmlReader.GetAttribute("");
                    string lastColor = xmlReader.GetAttribute("");
                    // A non-null last-color string is stored as its own key with the system value,
                    // besides the slot-name entry below.
                    if (!this.document.ColorScheme.ContainsKey(lastColor) && lastColor != null)
                    {
                        this.document.ColorScheme.Add(lastColor, systemValue);
                    }
                    if (!this.document.ColorScheme.ContainsKey(colorName))
                    {
                        this.document.ColorScheme.Add(colorName, systemValue);
                    }
                    color.SetType(ThemeColorTypes.sysClr);
                    color.SetName(colorName);
                    color.SetLastColor(lastColor);
                    color.SetValue(systemValue);
                    // System colors are keyed by GetKey(), whereas the RGB branch keys by
                    // GetName().
                    if (this.document.Themes.GetColors().ContainsKey(color.GetKey()))
                    {
                        this.document.Themes.GetColors()[color.GetKey()] = color;
                    }
                    else
                    {
                        this.document.Themes.GetColors().Add(color.GetKey(), color);
                    }
                }
                else if (valueName == "")
                {
                    string rgbValue = xmlReader.GetAttribute("");
                    if (!this.document.ColorScheme.ContainsKey(colorName))
                    {
                        this.document.ColorScheme.Add(colorName, rgbValue);
                    }
                    color.SetType(ThemeColorTypes.srgbClr);
                    color.SetName(colorName);
                    color.SetValue(rgbValue);
                    if (this.document.Themes.GetColors().ContainsKey(color.GetName()))
                    {
                        this.document.Themes.GetColors()[color.GetName()] = color;
                    }
                    else
                    {
                        this.document.Themes.GetColors().Add(color.GetName(), color);
                    }
                }
                xmlReader.Read();
                SkipWhitespaceNodes(xmlReader);
            }
            // Steps past the slot's closing tag before moving to the next slot.
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }
    }

    /// <summary>
    /// Scans the children of the theme-parts element and copies the major and minor font scheme
    /// subtrees into memory streams for LoadFontScheme.
    /// </summary>
    private void LoadThemeParts(Stream stream)
    {
        if (this.document.Themes == null)
        {
            this.document.Themes = new ThemeCollection(this.document);
        }
        string elementName = "";
        stream.Position = 0L;
        XmlReader xmlReader = XmlReader.Create(stream);
        MoveToElement(xmlReader, elementName, "");
        if (xmlReader.EOF)
        {
            return;
        }
        xmlReader.Read();
        SkipWhitespaceNodes(xmlReader);
        while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != "")
        {
            bool captured = false;
            string partName = xmlReader.LocalName;
            if (partName == "")
            {
                MemoryStream majorStream = CaptureNodeToStream(xmlReader);
                LoadFontScheme(majorStream, true);
                captured = true;
            }
            else if (partName == "")
            {
                MemoryStream minorStream = CaptureNodeToStream(xmlReader);
                LoadFontScheme(minorStream, false);
                captured = true;
            }
            // When a child has been captured no further Read is issued here; any other child is
            // stepped over with a single Read.
            if (!captured)
            {
                xmlReader.Read();
            }
            SkipWhitespaceNodes(xmlReader);
        }
    }

    /// <summary>
    /// Stores the whole matched element as a memory stream under its element name, replacing any
    /// entry already held for that name.
    /// </summary>
    private void LoadThemeResources(Stream stream)
    {
        if (this.document.Themes == null)
        {
            this.document.Themes = new ThemeCollection(this.document);
        }
        string elementName = "";
        stream.Position = 0L;
        XmlReader xmlReader = XmlReader.Create(stream);
        MoveToElement(xmlReader, elementName, "");
        if (!xmlReader.EOF)
        {
            MemoryStream content = CaptureNodeToStream(xmlReader);
            if (this.document.Themes.GetResources().ContainsKey(elementName))
            {
                this.document.Themes.GetResources()[elementName] = content;
            }
            else
            {
                this.document.Themes.GetResources().Add(elementName, content);
            }
        }
    }

    /// <summary>
    /// Parses one captured font scheme, whose root name marks where the loop stops. Major and minor
    /// fonts go into separate dictionaries, and a repeated key overwrites the earlier font.
    /// </summary>
    private void LoadFontScheme(Stream stream, bool major)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (xmlReader.EOF)
        {
            return;
        }
        string schemeName = xmlReader.LocalName;
        xmlReader.Read();
        SkipWhitespaceNodes(xmlReader);
        while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != schemeName)
        {
            // A new font is made for each child and tagged major or minor; children matching
            // neither branch leave it unused.
            ThemeFont font = new ThemeFont();
            if (major)
            {
                font.SetFontType(ThemeFontTypes.Major);
            }
            else
            {
                font.SetFontType(ThemeFontTypes.Minor);
            }
            string fontElement = xmlReader.LocalName;
            // These three element kinds are keyed by their element name, so each kind holds one
            // font per scheme.
            if (fontElement == "" || fontElement == "" || fontElement == "")
            {
                string typeface = xmlReader.GetAttribute("");
                font.SetTypeface(typeface);
                font.SetName(xmlReader.LocalName);
                if (major)
                {
                    if (this.document.Themes.GetMajorFonts().ContainsKey(xmlReader.LocalName))
                    {
                        this.document.Themes.GetMajorFonts()[xmlReader.LocalName] = font;
                    }
                    else
                    {
                        this.document.Themes.GetMajorFonts().Add(xmlReader.LocalName, font);
                    }
                }
                else if (this.document.Themes.GetMinorFonts().ContainsKey(xmlReader.LocalName))
                {
                    this.document.Themes.GetMinorFonts()[xmlReader.LocalName] = font;
                }
                else
                {
                    this.document.Themes.GetMinorFonts().Add(xmlReader.LocalName, font);
                }
            }
            else if (fontElement == "")
            {
                string typeface = xmlReader.GetAttribute("");
                string script = xmlReader.GetAttribute("");
                font.SetTypeface(typeface);
                font.SetScript(script);
                // Script-specific fonts use the script attribute as both name and key, so two
                // entries with the same script replace each other.
                font.SetName(script);
                if (major)
                {
                    if (this.document.Themes.GetMajorFonts().ContainsKey(script))
                    {
                        this.document.Themes.GetMajorFonts()[script] = font;
                    }
                    else
                    {
                        this.document.Themes.GetMajorFonts().Add(script, font);
                    }
                }
                else if (this.document.Themes.GetMinorFonts().ContainsKey(script))
                {
                    this.document.Themes.GetMinorFonts()[script] = font;
                }
                else
                {
                    this.document.Themes.GetMinorFonts().Add(script, font);
                }
            }
            // Moves on to the next sibling; the loop ends at the scheme's closing tag.
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }
    }
}
