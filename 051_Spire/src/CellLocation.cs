/// <summary>
/// Carries a row, a column and a CellFormatRecord as plain read-write properties, with no
/// validation or range checks and defaults of zero and null.
/// </summary>
internal class CellLocation
{
	private int _row;
	private int _column;
	private CellFormatRecord _sheet;
	public int Column
	{
		get
		{
			return this._column;
		}
		set
		{
			this._column = value;
		}
	}
	public int Row
	{
		get
		{
			return this._row;
		}
		set
		{
			this._row = value;
		}
	}
	public CellFormatRecord Sheet
	{
		get
		{
			return this._sheet;
		}
		set
		{
			this._sheet = value;
		}
	}
}
