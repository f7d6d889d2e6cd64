/// <summary>
/// Converts between TextTransform values, their string forms and keyword tokens. Writing a value
/// returns a string from PdfNamedAction.b for each of the five members and throws ArgumentException
/// for any other value.
/// </summary>
class TextTransformConverter
	: ValueConverter<LanvoDex.General.Paper.Css.Model.TextTransform>
{
	public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.TextTransform value)
	{
		int textlength = 7;
		switch (value)
		{
			case LanvoDex.General.Paper.Css.Model.TextTransform.None:
				return LanvoDex.Actions.PdfNamedAction.b("", textlength);

			case LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize:
				return LanvoDex.Actions.PdfNamedAction.b("", textlength);

			case LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase:
				return LanvoDex.Actions.PdfNamedAction.b("", textlength);

			case LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase:
				return LanvoDex.Actions.PdfNamedAction.b("", textlength);

			case LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth:
				return LanvoDex.Actions.PdfNamedAction.b("", textlength);

			default:
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", textlength));
		}
	}

	public override bool __n5feceb66ffc86f38d952786c(string source, out LanvoDex.General.Paper.Css.Model.TextTransform textTransform)
	{
		// The string parse lowercases the source first, so the match ignores case.
		int textlength = 6;
		string s;

		// The checks run in a fixed order, and the first string that matches decides the result.
		if ((s = source.ToLower()) != null)
		{
			if (s == LanvoDex.Actions.PdfNamedAction.b("", textlength))
			{
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
				return true;
			}

			if (s == LanvoDex.Actions.PdfNamedAction.b("", textlength))
			{
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
				return true;
			}

			if (s == LanvoDex.Actions.PdfNamedAction.b("", textlength))
			{
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.None;
				return true;
			}

			if (s == LanvoDex.Actions.PdfNamedAction.b("", textlength))
			{
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
				return true;
			}

			if (s == LanvoDex.Actions.PdfNamedAction.b("", textlength))
			{
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
				return true;
			}
		}

		// When no string matches, this throws ArgumentException instead of returning false.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", textlength));
	}

	/// <summary>
	/// Maps each of the five keyword tokens to its TextTransform member.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(CssValue token, out LanvoDex.General.Paper.Css.Model.TextTransform textTransform)
	{
		switch (token.xos())
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.None;
				return true;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowercase:
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.Lowercase;
				return true;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUppercase:
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.Uppercase;
				return true;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth:
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.FullWidth;
				return true;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCapitalize:
				textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
				return true;
		}
		// For any other token kind it returns false, and the out value is still set to Capitalize.
		textTransform = LanvoDex.General.Paper.Css.Model.TextTransform.Capitalize;
		return false;
	}
}
