/*
 * Keeps a TRIGGER value as either a DurationValue or a DateTimeValue; setting one clears the
 * other, and GetValue prints the duration when present, else the date. Text is parsed as a
 * date-time first and read as a duration only when that throws FormatException.
 */
using System;

/// <summary>
///		Represents a TRIGGER property for a calendar component, holding either
///		a date-time or a duration.
/// </summary>
internal class TriggerProperty : DateTimeProperty
{
	private DurationValue duration;


	/// <summary>
	/// Gets the duration of this trigger, or null when it holds a date-time.
	/// </summary>
	public virtual DurationValue GetParsedValue()
	{
		return duration;
	}

	public virtual void SetParsedValue(DurationValue value)
	{
		duration = value;
		// Calls the base method directly so this class's override does not retag VALUE as
		// date-time.
		base.SetDateValue(null);
		if (base.GetParameter("VALUE") != null)
		{
			// Only an already present VALUE parameter is tagged with the duration type.
			GetParameters().AddTree((TextProperty2)ValueDataType.DurationType);
		}
	}

	public TriggerProperty()
		: base("TRIGGER")
	{
	}

	public TriggerProperty(NamedNodeList parameters, string value)
		: base("TRIGGER", parameters)
	{
		SetValue(value);
	}

	public TriggerProperty(DurationValue value)
		: base("TRIGGER")
	{
		SetParsedValue(value);
	}

	public TriggerProperty(NamedNodeList parameters, DurationValue value)
		: base("TRIGGER", parameters)
	{
		SetParsedValue(value);
	}

	public TriggerProperty(DateTimeValue value)
		: base("TRIGGER")
	{
		SetDateValue(value);
	}

	public TriggerProperty(NamedNodeList parameters, DateTimeValue value)
		: base("TRIGGER", parameters)
	{
		SetDateValue(value);
	}

	protected internal override void SetValue(string value)
	{
		try
		{
			// Base parsing throws FormatException for text that is not a date-time; that text is
			// then read as a duration, whose own errors are not caught.
			base.SetValue(value);
			duration = null;
		}
		catch (FormatException)
		{
			duration = new DurationValue(value);
			base.SetDateValue(null);
		}
	}

	protected internal override string GetValue()
	{
		if (duration != null)
		{
			return duration.ToString();
		}
		return base.GetValue();
	}

	protected internal override void SetDateValue(DateTimeValue value)
	{
		base.SetDateValue(value);
		duration = null;
		// Runs for dates set here or through the constructors; the duration paths call the base
		// method and skip this tagging.
		GetParameters().AddTree((TextProperty2)ValueDataType.DateTimeType);
	}
}
