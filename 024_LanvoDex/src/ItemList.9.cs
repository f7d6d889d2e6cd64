/*
 * Collects Element2 items in insertion order and passes itself to a visitor for double dispatch.
 */
using System.Collections;

internal class ItemList : Snapshot
{
    private ArrayList items = new ArrayList();

    public void AddItem(Element2 item)
    {
        this.items.Add(item);
    }

    /// <summary>
    /// Returns the internal list itself, so callers' changes alter this instance.
    /// </summary>
    public ArrayList Items
    {
        get
        {
            return this.items;
        }
    }

    public override void AcceptVisitor(Visitor visitor)
    {
        visitor.Visit(this);
    }
}
