/// <summary>
/// Stores a TZNAME property's text as given. Both constructors that take a value route it through
/// SetValue, and GetValue returns it unchanged, or null when it was never set.
/// </summary>
internal class TimeZoneNameProperty : CalendarProperty, IPropertyValue
{
    private string timeZoneName;

    public TimeZoneNameProperty() : base("TZNAME")
    {
    }

    public TimeZoneNameProperty(string value) : base("TZNAME")
    {
        SetValue(value);
    }

    public TimeZoneNameProperty(ParameterList parameters, string value) : base("TZNAME", parameters)
    {
        SetValue(value);
    }

    protected internal override void SetValue(string value)
    {
        timeZoneName = value;
    }

    protected internal override string GetValue()
    {
        return timeZoneName;
    }
}
