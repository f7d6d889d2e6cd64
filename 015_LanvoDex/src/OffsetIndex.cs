/// <summary>
/// Keeps a compacted copy of another LocaTable's offset list, in which only the entries whose
/// indices the attached wrapper's Buffer contains take up space. Attach subscribes this index to
/// add, remove and clear events, and each event only marks it dirty. Reading Offsets then rebuilds
/// the list lazily from the source.
/// </summary>
internal class OffsetIndex : LocaTable, 
IItemAddedListener, IClearWatcher, 
IItemRemovedObserver
{
private SyncedPageWrapper   wrapper;
private object              syncRoot = new object();
private bool                dirty;
private int                 changeCount;
private LocaTable.OffsetList offsets;
private LocaTable           source;

public
OffsetIndex         (LocaTable A_0) : base(A_0.Font, 0u, 0u, 0u)
{
	// Starts with one zero per source offset, so the count matches the source before any rebuild.
	offsets = new LocaTable.OffsetList(A_0.Offsets.Count);
	for (        int           index = 0;
        index < A_0.Offsets.Count;
        index++)
		offsets.AddInt(0);
	source = A_0;
}

internal void
Attach              (SyncedPageWrapper A_0)
{
	wrapper = A_0;
	A_0.GetSubscribers().Listeners.Add(this);
	A_0.GetSubscribers().Observers.AddObserver(this);
	A_0.GetSubscribers().Watchers.Add(this);
}

internal override
LocaTable.OffsetList Offsets
{
	get
	{
	RecalculateOffsets();
	return offsets;
	}
}

private void
RecalculateOffsets  ()
{
	uint offset;
	int index;
	uint start;
	uint length;

	if (!dirty)
		return;

	lock (syncRoot)
	{
		if (!dirty)
			return;

		// Snapshots the counter so that an event arriving mid-rebuild leaves dirty set and forces
		// another pass.
		int seenChanges = System.Threading.Volatile.Read(ref changeCount);
		offset = 0;
		for (        index = 0;
		             index < offsets.Count;
		             index++) {
			// Each entry gets the summed lengths of earlier kept entries; e.g. source 0,10,25,40
			// with Buffer holding 0 and 2 gives 0,10,10,25.
			offsets.zzv(index, offset);
			if (wrapper.Buffer.Contains(index)) {
				start = source.Offsets.zzv(index);
				length = source.Offsets.zzv(index + 1) - start;
				offset += length;
			}
		}
		if (System.Threading.Volatile.Read(ref changeCount) == seenChanges)
			dirty = false;
	}
}

public void
__n5feceb66ffc86f38d952786c(object A_0, ItemEventArgs A_1)
{
	// Counting before setting the flag lets a running rebuild notice this change.
	System.Threading.Interlocked.Increment(ref changeCount);
	dirty = true;
}

public void
__n5feceb66ffc86f38d952786c(object A_0)
{
	System.Threading.Interlocked.Increment(ref changeCount);
	dirty = true;
}

public
void
HandleChanged  (object A_0, ItemEventArgs A_1)
{
	System.Threading.Interlocked.Increment(ref changeCount);
	dirty = true;
}

void IItemAddedListener.Report(object sender, ItemEventArgs e)
{
	__n5feceb66ffc86f38d952786c(sender, e);
}

void IItemRemovedObserver.Report(object sender, ItemEventArgs e)
{
	HandleChanged(sender, e);
}

void IClearWatcher.Report(object sender)
{
	__n5feceb66ffc86f38d952786c(sender);
}
}
