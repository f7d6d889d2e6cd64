/// <summary>
/// Wraps a LOCATION-TYPE calendar property around a LocationTypeValue. The text constructors pass
/// the string to the overridden setter, which builds a new LocationTypeValue from it. The value
/// constructors store the given object directly. The text getter calls ToString on whatever the
/// virtual GetLocationType returns, so a subclass overriding it changes the output.
/// </summary>
internal class LocationTypeProperty : CalendarProperty2
{
	private LocationTypeValue locationType;

	public virtual LocationTypeValue GetLocationType()
	{
		return locationType;
	}

	public LocationTypeProperty()
		: base("LOCATION-TYPE")
	{
		locationType = new LocationTypeValue();
	}

	public LocationTypeProperty(string A_0)
		: base("LOCATION-TYPE")
	{
		__n5feceb66ffc86f38d952786c(A_0);
	}

	public LocationTypeProperty(OptionList A_0, string A_1)
		: base("LOCATION-TYPE", A_0)
	{
		__n5feceb66ffc86f38d952786c(A_1);
	}

	public LocationTypeProperty(LocationTypeValue A_0)
		: base("LOCATION-TYPE")
	{
		locationType = A_0;
	}

	public LocationTypeProperty(OptionList A_0, LocationTypeValue A_1)
		: base("LOCATION-TYPE", A_0)
	{
		locationType = A_1;
	}

	protected internal override void __n5feceb66ffc86f38d952786c(string A_0)
	{
		locationType = new LocationTypeValue(A_0);
	}

	protected internal override string __n5feceb66ffc86f38d952786c()
	{
		return GetLocationType().ToString();
	}
}
