/*
 * Checks incoming data against a freshly built default RecordHeader, derives its writer from
 * another default header with the item count added, and serializes through
 * DefaultRecordSerializer.
 */
using System;
using System.IO;

internal class RecordCodec : RecordCodecBase
{
	public static RecordHeader CreateDefault()
	{
		RecordHeader result = new RecordHeader();
		result.ubo(0);
		result.ubm(61720);
		return result;
	}

	protected override void Read(BinaryReader A_0)
	{
		int num = 15;
		if (!RecordHeader.ubl(CreateDefault(), A_0))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}

	protected override RecordWriter CreateWriter()
	{
		RecordWriter result = CreateDefault().ubm();
		// The count is narrowed to short, so counts above 32767 are not written intact.
		result.wfm((short)mvg().Count);
		return result;
	}

	protected override RecordBase CreateSerializer()
	{
		return new DefaultRecordSerializer();
	}

	public RecordCodec()
	{
	}
}
