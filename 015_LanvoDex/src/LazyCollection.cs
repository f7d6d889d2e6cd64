/// <summary>
/// On the first Snapshot call, builds one item set from clones of every entry's source items, each
/// clone tagged with that entry's group. Later calls return the cached set. Double-checked locking
/// on the built flag lets only one thread do the build. Entries added after that first call never
/// appear in the snapshot.
/// </summary>
internal class LazyCollection : Canvas2
{
	private EntryStore entries;

	private bool built;

	private object syncRoot = new object();

	public LazyCollection()
	{
		entries = new EntryStore();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public EntryStore Entries()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ItemSet Snapshot()
	{
		if (!built)
		{
			lock (syncRoot)
			{
				if (!built)
				{
					ItemSet itemSet = new ItemSet();
					foreach (ItemEntry entry in Entries())
					{
						ItemGroup group = entry.GetGroup();
						foreach (Item item in entry.GetSource().GetContent().GetItems())
						{
							Item copy = (Item)item.Clone();
							copy.SetGroup(group);
							itemSet.GetItems().Add(copy);
						}
					}
					cachedSnapshot = itemSet;
					built = true;
				}
			}
		}
		return cachedSnapshot;
	}
}
