/*
 * Builds a zip package from a Document: the document's HTML is rendered through HtmlWriter and
 * placed next to several generated XML parts, and the package is then saved to a file or a stream.
 * SaveToFile and SaveToStream store the document and run BuildPackage, whose steps read fields
 * that earlier steps set. WriteContent sets title, baseName, files and navigationPoints,
 * WritePackageDocument sets author, and WriteNcx reads all of them and also writes a second page
 * from the same navigation points. Each generated part is written into its own MemoryStream and
 * handed to the OpcPackage with AddFile. Saving closes and disposes the package, so one instance
 * serves one export.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Fields;

/// <summary>
/// Element names, attribute names and fixed values in every writer come from
/// BookmarkStart.GetString with the key set at the top of that method.
/// </summary>
internal class HtmlExporter
{
    /// <summary>
    /// Zip container that receives every part; it is created once in the constructor and disposed
    /// by SavePackage, so it cannot be saved twice.
    /// </summary>
    private OpcPackage package;
    private Document document;
    /// <summary>
    /// Extra package files keyed by their path in the package: fonts from EmbedFonts, then the
    /// stylesheet, images and cover picture from WriteContent. Dictionary.Add throws on a repeated
    /// path. WritePackageDocument lists these files again.
    /// </summary>
    private Dictionary<string, Stream> files;
    /// <summary>
    /// Keys have the form "level;anchor" and values hold the entry text. The field stays null when
    /// HtmlWriter reports no navigation points, and both readers check for that.
    /// </summary>
    private Dictionary<string, string> navigationPoints;
    /// <summary>
    /// Name of the main content part, taken from SetBaseName or the title, sanitized by
    /// PrepareBaseName and given a fixed suffix in WriteContent.
    /// </summary>
    private string baseName;
    /// <summary>
    /// Fresh GUID for each exporter, written both into the package document and into the navigation
    /// part so the two carry the same identifier.
    /// </summary>
    private string uid;
    private string title;
    /// <summary>
    /// Only assigned in WritePackageDocument, so WriteNcx has to run after it to see a value.
    /// </summary>
    private string author;
    /// <summary>
    /// Nesting depth of the navigation entries that are still open while WriteNcx walks
    /// navigationPoints; 0 means none are open.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// Optional cover image; when set it adds a cover page, an image file and extra entries in the
    /// package document.
    /// </summary>
    private DocPicture picture;
    /// <summary>
    /// Next sequence number for navigation entries, shared by WriteNcx and WriteNavPoint; the fixed
    /// first entry takes 1.
    /// </summary>
    private int playOrder = 1;

    public HtmlExporter()
    {
        this.uid = Guid.NewGuid().ToString();
        this.currentLevel = 0;
        this.package = new OpcPackage();
        this.files = new Dictionary<string, Stream>();
    }

    internal DocPicture GetPicture()
    {
        return this.picture;
    }

    internal void SetPicture(DocPicture value)
    {
        this.picture = value;
    }

    internal string GetBaseName()
    {
        return this.baseName;
    }

    /// <summary>
    /// A name set here replaces the title as the base name, but PrepareBaseName still filters its
    /// characters.
    /// </summary>
    internal void SetBaseName(string value)
    {
        this.baseName = value;
    }

    public void SaveToFile(string fileName, Document doc)
    {
        this.document = doc;
        this.BuildPackage();
        this.SavePackage(fileName);
    }

    public void SaveToStream(Stream stream, Document doc)
    {
        this.document = doc;
        this.BuildPackage();
        this.SavePackage(stream);
    }

    /// <summary>
    /// The order matters. The stored entry is added first, and WriteContent must come before the
    /// descriptor parts because it fills title, baseName, files and navigationPoints.
    /// WritePackageDocument sets author before WriteNcx writes it.
    /// </summary>
    private void BuildPackage()
    {
        this.WriteMimeType();
        this.WriteContent();
        this.WritePackageDocument();
        this.WriteNcx();
        this.WriteContainer();
    }

    private void SavePackage(string fileName)
    {
        this.package.Save(fileName);
        this.package.Close();
        this.package.Dispose();
    }

    private void SavePackage(Stream stream)
    {
        // Passing false as the second argument is the only difference from the file overload.
        this.package.Save(stream, false);
        this.package.Close();
        this.package.Dispose();
    }

    /// <summary>
    /// Writes a small XML part: a namespaced root holding one wrapper element with one child that
    /// has two attributes, all fixed values.
    /// </summary>
    private void WriteContainer()
    {
        int key = 5;
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        // The writer is flushed so that every buffered byte reaches the MemoryStream before the
        // stream is given to the package; the writer itself is never closed.
        xmlTextWriter.Flush();
        this.package.AddFile(BookmarkStart.GetString("", key), memoryStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes the navigation part. A head and two text blocks hold the uid, the title and the
    /// author. One container element follows with a fixed first entry for the whole content and
    /// then the nested entries from navigationPoints. At the end it calls WriteTocPage.
    /// </summary>
    private void WriteNcx()
    {
        int key = 10;
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteDocType(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), null);
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.uid);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteValue(this.title);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteValue(this.author);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        // This container element stays open until near the end of the method; every navigation
        // entry is written inside it.
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        // The fixed first entry uses baseName without its extension as its id and takes playOrder
        // 1, so real navigation points start at 2.
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), Path.GetFileNameWithoutExtension(this.baseName));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), (this.playOrder++).ToString());
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteValue(this.title);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.baseName);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        // WriteNavPoint leaves each entry it starts open, so this loop closes entries by comparing
        // each key's level with currentLevel. It relies on the enumeration order of the dictionary
        // keys. Trace from currentLevel 0 with keys "1;a", "1;b", "3;c", "2;d": a opens at level
        // 1; b closes a and opens at level 1; c first adds a placeholder at level 2 and then opens
        // at 3; d closes c and the placeholder and opens under b. The final loop closes d and b.
        if (this.navigationPoints != null && this.navigationPoints.Count > 0)
        {
            int level = 0;
            foreach (string text in this.navigationPoints.Keys)
            {
                string[] array = text.Split(new char[] { ';' });
                // int.Parse throws FormatException when the part before the first ';' is not an
                // integer.
                level = int.Parse(array[0]);
                if (level < this.currentLevel)
                {
                    while (level <= this.currentLevel--)
                    {
                        xmlTextWriter.WriteEndElement();
                    }
                    this.WriteNavPoint(text, this.navigationPoints[text], xmlTextWriter);
                }
                else
                {
                    // A sibling at the same depth first closes the entry that is still open at
                    // that level.
                    if (level == this.currentLevel)
                    {
                        xmlTextWriter.WriteEndElement();
                    }
                    // For a jump of more than one level, the pre-increment adds one placeholder
                    // entry for each skipped level. The placeholder has empty text and a name
                    // built from the current level, a fixed string and this key's anchor.
                    while (level > ++this.currentLevel)
                    {
                        this.WriteNavPoint(this.currentLevel + BookmarkStart.GetString("", key) + array[1], "", xmlTextWriter);
                    }
                    this.WriteNavPoint(text, this.navigationPoints[text], xmlTextWriter);
                }
                this.currentLevel = level;
            }
            // After the last key, level equals the depth still open, so this closes exactly that
            // many entries before the container and the root are ended.
            while (level-- != 0)
            {
                xmlTextWriter.WriteEndElement();
            }
        }
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        this.package.AddFile(BookmarkStart.GetString("", key), memoryStream, true, FileAttributes.Archive);
        this.WriteTocPage();
    }

    /// <summary>
    /// Writes a page with a fixed head and a body that holds one item per navigation point. Each
    /// item links to baseName plus a fixed string plus the anchor and shows the entry text, which
    /// WriteValue escapes. The head strings go in through WriteRaw and are not escaped.
    /// </summary>
    private void WriteTocPage()
    {
        int key = 14;
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteDocType(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), null);
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteRaw(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteRaw(string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteRaw(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteRaw(BookmarkStart.GetString("", key));
        // Unlike WriteNcx, this list is flat; levels are not used for nesting.
        if (this.navigationPoints != null && this.navigationPoints.Count > 0)
        {
            foreach (string text in this.navigationPoints.Keys)
            {
                string[] array = text.Split(new char[] { ';' });
                int.Parse(array[0]);
                xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
                xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
                xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.baseName + BookmarkStart.GetString("", key) + array[1]);
                xmlTextWriter.WriteValue(this.navigationPoints[text]);
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
            }
        }
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        this.package.AddFile(BookmarkStart.GetString("", key), memoryStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Starts one navigation entry and leaves its outer element open for WriteNcx to close, so
    /// deeper entries can nest inside it. An empty text marks a placeholder: it gets a different id
    /// form and a fixed label.
    /// </summary>
    private void WriteNavPoint(string name, string text, XmlWriter writer)
    {
        int key = 1;
        string[] array = name.Split(new char[] { ';' });
        string id = string.Empty;
        if (!string.IsNullOrEmpty(text))
        {
            // Real entries take their id from the level and the anchor; placeholders use the level
            // and a fixed string instead.
            id = string.Format(BookmarkStart.GetString("", key), array[0], array[1]);
        }
        else
        {
            id = string.Format(BookmarkStart.GetString("", key), array[0], BookmarkStart.GetString("", key));
        }
        writer.WriteStartElement(BookmarkStart.GetString("", key));
        writer.WriteAttributeString(BookmarkStart.GetString("", key), id);
        writer.WriteAttributeString(BookmarkStart.GetString("", key), (this.playOrder++).ToString());
        writer.WriteStartElement(BookmarkStart.GetString("", key));
        writer.WriteStartElement(BookmarkStart.GetString("", key));
        if (string.IsNullOrEmpty(text))
        {
            text = BookmarkStart.GetString("", key);
            this.playOrder--;
        }
        writer.WriteValue(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(BookmarkStart.GetString("", key));
        // The target joins baseName, a fixed string and the anchor in the same way that
        // WriteTocPage builds its links.
        writer.WriteAttributeString(BookmarkStart.GetString("", key), this.baseName + BookmarkStart.GetString("", key) + array[1]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the package document. It holds a metadata block with the title, the author and the
    /// uid, and a list of every part with its id, path and type. An ordering section comes next,
    /// then, when a cover picture is set, a final section pointing at the cover.
    /// </summary>
    private void WritePackageDocument()
    {
        int key = 14;
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), null, BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), null, BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), null, BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteValue(this.title);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        // When the document has no author, a fixed fallback is used so the element is never empty;
        // the result is kept in author for WriteNcx.
        if (string.IsNullOrEmpty(this.document.BuiltinDocumentProperties.Author))
        {
            this.author = BookmarkStart.GetString("", key);
        }
        else
        {
            this.author = this.document.BuiltinDocumentProperties.Author;
        }
        xmlTextWriter.WriteValue(this.author);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteValue(this.uid);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), null, string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteValue(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.GetRelativePath(BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        if (this.GetPicture() != null)
        {
            xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
            xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.GetRelativePath(BookmarkStart.GetString("", key)).Replace('/', '_'));
            xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.GetRelativePath(BookmarkStart.GetString("", key)));
            xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), Path.GetFileNameWithoutExtension(this.baseName).Replace(' ', '_'));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.baseName);
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        // Adds one manifest item for every collected file after the fixed items.
        this.WriteManifestItems(xmlTextWriter);
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(Path.GetFileNameWithoutExtension(BookmarkStart.GetString("", key)), BookmarkStart.GetString("", key));
        if (this.GetPicture() != null)
        {
            xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
            xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.GetRelativePath(BookmarkStart.GetString("", key)).Replace('/', '_'));
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), Path.GetFileNameWithoutExtension(this.baseName).Replace(' ', '_'));
        xmlTextWriter.WriteEndElement();
        // Only files whose extension equals a fixed string get an ordering entry, referenced by
        // their file name without extension.
        foreach (string text in this.files.Keys)
        {
            if (Path.GetExtension(text) == BookmarkStart.GetString("", key))
            {
                xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
                xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), Path.GetFileNameWithoutExtension(text));
                xmlTextWriter.WriteEndElement();
            }
        }
        xmlTextWriter.WriteEndElement();
        if (this.GetPicture() != null)
        {
            xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
            xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
            xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), this.GetRelativePath(BookmarkStart.GetString("", key)));
            xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlTextWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        this.package.AddFile(BookmarkStart.GetString("", key), memoryStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Removes a fixed prefix when the path starts with it, and otherwise returns the path
    /// unchanged. The check is a plain StartsWith.
    /// </summary>
    private string GetRelativePath(string path)
    {
        int key = 6;
        if (path.StartsWith(BookmarkStart.GetString("", key)))
        {
            return path.Substring(BookmarkStart.GetString("", key).Length);
        }
        return path;
    }

    /// <summary>
    /// Writes one item per collected file. For example, a relative path "images/a.png" gets the id
    /// "images_a.png", and backslashes in the href become '/'. With no files the method writes
    /// nothing.
    /// </summary>
    private void WriteManifestItems(XmlTextWriter writer)
    {
        int key = 18;
        if (this.files == null || this.files.Count <= 0)
        {
            return;
        }
        foreach (string text in this.files.Keys)
        {
            string relativePath = this.GetRelativePath(text);
            writer.WriteStartElement(BookmarkStart.GetString("", key));
            writer.WriteAttributeString(BookmarkStart.GetString("", key), relativePath.Replace('/', '_'));
            writer.WriteAttributeString(BookmarkStart.GetString("", key), relativePath.Replace('\\', '/'));
            // Path.GetExtension includes the leading dot, and an extension that GetMediaType does
            // not know yields an empty type.
            writer.WriteAttributeString(BookmarkStart.GetString("", key), this.GetMediaType(Path.GetExtension(text)));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Renders the document as HTML and gathers every file the package needs. The HtmlWriter is set
    /// for EPUB mode, XHTML, splitting by heading and building navigation, and the stylesheet is
    /// made external. The content, the cover page and all collected files are added to the package
    /// here, and the navigation points are kept for later writers.
    /// </summary>
    private void WriteContent()
    {
        int key = 3;
        HtmlWriter htmlWriter = new HtmlWriter();
        htmlWriter.SetIsEpub(true);
        htmlWriter.SetUseXhtml(true);
        htmlWriter.SetSplitByHeading(true);
        htmlWriter.SetBuildNavigation(true);
        // These export options are set on the document itself, so they remain changed after the
        // export.
        this.document.HtmlExportOptions.CssStyleSheetType = CssStyleSheetType.External;
        this.document.HtmlExportOptions.CssStyleSheetFileName = BookmarkStart.GetString("", key);
        this.document.HtmlExportOptions.IsTextInputFormFieldAsText = true;
        // Fonts must be embedded before Write runs, because EmbedFonts fills
        // HtmlExportOptions.FontFiles. Only a SecurityException from that step is turned into
        // NotSupportedException.
        if (this.document.HtmlExportOptions.EPubExportFont)
        {
            try
            {
                this.EmbedFonts();
            }
            catch (SecurityException)
            {
                throw new NotSupportedException(BookmarkStart.GetString("", key));
            }
        }
        // PrepareBaseName sets title and baseName; the fixed suffix is appended after sanitizing,
        // so the filter never removes it.
        this.PrepareBaseName();
        this.baseName += BookmarkStart.GetString("", key);
        MemoryStream memoryStream = new MemoryStream();
        htmlWriter.Write(this.document, memoryStream, true);
        memoryStream.Flush();
        // The cover page is added to the package before the content part, and only when a picture
        // is set.
        this.WriteCoverPage();
        this.package.AddFile(BookmarkStart.GetString("", key) + this.baseName, memoryStream, true, FileAttributes.Archive);
        if (htmlWriter.GetStyleSheet() != null)
        {
            this.files.Add(BookmarkStart.GetString("", key) + this.document.HtmlExportOptions.CssStyleSheetFileName, htmlWriter.GetStyleSheet());
        }
        if (htmlWriter.GetImages() != null && htmlWriter.GetImages().Count > 0)
        {
            foreach (string text in htmlWriter.GetImages().Keys)
            {
                this.files.Add(BookmarkStart.GetString("", key) + text, htmlWriter.GetImages()[text]);
            }
        }
        if (this.GetPicture() != null)
        {
            MemoryStream coverStream = new MemoryStream();
            // The cover bytes are copied into a new stream of their own rather than shared with
            // the picture.
            coverStream.Write(this.GetPicture().ImageBytes, 0, this.GetPicture().ImageBytes.Length);
            this.files.Add(BookmarkStart.GetString("", key), coverStream);
        }
        // All collected files, fonts included, enter the package in one pass here. Anything added
        // to files after this point is listed in the package document but is not stored in the
        // package.
        foreach (string name in this.files.Keys)
        {
            this.package.AddFile(name, this.files[name], true, FileAttributes.Archive);
        }
        if (htmlWriter.GetNavigationPoints() != null && htmlWriter.GetNavigationPoints().Count > 0)
        {
            this.navigationPoints = htmlWriter.GetNavigationPoints();
        }
    }

    /// <summary>
    /// Writes a page whose body holds a single raw fixed fragment; it returns without writing
    /// anything when no picture is set.
    /// </summary>
    private void WriteCoverPage()
    {
        int key = 9;
        if (this.GetPicture() == null)
        {
            return;
        }
        MemoryStream memoryStream = new MemoryStream();
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteDocType(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), null);
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteRaw(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteRaw(string.Format(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key)));
        xmlTextWriter.WriteRaw(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteStartElement(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteRaw(BookmarkStart.GetString("", key));
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.Flush();
        this.package.AddFile(BookmarkStart.GetString("", key), memoryStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Reads the raw font data of each font the document uses through GDI. Each font is stored in
    /// files, and one fixed-format line per font goes into HtmlExportOptions.FontFiles. Fonts whose
    /// name equals a fixed string are skipped.
    /// </summary>
    private void EmbedFonts()
    {
        int key = 4;
        List<Font> fonts = this.document.UsedFontNames;
        SortedDictionary<string, string> fontFiles = new SortedDictionary<string, string>();
        foreach (Font font in fonts)
        {
            if (font.Name == BookmarkStart.GetString("", key))
            {
                continue;
            }
            bool bold = font.Bold;
            bool italic = font.Italic;
            // The file name is the lowercased font name with a fixed substring removed, plus
            // suffixes for bold and italic and a fixed ending. Bold and italic variants therefore
            // get separate files.
            string weightSuffix = bold ? BookmarkStart.GetString("", key) : "";
            string suffix = weightSuffix + (italic ? BookmarkStart.GetString("", key) : "");
            string fileName = font.Name.ToLower().Replace(BookmarkStart.GetString("", key), string.Empty) + suffix + BookmarkStart.GetString("", key);
            // A repeated name and style is skipped, which also keeps fontFiles.Add from throwing
            // on a duplicate key.
            if (this.files.ContainsKey(fileName))
            {
                continue;
            }
            IntPtr hdc = GdiNative.CreateDC(BookmarkStart.GetString("", key), null, null, IntPtr.Zero);
            IntPtr hfont = font.ToHfont();
            IntPtr oldFont = GdiNative.SelectObject(hdc, hfont);
            // GetFontData is called twice: with a null buffer and size 0 it reports the size of
            // the whole font, and the second call fills the buffer of that size.
            uint size = GdiNative.GetFontData(hdc, 0u, 0u, null, 0u);
            byte[] data = new byte[(long)size];
            size = GdiNative.GetFontData(hdc, 0u, 0u, data, size);
            // The previous font is selected back into the device context before the handle from
            // ToHfont is deleted, and then the device context itself is deleted.
            GdiNative.SelectObject(hdc, oldFont);
            GdiNative.DeleteObject(hfont);
            GdiNative.DeleteDC(hdc);
            MemoryStream fontStream = new MemoryStream(data, 0, data.Length, false);
            this.files.Add(fileName, fontStream);
            string styleText = italic ? BookmarkStart.GetString("", key) : "";
            string style = styleText + (bold ? BookmarkStart.GetString("", key) : "");
            // Each value joins fixed strings with the font name, its style words and the file
            // name. Because fontFiles is sorted, FontFiles ends up in file name order.
            fontFiles.Add(fileName, string.Concat(new string[]
            {
                BookmarkStart.GetString("", key),
                font.Name,
                BookmarkStart.GetString("", key),
                style,
                BookmarkStart.GetString("", key),
                fileName,
                BookmarkStart.GetString("", key)
            }));
        }
        if (fontFiles.Count > 0)
        {
            this.document.HtmlExportOptions.FontFiles = new string[fontFiles.Count];
            fontFiles.Values.CopyTo(this.document.HtmlExportOptions.FontFiles, 0);
        }
    }

    /// <summary>
    /// Sets title from the document properties, or a fixed fallback when it is empty, and then
    /// derives a file-safe baseName from the preset name or the title.
    /// </summary>
    private void PrepareBaseName()
    {
        int key = 16;
        string name = string.Empty;
        if (string.IsNullOrEmpty(this.document.BuiltinDocumentProperties.Title))
        {
            this.title = BookmarkStart.GetString("", key);
        }
        else
        {
            this.title = this.document.BuiltinDocumentProperties.Title;
        }
        this.baseName = !string.IsNullOrEmpty(this.baseName) ? this.baseName : this.title;
        if (this.baseName == BookmarkStart.GetString("", key))
        {
            return;
        }
        // The ASCII round trip turns every non-ASCII character into '?', which the trim and the
        // filter below then drop. Assuming the removed substring does not occur, "Café Notes!"
        // becomes "Caf? Notes!" and then "Caf Notes".
        Encoding encoding = Encoding.ASCII;
        byte[] bytes = encoding.GetBytes(this.baseName);
        this.baseName = encoding.GetString(bytes);
        name = this.baseName.Trim(new char[] { '?', ' ' });
        name = name.Replace(BookmarkStart.GetString("", key), string.Empty);
        // When nothing is left after trimming and removal, a fixed fallback name is used.
        if (name == string.Empty)
        {
            this.baseName = BookmarkStart.GetString("", key);
            return;
        }
        this.baseName = name;
        name = string.Empty;
        char[] chars = this.baseName.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            char c = chars[i];
            // Only letters, digits, whitespace, '_', '-' and '&' survive; spaces are kept here and
            // are only replaced by '_' where ids are built.
            if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '_' || c == '-' || c == '&')
            {
                name = name + c;
            }
        }
        this.baseName = name;
    }

    /// <summary>
    /// The entry is created and added before any other part and uses CompressionMethod.Stored, so
    /// its data is kept uncompressed. The bytes come from Encoding.Default.
    /// </summary>
    private void WriteMimeType()
    {
        int key = 8;
        ArchiveEntry entry = new ArchiveEntry(this.package, BookmarkStart.GetString("", key), null, true, FileAttributes.Normal);
        entry.SetCompressionMethod(CompressionMethod.Stored);
        this.package.AddEntry(entry);
        this.package.SetEntryData(BookmarkStart.GetString("", key), Encoding.Default.GetBytes(BookmarkStart.GetString("", key)));
    }

    /// <summary>
    /// Maps an extension, including its leading dot, to a media type by exact, case-sensitive
    /// comparison; two extensions share the second type. A null or unknown extension returns an
    /// empty string.
    /// </summary>
    private string GetMediaType(string extension)
    {
        int key = 1;
        string mediaType = string.Empty;
        if (extension != null)
        {
            if (extension == BookmarkStart.GetString("", key))
            {
                mediaType = BookmarkStart.GetString("", key);
            }
            else if (extension == BookmarkStart.GetString("", key) || extension == BookmarkStart.GetString("", key))
            {
                mediaType = BookmarkStart.GetString("", key);
            }
            else if (extension == BookmarkStart.GetString("", key))
            {
                mediaType = BookmarkStart.GetString("", key);
            }
            else if (extension == BookmarkStart.GetString("", key))
            {
                mediaType = BookmarkStart.GetString("", key);
            }
        }
        return mediaType;
    }
}
