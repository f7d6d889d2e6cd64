/// <summary>
/// Converts AnimationPlayState to and from text: Format maps Running or Paused to a string,
/// TryParseTokens maps keyword token types to values, and TryParseText compares lowercased input
/// against strings from the same source Format uses.
/// </summary>
internal class AnimationPlayStateConverter : sprួ<LanvoDex.General.Paper.Css.Model.AnimationPlayState>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.AnimationPlayState value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running:
			return LanvoDex.Actions.PdfNamedAction.b("", 3);
		case LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused:
			return LanvoDex.Actions.PdfNamedAction.b("", 3);
		// Any value other than Running or Paused throws ArgumentException.
		default:
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
	}

	public override bool TryParseTokens(TokenReader reader, out LanvoDex.General.Paper.Css.Model.AnimationPlayState state)
	{
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaused:
			state = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRunning:
			state = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
			return true;
		// Other tokens report failure, though state is still set to Running because the out
		// parameter must be assigned.
		default:
			state = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
			return false;
		}
	}

	public override bool TryParseText(string value, out LanvoDex.General.Paper.Css.Model.AnimationPlayState state)
	{
		string text;
		// ToLower uses the current culture, and a null value throws before any comparison.
		if ((text = value.ToLower()) != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 3))
			{
				state = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 3))
			{
				state = LanvoDex.General.Paper.Css.Model.AnimationPlayState.Paused;
				return true;
			}
		}
		// Input matching neither string throws, so this method either returns true or throws and
		// never returns false.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
	}
}
