/// <summary>
/// Forwards the text to Mod103CheckCharacterAlias and adds no members of its own.
/// </summary>
internal class StringInputBase : Mod103CheckCharacterAlias
{
	public StringInputBase(string text) : base(text)
	{
	}
}
