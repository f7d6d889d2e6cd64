/*
 * Wraps one PdfDocumentBase in m_document and forwards most properties and calls to it. The
 * wrapped document is a PdfNewDocument when built from scratch, a LoadedDocument when read from a
 * file, byte array or stream, or whatever the XPS converter or booklet builder returns.
 * AllocatedDocument and PDFStandard replace a null m_document with an empty PdfNewDocument, so
 * nearly every member can be used even after Dispose. Printing goes through the PrintDocument
 * property, which wires OnQueryPageSettings, OnBeginPrint and OnPrintPage to one System.Drawing
 * PrintDocument. Those handlers share m_pageIndex, printFromPage, printToPage, the printable size
 * and the DPI ratios, so the page range must be set before PrintDocument is read.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Security;
using LanvoDex.Widget;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.IO;
using LanvoDex.Xmp;
using LanvoDex.Bookmarks;
using System.Drawing.Printing;
using System.Drawing;
using LanvoDex.Attachments;
using LanvoDex.Graphics;
using System.IO;
using System.Web;
using LanvoDex.Graphics.Fonts;
using System.Web.UI;

namespace LanvoDex
{
    public partial class PdfDocument : IDisposable
    {
        #region 属性

        /// <summary>
        /// Gets the wrapped document through PDFStandard, which already swaps a null m_document for
        /// a new empty PdfNewDocument, so this getter returns a usable document even after Dispose.
        /// Every forwarding member below reads the document through here.
        /// </summary>
        internal PdfDocumentBase AllocatedDocument 
        {
            get 
            {
                if (PDFStandard == null)
                {
                    this.m_document = new PdfNewDocument();
                    this.m_isDocLoaded = false;
                }
                return m_document;
            }
        }
        /// <summary>
        /// Custom print scale in percent; the CustomScaling setter keeps it above zero.
        /// </summary>
        int m_customScale = 100;
        bool m_bUseComressDirectly = true;
        bool m_createForm = false;
        /// <summary>
        /// Whether form creation is allowed; the flag is pushed into a loaded document now and
        /// again on each single-argument LoadFromFile.
        /// </summary>
        public bool AllowCreateForm 
        {
            get 
            {
                return this.m_createForm;
            }
            set 
            {
                // Only a LoadedDocument is told of the change; a new document just keeps the
                // stored flag.
                if (this.m_document is LoadedDocument)
                    (m_document as LoadedDocument).IsLoaded(value);
                this.m_createForm = value;
            }
        }
        /// <summary>
        /// Indicate that whether use compress directly when converting pdf to ps or emf.
        /// Default value is true. if set true, it can compress pdf as small as possible,
        /// but the displayed or printed pdf page may be different from the source with some
        /// pdf files; if set false, the displayed or printed pdf page is more like the source,
        /// but it may can not compressed as small as set true.
        /// </summary>
        public bool UsePsDirectlyForConvert
        {
            get 
            { 
                return m_bUseComressDirectly; 
            }
            set 
            {
                m_bUseComressDirectly = value;
            }
        }
        /// <summary>
        /// Chooses the branch RenderPrintPage takes when it scales each printed page.
        /// </summary>
        public PdfPrintPageScaling PageScaling 
        {
            get 
            {
                return printScale;
            }
            set 
            {
                printScale = value;
            }
        }
        /// <summary>
        /// Measured in percent. Only used when PageScaling is CustomScaling.
        /// Default value is 100.
        /// </summary>
        public int CustomScaling 
        {
            get 
            {
                return m_customScale;
            }
            set 
            {
                // Zero or negative input falls back to 100 rather than being stored, so -5 becomes
                // 100 and 150 stays 150.
                if (value <= 0) //Scale factor must be a nonzero positive number
                    m_customScale = 100;
                else
                    m_customScale = value;
            }
        }
        /// <summary>
        /// PDFStandard class providing the components and operations
        /// </summary>
        public PdfDocumentBase PDFStandard 
        {
            get 
            {
                // Creating an empty document here is what lets every other member run safely on a
                // fresh or disposed wrapper.
                if (m_document == null)
                {
                    this.m_document = new PdfNewDocument();
                    this.m_isDocLoaded = false; 
                }

                return m_document; 
            }
            // Assigning null is allowed; the next read of PDFStandard replaces it with a new empty
            // document.
            set { m_document = value; }
        }
        public PdfConformanceLevel Conformance  
        {
            get 
            {
                // Unlike the other properties, this reads m_document directly, so after Dispose it
                // reports None without creating a new document.
                if (m_document != null)
                    return m_document.Conformance;
                else
                    return PdfConformanceLevel.None;
            }
        }

        /// <summary>
        /// Gets the attachment collection storing the attachments.
        /// </summary>
        public PdfAttachmentCollection Attachments 
        {
            get 
            {
                return AllocatedDocument.Attachments;
            }
        }
        /// <summary>
        /// Gets the PDF bookmark collection storing the PDF bookmarks.
        /// </summary>
        public PdfBookmarkCollection Bookmarks 
        {
            get 
            {
                return this.AllocatedDocument.Bookmarks;
            }
        }
        public PdfColorSpace ColorSpace 
        {
            get 
            {
                return AllocatedDocument.ColorSpace;
            }
            set 
            {
                this.AllocatedDocument.ColorSpace = value;
            }
        }
        /// <summary>
        /// Exposes the metadata object that XmpMetaData also reads from.
        /// </summary>
        public PdfDocumentInformation DocumentInformation 
        {
            get 
            {
                return AllocatedDocument.DocumentInformation;
            }
        }

        /// <summary>
        /// Gets the JavaScript actions collection storing the JavaScript actions.
        /// </summary>
        public PdfDocumentActions JavaScripts 
        {
            get 
            {
                return AllocatedDocument.JavaScripts; 
            }
        }
        public PdfForm Form 
        {
            get 
            {
                return AllocatedDocument.Form;
            }
        }
        public PdfPageNumber PageNumber 
        {
            get 
            {
                // The public name differs from the forwarded member: page numbering is stored as
                // the wrapped document's PageLabel.
                return AllocatedDocument.PageLabel;
            }
            set
            {
                this.AllocatedDocument.PageLabel = value;
            }
        }
        public PdfPageCollection Pages 
        {
            get 
            {
                return AllocatedDocument.Pages;
            }
        }
        /// <summary>
        /// 获得使用的Font数组
        /// Obtains an array of typeface name of used font
        /// </summary>
        public PdfUsedFont[] UsedFonts 
        {
            get 
            {
                return this.AllocatedDocument.UsedFonts; 
            }
        }
        /// <summary>
        /// Gets or sets the compression level of internal streams within the document.
        /// </summary>
        public PdfCompressionLevel CompressionLevel 
        {
            get 
            {
                return AllocatedDocument.CompressionLevel;
            }
            set 
            {
                this.AllocatedDocument.CompressionLevel = value;
            }
        }
        /// <summary>
        /// 获取或设置页面设置
        /// </summary>
        public PdfPageSettings PageSettings
        {
            get
            {
                return AllocatedDocument.PageSettings;
            }
            set
            {
                this.AllocatedDocument.PageSettings = value;
            }
        }
        /// <summary>
        /// Gets the section collection of document.
        /// </summary>
        public PdfSectionCollection Sections
        {
            get 
            {
                return this.AllocatedDocument.Sections;
            }
        }


        /// <summary>
        /// Get or Set PDF FileStructre 
        /// </summary>
        public PdfFileInfo FileInfo 
        {
            // Forwards straight to the wrapped document's FileStructure in both directions.
            get { return AllocatedDocument.FileStructure; }
            set { AllocatedDocument.FileStructure = value; }
        }
        public PdfSecurity Security 
        {
            get 
            {
                return AllocatedDocument.Security;
            }
        }
        public PdfViewerPreferences ViewerPreferences 
        {
            get 
            {
                return AllocatedDocument.ViewerPreferences;
            }
            set 
            {
                this.AllocatedDocument.ViewerPreferences = value;
            }
        }

        /// <summary>
        /// Gets or sets the JavaScript action executed after the document is opened.
        /// </summary>
        public PdfAction AfterOpenAction 
        {
            // Each of these action properties reads and writes the wrapped document's JavaScripts
            // collection, so they share state with the JavaScripts property.
            get { return AllocatedDocument.JavaScripts.AfterOpenAction; }
            set { AllocatedDocument.JavaScripts.AfterOpenAction = value; }
        }
        /// <summary>
        /// Gets or sets the JavaScript action executed after the document is printed.
        /// </summary>
        public PdfJavaScriptAction AfterPrintAction 
        {
            get { return AllocatedDocument.JavaScripts.AfterPrintAction; }
            set { AllocatedDocument.JavaScripts.AfterPrintAction = value; }
        }

        /// <summary>
        /// Gets or sets the JavaScript action executed after the document is saved.
        /// </summary>
        public PdfJavaScriptAction AfterSaveAction 
        {
            get { return AllocatedDocument.JavaScripts.AfterSaveAction; }
            set { AllocatedDocument.JavaScripts.AfterSaveAction = value; }
        }

        /// <summary>
        /// Gets or sets the JavaScript action executed before the document is closed.
        /// </summary>
        public PdfJavaScriptAction BeforeCloseAction 
        {
            get { return AllocatedDocument.JavaScripts.BeforeCloseAction; }
            set { AllocatedDocument.JavaScripts.BeforeCloseAction = value; }
        }
        /// <summary>
        /// Gets or sets the JavaScript action executed before printing the document.
        /// </summary>
        public PdfJavaScriptAction BeforePrintAction 
        {
            get { return AllocatedDocument.JavaScripts.BeforePrintAction; }
            set { AllocatedDocument.JavaScripts.BeforePrintAction = value; }
        }
        /// <summary>
        /// Gets or sets the JavaScript action executed before the document is saved.
        /// </summary>
        public PdfJavaScriptAction BeforeSaveAction 
        {
            get { return AllocatedDocument.JavaScripts.BeforeSaveAction; }
            set { AllocatedDocument.JavaScripts.BeforeSaveAction = value; }
        }

        /// <summary>
        /// 获取文档的XmpMetaData
        /// </summary>
        public XmpMetadata XmpMetaData 
        {
            get 
            {
                return this.AllocatedDocument.DocumentInformation.XmpMetadata;
            }
        }
        /// <summary>
        /// 获取文档的模板.
        /// </summary>
        public PdfDocumentTemplate Template 
        {
            get 
            {
                return AllocatedDocument.Template;
            }
        }
        /// <summary>
        /// Gets or Set the value indicating whether font cache is enabled for opentype fonts
        /// </summary>
        public static bool EnableFontCache 
        {
            // Static, so the setting is shared by every PdfDocument in the process.
            get { return m_enableFontCache; }
            set { m_enableFontCache = value; }
        }
        /// <summary>
        /// Write-only; AllocatedDocument is never null at this point, so the value always reaches
        /// the wrapped document.
        /// </summary>
        internal Spire.License.InternalLicense InternalLicense 
        {
            set 
            {
                if (this.AllocatedDocument != null)
                    this.AllocatedDocument.InternalLicense = value;
            }
        }
        object m_tag;
        public object Tag 
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        #endregion

        #region 构造器
        /// <summary>
        /// Starts with an empty new document; m_isDocLoaded is false for new documents and true for
        /// documents read from a source.
        /// </summary>
        public PdfDocument()
        {
            m_document = new PdfNewDocument();
            m_isDocLoaded = false;
        }
        public PdfDocument(string filename)
        {
            // The file is opened and parsed in the constructor, so any read failure surfaces here.
            this.m_document = new LoadedDocument(filename);
            this.m_isDocLoaded = true;
        }
        public PdfDocument(string filename, string password)
        {
            this.m_document = new LoadedDocument(filename, password);
            this.m_isDocLoaded = true;
        }
        /// <summary>
        /// Creates an empty document targeting the given conformance level, which the Conformance
        /// property then reports.
        /// </summary>
        public PdfDocument(PdfConformanceLevel Pdflevel)
        {
            this.m_document = new PdfNewDocument(Pdflevel);
            this.m_isDocLoaded = false;
        }
        public PdfDocument(byte[] bytes)
        {
            this.m_document = new LoadedDocument(bytes);
            this.m_isDocLoaded = true;
        }
        public PdfDocument(byte[] bytes, string password)
        {
            this.m_document = new LoadedDocument(bytes, password);
            this.m_isDocLoaded = true;
        }
        public PdfDocument(Stream stream)
        {
            this.m_document = new LoadedDocument(stream);
            this.m_isDocLoaded = true;
        }
        public PdfDocument(Stream stream, string password)
        {
            this.m_document = new LoadedDocument(stream, password);
            this.m_isDocLoaded = true;
        }
        #endregion
        /// <summary>
        /// Releases the wrapped document and clears the reference, then waits for finalizers and
        /// forces a full collection. After this, any member that goes through AllocatedDocument
        /// starts over with a new empty document.
        /// </summary>
        public void Dispose()
        {
            if (m_document != null)
            {
                m_document.Dispose();
                m_document = null;
            }
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Replaces the wrapped document with one parsed from the file and passes the current
        /// AllowCreateForm flag on to it.
        /// </summary>
        public void LoadFromFile(string filename)
        {
            this.m_document = new LoadedDocument(filename);
            (this.m_document as LoadedDocument).IsLoaded(this.AllowCreateForm);
            this.m_isDocLoaded = true;
        }
        /// <summary>
        /// Replaces the wrapped document with one opened using the password.
        /// </summary>
        public void LoadFromFile(string filename, string password)
        {
            this.m_document = new LoadedDocument(filename, password);
            this.m_isDocLoaded = true;
        }
        /// <summary>
        /// Dispatches on the format: PDF is loaded directly, XPS is converted, and HTML is treated
        /// as a URL with JavaScript, hyperlinks and page-break detection all enabled on A4 pages.
        /// DOC and any other value leave the current document as it was.
        /// </summary>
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
                case FileFormat.DOC:
                    break;
                case FileFormat.HTML:
                    LoadFromHTML(fileName, true, true, true);
                    break;
                default:
                    break;
            }
        }




        /// <summary>
        /// Replaces the wrapped document with the converter's result for the XPS file.
        /// </summary>
        internal void LoadXpsDocument(string fileName)
        {
            XpsConverter dtDocConverter = new XpsConverter();
            this.m_document = dtDocConverter.ConvertToDocument(fileName);
        }

        /// <summary>
        /// Load the xps document
        /// </summary>
        /// <param name="fileName">The xps document path.</param>
        public void LoadFromXPS(string fileName)
        {
            // The converter builds the whole document, which then takes the place of the current
            // one.
            XpsConverter dtDocConverter = new XpsConverter();
            this.m_document = dtDocConverter.ConvertToDocument(fileName);
        }

        /// <summary>
        /// Load  html
        /// </summary>
        /// <param name="enableJavaScript">use JavaScript</param>
        /// <param name="enableHyperlinks">use enableHyperlinks</param>
        public void LoadFromHTML(string Url, bool enableJavaScript, bool enableHyperlinks, bool autoDetectPageBreak)
        {
            // Uses a default layout format and A4 page settings, then hands off to the full
            // overload.
            LanvoDex.HtmlConverter.PdfHtmlLayoutFormat format = new LanvoDex.HtmlConverter.PdfHtmlLayoutFormat();
            PdfPageSettings setting = new PdfPageSettings();
            setting.Size = PdfPageSize.A4;
            LoadFromHTML(Url,enableJavaScript, enableHyperlinks, autoDetectPageBreak,setting, format);
        }



        /// <summary>
        /// Load  html
        /// </summary>
        /// <param name="Url">Load pages type</param>
        /// <param name="enableJavaScript">use JavaScript</param>
        /// <param name="enableHyperlinks">use enableHyperlinks</param>
        public void LoadFromHTML(string Url, bool enableJavaScript, bool enableHyperlinks, bool autoDetectPageBreak, PdfPageSettings setting)
        {
            // Unlike the other loaders, HTML loading adds a new section to the current document
            // instead of replacing it, so repeated calls append content.
            LanvoDex.HtmlConverter.PdfHtmlLayoutFormat format = new LanvoDex.HtmlConverter.PdfHtmlLayoutFormat();
            // This overload has no null check for setting and passes it straight to Sections.Add.
            PdfSection section = Sections.Add(setting);
            section.ConfigureHtmlLayout(format, autoDetectPageBreak);
            section.ConvertHtml(Url, enableJavaScript, enableHyperlinks, autoDetectPageBreak, format);
        }

        /// <summary>
        /// Load  html
        /// </summary>
        /// <param name="Url">Load pages type</param>
        /// <param name="enableJavaScript">use JavaScript</param>
        /// <param name="enableHyperlinks">use enableHyperlinks</param>
        public void LoadFromHTML(string Url, bool enableJavaScript, bool enableHyperlinks, bool autoDetectPageBreak, PdfPageSettings setting, LanvoDex.HtmlConverter.PdfHtmlLayoutFormat layoutFormat)
        {
            // A null setting is rejected before any section is added, so a failed call leaves
            // Sections unchanged.
            if (setting == null)
            {
                throw (new Exception(PdfNamedAction.DecryptString("㓼奪കਤ൰\u0d29乨副拪എ业けരⴲ\u0de1了刼拪㐯弱ത\u0dc7乨副拪ജഥ", 16)));
            }
            // The section must be laid out with the format before ConvertHtml uses that same
            // format object.
            PdfSection section = Sections.Add(setting);
            section.ConfigureHtmlLayout(layoutFormat, autoDetectPageBreak);
            section.ConvertHtml(Url, enableJavaScript, enableHyperlinks, autoDetectPageBreak, layoutFormat);
        }
        /// <summary>
        /// Load  html
        /// </summary>
        /// <param name="htmlSourceCode">The html source Code.</param>
        public void LoadFromHTML(string htmlSourceCode, bool autoDetectPageBreak, PdfPageSettings setting, LanvoDex.HtmlConverter.PdfHtmlLayoutFormat layoutFormat)
        {
            // Same guard as the URL overload: the exception is thrown before anything is added.
            if (setting == null)
            {
                throw (new Exception(PdfNamedAction.DecryptString("㓼奪കਤ൰\u0d29乨副拪എ业けരⴲ\u0de1了刼拪㐯弱ത\u0dc7乨副拪ജഥ",10)));
            }
            PdfSection section = Sections.Add(setting);
            section.ConfigureHtmlLayout(layoutFormat, autoDetectPageBreak);
            // Marks the input as HTML text rather than a location; this runs after
            // ConfigureHtmlLayout and before conversion. It also changes the caller's layoutFormat
            // object, which keeps SourceCode afterwards.
            layoutFormat.HtmlType = LanvoDex.HtmlConverter.LoadHtmlType.SourceCode;
            // JavaScript and hyperlinks are always enabled for source-code input.
            section.ConvertHtml(htmlSourceCode, true, true, autoDetectPageBreak, layoutFormat);
        }
        /// <summary>
        /// Load  html
        /// </summary>
        /// <param name="htmlSourceCode">The html source Code.</param>
        public void LoadFromHTML(string htmlSourceCode, bool autoDetectPageBreak, PdfPageSettings setting, LanvoDex.HtmlConverter.PdfHtmlLayoutFormat layoutFormat, bool isLoadComplete)
        {
            // Writes the flag into the caller's layout format before delegating, so layoutFormat
            // must not be null here.
            layoutFormat.LoadComplete = isLoadComplete;
            LoadFromHTML(htmlSourceCode, autoDetectPageBreak, setting, layoutFormat);
        }
        /// <summary>
        /// Like the byte-array constructor, this replaces the wrapped document and marks it as
        /// loaded.
        /// </summary>
        public void LoadFromBytes(byte[] bytes)
        {
            this.m_document = new LoadedDocument(bytes);
            this.m_isDocLoaded = true;
        }
        public void LoadFromStream(Stream stream)
        {
            this.m_document = new LoadedDocument(stream);
            this.m_isDocLoaded = true;
        }

        public void LoadFromBytes(byte[] bytes, string password)
        {
            this.m_document = new LoadedDocument(bytes, password);
            this.m_isDocLoaded = true;
        }
        public void LoadFromStream(Stream stream, string password)
        {
            this.m_document = new LoadedDocument(stream, password);
            this.m_isDocLoaded = true;
        }

        /// <summary>
        /// Builds the booklet without per-page drawing callbacks.
        /// </summary>
        public void CreateBooklet(string fileName, float width, float height, bool doubleSide)
        {
            CreateBooklet(fileName, width, height, doubleSide, null, null);
        }

        /// <summary>
        /// Loads the source file, then replaces the wrapped document with the booklet laid out on
        /// pages of width by height. The doubleSide flag, this wrapper and the optional begin and
        /// end page handlers are all passed to the builder.
        /// </summary>
        public void CreateBooklet(string fileName, float width, float height, bool doubleSide, DrawPageInBookletEventHandler beginDrawPage, DrawPageInBookletEventHandler endDrawPage)
        {
            LoadedDocument src = new LoadedDocument(fileName);
            this.m_isDocLoaded = true;
            this.m_document = PdfBookletCreator.BuildBookletWithHandlers(src, new SizeF(width,height), doubleSide, this, beginDrawPage, endDrawPage);
        }
        /// <summary>
        /// Verify the signature.
        /// </summary>
        /// <param name="signName">The signature field name.</param>
        /// <returns>Return the result that the signature is valid or not.</returns>
        public bool VerifySignature(string signName)
        {
            // Forwards to the wrapped document, whether new or loaded.
            return AllocatedDocument.VerifySignature(signName);
        }
        /// <summary>
        /// Get the numeric data of PKCS#7
        /// Need other API to verify 
        /// </summary>
        public byte[] GetSignatureContent(string signName)
        {
            // Only a loaded document carries signature data; a new document yields null.
            if (this.AllocatedDocument is LoadedDocument)
            {
                return (this.AllocatedDocument as LoadedDocument).GetSignatureByteRange(signName);
            }
            return null;
        }
        /// <summary>
        /// Check if Extended Rights is present in the Document * 
        /// </summary>
        public bool HasExtendedRight()
        {
            // The answer comes from HasSignatures on a loaded document; a new document always
            // reports false.
            if (this.AllocatedDocument is LoadedDocument)
            {
                return (this.AllocatedDocument as LoadedDocument).HasSignatures();
            }
            return false;
        }
        /// <summary>
        /// Remove Extended Rights in Document
        /// </summary>
        public void RemoveExtendedRight()
        {
            // Removes the signature fields from a loaded document; on a new document the call does
            // nothing.
            if (this.AllocatedDocument is LoadedDocument)
            {
                (this.AllocatedDocument as LoadedDocument).RemoveSignatureFields();
            }
        }
        /// <summary>
        /// Same as Dispose, so the wrapper falls back to an empty document afterwards.
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        public void SaveToStream(Stream stream)
        {
            this.AllocatedDocument.Save(stream);
        }

        /// <summary>
        /// Saves document to stream.
        /// </summary>
        /// <param name="stream">Stream to save.</param>
        /// <param name="format">Save document format.</param>
        public void SaveToStream(Stream stream, FileFormat format)
        {
            // PDF, XPS and DOC each use their own save path; HTML and any other value write
            // nothing to the stream.
            switch (format)
            {
                case FileFormat.PDF:
                    this.AllocatedDocument.Save(stream);
                    break;
                case FileFormat.XPS:
                    this.AllocatedDocument.SaveToXPS(stream);
                    break;
                case FileFormat.DOC:
                    this.AllocatedDocument.SaveToDoc(stream);
                    break;
                case FileFormat.HTML:
                    break;
                default:
                    break;
            }
        }
        public void SaveToHttpResponse(Stream stream, HttpContext response)
        {
            // Forwards the stream and the HTTP context together to the wrapped document's Save.
            this.AllocatedDocument.Save(stream, response);
        }
        /// <summary>
        /// Unlike the format overload, this does not copy UsePsDirectlyForConvert into the document
        /// before saving.
        /// </summary>
        public void SaveToFile(string filename)
        {
            this.AllocatedDocument.Save(filename);
        }
        /// <summary>
        /// Saves document to the specified path with the specified file name and format.
        /// </summary>
        /// <param name="filename">filename.</param>
        /// <param name="fileFormat">pdf/xps/doc/html.</param>
        public void SaveToFile(string filename, FileFormat fileFormat)
        {
            // The compression choice is pushed into the document right before each format-aware
            // save, so changing UsePsDirectlyForConvert takes effect on the next save.
            this.AllocatedDocument.useCompress = m_bUseComressDirectly;
            this.AllocatedDocument.Save(filename, fileFormat);
        }

        /// <summary>
        /// Save pdf to image
        /// </summary>
        public System.Drawing.Image SaveAsImage(int pageIndex)
        {
            // Each SaveAsImage overload forwards to a different render method on the wrapped
            // document, chosen by whether an image type and DPI are given.
            return this.AllocatedDocument.RenderPageImage(pageIndex);
        }
        public System.Drawing.Image SaveAsImage(int pageIndex, int dpiX, int dpiY)
        {
            return this.AllocatedDocument.RenderPageImageAtDpi(pageIndex, dpiX, dpiY);
        }
        public System.Drawing.Image SaveAsImage(int pageIndex, PdfImageType type)
        {
            return this.AllocatedDocument.RenderImageOfType(pageIndex, type);
        }
        public System.Drawing.Image SaveAsImage(int pageIndex, PdfImageType type, int dpiX, int dpiY)
        {
            return this.AllocatedDocument.RenderImageOfTypeSized(pageIndex, type, dpiX, dpiY);
        }

        public void SaveToHttpResponse(string fileName, HttpResponse response, HttpReadType type)
        {
            this.AllocatedDocument.Save(fileName, response, type);
        }
        /// <summary>
        /// Returns the wrapped document's clone, not a new PdfDocument wrapper.
        /// </summary>
        public object Clone()
        {
            return AllocatedDocument.Clone();
        }
        /// <summary>
        /// Append all pages in the specified document
        /// </summary>
        public void AppendPage(PdfDocument doc)
        {
            // Appends the other wrapper's underlying document; if that wrapper was disposed, its
            // AllocatedDocument is a new empty document.
            this.AllocatedDocument.AppendDocument(doc.AllocatedDocument);
        }


        /// <summary>
        /// Appends an new blank page to the document.
        /// </summary>
        /// <returns>The added page.</returns>
        public PdfPageBase AppendPage()
        {
            // Adds a blank page through the wrapped document's page collection and returns it.
            return AllocatedDocument.Pages.Add();
        }
        /// <summary>
        /// Inserts specified Page in target Document
        /// </summary>
        /// <param name="doc">A document whose pages are to be copied into target document.</param>
        /// <param name="page">A page what source document contains </param>
        /// <returns>PdfPageBase </returns>
        public PdfPageBase InsertPage(PdfDocument doc, PdfPageBase page)
        {
            // Both InsertPage overloads and InsertPageRange import from the other wrapper's
            // underlying document into this one.
            return AllocatedDocument.ImportPage(doc.AllocatedDocument, page);
        }

        /// <summary>
        /// Inserts specified Page in target Document
        /// </summary>
        /// <param name="doc">A document whose pages are to be copied into target document.</param>
        /// <param name="pageIndex">The index of a page the source document contains </param>
        /// <returns>
        /// PdfPageBase
        /// </returns>
        public PdfPageBase InsertPage(PdfDocument doc, int pageIndex)
        {
            return AllocatedDocument.ImportPage(doc.AllocatedDocument, pageIndex);
        }

        /// <summary>
        /// Inserts a range of page of doc into this document begining with a startIndex and ending with endIndex.
        /// </summary>
        /// <param name="doc">A document whose pages are to be copied into this document.</param>
        /// <param name="startIndex">Page number to start copying from.</param>
        /// <param name="endIndex">Page number to end copying from.</param>
        /// <returns>Returns the last page inserted into this document.</returns>
        public PdfPageBase InsertPageRange(PdfDocument doc, int startIndex, int endIndex)
        {
            return AllocatedDocument.ImportPageRange(doc.AllocatedDocument, startIndex, endIndex);
        }
        /// <summary>
        /// The static merge helpers return a PdfDocumentBase, not a PdfDocument, and forward to
        /// PdfDocumentBase.
        /// </summary>
        public static PdfDocumentBase Merge(PdfDocumentBase dest, params object[] srcs)
        {
            return PdfDocumentBase.Merge(dest, srcs);
        }
        public static PdfDocumentBase MergeFiles(string[] InputFiles)
        {
            return PdfDocumentBase.MergeFiles(InputFiles);
        }
        public static PdfDocumentBase MergeFiles(Stream[] streams)
        {
            return PdfDocumentBase.MergeStreams(streams);
        }
        public static PdfDocumentBase MergeFiles(string firstInputFile, string secInputFile)
        {
            // The two-file form just builds a two-element array for the array overload.
            return PdfDocumentBase.MergeFiles(new string[] { firstInputFile, secInputFile });
        }

        internal static PdfDocumentBase MergeWithDocument(PdfDocumentBase dest, LoadedDocument source)
        {
            return PdfDocumentBase.Merge(dest, source);
        }
        /// <summary>
        /// Split document to separate files by a page.
        /// </summary>
        /// <param name="destFilePattern">The split file name pattern which contain a "{0}" . </param>
        public void Split(string destFilePattern)
        {
            // Page numbering in the file names starts at 0 unless a start number is given.
            Split(destFilePattern, 0);
        }
        /// <summary>
        /// Split document to separate files by a page with a start number.
        /// </summary>
        public void Split(string destFilePattern, int startNumber)
        {
            this.AllocatedDocument.Split(destFilePattern, startNumber);
        }

        public float ZoomFator
        {
            // Returns m_scale, which starts at 1.
            get { return m_scale; }
        }
        public int PrintFromPage
        {
            get { return printFromPage; }
            // The value is clamped to 1 through Pages.Count, with the upper bound applied last.
            // With 5 pages, 0 becomes 1 and 9 becomes 5; with no pages, any value ends up as 0.
            set
            {
                if (value < 1)
                {
                    value = 1;
                }
                if (value > Pages.Count)
                {
                    value = Pages.Count;
                }
                printFromPage = value;
            }
        }
        public int PrintToPage
        {
            get { return printToPage; }
            // Clamped the same way as PrintFromPage; the upper bound is inclusive, so 5 prints
            // through the fifth page.
            set
            {
                if (value < 1)
                {
                    value = 1;
                }
                if (value > Pages.Count)
                {
                    value = Pages.Count;
                }
                printToPage = value;
            }
        }
        public string PrinterName
        {
            get
            {
                // Goes through the PrintDocument getter, so it needs at least one page (otherwise
                // PrintDocument is null). Each access also resets m_pageIndex from printFromPage.
                return this.PrintDocument.PrinterSettings.PrinterName;
            }
            set
            {
                this.PrintDocument.PrinterSettings.PrinterName = value;
            }
        }

        #region Landscape
        /// <summary>
        /// When true, OnQueryPageSettings leaves the orientation to the caller instead of deriving
        /// it from each page's shape.
        /// </summary>
        public bool CustomHandleLandscape
        {
            get { return m_needCustomLandscape; }
            set { m_needCustomLandscape = value; }
        }
        #endregion
        
        /// <summary>
        ///   Returns the document that will be a print
        /// </summary>
        public PrintDocument PrintDocument
        {
            // Each read resets the print cursor: an unset start of 0 becomes page 1 at index 0,
            // and otherwise a start of 3 gives index 2. The range must therefore be set before
            // this is read.
            get
            {
                if (printFromPage == 0)
                {
                    printFromPage = 1;
                    m_pageIndex = 0;
                }
                else
                {
                    m_pageIndex = printFromPage - 1;
                }
                // The PrintDocument is created and wired once, and only when pages exist; a
                // document with no pages gets null here.
                if (m_printDocument == null && Pages.Count > 0)
                {
                    m_printDocument = new PrintDocument();
                    m_printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(OnQueryPageSettings);
                    m_printDocument.PrintPage += new PrintPageEventHandler(OnPrintPage);
                    m_printDocument.BeginPrint += new PrintEventHandler(OnBeginPrint);
                }
                return m_printDocument;
            }
        }

        /// <summary>
        /// Runs before each page is printed, while m_pageIndex still points at the page about to be
        /// drawn. It sets landscape only when the page is wider than tall, so a square page prints
        /// in portrait.
        /// </summary>
        void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            if (m_needCustomLandscape)
            {
                return;
            }
            PdfPageBase pageBase = Pages[m_pageIndex];
            DocumentContext renderPage = pageBase.RenderPage;
            float width = m_manager.ConvertToPixels(renderPage.PageWidth, PdfGraphicsUnit.Point);
            float height = m_manager.ConvertToPixels(renderPage.PageHeight, PdfGraphicsUnit.Point);

            if (width > height)
            {
                e.PageSettings.Landscape = true;
                return;
            }
            e.PageSettings.Landscape = false;
        }

        /// <summary>
        /// Records the print action and measures the screen DPI as a ratio to 96, so a 144 DPI
        /// screen gives 1.5. RenderPrintPage uses these ratios in every scaling mode.
        /// </summary>
        protected virtual void OnBeginPrint(object sender, PrintEventArgs e)
        {
            m_printAction = e.PrintAction;
            // A graphics object for the desktop window is enough to read the screen DPI; it is
            // disposed in the finally block.
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            try
            {
                this.m_dpiX = graphics.DpiX / 96;
                this.m_dpiY = graphics.DpiY / 96;
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }
        }

        /// <summary>
        ///  Calculates page settings and a target rectangle to print into.
        /// </summary>
        protected virtual void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            // Each PrintPage event draws exactly one page through RenderPrintPage.
            this.RenderPrintPage(e);
        }

        /// <summary>
        /// Draws the page at m_pageIndex onto the printer graphics, scaled by the PageScaling mode,
        /// then moves the cursor forward. The range is zero-based from printFromPage - 1 up to, but
        /// not including, printToPage. For example, pages 2 to 4 print indices 1, 2 and 3, and
        /// HasMorePages turns false after index 3.
        /// </summary>
        internal void RenderPrintPage(object args) 
        { 
            PrintPageEventArgs printPageEventArgs = args as PrintPageEventArgs;

            // A zero end means no range was chosen, so printing runs to the last page.
            if (printToPage == 0)
            {
                printToPage = Pages.Count;
            }
            // If the cursor is already past the range, nothing is drawn and HasMorePages keeps its
            // default of false, so the reset below runs.
            if (m_pageIndex < printToPage)
            {
                float widthPixels = 0, heightPixels = 0;
                float scaleX = 1, scaleY = 1, transformScale = 1;
                PdfPageBase page = Pages[m_pageIndex];
                PdfNewDocument newDocument = m_document as PdfNewDocument;
                // Pages of a newly built document import the document's layers before their render
                // context is read.
                if (newDocument != null && page != null && page is PdfNewPage)
                {
                    (page as PdfNewPage).ImportLayers(newDocument);
                }
                DocumentContext renderPage = page.RenderPage;
                // Layers are loaded lazily, once per render context.
                if (renderPage.Layers == null)
                {
                    renderPage.LoadLayers(page, true);
                }
                widthPixels = m_manager.ConvertToPixels(
                    renderPage.PageWidth, PdfGraphicsUnit.Point);
                heightPixels = m_manager.ConvertToPixels(
                    renderPage.PageHeight, PdfGraphicsUnit.Point);
                // PrintableArea is in hundredths of an inch; width and height are kept in fields
                // that the scaling branches read.
                RectangleF rect = printPageEventArgs.PageSettings.PrintableArea;
                printableWidth = rect.Width;
                printableHeight = rect.Height;

                // In landscape the printable width and height are swapped so that comparisons
                // match the rotated paper.
                if(printPageEventArgs.PageSettings.Landscape)
                {
                    rect = new RectangleF(rect.Y, rect.X, rect.Height, rect.Width);
                    float f0 = printableWidth;
                    printableWidth = printableHeight;
                    printableHeight = f0;
                }
                // The graphics state is saved before any transform and restored after drawing, so
                // the scale applied to this page is undone.
                var state = printPageEventArgs.Graphics.Save();
                //Pad multi types's printing
                List<PdfPaperSourceTray> PaperSourceTray = PageSettings.ListPaperSourceTray;

                if (PaperSourceTray != null)
                {
                    if (PaperSourceTray.Count > 0)
                    {
                        // Paper tray ranges are one-based and inclusive. The first tray whose
                        // range holds the page wins: with trays 1 to 3 and 2 to 5, page 2 uses the
                        // first tray.
                        int pageNum = m_pageIndex + 1;
                        foreach (PdfPaperSourceTray source in PaperSourceTray)
                        {
                            if (pageNum >= source.StartPage && pageNum <= source.EndPage)
                            {
                                printPageEventArgs.PageSettings.PaperSource = source.PrintPaperSource;
                                break;
                            }
                        }
                    }
                }
                //end
                #region printScale
                switch (printScale)
                {
                    case PdfPrintPageScaling.FitSize:
                        if (printableWidth != 0 && printableHeight != 0)
                        {
                            // Stretches each axis on its own to fill the printable area, so the
                            // aspect ratio can change. For example, printable width 800, page
                            // width 1000 and a DPI ratio of 1 give 0.8 × 0.96 = 0.768.
                            scaleX = printableWidth / widthPixels * m_dpiX;
                            scaleY = printableHeight / heightPixels * m_dpiY;
                            transformScale = 0.96F;
                            scaleX *= transformScale;
                            scaleY *= transformScale;
                            //Scaling
                            printPageEventArgs.Graphics.ScaleTransform(scaleX, scaleY);
                        }
                        break;
                    case PdfPrintPageScaling.ShrinkOversized:
                        if (printableWidth != 0 && printableHeight != 0)
                        {
                            // Only an axis that overflows the printable area is reduced, but the
                            // 0.96 factor always applies, so a page that fits is drawn at 0.96.
                            scaleX = 1f;
                            scaleY = 1f;
                            if (widthPixels > printableWidth)
                            {
                                scaleX = m_dpiX * printableWidth / widthPixels;
                            }
                            if (heightPixels > printableHeight)
                            {
                                scaleY = m_dpiY * printableHeight / heightPixels;
                            }
                            transformScale = 0.96F;
                            scaleX *= transformScale;
                            scaleY *= transformScale;
                            // The smaller of the two factors is used on both axes to keep the
                            // aspect ratio. With width 1000 against 800 and height 600 against
                            // 1000 at DPI ratio 1, scaleX is 0.768, scaleY is 0.96, and 0.768 is
                            // used.
                            float scale = scaleX;
                            if (scaleY < scale)
                            {
                                scale = scaleY;
                            }
                            // A page narrower than the printable width is shifted right by half
                            // the spare width before scaling, which centres it horizontally.
                            if (widthPixels < printableWidth)
                            {
                                float[] elements = printPageEventArgs.Graphics.Transform.Elements;
                                printPageEventArgs.Graphics.Transform = new System.Drawing.Drawing2D.Matrix(
                                    elements[0], elements[1], elements[2], elements[3],
                                    (printableWidth - widthPixels) / 2f, elements[5]);
                            }
                            printPageEventArgs.Graphics.ScaleTransform(scale, scale);
                        }
                        break;
                    case PdfPrintPageScaling.CustomSacle:
                        // The CustomScaling setter already keeps the value above zero; this branch
                        // just draws at scale 1.
                        if (m_customScale <= 0)
                        {
                            printPageEventArgs.Graphics.ScaleTransform(1, 1);
                        }
                        else if (printableWidth != 0 && printableHeight != 0)
                        {
                            // The percentage is applied uniformly, so 150 percent at DPI ratio 1
                            // gives 1.5 × 0.96 = 1.44 on both axes.
                            scaleX = m_dpiX * m_customScale / 100F;
                            scaleY = m_dpiY * m_customScale / 100F;
                            transformScale = 0.96F;
                            scaleX *= transformScale;
                            scaleY *= transformScale;
                            //Scaling
                            printPageEventArgs.Graphics.ScaleTransform(scaleX, scaleY);
                        }
                        break;
                    default:
                        // Any other mode draws at scale 1.
                        printPageEventArgs.Graphics.ScaleTransform(1, 1);
                        break;
                }
                #endregion

                // The renderer draws the page's layers and cached images onto the printer graphics
                // and is given the scaling mode as well.
                GraphicsRenderer pageLayout = new GraphicsRenderer(
                  renderPage.Layers,
                  renderPage.ImageCache,
                  printPageEventArgs.Graphics,
                  renderPage,
                  true,
                  printScale);

                //Draw
                pageLayout.RenderContent();
                m_pageIndex++;
                // This is what makes the print loop ask for the next page until the end index is
                // reached.
                printPageEventArgs.HasMorePages = m_pageIndex < printToPage;

                printPageEventArgs.Graphics.Restore(state);
            }
            // Once printing ends, the cursor and range go back to 0, so the next print job covers
            // all pages unless a new range is set.
            if (!printPageEventArgs.HasMorePages)
            {
                m_pageIndex = 0;
                printFromPage = 0;
                printToPage = 0;
            }
        }
        float m_scale = 1f;
        int m_pageIndex = 0;
        /// <summary>
        /// One-based page range shared by the PrintFromPage and PrintToPage properties, the dialog
        /// and the print handlers; 0 means unset.
        /// </summary>
        internal int printFromPage; //from page 1,except 0
        internal int printToPage; //To page
        PrintDocument m_printDocument;
        PrintAction m_printAction;
        /// <summary>
        /// Overwritten from PageSettings on every printed page, and also set from the matched paper
        /// size in ShowPrintDialog.
        /// </summary>
        internal float printableWidth;
        internal float printableHeight;
        /// <summary>
        /// Shows the Windows print dialog limited to pages 1 through the page count and, on OK,
        /// prints the chosen range. It does nothing when the document has no pages.
        /// </summary>
        internal void ShowPrintDialog() 
        {
            if (Pages.Count > 0)
            {
                System.Windows.Forms.PrintDialog drawPdfPrintDialog = new System.Windows.Forms.PrintDialog();
                int pagesCount = Pages.Count;

                drawPdfPrintDialog.AllowPrintToFile = true;
                drawPdfPrintDialog.AllowSomePages = true;
                drawPdfPrintDialog.PrinterSettings.FromPage = 1;
                drawPdfPrintDialog.PrinterSettings.ToPage = pagesCount;
                drawPdfPrintDialog.PrinterSettings.MaximumPage = pagesCount;
                drawPdfPrintDialog.PrinterSettings.MinimumPage = 1;
                drawPdfPrintDialog.UseEXDialog = true;

                if (drawPdfPrintDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The dialog's range is copied into the shared fields before PrintDocument is
                    // read below, so its getter starts the cursor at the chosen first page.
                    printFromPage = drawPdfPrintDialog.PrinterSettings.FromPage;
                    printToPage = drawPdfPrintDialog.PrinterSettings.ToPage;
                    PrinterSettings.PaperSizeCollection collection = drawPdfPrintDialog.PrinterSettings.PaperSizes;

                    if (drawPdfPrintDialog.PrinterSettings.PaperSources != null)
                    {
                        if (drawPdfPrintDialog.PrinterSettings.PaperSources.Count > 0)
                        {

                            // Takes the raw kind of the first paper source and stores the size of
                            // the first paper size with the same raw kind.
                            int paperSource = drawPdfPrintDialog.PrinterSettings.PaperSources[0].RawKind;
                            foreach (PaperSize size in collection)
                            {
                                if (size.RawKind == paperSource)
                                {
                                    printableHeight = size.Height;
                                    printableWidth = size.Width;
                                    break;
                                }
                            }
                        }
                    }
                    // Reading PrintDocument here creates the print document if needed and resets
                    // m_pageIndex from the range just chosen.
                    PrintDocument.PrinterSettings.PrinterName = drawPdfPrintDialog.PrinterSettings.PrinterName;
                    drawPdfPrintDialog.Document = PrintDocument;
                    // Print raises BeginPrint, then QueryPageSettings and PrintPage for each page,
                    // through the handlers wired in the PrintDocument getter.
                    PrintDocument.Print();
                }
            }
        }

        /// <summary>
        /// The single wrapped document that every forwarding member, loader and print handler works
        /// on; loaders replace it and Dispose clears it.
        /// </summary>
        PdfDocumentBase m_document;
        bool m_isDocLoaded;
        /// <summary>
        /// Scaling mode read by RenderPrintPage and also passed to the renderer.
        /// </summary>
        PdfPrintPageScaling printScale;
        bool m_needCustomLandscape;
        /// <summary>
        /// Converts page sizes from points to pixels for orientation and scaling decisions.
        /// </summary>
        PdfUnitConvertor m_manager = new PdfUnitConvertor();
        /// <summary>
        /// DPI ratios stay at 1 until OnBeginPrint measures the screen.
        /// </summary>
        float m_dpiX = 1f;
        float m_dpiY = 1f;
        static bool m_enableFontCache = true;
    }
}
