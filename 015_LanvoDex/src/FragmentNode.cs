/*
 * Represents a document fragment tied to an owner document, which the base class stores as the
 * fragment's parent. The node name comes from that document, and cloning asks the document for a
 * new fragment.
 */
using System;
using LanvoDex.General.Paper.Dom;

/// <summary>Document fragment node.</summary>
internal class FragmentNode : DomNode2
{
    protected internal FragmentNode(DomDocument ownerDocument)
    {
        // A fragment cannot exist without an owner document, so null is rejected before the parent
        // link is set.
        if (ownerDocument == null)
        {
            throw new ArgumentException();
        }

        base.SetParentNode((DomNode2)ownerDocument);
    }

    public override string GetNodeName()
    {
        return GetOwnerDocument().FragmentNodeName;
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
