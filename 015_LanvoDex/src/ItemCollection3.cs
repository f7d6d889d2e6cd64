/*
 * Holds a list of curves and passes itself to a visitor, which can reach the curves through Items.
 */
using System.Collections;

internal class ItemCollection3 : IDrawable
{
    private ArrayList items;

    public ItemCollection3()
    {
        items = new ArrayList();
    }
    public void AddItem(BezierCurve curve)
    {
        items.Add(curve);
    }
    /// <summary>
    /// Returns the live list, not a copy, so callers' changes alter this collection.
    /// </summary>
    public ArrayList Items
    {
        get { return items; }
    }
    public override void Accept(ElementVisitor2 visitor)
    {
        visitor.__n6f4b6612125fb3a0daecd279(this);
    }
}
