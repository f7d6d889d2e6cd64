// The WinForms viewer control of 056 (Spire.DorveLioer.Forms.DocDocumentViewer), held by no folder. Written from its callers
// (VirtualizingPagePanel: the parent whose HorizontalScroll it follows; Page: IsWriteWarning) and after its WPF sibling
// 057 DocDocumentViewer (the same jobs: load, pages, go to page, zoom, print, close, the licence check and the evaluation
// mark). The pages are the library's own page images (WelriTec.Document.SaveToImages), laid out by VirtualizingPagePanel.
// Find text is in DocDocumentViewer.Find.cs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Spire.License;
using WelriTec;
using WelriTec.Documents;

namespace Spire.DorveLioer.Forms
{
    /// <summary>
    /// Represents a control used to view word document.
    /// </summary>
    [LicenseProvider(typeof(Spire.License.LicenseProvider))]
    public partial class DocDocumentViewer : Panel
    {
        private const LicenseType UnlicensedType = (LicenseType)0;
        private const LicenseType EvaluationType = (LicenseType)1;
        private const LicenseType FullLicenseType = (LicenseType)2;

        private static bool isTriaLimited = true;
        private static bool isWarnShown;
        private System.ComponentModel.License license;

        private WelriTec.Document loadedDocument;
        private string loadedFilePath;
        private VirtualizingPagePanel pagesView;
        private int currentPage;
        private int zoomPercent = 100;

        /// <summary>Occurs when a document has been loaded.</summary>
        public event EventHandler DocumentOpened;

        /// <summary>Occurs when the document has been closed.</summary>
        public event EventHandler DocumentClosed;

        /// <summary>Occurs when the current page number changes.</summary>
        public event EventHandler PageNumberChanged;

        /// <summary>Occurs when the zoom percentage changes.</summary>
        public event EventHandler ZoomChanged;

        public DocDocumentViewer()
        {
            AutoScroll = true;
            BackColor = Color.Gray;
            DoubleBuffered = true;
            Scroll += new ScrollEventHandler(OnViewerScroll);
        }

        /// <summary>Gets the WelriTec document loaded in the viewer.</summary>
        internal WelriTec.Document LoadedDocument
        {
            get { return loadedDocument; }
        }

        /// <summary>Gets the file name of the loaded document.</summary>
        public string FileName
        {
            get { return loadedFilePath; }
        }

        /// <summary>Gets the page count of the loaded document.</summary>
        public int PageCount
        {
            get { return pagesView == null ? 0 : pagesView.Pages.Count; }
        }

        /// <summary>Gets the current page number (1-based; 0 when no document is loaded).</summary>
        public int CurrentPageNumber
        {
            get { return currentPage; }
        }

        /// <summary>Gets the zoom percentage.</summary>
        public int ZoomPercent
        {
            get { return zoomPercent; }
        }

        #region licence
        internal static LicenseType GetLicenseType(System.ComponentModel.License license)
        {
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

        private void CheckLicense()
        {
            isTriaLimited = true;
            license = null;
            System.ComponentModel.License licInfo = null;
            LicenseManager.IsValid(typeof(DocDocumentViewer), this, out licInfo);
            license = licInfo;
            switch (GetLicenseType(licInfo))
            {
                case EvaluationType:
                case UnlicensedType:
                    isTriaLimited = true;
                    break;
                case FullLicenseType:
                    isTriaLimited = false;
                    break;
            }
        }

        /// <summary>
        /// True while the viewer runs without a full licence and the evaluation mark has not been shown yet.
        /// </summary>
        internal static bool IsWriteWarning()
        {
            if (isTriaLimited)
            {
                return !isWarnShown;
            }
            return false;
        }
        #endregion

        #region load and close
        public void LoadFromFile(string filePath)
        {
            CloseDocument();
            WelriTec.Document document = new WelriTec.Document();
            document.LoadFromFile(filePath);
            loadedFilePath = filePath;
            AttachDocument(document);
        }

        public void LoadFromFile(string filePath, FileFormat fileFormat)
        {
            CloseDocument();
            WelriTec.Document document = new WelriTec.Document();
            document.LoadFromFile(filePath, fileFormat);
            loadedFilePath = filePath;
            AttachDocument(document);
        }

        public void LoadFromStream(Stream stream, FileFormat fileFormat)
        {
            CloseDocument();
            WelriTec.Document document = new WelriTec.Document();
            document.LoadFromStream(stream, fileFormat);
            AttachDocument(document);
        }

        private void AttachDocument(WelriTec.Document document)
        {
            loadedDocument = document;
            isTriaLimited = true;
            isWarnShown = false;
            CheckLicense();
            m_searchStringStruct = new SearchStringStruct();
            document.RegisterPageGenerated(new PageGeneratedHandler(OnPageGenerated));
            Image[] images = document.SaveToImages(ImageType.Bitmap);
            pagesView = new VirtualizingPagePanel();
            pagesView.GotoPagePosition += new GotoPageHandler(OnGotoPage);
            for (int i = 0; i < images.Length; i++)
            {
                Page page = new Page();
                Image image = images[i];
                using (Graphics g = Graphics.FromImage(image))
                {
                    // page size in points from the image's pixels and resolution (the drawing surface's: libgdiplus gives a
                    // new bitmap no resolution of its own)
                    SizeF pageSize = new SizeF(image.Width * 72f / g.DpiX, image.Height * 72f / g.DpiY);
                    page.Initialize(image, pageSize, true);
                    page.HyperLinks = new List<Dictionary<string, RectangleF>>();
                    page.Bookmarkhyperlink = new List<Dictionary<string, BookmarkHyperlink>>();
                    page.WriteWarningString(g);
                }
                pagesView.Pages.Add(page);
            }
            Controls.Clear();
            if (pagesView.Pages.Count > 0)
            {
                pagesView.SetZoom(zoomPercent / 100.0);
                pagesView.Initialize();
                Controls.Add(pagesView);
            }
            currentPage = pagesView.Pages.Count > 0 ? 1 : 0;
            GoToPage(currentPage);
            if (DocumentOpened != null)
            {
                DocumentOpened(this, EventArgs.Empty);
            }
        }

        public void CloseDocument()
        {
            if (loadedDocument == null)
            {
                return;
            }
            Controls.Clear();
            if (pagesView != null)
            {
                pagesView.Dispose();
                pagesView = null;
            }
            loadedDocument.Close();
            loadedDocument = null;
            loadedFilePath = null;
            currentPage = 0;
            if (DocumentClosed != null)
            {
                DocumentClosed(this, EventArgs.Empty);
            }
        }
        #endregion

        #region navigation and zoom
        public void GoToPage(int pageNumber)
        {
            if (pagesView == null || pageNumber < 1 || pageNumber > pagesView.Pages.Count)
            {
                return;
            }
            int top = (int)(pagesView.Pages[pageNumber - 1].Bounds.Top * pagesView.m_zoomFactor);
            AutoScrollPosition = new Point(-AutoScrollPosition.X, top);
            SyncScroll();
            SetCurrentPage(pageNumber);
        }

        public void GoToFirstPage()
        {
            GoToPage(1);
        }

        public void GoToLastPage()
        {
            GoToPage(PageCount);
        }

        public void GoToNextPage()
        {
            GoToPage(currentPage + 1);
        }

        public void GoToPreviousPage()
        {
            GoToPage(currentPage - 1);
        }

        public void ZoomTo(int percent)
        {
            if (percent <= 0)
            {
                throw new ArgumentOutOfRangeException("percent");
            }
            zoomPercent = percent;
            if (pagesView != null)
            {
                int page = currentPage;
                pagesView.SetZoom(percent / 100.0);
                pagesView.Initialize();
                GoToPage(page);
                pagesView.Invalidate();
            }
            if (ZoomChanged != null)
            {
                ZoomChanged(this, EventArgs.Empty);
            }
        }

        private void OnGotoPage(object sender, GotoPageEventArgs args)
        {
            AutoScrollPosition = new Point((int)args.ScrollPosition.X, (int)args.ScrollPosition.Y);
            SyncScroll();
        }

        private void OnViewerScroll(object sender, ScrollEventArgs e)
        {
            SyncScroll();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            SyncScroll();
        }

        private void SyncScroll()
        {
            if (pagesView == null)
            {
                return;
            }
            int offset = -AutoScrollPosition.Y;
            pagesView.SetScrollPosition(offset);
            int index = pagesView.GetPageIndexAtPosition((float)offset);
            SetCurrentPage(index + 1);
            pagesView.Invalidate();
        }

        private void SetCurrentPage(int pageNumber)
        {
            if (pageNumber != currentPage)
            {
                currentPage = pageNumber;
                if (PageNumberChanged != null)
                {
                    PageNumberChanged(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region images and printing
        /// <summary>Gets the image of the page with the given 1-based number.</summary>
        public Image SaveImage(int pageNumber)
        {
            return pagesView.Pages[pageNumber - 1].Image;
        }

        /// <summary>Prints the pages through the default printer (or the one set on the returned document).</summary>
        public void Print()
        {
            using (PrintDocument document = GetPrintDocument())
            {
                document.Print();
            }
        }

        /// <summary>A print document that prints every page image, each scaled into the margin bounds.</summary>
        public PrintDocument GetPrintDocument()
        {
            if (pagesView == null)
            {
                throw new InvalidOperationException("No document is loaded.");
            }
            PrintDocument document = new PrintDocument();
            int next = 0;
            document.BeginPrint += delegate { next = 0; };
            document.PrintPage += delegate (object sender, PrintPageEventArgs e)
            {
                Image image = pagesView.Pages[next].Image;
                Rectangle area = e.MarginBounds;
                float scale = Math.Min((float)area.Width / image.Width, (float)area.Height / image.Height);
                e.Graphics.DrawImage(image, area.X, area.Y, image.Width * scale, image.Height * scale);
                next++;
                e.HasMorePages = next < pagesView.Pages.Count;
            };
            return document;
        }
        #endregion
    }
}
