using System;
using System.Collections;

internal class NameNode : MsgEntryBase, IRemoteEntity
{
	public NameNode()
	{
	}

	protected override void WriteEntries(IRangeCursor cursor, EntryDescriptor descriptor, ItemCollection items, CompoundStorage storage)
	{
		// Null and empty lists write nothing.
		if (items == null)
		{
			return;
		}
		if (items.Count <= 0)
		{
			return;
		}
		NamedPropertyStore store = new NamedPropertyStore();
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				EntryDescriptor entry = (EntryDescriptor)enumerator.Current;
				// Each entry goes to the handler the store picks for its key.
				IRemoteEntity entity = store.FindEntry(entry.__nef2d127de37b942baad06145());
				entity.Load(store, entry, storage);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Unlike RecipientNode, the store is written even when no entries ended up in it.
		cursor.Write(store);
	}

	public override IRemoteEntity Clone()
	{
		return new NameNode();
	}

	public override string EntityName()
	{
		return "Name";
	}

	public override long EntityVersion()
	{
		return 9223372036854774805L;
	}
}
