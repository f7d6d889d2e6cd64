internal class TextValue : ITextMatcher
{
	private string text = string.Empty;

	internal TextValue()
	{
	}

	internal TextValue(string value)
	{
		this.SetText(value);
	}

	internal static string CreateText(string value)
	{
		TextValue textValue = new TextValue(value);
		return textValue.ToString();
	}

	public override string ToString()
	{
		return string.Format(WelriTec.BookmarkStart.b("", 3), (object)this.Text());
	}

	MatchResult ITextMatcher.Match(string value)
	{
		if (value != null)
		{
			if (value == WelriTec.BookmarkStart.b("", 0))
			{
				return MatchResult.Matched;
			}
		}
		return MatchResult.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Text()
	{
		return this.text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetText(string value)
	{
		Utilities.ValidateNotNull((object)value, WelriTec.BookmarkStart.b("", 9));
		this.text = value;
	}
}
