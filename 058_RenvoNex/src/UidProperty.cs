/// <summary>
/// Stores the UID text exactly as given, with no parsing, trimming or format checks.
/// </summary>
internal class UidProperty : CalendarProperty, IPropertyValue
{
    private string UID;
    /// <summary>
    /// Initializes a new instance of the <see cref="UidProperty">UidProperty</see> class.
    /// </summary>
    public UidProperty() : base("UID")
    {
    }
    public UidProperty(string value) : base("UID")
    {
        this.SetValue(value);
    }
    public UidProperty(ParameterList parameters, string value) : base("UID", parameters)
    {
        this.SetValue(value);
    }
    /// <summary>
    /// Null is stored as is and returned by GetValue.
    /// </summary>
    protected internal override void SetValue(string value)
    {
        this.UID = value;
    }
    protected internal override string GetValue()
    {
        return UID;
    }
}
