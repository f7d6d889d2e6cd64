/*
 * Holds a calendar FREEBUSY property as a PeriodList, parsing it from text in SetValue and writing
 * it back through the list's ToString in GetValue.
 */
using System;

internal class FreeBusyProperty : CalendarProperty
{
    private PeriodList periods;

    public virtual PeriodList Periods
    {
        get { return periods; }
    }

    public FreeBusyProperty() : base("FREEBUSY")
    {
        // The default instance starts with an empty list, so Periods is not null for it.
        periods = new PeriodList();
    }

    public FreeBusyProperty(ParameterList parameters, string value) : base("FREEBUSY", parameters)
    {
        SetValue(value);
    }

    public FreeBusyProperty(PeriodList value) : base("FREEBUSY")
    {
        // Only the PeriodList constructors check IsUtc and throw ArgumentException; text given to
        // SetValue is parsed without that check.
        if (!(value.IsUtc()))
        {
            throw new ArgumentException("Periods must be in UTC format");
        }
        this.periods = value;
    }

    public FreeBusyProperty(ParameterList parameters, PeriodList value) : base("FREEBUSY", parameters)
    {
        if (!value.IsUtc())
        {
            throw new ArgumentException("Periods must be in UTC format");
        }
        this.periods = value;
    }

    protected internal override void SetValue(string value)
    {
        this.periods = new PeriodList(value);
    }

    protected internal override string GetValue()
    {
        return Periods.ToString();
    }
}
