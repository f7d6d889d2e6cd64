/// <summary>
/// iCalendar DESCRIPTION property; the value is stored as given, without change or checks.
/// </summary>
internal class DescriptionProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public DescriptionProperty()
		: base("DESCRIPTION")
	{
	}

    public DescriptionProperty(string value)
		: base("DESCRIPTION")
	{
		__n5feceb66ffc86f38d952786c(value);
	}

    public DescriptionProperty(ParameterList parameters, string value)
		: base("DESCRIPTION", parameters)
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
