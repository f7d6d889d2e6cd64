/// <summary>
/// Adds nothing to StringInputBase; the constructor only forwards the text.
/// </summary>
internal class ExtendedStringInput : StringInputBase
{
	public ExtendedStringInput(string text) : base(text)
	{
	}
}
