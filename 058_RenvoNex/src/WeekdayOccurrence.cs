/*
 * Describes a weekday in a recurrence pattern as a DayOfWeek plus an index from -53 to 53, where 0
 * means any occurrence. Both constructors assign through the NthOccurrence setter, so the range
 * check also runs at construction.
 */
using System;

internal class WeekdayOccurrence
{
    private int nthOccurrence;

    private DayOfWeek day;

    public WeekdayOccurrence(DayOfWeek day)
    {
        NthOccurrence = 0;
        Day = day;
    }

    public WeekdayOccurrence(int nthOccurrence, DayOfWeek day)
    {
        NthOccurrence = nthOccurrence;
        Day = day;
    }

    public int NthOccurrence
    {
        get
        {
            return nthOccurrence;
        }
        set
        {
            // Out-of-range values throw InvalidOperationException and keep the previous value, so
            // 54 or -54 is rejected.
            if (value < -53 || value > 53)
            {
                throw new InvalidOperationException("Value of property NthOccurrence should be in a range from -53 up to 53.");
            }
            nthOccurrence = value;
        }
    }

    public DayOfWeek Day
    {
        get
        {
            return day;
        }
        set
        {
            day = value;
        }
    }

    public bool IsAnyOccurrence
    {
        get
        {
            return NthOccurrence == 0;
        }
    }
}
