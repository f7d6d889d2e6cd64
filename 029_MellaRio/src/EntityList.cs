/*
 * Wraps ArrayList with an indexer that reads and writes RecordTableSerializer elements.
 */
using System.Collections;

internal class EntityList : ArrayList
{
    public new RecordTableSerializer this[int index]
    {
        get
        {
            // An element of any other type reads back as null instead of throwing.
            return base[index] as RecordTableSerializer;
        }
        set
        {
            base[index] = value;
        }
    }
}
