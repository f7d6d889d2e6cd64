using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Spire.PdfViewer.Drawing;

namespace Spire.PdfViewer.Forms
{

    /// <summary>
    /// Represents a Windows control for displaying a PDF document.
    /// </summary>
    public partial class PdfDocumentViewer
        : ScrollableControl, IPdfDocumentViewer
    {

        #region Public methods

        /// <summary>
        /// Saves the source document to the specified file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void SaveToFile(string filePath)
        {
            if (document != null)
            {
                EnableLicense((Spire.License.LicenseInfo)(object)license);
                document.SaveToFile(filePath);
            }

        }

        /// <summary>
        /// Saves the source document to the Stream.
        /// </summary>
        /// <param name="stream">The target stream.</param>
        public void SaveToFile(Stream stream)
        {
            if (document != null)
            {
                EnableLicense((Spire.License.LicenseInfo)(object)license);
                document.SaveToStream(stream);
            }
        }


        /// <summary>
        /// Save the specified page as image.
        /// </summary>
        /// <param name="pageIndex">The index of the page.</param>
        public Image SaveAsImage(int pageIndex)
        {
            if (!documentLoaded)
                return null;
            EnableLicense((Spire.License.LicenseInfo)(object)license);
            return document.SaveAsImage(pageIndex, global::LanvoDex.Graphics.PdfImageType.Bitmap);
        }

        /// <summary>
        /// Renders the specified page to a bitmap.
        /// </summary>
        /// <param name="pageIndex">The index of the page.</param>
        /// <param name="drawAnnotation">Whether the annotations are drawn as well.</param>
        internal Image RenderPage(int pageIndex, bool drawAnnotation)
        {
            if (!documentLoaded)
                return null;
            if (pageIndex < 0)
                throw new IndexOutOfRangeException("pageIndex");//The pageIndex param is Out of range!
            if (pageIndex >= this.Pages.Length)
                throw new IndexOutOfRangeException("pageIndex");//The pageIndex param is Out of range!

            PageItem page = this.Pages[pageIndex];
            //create bitmap and graphics for save as image
            Bitmap bitmap = new Bitmap((int)page.GetWidth(), (int)page.GetHeight());
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.TranslateTransform(0, 0);
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, page.GetBounds().Width, page.GetBounds().Height));
                if (page.GetPdfPage() == null)
                {
                    page.LoadPage(this.document.Pages[pageIndex], true);
                }
                //draw the page content
                new PagePainter(page.GetPdfPage(), page.GetPdfDocument(), graphics, page, true).Paint();

                if (drawAnnotation)
                {
                    graphics.Transform = new System.Drawing.Drawing2D.Matrix();
                    RenderAnnotations(graphics, page.GetBounds());
                }
            }
            return bitmap;
        }

        internal Image RenderPageFromStream(Stream sourceStream,int pageIndex)
        {
            Image img = null;
            if (!documentLoaded)
                return null;
            if (pageIndex < 0)
                throw new IndexOutOfRangeException("pageIndex");//The pageIndex param is Out of range!
            if (pageIndex >= this.Pages.Length)
                throw new IndexOutOfRangeException("pageIndex");//The pageIndex param is Out of range!

            PageItem page = this.Pages[pageIndex];
            Rectangle rect = new Rectangle(0, 0, page.GetBounds().Width, page.GetBounds().Height);

            //create bitmap and graphics for save as image
            img = PageItem.CreateBitmap(sourceStream, page.GetBounds().Width, page.GetBounds().Height);
          
            using (Graphics graphics = Graphics.FromImage(img))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.TranslateTransform(0, 0);
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, page.GetBounds().Width, page.GetBounds().Height));
                graphics.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Replace);
                if (page.GetPdfPage() == null)
                {
                    page.LoadPage(this.document.Pages[pageIndex], true);
                }
                //draw the page content
                new PagePainter(page.GetPdfPage(), page.GetPdfDocument(), graphics, page, true).Paint(true);
            }
            return img;
        }

        /// <summary>
        /// Renders the specified page as a thumbnail of the given size.
        /// </summary>
        /// <param name="pageIndex">The index of the page.</param>
        /// <param name="maxWidth">The thumbnail width.</param>
        /// <param name="maxHeight">The thumbnail height.</param>
        internal Image RenderThumbnail(int pageIndex, int maxWidth, int maxHeight)
        {
            Image image = RenderPage(pageIndex, false);
            if (thumbnailAbortCallback == null)
            {
                thumbnailAbortCallback = new Image.GetThumbnailImageAbort(CanUpdateLayout);
            }
            Image thumbnail = image.GetThumbnailImage(maxWidth, maxHeight, thumbnailAbortCallback, IntPtr.Zero);
            return (Image)thumbnail.Clone();
        }

        public Image[] SaveAsImage(int startIndex, int endIndex)
        {
            if (!documentLoaded)
            {
                return null;
            }
            if (startIndex < 0)
                throw new ArgumentOutOfRangeException("startIndex");//Index can not be less than 0

            if (endIndex >= this.Pages.Length)
                throw new ArgumentOutOfRangeException("endIndex");//Index can not be large than the document count

            if (startIndex > endIndex)
                throw new ArgumentException("startIndex");//StartIndex can not be larger than the endIndex

            int pagesCount = endIndex - startIndex + 1;
            Image[] images = new Image[pagesCount];

            for (int i = startIndex, j = 0; i <= endIndex; i++, j++)
            {
                EnableLicense((Spire.License.LicenseInfo)(object)license);
                images[j] = document.SaveAsImage(i, global::LanvoDex.Graphics.PdfImageType.Bitmap);
            }
            return images;
        }

        /// <summary>
        /// Go to the first page of the document.
        /// </summary>
        /// <seealso cref="CanGoToFirstPage" />
        /// <seealso cref="GoToPreviousPage" />
        /// <seealso cref="GoToNextPage" />
        /// <seealso cref="GoToLastPage" />
        public void GoToFirstPage()
        {
            if (!documentLoaded)
                return;
            currentPageIndex = 0;
            if (CanGoToFirstPage)
            {
                if (IsSwitchingView)
                    ScrollToPage(1);
                else
                {
                    this.Invalidate();
                    FitPageToView(PageCache.Pages[0]);
                    if (pageNumberChangedHandler != null)
                        pageNumberChangedHandler(this, null);
                }
            }
            UpdateNavigationButtons();
        }

        /// <summary>
        /// Go to the last page of the document.
        /// </summary>
        /// <seealso cref="CanGoToLastPage" />
        /// <seealso cref="GoToPreviousPage" />
        /// <seealso cref="GoToNextPage" />
        /// <seealso cref="GoToFirstPage" />
        public void GoToLastPage()
        {
            if (!documentLoaded)
                return;
            currentPageIndex = PageCache.Pages.Count - 1;
            if (CanGoToLastPage)
            {
                if (IsSwitchingView)
                    ScrollToPage(PageCount);
                else
                {
                    this.Invalidate();
                    FitPageToView(PageCache.Pages[PageCache.Pages.Count - 1]);
                    if (pageNumberChangedHandler != null)
                        pageNumberChangedHandler(this, null);
                }
            }
            UpdateNavigationButtons();
        }
        /// <summary>
        /// Go to the next page of the document.
        /// </summary>
        /// <seealso cref="CanGoToNextPage" />
        /// <seealso cref="GoToPreviousPage" />
        /// <seealso cref="GoToFirstPage" />
        /// <seealso cref="GoToLastPage" />
        public void GoToNextPage()
        {
            if (!documentLoaded)
                return;
            if (currentPageIndex < PageCache.Pages.Count - 1)
            {
                currentPageIndex++;
            }
            if (CanGoToNextPage)
            {
                if (IsSwitchingView)
                    ScrollToPage(PageIndex + 1);
                else
                {
                    this.Invalidate();
                    FitPageToView(PageCache.Pages[currentPageIndex]);
                }
            }
            UpdateNavigationButtons();
        }

        /// <summary>
        /// Go to the specified page.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        public void GoToPage(int pageNumber)
        {
            if (!documentLoaded)
                return;
            if (IsSwitchingView)
            {
                ScrollToPage(pageNumber);
            }
            else
            {
                if (pageNumber <= 0)
                    return;
                if (pageNumber >= this.Pages.Length)
                    return;
                this.Invalidate();
                SelectPage(pageNumber);
            }
        }



        /// <summary>
        /// Goes to the page.
        /// </summary>
        internal void ScrollToPage(int pageNumber)
        {
            float offset;
            int position;
            int previousPageNumber = this.CurrentPageNumber;

            if (!this.IsSwitchingView)
            {
                this.currentPageIndex = pageNumber - 1;
            }

            if (pageNumber < 1)
            {
                offset = this.PageCache.Pages[0].GetBounds().Top * zoomScale;
            }
            else
            {
                int index = pageNumber - 1 > this.PageCount - 1 ? this.PageCount - 1 : pageNumber - 1;
                offset = this.PageCache.Pages[index].GetBounds().Top * zoomScale;
            }

            position = (int)offset;
            if (position > this.verticalScrollOffset)
            {
                position = this.verticalScrollOffset;
            }
            this.SetScrollBarValue(Win32Utilities.ScrollBarType.Vertical, (float)position);
            this.SetScrollBarValue(Win32Utilities.ScrollBarType.Horizontal, this.horizontalExtent);

            if (this.pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous || this.pageLayoutMode == PageLayoutMode.TwoPageContinuous)
            {
                if (pageNumber % 2 != 0)
                {
                    this.SetScrollBarValue(Win32Utilities.ScrollBarType.Horizontal, 0f);
                }
                else
                {
                    int left = this.PageCache.Pages[pageNumber - 1].GetBounds().Left;
                    if (left < 0)
                    {
                        left = 0;
                    }
                    if (this.horizontalOffset > 0)
                    {
                        this.SetScrollBarValue(Win32Utilities.ScrollBarType.Horizontal, (float)left);
                    }
                }

                if (this.horizontalOffset == 0)
                {
                    int targetPage = pageNumber;
                    if (previousPageNumber % 2 == 1 && previousPageNumber + 1 == pageNumber)
                    {
                        targetPage = targetPage + 1 > this.PageCount ? this.PageCount : targetPage + 1;
                        offset = this.PageCache.Pages[targetPage - 1].GetBounds().Top * zoomScale;
                        this.SetScrollBarValue(Win32Utilities.ScrollBarType.Vertical, offset);
                    }
                    else if (previousPageNumber % 2 == 0 && previousPageNumber - 1 == pageNumber)
                    {
                        targetPage = targetPage - 1 < 0 ? 0 : targetPage - 1;
                        offset = this.PageCache.Pages[targetPage - 1 < 0 ? 0 : targetPage - 1].GetBounds().Top * zoomScale;
                        this.SetScrollBarValue(Win32Utilities.ScrollBarType.Vertical, offset);
                    }
                }
            }

            this.Invalidate();
            UpdateScrollBars();
            if (pageNumberChangedHandler != null)
            {
                pageNumberChangedHandler(this, null);
            }
            UpdateNavigationButtons();
        }

        internal void SelectPage(int pageNumber)
        {
            if (pageNumber <= 0)
                return;
            if (pageNumber > PageCache.Pages.Count)
                return;
            currentPageIndex = pageNumber - 1;
            FitPageToView(PageCache.Pages[currentPageIndex]);
            UpdateNavigationButtons();
        }

        /// <summary>
        /// Go to the previous page of the document.
        /// </summary>
        /// <seealso cref="CanGoToPreviousPage" />
        /// <seealso cref="GoToNextPage" />
        /// <seealso cref="GoToPreviousPage" />
        /// <seealso cref="GoToFirstPage" />
        /// <seealso cref="GoToLastPage" />
        public void GoToPreviousPage()
        {
            if (!documentLoaded)
                return;
            if (currentPageIndex <= PageCache.Pages.Count - 1)
            {
                currentPageIndex--;
                if (currentPageIndex < 0)
                    currentPageIndex = 0;
            }
            if (CanGoToPreviousPage)
            {
                if (IsSwitchingView)
                    ScrollToPage(PageIndex - 1);
                else
                {
                    this.Invalidate();
                    FitPageToView(PageCache.Pages[currentPageIndex]);
                    if (pageNumberChangedHandler != null)
                        pageNumberChangedHandler(this, null);
                }
            }
            UpdateNavigationButtons();
        }

        #endregion
    }
}
