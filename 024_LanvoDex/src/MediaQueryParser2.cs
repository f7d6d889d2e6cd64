/// <summary>
/// Parses a media query list from a token stream into conditions, one for each comma-separated
/// query. Parsing stops when the stream ends or a left curly bracket becomes current. A query is an
/// optional not or only prefix, then a media type keyword or a bracketed feature expression, then
/// expressions joined by "and" and combined through jdh. Each method consumes its tokens with
/// aonx(true) and leaves the current token for its caller to test as a comma, a bracket or "and".
/// </summary>
internal class MediaQueryParser2 {
	public System.Collections.Generic.IList<ICondition> ParseMediaQueryList(TokenStream tokens)
	{
		// The stream is switched to the MediaRules use before any token is read.
		ParseContext.aiuj(tokens, ParseContext.Use.MediaRules);
		System.Collections.Generic.List<ICondition> list = new System.Collections.Generic.List<ICondition>();
		// For "screen and (color), print {", the first pass yields screen jdh (color) and stops on
		// the comma. The next aonx(true) moves onto print, and the second query ends on "{", which
		// returns the list.
		while (tokens.aonx(true))
		{
			try
			{
				CompositeCondition condition = this.ParseMediaQuery(tokens);
				list.Add(condition);
				if (tokens.__ne7f6c011776e8db7cd330b54().yla() == LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket)
				{
					return list;
				}
			}
			catch (TokenException)
			{
				// If aonw, called with Comma and LeftCurlyBracket, returns true and the current
				// token isn't "{", the loop goes on. In that case only the failed query is missing
				// from the list.
				if (!tokens.aonw(new LanvoDex.General.Paper.Css.Parser.TokenType[]
				{
					LanvoDex.General.Paper.Css.Parser.TokenType.Comma,
					LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket
				}) || tokens.__ne7f6c011776e8db7cd330b54().yla() == LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket)
				{
					return list;
				}
			}
		}
		return list;
	}
	
	private CompositeCondition ParseMediaQuery(TokenStream tokens)
	{
		CompositeCondition condition = this.ParseMediaType(tokens);
		// A query may end the stream, or end on a comma or "{"; any other token except "and"
		// raises TokenException.
		if (!tokens.aonx(true))
		{
			return condition;
		}
		if (LanvoDex.General.Paper.Css.Parser.TokenType.Comma == tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			return condition;
		}
		if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket == tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			return condition;
		}
		if (LanvoDex.General.Paper.Css.Parser.TokenType.And != tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			throw new TokenException(tokens.__ne7f6c011776e8db7cd330b54());
		}
		// The step past "and" comes before ParseExpression, because that method requires "(" as
		// its current token.
		tokens.aonx(true);
		condition = condition.jdh(this.ParseExpression(tokens));
		return condition;
	}
	
	private CompositeCondition ParseMediaType(TokenStream tokens)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType type = tokens.__ne7f6c011776e8db7cd330b54().yla();
		if (type == LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket)
		{
			return this.ParseExpression(tokens);
		}
		CompositeCondition result;
		switch (type)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAll:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBraille:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEmbossed:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHandheld:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPrint:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProjection:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScreen:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpeech:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTty:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTv:
			{
				// For a media type keyword the current token itself is mapped through the
				// MediaType enum parser and isn't consumed here; ParseMediaQuery's next aonx(true)
				// steps past it.
				LanvoDex.General.Paper.Css.Model.MediaType mediaType = EnumParsers.woq<LanvoDex.General.Paper.Css.Model.MediaType>().__n5feceb66ffc86f38d952786c(tokens.__ne7f6c011776e8db7cd330b54());
				return new MediaTypeQuery(mediaType);
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.Not:
			tokens.aonx(true);
			result = this.ParseMediaType(tokens);
			// "not" negates the whole following media type through jdg, while "only" just parses
			// what follows and adds nothing.
			result = result.jdg();
			break;
		case LanvoDex.General.Paper.Css.Parser.TokenType.Only:
			tokens.aonx(true);
			result = this.ParseMediaType(tokens);
			break;
		default:
			throw new TokenException(tokens.__ne7f6c011776e8db7cd330b54());
		}
		return result;
	}
	
	private CompositeCondition ParseExpression(TokenStream tokens)
	{
		ComponentValue2 value = null;
		if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket != tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			throw new TokenException(tokens.__ne7f6c011776e8db7cd330b54());
		}
		tokens.aonx(true);
		// Both the feature and the value are single tokens, so any further token before ")" throws
		// TokenException.
		ComponentValue2 feature = tokens.__ne7f6c011776e8db7cd330b54();
		tokens.aonx(true);
		if (LanvoDex.General.Paper.Css.Parser.TokenType.Colon == tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			tokens.aonx(true);
			value = tokens.__ne7f6c011776e8db7cd330b54();
			tokens.aonx(true);
		}
		if (LanvoDex.General.Paper.Css.Parser.TokenType.RigthRoundBracket != tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			throw new TokenException(tokens.__ne7f6c011776e8db7cd330b54());
		}
		CompositeCondition result;
		// A feature with no colon, such as "(color)", uses the one-argument jdk overload.
		if (value == null)
		{
			result = MatcherBase.jdk(feature);
		}
		else
		{
			result = MatcherBase.jdk(feature, value);
		}
		// After ")", this repeats ParseMediaQuery's terminator checks. It recurses on "and", so
		// "(a) and (b) and (c)" becomes a jdh chain built from the right.
		if (!tokens.aonx(true))
		{
			return result;
		}
		if (LanvoDex.General.Paper.Css.Parser.TokenType.Comma == tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			return result;
		}
		if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket == tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			return result;
		}
		if (LanvoDex.General.Paper.Css.Parser.TokenType.And != tokens.__ne7f6c011776e8db7cd330b54().yla())
		{
			throw new TokenException(tokens.__ne7f6c011776e8db7cd330b54());
		}
		tokens.aonx(true);
		result = result.jdh(this.ParseExpression(tokens));
		return result;
	}
}
