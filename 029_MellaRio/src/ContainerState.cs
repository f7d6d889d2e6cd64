/// <summary>
/// Holds per-item output state built from a FormulaCell3: the constructor uses the item's value
/// type to decide whether to build a writer and entry list, keep the formula bytes and take the
/// given state, and the other methods read those results.
/// </summary>
internal class ContainerState
{
	internal FormulaCell3 Item;

	internal EntryCollection5 Entries;

	internal FlagRecordWriter Writer;

	internal int Position;

	internal byte[] Payload;

	/// <summary>
	/// -1 means no state was taken; IsActive treats only 0 to 2 as active.
	/// </summary>
	internal int State = -1;

	internal ContainerState(int position, FormulaCell3 item, int state)
	{
		Position = position;
		Item = item;
		switch (item.ValueType)
		{
		case RecordKind.Texture:
		case RecordKind.Background:
			Initialize();
			State = state;
			return;
		// These three kinds leave Writer, Entries and Payload null and State at -1.
		case RecordKind.LinearGradient:
		case RecordKind.PathGradient:
		case RecordKind.PictureFill:
			return;
		}
		Initialize();
		Payload = item.FormulaBytes;
		if (Payload != null)
		{
			State = state;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsActive()
	{
		if (State > -1)
		{
			return State < 3;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFinished()
	{
		if (Entries != null)
		{
			return true;
		}
		switch (Item.ValueType)
		{
		case RecordKind.Texture:
		case RecordKind.Background:
			return false;
		default:
			return true;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ComputeLength()
	{
		int result = 4;
		if (Writer != null)
		{
			result += Writer.Size();
		}
		if (Entries != null)
		{
			result += 8 + FilterRecord.ComputeSize(Entries);
		}
		if (result > 4)
		{
			return result;
		}
		// When nothing is added to the 4-byte base the result is 6; a Writer of size 10 alone
		// gives 14.
		return 6;
	}

	private void Initialize()
	{
		if (Item.Encoder == null)
		{
			return;
		}
		Writer = new FlagRecordWriter(Item.Encoder);
		Entries = new EntryCollection5();
		Entries.Capture(Item.Encoder);
		// An empty capture is stored as null, which IsFinished and ComputeLength treat as absent.
		if (Entries.Count < 1)
		{
			Entries = null;
		}
	}
}
