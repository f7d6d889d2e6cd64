/// <summary>
/// Calendar property named "TEL" whose value is a raw string kept exactly as given; SetValue stores
/// it, GetValue returns it, and the constructors differ only in initial value and parameters.
/// </summary>
internal class TelephoneProperty2 : CalendarProperty, IPostalCode
{
    private string number;

    public TelephoneProperty2() : base("TEL")
    {
    }

    public TelephoneProperty2(string value) : base("TEL")
    {
        SetValue(value);
    }

    public TelephoneProperty2(NamedNodeList parameters, string value) : base("TEL", parameters)
    {
        SetValue(value);
    }

    protected internal override void SetValue(string value)
    {
        number = value;
    }

    protected internal override string GetValue()
    {
        return number;
    }
}
