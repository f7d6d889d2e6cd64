/*
 * Abstract record whose content is one child record. Reading peeks at the next header to pass its
 * level to SetLevel, then lets the child read. Child must be set before reading; writing skips a
 * null Child.
 */
using System.IO;

internal abstract class ChildRecordBase : RecordBase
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

	protected abstract void SetLevel(int level);

	protected override void ReadContent(BinaryReader reader)
	{
		SetLevel(PeekLevel(reader));
		child.Read(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		if (child != null)
		{
			child.Write(writer);
		}
	}

	private static int PeekLevel(BinaryReader reader)
	{
		ClientData header = new ClientData();
		header.Read(reader);
		// Rewind past the header just read, so the child reads its header itself and the stream
		// position is unchanged.
		reader.BaseStream.Position -= 8L;
		return header.GetLevel();
	}
}
