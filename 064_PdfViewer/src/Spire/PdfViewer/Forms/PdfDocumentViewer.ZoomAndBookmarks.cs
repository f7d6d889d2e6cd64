/*
 * Applies zoom changes, tears down a loaded document, tracks the current page, and navigates to
 * bookmarks and attachment annotations in the viewer control. A zoom change stores the new
 * zoomScale, rebuilds the vertical scroll range and rescales the stored positions offsetX and
 * horizontalExtent by the ratio of new to old zoom. The layout path depends on IsSwitchingView:
 * when false, only the page held by currentPageView is used; when true, pages come from PageCache.
 * Navigation checks that the item belongs to this viewer and its loaded document, scrolls to the
 * page top plus the item's location times zoomScale, and raises pageNumberChangedHandler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using Spire.PdfViewer.Drawing;
using Spire.PdfViewer.Win32Utilities;

namespace Spire.PdfViewer.Forms
{
    public partial class PdfDocumentViewer : ScrollableControl, IPdfDocumentViewer
    {
        internal void ApplyZoomPercent(int percentage)
        {
            // Any percentage at or below 10, including zero and negatives, is clamped to 10, so
            // the zoomScale set here is never below 0.1.
            if (percentage <= 10)
                percentage = 10;

            // The old zoom must be read before zoomScale is overwritten, because it is the
            // divisor for the rescaled scroll positions.
            float old_zoom = zoomScale;
            // For example, 150 becomes a scale of 1.5.
            float f = percentage / 100.0f;
            zoomScale = f;

            // Without the page cache, only the first page of currentPageView sizes the native
            // vertical scroll bar.
            if (!IsSwitchingView)
            {
                PageItem pageItem = currentPageView.Pages[0];
                int height = (int)(pageItem.GetHeight() * zoomScale);
                pageItem.Release();

                // The Win32 range is set only when the scaled page is taller than the client area.
                // The mask updates range and page size but not the position, and bar 1 is the
                // vertical bar.
                if (height > this.ClientSize.Height)
                {
                    ScrollInfo info = new ScrollInfo();
                    info.structSize = (uint)Marshal.SizeOf(typeof(ScrollInfo));
                    info.mask = Fmask.SIF_RANGE | Fmask.SIF_PAGE;
                    info.minimum = 0;
                    // A page of height GetHeight() leaves a travel of height minus client height. For
                    // example, height 1500, client 600 and GetHeight() 1000 give a maximum of 1900
                    // and an offset of 900.
                    info.maximum = height - this.ClientSize.Height + pageItem.GetHeight();
                    // This works out to the scaled height minus the client height, which is 900 in
                    // the example above.
                    verticalScrollOffset = info.maximum - pageItem.GetHeight();
                    info.pageSize = (uint)pageItem.GetHeight();
                    NativeScrollMethods.SetScrollInfo(this.Handle, 1, ref info, true);
                }

                // Dividing by the old zoom keeps the same document point in view. For example,
                // offset 400 at scale 1.0 becomes 800 at scale 2.0.
                float Vertical_scroll = offsetX * f / old_zoom;
                float Horizontal_scroll = horizontalExtent * f / old_zoom;

                this.SetScrollBarValue(ScrollBarType.Vertical, Vertical_scroll);
                this.SetScrollBarValue(ScrollBarType.Horizontal, Horizontal_scroll);
                UpdateScrollBars2();
                return;
            }

            // In discontinuous modes, y ends up as the tallest scaled page height.
            if (pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous
                || pageLayoutMode == PageLayoutMode.SinglePageDiscontinuous)
            {
                int y = 0;
                int i = 0;
                while (i < PageCount)
                {
                    int temp_y = (int)(PageCache.Pages[i].GetHeight() * zoomScale);
                    if (temp_y > y) y = temp_y;
                    i++;
                }

                Rectangle lastBound = PageCache.Pages[PageCache.Pages.Count - 1].GetBounds();
                int max = (int)(lastBound.Bottom * zoomScale + pageSpacing);
                // When every page fits in the client area, the range becomes the client height
                // plus the last page's scaled top, so the last page can still reach the top edge.
                if (y < this.ClientSize.Height)
                {
                    Rectangle topBound = PageCache.Pages[PageCount - 1].GetBounds();
                    max = this.ClientSize.Height + (int)(topBound.Top * zoomScale + pageSpacing);
                }

                //Update scroll bars..
                this.ApplyScrollRange(ScrollBarType.Vertical, 0, max);
                UpdateScrollBars2();

                this.SetScrollBarValue(ScrollBarType.Vertical, offsetX * f / old_zoom);
                this.SetScrollBarValue(ScrollBarType.Horizontal, horizontalExtent * f / old_zoom);
                return;
            }

            // Continuous layouts end the range at the last page's scaled bottom plus spacing. For
            // example, bottom 5000, scale 1.2 and spacing 10 give 6010.
            int count = PageCache.Pages.Count;
            Rectangle bound = PageCache.Pages[count - 1].GetBounds();
            int y_max = (int)(bound.Bottom * f + pageSpacing);
            this.ApplyScrollRange(ScrollBarType.Vertical, 0, y_max);
            this.SetScrollBarValue(ScrollBarType.Vertical, offsetX * f / old_zoom);

            if (pageLayoutMode == PageLayoutMode.TwoPageContinuous)
            {
                // Two-page continuous layout is rebuilt for the new scale; other continuous modes
                // keep their layout.
                PageCache.SetLayoutMode(PageLayoutMode.TwoPageContinuous, f);
            }

            UpdateScrollBars2();
        }

        /// <summary>
        /// Close the document
        /// </summary>
        public void CloseDocument()
        {
            // Releases pages from whichever view is active. Clearing documentLoaded afterwards
            // makes the zoom, bookmark and attachment methods return early.
            if (document != null)
            {
                document.Close();
            }

            if (IsSwitchingView)
            {
                if (PageCache != null)
                {
                    PageCache.ReleasePages(true);
                }
            }
            else
            {
                if (currentPageView != null)
                {
                    currentPageView.ReleasePages(true);
                }
            }

            Controls.Clear();

            // Scroll ranges are reset only while the control is hosted in a form.
            if (FindForm() != null)
            {
                ApplyScrollRange(ScrollBarType.Vertical, 0, 0);
                ApplyScrollRange(ScrollBarType.Horizontal, 0, 0);
            }

            currentPage = 1;
            documentLoaded = false;
        }

        /// <summary>
        /// Performs the same teardown as CloseDocument, but passes is_cache to ReleasePages and
        /// leaves the scroll ranges untouched.
        /// </summary>
        internal void SetLayoutEnabled(bool is_cache)
        {
            if (document != null)
            {
                document.Close();
            }

            if (IsSwitchingView)
            {
                if (PageCache != null)
                {
                    PageCache.ReleasePages(is_cache);
                }
            }
            else
            {
                if (currentPageView != null)
                {
                    currentPageView.ReleasePages(is_cache);
                }
            }

            Controls.Clear();
            currentPage = 1;
            documentLoaded = false;
        }

        internal void UpdateScrollBars()
        {
            // The previous page is captured before currentPage is overwritten, because the
            // two-page adjustments below compare against it.
            int oldPage = currentPage;
            float offset = offsetX;

            // With no cache or no pages, the method returns before the handler is raised.
            if (PageCache == null)
                return;

            if (PageCache.Pages.Count <= 0)
                return;

            // GetPageIndexAt is zero-based, so adding 1 makes currentPage one-based.
            currentPage = PageCache.GetPageIndexAt((double)offset, zoomScale) + 1;

            bool twoPage = pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous
                ? true
                : pageLayoutMode == PageLayoutMode.TwoPageContinuous;

            int rightGap = Math.Abs(PageCache.ContentWidth - this.Width);
            // The index is clamped to the last valid index of Pages.
            int index = oldPage > Pages.Length - 1 ? Pages.Length - 1 : oldPage;
            int left = PageCache.Pages[index].GetBounds().Left;
            // The view counts as scrolled right when the horizontal position reaches either
            // rightGap or the left edge of that page.
            bool scrolledRight = horizontalExtent >= rightGap || horizontalExtent >= left;

            // In two-page modes while scrolled right, the recomputed page is corrected. For
            // example, if oldPage is 4 and 3 is computed, it stays 4. If oldPage is 4 and 5 is
            // computed, it becomes 6. If oldPage is 3 and 3 is computed, it becomes 4.
            if (oldPage - 1 == currentPage && oldPage % 2 == 0 && twoPage && scrolledRight)
            {
                currentPage = oldPage;
            }
            else if (oldPage + 1 == currentPage && oldPage % 2 == 0 && twoPage && scrolledRight)
            {
                currentPage++;
            }
            else if (oldPage == currentPage && oldPage % 2 == 1 && twoPage && scrolledRight)
            {
                currentPage++;
            }

            if (pageNumberChangedHandler != null)
            {
                // Raised with null event arguments on every call that gets past the empty-cache
                // checks.
                pageNumberChangedHandler(this, null);
            }
        }

        /// <summary>
        /// Selects predefined zoom mode.
        /// </summary>
        /// <param name="mode">Zoom mode.</param>
        public void ZoomTo(ZoomMode mode)
        {
            // Does nothing until a document is loaded; mode handling is done by SetZoom.
            if (documentLoaded)
                this.SetZoom(mode);
        }

        /// <summary>
        /// Selects a custom zoom mode with a percentage.
        /// </summary>
        /// <param name="percentage">Zoom percentage.</param>
        public void ZoomTo(int percentage)
        {
            if (documentLoaded == false)
                return;

            // The lower bound of 10 percent is enforced inside ApplyZoomPercent.
            this.ApplyZoomPercent(percentage);
        }

        /// <summary>
        /// Gets the document bookmarks. If not exist, return null.
        /// </summary>
        /// <returns></returns>
        public PdfDocumentBookmarkContainer GetBookmarkContainer()
        {
            if (documentLoaded == false)
                return null;

            // Returns null when nothing is loaded and an empty container when the document has no
            // pages. Otherwise it holds one bookmark per top-level entry, built from its index and
            // this viewer.
            PdfDocumentBookmarkContainer container = new PdfDocumentBookmarkContainer();

            if (document.Pages.Count <= 0)
                return container;

            //Get bookmark collection
            PdfBookmarkCollection collection = document.Bookmarks;
            if (collection != null && collection.Count > 0)
            {
                for (int i = 0; i < collection.Count; i++)
                {
                    PdfDocumentBookmark bookmark = new PdfDocumentBookmark(i, this);
                    container.Children.Add(bookmark);
                }
            }

            return container;
        }


        /// <summary>
        /// Jump to the specific page and location shown in bookmark.
        /// </summary>
        /// <param name="bookmark"></param>
        public void GoToBookmark(PdfDocumentBookmark bookmark)
        {
            if (documentLoaded == false)
                return;

            // Bookmarks from another viewer or document are ignored, and so is a null destination;
            // in these cases no page-changed event is raised.
            if (bookmark.Viewer != this)
                return;

            if (bookmark.Document != document)
                return;

            PdfPagePonit destination = bookmark.Destination;

            if (destination == null)
                return;

            int pageIndex = destination.PageIndex;
            PointF location = destination.Locaton;

            // The page top comes from the cache bounds, so the target equals scaled page top plus
            // scaled Y. For example, top 2000, Y 100 and zoom 1.5 give 3150.
            if (IsSwitchingView)
            {
                ScrollToPage(pageIndex + 1);

                Rectangle bound = PageCache.Pages[pageIndex].GetBounds();
                float y_bias = bound.Top * zoomScale;
                y_bias = y_bias + location.Y * zoomScale;
                this.SetScrollBarValue(ScrollBarType.Vertical, y_bias);

                int x_bias = (int)(location.X * zoomScale);

                this.SetScrollBarValue(ScrollBarType.Horizontal, x_bias);
                this.Invalidate();
            }
            else
            {
                // In single-page view the page is selected first, so the scroll values are
                // relative to that page alone.
                SelectPage(pageIndex);

                int x_bias = (int)(location.X * zoomScale);
                this.SetScrollBarValue(ScrollBarType.Horizontal, x_bias);
                this.SetScrollBarValue(ScrollBarType.Vertical, (int)(location.Y * zoomScale));
                this.Invalidate();
            }

            if (pageNumberChangedHandler != null)
            {
                pageNumberChangedHandler(this, null);
            }
        }


        /// <summary>
        /// Get the document attachments. If not exist, return an empty array.
        /// </summary>
        /// <returns></returns>
        public PdfDocumentAttachment[] GetAttachments()
        {
            // Returns null, not an empty array, when no document is loaded. An empty array is
            // returned for a document with no pages or a null attachment collection.
            if (documentLoaded == false)
                return null;

            List<PdfDocumentAttachment> attachments = new List<PdfDocumentAttachment>();

            if (document.Pages.Count <= 0)
                return attachments.ToArray();

            //Get atatchment collection
            PdfAttachmentCollection collection = document.Attachments;
            if (collection == null)
                return attachments.ToArray();


            // Each document-level attachment is wrapped in the same order as the collection.
            for (int i = 0; i < collection.Count; i++)
            {
                PdfAttachment attachment = collection[i];
                PdfDocumentAttachment documentAttachment = new PdfDocumentAttachment(attachment);
                attachments.Add(documentAttachment);
            }

            return attachments.ToArray();
        }

        /// <summary>
        /// Gets the attachment annotations in documents. If not any, returns an empty array.
        /// </summary>
        /// <returns></returns>
        public PdfDocumentAttachmentAnnotation[] GetAttachmentAnnotaions()
        {
            if (documentLoaded == false)
                return null;

            List<PdfDocumentAttachmentAnnotation> annotations = new List<PdfDocumentAttachmentAnnotation>();
            // Scans the annotations of every page and keeps only attachment widgets, recording the
            // zero-based page index on each.
            for (int i = 0; i < document.Pages.Count; i++)
            {
                PdfPageBase page = document.Pages[i];
                for (int j=0; j < page.AnnotationsWidget.Count ; j++)
                {
                    PdfAnnotation annotation = page.AnnotationsWidget[j];
                    PdfAttachmentAnnotationWidget attachmentAnnotation = annotation as PdfAttachmentAnnotationWidget;
                    if (attachmentAnnotation == null)
                        continue;

                    PdfDocumentAttachmentAnnotation documentAnnotation = new PdfDocumentAttachmentAnnotation(attachmentAnnotation, document, this);
                    documentAnnotation.PageIndex = i;

                    annotations.Add(documentAnnotation);
                }
            }

            return annotations.ToArray();
        }

        /// <summary>
        /// Goes to the page and the location where is of attachment in documents.
        /// </summary>
        /// <param name="annotation"></param>
        public void GotoAttachmentAnnotation(PdfDocumentAttachmentAnnotation annotation)
        {
            if (documentLoaded == false)
                return;

            // Uses the same ownership checks as GoToBookmark, but leaves the horizontal scroll
            // position unchanged.
            if (annotation.Viewer != this)
                return;

            if (annotation.Document != document)
                return;

            int PageIndex = annotation.PageIndex;
            PointF location = annotation.Location;

            // Both page fields are set before scrolling: currentPage is one-based and
            // currentPageIndex is zero-based.
            currentPage = PageIndex + 1;
            currentPageIndex = PageIndex;

            if (IsSwitchingView)
            {
                ScrollToPage(PageIndex + 1);

                Rectangle bound = PageCache.Pages[PageIndex].GetBounds();
                // Top and Y are summed before scaling, which gives the same value as the bookmark
                // calculation.
                float y_bias = bound.Top;
                y_bias += location.Y;
                y_bias *= zoomScale;
                this.SetScrollBarValue(ScrollBarType.Vertical, y_bias);

                this.Invalidate();
            }
            else
            {

                SelectPage(PageIndex);
                // In single-page view only the vertical position moves, relative to the selected
                // page.
                this.SetScrollBarValue(ScrollBarType.Vertical, (int)(location.Y * zoomScale));
            }

            if (pageNumberChangedHandler != null)
            {
                pageNumberChangedHandler(this, null);
            }
        }
    }
}
