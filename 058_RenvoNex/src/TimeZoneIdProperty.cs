/// <summary>
/// A TZID calendar property that stores one string: the constructors fix the name to TZID and pass
/// any value to the one-argument __n5feceb66ffc86f38d952786c override, the no-argument override
/// returns it, and the empty constructor leaves it null.
/// </summary>
internal class TimeZoneIdProperty : CalendarProperty
{
    private string value;

    public TimeZoneIdProperty()
		: base("TZID")
	{
	}

    public TimeZoneIdProperty(string value)
		: base("TZID")
	{
		__n5feceb66ffc86f38d952786c(value);
	}

    public TimeZoneIdProperty(ParameterList parameters, string value)
		: base("TZID", parameters)
	{
		__n5feceb66ffc86f38d952786c(value);
	}

    protected internal override void __n5feceb66ffc86f38d952786c(string value)
	{
		this.value = value;
	}

    protected internal override string __n5feceb66ffc86f38d952786c()
	{
		return value;
	}
}
