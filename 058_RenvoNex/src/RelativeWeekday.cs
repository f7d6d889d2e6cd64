/// <summary>
/// Pairs a day of the week with an occurrence number limited to -53 through 53. Both constructors
/// go through the setters, so the range check also runs when an object is created, and zero reads
/// as every occurrence.
/// </summary>
internal class RelativeWeekday
{
    private int nthOccurrence;

    private System.DayOfWeek dayOfWeek;

    public RelativeWeekday(System.DayOfWeek dayOfWeek)
    {
        // Zero is the value IsEveryOccurrence tests for.
        NthOccurrence(0);
        DayOfWeek(dayOfWeek);
    }

    public RelativeWeekday(int nthOccurrence, System.DayOfWeek dayOfWeek)
    {
        NthOccurrence(nthOccurrence);
        DayOfWeek(dayOfWeek);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int NthOccurrence()
    {
        return nthOccurrence;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void NthOccurrence(int value)
    {
        // The range is inclusive: -53 and 53 pass, while 54 throws InvalidOperationException
        // before the field changes, so the old value stays.
        if (value < -53 || value > 53)
        {
            throw new System.InvalidOperationException("Value of property NthOccurrence should be in a range from -53 up to 53.");
        }
        nthOccurrence = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.DayOfWeek DayOfWeek()
    {
        return dayOfWeek;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void DayOfWeek(System.DayOfWeek value)
    {
        dayOfWeek = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEveryOccurrence()
    {
        return NthOccurrence() == 0;
    }
}
