/*
 * Contract for a viewer that reports the current page and page count, holds a zoom mode, and moves
 * to the first, last, next, previous or a given page or to a zoom percentage.
 */
using Spire.PdfViewer.Forms;
using Spire.PdfViewer.Forms.PdfViewerMode;

namespace Spire.PdfViewer.Drawing
{
    public interface IPdfDocumentViewer
    {
        #region Properties
        //属性！！
        int CurrentPageNumber { get; }

        int PageCount { get; }

        ZoomMode ZoomMode { get; set; }

        #endregion

        #region Methods
        //方法！！
        void GoToFirstPage();

        void GoToLastPage();

        void GoToNextPage();

        void GoToPage(int index);

        void GoToPreviousPage();

        void ZoomTo(int percentage);

        #endregion
    }
}
