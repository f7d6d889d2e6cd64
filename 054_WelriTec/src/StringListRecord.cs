using System.Collections.Specialized;
using System.IO;

internal class StringListRecord : BinaryRecordBase
{
	private readonly StringCollection strings;

	internal StringListRecord(StringCollection strings)
	{
		this.strings = strings;
	}

#if WELRITEC_STRINGLISTRECORD_BLOCK_UNUSED // called by nothing built (NameTable.2 reads the stream whole; OdsoPropertyParser, out, reads by position and length); FileBlockInfo is declared nowhere (the twin StringTableRecord.Read names CountedFlag, declared nowhere too)
	internal static void ReadFrom(BinaryReader reader, FileBlockInfo block, StringCollection strings)
	{
		ReadFrom(reader, block.ldp, block.ᜁ, strings);
	}
#endif

	internal static void ReadFrom(BinaryReader reader, int offset, int length, StringCollection strings)
	{
		StringListRecord record = new StringListRecord(strings);
		record.ReadEntries(reader, offset, length);
	}

	internal static void ReadFrom(BinaryReader reader, StringCollection strings)
	{
		StringListRecord record = new StringListRecord(strings);
		record.ReadItems(reader);
	}

	internal static int WriteTo(BinaryWriter writer, StringCollection strings)
	{
		return WriteTo(writer, strings, doWrite: false);
	}

	internal static int WriteTo(BinaryWriter writer, StringCollection strings, bool doWrite)
	{
		StringListRecord record = new StringListRecord(strings);
		return record.WriteEntry(writer, doWrite);
	}

	protected override void ProcessString(string value, BinaryReader reader)
	{
		strings.Add(value);
	}

	protected override int GetSize()
	{
		return strings.Count;
	}

	protected override int GetCode()
	{
		return 0;
	}

	protected override void WriteData(BinaryWriter writer)
	{
		foreach (string item in strings)
		{
			BinaryRecordBase.WriteString(item, writer);
		}
	}
}
