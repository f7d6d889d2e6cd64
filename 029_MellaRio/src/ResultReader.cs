/*
 * Walks a sheet's record stream, turning each record 447 into a ViewOptions item on the sheet and
 * stepping past other records until record 448 ends the pass.
 */
using System;

internal class ResultReader
{
	private Workbook3 workbook;

	private PackageWriter3 packageReader;

	private RecordStream stream;

	private SheetContext sheet;

	private ReaderContext context;

	private SheetRegistry registry;

	private int recordType;

	private byte[] data;

	private int recordLength;

	internal ResultReader(PackageWriter3 reader)
	{
		packageReader = reader;
		workbook = reader.Context;
		registry = reader.State;
	}

	internal void Execute(ReaderContext readerContext, RecordStream recordStream)
	{
		stream = recordStream;
		context = readerContext;
		sheet = readerContext.gjt;
		while (true)
		{
			recordType = stream.sqs();
			switch (recordType)
			{
			case 447:
				ReadViewOptions();
				break;
			case 448:
				stream.sqs(1L);
				return;
			// Other record types are not interpreted: their length from sqt is passed to sqs(long)
			// and the loop goes on.
			default:
				recordLength = stream.sqt();
				stream.sqs((long)recordLength);
				break;
			}
		}
	}

	private void ReadViewOptions()
	{
		data = packageReader.ReadPrefixedBytes(stream);
		ViewOptions item = new ViewOptions();
		// The item is added to the sheet before its flags are read, so it stays added even if
		// reading the flags fails.
		sheet.jsr().olh(item);
		// Bit 0x20 of the first Int32 sets VisibleFlag and bit 0x800 sets EnabledFlag, so 0x820
		// sets both.
		int num = BitConverter.ToInt32(data, 0);
		item.VisibleFlag = (((uint)num & 0x20u) != 0);
		item.EnabledFlag = (((uint)num & 0x800u) != 0);
	}
}
