/// <summary>
/// Calendar property named TRANSP that holds one string value, set by a constructor or SetValue and
/// returned unchanged by GetValue. The shared Opaque and Transparent instances carry OPAQUE and
/// TRANSPARENT, and the parameterless constructor leaves the value null.
/// </summary>
internal class TransparencyProperty : CalendarProperty
{
	public static readonly TransparencyProperty Opaque;

	public static readonly TransparencyProperty Transparent;

	private string value;

	static TransparencyProperty()
	{
		Opaque = new TransparencyProperty("OPAQUE");
		Transparent = new TransparencyProperty("TRANSPARENT");
	}

	public TransparencyProperty() : base("TRANSP")
	{
	}

	public TransparencyProperty(string value) : base("TRANSP")
	{
		this.value = value;
	}

	public TransparencyProperty(NamedNodeList parameters, string value) : base("TRANSP", parameters)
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
