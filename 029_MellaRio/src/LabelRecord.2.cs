/*
 * Cell record whose value is a string. The value is read and written as a 16-bit-length string
 * after the cell header. Text and the IStringValue and IBoolErrValue members all read and set the
 * same euq field.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Label)]
internal partial class LabelRecord : BiffCellRecordBase, IStringValue, IBoolErrValue
{
	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		return this.euq;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Text(string value)
	{
		this.euq = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int BaseSize()
	{
		return 8;
	}

	public LabelRecord()
	{
		this.euq = string.Empty;
	}

	protected override void ReadData(DataProvider provider, int offset, ExcelVersion version)
	{
		int num;
		this.euq = provider.ReadString16Bit(offset, out num);
	}

	protected override void WriteData(DataProvider provider, int offset, ExcelVersion version)
	{
		// m_iLength borrows the absolute offset while the writer advances it; subtracting offset
		// afterwards leaves only the number of bytes written for the text.
		this.m_iLength = offset;
		provider.WriteString16BitUpdateOffset(ref this.m_iLength, this.euq);
		this.m_iLength -= offset;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// A null text is replaced with an empty string here so the byte count cannot fail. This
		// changes the record itself.
		if (this.euq == null)
		{
			this.euq = string.Empty;
		}
		// The size is 9 fixed bytes plus two bytes per UTF-16 code unit, with 4 more for any
		// version other than 97-2003. For example, "abc" gives 15, or 19.
		int num = 9 + Encoding.Unicode.GetByteCount(this.euq);
		if (version != ExcelVersion.Version97to2003)
		{
			num += 4;
		}
		return num;
	}

	[System.Runtime.CompilerServices.SpecialName]
	string IStringValue.__n5feceb66ffc86f38d952786c()
	{
		return this.Text();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object __n5feceb66ffc86f38d952786c()
	{
		return this.Text();
	}

	/// <summary>
	/// A value that is not a string throws InvalidCastException at the cast, while null passes
	/// through and becomes a null text.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetValue(object value)
	{
		this.Text((string)value);
	}
}
