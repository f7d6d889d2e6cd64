/// <summary>
/// Calendar property named LOCALITY that also implements IPostalCode. It keeps its value as a
/// string, both value-taking constructors route through SetValue, and GetValue returns it
/// unchanged.
/// </summary>
internal class LocalityProperty : CalendarProperty, IPostalCode
{
    private string locality;
    public LocalityProperty()
        : base("LOCALITY")
    {
    }
    public LocalityProperty(string locality)
        : base("LOCALITY")
    {
        this.SetValue(locality);
    }
    public LocalityProperty(NamedNodeList parameters, string locality)
        : base("LOCALITY", parameters)
    {
        this.SetValue(locality);
    }
    protected internal override void SetValue(string value)
    {
        this.locality = value;
    }

    protected internal override string GetValue()
    {
        return this.locality;
    }
}
