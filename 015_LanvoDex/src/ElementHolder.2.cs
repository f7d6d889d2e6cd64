/// <summary>
/// Wraps a single ElementContent, set through the constructor or the setter, so it can sit where an
/// ElementBase is expected.
/// </summary>
internal class ElementHolder : ElementBase
{
	private ElementContent content;

	public ElementHolder(ElementContent value)
	{
		Content(value);
	}

	public ElementHolder()
	{
	}

	public ElementContent Content()
	{
		return content;
	}

	public void Content(ElementContent value)
	{
		content = value;
	}
}
