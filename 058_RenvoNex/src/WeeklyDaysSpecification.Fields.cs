// Fields of WeeklyDaysSpecification (weekly recurrence record) that GetDays/GetDayName and their setters use and no copy declares: the day names and the first day of the week.
internal partial class WeeklyDaysSpecification
{
	private string daysOfWeek;
	private string firstDayOfWeek;
}
