/*
 * Collects PointQuad items in an ArrayList that GetItems exposes directly, and passes itself to
 * the given Dispatcher's Visit in Accept.
 */
using System.Collections;

internal partial class ObjectList : PathElement2
{
    private ArrayList items;

    public ObjectList()
    {
        this.items = new ArrayList();
    }

    public void Add(PointQuad A_0)
    {
        this.items.Add(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList GetItems()
    {
        return this.items;
    }

    public override void Accept(Dispatcher A_0)
    {
        A_0.Visit(this);
    }
}
