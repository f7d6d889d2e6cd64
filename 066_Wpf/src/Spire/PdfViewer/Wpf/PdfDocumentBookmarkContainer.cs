/*
 * Holds the list of bookmark nodes for the viewer. The public constructor starts with an empty
 * list, while the internal one keeps the list it is given.
 */
using System.Collections.Generic;
using System.Linq;

namespace Spire.PdfViewer.Wpf
{
    public class PdfDocumentBookmarkContainer
    {
        #region fields
        private List<PdfDocumentBookmark> children;
        #endregion

        #region public members
        public PdfDocumentBookmark[] Childs
        {
            get
            {
                // Each read returns a fresh array, so changing the array leaves the stored list
                // unchanged.
                return children.ToArray();
            }
        }

        internal List<PdfDocumentBookmark> Children
        {
            get
            {
                // Unlike Childs, this returns the stored list itself.
                return children;
            }
            set
            {
                children = value;
            }
        }
        #endregion

        #region ctor
        public PdfDocumentBookmarkContainer()
        {
            children = new List<PdfDocumentBookmark>();
        }

        internal PdfDocumentBookmarkContainer(List<PdfDocumentBookmark> children)
        {
            this.children = children;
        }
        #endregion
    }
}
