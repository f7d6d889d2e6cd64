/// <summary>
/// Keeps an opening and a closing bracket character, a vertical line character, an enabled flag and
/// a SectionStart mode as attributes under keys 15180 to 15220. Getters cast what dbt returns, and
/// setters write through SetAttr. Each setter passes a flag that is true only when the new value
/// differs from its default: '(', ')', U+2502 or Continuous. For the enabled flag, it is true only
/// when the value is true.
/// </summary>
internal class GlyphStyle : AttributeStore
{
	internal const char OpenParenChar = '(';

	internal const char CloseParenChar = ')';

	internal const char VerticalLineChar = '\u2502';

	internal override ColorIndex __n5feceb66ffc86f38d952786c()
	{
		return ColorIndex.Red;
	}

	internal char GetOpenParen()
	{
		return (char)dbt(15180);
	}

	internal void SetOpenParen(char value)
	{
		SetAttr(15180, value, value != '(');
	}

	internal char GetCloseParen()
	{
		return (char)dbt(15190);
	}

	internal void SetCloseParen(char value)
	{
		SetAttr(15190, value, value != ')');
	}

	internal char GetVerticalLine()
	{
		return (char)dbt(15200);
	}

	internal void SetVerticalLine(char value)
	{
		SetAttr(15200, value, value != '\u2502');
	}

	internal bool GetEnabled()
	{
		return (bool)dbt(15210);
	}

	internal void SetEnabled(bool value)
	{
		SetAttr(15210, value, value);
	}

	internal SectionStart GetMode()
	{
		return (SectionStart)dbt(15220);
	}

	internal void SetMode(SectionStart value)
	{
		SetAttr(15220, value, value != SectionStart.Continuous);
	}

	public GlyphStyle()
	{
	}
}
