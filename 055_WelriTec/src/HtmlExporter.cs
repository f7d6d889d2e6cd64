/*
 * Packages a WelriTec.Document as a zip archive. The archive holds an XHTML body produced by
 * XhtmlWriter, with its style sheet, images, optional embedded font files and an optional cover
 * page, plus several XML descriptor entries. Load stores the document, runs WriteContent, and then
 * saves, closes and disposes the archive, so each instance serves one export. WriteContent writes
 * the uncompressed entry from WriteMimeType first, then WriteHtml, which fills htmlFileName,
 * title, resources and tocEntries for WritePackage and WriteTableOfContents to read afterwards.
 * WritePackage also sets author, which the table of contents repeats, and uniqueId ties the
 * package and the table of contents together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using Spire.Compression.Zip;
using WelriTec.Fields;
using WelriTec.Collections;

/// <summary>
/// Fields such as currentLevel, playOrder and resources keep their values after an export and are
/// never reset.
/// </summary>
internal class HtmlExporter
{
    /// <summary>
    /// Receives every entry in the order it is written, and is saved, closed and disposed by
    /// SaveToFile or SaveToStream.
    /// </summary>
    private ArchiveWriter archive;

    private WelriTec.Document document;

    /// <summary>
    /// Maps archive entry names to their content streams. WriteHtml fills it with fonts first, then
    /// the style sheet, images and cover picture, and copies each one into the archive;
    /// WritePackage then lists them. Dictionary.Add throws ArgumentException if two resources share
    /// a name.
    /// </summary>
    private Dictionary<string, Stream> resources;

    /// <summary>
    /// Copied from the XHTML writer. Each key has the form "level;anchor" and each value is the
    /// entry's visible text, e.g. "2;sec3" maps to "Results". It stays null when the writer reports
    /// no entries.
    /// </summary>
    private Dictionary<string, string> tocEntries;

    /// <summary>
    /// Base name of the XHTML body entry. It may be preset through FileName2, is sanitized by
    /// PrepareFileName and gets a suffix in WriteHtml, and is then used in the package, the table
    /// of contents and every link.
    /// </summary>
    private string htmlFileName;

    /// <summary>
    /// Generated once per instance and written both as the package identifier and in the
    /// table-of-contents head, so the two descriptors carry the same value.
    /// </summary>
    private string uniqueId;

    private string title;

    private string author;

    /// <summary>
    /// Depth of the nav points left open while the table of contents is written; after each entry
    /// it equals that entry's level.
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// Next play order number: the body's own nav point takes 1, and WriteNavPoint continues from
    /// 2.
    /// </summary>
    private int playOrder = 1;

    /// <summary>
    /// Optional cover image. When it is set, WriteHtml adds its bytes as a resource, WriteCoverPage
    /// writes a cover page and WritePackage adds a manifest item for it.
    /// </summary>
    private WelriTec.Fields.DocPicture picture;

    internal WelriTec.Fields.DocPicture Picture
    {
        get
        {
            return picture;
        }
        set
        {
            picture = value;
        }
    }

    /// <summary>
    /// Lets the caller choose the body file name before Load; a null or empty value makes
    /// PrepareFileName fall back to the title.
    /// </summary>
    internal string FileName2
    {
        get
        {
            return htmlFileName;
        }
        set
        {
            htmlFileName = value;
        }
    }

    public HtmlExporter()
    {
        uniqueId = Guid.NewGuid().ToString();
        // Zero is the depth before any nav point has been opened.
        currentLevel = 0;
        archive = new ArchiveWriter();
        resources = new Dictionary<string, Stream>();
    }

    public void Load(string fileName, WelriTec.Document doc)
    {
        document = doc;
        WriteContent();
        SaveToFile(fileName);
    }

    public void Load(Stream stream, WelriTec.Document doc)
    {
        document = doc;
        WriteContent();
        SaveToStream(stream);
    }

    /// <summary>
    /// The order matters: calling WritePackage or WriteTableOfContents before WriteHtml would leave
    /// title unset and the manifest without resources.
    /// </summary>
    private void WriteContent()
    {
        WriteMimeType();
        WriteHtml();
        WritePackage();
        WriteTableOfContents();
        WriteContainer();
    }

    private void SaveToFile(string fileName)
    {
        archive.Save(fileName);
        archive.Close();
        archive.Dispose();
    }

    private void SaveToStream(Stream stream)
    {
        archive.Save(stream, bIsSavedToTempFile: false);
        archive.Close();
        archive.Dispose();
    }

    /// <summary>
    /// Writes a small XML entry: a root element with one attribute, holding one child, which holds
    /// one element with two attributes. No data from the document goes into it.
    /// </summary>
    private void WriteContainer()
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", 5));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", 5));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        archive.AddEntry(ColumnCollection.b("", 5), memoryStream, bIsSavedToTempFile: true, FileAttributes.Archive);
    }

    /// <summary>
    /// Builds the navigation descriptor: a head carrying uniqueId, then the title and author
    /// blocks, then a map whose first nav point links to the whole body, followed by one nested nav
    /// point per tocEntries key. It finishes by writing the link page through WriteTocPage.
    /// </summary>
    private void WriteTableOfContents()
    {
        int num = 14;
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteDocType(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num), null);
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), $"_DU_{ColumnCollection.b("", num)}_{ColumnCollection.b("", num)}_DV_");
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), uniqueId);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteValue(title);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteValue(author);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        // This element stays open until the end, so every nav point written below is nested inside
        // it.
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), Path.GetFileNameWithoutExtension(htmlFileName));
        XmlTextWriter xmlTextWriter2 = xmlTextWriter;
        string name = ColumnCollection.b("", num);
        int value;
        // Post-increment: the body's nav point gets the current value (1 on a fresh instance) and
        // playOrder moves on to 2.
        playOrder = (value = playOrder) + 1;
        xmlTextWriter2.WriteAttributeString(name, value.ToString());
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteValue(title);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), htmlFileName);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        // WriteNavPoint leaves each element open, so the loop closes points by tracking depth.
        // With levels 1, 2, 1, the first entry raises currentLevel from 0 to 1, the second opens a
        // child at 2, and the third closes both open points and opens a new level-1 point.
        if (tocEntries != null && tocEntries.Count > 0)
        {
            int level = 0;
            foreach (string key in tocEntries.Keys)
            {
                char[] separator = new char[1] { ';' };
                string[] array = key.Split(separator);
                level = int.Parse(array[0]);
                // Going up: each test of the condition decrements currentLevel and closes one
                // point until it drops below level, so moving from 3 to 1 closes three points
                // before the new one opens.
                if (level < currentLevel)
                {
                    while (level <= currentLevel--)
                    {
                        xmlTextWriter.WriteEndElement();
                    }
                }
                else
                {
                    // Same level: the previous sibling is closed before the new one is opened.
                    if (level == currentLevel)
                    {
                        xmlTextWriter.WriteEndElement();
                    }
                    // Going down by more than one level inserts filler points with empty text, so
                    // nesting grows one level per step. Moving from 1 to 3 adds one filler at
                    // level 2 that uses the next entry's anchor.
                    while (level > ++currentLevel)
                    {
                        WriteNavPoint(currentLevel + ";" + array[1], "", xmlTextWriter);
                    }
                }
                WriteNavPoint(key, tocEntries[key], xmlTextWriter);
                // Resets currentLevel, which the loop conditions above have moved past or below
                // level.
                currentLevel = level;
            }
            // Closes the points still open, one for each level of the last entry.
            while (level-- != 0)
            {
                xmlTextWriter.WriteEndElement();
            }
        }
        // Closes the map opened before the loop, then the root.
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        archive.AddEntry(ColumnCollection.b("", num), memoryStream, bIsSavedToTempFile: true, FileAttributes.Archive);
        WriteTocPage();
    }

    /// <summary>
    /// Writes an XHTML page with a head of raw markup and a body holding one linked item per
    /// table-of-contents entry. Each link is htmlFileName followed by '#' and the anchor, e.g.
    /// "&lt;name&gt;#sec3".
    /// </summary>
    private void WriteTocPage()
    {
        int num = 2;
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteDocType(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num), null);
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteRaw(ColumnCollection.b("", num));
        xmlTextWriter.WriteRaw(string.Format(ColumnCollection.b("", num), ColumnCollection.b("", num)));
        xmlTextWriter.WriteRaw(ColumnCollection.b("", num));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteRaw("\r\n");
        if (tocEntries != null && tocEntries.Count > 0)
        {
            foreach (string key in tocEntries.Keys)
            {
                char[] separator = new char[1] { ';' };
                string[] array = key.Split(separator);
                int.Parse(array[0]);
                xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
                xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
                xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), $"{htmlFileName}#{array[1]}");
                xmlTextWriter.WriteValue(tocEntries[key]);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
            }
        }
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        archive.AddEntry(ColumnCollection.b("", num), memoryStream, bIsSavedToTempFile: true, FileAttributes.Archive);
    }

    /// <summary>
    /// Opens a nav point for key ("level;anchor") and writes its label and content link, but leaves
    /// the point element open for the caller to close after any children. Empty text marks a filler
    /// point: its id uses a fixed second part instead of the anchor, and its label gets fixed text.
    /// </summary>
    private void WriteNavPoint(string key, string text, XmlWriter writer)
    {
        int num = 16;
        char[] separator = new char[1] { ';' };
        string[] array = key.Split(separator);
        string id = string.Empty;
        if (!string.IsNullOrEmpty(text))
        {
            id = string.Format(ColumnCollection.b("", num), array[0], array[1]);
        }
        else
        {
            id = string.Format(ColumnCollection.b("", num), array[0], ColumnCollection.b("", num));
        }
        writer.WriteStartElement(ColumnCollection.b("", num));
        writer.WriteAttributeString(ColumnCollection.b("", num), id);
        writer.WriteAttributeString(ColumnCollection.b("", num), (playOrder++).ToString());
        writer.WriteStartElement(ColumnCollection.b("", num));
        writer.WriteStartElement(ColumnCollection.b("", num));
        if (string.IsNullOrEmpty(text))
        {
            text = ColumnCollection.b("", num);
            // A filler takes the current playOrder but gives it back, so it shares its number with
            // the next real point: starting from 5, the filler writes 5 and the following entry
            // also writes 5.
            playOrder--;
        }
        writer.WriteValue(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(ColumnCollection.b("", num));
        // The link joins htmlFileName with the anchor, so a filler point links to the anchor of
        // the entry that follows it.
        writer.WriteAttributeString(ColumnCollection.b("", num), htmlFileName + ColumnCollection.b("", num) + array[1]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the package descriptor: metadata (title, author, uniqueId and one more element), then
    /// a manifest of fixed items, the cover when Picture is set, the body and every resource. Last
    /// comes a spine that lists the body first, then each resource whose extension matches a fixed
    /// value.
    /// </summary>
    private void WritePackage()
    {
        int num = 14;
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num), null, ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num), null, ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num), null, ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(string.Format(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num)));
        xmlTextWriter.WriteValue(title);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(string.Format(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num)));
        // Falls back to a fixed author when the document has none; the value is kept in the field
        // for WriteTableOfContents.
        author = string.IsNullOrEmpty(document.BuiltinDocumentProperties.Author) ? ColumnCollection.b("", num) : document.BuiltinDocumentProperties.Author;
        xmlTextWriter.WriteValue(author);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(string.Format(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num)));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteValue(uniqueId);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(string.Format(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num)));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num), null, string.Format(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num)));
        xmlTextWriter.WriteValue(ColumnCollection.b("", num));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteEndElement();
        if (Picture != null)
        {
            xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
            xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
            xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
            xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        // The body's item id is its file name without the extension, with spaces turned into
        // underscores. The spine reference below builds the same id, and the two must match.
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), Path.GetFileNameWithoutExtension(htmlFileName).Replace(' ', '_'));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), htmlFileName);
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), ColumnCollection.b("", num));
        xmlTextWriter.WriteEndElement();
        WriteManifestItems(xmlTextWriter);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(Path.GetFileNameWithoutExtension(ColumnCollection.b("", num)), ColumnCollection.b("", num));
        xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
        xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), Path.GetFileNameWithoutExtension(htmlFileName).Replace(' ', '_'));
        xmlTextWriter.WriteEndElement();
        // Spine references reuse the id rule of WriteManifestItems, the file name without its
        // extension, so each one matches its manifest item.
        foreach (string current in resources.Keys)
        {
            if (Path.GetExtension(current) == ColumnCollection.b("", num))
            {
                xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
                xmlTextWriter.WriteAttributeString(ColumnCollection.b("", num), Path.GetFileNameWithoutExtension(current));
                xmlTextWriter.WriteEndElement();
            }
        }
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        archive.AddEntry(ColumnCollection.b("", num), memoryStream, bIsSavedToTempFile: true, FileAttributes.Archive);
    }

    /// <summary>
    /// Adds one manifest item per resource. The id is the file name without its extension, the href
    /// has backslashes turned into forward slashes, and the media type comes from GetMediaType; an
    /// unknown extension gives an empty media type.
    /// </summary>
    private void WriteManifestItems(XmlTextWriter writer)
    {
        int num = 19;
        if (resources != null && resources.Count > 0)
        {
            foreach (string current in resources.Keys)
            {
                writer.WriteStartElement(ColumnCollection.b("", num));
                writer.WriteAttributeString(ColumnCollection.b("", num), Path.GetFileNameWithoutExtension(current));
                writer.WriteAttributeString(ColumnCollection.b("", num), current.Replace('\\', '/'));
                writer.WriteAttributeString(ColumnCollection.b("", num), GetMediaType(Path.GetExtension(current)));
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Renders the document body to XHTML in memory and moves it into the archive together with its
    /// style sheet, images and cover picture. The export options are changed on the document itself
    /// (an external style sheet with a fixed file name, text input form fields as text), and they
    /// stay changed after the export.
    /// </summary>
    private void WriteHtml()
    {
        int num = 5;
        XhtmlWriter writer = new XhtmlWriter();
        writer.ExportForEPub = true;
        writer.SaveImagesSeparately = true;
        writer.WriteXhtml = true;
        document.HtmlExportOptions.CssStyleSheetType = WelriTec.CssStyleSheetType.External;
        document.HtmlExportOptions.CssStyleSheetFileName = ColumnCollection.b("", num);
        document.HtmlExportOptions.IsTextInputFormFieldAsText = true;
        // Fonts are embedded before the body is written, so FontFiles is already set on the export
        // options; a SecurityException from the GDI calls is rethrown as NotSupportedException.
        if (document.HtmlExportOptions.EPubExportFont)
        {
            try
            {
                EmbedFonts();
            }
            catch (SecurityException)
            {
                throw new NotSupportedException(ColumnCollection.b("", num));
            }
        }
        // Sets title and sanitizes htmlFileName before the suffix is appended.
        PrepareFileName();
        htmlFileName += ColumnCollection.b("", num);
        MemoryStream memoryStream = new MemoryStream();
        writer.Write(document, memoryStream, true);
        memoryStream.Flush();
        // The cover page entry is added before the body entry, so it comes first in the archive.
        WriteCoverPage();
        archive.AddEntry(htmlFileName, memoryStream, bIsSavedToTempFile: true, FileAttributes.Archive);
        if (writer.StyleSheet != null)
        {
            // These resources join any fonts from EmbedFonts in the dictionary, and the loop below
            // adds all of them to the archive.
            resources.Add(document.HtmlExportOptions.CssStyleSheetFileName, writer.StyleSheet);
        }
        if (writer.Images != null && writer.Images.Count > 0)
        {
            foreach (string key in writer.Images.Keys)
            {
                resources.Add(key, writer.Images[key]);
            }
        }
        if (Picture != null)
        {
            MemoryStream pictureStream = new MemoryStream();
            pictureStream.Write(Picture.ImageBytes, 0, Picture.ImageBytes.Length);
            resources.Add(ColumnCollection.b("", num), pictureStream);
        }
        foreach (string key in resources.Keys)
        {
            archive.AddEntry(key, resources[key], bIsSavedToTempFile: true, FileAttributes.Archive);
        }
        // tocEntries stays null when the writer reports no entries; both table-of-contents methods
        // then write no entry items.
        if (writer.TocEntries != null && writer.TocEntries.Count > 0)
        {
            tocEntries = writer.TocEntries;
        }
    }

    /// <summary>
    /// Writes an XHTML cover page only when Picture is set. The raw markup carries the picture's
    /// height and width, each multiplied by 1.33, so 100 becomes 133.
    /// </summary>
    private void WriteCoverPage()
    {
        int num = 6;
        if (Picture != null)
        {
            MemoryStream memoryStream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteDocType(ColumnCollection.b("", num), ColumnCollection.b("", num), ColumnCollection.b("", num), null);
            xmlTextWriter.WriteStartElement(ColumnCollection.b("", num), ColumnCollection.b("", num));
            xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
            xmlTextWriter.WriteRaw(ColumnCollection.b("", num));
            xmlTextWriter.WriteRaw(string.Format(ColumnCollection.b("", num), ColumnCollection.b("", num)));
            xmlTextWriter.WriteRaw(ColumnCollection.b("", num));
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
            xmlTextWriter.WriteStartElement(ColumnCollection.b("", num));
            xmlTextWriter.WriteRaw(string.Concat(ColumnCollection.b("", num), Picture.Height * 1.33, ColumnCollection.b("", num), Picture.Width * 1.33, ColumnCollection.b("", num)));
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.Flush();
            archive.AddEntry(ColumnCollection.b("", num), memoryStream, bIsSavedToTempFile: true, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Reads the file data of each font the document uses through GDI and adds it as a resource. It
    /// also records one line per font in FontFiles, ordered by resource name through the
    /// SortedDictionary.
    /// </summary>
    private void EmbedFonts()
    {
        int num = 9;
        List<System.Drawing.Font> list = document.UsedFontNames;
        SortedDictionary<string, string> sortedDictionary = new SortedDictionary<string, string>();
        foreach (System.Drawing.Font font in list)
        {
            if (font.Name == ColumnCollection.b("", num))
            {
                continue;
            }
            bool bold = font.Bold;
            bool italic = font.Italic;
            string text = bold ? ColumnCollection.b("", num) : "";
            string text2 = text + (italic ? ColumnCollection.b("", num) : "");
            // The resource name is the lowercase face name without spaces, plus the bold and
            // italic markers and a fixed ending, e.g. bold "Times New Roman" gives "timesnewroman"
            // plus the bold marker. The check below skips a face and style already added.
            string text3 = font.Name.ToLower().Replace(" ", string.Empty) + text2 + ColumnCollection.b("", num);
            if (resources.ContainsKey(text3))
            {
                continue;
            }
            // GetFontData with table 0 returns the whole font file: the first call, with a null
            // buffer, only asks for its size, and the second fills the array.
            IntPtr intPtr = GdiInterop.CreateDC(ColumnCollection.b("", num), null, null, IntPtr.Zero);
            IntPtr hobject = font.ToHfont();
            IntPtr hObject = GdiInterop.SelectObject(intPtr, hobject);
            uint num3 = GdiInterop.GetFontData(intPtr, 0u, 0u, null, 0u);
            byte[] array = new byte[num3];
            num3 = GdiInterop.GetFontData(intPtr, 0u, 0u, array, num3);
            // The previous object is selected back before the font handle and the device context
            // are deleted.
            GdiInterop.SelectObject(intPtr, hObject);
            GdiInterop.DeleteObject(hobject);
            GdiInterop.DeleteDC(intPtr);
            // The font bytes are wrapped in a read-only stream.
            Stream value = new MemoryStream(array, 0, array.Length, false);
            resources.Add(text3, value);
            string text4 = (italic ? ColumnCollection.b("", num) : "") + (bold ? ColumnCollection.b("", num) : "");
            sortedDictionary.Add(text3, ColumnCollection.b("", num) + font.Name + ColumnCollection.b("", num) + text4 + ColumnCollection.b("", num) + text3 + ColumnCollection.b("", num));
        }
        if (sortedDictionary.Count > 0)
        {
            // FontFiles is left as it was when no font was embedded.
            document.HtmlExportOptions.FontFiles = new string[sortedDictionary.Count];
            sortedDictionary.Values.CopyTo(document.HtmlExportOptions.FontFiles, 0);
        }
    }

    /// <summary>
    /// Sets title from the document or a fixed default, and derives htmlFileName from the preset
    /// name or the title, keeping only a limited set of characters.
    /// </summary>
    private void PrepareFileName()
    {
        int num = 15;
        string text = string.Empty;
        title = (!string.IsNullOrEmpty(document.BuiltinDocumentProperties.Title)) ? document.BuiltinDocumentProperties.Title : ColumnCollection.b("", num);
        htmlFileName = (!string.IsNullOrEmpty(htmlFileName)) ? htmlFileName : title;
        // When the name equals a fixed value, it is returned without sanitizing.
        if (htmlFileName == ColumnCollection.b("", num))
        {
            return;
        }
        // The ASCII round trip turns every non-ASCII character into '?', e.g. "Über" becomes
        // "?ber"; the trim removes these at the ends and the filter below removes them elsewhere.
        Encoding encoding = Encoding.ASCII;
        byte[] bytes = encoding.GetBytes(htmlFileName);
        htmlFileName = encoding.GetString(bytes);
        char[] trimChars = new char[2] { '?', ' ' };
        text = htmlFileName.Trim(trimChars);
        text = text.Replace(ColumnCollection.b("", num), string.Empty);
        // A name that trims down to nothing falls back to a fixed name.
        if (text == string.Empty)
        {
            htmlFileName = ColumnCollection.b("", num);
            return;
        }
        htmlFileName = text;
        text = string.Empty;
        char[] array = htmlFileName.ToCharArray();
        for (int i = 0; i < array.Length; i++)
        {
            char c = array[i];
            // Keeps letters, digits, whitespace, '_', '-' and '&' and drops everything else, so
            // "Q&A: Part/1" becomes "Q&A Part1".
            if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '_' || c == '-' || c == '&')
            {
                text += c;
            }
        }
        htmlFileName = text;
    }

    /// <summary>
    /// Adds the first archive entry with its compression method set to Stored, so the content is
    /// kept uncompressed, then sets its bytes using the system default encoding.
    /// </summary>
    private void WriteMimeType()
    {
        ZipEntry obj = new ZipEntry(archive, ColumnCollection.b("", 0), null, bIsSavedToTempFile: true, FileAttributes.Normal);
        obj.CompressionMethod = CompressionMethod.Stored;
        archive.AddEntry(obj);
        archive.SetEntryData(ColumnCollection.b("", 0), Encoding.Default.GetBytes(ColumnCollection.b("", 0)));
    }

    /// <summary>
    /// Maps a file extension, with its leading dot as Path.GetExtension returns it and compared
    /// case-sensitively, to a media type string. Two of the extensions share one result, and null
    /// or any unmatched extension returns an empty string.
    /// </summary>
    private string GetMediaType(string extension)
    {
        string result = string.Empty;
        int num = 5;
        if (extension != null)
        {
            if (extension == ColumnCollection.b("", num))
            {
                result = ColumnCollection.b("", num);
            }
            else if (extension == ColumnCollection.b("", num) || extension == ColumnCollection.b("", num))
            {
                result = ColumnCollection.b("", num);
            }
            else if (extension == ColumnCollection.b("", num))
            {
                result = ColumnCollection.b("", num);
            }
            else if (extension == ColumnCollection.b("", num))
            {
                result = ColumnCollection.b("", num);
            }
        }
        return result;
    }
}
