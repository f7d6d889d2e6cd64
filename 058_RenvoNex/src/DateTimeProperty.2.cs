/// <summary>
/// A property whose value is either a date-only DateValue or a DateTimeValue; only the latter may
/// carry a time zone or a UTC flag.
/// </summary>
internal abstract class DateTimeProperty : CalendarProperty
{
    private DateValue value;
    protected ParameterList2 ZoneInfo;
    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>The value.</returns>
    public virtual DateValue GetValueRecord()
    {
        return this.value;
    }
    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="value">The value.</param>
    public virtual void SetValueRecord(DateValue value)
    {
        // The field is assigned before ApplyTimeZone runs, because ApplyTimeZone inspects the
        // stored record to decide whether a zone is allowed.
        this.value = value;
        if (value is DateTimeValue)
        {
            if (base.GetParameter("VALUE") != null)
            {
                base.GetParameters().AddWithDescendants(IcalValueType.DateTimeValue);
            }
            this.ApplyTimeZone(((DateTimeValue)value).GetTimeZone());
        }
        else
        {
            // A null record adds no value-type parameter but still clears the time zone below.
            if (value != null)
            {
                base.GetParameters().AddWithDescendants(IcalValueType.DateValue);
            }
            this.ApplyTimeZone(null);
        }
    }
    /// <summary>
    /// Gets the timezone. Available only type <see cref="DateTimeValue" />.
    /// </summary>
    /// <returns>The timezone.</returns>
    public virtual ParameterList2 GetTimeZone()
    {
        return ZoneInfo;
    }
    /// <summary>
    /// Sets the timezone. Available only type <see cref="DateTimeValue" />.
    /// </summary>
    /// <param name="value">The timezone.</param>
    public virtual void SetTimeZone(ParameterList2 value)
    {
        this.ApplyTimeZone(value);
    }
    /// <summary>
    /// Gets a value indicating whether this instance is utc. Available only type <see cref="DateTimeValue" />.
    /// </summary>
    /// <returns><c>true</c> if this instance is utc; otherwise, <c>false</c>.</returns>
    public virtual bool IsUtc()
    {
        if (this.GetValueRecord() is DateTimeValue)
        {
            return ((DateTimeValue)this.GetValueRecord()).GetUtc();
        }
        return false;
    }
    /// <summary>
    /// Sets a value indicating whether this instance is utc. Available only type <see cref="DateTimeValue" />.
    /// </summary>
    /// <param name="value"><c>true</c> if this instance is utc; otherwise, <c>false</c>.</param>
    public virtual void SetUtc(bool value)
    {
        // TZID is removed even when the record is null or date-only, so turning UTC on or off
        // always drops any zone identifier.
        if (this.GetValueRecord() != null && this.GetValueRecord() is DateTimeValue)
        {
            ((DateTimeValue)this.GetValueRecord()).SetUtc(value);
        }
        base.GetParameters().Remove(base.GetParameter("TZID"));
    }
    public DateTimeProperty(string name, ParameterList parameters) : base(name, parameters)
    {
    }
    public DateTimeProperty(string name) : base(name)
    {
    }
    public DateTimeProperty(string name, ParameterList2 timezone) : base(name)
    {
        this.ApplyTimeZone(timezone);
    }
    /// <summary>
    /// DateTime has local if isUtc false.
    /// </summary>
    public void SetValue(System.DateTime dt, bool isUtc)
    {
        this.value = new DateTimeValue(dt, isUtc);
    }
    /// <summary>
    /// Sets the value with DateTime. DateTime has local if isUtc false.
    /// </summary>
    /// <param name="dt">The dt.</param>
    public void SetValue(System.DateTime dt)
    {
        this.value = new DateTimeValue(dt, this.ZoneInfo);
    }
    protected internal override void SetValue(string value)
    {
        // A VALUE parameter naming a date type selects the date-only parse; the zone is cleared
        // first so a stale zone never stays on a date.
        if (IcalValueType.DateValue.Matches(base.GetParameter("VALUE")))
        {
            this.ApplyTimeZone(null);
            this.value = new DateValue(DateTimeValue.Parse(value));
        }
        else
        {
            // Parse failures surface as FormatException from DateTime.ParseExact, which
            // TriggerProperty relies on to fall back to a duration.
            this.value = new DateTimeValue(value, this.ZoneInfo);
        }
    }
    protected internal override string GetValue()
    {
        return ValueEscaper.ToText(this.GetValueRecord());
    }
    private void ApplyTimeZone(ParameterList2 value)
    {
        this.ZoneInfo = value;
        // Clearing the zone goes through SetUtc with the current flag, which keeps the flag and
        // removes the TZID parameter.
        if (value == null)
        {
            this.SetUtc(this.IsUtc());
            return;
        }
        // A zone on a date-only value throws NotSupportedException; a null record accepts the zone.
        if (this.GetValueRecord() != null && !(this.GetValueRecord() is DateTimeValue))
        {
            throw new System.NotSupportedException("TimeZone can not applicable");
        }
        if (this.GetValueRecord() != null)
        {
            ((DateTimeValue)this.GetValueRecord()).SetTimeZone(value);
        }
        base.GetParameters().AddWithDescendants(new TimeZoneIdProperty(value.GetTZId()));
    }
    internal override CalendarProperty Clone()
    {
        // The zone is copied before SetValue so that re-parsing the text builds the DateTimeValue
        // with the same zone.
        CalendarProperty item = base.DeepCopy();
        ((DateTimeProperty)item).ZoneInfo = this.ZoneInfo;
        ((DateTimeProperty)item).SetValue(this.GetValue());
        return item;
    }
}
