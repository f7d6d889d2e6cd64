/// <summary>
/// Holds the text of a COMMENT calendar property. Each constructor passes that name to
/// CalendarProperty, and the value-taking ones store the string through the
/// __n5feceb66ffc86f38d952786c setter overload. The parameterless constructor leaves the value null
/// until it is set.
/// </summary>
internal class CommentProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public CommentProperty()
        : base("COMMENT")
    {
    }

    public CommentProperty(string value)
        : base("COMMENT")
    {
        this.__n5feceb66ffc86f38d952786c(value);
    }

    public CommentProperty(ParameterList parameters, string value)
        : base("COMMENT", parameters)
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
