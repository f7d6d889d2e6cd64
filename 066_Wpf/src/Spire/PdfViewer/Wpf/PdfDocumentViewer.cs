// Written from its callers (DocumentToolbar, ThumbnailPanel, PageCanvas, PdfDocumentBookmark, PdfDocumentAttachmentAnnotation): the WPF viewer control: a scroll viewer over a PageCanvas showing the LanvoDex document's pages; loading, navigation, zoom, hand tool, search, printing; the evaluation warning while unlicensed.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex;

namespace Spire.PdfViewer.Wpf
{
    [LicenseProvider(typeof(Spire.License.LicenseProvider))]
    public class PdfDocumentViewer : ScrollViewer
    {
        private const double PageSpacing = 10;
        private readonly PageCanvas canvas = new PageCanvas();
        private readonly bool writeWarning;
        private PdfDocument document;
        private int currentPage;
        private float zoom = 1f;
        private ZoomMode zoomMode = ZoomMode.Default;
        private PageLayoutMode layoutMode = PageLayoutMode.SinglePageContinuous;
        private bool handTools;
        private Point dragStart;
        private Point dragOffset;

        public event DocumentOpenedEventHandler PdfLoaded;
        public event PageNumberChangedEventHandler PageNumberChanged;
        public event ZoomChangedEventHandler ZoomChanged;
        public event NavigationStatesChangedHandler NavigationButtonStatesChanged;

        public PdfDocumentViewer()
        {
            System.ComponentModel.License license;
            writeWarning = !LicenseManager.IsValid(typeof(PdfDocumentViewer), this, out license);
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Background = Brushes.Gray;
            Content = canvas;
            ScrollChanged += OnScrollChanged;
            SizeChanged += (s, e) => { if (IsDocumentLoaded && zoomMode != ZoomMode.Default) ApplyZoomMode(); };
        }

        // True while unlicensed: the canvas draws the evaluation warning.
        public bool WriteWarning { get { return writeWarning; } }

        public PdfDocument LoadedDocument { get { return document; } }
        public bool IsDocumentLoaded { get { return document != null; } }
        public int PageCount { get { return document == null ? 0 : document.Pages.Count; } }
        public int CurrentPageNumber { get { return currentPage; } }
        internal PdfPage[] Pages { get { return canvas.Pages.ToArray(); } }

        public bool CanGoToFirstPage { get { return IsDocumentLoaded && currentPage > 1; } }
        public bool CanGoToPreviousPage { get { return CanGoToFirstPage; } }
        public bool CanGoToLastPage { get { return IsDocumentLoaded && currentPage < PageCount; } }
        public bool CanGoToNextPage { get { return CanGoToLastPage; } }

        public void LoadFromFile(string fileName)
        {
            Open(PdfDocumentFactory.Instance.FromFile(fileName));
        }

        public void LoadFromFile(string fileName, string password)
        {
            Open(PdfDocumentFactory.Instance.FromFileWithPassword(fileName, password));
        }

        public void LoadFromStream(Stream stream)
        {
            Open(PdfDocumentFactory.Instance.FromStream(stream));
        }

        private void Open(PdfDocument loaded)
        {
            CloseDocument();
            document = loaded;
            for (int index = 0; index < document.Pages.Count; index++)
                canvas.Pages.Add(new PdfPage(document, index));
            currentPage = document.Pages.Count > 0 ? 1 : 0;
            canvas.PageColor = Colors.White;
            ApplyZoom(100);
            ScrollToVerticalOffset(0);
            if (PdfLoaded != null) PdfLoaded(this, EventArgs.Empty);
            OnPageChanged();
        }

        public void CloseDocument()
        {
            if (document == null)
                return;
            canvas.Pages.Clear();
            document.Close();
            document = null;
            currentPage = 0;
            canvas.Width = canvas.Height = 0;
            canvas.Redraw();
            OnPageChanged();
        }

        public void GoToFirstPage() { GoToPage(1); }
        public void GoToLastPage() { GoToPage(PageCount); }
        public void GoToNextPage() { GoToPage(currentPage + 1); }
        public void GoToPreviousPage() { GoToPage(currentPage - 1); }

        public void GoToPage(int pageNumber)
        {
            if (!IsDocumentLoaded || pageNumber < 1 || pageNumber > PageCount)
                return;
            ScrollToVerticalOffset(Math.Max(0, (canvas.Pages[pageNumber - 1].GetBounds().Top - PageSpacing) * zoom));
            SetCurrentPage(pageNumber);
        }

        public ZoomMode ZoomMode
        {
            get { return zoomMode; }
            set
            {
                zoomMode = value;
                if (IsDocumentLoaded)
                    ApplyZoomMode();
            }
        }

        public void ZoomTo(int percentage)
        {
            if (!IsDocumentLoaded || percentage <= 0)
                return;
            zoomMode = ZoomMode.Default;
            ApplyZoom(percentage);
        }

        private void ApplyZoomMode()
        {
            if (zoomMode == ZoomMode.Default || currentPage < 1)
            {
                ApplyZoom(100);
                return;
            }
            PdfPage page = canvas.Pages[currentPage - 1];
            double width = (ViewportWidth > 0 ? ViewportWidth : ActualWidth) / (page.GetWidth() + 2 * PageSpacing);
            double height = (ViewportHeight > 0 ? ViewportHeight : ActualHeight) / (page.GetHeight() + 2 * PageSpacing);
            double fit = zoomMode == ZoomMode.FitWidth ? width : Math.Min(width, height);
            if (fit > 0 && !double.IsInfinity(fit))
                ApplyZoom((int)(fit * 100));
        }

        private void ApplyZoom(int percentage)
        {
            zoom = percentage / 100f;
            canvas.SetZoom(zoom);
            canvas.SetLayoutMode(layoutMode);
            if (canvas.Pages.Count > 0)
                canvas.LocatePdfPagesPosition(layoutMode, zoom);
            canvas.Redraw();
            if (ZoomChanged != null) ZoomChanged(this, percentage);
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            canvas.SetVerticalOffset(VerticalOffset);
            canvas.Redraw();
            if (IsDocumentLoaded)
                SetCurrentPage(canvas.GetPageIndex(VerticalOffset) + 1);
        }

        private void SetCurrentPage(int pageNumber)
        {
            if (pageNumber == currentPage)
                return;
            currentPage = pageNumber;
            OnPageChanged();
        }

        private void OnPageChanged()
        {
            if (PageNumberChanged != null) PageNumberChanged(this, EventArgs.Empty);
            if (NavigationButtonStatesChanged != null) NavigationButtonStatesChanged(this, EventArgs.Empty);
        }

        // Goes to the next page (from the current one, wrapping) whose text holds the words.
        public void Search(string text)
        {
            if (!IsDocumentLoaded || string.IsNullOrEmpty(text))
                return;
            for (int step = 1; step <= PageCount; step++)
            {
                int index = (currentPage - 1 + step) % PageCount;
                LanvoDex.General.Find.PdfTextFindCollection found = document.Pages[index].FindText(text);
                if (found != null && found.Finds != null && found.Finds.Length > 0)
                {
                    GoToPage(index + 1);
                    return;
                }
            }
        }

        // The hand tool: while on, dragging the pages scrolls them.
        public bool EnableHandTools
        {
            get { return handTools; }
            set
            {
                handTools = value;
                Cursor = value ? Cursors.Hand : null;
            }
        }

        public void EnableHandOrbit()
        {
            PreviewMouseLeftButtonDown -= OnHandDown;
            PreviewMouseMove -= OnHandMove;
            PreviewMouseLeftButtonDown += OnHandDown;
            PreviewMouseMove += OnHandMove;
        }

        private void OnHandDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(this);
            dragOffset = new Point(HorizontalOffset, VerticalOffset);
        }

        private void OnHandMove(object sender, MouseEventArgs e)
        {
            if (!handTools || e.LeftButton != MouseButtonState.Pressed)
                return;
            Vector moved = e.GetPosition(this) - dragStart;
            ScrollToHorizontalOffset(dragOffset.X - moved.X);
            ScrollToVerticalOffset(dragOffset.Y - moved.Y);
        }

        // A page image for a thumbnail of the given size.
        internal BitmapSource RenderThumbnail(int pageIndex, int width, int height)
        {
            PdfPage page = canvas.Pages[pageIndex];
            double scale = Math.Min(width / page.GetWidth(), height / page.GetHeight());
            return page.Render(scale);
        }

        // The dialog whose page range the print uses.
        public PrintDialog PrintDialog { get; set; }

        // The pages to print (the dialog's page range, else all), one rendered page per fixed page.
        public IDocumentPaginatorSource PrintDocument
        {
            get
            {
                FixedDocument pages = new FixedDocument();
                int first = 1, last = PageCount;
                if (PrintDialog != null && PrintDialog.PageRangeSelection == PageRangeSelection.UserPages)
                {
                    first = Math.Max(1, PrintDialog.PageRange.PageFrom);
                    last = Math.Min(PageCount, PrintDialog.PageRange.PageTo);
                }
                for (int number = first; number <= last; number++)
                {
                    PdfPage page = canvas.Pages[number - 1];
                    FixedPage sheet = new FixedPage { Width = page.GetWidth(), Height = page.GetHeight() };
                    sheet.Children.Add(new Image { Source = page.Render(150 / 96.0), Width = page.GetWidth(), Height = page.GetHeight() });
                    PageContent content = new PageContent();
                    ((IAddChild)content).AddChild(sheet);
                    pages.Pages.Add(content);
                }
                return pages;
            }
        }
    }
}
