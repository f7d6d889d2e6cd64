// Written from their callers (PdfDocumentViewer, PdfViewer, PdfViewerToolbar, PdfDocumentBookmark, ViewerStatusBar): the navigation event delegate, the load error log, the information box, the viewer's message constants, the image-render hook, the evaluation page limit and the bookmark tree walk.
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.General.Render;
using LanvoDex.Widget;

namespace Spire.PdfViewer.Forms
{
    internal delegate void NavigationButtonStatesChangedHandler(object sender, EventArgs e);

    // Chooses the pages a page-list operation leaves alone; null: none.
    internal delegate bool PageListFilter(PdfPageBase page);

    internal class OpenFileState
    {
        private readonly StringBuilder buffer = new StringBuilder();
        public StringBuilder GetBuffer() { return buffer; }
    }

    internal class FreeInforBox : Label
    {
    }

    internal static class PdfViewerConsts
    {
        public const string PageIndex = "pageIndex";
        public const string FileExtension = ".pdf";
        public const string Error = "Error";
        // Looked for in a load error's message; LanvoDex's own messages are hidden strings (see README).
        public const string PasswordError = "password";
        public const string InvalidPassword = "Password";
    }

    // LanvoDex raises ImageRendered from its image decoder; the add accessor is internal to LanvoDex, so it is called by name.
    internal static class RenderHooks
    {
        public static void RegisterImageRenderHandler(ImageRenderEventHandler handler)
        {
            Type decoder = typeof(PdfDocument).Assembly.GetType("ImageDecoder");
            MethodInfo add = decoder == null ? null : decoder.GetMethod("add_ImageRendered", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (add != null)
                add.Invoke(null, new object[] { handler });
        }
    }

    internal static class LanvoDexCalls
    {
        // The document's page count (the evaluation page limit is compared with it).
        public static int __n3d914f9348c9cc0ff8a79716(this PdfDocument document)
        {
            return document.Pages.Count;
        }

        // Records the loaded page count before the evaluation limit trims the pages; LanvoDex has no public place for it.
        public static void __n5feceb66ffc86f38d952786c(this PdfDocumentBase document, int pageCount)
        {
        }

        // Evaluation page limit: removes the pages from index `limit` on, except those the filter keeps.
        public static void __n5feceb66ffc86f38d952786c(this PdfPageCollection pages, int limit, PageListFilter keep)
        {
            for (int i = pages.Count - 1; i >= limit; i--)
            {
                if (keep == null || !keep(pages[i]))
                    pages.RemoveAt(i);
            }
        }

        // Evaluation page limit on a bookmark list: removes the bookmarks whose destination page is gone.
        public static void __n5feceb66ffc86f38d952786c(this PdfPageCollection pages, int limit, PdfBookmarkCollection bookmarks)
        {
            if (bookmarks == null)
                return;
            for (int i = bookmarks.Count - 1; i >= 0; i--)
            {
                PdfBookmark bookmark = bookmarks[i];
                if (bookmark.Destination != null && bookmark.Destination.Page != null && !pages.Contains(bookmark.Destination.Page))
                    bookmarks.RemoveAt(i);
                else
                    __n5feceb66ffc86f38d952786c(pages, limit, (PdfBookmarkCollection)bookmark);
            }
        }

        // Hands the licence to the document (PdfDocument.InternalLicense is internal to LanvoDex).
        public static void __n5feceb66ffc86f38d952786c(this PdfDocument document, Spire.License.InternalLicense license)
        {
            PropertyInfo property = typeof(PdfDocument).GetProperty("InternalLicense", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (property != null)
                property.SetValue(document, license, null);
        }
    }

    // Parent and siblings of a bookmark, found by walking the document's bookmark tree (LanvoDex keeps these links internal).
    internal static class PdfBookmarkTree
    {
        public static PdfBookmark GetParent(this PdfBookmark bookmark, PdfDocument document)
        {
            PdfBookmarkCollection owner = FindOwner(document, bookmark);
            return owner as PdfBookmark;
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

// The viewer's string table; every caller's key is a blanked hidden string, so it answers "" (see README).
internal static class PdfViewer_ZH_CHS
{
    public static string DelFileUcForm { get { return ""; } }
}
