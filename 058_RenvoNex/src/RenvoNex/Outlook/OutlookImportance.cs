/*
 * Importance levels from Low at zero, with None last at three.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookImportance
	{
		Low,
		Normal,
		High,
		None
	}
}
