/*
 * Wraps each child of the source in an item bound to the given context, keeping their order, and
 * keeps the source's properties alongside.
 */
using System.Collections;

internal class ContentItemList : aid
{
    // Fields
    private readonly ArrayList items;
    private readonly sprᾀ properties;

    // Methods
    public ContentItemList(wu source, sprᲳ context)
    {
        this.properties = new sprᾀ(source.ᜂ());
        this.items = BuildItems(source, context);
    }

    public ArrayList Items()
    {
        return this.items;
    }

    public sprᵒ Properties()
    {
        return this.properties;
    }

    private static ArrayList BuildItems(wu source, sprᲳ context)
    {
        ArrayList list = new ArrayList();
        // sprḥ children become sprᰪ and bgo children become sprᶤ. sprᥣ children are copied into a
        // new sprḥ and wrapped as sprᰪ. Any other child is dropped.
        foreach (ex item in source.ᜁ())
        {
            if (item is sprḥ)
            {
                list.Add(new sprᰪ((sprḥ) item, context));
                continue;
            }
            if (item is bgo)
            {
                list.Add(new sprᶤ((bgo) item, context));
                continue;
            }
            if (item is sprᥣ)
            {
                sprḥ run = new sprḥ();
                run.ᜀ(item.ᜄ());
                run.ᜀ(((sprᥣ) item).ᜀ());
                list.Add(new sprᰪ(run, context));
            }
        }
        return list;
    }
}
