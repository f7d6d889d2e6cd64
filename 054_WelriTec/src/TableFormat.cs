/*
 * Table-level format whose constructor creates a RowFormat2 that callers may replace later.
 */
using WelriTec;

internal class TableFormat : DocumentObject2
{
	private RowFormat2 rowFormat;

	public RowFormat2 RowFormat
	{
		get
		{
			return rowFormat;
		}
		set
		{
			rowFormat = value;
		}
	}

	public TableFormat()
	{
		RowFormat = new RowFormat2();
	}
}
