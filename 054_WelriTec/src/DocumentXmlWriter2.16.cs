#pragma warning disable
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Tables;
using WelriTec.Fields.OMath;
using WelriTec;
using Spire.License;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Security.Cryptography;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;
#if NETSTANDARD
using System.Windows;
#else
using System.Web;
#endif

// Converts a Word document into HTML.
internal partial class DocumentXmlWriter2 {
    private const string Hyphen = "-";
    private const char LeftGuillemet = '\xAB';
    private const char RightGuillemet = '\xBB';
    private const char RecordSeparator = '\x001E';
    private const char UnitSeparator = '\x001F';

    // Output stream to write to
    private XmlTextWriter xmlWriter;

    // File name of the output file without extension.
    private string fileBaseName;

    // Directory where the resulting html file is saved.
    private string outputDirectory;

    private string basePath;

    private int fileCounter;

    private bool isBodyOpen;

    private bool directoryCreated;

    private bool containsIfField;

    private Dictionary<int, Footnote> footnotes;

    private Dictionary<int, Footnote> endnotes;

    // Section index counter.
    private int noteIndex;

    private Dictionary<string, Dictionary<int, int>> listCountersByStyle;

    private string noteLabel;

    private string footerText;

    private string headingText;

    private bool isCssExternal;

    private bool hasHyperlink;

    private Paragraph currentParagraph;

    private Dictionary<string, string> styleCssMap;

    private Document document;

    private string bulletText;

    private bool hasCustomLabel;

    private bool isListOpen;

    private bool isTableOpen;
    private ParagraphStyle CurrentParagraphStyle;
    private bool hasBookmark;
    private bool isEmbeddedStyle;
    private bool isStyleWritten;
    private bool inBody;
    private int anchorCounter;
    private string[] chapterIds;

    // Emded style sheet stream.
    private MemoryStream bufferStream;

    private Dictionary<string, System.IO.Stream> resourceStreams;

    private Dictionary<string, string> pageAnchors;

    private static object syncRoot = new object();

    private static Dictionary<ImageFormat, string> imageExtensions = null;

    #region Properties

    public bool IsCssExternal {
        get {
            return isCssExternal;
        }
        set {
            isCssExternal = Convert.ToBoolean(value);
        }
    }

    private Dictionary<string, Dictionary<int, int>> StyleIndexMap {
        get {
            if (listCountersByStyle == null) {
                listCountersByStyle = new Dictionary<string, Dictionary<int, int>>();
            }
            return listCountersByStyle;
        }
    }

    private Dictionary<int, Footnote> Footnotes {
        get {
            if (this.footnotes == null) {
                this.footnotes = new Dictionary<int, Footnote>();
            }
            return footnotes;
        }
    }

    private Dictionary<int, Footnote> Endnotes {
        get {
            if (this.endnotes == null) {
                this.endnotes = new Dictionary<int, Footnote>();
            }
            return endnotes;
        }
    }

    internal bool IsEmbeddedStyle {
        get {
            return isEmbeddedStyle;
        }
        set {
            isEmbeddedStyle = value;
        }
    }

    internal bool IsStyleWritten {
        get {
            return isStyleWritten;
        }
        set {
            isStyleWritten = value;
        }
    }

    internal bool IsFontEmbedded {
        get {
            return inBody;
        }
        set {
            inBody = value;
        }
    }

    internal Stream BufferStream {
        get {
            return bufferStream;
        }
    }

    internal Dictionary<string, System.IO.Stream> ResourceStreams {
        get {
            return resourceStreams;
        }
    }

    internal Dictionary<string, string> ResourceTexts {
        get {
            return pageAnchors;
        }
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Converts the specified document into HTML format.
    /// </summary>
    /// <param name="document">The document which will be converted.</param>
    /// <param name="outFile">The output html file name.</param>
    public void SaveToFile(Document document, string outFile) {
        if (document.LicenseType == default(LicenseType)) {
            return;
        }

        document.azu();

        this.document = document;
        fileBaseName = System.IO.Path.GetFileNameWithoutExtension(outFile);
        outputDirectory = System.IO.Path.GetDirectoryName(outFile) + "\\";
        if (outputDirectory == ClipboardData.b("", 11)) {
            outputDirectory = Environment.CurrentDirectory + ClipboardData.b("", 11);
        }

        basePath = outputDirectory;
        styleCssMap = new Dictionary<string, string>();

        string outputFileName = fileBaseName + ClipboardData.b("", 11);
        if (string.IsNullOrEmpty(document.HtmlExportOptions.CssStyleSheetFileName)) {
            isCssExternal = false;
        } else {
            isCssExternal = true;
            outputFileName = document.HtmlExportOptions.CssStyleSheetFileName;
        }

        if (!string.IsNullOrEmpty(document.HtmlExportOptions.ImagesPath)) {
            if (!document.HtmlExportOptions.ImagesPath.EndsWith("-")) {
                document.HtmlExportOptions.ImagesPath += ClipboardData.b("-", 11);
            }
            basePath = document.HtmlExportOptions.ImagesPath;
        }

        if (document.HtmlExportOptions.CssStyleSheetType == CssStyleSheetType.External) {
            using (StreamWriter streamWriter = File.CreateText(outputDirectory + outputFileName)) {
                streamWriter.Write(BuildCssText(document));
            }
        }

        CurrentParagraphStyle = document.Styles.FindByName(ClipboardData.b("-", 11)) as ParagraphStyle;
        if (CurrentParagraphStyle == null) {
            CurrentParagraphStyle = document.Styles.FindByName(ClipboardData.b("", 11)) as ParagraphStyle;
        }

        // Create an XmlTextWriter which outputs to the specified file
        using (XmlTextWriter writer = new XmlTextWriter(outFile, Encoding.UTF8)) {
            xmlWriter = writer;
            WriteDocument(document, outputFileName);
        }
    }

    /// <summary>
    /// Output document as EBook Pub structure .
    /// </summary>
    internal void PrepareEpubExport(Document document, System.IO.Stream outStream, bool isEpub) {
        if (document.LicenseType == default(LicenseType)) {
            return;
        }

        document.azu();

        this.document = document;
        this.anchorCounter = 1;
        this.resourceStreams = new Dictionary<string, System.IO.Stream>();

        int length = this.document.HtmlExportOptions.EPubHeadingLevels;
        this.chapterIds = new string[length];

        for (int i = 0; i < length; i++) {
            this.chapterIds[i] = ClipboardData.b("", 16) + (i + 1);
        }

        pageAnchors = new Dictionary<string, string>();
        ExportToStream(document, outStream);
    }

    /// <summary>
    /// Converts the specified document into HTML format.
    /// </summary>
    /// <param name="document">The document which will be converted.</param>
    /// <param name="outStream">Stream for output html.</param>
    public void ExportToStream(Document document, System.IO.Stream outStream) {
        if (document.LicenseType == default(LicenseType)) {
            return;
        }

        document.azu();

        this.document = document;

        if (!(document.HtmlExportOptions.ImagesPath.EndsWith("-"))) {
            document.HtmlExportOptions.ImagesPath += ("-");
        }

        outputDirectory = document.HtmlExportOptions.ImagesPath;
        basePath = outputDirectory;

        styleCssMap = new Dictionary<string, string>();
        xmlWriter = new XmlTextWriter(outStream, System.Text.Encoding.UTF8);

        if (isEmbeddedStyle) {
            WriteDocument(document, document.HtmlExportOptions.CssStyleSheetFileName);
        } else {
            WriteDocument(document, string.Empty);
        }

        xmlWriter.Flush();
    }
    #endregion

    /// <summary>
    /// Outputs the document content.Styles and document text.
    /// </summary>
    private void WriteDocument(Document document, string stylesheetLocation) {
        WriteHead(document, stylesheetLocation);
        WriteSections(document);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the head element.
    /// </summary>
    private void WriteHead(Document document, string stylesheetLocation) {
        xmlWriter.WriteDocType(ClipboardData.b("", 0), ClipboardData.b("-", 0), ClipboardData.b("", 0), null);
        xmlWriter.WriteStartElement(ClipboardData.b("-", 0), ClipboardData.b("", 0));
        xmlWriter.WriteStartElement(ClipboardData.b("-", 0));

        xmlWriter.WriteRaw(ClipboardData.b("", 0));
        xmlWriter.WriteRaw("\t\t" + "<title>");
        xmlWriter.WriteString(document.BuiltinDocumentProperties.Title);
        xmlWriter.WriteRaw("</title>");

        if (document.HtmlExportOptions.CssStyleSheetType == CssStyleSheetType.Internal || string.IsNullOrEmpty(stylesheetLocation)) {
            xmlWriter.WriteStartElement(ClipboardData.b("", 0));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0));
            xmlWriter.WriteRaw(BuildCssText(document));
            xmlWriter.WriteEndElement();
        } else {
            if (isEmbeddedStyle) {
                MemoryStream stream = new MemoryStream();
                bufferStream = stream;
                StreamWriter memoryWriter = new StreamWriter(stream);
                memoryWriter.Write(BuildCssText(document));
                memoryWriter.Flush();
            }
            xmlWriter.WriteRaw("\t\t" + "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + stylesheetLocation + "\">");
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Outputs the document text.
    /// </summary>
    private void WriteSections(Document document) {
        xmlWriter.WriteStartElement("\t");
        isBodyWritten = true;

        foreach (Section section in document.Sections) {
            WriteSection(section);
            WriteNotes(FootnoteType.Footnote);
            noteIndex++;
        }

        isBodyWritten = true;
        WriteNotes(FootnoteType.Endnote);

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Outputs the styles. 
    /// </summary>
    private string BuildCssText(Document document) {
        StringBuilder builder = new StringBuilder();

        if (document.HtmlExportOptions.EPubExportFont && document.HtmlExportOptions.FontFiles != null) {
            string[] fontFiles = document.HtmlExportOptions.FontFiles;
            for (int i = 0; i < fontFiles.Length; i++) {
                string outputString = fontFiles[i];
                AppendCssLine(builder, outputString);
            }
        }

        AppendCssLine(builder, ClipboardData.b("-", 16));

        if (document.DefParaFormat != null) {
            string str = "{" + string.Format("\r\n\tmargin-top:{0}pt;\r\n\tmargin-bottom:{1}pt;\r\n", document.DefParaFormat.BeforeSpacing,
                document.DefParaFormat.AfterSpacing) + "}";
            AppendCssLine(builder, str);
        }

        AppendCssLine(builder, ClipboardData.b("", 16));

        foreach (Style style in document.Styles) {
            string outputString = string.Empty;
            builder.Append("\t");
            builder.Append(NormalizeStyleName(style.Name));
            builder.Append("{");
            switch (style.StyleType) {
                case StyleType.ParagraphStyle:
                    var paragraphStyle = style as ParagraphStyle;
                    outputString = WriteListParagraphFormat(null, paragraphStyle.ParagraphFormat, false, null);
                    outputString += ToCssStyle(paragraphStyle.CharacterFormat);
                    break;
                case StyleType.TableStyle:
                    break;
                case StyleType.CharacterStyle:
                    var characterStyle = style as DocCharacterStyle;
                    outputString = ToCssStyle(characterStyle.CharacterFormat);
                    break;
                case StyleType.OtherStyle:
                    break;
                default:
                    break;
            }
            builder.Append(outputString);
            if (!styleCssMap.ContainsKey(style.Name)) {
                styleCssMap.Add(style.Name, outputString);
            }
            AppendCssLine(builder, "}");
        }
        return builder.ToString();
    }

    private void AppendCssLine(StringBuilder builder, string aStr) {
        builder.AppendLine(aStr);
    }
}
