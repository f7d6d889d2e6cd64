/*
 * Captures the writer position each time it is written and emits a list of offsets relative to
 * that position. An empty list produces a 4-byte body of zero. SetOffsets must be called before
 * WriteTo.
 */
using System.Collections;

internal class OffsetTable : PacketBase
{
	private ArrayList offsets;

	private long position;

	internal long GetTimestamp()
	{
		return position;
	}

	internal OffsetTable()
	{
		Tag(215);
	}

	internal void SetOffsets(ArrayList value)
	{
		offsets = value;
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		position = writer.GetPosition();
		if (offsets.Count > 0)
		{
			Size((short)(2 * offsets.Count));
			writer.Write(Tag());
			writer.Write(Size());
			int count = offsets.Count;
			for (int i = 0; i < count; i++)
			{
				// The list entries are unboxed as uint, so any other boxed type throws
				// InvalidCastException.
				uint num = (uint)offsets[i];
				if (i == 0)
				{
					// The first entry is written as its 4-byte distance back from the captured
					// position.
					writer.Write((uint)position - num);
				}
				else if (i > 1)
				{
					writer.Write((ushort)(num - (uint)offsets[i - 1]));
				}
			}
		}
		else
		{
			writer.Write(Tag());
			writer.WriteInt16(4);
			writer.Write(0);
		}
	}
}
