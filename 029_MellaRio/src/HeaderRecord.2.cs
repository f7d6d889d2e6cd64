// TrueType 'head' (font header) table of FontRegistry; stands apart from the selection record HeaderRecord (HeaderRecord.cs).
internal class FontHeadTable
{
	/// <summary>
	/// Leading 32-bit value; the constructor accepts only 65536 (0x00010000) and throws
	/// NotSupportedException for anything else.
	/// </summary>
	internal uint signature;

	internal short left;

	internal short top;

	internal short right;

	internal ushort rowCount;

	internal short firstColumn;

	internal short lastColumn;

	internal short firstRow;

	internal short lastRow;

	internal short horizontalAlignment;

	internal short verticalAlignment;

	internal short borderWidth;

	internal short borderHeight;

	internal short marginLeft;

	internal short marginTop;

	internal short marginRight;

	internal ushort flags;

	/// <summary>
	/// Reads one uint and then sixteen 16-bit fields in declaration order; WriteTo writes the same
	/// sequence, so a field added or moved here must change there too.
	/// </summary>
	internal FontHeadTable(BinaryStreamReader2 reader)
	{
		int messageId = 1;
		signature = reader.ReadUInt();
		// The check runs before any other field is read, so on a mismatch only the signature has
		// been consumed.
		if (signature != 65536)
		{
			throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId));
		}
		left = reader.ReadShort();
		top = reader.ReadShort();
		right = reader.ReadShort();
		rowCount = reader.ReadUShort();
		firstColumn = reader.ReadShort();
		lastColumn = reader.ReadShort();
		firstRow = reader.ReadShort();
		lastRow = reader.ReadShort();
		horizontalAlignment = reader.ReadShort();
		verticalAlignment = reader.ReadShort();
		borderWidth = reader.ReadShort();
		borderHeight = reader.ReadShort();
		marginLeft = reader.ReadShort();
		marginTop = reader.ReadShort();
		marginRight = reader.ReadShort();
		flags = reader.ReadUShort();
	}

	/// <summary>
	/// Writes the fields in exactly the order the constructor reads them, which keeps a
	/// read-then-write pass aligned field for field.
	/// </summary>
	internal void WriteTo(EndianWriter writer)
	{
		writer.WriteUInt32(signature);
		writer.WriteInt16(left);
		writer.WriteInt16(top);
		writer.WriteInt16(right);
		writer.WriteUInt16(rowCount);
		writer.WriteInt16(firstColumn);
		writer.WriteInt16(lastColumn);
		writer.WriteInt16(firstRow);
		writer.WriteInt16(lastRow);
		writer.WriteInt16(horizontalAlignment);
		writer.WriteInt16(verticalAlignment);
		writer.WriteInt16(borderWidth);
		writer.WriteInt16(borderHeight);
		writer.WriteInt16(marginLeft);
		writer.WriteInt16(marginTop);
		writer.WriteInt16(marginRight);
		writer.WriteUInt16(flags);
	}

	/// <summary>
	/// The caller owns the returned stream; the writer is flushed before returning, and the
	/// stream's position is not reset here, so seek to the start before reading it.
	/// </summary>
	internal System.IO.MemoryStream ToStream()
	{
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		EndianWriter writer = new EndianWriter(stream);
		WriteTo(writer);
		writer.Flush();
		return stream;
	}
}
