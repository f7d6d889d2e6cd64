/*
 * Holds RecordEntry items in insertion order in an untyped list, exposing count, indexed read,
 * append and enumeration. Add accepts only RecordEntry, so the indexer's cast holds.
 */
using System.Collections;
internal class RecordEntryCollection
{
    #region Fields (1) 

    private readonly ArrayList entries = new ArrayList();

    #endregion

    #region Properties (1) 

    internal int Count
    {
        get
        {
            return entries.Count;
        }
    }

    #endregion

    #region Indexers (1) 

    public RecordEntry this[int index]
    {
        get
        {
            return (RecordEntry)entries[index];
        }
    }

    #endregion

    #region Internal Methods (1) 

    internal void Add(RecordEntry entry)
    {
        entries.Add(entry);
    }

    #endregion

    #region Public Methods (1) 

    public IEnumerator GetEnumerator()
    {
        return entries.GetEnumerator();
    }

    #endregion
}
