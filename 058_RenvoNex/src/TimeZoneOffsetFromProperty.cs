/// <summary>
/// The TZOFFSETFROM property; its text form is stored as a parsed UtcOffset.
/// </summary>
internal class TimeZoneOffsetFromProperty : CalendarProperty
{
	private UtcOffset offsetFrom;

	[System.Runtime.CompilerServices.SpecialName]
	public virtual UtcOffset GetOffsetFrom()
	{
		return offsetFrom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetOffsetFrom(UtcOffset offset)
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

	public TimeZoneOffsetFromProperty(UtcOffset offset)
		: base("TZOFFSETFROM")
	{
		offsetFrom = offset;
	}

	public TimeZoneOffsetFromProperty(NamedNodeList parameters, UtcOffset offset)
		: base("TZOFFSETFROM", parameters)
	{
		offsetFrom = offset;
	}

	/// <summary>
	/// Parsing is left to UtcOffset, so text it cannot parse fails here instead of being kept as a
	/// string.
	/// </summary>
	protected internal override void SetValue(string value)
	{
		offsetFrom = new UtcOffset(value);
	}

	protected internal override string GetValue()
	{
		// When no offset has been set, this writes an empty string instead of throwing.
		return offsetFrom?.ToString() ?? "";
	}
}
