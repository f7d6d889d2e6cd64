/*
 * Represents a string constant inside a formula, up to 255 characters. The string is stored either
 * as UTF-16 or as single-byte Latin text, depending on unicodeFlag. The encoded size, the byte
 * form and the rendered text are all derived from the text together with that flag.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

[FormulaTokenAttribute(FormulaToken.tStringConstant)]
internal class StringPtg : Ptg
{
	public string text = string.Empty;

	/// <summary>
	/// A value of 1 means two bytes per character; any other value uses the single-byte Latin
	/// encoding.
	/// </summary>
	public byte unicodeFlag = 1;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			// The length byte in ToByteArray holds the character count, which caps the text at
			// 255. Any assignment through this setter also switches the encoding back to UTF-16.
			if (value.Length > 255)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\u0001@Qa[!bph8Ypr\"VJ]Y]ljTf!r.gKm!", 3), RecordTableEnumerator.b("nN!NqCd\u0005HaeN\u0001Hvay1UK{Kq}Lm'\u0003\u0004JG#Y\nq^FZ\u0004OPm=US&fv]]SpSq(DP%7~}", 3));
			}
			text = value;
			unicodeFlag = 1;
		}
	}

	public StringPtg()
	{
	}

	public StringPtg(string value)
	{
		TokenCode = FormulaToken.tStringConstant;
		// Assigning through the property, rather than the field, applies the length check and sets
		// the flag.
		Text = value;
	}

	public StringPtg(DataProvider provider, int offset, ExcelVersion version)
		: base(provider, offset, version)
	{
	}

	public override int GetSize(ExcelVersion version)
	{
		if (unicodeFlag == 1)
		{
			// For example, "abc" with the flag set gives 3 * 2 + 3 = 9 bytes, and 6 bytes when
			// stored as Latin.
			return text.Length * 2 + 3;
		}
		return text.Length + 3;
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int col, bool bR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
	{
		string text = this.text;
		if (text != null)
		{
			// Each occurrence of the first constant string is replaced with the second before the
			// text is wrapped in the first on both sides.
			text = text.Replace(RecordTableEnumerator.b("~\t(o7n^*", 12), RecordTableEnumerator.b("\u0001@Qa", 12));
		}
		return RecordTableEnumerator.b("~\t(o7n^*", 12) + text + RecordTableEnumerator.b("~\t(o7n^*", 12);
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = null;
		switch (unicodeFlag)
		{
		case 1:
			array = Encoding.Unicode.GetBytes(text);
			break;
		default:
			array = BiffRecordRaw.LatinEncoding.GetBytes(text);
			break;
		}
		byte[] array2 = new byte[array.Length + 3];
		array2[0] = (byte)TokenCode;
		// Byte 1 holds the character count, not the byte count, so UTF-16 text of 4 characters
		// still stores 4 here.
		array2[1] = (byte)text.Length;
		array2[2] = unicodeFlag;
		array.CopyTo(array2, 3);
		return array2;
	}

	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		// The flag is read from offset + 1, the same position ToByteArray writes it to, relative
		// to the length byte at offset.
		unicodeFlag = provider.ReadByte(offset + 1);
		int length;
		text = provider.ReadString8Bit(offset, out length);
		// The offset advances by the length reported by the string reader, which covers the header
		// bytes and the character data it consumed.
		offset += length;
	}
}
