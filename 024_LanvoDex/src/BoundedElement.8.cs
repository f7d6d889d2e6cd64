/*
 * Keeps a rectangle that starts empty. Write opens with a writer call taking hld() and these
 * bounds, writes each child to the same writer, and then makes a closing call.
 */
using System.Drawing;

internal partial class BoundedElement : spr296
{
    #region Properties
    internal RectangleF GetBounds()
    {
        return pcn;
    }

    internal void SetBounds(RectangleF value)
    {
        pcn = value;
    }
    #endregion

    #region Constructor
    internal BoundedElement(spr3771 owner)
        : base(owner)
    {
        pcn = RectangleF.Empty;
    }
    #endregion

    #region Methods
    internal override void Write(spr741 writer)
    {
        writer.__n5feceb66ffc86f38d952786c(hld(), GetBounds());
        // Children are written between the opening and closing calls, so they are nested inside
        // this element's output.
        foreach (spr296 child in this)
        {
            child.__n5feceb66ffc86f38d952786c(writer);
        }
        writer.__ne7f6c011776e8db7cd330b54();
    }
    #endregion
}
