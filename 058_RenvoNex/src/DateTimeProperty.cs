/// <summary>
/// Base class for calendar properties holding a date-time value.
/// </summary>
abstract internal class DateTimeProperty : ComponentProperty
{
	#region .ctor

	/// <summary>
	/// Both constructors seed the property with a fresh DateTimeValue(true) through the
	/// ComponentProperty DateValue overload, so GetDate returns a value before anything else is
	/// set.
	/// </summary>
	public DateTimeProperty(string name, NamedNodeList c) : base(name, c)
	{
		((ComponentProperty)this).SetValue((DateValue)new DateTimeValue(true));
	}

	public DateTimeProperty(string name) : base(name)
	{	
		((ComponentProperty)this).SetValue((DateValue)new DateTimeValue(true));
	}
	#endregion

	#region methods
	
	internal DateTimeValue LoadValueParameter()
	{
		// A stored null comes back as null, as after TriggerProperty clears the date in favour of
		// a duration.
		return (DateTimeValue)base.GetDate();
	}

	public DateTimeValue GetValueParameter()
	{
		return LoadValueParameter();
	}

	public void SetValueParameter(DateTimeValue value)
	{
		SetDateValue(value);
	}

	public override void SetValue(TimeZoneDefinition2 value)
	{
	}

	protected internal virtual void SetDateValue(DateTimeValue newDate)
	{
		// Null is stored unchanged; otherwise the caller's own instance is flagged UTC.
		if (newDate != null)
		{
			newDate.SetUtc(true);
		}
		((ComponentProperty)this).SetValue((DateValue)newDate);
	}

	#endregion
}
