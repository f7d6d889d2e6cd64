/// <summary>
/// Stores LatentStyleEntry objects in an AttributeMap keyed by the int value of each entry's crp().
/// The BuiltInStyleId indexer casts the id to the same int key, while the int indexer goes through
/// qce.
/// </summary>
internal class PageCollection
{
    private AttributeMap entries = new AttributeMap();

    internal PageCollection Clone()
	{
		PageCollection t = (PageCollection)MemberwiseClone();
		// MemberwiseClone leaves the copy sharing this map, so a new map is filled with each
		// entry's cro() result.
		t.entries = new AttributeMap();
		for (int i = 0; i < entries.qbx(); ++i)
		{
			LatentStyleEntry p = (LatentStyleEntry)entries.qce(i);
			t.entries.qca(entries.qcb(i), p.cro());
		}
		return t;
	}

	internal void Add(LatentStyleEntry A_0)
	{
		entries.qbz((int)A_0.crp(), A_0);
	}

	internal void Clear()
	{
		entries.qcb();
	}

	internal LatentStyleEntry this[BuiltInStyleId A_0]
	{
		get
		{
			return (LatentStyleEntry)entries.qby((int)A_0);
		}
	}

	internal LatentStyleEntry this[int A_0]
	{
		get
		{
			return (LatentStyleEntry)entries.qce(A_0);
		}
	}

	internal int Count
	{
		get
		{
			return entries.qbx();
		}
	}
}
