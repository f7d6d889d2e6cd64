// Fields of RecurrencePattern (relative yearly recurrence record of the RecurrenceRuleBase rendering) that its getters and setters use and no copy declares.
internal partial class RecurrencePattern
{
	private string dayName;
	private ExportFormat4 dayIndex;
	private MonthName weekIndex;
}
