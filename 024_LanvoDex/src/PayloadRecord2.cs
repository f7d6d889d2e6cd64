/*
 * Wraps a payload record chosen by a numeric kind: setting Kind creates a fresh payload, and Read
 * and Write pass the stream straight to it.
 */
using System.Runtime.CompilerServices;

class PayloadRecord2 : RecordBase
{
	private ushort kind;

	private RecordBase payload;

	[SpecialName]
	internal ushort Kind()
	{
		return kind;
	}

	[SpecialName]
	internal void Kind(ushort A_0)
	{
		kind = A_0;
		// Kinds other than 1 to 4 leave payload null, so Read and Write then do nothing.
		payload = null;
		switch (kind)
		{
		case 2:
			payload = new IndexedRecord();
			break;
		case 1:
			payload = new SimpleRecord();
			break;
		case 3:
			payload = new Container();
			break;
		case 4:
			payload = new BrushBody();
			break;
		}
	}

	[SpecialName]
	internal RecordBase Payload()
	{
		return payload;
	}

	protected override void Read(System.IO.BinaryReader A_0)
	{
		if (Payload() != null)
		{
			Payload().ReadRecord(A_0);
		}
	}

	protected override void Write(System.IO.BinaryWriter A_0)
	{
		if (Payload() != null)
		{
			Payload().WriteRecord(A_0);
		}
	}
}
