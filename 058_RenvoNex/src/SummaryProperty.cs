/// <summary>
/// Holds the SUMMARY property's text exactly as given, with no parsing or checking.
/// </summary>
internal class SummaryProperty : CalendarProperty, IPostalCode
{
	private string value;

	public SummaryProperty()
		: base("SUMMARY")
	{
	}

	public SummaryProperty(string value)
		: base("SUMMARY")
	{
		this.SetValue(value);
	}

	public SummaryProperty(ParameterList parameters, string value)
		: base("SUMMARY", parameters)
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
