// Written from its callers .
// IsAdvise/IsPreferPicture: the DDE/OLE item bits the .xlsx external-link writer SheetWriter2 tests (advise 2, picture 4,
// the bits SetAdvise/SetPreferPicture set; its twin StyleXmlWriter2 writes ole + advise for a DDE item, advise + picture
// for an OLE item).
// SetTextAndData: the name of an add-in function the formula encoders add to the add-in link (CellFormulaEncoder.EncodeSheetArea, BIFF8
// tokens: false; RecordEncoder.EncodeExtendedRecord / CellRecordEncoder.EncodeSheetArea, 2007 tokens: true). Its data is the #REF! formula (error token 28,
// code 23) with the header of that form: a 2-byte length, or a 4-byte one in the 2007 form (as
// RecordSerializer2.InsertPadding / StreamEncoder.StripSubHeader convert them).
// GetFormula: the formula text of a name of a linked book that the .xlsx external-link writer SheetWriter2 writes, from the
// workbook's formula text router (Workbook2.feb(), EncodingRouter), whose EncodeWithConverter builds it from the name's data
// (FormulaFormatter, 2-byte header outside the 2007 form).
// TryDecodeRange: the sheets, rows and columns of a name's one-reference formula, as RangeEvaluator.EvaluateCell reads
// them (FormulaEvaluator7.EvaluateToken, 2007 form: true; FormulaEvaluator3.ReadCellValue, BIFF8 form: false), at the token offsets
// FormulaFormatter.BuildFormula and DefinedNameReference read (3D reference 58/90/122, 3D area 59/91/123).
internal partial class CellRecord3
{
	internal bool IsAdvise()
	{
		return (this.flags & 2) != 0;
	}

	internal bool IsPreferPicture()
	{
		return (this.flags & 4) != 0;
	}

	internal string GetFormula(EncodingRouter router)
	{
		return router.EncodeWithConverter(this);
	}

	internal void SetTextAndData(string value, bool longHeader)
	{
		this.text = value;
		if (longHeader)
		{
			this.data = new byte[] { 2, 0, 0, 0, 28, 23 };
		}
		else
		{
			this.data = new byte[] { 2, 0, 28, 23 };
		}
	}

	internal bool TryDecodeRange(bool longHeader, ref int firstSheet, ref int lastSheet, ref int firstRow, ref int lastRow, ref int firstColumn, ref int lastColumn)
	{
		int offset = longHeader ? 4 : 2;
		if (this.data == null || this.data.Length <= offset)
		{
			return false;
		}
		switch (this.data[offset])
		{
			case 58:
			case 90:
			case 122:
				if (this.data.Length < offset + 9)
				{
					return false;
				}
				firstSheet = System.BitConverter.ToUInt16(this.data, offset + 1);
				lastSheet = System.BitConverter.ToUInt16(this.data, offset + 3);
				firstRow = System.BitConverter.ToUInt16(this.data, offset + 5);
				lastRow = firstRow;
				firstColumn = System.BitConverter.ToUInt16(this.data, offset + 7) & 16383;
				lastColumn = firstColumn;
				return true;
			case 59:
			case 91:
			case 123:
				if (this.data.Length < offset + 13)
				{
					return false;
				}
				firstSheet = System.BitConverter.ToUInt16(this.data, offset + 1);
				lastSheet = System.BitConverter.ToUInt16(this.data, offset + 3);
				firstRow = System.BitConverter.ToUInt16(this.data, offset + 5);
				lastRow = System.BitConverter.ToUInt16(this.data, offset + 7);
				firstColumn = System.BitConverter.ToUInt16(this.data, offset + 9) & 16383;
				lastColumn = System.BitConverter.ToUInt16(this.data, offset + 11) & 16383;
				return true;
			default:
				return false;
		}
	}
}
