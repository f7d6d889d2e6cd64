/*
 * Builds a fixed header for this record type, rejects input whose header does not match it, and
 * writes that header plus a 16-bit count, using BodyPart for the body.
 */
using System;
using System.IO;

internal class ObjectRecord : RecordBase2
{
	public static ObjectHeader CreateHeader()
	{
		ObjectHeader header = new ObjectHeader();
		header.uzb(0);
		header.uyz(61720);
		return header;
	}

	protected override void ValidateHeader(BinaryReader reader)
	{
		// Any mismatch throws an exception and stops the read.
		if (!ObjectHeader.uyy(ObjectRecord.CreateHeader(), reader))
		{
			throw new Exception("");
		}
	}

	protected override HeaderWriter CreateWriter()
	{
		HeaderWriter writer = ObjectRecord.CreateHeader().uyz();
		// The count follows the header bytes.
		writer.xgp((short)this.ndr().Count);
		return writer;
	}

	protected override RecordBase CreateBody()
	{
		return new BodyPart();
	}
}
