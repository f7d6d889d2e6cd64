/*
 * Holds the state and public surface of a scrollable Windows Forms control that shows the pages of
 * a loaded document. It tracks the current page, the zoom, the rotation and the page layout, and
 * keeps two page panels: a multi-page one, which page counting and position tracking read, and a
 * single-page one. The constructor wires up the mouse handlers, builds a unit converter from the
 * control's own Graphics and then runs a license check. That check decides whether warning state
 * stays on and whether the license is passed to the loaded document. Printing goes through a
 * lazily created PrintDocument whose start page is reset each time the property is read, and an
 * info box hides itself on a worker thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Resources;

using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using Spire.PdfViewer.Drawing;
using Spire.PdfViewer.Forms.PdfThumbnails;
using Spire.PdfViewer.Forms.PdfViewerMode;

namespace Spire.PdfViewer.Forms
{
    [ToolboxBitmap(typeof(PdfDocumentViewer), "PdfDocumentViewer.bmp")]
    [LicenseProvider(typeof(Spire.License.LicenseProvider))]
    public partial class PdfDocumentViewer : ScrollableControl, IPdfDocumentViewer
    {
        int pageSpacing = 8;
        int currentPageIndex;
        internal bool isLoaded;
        int lastScrollY;
        bool isLayoutPending;
        bool documentLoaded;
        int zoomStep;
        bool canGoToFirstPage = false;
        bool canGoToLastPage = false;
        bool canGoToNextPage = false;
        bool canGoToPreviousPage = false;
        PrintAction printAction;
        private System.ComponentModel.IContainer components;
        private PageNumberChangedEventHandler pageNumberChangedHandler;
        private DocumentOpenedEventHandler documentOpened;
        private OpenFileState errorLog = new OpenFileState();
        /// <summary>
        /// Shared backing value for both Threshold and MultiPagesThreshold, so setting either
        /// changes what the other returns; it starts at 60.
        /// </summary>
        int firstPageIndex = 60;
        /// <summary>
        /// Fallback page number, 1-based, that PageIndex returns while the multi-page panel is
        /// missing or has no pages.
        /// </summary>
        int currentPage = 1;
        /// <summary>
        /// True by default, which makes CurrentPageNumber and PageIndex work out the page from the
        /// multi-page panel; when false, both report currentPageIndex + 1 instead.
        /// </summary>
        internal bool IsSwitchingView = true;
        private int printPageIndex;
        internal int printFromPage;
        internal float pageHeight;
        internal int printPageCount;
        internal float pageWidth;
        private float zoomFactor = 1f;
        private RotateAngle rotation;
        internal PdfDocumentThumbnail Thumbnails;
        internal bool IsModeChanging;
        private bool isDragging;
        internal bool autoScrollEnabled = true;
        private Point dragStartPoint;
        private Cursor defaultCursor = Cursors.Default;
        private ComponentResourceManager resources;
        private int horizontalScrollStep;
        private int pageColumnCount;
        private int savedVerticalScroll;
        private int verticalScrollOffset;
        private int pageHeightLimit;
        private int horizontalOffset;
        private float offsetX;
        private float horizontalExtent;
        private bool showPageBorders;
        private bool isDoubleClickPending;
        private PageLayoutMode pageLayoutMode;
        internal PdfViewerMode.PdfViewerMode viewerMode;
        private bool clickJumpEnabled;
        private PdfDocument document;
        /// <summary>
        /// Multi-page panel whose Pages list drives PageCount, Pages and the position math in
        /// PageIndex.
        /// </summary>
        internal PdfPagesPanel PageCache;
        /// <summary>
        /// Single-page panel; ZoomMode also reapplies zoom when only this panel holds pages.
        /// </summary>
        internal PdfPagesPanel currentPageView;
        private PrintDocument printDocumentInstance;
        private System.ComponentModel.License license;
        private PdfUnitConvertor unitConverter;
        private ZoomMode currentZoomMode;
        private NavigationButtonStatesChangedHandler navigationStateHandler;
        private ZoomChangedEventHandler zoomChangedHandler;
        private ScrollCallback stateHelper;
        private CultureInfo culture;
        private static int majorVersion;
        private static int minorVersion;
        private static string defaultFileName;
        private FreeInforBox infoBox;
        private Thread loadThread;
        private static Image.GetThumbnailImageAbort thumbnailAbortCallback;

        /// <summary>
        /// The info box is prepared before anything else, and validation runs last so that
        /// isInitializing ends up false only for a fully licensed result.
        /// </summary>
        public PdfDocumentViewer()
        {
            InitializeInfoBox();
            this.BackColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            Graphics graphic = this.CreateGraphics();
            // The converter is built from a Graphics created for this control; UnitConvertor falls
            // back to a parameterless converter only if this field is null.
            unitConverter = new PdfUnitConvertor(graphic);

            this.AutoScroll = false;
            isInitializing = true;
            EnableValidation();
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// The zoom value that ZoomFator returns and that PageIndex passes to the panel when it
        /// looks up the page at the current offset.
        /// </summary>
        private float zoomScale = 1.0f;
        private string documentPath = string.Empty;

        /// <summary>
        /// Requires a loaded document with at least one page, because the new page copies the size
        /// of the last page. A page is added only when the document's value is greater than the
        /// static majorVersion, and it gets 5-unit margins on every side.
        /// </summary>
        private void AppendPageIfNeeded(bool rethrow)
        {
            if (document.__n3d914f9348c9cc0ff8a79716() > majorVersion)
            {
                SizeF size = document.Pages[document.Pages.Count - 1].Size;
                try
                {
                    document.Pages.Add(size, new PdfMargins(5f, 5f));
                }
                catch (Exception)
                {
                    // Failures while adding the page are swallowed unless the caller asks for them
                    // to be rethrown, in which case the original exception is rethrown with its
                    // stack intact.
                    if (rethrow)
                    {
                        throw;
                    }
                }
            }
        }

        private void ShowInfoBox()
        {
            infoBox.Visible = true;
            infoBox.BringToFront();
            // The Contains check adds the box to Controls only once, even across repeated calls.
            if (!this.Controls.Contains(infoBox))
            {
                this.Controls.Add(infoBox);
            }
            // Each call starts its own hiding thread, so showing the box twice schedules two
            // hides, each ten seconds after its own call.
            Thread thread = new Thread(new ThreadStart(HideInfoBoxAfterDelay));
            thread.Start();
        }

        private void HideInfoBoxAfterDelay()
        {
            // Runs on the worker thread started by ShowInfoBox and blocks only that thread for
            // 10000 ms.
            Thread.Sleep(10000);
            HideInfoBox();
        }

        private void HideInfoBox()
        {
            if (infoBox == null)
            {
                return;
            }
            // When called from the worker thread, the method marshals itself onto the box's UI
            // thread through a synchronous Invoke; on that second pass InvokeRequired is false, so
            // the else branch does the actual hiding.
            if (infoBox.InvokeRequired)
            {
                UiUpdateDelegate callback = new UiUpdateDelegate(HideInfoBox);
                infoBox.Invoke(callback);
            }
            else
            {
                infoBox.Visible = false;
            }
        }

        internal bool IsClickJump
        {
            get { return clickJumpEnabled; }
            set
            {
                clickJumpEnabled = value;
                // Turning click-jump off resets the cursor to the default one; turning it on
                // leaves the current cursor as it is.
                if (!clickJumpEnabled)
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        [Description("Gets or Sets a bool value . This value represents very supportive of East Asian text")]
        [DefaultValue(false)]
        [Category("Security Settings")]
        public bool EastAsianFont
        {
            get { return showPageBorders; }
            set { showPageBorders = value; }
        }

        public bool IsDocumentLoaded
        {
            get { return documentLoaded; }
        }

        internal PdfPagesPanel MultiPagePanel
        {
            get { return PageCache; }
        }

        internal PdfPagesPanel SinglePagePanel
        {
            get { return currentPageView; }
        }

        public int Threshold
        {
            get { return firstPageIndex; }
            set { firstPageIndex = value; }
        }

        public int MultiPagesThreshold
        {
            get { return firstPageIndex; }
            set { firstPageIndex = value; }
        }

        public event PageNumberChangedEventHandler PageNumberChanged
        {
            add { pageNumberChangedHandler += value; }
            remove { pageNumberChangedHandler -= value; }
        }

        public event DocumentOpenedEventHandler PdfLoaded
        {
            add { documentOpened += value; }
            remove { documentOpened -= value; }
        }

        public float ZoomFator
        {
            get { return zoomScale; }
        }

        internal event NavigationButtonStatesChangedHandler NavigationButtonStatesChanged
        {
            add { navigationStateHandler += value; }
            remove { navigationStateHandler -= value; }
        }

        public event ZoomChangedEventHandler ZoomChanged
        {
            add { zoomChangedHandler += value; }
            remove { zoomChangedHandler -= value; }
        }

        internal int AltPageCount
        {
            get { return currentPageIndex; }
            set { currentPageIndex = value; }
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

        public int CurrentPageNumber
        {
            get
            {
                // The number is 1-based in both branches: currentPageIndex is treated as 0-based
                // here, while PageIndex already returns a page number.
                if (!IsSwitchingView)
                {
                    return currentPageIndex + 1;
                }
                return PageIndex;
            }
        }

        /// <summary>
        /// Returns a 1-based page number. It first asks the multi-page panel which page lies at
        /// offsetX at the current zoom. In two-page layouts it then moves forward by one page when
        /// the horizontal scroll has passed the reference page's left edge or the right scroll
        /// limit.
        /// </summary>
        internal int PageIndex
        {
            get
            {
                if (PageCache == null || PageCache.Pages.Count <= 0)
                {
                    return currentPage;
                }
                if (!IsSwitchingView)
                {
                    return currentPageIndex + 1;
                }

                int pageIndex = PageCache.GetPageIndexAt(offsetX, zoomScale) + 1;
                bool twoPageLayout = pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous
                    || pageLayoutMode == PageLayoutMode.TwoPageContinuous;
                // The right scroll limit is the absolute difference between the content width and
                // the control width, so it stays positive even when the content is narrower than
                // the control.
                int rightLimit = Math.Abs(PageCache.ContentWidth - this.Width);
                // Clamps currentPage to the last array index so the rotated branch never indexes
                // past the end.
                int referenceIndex = currentPage > Pages.Length - 1 ? Pages.Length - 1 : currentPage;

                int pageLeft;
                // For 90 and 270 degree rotations the left edge comes from the page at
                // currentPage; otherwise it comes from the item at pageIndex, clamped to PageCount
                // - 1.
                if (rotation == RotateAngle.RotateAngle270 || rotation == RotateAngle.RotateAngle90)
                {
                    pageLeft = PageCache.Pages[referenceIndex].GetBounds().Left;
                }
                else
                {
                    List<PageItem> items = PageCache.Pages;
                    int itemIndex = pageIndex > PageCount - 1 ? PageCount - 1 : pageIndex;
                    pageLeft = items[itemIndex].GetBounds().Left;
                }

                // The scroll position is truncated to an int and clamped to the range from 0 to
                // horizontalOffset before it is compared with the page edge.
                int scrollX = (int)horizontalExtent;
                if (scrollX < 0)
                {
                    scrollX = 0;
                }
                if (scrollX > horizontalOffset)
                {
                    scrollX = horizontalOffset;
                }
                bool pastPageStart = scrollX >= rightLimit || scrollX >= pageLeft;

                // Three two-page cases. With an even currentPage of 4 and a pageIndex of 3, the
                // result is 4. With the same currentPage and a pageIndex of 5, the result is 6,
                // capped at the page count, so a 5-page document gives 5. With an odd currentPage
                // of 3 and a pageIndex of 3, the result is 4.
                if (currentPage - 1 == pageIndex && currentPage % 2 == 0 && twoPageLayout && pastPageStart)
                {
                    return Math.Min(currentPage, Pages.Length);
                }
                if (currentPage + 1 == pageIndex && currentPage % 2 == 0 && twoPageLayout && pastPageStart)
                {
                    return Math.Min(currentPage + 2, Pages.Length);
                }
                if (currentPage == pageIndex && currentPage % 2 == 1 && twoPageLayout && pastPageStart)
                {
                    return Math.Min(currentPage + 1, Pages.Length);
                }
                return pageIndex;
            }
        }

        internal bool IsMultiPageMode
        {
            get { return IsSwitchingView; }
        }

        internal PdfDocument LoadedDocument
        {
            get { return document; }
            set { document = value; }
        }

        /// <summary>
        /// Returns 0 until the multi-page panel exists, instead of throwing.
        /// </summary>
        public int PageCount
        {
            get
            {
                if (PageCache == null)
                {
                    return 0;
                }
                return PageCache.Pages.Count;
            }
        }

        public string FileName
        {
            get { return documentPath; }
        }

        /// <summary>
        /// ToArray returns a new array on every read, so changing the array does not change the
        /// panel's list.
        /// </summary>
        internal PageItem[] Pages
        {
            get { return PageCache.Pages.ToArray(); }
        }

        [Browsable(false)]
        public PrintDocument PrintDocument
        {
            // Every read resets the print cursor to the 0-based start page, printFromPage - 1, or
            // to 0 when printFromPage is 0. Reading this property before each print job therefore
            // restarts printing from the chosen page.
            get
            {
                if (printFromPage != 0)
                {
                    printPageIndex = printFromPage - 1;
                }
                else
                {
                    printPageIndex = 0;
                }

                // Created only once and only after the multi-page panel exists; before that the
                // property returns null. The handlers are attached just once, when the instance is
                // created.
                if (printDocumentInstance == null && PageCache != null)
                {
                    printDocumentInstance = new PrintDocument();
                    printDocumentInstance.PrintPage += new PrintPageEventHandler(OnPrintPage);
                    printDocumentInstance.BeginPrint += new PrintEventHandler(OnBeginPrint);
                }
                return printDocumentInstance;
            }
        }

        internal PdfUnitConvertor UnitConvertor
        {
            get
            {
                if (unitConverter == null)
                {
                    unitConverter = new PdfUnitConvertor();
                }
                return unitConverter;
            }
        }

        public ZoomMode ZoomMode
        {
            get { return currentZoomMode; }
            set
            {
                // The mode is always stored, but zoom is reapplied only when a panel already holds
                // pages, so a mode set before loading takes effect later.
                currentZoomMode = value;
                if ((PageCache != null && PageCache.Pages.Count > 0)
                    || (currentPageView != null && currentPageView.Pages.Count > 0))
                {
                    ApplyZoom();
                }
            }
        }

        internal bool WriteWarning
        {
            // Stays true unless license validation produced a Licensed result.
            get { return isInitializing; }
        }

        internal void DrawWarning(PaintEventArgs e)
        {
        }

        internal void DrawWarning(Graphics graphics, Rectangle bounds)
        {
        }

        public void Dispose()
        {
            CloseDocument();
            Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            // CloseDocument runs whether disposing is true or false; only the components container
            // is limited to the disposing path.
            CloseDocument();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns Licensed only for a license whose runtime type is exactly LicenseInfo, whose
        /// update right has not expired and whose Type is Licensed. The same case with any other
        /// Type gives Free. A null license, any other type, including subclasses, or an expired
        /// update right gives Unlicensed.
        /// </summary>
        internal static LicenseType GetLicenseType(System.ComponentModel.License license)
        {
            if (license != null)
            {
                if (license.GetType() == typeof(LicenseInfo))
                {
                    LicenseInfo info = (LicenseInfo)license;

                    if (!info.IsUpdateRightExpired)
                    {
                        if (info.Type == LicenseType.Licensed)
                        {
                            return LicenseType.Licensed;
                        }
                        else
                        {
                            return LicenseType.Free;
                        }
                    }
                }
            }

            return LicenseType.Unlicensed;
        }


        private void EnableValidation()
        {
            isInitializing = true;
            this.license = null;
            System.ComponentModel.License license = null;
            // IsValid reports its result through the out parameter, which may be null; the field
            // is cleared first, so a null result leaves no earlier license behind.
            System.ComponentModel.LicenseManager.IsValid(typeof(PdfDocumentViewer), this, out license);
            this.license = license;
            LicenseType licType = GetLicenseType(license);

            // Only a Licensed result clears isInitializing; Free and Unlicensed keep it true.
            switch (licType)
            {
                case (LicenseType.Free):
                    {
                        isInitializing = true;
                    } break;

                case (LicenseType.Unlicensed):
                    {
                        isInitializing = true;
                    } break;

                // The position of a case label does not matter in C#; a value other than the three
                // named ones lands here and keeps the true value set at the top of the method.
                default:
                    break;

                case (LicenseType.Licensed):
                    {
                        isInitializing = false;
                    } break;
            }
        }

        /// <summary>
        /// Enables the license.
        /// </summary>
        /// <param name="license">License information.</param>
        private void EnableLicense(LicenseInfo license)
        {
            // Does nothing unless validation cleared isInitializing and kept a license. In that
            // path the document must be loaded, because the built license object is handed to it.
            if (!isInitializing)
            {
                if (this.license != null)
                {
                    PdfDocument internalDoc = document;
                    InternalLicense internalLicense = new InternalLicense();
                    internalLicense.License = license;
                    internalLicense.LicenseType = license.Type;
                    // The product name and the single assembly entry come from the same
                    // DecryptString call with the same arguments.
                    internalLicense.ProductName = PdfViewerToolbar.DecryptString("", 17);
                    internalLicense.AssemblyList = new string[] {PdfViewerToolbar.DecryptString("", 17)};

                    internalDoc.__n5feceb66ffc86f38d952786c(internalLicense);
                }
            }
        }

        /// <summary>
        /// Starts true so that warning state is on before EnableValidation has run.
        /// </summary>
        private bool isInitializing = true;
    }
}
