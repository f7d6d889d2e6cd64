// Written from its subclasses and their callers: the base of the web-service recurrence records that repeat every n days,
// weeks or months (ResponseSerializer daily, WeeklyDaysSpecification weekly, CalendarDayBuilder relative monthly, ScalarItem
// absolute monthly; the yearly records derive from CalendarNode directly). The Outlook recurrences write their count here
// (WeeklyPattern/WeekdayList/CalendarRecurrence2 BuildRule) and read it back in Build.
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class DayPatternBase : CalendarNode
{
	private int count;

	public int GetCount()
	{
		return this.count;
	}

	public void SetCount(int value)
	{
		this.count = value;
	}
}
