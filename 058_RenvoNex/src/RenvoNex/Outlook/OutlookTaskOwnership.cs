/*
 * Ownership kinds: NewTask zero, DelegatedTask one, OwnTask two.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookTaskOwnership
	{
		NewTask,
		DelegatedTask,
		OwnTask
	}
}
