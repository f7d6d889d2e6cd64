/*
 * Gives the viewer control its page-level operations: text and image extraction, rotation,
 * document information, loading HTML by converting it to a PDF file, detecting password-protected
 * files, and switching viewer and page-layout modes. Extraction reads either the loaded document's
 * pages or the per-page entries in PageCache, which stay in step by index. Rotation and mode
 * changes share the rotation, IsSwitchingView, pageLayoutMode and zoomScale fields, and each ends
 * by laying pages out again and scrolling back to the page that was current. Most operations
 * return early when no document is loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Spire.PdfViewer.Drawing;
using System.Drawing;
using System.ComponentModel;
using Spire.PdfViewer.Forms.PdfViewerMode;
using Spire.PdfViewer.Forms.PdfThumbnails;

namespace Spire.PdfViewer.Forms
{
    public partial class PdfDocumentViewer : ScrollableControl, IPdfDocumentViewer
    {
        public string ExtractText(int pageIndex)
        {
            // Stays empty when no document is loaded or it has no pages, so a non-negative index
            // then yields "" instead of an exception.
            string returnResult = "";
            // A negative index throws even when no document is loaded, while the upper bound is
            // only checked once pages exist.
            if (pageIndex >= 0)
            {
                if (documentLoaded && this.document.Pages.Count > 0)
                {
                    if (pageIndex <= this.document.Pages.Count - 1)
                    {
                        // Renders the page into the cache first if it has no cached image yet, so
                        // the page is rendered before its text is taken.
                        if (PageCache.Pages[pageIndex].GetCachedImage() == null)
                        {
                            PageCache.Pages[pageIndex].GetPageImage(document.Pages[pageIndex], true);
                        }
                        // The text itself comes from the document page, not from the cache entry.
                        returnResult = this.document.Pages[pageIndex].ExtractText();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
                    }
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            return returnResult;
        }

        public Image[] ExtractImages(int pageIndex)
        {
            return this.ExtractImages(pageIndex, false);
        }

        public Image[] ExtractImages(int pageIndex, bool isAdjustImageRotate)
        {
            // Stays null when no document is loaded or it has no pages, so callers must handle a
            // null array as well as an exception.
            Image[] returnImages = null;
            if (pageIndex >= 0)
            {
                if (documentLoaded && this.document.Pages.Count > 0)
                {
                    if (pageIndex <= this.document.Pages.Count - 1)
                    {
                        if (PageCache.Pages[pageIndex].GetCachedImage() == null)
                        {
                            PageCache.Pages[pageIndex].GetPageImage(document.Pages[pageIndex], true);
                        }
                        // Unlike ExtractText, the images come from the cache entry, which applies
                        // the page rotation only when isAdjustImageRotate is true.
                        returnImages = PageCache.Pages[pageIndex].GetPageImage(isAdjustImageRotate);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
                    }
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            return returnImages;
        }


        //Extracts text from specified pages.
        internal string[] ExtractPageTexts(int startPageIndex, int endPageIndex)
        {
            // Holds one string per page in order, so for pages 2 to 4 the array has three entries
            // and entry 0 is page 2.
            List<string> result = new List<string>();

            //Validate the input parameters.
            if (startPageIndex < 0)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            if (endPageIndex < 0)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            if (startPageIndex > endPageIndex)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            // The sign and order of both indexes are validated before this point, so a bad range
            // throws even with no document, whereas an empty document gives an empty array.
            if (!documentLoaded || this.document.Pages.Count <= 0)
            {
                return result.ToArray();
            }
            int pageCount = this.document.Pages.Count;
            // Checking only the end index is enough because start is already known to be no
            // greater than end.
            if (endPageIndex > pageCount - 1)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }

            //Get text from specified pages.
            for (int pageIndex = startPageIndex; pageIndex <= endPageIndex; pageIndex++)
            {
                string text = this.document.Pages[pageIndex].ExtractText();
                result.Add(text);
            }
            return result.ToArray();
        }
        //Extracts images from specified pages.
        internal System.Collections.Generic.Dictionary<int, Image[]> ExtractPageImages(int startPageIndex, int endPageIndex)
        {
            // Keys are zero-based page indexes, so the range 0 to 1 gives keys 0 and 1; unlike
            // ExtractImages, the page cache is neither read nor filled here.
            System.Collections.Generic.Dictionary<int, Image[]> result = new System.Collections.Generic.Dictionary<int, Image[]>();

            //Validate the input parameters.
            if (startPageIndex < 0)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            if (endPageIndex < 0)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            if (startPageIndex > endPageIndex)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }
            if (!documentLoaded || this.document.Pages.Count <= 0)
            {
                return result;
            }
            int pageCount = this.document.Pages.Count;
            if (endPageIndex > pageCount - 1)
            {
                throw new ArgumentOutOfRangeException(PdfViewerConsts.PageIndex);
            }

            //Get images from specified pages.
            for (int pageIndex = startPageIndex; pageIndex <= endPageIndex; pageIndex++)
            {
                // Images are taken straight from the document page, not from the cache.
                result[pageIndex] = this.document.Pages[pageIndex].ExtractImages();
            }
            return result;
        }

        public void Rotate(RotateAngle angle)
        {
            if (!documentLoaded)
            {
                return;
            }
            // A zero angle changes nothing, so the relayout and scroll below are skipped.
            if (angle == RotateAngle.RotateAngle0)
            {
                return;
            }
            // Captured before relayout because laying the pages out again can change which page
            // counts as current.
            int pageNumber = CurrentPageNumber;
            // Adds the new angle to the stored one and wraps modulo 4, so stored value 3 plus
            // angle value 2 gives 5 % 4 = 1.
            int newRotate = ((int)this.rotation + (int)angle) % 4;
            rotation = (RotateAngle)newRotate;
            // A fresh PageItem is built for every document page so LayoutPages can measure them
            // again with the new rotation.
            List<PageItem> pages = new List<PageItem>();
            int pageNum = 0;
            while (pageNum < document.Pages.Count)
            {
                PageItem page = new PageItem(document.Pages[pageNum]);
                pages.Add(page);
                pageNum++;
            }
            this.LayoutPages(pages.ToArray());
            // The cache layout and scroll bars are rebuilt after LayoutPages, since both depend on
            // the new page sizes.
            PageCache.SetLayoutMode(pageLayoutMode, zoomScale);
            this.UpdateScrollBars2();

            if (documentLoaded && this.document.Pages.Count > 0)
            {
                // Outside the switching view, the single page that was current is refitted to the
                // window.
                if (!IsSwitchingView)
                {
                    this.FitPageToView(PageCache.Pages[pageNumber - 1]);
                }
                else if (this.pageLayoutMode == PageLayoutMode.SinglePageDiscontinuous)
                {
                    this.ScrollToPage(pageNumber);
                    this.ApplyZoomPercent((int)(zoomScale * 100));
                    return;
                }
                else if (this.pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous)
                {
                    // Two-page spreads start on an odd page number, so page 5 scrolls to 5 and
                    // page 4 scrolls to 3.
                    if (pageNumber % 2 != 0)
                    {
                        this.ScrollToPage(pageNumber);
                    }
                    else
                    {
                        this.ScrollToPage(pageNumber - 1);
                    }
                    // Both discontinuous branches return here, so the thumbnails are rebuilt only
                    // on the other paths.
                    this.ApplyZoomPercent((int)(zoomScale * 100));
                    return;
                }
                else
                {
                    this.Invalidate();
                    this.ScrollToPage(pageNumber);
                }
            }

            // Thumbnails are optional; when present they are rebuilt so they show the new
            // rotation.
            if (Thumbnails != null)
            {
                Thumbnails.RebuildThumbnails();
                Thumbnails.ScrollToCurrentPage(true);
            }
        }

        /// <summary>
        /// Return The PDF document infomation.
        /// </summary>
        public PdfDocumentInfo GetDocumentInfomation()
        {
            // Returns null rather than throwing when nothing is loaded.
            if (!documentLoaded) return null;
            LanvoDex.PdfDocumentInformation sourceInfo = this.document.DocumentInformation;
            PdfDocumentInfo info = new PdfDocumentInfo(sourceInfo);

            return info;
        }

        internal void ConvertHtmlToPdf(string inputUrl, string convertPdfName, bool waitSa, bool useMobileVersion, bool usePdfLibraryIfAvailable)
        {
            try
            {
                LanvoDex.PdfDocument docToLoad = new LanvoDex.PdfDocument();
                // Loads the HTML into a separate document that is saved and closed before the
                // viewer opens the result.
                docToLoad.LoadFromHTML(inputUrl, false, true, true);
                // Adds the PDF extension when the given name lacks it, so "report" is saved as
                // "report" plus that extension.
                if (!convertPdfName.EndsWith(PdfViewerConsts.FileExtension))
                {
                    convertPdfName += PdfViewerConsts.FileExtension;
                }
                if (this.license != null)
                {
                    this.EnableLicense((Spire.License.LicenseInfo)(object)this.license);
                }
                docToLoad.SaveToFile(convertPdfName);
                docToLoad.Close();
                // The viewer then shows the saved file, so the converted PDF stays on disk under
                // convertPdfName.
                LoadFromFile(convertPdfName);
            }
            catch (Exception ex)
            {
                // Any failure in loading, saving or opening is shown in a message box and not
                // rethrown, so callers cannot tell that it failed.
                System.Windows.Forms.MessageBox.Show(ex.Message, PdfViewerConsts.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        //HTML convert
        public void LoadFromHtml(string inputUrl, string convertPdfName)
        {
            // Passes false for all three flags.
            ConvertHtmlToPdf(inputUrl, convertPdfName, false, false, false);
        }


        public static bool VeryfyDocumentEncrypted(string PdfDocument)
        {
            bool returnValue = false;
            LanvoDex.PdfDocument docToLoad = new LanvoDex.PdfDocument();

            try
            {
                docToLoad = new LanvoDex.PdfDocument();
                docToLoad.LoadFromFile(PdfDocument);
            }
            catch (Exception FileToLoadError)
            {
                string errorMessage = FileToLoadError.Message;
                // Only a load error whose message contains one of the two password-related texts
                // counts as encrypted; a successful load or any other error returns false.
                if (errorMessage.IndexOf(PdfViewerConsts.PasswordError) > -1
                    || errorMessage.IndexOf(PdfViewerConsts.InvalidPassword) > -1)
                {
                    returnValue = true;
                    docToLoad.Close();
                }
            }
            return returnValue;
        }

        public void SetViewerMode(PdfViewerMode.PdfViewerMode mode)
        {
            // Repeating the current mode is ignored, except DynamicSet, which re-evaluates every
            // call.
            if (mode == this.viewerMode && mode != PdfViewerMode.PdfViewerMode.DynamicSet)
            {
                return;
            }
            // The mode is stored even when no document is loaded, so it takes effect on later
            // calls.
            this.viewerMode = mode;
            if (!documentLoaded)
            {
                return;
            }
            if (this.document.Pages.Count <= 0)
            {
                return;
            }

            //search for the current page index to reset the ViewerAfterModeChange
            int pageMoveToNumber = this.CurrentPageNumber;
            switch (mode)
            {
                case PdfViewerMode.PdfViewerMode.MultiPage:
                    {
                        // While a mode change is in progress the cursor is left unchanged.
                        if (!IsModeChanging)
                        {
                            base.Cursor = Cursors.Default;
                        }
                        // Child controls are removed before the continuous layout is rebuilt at
                        // the current zoom.
                        this.Controls.Clear();
                        this.IsSwitchingView = true;
                        PageCache.RefreshLayout(zoomScale);
                        this.ScrollToPage(pageMoveToNumber);
                        return;
                    }
                case PdfViewerMode.PdfViewerMode.SinglePage:
                    {
                        IsSwitchingView = false;
                        // CurrentPageNumber is one-based while currentPageIndex and
                        // PageCache.Pages are zero-based, hence the minus one.
                        this.currentPageIndex = pageMoveToNumber - 1;
                        this.FitPageToView(PageCache.Pages[pageMoveToNumber - 1]);
                        return;
                    }
                case PdfViewerMode.PdfViewerMode.DynamicSet:
                    {
                        // The two checks exclude each other, since the first needs firstPageIndex
                        // below the page count and the second needs it at or above, so at most one
                        // switch happens per call.
                        if (this.IsSwitchingView && firstPageIndex < PageCache.Pages.Count)
                        {
                            this.IsSwitchingView = false;
                            this.currentPageIndex = pageMoveToNumber - 1;
                            this.FitPageToView(PageCache.Pages[pageMoveToNumber - 1]);
                        }
                        if (!this.IsSwitchingView && firstPageIndex >= PageCache.Pages.Count)
                        {
                            base.Cursor = Cursors.Default;
                            this.Controls.Clear();
                            this.IsSwitchingView = true;
                            PageCache.RefreshLayout(zoomScale);
                            this.ScrollToPage(pageMoveToNumber);
                        }
                        return;
                    }
                case PdfViewerMode.PdfViewerMode.Auto:
                    {
                        // Compares the cache scroll offset with 32767, the largest short value;
                        // above it the viewer leaves the switching view for a single fitted page,
                        // below it returns to the continuous view, and at exactly 32767 nothing
                        // changes.
                        if (this.IsSwitchingView && PageCache.scrollOffset > 32767)
                        {
                            this.IsSwitchingView = false;
                            this.currentPageIndex = pageMoveToNumber - 1;
                            this.FitPageToView(PageCache.Pages[pageMoveToNumber - 1]);
                        }
                        if (!this.IsSwitchingView && PageCache.scrollOffset < 32767)
                        {
                            base.Cursor = Cursors.Default;
                            this.Controls.Clear();
                            this.IsSwitchingView = true;
                            // On this path the cached page resources are released before the
                            // layout is refreshed.
                            PageCache.ReleasePageResources();
                            PageCache.RefreshLayout(zoomScale);
                            this.ScrollToPage(pageMoveToNumber);
                        }
                        return;
                    }
            }

        }

        public void SetPageLayoutMode(PageLayoutMode pageMode)
        {
            PageLayoutMode previousPageLayoutMode;
            int pageMoveToNumber;

            if (!documentLoaded) { return; }

            previousPageLayoutMode = this.pageLayoutMode;
            // Captured before any layout change so the view can return to the same page
            // afterwards.
            pageMoveToNumber = this.currentPage;

            // Layout modes apply only in the switching view; in the single-page view the call does
            // nothing.
            if (!IsSwitchingView) { return; }

            switch (pageMode)
            {
                case PageLayoutMode.SinglePageContinuous:
                    {
                        this.SwitchToSinglePageContinuous();
                        return;
                    }
                case PageLayoutMode.SinglePageDiscontinuous:
                    {
                        this.pageLayoutMode = PageLayoutMode.SinglePageDiscontinuous;
                        // Coming from a two-page layout, the cache must be laid out again and the
                        // scroll bars resized; otherwise reapplying the zoom is enough.
                        if (previousPageLayoutMode == PageLayoutMode.TwoPageContinuous
                            || previousPageLayoutMode == PageLayoutMode.TwoPageDiscontinuous)
                        {
                            this.PageCache.SetLayoutMode(PageLayoutMode.SinglePageDiscontinuous, zoomScale);
                            this.ApplyZoomPercent((int)(zoomScale * 100));
                            this.UpdateScrollBars2();
                        }
                        else
                        {
                            this.ApplyZoomPercent((int)(zoomScale * 100));
                        }
                        this.ScrollToPage(pageMoveToNumber);
                        this.pageLayoutMode = PageLayoutMode.SinglePageDiscontinuous;
                        return;
                    }
                case PageLayoutMode.TwoPageContinuous:
                    {
                        // With fewer than two pages the two-page layouts are not applied.
                        if (Pages.Length < 2) return;
                        this.Invalidate();
                        this.UpdateLayout();
                        return;
                    }
                case PageLayoutMode.TwoPageDiscontinuous:
                    {
                        if (Pages.Length < 2) return;
                        this.pageLayoutMode = PageLayoutMode.TwoPageDiscontinuous;
                        int number = this.currentPage;
                        // A default previous mode or a single discontinuous page needs the cache
                        // rebuilt for spreads; from two-page continuous only the zoom is
                        // reapplied.
                        if (previousPageLayoutMode == default(PageLayoutMode)
                            || previousPageLayoutMode == PageLayoutMode.SinglePageDiscontinuous)
                        {
                            this.PageCache.SetLayoutMode(PageLayoutMode.TwoPageDiscontinuous, zoomScale);
                            this.ApplyZoomPercent((int)(zoomScale * 100));
                            this.UpdateScrollBars2();
                        }
                        else
                        {
                            this.ApplyZoomPercent((int)(zoomScale * 100));
                        }
                        // From a two-page continuous layout it scrolls to the captured page; from
                        // any other two-page state it realigns on the current page instead.
                        if (previousPageLayoutMode == default(PageLayoutMode)
                            || previousPageLayoutMode == PageLayoutMode.SinglePageDiscontinuous
                            || previousPageLayoutMode == PageLayoutMode.TwoPageContinuous)
                        {
                            this.ScrollToPage(number);
                        }
                        else
                        {
                            this.ScrollToCurrentPage(true, false);
                        }
                        return;
                    }
            }
        }
    }
}
