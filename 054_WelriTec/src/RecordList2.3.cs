/*
 * Keeps records keyed by their tag and moves them to and from a binary form. Each record has a
 * 16-bit tag word and a 32-bit value. After all the headers come the payloads of records whose
 * IsValid is true, in index order. WriteRecords follows the same two-pass layout as ReadRecords.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Formatting.Revision;
using System.IO;

internal class RecordList2 : IndexedValueStore
{
	internal void Append(CountedRecordBase prl)
	{
		mdw(prl.RecordTag(), prl);
	}

	internal void AppendIntRecord(int op, int val)
	{
		Append(new IntRecord(op, val));
	}

	internal void AppendStringRecord(int op, string val)
	{
		Append(new StringRecord(op, val));
	}

	internal void ReadRecords(System.IO.BinaryReader reader, int count, ConverterOptions font)
	{
		for (int i = 0; i < count; i++)
		{
			ushort sprmData = reader.ReadUInt16();
			// The low 14 bits are the opcode and bit 15 marks a flagged record. Bit 14, which
			// WriteRecords may set, is ignored on read.
			int opCode = sprmData & 0x3fff;
			bool optVal = ((sprmData & 0x8000) != 0);
			int val = reader.ReadInt32();
			CountedRecordBase prl;
			// Unflagged entries always become IntRecords holding the raw value.
			if (!optVal)
			{
				prl = new IntRecord(opCode, val);
			}
			else
			{
				// Masking off the low six bits gives the group. For example, opcode 1350 falls in
				// group 1344.
				int group = opCode & ~0x3F;
				if (group == 448 || group == 1344 || group == 1408 || group == 1472 || group == 1536 || group == 1600)
				{
					prl = CreateGroupedRecord(opCode, val, font);
				}
				else
				{
					prl = CreateRecord(opCode, val, font);
				}
			}
			if (prl != null)
			{
				Append(prl);
			}
		}
		// The payloads come only after every header has been read, so this second pass runs over
		// all stored records in index order.
		for (int num = 0; num < mdy(); num++)
		{
			CountedRecordBase obj = (CountedRecordBase)mea(num);
			if (obj.IsValid())
			{
				((Serializable2)obj).__n5feceb66ffc86f38d952786c(reader);
			}
		}
	}

	private static CountedRecordBase CreateGroupedRecord(int op, int val, ConverterOptions font)
	{
		int group = op & ~0x3F;
		// The opcode is shifted into the 448 group's range. For example, 1350 in group 1344 gives
		// key 454, which yields a StringRecord.
		int key = op - (group - 448);
		if (key == 454)
		{
			return new StringRecord(op, val);
		}
		if (key == 463)
		{
			return new TextRecord(op, val);
		}
		return new UnknownRecord(op, val);
	}

	/// <summary>
	/// Flagged opcodes outside the grouped ranges are typed by this table, and any unlisted one
	/// becomes an UnknownRecord.
	/// </summary>
	private static CountedRecordBase CreateRecord(int op, int val, ConverterOptions font)
	{
		switch (op)
		{
			case 192: case 197: case 261: case 272: case 391:
			case 896: case 897: case 909: case 910: case 919: case 922:
			case 1921: case 1922: case 1923: case 1924: case 1925: case 1926: case 1927: case 1928:
				return new StringRecord(op, val);
			case 325: case 326: case 337: case 338: case 341: case 342: case 343:
			case 407: case 899: case 1284: case 1288:
				return new TextRecord(op, val);
			case 780:
				return new StyleRecord(op, val);
			case 898:
				return new TableRecord2(op, val);
			case 1792:
				return new ParagraphRecord(op, val);
			default:
				return new UnknownRecord(op, val);
		}
	}

	internal int WriteRecords(BinaryWriter writer)
	{
		int startPos = (int)writer.BaseStream.Position;
		for (int num = 0; num < mdy(); num++)
		{
			CountedRecordBase obj = (CountedRecordBase)mea(num);
			int sprmData = obj.RecordTag();
			// Opcodes listed in getSprmType get bit 14, and valid records get bit 15.
			if (getSprmType(obj.RecordTag()))
			{
				sprmData |= 0x4000;
			}
			if (obj.IsValid())
			{
				sprmData |= 0x8000;
			}
			// The cast keeps only the low 16 bits of the tag word.
			writer.Write((short)sprmData);
			if (obj.IsValid())
			{
				// The value slot holds epd() for valid records and ComputeSize() for the rest.
				writer.Write(((Serializable2)obj).epd());
			}
			else
			{
				writer.Write(obj.ComputeSize());
			}
		}
		for (int i = 0; i < mdy(); i++)
		{
			CountedRecordBase prl = (CountedRecordBase)mea(i);
			if (prl.IsValid())
			{
				((Serializable2)prl).__n5feceb66ffc86f38d952786c(writer);
			}
		}
		// The result is the number of bytes written, measured from the stream position at entry.
		return (int)writer.BaseStream.Position - startPos;
	}

	private static bool getSprmType(int op)
	{
		switch (op)
		{
			case 260:
			case 261:
			case 390:
			case 391:
			case 453:
			case 454:
				return true;
		}
		return false;
	}
}
