/*
 * Percent column sizing policies: None plus three sizing rules.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridPercentColumnSizingBehavior
	{
		None,
		SizeAlwaysPercent,
		SizeUntouchedColumns,
		NoSizingIfAnyTouched
	}
}
