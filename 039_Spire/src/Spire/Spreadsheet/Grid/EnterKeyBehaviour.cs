/*
 * Enter-key movement choices: MouseDown (0) or MouseRight (1).
 */
namespace Spire.Spreadsheet.Grid
{
	public enum EnterKeyBehaviour
	{
		MouseDown,
		MouseRight
	}
}
