/// <summary>
/// Holds a TRIGGER that is either a relative duration or an absolute UTC date-time, keeping only
/// one at a time: setting a duration clears the date-time record, and assigning a date-time clears
/// the duration. SetValue first tries date-time parsing and falls back to a duration when that
/// throws FormatException. GetValue returns the duration text when one is set, otherwise the
/// date-time text.
/// </summary>
internal class TriggerProperty : UtcDateTimeProperty
{
    private TimeSpanValue duration;
    /// <summary>
    /// Gets the duration.
    /// </summary>
    /// <returns>The duration.</returns>
    public virtual TimeSpanValue GetTriggerValue()
    {
        return duration;
    }
    /// <summary>
    /// Sets the duration.
    /// </summary>
    /// <param name="value">The duration.</param>
    public virtual void SetDuration(TimeSpanValue value)
    {
        this.duration = value;
        base.AssignDateTimeValue(null);
        // Switches VALUE to duration only when a VALUE parameter already exists.
        if (base.GetParameter("VALUE") != null)
        {
            base.GetParameters().AddWithDescendants(IcalValueType.DurationValue);
        }
    }
    public TriggerProperty() : base("TRIGGER")
    {
    }
    public TriggerProperty(ParameterList parameter, string value) : base("TRIGGER", parameter)
    {
        this.SetValue(value);
    }
    public TriggerProperty(TimeSpanValue duration) : base("TRIGGER")
    {
        this.SetDuration(duration);
    }
    public TriggerProperty(ParameterList parameter, TimeSpanValue duration) : base("TRIGGER", parameter)
    {
        this.SetDuration(duration);
    }
    public TriggerProperty(DateTimeValue value) : base("TRIGGER")
    {
        this.AssignDateTimeValue(value);
    }
    public TriggerProperty(ParameterList parameter, DateTimeValue value) : base("TRIGGER", parameter)
    {
        this.AssignDateTimeValue(value);
    }
    protected internal override void SetValue(string value)
    {
        try
        {
            base.SetValue(value);
            this.duration = null;
        }
        catch (System.FormatException)
        {
            // Strings that the date-time parser rejects are handed to TimeSpanValue as a duration.
            this.duration = new TimeSpanValue(value);
            base.AssignDateTimeValue(null);
        }
    }
    protected internal override string GetValue()
    {
        if (this.duration != null)
        {
            return this.duration.ToString();
        }
        return base.GetValue();
    }
    protected internal override void AssignDateTimeValue(DateTimeValue value)
    {
        base.AssignDateTimeValue(value);
        this.duration = null;
        // Unlike SetDuration, always adds the date-time VALUE parameter, whether or not one was
        // present.
        base.GetParameters().AddWithDescendants(IcalValueType.DateTimeValue);
    }
}
