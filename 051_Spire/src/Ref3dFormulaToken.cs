/// <summary>
/// Represents a formula token that refers to a cell on a named sheet of the workbook. It is filled
/// either from bytes by ReadFromBytes2 or from a string argument matched against Ref3dPattern, and
/// Serialize writes the code byte followed by six data bytes. ResolveSheetIndex looks the sheet
/// name up in the owning workbook to set the stored index and raise the workbook's findSupBook
/// flag; it runs after parsing and again before each serialization.
/// </summary>
internal class Ref3dFormulaToken : CellReferenceToken
{
	private static System.Text.RegularExpressions.RegexOptions _regOptions;
	public static readonly System.Text.RegularExpressions.Regex Ref3dPattern;
	private ushort bookIndex;
	private string text;
	private Spire.DataExport.XLS.WorkSheet xlSheet;
	internal ushort SheetIndex
	{
		get
		{
			return this.bookIndex;
		}
	}
	public Ref3dFormulaToken(Spire.DataExport.XLS.WorkSheet sheet, Spire.DataExport.XLS.Formula.FormulaTokenCode code) : base(code, 7)
	{
		this.xlSheet = sheet;
	}
	/// <summary>
	/// Casts the byte to FormulaTokenCode and accepts only the three Ref3d values.
	/// </summary>
	public static bool IsRef3dCode(byte code)
	{
		Spire.DataExport.XLS.Formula.FormulaTokenCode formulaTokenCode = (Spire.DataExport.XLS.Formula.FormulaTokenCode)code;
		return formulaTokenCode == Spire.DataExport.XLS.Formula.FormulaTokenCode.Ref3d1 || formulaTokenCode == Spire.DataExport.XLS.Formula.FormulaTokenCode.Ref3d2 || formulaTokenCode == Spire.DataExport.XLS.Formula.FormulaTokenCode.Ref3d3;
	}
	public override void LoadFromArguments2(object[] arguments)
	{
		this.ParseReference(arguments[0] as string);
	}
	/// <summary>
	/// Reads six bytes at offset: a two-byte sheet index, a two-byte row code, then one byte each
	/// for column and flags, decoded by BitConverter in machine byte order.
	/// </summary>
	public override void ReadFromBytes2(byte[] data, int offset)
	{
		this.bookIndex = System.BitConverter.ToUInt16(data, offset);
		this.RowCode = System.BitConverter.ToUInt16(data, offset + 2);
		this.ColumnCode = data[offset + 4];
		this.Flags = data[offset + 5];
	}
	public override byte[] Serialize()
	{
		byte[] array = new byte[base.DataSize()];
		array[0] = this.ByteCode();
		// Resolved again here so the index follows the current sheet order; the output puts the
		// code at 0, the index at 1–2, the row at 3–4, the column at 5 and the flags at 6.
		this.ResolveSheetIndex(this.text);
		System.BitConverter.GetBytes(this.bookIndex).CopyTo(array, 1);
		System.BitConverter.GetBytes(this.RowCode).CopyTo(array, 3);
		array[5] = this.Column();
		array[6] = this.Flags;
		return array;
	}
	public override string GetDisplayText()
	{
		if (this.xlSheet != null)
		{
			return this.xlSheet.SheetName + this.refString + base.ToFormulaString();
		}
		// Without a sheet the text carries no sheet-name prefix.
		return base.ToFormulaString();
	}
	private void ParseReference(string reference)
	{
		System.Text.RegularExpressions.Match match = Ref3dFormulaToken.Ref3dPattern.Match(reference);
		this.text = match.Groups[2].Value;
		string text = match.Groups[1].Value;
		string value = match.Groups[3].Value;
		this.SetReference(text, value);
		this.ResolveSheetIndex(this.text);
	}
	/// <summary>
	/// Scans sheets in order with a case-sensitive comparison; for sheets A, B, C and name C the
	/// index becomes 2. No match, or a missing sheet or workbook, leaves the index unchanged.
	/// </summary>
	private void ResolveSheetIndex(string sheetName)
	{
		if (this.xlSheet == null)
		{
			return;
		}
		if (this.xlSheet.wbook == null)
		{
			return;
		}
		ushort num = 0;
		foreach (Spire.DataExport.XLS.WorkSheet workSheet in this.xlSheet.wbook.Sheets)
		{
			if (workSheet.SheetName.Equals(sheetName))
			{
				this.bookIndex = (ushort)num;
				this.xlSheet.wbook.findSupBook = true;
				return;
			}
			num += 1;
		}
	}
	/// <summary>
	/// Built once per type with the Compiled option, so every match reuses the compiled pattern.
	/// </summary>
	static Ref3dFormulaToken()
	{
		Ref3dFormulaToken._regOptions = System.Text.RegularExpressions.RegexOptions.Compiled;
		Ref3dFormulaToken.Ref3dPattern = new System.Text.RegularExpressions.Regex("(^\\w+):\\w+(!*)", Ref3dFormulaToken._regOptions);
	}
}
