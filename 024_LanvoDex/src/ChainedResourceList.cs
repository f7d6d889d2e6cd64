/// <summary>
/// Builds a tree of PdfOutlineItem nodes under a fixed root and writes it out. InsertEntry places
/// each new item relative to the one inserted last by comparing their anau values, then makes the
/// new item current, so entries must arrive in order. WriteEntries writes the root, then emits the
/// top-level items along the anay chain starting at root.anaz.
/// </summary>
internal class ChainedResourceList
{
    private HostAdapterOwner host;
    private PdfOutlineItem root;
    private PdfOutlineItem current;

    internal ChainedResourceList(HostAdapterOwner owner)
    {
        this.host = owner;
        this.root = new PdfOutlineItem(this.host, "q", -1, null, true);
        this.current = this.root;
    }

    /// <summary>
    /// A greater anau nests the item under current, and an equal one makes it a child of
    /// current.anaw. A smaller one climbs the anaw links until an ancestor with a lower anau is
    /// found. For example, with values 1, 2, 2, 1 the second 2 joins the first 2's parent, and the
    /// last 1 climbs past the second 2 and the first 1.
    /// </summary>
    internal PdfOutlineItem InsertEntry(string title, int level, ChainOptions options, bool flag)
    {
        PdfOutlineItem content = new PdfOutlineItem(this.host, title, level, options, flag);
        if (content.anau > this.current.anau)
        {
            this.current.AddChild(content);
        }
        else if (content.anau >= this.current.anau)
        {
            this.current.anaw.AddChild(content);
        }
        else
        {
            while (this.current.anau >= content.anau)
            {
                this.current = this.current.anaw;
            }
            this.current.AddChild(content);
        }
        this.current = content;
        return content;
    }

    internal void WriteEntries(ContentWriter writer)
    {
        writer.akty(this.root);
        writer.adlq();
        writer.adlp("/GS{0} ", "gs");
        if (this.root.anaz != null)
        {
            writer.adlp("{0} ", this.root.anaz.IndexKey());
        }
        if (this.root.anba != null)
        {
            writer.adlp("{0} ", this.root.anba.IndexKey());
        }
        writer.adlo();
        writer.aktz();
        for (PdfOutlineItem content = this.root.anaz; content != null; content = content.anay)
        {
            content.Emit(writer);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEmpty()
    {
        return (this.root.anaz == null);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string HeadKey()
    {
        return this.root.IndexKey();
    }
}
