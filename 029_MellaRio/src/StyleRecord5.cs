/*
 * Reads and writes a style record. The record is a fixed 28-byte header followed by
 * length-prefixed strings: an ASCII style name and font name, then, only when a marker equals
 * ExpectedMarker, Unicode counterparts. ReadRecord advances one offset through the buffer in that
 * order. The OutputStream writer emits the header, three ASCII strings and sixteen zero bytes.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class StyleRecord5 : RecordBase
{
	private const uint ExpectedMarker = 1907505652u;

	/// <summary>
	/// avbm is set by ReadRecord, so 93 is used only before any record has been read.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c()
	{
		if (avbm == 0)
		{
			avbm = 93;
		}
		return avbm;
	}

	internal string GetStyleName()
	{
		return avbo;
	}

	internal string GetFontName()
	{
		return avbq;
	}

	internal StyleRecord5(BufferStream stream)
	{
		avbo = string.Empty;
		avbp = string.Empty;
		avbq = string.Empty;
		avbr = ExpectedMarker;
		avbs = string.Empty;
		avbt = string.Empty;
		avbu = string.Empty;
		byte[] data = new byte[stream.Length];
		stream.Read(data, 0, data.Length);
		this.Serialize(data, 0);
	}

	internal StyleRecord5()
	{
		avbo = string.Empty;
		avbp = string.Empty;
		avbq = string.Empty;
		avbr = ExpectedMarker;
		avbs = string.Empty;
		avbt = string.Empty;
		avbu = string.Empty;
		avbn = new StyleHeader();
		avbo = CellsColor.b("", 3);
	}

	internal override void ReadRecord(byte[] data, int offset)
	{
		// Stores the whole buffer length, not the number of bytes consumed.
		avbm = data.Length;
		int length = 0;
		ASCIIEncoding ascii = new ASCIIEncoding();
		UnicodeEncoding unicode = new UnicodeEncoding();
		avbn = new StyleHeader();
		avbn.Serialize(data, offset);
		// Moves past the header, which is always 28 bytes: 4 + 4 + 20.
		offset += avbn.__n5feceb66ffc86f38d952786c();
		length = RecordBase.ReadInt32(data, ref offset);
		if (length > 0)
		{
			byte[] nameBytes = RecordBase.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			avbo = ascii.GetString(nameBytes);
		}
		// When a name was read, a marker of 0xFFFFFFFF or 0xFFFFFFFE makes four more bytes replace
		// the name. Other markers above 400 are rejected, and 0 through 400 consume nothing more.
		uint marker = RecordBase.__n5feceb66ffc86f38d952786c(data, ref offset);
		if (length > 0)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				byte[] shortNameBytes = RecordBase.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				avbo = ascii.GetString(shortNameBytes);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(CellsColor.b("", 4));
			}
		}
		length = RecordBase.ReadInt32(data, ref offset);
		// A length outside 1..40 leaves avbq empty and does not move the offset.
		if (length > 0 && length <= 40)
		{
			byte[] fontBytes = RecordBase.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			avbq = ascii.GetString(fontBytes);
		}
		avbr = RecordBase.__n5feceb66ffc86f38d952786c(data, ref offset);
		// A different marker ends parsing, and avbs, avbt and avbu keep their earlier values.
		if (avbr != ExpectedMarker)
		{
			return;
		}
		length = RecordBase.ReadInt32(data, ref offset);
		if (length > 0)
		{
			byte[] unicodeNameBytes = RecordBase.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			avbs = unicode.GetString(unicodeNameBytes);
		}
		// Unlike the ASCII block, this check does not depend on the preceding length. For example,
		// marker 0 reads nothing, and 0xFFFFFFFE reads four bytes.
		marker = RecordBase.__n5feceb66ffc86f38d952786c(data, ref offset);
		if (marker > 0u)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				// UnicodeEncoding defaults to little-endian UTF-16, so four bytes decode to two
				// characters.
				byte[] shortUnicodeBytes = RecordBase.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				avbt = unicode.GetString(shortUnicodeBytes);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(CellsColor.b("", 4));
			}
		}
		length = RecordBase.ReadInt32(data, ref offset);
		if (length > 0 && length <= 40)
		{
			byte[] unicodeFontBytes = RecordBase.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			avbu = unicode.GetString(unicodeFontBytes);
		}
	}

	internal override int __n5feceb66ffc86f38d952786c(byte[] data, int offset)
	{
		throw new NotImplementedException(CellsColor.b("", 18));
	}

	/// <summary>
	/// The Unicode strings and avbr are not written. Four blocks of four zero bytes follow the
	/// ASCII strings.
	/// </summary>
	internal void __n5feceb66ffc86f38d952786c(OutputStream stream)
	{
		int reservedSize = 4;
		avbn.Write(stream);
		WriteString(stream, avbo);
		WriteString(stream, avbp);
		WriteString(stream, avbq);
		WriteZeros(stream, reservedSize);
		WriteZeros(stream, reservedSize);
		WriteZeros(stream, reservedSize);
		WriteZeros(stream, reservedSize);
	}

	private void WriteZeros(OutputStream stream, int count)
	{
		byte[] zeros = new byte[count];
		stream.Write(zeros, 0, count);
	}

	/// <summary>
	/// Writes a 4-byte length prefix and then the bytes, so an empty string becomes only a zero
	/// count. ASCIIEncoding turns each non-ASCII character into one '?' byte.
	/// </summary>
	private void WriteString(OutputStream stream, string value)
	{
		byte[] lengthBytes = new byte[4];
		ASCIIEncoding ascii = new ASCIIEncoding();
		int position = 0;
		byte[] valueBytes = ascii.GetBytes(value);
		RecordBase.__n5feceb66ffc86f38d952786c(lengthBytes, ref position, valueBytes.Length);
		stream.Write(lengthBytes, 0, lengthBytes.Length);
		if (valueBytes.Length > 0)
		{
			stream.Write(valueBytes, 0, valueBytes.Length);
		}
	}

	private partial class StyleHeader : RecordBase
	{
		internal override int __n5feceb66ffc86f38d952786c()
		{
			return 28;
		}

		internal StyleHeader()
		{
			avbz = -131071;
			avca = 2563;
			avcb = new byte[20];
		}

		/// <summary>
		/// Reads two Int32 values and 20 bytes, matching the fixed size of 28.
		/// </summary>
		internal override void Serialize(byte[] data, int offset)
		{
			avbz = RecordBase.ReadInt32(data, ref offset);
			avca = RecordBase.ReadInt32(data, ref offset);
			avcb = RecordBase.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
		}

		/// <summary>
		/// Writes fixed constants rather than avbz and avca, and replaces avcb with a fixed table.
		/// It returns the offset just past the 28 bytes.
		/// </summary>
		internal override int __n5feceb66ffc86f38d952786c(byte[] data, int offset)
		{
			RecordBase.__n5feceb66ffc86f38d952786c(data, ref offset, -131071);
			RecordBase.__n5feceb66ffc86f38d952786c(data, ref offset, 2563);
			avcb = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
			RecordBase.__n5feceb66ffc86f38d952786c(data, ref offset, avcb);
			return offset;
		}

		internal void Write(OutputStream stream)
		{
			// BitConverter uses the machine's byte order.
			byte[] bytes = BitConverter.GetBytes(avbz);
			stream.Write(bytes, 0, 4);
			bytes = BitConverter.GetBytes(avca);
			stream.Write(bytes, 0, 4);
			// A null block is written as 20 zero bytes, so the header always occupies 28 bytes.
			if (avcb == null)
			{
				stream.Write(new byte[20], 0, 20);
				return;
			}
			stream.Write(avcb, 0, 20);
		}
	}
}
