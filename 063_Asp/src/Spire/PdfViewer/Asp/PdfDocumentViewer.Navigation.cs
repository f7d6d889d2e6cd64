// Written from its caller (the viewer interface IPdfDocumentViewer of 064 that the ASP viewer declares): page and zoom state of the server control; the page shown is CurrentPage, the zoom ZoomFactor, the page count that of the cached page bounds.
using Spire.PdfViewer.Forms;

namespace Spire.PdfViewer.Asp
{
    public partial class PdfDocumentViewer
    {
        private ZoomMode zoomMode = ZoomMode.Default;

        public int CurrentPageNumber { get { return CurrentPage; } }

        public int PageCount { get { return PageBounds == null ? 0 : PageBounds.Length; } }

        public ZoomMode ZoomMode
        {
            get { return zoomMode; }
            set { zoomMode = value; }
        }

        public void GoToFirstPage() { GoToPage(1); }
        public void GoToLastPage() { GoToPage(PageCount); }
        public void GoToNextPage() { GoToPage(CurrentPage + 1); }
        public void GoToPreviousPage() { GoToPage(CurrentPage - 1); }

        public void GoToPage(int index)
        {
            if (index >= 1 && index <= PageCount)
                CurrentPage = index;
        }

        public void ZoomTo(int percentage)
        {
            if (percentage > 0)
            {
                zoomMode = ZoomMode.Default;
                ZoomFactor = percentage / 100f;
            }
        }
    }
}
