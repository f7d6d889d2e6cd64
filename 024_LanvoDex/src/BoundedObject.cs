/*
 * Holds a rectangle, empty at construction, and presents the object to a visitor as one group:
 * BeginGroup with its tag and bounds, then each child element in enumeration order, then EndGroup.
 */
using System.Drawing;

internal partial class BoundedObject : ElementBase
{
    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    internal BoundedObject(ParentContext parent)
        : base(parent)
    {
        bounds = RectangleF.Empty;
    }

    internal override void Accept(Visitor visitor)
    {
        visitor.BeginGroup(GetTag(), Bounds);

        foreach (ElementBase element in this)
        {
            element.AcceptVisitor(visitor);
        }

        visitor.EndGroup();
    }
}
