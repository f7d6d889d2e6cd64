/*
 * Holds a RectangleF bounds that starts as Empty. Accept hands the visitor the result of hjf and
 * the bounds, has each child accept the same visitor, and then makes a final visitor call.
 */
using LanvoDex;
using System.Drawing;

internal partial class BoundedElement : Element
{
    internal RectangleF Bounds
    {
        get
        {
            return this.ozu;
        }
        set
        {
            this.ozu = value;
        }
    }

    internal BoundedElement(ParentContext parent) : base(parent)
    {
        this.ozu = RectangleF.Empty;
    }

    internal override void Accept(Visitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this.hjf(), this.Bounds);
        foreach (Element child in this)
        {
            child.__n5feceb66ffc86f38d952786c(visitor);
        }
        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
