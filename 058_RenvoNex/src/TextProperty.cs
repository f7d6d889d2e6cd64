/// <summary>
/// iCalendar text property with a caller-chosen name; the value is stored as given.
/// </summary>
internal class TextProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public TextProperty(string name)
		: base(name)
	{
	}

    public TextProperty(string name, string value)
		: base(name)
	{
		__n5feceb66ffc86f38d952786c(value);
	}

    public TextProperty(string name, ParameterList parameters, string value)
		: base(name, parameters)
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
