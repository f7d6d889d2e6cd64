/*
 * Holds the SEQUENCE property as an int, parsed from text in SetValue and written back as text in
 * GetValue.
 */
using System;

internal class SequenceProperty : CalendarProperty
{
    private int sequence;

    public virtual int Sequence
    {
        get { return sequence; }
    }

    /// <summary>   
    /// SEQ属性缺省构造   
    /// </summary>   
    public SequenceProperty() : base("SEQUENCE")
    {
        // A default instance reads as 0.
        sequence = 0;
    }

    public SequenceProperty(string value) : base("SEQUENCE")
    {
        SetValue(value);
    }

    public SequenceProperty(ParameterList parameters, string value) : base("SEQUENCE", parameters)
    {
        SetValue(value);
    }

    public SequenceProperty(int value) : base("SEQUENCE")
    {
        sequence = value;
    }

    public SequenceProperty(ParameterList parameters, int value) : base("SEQUENCE", parameters)
    {
        sequence = value;
    }

    protected internal override void SetValue(string value)
    {
        // int.Parse throws FormatException on non-numeric text and OverflowException on values
        // beyond the Int32 range. For example, "3" stores 3, which GetValue returns as "3".
        sequence = int.Parse(value);
    }

    protected internal override string GetValue()
    {
        return Convert.ToString(Sequence);
    }
}
