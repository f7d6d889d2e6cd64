/// <summary>
/// A date property named DUE; every constructor passes that name to DateProperty and optionally a
/// time zone or parameter list, then sets the value from a string or EndCondition.
/// </summary>
internal class DueProperty : DateProperty
{
	public DueProperty()
		: base("DUE")
	{
		// With no input, the value starts as a DateTimeValue created with true.
		SetValue((EndCondition)new DateTimeValue(true));
	}

	public DueProperty(TimeZoneComponent2 value)
		: base("DUE", value)
	{
	}

	public DueProperty(string value)
		: base("DUE")
	{
		SetValue(value);
	}

	public DueProperty(string value, TimeZoneComponent2 timezone)
		: base("DUE", timezone)
	{
		SetValue(value);
	}

	public DueProperty(OptionList parameters, string value)
		: base("DUE", parameters)
	{
		SetValue(value);
	}

	public DueProperty(EndCondition dt)
		: base("DUE")
	{
		SetValue(dt);
	}

	public DueProperty(OptionList parameters, EndCondition dt)
		: base("DUE", parameters)
	{
		SetValue(dt);
	}
}
