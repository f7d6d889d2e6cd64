/// <summary>
/// Parses volume as either a number or percentage from 0 to 100, or a named Volume keyword. The
/// result is a VolumeValue that keeps the source token. Out-of-range or unrecognised input throws
/// ParseErrorException at the current token.
/// </summary>
internal class VolumeProperty : PropertyBase<VolumeValue>
{
	internal VolumeProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, token, tokens)
	{
	}

	internal VolumeProperty(VolumeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, value)
	{
	}

	private VolumeProperty()
	{
	}

	internal override VolumeValue ParseValue(System.Collections.Generic.IList<CssTokenStream> tokens)
	{
		TokenReader reader = new TokenReader(GetPropertyToken(), tokens);
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.GetCurrent().GetTokenType();
		// Numbers and percentages take the length path; any other token type is tried as a
		// keyword.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Number || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent)
		{
			CssLength length;
			// CssTermParser is built with true, and a token it cannot turn into a length fails at
			// that token.
			if (!new CssTermParser(true).TryParse(reader.GetCurrent(), out length))
			{
				throw new ParseErrorException(reader.GetCurrent());
			}
			// Both ends are inclusive: 0 and 100 pass, while -1 or 100.5 throw. The bound applies
			// to the parsed value whatever its unit.
			if (length.GetValue() < 0f || length.GetValue() > 100f)
			{
				throw new ParseErrorException(reader.GetCurrent());
			}
			return new VolumeValue(reader.GetCurrent(), length);
		}
		LanvoDex.General.Paper.Css.Model.Volume volume;
		// EnumMatcher maps the token to a Volume member; if nothing matches, parsing falls through
		// to the throw.
		if (new EnumMatcher<LanvoDex.General.Paper.Css.Model.Volume>().TryParse(reader.GetCurrent(), out volume))
		{
			return new VolumeValue(reader.GetCurrent(), volume);
		}
		throw new ParseErrorException(reader.GetCurrent());
	}

	protected override PropertyBase<VolumeValue> CreateEmpty()
	{
		return new VolumeProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static VolumeProperty CreateDefault()
	{
		// The default comes from VolumeValue.GetDefault.
		return new VolumeProperty(VolumeValue.GetDefault());
	}
}
