/*
 * Parses CSS content-style values and keeps them as a list of ContentValue nodes. ParseValue reads
 * one identifier and then value tokens up to a comma. It turns each token into a subclass chosen
 * by the token's type and groups several of them into a CompositeContentValue. Each node keeps the
 * name token, its ValueType and the value token, and the subclasses add derived data such as
 * unquoted string text or a counter name. The list itself is the base field qtv, which
 * ToCssString, IsEmpty, Count and the indexer all read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.Actions;

internal partial class ContentValueList : CssValueNode
{
	/// <summary>
	/// Expects the enumerator to sit on the identifier that names the value. It consumes tokens up
	/// to and including the next comma, or to the end, so a caller can loop over comma-separated
	/// entries. Throws if the starting token is not an identifier, if a later token has an
	/// unhandled type, or if no value token follows the name.
	/// </summary>
	private static ContentValue ParseValue(IEnumerator<CssToken> tokens)
	{
		if (tokens.Current.Type != TokenType.Ident)
		{
			throw new CssUnexpectedTokenException(tokens.Current);
		}
		// Every value built below shares this name token, so all items of one entry report the
		// same TokenText.
		CssToken nameToken = tokens.Current;
		ContentValue result = null;
		// A comma ends this entry, and MoveNext returning false ends the input.
		while (tokens.MoveNext() && tokens.Current.Type != TokenType.Comma)
		{
			ContentValue value;
			TokenType type = tokens.Current.Type;
			switch (type)
			{
			case TokenType.String:
				value = new StringContentValue(nameToken, tokens.Current);
				break;
			case TokenType.Counter:
				value = new CounterValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncContent:
				value = new ContentKeywordValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncContentBefore:
				value = new ContentBeforeValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncContentAfter:
				value = new ContentAfterValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncContentFirstLatter:
				value = new ContentFirstLetterValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncEnvUrl:
				value = new EnvUrlValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncEnvDate:
				value = new EnvDateValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncEnvTime:
				value = new EnvTimeValue(nameToken, tokens.Current);
				break;
			case TokenType.FuncEnvDateTime:
				value = new EnvDateTimeValue(nameToken, tokens.Current);
				break;
			// Any token type not listed above aborts the whole entry.
			default:
				throw new CssUnexpectedTokenException(tokens.Current);
			}
			// A single value is returned as it is, with no composite wrapper.
			if (result == null)
			{
				result = value;
				continue;
			}
			// On the second value, the single result is wrapped in a composite started from its
			// name token, and later values are appended. Example: a name, then a string, then a
			// counter gives one composite holding the StringContentValue and then the
			// CounterValue.
			CompositeContentValue composite = result as CompositeContentValue;
			if (composite == null)
			{
				composite = new CompositeContentValue(result.FirstToken());
				composite.Add(result);
				result = composite;
			}
			composite.Add(value);
		}
		// Reached when the name is followed directly by a comma or by the end of input, and the
		// error points at the name token.
		if (result == null)
		{
			throw new CssUnexpectedTokenException(nameToken);
		}
		return result;
	}

	/// <summary>
	/// Joins the items' texts with a fixed separator string placed only between items, so three
	/// items give item, separator, item, separator, item. An empty list yields that separator text
	/// alone rather than an empty string.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	protected override string ToCssString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (this.IsEmpty())
		{
			stringBuilder.Append(PdfNamedAction.b("", 11));
			return stringBuilder.ToString();
		}
		for (int i = 0; i < base.qtv.Count; i++)
		{
			stringBuilder.Append(base.qtv[i]);
			if (base.qtv.Count - 1 != i)
			{
				stringBuilder.Append(PdfNamedAction.b("", 11));
			}
		}
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEmpty()
	{
		return base.qtv.Count == 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return base.qtv.Count;
	}

	public ContentValue this[int i]
	{
		get
		{
			return base.qtv[i];
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ContentValueList Create()
	{
		return new ContentValueList();
	}

	/// <summary>
	/// Base node for one parsed piece: the shared name token, the ValueType fixed by each subclass,
	/// and the token that carried the value. FirstToken and SecondToken return those two tokens.
	/// </summary>
	internal class ContentValue
	{
		private readonly CssToken nameToken;

		private readonly CssToken valueToken;

		private readonly ContentValueList.ValueType valueType;

		internal ContentValue(CssToken nameToken, ContentValueList.ValueType valueType, CssToken valueToken)
		{
			this.nameToken = nameToken;
			this.valueToken = valueToken;
			this.valueType = valueType;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string TokenText()
		{
			return this.nameToken.Value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ContentValueList.ValueType ValueType()
		{
			return this.valueType;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal CssToken FirstToken()
		{
			return this.nameToken;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal CssToken SecondToken()
		{
			return this.valueToken;
		}

		/// <summary>
		/// Formats the name text and the value token's text through a fixed format string.
		/// </summary>
		public override string ToString()
		{
			return string.Format(PdfNamedAction.b("", 1), this.nameToken.Value, this.SecondToken().Value);
		}
	}

	internal class StringContentValue : ContentValueList.ContentValue
	{
		/// <summary>
		/// Cache for StringValue, where null means not yet computed.
		/// </summary>
		private string stringValue;

		internal StringContentValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.String, valueToken)
		{
		}

		/// <summary>
		/// Trims every leading and trailing single or double quote from the value token text and
		/// caches the result. For example, 'abc' becomes abc, and "'x'" becomes x, while quotes
		/// inside the text are kept.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public string StringValue()
		{
			return this.stringValue ?? (this.stringValue = this.SecondToken().Value.Trim(new char[]
			{
				'\'',
				'"'
			}));
		}
	}

	internal class ContentKeywordValue : ContentValueList.ContentValue
	{
		internal ContentKeywordValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.Content, valueToken)
		{
		}
	}

	internal class ContentBeforeValue : ContentValueList.ContentValue
	{
		internal ContentBeforeValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.ContentBefore, valueToken)
		{
		}
	}

	internal class ContentAfterValue : ContentValueList.ContentValue
	{
		internal ContentAfterValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.ContentAfter, valueToken)
		{
		}
	}

	internal class ContentFirstLetterValue : ContentValueList.ContentValue
	{
		internal ContentFirstLetterValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.ContentFirstLetter, valueToken)
		{
		}
	}

	internal class EnvUrlValue : ContentValueList.ContentValue
	{
		internal EnvUrlValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.EnvUrl, valueToken)
		{
		}
	}

	internal class EnvDateValue : ContentValueList.ContentValue
	{
		internal EnvDateValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.EnvDate, valueToken)
		{
		}
	}

	internal class EnvTimeValue : ContentValueList.ContentValue
	{
		internal EnvTimeValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.EnvTime, valueToken)
		{
		}
	}

	internal class EnvDateTimeValue : ContentValueList.ContentValue
	{
		internal EnvDateTimeValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.EnvDateTime, valueToken)
		{
		}
	}

	/// <summary>
	/// Extracts the counter name from the value token's own text during construction, so a
	/// malformed counter fails inside ParseValue rather than later.
	/// </summary>
	internal class CounterValue : ContentValueList.ContentValue
	{
		private readonly string counterName;

		internal CounterValue(CssToken nameToken, CssToken valueToken) : base(nameToken, ContentValueList.ValueType.Counter, valueToken)
		{
			// The value text is tokenized again after wer is given an Ident pattern. The first
			// MoveNext passes the leading token, the second must succeed or the value token is
			// reported as unexpected, and the name is read from the token it lands on.
			CssTokenizer tokenizer = new CssTokenizer(valueToken.Value);
			tokenizer.wer(TokenPattern.GetOrCreate(TokenType.Ident));
			tokenizer.MoveNext();
			if (!tokenizer.MoveNext())
			{
				throw new CssUnexpectedTokenException(valueToken);
			}
			this.counterName = tokenizer.__n4e07408562bedb8b60ce05c1().Value();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string CounterName()
		{
			return this.counterName;
		}
	}

	internal partial class CompositeContentValue : ContentValueList.ContentValue
	{
		/// <summary>
		/// Items in parse order, where the composite's own name token comes from the first item.
		/// </summary>
		private readonly List<ContentValueList.ContentValue> items = new List<ContentValueList.ContentValue>();

		internal void Add(ContentValueList.ContentValue value)
		{
			this.items.Add(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int ItemCount()
		{
			return this.items.Count;
		}

		public ContentValueList.ContentValue this[int index]
		{
			get
			{
				return this.items[index];
			}
		}

		/// <summary>
		/// Writes the name text through a format string and then each item's value token text, with
		/// a fixed separator only between items. The items' names are not repeated.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(PdfNamedAction.b("", 4), this.TokenText());
			for (int i = 0; i < this.items.Count; i++)
			{
				stringBuilder.Append(this.items[i].SecondToken().Value);
				if (this.items.Count - 1 != i)
				{
					stringBuilder.Append(PdfNamedAction.b("", 4));
				}
			}
			return stringBuilder.ToString();
		}
	}
}
