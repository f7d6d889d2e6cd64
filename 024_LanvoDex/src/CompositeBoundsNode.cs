/*
 * Holds a rectangle and reports it to a visitor, passing it with the result of hkq in one opening
 * call, then visiting each child, then making one closing call, so child visits fall between the
 * two.
 */
using System.Drawing;

internal partial class CompositeBoundsNode : ChildElement
{
    #region Function behaviors

    internal RectangleF Bounds
    {
        get
        {
            return pbz;
        }
        set
        {
            pbz = value;
        }
    }
    #endregion

    internal CompositeBoundsNode(ElementContext context)
        : base(context)
    {
        // Bounds stay empty until a caller sets them.
        pbz = RectangleF.Empty;
    }

    internal override void Accept(BoundsVisitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(hkq(), Bounds);
        foreach (ChildElement child in this)
        {
            child.__n5feceb66ffc86f38d952786c(visitor);
        }

        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
