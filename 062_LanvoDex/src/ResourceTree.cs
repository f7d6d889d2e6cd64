/*
 * Builds a document outline as a tree of OutlineNode objects under a fixed root and writes it out.
 * InsertNode places each new node relative to the last one inserted, using page indexes to choose
 * the nesting. WriteNodes then emits the root entry followed by its top-level nodes.
 */
using LanvoDex.Actions;

internal class ResourceTree
{
    private FontContext2 context;
    private OutlineNode root;
    /// <summary>
    /// Last inserted node; each InsertNode call starts its placement from here.
    /// </summary>
    private OutlineNode current;

    internal ResourceTree(FontContext2 context)
    {
        this.context = context;
        // The root's page index of -1 is below any page index of zero or more, so the upward climb
        // in InsertNode stops at the root at the latest.
        this.root = new OutlineNode(this.context, PdfNamedAction.DecryptString("", 6), -1, null, true);
        this.current = this.root;
    }

    internal void InsertNode(string title, int pageIndex, IndexedPoint destination, bool isOpen)
    {
        OutlineNode node = new OutlineNode(this.context, title, pageIndex, destination, isOpen);
        // A higher page index nests under the current node, an equal one becomes its sibling, and
        // a lower one climbs to the first ancestor with a lower index. For example, pages 0, 2, 2,
        // 1 put 0 under the root, both 2s under 0, and 1 under 0.
        if (node.PageIndex > this.current.PageIndex)
        {
            this.current.AddChild(node);
        }
        else if (node.PageIndex >= this.current.PageIndex)
        {
            this.current.Parent.AddChild(node);
        }
        else
        {
            while (this.current.PageIndex >= node.PageIndex)
            {
                this.current = this.current.Parent;
            }
            this.current.AddChild(node);
        }
        this.current = node;
    }

    internal void WriteNodes(CrossReferenceWriter writer)
    {
        // The root dictionary refers to the first and last top-level nodes only when they exist.
        writer.RecordObjectOffset(this.root);
        writer.WriteDelimiter();
        writer.WriteKeyValue(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9));
        if (this.root.FirstChild != null)
        {
            writer.WriteKeyValue(PdfNamedAction.DecryptString("", 9), this.root.FirstChild.get_ResourceKey());
        }
        if (this.root.LastChild != null)
        {
            writer.WriteKeyValue(PdfNamedAction.DecryptString("", 9), this.root.LastChild.get_ResourceKey());
        }
        writer.WriteSeparator();
        writer.WriteXrefHeader();
        // Walks the top-level nodes through Next; any descendants are left to each node's own
        // Write.
        OutlineNode node = this.root.FirstChild;
        while (node != null)
        {
            node.Write(writer);
            node = node.Next;
        }
    }

    internal bool IsEmpty()
    {
        return this.root.FirstChild == null;
    }

    internal string GetRootKey()
    {
        return this.root.get_ResourceKey();
    }
}
