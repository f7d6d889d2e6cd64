/*
 * Turns a Document into an XHTML page, either as a file on disk or into a stream. An EPub variant
 * first prepares heading names, image streams and a bookmark map, then uses the stream path. Each
 * entry point sets the document, output folder, image base path and a fresh style replacement
 * table, then WriteDocument writes the head and body through the shared XmlTextWriter. GetCss
 * builds the style sheet from the font files, the default paragraph spacing and every document
 * style. Its text is written to a separate .css file and linked, or inlined in a style element.
 * Working state lives in instance fields that each call overwrites.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using ListFormat = WelriTec.Formatting.ListFormat;
using CharacterFormat = WelriTec.Formatting.CharacterFormat;
using ParagraphFormat = WelriTec.Formatting.ParagraphFormat;
using WelriTec.Collections;
using WelriTec.Reporting;

/// <summary>
/// Writes a document as XHTML.
/// </summary>
internal partial class DocumentXmlWriter
{
    #region Constants
    const string Dash = "-";
    const char LeftGuillemet = '«';
    const char RightGuillemet = '»';
    const char RecordSeparator = '\u001E';
    const char UnitSeparator = '\u001F';
    #endregion

    #region Fields
    XmlTextWriter writer;
    string documentFileName;
    string outputFolder;
    string basePath;
    int elementCounter;
    bool inStyleElement;
    bool folderCreated;
    bool hasConditionalField;
    Dictionary<int, Footnote> footnotes;
    Dictionary<int, Footnote> endnotes;
    int footnoteNumber;
    Dictionary<string, Dictionary<int, int>> fontIndexMap;
    string documentTitle;
    string baseUrl;
    string footnoteTextXml;
    bool isExternalCss;
    bool hasBodyStyle;
    Paragraph currentParagraph;
    Dictionary<string, string> replacementTable;
    Document document;
    string bulletText;
    bool hasListItem;
    bool hasStyleAttribute;
    bool includeListNumber;
    ParagraphStyle paragraphStyle;
    bool inBookmark;
    bool isCssFileEmitted;
    bool includeHeadings;
    bool inSectionPart;
    int bookmarkCounter;
    string[] epubHeadings;
    MemoryStream memoryStream;
    Dictionary<string, Stream> imageStreams;
    Dictionary<string, string> bookmarkNames;
    static object syncRoot;
    static Dictionary<ImageFormat, string> imageExtensions;
    #endregion

    /// <summary>
    /// Sets/returns whether an external style sheet file name is used
    /// </summary>
    public bool UseExternalCss
    {
        get { return isExternalCss; }
        set { isExternalCss = Convert.ToBoolean(value); }
    }

    #region Methods
    /// <summary>
    /// Created on first read, so callers can add entries without a null check.
    /// </summary>
    Dictionary<string, Dictionary<int, int>> FontIndexMap
    {
        get
        {
            if (fontIndexMap == null)
                fontIndexMap = new Dictionary<string, Dictionary<int, int>>();
            return fontIndexMap;
        }
    }

    /// <summary>
    /// Footnotes and endnotes are kept in separate maps keyed by int, and each map is created on
    /// first read.
    /// </summary>
    Dictionary<int, Footnote> Footnotes
    {
        get
        {
            if (footnotes == null)
                footnotes = new Dictionary<int, Footnote>();
            return footnotes;
        }
    }

    Dictionary<int, Footnote> Endnotes
    {
        get
        {
            if (endnotes == null)
                endnotes = new Dictionary<int, Footnote>();
            return endnotes;
        }
    }

    internal bool CssFileEmitted
    {
        get { return isCssFileEmitted; }
        set { isCssFileEmitted = value; }
    }

    /// <summary>
    /// Backed by the includeHeadings field.
    /// </summary>
    internal bool EmbeddedCss
    {
        get { return includeHeadings; }
        set { includeHeadings = value; }
    }

    /// <summary>
    /// Backed by the inSectionPart field.
    /// </summary>
    internal bool AutoNumbering
    {
        get { return inSectionPart; }
        set { inSectionPart = value; }
    }

    /// <summary>
    /// Null until WriteHead runs with CssFileEmitted set and a linked sheet, which is when the CSS
    /// text is written into memoryStream.
    /// </summary>
    internal Stream OutputStream
    {
        get { return memoryStream; }
    }

    internal Dictionary<string, Stream> ImageStreams
    {
        get { return imageStreams; }
    }

    /// <summary>
    /// Exposes the bookmarkNames map, which only the EPub overload creates.
    /// </summary>
    internal Dictionary<string, string> CssClassMap
    {
        get { return bookmarkNames; }
    }

    /// <summary>
    /// Export the document to Html format and save it in a specified Path.
    /// </summary>
    /// <param name="document">A instance of Document to be exported.</param>
    /// <param name="path">The location where we save the Html file.</param>
    public void SaveToHtml(Document document, string path)
    {
        string filename = null;
        StreamWriter sw;
        // Returns without writing anything when the license type is its default value.
        if (document.LicenseType == default(Spire.License.LicenseType))
            return;
        document.ado();
        this.document = document;

        // For a path of C:\out\report.html, documentFileName becomes report and outputFolder
        // becomes C:\out\ with the backslash appended.
        documentFileName = Path.GetFileNameWithoutExtension(path);
        outputFolder = Path.GetDirectoryName(path) + @"\";
        // When the folder equals the value from BookmarkStart.b with 14, it is replaced by the
        // current directory followed by that same value.
        if (outputFolder == BookmarkStart.b("", 14))
            outputFolder = Environment.CurrentDirectory + BookmarkStart.b("", 14);
        basePath = outputFolder;
        replacementTable = new Dictionary<string, string>();
        // The sheet name defaults to the document name, for example report.css. A
        // CssStyleSheetFileName option overrides it and marks the sheet as external.
        filename = documentFileName + ".css";

        if (!string.IsNullOrEmpty(document.HtmlExportOptions.CssStyleSheetFileName))
        {
            isExternalCss = true;
            filename = document.HtmlExportOptions.CssStyleSheetFileName;
        }
        else
            isExternalCss = false;

        if (!string.IsNullOrEmpty(document.HtmlExportOptions.ImagesPath))
        {
            // Adds a trailing backslash so file names can be appended directly. For example, imgs
            // becomes imgs\. Images then resolve against this folder instead of the HTML folder.
            if (!document.HtmlExportOptions.ImagesPath.EndsWith(@"\"))
                document.HtmlExportOptions.ImagesPath += @"\";
            basePath = document.HtmlExportOptions.ImagesPath;
        }

        // The external sheet is written before the HTML, into outputFolder, and the writer is
        // disposed even if GetCss throws. GetCss also fills replacementTable, which is why that
        // table is reset above first.
        if (document.HtmlExportOptions.CssStyleSheetType == CssStyleSheetType.External)
        {
            sw = File.CreateText(outputFolder + filename);
            try
            {
                sw.Write(GetCss(document));
            }
            finally
            {
                if (sw != null) ((IDisposable)sw).Dispose();
            }
        }

        // Looks up the Normal style first and falls back to a second name only when that lookup
        // yields no paragraph style.
        paragraphStyle = document.Styles.FindByName("Normal") as ParagraphStyle;
        if (paragraphStyle == null)
            paragraphStyle = document.Styles.FindByName(BookmarkStart.b("", 14)) as ParagraphStyle;

        // The using block flushes and closes the file once WriteDocument returns.
        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(path, Encoding.UTF8))
        {
            writer = xmlTextWriter;
            WriteDocument(document, filename);
        }
    }

    internal void SaveToHtml(Document document, Stream ePubStream, bool isEPub)
    {
        if (document.LicenseType == default(Spire.License.LicenseType))
            return;
        document.ado();
        this.document = document;
        // These EPub-only structures are set up here so the shared writing code can fill them.
        bookmarkCounter = 1;
        imageStreams = new Dictionary<string, Stream>();
        int maxLevelNumber = this.document.HtmlExportOptions.EPubHeadingLevels;
        epubHeadings = new string[maxLevelNumber];
        // With EPubHeadingLevels of 3, the array holds three entries: the BookmarkStart.b value
        // followed by 1, 2 and 3.
        for (int i = 0; i < maxLevelNumber; i++)
            epubHeadings[i] = BookmarkStart.b("", 2) + (i + 1);
        bookmarkNames = new Dictionary<string, string>();

        // Delegates to the stream overload, which repeats the license check and the preparation
        // call.
        SaveToHtml(document, ePubStream);
    }

    /// <summary>
    /// Export the document to Html format and save it in a <see cref="Stream"/>.
    /// </summary>
    /// <param name="document">A instance of Document to be exported.</param>
    /// <param name="stream">The <see cref="Stream"/>to save the HTML to.</param>
    public void SaveToHtml(Document document, Stream stream)
    {
        if (document.LicenseType == default(Spire.License.LicenseType))
            return;
        document.ado();
        this.document = document;

        // The images path is given a trailing value and then serves as both output folder and base
        // path, since a stream has no folder of its own.
        if (!document.HtmlExportOptions.ImagesPath.EndsWith(BookmarkStart.b("", 7)))
            document.HtmlExportOptions.ImagesPath += BookmarkStart.b("", 7);
        outputFolder = document.HtmlExportOptions.ImagesPath;
        basePath = outputFolder;
        replacementTable = new Dictionary<string, string>();

        writer = new XmlTextWriter(stream, Encoding.UTF8);
        // A stylesheet name is passed only when CssFileEmitted is set. An empty name makes
        // WriteHead inline the CSS instead.
        if (isCssFileEmitted)
            WriteDocument(document, document.HtmlExportOptions.CssStyleSheetFileName);
        else
            WriteDocument(document, string.Empty);
        // Flushed but not closed, so the stream stays open for the caller.
        writer.Flush();
    }

    void WriteDocument(Document document, string filename)
    {
        // WriteHead leaves the html element open, WriteBody adds body inside it, and the final
        // WriteEndElement closes html.
        WriteHead(document, filename);
        WriteBody(document);
        writer.WriteEndElement();
    }

    void WriteHead(Document document, string filename)
    {
        writer.WriteDocType("HTML", "-//W3C//DTD XHTML 1.0 Transitional//EN", "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd", null);
        writer.WriteStartElement("html", "http://www.w3.org/1999/xhtml");

        writer.WriteStartElement("head");

        // Written raw so the meta tag appears exactly as given.
        writer.WriteRaw("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");

        writer.WriteStartElement("title");
        // WriteString escapes any markup characters in the title.
        writer.WriteString(document.BuiltinDocumentProperties.Title);
        writer.WriteFullEndElement();
        // A link is written only for a non-internal sheet with a name. Every other case falls
        // through to an inline style element.
        if (document.HtmlExportOptions.CssStyleSheetType != CssStyleSheetType.Internal && !string.IsNullOrEmpty(filename))
        {
            if (isCssFileEmitted)
            {
                memoryStream = new MemoryStream();
                // The StreamWriter is flushed rather than disposed, because disposing it would
                // also close memoryStream.
                StreamWriter cssWriter = new StreamWriter(memoryStream);
                cssWriter.Write(GetCss(document));
                cssWriter.Flush();
            }
            writer.WriteRaw(string.Format("<link rel=\"stylesheet\" href=\"{0}\" />", filename));
        }
        else
        {
            //Add Style element to head
            writer.WriteStartElement("style");
            writer.WriteAttributeString("type", "text/css");
            // Raw output keeps CSS characters such as > and quotes unescaped.
            writer.WriteRaw(GetCss(document));
            writer.WriteEndElement();
        }

        // Closes head only; html stays open for WriteBody.
        writer.WriteEndElement();
    }

    void WriteBody(Document document)
    {
        writer.WriteStartElement("body");
        hasSections = true;
        // Each section is followed by its own footnotes, and footnoteNumber advances once per
        // section.
        foreach (Section section in document.Sections)
        {
            WriteSection(section);
            WriteFootnotes(FootnoteType.Footnote);
            footnoteNumber++;
        }
        hasSections = true;
        // Endnotes are written once, after all sections, at the end of the body.
        WriteFootnotes(FootnoteType.Endnote);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gets the Stylesheets.
    /// </summary>
    /// <param name="document">The instance of document.</param>
    /// <returns></returns>
    string GetCss(Document document)
    {
        StringBuilder css = new StringBuilder();
        // When font export is on, each font file entry is added as its own line ahead of the style
        // rules.
        if (document.HtmlExportOptions.EPubExportFont)
        {
            if (document.HtmlExportOptions.FontFiles != null)
            {
                string file;

                string[] fonts = document.HtmlExportOptions.FontFiles;

                for (int i = 0; i < fonts.Length; i++)
                {
                    file = fonts[i];
                    AppendLine(css, file);
                }
            }
        }

        AppendLine(css, BookmarkStart.b("", 15));
        if (document.DefParaFormat != null)
        {
            // With BeforeSpacing 6 and AfterSpacing 12, the rule reads p {margin-top:6pt;
            // margin-bottom:12pt}, wrapped in the BookmarkStart.b values.
            string cd = BookmarkStart.b("", 15) + string.Format("p {{margin-top:{0}pt; margin-bottom:{1}pt}}",
                 document.DefParaFormat.BeforeSpacing,
                 document.DefParaFormat.AfterSpacing) + BookmarkStart.b("", 15);
            AppendLine(css, cd);
        }

        AppendLine(css, BookmarkStart.b("", 15));
        // Each style contributes its normalized name followed by its properties, separated by
        // BookmarkStart.b values.
        foreach (Style style in document.Styles)
        {
            string cssStyle = string.Empty;
            ParagraphStyle pStyle;

            css.Append(BookmarkStart.b("", 15));
            css.Append(NormalizeName(style.Name));
            css.Append(BookmarkStart.b("", 15));
            switch (style.StyleType)
            {
                case StyleType.ParagraphStyle:
                    pStyle = style as ParagraphStyle;
                    // Paragraph styles combine paragraph-level rules with their character rules.
                    // Character styles get only character rules, and other style types leave
                    // cssStyle empty.
                    cssStyle = BuildListParagraphStyle(null, pStyle.ParagraphFormat, false, null);
                    cssStyle += BuildRunProperties(pStyle.CharacterFormat);
                    break;
                case StyleType.CharacterStyle:
                    CharacterStyle2 cStyle = style as CharacterStyle2;
                    cssStyle = BuildRunProperties(cStyle.CharacterFormat);
                    break;
            }
            css.Append(cssStyle);

            // Only the first CSS text per style name is stored, so a repeated name keeps its
            // earlier entry. replacementTable must already exist when this runs.
            if (!replacementTable.ContainsKey(style.Name))
                replacementTable.Add(style.Name, cssStyle);
            AppendLine(css, BookmarkStart.b("", 15));
        }

        return css.ToString();
    }

    /// <summary>
    /// Adds the value followed by StringBuilder's newline.
    /// </summary>
    void AppendLine(StringBuilder builder, string val)
    {
        builder.AppendLine(val);
    }

    #endregion
}
