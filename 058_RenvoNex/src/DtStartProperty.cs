/// <summary>
/// A DTSTART date-time property: every constructor passes the DTSTART name to the base, with a
/// parameter list when one is given, and then sets the value from a DateTime, a string or a
/// DateValue record. The record overload that takes a flag also calls SetUtc after setting the
/// record, while the parameterless and list-only forms call no setter at all.
/// </summary>
internal class DtStartProperty : DateTimeProperty
{
    public DtStartProperty()
      : base("DTSTART")
    {
    }

    public DtStartProperty(ParameterList2 parameters)
      : base("DTSTART", parameters)
    {
    }

    public DtStartProperty(System.DateTime value)
      : base("DTSTART")
    {
        this.SetValue(value);
    }

    public DtStartProperty(string value)
      : base("DTSTART")
    {
        this.SetValue(value);
    }

    public DtStartProperty(string value, ParameterList2 parameters)
      : base("DTSTART", parameters)
    {
        this.SetValue(value);
    }

    public DtStartProperty(ParameterList parameters, string value)
      : base("DTSTART", parameters)
    {
        this.SetValue(value);
    }

    public DtStartProperty(DateValue value)
      : base("DTSTART")
    {
        this.SetValueRecord(value);
    }

    public DtStartProperty(DateValue value, bool flag)
      : base("DTSTART")
    {
        this.SetValueRecord(value);
        this.SetUtc(flag);
    }

    public DtStartProperty(ParameterList parameters, DateValue value)
      : base("DTSTART", parameters)
    {
        this.SetValueRecord(value);
    }
}
