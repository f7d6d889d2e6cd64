// Rest of WorkbookOptions2 (src/WorkbookOptions2.cs), written from its callers: the workbook's 1904 date system flag.
using System;

internal partial class WorkbookOptions2
{
	// Set by the BIFF reader when the 1904 date window record is on (RecordParser4.ParseRecord: SetDate1904(true)). It is the flag
	// the options already keep (isReadOnly: IsReadOnly() is what the date conversions, Cell.CompareResult's FORMULA writer and the
	// format context read), not a second copy of it.
	private bool isDate1904
	{
		get { return isReadOnly; }
		set { IsReadOnly(value); }
	}

	internal void SetDate1904(bool P_0)
	{
		isDate1904 = P_0;
	}

	internal bool IsDate1904()
	{
		return isDate1904;
	}

	// The same flag under the names the other callers (date conversion, number parsing) give it.
	internal bool xip()
	{
		return isDate1904;
	}

	internal bool xga()
	{
		return isDate1904;
	}

	internal bool Use1904DateSystem()
	{
		return isDate1904;
	}

	internal bool Use1904Dates()
	{
		return isDate1904;
	}

	internal bool Uses1904Dates()
	{
		return isDate1904;
	}

	internal bool Date1904()
	{
		return isDate1904;
	}
}
