/*
 * Shows Word, Excel, PowerPoint and PDF documents in a scrollable Windows Forms control. Loading
 * picks a file type from the extension or by sniffing the stream and creates the matching library
 * object. InitializeForFileType then starts a background LoadAction, and each rendered page is
 * marshalled to the UI thread with Invoke and handed to a Show...Page method: the first page
 * builds the DocumentPagePanel, and the last sets isLoaded and calls OnDocumentLoaded. Scrolling
 * goes through native scroll-bar calls in WndProc and SetScrollValue, which store verticalPosition
 * and horizontalPosition for OnPaint. Zoom, navigation flags, printing and saving to PDF or XPS
 * all read the same pagePanel and zoomFactor state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Spire.OfficobvoVia.Forms
{
    /// <summary>
    /// LicenseManager.IsValid in CheckLicense finds this type's license through the LicenseProvider
    /// attribute. The members of LorviRioDocumentView are grouped in the region further down.
    /// </summary>
    [ToolboxBitmap(typeof(DocumentViewer), "DocumentViewer.bmp")]
    [LicenseProvider(typeof(Spire.License.LicenseProvider))]
    public class DocumentViewer : ScrollableControl, LorviRioDocumentView
    {
        #region Public Event

        /// <summary>
        /// Raised from the background loader for each rendered PDF page or slide.
        /// InitializeForFileType changes which of OnPdfPageImagePainted or OnSlideImagePainted
        /// handles it, so one event carries both kinds of page.
        /// </summary>
        internal event PageImagePaintedHandler PdfPageImagePainted;
        internal event FoundCharHandler FoundCharEvent;

        #endregion
        #region Constant

        internal const int PageSpacing = 12;
        internal const int ZipEndSignature = 101010256;
        /// <summary>
        /// Message codes compared with Message.Msg in WndProc to intercept resizing, scroll-bar and
        /// mouse-wheel messages.
        /// </summary>
        private const int WmSize = 5;
        private const int WmHScroll = 276;
        private const int WmVScroll = 277;
        private const int WmMouseWheel = 522;
        #endregion
        #region Member variable

        /// <summary>
        /// Static, so this license flag is shared by every DocumentViewer instance. CheckLicense
        /// clears it only for a ProductUsingRight license, and ApplyLicense passes the license's
        /// own type only while it is false.
        /// </summary>
        private static bool writeWarning = true;

        /// <summary>
        /// Also static. MarkWarningShown sets it; OnDocumentLoaded and InitializeForFileType reset
        /// it. Together with writeWarning it decides WriteWarning and ShouldShowWarning.
        /// </summary>
        private static bool warningShown = false;

        private IContainer components = null;

        /// <summary>
        /// Holds whatever LicenseManager.IsValid returned in CheckLicense, possibly null. Every
        /// save and view path casts it to LicenseInfo before passing it to ApplyLicense.
        /// </summary>
        private System.ComponentModel.License license;

        /// <summary>
        /// Pdf Document
        /// </summary>
        private LanvoDex.PdfDocument pdfDocument;

        /// <summary>
        /// Word Document
        /// </summary>
        private WelriTec.Document wordDocument;

        /// <summary>
        /// Excel Document
        /// </summary>
        private MellaRio.Workbook workbook;

        /// <summary>
        /// Powerpoint Document
        /// </summary>
        private Spire.Presentation.Presentation presentation;

        internal WelriTec.FileFormat documentFormat;

        /// <summary>
        /// Stores the count of pages in the loaded document
        /// </summary>
        private int pageCount = 0;

        /// <summary>
        /// Eight-byte headers, compared byte for byte with the first eight bytes of a stream by the
        /// Is...Signature helpers. DetectFileType tests the compound header first, then the PDF
        /// header, then the RTF header.
        /// </summary>
        private static readonly byte[] CompoundSignature = new byte[] { 208, 207, 17, 224, 161, 177, 26, 225 };
        private static readonly byte[] PdfSignature = new byte[] { 37, 80, 68, 70, 45, 49, 46, 53 };
        private static readonly byte[] RtfSignature = new byte[] { 123, 92, 114, 116, 102, 49, 92, 97 };

        /// <summary>
        /// Represents the path of the opened document
        /// </summary>
        internal string filePath = string.Empty;
        /// <summary>
        /// Represents the current page number.
        /// </summary>
        internal int currentPage = 1;
        /// <summary>
        /// Replaced by the Word data's page source when the first Word page reaches ShowWordPage.
        /// </summary>
        internal PageSource pageSource = new PageSource();
        /// <summary>
        /// Holds the zoom value for the pages at the draw time.
        /// </summary>
        private double zoomFactor = 1;
        /// <summary>
        /// During continuous scrolling, page margin is required to show the borders of the pages.
        /// </summary>
        private int pageMargin = 8;
        internal double baseZoom = 1;
        /// <summary>
        /// Holds one PageRenderer per page and does the layout and painting. It stays null until
        /// the first rendered page arrives, and several members treat null as "no document": they
        /// return early or report zero.
        /// </summary>
        private DocumentPagePanel pagePanel;
        private DocumentPagePanel previousPagePanel;
        private ZoomMode zoomMode;
        /// <summary>
        /// SetPages sets this to false. When it is true, CurrentPageNumber and
        /// UpdateNavigationButtons work from pageCount instead of the scroll position.
        /// </summary>
        private bool isContinuousMode;
        private FileType fileType;
        /// <summary>
        /// UpdateNavigationButtons writes these four flags. The GoTo...Page methods read them and
        /// do nothing while the matching flag is false.
        /// </summary>
        private bool canGoToFirstPage;
        private bool canGoToLastPage;
        private bool canGoToNextPage;
        private bool canGoToPreviousPage;
        /// <summary>
        /// PrintDialog for the DocumentViewer control.
        /// </summary>
        private PrintDialog printDialog;
        /// <summary>
        /// Print document for the DocumentViewer control.
        /// </summary>
        private PrintDocument printDocument;
        /// <summary>
        /// Counter to maintain the page number.
        /// </summary>
        private int printPageIndex = 0;
        /// <summary>
        /// Starting page.
        /// </summary>
        internal int printFromPage = 0;
        /// <summary>
        /// Maintains the height of the document to be printed.
        /// </summary>
        internal float printPageHeight = 0;
        /// <summary>
        /// Last page to print.
        /// </summary>
        internal int printToPage = 0;
        /// <summary>
        /// Maintains the width of the document to be printed.
        /// </summary>
        internal float printPageWidth = 0;
        /// <summary>
        /// The public ZoomTo overloads set this. The next OnScrollUpdated then repaints and clears
        /// it, even if the visible page has not changed.
        /// </summary>
        private bool zoomRequested;
        /// <summary>
        /// InitializeForFileType creates and starts it. The first delivered page stops it, and
        /// Controls.Clear then removes it from the control.
        /// </summary>
        private LoadingIndicator loadingIndicator;
        /// <summary>
        /// While true, a left-button drag pans the view through OnMouseDown and OnMouseMove, and
        /// the cursor switches between the hand and grab shapes.
        /// </summary>
        internal bool handToolsEnabled = false;
        /// <summary>
        /// Set when the last page has been delivered; ResetDocumentState clears it. The Show...Page
        /// methods ignore further pages while it is true. RenderPage and RenderPages return cached
        /// page images only while it is true.
        /// </summary>
        internal bool isLoaded = false;
        /// <summary>
        /// Passed as IsHidden to the Word rendering parameters in LoadWordPages.
        /// </summary>
        private bool hiddenText;
        /// <summary>
        /// Created by AddProgressPanel and cleared by RemoveProgressPanel. Both run through
        /// BeginInvoke, so this field is updated only when the UI thread processes the queued call.
        /// </summary>
        private ProgressPanel progressPanel;
        internal static SearchStringStruct searchTerm;
        internal static bool isSearching;

        //search page;
        internal static int searchStartPage = 1;

        //for hand tool
        private int verticalScrollOffset;
        /// <summary>
        /// The highest vertical position SetScrollValue allows. SetScrollRange stores the range
        /// maximum minus the client height: a range of 3000 in a 600-pixel client gives 2400.
        /// </summary>
        private int maxVerticalScroll = 0;
        /// <summary>
        /// UpdateScrollBars sets this to the scaled content width minus the visible width, or 0
        /// when the content fits.
        /// </summary>
        private int maxHorizontalScroll = 0;
        /// <summary>
        /// The last clamped offsets stored by SetScrollValue and UpdateScrollBars. OnPaint
        /// translates the graphics by their negatives so the panel draws the visible slice.
        /// </summary>
        private float verticalPosition = 0;
        private float horizontalPosition = 0;
        internal Point scrollPosition = new Point();

        //cursor for hand tool
        internal Cursor handCursor = default(Cursor);
        internal Cursor grabCursor = default(Cursor);
        /// <summary>
        /// Starts at -1, so the first TryGetScrollChange call with the native bar at 0 or above
        /// counts as a change.
        /// </summary>
        private int lastVerticalValue = -1;
        private int lastHorizontalValue = -1;

        //for mouse swing
        internal Point mouseDownScreenPosition = new Point();
        #endregion

        /// <summary>
        /// Represents a value indicating whether the hand tool is enabled or not.
        /// </summary>
        public bool EnableHandTools
        {
            get { return handToolsEnabled; }
            set
            {
                handToolsEnabled = value;

                // Disabling the tool, or having no hand cursor, falls back to the arrow cursor.
                if (value && handCursor != null)
                {
                    base.Cursor = handCursor;
                }
                else
                {
                    base.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Write-only. LoadWordPages reads it when the next Word load renders, so it has to be set
        /// before loading to take effect.
        /// </summary>
        internal bool HiddenText
        {
            set { hiddenText = value; }
        }

        /// <summary>
        /// Represents a dialog to specify the printer settings.
        /// </summary>
        [Browsable(false)]
        public PrintDialog PrintDialog
        {
            // Only its PrinterSettings is used, and only when the PrintDocument getter builds a
            // new PrintDocument. OnEndPrint drops the reference after every print job.
            set
            {
                printDialog = value;
            }
        }
        /// <summary>
        /// Represents the print document that has the instructions that specify how to print the document.
        /// </summary>
        [Browsable(false)]
        public PrintDocument PrintDocument
        {
            // Builds the PrintDocument lazily, binds it to the dialog's PrinterSettings and wires
            // the four print handlers. OnEndPrint disposes it and nulls the field, so each print
            // job gets a fresh instance with its handlers attached once.
            get
            {
                if (printDialog == null)
                    printDialog = new PrintDialog();
                if (printDocument == null)
                {
                    printDocument = new PrintDocument();
                    printDocument.PrinterSettings = printDialog.PrinterSettings;
                    printDocument.BeginPrint += new PrintEventHandler(OnBeginPrint);
                    printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(OnQueryPageSettings);
                    printDocument.EndPrint += new PrintEventHandler(OnEndPrint);
                    printDocument.PrintPage += new PrintPageEventHandler(OnPrintPage);
                }

                return printDocument;
            }
        }

        /// <summary>
        /// Raises when current page number of the current document changes.
        /// </summary>
        public event PageNumberChangedEventHandler PageNumberChanged;

        /// <summary>
        /// Raises when document get loaded.
        /// </summary>
        public event DocumentOpenedEventHandler DocLoaded;

        /// <summary>
        /// Raises when document get unloaded.
        /// </summary>
        public event DocumentClosedEventHandler DocClosed;

        /// <summary>
        /// Raised when value of current zoom factor is changed.
        /// </summary>
        public event ZoomChangedEventHandler ZoomChanged;

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName
        {
            // Set by LoadFromFile once the file exists. A stream load leaves the previous value,
            // and closing the document does not clear it.
            get
            {
                return filePath;
            }
        }

        /// <summary>
        /// To update the buttons status.
        /// </summary>
        internal event GenericEventHandler NavigationButtonStatesChanged;
        /// <summary>
        /// Gets or sets currently loaded document.
        /// </summary>
        internal WelriTec.Document LoadedDocument
        {
            // Gives direct access to the Word document field. Setting it bypasses the loaders, so
            // no pages are rendered for the new value.
            get { return wordDocument; }
            set { wordDocument = value; }
        }

        /// <summary>
        /// Gets progress control of DocumentViewer.
        /// </summary>
        internal ProgressPanel ProgressControl
        {
            get { return progressPanel; }
        }
        /// <summary>
        /// Maintains the count of pages in the document loaded in the DocumentViewer
        /// control instance.
        /// </summary>
        internal int AltPageCount
        {
            // Gives direct access to pageCount. During loading that field counts the pages
            // delivered so far, not the document total.
            get { return pageCount; }
            set { pageCount = value; }
        }
        /// <summary>
        /// True only while the shared writeWarning flag is set and no warning has been marked
        /// shown. It is the instance form of ShouldShowWarning.
        /// </summary>
        internal bool WriteWarning
        {
            get
            {
                if (!writeWarning)
                    return false;
                if (warningShown)
                    return false;
                return true;
            }
        }
        internal static bool ShouldShowWarning()
        {
            if (!writeWarning) return false;
            if (warningShown) return false;
            return true;
        }
        /// <summary>
        /// Records a shown warning only while one is still pending. InitializeForFileType calls
        /// this and then resets both static flags before CheckLicense recomputes writeWarning.
        /// </summary>
        internal void MarkWarningShown()
        {
            if (WriteWarning)
            {
                try
                {
                    warningShown = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// Return Page information of all loaded pages.
        /// </summary>
        internal PageRenderer[] Pages
        {
            // Copies the panel's renderer list into a new array on each access, so indexing Pages
            // inside a loop copies the list every time. With no panel it returns an empty array.
            get
            {
                if (null != pagePanel)
                {
                    return pagePanel.PageItems.ToArray();
                }
                return new List<PageRenderer>().ToArray();
            }
        }

        /// <summary>
        /// Outside continuous mode this is PageIndex, the page under the current scroll offset. In
        /// continuous mode it is pageCount plus one.
        /// </summary>
        public int CurrentPageNumber
        {
            get
            {
                if (isContinuousMode)
                {
                    return pageCount + 1;
                }
                return PageIndex;
            }
        }
        /// <summary>
        /// Gets the current page index.
        /// </summary>
        internal int PageIndex
        {
            get
            {
                if (null != pagePanel)
                {
                    // Reads the live native vertical position, adds pageMargin and passes that
                    // offset to the panel's FindLastVisiblePage, converting the zero-based result
                    // to a one-based number. For example, position 1200 with margin 8 looks up
                    // offset 1208. Without a panel it falls back to currentPage.
                    ScrollInfo info = new ScrollInfo();
                    info.structSize = (uint)Marshal.SizeOf(info);
                    info.mask = Fmask.SIF_ALL;
                    NativeScrollMethods.GetScrollInfo(Handle, (int)ScrollBarType.Vertical, ref info);
                    int offset = (info.position + pageMargin);
                    return pagePanel.FindLastVisiblePage(offset) + 1;
                }
                else
                {
                    return currentPage;
                }
            }
        }

        /// <summary>
        /// Gets the total number of pages in the current document.
        /// </summary>
        public int PageCount
        {
            // Returns 0 until a panel exists. While pages are still arriving, pageCount holds the
            // number delivered so far, so this value grows to the total during loading.
            get
            {
                if (pagePanel == null)
                {
                    return 0;
                }
                return pageCount;
            }
        }

        public ZoomMode ZoomMode
        {
            get { return zoomMode; }
            // Stores the mode and, once pages exist, applies it at once through ApplyZoomMode.
            set
            {
                zoomMode = value;
                if (pagePanel != null && pagePanel.PageItems.Count > 0)
                {
                    ApplyZoomMode();
                }
            }
        }

        internal bool CanGoToFirstPage
        {
            get { return canGoToFirstPage; }
            set { canGoToFirstPage = value; }
        }

        internal bool CanGoToLastPage
        {
            get { return canGoToLastPage; }
            set { canGoToLastPage = value; }
        }

        internal bool CanGoToNextPage
        {
            get { return canGoToNextPage; }
            set { canGoToNextPage = value; }
        }

        internal bool CanGoToPreviousPage
        {
            get { return canGoToPreviousPage; }
            set { canGoToPreviousPage = value; }
        }
        /// <summary>
        /// Gets the mode of view.
        /// </summary>
        internal bool IsContinuousMode
        {
            get { return isContinuousMode; }
        }

        #region Methods

        public DocumentViewer()
        {
            InitializeComponent();
            BackColor = Color.FromArgb(255, 229, 229, 229);
            //cursor
            handCursor = new Cursor(new MemoryStream(ImageResources.HandCursor));
            grabCursor = new Cursor(new MemoryStream(ImageResources.DragHandCursor));

            // Double buffering reduces flicker. AutoScroll stays off because scrolling is handled
            // through native scroll-bar calls and OnPaint translations, not through the Forms
            // autoscroll layout.
            DoubleBuffered = true; // Reduce flickering
            AutoScroll = false;
        }

        /// <summary>
        /// The EventHandler-shaped signature lets it be wired directly to a button or menu click.
        /// Cancelling the dialog leaves the current document untouched. The chosen path goes
        /// through LoadFromFile's extension-based type detection.
        /// </summary>
        public void OpenFile(object sender, System.EventArgs e)
        {
            OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();

            fileDialog.Filter = "Office Files(*.docx;*.doc;*.xlsx;*.xls;*.pdf)|*.docx;*.doc;*.xlsx;*.xls;*.pdf|Word Document(*.docx;*.doc)|*.docx;*.doc|Excel Files(*.xlsx;*.xls)|*.xlsx;*.xls|Pdf Files(*.pdf)|*.pdf|All files (*.*)|*.*";
            fileDialog.Title = "Select a Pdf file.";

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                this.LoadFromFile(fileDialog.FileName);
            }
        }
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Guarded by the navigation flag, which UpdateNavigationButtons keeps in step with the
        /// scroll position. OnDocumentLoaded calls it after loading completes.
        /// </summary>
        public void GoToFirstPage()
        {
            if (CanGoToFirstPage)
            {
                GoToPage(1);
            }
        }

        /// <summary>
        /// Raises the event on the calling thread. During loading that is the background
        /// LoadAction, so subscribers must marshal to the UI thread, as OnPdfPageImagePainted and
        /// OnSlideImagePainted do with Invoke.
        /// </summary>
        internal void RaisePdfPageImagePainted(PageRenderData data)
        {
            if (PdfPageImagePainted != null)
            {
                PdfPageImagePainted(this, data);
            }
        }

        public void GoToLastPage()
        {
            if (CanGoToLastPage)
            {
                GoToPage(PageCount);
            }
        }

        /// <summary>
        /// Steps from CurrentPageNumber, which follows the scroll position, so each call moves one
        /// page on from wherever the user has scrolled to.
        /// </summary>
        public void GoToNextPage()
        {
            if (CanGoToNextPage)
            {
                GoToPage(CurrentPageNumber + 1);
            }
        }

        /// <summary>
        /// Sets the page cursor at a page denote by pageNumber.
        /// </summary>
        /// <param name="pageNumber"></param>
        public void GoToPage(int pageNumber)
        {
            // Returns without doing anything when there is no panel, the panel has no pages, or
            // the number is above the page count.
            if ((null == pagePanel) || (pagePanel.PageItems.Count <= 0) ||
                (pageNumber > pagePanel.PageItems.Count))
            {
                return;
            }
            // Scales the page's top edge, in unzoomed layout units, by the panel zoom to get the
            // scroll offset: a page starting at 2000 at zoom 1.5 scrolls to 3000, or to
            // maxVerticalScroll if that is lower. The cache is refreshed before the current page
            // because UpdateCurrentPage reads the verticalScrollOffset that UpdateScrollPosition
            // stores.
            RectangleF bounds = Pages[pageNumber - 1].PageBounds;
            double offset = bounds.Top * pagePanel.zoom;
            pagePanel.SetVerticalScroll((int)offset);
            this.SetScrollValue(ScrollBarType.Vertical, (int)offset);
            UpdateScrollPosition();
            UpdateCurrentPage();
            UpdateNavigationButtons();
        }

        public void GoToPreviousPage()
        {
            if (CanGoToPreviousPage)
            {
                GoToPage(CurrentPageNumber - 1);
            }
        }

        /// <summary>
        /// Drops the loaded document, resets both scroll bars and raises DocClosed.
        /// </summary>
        public void CloseDocument()
        {
            DisposeDocument(false);
        }

        internal void DisposeDocument(bool keepScrollBars)
        {
            ResetDocumentState(true, keepScrollBars);
        }

        /// <summary>
        /// Tears down the view only when a document object is held, but raises DocClosed in every
        /// case. Each loader calls this through ClearViewState before creating its document, so
        /// subscribers also receive DocClosed on every load.
        /// </summary>
        internal void ResetDocumentState(bool disposing, bool keepScrollBars)
        {
            if ((null != wordDocument) || (null != workbook) ||
                (null != pdfDocument) || (null != presentation))
            {
                isLoaded = false;
                pageCount = 0;
                zoomFactor = 1;
                if (null != pagePanel)
                {
                    pagePanel.PageItems.Clear();
                }
                UpdateNavigationButtons();
                // Removes child controls such as the loading indicator and progress panel. Pages
                // are not child controls: OnPaint draws them through pagePanel, which is emptied
                // but kept.
                Controls.Clear();
                if (!keepScrollBars)
                {
                    ResetScrollBars();
                }
                Refresh();
                scrollPosition = new Point(0, 1);
                // The document objects are released by nulling the fields, after the view has been
                // cleared and repainted.
                if (null != wordDocument)
                {
                    wordDocument = null;
                }
                if (null != workbook)
                {
                    workbook = null;
                }
                if (null != pdfDocument)
                {
                    pdfDocument = null;
                }
                if (null != presentation)
                {
                    presentation = null;
                }
            }
            if (null != DocClosed)
            {
                DocClosed(this, EventArgs.Empty);
            }
        }

        internal void ClearViewState(bool disposing)
        {
            ResetDocumentState(disposing, false);
        }

        /// <summary>
        /// FileType.Auto makes the three-argument overload detect the type from the stream's
        /// content.
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            LoadFromStream(stream, FileType.Auto);
        }
        public void LoadFromStream(Stream stream, FileType filetype)
        {
            LoadFromStream(stream, filetype, String.Empty);
        }
        public void LoadFromStream(Stream stream, FileType filetype, string password)
        {
            // format starts as Word's Auto. DetectFileType overwrites it with an enum value of the
            // detected library's own type, which the unboxing casts in the branches below expect.
            object format = WelriTec.FileFormat.Auto;
            if (filetype == FileType.UnKnow || filetype == FileType.Auto)
            {
                filetype = DetectFileType(stream, ref format);
            }
            fileType = filetype;
            // State is cleared after detection but before loading, so a failed load leaves the
            // viewer empty rather than showing the previous document.
            ClearViewState(false);
            // Detection may have read the header or the whole stream, so the position is rewound
            // before the library reads it.
            stream.Seek(0, SeekOrigin.Begin);
            try
            {
                if (filetype == FileType.Word)
                {
                    wordDocument = new WelriTec.Document();
                    wordDocument.LoadFromStream(stream, (WelriTec.FileFormat)format, password);
                }
                else if (filetype == FileType.Excel)
                {
                    workbook = new MellaRio.Workbook();
                    workbook.OpenPassword = password;
                    workbook.LoadFromStream(stream, (MellaRio.ExcelVersion)format);
                }
                else if (filetype == FileType.Ppt)
                {
                    presentation = new Spire.Presentation.Presentation();
                    presentation.LoadFromStream(stream, (Spire.Presentation.FileFormat)format);
                }
                else if (filetype == FileType.PDF)
                {
                    // A null password selects the PDF constructor without a password. The
                    // two-argument overload passes String.Empty, which goes to the password
                    // constructor.
                    if (password == null)
                    {
                        pdfDocument = new LanvoDex.PdfDocument(stream);
                    }
                    else
                    {
                        pdfDocument = new LanvoDex.PdfDocument(stream, password);
                    }
                }
                else
                {
                    throw new System.Exception("UnKnown file types");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown type, is rethrown as a plain Exception that
                // carries only the message, and InitializeForFileType is skipped.
                throw new Exception(ex.Message);
            }
            // Starts background rendering and returns before any page is shown. DocLoaded fires
            // later on the UI thread, once the last page has arrived.
            this.InitializeForFileType(filetype);
        }

        /// <summary>
        /// Takes the type from the extension first. An unlisted extension maps to UnKnow, which the
        /// four-argument overload resolves by sniffing the file's contents.
        /// </summary>
        public void LoadFromFile(string filePath)
        {
            LoadFromFile(filePath, (string)null);
        }
        public void LoadFromFile(string filePath, string password)
        {
            FileType type = FileType.UnKnow;
            string extension = Path.GetExtension(filePath);
            type = GetFileTypeFromExtension(extension);
            LoadFromFile(filePath, type, password);
        }
        public void LoadFromFile(string filePath, FileType type)
        {
            LoadFromFile(filePath, type, null);
        }
        public void LoadFromFile(string fileName, FileType type, string password)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("Cannot able to locate the specified file");
            }
            if (type == FileType.Auto || type == FileType.UnKnow)
            {
                // FileShare.ReadWrite lets detection open a file another process still has open
                // for writing. The stream is closed before the library reopens the file by name.
                using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The detected format is discarded here: file loads leave the format to each
                    // library, except that Word is told Auto.
                    object format = WelriTec.FileFormat.Auto;
                    type = DetectFileType(stream, ref format);
                }
            }
            // The path is recorded before loading, so FileName names the new file even if the load
            // below throws.
            this.filePath = fileName;
            fileType = type;
            ClearViewState(false);
            try
            {
                if (type == FileType.Word)
                {
                    wordDocument = new WelriTec.Document();
                    wordDocument.LoadFromFile(fileName, WelriTec.FileFormat.Auto, password);
                }
                else if (type == FileType.Excel)
                {
                    workbook = new MellaRio.Workbook();
                    workbook.OpenPassword = password;
                    workbook.LoadFromFile(fileName);
                }
                else if (type == FileType.Ppt)
                {
                    presentation = new Spire.Presentation.Presentation();
                    presentation.LoadFromFile(fileName, password);
                }
                else if (type == FileType.PDF)
                {
                    if (password == null)
                    {
                        pdfDocument = new LanvoDex.PdfDocument(fileName);
                    }
                    else
                    {
                        pdfDocument = new LanvoDex.PdfDocument(fileName, password);
                    }
                }
                else
                {
                    throw new System.Exception("UnKnown file types");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            this.filePath = fileName;
            this.InitializeForFileType(type);
        }

        /// <summary>
        /// Gets the Word file format based on the file name.
        /// </summary>
        internal WelriTec.FileFormat GetWordFormat(string fileName)
        {
            // Maps only the pdf and xps extensions, compared case-insensitively. Any other
            // extension, including none, throws ArgumentException, which TrySaveFile turns into a
            // false result.
            WelriTec.FileFormat format = WelriTec.FileFormat.Auto;

            string extension = Path.GetExtension(fileName).Replace(".", "");
            switch (extension.ToLower())
            {
                case "pdf":
                    format = WelriTec.FileFormat.PDF;
                    break;

                case "xps":
                    format = WelriTec.FileFormat.XPS;
                    break;

                default:
                    throw new ArgumentException("cannot be saved in this file format");
            }

            return format;
        }

        /// <summary>
        /// Gets the PDF file format based on the file name.
        /// </summary>
        internal LanvoDex.FileFormat GetPdfFormat(string fileName)
        {
            // Same mapping for the PDF library. The initial PDF value is either confirmed or
            // replaced, or the method throws.
            LanvoDex.FileFormat format = LanvoDex.FileFormat.PDF;

            string extension = Path.GetExtension(fileName).Replace(".", "");
            switch (extension.ToLower())
            {
                case "pdf":
                    format = LanvoDex.FileFormat.PDF;
                    break;

                case "xps":
                    format = LanvoDex.FileFormat.XPS;
                    break;

                default:
                    throw new ArgumentException("cannot be saved in this file format");
            }

            return format;
        }

        /// <summary>
        /// Gets the Excel file format based on the file name.
        /// </summary>
        internal MellaRio.FileFormat GetExcelFormat(string fileName)
        {
            // Same mapping for the spreadsheet library, whose XPS value is named XPSFile.
            MellaRio.FileFormat format = MellaRio.FileFormat.PDF;

            string extension = Path.GetExtension(fileName).Replace(".", "");
            switch (extension.ToLower())
            {
                case "pdf":
                    format = MellaRio.FileFormat.PDF;
                    break;

                case "xps":
                    format = MellaRio.FileFormat.XPSFile;
                    break;

                default:
                    throw new ArgumentException("cannot be saved in this file format");
            }

            return format;
        }

        /// <summary>
        /// Same mapping for presentations, whose XPS value is named Xps.
        /// </summary>
        internal Spire.Presentation.FileFormat GetPresentationFormat(string fileName)
        {
            Spire.Presentation.FileFormat format = Spire.Presentation.FileFormat.Auto;

            string extension = Path.GetExtension(fileName).Replace(".", "");
            switch (extension.ToLower())
            {
                case "pdf":
                    format = Spire.Presentation.FileFormat.PDF;
                    break;

                case "xps":
                    format = Spire.Presentation.FileFormat.Xps;
                    break;

                default:
                    throw new ArgumentException("cannot be saved in this file format");
            }

            return format;
        }

        /// <summary>
        /// Saves the document to a stream.
        /// </summary>
        /// <param name="stream"></param>
        public void SaveToStream(Stream stream, FileType type)
        {
            // Accepts only PDF or XPS. The first non-null document, checked in the order Word,
            // PDF, workbook, presentation, is saved. With no document loaded nothing is written
            // and no error is raised.
            if (stream == null)
            {
                throw new ArgumentNullException("\"stream\" parameters can't for null.");
            }
            if (type != FileType.PDF && type != FileType.XPS)
            {
                throw new ArgumentException("cannot be saved in this file format");
            }
            if (wordDocument != null)
            {
                // Uses the two-argument ApplyLicense, so the viewing flag is off: a viewer whose
                // writeWarning is still set passes null to the document instead of a license.
                ApplyLicense(wordDocument, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    wordDocument.SaveToStream(stream, WelriTec.FileFormat.PDF);
                else
                    wordDocument.SaveToStream(stream, WelriTec.FileFormat.XPS);
                return;
            }
            if (pdfDocument != null)
            {
                ApplyLicense(pdfDocument, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    pdfDocument.SaveToStream(stream, LanvoDex.FileFormat.PDF);
                else
                    pdfDocument.SaveToStream(stream, LanvoDex.FileFormat.XPS);
                return;
            }
            if (workbook != null)
            {
                ApplyLicense(workbook, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    workbook.SaveToStream(stream, MellaRio.FileFormat.PDF);
                else
                    workbook.SaveToStream(stream, MellaRio.FileFormat.XPSFile);
                return;
            }
            if (presentation != null)
            {
                ApplyLicense(presentation, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    presentation.SaveToFile(stream, Spire.Presentation.FileFormat.PDF);
                else
                    presentation.SaveToFile(stream, Spire.Presentation.FileFormat.Xps);
                return;
            }
        }

        /// <summary>
        /// Saves the current document as a file.
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveToFile(string fileName)
        {
            // The target format comes from the extension through GetFileTypeFromExtension, so
            // ".PDF" and ".xps" are accepted in any case. A name without an extension maps to
            // UnKnow and is rejected.
            if (fileName.Length == 0)
            {
                throw new ArgumentNullException("\"FileName\" parameters can't for empty.");
            }
            FileType type = GetFileTypeFromExtension(Path.GetExtension(fileName));
            if (type != FileType.PDF && type != FileType.XPS)
            {
                throw new ArgumentException("cannot be saved in this file format");
            }
            if (wordDocument != null)
            {
                ApplyLicense(wordDocument, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    wordDocument.SaveToFile(fileName, WelriTec.FileFormat.PDF);
                else
                    wordDocument.SaveToFile(fileName, WelriTec.FileFormat.XPS);
                return;
            }
            if (pdfDocument != null)
            {
                ApplyLicense(pdfDocument, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    pdfDocument.SaveToFile(fileName, LanvoDex.FileFormat.PDF);
                else
                    pdfDocument.SaveToFile(fileName, LanvoDex.FileFormat.XPS);
                return;
            }
            if (workbook != null)
            {
                ApplyLicense(workbook, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    workbook.SaveToFile(fileName, MellaRio.FileFormat.PDF);
                else
                    workbook.SaveToFile(fileName, MellaRio.FileFormat.XPSFile);
                return;
            }
            if (presentation != null)
            {
                ApplyLicense(presentation, (Spire.License.LicenseInfo)license);
                if (type == FileType.PDF)
                    presentation.SaveToFile(fileName, Spire.Presentation.FileFormat.PDF);
                else
                    presentation.SaveToFile(fileName, Spire.Presentation.FileFormat.Xps);
                return;
            }
        }

        /// <summary>
        /// Unlike SaveToFile, this reports failure by returning false instead of throwing, except
        /// for an empty name. ShowProgress and HideProgress only queue work with BeginInvoke, so
        /// when this runs on the UI thread the panel is added and removed after the save has
        /// returned.
        /// </summary>
        internal bool TrySaveFile(string fileName)
        {
            if (fileName.Length == 0)
            {
                throw new ArgumentNullException("\"FileName\" parameters can't for empty.");
            }
            try
            {
                if (wordDocument != null)
                {
                    ShowProgress();
                    ApplyLicense(wordDocument, (Spire.License.LicenseInfo)license);
                    wordDocument.SaveToFile(fileName, GetWordFormat(fileName));
                    HideProgress();
                }
                else if (pdfDocument != null)
                {
                    ShowProgress();
                    ApplyLicense(pdfDocument, (Spire.License.LicenseInfo)license);
                    pdfDocument.SaveToFile(fileName, GetPdfFormat(fileName));
                    HideProgress();
                }
                else if (workbook != null)
                {
                    ShowProgress();
                    ApplyLicense(workbook, (Spire.License.LicenseInfo)license);
                    workbook.SaveToFile(fileName, GetExcelFormat(fileName));
                    HideProgress();
                }
                else if (presentation != null)
                {
                    ShowProgress();
                    ApplyLicense(presentation, (Spire.License.LicenseInfo)license);
                    presentation.SaveToFile(fileName, GetPresentationFormat(fileName));
                    HideProgress();
                }
                // Returns true even when no document is loaded and nothing was saved.
                return true;
            }
            catch (System.Exception)
            {
                if (progressPanel != null)
                {
                    HideProgress();
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a single page of the currently loaded document.
        /// </summary>
        /// <param name="pageNumber">One based number of the page to return.</param>
        /// <returns>Image of the requested page.</returns>
        internal Image RenderPage(UInt16 pageNumber)
        {
            // For a loaded document, checks the one-based number against pageCount and returns the
            // cached image of that renderer. Before loading completes it falls back to opening
            // filePath as a Word document and rendering that page as a bitmap. It returns null
            // when no path is known.
            if (isLoaded)
            {
                if (pageNumber > pageCount || pageNumber < 1)
                {
                    throw new IndexOutOfRangeException("Page index is out of the range of the pages in the document");
                }
                return Pages[pageNumber - 1].PageImage;
            }
            if (String.IsNullOrEmpty(filePath))
            {
                return null;
            }
            // The temporary document is disposed by the using block once SaveToImages has returned
            // the image.
            using (WelriTec.Document document = new WelriTec.Document())
            {
                document.LoadFromFile(filePath);
                this.ApplyLicense(document, (Spire.License.LicenseInfo)license);
                return document.SaveToImages(pageNumber - 1, WelriTec.Documents.ImageType.Bitmap);
            }
        }

        /// <summary>
        /// Returns a page range of the currently loaded document.
        /// </summary>
        /// <param name="fromPage">Lower page range limit</param>
        /// <param name="toPage">Upper page range limit</param>
        /// <returns>List of pages as a result.</returns>
        internal Image[] RenderPages(UInt16 fromPage, UInt16 toPage)
        {
            if (isLoaded)
            {
                // The checks run only for a loaded document. Both bounds are one-based, must not
                // exceed pageCount, and fromPage must not be greater than toPage.
                if (fromPage > pageCount || toPage > pageCount || fromPage < 1)
                {
                    throw new IndexOutOfRangeException("Page index is out of the range of the pages in the document");
                }
                if (fromPage > toPage)
                {
                    throw new ArgumentException("StartIndex should be less than endindex");
                }
                int start = fromPage - 1;
                int count = toPage;
                if (pageCount < start + count)
                {
                    count = (pageCount - start);
                }
                int end;
                if (count == -1)
                {
                    end = pageCount;
                }
                else
                {
                    end = start + count;
                }
                List<Image> images = new List<Image>(end);
                for (int index = start; index < end; index++)
                {
                    images.Add(Pages[index].PageImage);
                }
                return images.ToArray();
            }
            if (String.IsNullOrEmpty(filePath))
            {
                return null;
            }
            // The same Word fallback as RenderPage, passing fromPage - 1 and toPage to
            // SaveToImages.
            using (WelriTec.Document document = new WelriTec.Document())
            {
                document.LoadFromFile(filePath);
                this.ApplyLicense(document, (Spire.License.LicenseInfo)license);
                return document.SaveToImages(fromPage - 1, toPage, WelriTec.Documents.ImageType.Bitmap);
            }
        }

        /// <summary>
        /// Writes both native bars, clamped by SetScrollValue, and then passes the unclamped y to
        /// the panel. Hand-tool panning and the panel's ViewChanged event both arrive here. It
        /// needs a panel, which exists once the first page has arrived.
        /// </summary>
        internal void ScrollToPosition(double x, double y)
        {
            this.SetScrollValue(ScrollBarType.Vertical, (int)y);
            this.SetScrollValue(ScrollBarType.Horizontal, (int)x);
            pagePanel.SetVerticalScroll((int)y);
            UpdateNavigationButtons();
            Invalidate();
        }
        /// <summary>
        /// Scales a point in layout units by the panel zoom and applies it to the Forms
        /// ScrollProperties. For example, (100, 400) at zoom 2 becomes (200, 800). An axis whose
        /// point is at or below the minimum, or whose scaled value is past the maximum, is set to
        /// 1. Exceptions from setting the values are swallowed.
        /// </summary>
        internal void ScrollToPointScaled(Point point)
        {
            if (null != pagePanel)
            {
                try
                {
                    int x = (int)(point.X * pagePanel.zoom);
                    int horizontal = 1;
                    if (point.X > HorizontalScroll.Minimum && x <= HorizontalScroll.Maximum)
                    {
                        horizontal = x;
                    }
                    int y = (int)(point.Y * pagePanel.zoom);
                    int vertical = 1;
                    if (point.Y > VerticalScroll.Minimum && y <= VerticalScroll.Maximum)
                    {
                        vertical = y;
                    }
                    HorizontalScroll.Value = horizontal;
                    HorizontalScroll.Value = horizontal;
                    VerticalScroll.Value = vertical;
                    VerticalScroll.Value = vertical;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Prints one page per call, centred on the sheet. The page's pixel size is read at 96 dpi
        /// and converted to hundredths of an inch, the unit of PageSettings.Bounds: 816 by 1056
        /// pixels becomes 8.5 and 11 inches, then 850 by 1100.
        /// </summary>
        protected virtual void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            // A call past the range returns at once. HasMorePages keeps its default of false, so
            // the job ends.
            if (printPageIndex >= printToPage)
            {
                return;
            }
            PageRenderer page = Pages[printPageIndex];
            Image image = page.PageImage;
            float width = (float)page.PageWidth;
            float height = (float)page.PageHeight;
            printPageWidth = e.PageSettings.Bounds.Width;
            printPageHeight = e.PageSettings.Bounds.Height;
            // ConvertToInches rounds to two decimals first, so the printed size moves in steps of
            // one hundredth of an inch.
            float printWidth = ConvertToInches(width, 96f) * 100f;
            float printHeight = ConvertToInches(height, 96f) * 100f;
            // A page larger than the sheet gets a negative offset and overhangs both edges
            // equally.
            float left = (printPageWidth - printWidth) / 2f;
            float top = (printPageHeight - printHeight) / 2f;
            // e.Graphics belongs to the printing system, which still uses it after this handler
            // (Mono draws the sheet from it), so it is not disposed here.
            Graphics graphics = e.Graphics;
            {
                // Saving and restoring the graphics state keeps the centring translation from
                // carrying over to whatever the printing system draws next.
                GraphicsState state = graphics.Save();
                graphics.TranslateTransform(left, top);
                graphics.DrawImage(image, new RectangleF(0, 0, printWidth, printHeight));
                graphics.Restore(state);
            }
            printPageIndex++;
            e.HasMorePages = printPageIndex < printToPage;
        }

        /// <summary>
        /// Runs before each page. A page wider than it is tall prints landscape when the paper's
        /// listed width is smaller than its height; every other case sets Landscape to false.
        /// </summary>
        protected virtual void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            if (printPageIndex < printToPage)
            {
                PageRenderer page = Pages[printPageIndex];
                PaperSize paperSize = e.PageSettings.PaperSize;
                if (page.PageWidth > page.PageHeight && paperSize.Width < paperSize.Height)
                {
                    e.PageSettings.Landscape = true;
                }
                else
                {
                    e.PageSettings.Landscape = false;
                }
            }
        }

        /// <summary>
        /// Converts the dialog's one-based FromPage into the zero-based printPageIndex. ToPage
        /// serves as an exclusive zero-based limit, which equals the one-based last page, so From 2
        /// and To 4 print indices 1 to 3, that is pages 2 to 4. A ToPage of zero or above PageCount
        /// prints through the last page.
        /// </summary>
        protected virtual void OnBeginPrint(object sender, PrintEventArgs e)
        {
            printFromPage = printDocument.PrinterSettings.FromPage;
            printToPage = printDocument.PrinterSettings.ToPage;
            if (printFromPage > 0)
                printPageIndex = printFromPage - 1;
            else
                printPageIndex = 0;
            if (printToPage <= 0 || printToPage > PageCount)
                printToPage = PageCount;
        }

        /// <summary>
        /// Disposing and nulling printDocument makes the next PrintDocument access build a new one.
        /// Dropping printDialog means a later job uses a fresh dialog's settings unless PrintDialog
        /// is set again.
        /// </summary>
        protected virtual void OnEndPrint(object sender, PrintEventArgs e)
        {
            if (printDialog != null)
                printDialog = null;
            if (printDocument != null)
            {
                printDocument.Dispose();
                printDocument = null;
            }
        }

        /// <summary>
        /// A non-positive dpi is replaced by 96. The result is rounded to two decimals.
        /// </summary>
        private float ConvertToInches(float value, float dpi)
        {
            if (dpi <= 0)
            {
                dpi = 96f;  //Default DPI resolution.
            }
            value = (float)(Math.Round((value / dpi), 2));
            return value;
        }

        /// <summary>
        /// Resizes the Image by the given factor.
        /// </summary>
        private Image ScaleImage(Image image, float factor)
        {
            // Rounds each dimension to the nearest pixel by adding 0.5 before truncating: 720 by
            // 540 scaled by 4/3 gives 960 by 720. The result is a new Bitmap, and the source image
            // is not changed.
            Size size = new Size((int)(image.Width * factor + 0.5), (int)(image.Height * factor + 0.5));

            Bitmap bitmap = new Bitmap(size.Width, size.Height);

            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.DrawImage(image, new Rectangle(0, 0, size.Width, size.Height));

            return (bitmap);
        }

        #region Implementation of LorviRioDocumentView

        /// <summary>
        /// Resets the document state and then runs the protected Dispose(true), which resets it
        /// again. The second reset finds no document and only raises DocClosed, so subscribers see
        /// DocClosed twice.
        /// </summary>
        public void Dispose()
        {
            DisposeDocument(true);
            Dispose(true);
        }

        /// <summary>
        /// Document state is reset whether or not disposing is true. The component container is
        /// disposed only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeDocument(true);
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the current scroll bar position if it has changed.
        /// </summary>
        private bool TryGetScrollChange(ref ScrollPosition position)
        {
            // Reads both native positions and reports a change only when either differs from the
            // values stored at the last reported change. Positions of 0 or below are stored as 1.
            // The vertical reading is passed to SetWidth and the horizontal one to SetHeight.
            ScrollInfo horizontalInfo = new ScrollInfo();
            horizontalInfo.structSize = (uint)Marshal.SizeOf(horizontalInfo);
            horizontalInfo.mask = Fmask.SIF_ALL;
            NativeScrollMethods.GetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref horizontalInfo);
            int horizontal = horizontalInfo.position;

            ScrollInfo verticalInfo = new ScrollInfo();
            verticalInfo.structSize = (uint)Marshal.SizeOf(verticalInfo);
            verticalInfo.mask = Fmask.SIF_ALL;
            NativeScrollMethods.GetScrollInfo(this.Handle, (int)ScrollBarType.Vertical, ref verticalInfo);
            int vertical = verticalInfo.position;

            if ((vertical != lastVerticalValue) || (horizontal != lastHorizontalValue))
            {
                if (vertical <= 0)
                {
                    vertical = 1;
                }
                if (horizontal <= 0)
                {
                    horizontal = 1;
                }
                ScrollPosition current = new ScrollPosition();
                current.SetWidth(vertical);
                current.SetHeight(horizontal);
                position = current;
                lastVerticalValue = vertical;
                lastHorizontalValue = horizontal;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used to send the PageNumberChanged notification.
        /// </summary>
        private void OnScrollUpdated()
        {
            // Runs after every scroll or wheel message. The position starts at 1 by 1 and is
            // replaced only when TryGetScrollChange reports a change; otherwise the method returns
            // without effect.
            ScrollPosition position = new ScrollPosition();
            position.SetWidth(1);
            position.SetHeight(1);

            if (!this.TryGetScrollChange(ref position))
            {
                return;
            }
            if (pagePanel == null)
            {
                return;
            }
            int page = pagePanel.FindLastVisiblePage(position.GetHeight()) + 1;
            pagePanel.SetVerticalScroll(position.GetHeight());
            // A new page, or a pending zoom request, triggers a repaint and clears zoomRequested.
            if (page != currentPage || zoomRequested)
            {
                zoomRequested = false;
                currentPage = page;
                this.Invalidate();
            }
            // PageNumberChanged fires on every detected change, even when the page stays the same.
            // UpdateNavigationButtons then raises it a second time.
            if (null != PageNumberChanged)
            {
                PageNumberChanged(this, null);
            }
            UpdateNavigationButtons();
            int y = position.GetHeight();
            int x = position.GetWidth();
            scrollPosition = new Point(x, y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Paints only when pages exist. If the scaled HorizontalPosition is narrower than the
            // client, it is centred: 600 at zoom 1 in an 800-pixel client shifts drawing 100
            // pixels to the right. Wider content is not shifted.
            if (null != pagePanel && pagePanel.PageItems.Count > 0)
            {
                //center horizontally
                int contentWidth = (int)(pagePanel.HorizontalPosition * zoomFactor);
                int clientWidth = this.ClientSize.Width;
                if (contentWidth > clientWidth)
                {
                    e.Graphics.TranslateTransform(0f, 0f);
                }
                else
                {
                    e.Graphics.TranslateTransform(((clientWidth - contentWidth) / 2), 0f);
                }

                // A negative vertical offset is treated as 0. PaintPages receives the same offsets
                // and zoom that the translation uses.
                float top;
                if (verticalPosition >= 0)
                {
                    top = verticalPosition;
                }
                else
                {
                    top = 0;
                }
                e.Graphics.TranslateTransform(-horizontalPosition, -top);
                pagePanel.PaintPages(e, top, horizontalPosition, ((float)zoomFactor));
                // Every paint recomputes the current page, which also raises PageNumberChanged
                // when there is a subscriber.
                UpdateCurrentPage();
            }
        }

        /// <summary>
        /// Handles resize, scroll and wheel messages itself, then passes every message on to
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            int message = m.Msg;
            int wParam;
            // On 64-bit processes, shifting the value left and then right by 32 keeps its low 32
            // bits as a sign-extended int. The low word of that int is the scroll-bar notification
            // code.
            if (IntPtr.Size == 8)
            {
                wParam = (int)((long)m.WParam << 32 >> 32);
            }
            else
            {
                wParam = (int)m.WParam;
            }
            int notification = wParam & 0xFFFF;

            // A resize re-evaluates whether the horizontal bar is needed and what range it has.
            if (message == WmSize)
            {
                UpdateScrollBars();
            }
            else if (message == WmHScroll || message == WmVScroll)
            {
                // Get scroll info
                ScrollInfo info = new ScrollInfo();
                info.structSize = (uint)Marshal.SizeOf(info);
                info.mask = Fmask.SIF_ALL;
                if (message == WmVScroll)
                {
                    NativeScrollMethods.GetScrollInfo(Handle, (int)ScrollBarType.Vertical, ref info);
                }
                else
                {
                    NativeScrollMethods.GetScrollInfo(Handle, (int)ScrollBarType.Horizontal, ref info);
                }

                // Line steps move 5 pixels. Page steps move by the current page's height, or for
                // the horizontal bar by the panel's HorizontalPosition, scaled by zoom. Thumb
                // tracking copies the live track position. The final thumb position and any other
                // code keep the position that GetScrollInfo returned.
                switch ((SBNotification)notification)
                {
                    case SBNotification.SB_LINEUP:
                        info.position -= 5; break;
                    case SBNotification.SB_LINEDOWN:
                        info.position += 5; break;
                    case SBNotification.SB_PAGEUP:
                        {
                            // CurrentPageNumber is one-based, so page - 1 indexes the renderers.
                            // Page 3 with a bounds height of 1100 at zoom 0.5 moves the position
                            // up by 550.
                            int page = CurrentPageNumber;
                            if (message == WmVScroll)
                            {
                                RectangleF bounds = Pages[page - 1].PageBounds;
                                info.position -= (int)(bounds.Height * zoomFactor); // Previous Page
                            }
                            else
                            {
                                info.position -= (int)(pagePanel.HorizontalPosition * zoomFactor);
                            }
                            break;
                        }
                    case SBNotification.SB_PAGEDOWN:
                        {
                            int page = CurrentPageNumber;
                            if (message == WmVScroll)
                            {
                                RectangleF bounds = Pages[page - 1].PageBounds;
                                info.position += (int)(bounds.Height * zoomFactor); //Next Page
                            }
                            else
                            {
                                info.position += (int)(pagePanel.HorizontalPosition * zoomFactor);
                            }
                            break;
                        }
                    case SBNotification.SB_THUMBPOSITION:
                        break;
                    case SBNotification.SB_THUMBTRACK:
                        info.position = info.trackPosition;
                        break;
                }
                // SetScrollValue clamps the new position to the stored limit and updates the
                // offset that OnPaint uses.
                if (message == WmVScroll)
                {
                    SetScrollValue(ScrollBarType.Vertical, info.position);
                }
                else
                {
                    SetScrollValue(ScrollBarType.Horizontal, info.position);
                }
                // Invoke called from the window procedure runs on the UI thread itself, so
                // OnScrollUpdated completes before the message reaches the base handler.
                this.Invoke(new ScrollUpdateHandler(OnScrollUpdated));
            }
            else if (message == WmMouseWheel)
            {
                ScrollInfo info = new ScrollInfo();
                info.structSize = (uint)Marshal.SizeOf(info);
                info.mask = Fmask.SIF_ALL;
                NativeScrollMethods.GetScrollInfo(Handle, (int)ScrollBarType.Vertical, ref info);
                // The wheel delta is in the high word of WParam, so the whole int takes its sign.
                // A negative value (the wheel turned toward the user) and zero scroll down 15
                // pixels; a positive value scrolls up 15.
                if (wParam <= 0)
                {
                    info.position += 15;
                }
                else
                {
                    info.position -= 15;
                }
                SetScrollValue(ScrollBarType.Vertical, info.position);
                this.Invoke(new ScrollUpdateHandler(OnScrollUpdated));
            }
            base.WndProc(ref m);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // Re-centres the loading indicator and the progress panel. The divisions are integer
            // divisions, so fractions are dropped before the values reach the double variables.
            if (this.loadingIndicator != null)
            {
                double top = (this.Height - loadingIndicator.Height) / 2;
                double left = (this.Width - loadingIndicator.Width) / 2;
                this.loadingIndicator.Left = (int)left;
                this.loadingIndicator.Top = (int)top;
                this.loadingIndicator.Refresh();
            }
            if (progressPanel != null)
            {
                double top = (this.Height - progressPanel.Height) / 2;
                double left = (this.Width - progressPanel.Width) / 2;
                this.progressPanel.Left = (int)left;
                this.progressPanel.Top = (int)top;
                this.progressPanel.Refresh();
            }
            base.OnSizeChanged(e);
        }

        private void UpdateScrollPosition()
        {
            // Caches the native positions. UpdateCurrentPage chooses the page from
            // verticalScrollOffset, so call this first after moving the vertical bar.
            scrollPosition = GetScrollPosition();
            verticalScrollOffset = scrollPosition.Y;
        }

        /// <summary>
        /// Current location of scroll bars.
        /// </summary>
        private Point GetScrollPosition()
        {
            // Returns the raw native positions, horizontal as X and vertical as Y, without
            // clamping.
            ScrollInfo horizontalInfo = new ScrollInfo();
            horizontalInfo.structSize = (uint)Marshal.SizeOf(horizontalInfo);
            horizontalInfo.mask = Fmask.SIF_ALL;
            NativeScrollMethods.GetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref horizontalInfo);
            int horizontal = horizontalInfo.position;

            ScrollInfo verticalInfo = new ScrollInfo();
            verticalInfo.structSize = (uint)Marshal.SizeOf(verticalInfo);
            verticalInfo.mask = Fmask.SIF_ALL;
            NativeScrollMethods.GetScrollInfo(this.Handle, (int)ScrollBarType.Vertical, ref verticalInfo);
            int vertical = verticalInfo.position;

            return new Point(horizontal, vertical);
        }

        /// <summary>
        /// Gets the scroll bar position.
        /// </summary>
        /// <param name="type">Scroll bar type V/H</param>
        /// <param name="position">Receives the position of the scroll bar.</param>
        /// <returns>Returns the complete scroll bar information in a struct.</returns>
        private ScrollInfo GetScrollBarInfo(ScrollBarType type, ref int position)
        {
            // Returns the full structure so callers can clamp to its minimum and maximum. Any
            // other bar type returns an empty structure and leaves position unchanged.
            if (type == ScrollBarType.Vertical)
            {
                ScrollInfo info = new ScrollInfo();
                info.structSize = (uint)Marshal.SizeOf(info);
                info.mask = Fmask.SIF_ALL;
                NativeScrollMethods.GetScrollInfo(this.Handle, (int)ScrollBarType.Vertical, ref info);
                position = info.position;
                return info;
            }
            else if (type == ScrollBarType.Horizontal)
            {
                ScrollInfo info = new ScrollInfo();
                info.structSize = (uint)Marshal.SizeOf(info);
                info.mask = Fmask.SIF_ALL;
                NativeScrollMethods.GetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref info);
                position = info.position;
                return info;
            }
            return new ScrollInfo();
        }

        /// <summary>
        /// Sets the scroll position.
        /// </summary>
        /// <param name="type">Scroll type Horizontal/Vertical</param>
        /// <param name="value">The value to be set as scroll position </param>
        internal void SetScrollValue(ScrollBarType type, float value)
        {
            // Clamps the value into 0 up to the bar's limit (maxVerticalScroll or
            // maxHorizontalScroll), writes only the position to the native bar, stores the clamped
            // float for OnPaint and invalidates. With a limit of 2400, 2600 becomes 2400 and -30
            // becomes 0. The vertical offset is stored only while pages exist; the horizontal
            // offset is stored in every case.
            ScrollInfo info = new ScrollInfo();
            info.structSize = (uint)Marshal.SizeOf(info);
            info.mask = Fmask.SIF_POS;
            if (type == ScrollBarType.Vertical)
            {
                if (value < 0)
                    value = 0;
                if (value > maxVerticalScroll)
                {
                    value = maxVerticalScroll;
                }
                // The native bar gets the truncated int, while the stored offset keeps the
                // fraction.
                info.position = ((int)(value));
                NativeScrollMethods.SetScrollInfo(this.Handle, (int)ScrollBarType.Vertical, ref info, true);
                if (pagePanel != null && pagePanel.PageItems.Count > 0)
                {
                    verticalPosition = value;
                    this.Invalidate();
                }
            }
            else if (type == ScrollBarType.Horizontal)
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > maxHorizontalScroll)
                {
                    value = maxHorizontalScroll;
                }
                info.position = ((int)(value));
                NativeScrollMethods.SetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref info, true);
                horizontalPosition = value;
                this.Invalidate();
            }
        }

        internal void UpdateScrollBars()
        {
            // Recalculates only the horizontal bar; SetScrollRange provides the vertical range.
            // The visible width is the smaller of this control's client width and its parent's,
            // and a control without a parent counts as 0 wide.
            if (null != pagePanel && pagePanel.PageItems.Count > 0)
            {
                // Calculate page size of horizontal scroll bar
                int contentWidth = (int)(pagePanel.ContentWidth * zoomFactor);
                int clientWidth = this.ClientSize.Width;
                int parentWidth = 0;
                Control parent = this.Parent;
                if (parent != null)
                {
                    parentWidth = this.Parent.ClientSize.Width;
                }
                if (parentWidth <= clientWidth)
                {
                    clientWidth = parentWidth;
                }
                ScrollInfo info = new ScrollInfo();
                info.structSize = (uint)Marshal.SizeOf(info);
                info.mask = Fmask.SIF_RANGE | Fmask.SIF_PAGE | Fmask.SIF_POS;

                // When the scaled content fits, the bar is hidden and the offsets are reset.
                // Otherwise the page size equals the content width and the scroll distance equals
                // the overflow: content 1000 and client 800 give maximum 1200, page 1000 and
                // maxHorizontalScroll 200.
                if (contentWidth <= clientWidth)
                {
                    maxHorizontalScroll = 0;
                    horizontalPosition = 0;
                    NativeScrollMethods.ShowScrollBar(this.Handle, (int)ScrollBarType.Horizontal, 0);
                }
                else
                {
                    int maximum = contentWidth - clientWidth + contentWidth;
                    info.minimum = 0;
                    info.maximum = maximum;
                    // The previous offset is rescaled to the new scroll distance, so an old
                    // maximum of 200 and a new one of 400 turn an offset of 50 into 100. A
                    // previous offset or maximum of zero restarts at 0.
                    if (horizontalPosition != 0 && maxHorizontalScroll != 0)
                    {
                        horizontalPosition = horizontalPosition * (maximum - contentWidth) / maxHorizontalScroll;
                    }
                    else
                    {
                        horizontalPosition = 0;
                    }
                    if (horizontalPosition > maximum)
                    {
                        horizontalPosition = maximum;
                    }
                    info.pageSize = (uint)contentWidth;
                    info.position = ((int)(horizontalPosition));
                    maxHorizontalScroll = maximum - contentWidth;
                    NativeScrollMethods.SetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref info, true);
                }
            }
            this.Invalidate();
        }

        internal void ResetScrollBars()
        {
            // Collapses both bars to a 0 to 1 range and zeroes the stored offsets. SetScrollRange
            // then recomputes the limits from that range.
            maxVerticalScroll = 0;
            verticalPosition = 0;
            this.SetScrollRange(ScrollBarType.Vertical, 0, 1);
            maxHorizontalScroll = 0;
            horizontalPosition = 0;
            this.SetScrollRange(ScrollBarType.Horizontal, 0, 1);
        }

        /// <summary>
        /// Sets the range for the scroll bars.(V/H)
        /// </summary>
        /// <param name="type">Scroll bar type</param>
        /// <param name="minimum">Minimum range</param>
        /// <param name="maximum">Maximum range</param>
        internal void SetScrollRange(ScrollBarType type, int minimum, int maximum)
        {
            // The page size is set to the client extent, so the thumb shows the visible share. The
            // horizontal limit stores the full maximum; UpdateScrollBars later replaces it when
            // pages exist.
            ScrollInfo info = new ScrollInfo();
            info.structSize = (uint)Marshal.SizeOf(info);
            info.minimum = 0;
            info.maximum = maximum;
            info.mask = Fmask.SIF_RANGE | Fmask.SIF_PAGE;
            if (type == ScrollBarType.Horizontal)
            {
                info.pageSize = (uint)this.ClientSize.Width;
                NativeScrollMethods.SetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref info, true);
                maxHorizontalScroll = maximum;
                this.Invalidate();
            }
            else if (type == ScrollBarType.Vertical)
            {
                info.pageSize = (uint)this.ClientSize.Height;
                // The vertical limit is the range minus the client height, so a range of 3000 in a
                // 600-pixel client lets the offset reach 2400.
                maxVerticalScroll = maximum - this.ClientSize.Height;
                NativeScrollMethods.SetScrollInfo(this.Handle, (int)ScrollBarType.Vertical, ref info, true);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Sets the scroll bar page size.
        /// </summary>
        /// <param name="type">Scroll bar type</param>
        /// <param name="page">Page size of the scroll bar.</param>
        internal void SetScrollPage(ScrollBarType type, int page)
        {
            ScrollInfo info = new ScrollInfo();
            info.structSize = (uint)Marshal.SizeOf(info);
            info.mask = Fmask.SIF_PAGE;
            if (type == ScrollBarType.Horizontal)
            {
                info.pageSize = (uint)page;
                NativeScrollMethods.SetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref info, true);
            }
            else if (type == ScrollBarType.Vertical)
            {
                NativeScrollMethods.SetScrollInfo(this.Handle, (int)ScrollBarType.Vertical, ref info, true);
            }
            NativeScrollMethods.GetScrollInfo(this.Handle, (int)ScrollBarType.Horizontal, ref info);
        }

        protected void OnParentSizeChanged(object sender, EventArgs e)
        {
            // OnDocumentLoaded hooks this to the outermost ancestor's SizeChanged. It rebuilds the
            // vertical range from the last page's bottom edge at the current zoom plus pageMargin
            // (bottom 5000 at zoom 0.8 with margin 8 gives 4008). It then reapplies the stored
            // offset so the new limit clamps it, and refreshes the horizontal bar.
            if (null != pagePanel)
            {
                int count = pagePanel.PageItems.Count;
                if (count > 0)
                {
                    RectangleF bounds = pagePanel.PageItems[count - 1].PageBounds;
                    int bottom = (int)(bounds.Bottom * zoomFactor + pageMargin);
                    this.SetScrollRange(ScrollBarType.Vertical, 0, bottom);
                    this.SetScrollValue(ScrollBarType.Vertical, verticalPosition);
                    UpdateScrollBars();
                }
            }
        }

        private void UpdateVerticalRange(int page, float oldZoom, float newZoom)
        {
            // Keeps the view proportionally anchored when zoom changes. The range is rebuilt from
            // the last page at newZoom, and the old offset is scaled by newZoom / oldZoom, so 1000
            // at zoom 1 becomes 1500 at zoom 1.5.
            if (null != pagePanel)
            {
                page--;
                if (page < 0)
                {
                    page = 0;
                }
                int count = pagePanel.PageItems.Count;
                if (count <= 0)
                {
                    return;
                }
                RectangleF bounds = pagePanel.PageItems[count - 1].PageBounds;
                int bottom = (int)(bounds.Bottom * newZoom + pageMargin);
                this.SetScrollRange(ScrollBarType.Vertical, 0, bottom);
                float position = verticalPosition * newZoom / oldZoom;
                this.SetScrollValue(ScrollBarType.Vertical, position);
                UpdateScrollBars();
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The screen anchor is recorded only when the grab cursor exists. Without it, a later
            // drag measures from the last anchor stored.
            if (handToolsEnabled == true)
            {
                if (e.Button == MouseButtons.Left)
                {
                    //set the grabbing cursor.
                    if (grabCursor != null)
                    {
                        this.Cursor = grabCursor;
                        mouseDownScreenPosition = this.PointToScreen(e.Location);
                    }
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (handToolsEnabled == true)
            {
                //set the grab cursor.
                if (handCursor != null)
                {
                    this.Cursor = handCursor;
                }
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The drag is inverted so the content follows the pointer: moving the mouse 30 pixels
            // down subtracts 30 from the vertical position. The sum is clamped to the native bar
            // range, and SetScrollValue then clamps it again to the tighter stored limit.
            if (e.Button == MouseButtons.Left && handToolsEnabled == true)
            {
                Point location = this.PointToScreen(e.Location);
                if (location != mouseDownScreenPosition)
                {
                    int x = -(location.X - mouseDownScreenPosition.X);
                    int y = -(location.Y - mouseDownScreenPosition.Y);

                    int horizontal = 0;
                    int vertical = 0;
                    ScrollInfo horizontalInfo = this.GetScrollBarInfo(ScrollBarType.Horizontal, ref horizontal);
                    ScrollInfo verticalInfo = this.GetScrollBarInfo(ScrollBarType.Vertical, ref vertical);
                    x += horizontal;
                    if (x > horizontalInfo.maximum)
                    {
                        x = horizontalInfo.maximum;
                    }
                    if (x < horizontalInfo.minimum)
                    {
                        x = horizontalInfo.minimum;
                    }
                    y += vertical;
                    if (y > verticalInfo.maximum)
                    {
                        y = verticalInfo.maximum;
                    }
                    if (y < verticalInfo.minimum)
                    {
                        y = verticalInfo.minimum;
                    }
                    this.ScrollToPosition((double)x, (double)y);
                    // Moving the anchor to the latest point makes each move scroll by the distance
                    // since the previous event, not since the button went down.
                    mouseDownScreenPosition = location;
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Selects a proper navigation button status to set as per the page number.
        /// </summary>
        internal void UpdateNavigationButtons()
        {
            // Derives the flags from the one-based PageIndex and PageCount. Page 1 of 1 or of 0
            // disables all four. Page 1 of many enables only forward moves, a middle page enables
            // all four, and the last page enables only backward moves. During loading PageCount
            // counts delivered pages, so the flags change as pages arrive.
            int pageIndex = PageIndex;
            if (pageIndex == 1 && (PageCount == 1 || PageCount == 0))
            {
                CanGoToFirstPage = false;
                CanGoToPreviousPage = false;
                CanGoToNextPage = false;
                CanGoToLastPage = false;
            }
            else if (pageIndex == 1 && PageCount > 1)
            {
                CanGoToFirstPage = false;
                CanGoToPreviousPage = false;
                CanGoToNextPage = true;
                CanGoToLastPage = true;
            }
            else if (pageIndex >= 1 && pageIndex < PageCount)
            {
                CanGoToFirstPage = true;
                CanGoToPreviousPage = true;
                CanGoToNextPage = true;
                CanGoToLastPage = true;
            }
            else if (pageIndex == PageCount)
            {
                CanGoToFirstPage = true;
                CanGoToPreviousPage = true;
                CanGoToNextPage = false;
                CanGoToLastPage = false;
            }

            // Continuous mode then overrides the result from pageCount compared with the panel's
            // item count. A value that matches none of its branches keeps the earlier result.
            if (isContinuousMode)
            {
                if (pageCount == 0)
                {
                    CanGoToFirstPage = false;
                    CanGoToPreviousPage = false;
                    CanGoToNextPage = true;
                    CanGoToLastPage = true;
                }
                else if (pageCount > 0 && pageCount < pagePanel.PageItems.Count - 1)
                {
                    CanGoToFirstPage = true;
                    CanGoToPreviousPage = true;
                    CanGoToNextPage = true;
                    CanGoToLastPage = true;
                }
                else if (pageCount == pagePanel.PageItems.Count - 1)
                {
                    CanGoToFirstPage = true;
                    CanGoToPreviousPage = true;
                    CanGoToNextPage = false;
                    CanGoToLastPage = false;
                }
            }

            // Listeners are notified of both the flags and the page number on each call.
            if (null != NavigationButtonStatesChanged)
            {
                NavigationButtonStatesChanged(this, null);
            }
            if (null != PageNumberChanged)
            {
                PageNumberChanged(this, null);
            }
        }

        private void ApplyZoomMode()
        {
            // Fit ratios are the control size divided by the current page's unzoomed bounds. An
            // 800 by 600 control and a 612 by 792 page give about 1.31 and 0.76, so FitWidth zooms
            // to 1.31 and FitPage to 0.76; Default returns to 1.
            int page = PageIndex;
            PageRenderer renderer = pagePanel.PageItems[page - 1];
            double widthRatio = this.Size.Width / (float)renderer.BoundsWidth;
            double heightRatio = this.Size.Height / (float)renderer.BoundsHeight;
            if (widthRatio < 0)
            {
                widthRatio = 1;
            }
            if (heightRatio < 0)
            {
                heightRatio = 1;
            }
            // Each branch sets the panel zoom and rescales the vertical range before the page is
            // scrolled back into view.
            if (zoomMode == ZoomMode.FitWidth)
            {
                float oldZoom = (float)zoomFactor;
                float newZoom = (float)widthRatio;
                zoomFactor = newZoom;
                pagePanel.SetZoom(zoomFactor);
                this.UpdateVerticalRange(page, oldZoom, newZoom);
                this.Invalidate();
            }
            else if (zoomMode == ZoomMode.FitPage)
            {
                float oldZoom = (float)zoomFactor;
                float newZoom = (float)Math.Min(widthRatio, heightRatio);
                zoomFactor = newZoom;
                pagePanel.SetZoom(zoomFactor);
                this.UpdateVerticalRange(page, oldZoom, newZoom);
                this.Invalidate();
            }
            else if (zoomMode == ZoomMode.Default)
            {
                float oldZoom = (float)zoomFactor;
                float newZoom = 1;
                zoomFactor = 1;
                pagePanel.SetZoom(zoomFactor);
                this.UpdateVerticalRange(page, oldZoom, newZoom);
                this.Invalidate();
            }
            this.Invalidate();
            // With a ZoomChanged subscriber, the percentage is reported and then reapplied through
            // ZoomToPercentage, which truncates to a whole percent: 1.307 becomes 130, so the zoom
            // ends at 1.3. Without a subscriber the unrounded ratio stays.
            if (null != ZoomChanged)
            {
                ZoomChanged(this, ((int)(zoomFactor * 100)));
                float percentage = (float)zoomFactor * 100;
                this.ZoomToPercentage((int)(percentage));
            }
            GoToPage(page);
            UpdateScrollPosition();
            UpdateCurrentPage();
            NotifyLayoutChanged();
        }

        /// <summary>
        /// Same steps as ApplyZoomMode, computed in float, for a mode given as an argument. It
        /// returns early without a panel and leaves the stored ZoomMode unchanged.
        /// </summary>
        private void ZoomToMode(ZoomMode mode)
        {
            if (null == pagePanel)
            {
                return;
            }
            int page = PageIndex;
            PageRenderer renderer = pagePanel.PageItems[page - 1];
            float widthRatio = this.Size.Width / (float)renderer.BoundsWidth;
            float heightRatio = this.Size.Height / (float)renderer.BoundsHeight;
            if (widthRatio < 0)
            {
                widthRatio = 1;
            }
            if (heightRatio < 0)
            {
                heightRatio = 1;
            }
            if (mode == ZoomMode.FitWidth)
            {
                float oldZoom = (float)zoomFactor;
                float newZoom = widthRatio;
                zoomFactor = newZoom;
                pagePanel.SetZoom(zoomFactor);
                this.UpdateVerticalRange(page, oldZoom, newZoom);
                this.Invalidate();
            }
            else if (mode == ZoomMode.FitPage)
            {
                float oldZoom = (float)zoomFactor;
                float newZoom = Math.Min(widthRatio, heightRatio);
                zoomFactor = newZoom;
                pagePanel.SetZoom(zoomFactor);
                this.UpdateVerticalRange(page, oldZoom, newZoom);
                this.Invalidate();
            }
            else if (mode == ZoomMode.Default)
            {
                float oldZoom = (float)zoomFactor;
                float newZoom = 1;
                zoomFactor = newZoom;
                pagePanel.SetZoom(zoomFactor);
                this.UpdateVerticalRange(page, oldZoom, newZoom);
                this.Invalidate();
            }
            this.Invalidate();
            if (null != ZoomChanged)
            {
                ZoomChanged(this, ((int)(zoomFactor * 100)));
                float percentage = (float)zoomFactor * 100;
                this.ZoomToPercentage((int)(percentage));
            }
            GoToPage(page);
            UpdateScrollPosition();
            UpdateCurrentPage();
            NotifyLayoutChanged();
        }

        /// <summary>
        /// Turns a whole percentage into a factor (150 becomes 1.5), rescales the vertical range
        /// around the current offset, and scrolls back to the page that was current before zooming.
        /// It does not raise ZoomChanged.
        /// </summary>
        private void ZoomToPercentage(int percentage)
        {
            if (null == pagePanel)
            {
                return;
            }
            int page = PageIndex;
            float oldZoom = (float)zoomFactor;
            float newZoom = percentage / 100f;
            zoomFactor = newZoom;
            pagePanel.SetZoom((double)zoomFactor);
            this.UpdateVerticalRange(page, oldZoom, newZoom);
            this.Invalidate();
            GoToPage(page);
            UpdateCurrentPage();
            NotifyLayoutChanged();
        }

        private void UpdateCurrentPage()
        {
            // Uses the cached verticalScrollOffset rather than the live bar, so the result
            // reflects the last UpdateScrollPosition call. Navigation flags are refreshed here
            // only when PageNumberChanged has a subscriber.
            if (pagePanel != null)
            {
                currentPage = pagePanel.FindLastVisiblePage(verticalScrollOffset) + 1;

                if (PageNumberChanged != null)
                {
                    PageNumberChanged(this, null);
                    UpdateNavigationButtons();
                }
            }
        }
        /// <summary>
        /// Sets the zoom according to the given mode.
        /// </summary>
        /// <param name="mode"></param>
        public void ZoomTo(ZoomMode mode)
        {
            // Both ZoomTo overloads set zoomRequested first, so the next scroll update repaints
            // even if the page under the view is unchanged.
            zoomRequested = true;
            ZoomToMode(mode);
        }

        public void ZoomTo(int percentage)
        {
            zoomRequested = true;
            ZoomToPercentage(percentage);
        }

        internal void SetPageBounds(int page, RectangleF bounds)
        {
            // Needs a panel; pagePanel is dereferenced directly.
            pagePanel.ScrollToPage(page, bounds);
        }
        internal void NotifyLayoutChanged()
        {
        }
        #endregion
        #region File type detection and licensing

        internal static FileType GetFileTypeFromExtension(string extension)
        {
            // Expects the extension with its leading dot, as Path.GetExtension returns it, and
            // lowers its case before matching. RTF and template extensions map to Word. Anything
            // unlisted, including an empty string, stays UnKnow, which the loaders then resolve by
            // sniffing the content.
            FileType type = FileType.UnKnow;

            extension = extension.ToLower();
            switch (extension)
            {
                case ".xlsm":
                case ".xlsx":
                case ".xltx":
                case ".xltm":
                case ".xls":
                case ".xlsb":
                case ".xlt":
                case ".xlam":
                case ".xla":
                    type = FileType.Excel;
                    break;

                case ".potm":
                case ".potx":
                case ".pot":
                case ".pptm":
                case ".pptx":
                case ".ppt":
                case ".ppsx":
                case ".pps":
                case ".ppsm":
                    type = FileType.Ppt;
                    break;

                case ".doc":
                case ".docm":
                case ".docx":
                case ".dotx":
                case ".dotm":
                case ".rtf":
                case ".dot":
                    type = FileType.Word;
                    break;
                case ".pdf":
                    type = FileType.PDF;
                    break;
                case ".xps":
                    type = FileType.XPS;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Verifies the actual license applied to this component.
        /// </summary>
        /// <param name="license">Actual license</param>
        /// <returns>License type</returns>
        internal static Spire.License.LicenseType GetLicenseType(System.ComponentModel.License license)
        {
            // Only an object whose exact runtime type is LicenseInfo counts. An expired update
            // right makes it Invalid even for a ProductUsingRight license, any other LicenseInfo
            // type is Free, and null or a different license type is Invalid.
            if (license != null && license.GetType() == typeof(Spire.License.LicenseInfo))
            {
                Spire.License.LicenseInfo info = (Spire.License.LicenseInfo)license;
                if (info.IsUpdateRightExpired)
                {
                    return Spire.License.LicenseType.Invalid;
                }
                if (info.Type == Spire.License.LicenseType.ProductUsingRight)
                {
                    return Spire.License.LicenseType.ProductUsingRight;
                }
                return Spire.License.LicenseType.Free;
            }
            return Spire.License.LicenseType.Invalid;
        }

        /// <summary>
        /// Verifies whether it is a valid license or not.
        /// </summary>
        private void CheckLicense()
        {
            // Resets the shared flag, asks LicenseManager for this type's license, stores whatever
            // comes back and clears writeWarning only for ProductUsingRight. Because writeWarning
            // is static, the most recent check decides for every instance.
            writeWarning = true;
            license = null;
            System.ComponentModel.License validLicense = null;
            System.ComponentModel.LicenseManager.IsValid(typeof(DocumentViewer), this, out validLicense);
            //Validates the license type.
            Spire.License.LicenseType type = GetLicenseType(validLicense);
            license = validLicense;
            switch (type)
            {
                case Spire.License.LicenseType.Free:
                    writeWarning = true;
                    break;
                case Spire.License.LicenseType.Invalid:
                    writeWarning = true;
                    break;
                case Spire.License.LicenseType.ProductUsingRight:
                    writeWarning = false;
                    break;
            }
        }

        private void ApplyLicense(object document, Spire.License.LicenseInfo licenseInfo)
        {
            ApplyLicense(document, licenseInfo, false);
        }
        /// <summary>
        /// Chooses a branch from the document's runtime type. A null or unrecognised object is
        /// ignored.
        /// </summary>
        private void ApplyLicense(object document, Spire.License.LicenseInfo licenseInfo, bool forViewing)
        {
            if (document is WelriTec.Document)
            {
                WelriTec.Document wordDoc = document as WelriTec.Document;
                // With writeWarning cleared and a stored license, the InternalLicense carries the
                // license's own type. Otherwise, on the viewing path, Word and PDF documents get
                // ProductUsingRight as the type, while workbooks and presentations keep
                // InternalLicense's default type. On the save path a null license is passed.
                if (!writeWarning && license != null)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.LicenseType = licenseInfo.Type;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    wordDoc.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else if (forViewing)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.LicenseType = Spire.License.LicenseType.ProductUsingRight;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    wordDoc.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else
                {
                    wordDoc.__n5feceb66ffc86f38d952786c((Spire.License.InternalLicense)null);
                }
            }
            else if (document is MellaRio.Workbook)
            {
                MellaRio.Workbook book = document as MellaRio.Workbook;
                if (!writeWarning && license != null)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.LicenseType = licenseInfo.Type;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    book.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else if (forViewing)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    book.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else
                {
                    book.__n5feceb66ffc86f38d952786c((Spire.License.InternalLicense)null);
                }
            }
            else if (document is Spire.Presentation.Presentation)
            {
                Spire.Presentation.Presentation slides = document as Spire.Presentation.Presentation;
                if (!writeWarning && license != null)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.LicenseType = licenseInfo.Type;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    slides.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else if (forViewing)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    slides.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else
                {
                    slides.__n5feceb66ffc86f38d952786c((Spire.License.InternalLicense)null);
                }
            }
            else if (document is LanvoDex.PdfDocument)
            {
                LanvoDex.PdfDocument pdf = document as LanvoDex.PdfDocument;
                if (!writeWarning && license != null)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.LicenseType = licenseInfo.Type;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    pdf.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else if (forViewing)
                {
                    Spire.License.InternalLicense internalLicense = new Spire.License.InternalLicense();
                    internalLicense.License = licenseInfo;
                    internalLicense.LicenseType = Spire.License.LicenseType.ProductUsingRight;
                    internalLicense.ProductName = "Spire.OfficobvoVia.Forms";
                    internalLicense.AssemblyList = new string[] { "Spire.OfficobvoVia.Forms" };
                    pdf.__n5feceb66ffc86f38d952786c(internalLicense);
                }
                else
                {
                    pdf.__n5feceb66ffc86f38d952786c((Spire.License.InternalLicense)null);
                }
            }
        }

        private void ShowProgress()
        {
            // Posts the panel creation to the UI thread's queue and returns at once. HideProgress
            // posts the removal the same way, so the two run in the order they were posted.
            this.BeginInvoke(new MethodInvoker(AddProgressPanel));
        }

        private void AddProgressPanel()
        {
            // The panel is centred with integer arithmetic and brought in front of the other child
            // controls.
            progressPanel = new ProgressPanel();
            int top = (this.Height - progressPanel.Height) / 2;
            int left = (this.Width - progressPanel.Width) / 2;
            progressPanel.Top = top;
            progressPanel.Left = left;
            this.Controls.Add(progressPanel);
            progressPanel.BringToFront();
        }

        private void HideProgress()
        {
            this.BeginInvoke(new MethodInvoker(RemoveProgressPanel));
        }

        private void RemoveProgressPanel()
        {
            // Once the field is null, OnSizeChanged stops re-centring the panel and TrySaveFile's
            // failure path skips the removal.
            this.Controls.Remove(progressPanel);
            progressPanel.Dispose();
            progressPanel = null;
        }

        private void OnDocumentLoaded(System.EventArgs e)
        {
            // Runs on the UI thread after the last page has been shown. It rechecks the license,
            // moves to page 1 if navigation allows, raises DocLoaded and resets both bars to 0.
            writeWarning = true;
            warningShown = false;
            CheckLicense();
            GoToFirstPage();
            if (DocLoaded != null)
            {
                DocLoaded(this, e);
            }
            this.SetScrollValue(ScrollBarType.Vertical, 0);
            this.SetScrollValue(ScrollBarType.Horizontal, 0);
            if (this.Parent != null)
            {
                // Listening on the outermost ancestor makes OnParentSizeChanged run whenever the
                // top-level window is resized.
                Control topControl = this.Parent;
                while (topControl.Parent != null)
                {
                    topControl = topControl.Parent;
                }
                topControl.SizeChanged += new EventHandler(this.OnParentSizeChanged);
            }
        }

        internal static bool ReadSignatureFlags(Stream stream, ref bool isPdf, ref bool isRtf)
        {
            bool isCompound = false;
            if (stream != null)
            {
                // The stream is rewound to 0 before reading and left at 0 afterwards. The flags
                // stay unchanged when fewer than eight bytes can be read, so an empty or five-byte
                // stream matches none of the three. Assigning Position needs a seekable stream.
                stream.Position = 0;
                byte[] header = new byte[8];
                long position = stream.Position;
                if (stream.Read(header, 0, 8) == 8)
                {
                    isCompound = IsCompoundSignature(header);
                    isPdf = IsPdfSignature(header);
                    isRtf = IsRtfSignature(header);
                }
                stream.Position = position;
            }
            return isCompound;
        }

        private static bool IsRtfSignature(byte[] header)
        {
            // Matches only an eight-byte header against the stored table; a header of any other
            // length returns false. The PDF and compound checks below work the same way with their
            // own tables.
            if (header != null && header.Length == 8)
            {
                for (int index = 0; index < 8; index++)
                {
                    if (header[index] != RtfSignature[index])
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        private static bool IsPdfSignature(byte[] header)
        {
            if (header != null && header.Length == 8)
            {
                for (int index = 0; index < 8; index++)
                {
                    if (header[index] != PdfSignature[index])
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        private static bool IsCompoundSignature(byte[] header)
        {
            if (header != null && header.Length == 8)
            {
                for (int index = 0; index < 8; index++)
                {
                    if (header[index] != CompoundSignature[index])
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Detects a Word/Excel/PowerPoint/PDF stream by testing its contents.
        /// </summary>
        internal FileType DetectFileType(Stream stream, ref object format)
        {
            // Sniffs the content in three stages. A compound-file header is classified by its root
            // entries, a PDF header needs no format, and an RTF header selects Word RTF. Anything
            // else is copied into memory and classified by package part names. Unmatched input
            // returns UnKnow and leaves format untouched.
            FileType type = FileType.UnKnow;
            bool isCompound, isPdf, isRtf;
            isCompound = false;
            isPdf = false;
            isRtf = false;

            isCompound = ReadSignatureFlags(stream, ref isPdf, ref isRtf);
            if (isCompound)
            {
                stream.Position = 0;

                CompoundFileReader reader = new CompoundFileReader(stream);

                // The workbook entry is checked first, so a compound file that also contains
                // WordDocument or PowerPoint Document entries is classified as Excel.
                if (reader.GetRootStorage().ContainsEntry("Workbook"))
                {
                    type = FileType.Excel;
                    format = MellaRio.ExcelVersion.Version97to2003;
                }
                else if (reader.GetRootStorage().ContainsEntry("WordDocument"))
                {
                    type = FileType.Word;
                    format = WelriTec.FileFormat.Doc;
                }
                else if (reader.GetRootStorage().ContainsEntry("PowerPoint Document"))
                {
                    type = FileType.Ppt;
                    format = Spire.Presentation.FileFormat.Ppt97to2003;
                }
            }
            else if (isPdf)
            {
                type = FileType.PDF;
            }
            else if (isRtf)
            {
                type = FileType.Word;
                format = WelriTec.FileFormat.Rtf;
            }
            else
            {
                stream.Position = 0;

                // The capacity hint is the remaining length, or 0 when that exceeds 32767, is
                // negative or the stream cannot seek. It only pre-sizes the buffer; the loop still
                // copies the whole remaining stream in 4096-byte chunks.
                byte[] buffer = new byte[4096];
                long length = 0;
                if (stream.CanSeek)
                {
                    length = stream.Length - stream.Position;
                }

                if (length > 32767 || length < 0)
                {
                    length = 0;
                }

                MemoryStream memory = new MemoryStream((int)length);
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    memory.Write(buffer, 0, read);
                }
                memory.Seek(0, SeekOrigin.Begin);
                // The in-memory copy is opened with OleCompoundFile and its parts are read; the
                // lookups below go by part path.
                OleCompoundFile archive = OleCompoundFile.Open(memory);
                archive.ReadParts();

                if (null != archive.GetEntry("xl/workbook.xml") ||
                    null != archive.GetEntry("xl/workbook.bin"))
                {
                    type = FileType.Excel;
                    format = MellaRio.ExcelVersion.Version2007;
                    // The workbook.bin part raises the format from Version2007 to Version2010,
                    // including when workbook.xml is present too.
                    if (null != archive.GetEntry("xl/workbook.bin"))
                    {
                        format = MellaRio.ExcelVersion.Version2010;
                    }
                }
                else if (null != archive.GetEntry("ppt/presentation.xml"))
                {
                    type = FileType.Ppt;
                    format = Spire.Presentation.FileFormat.Auto;
                }
                else if (null != archive.GetEntry("word/document.xml"))
                {
                    type = FileType.Word;
                    format = WelriTec.FileFormat.Auto;
                }
            }
            return type;
        }
        #endregion

        internal void InitializeAsWord()
        {
            this.InitializeForFileType(FileType.Word);
        }

        /// <summary>
        /// Prepares the loaded document for rendering according to its file type.
        /// </summary>
        internal void InitializeForFileType(FileType type)
        {
            // Must run after the matching document field has been loaded, because it registers
            // handlers on that object. It first marks any pending warning as shown and resets both
            // static flags, so CheckLicense starts from a known state, then applies the license
            // for viewing.
            MarkWarningShown();
            writeWarning = true;
            warningShown = false;
            CheckLicense();
            if (type == FileType.Word)
            {
                this.ApplyLicense(wordDocument, (Spire.License.LicenseInfo)license, true);
                wordDocument.AddPageHandler(new WordEventHandler(this.OnWordPageLoaded));
            }
            else if (type == FileType.Excel)
            {
                this.ApplyLicense(workbook, (Spire.License.LicenseInfo)license, true);
                workbook.AddPageHandler(new WorkbookEventHandler(this.OnExcelPageLoaded));
            }
            else if (type == FileType.PDF)
            {
                this.ApplyLicense(pdfDocument, (Spire.License.LicenseInfo)license, true);
                this.PdfPageImagePainted -= new PageImagePaintedHandler(this.OnSlideImagePainted);
                this.PdfPageImagePainted -= new PageImagePaintedHandler(this.OnPdfPageImagePainted);
                this.PdfPageImagePainted += new PageImagePaintedHandler(this.OnPdfPageImagePainted);
            }
            else if (type == FileType.Ppt)
            {
                this.ApplyLicense(presentation, (Spire.License.LicenseInfo)license, true);
                this.PdfPageImagePainted -= new PageImagePaintedHandler(this.OnPdfPageImagePainted);
                this.PdfPageImagePainted += new PageImagePaintedHandler(this.OnSlideImagePainted);
            }
            // Excel, PDF and Ppt get their own loaders; any other type, including XPS, uses the
            // Word loader.
            LoadAction loadAction;
            if (type == FileType.Excel)
            {
                loadAction = new LoadAction(LoadWorkbookPages);
            }
            else if (type == FileType.PDF)
            {
                loadAction = new LoadAction(LoadPdfPages);
            }
            else if (type == FileType.Ppt)
            {
                loadAction = new LoadAction(LoadSlides);
            }
            else
            {
                loadAction = new LoadAction(LoadWordPages);
            }
            // The loader starts asynchronously before the indicator exists. Each page comes back
            // through Invoke, which cannot run on the UI thread until this method has returned, so
            // when called on the UI thread the first page finds loadingIndicator already set.
            loadAction.BeginInvoke(null, null);
            loadingIndicator = new LoadingIndicator();
            loadingIndicator.SetProgressStyle(LoadingProgressStyle.Line);
            loadingIndicator.Top = (this.Height - loadingIndicator.Height) / 2;
            loadingIndicator.Left = (this.Width - loadingIndicator.Width) / 2;
            this.Controls.Add(loadingIndicator);
            loadingIndicator.StartSpinning();
            this.VerticalScroll.Value = 2;
            this.VerticalScroll.Value = 2;
        }

        private void OnPanelViewChanged(object sender, PointHolder holder)
        {
            // Lets the page panel request a scroll by sending its point through ScrollToPosition.
            this.ScrollToPosition(holder.Point.X, holder.Point.Y);
        }
        private delegate void LoadAction();

        private void LoadPdfPages()
        {
            // Runs on the loader thread. Every page is measured first, so the complete sizes array
            // exists before any page is delivered. Each page is then rendered as a metafile and
            // passed on, with empty text regions, in page order.
            pageCount = pdfDocument.Pages.Count;
            SizeF[] sizes = new SizeF[pageCount];
            List<PdfPageData> pageData = new List<PdfPageData>();
            for (int index = 0; index < pdfDocument.Pages.Count; index++)
            {
                PdfPageData data = new PdfPageData(pdfDocument.Pages[index]);
                data.Measure(pdfDocument.Pages[index], false);
                pageData.Add(data);
            }

            for (int index = 0; index < pdfDocument.Pages.Count; index++)
            {
                sizes[index] = new SizeF((float)pageData[index].GetWidth(), (float)pageData[index].GetHeight());
            }

            for (int index = 0; index < pageData.Count; index++)
            {
                Image image = pdfDocument.SaveAsImage(index, LanvoDex.Graphics.PdfImageType.Metafile);
                List<Dictionary<string, RectangleF>> textRegions = new List<Dictionary<string, RectangleF>>();
                this.OnPdfPageRendered(index, sizes, image, textRegions, pageCount, pageData);
            }
        }

        private void LoadSlides()
        {
            // Each slide's EMF is redrawn into a bitmap 4/3 larger, and that bitmap's pixel size
            // becomes the slide's entry in sizes. Entries after the current slide are still empty
            // when it is delivered.
            pageCount = ((Spire.Presentation.SlideList)(presentation.Slides)).Count;
            SizeF[] sizes = new SizeF[pageCount];
            for (int index = 0; index < ((Spire.Presentation.SlideList)(presentation.Slides)).Count; index++)
            {
                Image image = ((Spire.Presentation.SlideList)(presentation.Slides))[index].SaveAsEMF();
                image = ScaleImage(image, 4.0f / 3.0f);
                SizeF size = new SizeF(image.Width, image.Height);
                sizes[index] = size;
                List<Dictionary<string, RectangleF>> textRegions = new List<Dictionary<string, RectangleF>>();
                this.OnSlideRendered(index, sizes, image, textRegions, pageCount);
            }
        }

        private void LoadWorkbookPages()
        {
            // Sizes come from the workbook's page data. Each page image is written to its own
            // MemoryStream with one shared ConverterSetting and decoded with Image.FromStream,
            // which needs its stream to stay open as long as the image is used.
            MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
            pageCount = workbook.GetPageCount();
            SizeF[] sizes = new SizeF[pageCount];
            List<ExcelPageData> pages = workbook.GetPages();

            for (int index = 0; index < pageCount; index++)
            {
                sizes[index] = new SizeF((float)pages[index].Width, (float)pages[index].Height);
            }

            for (int index = 0; index < pages.Count; index++)
            {
                MemoryStream stream = new MemoryStream();
                workbook.SavePageImage(index, stream, setting);
                Image image = Image.FromStream(stream);
                List<Dictionary<string, RectangleF>> textRegions = new List<Dictionary<string, RectangleF>>();
                List<Dictionary<string, PageBoundsData>> boundsRegions = new List<Dictionary<string, PageBoundsData>>();
                this.OnExcelPageRendered(index, sizes, image, textRegions, boundsRegions, pageCount, pages);
            }
        }

        private void LoadWordPages()
        {
            // ShowWordPage consumes the WordDocumentData passed to the handler registered through
            // AddPageHandler in InitializeForFileType. Hidden text follows the HiddenText
            // property.
            WelriTec.ToPdfParameterList parameters = new WelriTec.ToPdfParameterList();
            parameters.IsHidden = hiddenText;
            wordDocument.RenderPages(WelriTec.Documents.ImageType.Bitmap, parameters);
        }

        /// <summary>
        /// Set the page information parameters together.
        /// </summary>
        /// <param name="pageIndex">Page index to pass</param>
        /// <param name="sizes">Size of the pages collection</param>
        /// <param name="image">Page image</param>
        /// <param name="textRegions">List of page extractable text</param>
        /// <param name="count">Total page count</param>
        /// <param name="pageData">Page data of the document</param>
        private void OnPdfPageRendered(int pageIndex, SizeF[] sizes, Image image, List<Dictionary<string, RectangleF>> textRegions, int count, List<PdfPageData> pageData)
        {
            // Packs one page's data, including the shared sizes array and the full measured page
            // list, and raises PdfPageImagePainted on the loader thread. It does nothing once the
            // PDF document has been released, for example after the viewer was closed during
            // loading.
            if (null != pdfDocument)
            {
                PageRenderData data = new PageRenderData();
                data.SetIndex(pageIndex);
                data.SetSizes(sizes);
                data.SetImage(image);
                data.SetRegions(textRegions);
                data.SetCount(count);
                data.SetPages(pageData);
                this.RaisePdfPageImagePainted(data);
            }
        }

        private void OnSlideRendered(int pageIndex, SizeF[] sizes, Image image, List<Dictionary<string, RectangleF>> textRegions, int count)
        {
            // Same packing without a page list, so ShowSlide takes the total from the length of
            // the sizes array.
            if (null != presentation)
            {
                PageRenderData data = new PageRenderData();
                data.SetIndex(pageIndex);
                data.SetSizes(sizes);
                data.SetImage(image);
                data.SetRegions(textRegions);
                data.SetCount(count);
                this.RaisePdfPageImagePainted(data);
            }
        }

        private void OnExcelPageRendered(int pageIndex, SizeF[] sizes, Image image, List<Dictionary<string, RectangleF>> textRegions, List<Dictionary<string, PageBoundsData>> boundsRegions, int count, List<ExcelPageData> pages)
        {
            // Unlike the PDF and slide paths, this goes through the workbook's RaisePageLoaded,
            // whose handler OnExcelPageLoaded was registered in InitializeForFileType. The bounds
            // regions travel along with the page.
            if (null != workbook)
            {
                ExcelDocumentData data = new ExcelDocumentData();
                data.SetIndex(pageIndex);
                data.SetSizes(sizes);
                data.SetImage(image);
                data.SetBounds(boundsRegions);
                data.SetRegions(textRegions);
                data.SetCount(count);
                data.SetPages(pages);
                workbook.RaisePageLoaded(data);
            }
        }

        private delegate void WordDocumentLoadHandler(WordDocumentData data);

        private void OnWordPageLoaded(object sender, WordDocumentData data)
        {
            // Invoke blocks the calling thread until ShowWordPage has finished on the UI thread,
            // so pages are shown one at a time in delivery order.
            WordDocumentLoadHandler handler = new WordDocumentLoadHandler(this.ShowWordPage);
            object[] arguments = new object[] { data };
            this.Invoke(handler, arguments);
        }

        internal delegate void PageImagePaintedHandler(object sender, PageRenderData data);

        private delegate void ExcelDocumentLoadHandler(ExcelDocumentData data);

        private void OnExcelPageLoaded(object sender, ExcelDocumentData data)
        {
            // The same blocking hand-off to the UI thread for workbook pages.
            ExcelDocumentLoadHandler handler = new ExcelDocumentLoadHandler(this.ShowExcelPage);
            object[] arguments = new object[] { data };
            this.Invoke(handler, arguments);
        }

        private void OnPdfPageImagePainted(object sender, PageRenderData data)
        {
            // The same blocking hand-off for PDF pages. It reuses the slide delegate type because
            // both take PageRenderData.
            SlideRenderHandler handler = new SlideRenderHandler(this.ShowPdfPage);
            object[] arguments = new object[] { data };
            this.Invoke(handler, arguments);
        }

        private delegate void SlideRenderHandler(PageRenderData data);

        private void OnSlideImagePainted(object sender, PageRenderData data)
        {
            // The same blocking hand-off for slides.
            SlideRenderHandler handler = new SlideRenderHandler(this.ShowSlide);
            object[] arguments = new object[] { data };
            this.Invoke(handler, arguments);
        }

        private void ShowPdfPage(PageRenderData data)
        {
            // Runs on the UI thread once per page, and ignores pages after loading has completed.
            if (isLoaded)
            {
                return;
            }
            int page = data.GetIndex() + 1;
            int total = data.GetPages().Count;
            Image image = data.GetImage();
            SizeF[] sizes = data.GetSizes();

            // Page 1 stops the indicator, clears the child controls and builds a renderer for
            // every page from its measured width and height. The scroll range therefore covers the
            // whole document before later images arrive.
            if (page == 1)
            {
                loadingIndicator.StopSpinning();
                this.Controls.Clear();
                pagePanel = null;
                pagePanel = new DocumentPagePanel();
                pagePanel.ViewChanged += new StatusEventHandler(this.OnPanelViewChanged);
                List<PageRenderer> renderers = new List<PageRenderer>();
                for (int index = 0; index < data.GetPages().Count; index++)
                {
                    PdfPageData pageData = data.GetPages()[index];
                    PageRenderer renderer = new PageRenderer();
                    renderer.BoundsWidth = (float)pageData.GetWidth();
                    renderer.BoundsHeight = (float)pageData.GetHeight();
                    renderers.Add(renderer);
                }
                this.SetPages(renderers.ToArray());
            }
            // Each call stores the page's regions and image in its renderer, and repaints only
            // when that page is the one in view.
            if (page <= pagePanel.PageItems.Count)
            {
                pagePanel.PageItems[page - 1].PageRegions = data.GetRegions();
                pagePanel.PageItems[page - 1].ConfigurePage(image, sizes[page - 1], true, FileType.PDF);
            }
            if (page == CurrentPageNumber)
            {
                this.Invalidate();
            }
            // pageCount tracks delivered pages: after page 3 of 10 it is 3, and PageCount reports
            // 3. Loading completes when it reaches the total.
            pageCount = page;
            if (PageCount == total)
            {
                isLoaded = true;
                this.OnDocumentLoaded(EventArgs.Empty);
                previousPagePanel = pagePanel;
            }
            UpdateNavigationButtons();
            System.Threading.Thread.Sleep(1);
        }

        private void ShowSlide(PageRenderData data)
        {
            if (isLoaded)
            {
                return;
            }
            int page = data.GetIndex() + 1;
            // Same flow as ShowPdfPage, except that the total is the length of the sizes array.
            // Every renderer's bounds come from the first slide's image size.
            int total = data.GetSizes().Length;
            Image image = data.GetImage();

            if (page == 1)
            {
                loadingIndicator.StopSpinning();
                this.Controls.Clear();
                pagePanel = null;
                pagePanel = new DocumentPagePanel();
                pagePanel.ViewChanged += new StatusEventHandler(this.OnPanelViewChanged);
                List<PageRenderer> renderers = new List<PageRenderer>();
                for (int index = 0; index < data.GetSizes().Length; index++)
                {
                    PageRenderer renderer = new PageRenderer();
                    renderer.BoundsWidth = (float)image.Width;
                    renderer.BoundsHeight = (float)image.Height;
                    renderers.Add(renderer);
                }
                this.SetPages(renderers.ToArray());
            }
            if (page <= pagePanel.PageItems.Count)
            {
                pagePanel.PageItems[page - 1].PageRegions = data.GetRegions();
                pagePanel.PageItems[page - 1].ConfigurePage(image, new SizeF(image.Width, image.Height), true, FileType.Ppt);
            }
            if (page == CurrentPageNumber)
            {
                this.Invalidate();
            }
            pageCount = page;
            if (PageCount == total)
            {
                isLoaded = true;
                this.OnDocumentLoaded(EventArgs.Empty);
                previousPagePanel = pagePanel;
            }
            UpdateNavigationButtons();
            System.Threading.Thread.Sleep(1);
        }

        private void ShowExcelPage(ExcelDocumentData data)
        {
            if (isLoaded)
            {
                return;
            }
            int page = data.GetIndex() + 1;
            // Same flow for workbook pages. Renderer bounds come from the first page image's pixel
            // size, while ConfigurePage receives the size the workbook reported for each page.
            int total = data.GetPages().Count;
            Image image = data.GetImage();
            SizeF[] sizes = data.GetSizes();

            if (page == 1)
            {
                loadingIndicator.StopSpinning();
                this.Controls.Clear();
                pagePanel = null;
                pagePanel = new DocumentPagePanel();
                pagePanel.ViewChanged += new StatusEventHandler(this.OnPanelViewChanged);
                List<PageRenderer> renderers = new List<PageRenderer>();
                for (int index = 0; index < data.GetPages().Count; index++)
                {
                    PageRenderer renderer = new PageRenderer();
                    renderer.BoundsWidth = (float)image.Width;
                    renderer.BoundsHeight = (float)image.Height;
                    renderers.Add(renderer);
                }
                this.SetPages(renderers.ToArray());
            }
            if (page <= pagePanel.PageItems.Count)
            {
                pagePanel.PageItems[page - 1].PageRegions = data.GetRegions();
                pagePanel.PageItems[page - 1].ConfigurePage(image, sizes[page - 1], true, FileType.Excel);
            }
            if (page == CurrentPageNumber)
            {
                this.Invalidate();
            }
            pageCount = page;
            if (PageCount == total)
            {
                isLoaded = true;
                this.OnDocumentLoaded(EventArgs.Empty);
                previousPagePanel = pagePanel;
            }
            UpdateNavigationButtons();
            System.Threading.Thread.Sleep(1);
        }

        /// <summary>
        /// Shows a rendered page of a Word document.
        /// </summary>
        private void ShowWordPage(WordDocumentData data)
        {
            if (isLoaded)
            {
                return;
            }
            // Same flow for Word pages, which also take the page source and the bookmark targets.
            int page = data.GetIndex() + 1;
            int total = data.GetPageCount();
            Image image = data.GetImage();
            SizeF[] sizes = data.GetSizes();

            if (page == 1)
            {
                loadingIndicator.StopSpinning();
                pageSource = data.GetPageSource();
                this.Controls.Clear();
                pagePanel = null;
                pagePanel = new DocumentPagePanel();
                pagePanel.ViewChanged += new StatusEventHandler(this.OnPanelViewChanged);
                List<PageRenderer> renderers = new List<PageRenderer>(total);
                for (int index = 0; index < total; index++)
                {
                    PageRenderer renderer = new PageRenderer();
                    // Word sizes are converted from points to pixels through Dimension for the
                    // layout bounds, while ConfigurePage receives the size in points.
                    Dimension width = Dimension.FromPoints((double)sizes[index].Width);
                    renderer.BoundsWidth = (float)width.ToPixels();
                    Dimension height = Dimension.FromPoints((double)sizes[index].Height);
                    renderer.BoundsHeight = (float)height.ToPixels();
                    renderers.Add(renderer);
                }
                this.SetPages(renderers.ToArray());
            }
            if (page <= pagePanel.PageItems.Count)
            {
                pagePanel.PageItems[page - 1].PageLayers = data.GetBookmarkTargets();
                pagePanel.PageItems[page - 1].PageRegions = data.GetRegions();
                pagePanel.PageItems[page - 1].ConfigurePage(image, sizes[page - 1], true, FileType.Word);
            }
            if (page == CurrentPageNumber)
            {
                this.Invalidate();
            }
            pageCount = page;
            if (pageCount == total)
            {
                isLoaded = true;
                this.OnDocumentLoaded(EventArgs.Empty);
            }
            UpdateNavigationButtons();
            System.Threading.Thread.Sleep(1);
        }

        private delegate void ScrollUpdateHandler();

        private void SetPages(PageRenderer[] pages)
        {
            // Builds a fresh panel around the renderers, lays them out and gives the panel a
            // reference back to this viewer.
            this.Controls.Clear();
            pagePanel = new DocumentPagePanel();
            pagePanel.ViewChanged += new StatusEventHandler(this.OnPanelViewChanged);
            pagePanel.PageItems.AddRange(pages);
            pagePanel.UpdateLayout();
            pagePanel.Viewer = this;
            int count = pagePanel.PageItems.Count;
            // With pages present, the vertical range is set from the last page's bottom at the
            // current zoom plus pageMargin (a last page ending at 4200 at zoom 1 gives 4208). The
            // horizontal bar is then refreshed and the view scrolled to the top.
            if (count > 0)
            {
                isContinuousMode = false;
                scrollPosition = new Point(0, 1);
                RectangleF bounds = pagePanel.PageItems[count - 1].PageBounds;
                int bottom = (int)(bounds.Bottom * zoomFactor + pageMargin);
                this.SetScrollRange(ScrollBarType.Vertical, 0, bottom);
                UpdateScrollBars();
                this.SetScrollValue(ScrollBarType.Vertical, 0f);
            }
        }
        #endregion
    }
}
