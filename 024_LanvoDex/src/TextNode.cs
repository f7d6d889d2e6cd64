internal class TextNode : DomNode2
{
    internal TextNode(string data) : this(data, null)
    {
    }

    protected internal TextNode(string data, DomDocument ownerDocument) : base(data, ownerDocument)
    {
    }

    public TextNode SplitAt(int offset)
    {
        int count = DataLength() - offset;
        string rest = SubstringData(offset, count);
        DeleteData(offset, count);
        TextNode node = OwnerDocument().CreateTextNode(rest);
        ParentNode().InsertBefore(node, this);
        return node;
    }

    public bool IsBlank()
    {
        string data = Data();
        for (int i = 0; i < data.Length; i++)
        {
            if (!char.IsWhiteSpace(data[i]))
            {
                return false;
            }
        }
        return true;
    }

    public string DisplayText()
    {
        return ToText();
    }

    public TextNode InsertAfter(string text)
    {
        TextNode node = null;
        EnsureWritable();
        DomNode parent = ParentNode();
        DomNode next = NextSibling();
        ParentNode().RemoveChild(this);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        node = parent.OwnerDocument().CreateTextNode(text);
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

    public override string Name()
    {
        return OwnerDocument().TextNodeName;
    }

    public override LanvoDex.General.Paper.Dom.NodeType NodeKind()
    {
        return LanvoDex.General.Paper.Dom.NodeType.Text;
    }

    public override DomNode CloneNode(bool deep)
    {
        return OwnerDocument().CreateTextNode(Data());
    }

    public override string Text()
    {
        return Data();
    }

    public override string ToText()
    {
        return Text();
    }

    public override void SetValue(string value)
    {
        InsertAfter(value);
    }

    public override string RawName()
    {
        return Name();
    }

    public override string Describe()
    {
        return base.Describe();
    }
}
