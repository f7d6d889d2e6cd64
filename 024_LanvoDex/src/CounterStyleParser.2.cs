/*
 * Parses a counter-style rule from a token stream into a CounterStyle. Parse reads one name
 * identifier up to the left curly bracket, and ParseBody then reads descriptors until the closing
 * bracket. For each descriptor, ReadValues collects its values and a switch on the lower-cased
 * name applies them. Tokens matched by CssCharacters.vrp are skipped, and other unexpected tokens
 * raise UnexpectedTokenException.
 */
using System.Collections.Generic;

class CounterStyleParser
{
	public CounterStyle Parse(TokenStream stream)
	{
		CounterStyle ret = null;
		ErrorReporter.agrc(stream, ErrorReporter.Use.CounterStyleRule);
		while (stream.allo(true))
		{
			if (CssCharacters.vrp(stream.allo()))
				continue;
			if (LanvoDex.General.Paper.Css.Parser.TokenType.Ident == stream.allo().xna())
			{
				// Only one name identifier is accepted before the bracket, so a second one throws.
				if (ret != null) throw new UnexpectedTokenException(stream.allo());
				ret = new CounterStyle(stream.allo().xmx());
				continue;
			}
			if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket == stream.allo().xna())
				break;
			throw new UnexpectedTokenException(stream.allo());
		}
		ParseBody(stream, ref ret);
		return ret;
	}

	private void ParseBody(TokenStream stream, ref CounterStyle style)
	{
		while (stream.allo(true))
		{
			if (CssCharacters.vrp(stream.allo()))
				continue;
			if (stream.allo().xna() == LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket)
				return;
			if (stream.allo().xna() != LanvoDex.General.Paper.Css.Parser.TokenType.Ident) throw new UnexpectedTokenException(stream.allo());
			var token = stream.allo();
			IList<CssTerm> args = ReadValues(stream);
			// A descriptor with no values before its semicolon is rejected here, which lets every
			// case below read args[0].
			if (0 >= args.Count) throw new UnexpectedTokenException(token);
			switch (token.xmx().ToLower())
			{
				case "system":
					style.xqr(EnumConverter.vtr<CounterStyle.CounterStyleType>().__n5feceb66ffc86f38d952786c(args[0].xmx()));
					// The optional second value is converted to a number and truncated to int by
					// the cast.
					if (2 == args.Count)
						style.xqr((int) new NumberConverter(true).__n5feceb66ffc86f38d952786c(args[1]).jwb());
					break;
				case "symbols":
					foreach (var i in args)
					{
						if (i.xna() != LanvoDex.General.Paper.Css.Parser.TokenType.String) throw new UnexpectedTokenException(i);
						// Trim removes every leading and trailing quote of either kind.
						style.xqw().Add(i.xmx().Trim('\'', '"'));
					}
					break;
				case "prefix":
					if (args[0].xna() != LanvoDex.General.Paper.Css.Parser.TokenType.String) throw new UnexpectedTokenException(args[0]);
					style.xqy(args[0].xmx().Trim('\'', '"'));
					break;
				case "suffix":
					if (args[0].xna() != LanvoDex.General.Paper.Css.Parser.TokenType.String) throw new UnexpectedTokenException(args[0]);
					style.xqt(args[0].xmx().Trim('\'', '"'));
					break;
				case "range":
				{
					IEnumerator<CssTerm> itr = args.GetEnumerator();
					itr.MoveNext();
					// An empty value marks an open end. It gives negative infinity for the lower
					// bound and positive infinity for the optional upper bound.
					if (itr.Current.xmx().Equals(""))
						style.xqr(float.NegativeInfinity);
					else
						style.xqr(new NumberConverter(true).__n5feceb66ffc86f38d952786c(itr.Current).jwb());
					if (itr.MoveNext())
					{
						if (itr.Current.xmx().Equals(""))
							style.xqt(float.PositiveInfinity);
						else
							style.xqt(new NumberConverter(true).__n5feceb66ffc86f38d952786c(itr.Current).jwb());
					}
					break;
				}
				case "pad":
				{
					IEnumerator<CssTerm> itr = args.GetEnumerator();
					// Values are read as weight and text pairs with a comma between pairs. For
					// example, 1 "a", 2 "b" adds (1,a) and (2,b). A negative weight or a missing
					// text throws.
					while (itr.MoveNext())
					{
						int weight = (int) new NumberConverter(true).__n5feceb66ffc86f38d952786c(itr.Current).jwb();
						if (weight < 0) throw new UnexpectedTokenException(itr.Current);
						if (!itr.MoveNext()) throw new UnexpectedTokenException(token);
						style.xrb().Add(new CounterStyle.CounterStyleEntry(weight, itr.Current.xmx().Trim('\'', '"')));
						if (itr.MoveNext() && itr.Current.xna() != LanvoDex.General.Paper.Css.Parser.TokenType.Comma)
							throw new UnexpectedTokenException(itr.Current);
					}
					break;
				}
				case "fallback":
					style.xqw(args[0].xmx());
					break;
				default:
					throw new UnexpectedTokenException(stream.allo());
			}
		}
	}

	private static IList<CssTerm> ReadValues(TokenStream stream)
	{
		// The token after the descriptor name must be a colon. Terms are then gathered up to the
		// semicolon, which is left out, or up to the end of the stream.
		stream.allo(true);
		if (LanvoDex.General.Paper.Css.Parser.TokenType.Colon != stream.allo().xna())
			throw new UnexpectedTokenException(stream.allo());

		var ret = new List<CssTerm>();
		while (stream.allo(true))
		{
			if (LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon == stream.allo().xna())
				break;
			ret.Add(stream.allo());
		}

		return ret;
	}
}
