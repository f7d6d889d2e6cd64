using System;
using LanvoDex.General.Paper.Dom;

/// <summary>Document fragment node.</summary>
internal class FragmentNode : DomNode2
{
    protected internal FragmentNode(DomNode ownerDocument)
    {
        if (ownerDocument == null)
        {
            throw new ArgumentException();
        }

        base.SetParentNode((DomNode2)ownerDocument);
    }

    public override string NodeName
    {
        get
        {
            return GetOwnerDocument().FragmentNodeName;
        }
    }

    public override NodeType GetNodeType()
    {
        return NodeType.DocumentFragment;
    }

    public override DomNode2 CloneNode(bool deep)
    {
        FragmentNode fragment = GetOwnerDocument().CreateNodeIterator();
        return fragment;
    }
}
