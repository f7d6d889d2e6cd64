/*
 * Reads and writes a record framed by the header that CreateDefault builds: Read throws unless
 * ValueBuffer.vms accepts the stream against it, then loads aeas and aeat in that order.
 */
using System;
using System.IO;

internal class PdfRecord : RecordBase
{
	public static ValueBuffer CreateDefault()
	{
		ValueBuffer buffer = new ValueBuffer();
		buffer.vmv(0);
		buffer.vmt((short)0);
		buffer.vmt(61456);
		buffer.vms(4L);
		return buffer;
	}

	protected override void Read(BinaryReader A_0)
	{
		if (!ValueBuffer.vms(CreateDefault(), A_0))
		{
			throw new Exception("无效的命令标签, aW={");
		}
		aeas.__n5feceb66ffc86f38d952786c(A_0);
		aeat = BinaryHelper.hyn(A_0);
	}

	protected override void Write(BinaryWriter A_0)
	{
		// Any header loaded by Read is discarded here and not written back.
		aeas = CreateDefault().vmt();
		aeas.__n06de973bb45531d52cdbd483(A_0);
		BinaryHelper.hym(A_0, aeat);
	}

	public PdfRecord()
	{
		aeas = new HeaderSegment();
	}
}
