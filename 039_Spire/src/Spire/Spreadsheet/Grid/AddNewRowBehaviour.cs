/*
 * Add-new-row modes: Default, or AtleastOneItem.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum AddNewRowBehaviour
	{
		Default,
		AtleastOneItem
	}
}
