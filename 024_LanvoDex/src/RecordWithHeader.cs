/*
 * Serializable record that, on read, requires the stream to match the header template from
 * CreateDefault. It then reads the field list and a 16-bit trailer offset.
 */
using System;
using System.IO;
using LanvoDex.Actions;


internal class RecordWithHeader : Serializable
{
	internal Int64 trailerOffset = 0;
	public FieldList Header = null;

	internal RecordWithHeader()
	{
		Header = new FieldList();
	}

	public static RecordHeader CreateDefault()
	{
		RecordHeader dirEntry = new RecordHeader();
		dirEntry.ComputedVersion(0);
		dirEntry.Flags(15);
		dirEntry.LenUncompressed((short)0);
		dirEntry.OrigLength(61453);
		dirEntry.Tag(4L);
		return dirEntry;
	}

	protected override void ReadFields(BinaryReader reader)
	{

		if (!RecordHeader.Matches(CreateDefault(), reader))
		{
			// A mismatch aborts before Header or trailerOffset is read.
			throw new Exception(PdfNamedAction.b("", 19));
		}
		Header.Read(reader);
		this.trailerOffset = BinaryUtil.ReadUint16(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		Header.Write(writer);
		BinaryUtil.Write(writer, this.trailerOffset);
	}

}
