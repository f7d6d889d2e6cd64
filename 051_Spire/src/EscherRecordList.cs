/*
 * Wraps an ArrayList of spraj records and offers add, insert, remove, lookup and enumeration in
 * stored order, with the indexer casting each entry back to spraj.
 */
using System.Collections;

internal class EscherRecordList : IEnumerable
{
    private ArrayList records = new ArrayList();

    public EscherRecordList()
    {
    }

    public IEnumerator GetEnumerator()
    {
        return this.records.GetEnumerator();
    }

    public int Add(spraj record)
    {
        return this.records.Add(record);
    }

    public void RemoveAt(int index)
    {
        this.records.RemoveAt(index);
    }

    public spraj GetFirst()
    {
        return this[0];
    }

    public int IndexOf(spraj record)
    {
        return this.records.IndexOf(record);
    }

    public void Insert(int index, spraj record)
    {
        this.records.Insert(index, record);
    }

    public spraj GetLast()
    {
        // On an empty list this reads index -1 and throws.
        return this[this.records.Count - 1];
    }

    public int Remove(spraj record)
    {
        // The index is read before removal so the caller gets the former position; an absent
        // record yields -1 and the removal does nothing.
        int result = this.IndexOf(record);
        this.records.Remove(record);
        return result;
    }

    public spraj this[int index]
    {
        get
        {
            return this.records[index] as spraj;
        }
        set
        {
            this.records[index] = value;
        }
    }

    public int Count
    {
        get
        {
            return this.records.Count;
        }
    }
}
