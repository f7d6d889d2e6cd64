/*
 * Hosts a scrollable WPF viewer for word-processing documents. A load call closes any previous
 * document, creates a library document and starts a background prescan. Its per-page callbacks are
 * marshalled to the UI thread, where they build and fill a virtualizing page panel inside a
 * ScrollViewer. Scroll events keep the current page, the navigation flags and the pan origin in
 * step, and zoom calls rescale the panel and re-scroll from that origin. Saving, page images,
 * printing and text search all read the same loaded document or its rendered pages. License state,
 * rendered pages and search results live in static fields, so every viewer instance in the process
 * shares them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelriTec;
using Spire.DorveLioer.Drawing;
using Spire.License;

namespace Spire.DorveLioer.Wpf
{
    /// <summary>
    /// Represents a control used to view word document.
    /// </summary>
    [System.ComponentModel.LicenseProvider(typeof(Spire.License.LicenseProvider))]
    [System.Drawing.ToolboxBitmap(typeof(Spire.DorveLioer.Wpf.DocDocumentViewer), "WordDocumetViewer.bmp")]
    public partial class DocDocumentViewer : Canvas, IWordDocumentViewer
    {
        #region Fields

        /// <summary>
        /// Format used as the default in GetFileFormat and by the password overloads, which take no
        /// format from the caller.
        /// </summary>
        private const WelriTec.FileFormat DefaultLoadFormat = (WelriTec.FileFormat)18;
        /// <summary>
        /// Image type requested for the thumbnails returned by both SaveImage overloads.
        /// </summary>
        private const WelriTec.Documents.ImageType PageImageType = (WelriTec.Documents.ImageType)1;
        /// <summary>
        /// Image type passed to the background prescan that renders the pages shown in the viewer.
        /// </summary>
        private const WelriTec.Documents.ImageType RenderImageType = (WelriTec.Documents.ImageType)3;
        /// <summary>
        /// License levels returned by GetLicenseType; they are declared as constants so
        /// _checkLicense can use them as switch case labels.
        /// </summary>
        private const LicenseType UnlicensedType = (LicenseType)0;
        private const LicenseType EvaluationType = (LicenseType)1;
        private const LicenseType FullLicenseType = (LicenseType)2;

        private IContainer components;

        #region license
        /// <summary>
        /// Static, so one viewer's license check changes the watermark state of every other viewer
        /// in the process; it stays true unless _checkLicense finds a full license.
        /// </summary>
        private static bool isTriaLimited = true;
        /// <summary>
        /// Set by RecordWarning and cleared again at the start of each load and when loading
        /// finishes.
        /// </summary>
        private static bool isWarnShown;
        private System.ComponentModel.License license;
        #endregion
        /// <summary>
        /// Backing store for LoadedDocument; null until the first load. CloseDocument closes it but
        /// does not clear the reference.
        /// </summary>
        private WelriTec.Document loadedDocument;
        internal WelriTec.FileFormat DocFileFormat;

        /// <summary>
        /// Set only by the file-based loads; stream loads and AttachDocument leave the previous
        /// path in place.
        /// </summary>
        internal string loadedFilePath = string.Empty;
        /// <summary>
        /// Number of pages delivered so far by the prescan. PreloadPage sets it to the 1-based
        /// number of the latest page, so it equals the document's page count only once loading has
        /// finished.
        /// </summary>
        private int altPageCount;
        /// <summary>
        /// 1-based page number, updated by OnScrollChanged and settingPageIndex; PageIndex falls
        /// back to it while no panel exists.
        /// </summary>
        internal int currentPage = 1;
        /// <summary>
        /// Static list of the pages rendered by the most recent prescan, replaced at page 1 of
        /// every load and walked by FindChar.
        /// </summary>
        internal static PageList RenderedPages = new PageList();
        private DorveLioerExceptions exceptions = new DorveLioerExceptions();

        #region define event handle

        /// <summary>
        /// Backing delegates for the custom event accessors below; each one is invoked only after a
        /// null check.
        /// </summary>
        private PageNumberChangedEventHandler pageNumberChangedHandle;
        private DocumentOpenedEventHandler DocumentOpenedEventHandle;
        private DocumentClosedEventHandler DocumentClosedEventHandle;

        // the panel that holds the pages
        private VirtualizingPagePanel pagesView;
        private VirtualizingPagePanel printPagesView;

        // current ZoomMode
        private ZoomMode zoomMode;

        private NavigationButtonStatesChangedEventHandler NavigationButtonStatesChangedHandle;
        private ZoomChangedEventHandler ZoomChangedHandle;
        private bool isContinuousMode;

        /// <summary>
        /// Navigation flags recomputed by UpdateNavigationState; each GoTo method does nothing
        /// while its matching flag is false.
        /// </summary>
        private bool canGoToFirstPage;
        private bool canGoToLastPage;
        private bool canGoToNextPage;
        private bool canGoToPreviousPage;

        /// <summary>
        /// Dialog supplied through the PrintDialog property; GetPrintDocument reads its page range
        /// and printable area and throws if it was never set.
        /// </summary>
        private PrintDialog SDK_Print;
        private System.Drawing.Printing.PrintDocument printDocument;

        #endregion

        private int index;
        internal int viewportIndex;
        internal float scaleFactor;
        internal int pageBase;
        internal float pageScale;
        /// <summary>
        /// Set by ZoomTo so that the next scroll event repaints the panel even when the top page
        /// did not change; OnScrollChanged clears it again.
        /// </summary>
        private bool isOpen;
        private LoadingProgress LoadingProgress;
        internal bool handToolsActive;
        /// <summary>
        /// Becomes true when the last prescan page arrives; PreloadPage ignores further callbacks
        /// until CloseDocument clears it for the next document.
        /// </summary>
        internal bool pagesLoaded;
        /// <summary>
        /// Passed to the prescan when it starts, so a change takes effect only for documents loaded
        /// afterwards.
        /// </summary>
        private bool hiddenText;
        private ProgressForm progressform;
        /// <summary>
        /// Static cache of the last search; FindChar returns it unchanged while the search string
        /// and case flag stay the same.
        /// </summary>
        internal static SearchStringStruct searchResult;
        internal static bool searchActive = false;
        /// <summary>
        /// 1-based page number stamped onto each match recorded by FindCharInText; FindChar sets it
        /// before scanning each page.
        /// </summary>
        internal static int currentSearchPage = 1;
        #endregion

        #region delegate
        /// <summary>
        /// Delegate through which PagesSaveToImage is started asynchronously with BeginInvoke.
        /// </summary>
        private delegate void PagesToImage();
        private delegate void VisualDraw();
        private delegate void PagePanelInitialize();
        /// <summary>
        /// Delegate used to marshal one page callback onto the UI thread through Dispatcher.Invoke.
        /// </summary>
        private delegate void DynamicInitializationPagedg(PageDataSet e);

        internal event FoundCharEventHandler FoundCharEvent;//FindChar event 
        #endregion

        //User set Literal Condition
        private double literalZoomfactor = 1.0;
        /// <summary>
        /// Added to the vertical offset in PageIndex, so a page counts as current a few pixels
        /// before its top reaches the edge of the viewport.
        /// </summary>
        private int pageOffset = 8;
        /// <summary>
        /// Zoom factor in force when scrollOrigin was last scaled; ApplyScaleChange divides the
        /// current factor (literalZoomfactor, 1.0 meaning 100%) by it, and InitPagesView resets it
        /// to 1.0.
        /// </summary>
        internal double previousZoom = 1.0;

        FindStringPanel findStringBar = null;

        double ExactX = 0f;
        double ExactY = 0f;

        /// <summary>
        /// Offset from which settingPageIndex looks up the current page.
        /// </summary>
        double targetScrollposition = 0f;

        /// <summary>
        /// Grab cursor shown while the hand tool is enabled; HandCursor holds the grasp cursor
        /// shown while a drag is in progress.
        /// </summary>
        private Cursor NormalCursor = null;
        private Cursor HandCursor = null;

        /// <summary>
        /// Last offsets reported by a scroll event; panning and zooming compute their new scroll
        /// target from this point.
        /// </summary>
        internal Point scrollOrigin;
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Pointer position, in scroll-viewer coordinates, at the last drag step; each move
        /// measures its delta from here.
        /// </summary>
        private Point mousePreviousPosition = default(Point);

        #region set or get functions

        #region public function 
        /// <summary>
        /// Gets or sets a value indicating whether the Hand Tools are enabled for the target <see cref="T:Spire.DorveLioer.Wpf.DocDocumentViewer"/>.
        /// </summary>
        /// <value>
        /// <b>true</b> if Hand Tools are enabled for the target; otherwise <b>false</b>.
        /// </value>

        public bool EnableHandTools
        {
            get { return handToolsActive; }
            set
            {
                // Turning the tool off, or having no grab cursor, restores the arrow; the cursor
                // changes during a drag are made by the mouse handlers.
                handToolsActive = value;
                if (!value || NormalCursor == null)
                    this.Cursor = Cursors.Arrow;
                else
                    this.Cursor = NormalCursor;
            }
        }
        /// <summary>
        /// Sets a value indicating whether the hidden Text shows for the target <see cref="T:Spire.DorveLioer.Wpf.DocDocumentViewer"/>.
        /// </summary>
        /// <value>
        /// <b>true</b> if hidden text displayed in target document; otherwise <b>false</b>.
        /// </value>
        public bool HiddenText
        {
            set
            {
                // Read only by PagesSaveToImage when a prescan starts, so it affects documents
                // loaded after it is set.
                hiddenText = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="T:WelriTec.Document"/> object loaded in viewer.
        /// </summary>
        internal WelriTec.Document LoadedDocument
        {
            get
            {
                return loadedDocument;
            }
            set
            {
                loadedDocument = value;
            }
        }
        /// <summary>
        /// Sets the <see cref="T:System.Windows.Controls.PrintDialog"/> object
        /// </summary>
        public PrintDialog PrintDialog
        {
            set
            {
                SDK_Print = value;
            }
        }

        /// <summary>
        /// Gets <see cref="T:System.Windows.Documents.FixedDocument"/> object for printing
        /// </summary>
        public FixedDocument PrintDocument
        {
            get
            {
                // Builds a new FixedDocument on every read from the current pages and dialog
                // settings, and throws when no dialog is set or no pages exist.
                return GetPrintDocument();
            }
        }

        /// <summary>
        /// Sets or Gets a value which describe the visibility of horizontal scrollbar 
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get
            {
                // Both scrollbar properties forward to the inner scroll viewer created in the
                // constructor.
                return scrollViewer.HorizontalScrollBarVisibility;
            }
            set
            {
                scrollViewer.HorizontalScrollBarVisibility = value;
            }
        }

        /// <summary>
        /// Sets or Gets a value which describe the visibility of vertical scrollbar 
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get
            {
                return scrollViewer.VerticalScrollBarVisibility;
            }
            set
            {
                scrollViewer.VerticalScrollBarVisibility = value;
            }
        }
        #endregion

        /// <summary>
        /// Current PageNumber changed event 
        /// </summary>
        public event PageNumberChangedEventHandler PageNumberChanged
        {
            add { pageNumberChangedHandle += value; }

            remove { pageNumberChangedHandle -= value; }
        }
        /// <summary>
        /// Document loaded event when loading document to viewer successfully
        /// </summary>
        public event DocumentOpenedEventHandler DocLoaded
        {
            add
            {
                this.DocumentOpenedEventHandle += value;
            }

            remove { this.DocumentOpenedEventHandle -= value; }
        }
        /// <summary>
        /// Document closed event when closing or unloading document from viewer 
        /// </summary>
        public event DocumentClosedEventHandler DocClosed
        {
            add
            {
                this.DocumentClosedEventHandle += value;
            }

            remove { this.DocumentClosedEventHandle -= value; }
        }

        /// <summary>
        /// Navigation button states changed event for internal controls
        /// </summary>
        internal event NavigationButtonStatesChangedEventHandler NavigationButtonStatesChanged
        {
            add { NavigationButtonStatesChangedHandle += value; }

            remove { NavigationButtonStatesChangedHandle -= value; }
        }

        /// <summary>
        /// Document zoomchanged event when zoom percentage has changed
        /// </summary>

        public event ZoomChangedEventHandler ZoomChanged
        {
            add { ZoomChangedHandle += value; }

            remove { ZoomChangedHandle -= value; }
        }

        internal int AltPageCount
        {
            get { return altPageCount; }
            set { altPageCount = value; }
        }

        internal bool WriteWarning
        {
            // True only while the viewer is trial limited and the warning has not yet been
            // recorded.
            get
            {
                if (isTriaLimited)
                {
                    if (!isWarnShown)
                        return true;
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Static twin of WriteWarning that needs no instance; both read the same static flags.
        /// </summary>
        internal static bool ShouldShowWarning()
        {
            if (isTriaLimited)
            {
                if (!isWarnShown)
                    return true;
                return false;
            }
            return false;
        }

        internal void RecordWarning()
        {
            // Marks the warning as shown only when it is still pending, so repeated calls change
            // nothing.
            if (WriteWarning)
            {
                try
                {
                    isWarnShown = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// Gets the filename of loaded document
        /// </summary>
        public string FileName
        {
            get { return loadedFilePath; }
        }

        /// <summary>
        /// Gets the <see cref="T:Spire.DorveLioer.Wpf.Page"/> collection of loaded document
        /// </summary>
        internal Page[] Pages
        {
            get 
            {
                // With no panel yet, an empty array is returned instead of null.
                if (pagesView != null)
                    return pagesView.Pages.ToArray();
                else
                    return new List<Page>().ToArray();
            }
        }

        /// <summary>
        /// Gets the current page number of the current document.
        /// </summary>
        public int CurrentPageNumber
        {
            get {
                // In continuous mode the number comes from the loaded-page counter; otherwise it
                // is the page at the top of the viewport.
                if (this.isContinuousMode)
                    return altPageCount + 1;
                else
                    return PageIndex;
            }
        }

        /// <summary>
        /// Gets the page number shown at the top of the viewport.
        /// </summary>
        internal int PageIndex
        {
            get
            {
                // Example: a vertical offset of 1092 plus 8 gives 1100; if page 2 starts at 1100,
                // FindPageIndexAtFloatOffset returns index 1 and the property returns 2.
                if (pagesView != null)
                    return pagesView.FindPageIndexAtFloatOffset((float)(scrollViewer.VerticalOffset + pageOffset)) + 1;
                return currentPage;
            }
        }

        /// <summary>
        /// Gets the page count of the current document.
        /// </summary>
        public int PageCount
        {
            get {
                // While loading is in progress this is the number of pages received so far, not
                // the document's total.
                if (pagesView == null)
                    return 0;
                else
                    return altPageCount; 
            }
        }

        /// <summary>
        /// Sets the value of zoom mode,it can be FitPage,FitWidth and Percent
        /// </summary>
        public ZoomMode ZoomMode
        {
            get
            {
                return zoomMode;
            }
            set
            {
                zoomMode = value;
                // The new mode is applied at once only when the panel has pages; otherwise it is
                // just stored.
                if (pagesView != null && pagesView.Pages.Count > 0)
                    InvalidateZoomMode();
            }
        }

        /// <summary>
        /// gets or sets a value that determines whether the first page command can be executed.
        /// </summary>

        internal bool CanGoToFirstPage
        {
            get { return canGoToFirstPage; }
            set { canGoToFirstPage = value; }
        }

        /// <summary>
        /// gets or sets a value that determines whether the last page command can be executed.
        /// </summary>
        internal bool CanGoToLastPage
        {
            get { return canGoToLastPage; }
            set { canGoToLastPage = value; }
        }

        /// <summary>
        /// gets or sets a value that determines whether the next page command can be executed.
        /// </summary>
        internal bool CanGoToNextPage
        {
            get { return canGoToNextPage; }
            set { canGoToNextPage = value; }
        }

        /// <summary>
        /// gets or sets a value that determines whether the previous page command can be executed.
        /// </summary>

        internal bool CanGoToPreviousPage
        {
            get { return canGoToPreviousPage; }
            set { canGoToPreviousPage = value; }
        }

        /// <summary>
        /// indicates whether the document is viewed in continuous mode
        /// </summary>

        internal bool IsContinuousMode
        {
            get { return isContinuousMode; }
        }

        #endregion

        #region Hands tool Imagic
        /// <summary>
        /// constructor
        /// </summary>
        public DocDocumentViewer()
        {
            // Creates the component container before the visual tree is built.
            InitializeComponent();
            // A Canvas does not stretch its children, so the scroll viewer is sized explicitly.
            // NaN means automatic size until OnRenderSizeChanged sets real values.
            scrollViewer = new ScrollViewer();
            scrollViewer.HorizontalAlignment = HorizontalAlignment.Stretch;
            scrollViewer.VerticalAlignment = VerticalAlignment.Stretch;
            scrollViewer.Width = Double.NaN;
            scrollViewer.Height = double.NaN;
            scrollViewer.Background =  new SolidColorBrush(Colors.Transparent);
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            // Scroll events drive page tracking, and the mouse events drive hand-tool panning.
            scrollViewer.ScrollChanged += new ScrollChangedEventHandler(m_scrollViewer_ScrollChanged);
            scrollViewer.MouseLeftButtonDown += new MouseButtonEventHandler(m_scrollViewer_MouseLeftButtonDown);
            scrollViewer.MouseLeftButtonUp += new MouseButtonEventHandler(m_scrollViewer_MouseLeftButtonUp);
            scrollViewer.MouseMove += new MouseEventHandler(m_scrollViewer_MouseMove);
            // The preview and bubbling down events both call MouseLeftDown, so the drag start is
            // recorded even if an element inside the viewer handles the click.
            scrollViewer.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(m_scrollViewer_PreviewMouseLeftButtonDown);
            this.Children.Add(scrollViewer);
            // Both cursors are built from embedded byte resources read through memory streams.
            NormalCursor = new Cursor(new MemoryStream(CursorResources.HandGrab()));
            HandCursor = new Cursor(new MemoryStream(CursorResources.HandGrasp()));
            this.Background = new SolidColorBrush(Color.FromArgb(255,64,64,64));
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = VerticalAlignment.Stretch;
            // Closes the find window when the UI dispatcher shuts down, so that it does not
            // outlive the viewer.
            this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        //mouse left button down, preview
        void m_scrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MouseLeftDown(e);
        }
        //mouse move 
        void m_scrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            MouseLeftMove(e);
        }
        //mouse left button up
        void m_scrollViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MouseLeftUp(e);
        }
        //mouse left button down
        void m_scrollViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MouseLeftDown(e);
        }
        //view port offset changed event
        void m_scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            OnScrollChanged(e);

        }
        //dispatcher is shutting down
        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            if (findStringBar != null)
            {
                findStringBar.Close();
                findStringBar = null;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// go to the first page in the document.
        /// </summary>
        public void GoToFirstPage()
        {
            // The flag is false on the first page, so the call does nothing there.
            if (CanGoToFirstPage)
                GoToPage(1);
        }
        /// <summary>
        /// go to last page in the document
        /// </summary>
        public void GoToLastPage()
        {
            // Uses PageCount, which during loading is only the number of pages received so far.
            if (CanGoToLastPage)
                GoToPage(this.PageCount);
        }

        /// <summary>
        /// go to next page in document
        /// </summary>
        public void GoToNextPage()
        {
            // The target is CurrentPageNumber + 1; GoToPage ignores it when it is beyond the page
            // count.
            if (CanGoToNextPage)
                GoToPage(this.CurrentPageNumber + 1); 
        }
        /// <summary>
        /// go to the particular page in document
        /// </summary>
        /// <param name="pageNumber">The Page to goto</param>
        public void GoToPage(int pageNumber)
        {
            // Returns silently when there is no panel, the panel is empty, or the number lies
            // outside 1 to the page count.
            if ((pagesView == null) || (pagesView.Pages.Count <= 0))
                return;
            if (pageNumber > pagesView.Pages.Count || pageNumber < 1) return;
            // Page bounds are unscaled, so the top edge is multiplied by the panel's zoom.
            // Example: a top of 1100 at zoom 0.5 scrolls to 550.
            Rect rect = Pages[pageNumber - 1].Bounds;
            double VerticalPositionOffset = rect.Top * pagesView.zoomFactor;
            scrollViewer.ScrollToVerticalOffset(VerticalPositionOffset);
            UpdateNavigationState();
        }
        /// <summary>
        /// just like 'previous page' in adobe reader.
        /// </summary>
        public void GoToPreviousPage()
        {
            // The target is CurrentPageNumber - 1; GoToPage ignores 0 and below.
            if (CanGoToPreviousPage)
                GoToPage(this.CurrentPageNumber - 1);
        }

        /// <summary>
        /// Close the opened document
        /// </summary>
        public void CloseDocument()
        {
            // Teardown runs only when a document exists, but the closed event is raised either
            // way.
            if (this.LoadedDocument != null)
            {
                // Clearing pagesLoaded lets PreloadPage accept the callbacks of the next document.
                this.pagesLoaded = false;
                this.altPageCount = 0;
                this.literalZoomfactor = 1.0;
                UpdateNavigationState();
                if (this.pagesView != null)
                    this.pagesView.Pages.Clear();
                this.scrollViewer.Content = null;
                if (this.LoadingProgress != null)
                    this.Children.Remove(this.LoadingProgress);
                // Resets the pan and zoom origin for the next document.
                this.scrollOrigin = new Point(0, 1);
                LoadedDocument.Close();
            }
            if (DocumentClosedEventHandle != null)
                this.DocumentClosedEventHandle(this, EventArgs.Empty);
        }

        /// <summary>
        /// Load the document from disk
        /// </summary>
        /// <param name="filePath">The path of document to open</param>
        public void LoadFromFile(string filePath)
        {

            // Existence is checked before the current document is closed, so a bad path leaves the
            // open document in place.
            if (!System.IO.File.Exists(filePath))
                throw new System.IO.FileNotFoundException("File is not Exists!");
            // Closing first removes the old pages and overlay before a new prescan starts.
            CloseDocument();

            LoadedDocument = new WelriTec.Document();
            // An exception from the library propagates to the caller after the previous document
            // has already been closed.
            LoadedDocument.LoadFromFile(filePath);
            loadedFilePath = filePath;
            // The method returns as soon as rendering starts; pages arrive later through
            // PreloadPage.
            StartPageRendering();
        }

        /// <summary>
        /// Load the document from disk
        /// </summary>
        /// <param name="filePath">The path of document to open</param>
        /// <param name="fileFormat">The format of document to open</param>
        public void LoadFromFile(string filePath, WelriTec.FileFormat fileFormat)
        {

            if (!System.IO.File.Exists(filePath))
                throw new System.IO.FileNotFoundException("File is not Exists!");
            CloseDocument();

            LoadedDocument = new WelriTec.Document();
            LoadedDocument.LoadFromFile(filePath, fileFormat);
            loadedFilePath = filePath;
            StartPageRendering();
        }
        /// <summary>
        /// Load the document from disk
        /// </summary>
        /// <param name="filePath">The path of document to open</param>
        /// <param name="fileFormat">The format of document to open</param>
        /// <param name="valiadationtype">The ValidationType of document to open</param>
        public void LoadFromFile(string filePath, WelriTec.FileFormat fileFormat, WelriTec.Documents.XHTMLValidationType valiadationtype)
        {
            if (!System.IO.File.Exists(filePath))
                throw new System.IO.FileNotFoundException("File is not Exists!");
            CloseDocument();

            LoadedDocument = new WelriTec.Document();
            LoadedDocument.LoadFromFile(filePath, fileFormat, valiadationtype);
            loadedFilePath = filePath;
            StartPageRendering();
        }

        /// <summary>
        /// load the document from disk with password
        /// </summary>
        /// <param name="filePath">The path of document to open</param>
        /// <param name="password">The password to decrypt the  document</param>
        public void LoadFromFile(string filePath, string password)
        {
            if (!System.IO.File.Exists(filePath))
                throw new System.IO.FileNotFoundException("File is not Exists!");

            CloseDocument();

            LoadedDocument = new WelriTec.Document();

            // Uses the default format constant because this overload takes only a password.
            LoadedDocument.LoadFromFile(filePath, DefaultLoadFormat, password);
            loadedFilePath = filePath;
            StartPageRendering();
        }

        /// <summary>
        /// Shows a document created elsewhere; a null argument is ignored and the current document
        /// stays open.
        /// </summary>
        internal void AttachDocument(WelriTec.Document doc)
        {
            if (doc == null)
                return;
            CloseDocument();

            LoadedDocument = doc;
            StartPageRendering();
        }
        /// <summary>
        /// load the document from a stream with specific format
        /// </summary>
        /// <param name="stream">The stream to read data</param>
        /// <param name="fileFormat">The format of the document in the stream</param>
        public void LoadFromStream(Stream stream, WelriTec.FileFormat fileFormat)
        {
            CloseDocument();

            LoadedDocument = new WelriTec.Document();
            // The library reads the stream; loadedFilePath keeps its earlier value.
            LoadedDocument.LoadFromStream(stream, fileFormat);

            StartPageRendering();
        }

        /// <summary>
        /// load the document from a stream with password
        /// </summary>
        /// <param name="stream">The stream to read data</param>
        /// <param name="password">The password to decrypt the document</param>
        public void LoadFromStream(Stream stream, string password)
        {
            CloseDocument();
            LoadedDocument = new WelriTec.Document();

            LoadedDocument.LoadFromStream(stream, DefaultLoadFormat, password);
            StartPageRendering();
        }
        /// <summary>
        /// Get the fileformat of document according the file extension of document
        /// </summary>
        /// <param name="filePath">The path of documet</param>
        /// <returns></returns>
        internal WelriTec.FileFormat GetFileFormat(string filePath)
        {
            WelriTec.FileFormat fileformat = DefaultLoadFormat;
            // The extension is taken without its dot and compared in lowercase. Example:
            // "out.HTML" gives "html". A path with no extension gives an empty string and falls
            // through to the default format.
            string extension = System.IO.Path.GetExtension(filePath).Replace(".", "");
                switch (extension.ToLower())
                {
                    case "html":
                        fileformat = WelriTec.FileFormat.Doc;
                        break;
                    case "htm":
                        fileformat = WelriTec.FileFormat.Docx;
                        break;
                    case "shtm":
                        fileformat = (WelriTec.FileFormat)13;
                        break;
                    case "shtml":
                        fileformat = (WelriTec.FileFormat)14;
                        break;
                    case "htmls":
                        fileformat = (WelriTec.FileFormat)12;
                        break;
                    case "html5":
                        fileformat = (WelriTec.FileFormat)10;
                        break;
                    default:
                        fileformat = DefaultLoadFormat;
                        break;
                }
            return fileformat;
        }

        /// <summary>
        /// Save the loaded document to a file whose format follows its extension.
        /// </summary>
        /// <param name="fileName">The file path of document to save</param>
        /// <returns>indicate wherether save the document successfully.</returns>
        public bool SaveAs(string fileName)
        {
            // The result is true on success and also when no document is loaded; any exception
            // from saving is swallowed and gives false.
            bool isSaved = false;
            if (fileName.Length == 0)
                throw new ArgumentNullException("Please set appropriate filename!");
            try
            {
                if (LoadedDocument != null)
                {
                    // The progress overlay is shown and hidden through the dispatcher queue, so
                    // the two actions run on the UI thread in the order they were posted.
                    SetProgressFormVisble();
                    // Attaches the license to the document before saving; SetupLicense does
                    // nothing while the viewer is trial limited.
                    this.SetupLicense((LicenseInfo)license);
                    // The output format is derived from the target file's extension by
                    // GetFileFormat.
                    LoadedDocument.SaveToFile(fileName, GetFileFormat(fileName));
                    HideProgressForm();
                }
                isSaved = true;
            }
            catch (Exception)
            {
                // The overlay is hidden only if one has already been created.
                if (this.progressform != null)
                {
                    HideProgressForm();
                }
                isSaved = false;
            }
            return isSaved;
        }
        /// <summary>
        /// Save the given document with specific fileformat. 
        /// <remarks>
        /// That is to say SaveAs(filename, FileFormat.Doc) can convert other
        /// formats of document to Microsoft word document
        /// </remarks>
        /// <remarks>
        /// All the supported output format can be found in  the <see cref="T:WelriTec.FileFormat"/> enumeration
        /// </remarks>
        /// </summary>
        /// <param name="fileName">The file path of document to save</param>
        /// <param name="fileFormat">The fileformat of document to save</param>
        /// <returns>indicate wherether save the document successfully.</returns>
        public bool SaveAs(string fileName, WelriTec.FileFormat fileFormat)
        {
            bool isSaved = false;
            if (fileName.Length == 0)
                throw new ArgumentNullException("Please set appropriate filename!");
            try
            {
                if (LoadedDocument != null)
                {
                    SetProgressFormVisble();
                    this.SetupLicense((LicenseInfo)license);
                    LoadedDocument.SaveToFile(fileName, fileFormat);
                    HideProgressForm();
                }
                isSaved = true;
            }
            catch (Exception)
            {
                if (this.progressform != null)
                {
                    HideProgressForm();
                }
                isSaved = false;
            }
            return isSaved;
        }

        private void SetProgressFormVisble()
        {
            // Queued with BeginInvoke rather than run directly, so it can be called from any
            // thread.
            this.Dispatcher.BeginInvoke(new Action(this.showForm), new object[0]);
        }

        private void showForm()
        {
            // Creates a new overlay on every call and centres it from the canvas size minus the
            // form size.
            this.progressform = new ProgressForm();
            this.Children.Add(this.progressform);
            double height = (this.ActualHeight - this.progressform.ActualHeight) / 2;
            double width = (this.ActualWidth - this.progressform.ActualWidth) / 2;
            this.progressform.Margin = new Thickness(width, height, 0, 0);
        }

        private void HideProgressForm()
        {
            this.Dispatcher.BeginInvoke(new Action(this.hideForm), new object[0]);
        }

        private void hideForm()
        {
            // Removes the overlay most recently created by showForm.
            this.Children.Remove(this.progressform);
        }


        /// <summary>
        /// Save the given document with specific fileformat. 
        /// </summary>
        /// <param name="stream">The stream to process</param>
        /// <param name="fileformat">The document format of document</param>
        /// <returns>indicate wherether save the document successfully.</returns>
        public bool SaveAs(Stream stream, WelriTec.FileFormat fileformat)
        {
            // Unlike the file overloads, this one shows no progress overlay; as there, any
            // exception from saving becomes false.
            bool isSaved = false;
            if (stream == null)
                throw new ArgumentNullException("Please create appropriate Stream!");
            try
            {
                if (LoadedDocument != null)
                {
                    this.SetupLicense((LicenseInfo)license);
                    LoadedDocument.SaveToStream(stream, fileformat);
                }
                isSaved = true;
            }
            catch (Exception)
            {
                isSaved = false;
            }
            return isSaved;
        }

        /// <summary>
        /// Gets the page image with specific index,you can use the return image as the thumbnail of document.
        /// </summary>
        /// <param name="startindex">The index of images to start with,the index starts from 1.</param>
        /// <returns>return the page image with specific index </returns>
        /// <exception cref="T:System.IndexOutOfRangeException"/>
        public System.Windows.Media.Imaging.BitmapSource SaveImage(ushort startindex)
        {
            // startindex is 1-based and is converted to the library's 0-based index before the
            // call.
            if (startindex > altPageCount)
                throw new IndexOutOfRangeException("index was out of bounds!");
            return PageImages.ToBitmapSource(LoadedDocument.SaveToImages(startindex - 1, PageImageType));
        }

        /// <summary>
        /// Gets the  page images in specific scope,you can use the return images as the thumbnails of document.
        /// </summary>
        /// <param name="startIndex">The page index to start with</param>
        /// <param name="endIndex">The page index to end with</param>
        /// <returns>return the page images in specific scope </returns>
        /// <exception cref="T:System.ArgumentException"/>
        /// <exception cref="T:System.IndexOutOfRangeException"/>
        public System.Windows.Media.Imaging.BitmapSource[] SaveImage(ushort startIndex, ushort endIndex)
        {
            // Both bounds are 1-based. Example: 2 and 4 pass all checks and reach the library as
            // start 1 and end 4.
            if (startIndex > altPageCount)
                throw new IndexOutOfRangeException("index was out of bounds!");
            if (endIndex > altPageCount)
                throw new IndexOutOfRangeException("index was out of bounds!");
            if (startIndex < 1)
                throw new IndexOutOfRangeException("index was out of bounds!");
            if (startIndex > endIndex)
                throw new ArgumentException("Start index can't be greater than end index!");
            return PageImages.ToBitmapSources(LoadedDocument.SaveToImages(startIndex - 1, endIndex, PageImageType));
        }

        #endregion

        #region 保护方法

        /// <summary>
        /// Keeps the scroll viewer filling the canvas and re-centres the loading and progress
        /// overlays on every resize.
        /// </summary>
        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            if (scrollViewer != null)
            {
                scrollViewer.RenderSize = sizeInfo.NewSize;
                scrollViewer.Width = sizeInfo.NewSize.Width;
                scrollViewer.Height = sizeInfo.NewSize.Height;
            }
            if (LoadingProgress != null)
            {
                double height = (this.ActualHeight - LoadingProgress.Height) / 2;
                double width = (this.ActualWidth - LoadingProgress.Width) / 2;
                LoadingProgress.Margin = new Thickness(width, height, 0, 0);
            }
            if (this.progressform != null)
            {
                double heights = (this.ActualHeight - this.progressform.ActualHeight) / 2;
                double widths = (this.ActualWidth - this.progressform.ActualWidth) / 2;
                this.progressform.Margin = new Thickness(widths, heights, 0, 0);
            }
            base.OnRenderSizeChanged(sizeInfo);
        }

        private void OnScrollChanged(ScrollChangedEventArgs e)
        {
            if (pagesView != null)
            {
                // Looks up the page from the raw offset, unlike PageIndex, which adds pageOffset
                // first.
                int pageIndex = pagesView.FindPageIndexAtOffset(e.VerticalOffset) + 1;
                // Tells the virtualizing panel which region is now visible.
                pagesView.SetViewportOffset(e.VerticalOffset);
                // Repaints when the top page changes, or once after ZoomTo has set isOpen.
                if (pageIndex != currentPage || isOpen)
                {
                    isOpen = false;
                    currentPage = pageIndex;
                    pagesView.InvalidateVisual();
                }
            }
            // Raised on every scroll with null arguments; listeners read CurrentPageNumber
            // themselves.
            if (pageNumberChangedHandle != null)
                pageNumberChangedHandle(this, null);
            UpdateNavigationState();
            double offsetY = e.VerticalOffset;
            double offsetX = e.HorizontalOffset;
            // The stored origin is the base for hand-tool panning and for the scaling done in
            // ApplyScaleChange.
            scrollOrigin = new Point(offsetX, offsetY);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Keeps the same spot of content under the viewport across a zoom by scaling the last
        /// offset by the new factor over the old one. Example: origin (0, 1000) and a zoom from 1.0
        /// to 1.5 scroll to (0, 1500); previousZoom then becomes 1.5, so a repeated call has a
        /// ratio of 1.
        /// </summary>
        internal void ApplyScaleChange()
        {
            double zoomScale = literalZoomfactor / previousZoom;
            ScrollTo(scrollOrigin.X * zoomScale, scrollOrigin.Y * zoomScale);
            previousZoom = literalZoomfactor;
        }

        private FixedDocument GetPrintDocument()
        {
            FixedDocument document = new FixedDocument();
            // Both checks throw plain exceptions before any page is built.
            if (this.SDK_Print == null)
                throw new Exception("Print dialog is not set.");
            if (Pages == null || Pages.Length <= 0)
                throw new Exception("Converted WFixDocument is not loaded.");
            PrintDialog dialog = this.SDK_Print;

            #region Create PrintDocument 
            // Both bounds stay -1 when the user range has a bound of 0 or below, so the loop runs
            // zero times and an empty document is returned.
            int startPage = -1;
            int endPage = -1;

            if (dialog.PageRangeSelection == PageRangeSelection.UserPages)
            {
                PageRange pageSel = dialog.PageRange;
                if (pageSel.PageFrom > 0 && pageSel.PageTo > 0)
                {
                    // Converts the 1-based inclusive range into a 0-based start and an exclusive
                    // end, whichever order the user gave. Example: from 5 to 2 gives start 1 and
                    // end 5, which prints pages 2 to 5.
                    startPage = Math.Min(pageSel.PageFrom, pageSel.PageTo) - 1;
                    endPage = Math.Max(pageSel.PageFrom, pageSel.PageTo);
                }
            }
            else
            {
                startPage = 0;
                endPage = Pages.Length;
            }
            for (int i = startPage; i < endPage; i++)
            {
                double height = Pages[i].Height;
                double width = Pages[i].Width;
                // Width and height are scaled separately, so each page is stretched to fill the
                // printable area exactly. Example: an 816x1056 page on a 768x1008 area scales by
                // about 0.94 across and 0.95 down.
                double heightScale = dialog.PrintableAreaHeight / height;
                double widthScale = dialog.PrintableAreaWidth / width;
                double pageHeight=dialog.PrintableAreaHeight;
                double pageWidth = dialog.PrintableAreaWidth;
                DrawingVisual visual = new DrawingVisual();
                DrawingContext context = visual.RenderOpen();
                // Draws a scaled copy of the page's vector drawing, which the cast requires to be
                // a DrawingGroup.
                DrawingGroup drawingGroup = Pages[i].CreateScaledDrawing((DrawingGroup)Pages[i].DrawingImage.Drawing, false);
                drawingGroup.Transform = new TranslateTransform(0, 0);
                TransformGroup group = new TransformGroup();
                group.Children.Add(new TranslateTransform(0, 0));
                group.Children.Add(new ScaleTransform(widthScale, heightScale));
                // The scale is pushed onto the drawing context, so the whole drawing is resized
                // into the printable area.
                context.PushTransform(group);
                context.DrawDrawing(drawingGroup);
                context.Close();
                PageContent content = new PageContent();
                FixedPage page = new FixedPage();
                page.Width = pageWidth;
                page.Height = pageHeight;
                FixedPage page1 = page;
                // The DrawingVisual is wrapped in a VisualContainer so that it can be added as a
                // child of the FixedPage.
                VisualContainer tempObject2 = new VisualContainer();
                tempObject2.Add(visual);
                page1.Children.Add(tempObject2);
                ((IAddChild)content).AddChild(page1);
                document.Pages.Add(content);
            }
            return document;
            #endregion
        }

        private void MouseLeftDown(MouseButtonEventArgs e)
        {
            // A drag starts only while the tool is enabled; the position is taken in scroll-viewer
            // coordinates to match MouseLeftMove.
            if (handToolsActive && HandCursor != null)
            {

                this.Cursor = HandCursor;
                mousePreviousPosition = e.GetPosition(scrollViewer);
            }
        }

        private void MouseLeftUp(MouseButtonEventArgs e)
        {
            if (handToolsActive && NormalCursor != null)
            {
                this.Cursor = NormalCursor;
            }
        }

        private void MouseLeftMove(MouseEventArgs e)
        {
            // Panning happens only while the left button is held down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {

                if (handToolsActive)
                {
                    Point MouseCurrentPosition = e.GetPosition(scrollViewer);
                    // Delta since the last step. Example: with an origin Y of 500 and the pointer
                    // moving down 20, the view scrolls to 480, so the content follows the pointer.
                    double LengthX = MouseCurrentPosition.X - mousePreviousPosition.X;
                    double LengthY = MouseCurrentPosition.Y - mousePreviousPosition.Y;
                    // Updated on every step, so each delta covers only the movement since the
                    // previous event.
                    mousePreviousPosition = MouseCurrentPosition;
                    // scrollOrigin is refreshed by OnScrollChanged after each resulting scroll, so
                    // the next step starts from the new offset.
                    Point position = scrollOrigin;
                    ScrollTo(position.X - LengthX, position.Y - LengthY);
                }
            }
        }

        /// <summary>
        /// Sets the four navigation flags from the top page and the page count, lets continuous
        /// mode override them, and then notifies listeners. Example: page 1 of 5 enables only next
        /// and last, page 3 of 5 enables all four, and page 5 of 5 enables first and previous.
        /// </summary>
        internal void UpdateNavigationState()
        {
            // An empty or single-page document disables every command.
            if (PageIndex == 1 && (PageCount == 1 || PageCount == 0))
            {
                CanGoToFirstPage = false;
                CanGoToPreviousPage = false;
                CanGoToNextPage = false;
                CanGoToLastPage = false;
            }
            else if (PageIndex == 1 && PageCount > 1)
            {
                CanGoToFirstPage = false;
                CanGoToPreviousPage = false;
                CanGoToNextPage = true;
                CanGoToLastPage = true;
            }
            else if (PageIndex >= 1 && PageIndex < PageCount)
            {
                CanGoToFirstPage = true;
                CanGoToPreviousPage = true;
                CanGoToNextPage = true;
                CanGoToLastPage = true;
            }
            else if (PageIndex == PageCount)
            {
                CanGoToFirstPage = true;
                CanGoToPreviousPage = true;
                CanGoToNextPage = false;
                CanGoToLastPage = false;
            }

            // If none of the branches above matched, for example when the top page lies beyond the
            // pages loaded so far, the flags keep their previous values.
            if (isContinuousMode)
            {
                // In continuous mode the 0-based altPageCount is compared with the panel's last
                // index.
                if (altPageCount == 0)
                {
                    CanGoToFirstPage = false;
                    CanGoToPreviousPage = false;
                    CanGoToNextPage = true;
                    CanGoToLastPage = true;
                }
                else if (altPageCount > 0 && altPageCount < pagesView.Pages.Count - 1)
                {
                    CanGoToFirstPage = true;
                    CanGoToPreviousPage = true;
                    CanGoToNextPage = true;
                    CanGoToLastPage = true;
                }
                else if (altPageCount == pagesView.Pages.Count - 1)
                {
                    CanGoToFirstPage = true;
                    CanGoToPreviousPage = true;
                    CanGoToNextPage = false;
                    CanGoToLastPage = false;
                }
            }

            // Both notifications carry null arguments; listeners read the flags and page number
            // from the viewer.
            if (NavigationButtonStatesChangedHandle != null)
                NavigationButtonStatesChangedHandle(this, null);
            if (pageNumberChangedHandle != null)
                pageNumberChangedHandle(this, null);
        }

        private void OnGotoPage(object sender, GotoPageEventArgs gotoPage)
        {
            // Scrolls to the position supplied by the panel's go-to request.
            ScrollTo(gotoPage.ScrollPosition.X, gotoPage.ScrollPosition.Y);
        }

        /// <summary>
        /// Builds a panel from the given pages, makes it the scroll content, and resets the scroll
        /// origin and zoom base.
        /// </summary>
        private void InitPagesView(Page[] pages)
        {
            pagesView = new VirtualizingPagePanel();
            pagesView.AddGotoPageHandler(new GotoPageHandler(OnGotoPage));
            pagesView.Pages.AddRange(pages);
            pagesView.RefreshPageSizes();
            pagesView.DocumentViewer = this;
            scrollViewer.Content = pagesView;
            // With CanContentScroll false the scroll viewer scrolls by pixels, so its offsets
            // match page bounds multiplied by the zoom.
            scrollViewer.CanContentScroll = false;
            scrollOrigin = new Point(0, 10);
            ScrollTo(0, 10);
            // Resets the zoom base, so the next ApplyScaleChange scales from 100%.
            previousZoom = 1.0;
        }

        public void ZoomTo(ZoomMode mode)
        {
            // isOpen forces the next scroll event to repaint the panel.
            isOpen = true;
            InvalidateZoomMode(mode);
        }
        
        public void ZoomTo(int percentage)
        {
            isOpen = true;
            InvalidateZoomMode(percentage);
        }

        #region 设置 缩放 和 当前小页数显示

        /// <summary>
        /// Applies the stored zoomMode. The fit ratios are the viewer size over the top page's
        /// size. Example: an 800x600 viewer and an 816x1056 page give 0.98 and 0.57; FitWidth uses
        /// 0.98, FitPage the smaller 0.57, and Percents resets the zoom to 1.0.
        /// </summary>
        private void InvalidateZoomMode()
        {
            int pageNumber = PageIndex;
            double literalHozPos = 0;
            double literalVerPos = 0;
            // Needs a panel with pages; the ZoomMode setter checks this before calling.
            Page page = pagesView.Pages[pageNumber - 1];
            System.Windows.Size szView = RenderSize;
            literalHozPos = (float)szView.Width / (float)page.Width;
            szView = RenderSize;
            literalVerPos = (float)szView.Height / (float)page.Height;
            // Negative ratios fall back to 1.0.
            if (literalHozPos < 0.0)
            {
                literalHozPos = 1.0;
            }
            if (literalVerPos < 0.0)
            {
                literalVerPos = 1.0;
            }
            if (this.zoomMode == ZoomMode.FitWidth)
            {
                float lzf = (float)(literalHozPos);
                literalZoomfactor = lzf;
                pagesView.SetZoomFactor(literalZoomfactor);
                // The panel's size is set from its current actual size multiplied by the factor.
                pagesView.Width = (int)((pagesView.ActualWidth * literalZoomfactor));
                pagesView.Height = (int)((pagesView.ActualHeight * literalZoomfactor));
                pagesView.Redraw();
            }
            else if (this.zoomMode == ZoomMode.FitPage)
            {
                float lzf = (float)(Math.Min(literalHozPos, literalVerPos));
                literalZoomfactor = lzf;
                pagesView.SetZoomFactor(literalZoomfactor);
                pagesView.Width = (int)((pagesView.ActualWidth * literalZoomfactor));
                pagesView.Height = (int)((pagesView.ActualHeight * literalZoomfactor));
                pagesView.Redraw();
            }
            else if (this.zoomMode == ZoomMode.Percents)
            {
                literalZoomfactor = 1.0;
                pagesView.SetZoomFactor(literalZoomfactor);
                pagesView.Width = (int)((pagesView.ActualWidth * literalZoomfactor));
                pagesView.Height = (int)((pagesView.ActualHeight * literalZoomfactor));
                pagesView.Redraw();
            }
            this.InvalidateArrange();
            // With subscribers, the percentage is reported and then reapplied through
            // InvalidateZoomMode(int), which truncates it. Example: 0.9804 becomes 98 and a factor
            // of 0.98, and the scroll origin is rescaled.
            if (ZoomChangedHandle != null)
            {
                ZoomChangedHandle(this, (int)(literalZoomfactor * 100));
                float percentage = (float)literalZoomfactor * 100f;
                InvalidateZoomMode((int)percentage);
            }
            // Scrolls back to the page that was at the top before zooming.
            GoToPage(pageNumber);
            settingPageIndex();
            // Highlights drawn at the old scale are removed.
            ClearHighlights();
        }

        /// <summary>
        /// Does the same computation as the parameterless overload for the given mode, but ends
        /// with ApplyScaleChange instead of GoToPage, so the scroll position stays proportional.
        /// </summary>
        private void InvalidateZoomMode(ZoomMode mode)
        {
            if (pagesView == null)
                return;
            float literalHozPos = 0;
            float literalVerPos = 0;
            int pageNumber = PageIndex;
            Page page = pagesView.Pages[pageNumber - 1];
            System.Windows.Size szView = RenderSize;
            literalHozPos = (float)szView.Width / (float)page.Width;
            szView = RenderSize;
            literalVerPos = (float)szView.Height / (float)page.Height;
            if (literalHozPos < 0.0f)
            {
                literalHozPos = 1.0f;
            }
            if (literalVerPos < 0.0f)
            {
                literalVerPos = 1.0f;
            }
            if (mode == ZoomMode.FitWidth)
            {
                float lzf = (float)(literalHozPos);
                literalZoomfactor = lzf;
                pagesView.SetZoomFactor(literalZoomfactor);
                pagesView.Width = (int)((pagesView.ActualWidth * literalZoomfactor));
                pagesView.Height = (int)((pagesView.ActualHeight * literalZoomfactor));
                pagesView.Redraw();
            }
            else if (mode == ZoomMode.FitPage)
            {
                float lzf = Math.Min(literalHozPos, literalVerPos);
                literalZoomfactor = lzf;
                pagesView.SetZoomFactor(literalZoomfactor);
                pagesView.Width = (int)((pagesView.ActualWidth * literalZoomfactor));
                pagesView.Height = (int)((pagesView.ActualHeight * literalZoomfactor));
                pagesView.Redraw();
            }
            else if (mode == ZoomMode.Percents)
            {
                literalZoomfactor = 1.0f;
                pagesView.SetZoomFactor(literalZoomfactor);
                pagesView.Width = (int)((pagesView.ActualWidth * literalZoomfactor));
                pagesView.Height = (int)((pagesView.ActualHeight * literalZoomfactor));
                pagesView.Redraw();
            }
            this.InvalidateArrange();
            if (ZoomChangedHandle != null)
            {
                ZoomChangedHandle(this, (int)(literalZoomfactor * 100));
                float percentage = (float)literalZoomfactor * 100f;
                InvalidateZoomMode((int)percentage);
            }
            // When the int overload has already run above, previousZoom equals the factor and this
            // call scrolls with a ratio of 1.
            ApplyScaleChange();
            settingPageIndex();
            ClearHighlights();
        }

        #region 放大缩小
        /// <summary>
        /// Sets the zoom directly from a percentage. Example: 150 gives a factor of 1.5, the
        /// panel's actual size times 1.5, and a scroll origin scaled by 1.5 over the previous
        /// factor.
        /// </summary>
        private void InvalidateZoomMode(int percentage)
        {
            if (pagesView == null)
            {
                return;
            }
            // Dividing by a float keeps fractions: 75 becomes 0.75, not 0.
            float lzf = percentage / 100f;
            literalZoomfactor = lzf;
            pagesView.SetZoomFactor(literalZoomfactor);
            pagesView.Width = (int)(pagesView.ActualWidth * literalZoomfactor);
            pagesView.Height = (int)(pagesView.ActualHeight * literalZoomfactor);
            pagesView.Redraw();
            ApplyScaleChange();
            settingPageIndex();
            ClearHighlights();
        }
        #endregion

        #endregion

        #region 设置当前页数
        /// <summary>
        /// set Current Page
        /// </summary>
        private void settingPageIndex()
        {
            // Takes currentPage from targetScrollposition; the navigation state is refreshed here
            // only when a page-number listener exists.
            currentPage = pagesView.FindPageIndexAtFloatOffset((float)targetScrollposition) + 1;
            if (pageNumberChangedHandle != null)
            {
                pageNumberChangedHandle(this, null);
                UpdateNavigationState();
            }
        }

        #endregion
        /// <summary>
        /// Scrolls the viewport to the given offsets
        /// </summary>
        /// <param name="HozOffset"></param>
        /// <param name="VerOffset"></param>
        internal void ScrollTo(double HozOffset, double VerOffset)
        {
            // Both offsets are pixels of the scaled panel, because content scrolling is turned
            // off.
            this.scrollViewer.ScrollToHorizontalOffset(HozOffset);
            this.scrollViewer.ScrollToVerticalOffset(VerOffset);
        }

        #region find string method
        /// <summary>
        /// find string throck whole Document
        /// </summary>
        /// <param name="findStr">search string</param>
        /// <param name="IgnoreCase">whether case is ignored</param>
        /// <returns>return searhstructstring</returns>
        public SearchStringStruct FindChar(string findStr, bool IgnoreCase) 
        {
            // Strings made only of whitespace are rejected as well.
            if (findStr.Trim().Length <= 0)
                throw new ArgumentNullException("findStr");
            // The search reruns only when the string or the case flag differs from the cached
            // search; otherwise the cached positions are returned as they are.
            if (searchResult.FindChar != findStr || searchResult.IgnoreCase != IgnoreCase)
            {
                int pageCount = RenderedPages.Count;
                // The position list is replaced, so matches from an earlier search are dropped.
                searchResult.StringPosition = new List<StringPosition>();
                for (int i = 0; i < pageCount; i++)
                {
                    currentSearchPage = i + 1;
                    int count = RenderedPages[i].GetContentElements().Count;
                    for (int j = 0; j < count; j++)
                    {
                        // Header and footer elements are skipped, and only elements that have
                        // children are searched.
                        if (!(RenderedPages[i].GetContentElements()[j].GetData() is HeaderFooter))
                        {
                            if (RenderedPages[i].GetContentElements()[j].GetChildElements().Count > 0)
                                FindCharInElements(RenderedPages[i].GetContentElements()[j].GetChildElements(), findStr, IgnoreCase);
                        }
                    }
                }
                // The cache key is stored after the scan, so the next identical call skips the
                // work.
                searchResult.FindChar = findStr;
                searchResult.IgnoreCase = IgnoreCase;
            }
            return searchResult;
        }

        // find a string in the text of one layout area
        private void FindCharInText(System.Drawing.RectangleF bounds, string findStr, string text, bool matchCase)
        {
            // Null or empty text yields no matches.
            if (text == null)
                return;
            if (text.Length <= 0)
                return;
            // findStr is used as a regular expression pattern, and IgnorePatternWhitespace makes
            // unescaped whitespace in it ignored.
            Regex _regx = null;
            if (!matchCase)
                _regx = new Regex(findStr, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            else
                _regx = new Regex(findStr, RegexOptions.IgnorePatternWhitespace);
            MatchCollection Matches = _regx.Matches(text);
            if (Matches.Count <= 0)
                return;
            foreach (Match match in Matches)
            {
                // Every character is assumed to be the same width: the bounds width divided by the
                // text length. Example: a width of 200 over 40 characters gives 5, so a match at
                // index 10 for a 4-character search starts at x + 50 and is 20 wide.
                float sizeX = (float)bounds.Width / text.Length;
                // The width comes from the search string's length, not from the length of the
                // matched text.
                Rect rect = new Rect(bounds.X + sizeX * match.Index, bounds.Y, sizeX * findStr.Length, bounds.Height);
                StringPosition string_position = new StringPosition();
                string_position.Bounds = rect;
                string_position.PageNum = currentSearchPage;
                searchResult.StringPosition.Add(string_position);
                // The event is raised once per match, with a null sender.
                if (this.FoundCharEvent != null)
                {
                    FoundCharEvent(null, new EventArgs());
                }
            }
        }

        #endregion

        internal void ShowFindPanel()
        {
            // Each call creates a new panel and replaces the one that the shutdown handler closes.
            findStringBar = new FindStringPanel();
            findStringBar.ActiveView = this;
            findStringBar.Show();
        }

        internal void ArrangePageRegion(int pageNumberForUpdate, Rect selectionRectForUpdate)
        {
            // Highlighting is delegated to the panel.
            pagesView.HighlightRegion(pageNumberForUpdate, selectionRectForUpdate);
        }

        internal void ClearHighlights()
        {
            string selectionName = "pagesViewPageSelection";
            // Only the first child with this name is removed; -1 means there is no highlight.
            int selectionIndex = pagesView.FindChildIndex(selectionName);
            if (selectionIndex != -1)
                pagesView.Children.RemoveAt(selectionIndex);
        }
        #endregion

        #region license
        /// <summary>
        /// LicenseType枚举体用于检查授权类型
        /// </summary>
        internal static LicenseType GetLicenseType(System.ComponentModel.License license)
        {
            // A null license, another license class or an expired update right counts as
            // unlicensed; a LicenseInfo of full type is full, and any other is evaluation.
            if (license == null)
                return UnlicensedType;
            if (license.GetType() != typeof(LicenseInfo))
                return UnlicensedType;
            if (((LicenseInfo)license).IsUpdateRightExpired)
                return UnlicensedType;
            if (((LicenseInfo)license).Type == FullLicenseType)
                return FullLicenseType;
            return EvaluationType;
        }
        /// <summary>
        /// 检查授权
        /// </summary>
        private void _checkLicense()
        {
            // Reset to limited before validation, so a failed check leaves the viewer limited.
            isTriaLimited = true;
            license = null;
            System.ComponentModel.License LicInfo = null;
            // LicenseManager uses the LicenseProvider attribute on the class; the license it
            // finds, possibly null, is kept for SetupLicense.
            LicenseManager.IsValid(typeof(DocDocumentViewer), this, out LicInfo);
            LicenseType lt = GetLicenseType(LicInfo);
            license = LicInfo;
            // Only a full license lifts the trial limit; evaluation and unlicensed both keep it.
            switch (lt)
            {
                case EvaluationType:
                    isTriaLimited = true;
                    break;
                case UnlicensedType:
                    isTriaLimited = true;
                    break;
                case FullLicenseType:
                    isTriaLimited = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 向word对象中添加license对象。
        /// </summary>
        /// <param name="licenseInfo"></param>
        private void SetupLicense(LicenseInfo licenseInfo)
        {
            // Does nothing while trial limited or when no license was found, so saves then run
            // without one attached.
            if (!isTriaLimited && license != null)
            {
                WelriTec.Document doc = this.LoadedDocument;
                InternalLicense licInfo = new InternalLicense();
                licInfo.License = licenseInfo;
                licInfo.LicenseType = licenseInfo.Type;
                // The product and assembly names are passed to the library together with the
                // license.
                licInfo.ProductName = "Spire.DorveLioer";
                licInfo.AssemblyList = new string[] { "Spire.DorveLioer" };
                doc.SetLicense(licInfo);
            }
        }
        #endregion

        /// <summary>
        /// Runs on the UI thread when the last page arrives. It rechecks the license, moves to page
        /// 1, raises DocLoaded, and then centres the panel horizontally.
        /// </summary>
        private void OnLoaded(EventArgs e)
        {
            isTriaLimited = true;
            isWarnShown = false;//是否显示试用版的水印
            _checkLicense();

            GoToFirstPage();
            if (this.DocumentOpenedEventHandle != null)
            {
                this.DocumentOpenedEventHandle(this, e);
            }
            // Example: a canvas 1000 wide, a panel 800 wide and a zoom ratio of 1 give (1000 -
            // 800) * 1 / 2 = 100.
            scrollViewer.ScrollToHorizontalOffset((this.ActualWidth - pagesView.Width) 
                * (literalZoomfactor / previousZoom) / 2);

        }

        /// <summary>
        /// render the pages of the loaded document in the background.
        /// </summary>
        private void PagesSaveToImage()
        {
            // Runs on a thread-pool thread started by the delegate's BeginInvoke; the hiddenText
            // value in force at that moment is passed in.
            LoadedDocument.PrescanDocument(RenderImageType, hiddenText);
        }

        /// <summary>
        /// set data to viewer when a document is loaded. 
        /// </summary>
        internal void StartPageRendering()
        {
            // Records any pending warning first, then resets the flags and revalidates the license
            // for the new document.
            RecordWarning();
            isTriaLimited = true;
            isWarnShown = false;//是否显示试用版的水印
            _checkLicense();
            // The page handler is registered before the prescan starts.
            LoadedDocument.RegisterPageGenerated(new PageGeneratedHandler(PreloadThumbednail));
            PagesToImage invoker = new PagesToImage(PagesSaveToImage);
            // No callback is given and EndInvoke is never called; exceptions from the prescan do
            // not reach this method.
            invoker.BeginInvoke(null, null);

            // The loading overlay stays centred on the canvas until PreloadPage removes it at page
            // 1.
            LoadingProgress = new LoadingProgress();
            LoadingProgress.Style = LoadingProgressStyle.Line;
            double height = (this.ActualHeight - LoadingProgress.Height) / 2;
            double width = (this.ActualWidth - LoadingProgress.Width) / 2;
            this.Children.Add(LoadingProgress);
            LoadingProgress.Margin = new Thickness(width, height, 0, 0);
            LoadingProgress.Start();
            scrollViewer.ScrollToVerticalOffset(0);
        }

        private void PreloadThumbednail(object sender, PageDataSet e)
        {
            // Dispatcher.Invoke blocks the prescan thread until PreloadPage finishes on the UI
            // thread, so pages are handled one at a time in callback order.
            this.Dispatcher.Invoke(new DynamicInitializationPagedg(this.PreloadPage), new object[] { e });
        }

        private void PreloadPage(PageDataSet e)
        {
            // Callbacks that arrive after loading has completed are ignored.
            if (pagesLoaded)
                return;
            // Callback numbers are 0-based; page is the 1-based form.
            int page = e.GetLoadedPageNumber() + 1;
            int pageCount = e.GetPageCount();
            BitmapSource thumbnails = e.GetThumbnails();
            DrawingImage dxImage = e.GetDXImage();
            System.Windows.Size[] sizes = e.GetSizeCollection();

            // the fast loading start for large documents

            if (page == 1)
            {
                // The first callback replaces the loading overlay with a new panel of placeholder
                // pages sized from the size collection, so the scroll extent is complete before
                // the later pages arrive.
                LoadingProgress.Stop();
                RenderedPages = e.GetLoadedPages();
                this.Children.Remove(LoadingProgress);
                scrollViewer.Content = null;
                pagesView = new VirtualizingPagePanel();
                pagesView.AddGotoPageHandler(new GotoPageHandler(OnGotoPage));
                List<Page> pages = new List<Page>(pageCount);
                for (int i = 0; i < pageCount; i++)
                {
                    Page tempPage = new Page();
                    // Each size is converted with Unit.FromPoint and its Presentation value, and
                    // used as the placeholder's width and height.
                    Unit pageWidth = Unit.FromPoint(sizes[i].Width);
                    tempPage.Width = (float)pageWidth.Presentation;
                    Unit pageHeight = Unit.FromPoint(sizes[i].Height);
                    tempPage.Height = (float)pageHeight.Presentation;
                    pages.Add(tempPage);
                }
                // InitPagesView also sets the scroll content, the scroll origin and the zoom base.
                InitPagesView(pages.ToArray());
                scrollViewer.Content = pagesView;
            }
            // Link data and the real size for this page go into the placeholder at its 0-based
            // index.
            pagesView.Pages[page - 1].Bookmarkhyperlink = e.GetBookmarkHyperlinks();
            pagesView.Pages[page - 1].HyperLinks = e.GetHyperLinks();
            pagesView.Pages[page - 1].SetPageSize(thumbnails, sizes[page - 1], true);
            Page loadedPage = pagesView.Pages[page - 1];
            // A null drawing from the callback is kept as null on the page.
            if (dxImage != null)
                loadedPage.DrawingImage = dxImage;
            else
                loadedPage.DrawingImage = null;
            pagesView.RefreshPageSizes();
            pagesView.InvalidateVisual();
            // Advances the counter to this page. Example: callback 4 of 10 sets it to 4, so
            // PageCount reads 4.
            altPageCount = page;

            // The last page completes loading: the flag is set and OnLoaded runs.
            if (altPageCount == pageCount)
            {
                pagesLoaded = true;
                OnLoaded(EventArgs.Empty);
            }
            UpdateNavigationState();
            System.Threading.Thread.Sleep(1);
        }
    }
}
