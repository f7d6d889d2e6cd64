// Member of WeekDayList written from its caller (RecurrenceParser.2, which fills FilterItem.ewx() = the BYDAY list): adds a
// weekday with its position in the month or year (0 = every such weekday, -1 = the last) as a BYDAY value ("MO", "2TU", "-1FR").
internal partial class WeekDayList
{
	internal void exg(WeekdayOccurrence day)
	{
		TryAdd(new ByDayValue(FilterItem.ToDayCode(day.Weekday), day.NthOccurrence));
	}
}
