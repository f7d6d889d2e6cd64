using System;

/// <summary>
/// One weekday in a recurrence rule, optionally limited to its nth occurrence; negative values
/// count from the end.
/// </summary>
internal class NthWeekday
{
    int _nthOccurrence;
    DayOfWeek _weekday;

    /// <summary>
    /// Initializes a new instance of the <see cref="NthWeekday"/>
    /// class to represent the recurrence at a specified weekday.
    /// </summary>
    /// <param name="weekday">The weekday on which the recurrence occurs.</param>
    public NthWeekday(DayOfWeek weekday)
    {
        // Zero means every such weekday, not a particular occurrence.
        NthOccurrence = 0;
        Weekday = weekday;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NthWeekday"/>
    /// class to represent the recurrence at the nth occurrence of a specified weekday.
    /// </summary>
    /// <param name="nth">The nth occurrence of <paramref name="weekday"/> on which
    /// the recurrence occurs.</param>
    /// <param name="weekday">The weekday on which the recurrence occurs.</param>
    public NthWeekday(int nth, DayOfWeek weekday)
    {
        NthOccurrence = nth;
        Weekday = weekday;
    }

    /// <summary>
    /// Gets or sets the nth occurrence of the specified weekday.
    /// </summary>
    public int NthOccurrence
    {
        get
        {
            return _nthOccurrence;
        }
        set
        {
            // Bounds of 53 match the most weeks a year can span; values outside throw before the
            // field changes, so it keeps its old value.
            if (value < -53 || value > 53)
            {
                throw new InvalidOperationException("Value of property NthOccurrence should be in a range from -53 up to 53.");
            }
            _nthOccurrence = value;
        }
    }

    /// <summary>
    /// Gets or sets the weekday on which the recurrence occurs.
    /// </summary>
    public DayOfWeek Weekday
    {
        get
        {
            return _weekday;
        }
        set
        {
            _weekday = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether no nth occurrence is specified.
    /// </summary>
    public bool HasNoOccurrence
    {
        get
        {
            return NthOccurrence == 0;
        }
    }
}
