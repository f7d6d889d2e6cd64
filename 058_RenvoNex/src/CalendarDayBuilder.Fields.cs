// Fields of CalendarDayBuilder (relative monthly recurrence record) that DayKind/Position and their setters use and no copy declares.
internal partial class CalendarDayBuilder
{
	private TierKind ddb;
	private ImportanceLevel3 ddc;
}
