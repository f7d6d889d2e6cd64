/*
 * Tree row kinds: header, node, footer, and caption.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridTreeRowType
	{
		Header,
		Node,
		Footer,
		Caption
	}
}
