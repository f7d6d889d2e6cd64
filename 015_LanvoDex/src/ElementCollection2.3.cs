/*
 * Typed list of ElementItem over CollectionBase, whose indexer casts stored entries back to
 * ElementItem.
 */
using System.Collections;

internal class ElementCollection2 : CollectionBase
{
    public void Add(ElementItem item)
    {
        base.List.Add(item);
    }

    public ElementItem this[int index]
    {
        get
        {
            return (ElementItem)base.List[index];
        }
    }
}
