/*
 * Document fragment node whose parent is set to its owner document when it is built. Its name
 * comes from the owner document's fragmentName field, and its kind is always DocumentFragment.
 * CloneNode returns whatever the owner document's CreateCursor gives, whether deep is true or
 * false.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class FragmentNode : DomNode
{
    protected internal FragmentNode(DocumentNode ownerDocument)
    {
        // A null owner document is rejected before any node state is set.
        if (ownerDocument == null)
        {
            throw new ArgumentException();
        }
        base.SetParentNode(ownerDocument);
    }

	public override string NodeName()
	{
		return OwnerDocument().fragmentName;
	}

	public override NodeType Kind()
	{
		return NodeType.DocumentFragment;
	}

    public override DomNode CloneNode(bool deep)
    {
        FragmentNode result = this.OwnerDocument().CreateCursor();
		return result;
    }
}
