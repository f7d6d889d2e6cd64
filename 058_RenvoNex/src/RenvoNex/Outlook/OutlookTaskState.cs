/*
 * EmbeddedInTaskRejection is zero; the others run from one to four.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookTaskState
	{
		NotAssigned = 1,
		AssigneesCopyOfAssignedTask,
		AssignersCopyOfAssignedTask,
		AssignersCopyOfRejectedTask,
		EmbeddedInTaskRejection = 0
	}
}
