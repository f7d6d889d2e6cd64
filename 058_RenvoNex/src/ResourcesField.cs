/// <summary>
/// RFC2445 RESOURCE object.  This is supposed to be csv values.
/// </summary>
internal class ResourcesField : CalendarProperty2
{
    private StringList resources;

    /// <summary>
    /// Sets up an empty RESOURCE parameter.
    /// </summary>
    public ResourcesField()
        : base("RESOURCES")
    {
        resources = new StringList();
    }

    /// <summary>
    /// Sets up the RESOURCE and parameters.
    /// </summary>
    /// <param name="param">Property parameters.</param>
    /// <param name="value">RESOURCE value.</param>
    public ResourcesField(OptionList param, string value)
        : base("RESOURCES", param)
    {
        // Parsing goes through the overridden Value(string), so this constructor and later string
        // updates build the list the same way.
        Value(value);
    }

    /// <summary>
    /// Sets up an RESOURCE without parameters.
    /// </summary>
    /// <param name="value">CSV Values.</param>
    public ResourcesField(StringList value)
        : base("RESOURCES")
    {
        resources = value;
    }

    /// <summary>
    /// Sets up an RESOURCE with parameters.
    /// </summary>
    public ResourcesField(OptionList param, StringList value)
        : base("RESOURCES", param)
    {
        resources = value;
    }

    /// <summary>
    /// Gets the resources.
    /// </summary>
    public StringList GetResources()
    {
        return resources;
    }

    protected internal override void Value(string value)
    {
        // Replaces the whole list rather than adding to it. Turning the comma-separated text into
        // entries is left to StringList.
        resources = new StringList(value);
    }

    /// <summary>
    /// Outputs the contents of this entity as a string suitable
    /// for output in a MimeMessage.
    /// </summary>
    protected internal override string Value()
    {
        // Serialises through GetResources(), so the output reflects whichever list is held now.
        return GetResources().ToString();
    }
}
