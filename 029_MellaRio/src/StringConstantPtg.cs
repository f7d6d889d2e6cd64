/*
 * Formula token for a quoted string constant, holding up to 255 characters and a flag byte that
 * chooses the encoding. ToByteArray writes the token code, the character count and the flag, then
 * the text as UTF-16 when the flag is 1 or as Latin bytes otherwise. GetSize follows the same
 * layout, and SetText resets the flag to 1. ToString returns the text in quotes with any inner
 * quotes doubled.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tStringConstant)]    
class StringConstantPtg : Ptg
{
	#region Fields

	public string text = string.Empty;
	public byte unicodeFlag = 0x01;

	#endregion
	
	#region Constructors
	public StringConstantPtg()	{}

	public StringConstantPtg(string str) : base()
	{
		TokenCode = FormulaToken.tStringConstant;
		SetText(str);
	}

	public StringConstantPtg(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version) {}

	#endregion

	#region Properties

	public string Text()
	{
		return text;
	}

	public void SetText(string value)
	{
		// The limit is 255 because ToByteArray stores the character count in a single byte.
		if (value.Length > 0xff) { throw new ArgumentOutOfRangeException("value", "value"); }
		this.text = value;
		unicodeFlag = 0x01;
	}

	#endregion

	#region Override members
	
	public override int GetSize(ExcelVersion version)
	{
		// For "abc", this gives 3 × 2 + 3 = 9 bytes when the flag is 1, and 3 + 3 = 6 otherwise.
		if (unicodeFlag != 0x01)
			// 1 - Token tStr(fe), 1 - Length, 1- char format. For this flag is empty!
			return text.Length + 3;
		else
			// 1 - Token tStr(fe), 1 - Length, 1- char format, 2 * value.Length - Unicode chars
			return text.Length * 2 + 3;
	}

	public override string ToString(FormulaUtil formulaUtil, int firstRow, int firstColumn, bool r1c1ref, System.Globalization.NumberFormatInfo numberFormat, bool isVertical)
	{
		string strVal = text;
		
		if (strVal != null)
			strVal = strVal.Replace("\"", "\"\"");

		return "\"" + strVal + "\"";
	}
	
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] bytesStr;
		if (unicodeFlag == 0x01) 
			bytesStr = System.Text.Encoding.Unicode.GetBytes(text);
		else		
			bytesStr = BiffRecordRaw.LatinEncoding.GetBytes(text);
		
		byte[] bytes = new byte[bytesStr.Length + 3];
		bytes[0] = (byte)TokenCode;
		// This byte holds the character count, not the byte count: a 3-character Unicode string
		// stores 3 here, followed by 6 text bytes.
		bytes[1] = (byte)text.Length;
		bytes[2] = unicodeFlag;
		
		bytesStr.CopyTo(bytes, 3);
		
		return bytes;
	}

	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		// The flag is read from offset + 1, while the string read starts at offset. The offset
		// then advances by the count that ReadString8Bit reports through cells.
		unicodeFlag = provider.ReadByte(offset + 1); 
		int cells;		
		text = provider.ReadString8Bit(offset, out cells);
		offset += cells;
	}
	
	#endregion
}
