/*
 * Holds a label cell's text. The text is read and written as one string with a 16-bit length, and
 * INamedRecord and IValueHolder2 expose it as both name and value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.Label)]
internal partial class LabelRecord2 : BiffRecordBase, INamedRecord, IValueHolder2
{
	[SpecialName]
	public string GetText()
	{
		return text;
	}

	[SpecialName]
	public void SetText(string value)
	{
		text = value;
	}

	[SpecialName]
	public override int GetSize()
	{
		// This constant does not depend on the text; ComputeSize gives the text-dependent size.
		return 8;
	}

	public LabelRecord2()
	{
		text = string.Empty;
	}

	protected override void ReadPayload(DataProvider provider, int offset, ExcelVersion version)
	{
		int length;
		text = provider.ReadString16Bit(offset, out length);
	}

	protected override void WritePayload(DataProvider provider, int offset, ExcelVersion version)
	{
		// m_iLength serves as the moving write position, and subtracting the start offset
		// afterwards leaves the number of bytes written.
		m_iLength = offset;
		provider.WriteString16BitUpdateOffset(ref m_iLength, text);
		m_iLength -= offset;
	}

	public override int ComputeSize(ExcelVersion version)
	{
		int size = 0;
		if (text == null)
		{
			text = string.Empty;
		}
		// The size is 9 fixed bytes plus two per UTF-16 unit, plus 4 outside 97–2003. For "AB"
		// that is 13 bytes in 97–2003 and 17 otherwise.
		size = 9 + Encoding.Unicode.GetByteCount(text);
		if (version != ExcelVersion.Version97to2003)
		{
			size += 4;
		}
		return size;
	}

	[SpecialName]
	string INamedRecord.__n5feceb66ffc86f38d952786c()
	{
		return GetText();
	}

	[SpecialName]
	public object __n5feceb66ffc86f38d952786c()
	{
		return GetText();
	}

	[SpecialName]
	public void SetValue(object value)
	{
		// A non-string value fails the cast.
		SetText((string)value);
	}
}
