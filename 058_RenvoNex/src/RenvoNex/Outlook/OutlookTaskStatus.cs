/*
 * Task statuses from NotStarted at zero to None at five.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookTaskStatus
	{
		NotStarted,
		InProgress,
		Completed,
		WaitingOnOthers,
		Deferred,
		None
	}
}
