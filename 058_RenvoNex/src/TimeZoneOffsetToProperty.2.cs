/// <summary>
/// Holds a UtcOffset for a TZOFFSETTO calendar property. Text input is parsed by constructing a new
/// UtcOffset, which replaces any earlier value. A UtcOffset argument is stored as given. GetValue
/// returns an empty string while no offset is set, for example after the parameterless constructor
/// or after assigning null.
/// </summary>
class TimeZoneOffsetToProperty : CalendarProperty2
{
    UtcOffset utcVal;

    public virtual UtcOffset UtcOffsetTo
    {
        get
        {
            return utcVal;
        }
        set
        {
            utcVal = value;
        }
    }

    public TimeZoneOffsetToProperty():base("TZOFFSETTO")
    {
    }
    public TimeZoneOffsetToProperty(string inputValue):base("TZOFFSETTO")
    {
        SetValue(inputValue);
    }
    public TimeZoneOffsetToProperty(OptionList parameters, string inputValue):base("TZOFFSETTO",parameters)
    {
        SetValue(inputValue);
    }
    public TimeZoneOffsetToProperty(UtcOffset inVal):base("TZOFFSETTO")
    {
        utcVal = inVal;
    }
    public TimeZoneOffsetToProperty(OptionList parameters, UtcOffset inVal):base("TZOFFSETTO",parameters)
    {
        utcVal = inVal;
    }
    protected internal override void SetValue(string newVal)
    {
        utcVal = new UtcOffset(newVal);
    }

    protected internal override string GetValue()
    {
        if (utcVal != null)
        {
            return utcVal.ToString();
        }
        return "";
    }
}
