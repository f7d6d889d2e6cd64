using System.Collections.Generic;
using LanvoDex.Bookmarks;
using LanvoDex.General;
using Spire.PdfViewer.Forms;

namespace Spire.PdfViewer.Forms
{
    /// <summary>
    /// Container of PdfDocumentBookmark.
    /// </summary>
    public class PdfDocumentBookmarkContainer
    {
        #region Private Fields
        string _currentPageText;
        long _currentPageNumber;
        bool[] _link;
        bool _isExpanded;
        string[] pageTexts;
        long[] pageNumbers;
        List<PdfDocumentBookmark> _childs;
        #endregion

        #region Public Properties
        /// <summary>
        /// Childs of current container.
        /// </summary>
        public PdfDocumentBookmark[] Childs
        {
            get
            {
                return _childs.ToArray();
            }
        }

        /// <summary>
        /// A list to store <see cref="PdfDocumentBookmark"/>.
        /// </summary>
        internal List<PdfDocumentBookmark> Children
        {
            get
            {
                return _childs;
            }
            set
            {
                _childs = value;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentBookmarkContainer"/> class.
        /// </summary>
        public PdfDocumentBookmarkContainer()
        {
            _childs = new List<PdfDocumentBookmark>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentBookmarkContainer"/> class.
        /// </summary>
        /// <param name="children"><see cref="List{PdfDocumentBookmark}"/> instance.</param>
        internal PdfDocumentBookmarkContainer(List<PdfDocumentBookmark> children)
        {
            _childs = children;
        }
        #endregion
    }
}
