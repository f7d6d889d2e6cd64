/*
 * Start-up expansion: root nodes, all nodes, or none.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridTreeStartUpExpandState
	{
		RootNodesExpanded,
		AllNodesExpanded,
		NoNodesExpanded
	}
}
