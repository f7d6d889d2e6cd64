/// <summary>
/// Holds one column's settings (name, width, hidden flag and a CellFormat9 style) behind paired get
/// and set methods. The values are filled by one of three constructors, and IsMatch compares them
/// against a Track and a width.
/// </summary>
internal class ColumnSettings
{
	private string name;

	private double width;

	private bool isHidden;

	private CellFormat9 style;

	[System.Runtime.CompilerServices.SpecialName]
	internal string Name()
	{
		return name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Name(string A_0)
	{
		name = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Width(double A_0)
	{
		width = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsHidden()
	{
		return isHidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsHidden(bool A_0)
	{
		isHidden = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellFormat9 Style()
	{
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Style(CellFormat9 A_0)
	{
		style = A_0;
	}

	internal ColumnSettings(Track A_0, double A_1)
	{
		width = A_1;
		isHidden = A_0.IsEnabled();
	}

	internal ColumnSettings(Allocator A_0, int A_1)
	{
		// The name is a fixed prefix followed by the column number formatted by
		// SpreadsheetHelpers.FormatInt.
		name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("覑", 2) + SpreadsheetHelpers.FormatInt(A_1);
		// Divides by 72.0, so a RowHeight2 of 144 gives a width of 2.0.
		width = A_0.RowHeight2 / 72.0;
		isHidden = A_0.IsVisible;
	}

	internal ColumnSettings()
	{
	}

	internal bool IsMatch(Track A_0, double A_1)
	{
		// The width is compared with double.Equals, which needs an exact value match (NaN matches
		// NaN), so a width off by rounding makes IsMatch return false.
		if (A_0.IsEnabled() == isHidden && A_1.Equals(width))
		{
			return true;
		}
		return false;
	}
}
