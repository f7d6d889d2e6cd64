/// <summary>
/// TextField subclass that adds only a public parameterless constructor.
/// </summary>
internal class PlainTextField : TextField
{
	public PlainTextField()
	{
	}
}
