/// <summary>
/// Contact info telephone number property.
/// </summary>
internal class TelephoneProperty : CalendarProperty2, IValueProperty
{
    /// <summary>
    /// Holds the raw number text exactly as set; no formatting or validation is applied.
    /// </summary>
    private string number;

    /// <summary>
    /// Initializes a new instance of the TelephoneProperty class.
    /// </summary>
    public TelephoneProperty()
        : base("TEL")
    {
    }

    /// <summary>
    /// Initializes a new instance of the TelephoneProperty class.
    /// </summary>
    public TelephoneProperty(string number)
        : base("TEL")
    {
        // Stores the number through the same path used when a value is read back, keeping GetValue
        // consistent.
        SetValue(number);
    }

    /// <summary>
    /// Initializes a new instance of the TelephoneProperty class.
    /// </summary>
    public TelephoneProperty(OptionList parameters, string number)
        : base("TEL", parameters)
    {
        SetValue(number);
    }

    protected internal override void SetValue(string value)
    {
        number = value;
    }

    protected internal override string GetValue()
    {
        return number;
    }
}
