/*
 * Object list whose indexer casts each item to CodeEntry, giving null for other types.
 */
using System.Collections.Generic;


internal class ObjectList : List<object>
{
    internal new CodeEntry this[int index]
    {
        get
        {
            return base[index] as CodeEntry;
        }
        set
        {
            base[index] = value;
        }
    }
}
