/// <summary>
/// Behaves as a text node: it reports the Text node type and takes its node name from the owner
/// document. Its data can be split at an offset, checked for whitespace-only content, or replaced
/// by swapping in a new node created by the owner document. The node must have a parent before
/// SplitText, AddChildText or SetText is called.
/// </summary>
internal class EntityReferenceNode : NodeBase
{
    internal EntityReferenceNode(string name)
        : this(name, (DocumentNode)null)
    {
    }

    protected internal EntityReferenceNode(string name, DocumentNode ownerDocument)
        : base(name, ownerDocument)
    {
    }

    public EntityReferenceNode SplitText(int offset)
    {
        // Characters from offset to the end move to a new node. For example, with length 10 and
        // offset 4, count is 6: characters 4 to 9 go to the new node, and this node keeps 0 to 3.
        int count = GetLength() - offset;
        string tail = SubstringData(offset, count);
        DeleteData(offset, count);
        EntityReferenceNode node = OwnerDocument().CreateEntityReference(tail);
        // The new node holding the tail is placed before this node in the parent.
        ParentNode().InsertBefore(node, this);
        return node;
    }

    public bool IsBlank()
    {
        string data = GetData();
        for (int i = 0; i < data.Length; i++)
        {
            if (!char.IsWhiteSpace(data[i]))
            {
                return false;
            }
        }
        return true;
    }

    public string Content()
    {
        return GetTextContent();
    }

    public EntityReferenceNode AddChildText(string text)
    {
        CheckReadOnly();
        // Parent and next sibling are saved before removal so the replacement can go back into the
        // same position.
        DomNode parent = ParentNode();
        DomNode next = NextSibling();
        ParentNode().RemoveChild(this);
        // Null or empty text leaves this node removed and adds nothing in its place.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        EntityReferenceNode node = parent.OwnerDocument().CreateEntityReference(text);
        if (next == null)
        {
            parent.AppendChild(node);
        }
        else
        {
            parent.InsertBefore(node, next);
        }
        return node;
    }

    public override string NodeName()
    {
        return OwnerDocument().TextNodeName;
    }

    public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
    {
        return LanvoDex.General.Paper.Dom.NodeType.Text;
    }

    /// <summary>
    /// The deep flag is ignored; only the data is copied into a new node.
    /// </summary>
    public override DomNode CloneNode(bool deep)
    {
        return OwnerDocument().CreateEntityReference(GetData());
    }

    public override string GetText()
    {
        return GetData();
    }

    public override string GetTextContent()
    {
        return GetText();
    }

    public override void SetText(string value)
    {
        // This replaces the node in its parent instead of changing its data, so this instance ends
        // up detached.
        AddChildText(value);
    }

    public override string GetInnerText()
    {
        return GetRawText();
    }

    public override string DescribeNode()
    {
        return base.DescribeNode();
    }
}
