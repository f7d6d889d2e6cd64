/*
 * Keeps a rectangle alongside its child elements and renders them as a group: BeginGroup gets
 * hkl() and the bounds, each child renders in enumeration order, then EndGroup closes the group.
 */
using System.Drawing;

internal class BoundedGroup : Element
{
    private RectangleF bounds;

    internal RectangleF GetBounds()
    {
        return bounds;
    }

    internal void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    internal BoundedGroup(Owner owner) : base(owner)
    {
        bounds = RectangleF.Empty;
    }

    internal override void Render(Visitor visitor)
    {
        visitor.BeginGroup(hkl(), GetBounds());
        foreach (Element child in this)
        {
            child.Render(visitor);
        }
        visitor.EndGroup();
    }
}
