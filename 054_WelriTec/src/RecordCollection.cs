/*
 * Keeps an ordered ArrayList of Record2 objects and stores a clone of each record it is given
 * rather than the record itself; Resize trims from the end or pads with newly constructed records.
 */
using System.Collections;

internal class RecordCollection
{

    internal RecordCollection Copy()
    {
        RecordCollection copy = new RecordCollection();
        for (int i = 0; i < Count(); i++)
        {
            copy.Add(this[i].Clone());
        }
        return copy;
    }

    internal void Add(Record2 record)
    {
        AddCopies(record, 1);
    }

    internal void AddCopies(Record2 record, int copies)
    {

        for (int i = 0; i < copies; i++)
        {
            records.Add(record.Clone());
        }
    }

    internal void RemoveAt(int index)
    {

        records.RemoveAt(index);
    }

    internal void RemoveLast()
    {

        RemoveAt(Count() - 1);
    }

    internal void Resize(int count)
    {

        // For example, with 5 records Resize(3) gives an excess of 2 and removes the last two,
        // while Resize(7) gives -2 and the loop runs for -2 and -1, adding two.
        int excess = Count() - count;

        if (excess > 0)
        {
            for (int i = 0; i < excess; i++)
            {
                RemoveLast();
            }
        }
        else if (excess < 0)
        {
            for (int i = excess; i < 0; i++)
            {
                Add(new Record2());
            }
        }
    }

    internal Record2 this[int index]
    {
        get
        {
            return (Record2)records[index];
        }
    }

    internal int Count()
    {

        return records.Count;
    }

    private readonly ArrayList records = new ArrayList();
}
