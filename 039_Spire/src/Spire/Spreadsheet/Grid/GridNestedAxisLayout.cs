/*
 * Axis layout modes: normal, shared, or nested.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridNestedAxisLayout
	{
		Normal,
		Shared,
		Nested
	}
}
