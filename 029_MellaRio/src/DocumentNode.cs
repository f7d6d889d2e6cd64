/*
 * Tree node holding an optional parent link, a child list created on first insert, a raw byte
 * payload and an OperandKind2 tag, plus a WorkbookContext given at construction. The paired Name,
 * Parent, Children, Payload and Kind methods read and replace fields without checks.
 */
using System.Collections;

class DocumentNode
{
    private WorkbookContext context;
    private string name;
    internal string Title;
    private DocumentNode parent;
    private ArrayList children;
    private byte[] payload;
    private OperandKind2 kind = OperandKind2.Value;
    internal int Index;

    internal DocumentNode()
    {
    }

    internal DocumentNode(WorkbookContext context)
    {
        this.context = context;
    }

    internal bool HasPayloadMarker()
    {
            if (payload != null)
            {
                // Only the first byte is inspected, and a null payload reports false.
                return payload[0] == 22;
            }
            return false;
        }

    internal void AddChild(DocumentNode child)
    {
        // Because the list is created on first insert, Children() returns null for a node that was
        // never given children.
        if (children == null)
        {
            children = new ArrayList();
        }
        children.Add(child);
        child.parent = this;
    }

    internal void AddChildren(DocumentNode[][] nodes)
    {
        if (children == null)
        {
            children = new ArrayList();
        }
        // The jagged array goes in as a single element and its nodes get no parent link, so the
        // list can hold both DocumentNode and DocumentNode[][] entries.
        children.Add(nodes);
    }

    internal string Name()
    {
            return name;
    }

    internal void Name(string value)
    {
            name = value;
    }

    internal DocumentNode Parent()
    {
            return parent;
    }

    internal void Parent(DocumentNode value)
    {
            parent = value;
    }

    internal ArrayList Children()
    {
            return children;
    }

    internal void Children(ArrayList value)
    {
            children = value;
    }

    internal byte[] Payload()
    {
            return payload;
    }

    internal void Payload(byte[] value)
    {
            payload = value;
    }

    internal OperandKind2 Kind()
    {
            return kind;
        }

    internal void Kind(OperandKind2 value)
    {
            kind = value;
        }
}
