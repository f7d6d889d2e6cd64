/// <summary>
/// Converts font-variant values, Normal and SmallCaps, to and from their keyword form. Format
/// returns the keyword for either member and throws for any other value. TryRead checks the token
/// type obtained from value.ᜅ() against the two keyword token types. TryParse lowercases the text
/// and compares it with the keywords.
/// </summary>
internal class FontVariantCodec : sprᰯ<LanvoDex.General.Paper.Css.Model.FontVariant>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.FontVariant value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.FontVariant.Normal:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps:
			return string.Empty;
		}
		throw new System.ArgumentException(string.Empty);
	}

	public override bool TryRead(sprἻ value, out LanvoDex.General.Paper.Css.Model.FontVariant result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType type = value.ᜅ();
		if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			result = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
			return true;
		}
		if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps)
		{
			result = LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps;
			return true;
		}
		// On a miss, Normal is assigned only because the out parameter must be set; the false
		// return is what reports failure.
		result = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
		return false;
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.FontVariant result)
	{
		string text = value.ToLower();
		if (text != null)
		{
			if (text == string.Empty)
			{
				result = LanvoDex.General.Paper.Css.Model.FontVariant.Normal;
				return true;
			}
			if (text == string.Empty)
			{
				result = LanvoDex.General.Paper.Css.Model.FontVariant.SmallCaps;
				return true;
			}
		}
		// Text matching neither keyword throws ArgumentException instead of returning false.
		throw new System.ArgumentException(string.Empty);
	}
}
