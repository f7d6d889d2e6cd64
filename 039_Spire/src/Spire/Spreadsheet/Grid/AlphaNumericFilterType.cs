/*
 * Alphanumeric filter modes, with or without wildcard matching.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum AlphaNumericFilterType
	{
		WithWildcard,
		WithoutWildcard
	}
}
