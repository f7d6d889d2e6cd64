/*
 * Accepts only LeafNode children, throwing ArgumentException for any other child, and writes
 * itself by writing each leaf in enumeration order.
 */
using System;
using LanvoDex.Actions;

internal class LeafNodeList : ElementList3
{
    internal override void AddChild(ElementList3 child)
    {
      if (!(child is LeafNode))
        throw new ArgumentException(PdfNamedAction.DecryptString("", 14));
      base.AddChild(child);
    }

    internal override void WriteTo(ContentWriter writer)
    {
      foreach (LeafNode node in this)
        ((ElementList3) node).WriteTo(writer);
    }
}
