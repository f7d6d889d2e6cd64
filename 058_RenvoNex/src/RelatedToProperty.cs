/// <summary>
/// Holds the text of a RELATED-TO calendar property. Each constructor passes that name to
/// CalendarProperty, and the value-taking ones store the string through the
/// __n5feceb66ffc86f38d952786c setter overload. The parameterless constructor leaves the value null
/// until something sets it.
/// </summary>
internal class RelatedToProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public RelatedToProperty()
        : base("RELATED-TO")
    {
    }

    public RelatedToProperty(string value)
        : base("RELATED-TO")
    {
        this.__n5feceb66ffc86f38d952786c(value);
    }

    public RelatedToProperty(ParameterList parameters, string value)
        : base("RELATED-TO", parameters)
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
