/// <summary>
/// Calendar property named CALSCALE that holds one string value, set by a constructor or SetValue
/// and returned unchanged by GetValue. The shared Gregorian instance carries GREGORIAN, and the
/// parameterless constructor leaves the value null.
/// </summary>
internal class CalendarScaleProperty : CalendarProperty
{
	public static readonly CalendarScaleProperty Gregorian;

	private string value;

	static CalendarScaleProperty()
	{
		Gregorian = new CalendarScaleProperty("GREGORIAN");
	}

	public CalendarScaleProperty() : base("CALSCALE")
	{
	}

	public CalendarScaleProperty(string value) : base("CALSCALE")
	{
		this.value = value;
	}

	public CalendarScaleProperty(NamedNodeList parameters, string value) : base("CALSCALE", parameters)
	{
		this.value = value;
	}

	protected internal override void SetValue(string value)
	{
		this.value = value;
	}

	protected internal override string GetValue()
	{
		return this.value;
	}
}
