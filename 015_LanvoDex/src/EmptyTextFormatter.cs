/// <summary>
/// A formatter whose Describe ignores its content and always returns an empty string.
/// </summary>
internal class EmptyTextFormatter : TextFormatter
{
	public string Describe(ContentBase content)
	{
		return string.Empty;
	}
}
