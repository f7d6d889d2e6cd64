/*
 * End types take the consecutive values 8225, 8226 and 8227.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookRecurrenceEndType
	{
		EndAfterDate = 8225,
		EndAfterNOccurrences,
		NeverEnd
	}
}
