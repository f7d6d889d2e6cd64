/// <summary>
/// The TZOFFSETFROM property; its text form is stored as a parsed Duration.
/// </summary>
internal class TimeZoneOffsetFromProperty : CalendarProperty
{
	private Duration offsetFrom;

	[System.Runtime.CompilerServices.SpecialName]
	public virtual Duration GetOffsetFrom()
	{
		return offsetFrom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetOffsetFrom(Duration offset)
	{
		offsetFrom = offset;
	}

	public TimeZoneOffsetFromProperty()
		: base("TZOFFSETFROM")
	{
	}

	public TimeZoneOffsetFromProperty(string value)
		: base("TZOFFSETFROM")
	{
		SetValue(value);
	}

	public TimeZoneOffsetFromProperty(NamedNodeList parameters, string value)
		: base("TZOFFSETFROM", parameters)
	{
		SetValue(value);
	}

	public TimeZoneOffsetFromProperty(Duration offset)
		: base("TZOFFSETFROM")
	{
		offsetFrom = offset;
	}

	public TimeZoneOffsetFromProperty(NamedNodeList parameters, Duration offset)
		: base("TZOFFSETFROM", parameters)
	{
		offsetFrom = offset;
	}

	/// <summary>
	/// Parsing is left to Duration, so text it cannot parse fails here instead of being kept as a
	/// string.
	/// </summary>
	protected internal override void SetValue(string value)
	{
		offsetFrom = new Duration(value);
	}

	protected internal override string GetValue()
	{
		// When no offset has been set, this writes an empty string instead of throwing.
		return offsetFrom?.ToString() ?? "";
	}
}
