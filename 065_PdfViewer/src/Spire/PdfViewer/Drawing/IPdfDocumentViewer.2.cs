/*
 * Declares the page navigation, zoom and page-count members a document viewer implements; ZoomMode
 * uses the enum from the SL namespace.
 */
namespace Spire.PdfViewer.Drawing
{
    public interface IPdfDocumentViewer
    {
        void GoToFirstPage();

        void GoToLastPage();

        void GoToNextPage();

        void GoToPage(int index);

        void GoToPreviousPage();

        void ZoomTo(int percentage);

        int CurrentPageNumber { get; }

        int PageCount { get; }

        Spire.PdfViewer.SL.ZoomMode ZoomMode { get; set; }
    }
}
