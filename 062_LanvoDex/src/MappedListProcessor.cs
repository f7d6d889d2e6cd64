/*
 * Appends to an integer list the lookup value of each item found as a key, placing the new values
 * after the originals.
 */
using System.Collections;

internal abstract class MappedListProcessor : ListProcessor
{
    private readonly Hashtable lookup;

    protected MappedListProcessor(Hashtable lookup)
    {
        this.lookup = lookup;
    }

    internal override void Process(ArrayList items)
    {
        // Mapped values are gathered first, because adding to an ArrayList while enumerating it
        // throws.
        ArrayList list = new ArrayList();
        foreach (int num in items)
        {
            if (this.lookup.ContainsKey(num))
            {
                list.Add(this.lookup[num]);
            }
        }
        foreach (int num2 in list)
        {
            items.Add(num2);
        }
    }
}
