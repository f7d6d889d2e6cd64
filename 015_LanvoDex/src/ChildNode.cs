/*
 * Resolves its colour by asking the attached parent StyleNode, and returns ArgbColor.Empty when no
 * parent is attached. Attach is how the parent gets set. Clone gives the copy its own clone of the
 * parent rather than the same parent object.
 */
using System;
using System.Runtime.CompilerServices;

internal class ChildNode : FillBase, IParentable
{
    private StyleNode parent;

    [SpecialName]
    public StyleNode Parent()
    {
        return this.parent;
    }

    [SpecialName]
    public void Parent(StyleNode value)
    {
        this.parent = value;
    }

    protected override ArgbColor Resolve(RenderContext context)
    {
        if (this.Parent() != null)
        {
            return this.Parent().Resolve(context, null);
        }
        return ArgbColor.Empty;
    }

    public override StyleNode Clone()
    {
        ChildNode clone = new ChildNode();
        if (this.Parent() != null)
        {
            // The copy gets a separately cloned parent, so a later Attach on either node leaves
            // the other's parent untouched.
            clone.Parent(this.Parent().Clone());
        }
        base.CopyTo(clone);
        return clone;
    }

    public override void Attach(StyleNode node)
    {
        this.Parent(node);
    }

    public ChildNode()
    {
    }
}
