// Fields of DayOfWeekSetting (relative yearly recurrence record) that its getters and setters use and no copy declares.
internal partial class DayOfWeekSetting
{
	private string dayOfWeek;
	private ImportanceLevel3 ordinal;
	private DayPosition dayIndex;
}
