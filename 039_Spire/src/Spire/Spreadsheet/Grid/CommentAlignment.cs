/*
 * Four corner alignments for a cell comment.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum CommentAlignment
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
