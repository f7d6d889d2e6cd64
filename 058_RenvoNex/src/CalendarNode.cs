// Written from its subclasses: the base of the web-service recurrence pattern records (ObjectBase = absolute monthly/yearly
// day, DayOfWeekSetting = relative weekday, WeekdayList.2, ... in the types namespace) that the Outlook recurrences
// (RecurrenceBase and its patterns) build; each turns itself back into an Outlook recurrence with Build.
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class CalendarNode
{
    internal abstract RecurrenceBase Build();
}
