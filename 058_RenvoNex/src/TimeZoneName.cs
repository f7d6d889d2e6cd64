/// <summary>
/// The TZNAME calendar property. It stores its text value as given, with no checks.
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
        this.__n5feceb66ffc86f38d952786c(A_0);
    }

    public TimeZoneName(NamedNodeList A_0, string A_1)
        : base("TZNAME", A_0)
    {
        this.__n5feceb66ffc86f38d952786c(A_1);
    }

    protected internal override void __n5feceb66ffc86f38d952786c(string A_0)
    {
        this.name = A_0;
    }

    protected internal override string __n5feceb66ffc86f38d952786c()
    {
        return this.name;
    }
}
