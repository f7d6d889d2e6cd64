namespace Spire.PdfViewer.Drawing
{
    public interface BrilaLioDocumentViewer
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
