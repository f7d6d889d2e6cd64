/*
 * Holds a rectangle that starts out as RectangleF.Empty; Accept passes hos() and that rectangle to
 * the visitor, then hands the visitor to each child item, then ends with the visitor's closing
 * call.
 */
using System.Drawing;

internal partial class BoundedElement : spr321
{

    internal BoundedElement(spr3886 owner)
        : base(owner)
    {
        bounds = RectangleF.Empty;
    }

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

    internal override void Accept(spr773 visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(hos(), Bounds);
        foreach (spr321 item in this)
        {
            item.__n5feceb66ffc86f38d952786c(visitor);
        }
        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
