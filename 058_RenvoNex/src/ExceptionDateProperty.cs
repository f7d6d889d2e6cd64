/// <summary>
/// Calendar value property named EXDATE. Its constructors pass optional parameters and a value to
/// the base, and a string value is stored through SetValue.
/// </summary>
internal class ExceptionDateProperty : CalendarValueProperty
{
    public ExceptionDateProperty() : base("EXDATE") { }

    public ExceptionDateProperty(NamedNodeList parameters, string value) : base("EXDATE", parameters) { this.SetValue(value); }

    public ExceptionDateProperty(PropertyValue2 value) : base("EXDATE", value) { }

    public ExceptionDateProperty(NamedNodeList parameters, PropertyValue2 value) : base("EXDATE", parameters, value) { }
}
