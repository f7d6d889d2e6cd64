/*
 * Frequencies run consecutively from Daily at 8202 to Yearly at 8205.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookRecurrenceFrequency
	{
		Daily = 8202,
		Weekly,
		Monthly,
		Yearly
	}
}
