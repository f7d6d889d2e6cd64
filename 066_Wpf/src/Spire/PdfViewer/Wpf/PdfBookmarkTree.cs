// Parent and siblings of a bookmark, found by walking the document's bookmark tree (LanvoDex keeps these links internal); callers PdfDocumentBookmark.
using LanvoDex;
using LanvoDex.Bookmarks;

namespace Spire.PdfViewer.Wpf
{
    internal static class PdfBookmarkTree
    {
        public static PdfBookmark GetParent(this PdfBookmark bookmark, PdfDocument document)
        {
            return FindOwner(document, bookmark) as PdfBookmark;
        }

        public static PdfBookmark GetPrevious(this PdfBookmark bookmark, PdfDocument document)
        {
            return Sibling(document, bookmark, -1);
        }

        public static PdfBookmark GetNext(this PdfBookmark bookmark, PdfDocument document)
        {
            return Sibling(document, bookmark, 1);
        }

        private static PdfBookmark Sibling(PdfDocument document, PdfBookmark bookmark, int step)
        {
            PdfBookmarkCollection owner = FindOwner(document, bookmark);
            if (owner == null)
                return null;
            for (int i = 0; i < owner.Count; i++)
            {
                if (owner[i] == bookmark)
                {
                    int j = i + step;
                    return j >= 0 && j < owner.Count ? owner[j] : null;
                }
            }
            return null;
        }

        private static PdfBookmarkCollection FindOwner(PdfDocument document, PdfBookmark bookmark)
        {
            return document == null ? null : FindOwner(document.Bookmarks, bookmark);
        }

        private static PdfBookmarkCollection FindOwner(PdfBookmarkCollection list, PdfBookmark bookmark)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == bookmark)
                    return list;
                PdfBookmarkCollection found = FindOwner(list[i], bookmark);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
