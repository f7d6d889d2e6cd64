/*
 * Builds an EPUB-style zip package from a Document and saves it to a file path or a stream.
 * WriteData's steps all add entries to one m_zipArchive and pass state to each other through
 * fields. CreateZALNENORFolder renders the HTML, sets m_title, m_fileName and menu, and gathers
 * resource streams in m_iDocList. CreateMetaIfno then writes the package file and sets m_author.
 * CreateNavigationPoint writes toc.ncx and the contents page from those values, and
 * CreateContainer points at the package file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security;
using System.Xml;
using System.Drawing;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Fields;

/// <summary>
/// Each instance exports once: SaveDocument disposes the archive, and bookID, prevDepth and
/// playOrder are never reset.
/// </summary>
internal class EpubExporter
{
    /// <summary>
    /// Collects every generated entry; written out and disposed only in SaveDocument.
    /// </summary>
    private ItemList3 m_zipArchive;
    private Document m_doc;
    /// <summary>
    /// Resource streams keyed by archive path, such as the stylesheet, images, cover image and
    /// embedded fonts. Each key is added once, so a repeated key would make Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, Stream> m_iDocList;
    /// <summary>
    /// Navigation items from the HTML collector, keyed "depth;anchor" with the heading text as
    /// value; stays null when the collector returns none.
    /// </summary>
    private Dictionary<string, string> menu;
    /// <summary>
    /// Starts as DocumentFileName, or the title if that is empty; TitleProperties cleans it and
    /// CreateZALNENORFolder appends ".htm", so later steps see the final entry name.
    /// </summary>
    private string m_fileName;
    private string bookID;
    private string m_title;
    private string m_author;
    /// <summary>
    /// Nesting depth of the last navPoint written in CreateNavigationPoint, used to decide how many
    /// open navPoint elements to close or insert.
    /// </summary>
    private int prevDepth;
    private DocPicture coverImage;
    /// <summary>
    /// Next playOrder value for navPoints; the root document navPoint takes 1.
    /// </summary>
    private int playOrder = 1;

    internal DocPicture CoverPicture
    {
        get { return coverImage; }
        set { coverImage = value; }
    }
    internal string DocumentFileName
    {
        get { return m_fileName; }
        set { m_fileName = value; }
    }

    #region public members

    /// <summary>
    /// A fresh GUID per exporter is used both as dc:identifier in the package file and as dtb:uid
    /// in toc.ncx, so the two always match.
    /// </summary>
    public EpubExporter()
    {
        bookID = Guid.NewGuid().ToString();
        prevDepth = 0;
        m_zipArchive = new ItemList3();
        m_iDocList = new Dictionary<string, Stream>();
    }

    /// <summary>
    /// Exporting is two phases: WriteData fills the archive in memory, then SaveDocument writes it
    /// to path and disposes it.
    /// </summary>
    public void ExportToFile(string path, Document doc)
    {
        m_doc = doc;
        WriteData();
        SaveDocument(path);
    }

    public void ExportToStream(Stream stream, Document doc)
    {
        m_doc = doc;
        WriteData();
        SaveDocument(stream);

    }

    #endregion

    #region private members

    /// <summary>
    /// The order matters. The mimetype entry is added first, and CreateZALNENORFolder must run
    /// before the rest because it sets m_title, m_fileName, menu and m_iDocList. CreateMetaIfno
    /// sets m_author, which CreateNavigationPoint then writes.
    /// </summary>
    private void WriteData()
    {
        CreateMimeTypeFile();
        CreateZALNENORFolder();
        CreateMetaIfno();
        CreateNavigationPoint();
        CreateContainer();
    }

    /// <summary>
    /// Closing and disposing the archive here means this exporter cannot save again.
    /// </summary>
    private void SaveDocument(string path)
    {
        m_zipArchive.Save(path);
        m_zipArchive.Close();
        m_zipArchive.Dispose();
    }

    private void SaveDocument(Stream stream)
    {
        m_zipArchive.Save(stream, false);
        m_zipArchive.Close();
        m_zipArchive.Dispose();
    }

    /// <summary>
    /// Writes META-INF/container.xml, whose single rootfile points readers at OPEBPS/Section.opf
    /// written by CreateMetaIfno.
    /// </summary>
    private void CreateContainer()
    {
        MemoryStream containerStream = new MemoryStream();
        XmlTextWriter containerWriter = new XmlTextWriter(containerStream, Encoding.UTF8);

        containerWriter.WriteStartDocument();
        containerWriter.WriteStartElement("container", "urn:oasis:names:tc:opendocument:xmlns:container");
        containerWriter.WriteAttributeString("version", "1.0");
        containerWriter.WriteStartElement("rootfiles");
        containerWriter.WriteStartElement("rootfile");
        containerWriter.WriteAttributeString("full-path", "OPEBPS/Section.opf");
        containerWriter.WriteAttributeString("media-type", "application/oebps-package+xml");
        containerWriter.WriteEndElement();
        containerWriter.WriteEndElement();
        containerWriter.WriteEndElement();
        containerWriter.Flush();
        // The three WriteEndElement calls close rootfile, rootfiles and container before the
        // flushed stream is handed over.
        m_zipArchive.Header("META-INF/container.xml", containerStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes OPEBPS/toc.ncx: a head with the book id, title and author, then a navMap whose root
    /// navPoint targets the main HTML file. The menu items are nested under it by depth, and the
    /// method finishes by calling CreateTocPage.
    /// </summary>
    private void CreateNavigationPoint()
    {
        int depth = 0;
        MemoryStream menuStream = new MemoryStream();
        XmlTextWriter menuWriter = new XmlTextWriter(menuStream, Encoding.UTF8);

        menuWriter.WriteStartDocument();
        menuWriter.WriteDocType("ncx", "-//NISO//DTD ncx 2005-1//EN", "http://www.daisy.org/z3986/2005/ncx-2005-1.dtd", null);
        menuWriter.WriteStartElement("ncx", "http://www.daisy.org/z3986/2005/ncx/");
        menuWriter.WriteAttributeString("version", "2005-1");
        menuWriter.WriteStartElement("head");
        menuWriter.WriteStartElement("meta");
        menuWriter.WriteAttributeString("name", string.Format("{0}:{1}", "dtb", "uid"));
        menuWriter.WriteAttributeString("content", bookID);
        menuWriter.WriteEndElement();
        menuWriter.WriteEndElement();
        menuWriter.WriteStartElement("docTitle");
        menuWriter.WriteStartElement("text");
        menuWriter.WriteValue(m_title);
        menuWriter.WriteEndElement();
        menuWriter.WriteEndElement();
        menuWriter.WriteStartElement("docAuthor");
        menuWriter.WriteStartElement("text");
        menuWriter.WriteValue(m_author);
        menuWriter.WriteEndElement();
        menuWriter.WriteEndElement();
        menuWriter.WriteStartElement("navMap");
        menuWriter.WriteStartElement("navPoint");
        menuWriter.WriteAttributeString("id", Path.GetFileNameWithoutExtension(m_fileName));
        // Post-increment: the root navPoint gets playOrder 1, and the menu items continue from 2.
        menuWriter.WriteAttributeString("playOrder", (playOrder++).ToString());
        menuWriter.WriteStartElement("navLabel");
        menuWriter.WriteStartElement("text");
        menuWriter.WriteValue(m_title);
        menuWriter.WriteEndElement();
        menuWriter.WriteEndElement();
        menuWriter.WriteStartElement("content");
        menuWriter.WriteAttributeString("src", m_fileName);
        menuWriter.WriteEndElement();
        // Each navPoint is left open after CreateNavgationElements so deeper items nest inside it.
        // This loop closes them by comparing each depth with prevDepth.
        if (menu != null && menu.Count > 0)
        {
            foreach (string key in menu.Keys)
            {
                // s[0] is the depth, s[1] the anchor; a key without ';' makes s[1] throw, and a
                // non-numeric depth makes int.Parse throw.
                string[] s = key.Split(';');
                depth = int.Parse(s[0]);
                // Going shallower closes the previous item and its ancestors down to the new
                // level. For "1;a", "2;b", "1;c" at "c" (prevDepth 2), the test runs 1<=2 and
                // 1<=1, closing b and then a, and leaves prevDepth at -1 before it is reset below.
                if (depth < prevDepth)
                {
                    while (depth <= prevDepth--)
                    {
                        menuWriter.WriteEndElement();
                    }
                }
                else
                {
                    // A sibling at the same depth closes the previous item. Going deeper inserts
                    // placeholder navPoints for skipped levels: after "1;a", the key "3;b" adds
                    // one placeholder at depth 2 with id "nav2_blank" and the label "Untitled",
                    // then b inside it.
                    if (depth == prevDepth)
                    {
                        menuWriter.WriteEndElement();
                    }
                    while (depth > ++prevDepth)
                    {
                        CreateNavgationElements(prevDepth + ";" + s[1], string.Empty, menuWriter);
                    }
                }
                // Writes the real item and leaves it open for possible children.
                CreateNavgationElements(key, menu[key], menuWriter);
                prevDepth = depth;
            }
            // Closes the navPoints still open after the last item. For a last depth of 1, this
            // loop ends one element.
            while (depth-- != 0)
            {
                menuWriter.WriteEndElement();
            }
        }
        // These close the root document navPoint and then navMap.
        menuWriter.WriteEndElement();
        menuWriter.WriteEndElement();
        menuWriter.Flush();
        m_zipArchive.Header("OPEBPS/toc.ncx", menuStream, true, FileAttributes.Archive);
        // The contents page reuses menu and m_fileName, so it is written right after the ncx.
        CreateTocPage();
    }

    /// <summary>
    /// Writes OPEBPS/toc.xhtml, a flat list of links with one paragraph per menu item, each
    /// pointing to m_fileName#anchor. Depth is ignored, so nested headings appear at one level.
    /// </summary>
    private void CreateTocPage()
    {
        MemoryStream tocStream = new MemoryStream();
        XmlTextWriter tocXML = new XmlTextWriter(tocStream, Encoding.UTF8);

        tocXML.WriteStartDocument();
        tocXML.WriteDocType("html", "-//W3C//DTD XHTML 1.1//EN", "http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd", null);
        tocXML.WriteStartElement("html", "http://www.w3.org/1999/xhtml");
        tocXML.WriteStartElement("head");
        tocXML.WriteRaw("<title>Contents</title>");
        tocXML.WriteRaw(string.Format("<link href='{0}' rel='stylesheet' type='text/css'/>", "styles.css"));
        tocXML.WriteRaw("<meta http-equiv='Content-Type' content='application/xhtml+xml; charset=utf-8'/>");
        tocXML.WriteEndElement();
        tocXML.WriteStartElement("body");
        tocXML.WriteRaw("<h2>Contents</h2>");
        if (menu != null && menu.Count > 0)
        {
            foreach (string key in menu.Keys)
            {
                string[] s = key.Split(';');
                int.Parse(s[0]);
                tocXML.WriteStartElement("p");
                tocXML.WriteStartElement("a");
                // For m_fileName "Report.htm" and key "2;h1", the href becomes "Report.htm#h1".
                tocXML.WriteAttributeString("href", m_fileName + "#" + s[1]);
                tocXML.WriteValue(menu[key]);
                tocXML.WriteEndElement();
                tocXML.WriteEndElement();
            }
        }
        tocXML.WriteEndElement();
        tocXML.WriteEndElement();
        tocXML.Flush();
        m_zipArchive.Header("OPEBPS/toc.xhtml", tocStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Opens a navPoint for key "depth;anchor" without closing it; the caller closes it. A null or
    /// empty label marks a placeholder level.
    /// </summary>
    private void CreateNavgationElements(string key, string label, XmlWriter menuWriter)
    {
        string[] url = key.Split(';');
        string RelativeURL = String.Empty;
        if (!string.IsNullOrEmpty(label))
        {
            // For key "2;h5" with a label, the id is "nav2_h5"; placeholders become "nav2_blank".
            RelativeURL = String.Format("nav{0}_{1}", url[0], url[1]);
        }
        else
        {
            RelativeURL = String.Format("nav{0}_{1}", url[0], "blank");
        }

        menuWriter.WriteStartElement("navPoint");
        menuWriter.WriteAttributeString("id", RelativeURL);
        // playOrder is increased even for placeholders, and the decrement below takes it back. A
        // placeholder therefore shares its number with the next real item, e.g. both 3.
        menuWriter.WriteAttributeString("playOrder", (playOrder++).ToString());
        menuWriter.WriteStartElement("navLabel");
        menuWriter.WriteStartElement("text");
        if (string.IsNullOrEmpty(label))
        {
            label = "Untitled";
            playOrder--;
        }
        menuWriter.WriteValue(label);
        menuWriter.WriteEndElement();
        menuWriter.WriteEndElement();
        menuWriter.WriteStartElement("content");
        menuWriter.WriteAttributeString("src", m_fileName + "#" + url[1]);
        menuWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes OPEBPS/Section.opf with metadata, a manifest, a spine and, when a cover is set, a
    /// guide. m_title must already be set, and this method sets m_author for CreateNavigationPoint.
    /// </summary>
    private void CreateMetaIfno()
    {
        MemoryStream opfStreamInfo = new MemoryStream();
        XmlTextWriter opfXMLInfo = new XmlTextWriter(opfStreamInfo, Encoding.UTF8);

        opfXMLInfo.WriteStartDocument();
        opfXMLInfo.WriteStartElement("package", "http://www.idpf.org/2007/opf");
        opfXMLInfo.WriteAttributeString("version", "2.0");
        opfXMLInfo.WriteAttributeString("unique-identifier", "BookId");
        opfXMLInfo.WriteAttributeString("xmlns", "opf", null, "http://www.idpf.org/2007/opf");
        opfXMLInfo.WriteStartElement("metadata");
        opfXMLInfo.WriteAttributeString("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
        opfXMLInfo.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
        opfXMLInfo.WriteStartElement(string.Format("{0}:{1}", "dc", "title"));
        opfXMLInfo.WriteValue(m_title);
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.WriteStartElement(string.Format("{0}:{1}", "dc", "creator"));
        // An empty or null document author falls back to "Administrator".
        if (String.IsNullOrEmpty(m_doc.BuiltinDocumentProperties.Author))
            m_author = "Administrator";
        else
            m_author = m_doc.BuiltinDocumentProperties.Author;
        opfXMLInfo.WriteValue(m_author);
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.WriteStartElement(string.Format("{0}:{1}", "dc", "identifier"));
        opfXMLInfo.WriteAttributeString("id", "BookId");
        opfXMLInfo.WriteValue(bookID);
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.WriteStartElement(string.Format("{0}:{1}", "dc", "language"));
        opfXMLInfo.WriteAttributeString("xsi", "type", null, string.Format("{0}:{1}", "dc", "ISO639"));
        opfXMLInfo.WriteValue("EN");
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.WriteStartElement("manifest");
        opfXMLInfo.WriteStartElement("item");
        opfXMLInfo.WriteAttributeString("id", "ncx");
        // GetFileName strips the "OPEBPS/" prefix, so the href is "toc.ncx", relative to the
        // package file's own folder.
        opfXMLInfo.WriteAttributeString("href", GetFileName("OPEBPS/toc.ncx"));
        opfXMLInfo.WriteAttributeString("media-type", "application/x-dtbncx+xml");
        opfXMLInfo.WriteEndElement();
        if (CoverPicture != null)
        {
            opfXMLInfo.WriteStartElement("item");
            // For the cover, id and href are both "cover.xhtml", since the stripped name has no
            // '/' to replace.
            opfXMLInfo.WriteAttributeString("id", GetFileName("OPEBPS/cover.xhtml").Replace('/', '_'));
            opfXMLInfo.WriteAttributeString("href", GetFileName("OPEBPS/cover.xhtml"));
            opfXMLInfo.WriteAttributeString("media-type", "application/xhtml+xml");
            opfXMLInfo.WriteEndElement();
        }
        opfXMLInfo.WriteStartElement("item");
        // The main document's id is its file name without extension with spaces turned to
        // underscores, e.g. "My Book.htm" becomes "My_Book"; the spine itemref below builds the
        // same id.
        opfXMLInfo.WriteAttributeString("id", Path.GetFileNameWithoutExtension(m_fileName).Replace(' ', '_'));
        opfXMLInfo.WriteAttributeString("href", m_fileName);
        opfXMLInfo.WriteAttributeString("media-type", "application/xhtml+xml");
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.WriteStartElement("item");
        opfXMLInfo.WriteAttributeString("id", "toc");
        opfXMLInfo.WriteAttributeString("href", "toc.xhtml");
        opfXMLInfo.WriteAttributeString("media-type", "application/xhtml+xml");
        opfXMLInfo.WriteEndElement();
        WriteManifestElement(opfXMLInfo);
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.WriteStartElement("spine");
        // Path.GetFileNameWithoutExtension("toc.ncx") is "toc", so this writes toc="ncx", naming
        // the ncx manifest item.
        opfXMLInfo.WriteAttributeString(Path.GetFileNameWithoutExtension("toc.ncx"), "ncx");
        if (CoverPicture != null)
        {
            opfXMLInfo.WriteStartElement("itemref");
            opfXMLInfo.WriteAttributeString("idref", GetFileName("OPEBPS/cover.xhtml").Replace('/', '_'));
            opfXMLInfo.WriteEndElement();
        }
        opfXMLInfo.WriteStartElement("itemref");
        opfXMLInfo.WriteAttributeString("idref", Path.GetFileNameWithoutExtension(m_fileName).Replace(' ', '_'));
        opfXMLInfo.WriteEndElement();
        // Only resources with the extension ".xhtml" get spine entries, in m_iDocList enumeration
        // order, after the cover and main document.
        foreach (string s in m_iDocList.Keys)
        {
            if (Path.GetExtension(s) == ".xhtml")
            {
                opfXMLInfo.WriteStartElement("itemref");
                opfXMLInfo.WriteAttributeString("idref", Path.GetFileNameWithoutExtension(s));
                opfXMLInfo.WriteEndElement();
            }
        }
        opfXMLInfo.WriteEndElement();
        if (CoverPicture != null)
        {
            opfXMLInfo.WriteStartElement("guide");
            opfXMLInfo.WriteStartElement("reference");
            opfXMLInfo.WriteAttributeString("href", GetFileName("OPEBPS/cover.xhtml"));
            opfXMLInfo.WriteAttributeString("type", "cover");
            opfXMLInfo.WriteAttributeString("title", "Cover");
            opfXMLInfo.WriteEndElement();
            opfXMLInfo.WriteEndElement();
        }
        opfXMLInfo.WriteEndElement();
        opfXMLInfo.Flush();
        m_zipArchive.Header("OPEBPS/Section.opf", opfStreamInfo, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Returns s without a leading "OPEBPS/" and leaves other strings as they are, e.g.
    /// "OPEBPS/images/a.png" becomes "images/a.png".
    /// </summary>
    private string GetFileName(string s)
    {
        const string tempPath = "OPEBPS/";
        if (s.StartsWith(tempPath))
        {
            return s.Substring(tempPath.Length);
        }
        return s;
    }

    /// <summary>
    /// Adds one manifest item per m_iDocList entry. The id is the relative path with '/' turned to
    /// '_', the href uses forward slashes, and the media-type comes from GetMimeType.
    /// </summary>
    private void WriteManifestElement(XmlTextWriter manifestWriter)
    {
        if (m_iDocList == null)
            return;
        foreach (string s in m_iDocList.Keys)
        {
            string fileName = GetFileName(s);
            manifestWriter.WriteStartElement("item");
            // For "OPEBPS/images/a.png", the id is "images_a.png" and the href is "images/a.png".
            manifestWriter.WriteAttributeString("id", fileName.Replace('/', '_'));
            manifestWriter.WriteAttributeString("href", fileName.Replace('\\', '/'));
            manifestWriter.WriteAttributeString("media-type", GetMimeType(Path.GetExtension(s)));
            manifestWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Renders the document to HTML and writes it, the cover page and every collected resource into
    /// the archive. Afterwards m_fileName, m_title and menu are set for the later steps.
    /// </summary>
    private void CreateZALNENORFolder()
    {
        HtmlResourceCollector hto = new HtmlResourceCollector();
        hto.EPubExportImages = true;
        hto.EPubExportFont = true;
        hto.EPubExportEmbedded = true;
        hto.EPubExportMetafile = true;
        // These export options are set before SaveToStream, so the HTML links the external
        // "styles.css" and renders text input fields as text.
        m_doc.HtmlExportOptions.CssStyleSheetType = CssStyleSheetType.External;
        m_doc.HtmlExportOptions.CssStyleSheetFileName = "styles.css";
        m_doc.HtmlExportOptions.IsTextInputFormFieldAsText = true;
        // Fonts are gathered before rendering so that FontFiles, set in GenerateFontStyles, is in
        // place when SaveToStream runs.
        if (m_doc.HtmlExportOptions.EPubExportFont)
        {
            try
            {
                GenerateFontStyles();
            }
            catch (SecurityException)
            {
                // A SecurityException from font extraction is turned into NotSupportedException.
                throw new NotSupportedException("Embedding fonts requires full trust.");
            }
        }
        // TitleProperties must run before ".htm" is appended, because it filters the characters of
        // the bare name.
        TitleProperties();
        m_fileName += ".htm";
        MemoryStream iDocStream = new MemoryStream();
        hto.SaveToStream(m_doc, iDocStream, true);
        iDocStream.Flush();
        // The cover page is built from CoverPicture alone and does nothing when none is set.
        CreateCoverPage();
        m_zipArchive.Header("OPEBPS/" + m_fileName, iDocStream, true, FileAttributes.Archive);
        if (hto.GetCssStream() != null)
        {
            // Resources are only gathered into m_iDocList here and are written to the archive by
            // the loop below.
            m_iDocList.Add("OPEBPS/" + m_doc.HtmlExportOptions.CssStyleSheetFileName, hto.GetCssStream());
        }
        if (hto.GetImages() != null && hto.GetImages().Count > 0)
        {
            foreach (string item in hto.GetImages().Keys)
            {
                m_iDocList.Add("OPEBPS/" + item, hto.GetImages()[item]);
            }
        }
        if (CoverPicture != null)
        {
            MemoryStream coverStream = new MemoryStream();
            coverStream.Write(CoverPicture.ImageBytes, 0, CoverPicture.ImageBytes.Length);
            m_iDocList.Add("OPEBPS/cover.png", coverStream);
        }
        // Writes every collected resource, including font entries from GenerateFontStyles. Those
        // keys carry no "OPEBPS/" prefix, so they are passed to the archive as bare names.
        foreach (string item in m_iDocList.Keys)
        {
            m_zipArchive.Header(item, m_iDocList[item], true, FileAttributes.Archive);
        }
        // menu keeps its previous value, normally null, when the collector returns no navigation
        // items.
        if (hto.GetNavigationItems() != null && hto.GetNavigationItems().Count > 0)
        {
            menu = hto.GetNavigationItems();
        }
    }

    private void GenerateFontStyles()
    {
        List<Font> fonts = m_doc.UsedFontNames;
        SortedDictionary<string, string> files = new SortedDictionary<string, string>();
        foreach (Font font in fonts)
        {
            // This comparison is case-sensitive, so only the exact name "wingdings" is skipped.
            if (font.Name == "wingdings")
                continue;
            bool bold = font.Bold;
            bool italic = font.Italic;
            string style = (bold ? "bold" : "") + (italic ? "italic" : "");
            // "Times New Roman" bold and italic gives "timesnewromanbolditalic.ttf"; a second font
            // mapping to the same key is skipped below.
            string key = font.Name.ToLower().Replace(" ", string.Empty) + style + ".ttf";

            if (m_iDocList.ContainsKey(key))
                continue;

            IntPtr hDC = GdiFontNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
            IntPtr hFont = font.ToHfont();
            IntPtr hOld = GdiFontNative.SelectObject(hDC, hFont);
            // The first GetFontData call passes no buffer to get the size, and the second fills
            // buffer1 of that size.
            UInt32 dataSize = GdiFontNative.GetFontData(hDC, 0, 0, null, 0);
            byte[] buffer1 = new byte[dataSize];
            dataSize = GdiFontNative.GetFontData(hDC, 0, 0, buffer1, dataSize);
            // The previous object is selected back before hFont is deleted, since GDI does not
            // delete an object while it is selected into a DC.
            GdiFontNative.SelectObject(hDC, hOld);
            GdiFontNative.DeleteObject(hFont);
            GdiFontNative.DeleteDC(hDC);
            MemoryStream ms = new MemoryStream(buffer1, 0, buffer1.Length, false);
            m_iDocList.Add(key, ms);

            string fontStyle = (italic ? "font-style:italic;" : "") + (bold ? "font-weight:bold;" : "");
            // The rule points src at the key, e.g. url('arialbold.ttf'), with font-weight and
            // font-style matching the key's style suffix.
            files.Add(key, "@font-face{font-family:'" + font.Name + "';" + fontStyle + "src:url('" + key + "');}");
        }
        // FontFiles is left untouched when no font was embedded.
        if (files.Count > 0)
        {
            m_doc.HtmlExportOptions.FontFiles = new string[files.Count];
            files.Values.CopyTo(m_doc.HtmlExportOptions.FontFiles, 0);
        }
    }

    /// <summary>
    /// Writes OPEBPS/cover.xhtml, whose image points at cover.png in the same folder.
    /// CreateZALNENORFolder adds that image as "OPEBPS/cover.png" from CoverPicture.ImageBytes.
    /// </summary>
    private void CreateCoverPage()
    {
        if (CoverPicture == null)
            return;
        MemoryStream coverStream = new MemoryStream();
        XmlTextWriter coverXML = new XmlTextWriter(coverStream, Encoding.UTF8);

        coverXML.WriteStartDocument();
        coverXML.WriteDocType("html", "-//W3C//DTD XHTML 1.1//EN", "http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd", null);
        coverXML.WriteStartElement("html", "http://www.w3.org/1999/xhtml");
        coverXML.WriteStartElement("head");
        coverXML.WriteRaw("<title>Cover</title>");
        coverXML.WriteRaw(string.Format("<link href='{0}' rel='stylesheet' type='text/css'/>", "styles.css"));
        coverXML.WriteRaw("<meta http-equiv='Content-Type' content='application/xhtml+xml; charset=utf-8'/>");
        coverXML.WriteEndElement();
        coverXML.WriteStartElement("body");
        coverXML.WriteStartElement("div");
        coverXML.WriteRaw("<img src='cover.png' alt='Cover'/>");
        coverXML.WriteEndElement();
        coverXML.WriteEndElement();
        coverXML.WriteEndElement();
        coverXML.Flush();
        m_zipArchive.Header("OPEBPS/cover.xhtml", coverStream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Sets m_title from the document title, or "Untitled" when empty, and reduces m_fileName to
    /// characters kept by the filter below. Empty results become "Untitled".
    /// </summary>
    private void TitleProperties()
    {
        string temp = string.Empty;
        if (String.IsNullOrEmpty(m_doc.BuiltinDocumentProperties.Title))
        {
            m_title = "Untitled";
        }
        else
        {
            m_title = m_doc.BuiltinDocumentProperties.Title;
        }
        if (String.IsNullOrEmpty(m_fileName))
        {
            m_fileName = m_title;
        }
        // A name of exactly "?" is returned unchanged, skipping all filtering.
        if (m_fileName == "?")
        {
            return;
        }
        // The ASCII round trip turns each non-ASCII character into '?', which the next steps
        // remove: "Café Report" becomes "Caf? Report" and then "Caf Report".
        ASCIIEncoding encode = new ASCIIEncoding();
        byte[] arr = encode.GetBytes(m_fileName);
        m_fileName = encode.GetString(arr);

        // A name made only of '?' and spaces ends up empty here and is replaced by "Untitled".
        temp = m_fileName.Trim(new char[] { '?', ' ' });
        temp = temp.Replace("?", string.Empty);
        if (temp == string.Empty)
        {
            m_fileName = "Untitled";
            return;
        }
        m_fileName = temp;
        temp = string.Empty;
        char[] fileNameArray = m_fileName.ToCharArray();

        // Keeps only whitespace, letters, digits, '_', '-' and '&', dropping characters such as
        // '.' or '/'.
        for (int c = 0; c < fileNameArray.Length; c++)
        {
            char charCh = fileNameArray[c];

            if (char.IsWhiteSpace(charCh) || char.IsLetterOrDigit(charCh) || charCh == '_' || charCh == '-' || charCh == '&')
            {
                temp += charCh;
            }
        }
        m_fileName = temp;
    }

    /// <summary>
    /// Runs first in WriteData so the mimetype entry is added to the archive before any other
    /// entry.
    /// </summary>
    private void CreateMimeTypeFile()
    {
        FileSystemNode ZipEntryMimeType = new FileSystemNode(m_zipArchive, "mimetype", null, true, FileAttributes.Normal);
        // Stored means this entry is written uncompressed.
        ZipEntryMimeType.CompressionMethod = CompressionMethod.Stored;
        m_zipArchive.Add(ZipEntryMimeType);
        m_zipArchive.Save("mimetype", Encoding.Default.GetBytes("application/pdf"));
    }

    /// <summary>
    /// Maps a file extension, including its dot, to a media type for manifest items. The match is
    /// case-sensitive, and any other extension such as ".ttf" or ".PNG" yields an empty string.
    /// </summary>
    private String GetMimeType(string ex)
    {
        String mimeType = string.Empty;
        switch (ex)
        {
            case ".css":
                mimeType = "text/css";
                break;
            case ".jpg":
            case ".jpeg":
                mimeType = "image/jpeg";
                break;
            case ".png":
                mimeType = "image/png";
                break;
            case ".gif":
                mimeType = "image/gif";
                break;
        }
        return mimeType;
    }

    #endregion
}
