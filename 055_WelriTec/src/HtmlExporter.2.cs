/*
 * Converts a WelriTec document into an EPUB archive built in a zip writer, then saves it to a path
 * or stream. ProcessDocument fixes the order of steps. The uncompressed mimetype entry comes
 * first. ExportContent then renders the document to one HTML chapter and collects the stylesheet,
 * images, fonts and cover into m_outputFileDatas, along with a heading map. Next the OPF package
 * lists those files, the NCX and HTML contents pages are built from the headings, and the
 * container file comes last. Later steps read fields that earlier ones set, and the archive writer
 * is disposed on save, so an instance serves one export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using WelriTec;
using Spire.Compression.Zip;

/// <summary>
/// Holds per-export state; set OutputPath before an export call to replace the title-derived
/// chapter name.
/// </summary>
internal class HtmlExporter
{
    #region fields

    /// <summary>
    /// Receives every archive entry; it is created in the constructor and disposed by SaveToFile.
    /// </summary>
    private ZipArchiveWriter m_publication = null;                    //Save the file's infors
    private WelriTec.Document m_fromDoc = null;                     //Save the Word
    /// <summary>
    /// Maps each archive path to its content stream. Every key becomes an archive entry and a
    /// manifest item, and keys whose extension matches OPFSwitch also join the spine.
    /// </summary>
    private IDictionary<string, Stream> m_outputFileDatas = null;    //Save the stream to file
    /// <summary>
    /// Keys are split on ';' into a level and an anchor, for example 2;intro, and map to the
    /// heading text; the field stays null when the HTML export collected no headings.
    /// </summary>
    private IDictionary<string, string> m_contentStyles = null;        //Headings for the table of contents
    /// <summary>
    /// Starts as OutputPath and becomes the HTML chapter file name with .html appended. It is then
    /// used as the manifest href, the spine id source and the link target for every heading.
    /// </summary>
    private string m_chapterName = null;                            //Save the name of chapter
    private string m_ePubTitle = null;
    /// <summary>
    /// A random GUID is written both as the OPF identifier and as the NCX meta content, so the two
    /// files agree.
    /// </summary>
    private string m_identifier = null;
    /// <summary>
    /// Filled by GenerateOpfFile and read by GenerateTocFile, so the OPF must be generated first.
    /// </summary>
    private string m_creator = null;
    /// <summary>
    /// Counts the heading navPoints left open while GenerateTocFile walks the headings.
    /// </summary>
    private int m_tocLevel = 0;
    /// <summary>
    /// When set, adds a cover page, a cover manifest item and images/cover.jpg.
    /// </summary>
    private WelriTec.Fields.DocPicture m_coverPicture = null;

    /// <summary>   
    /// sequence number 
    /// </summary>   
    private int NumberId = 1;
    #endregion

    #region Constructor

    internal WelriTec.Fields.DocPicture CoverPicture
    {
        get { return m_coverPicture; }
        set { m_coverPicture = value; }
    }

    /// <summary>
    /// Exposes m_chapterName: a value set here replaces the document title as the chapter base
    /// name, and after an export it holds the final name including .html.
    /// </summary>
    internal string OutputPath
    {
        get { return m_chapterName; }
        set { m_chapterName = value; }
    }

    public HtmlExporter()
    {
        m_identifier = Guid.NewGuid().ToString();
        m_tocLevel = 0;
        m_publication = new ZipArchiveWriter();
        m_outputFileDatas = new Dictionary<string, Stream>();
    }

    #endregion

    #region Public method

    /// <summary>
    /// Generate ePub fomart file to diskette
    /// </summary>
    /// <param name="file">epub file</param>
    /// <param name="document">Document contained the infors</param>
    public void ExportToFile(string file, WelriTec.Document document)
    {
        // The document must be assigned before ProcessDocument, which reads it in every content
        // step.
        m_fromDoc = document;
        ProcessDocument();
        SaveToFile(file);
    }

    public void ExportToStream(Stream output, WelriTec.Document document)
    {
        m_fromDoc = document;
        ProcessDocument();
        SaveToFile(output);
    }

    /// <summary>
    ///Get format infos from document and write to ePubFile
    /// </summary>
    private void ProcessDocument()
    {
        AppendMimeTypeFile();
        ExportContent();
        GenerateOpfFile();
        GenerateTocFile();
        AppendContainerFile();
    }

    private void SaveToFile(string file)
    {
        // Save writes the whole archive; Close and Dispose follow, so the exporter cannot save
        // again.
        m_publication.Save(file);
        m_publication.Close();
        m_publication.Dispose();
    }

    private void SaveToFile(Stream output)
    {
        m_publication.Save(output, false);
        m_publication.Close();
        m_publication.Dispose();
    }

    #endregion

    #region Private method
    /// <summary>
    /// Create a file named 'mimetype'，the name must be corrected in.epub file，and not be compressed. 
    /// </summary>
    private void AppendMimeTypeFile()
    {
        ZipEntry entry = new ZipEntry(m_publication, EpubString.MimeTypeFileName, null, true, FileAttributes.Normal);
        // Stored keeps the mimetype bytes uncompressed, as the EPUB container format requires for
        // this entry.
        entry.CompressionMethod = CompressionMethod.Stored;
        m_publication.AddEntry(entry);
        m_publication.SetEntryData(EpubString.MimeTypeFileName, Encoding.Default.GetBytes(EpubString.MimeTypeContent));
    }

    /// <summary>
    /// Create the container file that points to the package file.
    /// </summary>
    private void AppendContainerFile()
    {
        // Builds the container XML in memory with one rootfile element whose full path and media
        // type come from EpubString constants.
        Stream stream = new MemoryStream();
        XmlTextWriter xtw = new XmlTextWriter(stream, Encoding.UTF8);
        xtw.WriteStartDocument();
        xtw.WriteStartElement(EpubString.RootNode, EpubString.RootXMLs);
        xtw.WriteAttributeString(EpubString.MimeTypeNode, EpubString.EpubServerType);
        xtw.WriteStartElement(EpubString.RootFilesNode);
        xtw.WriteStartElement(EpubString.RootFileNode);
        xtw.WriteAttributeString(EpubString.FullPathNode, EpubString.FullPath);
        xtw.WriteAttributeString(EpubString.MediaTypeNode, EpubString.MediaType);
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.Flush();
        m_publication.AppendFile(EpubString.MimeTypePath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Generate a file named content.opf，name the path of output files
    /// </summary>
    private void GenerateOpfFile()
    {
        MemoryStream stream = new MemoryStream();
        XmlTextWriter xtw = new XmlTextWriter(stream, Encoding.UTF8);
        xtw.WriteStartDocument();
        // The root's unique-identifier attribute names OPFIdentifier, which the dc identifier
        // element below repeats as its id, linking the two.
        xtw.WriteStartElement(EpubString.OPFANode, EpubString.OPFUrl);
        xtw.WriteAttributeString(EpubString.OPFUniqueIdentifierNode, EpubString.OPFIdentifier);
        xtw.WriteAttributeString(EpubString.OPFVersionNode, EpubString.EpupVersion3);
        xtw.WriteAttributeString(EpubString.XmlnsPrefix, EpubString.OPFAxNode, null, EpubString.OPFDCAxml);
        xtw.WriteStartElement(EpubString.OPFAcclassNode);
        xtw.WriteAttributeString(EpubString.XmlnsPrefix, EpubString.DCPrefix, null, EpubString.DCUrl);
        xtw.WriteAttributeString(EpubString.XmlnsPrefix, EpubString.OPFPrefix, null, EpubString.OPFUrl);
        xtw.WriteStartElement(string.Format(EpubString.OPFAbccdNode, EpubString.OPFAAdcNode, EpubString.DCTitleNode));
        xtw.WriteValue(m_ePubTitle);
        xtw.WriteEndElement();

        xtw.WriteStartElement(string.Format(EpubString.OPFAbccdNode, EpubString.OPFAAdcNode, EpubString.DCCreatorNode));
        // Falls back to DefaultCreator when the document has no author, and keeps the result for
        // the NCX docAuthor.
        m_creator = string.IsNullOrEmpty(m_fromDoc.BuiltinDocumentProperties.Author) ? EpubString.DefaultCreator : m_fromDoc.BuiltinDocumentProperties.Author;
        xtw.WriteValue(m_creator);
        xtw.WriteEndElement();

        xtw.WriteStartElement(string.Format(EpubString.OPFAbccdNode, EpubString.OPFAAdcNode, EpubString.DCIdentifierNode));
        xtw.WriteAttributeString(EpubString.OPFIdNode, EpubString.OPFIdentifier);
        xtw.WriteValue(m_identifier);
        xtw.WriteEndElement();
        xtw.WriteStartElement(string.Format(EpubString.OPFAbccdNode, EpubString.OPFAccdNode, EpubString.DCCreatorNode));
        xtw.WriteAttributeString(EpubString.OPFAAfNode, EpubString.OPFFfNode, null, string.Format(EpubString.OPFAbccdNode, EpubString.OPFAAfNode, EpubString.OPFFNode));
        xtw.WriteValue(EpubString.OPFWelriTec);
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.WriteStartElement(EpubString.OPFManifestNode);
        xtw.WriteStartElement(EpubString.OPFItemNode);
        xtw.WriteAttributeString(EpubString.OPFIdNode, EpubString.TocId);
        xtw.WriteAttributeString(EpubString.OPFHrefNode, EpubString.EpupVersionFromSpire);
        xtw.WriteAttributeString(EpubString.OPFMediaTypeNode, EpubString.TocType);
        xtw.WriteEndElement();
        // The cover page item is listed only when a cover picture is set, the same condition under
        // which ExportCoverImage writes that page.
        if (CoverPicture != null)
        {
            xtw.WriteStartElement(EpubString.OPFItemNode);
            xtw.WriteAttributeString(EpubString.OPFIdNode, EpubString.CoverId);
            xtw.WriteAttributeString(EpubString.OPFHrefNode, EpubString.CoverNodePath);
            xtw.WriteAttributeString(EpubString.OPFMediaTypeNode, EpubString.OPFProtypeNode);
            xtw.WriteEndElement();
        }
        xtw.WriteStartElement(EpubString.OPFItemNode);
        // The manifest id is the chapter name without extension and with spaces as underscores,
        // e.g. My Book.html gives My_Book; the spine itemref below builds the same id.
        xtw.WriteAttributeString(EpubString.OPFIdNode, Path.GetFileNameWithoutExtension(m_chapterName).Replace(' ', '_'));
        xtw.WriteAttributeString(EpubString.OPFHrefNode, m_chapterName);
        xtw.WriteAttributeString(EpubString.OPFMediaTypeNode, EpubString.OPFProtypeNode);
        xtw.WriteEndElement();
        xtw.WriteStartElement(EpubString.OPFItemNode);
        xtw.WriteAttributeString(EpubString.OPFIdNode, EpubString.TocHtmlId);
        xtw.WriteAttributeString(EpubString.OPFHrefNode, EpubString.TocFilePath);
        xtw.WriteAttributeString(EpubString.OPFMediaTypeNode, EpubString.OPFProtypeNode);
        xtw.WriteEndElement();
        // Adds one item per collected file, then the manifest is closed.
        GenerateImageManifestItem(xtw);
        xtw.WriteEndElement();
        xtw.WriteStartElement(EpubString.OPFSpineNode);
        xtw.WriteAttributeString(Path.GetFileNameWithoutExtension(EpubString.TocNode), EpubString.TocId);
        xtw.WriteStartElement(EpubString.OPFItemrefNode);
        xtw.WriteAttributeString(EpubString.OPFIdNode, Path.GetFileNameWithoutExtension(m_chapterName).Replace(' ', '_'));
        xtw.WriteEndElement();
        // After the chapter, files whose extension equals OPFSwitch join the reading order in
        // dictionary enumeration order, using the same file-name id as their manifest item.
        IEnumerator<string> keys = m_outputFileDatas.Keys.GetEnumerator();
        while (keys.MoveNext())
        {
            string item = keys.Current;
            if (Path.GetExtension(item) == EpubString.OPFSwitch)
            {
                xtw.WriteStartElement(EpubString.OPFItemrefNode);
                xtw.WriteAttributeString(EpubString.OPFIdNode, Path.GetFileNameWithoutExtension(item));
                xtw.WriteEndElement();
            }
        }
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.Flush();
        m_publication.AppendFile(EpubString.OPFContentFilePath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Generate the directory document and save to epub file
    /// </summary>
    private void GenerateTocFile()
    {
        Stream stream = new MemoryStream();
        XmlTextWriter xtw = new XmlTextWriter(stream, Encoding.UTF8);
        xtw.WriteStartDocument();
        xtw.WriteDocType(EpubString.NCXNode, EpubString.NCXPublicId, EpubString.NCXDtdUrl, null);
        xtw.WriteStartElement(EpubString.NCXNode, EpubString.NCXUrl);
        xtw.WriteAttributeString(EpubString.NCXVersionNode, EpubString.NCXVersion);
        xtw.WriteStartElement(EpubString.NCXHeadNode);
        xtw.WriteStartElement(EpubString.NCXMetaNode);
        xtw.WriteAttributeString(EpubString.NCXNameNode, string.Format(EpubString.NCXAccNode, EpubString.NCXAxccmls, EpubString.NCXAmcc));
        xtw.WriteAttributeString(EpubString.NCXContentNode, m_identifier);
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.WriteStartElement(EpubString.NCXDocTitleNode);
        xtw.WriteStartElement(EpubString.NCXNavText);
        xtw.WriteValue(m_ePubTitle);
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.WriteStartElement(EpubString.NCXDocAuthorNode);
        xtw.WriteStartElement(EpubString.NCXNavText);
        xtw.WriteValue(m_creator);
        xtw.WriteEndElement();
        xtw.WriteEndElement();

        xtw.WriteStartElement(EpubString.NCXNavMapNode);
        xtw.WriteStartElement(EpubString.NCXNavPoint);
        // The first navPoint covers the whole chapter, takes playOrder 1 from NumberId and is
        // closed at once, so the headings become its siblings.
        xtw.WriteAttributeString(EpubString.NCXIdNode, Path.GetFileNameWithoutExtension(m_chapterName));
        xtw.WriteAttributeString(EpubString.NCXPlayNode, NumberId++.ToString());
        xtw.WriteStartElement(EpubString.NCXNavIabel);
        xtw.WriteStartElement(EpubString.NCXNavText);
        xtw.WriteValue(m_ePubTitle);
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.WriteStartElement(EpubString.NCXNavContent);
        xtw.WriteAttributeString(EpubString.NCXSrcNode, m_chapterName);
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        // Headings are nested by level. A shallower heading closes open points down to its level,
        // the same level closes the previous sibling, and a deeper one opens placeholders for
        // skipped levels. Example: keys 1;a, 3;x, 1;d open a, a level-2 placeholder and x; d then
        // closes three points and opens at level 1, and the final loop closes the last one.
        if (m_contentStyles != null && m_contentStyles.Count > 0)
        {
            int level = 0;
            IEnumerator<string> keys = m_contentStyles.Keys.GetEnumerator();
            while (keys.MoveNext())
            {
                string key = keys.Current;
                string[] parts = key.Split(';');
                level = int.Parse(parts[0]);
                if (level < m_tocLevel)
                {
                    // Post-decrement closes one navPoint per level from m_tocLevel down to level
                    // inclusive. m_tocLevel ends below zero here but is reset after the branch.
                    while (level <= m_tocLevel--)
                        xtw.WriteEndElement();
                    AddNavPoint(key, m_contentStyles[key], xtw);
                }
                else
                {
                    if (level == m_tocLevel)
                        xtw.WriteEndElement();
                    // Pre-increment opens an empty placeholder for each skipped level, reusing the
                    // current heading's anchor in its key.
                    while (level > ++m_tocLevel)
                        AddNavPoint(string.Concat(m_tocLevel, EpubString.TocKeySeparator, parts[1]), "", xtw);
                    AddNavPoint(key, m_contentStyles[key], xtw);
                }
                m_tocLevel = level;
            }
            // level holds the last heading's depth, which equals the number of navPoints still
            // open.
            while (level-- != 0)
                xtw.WriteEndElement();
        }
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.Flush();
        m_publication.AppendFile(EpubString.NCXNodeContentFilePath, stream, true, FileAttributes.Archive);
        // The HTML contents page is produced from the same headings right after the NCX.
        ExportTocfile();
    }

    /// <summary>
    /// Open a navigation point for a heading; it is closed by the caller.
    /// </summary>
    private void AddNavPoint(string key, string text, XmlWriter writer)
    {
        string[] parts = key.Split(';');
        string id = string.Empty;
        // A real heading gets an id from NavPointIdFormat with its level and anchor; a placeholder
        // uses EmptyNavPointIdFormat with its level and EmptyNavPointId.
        if (!string.IsNullOrEmpty(text))
            id = string.Format(EpubString.NavPointIdFormat, parts[0], parts[1]);
        else
            id = string.Format(EpubString.EmptyNavPointIdFormat, parts[0], EpubString.EmptyNavPointId);
        writer.WriteStartElement(EpubString.NCXNavPoint);
        writer.WriteAttributeString(EpubString.NCXIdNode, id);
        // Takes the next playOrder. For a placeholder the counter is decremented below, so a
        // placeholder given 4 leaves the following point also at 4.
        writer.WriteAttributeString(EpubString.NCXPlayNode, NumberId++.ToString());
        writer.WriteStartElement(EpubString.NCXNavIabel);
        writer.WriteStartElement(EpubString.NCXNavText);
        if (string.IsNullOrEmpty(text))
        {
            text = EpubString.EmptyNavPointText;
            NumberId--;
        }
        writer.WriteValue(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(EpubString.NCXNavContent);
        // Every point, placeholders included, links to the chapter file plus AnchorSeparator and
        // the anchor.
        writer.WriteAttributeString(EpubString.NCXSrcNode, m_chapterName + EpubString.AnchorSeparator + parts[1]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// traverse the files and write them to xml node sequentially
    /// </summary>
    /// <param name="wirter"></param>
    private void GenerateImageManifestItem(XmlTextWriter wirter)
    {
        IEnumerator<string> keys;

        // Returns without writing when no files were collected.
        if (m_outputFileDatas == null)
            return;
        if (m_outputFileDatas.Count > 0)
            keys = m_outputFileDatas.Keys.GetEnumerator();
        else
            return;

        while (keys.MoveNext())
        {
            string key = keys.Current;
            wirter.WriteStartElement(EpubString.OPFItemNode);
            wirter.WriteAttributeString(EpubString.OPFIdNode, Path.GetFileNameWithoutExtension(key));
            // The href uses forward slashes, so images\a.png becomes images/a.png, while the id is
            // only the file name without extension, here a.
            wirter.WriteAttributeString(EpubString.OPFHrefNode, key.Replace("\\", "/"));
            wirter.WriteAttributeString(EpubString.OPFMediaTypeNode, ConvertFileExtensionToMediaType(Path.GetExtension(key)));
            wirter.WriteEndElement();
        }
    }

    /// <summary>
    /// create the table of contents page and add it to epub file
    /// </summary>
    private void ExportTocfile()
    {
        MemoryStream stream = new MemoryStream();
        XmlTextWriter xtw = new XmlTextWriter(stream, Encoding.UTF8);
        xtw.WriteStartDocument();
        xtw.WriteDocType(EpubString.HtmlNode, EpubString.HtmlDocTypeNodePublicId, EpubString.TocDTDUrl, null);
        xtw.WriteStartElement(EpubString.HtmlNode, EpubString.HtmlXHTMLNode);
        xtw.WriteStartElement(EpubString.HeadNode);
        // Head and body fragments are written raw, so the EpubString values go in unescaped; the
        // style node is formatted with ContentStyleName.
        xtw.WriteRaw(EpubString.TocHead);
        xtw.WriteRaw(string.Format(EpubString.ContentStyleNode, EpubString.ContentStyleName));
        xtw.WriteRaw(EpubString.ContentHtmlNodecharset);
        xtw.WriteEndElement();
        xtw.WriteStartElement(EpubString.BodyNode);
        xtw.WriteRaw(EpubString.TocBody);
        // Writes one paragraph with a link per heading, in the same order as the NCX and without
        // nesting by level; without headings the body holds only TocBody.
        if (m_contentStyles != null && m_contentStyles.Count > 0)
        {
            IEnumerator<string> keys = m_contentStyles.Keys.GetEnumerator();
            while (keys.MoveNext())
            {
                string key = keys.Current;
                string[] parts = key.Split(';');
                xtw.WriteStartElement(EpubString.TocParagraphNode);
                xtw.WriteStartElement(EpubString.TocLinkNode);
                xtw.WriteAttributeString(EpubString.TocHrefNode, m_chapterName + EpubString.AnchorSeparator + parts[1]);
                xtw.WriteValue(m_contentStyles[key]);
                xtw.WriteEndElement();
                xtw.WriteEndElement();
            }
        }
        xtw.WriteEndElement();
        xtw.WriteEndElement();
        xtw.Flush();
        m_publication.AppendFile(EpubString.TocFilePath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Compares the extension, including the leading dot that Path.GetExtension returns, exactly
    /// and case-sensitively. MediaExtension2 and MediaExtension3 share MediaType2, and any other
    /// extension yields an empty string.
    /// </summary>
    private string ConvertFileExtensionToMediaType(string extension)
    {
        string mediaType = string.Empty;
        if (extension == EpubString.MediaExtension1)
            mediaType = EpubString.MediaType1;
        else if (extension == EpubString.MediaExtension2)
            mediaType = EpubString.MediaType2;
        else if (extension == EpubString.MediaExtension3)
            mediaType = EpubString.MediaType2;
        else if (extension == EpubString.MediaExtension4)
            mediaType = EpubString.MediaType3;
        else if (extension == EpubString.MediaExtension5)
            mediaType = EpubString.MediaType4;
        return mediaType;
    }
    #endregion

    /// <summary>
    /// Save Html Files
    /// </summary>
    private void ExportContent()
    {
        // Configured for EPUB output and to collect headings, which feed both contents pages.
        HTMLExport htmlExport = new HTMLExport();
        htmlExport.IsEpubExport = true;
        htmlExport.UseTablePara = true;
        htmlExport.CollectHeadings = true;
        // These options are set before Export reads them; the stylesheet comes back as a separate
        // stream stored in the archive as Spire.doc.css.
        m_fromDoc.HtmlExportOptions.CssStyleSheetType = CssStyleSheetType.External;
        m_fromDoc.HtmlExportOptions.CssStyleSheetFileName = "Spire.doc.css";
        m_fromDoc.HtmlExportOptions.IsTextInputFormFieldAsText = true;
        // Fonts are gathered before the export so their @font-face rules in FontFiles reach the
        // HTML. A SecurityException from the native font calls is reported as
        // NotSupportedException.
        if (m_fromDoc.HtmlExportOptions.EPubExportFont)
        {
            try
            {
                SaveFonts();
            }
            catch (System.Security.SecurityException)
            {
                throw new System.NotSupportedException("ExportFont is not supported on current platform. Please turn off ExportFont in HtmlExportOptions and try again.");
            }
        }
        // PrepareChapterName yields the base name, and .html is appended here.
        PrepareChapterName();
        m_chapterName += ".html";
        MemoryStream docStream = new MemoryStream();
        htmlExport.Export(m_fromDoc, docStream, true);
        docStream.Flush();
        // The cover page is appended to the archive before the chapter entry.
        ExportCoverImage();
        m_publication.AppendFile(m_chapterName, docStream, true, FileAttributes.Archive);

        // Files are added with Dictionary.Add, which throws ArgumentException when a name is
        // already present, including font keys that SaveFonts added earlier.
        if (htmlExport.CssStream != null)
            m_outputFileDatas.Add(m_fromDoc.HtmlExportOptions.CssStyleSheetFileName, htmlExport.CssStream);
        if (htmlExport.Images != null && htmlExport.Images.Count > 0)
        {
            foreach (string imageName in htmlExport.Images.Keys)
                m_outputFileDatas.Add(imageName, htmlExport.Images[imageName]);
        }
        if (CoverPicture != null)
        {
            MemoryStream imageStream = new MemoryStream();
            imageStream.Write(CoverPicture.ImageBytes, 0, CoverPicture.ImageBytes.Length);
            m_outputFileDatas.Add("images/cover.jpg", imageStream);
        }
        // Every collected file, including fonts from SaveFonts, is written to the archive under
        // its key.
        foreach (string fileName in m_outputFileDatas.Keys)
            m_publication.AppendFile(fileName, m_outputFileDatas[fileName], true, FileAttributes.Archive);
        // Headings stay null when none were collected, and both contents builders check for that.
        if (htmlExport.Headings != null && htmlExport.Headings.Count > 0)
            m_contentStyles = htmlExport.Headings;
    }

    /// <summary>
    /// Build the chapter file name from the document title.
    /// </summary>
    private void PrepareChapterName()
    {
        string name = string.Empty;
        // The title falls back to DefaultTitle; the chapter name uses OutputPath when set and the
        // title otherwise.
        m_ePubTitle = string.IsNullOrEmpty(m_fromDoc.BuiltinDocumentProperties.Title) ? EpubString.DefaultTitle : m_fromDoc.BuiltinDocumentProperties.Title;
        m_chapterName = string.IsNullOrEmpty(m_chapterName) ? m_ePubTitle : m_chapterName;
        // ReservedChapterName is kept verbatim, skipping all cleanup.
        if (m_chapterName == EpubString.ReservedChapterName)
            return;
        Encoding ascii = Encoding.ASCII;
        // Round-tripping through ASCII turns each non-ASCII character into '?', so Résumé? becomes
        // R?sum??. Trim then strips leading and trailing ? and spaces, giving R?sum.
        m_chapterName = ascii.GetString(ascii.GetBytes(m_chapterName));
        name = m_chapterName.Trim('?', ' ');
        name = name.Replace(EpubString.ChapterNameRemovedText, string.Empty);
        // A name left empty after trimming and removal falls back to DefaultChapterName.
        if (name == string.Empty)
        {
            m_chapterName = EpubString.DefaultChapterName;
            return;
        }
        m_chapterName = name;
        name = string.Empty;
        // Keeps letters, digits, whitespace, underscore, hyphen and ampersand, so R?sum becomes
        // Rsum and the chapter file becomes Rsum.html.
        foreach (char c in m_chapterName.ToCharArray())
        {
            if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '_' || c == '-' || c == '&')
                name += c;
        }
        m_chapterName = name;
    }

    private void SaveFonts()
    {
        List<System.Drawing.Font> usedFonts = m_fromDoc.UsedFontNames;
        SortedDictionary<string, string> fontFiles = new SortedDictionary<string, string>();
        foreach (System.Drawing.Font usedFont in usedFonts)
        {
            // Fonts named SkippedFontName are not embedded.
            if (usedFont.Name == EpubString.SkippedFontName)
                continue;

            string suffixBold = usedFont.Bold ? "1" : "";
            string suffixItalic = usedFont.Italic ? "1" : "";
            // The key is the lowercased name without spaces plus 1 for bold and 1 for italic, so
            // bold Times New Roman gives timesnewroman1.ttf; a key already collected is skipped.
            string keyName = usedFont.Name.ToLower().Replace(" ", string.Empty) + suffixBold + suffixItalic + ".ttf";
            if (m_outputFileDatas.ContainsKey(keyName))
                continue;

            // The font is selected into a display device context so GetFontData can read it. The
            // first call, with a null buffer, returns the size needed, and the second fills the
            // buffer.
            IntPtr dc = GdiFont.CreateDC("DISPLAY", null, null, IntPtr.Zero);
            IntPtr hfont = usedFont.ToHfont();
            IntPtr hOldFont = GdiFont.SelectObject(dc, hfont);
            uint size = GdiFont.GetFontData(dc, 0, 0, null, 0);
            byte[] fontData = new byte[size];
            size = GdiFont.GetFontData(dc, 0, 0, fontData, size);
            // The previous font is restored before the font handle and the context are deleted.
            GdiFont.SelectObject(dc, hOldFont);
            GdiFont.DeleteObject(hfont);
            GdiFont.DeleteDC(dc);

            // A read-only stream over the font bytes is stored under keyName with the other output
            // files.
            MemoryStream fontCouse = new MemoryStream(fontData, 0, fontData.Length, false);
            m_outputFileDatas.Add(keyName, fontCouse);

            string[] sourceArray = new string[7] { "@font-face{ font-family:'", usedFont.Name, "';", suffixItalic + suffixBold, "src:url('fonts/'", keyName, "format('truetype');" };
            fontFiles.Add(keyName, string.Concat(sourceArray));
        }
        if (fontFiles.Count > 0)
        {
            // The rules, ordered by file key through the SortedDictionary, are handed to the HTML
            // export in FontFiles; when no new font was found, FontFiles is left unchanged.
            m_fromDoc.HtmlExportOptions.FontFiles = new string[fontFiles.Count];
            fontFiles.Values.CopyTo(m_fromDoc.HtmlExportOptions.FontFiles, 0);
        }
    }

    private void ExportCoverImage()
    {
        // Writes the XHTML cover page at CoverNodePath, the path that the manifest references.
        if (CoverPicture != null)
        {
            System.Xml.XmlTextWriter xw;
            MemoryStream imageStream = new MemoryStream();
            xw = new System.Xml.XmlTextWriter(imageStream, System.Text.Encoding.UTF8);
            xw.WriteStartDocument();
            xw.WriteDocType(EpubString.CoverNode, EpubString.CoverPublicId, EpubString.CoverUrl, null);
            xw.WriteStartElement(EpubString.CoverNode, EpubString.CoverXML);
            xw.WriteStartElement(EpubString.CoverHead);
            xw.WriteRaw(EpubString.CoverTitle);
            xw.WriteRaw(string.Format(EpubString.ContentStyleNode, EpubString.ContentStyleName));
            xw.WriteRaw(EpubString.ContentHtmlNodecharset);
            xw.WriteEndElement();
            xw.WriteStartElement(EpubString.CoverBody);
            xw.WriteStartElement(EpubString.CoverDiv);
            // Height and width are each multiplied by 1.33 and joined with EpubString pieces into
            // the body's raw style text, so a height of 100 becomes 133.
            object[] obj = new object[5] { EpubString.CoverBodyHeight, CoverPicture.Height * 1.33, "px; ", CoverPicture.Width * 1.33, EpubString.CoverBodywight };
            xw.WriteRaw(string.Concat(obj));
            xw.WriteEndElement();
            xw.WriteEndElement();
            xw.WriteEndElement();
            xw.Flush();
            m_publication.AppendFile(EpubString.CoverNodePath, imageStream, true, FileAttributes.Archive);
        }
    }

}
