namespace Spire.OfficobvoVia.Forms
{
    /// <summary>
    /// Defines method used to move to each page of the document
    /// </summary>
    public interface LorviRioDocumentView
    {
        /// <summary>
        /// Goto first page
        /// </summary>
        void GoToFirstPage();

        /// <summary>
        /// Goto last page
        /// </summary>
        void GoToLastPage();

        /// <summary>
        /// Goto next page
        /// </summary>
        void GoToNextPage();

        /// <summary>
        /// Goto page with index
        /// </summary>
        /// <param name="index"></param>
        void GoToPage(int index);

        /// <summary>
        /// Goto Previous Page
        /// </summary>
        void GoToPreviousPage();

        /// <summary>
        /// Zoom to percentage
        /// </summary>
        /// <param name="percentage"></param>
        void ZoomTo(int percentage);

        /// <summary>
        /// Get Current page number
        /// </summary>
        int CurrentPageNumber
        {
            get;
        }

        /// <summary>
        /// Get Page Count
        /// </summary>
        int PageCount
        {
            get;
        }

        /// <summary>
        /// Get or set zoom mode
        /// </summary>
        ZoomMode ZoomMode
        {
            get;
            set;
        }
    }
}
