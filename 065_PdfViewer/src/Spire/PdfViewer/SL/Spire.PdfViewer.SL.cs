/*
 * A user control that shows a loaded PDF document as a vertical stack of page views inside a
 * scroll viewer, and provides page navigation, zoom, export of pages as bitmaps, saving and
 * hand-tool dragging. Loading (LoadFromStream or SetDocument) stores the document handle,
 * BuildPages wraps every page in a PageView and puts them in a PagePanel attached to the scroll
 * viewer, and OnDocumentOpened then resets the view, rechecks the license, jumps to page 1 and
 * raises PdfLoaded. After that, the scroll viewer's LayoutUpdated handler drives the state: it
 * records scrollOffset, finds the page at the top, re-renders pages and refreshes the four
 * navigation flags. Zoom goes through ApplyZoomMode and ApplyZoom, which resize the panel by
 * zoomFactor and rescale the scroll offset by its ratio to lastZoomFactor. A static license flag,
 * shared by all instances, decides whether a warning is drawn on the first page and whether saving
 * hands a license to the document.
 */
using Spire.License;
using LanvoDex;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
using Spire.PdfViewer.Drawing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Spire.PdfViewer.SL
{
    /// <summary>
    /// Public page numbers are 1-based, while PagePanel indexes and altPageCount are 0-based, so
    /// most members convert with +1 or -1.
    /// </summary>
    public class PdfDocumentViewer : UserControl, IPdfDocumentViewer
    {
        // Fields
        private static bool lb_VoidLicense;
        /// <summary>
        /// Static like the license flag; set once the warning has been drawn and cleared again on
        /// each document open.
        /// </summary>
        private static bool warningWritten;
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Added to the vertical offset in PageIndex, so the page reported as current is the one 10
        /// pixels below the top of the viewport.
        /// </summary>
        private int pageOffsetMargin = 10;
        private PageNumberChangedEventHandler pageNumberChanged;
        private DocumentOpenedEventHandler pdfLoaded;
        private ViewState viewState = new ViewState();
        private bool isDocumentLoaded;
        private bool canGoToFirstPage;
        private bool canGoToLastPage;
        private bool canGoToNextPage;
        private bool canGoToPreviousPage;
        /// <summary>
        /// 1-based page last seen at the top of the viewport; updated by the layout handler and
        /// ArrangePages, and returned by PageIndex when there is no panel yet.
        /// </summary>
        private int currentPage = 1;
        internal int pageNumberHint;
        internal float scaleHint;
        internal int pageCountHint;
        internal float zoomHint;
        internal bool handToolsEnabled;
        /// <summary>
        /// Set by ZoomTo(int) so the next layout pass re-renders and raises PageNumberChanged even
        /// when the top page did not change; cleared by that pass.
        /// </summary>
        private bool pendingZoomRefresh;
        private Cursor handCursor;
        private Cursor grabCursor;
        /// <summary>
        /// Last known scroll position in zoomed pixels; written by the layout handler, GoToPage and
        /// RescaleViewport, and read by dragging and ArrangePages.
        /// </summary>
        internal Point scrollOffset;
        /// <summary>
        /// Zoom factor at which scrollOffset was recorded; RescaleViewport scales the offset by
        /// zoomFactor divided by this value.
        /// </summary>
        internal double lastZoomFactor;
        private double pagesMaxWidth;
        private int multiPagesThreshold = 60;
        private PageLayoutMode pageLayoutMode;
        internal PdfViewerMode.PdfViewerMode viewerMode;
        internal bool isMultiPageMode = true;
        /// <summary>
        /// 0-based index of the shown page when not in multi-page mode; CurrentPageNumber returns
        /// it plus one.
        /// </summary>
        private int altPageCount;
        internal PagePanel multiPagePanel;
        internal PagePanel singlePagePanel;
        private PDFViewMode viewMode;
        private LicenseInfo licenseInfo;
        private UnitScaler unitConvertor;
        /// <summary>
        /// 1 means 100 percent; ApplyZoom sets it to percentage / 100.
        /// </summary>
        private float zoomFactor = 1f;
        private ZoomMode zoomMode;
        private NavigationStatesChangedHandler navigationButtonStatesChanged;
        private ZoomChangedEventHandler zoomChanged;
        private string fileName = string.Empty;
        private DocumentHandle loadedDocument;

        internal PDFViewMode ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                viewMode = value;
            }
        }

        public bool IsDocumentLoaded
        {
            get
            {
                return isDocumentLoaded;
            }
        }

        internal PagePanel MultiPagePanel
        {
            get
            {
                return multiPagePanel;
            }
        }

        internal PagePanel SinglePagePanel
        {
            get
            {
                return singlePagePanel;
            }
        }

        public int MultiPagesThreshold
        {
            get
            {
                return multiPagesThreshold;
            }
            set
            {
                multiPagesThreshold = value;
            }
        }

        public event PageNumberChangedEventHandler PageNumberChanged
        {
            add
            {
                this.pageNumberChanged += value;
            }
            remove
            {
                this.pageNumberChanged -= value;
            }
        }

        public event DocumentOpenedEventHandler PdfLoaded
        {
            add
            {
                this.pdfLoaded += value;
            }
            remove
            {
                this.pdfLoaded -= value;
            }
        }

        /// <summary>
        /// The setter only stores the factor; it neither resizes the panel nor re-renders, which
        /// ZoomTo and ApplyZoom do.
        /// </summary>
        public float ZoomFator
        {
            get
            {
                return zoomFactor;
            }
            set
            {
                zoomFactor = value;
            }
        }

        internal event NavigationStatesChangedHandler NavigationButtonStatesChanged
        {
            add
            {
                this.navigationButtonStatesChanged += value;
            }
            remove
            {
                this.navigationButtonStatesChanged -= value;
            }
        }

        public event ZoomChangedEventHandler ZoomChanged
        {
            add
            {
                this.zoomChanged += value;
            }
            remove
            {
                this.zoomChanged -= value;
            }
        }

        internal int AltPageCount
        {
            get
            {
                return altPageCount;
            }
            set
            {
                altPageCount = value;
            }
        }

        internal double PagesMaxWidth
        {
            get
            {
                return pagesMaxWidth;
            }
            set
            {
                pagesMaxWidth = value;
            }
        }

        internal bool CanGoToFirstPage
        {
            get
            {
                return this.canGoToFirstPage;
            }
            set
            {
                this.canGoToFirstPage = value;
            }
        }

        internal bool CanGoToLastPage
        {
            get
            {
                return this.canGoToLastPage;
            }
            set
            {
                this.canGoToLastPage = value;
            }
        }

        internal bool CanGoToNextPage
        {
            get
            {
                return this.canGoToNextPage;
            }
            set
            {
                this.canGoToNextPage = value;
            }
        }

        internal bool CanGoToPreviousPage
        {
            get
            {
                return this.canGoToPreviousPage;
            }
            set
            {
                this.canGoToPreviousPage = value;
            }
        }

        /// <summary>
        /// In multi-page mode the number comes from the current scroll position through PageIndex;
        /// otherwise it is altPageCount plus one.
        /// </summary>
        public int CurrentPageNumber
        {
            get
            {
                if (!this.isMultiPageMode)
                {
                    return altPageCount + 1;
                }
                return this.PageIndex;
            }
        }

        /// <summary>
        /// Asks the panel which page lies at the vertical offset plus pageOffsetMargin at the
        /// current zoom and turns the 0-based answer into a 1-based number.
        /// </summary>
        internal int PageIndex
        {
            get
            {
                if (this.multiPagePanel != null)
                {
                    return this.multiPagePanel.GetPageIndexAt((float)(this.scrollViewer.VerticalOffset + this.pageOffsetMargin), zoomFactor) + 1;
                }
                return currentPage;
            }
        }

        internal bool IsMultiPageMode
        {
            get
            {
                return this.isMultiPageMode;
            }
        }

        internal DocumentHandle LoadedDocument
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
        /// Zero until BuildPages has created the panel.
        /// </summary>
        public int PageCount
        {
            get
            {
                if (this.multiPagePanel == null)
                {
                    return 0;
                }
                return this.multiPagePanel.PageList().Count;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
        }

        /// <summary>
        /// List.ToArray copies the page list, so each access to Pages builds a new array.
        /// </summary>
        internal PageView[] Pages
        {
            get
            {
                return this.multiPagePanel.PageList().ToArray();
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        internal UnitScaler UnitConvertor
        {
            get
            {
                if (unitConvertor == null)
                {
                    unitConvertor = new UnitScaler();
                }

                return unitConvertor;
            }
        }

        /// <summary>
        /// The setter stores the mode and applies it at once only when a panel already holds pages;
        /// before a document is built the mode is just remembered.
        /// </summary>
        public ZoomMode ZoomMode
        {
            get
            {
                return zoomMode;
            }
            set
            {
                this.zoomMode = value;
                if (this.multiPagePanel != null && this.multiPagePanel.PageList().Count > 0)
                {
                    this.ApplyZoomMode();
                    return;
                }
                if (this.singlePagePanel != null && this.singlePagePanel.PageList().Count > 0)
                {
                    this.ApplyZoomMode();
                }
            }
        }

        /// <summary>
        /// True while the license is void and the warning has not yet been drawn for the current
        /// document.
        /// </summary>
        internal bool WriteWarning
        {
            get
            {
                return lb_VoidLicense && !warningWritten;
            }
        }

        /// <summary>
        /// Draws the warning on the first page only. With zero pages nothing is drawn but the flag
        /// is still set; if DrawWarning throws, the flag stays false and a later call tries again.
        /// </summary>
        internal void ShowWriteWarning()
        {
            if (this.WriteWarning)
            {
                try
                {
                    if (Pages.Length > 0)
                        Pages[0].DrawWarning();
                    warningWritten = true;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same test as WriteWarning, usable without an instance because both flags are static.
        /// </summary>
        internal static bool ShouldWriteWarning()
        {
            return lb_VoidLicense && !warningWritten;
        }

        // Methods
        public PdfDocumentViewer()
        {
            // Both cursors are the same, so starting a drag does not change the pointer's look.
            this.handCursor = Cursors.Hand;
            this.grabCursor = Cursors.Hand;
            this.lastZoomFactor = 1;
            this.scrollViewer = new ScrollViewer();
            this.scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.scrollViewer.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.scrollViewer.VerticalAlignment = VerticalAlignment.Stretch;
            // NaN size means automatic sizing, so the scroll viewer fills whatever space its
            // container gives it.
            this.scrollViewer.Height = double.NaN;
            this.scrollViewer.Width = double.NaN;
            this.Background = new SolidColorBrush(Colors.Gray);
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.scrollViewer.Background = new SolidColorBrush(Colors.Gray);
            // multiPagePanel is still null here, so the viewer shows an empty gray area until
            // CreateMultiPagePanel sets new content.
            this.scrollViewer.Content = this.multiPagePanel;
            this.Content = this.scrollViewer;
            this.scrollOffset = new Point(0, 0);
            lb_VoidLicense = true;
            this.CheckLicense();
        }

        /// <summary>
        /// Accepts only an object whose exact runtime type is LicenseInfo, not a subclass. Null
        /// gives Free, expired update rights give Free even for a Licensed type, Licensed gives
        /// Licensed, and every other case gives Demo.
        /// </summary>
        internal static LicenseType GetLicenseType(LicenseInfo license)
        {
            if (license != null && license.GetType() == typeof(LicenseInfo))
            {
                if (license.IsUpdateRightExpired)
                {
                    return LicenseType.Free;
                }
                if (license.Type == LicenseType.Licensed)
                {
                    return LicenseType.Licensed;
                }
                return LicenseType.Demo;
            }
            return LicenseType.Free;
        }

        /// <summary>
        /// Looks the license up for this control type through the provider and keeps it in
        /// licenseInfo for ApplyLicense.
        /// </summary>
        private void CheckLicense()
        {
            lb_VoidLicense = true;
            this.licenseInfo = null;
            LicenseInfo info = null;
            LicenseProvider licenseProvider = new LicenseProvider();
            info = licenseProvider.GetLicense(typeof(PdfDocumentViewer), this, false);
            this.licenseInfo = info;
            // The flag is set true at the top, so only the Licensed case clears it; Demo, Free and
            // any other value leave the viewer treated as unlicensed.
            switch (GetLicenseType(info))
            {
                case LicenseType.Demo:
                    lb_VoidLicense = true;
                    return;
                case LicenseType.Free:
                    lb_VoidLicense = true;
                    return;
                default:
                    return;
                case LicenseType.Licensed:
                    lb_VoidLicense = false;
                    return;
            }
        }

        /// <summary>
        /// Does nothing unless the license check succeeded and a license was found; otherwise it
        /// wraps the license in an InternalLicense and attaches it to the loaded document.
        /// </summary>
        private void ApplyLicense(LicenseInfo license)
        {
            if (!lb_VoidLicense)
            {
                if (this.licenseInfo != null)
                {
                    DocumentHandle document = loadedDocument;
                    InternalLicense internalLicense = new InternalLicense();
                    internalLicense.License = license;
                    internalLicense.LicenseType = license.Type;
                    // Product name and the single assembly-list entry are both filled from the
                    // same string lookup.
                    internalLicense.ProductName = LookUpTableFPInterp.b(PdfViewerConsts.strV2_B_1, 15);
                    internalLicense.AssemblyList = new string[] { LookUpTableFPInterp.b(PdfViewerConsts.strV2_B_1, 15) };
                    document.SetLicense(internalLicense);
                }
            }
        }

        /// <summary>
        /// Does nothing when no document is loaded; the license is attached before Save so it
        /// applies to the written output.
        /// </summary>
        public void SaveToFile(Stream stream)
        {
            if (loadedDocument != null)
            {
                this.ApplyLicense(this.licenseInfo);
                this.loadedDocument.Save(stream);
            }
        }

        /// <summary>
        /// Takes a 1-based page number, so page 3 reads Pages[2]. A page that already has a
        /// rendered image is captured as is; otherwise an image is created, rendered and left
        /// cached on the page for later calls.
        /// </summary>
        public BitmapSource SaveAsImage(int pageNumber)
        {
            WriteableBitmap result;

            if (pageNumber < 0) { throw new IndexOutOfRangeException(LookUpTableFPInterp.b(PdfViewerConsts.strV2_B_1, 14)); }

            // A number equal to Pages.Length passes this check and selects the last page.
            if (pageNumber > Pages.Length) { throw new IndexOutOfRangeException(LookUpTableFPInterp.b(PdfViewerConsts.strV2_B_1, 14)); }

            if (Pages[pageNumber - 1].CurrentImage() == null)
            {
                try
                {
                    Pages[pageNumber - 1].SetCurrentImage(new RenderOptions());
                    // The image is sized to the page's own width and height, not to the zoomed
                    // size.
                    Pages[pageNumber - 1].CurrentImage().Initialize(Pages[pageNumber - 1].pageWidth, Pages[pageNumber - 1].pageHeight, true);
                    new PageRenderer(Pages[pageNumber - 1].contentData, Pages[pageNumber - 1].resources, Pages[pageNumber - 1].currentImage, Pages[pageNumber - 1], true, null).Render(this.ViewMode);
                    // Building the bitmap from the page element and its RenderTransform captures
                    // the page as it is currently transformed.
                    result = new WriteableBitmap(Pages[pageNumber - 1].CurrentImage(), Pages[pageNumber - 1].RenderTransform);
                }
                catch
                {
                    // A rendering failure yields null instead of an exception.
                    result = null;
                }
            }
            else
            {
                result = new WriteableBitmap(Pages[pageNumber - 1].CurrentImage(), Pages[pageNumber - 1].RenderTransform);
            }

            return result;
        }

        /// <summary>
        /// Both ends are inclusive and 1-based: startIndex 2 and endIndex 4 give an array of three
        /// with page 2 at index 0. A page that fails to render leaves a null entry while the other
        /// pages are still produced.
        /// </summary>
        public BitmapSource[] SaveAsImage(int startIndex, int endIndex)
        {
            BitmapSource[] result;
            int i;
            if (endIndex < startIndex) { throw new ArgumentException(LookUpTableFPInterp.b(PdfViewerConsts.strV2_B_1, 6)); }

            if (startIndex < 0 && endIndex > Pages.Length) { throw new IndexOutOfRangeException(LookUpTableFPInterp.b(PdfViewerConsts.strV2_B_1, 6)); }

            result = new BitmapSource[endIndex - startIndex + 1];

            for (i = startIndex; i <= endIndex; i++)
            {
                if (Pages[i - 1].CurrentImage() == null)
                {
                    try
                    {
                        Pages[i - 1].SetCurrentImage(new RenderOptions());
                        Pages[i - 1].CurrentImage().Initialize(Pages[i - 1].pageWidth, Pages[i - 1].pageHeight, true);
                        new PageRenderer(Pages[i - 1].contentData, Pages[i - 1].resources, Pages[i - 1].currentImage, Pages[i - 1], true, null).Render(this.ViewMode);
                        result[i - startIndex] = new WriteableBitmap(Pages[i - 1].CurrentImage(), Pages[i - 1].RenderTransform);
                    }
                    catch
                    {
                        result[i - startIndex] = null;
                    }
                }
                else
                {
                    result[i - startIndex] = new WriteableBitmap(Pages[i - 1].CurrentImage(), Pages[i - 1].RenderTransform);
                }
            }

            return result;
        }

        /// <summary>
        /// The four Go methods rely on flags computed by the navigation refresh; those flags are
        /// false until the first refresh, so before then the calls do nothing.
        /// </summary>
        public void GoToFirstPage()
        {
            if (CanGoToFirstPage == false) return;

            this.GoToPage(1);
        }

        public void GoToLastPage()
        {
            if (CanGoToLastPage == false) return;

            this.GoToPage(this.PageCount);
        }

        public void GoToNextPage()
        {
            if (CanGoToNextPage == false) return;

            this.GoToPage(this.CurrentPageNumber + 1);
        }

        /// <summary>
        /// Clamps the target: numbers below 1 go to the first page and numbers past PageCount go to
        /// the last. Page bounds are multiplied by zoomFactor, so a page whose top is 1620 at zoom
        /// 1.5 scrolls to 2430.
        /// </summary>
        public void GoToPage(int pageNumber)
        {
            double num;
            int index;
            if (pageNumber < 1)
            {
                Rect rect3 = this.multiPagePanel.PageList()[0].GetBounds();
                num = rect3.Top * zoomFactor;
            }
            else
            {
                if (pageNumber - 1 > (this.PageCount - 1))
                {
                    index = this.PageCount - 1;
                }
                else
                {
                    index = pageNumber - 1;
                }
                Rect rect5 = this.multiPagePanel.PageList()[index].GetBounds();
                num = rect5.Top * zoomFactor;
            }
            // scrollOffset is written directly so that code reading it, such as dragging and
            // RescaleViewport, sees the new position before the next layout pass records it.
            this.scrollOffset.Y = num;
            this.multiPagePanel.SetVerticalOffset(num);
            this.scrollViewer.ScrollToVerticalOffset(num);
            // Ends with RefreshNavigationButtons, which raises both NavigationButtonStatesChanged
            // and PageNumberChanged.
            this.RefreshNavigationButtons();
        }

        /// <summary>
        /// Clamps and scrolls like GoToPage, but leaves scrollOffset and the navigation flags
        /// unchanged and raises no events; in single-page mode it also records the 0-based page in
        /// altPageCount.
        /// </summary>
        internal void ScrollToPage(int pageNumber)
        {
            double num;
            int index;
            if (!this.isMultiPageMode)
            {
                this.altPageCount = pageNumber - 1;
            }
            if (pageNumber < 1)
            {
                Rect rect3 = this.multiPagePanel.PageList()[0].GetBounds();
                num = rect3.Top * this.zoomFactor;
            }
            else
            {
                if (pageNumber - 1 > (this.PageCount - 1))
                {
                    index = this.PageCount - 1;
                }
                else
                {
                    index = pageNumber - 1;
                }
                Rect rect4 = this.multiPagePanel.PageList()[index].GetBounds();
                num = rect4.Top * this.zoomFactor;
            }
            this.multiPagePanel.SetVerticalOffset(num);
            this.scrollViewer.ScrollToVerticalOffset(num);
        }

        public void GoToPreviousPage()
        {
            if (CanGoToPreviousPage == false) return;

            this.GoToPage(this.CurrentPageNumber - 1);
        }

        /// <summary>
        /// Builds a fresh panel from the given pages, lays them out, links the panel to the scroll
        /// viewer and subscribes to its LayoutUpdated, which drives page tracking from then on.
        /// </summary>
        private void CreateMultiPagePanel(PageView[] pages)
        {
            this.multiPagePanel = new PagePanel();
            PageView page;
            for (int i = 0; i < pages.Length; i++)
            {
                page = pages[i];
                this.multiPagePanel.PageList().Add(page);
            }
            this.multiPagePanel.LayoutPages();
            this.multiPagePanel.AttachScrollViewer(this.scrollViewer);
            this.scrollViewer.LayoutUpdated += new EventHandler(this.OnScrollViewerLayoutUpdated);
            this.scrollViewer.Content = this.multiPagePanel;
            // Copies the control's Height, which stays NaN (automatic) when no explicit height was
            // set.
            this.scrollViewer.Height = base.Height;
            this.Content = this.scrollViewer;
            this.scrollOffset = new Point(0, 10);
        }

        /// <summary>
        /// Runs after each layout pass. It records both scroll offsets, finds the top page without
        /// the margin PageIndex adds, passes the offset to the panel, and re-renders when the top
        /// page changed or a zoom refresh is pending.
        /// </summary>
        private void OnScrollViewerLayoutUpdated(object sender, EventArgs args)
        {
            double vertical = this.scrollViewer.VerticalOffset;
            double horizontal = this.scrollViewer.HorizontalOffset;
            this.scrollOffset = new Point(horizontal, vertical);
            int pageNumber = this.multiPagePanel.GetPageIndexAt((float)vertical, ZoomFator) + 1;
            this.multiPagePanel.SetVerticalOffset(vertical);

            // currentPage starts at 1, so right after loading the page-change test below would not
            // fire; rendering whenever page 1 is on top makes the first pages appear.
            if (pageNumber == 1)
            {
                this.multiPagePanel.RenderPages(ViewMode);
            }

            if (pageNumber != this.currentPage || this.pendingZoomRefresh)
            {
                if (this.pageNumberChanged != null)
                {
                    this.pageNumberChanged.Invoke(this, null);
                }

                this.pendingZoomRefresh = false;
                this.currentPage = pageNumber;
                this.multiPagePanel.RenderPages(ViewMode);
            }

            // The flag is always false by this point, since the branch above clears it whenever it
            // was set, so this call raises only NavigationButtonStatesChanged; PageNumberChanged
            // comes from the branch above.
            this.UpdateNavigationStates(this.pendingZoomRefresh);
        }

        /// <summary>
        /// Rejects null before touching any state. Unlike LoadFromStream it keeps the current zoom
        /// mode, file name and zoom factor while building pages, though OnDocumentOpened resets
        /// zoom afterwards.
        /// </summary>
        internal void SetDocument(DocumentHandle document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(LookUpTableFPInterp.b(PdfViewerConsts.strV2_B_1, 16));
            }
            this.loadedDocument = document;
            this.BuildPages();
            this.OnDocumentOpened(EventArgs.Empty);
        }

        /// <summary>
        /// Setting ZoomMode goes through the property, which applies zoom at once if a panel from a
        /// previous document still holds pages; on a first load it only stores the mode.
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            this.loadedDocument = DocumentLoader.Instance().Load(stream);
            this.ZoomMode = ZoomMode.Default;
            this.fileName = string.Empty;
            this.zoomFactor = 1f;
            this.BuildPages();
            this.OnDocumentOpened(EventArgs.Empty);
        }

        public void LoadFromStream(Stream stream, PDFViewMode viewMode)
        {
            this.loadedDocument = DocumentLoader.Instance().Load(stream);
            this.ZoomMode = ZoomMode.Default;
            // The stored view mode is passed to every page render from now on.
            this.viewMode = viewMode;
            this.fileName = string.Empty;
            this.zoomFactor = 1f;
            this.BuildPages();
            this.OnDocumentOpened(EventArgs.Empty);
        }

        /// <summary>
        /// Wraps each page of the loaded document in a PageView. Indexes 0 through 5 are loaded
        /// with true and later ones with false; the thread sleeps 1 ms at indexes 0, 30, 60 and so
        /// on, four times for a 100-page document.
        /// </summary>
        internal void BuildPages()
        {
            List<PageView> list = new List<PageView>();
            PageView page;

            for (int i = 0; i < loadedDocument.Pages.Count; i++)
            {
                page = new PageView(loadedDocument.Pages[i]);
                if (i > 5)
                {
                    page.LoadPageContent(loadedDocument.Pages[i], false);
                }
                else
                {
                    page.LoadPageContent(loadedDocument.Pages[i], true);
                }
                list.Add(page);
                if (i % 30 == 0)
                {
                    Thread.Sleep(1);
                }
            }

            // The warning comes after the panel is built because ShowWriteWarning reads the pages
            // from multiPagePanel.
            this.CreateMultiPagePanel(list.ToArray());
            this.ShowWriteWarning();
        }

        internal void ScrollToOffset(double horizontalOffset, double verticalOffset)
        {
            scrollViewer.ScrollToHorizontalOffset(horizontalOffset);
            scrollViewer.ScrollToVerticalOffset(verticalOffset);
        }

        /// <summary>
        /// Keeps the same document point at the viewport origin when zoom changes: an offset of (0,
        /// 1000) at zoom 1 becomes (0, 2000) at zoom 2. Updating lastZoomFactor makes a second call
        /// without a zoom change a no-op, since the ratio is then 1.
        /// </summary>
        internal void RescaleViewport()
        {
            double zoomChange = zoomFactor / lastZoomFactor;
            ScrollToOffset(scrollOffset.X * zoomChange, scrollOffset.Y * zoomChange);
            scrollOffset = new Point(scrollOffset.X * zoomChange, scrollOffset.Y * zoomChange);
            lastZoomFactor = zoomFactor;
        }

        /// <summary>
        /// Resets the view for a newly opened document: continuous single-page layout, hand tool
        /// off, arrow cursor and a fresh license check.
        /// </summary>
        private void OnDocumentOpened(EventArgs e)
        {
            isDocumentLoaded = true;
            pageLayoutMode = PageLayoutMode.SinglePageContinuous;
            handToolsEnabled = false;
            Cursor = Cursors.Arrow;
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            // This runs after BuildPages has drawn the warning, so WriteWarning reports true again
            // for this document while the license is void.
            warningWritten = false;
            CheckLicense();
            // The property applies ZoomMode.Default, which zooms to 100 percent when pages exist;
            // GoToPage(1) then scrolls to the top and raises the navigation and page events before
            // PdfLoaded fires.
            ZoomMode = ZoomMode.Default;
            zoomFactor = 1;
            GoToPage(1);

            if (pdfLoaded != null)
            {
                pdfLoaded.Invoke(this, e);
            }
        }

        /// <summary>
        /// Sets the four flags from the current page and page count, then applies single-page
        /// overrides. With five pages: page 1 allows only next and last, page 3 allows all four,
        /// page 5 allows only first and previous.
        /// </summary>
        internal void UpdateNavigationStates(bool raisePageNumberChanged)
        {
            // When no branch matches, for example when PageIndex is above PageCount, the flags
            // keep their previous values.
            if (this.PageIndex == 1 && this.PageCount == 1)
            {
                this.CanGoToFirstPage = false;
                this.CanGoToPreviousPage = false;
                this.CanGoToNextPage = false;
                this.CanGoToLastPage = false;
            }
            else if (this.PageIndex == 1 && this.PageCount > 1)
            {
                this.CanGoToFirstPage = false;
                this.CanGoToPreviousPage = false;
                this.CanGoToNextPage = true;
                this.CanGoToLastPage = true;
            }
            else if (this.PageIndex >= 1 && this.PageIndex < this.PageCount)
            {
                this.CanGoToFirstPage = true;
                this.CanGoToPreviousPage = true;
                this.CanGoToNextPage = true;
                this.CanGoToLastPage = true;
            }
            else if (this.PageIndex == this.PageCount)
            {
                this.CanGoToFirstPage = true;
                this.CanGoToPreviousPage = true;
                this.CanGoToNextPage = false;
                this.CanGoToLastPage = false;
            }

            // In single-page mode altPageCount replaces the scroll-based page: with four pages, 0
            // allows only next and last, 1 or 2 allows all four, 3 allows only first and previous.
            if (!this.isMultiPageMode)
            {
                if (this.altPageCount == 0)
                {
                    this.CanGoToFirstPage = false;
                    this.CanGoToPreviousPage = false;
                    this.CanGoToNextPage = this.multiPagePanel.PageList().Count > 1;
                    this.CanGoToLastPage = this.multiPagePanel.PageList().Count > 1;
                }
                else if (this.altPageCount > 0 && this.altPageCount < this.multiPagePanel.PageList().Count - 1)
                {
                    this.CanGoToFirstPage = true;
                    this.CanGoToPreviousPage = true;
                    this.CanGoToNextPage = true;
                    this.CanGoToLastPage = true;
                }
                else if (this.altPageCount == this.multiPagePanel.PageList().Count - 1)
                {
                    this.CanGoToFirstPage = true;
                    this.CanGoToPreviousPage = true;
                    this.CanGoToNextPage = false;
                    this.CanGoToLastPage = false;
                }
            }

            if (this.navigationButtonStatesChanged != null)
            {
                this.navigationButtonStatesChanged.Invoke(this, null);
            }
            // PageNumberChanged is raised only on request, unlike RefreshNavigationButtons, which
            // always raises it.
            if (this.pageNumberChanged != null && raisePageNumberChanged)
            {
                this.pageNumberChanged.Invoke(this, null);
            }
        }

        /// <summary>
        /// Applies the same rules as UpdateNavigationStates but always raises PageNumberChanged;
        /// GoToPage calls it after every jump.
        /// </summary>
        internal void RefreshNavigationButtons()
        {
            if (this.PageIndex == 1 && this.PageCount == 1)
            {
                this.CanGoToFirstPage = false;
                this.CanGoToPreviousPage = false;
                this.CanGoToNextPage = false;
                this.CanGoToLastPage = false;
            }
            else if (this.PageIndex == 1 && this.PageCount > 1)
            {
                this.CanGoToFirstPage = false;
                this.CanGoToPreviousPage = false;
                this.CanGoToNextPage = true;
                this.CanGoToLastPage = true;
            }
            else if (this.PageIndex >= 1 && this.PageIndex < this.PageCount)
            {
                this.CanGoToFirstPage = true;
                this.CanGoToPreviousPage = true;
                this.CanGoToNextPage = true;
                this.CanGoToLastPage = true;
            }
            else if (this.PageIndex == this.PageCount)
            {
                this.CanGoToFirstPage = true;
                this.CanGoToPreviousPage = true;
                this.CanGoToNextPage = false;
                this.CanGoToLastPage = false;
            }

            if (!this.isMultiPageMode)
            {
                if (this.altPageCount == 0)
                {
                    this.CanGoToFirstPage = false;
                    this.CanGoToPreviousPage = false;
                    this.CanGoToNextPage = this.multiPagePanel.PageList().Count > 1;
                    this.CanGoToLastPage = this.multiPagePanel.PageList().Count > 1;
                }
                else if (this.altPageCount > 0 && this.altPageCount < this.multiPagePanel.PageList().Count - 1)
                {
                    this.CanGoToFirstPage = true;
                    this.CanGoToPreviousPage = true;
                    this.CanGoToNextPage = true;
                    this.CanGoToLastPage = true;
                }
                else if (this.altPageCount == this.multiPagePanel.PageList().Count - 1)
                {
                    this.CanGoToFirstPage = true;
                    this.CanGoToPreviousPage = true;
                    this.CanGoToNextPage = false;
                    this.CanGoToLastPage = false;
                }
            }

            if (this.navigationButtonStatesChanged != null)
            {
                this.navigationButtonStatesChanged.Invoke(this, null);
            }
            if (this.pageNumberChanged != null)
            {
                this.pageNumberChanged.Invoke(this, null);
            }
        }

        /// <summary>
        /// Works out fit ratios from the viewport and the current page's canvas. A viewport 900
        /// wide over a canvas 600 wide gives zoomX 1.5 and 150 percent for FitWidth; a 900 by 600
        /// viewport over a 600 by 800 canvas gives FitPage min(1.5, 0.75), so 75 percent.
        /// </summary>
        internal void ApplyZoomMode()
        {
            if (this.multiPagePanel == null)
            {
                return;
            }
            if (this.multiPagePanel.PageList().Count == 0)
            {
                return;
            }

            int pageIdx = this.PageIndex;
            float zoomX = 0f;
            float zoomY = 0f;
            // The fit is measured on the page currently at the top, so pages of different sizes
            // can give different results.
            PageView page = this.multiPagePanel.PageList()[pageIdx - 1];
            zoomX = (float)this.scrollViewer.ViewportWidth / (float)page.CanvasWidth();
            zoomY = (float)this.scrollViewer.ViewportHeight / (float)page.CanvasHeight();
            // A negative ratio is replaced by 1, which means 100 percent.
            if (zoomX < 0f)
            {
                zoomX = 1f;
            }
            if (zoomY < 0f)
            {
                zoomY = 1f;
            }

            if (this.zoomMode == ZoomMode.FitWidth)
            {
                // In single-page mode the page number is captured before zooming because the zoom
                // moves the scroll position, and GoToPage returns to it afterwards.
                if (!this.isMultiPageMode)
                {
                    int currPageNum = this.CurrentPageNumber;
                    // The cast truncates, so a ratio of 1.499 becomes 149 percent.
                    this.ApplyZoom((int)(zoomX * 100f));
                    this.multiPagePanel.RenderPages(this.ViewMode);
                    this.GoToPage(currPageNum);
                }
                else
                {
                    this.ApplyZoom((int)(zoomX * 100f));
                    this.multiPagePanel.RenderPages(this.ViewMode);
                }
            }

            if (this.zoomMode == ZoomMode.FitPage)
            {
                float zoom = Math.Min(zoomX, zoomY);
                if (!this.isMultiPageMode)
                {
                    int currPageNum = this.CurrentPageNumber;
                    this.ApplyZoom((int)(zoom * 100f));
                    this.singlePagePanel.RenderPages(this.ViewMode);
                    this.GoToPage(currPageNum);
                }
                else
                {
                    this.ApplyZoom((int)(zoom * 100f));
                    this.multiPagePanel.RenderPages(this.ViewMode);
                }
            }

            // Default always means 100 percent, whatever the viewport size.
            if (this.zoomMode == ZoomMode.Default)
            {
                this.ApplyZoom(100);
            }

            // In multi-page mode ApplyZoom has already rescaled and updated lastZoomFactor, so
            // this call finds a ratio of 1; in single-page mode this is where the offset is
            // rescaled.
            this.RescaleViewport();
            if (this.zoomChanged != null)
            {
                // Listeners get the zoom as a whole percentage, 1.5 being passed as 150.
                this.zoomChanged.Invoke(this, (int)(this.zoomFactor * 100f));
            }
            this.ArrangePages();
        }

        /// <summary>
        /// Sets the field directly, skipping the property's page check; ApplyZoomMode returns early
        /// by itself when there are no pages.
        /// </summary>
        public void SetZoom(ZoomMode mode)
        {
            this.zoomMode = mode;
            this.ApplyZoomMode();
        }

        /// <summary>
        /// Turns a percentage into zoomFactor, 150 giving 1.5, and sizes the panel to its content
        /// size times that factor, truncated to whole pixels.
        /// </summary>
        private void ApplyZoom(int percentage)
        {
            if (this.isMultiPageMode)
            {
                this.zoomFactor = percentage / 100f;
                // In multi-page mode errors are swallowed; zoomFactor is already updated at that
                // point even if resizing or rendering fails.
                try
                {
                    this.multiPagePanel.Width = (int)(this.multiPagePanel.ContentWidth() * this.zoomFactor);
                    this.multiPagePanel.Height = (int)(this.multiPagePanel.ContentHeight() * this.zoomFactor);
                    if (this.multiPagePanel != null)
                    {
                        this.multiPagePanel.SetZoom(this.zoomFactor);
                        this.multiPagePanel.RenderPages(this.ViewMode);
                    }
                    this.RescaleViewport();
                    this.ArrangePages();
                }
                catch (Exception)
                {
                }
                return;
            }

            // The single-page path has no exception handling and does not rescale the viewport or
            // rearrange pages here; ApplyZoomMode does the rescale afterwards.
            this.zoomFactor = percentage / 100f;
            this.singlePagePanel.Width = (int)(this.singlePagePanel.ContentWidth() * this.zoomFactor);
            this.singlePagePanel.Height = (int)(this.singlePagePanel.ContentHeight() * this.zoomFactor);
            if (this.singlePagePanel != null)
            {
                this.singlePagePanel.SetZoom(this.zoomFactor);
                this.singlePagePanel.RenderPages(this.ViewMode);
            }
        }

        /// <summary>
        /// Closes the document handle and resets page tracking; the panel, its pages and the handle
        /// reference remain, so PageCount still reports the old pages.
        /// </summary>
        public void CloseDocument()
        {
            if (this.loadedDocument != null)
            {
                this.loadedDocument.Close();
            }
            this.currentPage = 1;
            this.isDocumentLoaded = false;
        }

        /// <summary>
        /// Recomputes the current page from the stored scrollOffset, then in two-page layouts
        /// corrects it using the previous page's parity and whether the horizontal scroll has
        /// reached the right side.
        /// </summary>
        internal void ArrangePages()
        {
            int previousPage = this.currentPage;
            double verticalOffset = this.scrollOffset.Y;
            if (this.multiPagePanel == null)
            {
                return;
            }
            if (this.multiPagePanel.PageList().Count <= 0)
            {
                return;
            }

            this.currentPage = this.multiPagePanel.GetPageIndexAt((float)verticalOffset, this.zoomFactor) + 1;

            bool isTwoPageLayout;
            if (this.pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous)
            {
                isTwoPageLayout = true;
            }
            else
            {
                isTwoPageLayout = this.pageLayoutMode == PageLayoutMode.TwoPageContinuous;
            }

            double horizontalSlack = Math.Abs(this.multiPagePanel.Width - this.scrollViewer.ViewportWidth);
            int index;
            // Clamps the page used for the horizontal test to the last index when the previous
            // page number is past the end.
            if (previousPage > this.Pages.Length - 1)
            {
                index = this.Pages.Length - 1;
            }
            else
            {
                index = previousPage;
            }
            Rect bounds = this.multiPagePanel.PageList()[index].GetBounds();
            double pageLeft = bounds.Left;

            bool isRightSide;
            // Counts as the right side when the horizontal offset reaches the gap between panel
            // width and viewport width, or lies at or past the page's left edge scaled by zoom.
            if (this.scrollOffset.X >= horizontalSlack)
            {
                isRightSide = true;
            }
            else
            {
                isRightSide = this.scrollOffset.X >= pageLeft * this.zoomFactor;
            }

            // With a two-page layout on the right side: previous page 4 and computed page 3 stays
            // on 4, previous 4 and computed 5 moves to 6, and previous 3 unchanged moves to 4.
            if (previousPage - 1 == this.currentPage && previousPage % 2 == 0 && isTwoPageLayout && isRightSide)
            {
                this.currentPage = previousPage;
            }
            else if (previousPage + 1 == this.currentPage && previousPage % 2 == 0 && isTwoPageLayout && isRightSide)
            {
                this.currentPage++;
            }
            else if (previousPage == this.currentPage && previousPage % 2 == 1 && isTwoPageLayout && isRightSide)
            {
                this.currentPage++;
            }

            // PageNumberChanged is raised even when the page number did not change.
            if (this.pageNumberChanged != null)
            {
                this.pageNumberChanged.Invoke(this, null);
            }
        }

        /// <summary>
        /// Ignored until a document is loaded.
        /// </summary>
        public void ZoomTo(ZoomMode mode)
        {
            if (!this.isDocumentLoaded)
            {
                return;
            }
            this.SetZoom(mode);
        }

        /// <summary>
        /// Ignored until a document is loaded. Switching the mode to Default stops a fit mode from
        /// overriding the chosen percentage, and the pending flag makes the next layout pass
        /// re-render and raise PageNumberChanged.
        /// </summary>
        public void ZoomTo(int percentage)
        {
            if (!this.isDocumentLoaded)
            {
                return;
            }
            this.zoomMode = ZoomMode.Default;
            this.pendingZoomRefresh = true;
            this.ApplyZoom(percentage);
        }

        /// <summary>
        /// The cursor changes as soon as the property is set, not at the next mouse event.
        /// </summary>
        public bool EnableHandTools
        {
            get
            {
                return this.handToolsEnabled;
            }
            set
            {
                if (value && this.handCursor != null)
                {
                    base.Cursor = this.handCursor;
                }
                else
                {
                    base.Cursor = Cursors.Arrow;
                }
                this.handToolsEnabled = value;
            }
        }

        /// <summary>
        /// Releasing the button ends the panel's drag and restores the hand cursor while the hand
        /// tool is on.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (this.handToolsEnabled && this.handCursor != null)
            {
                base.Cursor = this.handCursor;
            }
            base.OnMouseLeftButtonUp(e);
            if (this.multiPagePanel != null)
            {
                this.multiPagePanel.SetDragging(false);
            }
        }

        /// <summary>
        /// Drags scroll against the mouse movement: last position (100, 100), now (110, 130) and
        /// offset (0, 500) scroll to (-10, 470). The drag state and last position come from the
        /// panel, and scrollOffset itself is updated later by the layout handler.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point point = e.GetPosition(this);
            if (this.handToolsEnabled && this.multiPagePanel.IsDragging())
            {
                Point lastPosition = this.multiPagePanel.LastMousePosition();
                double moveX = point.X - lastPosition.X;
                double moveY = point.Y - lastPosition.Y;
                Point lastScrollPos = this.scrollOffset;
                this.ScrollToOffset(lastScrollPos.X - moveX, lastScrollPos.Y - moveY);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Sets the shared license flag before any instance exists, so the static warning checks
        /// treat the viewer as unlicensed until a license check succeeds.
        /// </summary>
        static PdfDocumentViewer()
        {
            lb_VoidLicense = true;
        }
    }
}
