/// <summary>
/// A CONTACT calendar property that keeps its value as one string: every constructor fixes the name
/// to CONTACT, and the value constructors store the text through the one-argument
/// __n5feceb66ffc86f38d952786c override, which the no-argument override returns unchanged.
/// </summary>
internal class ContactProperty : CalendarProperty, IPropertyValue
{
    private string value;

    public ContactProperty()
		: base("CONTACT")
	{
	}

    public ContactProperty(string value)
		: base("CONTACT")
	{
		__n5feceb66ffc86f38d952786c(value);
	}

    public ContactProperty(ParameterList parameters, string value)
		: base("CONTACT", parameters)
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
