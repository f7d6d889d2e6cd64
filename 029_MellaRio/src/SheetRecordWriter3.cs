/// <summary>
/// Builds a 51-byte record with id 46 from a CellStyleSet: byte 0 holds flag bits 2 and 1, four
/// border entries follow 10 bytes apart, and a pattern entry at 41 is written only if a flag is
/// set.
/// </summary>
internal class SheetRecordWriter3 : BiffRecord
{
	internal SheetRecordWriter3()
	{
		base.recordId = 46;
	}

	internal void WriteSheetRecord(CellStyleSet A_0)
	{
		base.data = new byte[51];
		int num = 0;
		if (A_0.IsPrimary)
		{
			num |= 2;
		}
		if (A_0.IsCustom)
		{
			num |= 1;
		}
		base.data[0] = (byte)num;
		WriteStyle(1, A_0.LeftBorder);
		WriteStyle(11, A_0.RightBorder);
		WriteStyle(21, A_0.TopBorder);
		WriteStyle(31, A_0.BottomBorder);
		if (A_0.IsPrimary || A_0.IsCustom)
		{
			WriteStyle(41, A_0.Pattern);
		}
	}

	/// <summary>
	/// Each entry holds an alignment code at A_0, then the Formatting value from A_0+2.
	/// </summary>
	private void WriteStyle(int A_0, TextStyle2 A_1)
	{
		base.data[A_0] = (byte)ContentTypeCatalog.HorizontalAlignmentToCode(A_1.FontInfo);
		WriteNumericValue(base.data, A_0 + 2, A_1.Formatting, 64);
	}
}
