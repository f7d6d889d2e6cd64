using Spire.PdfViewer.SL;

namespace Spire.PdfViewer.Drawing
{
	/// <summary>
	/// Provides the tools for viewing pdf documents and viewer settings
	/// </summary>
	public interface IPdfDocumentViewer
    {
		/// <summary>
		///  Go to the first page
		/// </summary>
        void GoToFirstPage();

		/// <summary>
		///  Go to the last page
		/// </summary>
        void GoToLastPage();

		/// <summary>
		///  Go to the next page
		/// </summary>
        void GoToNextPage();

		/// <summary>
		///  Go to the page by index
		/// </summary>
        /// <param name="index">Start form 1</param>
        void GoToPage(int index);

		/// <summary>
		///  Go to the previous page
		/// </summary>
        void GoToPreviousPage();

		/// <summary>
        /// Sets the zoom to a percentage value
		/// </summary>
        void ZoomTo(int percentage);

		/// <summary>
		///  Gets the current page number of the loaded document
		/// </summary>
        int CurrentPageNumber { get; }
		
		/// <summary>
		/// Determines the page count of the loaded document
		/// </summary>
        int PageCount { get; }
		
		/// <summary>
		/// Gets or sets the zoom mode
		/// </summary>
        ZoomMode ZoomMode { get; set; }

    }
}
