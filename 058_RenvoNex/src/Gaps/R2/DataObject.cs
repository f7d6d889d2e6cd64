// Written from its subclasses: the same recurrence pattern record base in the rendering over RecurrenceRuleBase
// (RecurrencePattern, IndexedItem; RecurrenceRuleBase.CreateRule and its patterns return it); each turns itself back into
// an Outlook recurrence with BuildRecurrence. It stays apart from CalendarNode while RecurrenceBase and RecurrenceRuleBase
// are two compiled classes.
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class DataObject
{
    internal abstract RecurrenceRuleBase BuildRecurrence();
}
