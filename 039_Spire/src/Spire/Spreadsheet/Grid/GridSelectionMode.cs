/*
 * Selection modes: none, one, multi simple, or multi extended.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridSelectionMode
	{
		None,
		One,
		MultiSimple,
		MultiExtended
	}
}
