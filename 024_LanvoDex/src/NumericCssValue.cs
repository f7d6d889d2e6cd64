/// <summary>
/// Base for CSS values backed by an int: built from a term, the LengthParser result is cast to int,
/// and built from an int, the value term is null.
/// </summary>
internal abstract class NumericCssValue : spr៊
{
	private int number;

	protected int Number
	{
		get
		{
			return number;
		}
	}

	public NumericCssValue(CssTerm name, CssTerm value)
		: base(name, value)
	{
		number = (int)new LengthParser(false).ᜀ(value).ᜇ();
	}

	public NumericCssValue(CssTerm name, int value)
		: base(name, (CssTerm)null)
	{
		number = value;
	}
}
