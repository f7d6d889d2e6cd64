/// <summary>
/// Collection narrowed to ellania records, stored through the base sprg1 list.
/// </summary>
internal class TypedRecordCollection : RecordCollection
{
    public TypedRecordCollection(sprf9 parent) : base(parent)
    {
    }

    public int Add(ellania record)
    {
        return base.Add((sprg1)record);
    }

    public void Insert(int index, ellania record)
    {
        base.Insert(index, record);
    }

    public new ellania this[int index]
    {
        get
        {
            // Entries that are not ellania read back as null.
            return base[index] as ellania;
        }
        set
        {
            base[index] = value;
        }
    }
}
