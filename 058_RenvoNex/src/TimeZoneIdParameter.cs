/// <summary>
/// Holds a TZID parameter value, passed through ValueEscaper.Unquote at construction and returned
/// unchanged by __n5feceb66ffc86f38d952786c.
/// </summary>
internal class TimeZoneIdParameter : ParameterBase, IPropertyValue
{
    private string timeZoneId;

    public TimeZoneIdParameter(string value)
        : base("TZID")
    {
        this.timeZoneId = ValueEscaper.Unquote(value);
    }

    protected internal override string __n5feceb66ffc86f38d952786c()
    {
        return this.timeZoneId;
    }
}
