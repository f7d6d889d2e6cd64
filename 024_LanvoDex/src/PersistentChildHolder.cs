/*
 * Holds one child record and hands binary reading and writing to it; on read, it first peeks at a
 * record type so the subclass can set state before the child reads.
 */
using System.IO;

internal abstract class PersistentChildHolder : RecordBase
{
	private RecordBase child;

	internal RecordBase Child
	{
		get
		{
			return child;
		}
		set
		{
			child = value;
		}
	}

	protected abstract void ApplyState(int recordType);

	protected override void Deserialize(BinaryReader reader)
	{
		// ApplyState runs before the child is used, so it can assign Child from the peeked type.
		ApplyState(PeekRecordType(reader));
		child.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Serialize(BinaryWriter writer)
	{
		if (child != null)
		{
			child.__n06de973bb45531d52cdbd483(writer);
		}
	}

	private static int PeekRecordType(BinaryReader reader)
	{
		RecordHeader4 header = new RecordHeader4();
		header.__n5feceb66ffc86f38d952786c(reader);
		// Moves the stream back eight bytes after the header read, so reading continues from the
		// earlier position.
		reader.BaseStream.Position -= 8L;
		return header.yll();
	}
}
