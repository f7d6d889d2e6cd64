/*
 * Reads and writes a record header made of a ClientData block followed by two Int64 values, offset
 * then length. On read, the ClientData fields are checked by ValidateHeader before the two values
 * are read. Subclasses override that check to accept a different ykn. Writing emits the same order
 * without any check.
 */
using System;
using System.IO;

internal class HeaderRecord : RecordBase
{
	private ClientData header;
	private Int64 offset;
	private Int64 length;

	public ClientData Header() { return header; }

	public Int64 Offset() { return offset; }
	public void SetOffset(Int64 value) { offset = value; }

	public Int64 Length() { return length; }
	public void SetLength(Int64 value) { length = value; }

	protected virtual void ValidateHeader()
	{
		if (Header().yko() != 0 || Header().ykn() != 61460 || Header().ykl() != 0 || Header().ykm() != 8L)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
	}

	protected override void ReadHeader(BinaryReader reader)
	{
		Header().__n5feceb66ffc86f38d952786c(reader);
		// Validation runs before offset and length are read, so a mismatched header throws before
		// those values are consumed.
		ValidateHeader();
		SetOffset(BinaryHelper.iqo(reader));
		SetLength(BinaryHelper.iqo(reader));
	}

	protected override void WriteHeader(BinaryWriter writer)
	{
		Header().__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.iqn(writer, Offset());
		BinaryHelper.iqn(writer, Length());
	}

	public HeaderRecord() { }
}
