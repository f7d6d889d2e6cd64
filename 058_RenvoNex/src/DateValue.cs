using System;

/// <summary>
/// Represents a date value formatted as yyyyMMdd.
/// </summary>
internal class DateValue : FormattedDateTime
{
	private const string DateFormat = "yyyyMMdd";

	/// <summary>
	/// With no argument the value is the current local time, not a fixed date.
	/// </summary>
	public DateValue()
		: base(DateTime.Now, "yyyyMMdd") 
	{
	}

	public DateValue(DateTime value)
		: base(value, "yyyyMMdd") 
	{
	}
}
