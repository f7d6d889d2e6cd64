/*
 * Produces a colour by letting the subclass resolve a base colour from the theme. It then passes
 * that colour through each item in Items in list order, and finally through the optional extra
 * transform. The item list is created on first use and can be replaced or cloned into another
 * chain.
 */
using System.Collections;

internal abstract class ProcessChain : IHierarchy
{
    private ArrayList items;

    public abstract IHierarchy Parent();

    protected abstract ArgbColor Apply(DocumentTheme theme);

    public ArgbColor Process(DocumentTheme theme, IColorTransform transform)
    {
        ArgbColor color = Apply(theme);
        color = ApplyTransforms(color, transform);
        return color;
    }

    public virtual void Paint(IHierarchy target)
    {
    }

    public ArrayList Items()
    {
        // Created lazily, so Items never returns null, even after Children stored null.
        if (items == null)
        {
            items = new ArrayList();
        }
        return items;
    }

    ArrayList IHierarchy.Children()
    {
        return Items();
    }

    public void Children(ArrayList value)
    {
        items = value;
    }

    private ArgbColor ApplyTransforms(ArgbColor color, IColorTransform transform)
    {
        // Each item receives the previous item's output; an item that isn't an IColorTransform
        // makes the cast throw.
        foreach (IColorTransform item in Items())
        {
            color = item.GetBrush(color);
        }
        if (transform != null)
        {
            return transform.GetBrush(color);
        }
        return color;
    }

    protected void CopyItemsTo(ProcessChain target)
    {
        ArrayList list = new ArrayList(Items().Count);
        // The target gets a new list holding each item's Clone, so later edits to one list leave
        // the other alone; every item must be a PathTransformBase.
        foreach (PathTransformBase item in Items())
        {
            list.Add(item.Clone());
        }
        target.Children(list);
    }
}
