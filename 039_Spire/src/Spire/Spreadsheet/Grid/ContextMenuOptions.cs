/*
 * Context menu modes: default, custom, or custom plus default.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum ContextMenuOptions
	{
		Default,
		Custom,
		CustomWithDefault
	}
}
