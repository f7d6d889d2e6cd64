/// <summary>
/// Text property whose value is unquoted once by FieldCodec at construction, then returned
/// unchanged.
/// </summary>
internal class SanitizedTextProperty : TextProperty2
{
	private string value;

	public SanitizedTextProperty(string name, string value) : base(name)
	{
		this.value = FieldCodec.Unquote(value);
	}

	protected internal override string GetValue()
	{
		return this.value;
	}
}
