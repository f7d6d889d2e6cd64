/*
 * Reads and writes the left and center header and footer strings of a record body. Parsing starts
 * at byte 12 and steps over a 16-byte block only when it is all zero or the body is exactly 38
 * bytes; otherwise it stops. It then reads an options byte, four 16-bit counts, and each string
 * whose count is non-zero. GetStoreSize and InfillInternalData produce the matching layout: 28
 * leading bytes, options at 28, counts at 30–37, and strings from byte 38.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.HeaderFooter)]
[CLSCompliant(false)]
internal class HeaderFooterRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Stored as one byte, but it takes two bytes in the body before the four counts.
	/// </summary>
	private byte options;

	private string leftHeader = string.Empty;

	private string leftFooter = string.Empty;

	private string centerHeader = string.Empty;

	private string centerFooter = string.Empty;

	public byte Options
	{
		get
		{
			return this.options;
		}
		set
		{
			this.options = value;
		}
	}
	public string LeftHeader
	{
		get
		{
			return this.leftHeader;
		}
		set
		{
			this.leftHeader = value;
		}
	}
	public string LeftFooter
	{
		get
		{
			return this.leftFooter;
		}
		set
		{
			this.leftFooter = value;
		}
	}
	public string CenterHeader
	{
		get
		{
			return this.centerHeader;
		}
		set
		{
			this.centerHeader = value;
		}
	}
	public string CenterFooter
	{
		get
		{
			return this.centerFooter;
		}
		set
		{
			this.centerFooter = value;
		}
	}
	public override int MinimumRecordSize => GetReservedSize();
	public int GetReservedSize()
	{
		return 0;
	}
	public HeaderFooterRecord()
	{
	}
	public HeaderFooterRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}
	public HeaderFooterRecord(int reserve) : base(reserve)
	{
	}
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		// An empty record leaves all four strings as string.Empty.
		if (this.m_iLength <= 0)
		{
			return;
		}
		byte[] data = new byte[length];
		provider.ReadArray(offset, data);
		// Byte 12 is where the optional 16-byte block starts; the bytes before it are never read.
		int position = 12;
		// Example: a 38-byte body with no strings skips the zero check, so position becomes 28. A
		// longer body with any non-zero byte in 12–27 returns with no strings read.
		if (16 + position < this.m_iLength)
		{
			bool isEmptyGuid = true;
			if (length != 38)
			{
				for (int i = 0; i < 16; i++)
				{
					if (data[position + i] != 0)
					{
						isEmptyGuid = false;
						break;
					}
				}
			}
			if (!isEmptyGuid)
			{
				return;
			}
			position += 16;
		}
		// Options uses one byte and the following byte is skipped, so the counts start two bytes
		// later.
		this.Options = data[position];
		position += 2;
		// These counts only tell whether each string is present; each string re-reads its own
		// count just before its text.
		int leftHeaderLength = BitConverter.ToUInt16(data, position);
		int leftFooterLength = BitConverter.ToUInt16(data, position + 2);
		int centerHeaderLength = BitConverter.ToUInt16(data, position + 4);
		int centerFooterLength = BitConverter.ToUInt16(data, position + 6);
		position += 8;
		Encoding encoding = Encoding.GetEncoding(28591);
		if (leftHeaderLength != 0)
		{
			// Each present string repeats its count, then has a flag byte: non-zero means two
			// bytes per character, zero means one byte per character read as Latin-1.
			leftHeaderLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				this.LeftHeader = Encoding.Unicode.GetString(data, position + 1, leftHeaderLength * 2);
				// Example: a count of 5 with the flag set reads 10 bytes and advances 2 + 1 + 10 =
				// 13 bytes in all.
				position += 1 + leftHeaderLength * 2;
			}
			else
			{
				this.LeftHeader = encoding.GetString(data, position + 1, leftHeaderLength);
				position += 1 + leftHeaderLength;
			}
		}
		// Strings follow in this fixed order: left header, left footer, center header, center
		// footer, which is also the order the writer uses.
		if (leftFooterLength != 0)
		{
			leftFooterLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				this.LeftFooter = Encoding.Unicode.GetString(data, position + 1, leftFooterLength * 2);
				position += 1 + leftFooterLength * 2;
			}
			else
			{
				this.LeftFooter = encoding.GetString(data, position + 1, leftFooterLength);
				position += 1 + leftFooterLength;
			}
		}
		if (centerHeaderLength != 0)
		{
			centerHeaderLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				this.CenterHeader = Encoding.Unicode.GetString(data, position + 1, centerHeaderLength * 2);
				position += 1 + centerHeaderLength * 2;
			}
			else
			{
				this.CenterHeader = encoding.GetString(data, position + 1, centerHeaderLength);
				position += 1 + centerHeaderLength;
			}
		}
		if (centerFooterLength != 0)
		{
			centerFooterLength = BitConverter.ToUInt16(data, position);
			position += 2;
			if (data[position] != 0)
			{
				this.CenterFooter = Encoding.Unicode.GetString(data, position + 1, centerFooterLength * 2);
				position += 1 + centerFooterLength * 2;
			}
			else
			{
				this.CenterFooter = encoding.GetString(data, position + 1, centerFooterLength);
				position += 1 + centerFooterLength;
			}
		}
	}
	public override int GetStoreSize(ExcelVersion version)
	{
		// 38 bytes cover the 28 leading bytes, two for options and eight for the counts. Each
		// non-empty string adds a two-byte count, a flag byte and two bytes per character; for
		// example, "Page" gives 38 + 3 + 8 = 49.
		int size = 38;
		if (!string.IsNullOrEmpty(this.LeftHeader))
		{
			size += (short)(3 + this.LeftHeader.Length * 2);
		}
		if (!string.IsNullOrEmpty(this.LeftFooter))
		{
			size += (short)(3 + this.LeftFooter.Length * 2);
		}
		if (!string.IsNullOrEmpty(this.CenterHeader))
		{
			size += (short)(3 + this.CenterHeader.Length * 2);
		}
		if (!string.IsNullOrEmpty(this.CenterFooter))
		{
			size += (short)(3 + this.CenterFooter.Length * 2);
		}
		return size;
	}
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		int size = base.GetStoreSize(version);
		byte[] data = new byte[size];
		// The first two bytes get fixed values. Bytes 12–27 stay zero, which lets the parser's
		// all-zero check accept the 16-byte block.
		data[0] = 156;
		data[1] = 8;
		// 28 matches the parser's 12 plus 16, so the options byte round-trips.
		int position = 28;
		data[position] = this.Options;
		position += 2;
		// Count slots for empty strings stay zero, so the parser skips those strings.
		if (!string.IsNullOrEmpty(this.LeftHeader))
		{
			Array.Copy(BitConverter.GetBytes((ushort)this.LeftHeader.Length), 0, data, position, 2);
		}
		position += 2;
		if (!string.IsNullOrEmpty(this.LeftFooter))
		{
			Array.Copy(BitConverter.GetBytes((ushort)this.LeftFooter.Length), 0, data, position, 2);
		}
		position += 2;
		if (!string.IsNullOrEmpty(this.CenterHeader))
		{
			Array.Copy(BitConverter.GetBytes((ushort)this.CenterHeader.Length), 0, data, position, 2);
		}
		position += 2;
		if (!string.IsNullOrEmpty(this.CenterFooter))
		{
			Array.Copy(BitConverter.GetBytes((ushort)this.CenterFooter.Length), 0, data, position, 2);
		}
		position += 2;
		// Text is written in the same order as the count slots so the parser pairs each count with
		// the right string.
		if (!string.IsNullOrEmpty(this.LeftHeader))
		{
			this.WriteUnicodeString(ref position, this.LeftHeader, data);
		}
		if (!string.IsNullOrEmpty(this.LeftFooter))
		{
			this.WriteUnicodeString(ref position, this.LeftFooter, data);
		}
		if (!string.IsNullOrEmpty(this.CenterHeader))
		{
			this.WriteUnicodeString(ref position, this.CenterHeader, data);
		}
		if (!string.IsNullOrEmpty(this.CenterFooter))
		{
			this.WriteUnicodeString(ref position, this.CenterFooter, data);
		}
		provider.WriteBytes(offset, data);
	}
	/// <summary>
	/// Writes the count, then flag 1 for two-byte characters, then the UTF-16 little-endian bytes.
	/// It advances position by 3 + 2 × length, the same amount GetStoreSize adds for each string.
	/// </summary>
	internal void WriteUnicodeString(ref int position, string text, byte[] data)
	{
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, position, 2);
		position += 2;
		data[position++] = 1;
		Array.Copy(Encoding.Unicode.GetBytes(text), 0, data, position, text.Length * 2);
		position += text.Length * 2;
	}
}
