/// <summary>
/// Holds the COUNTRY property's text exactly as given, with no parsing or checking.
/// </summary>
internal class CountryProperty : CalendarProperty, IPropertyValue
{
	private string value;

	public CountryProperty()
		: base("COUNTRY")
	{
	}

	public CountryProperty(string value)
		: base("COUNTRY")
	{
		this.SetValue(value);
	}

	public CountryProperty(ParameterList parameters, string value)
		: base("COUNTRY", parameters)
	{
		this.SetValue(value);
	}

	protected internal override void SetValue(string value)
	{
		this.value = value;
	}

	protected internal override string GetValue()
	{
		return this.value;
	}
}
