/*
 * Writes OpenDocument text:bookmark-start and text:bookmark-end elements for bookmark nodes,
 * reading stage flags from the sprṤ owner and emitting through its ova() writer. Both visit
 * methods always return Continue, so traversal is never stopped here. Before any output, a node
 * may be added to the owner's ᜩ() list, which IsInBookmark later scans for a start carrying an
 * end's name.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;

internal class OpenDocumentBookmarkWriter
{
    #region Fields
    private readonly sprṤ owner;
    #endregion

    internal OpenDocumentBookmarkWriter(sprṤ outer)
    {
        owner = outer;
    }

    #region Methods
    internal VisitorAction VisitBookmarkStart(BookmarkStart bookmarkStart)
    {
        if (owner.ovd() == OpenDocumentWritingStage.MathML)
            return VisitorAction.Continue;

        // This runs before IsSkipped. With ovk and ovc true and ᜍ false, IsSkipped returns true,
        // so a collected node is not written on this visit.
        if (owner.ovk() && !owner.ᜍ() && owner.ovc())
            owner.ᜩ().Add(bookmarkStart);

        if (IsSkipped(bookmarkStart))
            return VisitorAction.Continue;

        if (IsISTableOfContent(bookmarkStart))
        {
            WriteBookmarkElement("text:bookmark-start", bookmarkStart.Name);
        }
        else
        {
            WriteBookmarkElement("text:bookmark-start", bookmarkStart.Name);
            WriteBookmarkElement("text:bookmark-start", bookmarkStart.Name);
        }
        return VisitorAction.Continue;
    }

    internal VisitorAction VisitBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        if (owner.ovd() == OpenDocumentWritingStage.MathML)
            return VisitorAction.Continue;

        if (owner.ovk() && !owner.ᜍ() && owner.ovc())
            owner.ᜩ().Add(bookmarkEnd);

        if (IsSkipped(bookmarkEnd))
            return VisitorAction.Continue;

        if (!IsISTableOfContent(bookmarkEnd))
            return VisitorAction.Continue;

        // If a start with the same name is in the collected list, one extra end element is written
        // ahead of the usual one.
        if (IsInBookmark(bookmarkEnd))
            WriteBookmarkElement("text:bookmark-end", bookmarkEnd.Name);

        WriteBookmarkElement("text:bookmark-end", bookmarkEnd.Name);
        return VisitorAction.Continue;
    }

    private void WriteBookmarkElement(string elementName, string name)
    {
        owner.ova().ᜀ(elementName);
        owner.ova().ᜀ("text:name", name);
        owner.ova().ᜋ("");
    }

    /// <summary>
    /// The checks run in order. The first three conditions force a skip, and then the static sprṤ.ᜀ
    /// test forces writing. Only otherwise does ovb() decide.
    /// </summary>
    private bool IsSkipped(DocumentObject obj)
    {
        if (owner.ovk() && !owner.ᜍ())
            return true;

        if (owner.ovd() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
            return true;

        if (owner.ovc())
            return true;

        if (sprṤ.ᜀ(obj))
            return false;

        return owner.ovb();
    }

    private static bool IsISTableOfContent(BookmarkStart start)
    {
        return true;
    }

    /// <summary>
    /// An end inside a table-cell paragraph counts only when the document's Bookmarks collection
    /// returns an entry for its name. Any other end counts.
    /// </summary>
    private static bool IsISTableOfContent(BookmarkEnd end)
    {

        if (end.ParentObject is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)(end.ParentObject);
            if (paragraph.IsInCell)
            {
                return paragraph.OwnerTextBody.Document.Bookmarks[end.Name] != null;
            }
        }

        return true;
    }

    /// <summary>
    /// This is a linear scan comparing names with ordinal string equality, and entries that are not
    /// BookmarkStart are ignored.
    /// </summary>
    private bool IsInBookmark(BookmarkEnd end)
    {
        foreach (object o in owner.ᜩ())
        {
            if (o is BookmarkStart)
            {
                if ((o as BookmarkStart).Name == end.Name)
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion
}
