/*
 * Parses a counter-style rule from a CSS token stream into a CounterStyle2. ParseCounterStyle
 * reads the single name identifier up to the opening brace. ParseDescriptors then reads name,
 * colon, values and semicolon for each descriptor until the closing brace, using
 * ReadDescriptorValues to gather each value list. Descriptor names are lowercased and mapped to
 * seven cases through a lazily built shared table. Malformed input raises UrlParseException
 * carrying the offending token.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class KeyframesParser
{
	public CounterStyle2 ParseCounterStyle(CssTokenEnumerator tokens)
	{
		CounterStyle2 style = null;
		ParseModeScope.ajmb(tokens, ParseModeScope.Use.CounterStyleRule);
		while (tokens.AdvanceToken(true))
		{
			if (CssSelectorHelper.IsCommentOrCdc(tokens.apfp()))
			{
				continue;
			}
			// Only one identifier may name the rule; a second one throws.
			if (TokenType.Ident == tokens.apfp().zcw())
			{
				if (style != null)
				{
					throw new UrlParseException(tokens.apfp());
				}
				style = new CounterStyle2(tokens.apfp().zct());
				continue;
			}
			// The opening brace ends the prelude and hands the same enumerator on to descriptor
			// parsing.
			if (tokens.apfp().zcw() == TokenType.LeftCurlyBracket)
			{
				break;
			}
			throw new UrlParseException(tokens.apfp());
		}
		this.ParseDescriptors(tokens, ref style);
		return style;
	}

	private void ParseDescriptors(CssTokenEnumerator tokens, ref CounterStyle2 style)
	{
		while (tokens.AdvanceToken(true))
		{
			if (CssSelectorHelper.IsCommentOrCdc(tokens.apfp()))
			{
				continue;
			}
			if (tokens.apfp().zcw() == TokenType.RigthCurlyBracket)
			{
				return;
			}
			if (tokens.apfp().zcw() != TokenType.Ident)
			{
				throw new UrlParseException(tokens.apfp());
			}
			CssTokenReader name = tokens.apfp();
			IList<CssTokenReader> list = KeyframesParser.ReadDescriptorValues(tokens);
			// A descriptor with a colon but no values before the semicolon is rejected.
			if (list.Count == 0)
			{
				throw new UrlParseException(name);
			}
			string key = name.zct().ToLower();
			// The table is built on first use and kept in a static field, so later rules reuse it.
			if (KeywordTables.avwn == null)
			{
				KeywordTables.avwn = new Dictionary<string, int>(7)
				{
					{
						PdfNamedAction.b("楒桔桖", 13),
						0
					},
					{
						PdfNamedAction.b("楒桔桜", 13),
						1
					},
					{
						PdfNamedAction.b("楒桔桞", 13),
						2
					},
					{
						PdfNamedAction.b("楒桔桎", 13),
						3
					},
					{
						PdfNamedAction.b("楒桔案", 13),
						4
					},
					{
						PdfNamedAction.b("楒桔桊", 13),
						5
					},
					{
						PdfNamedAction.b("楒桔桌", 13),
						6
					}
				};
			}
			int index;
			if (!KeywordTables.avwn.TryGetValue(key, out index))
			{
				throw new UrlParseException(tokens.apfp());
			}
			switch (index)
			{
			case 0:
				style.SetStyleType(EnumConverter.xgk<CounterStyle2.CounterStyleType>().__n5feceb66ffc86f38d952786c(list[0].zct()));
				// The start value is read only when exactly two tokens follow the colon. One token
				// sets just the type, and three or more tokens leave the start unset.
				if (list.Count == 2)
				{
					style.SetStart((int)new NumberParser2(true).__n5feceb66ffc86f38d952786c(list[1]).kbx());
				}
				break;
			case 1:
				foreach (CssTokenReader symbol in list)
				{
					if (TokenType.String != symbol.zcw())
					{
						throw new UrlParseException(symbol);
					}
					// Surrounding single and double quotes are stripped from each symbol.
					style.GetSymbols().Add(symbol.zct().Trim(new char[]
					{
						'\'',
						'"'
					}));
				}
				break;
			case 2:
				if (list[0].zcw() != TokenType.String)
				{
					throw new UrlParseException(list[0]);
				}
				style.SetPrefix(list[0].zct().Trim(new char[]
				{
					'\'',
					'"'
				}));
				break;
			case 3:
				if (list[0].zcw() != TokenType.String)
				{
					throw new UrlParseException(list[0]);
				}
				style.SetSuffix(list[0].zct().Trim(new char[]
				{
					'\'',
					'"'
				}));
				break;
			case 4:
			{
				IEnumerator<CssTokenReader> bounds = list.GetEnumerator();
				bounds.MoveNext();
				// A token equal to the fixed keyword string stands for an unbounded lower end;
				// anything else is parsed as a number.
				if (bounds.Current.zct().Equals(PdfNamedAction.b("楒桔桒", 13)))
				{
					style.SetRangeMin(float.NegativeInfinity);
				}
				else
				{
					style.SetRangeMin(new NumberParser2(true).__n5feceb66ffc86f38d952786c(bounds.Current).kbx());
				}
				// The upper bound is taken from the second token only when one exists; otherwise
				// the maximum is left unchanged.
				if (bounds.MoveNext())
				{
					if (bounds.Current.zct().Equals(PdfNamedAction.b("楒桔桒", 13)))
					{
						style.SetRangeMax(float.PositiveInfinity);
					}
					else
					{
						style.SetRangeMax(new NumberParser2(true).__n5feceb66ffc86f38d952786c(bounds.Current).kbx());
					}
				}
				break;
			}
			case 5:
			{
				IEnumerator<CssTokenReader> entries = list.GetEnumerator();
				// Entries are weight and symbol pairs separated by commas. For example, the tokens
				// 5, 'v', comma, 1, 'i' add (5, v) and then (1, i). A final pair with no comma
				// after it ends the loop.
				while (entries.MoveNext())
				{
					int weight = (int)new NumberParser2(true).__n5feceb66ffc86f38d952786c(entries.Current).kbx();
					if (weight < 0)
					{
						throw new UrlParseException(entries.Current);
					}
					// A weight with no symbol after it fails, and the error is reported at the
					// descriptor name.
					if (!entries.MoveNext())
					{
						throw new UrlParseException(name);
					}
					style.GetAdditiveSymbols().Add(new CounterStyle2.AdditiveSymbol(weight, entries.Current.zct().Trim(new char[]
					{
						'\'',
						'"'
					})));
					if (!entries.MoveNext())
					{
						break;
					}
					if (entries.Current.zcw() != TokenType.Comma)
					{
						throw new UrlParseException(entries.Current);
					}
				}
				break;
			}
			case 6:
				style.SetFallback(list[0].zct());
				break;
			default:
				throw new UrlParseException(tokens.apfp());
			}
		}
	}

	private static IList<CssTokenReader> ReadDescriptorValues(CssTokenEnumerator tokens)
	{
		List<CssTokenReader> list = null;
		// The token after the descriptor name must be a colon; values then run until a semicolon
		// or the end of input.
		tokens.AdvanceToken(true);
		if (TokenType.Colon != tokens.apfp().zcw())
		{
			throw new UrlParseException(tokens.apfp());
		}
		list = new List<CssTokenReader>();
		while (tokens.AdvanceToken(true) && tokens.apfp().zcw() != TokenType.Semicolon)
		{
			list.Add(tokens.apfp());
		}
		return list;
	}
}
