/*
 * Reads and writes a quick tip record: a fixed 16-bit header, an 8-byte cell address at offset 2,
 * and UTF-16 text from offset 10 that ends in a single null character.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.QuickTip)]
internal class QuickTipRecord : BiffRecordBase3
{
	private ushort sFRTFtHeatr;

	private TAddr range;

	private string text;

	public TAddr Anchor
	{
		get
		{
			return this.range;
		}
		set
		{
			this.range = value;
		}
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			// The stored text always ends in a null character so that WriteRecord emits the
			// terminator; "abc" is kept as "abc" plus a null.
			if (value.Length == 0 || value[value.Length - 1] != '\0')
			{
				this.text = value + "\0";
				return;
			}
			this.text = value;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return 10;
		}
	}

	public QuickTipRecord()
	{
		this.sFRTFtHeatr = 2048;
		this.text = string.Empty;
	}

	public QuickTipRecord(int arrayLength) : base(arrayLength)
	{
		this.sFRTFtHeatr = 2048;
		this.text = string.Empty;
	}

	public override void ParseRecord()
	{
		this.sFRTFtHeatr = this.GetNewUInt16(0);
		if (this.sFRTFtHeatr != 2048)
		{
			throw new RecordFormatException();
		}
		// UTF-16 text needs an even byte count, and the fixed part is 10 bytes, so the whole
		// length must be even.
		if (this.m_iLength % 2 != 0)
		{
			throw new RecordFormatException();
		}
		this.range = this.GetAddress(2);
		this.text = Encoding.Unicode.GetString(this.m_arrRawData, 10, this.m_iLength - 10);
		int num = this.text.IndexOf('\0');
		// The first null must be the last character, so an embedded null or a missing terminator
		// is rejected before the terminator is stripped.
		if (num != this.text.Length - 1)
		{
			throw new RecordFormatException();
		}
		this.text = this.text.Remove(num, 1);
	}

	public override void WriteRecord(ExcelVersion version)
	{
		this.m_arrRawData = new byte[this.GetStoreSize(ExcelVersion.Version97to2003)];
		this.SetUInt16(0, this.sFRTFtHeatr);
		this.m_iLength = 2;
		this.SetAddress(this.m_iLength, this.range);
		this.m_iLength += 8;
		byte[] bytes = Encoding.Unicode.GetBytes(this.text);
		int num = bytes.Length;
		this.SetBytes(this.m_iLength, bytes);
		this.m_iLength += num;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		// For example, text of three UTF-16 characters gives 10 + 6 = 16.
		return 10 + Encoding.Unicode.GetByteCount(this.text);
	}
}
