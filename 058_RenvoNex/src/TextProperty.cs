/// <summary>
/// A calendar property whose name the caller chooses and whose text is held as one string through
/// the SetValue and GetValue overrides; the name-only constructor leaves the value null.
/// </summary>
internal class TextProperty : CalendarProperty, IPostalCode
{
    private string value;

    public TextProperty(string name)
		: base(name)
	{
	}

    public TextProperty(string name, string value)
		: base(name)
	{
		SetValue(value);
	}

    public TextProperty(string name, ParameterList parameters, string value)
		: base(name, parameters)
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
