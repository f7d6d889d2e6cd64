using System.Collections;

internal class EntryList : CollectionBase
{
	internal EntryList(FormulaCell3 host)
	{
		this.host = host;
	}

	internal void AppendFrom(EntryList source, PropertyBag properties, int rowOffset, int columnOffset)
	{
		WorkbookContext sourceContext = source.host.GetContext();
		WorkbookContext targetContext = this.host.GetContext();
		this.requireUnique = source.requireUnique;
		for (int i = 0; i < source.Count; i++)
		{
			CellValue3 sourceEntry = source[i];
			CellValue3 entry = new CellValue3(this.host);
			entry.Rebuild(sourceEntry, sourceContext, targetContext, properties, rowOffset, columnOffset);
			this.InnerList.Add(entry);
		}
	}

	public CellValue3 this[int index]
	{
		get
		{
			return (CellValue3)this.InnerList[index];
		}
	}

	internal void AddEntry(CellValue3 entry)
	{
#if MELLARIO_UNSETTLED_VALUEKIND3_NAME
		if (this.requireUnique && (entry.Kind() == ValueKind3.Name || entry.Kind() == ValueKind3.Label))
		{
			throw new CriteriaException(StatusCode.InvalidArgument, "Wrong dName,dName must be unique.");
		}
#endif
		this.InnerList.Add(entry);
	}

	public int AddNamedEntry(ValueKind3 kind, string text)
	{
		CellValue3 value = new CellValue3(this.host, kind, text);
		this.InnerList.Add(value);
		return this.Count - 1;
	}

	internal FormulaCell3 host;

	internal bool requireUnique = false;
}
