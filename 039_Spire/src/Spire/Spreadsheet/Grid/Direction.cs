/*
 * Two vertical directions: Up (0) and Down (1).
 */
namespace Spire.Spreadsheet.Grid
{
	public enum Direction
	{
		Up,
		Down
	}
}
