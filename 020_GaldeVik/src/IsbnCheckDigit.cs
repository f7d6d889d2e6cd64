/// <summary>
/// Passes the value to its base class and adds no behaviour.
/// </summary>
internal class IsbnCheckDigit : Mod103CheckCharacterAlias
{
	public IsbnCheckDigit(string value)
		: base(value)
	{
	}
}
