/*
 * Reads and writes nine 16-bit values, keeping six in fields and treating three slots as fixed.
 */
using System.IO;


internal class MetricsRecord : RecordBase
{
	private ushort firstWord;

	private ushort secondWord;

	private ushort thirdWord;

	private short firstShort;

	private short secondShort;

	private short thirdShort;

	internal ushort FirstWord
	{
		get
		{
			return firstWord;
		}
		set
		{
			firstWord = value;
		}
	}

	/// <summary>
	/// SecondWord has no setter; it is set only by ReadFields and is otherwise 0.
	/// </summary>
	internal ushort SecondWord
	{
		get
		{
			return secondWord;
		}
	}

	internal ushort ThirdWord
	{
		get
		{
			return thirdWord;
		}
		set
		{
			thirdWord = value;
		}
	}

	internal short FirstShort
	{
		get
		{
			return firstShort;
		}
		set
		{
			firstShort = value;
		}
	}

	internal short SecondShort
	{
		get
		{
			return secondShort;
		}
		set
		{
			secondShort = value;
		}
	}

	internal short ThirdShort
	{
		get
		{
			return thirdShort;
		}
		set
		{
			thirdShort = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		// All reads use BinaryReader, so each value is two little-endian bytes and a record takes
		// 18 bytes.
		FirstWord = reader.ReadUInt16();
		secondWord = reader.ReadUInt16();
		// The third, fifth and sixth values are read and discarded, so whatever they held is
		// replaced on write by the constants 1, 15 and 0.
		reader.ReadUInt16();
		ThirdWord = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt16();
		FirstShort = reader.ReadInt16();
		SecondShort = reader.ReadInt16();
		ThirdShort = reader.ReadInt16();
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(FirstWord);
		writer.Write(SecondWord);
		writer.Write((short)1);
		writer.Write(ThirdWord);
		writer.Write((ushort)15);
		writer.Write((ushort)0);
		writer.Write(FirstShort);
		writer.Write(SecondShort);
		writer.Write(ThirdShort);
	}

	public MetricsRecord()
	{
	}
}
