/// <summary>
/// A DESCRIPTION calendar property that keeps its text in one string field: every constructor fixes
/// the name, and the value constructors store through SetValue, which GetValue returns unchanged.
/// </summary>
internal class DescriptionProperty : CalendarProperty, IPostalCode
{
    private string value;

    public DescriptionProperty()
		: base("DESCRIPTION")
	{
	}

    public DescriptionProperty(string value)
		: base("DESCRIPTION")
	{
		SetValue(value);
	}

    public DescriptionProperty(ParameterList parameters, string value)
		: base("DESCRIPTION", parameters)
	{
		SetValue(value);
	}

    protected internal override void SetValue(string value)
	{
		this.value = value;
	}

    protected internal override string GetValue()
	{
		return value;
	}
}
