/// <summary>
/// Holds the text of a REGION calendar property. Each constructor passes that name to
/// CalendarProperty, and the value-taking ones store the string through the
/// __n5feceb66ffc86f38d952786c setter overload. The parameterless constructor leaves the value null
/// until it is set.
/// </summary>
internal class RegionProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public RegionProperty()
        : base("REGION")
    {
    }

    public RegionProperty(string value)
        : base("REGION")
    {
        this.__n5feceb66ffc86f38d952786c(value);
    }

    public RegionProperty(ParameterList parameters, string value)
        : base("REGION", parameters)
    {
        this.__n5feceb66ffc86f38d952786c(value);
    }

    protected internal override void __n5feceb66ffc86f38d952786c(string value)
    {
        this.value = value;
    }

    protected internal override string __n5feceb66ffc86f38d952786c()
    {
        return this.value;
    }
}
