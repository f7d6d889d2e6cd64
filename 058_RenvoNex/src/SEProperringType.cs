using System;

/// <summary>
/// The TZOFFSETTO property, holding its value as a UtcOffset.
/// </summary>
internal class TzOffsetToProperty : CalendarProperty
{
    private UtcOffset offset;

    public virtual UtcOffset Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    /// <summary>
    /// Initializes a new instance of the class TzOffsetToProperty.
    /// </summary>
    public TzOffsetToProperty()
        : base("TZOFFSETTO")
    { }

    /// <summary>
    /// Initializes a new instance of the class TzOffsetToProperty given its input string.
    /// </summary>
    /// <param name="input"></param>
    public TzOffsetToProperty(string input)
        : base("TZOFFSETTO")
    {
        SetValue(input);
    }

    public TzOffsetToProperty(ParameterList icals, string input)
        : base("TZOFFSETTO", icals)
    {
        SetValue(input);
    }

    public TzOffsetToProperty(UtcOffset input)
        : base("TZOFFSETTO")
    {
        offset = input;
    }

    public TzOffsetToProperty(ParameterList icals, UtcOffset input)
        : base("TZOFFSETTO", icals)
    {
        offset = input;
    }

    protected internal override void SetValue(string input)
    {
        // Parsing and its failure behaviour belong to the UtcOffset constructor.
        offset = new UtcOffset(input);
    }

    protected internal override string GetValue()
    {
        // An unset offset is written as an empty value.
        if (offset != null)
            return offset.ToString();
        return "";
    }
}

/// <summary>
/// Represents the PERCENT-COMPLETE property.
/// </summary>
internal class PercentCompleteProperty : CalendarProperty
{
    /// <summary>
    /// No range check is made; values outside 0..100 are stored and written unchanged.
    /// </summary>
    private int percentComplete;

    public virtual int PercentComplete
    {
        get { return percentComplete; }
        set { percentComplete = value; }
    }

    /// <summary>
    /// Initializes a new instance of the class PercentCompleteProperty.
    /// </summary>
    public PercentCompleteProperty()
        : base("PERCENT-COMPLETE")
    { }

    public PercentCompleteProperty(ParameterList icals, string input)
        : base("PERCENT-COMPLETE", icals)
    {
        SetValue(input);
    }

    /// <summary>
    /// Initializes a new instance of the class PercentCompleteProperty.
    /// </summary>
    /// <param name="input"></param>
    public PercentCompleteProperty(int input)
        : base("PERCENT-COMPLETE")
    {
        percentComplete = input;
    }

    public PercentCompleteProperty(ParameterList icals, int input)
        : base("PERCENT-COMPLETE", icals)
    {
        percentComplete = input;
    }

    protected internal override void SetValue(string input)
    {
        // int.Parse throws ArgumentNullException on null, FormatException on non-numeric text and
        // OverflowException beyond Int32 range.
        percentComplete = int.Parse(input);
    }

    protected internal override string GetValue()
    {
        // The value is written through the getter, so an override of PercentComplete controls the
        // output.
        return System.Convert.ToString(PercentComplete);
    }
}
