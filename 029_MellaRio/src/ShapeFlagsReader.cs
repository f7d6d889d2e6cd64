/*
 * Walks records in a byte stream until a type-448 record ends the read. Each type-447 record
 * becomes a new ElementRecord registered on the workbook. For other types, a length is read with
 * lvr and passed to lvq.
 */
using System;

internal class ShapeFlagsReader
{
	private EvaluationContext evaluationContext;

	private RecordSource source;

	private ByteStream2 stream;

	private WorkbookContext workbook;

	private Context context;

	private LookupRegistry registry;

	private int recordType;

	private byte[] data;

	private int recordLength;

	internal ShapeFlagsReader(RecordSource recordSource)
	{
		source = recordSource;
		evaluationContext = recordSource.agmm;
		registry = recordSource.agmn;
	}

	internal void Process(Context readContext, ByteStream2 input)
	{
		stream = input;
		context = readContext;
		workbook = readContext.anic;
		while (true)
		{
			recordType = stream.lvq();
			switch (recordType)
			{
			case 447:
				ReadFlags();
				break;
			case 448:
				stream.lvq(1L);
				return;
			default:
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
				break;
			}
		}
	}

	private void ReadFlags()
	{
		data = source.agmq(stream);
		ElementRecord record = new ElementRecord();
		// The record is registered before its flags are set, and the later assignments reach it
		// through the same reference. For example, flags 0x820 set both aclm and acln.
		workbook.ardv().avog(record);
		int flags = BitConverter.ToInt32(data, 0);
		record.aclm = (flags & 0x20) != 0;
		record.acln = (flags & 0x800) != 0;
	}
}
