/// <summary>
/// Calendar property named PERCENT-COMPLETE holding a plain integer, set directly or parsed with
/// int.Parse, so non-numeric text throws FormatException. Any int is accepted, with no range check,
/// and GetValueText writes it back through Convert.ToString.
/// </summary>
internal class PercentCompleteProperty : CalendarProperty
{
    private int pc;
    public virtual int Percent
    {
        get
        {
            return pc;
        }

        set
        {
            pc = value;
        }

    }


    public PercentCompleteProperty() : base("PERCENT-COMPLETE")
    {
    }

    public PercentCompleteProperty(NamedNodeList prop, string val) : base("PERCENT-COMPLETE", prop)
    {
        ParseValue(val);
    }

    public PercentCompleteProperty(int val) : base("PERCENT-COMPLETE")
    {
        this.pc = val;
    }

    public PercentCompleteProperty(NamedNodeList prop, int val) : base("PERCENT-COMPLETE", prop)
    {
        this.pc = val;
    }

    protected internal override void ParseValue(string text)
    {
        pc = int.Parse(text);
    }

    protected internal override string GetValueText(
    )
    {
        return System.Convert.ToString(Percent);
    }
}
