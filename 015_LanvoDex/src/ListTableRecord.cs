/*
 * Holds a list of FlagWord levels that is read from and written to a binary stream after a
 * two-byte header.
 */
using System.Collections;
using System.IO;

internal partial class ListTableRecord : SerializableBase
{
	internal ArrayList Levels
	{
		get
		{
			return akya;
		}
	}

	internal ushort Index
	{
		get
		{
			return akyb;
		}
		set
		{
			akyb = value;
		}
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		reader.ReadUInt16();
		// The level count comes from Index, not from the stream, so Index must be set before
		// reading.
		int count = akyb;
		while (count > 0)
		{
			FlagWord level = new FlagWord();
			level.Read(reader);
			akya.Add(level);
			count--;
		}
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		writer.Write((ushort)4);
		foreach (FlagWord item in Levels)
		{
			item.Write(writer);
		}
	}

	public ListTableRecord()
	{
		akya = new ArrayList();
	}
}
