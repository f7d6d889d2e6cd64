/*
 * History values from None at zero to Assigned at five.
 */
namespace RenvoNex.Outlook
{
	internal enum OutlookTaskHistory
	{
		DueDateChanged = 4,
		AnotherPropertyChanged = 3,
		Accepted = 1,
		Declined = 2,
		Assigned = 5,
		None = 0
	}
}
