/// <summary>
/// Builds one node of a PDF outline tree, linked to its parent, siblings and first and last child;
/// AppendChild grows the tree at the end of a parent's child list. WriteContent writes this node's
/// dictionary, then writes each child in sibling order, so one call on a node writes its whole
/// subtree. It needs Parent and Destination set, because both are dereferenced without a null
/// check. GetChildCount supplies the child count, negated when the node is closed.
/// </summary>
internal class OutlineItem : PdfObject
{
    internal string Title;
    internal int Depth;
    internal StoredValue Destination = null;

    internal OutlineItem Parent = null;

    internal OutlineItem PreviousSibling = null;

    internal OutlineItem NextSibling = null;

    internal OutlineItem FirstChild = null;

    internal OutlineItem LastChild = null;

    internal bool IsOpen;

    internal OutlineItem(PdfDocument document, string title, int depth, StoredValue destination, bool isOpen) : base(document)
    {
        Title = title;
        Depth = depth;
        Destination = destination;
        IsOpen = isOpen;
    }

    public override void WriteContent(ContentWriter writer)
    {
        writer.BeginObject(this);
        writer.BeginDictionary();
        writer.WriteText(("" + '푿') + '\t', Title);

        writer.WriteReference(("" + '푿') + '\t', Parent.GetReference());
        if (PreviousSibling != null)
        {
            writer.WriteReference(("" + '푿') + '\t', PreviousSibling.GetReference());
        }
        if (NextSibling != null)
        {
            writer.WriteReference(("" + '푿') + '\t', NextSibling.GetReference());
        }
        if (FirstChild != null)
        {
            writer.WriteReference(("" + '푿') + '\t', FirstChild.GetReference());
        }
        if (LastChild != null)
        {
            writer.WriteReference(("" + '푿') + '\t', LastChild.GetReference());
        }
        // The count entry is written only for nodes that have children.
        if (FirstChild != null)
        {
            int count = GetChildCount();
            writer.WriteNumber(("" + '푿') + '\t', count);
        }
        writer.WriteName(("" + '푿') + '\t');
        Destination.WriteTo(writer);
        writer.EndDictionary();
        writer.EndObject();

        // Children are written after EndObject, so each one becomes its own object and not part of
        // this dictionary.
        OutlineItem child = FirstChild;
        while (child != null)
        {
            child.WriteContent(writer);
            child = child.NextSibling;
        }
    }

    internal void AppendChild(OutlineItem child)
    {
        if (FirstChild == null)
        {
            FirstChild = child;
        }
        else
        {
            LastChild.NextSibling = child;
            child.PreviousSibling = LastChild;
        }
        LastChild = child;
        child.Parent = this;
    }

    /// <summary>
    /// Counts only direct children by walking the sibling chain. For example, three children give 3
    /// when IsOpen is true and -3 when it is false.
    /// </summary>
    private int GetChildCount()
    {
        int count = 0;
        OutlineItem child = FirstChild;
        while (child != null)
        {
            count++;
            child = child.NextSibling;
        }
        if (!IsOpen)
        {
            return -count;
        }
        return count;
    }
}
