/// <summary>
/// Stores the TEL property text exactly as given, with no parsing or format check; SetValue
/// replaces the string and GetValue returns it for writing.
/// </summary>
internal class TelephoneProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public TelephoneProperty() : base("TEL")
    {
    }

    public TelephoneProperty(string value) : base("TEL")
    {
        SetValue(value);
    }

    public TelephoneProperty(ParameterList parameters, string value) : base("TEL", parameters)
    {
        SetValue(value);
    }

    protected internal override void SetValue(string value)
    {
        this.value = value;
    }

    protected internal override string GetValue()
    {
        return value;
    }
}
