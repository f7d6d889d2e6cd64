/*
 * Reads a record by checking the stream against a fixed header, then reading a payload and a
 * trailer in that order; writing emits payload then trailer.
 */
using System;
using System.IO;

internal class PayloadRecord : BinaryRecord
{
	private BinaryHelper trailer;

	private PayloadSerializer payload;

	internal PayloadRecord()
	{
		payload = new PayloadSerializer();
	}

	public static FileHeader CreateFileHeader()
	{
		FileHeader header = new FileHeader();
		header.SetInstance(0);
		header.SetVersion(15);
		header.SetRecordType((short)0);
		header.SetRecordType(61453);
		header.SetLength(4L);
		return header;
	}

	protected override void ReadContent(BinaryReader A_0)
	{
		string message = "";
		// A header mismatch throws before any payload bytes are consumed.
		if (!FileHeader.Matches(PayloadRecord.CreateFileHeader(), A_0))
		{
			throw new Exception(message);
		}
		payload.Read(A_0);
		trailer = BinaryHelper.Read(A_0);
	}

	protected override void WriteContent(BinaryWriter A_0)
	{
		payload.Write(A_0);
		// Order must mirror ReadContent, payload before trailer.
		BinaryHelper.Write(A_0, trailer);
	}
}
