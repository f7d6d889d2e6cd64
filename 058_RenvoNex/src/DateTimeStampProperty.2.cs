/// <summary>
/// Builds a DTSTAMP property whose value is held in UTC: string input goes through the inherited
/// SetValue parsing, a DateTime is stored as a UTC DateTimeValue, and a given DateTimeValue is
/// switched to UTC before it is stored.
/// </summary>
internal class DateTimeStampProperty : UtcDateTimeProperty
{
    public DateTimeStampProperty() : base("DTSTAMP")
    {
    }
    public DateTimeStampProperty(string value) : base("DTSTAMP")
    {
        this.SetValue(value);
    }
    public DateTimeStampProperty(System.DateTime dt) : base("DTSTAMP")
    {
        this.SetValue(dt, true);
    }
    public DateTimeStampProperty(ParameterList parameter, string value) : base("DTSTAMP", parameter)
    {
        this.SetValue(value);
    }
    public DateTimeStampProperty(DateTimeValue datetime) : base("DTSTAMP")
    {
        // Mutates the caller's object, so the passed value stays UTC afterwards too.
        datetime.SetUtc(true);
        this.SetValueRecord(datetime);
    }
    public DateTimeStampProperty(ParameterList parameter, DateTimeValue datetime) : base("DTSTAMP", parameter)
    {
        datetime.SetUtc(true);
        this.SetValueRecord(datetime);
    }
}
