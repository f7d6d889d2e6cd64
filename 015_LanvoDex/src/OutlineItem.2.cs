/// <summary>
/// Builds a tree of outline entries whose children form doubly linked sibling lists, and writes
/// each entry followed by its children. AddChild appends at the tail and sets Parent, Previous and
/// Next, which WriteTo later emits as references by IdText. The count written for an entry with
/// children is positive when IsOpen is set and negative otherwise.
/// </summary>
internal class OutlineItem : PdfResource
{
    internal string Title;
    internal int Index;
    internal IndexedPoint Destination;
    internal OutlineItem Parent;
    internal OutlineItem Previous;
    internal OutlineItem Next;
    internal OutlineItem First;
    internal OutlineItem Last;
    internal bool IsOpen;

    internal OutlineItem(PdfPageContext context, string title, int index, IndexedPoint destination, bool isOpen)
        : base(context)
    {
        Title = title;
        Index = index;
        Destination = destination;
        IsOpen = isOpen;
    }

    public override void WriteTo(PdfWriter writer)
    {
        writer.agnq((PdfResource)this);
        writer.aabh();
        writer.aabb(LanvoDex.Actions.PdfNamedAction.b("", 6), Title);
        // Parent is dereferenced without a check, so it must be set, for example through AddChild,
        // before writing.
        writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", 6), Parent.IdText);
        if (Previous != null)
        {
            writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", 6), Previous.IdText);
        }
        if (Next != null)
        {
            writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", 6), Next.IdText);
        }
        if (First != null)
        {
            writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", 6), First.IdText);
        }
        if (Last != null)
        {
            writer.aabd(LanvoDex.Actions.PdfNamedAction.b("", 6), Last.IdText);
        }
        // The count is written only for entries that have children.
        if (First != null)
        {
            int count = GetCount();
            writer.aabc(LanvoDex.Actions.PdfNamedAction.b("", 6), count);
        }
        writer.aabf(LanvoDex.Actions.PdfNamedAction.b("", 6));
        Destination.sgm((DataWriter2)writer);
        writer.aabi();
        writer.agnr();
        // Children are written after this entry's object is closed, recursively, so each subtree
        // follows its root in sibling order.
        OutlineItem current = First;
        while (current != null)
        {
            current.WriteTo(writer);
            current = current.Next;
        }
    }

    internal void AddChild(OutlineItem child)
    {
        if (First == null)
        {
            First = child;
        }
        else
        {
            // Last is non-null here because First and Last are set together, and the old tail and
            // the new child are linked in both directions.
            Last.Next = child;
            child.Previous = Last;
        }
        Last = child;
        child.Parent = this;
    }

    /// <summary>
    /// Counts direct children only: three children give 3 when open and -3 when closed.
    /// </summary>
    private int GetCount()
    {
        int count = 0;
        OutlineItem current = First;
        while (current != null)
        {
            count++;
            current = current.Next;
        }
        if (IsOpen)
        {
            return count;
        }
        return -count;
    }
}
