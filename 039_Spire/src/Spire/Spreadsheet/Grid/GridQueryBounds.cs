/*
 * Bound to query: Height (0) or Width (1).
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridQueryBounds
	{
		Height,
		Width
	}
}
