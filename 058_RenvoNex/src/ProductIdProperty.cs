// Written from its callers: the iCalendar PRODID property (RFC 5545 3.7.3, the identifier of the product that made the
// calendar), read by CalendarFile.GetProductId; its value is kept as text.
internal class ProductIdProperty : CalendarProperty
{
    private string value;

    public ProductIdProperty()
        : base("PRODID")
    {
    }

    public ProductIdProperty(string value)
        : base("PRODID")
    {
        this.SetValue(value);
    }

    public ProductIdProperty(ParameterList parameters, string value)
        : base("PRODID", parameters)
    {
        this.SetValue(value);
    }

    protected internal override void SetValue(string value)
    {
        this.value = value;
    }

    protected internal override string GetValue()
    {
        return this.value;
    }
}
