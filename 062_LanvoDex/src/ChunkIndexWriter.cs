/// <summary>
/// Builds an offset table parallel to the source table, where each entry starts at the running
/// total of source entry lengths for indices the attached proxy's encoding selects. Offsets are
/// recomputed lazily in GetOffsets and cached until a change notification marks them dirty. Attach
/// must run before GetOffsets, since recalculation reads the proxy.
/// </summary>
internal class ChunkIndexWriter : LocaTable, sprᾒ, spr᳴, sprᴂ
{
	private SyncedProxy proxy;

	private LocaTable.OffsetList offsets;

	private LocaTable sourceTable;

	private object syncRoot = new object();

	private bool dirty = true;

	private int changeCount;

	public ChunkIndexWriter(LocaTable A_0)
		: base(A_0.Source(), 0u, 0u, 0u)
	{
		// One zero per source entry, so the count matches the source table.
		offsets = new LocaTable.OffsetList(A_0.GetOffsets().GetCount());
		for (int i = 0; i < A_0.GetOffsets().GetCount(); i++)
		{
			offsets.AddOffset(0);
		}
		sourceTable = A_0;
	}

	internal void Attach(SyncedProxy A_0)
	{
		proxy = A_0;
		A_0.Target().knr.ᜁ(this);
		A_0.Target().kns.ᜁ(this);
		A_0.Target().knt.ᜁ(this);
	}

	internal override LocaTable.OffsetList GetOffsets()
	{
		RecalculateOffsets();
		return offsets;
	}

	private void RecalculateOffsets()
	{
		if (!dirty)
		{
			return;
		}
		lock (syncRoot)
		{
			if (!dirty)
			{
				return;
			}
			// If a notification arrives mid-loop, the counter differs and dirty stays set, forcing
			// another pass next call.
			int seenChanges = System.Threading.Volatile.Read(ref changeCount);
			uint offset = 0u;
			for (int i = 0; i < offsets.GetCount(); i++)
			{
				offsets.ᜀ(i, offset);
				if (proxy.Encoding().ᜀ(i))
				{
					offsets.ᜀ(i, offset);
					uint start = sourceTable.GetOffsets().ᜀ(i);
					// Source offsets 10 and 25 give length 15; unselected indices add nothing and
					// share the next start.
					uint length = sourceTable.GetOffsets().ᜀ(i + 1) - start;
					offset += length;
				}
			}
			if (System.Threading.Volatile.Read(ref changeCount) == seenChanges)
			{
				dirty = false;
			}
		}
	}

	public void Report(object A_0, ItemEventArgs A_1)
	{
		System.Threading.Interlocked.Increment(ref changeCount);
		dirty = true;
	}

	public void OnRemoved(object A_0)
	{
		System.Threading.Interlocked.Increment(ref changeCount);
		dirty = true;
	}

	public void OnUpdated(object A_0, ItemEventArgs A_1)
	{
		System.Threading.Interlocked.Increment(ref changeCount);
		dirty = true;
	}

	/// <summary>
	/// The explicit interface Report routes to OnUpdated, not the public Report.
	/// </summary>
	void sprᾒ.Report(object A_0, ItemEventArgs A_1)
	{
		OnUpdated(A_0, A_1);
	}
}
