/*
 * Holds Type1ParsedObject items in order; the indexer casts each stored item back, and
 * AppendObject adds at the end.
 */
using System.Collections;

internal class ParsedObjectList : CollectionBase
{
	public ParsedObjectList()
    {
    }

    public Type1ParsedObject this[int A_0]
    {
        get
        { return (Type1ParsedObject) List[A_0]; }
        set
        { List[A_0] = value; }
    }

    public void AppendObject(Type1ParsedObject A_0)
    {
        List.Add(A_0);
    }
}
