using System;
using System.Collections;

internal class RecipientNode : MsgEntryBase, IRemoteEntity
{
	public RecipientNode()
	{
	}

	protected override void WriteEntries(IRangeCursor cursor, EntryDescriptor descriptor, ItemCollection items, CompoundStorage storage)
	{
		// Null and empty lists write nothing at all.
		if (items == null)
		{
			return;
		}
		if (items.Count <= 0)
		{
			return;
		}
		OutlookRecipient recipient = new OutlookRecipient();
		// Entries are written with the code page of the cursor, which must be a CodePageStore or
		// the cast throws.
		recipient.CodePageValue = ((CodePageStore)(object)cursor).CodePage;
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				EntryDescriptor entry = (EntryDescriptor)enumerator.Current;
				// Each entry is sent to the handler the recipient picks for that entry's key.
				IRemoteEntity entity = recipient.FindEntry(entry.__nef2d127de37b942baad06145());
				entity.Load(recipient, entry, storage);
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
		// A recipient left without entries is not written to the cursor.
		if (recipient.GetEntries().Count <= 0)
		{
			return;
		}
		cursor.Write(recipient, PropertyValue.DefaultKind, EntityVersion());
	}

	public override IRemoteEntity Clone()
	{
		return new RecipientNode();
	}

	public override string EntityName()
	{
		return "Recipient";
	}

	public override long EntityVersion()
	{
		return 9223372036854774806L;
	}
}
