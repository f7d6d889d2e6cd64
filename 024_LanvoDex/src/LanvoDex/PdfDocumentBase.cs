/*
 * Base for a PDF document object that holds the shared document state: sections, the page
 * collection, the catalog, the cross-reference table, security, font caches, layers and conversion
 * options. Most of this state is exposed through properties that create their backing object the
 * first time they are read. Some of these lazy properties also write an entry into the catalog
 * when they create their object (JavaScripts, Layers), and Pages passes CrossTable into its
 * collection, so catalog and crossTable must already be set before they are read. GetUsedFonts and
 * Split both work through Pages. Derived classes supply forms, attachments, bookmarks,
 * conformance, cloning and signature checks through the abstract members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Text;

namespace LanvoDex
{
    /// <summary>
    /// PdfDocumentBase is the base class of PdfDocument and PdfNewDocument that 
    /// represents PDF as a whole.
    /// </summary>
    [LicenseProvider(typeof(Spire.License.LicenseProvider))]
    public abstract partial class PdfDocumentBase : IDisposable
    {
        #region Constant
        /// <summary>
        /// Page margin used when PageSettings builds its default settings object on first read.
        /// </summary>
        internal const float DefaultMargin = 40f;
        #endregion

        #region TempFile
        /// <summary>
        /// Indicates if it needs to convert XPS to Image.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetToXpsOptions method instead.")]
        internal bool ToXpsOptionsEnabled = false;
        /// <summary>
        /// Indicates if it needs to convert XPS to Pdf.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetXpsToPdfOptions method instead.")]
        internal bool XpsToPdfOptionsEnabled;
        /// <summary>
        /// Read only by WriteWarning; when true, WriteWarning returns false even when the license
        /// check fails.
        /// </summary>
        internal bool SuppressWarnings = false;
        #endregion

        /// <summary>
        /// Returned as-is by Sections with no lazy creation, so Sections yields null until a
        /// derived class assigns this field.
        /// </summary>
        protected PdfSectionCollection m_sections;
        private PdfObjectTable pdfObjects;
        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetToHtmlOptions method instead.")]
        private LanvoDex.Implementation.Exporting.PdfToHtml.PdfToHtmlParameter htmlParameter = null;
        private PdfFontCache documentFontCache;
        private LanvoDex.Security.PdfSecurity security;
        private OptionalContentMembership currentSavingObj;
        private PdfCatalog catalog;
        /// <summary>
        /// Built on first read of Pages; protected so a derived class can assign its own
        /// collection, which Pages then returns unchanged.
        /// </summary>
        protected LanvoDex.Widget.PdfPageCollection MPages;
        private LanvoDex.Actions.PdfDocumentActions documentActions;
        /// <summary>
        /// Passed into the page and layer collections, and used by Layers to resolve an existing
        /// catalog entry into a dictionary.
        /// </summary>
        internal PdfCrossTable crossTable;
        private LanvoDex.PdfDocumentInformation documentInformation;
        private string cachedText;
        private LanvoDex.PdfFileInfo fileInfo;
        /// <summary>
        /// Created on first read of DisposeObjects, so an empty list is never allocated for
        /// documents that register nothing.
        /// </summary>
        private List<System.IDisposable> disposables;
        /// <summary>
        /// Filled once by UsedFonts and reused on later reads, so the pages are not scanned again
        /// after the first read.
        /// </summary>
        private List<LanvoDex.Graphics.Fonts.PdfUsedFont> usedFonts;
        internal PdfPageSettings pageSettings;
        private PdfDocumentTemplate template = null;
        private Dictionary<PdfPageBase, object> pageData;
        /// <summary>
        /// Static, so one collection is shared by every document instance; access goes through
        /// PrivateFonts under privateFontsLock.
        /// </summary>
        internal static PrivateFontCollection privateFonts;
        private Spire.License.LicenseInfo licenseInfo;
        private LanvoDex.Graphics.Layer.PdfLayerCollection layers;
        private ZalviTraOptions convertOptions;
        /// <summary>
        /// Backing delegate for DocumentSaved; the event accessors replace it with compare-and-swap
        /// rather than a lock.
        /// </summary>
        private DocumentSavedHandler documentSavedHandler;
        /// <summary>
        /// Static, like privateFonts, so a single lock guards the shared collection across all
        /// instances.
        /// </summary>
        private static object privateFontsLock = new object();
        private Spire.License.InternalLicense internalLicense;

        /// <summary>
        /// Gets or sets PdfConformanceLevel
        /// </summary>
        public abstract PdfConformanceLevel Conformance { get; set; }

        /// <summary>
        /// Gets an Attachments in the document
        /// </summary>
        public abstract LanvoDex.Attachments.PdfAttachmentCollection Attachments { get; }

        /// <summary>
        /// Gets or sets the default color space for document content.
        /// </summary>
        public abstract LanvoDex.Graphics.PdfColorSpace ColorSpace { get; set; }

        /// <summary>
        /// Gets the PdfForm of this document.
        /// </summary>
        public abstract LanvoDex.Fields.PdfForm Form { get; }

        /// <summary>
        /// Gets or sets the page label.
        /// </summary>
        public abstract LanvoDex.PdfPageNumber PageLabel { get; set; }

        /// <summary>
        /// Gets a document bookmarks.
        /// </summary>
        public abstract LanvoDex.Bookmarks.PdfBookmarkCollection Bookmarks { get; }       

        /// <summary>
        /// Determine if document was loaded from encrypted file.
        /// </summary>
        internal abstract bool WasEncrypted { get; }

        [Obsolete("This property may be removed in the future, please use ConverterOptions.SetToHtmlOptions method instead.")]
        internal LanvoDex.Implementation.Exporting.PdfToHtml.PdfToHtmlParameter SetPdfToHtmlParameter
        {
            get{ return htmlParameter; }
            set{ htmlParameter = value; }
        }

        /// <summary>
        /// Creates a default options object on first read; assigning null makes the next read
        /// create a fresh default again.
        /// </summary>
        internal ZalviTraOptions ConvertOptions
        {
            get
            {
                if (convertOptions == null)
                {
                    convertOptions = new ZalviTraOptions();
                }
                return convertOptions;
            }
            set
            {
                convertOptions = value;
            }
        }

        internal event DocumentSavedHandler DocumentSaved
        {
            add
            {
                // Lock-free add: read the current delegate, build the combined one, and publish it
                // only if no other thread changed the field in between.
                DocumentSavedHandler current = documentSavedHandler;
                DocumentSavedHandler previous;
                do
                {
                    previous = current;
                    DocumentSavedHandler combined = (DocumentSavedHandler)Delegate.Combine(previous, value);
                    // CompareExchange stores combined only if the field still equals previous, and
                    // returns whatever the field held. If another thread added a handler
                    // meanwhile, current differs from previous and the loop retries on top of that
                    // newer delegate, so neither handler is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref documentSavedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                DocumentSavedHandler current = documentSavedHandler;
                DocumentSavedHandler previous;
                do
                {
                    previous = current;
                    // Delegate.Remove drops the last matching occurrence of value; if value is not
                    // in the list, the same delegate comes back and the exchange simply rewrites
                    // it.
                    DocumentSavedHandler reduced = (DocumentSavedHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref documentSavedHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Returns true only when the license check fails, licenseValid is true and
        /// SuppressWarnings is false; each earlier check short-circuits to false.
        /// </summary>
        internal bool WriteWarning
        {
            get
            {
                if (LicenseResolver.IsLicenseValid(InternalLicense))
                {
                    return false;
                }
                if (!licenseValid)
                {
                    return false;
                }
                return !SuppressWarnings;
            }
        }

        /// <summary>
        /// Returns an array of Pdf.Graphics.PdfUsedFont that represents values of each font
        /// used in the document.
        /// </summary>
        public LanvoDex.Graphics.Fonts.PdfUsedFont[] UsedFonts
        {
            get
            {
                if (usedFonts == null)
                {
                    usedFonts = GetUsedFonts();
                }
                // ToArray hands out a copy on each read, so a caller changing the array does not
                // alter the cached list.
                return usedFonts.ToArray();
            }
        }

        internal PdfFontCache DocumentFontCache
        {
            get { return documentFontCache; }
        }

        /// <summary>
        /// Gets a Sections in the document
        /// </summary>
        public PdfSectionCollection Sections
        {
            get
            {
                return m_sections;
            }
        }

        /// <summary>
        /// Gets a PageSettings.
        /// </summary>
        public PdfPageSettings PageSettings
        {
            get
            {
                // The default settings get a 40-point margin and this document as owner; an object
                // assigned through the setter is stored as given, and its owner is not set here.
                if (pageSettings == null)
                {
                    pageSettings = new PdfPageSettings(DefaultMargin);
                    pageSettings.OwnerDocument = this;
                }
                return pageSettings;
            }
            set
            {
                // Null is rejected here, whereas Template and FileStructure accept null and
                // rebuild a default object on the next read.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                pageSettings = value;
            }
        }

        public PdfDocumentTemplate Template
        {
            get
            {
                // Lazy default; after assigning null, the next read creates a new empty template.
                if (template == null)
                {
                    template = new PdfDocumentTemplate();
                }
                return template;
            }
            set
            {
                template = value;
            }
        }

        /// <summary>
        /// Gets a document pages.
        /// </summary>
        public LanvoDex.Widget.PdfPageCollection Pages
        {
            get
            {
                if (MPages == null)
                {
                    // The collection is bound to CrossTable as it stands at this first read, and
                    // later reads return that same instance.
                    MPages = new LanvoDex.Widget.PdfPageCollection(this, CrossTable);
                }
                return MPages;
            }
        }

        internal Spire.License.InternalLicense InternalLicense { get => internalLicense; set => internalLicense = value; }

        /// <summary>
        /// Walks every page and records one entry per font per page, only for pages that are
        /// PdfPageWidget. For example, two widget pages using the same three fonts give six
        /// entries, because a font is not merged across pages. On pages of other types GetFonts is
        /// still called, but nothing is added.
        /// </summary>
        private List<LanvoDex.Graphics.Fonts.PdfUsedFont> GetUsedFonts()
        {
            List<LanvoDex.Graphics.Fonts.PdfUsedFont> list = new List<LanvoDex.Graphics.Fonts.PdfUsedFont>();
            LanvoDex.Widget.PdfPageCollection pages = Pages;
            foreach (PdfPageBase item in pages)
            {
                LanvoDex.Graphics.PdfFontBase[] array = item.GetFonts();
                LanvoDex.Graphics.PdfFontBase[] array2 = array;
                foreach (LanvoDex.Graphics.PdfFontBase pdfFontBase in array2)
                {
                    if (item is PdfPageWidget)
                    {
                        list.Add(new LanvoDex.Graphics.Fonts.PdfUsedFont(pdfFontBase, item as PdfPageWidget));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Gets or sets a PDF security.
        /// </summary>
        public LanvoDex.Security.PdfSecurity Security
        {
            get
            {
                if (security == null)
                {
                    security = new LanvoDex.Security.PdfSecurity();
                }
                return security;
            }
        }

        internal static bool IsSecurityGranted
        {
            get
            {
                bool result = false;
                // An unrestricted SecurityPermission demand succeeds only when the caller holds
                // full trust.
                System.Security.Permissions.SecurityPermission securityPermission = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.PermissionState.Unrestricted);
                try
                {
                    // A SecurityException leaves result false; any other exception from the demand
                    // propagates to the caller.
                    securityPermission.Demand();
                    result = true;
                }
                catch (System.Security.SecurityException)
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the document information.
        /// </summary>
        public virtual PdfDocumentInformation DocumentInformation
        {
            get
            {
                if (documentInformation == null)
                {
                    // The getter returns whatever the field holds after this call; it does not
                    // check the value again.
                    this.InitializeDocumentInformation();
                }
                return documentInformation;
            }
        }

        /// <summary>
        /// Gets a document viewer preferences.
        /// </summary>
        public PdfViewerPreferences ViewerPreferences
        {
            get
            {
                // Viewer preferences live on the catalog rather than in a field, so the first read
                // creates them against the catalog and every read returns the catalog's copy.
                if (catalog.GetViewerPreferences() == null)
                {
                    catalog.SetViewerPreferences(new PdfViewerPreferences(catalog));
                }
                return catalog.GetViewerPreferences();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                catalog.SetViewerPreferences(value);
            }
        }

        public PdfCompressionLevel CompressionLevel
        {
            get { return compressionLevel; }
            set { compressionLevel = value; }
        }

        /// <summary>
        /// Gets or sets the object that performs additional custom processes when loading/exporting data from/to the document file/stream.
        /// </summary>
        public PdfFileInfo FileStructure
        {
            get
            {
                if (fileInfo == null)
                {
                    // The back-reference to this document is set only on the instance created
                    // here; an object assigned through the setter keeps its own DocumentBase.
                    fileInfo = new PdfFileInfo();
                    fileInfo.DocumentBase = this;
                }
                return fileInfo;
            }
            set
            {
                fileInfo = value;
            }
        }

        public LanvoDex.Actions.PdfDocumentActions JavaScripts
        {
            get
            {
                if (documentActions == null)
                {
                    // On first access, the actions object is built over the catalog and its
                    // element is stored in the catalog under a fixed key. Later reads return the
                    // cached object without touching the catalog again.
                    documentActions = new LanvoDex.Actions.PdfDocumentActions(Catalog);
                    Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16), ((IPdfWrapper)documentActions).GetElement());
                }
                return documentActions;
            }
        }

        internal static PrivateFontCollection PrivateFonts
        {
            get
            {
                PrivateFontCollection result = null;
                object lockObject = privateFontsLock;
                bool lockTaken = false;
                try
                {
                    // Enter with the lockTaken flag behaves like a lock statement: if Enter throws
                    // before the lock is acquired, the finally block does not call Exit on a lock
                    // that is not held.
                    System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                    // The null test runs inside the lock, so two threads reading at once cannot
                    // each create a collection.
                    if (privateFonts == null)
                    {
                        privateFonts = new PrivateFontCollection();
                    }
                    result = privateFonts;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(lockObject);
                    }
                }
                return result;
            }
        }

        internal PdfObjectTable PdfObjects
        {
            get { return pdfObjects; }
        }

        internal OptionalContentMembership CurrentSavingObj
        {
            get { return currentSavingObj; }
            set { currentSavingObj = value; }
        }

        internal PdfCrossTable CrossTable
        {
            get { return crossTable; }
        }

        internal PdfCatalog Catalog
        {
            get { return catalog; }
        }

        internal List<IDisposable> DisposeObjects
        {
            get
            {
                if (disposables == null)
                {
                    disposables = new List<IDisposable>();
                }
                return disposables;
            }
        }

        internal LanvoDex.Graphics.Layer.PdfLayerCollection Layers
        {
            get
            {
                // Stays default (null) when a new layer collection is created; it is only filled
                // when an existing catalog entry is resolved.
                PdfDictionary dictionary = default(PdfDictionary);
                if (layers == null)
                {
                    // With no layer entry in the catalog, an empty collection is created and its
                    // element is written into the catalog, so a later save includes it.
                    if (!Catalog.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1)))
                    {
                        layers = new LanvoDex.Graphics.Layer.PdfLayerCollection(this, crossTable);
                        Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1), ((IPdfWrapper)layers).GetElement());
                    }
                    else
                    {
                        // An existing entry may be an indirect reference, so it is resolved
                        // through the cross table first; the as-cast gives null if the resolved
                        // object is not a dictionary.
                        dictionary = (crossTable.ResolveReference(Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1))) as PdfDictionary);
                        layers = new LanvoDex.Graphics.Layer.PdfLayerCollection(dictionary, this, crossTable);
                    }
                }
                return layers;
            }
        }

        /// <summary>
        /// Splits the document to single pages and save them to the specified file names.
        /// </summary>
        /// <param name="destFilePattern">The filename pattern like "xxx_{0}.pdf" or "xxx_{0}_{1}.pdf".</param>
        /// <remarks>
        /// destFilePattern must contain {0}, it will be replaced with starting-index.
        /// </remarks>
        public void Split(string destFilePattern)
        {
            // With startNumber 0, page i is saved using index i in the pattern.
            Split(destFilePattern, 0);
        }

        /// <summary>
        /// Splits the document by ranges and save them to the specified file names.
        /// </summary>
        /// <param name="destFilePattern">The filename pattern like "xxx_{0}.pdf" or "xxx_{0}_{1}.pdf".</param>
        /// <param name="startNumber">The index will be started when generate PDF file names.</param>
        /// <remarks>
        /// destFilePattern must contain {0}, it will be replaced with starting-index.
        /// </remarks>
        public void Split(string destFilePattern, int startNumber)
        {
            if (destFilePattern == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
            }
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15), System.Text.RegularExpressions.RegexOptions.None);
            // A pattern that fails the regex test is rebuilt around its last '.', keeping the name
            // part and the extension part separate.
            if (!regex.Match(destFilePattern).Success)
            {
                // For example, "out.pdf" gives num 3, which yields name part "out" and extension
                // ".pdf" (Substring(3, 4)). A name with no dot is used whole, with no extension
                // part.
                int num = destFilePattern.LastIndexOf('.');
                if (num < 0)
                {
                    destFilePattern = string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15), destFilePattern, LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
                }
                else
                {
                    destFilePattern = string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15), destFilePattern.Substring(0, num), LanvoDex.Actions.PdfNamedAction.DecodeString("", 15), destFilePattern.Substring(num, destFilePattern.Length - num));
                }
            }
            int num2 = 0;
            int count = Pages.Count;
            // One output file per page. For example, 3 pages with startNumber 1 write files
            // formatted with 1, 2 and 3.
            while (num2 < count)
            {
                PdfNewDocument pdfNewDocument = new PdfNewDocument { };
                // When the catalog has this entry, it is copied into each single-page document so
                // every output carries the same value.
                if (Catalog.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)))
                {
                    pdfNewDocument.Catalog.SetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15), Catalog.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)));
                }
                pdfNewDocument.ImportPage(this, num2);
                pdfNewDocument.Save(string.Format(destFilePattern, num2 + startNumber));
                // Each single-page document is closed right after saving, so only one is open at a
                // time.
                pdfNewDocument.Close();
                num2++;
            }
        }     

        /// <summary>
        /// The function returns a new PdfDocument as a copy of the original.
        /// </summary>
        /// <returns>Object</returns>
        public abstract object Clone();

        /// <summary>
        /// Gets the PdfForm of this document.
        /// </summary>
        /// <returns>PdfForm</returns>
        internal abstract LanvoDex.Fields.PdfForm GetForm();

        /// <summary>
        /// Verifies signature.
        /// </summary>
        /// <param name="signName">The name of signature.</param>
        /// <returns>true if signature is valid.</returns>
        internal abstract bool VerifySignature(string signName);

        /// <summary>
        /// Adds the fields from the old document to the new page.
        /// </summary>
        /// <param name="newPage">The new page.</param>
        /// <param name="fields">The fields from the old page.</param>
        internal abstract void AddFields(PdfDocumentBase ldDoc, PdfPageBase newPage, List<LanvoDex.Fields.PdfField> fields);

        /// <summary>
        /// Like AddFields, takes the source document separately from the page; the destinations
        /// list is supplied by the caller and passed to the implementation.
        /// </summary>
        internal abstract PdfPageBase ClonePage(PdfDocumentBase ldDoc, PdfPageBase page, List<PdfArray> destinations);
    }
}
