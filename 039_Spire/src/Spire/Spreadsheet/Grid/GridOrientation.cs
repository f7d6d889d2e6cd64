/*
 * Orientation choices; Both (3) follows Horizontal (1) and Vertical (2).
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridOrientation
	{
		None,
		Horizontal,
		Vertical,
		Both
	}
}
