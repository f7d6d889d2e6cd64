/// <summary>
/// Record collection
/// </summary>
internal class RecordCollection2 : ObjectCollection
{
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="writer"></param>
    public RecordCollection2(WorkbookWriter writer): base(writer)
	{
		
	}

    /// <summary>
    /// Return the length of all the records in the collection
    /// </summary>
    /// <returns></returns>
    protected virtual int ComputeSize()
    {
        int len = 0;
        int i = 0;
        while ( i < GetCount())
        {
            len += this[i].TotalLength;
            i++;
        }
        return len;
    }
    

    /// <summary>
    /// Append a record object
    /// </summary>
    /// <param name="record"></param>
    /// <returns></returns>
    public int AddRecord(BiffRecord record)
	{
		return base.Add(record);
	}

    /// <summary>
    /// Insert a record object
    /// </summary>
    /// <param name="index"></param>
    /// <param name="record"></param>
	public void SetRecord(int index, BiffRecord record)
	{
		base.Insert(index, record);
	}

    /// <summary>
    /// Pass all the records to a stream
    /// </summary>
    /// <param name="o"></param>
    public void WriteRecords(TransferStream o)
    {
        foreach (BiffRecord record in this)
        {
            if (record != null)
            {
                record.Save(o);
            }
        }
    }

    /// <summary>
    /// Get or set the record at the index.
    /// </summary>
    public BiffRecord this[int index]
    {
        get { return base.Get(index) as BiffRecord; }
        set { base.Set(index, value); }
    }

    public int Size
    {
        get { return ComputeSize(); }
    }
}

internal class TypedRecordCollection : RecordCollection2
{
    public TypedRecordCollection(WorkbookWriter writer): base(writer)
	{
		
	}

    public int AddRecord(WindowRecord record)
    {
        return base.AddRecord((BiffRecord)record);
    }

    public void SetRecord(int index, WindowRecord record)
    {
        base.SetRecord(index, record);
    }


    public new WindowRecord this[int index]
    {
        get 
        {
            return base[index] as WindowRecord;
        }
        set
        {
            base[index] = value;
        }
    }
}
