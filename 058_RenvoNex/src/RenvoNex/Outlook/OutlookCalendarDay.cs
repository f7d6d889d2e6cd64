/*
 * Monday through Sunday are one to seven; Day, WeekDay and WeekendDay are eight to ten.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookCalendarDay
	{
		Day = 8,
		Friday = 5,
		Monday = 1,
		Saturday = 6,
		Sunday = 7,
		Thursday = 4,
		Tuesday = 2,
		Wednesday = 3,
		WeekDay = 9,
		WeekendDay = 10
	}
}
