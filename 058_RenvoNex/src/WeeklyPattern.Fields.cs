// Field of WeeklyPattern (the daily recurrence, WeeklyPattern.cs) that its members use and no copy declares (its twin
// WeekStartCalendar lacks it too): the first day of the week, Monday unless set.
internal partial class WeeklyPattern
{
	private RenvoNex.Outlook.OutlookCalendarDay startDay;
}
