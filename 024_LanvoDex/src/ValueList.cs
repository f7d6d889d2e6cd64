/*
 * Models a list of CSS values in which each item pairs a name identifier with one or more value
 * tokens, such as strings, counters or content and environment functions. ParseItem reads one item
 * up to a comma, creating a typed ValueItem subclass for each value token and grouping several
 * under a ValueSequence. ValueList keeps the items in order, exposes their count and indexed
 * access, and FormatValues renders them back to text.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ValueList : CssValueBase
{
	internal partial class ValueItem
	{
		/// <summary>
		/// The kind is the second argument but is stored last: the first token is the item's name
		/// and the third is its value token.
		/// </summary>
		internal ValueItem(CssTokenStream _param1, ValueType _param2, CssTokenStream _param3)
		{
			aitk = _param1;
			aitl = _param3;
			aitm = _param2;
		}

		public string Text()
		{
			return aitk.yjn();
		}

		public ValueType Kind()
		{
			return aitm;
		}

		internal CssTokenStream FirstToken()
		{
			return aitk;
		}

		internal CssTokenStream SecondToken()
		{
			return aitl;
		}

		/// <summary>
		/// Formats the name token's text together with the value token's text.
		/// </summary>
		public override string ToString()
		{
			return string.Format(LanvoDex.Actions.PdfNamedAction.b("串颯串", 5), aitk.yjn(), SecondToken().yjn());
		}
	}

	internal partial class StringValue : ValueItem
	{
		internal StringValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.String, A_1)
		{
		}

		/// <summary>
		/// Computed on first call and then cached. Trim removes quote characters of either kind
		/// from both ends, so both 'abc' and "abc' give abc.
		/// </summary>
		public string UnquotedText()
		{
			if (aitr == null)
			{
				aitr = SecondToken().yjn().Trim(new char[2] { '\'', '"' });
			}
			return aitr;
		}
	}

	internal class ContentValue : ValueItem
	{
		internal ContentValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.Content, A_1)
		{
		}
	}

	internal class ContentBeforeValue : ValueItem
	{
		internal ContentBeforeValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.ContentBefore, A_1)
		{
		}
	}

	internal class ContentAfterValue : ValueItem
	{
		internal ContentAfterValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.ContentAfter, A_1)
		{
		}
	}

	internal class ContentFirstLetterValue : ValueItem
	{
		internal ContentFirstLetterValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.ContentFirstLetter, A_1)
		{
		}
	}

	internal class EnvUrlValue : ValueItem
	{
		internal EnvUrlValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.EnvUrl, A_1)
		{
		}
	}

	internal class EnvDateValue : ValueItem
	{
		internal EnvDateValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.EnvDate, A_1)
		{
		}
	}

	internal class EnvTimeValue : ValueItem
	{
		internal EnvTimeValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.EnvTime, A_1)
		{
		}
	}

	internal class EnvDateTimeValue : ValueItem
	{
		internal EnvDateTimeValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.EnvDateTime, A_1)
		{
		}
	}

	internal partial class CounterValue : ValueItem
	{
		/// <summary>
		/// Tokenizes the value's text and applies a filter built for Ident tokens. The first
		/// identifier is skipped and the second becomes the counter name, so a value with fewer
		/// than two identifiers is rejected with ParseErrorException.
		/// </summary>
		internal CounterValue(CssTokenStream A_0, CssTokenStream A_1)
			: base(A_0, ValueType.Counter, A_1)
		{
			TokenList tokens = new TokenList(A_1.yjn());
			tokens.yjf(TokenFilter.apys(TokenType.Ident));
			tokens.MoveNext();
			if (!tokens.MoveNext())
			{
				throw new ParseErrorException(A_1);
			}
			aitt = tokens.__n4e07408562bedb8b60ce05c1().yjn();
		}

		public string CounterName()
		{
			return aitt;
		}
	}

	internal partial class ValueSequence : ValueItem
	{
		internal void Add(ValueItem _param1)
		{
			aitv.Add(_param1);
		}

		public int Count()
		{
			return aitv.Count;
		}

		public ValueItem GetItem(int A_0)
		{
			return aitv[A_0];
		}

		/// <summary>
		/// Writes the sequence's name text, then each member's value-token text with a separator
		/// between members and none after the last.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("申_", 2), Text());
			for (int i = 0; i < aitv.Count; i++)
			{
				stringBuilder.Append(aitv[i].SecondToken().yjn());
				if (aitv.Count - 1 != i)
				{
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("串", 2));
				}
			}
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Requires the current token to be an Ident, which becomes the name of every value read after
	/// it. Reading stops at a comma or at the end of the tokens, leaving the enumerator on that
	/// comma. One value token yields a plain item. For name, string, counter, the first item is
	/// wrapped in a ValueSequence when the counter arrives, giving a sequence of two items. Any
	/// unsupported token type throws ParseErrorException.
	/// </summary>
	private static ValueItem ParseItem(IEnumerator<CssTokenStream> tokens)
	{
		if (tokens.Current.yjq() != TokenType.Ident)
		{
			throw new ParseErrorException(tokens.Current);
		}
		CssTokenStream name = tokens.Current;
		ValueItem result = null;
		while (tokens.MoveNext() && tokens.Current.yjq() != TokenType.Comma)
		{
			TokenType tType = tokens.Current.yjq();
			ValueItem item;
			switch (tType)
			{
			case TokenType.String:
				item = new StringValue(name, tokens.Current);
				break;
			case TokenType.Counter:
				item = new CounterValue(name, tokens.Current);
				break;
			case TokenType.FuncContent:
				item = new ContentValue(name, tokens.Current);
				break;
			case TokenType.FuncContentBefore:
				item = new ContentBeforeValue(name, tokens.Current);
				break;
			case TokenType.FuncContentAfter:
				item = new ContentAfterValue(name, tokens.Current);
				break;
			case TokenType.FuncContentFirstLatter:
				item = new ContentFirstLetterValue(name, tokens.Current);
				break;
			case TokenType.FuncEnvUrl:
				item = new EnvUrlValue(name, tokens.Current);
				break;
			case TokenType.FuncEnvDate:
				item = new EnvDateValue(name, tokens.Current);
				break;
			case TokenType.FuncEnvTime:
				item = new EnvTimeValue(name, tokens.Current);
				break;
			case TokenType.FuncEnvDateTime:
				item = new EnvDateTimeValue(name, tokens.Current);
				break;
			default:
				throw new ParseErrorException(tokens.Current);
			}
			if (result == null)
			{
				result = item;
				continue;
			}
			// On the second value the single item is wrapped in a sequence keyed by its name
			// token; from the third value onward the existing sequence is extended.
			ValueSequence sequence = result as ValueSequence;
			if (sequence == null)
			{
				sequence = new ValueSequence(result.FirstToken());
				sequence.Add(result);
				result = sequence;
			}
			sequence.Add(item);
		}
		// A name with no value tokens after it, such as one followed directly by a comma, is
		// rejected.
		if (result == null)
		{
			throw new ParseErrorException(name);
		}
		return result;
	}

	/// <summary>
	/// An empty list renders as one fixed string. Otherwise the items' ToString results are joined
	/// with that same string placed between them.
	/// </summary>
	protected override string FormatValues()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (IsEmpty())
		{
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("申_", 11));
			return stringBuilder.ToString();
		}
		for (int num = 0; num < sea.Count; num++)
		{
			stringBuilder.Append(sea[num]);
			if (sea.Count - 1 != num)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("申_", 11));
			}
		}
		return stringBuilder.ToString();
	}

	public bool IsEmpty()
	{
		return sea.Count == 0;
	}

	public int Count()
	{
		return sea.Count;
	}

	public ValueItem GetItem(int A_0)
	{
		return sea[A_0];
	}

	public static ValueList Create()
	{
		return new ValueList();
	}
}
