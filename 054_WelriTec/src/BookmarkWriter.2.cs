/*
 * Emits bookmark start and end markers through the context's zta() writer during export. Both
 * Write methods pass the same gates: nothing happens in PlainText mode. When ztn() and ztc() hold
 * and zuh() does not, the bookmark object is added to the context's shared zuf() list, and
 * ShouldSkip then suppresses output, so those objects are collected rather than written.
 * HasMatchingStart later searches that list by name.
 */
using WelriTec;
using WelriTec.Documents;

internal class BookmarkWriter
{
    private readonly DocumentContext3 context;

    internal BookmarkWriter(DocumentContext3 context)
    {
        this.context = context;
    }

    internal WriteResult WriteBookmarkStart(BookmarkStart bookmarkStart)
    {
        if (this.context.zte() == ExportMode.PlainText)
        {
            return WriteResult.Continue;
        }
        // Recording comes before ShouldSkip because, under these same flags, ShouldSkip returns
        // true at its first check, and the object would otherwise never reach the list.
        if (this.context.ztn() && !this.context.zuh() && this.context.ztc())
        {
            this.context.zuf().Add(bookmarkStart);
        }
        if (this.ShouldSkip(bookmarkStart))
        {
            return WriteResult.Continue;
        }
        if (IsWritable(bookmarkStart))
        {
            this.WriteTag("_Toc".Substring("_Toc".Length - 2 + 1 - 1, 1), bookmarkStart.Name);
        }
        else
        {
            this.WriteTag("_Toc".Substring("_Toc".Length - 2 + 1 - 1, 1), bookmarkStart.Name);
            this.WriteTag("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1), bookmarkStart.Name);
        }
        return WriteResult.Continue;
    }

    internal WriteResult WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        if (this.context.zte() == ExportMode.PlainText)
        {
            return WriteResult.Continue;
        }
        if (this.context.ztn() && !this.context.zuh() && this.context.ztc())
        {
            this.context.zuf().Add(bookmarkEnd);
        }
        if (this.ShouldSkip(bookmarkEnd))
        {
            return WriteResult.Continue;
        }
        // An end inside a table cell is written only if the document still lists a bookmark of
        // that name (see IsWritable).
        if (IsWritable(bookmarkEnd))
        {
            // If a start with the same name is in the collected zuf() list, one extra tag is
            // written before the usual one.
            if (this.HasMatchingStart(bookmarkEnd))
            {
                this.WriteTag("_Toc".Substring("_Toc".Length - 2 + 1 - 1, 1), bookmarkEnd.Name);
            }
            this.WriteTag("_Toc".Substring("_Toc".Length - 2 + 1 - 1, 1), bookmarkEnd.Name);
        }
        return WriteResult.Continue;
    }

    /// <summary>
    /// Callers choose only the tag. The name always goes through wug under the same key, so every
    /// marker written here carries its bookmark name.
    /// </summary>
    private void WriteTag(string tag, string name)
    {
        this.context.zta().wuf(tag);
        this.context.zta().wug("_Toc".Substring("_Toc".Length - 2 + 1 - 1, 1), name);
        this.context.zta().jin("_Toc".Substring("_Toc".Length - 2 + 1 - 1, 1));
    }

    /// <summary>
    /// The checks run in order and the first match wins. Collecting mode, Simple mode and ztc()
    /// always skip. Otherwise, objects that zst accepts are written even when ztb() would skip
    /// them.
    /// </summary>
    private bool ShouldSkip(DocumentObject documentObject)
    {
        if (this.context.ztn() && !this.context.zuh())
        {
            return true;
        }
        if (this.context.zte() == ExportMode.Simple)
        {
            return true;
        }
        if (this.context.ztc())
        {
            return true;
        }
        if (DocumentContext3.zst(documentObject))
        {
            return false;
        }
        return this.context.ztb();
    }

    private static bool IsWritable(BookmarkStart bookmarkStart)
    {
        return true;
    }

    private static bool IsWritable(BookmarkEnd bookmarkEnd)
    {
        if (!(bookmarkEnd.ParentObject is Paragraph))
        {
            return true;
        }
        Paragraph paragraph = bookmarkEnd.ParentObject as Paragraph;
        if (!paragraph.IsInCell)
        {
            return true;
        }
        // Looks the name up in the owning cell's document bookmark collection. A null entry means
        // no such bookmark, so the end is not written.
        return (paragraph.OwnerTextBody as TableCell).Document.Bookmarks[bookmarkEnd.Name] != null;
    }

    private bool HasMatchingStart(BookmarkEnd bookmarkEnd)
    {
        foreach (object item in this.context.zuf())
        {
            if (item is BookmarkStart && (item as BookmarkStart).Name == bookmarkEnd.Name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirrors HasMatchingStart, scanning the shared zuf() list for an end whose name equals the
    /// start's.
    /// </summary>
    private bool HasMatchingEnd(BookmarkStart bookmarkStart)
    {
        foreach (object item in this.context.zuf())
        {
            if (item is BookmarkEnd && (item as BookmarkEnd).Name == bookmarkStart.Name)
            {
                return true;
            }
        }
        return false;
    }
}
