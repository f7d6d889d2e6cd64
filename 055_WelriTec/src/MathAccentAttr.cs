/// <summary>
/// Accent math object whose accent character is kept within U+0300–U+036F or U+20D0–U+20EF: the
/// setter clamps the value (U+0041 becomes U+0300, U+1000 becomes U+036F, U+2000 becomes U+20D0),
/// then stores it under key 15040.
/// </summary>
internal class MathAccentAttr : MathAttrBase
{
	internal const char CombiningCircumflex = '\u0302';

	private static char ClampAccentCharacter(char value)
	{
		if (value < '\u0300')
		{
			return '\u0300';
		}
		if (value <= '\u036F')
		{
			return value;
		}
		if (value < '\u20D0')
		{
			// Values in the gap snap to the nearer block's edge, split at U+121F.
			return (value < '\u121F') ? '\u036F' : '\u20D0';
		}
		if (value <= '\u20EF')
		{
			return value;
		}
		return '\u20EF';
	}

	internal override WelriTec.Fields.Caculation.MathObjectType ObjectKind
	{
		get
		{
			return WelriTec.Fields.Caculation.MathObjectType.Accent;
		}
	}

	internal char AccentCharacter
	{
		get
		{
			return (char)czu(15040);
		}
		set
		{
			char c = ClampAccentCharacter(value);
			object o = c;
			SetAttr(15040, o, c != CombiningCircumflex);
		}
	}
}
