using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class FormatRecord : SerializableBase
{
	private long value;

	private RecordData record;

	public FormatRecord()
	{
		record = new RecordData();
	}

	/// <summary>
	/// The size, in bytes, of the original sprm once written out.
	/// </summary>
	internal long Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}

	/// <summary>
	/// The operand(s) for the original sprm.
	/// </summary>
	internal RecordData Record
	{
		get
		{
			return record;
		}
		set
		{
			record = value;
		}
	}

	protected override void Read(BinaryReader stream)
	{
		if (2 != stream.ReadByte())
		{
			throw new Exception("Invalid size argument read, must be 2 bytes, got ");
		}

		Value = PrimitiveIO.ReadUInt32(stream);
		Record = new RecordData(Value);
		Record.Deserialize(stream);
	}

	protected override void Write(BinaryWriter stream)
	{
		if (Record == null)
		{
			throw new Exception("No backing bytes supplied");
		}

		stream.Write((byte)2);
		PrimitiveIO.Write(stream, Value);
		Record.Serialize(stream);
	}
}
