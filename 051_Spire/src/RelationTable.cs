/// <summary>
/// Collection of SheetWriter pages. Pages can be added or inserted, and each is written to a stream
/// in collection order. TotalSize sums their GetSize values. The indexer casts with as, so an item
/// that is not a SheetWriter reads as null.
/// </summary>
internal class RelationTable : ObjectCollection
{
	public RelationTable(WorkbookWriter writer)
		: base(writer)
	{
	}

	public int AddPage(SheetWriter page)
	{
		return Add(page);
	}

	public void InsertPage(int index, SheetWriter page)
	{
		Insert(index, page);
	}

	public void VisitPages(TransferStream stream)
	{
		foreach (SheetWriter page in this)
		{
			page.Write(stream);
		}
	}

	public new SheetWriter this[int index]
	{
		get
		{
			return base[index] as SheetWriter;
		}
		set
		{
			base[index] = value;
		}
	}

	public int TotalSize
	{
		get
		{
			int num = 0;
			foreach (SheetWriter page in this)
			{
				num += page.GetSize();
			}
			return num;
		}
	}
}
