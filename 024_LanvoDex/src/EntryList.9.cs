internal partial class EntryList : ActionBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Entries()
    {
        return entries;
    }

    public EntryList()
    {
        entries = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Records are read one after another until the stream position reaches its length.
    /// </summary>
    protected override void ReadEntries(System.IO.BinaryReader reader)
    {
        // Any exception ends reading quietly; records already added are kept, and a record whose
        // Read throws is never added because Add comes after Read.
        try
        {
            while (true)
            {
                if (reader.BaseStream.Position == reader.BaseStream.Length)
                {
                    break;
                }

                ItemRecord record = new ItemRecord();
                record.Read(reader);
                Entries().Add(record);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Records are written in list order, the same order ReadEntries rebuilds them in; an element
    /// that is not an ItemRecord throws at the cast.
    /// </summary>
    protected override void WriteEntries(System.IO.BinaryWriter writer)
    {
        System.Collections.IEnumerator enumerator = Entries().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ItemRecord record = (ItemRecord)enumerator.Current;
                record.Write(writer);
            }
        }
        finally
        {
            // Disposing the enumerator in finally, when it supports IDisposable, does what a
            // foreach loop would do.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
