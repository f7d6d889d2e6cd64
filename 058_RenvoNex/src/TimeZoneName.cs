/// <summary>
/// Holds the TZNAME calendar property as one string. The constructors that take a value store it
/// through SetValue, and GetValue returns it, which is null when no value was given.
/// </summary>
class TimeZoneName : CalendarProperty, IPostalCode
{
    private string name;

    public TimeZoneName()
        : base("TZNAME")
    {
    }

    public TimeZoneName(string A_0)
        : base("TZNAME")
    {
        this.SetValue(A_0);
    }

    public TimeZoneName(NamedNodeList A_0, string A_1)
        : base("TZNAME", A_0)
    {
        this.SetValue(A_1);
    }

    protected internal override void SetValue(string A_0)
    {
        this.name = A_0;
    }

    protected internal override string GetValue()
    {
        return this.name;
    }
}
