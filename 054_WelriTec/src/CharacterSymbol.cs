/// <summary>
/// Exposes an accent character stored in attribute 15040; the setter clamps any value into
/// U+0300–U+036F or U+20D0–U+20EF (e.g. 'A' becomes U+0300) and passes whether the result differs
/// from U+0302.
/// </summary>
internal class CharacterSymbol : AttributeBase
{
	private static char NormalizeSymbol(char symbol)
	{
		if (symbol < '\u0300')
		{
			return '\u0300';
		}
		if (symbol <= '\u036f')
		{
			return symbol;
		}
		if (symbol < '\u20d0')
		{
			return symbol < 4639 ? '\u036f' : '\u20d0';
		}
		if (symbol <= '\u20ef')
		{
			return symbol;
		}
		return '\u20ef';
	}

	internal override AttributeCategory Kind
	{
		get
		{
			return AttributeCategory.Accent;
		}
	}

	internal char Symbol
	{
		get
		{
			return (char)dbg(15040);
		}
		set
		{
			char c = NormalizeSymbol(value);
			SetAttr(15040, c, c != '\u0302');
		}
	}
}
