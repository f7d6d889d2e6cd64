/*
 * Builds DTSTAMP properties from a string, a DateTime or a DateTimeValue, with or without
 * parameters. The DateTimeValue forms flag the value as UTC and store it through the
 * ComponentProperty overload, as SetDateValue does.
 */
using System;

/// <summary>
/// Represents a DTSTAMP property for a calendar component.
/// </summary>
internal class DateTimeStampProperty : DateTimeProperty
{
	public DateTimeStampProperty()
		: base("DTSTAMP")
	{
	}

	public DateTimeStampProperty(string value)
		: base("DTSTAMP")
	{
		SetValue(value);
	}

	public DateTimeStampProperty(DateTime value)
		: base("DTSTAMP")
	{
		SetValue(value, true);
	}

	public DateTimeStampProperty(NamedNodeList parameters, string value)
		: base("DTSTAMP", parameters)
	{
		SetValue(value);
	}

	public DateTimeStampProperty(DateTimeValue value)
		: base("DTSTAMP")
	{
		// No null check here, so a null value throws NullReferenceException.
		value.SetUtc(true);
		((ComponentProperty)this).SetValue((DateValue)value);
	}

	public DateTimeStampProperty(NamedNodeList parameters, DateTimeValue value)
		: base("DTSTAMP", parameters)
	{
		value.SetUtc(true);
		((ComponentProperty)this).SetValue((DateValue)value);
	}
}
