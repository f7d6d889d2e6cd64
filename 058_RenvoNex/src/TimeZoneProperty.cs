/*
 * Calendar property whose value is a ZonedDateValue, with an optional time zone that also drives
 * its TZID parameter. SetTimeZone and SetUtc need a date value of DATE-TIME type; they update the
 * value and then remove or replace TZID so the parameters follow it. SetValue parses text using
 * the VALUE parameter and the stored time zone, and GetValue escapes the value back to text.
 */
using System;
using System.Runtime.CompilerServices;
internal abstract class TimeZoneProperty : CalendarProperty
{
    private ZonedDateValue dateValue;
    /// <summary>
    /// Kept so SetValue can parse later text in this zone; null means no zone.
    /// </summary>
    private ParameterList2 timeZone;
    [SpecialName]
    public virtual ZonedDateValue GetTimeZone()
    {
        return this.dateValue;
    }

    [SpecialName]
    public virtual void SetTimeZone(ParameterList2 timeZone)
    {
        if (this.dateValue == null)
        {
            throw new NotSupportedException("TimeZone can not applicable");
        }
        this.timeZone = timeZone;
        // A null zone switches back to non-UTC through SetUtc, which also drops TZID.
        if (timeZone == null)
        {
            this.SetUtc(false);
        }
        else
        {
            if (!IcalValueType.DateTimeValue.Matches((ParameterBase) this.GetTimeZone().GetValueType()))
            {
                throw new NotSupportedException("TimeZone can not applicable");
            }
            this.dateValue.SetTimeZone(timeZone);
            // Removes the old TZID before adding one built from the new zone's id.
            this.GetParameters().Remove(this.GetParameter("TZID"));
            this.GetParameters().AddWithDescendants(new TimeZoneIdProperty(timeZone.GetTZId()));
        }
    }

    [SpecialName]
    public virtual void SetUtc(bool utc)
    {
        if (this.dateValue == null)
        {
            throw new NotSupportedException("TimeZone can not applicable");
        }
        if (!IcalValueType.DateTimeValue.Matches((ParameterBase) this.dateValue.GetValueType()))
        {
            throw new NotSupportedException("TimeZone can not applicable");
        }
        this.dateValue.SetUtc(utc);
        this.GetParameters().Remove(this.GetParameter("TZID"));
    }

    public TimeZoneProperty(string name) : base(name)
    {
        this.dateValue = new ZonedDateValue(IcalValueType.DateTimeValue);
    }

    /// <summary>
    /// Leaves the date value null, so SetTimeZone and SetUtc throw until SetValue runs.
    /// </summary>
    public TimeZoneProperty(string name, ParameterList parameters) : base(name, parameters)
    {
    }

    public TimeZoneProperty(string name, ZonedDateValue value) : base(name)
    {
        this.dateValue = value;
    }

    public TimeZoneProperty(string name, ParameterList parameters, ZonedDateValue value) : base(name, parameters)
    {
        this.dateValue = value;
    }

    protected internal override void SetValue(string value)
    {
        this.dateValue = new ZonedDateValue(value, (IcalValueType) this.GetParameter("VALUE"), this.timeZone);
    }

    protected internal override string GetValue()
    {
        return ValueEscaper.ToText(this.dateValue);
    }
}
