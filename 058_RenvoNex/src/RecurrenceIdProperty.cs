/// <summary>
/// Names the property RECURRENCE-ID. The no-argument form starts from a default DateTimeValue,
/// while the ParameterList2 form leaves the value to the base class.
/// </summary>
internal class RecurrenceIdProperty : DateTimeProperty
{
	public RecurrenceIdProperty()
		: base("RECURRENCE-ID")
	{
		this.SetValue(new DateTimeValue());
	}

	public RecurrenceIdProperty(ParameterList2 kind)
		: base("RECURRENCE-ID", kind)
	{
	}

	public RecurrenceIdProperty(string value)
		: base("RECURRENCE-ID")
	{
		this.SetValue(value);
	}

	public RecurrenceIdProperty(string value, ParameterList2 kind)
		: base("RECURRENCE-ID", kind)
	{
		this.SetValue(value);
	}

	public RecurrenceIdProperty(ParameterList parameters, string value)
		: base("RECURRENCE-ID", parameters)
	{
		this.SetValue(value);
	}

	public RecurrenceIdProperty(DateValue value)
		: base("RECURRENCE-ID")
	{
		this.SetValue(value);
	}

	public RecurrenceIdProperty(ParameterList parameters, DateValue value)
		: base("RECURRENCE-ID", parameters)
	{
		this.SetValue(value);
	}
}
