/// <summary>
/// Models the CUTYPE parameter as a string value, with five shared instances for common kinds and a
/// public constructor for any other string.
/// </summary>
internal class CustomerType : ParameterBase
{
    public static readonly CustomerType Individual;
    public static readonly CustomerType Group;
    public static readonly CustomerType Resource;
    public static readonly CustomerType Room;
    public static readonly CustomerType Unknown;
    private string value;

    public CustomerType(string value)
        : base("CUTYPE")
    {
        // GetValue returns this stored field, so callers get the ValueEscaper.Unquote result
        // rather than the raw argument.
        this.value = ValueEscaper.Unquote(value);
    }

    protected internal override string GetValue()
    {
        return this.value;
    }

    static CustomerType()
    {
        CustomerType.Individual = new CustomerType("INDIVIDUAL");
        CustomerType.Group = new CustomerType("GROUP");
        CustomerType.Resource = new CustomerType("RESOURCE");
        CustomerType.Room = new CustomerType("ROOM");
        CustomerType.Unknown = new CustomerType("UNKNOWN");
    }
}
