/// <summary>
/// Extends sprgs with parameterless methods and single-text methods that each pass to h a string
/// obtained from HyperlinksCollectionEditor.b with a fixed integer, formatting the text argument
/// into it where one is given. One a overload maps a column alignment to such a string. Another
/// fills a caller-supplied line collection with a page-navigation block whose previous and next
/// links wrap around. A four-argument overload picks its format arguments depending on whether a
/// file exists.
/// </summary>
internal class norvino : sprgs
{
    public norvino (Spire.DataExport.Common.ExportBase exporter, System.IO.Stream stream, System.IO.TextWriter writer) : base (exporter, stream, writer)
    {
    }

    /// <summary>
    /// The parameterless methods differ only in the integer passed to HyperlinksCollectionEditor.b,
    /// for example 13 here.
    /// </summary>
    public void c ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 13));
    }

    public void k ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 9));
    }

    public void i ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 15));
    }

    public void a ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 1));
    }

    public void g ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 5));
    }

    public void j ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 17));
    }

    public void d ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 14));
    }

    public void b ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 11));
    }

    public void e ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 2));
    }

    public void h ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 12));
    }

    public void f ()
    {
        h (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 19));
    }

    /// <summary>
    /// string.Format throws FormatException if the returned string refers to more than one
    /// argument, and text is dropped if it has no placeholder; the other single-text overloads
    /// behave the same way.
    /// </summary>
    public void b (string text)
    {
        h (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 18), text));
    }

    public override string a (Spire.DataExport.Common.ColumAlign align)
    {
        // Left, Center and Right all use key 19, so they return the same string; any other
        // ColumAlign value falls through to string.Empty.
        int key = 19;

        switch (align) {
        case Spire.DataExport.Common.ColumAlign.Left:
            return Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key);

        case Spire.DataExport.Common.ColumAlign.Center:
            return Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key);

        case Spire.DataExport.Common.ColumAlign.Right:
            return Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key);
        }

        return string.Empty;
    }

    /// <summary>
    /// Treats pageIndex as 1-based. Link targets come from sprbi.a applied to the bare file name, a
    /// page number and 2.
    /// </summary>
    public void a (string title, string firstText, string priorText, string nextText, string lastText, string fileName, int pageCount, int pageIndex, bool isInline, bool showTitle, Spire.DataExport.Collections.StringListCollection lines)
    {
        string firstPage, priorPage, nextPage, lastPage, pageText;
        string pageFile;
        int priorIndex, nextIndex;

        int key = 1;

        // With pageCount 5, pageIndex 1 gives prior 5 and next 2, and pageIndex 5 gives prior 4
        // and next 1; with a single page, both links point to page 1.
        if (pageIndex != 1)
            priorIndex = pageIndex - 1;
        else
            priorIndex = pageCount;

        if (pageIndex != pageCount)
            nextIndex = pageIndex + 1;
        else
            nextIndex = 1;

        firstPage = sprbi.a (System.IO.Path.GetFileName (fileName), 1, 2);
        priorPage = sprbi.a (System.IO.Path.GetFileName (fileName), priorIndex, 2);
        nextPage = sprbi.a (System.IO.Path.GetFileName (fileName), nextIndex, 2);
        lastPage = sprbi.a (System.IO.Path.GetFileName (fileName), pageCount, 2);
        // Any lines the caller left in the collection are discarded.
        lines.Clear ();

        // isInline only moves one extra line: it goes first when false and last when true.
        if (!isInline)
            lines.Add (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key));

        lines.Add (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key));
        lines.Add (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key));

        if (showTitle)
            lines.Add (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), System.IO.Path.GetFileName (fileName), title));

        lines.Add (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), firstPage, firstText));
        lines.Add (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), priorPage, priorText));
        pageFile = string.Empty;
        pageText = string.Empty;

        // Pages 1 to 9 go through a format string while 10 and up use plain ToString. With
        // pageCount 0, no page entries are added and the last link is built for page 0.
        for (int page = 1; page <= pageCount; page++) {
            if (page >= 10)
                pageText = page.ToString ();
            else
                pageText = string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), page);

            // The current page gets a one-argument entry with no target file, while every other
            // page gets its file and text.
            if (page == pageIndex) {
                lines.Add (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), pageText));
            } else {
                pageFile = sprbi.a (System.IO.Path.GetFileName (fileName), page, 2);
                lines.Add (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), pageFile, pageText));
            }
        }

        lines.Add (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), nextPage, nextText));
        lines.Add (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), lastPage, lastText));
        lines.Add (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key));
        lines.Add (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key));

        if (isInline)
            lines.Add (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key));
    }

    public void a (string text)
    {
        h (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 15), text));
    }

    public void d (string text)
    {
        h (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 11), text));
    }

    public void c (string text)
    {
        h (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 2), text));
    }

    public void e (string text)
    {
        h (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 17), text));
    }

    public void a (int first, int second, int third, string path)
    {
        int key = 4;

        // Both branches take their format from key 4; path is passed as a fourth argument only
        // when it names an existing file.
        if (!System.IO.File.Exists (path)) {
            h (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key), first, second, third));
            return;
        }

        string format = Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", key);
        object[] args = new object [] { first, second, third, path };
        h (string.Format (format, args));
    }

    public void f (string text)
    {
        h (string.Format (Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b ("", 19), text));
    }
}
