/*
 * Handles printing, document loading and page layout for the PDF viewer control. Each loader first
 * sets the document field and then calls BuildPageList, which resets the view state, wraps every
 * page in a PageItem and hands the array to LayoutPages. LayoutPages fills the PageCache panel and
 * picks either continuous scrolling or a single fitted page from viewerMode. FitPageToView and
 * ShowSinglePage put one page into currentPageView, which HandlePaint2 draws. The print overloads
 * store printFromPage and printPageCount and then start PrintDocument, whose BeginPrint and
 * PrintPage events are handled by OnBeginPrint and OnPrintPage.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;

using Spire.PdfViewer.Drawing;
using Spire.PdfViewer.Win32Utilities;
using Spire.PdfViewer.Forms.PdfViewerMode;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Bookmarks;

namespace Spire.PdfViewer.Forms
{
    public partial class PdfDocumentViewer : ScrollableControl, IPdfDocumentViewer
    {
        #region Member "Print"

        public void Print()
        {
            // Nothing can be printed before a loader has set a document, so the dialog is not even
            // shown.
            if (!documentLoaded)
            {
                return;
            }

            PrintDialog printDialog = new PrintDialog();
            PrinterSettings.PaperSizeCollection paperSizes = null;
            int printerRawKind = 0;

            // The page range offered in the dialog is clamped to 1..page count, so the user cannot
            // pick pages outside the document.
            int pgCount = this.Pages.Length;

            printDialog.AllowPrintToFile = true;
            printDialog.AllowSomePages = true;
            printDialog.PrinterSettings.FromPage = 1;
            printDialog.PrinterSettings.ToPage = pgCount;
            printDialog.PrinterSettings.MaximumPage = pgCount;
            printDialog.PrinterSettings.MinimumPage = 1;
            printDialog.UseEXDialog = true;

            if (printDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // printPageCount receives the dialog's last page, not a count, and the print handlers
            // read these two fields.
            this.printFromPage = printDialog.PrinterSettings.FromPage;
            this.printPageCount = printDialog.PrinterSettings.ToPage;
            paperSizes = printDialog.PrinterSettings.PaperSizes;

            // The paper size is found by matching the RawKind of the first paper source against
            // each paper size. If nothing matches, or the printer reports no sources, pageHeight
            // and pageWidth keep their earlier values. PaperSize dimensions are in hundredths of
            // an inch.
            if (printDialog.PrinterSettings.PaperSources != null)
            {
                if (printDialog.PrinterSettings.PaperSources.Count > 0)
                {
                    printerRawKind = printDialog.PrinterSettings.PaperSources[0].RawKind;

                    foreach (PaperSize currentPaperSize in paperSizes)
                    {
                        if (currentPaperSize.RawKind == printerRawKind)
                        {
                            this.pageHeight = currentPaperSize.Height;
                            this.pageWidth = currentPaperSize.Width;
                            break;
                        }
                    }
                }
            }

            // Only the chosen printer name is copied to PrintDocument. The page range reaches the
            // print handlers through the fields set above.
            PrintDocument.PrinterSettings.PrinterName = printDialog.PrinterSettings.PrinterName;

            printDialog.Document = PrintDocument;
            PrintDocument.Print();
        }
        #endregion

        #region Member "Print(float zoomFator)"
        public void Print(float zoomFator)
        {
            // Values above 1 or at most 0 fall back to 1, so 1.5 and 0 both print at 1, while 0.5
            // is kept. The dialog-driven Print then runs with this factor.
            if (zoomFator > 1.0 || zoomFator <= 0)
            {
                this.zoomFactor = 1;
            }
            else
            {
                this.zoomFactor = zoomFator;
            }

            Print();
        }
        #endregion

        #region Member "Print(int startPageIndex, int endPageIndex)"
        public void Print(int startPageIndex, int endPageIndex)
        {
            if (!documentLoaded)
            {
                return;
            }

            // An empty document returns quietly instead of throwing, and the range checks below
            // only run when there is at least one page.
            if (PageCount <= 0)
            {
                return;
            }

            // Page indexes are 1-based and both ends are inclusive. With 10 pages, (3, 12) throws
            // for endPageIndex, (5, 3) throws for startPageIndex and (3, 10) prints pages 3
            // through 10.
            if (startPageIndex <= 0)
            {
                throw new ArgumentException("startPageIndex");
            }
            if (endPageIndex <= 0)
            {
                throw new ArgumentException("endPageIndex");
            }
            if (startPageIndex > PageCount)
            {
                throw new ArgumentOutOfRangeException("startPageIndex");
            }
            if (endPageIndex > PageCount)
            {
                throw new ArgumentOutOfRangeException("endPageIndex");
            }
            if (startPageIndex > endPageIndex)
            {
                throw new ArgumentOutOfRangeException("startPageIndex");
            }

            this.printFromPage = startPageIndex;
            this.printPageCount = endPageIndex;
            PrintDocument.Print();
        }
        #endregion

        #region Member "ShowPrintPreview()"
        /// <summary>
        /// The preview is shown modelessly with Show, so the caller continues at once while the
        /// preview renders through the same PrintDocument handlers.
        /// </summary>
        internal void ShowPrintPreview()
        {
            PrintPreviewDialog printPreview = new PrintPreviewDialog();
            printPreview.Document = PrintDocument;
            printPreview.Show();
        }
        #endregion

        #region Help
        private void InitializeInfoBox()
        {
            // Layout is suspended while the hidden pale-yellow info box is built and added at the
            // origin. ShowInfoBox in LoadFromFile makes it visible.
            this.resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfDocumentViewer));
            this.SuspendLayout();

            this.infoBox = new FreeInforBox();
            this.infoBox.Location = new Point(0, 0);
            this.infoBox.BackColor = Color.FromArgb(255, 255, 192);
            this.infoBox.BorderStyle = BorderStyle.FixedSingle;
            this.infoBox.Visible = false;
            this.Controls.Add(this.infoBox);

            this.infoBox.Location = new Point(0, 0);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Builds a fresh PageCache from the given items, where index i matches the document's page
        /// i. It then decides how scrolling and the current view are set up for the active
        /// viewerMode.
        /// </summary>
        private void LayoutPages(PageItem[] pages)
        {
            this.PageCache = new PdfPagesPanel();

            for (int i = 0; i < pages.Length; i++)
            {
                // The viewer-wide rotation is added to each page's own rotation, and the sum is
                // cast back to the enum.
                pages[i].SetRotation((PdfPageRotateAngle)((int)rotation + (int)pages[i].GetRotation()));
                pages[i].SetVisible(true);
                pages[i].SetPage(this.document.PDFStandard.Pages[i], false);
                this.PageCache.Pages.Add(pages[i]);
            }

            this.PageCache.SetZoom(zoomScale);
            this.PageCache.Viewer = this;
            // Pages reported as visible from the top, at the current zoom and layout mode, get
            // their page set again with true when GetPdfPage returns null.
            List<int> lst = this.PageCache.GetVisiblePages(0, zoomScale, this.pageLayoutMode);

            for (int i = 0; i < lst.Count; i++)
            {
                int j = lst[i];
                if (this.PageCache.Pages[j].GetPdfPage() == null)
                {
                    this.PageCache.Pages[j].SetPage(this.document.PDFStandard.Pages[i], true);
                }
            }

            // In continuous mode the vertical range runs from 0 to the last page's bottom plus
            // pageSpacing, so the final page can scroll fully into view.
            if (viewerMode == PdfViewerMode.PdfViewerMode.MultiPage)
            {
                this.IsSwitchingView = true;
                int m = this.PageCache.Pages.Count;

                this.Pages[0].GetHeight();
                Rectangle rect = this.PageCache.Pages[m - 1].GetBounds();
                var height = rect.Bottom + pageSpacing;
                this.ApplyScrollRange(ScrollBarType.Vertical, 0, height);
                this.UpdateScrollBars2();
            }
            else if (viewerMode == PdfViewerMode.PdfViewerMode.SinglePage)
            {
                this.IsSwitchingView = false;
                this.FitPageToView(this.PageCache.Pages[0]);
            }
            else if (viewerMode == PdfViewerMode.PdfViewerMode.DynamicSet)
            {
                // DynamicSet shows one fitted page when the page count exceeds firstPageIndex, and
                // otherwise keeps continuous switching.
                if (this.Pages.Length > firstPageIndex)
                {
                    this.IsSwitchingView = false;
                    this.FitPageToView(this.PageCache.Pages[0]);
                }
                else
                {
                    this.IsSwitchingView = true;
                }
            }
            else if (viewerMode == PdfViewerMode.PdfViewerMode.Auto)
            {
                // Auto falls back to a single fitted page once the panel's scrollOffset passes
                // Int16.MaxValue (32767).
                if (this.PageCache.scrollOffset > Int16.MaxValue)
                {
                    this.IsSwitchingView = false;
                    this.FitPageToView(this.PageCache.Pages[0]);
                }
                else
                {
                    this.IsSwitchingView = true;
                }
            }
        }

        /// <summary>
        /// Adds rotateAngle only to pages whose index lies in the inclusive range
        /// startIndex..endIndex, and leaves the rest unchanged. Then it rebuilds PageCache and
        /// scrolling like LayoutPages, using ConfigureScrolling for the continuous cases.
        /// </summary>
        private void LayoutPagesRotated(PageItem[] pages, int startIndex, int endIndex, RotateAngle rotateAngle)
        {
            // This removes every child control from the viewer, including the info box added by
            // InitializeInfoBox.
            this.Controls.Clear();
            this.PageCache = new PdfPagesPanel();

            for (int i = 0; i < pages.Length; i++)
            {
                if (i >= startIndex && i <= endIndex)
                {
                    int angle = (int)pages[i].GetRotation() + (int)rotateAngle;
                    pages[i].SetRotation((PdfPageRotateAngle)angle);
                }

                pages[i].SetPage(this.document.PDFStandard.Pages[i], false);
                this.PageCache.Pages.Add(pages[i]);
            }

            this.PageCache.SetZoom(zoomScale);
            this.PageCache.Viewer = this;

            PdfViewerMode.PdfViewerMode pm = viewerMode;

            switch (pm)
            {
                case PdfViewerMode.PdfViewerMode.MultiPage:
                    this.IsSwitchingView = true;
                    this.AutoScroll = true;
                    this.ConfigureScrolling();
                    break;
                case PdfViewerMode.PdfViewerMode.SinglePage:
                    this.IsSwitchingView = false;
                    this.FitPageToView(this.PageCache.Pages[0]);
                    break;
                case PdfViewerMode.PdfViewerMode.DynamicSet:

                    if (Pages.Length > this.firstPageIndex)
                    {
                        this.IsSwitchingView = false;
                        this.FitPageToView(this.PageCache.Pages[0]);
                        break;
                    }
                    else
                    {
                        this.ConfigureScrolling();
                        break;
                    }
                case PdfViewerMode.PdfViewerMode.Auto:
                    // Auto keeps continuous scrolling while scrollOffset is at most 32767 and
                    // switches to one fitted page above that. This mirrors the test in
                    // LayoutPages.
                    if (this.PageCache.scrollOffset <= Int16.MaxValue)
                    {
                        this.IsSwitchingView = true;
                        this.ConfigureScrolling();
                    }
                    else
                    {
                        this.IsSwitchingView = false;
                        this.FitPageToView(this.PageCache.Pages[0]);
                        break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets up native scroll ranges for one zoomed page and makes currentPageView show only
        /// that page. The paint handler then draws it.
        /// </summary>
        private void FitPageToView(PageItem page)
        {
            var height = (int)(page.GetHeight() * zoomScale);
            var width = (int)(page.GetWidth() * zoomScale);

            // Example: page height 800, zoom 1.5 and client height 900 give a scaled height of
            // 1200. The maximum is 1200 - 900 + 800 = 1100, the page size is 800 and
            // verticalScrollOffset becomes 300.
            if (height > this.ClientSize.Height)
            {
                ScrollInfo scrollInfo = default(ScrollInfo);
                scrollInfo.structSize = (uint)Marshal.SizeOf(scrollInfo);
                scrollInfo.mask = Fmask.SIF_RANGE | Fmask.SIF_PAGE;
                scrollInfo.minimum = 0;
                scrollInfo.maximum = height - this.ClientSize.Height + page.GetHeight();
                scrollInfo.pageSize = (uint)page.GetHeight();
                // Bar 1 is SB_VERT in the Win32 API. The last argument asks Windows to redraw the
                // scroll bar.
                NativeScrollMethods.SetScrollInfo(this.Handle, 1, ref scrollInfo, true);
                this.verticalScrollOffset = scrollInfo.maximum - page.GetHeight();
            }
            else
            {
                // A zoomed page that fits vertically gets an empty range, which removes vertical
                // scrolling.
                this.ApplyScrollRange(ScrollBarType.Vertical, 0, 0);
            }

            if (width > this.ClientSize.Width)
            {
                this.UpdateScrollBars2();
            }
            else
            {
                this.ApplyScrollRange(ScrollBarType.Horizontal, 0, 0);
            }

            // An existing panel is reused and cleared, so it always holds exactly the one page
            // passed in.
            if (this.currentPageView != null)   //重用对象
            {
                this.currentPageView.Pages.Clear();
                this.currentPageView.Pages.Add(page);
                this.currentPageView.SetZoom(zoomScale);
                this.currentPageView.Viewer = this;
                this.currentPageView.SetZoom(zoomScale);
            }
            else
            {
                this.currentPageView = new PdfPagesPanel();
                this.currentPageView.Pages.Add(page);
                this.currentPageView.SetZoom(zoomScale);
                this.currentPageView.Viewer = this;
                this.currentPageView.SetZoom(zoomScale);
            }

            // Scrolling is reset to the top before the repaint, so the newly shown page starts at
            // its first line.
            this.SetScrollBarValue(ScrollBarType.Vertical, 0f);
            this.Invalidate();
        }

        /// <summary>
        /// Needs currentPageView to exist already, as FitPageToView creates it; otherwise the first
        /// line fails. The page replaces the panel's contents and is laid out before the offsets
        /// are read from ContentHeight and ContentWidth.
        /// </summary>
        private void ShowSinglePage(PageItem page)
        {
            this.currentPageView.Pages.Clear();
            this.currentPageView.Pages.Add(page);
            this.currentPageView.UpdateLayout();
            this.currentPageView.Viewer = this;
            this.currentPageView.SetOffsetX((int)(this.currentPageView.ContentHeight * zoomScale));
            this.currentPageView.SetOffsetY((int)(this.currentPageView.ContentWidth * zoomScale));
            this.currentPageView.SetZoom(zoomScale);

            // The vertical scroll value is set to 0 both before and after Invalidate.
            VerticalScroll.Value = 0;
            this.Invalidate();
            VerticalScroll.Value = 0;
        }

        /// <summary>
        /// Accepts a document that is already open and runs the same rebuild as the loaders. Unlike
        /// them, it does not reset ZoomMode or zoomScale.
        /// </summary>
        internal void SetDocument(PdfDocument pdfDocument)
        {
            if (pdfDocument == null)
            {
                throw new ArgumentNullException("pdfDocument");
            }

            this.document = pdfDocument;
            this.BuildPageList();
            this.InitializobvoVia(EventArgs.Empty);
        }

        #region Member "LoadFromStream"

        public void LoadFromStream(Stream stream)
        {
            // Layout is disabled before the stream is parsed. documentPath is emptied because a
            // stream has no file behind it.
            SetLayoutEnabled(false);
            document = PdfDocumentFactory.GetInstance().LoadDocument(stream);

            ZoomMode = ZoomMode.Default;
            documentPath = string.Empty;
            zoomScale = 1;

            BuildPageList();
            InitializobvoVia(EventArgs.Empty);
        }
        #endregion

        #region Member "LoadFromFile(filePath)"
        public void LoadFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("The file not found.");
            }

            // The thread's current culture is captured first and put back after loading finishes.
            culture = Thread.CurrentThread.CurrentCulture;

            SetLayoutEnabled(false);

            this.ZoomMode = Forms.ZoomMode.Default;

            document = new PdfDocument(filePath);
            document.PDFStandard.__n5feceb66ffc86f38d952786c(document.PDFStandard.Pages.Count);

            // When the page count is greater than majorVersion, the two Pages calls receive
            // majorVersion with a null filter and a null bookmark collection, and the info box is
            // shown. Otherwise the box is hidden and any loader thread that is still running is
            // aborted.
            if (document.PDFStandard.Pages.Count > majorVersion)
            {
                document.PDFStandard.Pages.__n5feceb66ffc86f38d952786c(majorVersion, (PageListFilter)null);
                document.PDFStandard.Pages.__n5feceb66ffc86f38d952786c(majorVersion, (PdfBookmarkCollection)null);
                this.ShowInfoBox();
            }
            else
            {
                if (this.infoBox != null)
                {
                    this.infoBox.Visible = false;
                }

                if (this.loadThread != null)
                {
                    if (this.loadThread.IsAlive)
                    {
                        this.loadThread.Abort();
                    }
                }
            }

            this.documentPath = filePath;
            this.zoomScale = 1;
            // BuildPageList sets viewerMode to MultiPage again and also resets the layout mode and
            // rotation.
            this.viewerMode = PdfViewerMode.PdfViewerMode.MultiPage;
            this.BuildPageList();
            this.InitializobvoVia(EventArgs.Empty);

            Thread.CurrentThread.CurrentCulture = culture;
        }
        #endregion

        #region Member "LoadFromFile(filePath, pwd)"
        /// <summary>
        /// Unlike the one-argument overload, this one loads through PdfDocumentFactory with the
        /// password. It does not disable layout, reset zoomScale or save the culture.
        /// </summary>
        public void LoadFromFile(string filePath, string password)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("The file not found.");
            }

            this.ZoomMode = Forms.ZoomMode.Default;
            this.document = PdfDocumentFactory.GetInstance().LoadDocument(filePath, password);
            this.documentPath = filePath;
            this.BuildPageList();
            this.InitializobvoVia(EventArgs.Empty);
        }
        #endregion

        #region Member "BuildPageList()"

        /// <summary>
        /// Resets the view to continuous single-page layout, multi-page mode, no rotation and the
        /// default cursor. It then creates one PageItem per document page in page order and passes
        /// the array to LayoutPages.
        /// </summary>
        internal void BuildPageList()
        {
            List<PageItem> list;
            PageItem page;
            int i;

            this.pageLayoutMode = PageLayoutMode.SinglePageContinuous;
            this.viewerMode = PdfViewerMode.PdfViewerMode.MultiPage;
            this.rotation = RotateAngle.RotateAngle0;
            this.Cursor = System.Windows.Forms.Cursors.Default;

            list = new List<PageItem>();

            for (i = 0; i < this.document.PDFStandard.Pages.Count; i++)
            {
                page = new PageItem(this.document.PDFStandard.Pages[i]);
                page.SetPage(this.document.PDFStandard.Pages[i], false);
                list.Add(page);
            }

            this.LayoutPages(list.ToArray());
        }

        /// <summary>
        /// Draws only currentPageView, using the current offsets, zoom, layout mode and border
        /// setting, and then updates mouse state.
        /// </summary>
        private void HandlePaint2(object sender, PaintEventArgs e)
        {
            try
            {
                if (this.currentPageView != null)
                {
                    this.currentPageView.PaintPages(e, this.offsetX, this.horizontalExtent, this.zoomScale, this.pageLayoutMode, this.showPageBorders);
                    this.UpdateMouseState(e);
                }
            }
            catch (Exception ex)
            {
                // Any exception during painting is caught and its message appended to errorLog, so
                // a bad page does not stop the control from painting.
                this.errorLog.GetBuffer().Append(ex.Message);
            }
        }

        #endregion

        #region Event

        protected virtual void OnBeginPrint(object sender, PrintEventArgs e)
        {
            // The print action is stored, for example to print or to preview, for use while pages
            // are drawn.
            this.printAction = e.PrintAction;
        }

        protected virtual void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            // Called by PrintDocument once per printed page, and all rendering is passed to
            // DrawPrintPage.
            this.DrawPrintPage(e);
        }
        #endregion
    }
}
