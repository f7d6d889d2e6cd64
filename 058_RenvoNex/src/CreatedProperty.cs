// Written from its callers: the iCalendar CREATED property (RFC 5545 3.8.7.1, the UTC date-time the event was created),
// made like its twin DateTimeStampProperty (DTSTAMP) on UtcDateTimeProperty. OutlookMessage2.Calendar reads it from a VEVENT for
// the .msg creation/modification times; the (parameters, text) form is the one a calendar parser builds it with.
internal class CreatedProperty : UtcDateTimeProperty
{
    public CreatedProperty() : base("CREATED")
    {
    }

    public CreatedProperty(ParameterList parameter, string value) : base("CREATED", parameter)
    {
        this.SetValue(value);
    }
}
