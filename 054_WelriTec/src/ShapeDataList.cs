/*
 * Reads a list of shape records from a table stream and attaches each record's section data, read
 * from a second stream at the record's offset. WriteItems goes the other way: it writes each
 * record's data to an output stream and stores where that data landed.
 */
using System.IO;

internal class ShapeDataList : SizedItemList
{
	internal readonly BinaryReader reader;

	internal static bool initialized;

	internal ShapeDataList()
		: base(12)
	{
	}

	internal ShapeDataList(FileInformationBlock fib, BinaryReader dataReader, BinaryReader tableReader)
		: this()
	{
		this.reader = dataReader;
		this.ReadFrom(tableReader, fib.Clx.Slot6);
	}

	internal ShapeDataRecord this[int index]
	{
		get { return (ShapeDataRecord)this.GetItemAt(index); }
	}

	protected override object ReadItem3(BinaryReader input)
	{
		ShapeDataRecord record = new ShapeDataRecord(input);
		// An offset of uint.MaxValue means the record has no data, so no seek is made and Data
		// stays unset.
		if (record.Offset != uint.MaxValue)
		{
			this.reader.BaseStream.Seek((long)record.Offset, SeekOrigin.Begin);
			record.Data = new SectionFormatWrapper(this.reader);
		}
		return record;
	}

	internal void WriteItems(BinaryWriter output)
	{
		int i = 0;
		while (i < this.GetCount())
		{
			i++;
			ShapeDataRecord record = this[i - 1];
			record.Reserved = uint.MaxValue;
			// A record with data gets the output position from before its bytes are written. A
			// record with empty data gets uint.MaxValue, the same marker ReadItem3 checks for.
			if (record.Data.GetBytes().Length > 0)
			{
				record.Offset = (uint)output.BaseStream.Position;
				record.Data.Write(output);
			}
			else
			{
				record.Offset = uint.MaxValue;
			}
		}
	}
}
