/*
 * Typed CollectionBase list of Type1Object. The indexer casts on get, so any other object stored
 * through IList throws InvalidCastException.
 */
using System.Collections;

internal class Type1ObjectList : CollectionBase
{
    public Type1Object this[int index]
    {
        get
        {
            return (Type1Object)List[index];
        }
        set
        {
            List[index] = value;
        }
    }

    public void Add(Type1Object item)
    {
        List.Add(item);
    }
}
