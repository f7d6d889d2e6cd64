/*
 * Six comparison operators for grid conditions, with Equals first at zero.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridConditionType
	{
		Equals,
		NotEquals,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual
	}
}
