/*
 * Length sizing modes for grid columns, from None and Auto to Star.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridControlLengthUnitType
	{
		None,
		Auto,
		AutoWithLastColumnFill,
		AutoOnLoad,
		AutoOnLoadWithLastColumnFill,
		SizeToCells,
		SizeToHeader,
		Star
	}
}
