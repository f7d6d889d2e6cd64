/*
 * A document viewer control that hosts a ScrollViewer whose content is a PagePanel of ViewerPage
 * items, one per page of the loaded document. LoadFromStream or LoadFromDocument sets the
 * document. LoadPages wraps its pages, AddPages installs a fresh panel, and RaiseOpened resets
 * zoom and licensing state, scrolls to page 1 and raises PdfLoaded. After every layout pass,
 * ScrollViewer_LayoutUpdated reads the scroll offsets, works out the first visible page and
 * refreshes the navigation flags and page-number event. Zoom requests go through RefreshZoom or
 * SetZoom(int), which resize the panel and call RescalePosition so the view keeps its relative
 * position. The two warning flags are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using Spire.PdfViewer.SL.PdfViewerMode;
using LanvoDex;
using System.Windows.Input;
using System.Windows.Media;
using Spire.License;
using System.Threading;
using Spire.PdfViewer.Drawing;


namespace Spire.PdfViewer.SL
{
    public class PdfDocumentViewer : System.Windows.Controls.UserControl, IPdfDocumentViewer
    {
        #region private field

        /// <summary>
        /// Shared by all instances. _SetLicenseType sets it when a viewer is constructed and again
        /// on each open; together with m_WarningWritten it drives WriteWarning.
        /// </summary>
        private static bool m_WriteWarning = true;
        /// <summary>
        /// Static; set once the warning has been shown on the first page, and reset to false by
        /// RaiseOpened whenever a document is opened.
        /// </summary>
        private static bool m_WarningWritten;

        /// <summary>
        /// This instance is replaced in the constructor. The scroll viewer becomes the control's
        /// Content and hosts multiPanel.
        /// </summary>
        private ScrollViewer m_ScrollViewer = new ScrollViewer();
        /// <summary>
        /// Pixels added to the vertical offset when PageIndex looks for the first visible page, so
        /// the probe point is 10 pixels below the viewport top. AddPages also uses it as the
        /// initial vertical origin.
        /// </summary>
        private int m_MagneticHeight = 10;
        /// <summary>
        /// Backing delegate for PageNumberChanged. It is raised with null arguments from the layout
        /// handler, UpdateFitLayout and UpdateNavigationButtons.
        /// </summary>
        private PageNumberChangedEventHandler m_PageNuberChanged;
        private DocumentOpenedEventHandler m_Opened;
        private bool m_isDocumentLoaded;
        private bool m_CanGoToFirstPage = false;
        private bool m_CanGoToLastPage = false;
        private bool m_CanGoToNextPage = false;
        private bool m_CanGoToPreviousPage = false;
        /// <summary>
        /// One-based page number last seen by ScrollViewer_LayoutUpdated, which compares against it
        /// to detect a page change. PageIndex also returns it when no panel exists yet.
        /// </summary>
        private int m_CurrentPageNo = 1;
        internal int pagesPerRow;
        internal float pageSpacing;
        internal int pageGap;
        internal float zoomStep;
        internal bool handToolsEnabled;
        private Cursor m_CursorHand;
        private Cursor m_CursorDown;
        /// <summary>
        /// Set by ZoomTo(int) so the next layout pass raises PageNumberChanged even when the top
        /// page did not change; that handler clears it.
        /// </summary>
        private bool m_shouldLater;

        /// <summary>
        /// Current zoom as a ratio, where 1 means 100%. ZoomFator exposes it, and every scroll
        /// offset is this factor times an unscaled page coordinate.
        /// </summary>
        private float m_ScaleFactor = 1f;
        /// <summary>
        /// Last known scroll offset in scaled pixels. The layout handler, GoToPage and
        /// RescalePosition update it, and the hand tool uses it as the drag origin.
        /// </summary>
        internal Point viewportOrigin;
        /// <summary>
        /// Scale factor that was in effect at the last RescalePosition. Its ratio to m_ScaleFactor
        /// is used to rescale viewportOrigin.
        /// </summary>
        internal double lastZoom;
        private double m_PagesMaxWidth;
        private PageLayoutMode m_PageLayoutMode;
        internal PdfViewerMode.PdfViewerMode viewerMode;
        internal bool multiPageEnabled = true;
        private ViewerDocument m_Document;
        /// <summary>
        /// Zero-based page index used instead of the scroll position when multiPageEnabled is
        /// false. ScrollToPage sets it.
        /// </summary>
        private int m_AltPageCount;
        internal PagePanel multiPanel;
        internal PagePanel singlePanel;
        private PDFViewMode m_ViewMode;
        private LicenseInfo m_LicenseInfo;
        private UnitConverter m_UnitConverter;
        private ZoomMode m_ZoomMode;
        private string m_FileName = string.Empty;

        /// <summary>
        /// Current view mode of pdf document
        /// </summary>
        internal PDFViewMode ViewMode
        {
            get
            {
                return m_ViewMode;
            }
            set
            {
                m_ViewMode = value;
            }
        }

        private int m_MultiPagesThreshold = 60;

        /// <summary>
        /// Is come back the current state of document, if the document is load, then true
        /// otherwise false
        /// </summary>
        public bool IsDocumentLoaded
        {
            get
            {
                return m_isDocumentLoaded;
            }
        }
        /// <summary>
        /// Get the multi page panel object
        /// </summary>
        internal PagePanel MultiPagePanel
        {
            get
            {
                return multiPanel;
            }
        }
        /// <summary>
        /// Get the single page panel object
        /// </summary>
        internal PagePanel SinglePagePanel
        {
            get
            {
                return singlePanel;
            }
        }
        /// <summary>
        /// Get or set the pages threshold of multi page, the default value is 60
        /// </summary>
        public int MultiPagesThreshold
        {
            get
            {
                return m_MultiPagesThreshold;
            }
            set
            {
                m_MultiPagesThreshold = value;
            }
        }

        /// <summary>
        /// Occurs when the page number of pdf document changed.
        /// </summary>
        public event PageNumberChangedEventHandler PageNumberChanged
        {
            add
            {
                m_PageNuberChanged += value;
            }
            remove
            {
                m_PageNuberChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when a pdf document is loaded
        /// </summary>
        public event DocumentOpenedEventHandler PdfLoaded
        {
            add
            {
                m_Opened += value;
            }
            remove
            {
                m_Opened -= value;
            }
        }

        /// <summary>
        /// Get or set the zoom factor for each page of pdf document
        /// </summary>
        public float ZoomFator
        {
            get
            {
                return m_ScaleFactor;
            }
            set
            {
                m_ScaleFactor = value;
            }
        }

        /// <summary>
        /// Occurs when the state of navigation button(go to first page, go to last page
        /// go to next page, go to previous page) publicly changed
        /// </summary>
        internal event NavigationButtonStatesChangedEventHandler NavigationButtonStatesChanged;

        /// <summary>
        /// Occurs when the zoom value publicly changed
        /// </summary>
        public event ZoomChangedEventHandler ZoomChanged;
        
        internal int AltPageCount
        {
            get
            {
                return m_AltPageCount;
            }
            set
            {
                m_AltPageCount = value;
            }
        }
        internal double PagesMaxWidth
        {
            get
            {
                return m_PagesMaxWidth;
            }
            set
            {
                m_PagesMaxWidth = value;
            }
        }

        internal bool CanGoToFirstPage
        {
            get
            {
                return m_CanGoToFirstPage;
            }
            set
            {
                m_CanGoToFirstPage = value;
            }
        }
        internal bool CanGoToLastPage
        {
            get
            {
                return m_CanGoToLastPage;
            }
            set
            {
                m_CanGoToLastPage = value;
            }
        }
        internal bool CanGoToNextPage
        {
            get
            {
                return m_CanGoToNextPage;
            }
            set
            {
                m_CanGoToNextPage = value;
            }
        }
        internal bool CanGoToPreviousPage
        {
            get
            {
                return m_CanGoToPreviousPage;
            }
            set
            {
                m_CanGoToPreviousPage = value;
            }
        }
        /// <summary>
        /// Get the current page number.
        /// </summary>
        public int CurrentPageNumber
        {
            get
            {
                // Both branches return a one-based number. When multiPageEnabled is false, the
                // zero-based m_AltPageCount is shifted by one.
                if (multiPageEnabled)
                {
                    return PageIndex;
                }
                else
                {
                    return m_AltPageCount + 1;
                }
            }
        }
        internal int PageIndex
        {
            get
            {
                if (multiPanel != null)
                {
                    // FirstVisiblePageIndex is zero-based, hence the +1. With a vertical offset of
                    // 0 the probe lands at y = 10, so page 1 is returned.
                    return multiPanel.FirstVisiblePageIndex((float)(m_ScrollViewer.VerticalOffset + m_MagneticHeight), m_ScaleFactor) + 1;
                }
                else
                {
                    return m_CurrentPageNo;
                }
            }
        }
        
        internal bool IsMultiPageMode
        {
            get
            {
                return multiPageEnabled;
            }
        }
        internal ViewerDocument LoadedDocument
        {
            get
            {
                return m_Document;
            }
            set
            {
                m_Document = value;
            }
        }
        /// <summary>
        /// Get the total page count of Pdf document
        /// </summary>
        public int PageCount
        {
            get
            {
                // Stays 0 until AddPages has built a panel. The count is the number of panel
                // children, not a value read from the document.
                if (multiPanel == null)
                {
                    return 0;
                }
                else
                {
                    return multiPanel.Children().Count;
                }
            }
        }
        /// <summary>
        /// Current document name
        /// </summary>
        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }

        internal ViewerPage[] Pages
        {
            get
            {
                // Builds a new array on every call and requires a panel to exist. Callers that
                // index it repeatedly rebuild the array each time.
                return multiPanel.Children().ToArray();
            }
        }

        internal UnitConverter UnitConvertor
        {
            get
            {
                // Created lazily on first access and reused afterwards.
                if (m_UnitConverter == null)
                {
                    m_UnitConverter = new UnitConverter();
                }
                return m_UnitConverter;
            }
        }

        /// <summary>
        /// Get or set the zoom mode of the current view
        /// </summary>
        public ZoomMode ZoomMode
        {
            get
            {
                return m_ZoomMode;
            }
            set
            {
                m_ZoomMode = value;
                // The zoom is reapplied only if a panel already holds pages. Otherwise the mode is
                // just stored and takes effect on a later RefreshZoom.
                if ((multiPanel != null && multiPanel.Children().Count > 0)
                    || (singlePanel != null && singlePanel.Children().Count > 0))
                {
                    RefreshZoom();
                }
            }
        }

        internal bool WriteWarning
        {
            get
            {
                // True while a warning is wanted and has not yet been shown for the current
                // document.
                return m_WriteWarning && !m_WarningWritten;
            }
        }
        
        #endregion

        #region public methods

        /// <summary>
        /// PdfDocumentViewer component constructor
        /// </summary>
        public PdfDocumentViewer()
        {
            // The hand cursor serves for both the idle and the pressed state of the hand tool.
            m_CursorHand = Cursors.Hand;
            m_CursorDown = Cursors.Hand;
            lastZoom = 1;

            // Replaces the instance created by the field initializer before it is configured.
            m_ScrollViewer = new ScrollViewer();
            m_ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_ScrollViewer.HorizontalAlignment = HorizontalAlignment.Stretch;
            m_ScrollViewer.VerticalAlignment = VerticalAlignment.Stretch;
            // NaN leaves the size unset, so the scroll viewer sizes itself from the layout.
            m_ScrollViewer.Height = double.NaN;
            m_ScrollViewer.Width = double.NaN;
            this.Background = new SolidColorBrush(Colors.Gray);
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = VerticalAlignment.Stretch;
            m_ScrollViewer.Background = new SolidColorBrush(Colors.Gray);
            // multiPanel is still null here, so the scroll viewer starts empty until AddPages
            // installs a panel.
            m_ScrollViewer.Content = multiPanel;
            base.Content = m_ScrollViewer;

            viewportOrigin = new Point(0, 0);
            m_WriteWarning = true;
            // Reads the license once at construction. RaiseOpened repeats this for every opened
            // document.
            _SetLicenseType();

        }

        /// <summary>
        /// Shows the warning on the first page at most once per document. The flag is set even when
        /// there are no pages, but an exception skips it and is swallowed.
        /// </summary>
        internal void ShowWarningOnFirstPage()
        {
            if (WriteWarning)
            {
                try
                {
                    if (Pages.Length > 0)
                    {
                        Pages[0].ShowWarning();
                    }
                    m_WarningWritten = true;
                }
                catch
                {
                }
            }
        }

        internal static bool IsWarningRequired()
        {
            return m_WriteWarning && !m_WarningWritten;
        }

        /// <summary>
        /// The exact type check excludes subclasses of LicenseInfo. A null license, a subclass or
        /// an expired update right yields Unknown; Trail passes through, and any other valid type
        /// maps to OEM.
        /// </summary>
        internal static LicenseType GetLicenseType(LicenseInfo Info)
        {
            if (((Info != null) && (Info.GetType() ==
                typeof(LicenseInfo))) && !Info.IsUpdateRightExpired)
            {
                if (Info.Type == LicenseType.Trail)
                {
                    return LicenseType.Trail;
                }
                return LicenseType.OEM;
            }
            return LicenseType.Unknown;
        }
        /// <summary>
        /// Initialize watermark license.
        /// </summary>
        private void _SetLicenseType()
        {
            m_WriteWarning = true;
            m_LicenseInfo = null;
            LicenseInfo licenseInfo = null;
            LicenseProvider licenseProvider = new LicenseProvider();
            licenseInfo = licenseProvider.GetLicense(typeof(PdfDocumentViewer)
                                        , this, false);
            m_LicenseInfo = licenseInfo;
            LicenseType licenseType = GetLicenseType(licenseInfo);
            // In this mapping only Trail clears m_WriteWarning; OEM, Unknown and any other value
            // leave it true.
            switch (licenseType)
            {
                case LicenseType.OEM:
                    {
                        m_WriteWarning = true;
                        return;
                    }

                case LicenseType.Unknown:
                    {
                        m_WriteWarning = true;
                        return;
                    }

                case LicenseType.Trail:
                    {
                        m_WriteWarning = false;
                        return;
                    }
            }
            m_WriteWarning = true;
        }

        /// <summary>
        /// Applies watermark license to current document.
        /// </summary>
        /// <param name="Info"></param>
        private void _ApplyLicense(LicenseInfo Info)
        {
            // Acts only when a license was obtained and the warning flag is false. It wraps that
            // license in an InternalLicense and attaches it to the loaded document before saving.
            if (m_LicenseInfo != null && !m_WriteWarning)
            {
                InternalLicense NewLicense = new InternalLicense();
                NewLicense.License = Info;
                NewLicense.LicenseType = Info.Type;
                NewLicense.ProductName = DocumentToolbar.DecodeString(String.Empty, 10);
                NewLicense.AssemblyList = new string[] { DocumentToolbar.DecodeString(String.Empty, 10) };
                LoadedDocument.SetLicense(NewLicense);
            }
        }

        /// <summary>
        /// Saves the current pdf document into the specified stream.
        /// </summary>
        /// <param name="stream"></param>
        public void SaveToFile(Stream stream)
        {
            // Does nothing without a document. Otherwise the license is applied before every save,
            // then the document is written to the caller's stream.
            if (this.LoadedDocument != null)
            {
                _ApplyLicense(m_LicenseInfo);
                LoadedDocument.Save(stream);
            }
        }

        /// <summary>
        /// Obtain a specified page of pdf document, and save the page as a bitmap image
        /// </summary>
        /// <param name="pageNumber">Specifies which page to save</param>
        /// <param name="dpiX">Returns the horizontal dpi setting of the image</param>
        /// <param name="dpiY">Returns the vertical dpi setting of the image</param>
        public BitmapSource SaveAsImage(int pageNumber, double dpiX = 96, double dpiY = 96)
        {
            BitmapSource bfp = null;
            // pageNumber is one-based, so the page lives at index pageNumber - 1.
            if (pageNumber < 0 || pageNumber > Pages.Length)
                throw new IndexOutOfRangeException("pageNumber does not exist.");
            // A page without a cover has not been rendered yet. It is rendered on demand: the
            // cover is created, the page is drawn into it and rotated, and then it is captured.
            if (Pages[pageNumber - 1].GetPageCover() == null)
            {
                try
                {
                    Pages[pageNumber - 1].RaiseCover(new PageRenderOptions());
                    Pages[pageNumber - 1].GetPageCover().DrawPage(Pages[pageNumber - 1].pdfpage, Pages[pageNumber - 1].BackColor, true);

                    PageRotator p = new PageRotator(Pages[pageNumber - 1].Rotation, Pages[pageNumber - 1].Orientation, Pages[pageNumber - 1].PageWidth, Pages[pageNumber - 1], true, null);
                    p.RotatePage();
                    // WriteableBitmap renders the cover element with the page's RenderTransform,
                    // so the rotation applied above appears in the image. Any failure during
                    // on-demand rendering returns null instead of throwing.
                    bfp = new WriteableBitmap(Pages[pageNumber - 1].GetPageCover(), Pages[pageNumber - 1].RenderTransform);
                }
                catch
                {
                    bfp = null;
                }
            }
            else
            {
                bfp = new WriteableBitmap(Pages[pageNumber - 1].GetPageCover(), Pages[pageNumber - 1].RenderTransform);
            }
            return bfp;
        }

        /// <summary>
        /// Obtain a specified page of pdf document, and save the page as a bitmap image.
        /// </summary>
        /// <param name="startIndex">specifies the start index of rendered documents.</param>
        /// <param name="endIndex">specifies the end index of rendered documents.</param>
        /// <param name="dpiX">Returns the horizontal dpi setting of the image.</param>
        /// <param name="dpiY">Returns the vertical dpi setting of the image.</param>
        public BitmapSource[] SaveAsImage(int startIndex, int endIndex, double dpiX = 96, double dpiY = 96)
        {
            // Both indices are one-based and inclusive.
            if (endIndex < startIndex)
                throw new ArgumentException("the integer of endIndex must be larger than startIndex.");
            if (startIndex < 0 || endIndex > Pages.Length)
                throw new IndexOutOfRangeException("the argument of startIndex or endIndex is invalid.");

            // For example, startIndex 2 and endIndex 4 give three slots; page i goes to slot i -
            // startIndex, so page 2 lands in slot 0.
            BitmapSource[] bfP = new BitmapSource[endIndex - startIndex + 1];

            for (int i = startIndex; i <= endIndex; i++)
            {
                // Pages are rendered on demand the same way as in the single-page overload. A
                // failed page leaves null in its slot and the loop continues.
                if (Pages[i - 1].GetPageCover() == null)
                {
                    try
                    {
                        Pages[i - 1].RaiseCover(new PageRenderOptions());
                        Pages[i - 1].GetPageCover().DrawPage(Pages[i - 1].pdfpage, Pages[i - 1].BackColor, true);
                        PageRotator p = new PageRotator(Pages[i - 1].Rotation, Pages[i - 1].Orientation, Pages[i - 1].PageWidth, Pages[i - 1], true, null);
                        p.RotatePage();
                        bfP[i - startIndex] = new WriteableBitmap(Pages[i - 1].GetPageCover(), Pages[i - 1].RenderTransform);
                    }
                    catch
                    {
                        bfP[i - startIndex] = null;
                    }
                }
                else
                {
                    bfP[i - startIndex] = new WriteableBitmap(Pages[i - 1].GetPageCover(), Pages[i - 1].RenderTransform);
                }
            }
            return bfP;
        }

        /// <summary>
        /// Go to first page of pdf document
        /// </summary>
        public void GoToFirstPage()
        {
            // The CanGoTo flags are computed by UpdateNavigationButtons, so these calls do nothing
            // until that method has run for the current position.
            if (this.CanGoToFirstPage)
            {
                this.GoToPage(1);
            }
        }

        /// <summary>
        /// Go to the last page of pdf document
        /// </summary>
        public void GoToLastPage()
        {
            if (this.CanGoToLastPage)
            {
                this.GoToPage(PageCount);
            }
        }
        /// <summary>
        /// Go to next page of pdf document
        /// </summary>
        public void GoToNextPage()
        {
            if (this.CanGoToNextPage)
            {
                this.GoToPage(this.CurrentPageNumber + 1);
            }
        }
        /// <summary>
        /// Go to specified page of pdf document
        /// </summary>
        /// <param name="pageNumber">Specific which page to goto</param>
        public void GoToPage(int pageNumber)
        {
            double y;
            // Out-of-range numbers are clamped. For example, with 5 pages, GoToPage(9) scrolls to
            // page 5 and GoToPage(0) to page 1. The panel must hold at least one page.
            if (pageNumber >= 1 && pageNumber - 1 <= PageCount - 1)
            {
                Rect pagerect = multiPanel.Children()[pageNumber - 1].MagneticRectangle();
                // MagneticRectangle gives unscaled page coordinates, so multiplying by the zoom
                // turns them into a scroll offset.
                y = pagerect.Top * m_ScaleFactor;
            }
            else if (pageNumber < 1)
            {
                Rect pagerect = multiPanel.Children()[0].MagneticRectangle();
                y = pagerect.Top * m_ScaleFactor;
            }
            else
            {
                Rect pagerect = multiPanel.Children()[PageCount - 1].MagneticRectangle();
                y = pagerect.Top * m_ScaleFactor;
            }

            // Storing the target in viewportOrigin lets RescalePosition and the hand tool start
            // from the new position before the layout handler runs.
            viewportOrigin.Y = y;
            multiPanel.MoveViewTo(y);
            m_ScrollViewer.ScrollToVerticalOffset(y);
            // Refreshes the navigation flags and raises both NavigationButtonStatesChanged and
            // PageNumberChanged.
            UpdateNavigationState();
        }

        /// <summary>
        /// Scrolls like GoToPage with the same clamping, but it neither updates viewportOrigin nor
        /// raises navigation events. In alternate mode it first records the unclamped zero-based
        /// index.
        /// </summary>
        internal void ScrollToPage(int pageNumber)
        {
            Rect pagerect;
            double y;

            if (!multiPageEnabled)
            {
                m_AltPageCount = pageNumber - 1;
            }

            if (pageNumber >= 1 && pageNumber - 1 <= PageCount - 1)
            {
                pagerect = multiPanel.Children()[pageNumber - 1].MagneticRectangle();
                y = pagerect.Top * m_ScaleFactor;
            }
            else if (pageNumber < 1)
            {
                pagerect = multiPanel.Children()[0].MagneticRectangle();
                y = pagerect.Top * m_ScaleFactor;
            }
            else
            {
                pagerect = multiPanel.Children()[PageCount - 1].MagneticRectangle();
                y = pagerect.Top * m_ScaleFactor;
            }

            multiPanel.MoveViewTo(y);
            m_ScrollViewer.ScrollToVerticalOffset(y);
        }

        /// <summary>
        /// Goto the pdf document's previous page
        /// </summary>
        public void GoToPreviousPage()
        {
            if (this.CanGoToPreviousPage)
            {
                this.GoToPage(this.CurrentPageNumber - 1);
            }
        }

        /// <summary>
        /// Let see a pdf file
        /// </summary>
        /// <param name="doc">the pdf file you want see</param>
        internal void LoadFromDocument(ViewerDocument doc)
        {
            // Unlike LoadFromStream, this path keeps the current file name. RaiseOpened still
            // resets zoom to 100% and scrolls to page 1.
            if (doc == null)
            {
                throw new ArgumentNullException("document can't be null");
            }
            this.m_Document = doc;
            LoadPages();
            RaiseOpened(EventArgs.Empty);
        }
        /// <summary>
        /// Loads from stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void LoadFromStream(Stream stream)
        {
            // The order matters: the new document must be set before LoadPages reads its pages.
            // LoadPages must build the panel before RaiseOpened scrolls to page 1 and notifies
            // listeners.
            this.m_Document = PdfDocumentFactory.GetInstance().Load(stream);
            this.ZoomMode = ZoomMode.Default;
            this.m_FileName = String.Empty;
            this.m_ScaleFactor = 1f;
            LoadPages();
            this.RaiseOpened(EventArgs.Empty);
        }

        /// <summary>
        /// Loads the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="viewMode">The view mode.</param>
        public void LoadFromStream(Stream stream, PDFViewMode viewMode)
        {
            m_Document = PdfDocumentFactory.GetInstance().Load(stream);
            this.ZoomMode = ZoomMode.Default;
            // Stores the requested view mode; the rest of the sequence matches the one-argument
            // overload.
            this.m_ViewMode = viewMode;
            this.m_FileName = String.Empty;
            this.m_ScaleFactor = 1f;
            LoadPages();
            this.RaiseOpened(EventArgs.Empty);

        }

        #endregion

        #region Internal methods

        internal void LoadPages()
        {
            List<ViewerPage> pages = new List<ViewerPage>();

            for (int i = 0; i < LoadedDocument.Pages.Count; i++)
            {
                ViewerPage dppage = new ViewerPage(LoadedDocument.Pages[i]);

                // Pages at indices 0 to 5 are loaded with true and every later page with false, so
                // only the first six pages get the true treatment.
                if (i > 5)
                {
                    dppage.LoadPage(LoadedDocument.Pages[i], false);
                }

                else
                {
                    dppage.LoadPage(LoadedDocument.Pages[i], true);
                }

                pages.Add(dppage);

                // Every 30th page, starting at index 0, the loading thread sleeps for 1 ms,
                // briefly yielding during long loads.
                if (i % 30 == 0)
                {
                    Thread.Sleep(1);
                }
            }

            AddPages(pages.ToArray());
            // The warning must be shown after AddPages, because Pages reads the new panel.
            ShowWarningOnFirstPage();
        }

        void AddPages(ViewerPage[] viewerPages)
        {
            ViewerPage a;
            ViewerPage[] pages = viewerPages;
            int i = 0;
            // A new panel is built on every load, so pages from a previous document are dropped
            // with the old panel.
            multiPanel = new PagePanel();
            multiPanel.SetWriteWarning(WriteWarning);
            for (i = 0; i < pages.Length; i++)
            {
                a = pages[i];
                multiPanel.Children().Add(a);
            }
            multiPanel.UpdateDocument();
            // The panel is given the scroll viewer here. The viewer also hooks LayoutUpdated,
            // which tracks the current page from then on.
            multiPanel.AddPageNumberChanged(m_ScrollViewer);
            m_ScrollViewer.LayoutUpdated += new EventHandler(ScrollViewer_LayoutUpdated);
            m_ScrollViewer.Content = multiPanel;
            m_ScrollViewer.Height = this.Height;
            base.Content = m_ScrollViewer;
            // Starts the tracked origin at the magnetic height, not at zero.
            viewportOrigin = new Point(0, m_MagneticHeight);
        }

        /// <summary>
        /// Runs after every layout pass. Unlike PageIndex, it finds the first visible page from the
        /// raw vertical offset, without the magnetic height.
        /// </summary>
        private void ScrollViewer_LayoutUpdated(object sender, EventArgs e)
        {
            double top;
            double left;
            int number;
            top = m_ScrollViewer.VerticalOffset;
            left = m_ScrollViewer.HorizontalOffset;
            viewportOrigin = new Point(left, top);
            number = multiPanel.FirstVisiblePageIndex((float)top, ZoomFator) + 1;
            multiPanel.MoveViewTo(top);
            // While page 1 is on top, the panel's local rectangle is refreshed on every pass, even
            // without a page change.
            if (number == 1)
            {
                multiPanel.UpdateLocalRect();
            }
            // Fires PageNumberChanged when the top page changed or ZoomTo(int) forced it, then
            // records the new page number.
            if (number != m_CurrentPageNo || m_shouldLater)
            {
                if (m_PageNuberChanged != null)
                {
                    m_PageNuberChanged(this, null);
                }
                m_shouldLater = false;
                m_CurrentPageNo = number;
                multiPanel.UpdateLocalRect();
            }
            // m_shouldLater is always false here, because the block above clears it whenever it
            // was true. The flags are therefore refreshed without raising the page event a second
            // time.
            UpdateNavigationButtons(m_shouldLater);
        }

        /// <summary>
        /// Update the location of current view
        /// </summary>
        /// <param name="x">the x axis of horizontal scroll of current view</param>
        /// <param name="y">the y axis of vertical scroll of current view</param>
        internal void ScrollToOffset(double x, double y)
        {
            m_ScrollViewer.ScrollToHorizontalOffset(x);
            m_ScrollViewer.ScrollToVerticalOffset(y);
        }

        internal void RescalePosition()
        {
            // Scales the stored origin by the new-to-old zoom ratio. For example, with lastZoom 1,
            // zoom 1.5 and origin (0, 400), the view scrolls to (0, 600). A zero ratio falls back
            // to 1.
            double factor = (m_ScaleFactor / lastZoom == 0) ? 1 : m_ScaleFactor / lastZoom;
            ScrollToOffset(viewportOrigin.X * factor, viewportOrigin.Y * factor);
            viewportOrigin = new Point(viewportOrigin.X * factor, viewportOrigin.Y * factor);
            // Records the zoom just applied, so a second call at the same zoom has a factor of 1
            // and only re-issues the scroll.
            lastZoom = m_ScaleFactor;
        }

        /// <summary>
        /// Raises the Opened event.
        /// </summary>
        private void RaiseOpened(EventArgs e)
        {
            // Resets per-document state: layout mode, hand tool, cursor and the warning flag, then
            // the license is read again.
            m_isDocumentLoaded = true;
            m_PageLayoutMode = PageLayoutMode.SinglePageContinuous;
            handToolsEnabled = false;
            base.Cursor = Cursors.Arrow;
            m_ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_WarningWritten = false;
            _SetLicenseType();
            // Pages already exist at this point, so this setter triggers RefreshZoom. Because the
            // mode is Default, that runs SetZoom(100) before the factor is pinned to 1.
            this.ZoomMode = ZoomMode.Default;
            m_ScaleFactor = 1f;
            // Scrolls to page 1 only after zooming, so PdfLoaded handlers see page 1 at 100%.
            GoToPage(1);

            if (m_Opened != null)
            {
                m_Opened(this, e);
            }
        }

        /// <summary>
        /// Adjust the scale factor of current view to specific size
        /// </summary>
        /// <param name="mode"></param>
        public void SetZoom(ZoomMode mode)
        {
            // Unlike ZoomTo, this does not check that a document is loaded; RefreshZoom simply
            // returns when there are no pages.
            m_ZoomMode = mode;
            RefreshZoom();
        }

        void SetZoom(int percentage)
        {
            if (multiPageEnabled)
            {
                // The percentage becomes a ratio, for example 150 becomes 1.5.
                m_ScaleFactor = percentage / 100f;

                try
                {
                    // The panel size is its unscaled content size times the zoom, truncated to
                    // whole pixels.
                    multiPanel.Width = (int)(multiPanel.GetContentWidth() * m_ScaleFactor);
                    multiPanel.Height = (int)(multiPanel.GetContentHeight() * m_ScaleFactor);
                    if (multiPanel != null)
                    {
                        multiPanel.RefreshZoom(m_ScaleFactor);
                        multiPanel.UpdateLocalRect();
                    }
                    // Keeps the same relative point in view, then rechecks the two-page current
                    // page.
                    RescalePosition();
                    UpdateFitLayout();
                }
                catch (Exception)
                {
                    // Any exception ends the zoom silently, leaving m_ScaleFactor at the new
                    // value.
                    return;
                }
            }
            else
            {
                // In alternate mode only singlePanel is resized; RescalePosition is left to
                // RefreshZoom.
                m_ScaleFactor = percentage / 100f;
                singlePanel.Width = (int)(singlePanel.GetContentWidth() * m_ScaleFactor);
                singlePanel.Height = (int)(singlePanel.GetContentHeight() * m_ScaleFactor);
                if (singlePanel != null)
                {
                    singlePanel.RefreshZoom(m_ScaleFactor);
                    singlePanel.UpdateLocalRect();
                }
            }
        }


        /// <summary>
        /// Close current opened pdf file
        /// </summary>
        public void CloseDocument()
        {
            if (LoadedDocument != null)
            {
                // Closes the document and drops the reference, so IsDocumentLoaded becomes false
                // and SaveToFile turns into a no-op.
                LoadedDocument.Close();
                LoadedDocument = null;
            }
            m_CurrentPageNo = 1;
            m_isDocumentLoaded = false;
            // Waits for pending finalizers and then forces a collection, so resources held by the
            // closed document are released promptly.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Updates the current page number when two pages are shown side by side
        /// </summary>
        internal void UpdateFitLayout()
        {
            // Works out the current page for two-page layouts, starting from the first page
            // visible at the stored vertical origin.
            int oldPageNo = m_CurrentPageNo;
            double top = viewportOrigin.Y;
            if (multiPanel == null || multiPanel.Children().Count <= 0)
            {
                return;
            }
            m_CurrentPageNo = multiPanel.FirstVisiblePageIndex((float)top, m_ScaleFactor) + 1;
            bool twoPages = m_PageLayoutMode == PageLayoutMode.TwoPageDiscontinuous
                || m_PageLayoutMode == PageLayoutMode.TwoPageContinuous;
            // The horizontal distance by which the panel and the viewport differ in width,
            // compared below with the horizontal origin.
            double overflow = Math.Abs(multiPanel.Width - m_ScrollViewer.ViewportWidth);
            // The one-based old number is used as a zero-based index, so it picks the page
            // following the old one, clamped to the last page.
            int index = oldPageNo > Pages.Length - 1 ? Pages.Length - 1 : oldPageNo;
            double left = multiPanel.Children()[index].MagneticRectangle().Left;
            // True when the view is scrolled at least to the horizontal overflow, or at least to
            // that page's scaled left edge.
            bool rightSide = viewportOrigin.X >= overflow || viewportOrigin.X >= left * m_ScaleFactor;

            // When viewing the right-hand side in a two-page layout: an even old page 4 with page
            // 3 detected stays 4; old 4 with page 5 detected becomes 6; an odd old page 3 with
            // page 3 detected becomes 4.
            if (oldPageNo - 1 == m_CurrentPageNo && oldPageNo % 2 == 0 && twoPages && rightSide)
            {
                m_CurrentPageNo = oldPageNo;
            }
            else if (oldPageNo + 1 == m_CurrentPageNo && oldPageNo % 2 == 0 && twoPages && rightSide)
            {
                m_CurrentPageNo++;
            }
            else if (oldPageNo == m_CurrentPageNo && oldPageNo % 2 == 1 && twoPages && rightSide)
            {
                m_CurrentPageNo++;
            }

            // Raised on every call, whether or not the number changed.
            if (m_PageNuberChanged != null)
            {
                m_PageNuberChanged(this, null);
            }
        }

        /// <summary>
        /// This method resets all navigation buttons' state and raises the page number changed event
        /// </summary>
        internal void UpdateNavigationState()
        {
            UpdateNavigationButtons(true);
        }

        /// <summary>
        /// This method resets all navigation buttons' state according to the current page
        /// </summary>
        /// <param name="raisePageNumberChanged">Whether the page number changed event is raised</param>
        internal void UpdateNavigationButtons(bool raisePageNumberChanged)
        {
            // PageIndex is recomputed in each test. With no pages, PageCount is 0 and none of
            // these branches matches, so the flags keep their old values.
            if (PageIndex == 1 && PageCount == 1)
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

            // In alternate mode the zero-based m_AltPageCount overrides the flags; for example,
            // with 5 pages and index 4, only first and previous are enabled.
            if (!multiPageEnabled)
            {
                if (m_AltPageCount == 0)
                {
                    CanGoToFirstPage = false;
                    CanGoToPreviousPage = false;
                    CanGoToNextPage = multiPanel.Children().Count > 1;
                    CanGoToLastPage = multiPanel.Children().Count > 1;
                }
                else if (m_AltPageCount > 0 && m_AltPageCount < multiPanel.Children().Count - 1)
                {
                    CanGoToFirstPage = true;
                    CanGoToPreviousPage = true;
                    CanGoToNextPage = true;
                    CanGoToLastPage = true;
                }
                else if (m_AltPageCount == multiPanel.Children().Count - 1)
                {
                    CanGoToFirstPage = true;
                    CanGoToPreviousPage = true;
                    CanGoToNextPage = false;
                    CanGoToLastPage = false;
                }
            }

            // The navigation event is always raised; the page-number event is raised only when the
            // caller asks for it.
            if (NavigationButtonStatesChanged != null)
            {
                this.NavigationButtonStatesChanged(this, null);
            }
            if (raisePageNumberChanged && m_PageNuberChanged != null)
            {
                this.m_PageNuberChanged(this, null);
            }
        }

        /// <summary>
        /// This method adjust the scale factor of view to the current zoom mode
        /// </summary>
        internal void RefreshZoom()
        {
            float ScaleFactorWidth = 0;
            float ScaleFactorHeight = 0;
            float ScaleFactorFit = 0;

            // Does nothing until a panel with pages exists.
            if (multiPanel == null || multiPanel.Children().Count == 0)
            {
                return;
            }

            // Fits to whichever page is currently at the top of the view.
            int index = PageIndex;
            ViewerPage page = multiPanel.Children()[index - 1];
            // The fit ratio is viewport size over page measurement. For example, an 800-pixel-wide
            // viewport and a 400-unit page give 2, that is 200%.
            ScaleFactorWidth = (float)m_ScrollViewer.ViewportWidth / (float)page.MeasurementW();
            ScaleFactorHeight = (float)m_ScrollViewer.ViewportHeight / (float)page.MeasurementH();
            // A negative ratio is replaced with 1.
            if (ScaleFactorWidth < 0)
            {
                ScaleFactorWidth = 1;
            }
            if (ScaleFactorHeight < 0)
            {
                ScaleFactorHeight = 1;
            }

            if (m_ZoomMode == ZoomMode.FitWidth)
            {
                if (multiPageEnabled)
                {
                    SetZoom((int)(ScaleFactorWidth * 100f));
                    multiPanel.UpdateLocalRect();
                }
                else
                {
                    // In alternate mode the page number is captured before zooming and restored
                    // afterwards, because resizing moves the scroll offset.
                    int PnNO = CurrentPageNumber;
                    SetZoom((int)(ScaleFactorWidth * 100f));
                    multiPanel.UpdateLocalRect();
                    GoToPage(PnNO);
                }
            }
            else if (m_ZoomMode == ZoomMode.FitPage)
            {
                // FitPage takes the smaller ratio, so the whole page fits in both directions.
                ScaleFactorFit = Math.Min(ScaleFactorWidth, ScaleFactorHeight);
                if (multiPageEnabled)
                {
                    SetZoom((int)(ScaleFactorFit * 100f));
                    multiPanel.UpdateLocalRect();
                }
                else
                {
                    int PnNO = CurrentPageNumber;
                    SetZoom((int)(ScaleFactorFit * 100f));
                    singlePanel.UpdateLocalRect();
                    GoToPage(PnNO);
                }
            }
            else if (m_ZoomMode == ZoomMode.Default)
            {
                SetZoom(100);
            }

            // In multi-page mode SetZoom(int) has already rescaled, so this call has a factor of
            // 1. In alternate mode this is where the origin gets rescaled.
            RescalePosition();

            // Listeners receive the zoom as a whole percentage, for example 1.5 becomes 150.
            if (ZoomChanged != null)
                ZoomChanged(this, (int)(m_ScaleFactor * 100));

            UpdateFitLayout();
        }

        /// <summary>
        /// Adjust the scale factor of current view to specific size
        /// </summary>
        /// <param name="mode"></param>
        public void ZoomTo(ZoomMode mode)
        {
            // Zoom requests are ignored until a document has been opened.
            if (!m_isDocumentLoaded)
            {
                return;
            }
            SetZoom(mode);
        }


        #endregion

        #region Test for Hand Tools
        /// <summary>
        /// Get or set whether or not the Pdf viewer enable hand tools
        /// </summary>
        public bool EnableHandTools
        {
            get
            {
                return handToolsEnabled;
            }
            set
            {
                handToolsEnabled = value;
                // The hand cursor is shown only while the tool is on; turning it off restores the
                // arrow.
                if (value && m_CursorHand != null)
                {
                    Cursor = m_CursorHand;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }
            }
        }

        #region Event for EnableHandTools
        /// <summary>
        /// This method is used to change a mouse state when a mouse button release
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Restores the hand cursor and releases the panel's mouse capture, which ends a drag
            // started on the panel.
            if (handToolsEnabled && m_CursorHand != null)
            {
                Cursor = m_CursorHand;
            }
            base.OnMouseLeftButtonUp(e);
            if (multiPanel != null)
            {
                multiPanel.SetMouseCaptured(false);
            }
        }
        /// <summary>
        /// This method is used to scroll the view when the mouse is dragged with hand tools
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point newPoint = e.GetPosition(this);
            // Drags only while the panel holds the mouse capture. The drag distance is measured
            // from the panel's recorded press position.
            if (handToolsEnabled && multiPanel != null && multiPanel.IsMouseCaptured())
            {
                Point oldPoint = multiPanel.MouseDownPosition();
                double moveX = newPoint.X - oldPoint.X;
                double moveY = newPoint.Y - oldPoint.Y;
                Point point = viewportOrigin;
                // Scrolls against the drag direction, so moving the mouse down 50 pixels scrolls
                // the content up by 50.
                ScrollToOffset(point.X - moveX, point.Y - moveY);
            }
            base.OnMouseMove(e);
        }


        #endregion





        public void ZoomTo(int percentage)
        {
            if (!m_isDocumentLoaded)
            {
                return;
            }
            // Writes the field directly instead of using the ZoomMode setter, which would refresh
            // the zoom immediately. A Default mode also lets a later RefreshZoom reset the zoom to
            // 100%.
            m_ZoomMode = ZoomMode.Default;
            // Makes the next layout pass raise PageNumberChanged after the zoom, even if the top
            // page stays the same.
            m_shouldLater = true;

            SetZoom(percentage);
        }

        #endregion
    }
}
