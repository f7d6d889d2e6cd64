using System;
using System.IO;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Documents;
using System.Security;
using System.Security.Policy;
using System.Windows.Media;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Annotations;
using LanvoDex.Widget;
using LanvoDex.Actions;
using LanvoDex.Texts;
using LanvoDex.Bookmarks;
using System.Windows.Media.Imaging;
using LanvoDex.Fields;
using LanvoDex.Security;
using LanvoDex.Exporting;
using Spire.License;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exceptions;
using LanvoDex.Attachments;
using LanvoDex.Graphics.Layer;
using LanvoDex.Xmp;
namespace LanvoDex
{
    /// <summary>
    /// Represents a PDF document.
    /// </summary>
    public class PdfDocument : IDisposable, ICloneable
    {
        #region Fields

        string fileName;
        bool closed;
        PdfDocumentBase doc;
        static bool enableFontCache = true;

        private PdfPrintPageScaling fScaling;
        private int fCustomScaling = 100;
        private string[] m_paperSource;
        private byte[] m_threadInfo;
        private long[] m_JobInfo;
        private bool[] m_printFlags;
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetToXpsOptions method instead.")]
        private bool m_useinvariant = false;
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetToXpsOptions method or ConverterOptions.SetToDocOptions method instead.")]
        private bool usePsDirectlyForConvert = true;
        private bool allowForm;
        private ZalviTraOptions convertOptions;
        private bool flag;
        private object tag;

        /// <summary>
        /// Gets or sets a value indicating whether PostScript is used directly during converting.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetToXpsOptions method or ConverterOptions.SetToDocOptions method instead.")]
        public bool UsePsDirectlyForConvert
        {
            get { return usePsDirectlyForConvert; }
            set { usePsDirectlyForConvert = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether UseInvariantCulture is used.
        /// </summary>
        /// <value>
        /// <c>true</c> if UseInvariantCulture is used;  <c>false</c> if not, default value is false.
        /// </value>
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetToXpsOptions method instead.")]
        public bool UseInvariantCulture
        {
            get { return m_useinvariant; }
            set { m_useinvariant = value; }
        }
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetXpsToPdfOptions method instead.")]
        private bool useHighQualityImage = false;
        /// <summary>
        /// Gets or sets a value indicating whether use high quality image or not.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetXpsToPdfOptions method instead.")]
        public bool UseHighQualityImage
        {
            get { return useHighQualityImage; }
            set { useHighQualityImage = value; }
        }
        #endregion

        #region Constructors

        //----------------------create a new pdf document----------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class
        /// </summary>
        public PdfDocument()
        {
            doc = new PdfNewDocument();
            closed = false;
        }

        //----------------------create from a PDF file----------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public PdfDocument(string filename)
        {
            doc = new EditablePdfDocument(filename);
            closed = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="password">The password.</param>
        public PdfDocument(string filename, string password)
        {
            doc = new EditablePdfDocument(filename, password);
            closed = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class
        /// with the specified pdflevel.
        /// </summary>
        /// <param name="Pdflevel">The pdflevel.</param>
        public PdfDocument(PdfConformanceLevel Pdflevel)
        {
            doc = new PdfNewDocument(Pdflevel);
            closed = false;
        }

        //create from a byte array
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        public PdfDocument(byte[] bytes)
        {
            doc = new EditablePdfDocument(bytes);
            closed = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="password">The password.</param>
        public PdfDocument(byte[] bytes, string password)
        {
            doc = new EditablePdfDocument(bytes, password);
            closed = true;
        }

        //create from a stream
        /// <summary>
        /// construction a new pdf document.
        /// </summary>
        /// <param name="stream"></param>
        public PdfDocument(Stream stream)
        {
            doc = new EditablePdfDocument(stream);
            closed = true;
        }
        /// <summary>
        /// construction a new pdf document.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="password"></param>
        public PdfDocument(Stream stream, string password)
        {
            doc = new EditablePdfDocument(stream, password);
            closed = true;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the allocated document.
        /// </summary>
        /// <value>The allocated document.</value>
        internal PdfDocumentBase AllocatedDocument
        {
            get
            {
                if (doc == null)
                {
                    doc = new PdfNewDocument();
                    closed = false;
                }
                return doc;
            }
        }

        /// <summary>
        /// Gets a value indicating whether form creation is enabled in the document or not.
        /// </summary>
        /// <value><c>true</c> if form creation is enabled; otherwise, <c>false</c>.</value>
        public bool AllowCreateForm
        {
            get
            {
                return allowForm;
            }
            set
            {
                allowForm = value;
                if (doc is EditablePdfDocument)
                {
                    (doc as EditablePdfDocument).set_HasChanges(value);
                }
            }
        }

        /// <summary>
        /// Gets the convert options.
        /// </summary>
        /// <value>The convert options.</value>
        public ZalviTraOptions ConvertOptions
        {
            get
            {
                if (convertOptions == null)
                {
                    convertOptions = new ZalviTraOptions();
                }
                return convertOptions;
            }
        }
        /// <summary>
        /// Gets or sets the page scaling.
        /// </summary>
        /// <value>The page scaling.</value>
        [Obsolete("This property may be removed in the future,please use the method of SelectSinglePageLayout in PdfPrintSettings class.")]
        public PdfPrintPageScaling PageScaling
        {
            get { return fScaling; }
            set { fScaling = value; }
        }

        /// <summary>
        /// Gets or sets the custom scaling.
        /// </summary>
        /// <value>The custom scaling.</value>
        [Obsolete("This property may be removed in the future,please use the method of SelectSinglePageLayout in PdfPrintSettings class.")]
        public int CustomScaling
        {
            get { return fCustomScaling; }
            set
            {
                fCustomScaling = value;
                if (fCustomScaling <= 0)
                {
                    fCustomScaling = 100;
                }
            }
        }

        /// <summary>
        /// Gets or sets the document.
        /// </summary>
        /// <value>The underlying document.</value>
        public PdfDocumentBase PDFStandard
        {
            get
            {
                if (doc == null)
                {
                    doc = new PdfNewDocument();
                    closed = false;
                }
                return doc;
            }
            set { doc = value; }
        }

        /// <summary>
        /// get the Conformance of the document.
        /// </summary>
        /// <remarks>
        /// if the document create by new , and not special the conformance,this will return PdfConformanceLevel.None;
        /// </remarks>
        public PdfConformanceLevel Conformance
        {
            get { if(doc!=null) return doc.Conformance;
            return PdfConformanceLevel.None;}
        }
        /// <summary>
        /// Gets a collection of file attachments related to the document.
        /// </summary>
        public PdfAttachmentCollection Attachments
        {
            get { return this.AllocatedDocument.Attachments; }
        }

        /// <summary>
        /// Gets the bookmarks.
        /// </summary>
        public PdfBookmarkCollection Bookmarks
        {
            get { return AllocatedDocument.Bookmarks; }
        }

        /// <summary>
        /// Gets or sets the color space.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get { return AllocatedDocument.ColorSpace; }
            set { AllocatedDocument.ColorSpace = value; }
        }

        /// <summary>
        /// Gets or sets the document properties.
        /// </summary>
        /// <value>The document properties.</value>
        public PdfDocumentInformation DocumentInformation
        {
            get { return AllocatedDocument.DocumentInformation; }
        }

        /// <summary>
        /// Gets the java scripts.
        /// </summary>
        /// <value>The java scripts.</value>
        public PdfDocumentActions JavaScripts
        {
            get { return AllocatedDocument.JavaScripts; }
        }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <value>The form.</value>
        public PdfForm Form
        {
            get { return AllocatedDocument.Form; }
        }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        /// <value>The page number.</value>
        public PdfPageNumber PageNumber
        {
            get { return AllocatedDocument.PageLabel; }
            set { AllocatedDocument.PageLabel = value; }
        }

        /// <summary>
        /// Gets the PdfPageCollection contains all pages in the pdf document.
        /// </summary>
        public PdfPageCollection Pages
        {
            get { return AllocatedDocument.Pages; }
        }

        /// <summary>
        /// Gets the font which used in page.
        /// </summary>
        public PdfUsedFont[] UsedFonts
        {
            get { return AllocatedDocument.UsedFonts; }
        }

        /// <summary>
        /// Gets or sets the compression level.
        /// </summary>
        /// <value>The compression level.</value>
        public PdfCompressionLevel CompressionLevel
        {
            get { return AllocatedDocument.CompressionLevel; }
            set { AllocatedDocument.CompressionLevel = value; }
        }
        /// <summary>
        /// Gets or sets the page settings.
        /// </summary>
        /// <value>The page settings.</value>
        public PdfPageSettings PageSettings
        {
            get { return AllocatedDocument.PageSettings; }
            set { AllocatedDocument.PageSettings = value; }
        }
        /// <summary>
        /// Gets the sections.
        /// </summary>
        /// <value>The sections.</value>
        public PdfSectionCollection Sections
        {
            get { return AllocatedDocument.Sections; }
        }
        /// <summary>
        /// Gets or sets the file info.
        /// </summary>
        /// <value>The file info.</value>
        public PdfFileInfo FileInfo
        {
            get { return AllocatedDocument.FileStructure; }
            set { AllocatedDocument.FileStructure = value; }
        }
        /// <summary>
        /// Gets the security.
        /// </summary>
        /// <value>The security.</value>
        public PdfSecurity Security
        {
            get { return AllocatedDocument.Security; }
        }
        /// <summary>
        /// Gets or sets the viewer preferences.
        /// </summary>
        /// <value>The viewer preferences.</value>
        public PdfViewerPreferences ViewerPreferences
        {
            get { return AllocatedDocument.ViewerPreferences; }
            set { AllocatedDocument.ViewerPreferences = value; }
        }

        /// <summary>
        /// Gets or sets the after open action.
        /// </summary>
        /// <value>The after open action.</value>
        public PdfAction AfterOpenAction
        {
            get { return AllocatedDocument.JavaScripts.AfterOpenAction; }
            set { AllocatedDocument.JavaScripts.AfterOpenAction = value; }
        }

        /// <summary>
        /// Gets or sets the after print action.
        /// </summary>
        /// <value>The after print action.</value>
        public PdfJavaScriptAction AfterPrintAction
        {
            get { return AllocatedDocument.JavaScripts.AfterPrintAction; }
            set { AllocatedDocument.JavaScripts.AfterPrintAction = value; }
        }

        /// <summary>
        /// Gets or sets the after save action.
        /// </summary>
        /// <value>The after save action.</value>
        public PdfJavaScriptAction AfterSaveAction
        {
            get { return AllocatedDocument.JavaScripts.AfterSaveAction; }
            set { AllocatedDocument.JavaScripts.AfterSaveAction = value; }
        }

        /// <summary>
        /// Gets or sets the before close action.
        /// </summary>
        /// <value>The before close action.</value>
        public PdfJavaScriptAction BeforeCloseAction
        {
            get { return AllocatedDocument.JavaScripts.BeforeCloseAction; }
            set { AllocatedDocument.JavaScripts.BeforeCloseAction = value; }
        }

        /// <summary>
        /// Gets or sets the before print action.
        /// </summary>
        /// <value>The before print action.</value>
        public PdfJavaScriptAction BeforePrintAction
        {
            get { return AllocatedDocument.JavaScripts.BeforePrintAction; }
            set { AllocatedDocument.JavaScripts.BeforePrintAction = value; }
        }

        /// <summary>
        /// Gets or sets the before save action.
        /// </summary>
        /// <value>The before save action.</value>
        public PdfJavaScriptAction BeforeSaveAction
        {
            get { return AllocatedDocument.JavaScripts.BeforeSaveAction; }
            set { AllocatedDocument.JavaScripts.BeforeSaveAction = value; }
        }
        /// <summary>
        /// Gets the xmp meta data.
        /// </summary>
        /// <value>The xmp meta data.</value>
        public XmpMetadata XmpMetaData
        {
            get { return AllocatedDocument.DocumentInformation.XmpMetadata; }
        }
        /// <summary>
        /// Get pdf doc template,support add header/footer to page.
        /// </summary>
        public PdfDocumentTemplate Template
        {
            get { return this.AllocatedDocument.Template; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether use font cache or not.
        /// </summary>
        public static bool EnableFontCache
        {
            get
            {
                return enableFontCache;
            }
            set
            {
                enableFontCache = value;
            }
        }

        /// <summary>
        /// Gets or sets Tag.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }
        internal InternalLicense InternalLicense
        {
            set
            {
                if(AllocatedDocument!=null)
                AllocatedDocument.InternalLicense = value;
            }
        }
        /// <summary>
        /// Flag which indicates whether the PDF  document is Encrypted or not.
        /// </summary>
        public bool IsEncrypted
        {
            get { return doc.WasEncrypted; }
        }
        /// <summary>
        /// Flag which indicates whether PDF Document is created as Portfolio or not.
        /// </summary>
        public bool IsPortfolio
        {
            get
            {
                if (doc!=null)
                {
                    if(doc is EditablePdfDocument)
                    {
                        EditablePdfDocument pdf=doc as EditablePdfDocument;
                        if (pdf.Catalog.ContainsKey(((PdfName)"Collection")))
                            return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Gets the layers.
        /// </summary>
        /// <value>The layers.</value>
        public PdfLayerCollection Layers
        {
            get
            {
                return doc.Layers;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Releases all resources used by this <see cref="PdfDocument"/> object
        /// </summary>
        public void Dispose()
        {
            if (doc != null)
            {
                doc.Dispose();
                doc = null;
            }
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        #region LoadFromFile

        /// <summary>
        /// Opens a PDF file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void LoadFromFile(string filename)
        {
            doc = new EditablePdfDocument(filename);
            (doc as EditablePdfDocument).set_HasChanges(AllowCreateForm);
            closed = true;
        }

        /// <summary>
        /// Opens a PDF file with password.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="password">The password.</param>
        public void LoadFromFile(string filename, string password)
        {
            doc = new EditablePdfDocument(filename, password);
            closed = true;
        }
        /// <summary>
        /// Load a docment from a file
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="fileFormat">File format</param>
        public void LoadFromFile(string fileName, FileFormat fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormat.PDF:
                    LoadFromFile(fileName);
                    break;
                case FileFormat.XPS:
                    LoadFromXPS(fileName);
                    break;
            }
        }
        #endregion

        #region LoadFromXPS

        /// <summary>
        /// Load a document from XPS Data.
        /// </summary>
        /// <param name="xpsBytes">XPS data</param>
        public void LoadFromXPS(byte[] xpsBytes)
        {
            MemoryStream stream = new MemoryStream(xpsBytes);
            LoadFromXPS(stream);
        }

        /// <summary>
        /// Load a document from a XPS file.
        /// </summary>
        /// <param name="fileName">File name</param>
        public void LoadFromXPS(string fileName)
        {
            FileStream stream = File.OpenRead(fileName);
            LoadFromXPS(stream);
        }

        /// <summary>
        /// Load a document from XPS stream.
        /// </summary>
        /// <param name="xpsStream">XPS data stream</param>
        public void LoadFromXPS(Stream xpsStream)
        {
            ConvertedDocumentFactory xpsDoc = new ConvertedDocumentFactory(this.ConvertOptions.UseHighQualityImage);

            doc = xpsDoc.ConvertXpsStream(xpsStream, doc.Conformance);
        }

        #endregion

        #region LoadFromHtml
        /// <summary>
        /// Load a web page to document,with default page size A4 ,no margin specification,don't support BODY background image property.
        /// </summary>
        /// <param name="Url">The URL.</param>
        /// <param name="enableJavaScript">if set to <c>true</c> [enable java script].</param>
        /// <param name="enableHyperlinks">if set to <c>true</c> [enable hyperlinks].</param>
        /// <param name="autoDetectPageBreak">if set to <c>true</c> [auto detect page break].</param>
        public void LoadFromHTML(string Url, bool enableJavaScript, bool enableHyperlinks, bool autoDetectPageBreak)
        {
            LanvoDex.HtmlConverter.PdfHtmlLayoutFormat laod = new LanvoDex.HtmlConverter.PdfHtmlLayoutFormat();
            PdfPageSettings setting = new PdfPageSettings();
            setting.Size = PdfPageSize.A4;
            LoadFromHTML(Url, enableJavaScript, enableHyperlinks, autoDetectPageBreak, setting, laod);
        }
        /// <summary>
        /// Load a web page to document,don't support BODY background image property.
        /// </summary>
        /// <param name="Url">The URL.</param>
        /// <param name="enableJavaScript">if set to <c>true</c> [enable java script].</param>
        /// <param name="enableHyperlinks">if set to <c>true</c> [enable hyperlinks].</param>
        /// <param name="autoDetectPageBreak">if set to <c>true</c> [auto detect page break].</param>
        /// <param name="setting">pdfpagesetting page setting</param>
        public void LoadFromHTML(string Url, bool enableJavaScript,
            bool enableHyperlinks, bool autoDetectPageBreak,
            PdfPageSettings setting)
        {
            LanvoDex.HtmlConverter.PdfHtmlLayoutFormat laod = new LanvoDex.HtmlConverter.PdfHtmlLayoutFormat();
            LoadFromHTML(Url, enableJavaScript, enableHyperlinks, autoDetectPageBreak, setting, laod, false);
        }

        /// <summary>
        /// Load a web page to document.
        /// </summary>
        /// <param name="Url">The URL.</param>
        /// <param name="enableJavaScript">if set to <c>true</c> [enable java script].</param>
        /// <param name="enableHyperlinks">if set to <c>true</c> [enable hyperlinks].</param>
        /// <param name="autoDetectPageBreak">if set to <c>true</c> [auto detect page break].</param>
        /// <param name="setting">pdfpagesetting page setting</param>
        /// <param name="layoutFormat">PdfHtmlLayoutFormat the html laid out setting,such as word splitted,break single word etc.</param>
        public void LoadFromHTML(string Url, bool enableJavaScript,
            bool enableHyperlinks, bool autoDetectPageBreak,
            PdfPageSettings setting, LanvoDex.HtmlConverter.PdfHtmlLayoutFormat layoutFormat)
        {
            LoadFromHTML(Url, enableJavaScript, enableHyperlinks, autoDetectPageBreak, setting, layoutFormat, false);
        }
        /// <summary>
        /// Load a web page to document.
        /// </summary>
        /// <param name="Url">The URL.</param>
        /// <param name="enableJavaScript">if set to <c>true</c> [enable java script].</param>
        /// <param name="enableHyperlinks">if set to <c>true</c> [enable hyperlinks].</param>
        /// <param name="autoDetectPageBreak">if set to <c>true</c> [auto detect page break].</param>
        /// <param name="setting">pdfpagesetting page setting</param>
        /// <param name="layoutFormat">PdfHtmlLayoutFormat the html laid out setting,such as word splitted,break single word etc.</param>
        /// <param name="isLoadComplete">flag pdf document is load completely or not.</param>

        public void LoadFromHTML(string Url, bool enableJavaScript, bool enableHyperlinks,
            bool autoDetectPageBreak, PdfPageSettings setting,
            LanvoDex.HtmlConverter.PdfHtmlLayoutFormat layoutFormat, bool isLoadComplete)
        {
            if (setting == null)
            {
                throw new Exception("no specified page setting");
            }
            layoutFormat.LoadComplete = isLoadComplete;
            PdfSection section = this.Sections.Add(setting);
            section.ConfigureHtmlLayout(layoutFormat, autoDetectPageBreak);

            section.ConvertHtml(Url, enableJavaScript,
           enableHyperlinks, autoDetectPageBreak,
            layoutFormat);

        }
        /// <summary>
        /// Load a web page to document,not support BODY background image property.
        /// </summary>
        /// <param name="htmlSourceCode">HTML source code.</param>
        /// <param name="autoDetectPageBreak">if set to <c>true</c> [auto detect page break].</param>
        /// <param name="setting">PdfPageSettings page setting</param>
        /// <param name="layoutFormat">PdfHtmlLayoutFormat the html laid out setting,such as word splitted,break single word etc.</param>
        public void LoadFromHTML(string htmlSourceCode,
            bool autoDetectPageBreak, PdfPageSettings setting,
            LanvoDex.HtmlConverter.PdfHtmlLayoutFormat layoutFormat)
        {
            this.LoadFromHTML(htmlSourceCode, autoDetectPageBreak, setting, layoutFormat, false);

        }
        /// <summary>
        /// Load a web page to document,not support BODY background image property
        /// </summary>
        /// <param name="htmlSourceCode">HTML source code.</param>
        /// <param name="autoDetectPageBreak">if set to <c>true</c> [auto detect page break].</param>
        /// <param name="setting">PdfPageSettings page setting</param>
        /// <param name="layoutFormat">PdfHtmlLayoutFormat the html laid out setting,such as word splitted,break single word etc.</param>
        /// <param name="isLoadComplete">flag pdf document is load completely or not.</param>
        public void LoadFromHTML(string htmlSourceCode,
            bool autoDetectPageBreak, PdfPageSettings setting,
            LanvoDex.HtmlConverter.PdfHtmlLayoutFormat layoutFormat, bool isLoadComplete)
        {
            if (setting == null)
            {
                throw new Exception("no specified page setting");
            }
            layoutFormat.LoadComplete = isLoadComplete;
            PdfSection section = this.Sections.Add(setting);
            section.ConfigureHtmlLayout(layoutFormat, autoDetectPageBreak);
            layoutFormat.HtmlType = HtmlConverter.LoadHtmlType.SourceCode;
            section.ConvertHtml(htmlSourceCode, true,
           true, autoDetectPageBreak,
            layoutFormat);
        }

        #endregion

        #region LoadFromBytes
        /// <summary>
        /// Loads the document from a byte array.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        public void LoadFromBytes(byte[] bytes)
        {
            doc = new EditablePdfDocument(bytes);
            closed = true;
        }
        /// <summary>
        /// Loads the document from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void LoadFromStream(Stream stream)
        {
            doc = new EditablePdfDocument(stream);
            closed = true;
        }
        /// <summary>
        /// Loads the specified byte array.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="password">The password.</param>
        public void LoadFromBytes(byte[] bytes, string password)
        {
            doc = new EditablePdfDocument(bytes, password);
            closed = true;
        }
        /// <summary>
        /// Loads the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="password">The password.</param>
        public void LoadFromStream(Stream stream, string password)
        {
            doc = new EditablePdfDocument(stream, password);
            closed = true;
        }

        #endregion

        #region Booklet
        /// <summary>
        /// Create a new document with a4 booklet sized,which all pages of current document are drawn on it,and support double side printing.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="width">The widh of booklet.</param>
        /// <param name="height">The Height of booklet.</param>
        /// <param name="doubleSide">Support double side printing,and in this mode,4 page per booklet page.</param>
        public void CreateBooklet(string fileName,
            float width, float height,
            bool doubleSide)
        {
            this.CreateBooklet(fileName,
            width, height,
            doubleSide,
            null, null);
        }
        
        /// <summary>
        /// Create a new document with a4 booklet sized,which all pages of current document are drawn on it,and support double side printing.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="width">The widh of booklet.</param>
        /// <param name="height">The Height of booklet.</param>
        /// <param name="doubleSide">Support double side printing,and in this mode,4 page per booklet page.</param>
        /// <param name="beginDrawPage">Occurs before drawing page on booklet.</param>
        /// <param name="endDrawPage">Occurs after drawing page on booklet.</param>
        public void CreateBooklet(string fileName,
            float width, float height,
            bool doubleSide,
            DrawPageInBookletEventHandler beginDrawPage, DrawPageInBookletEventHandler endDrawPage)
        {
            EditablePdfDocument bookDoc = new EditablePdfDocument(fileName);
            closed = true;
            doc = PdfBookletCreator.BuildBooklet(
                bookDoc,
                new SizeF(width, height),
                doubleSide,
                this,
                beginDrawPage,
                endDrawPage);

        }
        #endregion
        #region VerifySignature
        /// <summary>
        /// Verifies the signature.
        /// </summary>
        /// <param name="signName">Name of the sign.</param>
        /// <returns></returns>
        public bool VerifySignature(string signName)
        {
            return AllocatedDocument.VerifySignature(signName);
        }
        /// <summary>
        /// Get signature content.
        /// </summary>
        /// <param name="signName">Name of the signature.</param>
        /// <returns></returns>
        public byte[] GetSignatureContent(string signName)
        {
            if (!(AllocatedDocument is EditablePdfDocument))
            {
                return null;
            }
            else
            {
                return (AllocatedDocument as EditablePdfDocument).GetSignatureContents(signName);
            }
        }
        /// <summary>
        /// Determines whether this instance has extended right.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance has extended right; otherwise, <c>false</c>.
        /// </returns>
        public bool HasExtendedRight()
        {
            if (!(AllocatedDocument is EditablePdfDocument))
            {
                return false;
            }
            else
            {
                return (AllocatedDocument as EditablePdfDocument).HasSignedFields();
            }
        }
        /// <summary>
        /// Removes the extended right.
        /// </summary>
        public void RemoveExtendedRight()
        {
            if (!(AllocatedDocument is EditablePdfDocument))
            {
                return;
            }
            (AllocatedDocument as EditablePdfDocument).RemoveSignatureFields();
        }
        #endregion

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            Dispose();

        }

        #region Save
        /// <summary>
        /// Saves to stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void SaveToStream(Stream stream)
        {
            AllocatedDocument.Save(stream);
        }
        /// <summary>
        /// Saves to file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void SaveToFile(string filename)
        {
            AllocatedDocument.Save(filename);
        }

        /// <summary>
        /// Save current file to different format
        /// </summary>
        /// <param name="filename">File name</param>
        /// <param name="fileFormat">File format</param>
        public void SaveToFile(string filename, FileFormat fileFormat)
        {

            this.AllocatedDocument.ConvertOptions = ConvertOptions;
            this.AllocatedDocument.Save(filename, fileFormat);
        }

        #endregion

        #region SaveAsImage

        /// <summary>
        /// Save page to DrawingImage by default 96 dpi
        /// </summary>
        /// <param name="pageIndex">page index</param>
        /// <returns>page DrawingImage object</returns>
        public DrawingImage SaveAsDrawingImage(int pageIndex)
        {

            return AllocatedDocument.SaveAsDrawingImage(pageIndex);
        }

        /// <summary>
        /// Save page to DrawingImage by default 96 dpi
        /// </summary>
        /// <param name="pageIndex">page index</param>
        /// <param name="isBorder">indicate whether the image save to include tables' borders</param>
        /// <returns>page DrawingImage object</returns>
        public DrawingImage SaveAsDrawingImage(int pageIndex, bool isBorder)
        {
            return AllocatedDocument.SaveAsDrawingImage(pageIndex);
        }


        /// <summary>
        /// Render the pages in PDF document into a series of DrawingImage.
        /// </summary>
        /// <param name="startIndex">Specify the index of the first page to convert. The index begin with 0. </param>
        /// <param name="endIndex">Specify the index of the last page to convert. The index begin with 0. </param>
        /// <returns>The pages in PDF document are rendered into a series of DrawingImage by default 96 dpi</returns>
        public DrawingImage[] SaveAsDrawingImage(int startIndex, int endIndex)
        {
            
            return AllocatedDocument.SaveAsDrawingImage(startIndex, endIndex);
        }

        /// <summary>
        /// Convert a page into image
        /// </summary>
        /// <param name="pageIndex">page index</param>
        /// <param name="dpiX">x resolution</param>
        /// <param name="dpiY">y resolution</param>
        /// <returns>a page image</returns>

        public BitmapSource SaveAsImage(int pageIndex, double dpiX = 96, double dpiY = 96)
        {

            return AllocatedDocument.SaveAsImage(pageIndex, dpiX, dpiY);
        }

        /// <summary>
        /// Convert pages to image
        /// </summary>
        /// <param name="startIndex">start page index</param>
        /// <param name="endIndex">end page</param>
        /// <param name="dpiX">x resolution</param>
        /// <param name="dpiY">r resolution</param>
        /// <returns>a image array</returns>
        public BitmapSource[] SaveAsImage(int startIndex, int endIndex, double dpiX = 96, double dpiY = 96)
        {

            return AllocatedDocument.SaveAsImage(startIndex, endIndex, dpiX, dpiY);
        }


        #endregion

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>cone a doc</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #region Append a page by pdf document

        /// <summary>
        /// Appends the page.
        /// </summary>
        /// <param name="doc">The doc.</param>
        public void AppendPage(PdfDocument doc)
        {
            this.AllocatedDocument.AppendPage(doc.AllocatedDocument);
        }

        /// <summary>
        /// Appends a new page to end of the document.
        /// </summary>
        /// <returns>The page been created.</returns>
        public PdfPageBase AppendPage()
        {
            return this.AllocatedDocument.Pages.Add();
        }

        /// <summary>
        /// Inserts the page.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="page">The page.</param>
        public PdfPageBase InsertPage(PdfDocument doc, PdfPageBase page)
        {
            return this.AllocatedDocument.ImportPage(doc.AllocatedDocument, page);
        }

        /// <summary>
        /// Inserts the page.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="pageIndex">Index of the page.</param>
        public PdfPageBase InsertPage(PdfDocument doc, int pageIndex)
        {
            return this.AllocatedDocument.ImportPage(doc.AllocatedDocument, pageIndex);
        }

        /// <summary>
        /// Insert a range of pages from a source document into the current PDF document
        /// </summary>
        /// <param name="doc">the document to get pages from</param>
        /// <param name="startIndex">the start index of the range of pages to insert</param>
        /// <param name="endIndex">the end index of the range of pages to insert</param>
        public PdfPageBase InsertPageRange(PdfDocument doc, int startIndex, int endIndex)
        {
            return this.AllocatedDocument.ImportPageRange(doc.AllocatedDocument, startIndex, endIndex);
        }
        #endregion

        #region Merger
        // merger the list
        /// <summary>
        /// Merges the specified dest.
        /// </summary>
        /// <param name="dest">The dest.</param>
        /// <param name="srcs">The srcs.</param>
        /// <returns></returns>
        public static PdfDocumentBase Merge(PdfDocumentBase dest, params object[] srcs)
        {
            return PdfDocumentBase.Merge(dest, srcs);
        }

        /// <summary>
        /// Merges the files.
        /// </summary>
        /// <param name="InputFiles">The input files.</param>
        /// <returns></returns>
        public static PdfDocumentBase MergeFiles(string[] InputFiles)
        {
            return PdfDocumentBase.MergeFiles(InputFiles);
        }
        /// <summary>
        /// Merges multiple input streams into one output stream.
        /// </summary>
        /// <param name="streams">The array of input streams.</param>
        /// <returns>The merged document.</returns>
        public static PdfDocumentBase MergeFiles(Stream[] streams)
        {
            return PdfDocumentBase.MergeFiles(streams);
        }
        /// <summary>
        /// Merges two files.
        /// </summary>
        /// <param name="firstInputFile">The first input file.</param>
        /// <param name="secInputFile">The sec input file.</param>
        /// <returns></returns>
        public static PdfDocumentBase MergeFiles(string firstInputFile, string secInputFile)
        {
            return PdfDocumentBase.MergeFiles(new string[2] { firstInputFile, secInputFile });
        }

        internal static PdfDocumentBase MergeWithBase(PdfDocumentBase dest, EditablePdfDocument source)
        {
            return PdfDocumentBase.MergeFiles(dest, source);
        }
        #endregion

        /// <summary>
        /// Split a document.
        /// </summary>
        /// <param name="destFilePattern">Used to format the name of file. For example:"C:\\New\\Split_{0}.pdf"</param>
        public void Split(string destFilePattern)
        {
            this.Split(destFilePattern, 0);
        }

        /// <summary>
        /// Split a document.
        /// </summary>
        /// <param name="destFilePattern">Used to format the name of file. For example: "C:\\New\\Split_{0}.pdf"</param>
        /// <param name="startNumber">Page index. 0 based indexing.</param>
        public void Split(string destFilePattern, int startNumber)
        {
            this.AllocatedDocument.Split(destFilePattern, startNumber);
        }

        #region Print doc

        /// <summary>
        /// Print the pdfdocument(WPF version).
        /// </summary>
        public void Print()
        {
            PrintDialog printDialog = new PrintDialog();
            printDialog.MinPage = 1;
            printDialog.MaxPage = (uint)this.Pages.Count;
            printDialog.UserPageRangeEnabled = true;
            bool? showdialog = printDialog.ShowDialog();
            if (showdialog == true)
            {
                FixedDocument fixedDoc = doc.GetFixedDocument();
                printDialog.PrintDocument(fixedDoc.DocumentPaginator, "JobName");
            }
        }

        #endregion

        #endregion          // Method
    }
}
