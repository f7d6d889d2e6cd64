/// <summary>
/// Calendar property named COMPLETED that holds a date-time, either parsed from text or taken from
/// a DateTimeValue, on which SetUtc(true) is called before storing it.
/// </summary>
internal class CompletedProperty : DateTimeProperty
{
    public CompletedProperty() : base("COMPLETED")
    {
    }

    public CompletedProperty(string val) : base("COMPLETED")
    {
        ParseValue(val);
    }

    public CompletedProperty(NamedNodeList prop, string val) : base("COMPLETED", prop)
    {
        ParseValue(val);
    }

    public CompletedProperty(DateTimeValue dt) : base("COMPLETED")
    {
        dt.SetUtc(true);
        SetDate(dt);
    }

    public CompletedProperty(NamedNodeList prop, DateTimeValue dt) : base("COMPLETED", prop)
    {
        dt.SetUtc(true);
        SetDate(dt);
    }
}
