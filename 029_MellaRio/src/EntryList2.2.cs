/*
 * ArrayList with a ListItem-typed indexer hiding the base one.
 */
using System.Collections;

internal class EntryList2:ArrayList
{
    public new ListItem this[int index]
    {
        get
        { return base[index] as ListItem; }
        set
        { base[index] = value; }
    }
}
