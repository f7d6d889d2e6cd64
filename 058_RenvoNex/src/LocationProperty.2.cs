/// <summary>
/// Stores a LOCATION property's text unchanged: SetValue and GetValue only store and return it, and
/// the parameterless constructor leaves it null.
/// </summary>
internal class LocationProperty : CalendarProperty, IPostalCode
{
    private string location;

    public LocationProperty() : base("LOCATION")
    {
    }

    public LocationProperty(string value) : base("LOCATION")
    {
        SetValue(value);
    }

    public LocationProperty(ParameterList parameters, string value) : base("LOCATION", parameters)
    {
        SetValue(value);
    }

    protected internal override void SetValue(string value)
    {
        location = value;
    }

    protected internal override string GetValue()
    {
        return location;
    }
}
