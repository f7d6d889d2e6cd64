/*
 * Holds the value of a calendar DURATION property as a TimeSpanValue. The value can be given
 * directly, built from a start and end DateTime, or parsed from text through SetText, and GetText
 * writes it back using the value's ToString.
 */
using System;
using System.Runtime.CompilerServices;

internal class DurationProperty : CalendarProperty2
{
    private TimeSpanValue duration;

    public DurationProperty()
        : base("DURATION")
    {
    }

    public DurationProperty(OptionList options, string text)
        : base("DURATION", options)
    {
        // The text is handed to the base class here rather than being assigned to the duration
        // field directly.
        base.__n5feceb66ffc86f38d952786c(text);
    }

    public DurationProperty(TimeSpanValue value)
        : base("DURATION")
    {
        duration = value;
    }

    public DurationProperty(OptionList options, TimeSpanValue value)
        : base("DURATION", options)
    {
        SetValue(value);
    }

    public DurationProperty(DateTime start, DateTime end)
        : base("DURATION")
    {
        SetValue(new TimeSpanValue(start, end));
    }

    internal TimeSpanValue GetValue()
    {
        return duration;
    }

    [SpecialName]
    public TimeSpanValue GetDuration()
    {
        return GetValue();
    }

    [SpecialName]
    public void SetDuration(TimeSpanValue value)
    {
        SetValue(value);
    }

    protected internal override void SetText(string text)
    {
        // Replaces the stored duration with one built from the text, which GetText turns back into
        // a string.
        duration = new TimeSpanValue(text);
    }

    protected internal override string GetText()
    {
        return duration.ToString();
    }

    internal void SetValue(TimeSpanValue value)
    {
        duration = value;
    }
}
