/*
 * Filter comparison operators, with Undefined declared last at value 9.
 */
namespace Spire.Linq
{
	public enum FilterType
	{
		LessThan,
		LessThanOrEqual,
		Equals,
		NotEquals,
		GreaterThanOrEqual,
		GreaterThan,
		StartsWith,
		EndsWith,
		Contains,
		Undefined
	}
}
