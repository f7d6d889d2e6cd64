/// <summary>
/// Stores the POSTAL-CODE property text as given, with no parsing or checking: SetValue keeps the
/// string, null included, and GetValue returns it unchanged for writing back out.
/// </summary>
internal class PostalCodeProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public PostalCodeProperty() : base("POSTAL-CODE")
    {
    }

    public PostalCodeProperty(string value) : base("POSTAL-CODE")
    {
        SetValue(value);
    }

    public PostalCodeProperty(ParameterList parameters, string value) : base("POSTAL-CODE", parameters)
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
