/// <summary>
/// Base for date-time properties held in UTC: each new instance starts with the current time marked
/// UTC, time zone assignments are ignored, and values passed through AssignDateTimeValue are
/// switched to UTC before being stored.
/// </summary>
internal abstract class UtcDateTimeProperty : DateTimeProperty
{
    /// <summary>
    /// Empty override, so time zones set on these properties are dropped.
    /// </summary>
    public override void SetTimeZone(ParameterList2 value)
    {
    }
    public UtcDateTimeProperty(string name, ParameterList parameter) : base(name, parameter)
    {
        this.SetValueRecord(new DateTimeValue(true));
    }
    public UtcDateTimeProperty(string name) : base(name)
    {
        this.SetValueRecord(new DateTimeValue(true));
    }
    internal DateTimeValue FetchDateTimeValue()
    {
        return (DateTimeValue)this.GetValueRecord();
    }
    /// <summary>
    /// Gets the typed_value.
    /// </summary>
    /// <value>The value.</value>
    public DateTimeValue GetDateTimeValue()
    {
        return this.FetchDateTimeValue();
    }
    /// <summary>
    /// Sets the typed_value.
    /// </summary>
    /// <value>The value.</value>
    public void SetDateTimeValue(DateTimeValue value)
    {
        this.AssignDateTimeValue(value);
    }
    protected internal virtual void AssignDateTimeValue(DateTimeValue value)
    {
        if (value != null)
        {
            // Flips the caller's object to UTC in place; a null value passes through and clears
            // the record.
            value.SetUtc(true);
        }
        this.SetValueRecord(value);
    }
}
