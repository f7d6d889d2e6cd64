/*
 * Node autosizing based on node count or on level.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridNodeAutosizingOption
	{
		BasedOnNodeCount,
		BasedOnLevel
	}
}
