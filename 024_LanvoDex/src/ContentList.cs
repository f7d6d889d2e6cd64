/*
 * Turns CSS content-list tokens into typed value items and renders the resulting list back to
 * text. Parse expects the iterator to sit on an identifier and consumes the tokens after it up to
 * a comma or the end. It maps each token type to one CssValueItem subclass that records the
 * identifier and the value token. A run with one value returns that item unchanged, and longer
 * runs are gathered into a CompositeItem. The list exposes its items through Count, IsEmpty and an
 * indexer, and BuildText joins their ToString output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class ContentList : ComponentValue
{
	/// <summary>
	/// Base for every parsed item: it pairs the identifier token that started the run with the
	/// token that supplied this value, and the subclass fixes the kind through the base
	/// constructor.
	/// </summary>
	internal class CssValueItem
	{
		private readonly ComponentValue2 token;
		private readonly ComponentValue2 valueToken;
		private readonly ValueType kind;

		internal CssValueItem(ComponentValue2 token, ValueType kind, ComponentValue2 valueToken)
		{
			this.token = token;
			this.valueToken = valueToken;
			this.kind = kind;
		}
		/// <summary>
		/// Text reads the identifier token, not the value token, so every item from the same run
		/// reports the same Text.
		/// </summary>
		public string Text
		{
			get
			{
				return this.token.wiq();
			}
		}
		public ValueType Kind
		{
			get
			{
				return this.kind;
			}
		}
		internal ComponentValue2 Token
		{
			get
			{
				return this.token;
			}
		}
		internal ComponentValue2 ValueToken
		{
			get
			{
				return this.valueToken;
			}
		}
		public override string ToString()
		{
			// Formats the identifier text and the value-token text into one string.
			return string.Format(PdfNamedAction.b("", 8), this.token.wiq(), this.ValueToken.wiq());
		}
	}
	internal class StringItem : CssValueItem
	{
		/// <summary>
		/// Cache for StringValue, filled on first read.
		/// </summary>
		private string stringValue;

		internal StringItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.String, valueToken)
		{
		}
		/// <summary>
		/// Trim strips any run of single or double quotes from both ends of the value token text,
		/// so 'abc' and "abc" both give abc. The result is stored so the trim runs once per item.
		/// </summary>
		public string StringValue
		{
			get
			{
				string value = this.stringValue;
				if (value == null)
				{
					value = this.ValueToken.wiq().Trim(new char[] { '\'', '"' });
					this.stringValue = value;
				}
				return value;
			}
		}
	}
	internal class ContentItem : CssValueItem
	{
		internal ContentItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.Content, valueToken)
		{
		}
	}
	internal class ContentBeforeItem : CssValueItem
	{
		internal ContentBeforeItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.ContentBefore, valueToken)
		{
		}
	}
	internal class ContentAfterItem : CssValueItem
	{
		internal ContentAfterItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.ContentAfter, valueToken)
		{
		}
	}
	internal class FirstLetterItem : CssValueItem
	{
		internal FirstLetterItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.ContentFirstLetter, valueToken)
		{
		}
	}
	internal class EnvUrlItem : CssValueItem
	{
		internal EnvUrlItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.EnvUrl, valueToken)
		{
		}
	}
	internal class EnvDateItem : CssValueItem
	{
		internal EnvDateItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.EnvDate, valueToken)
		{
		}
	}
	internal class EnvTimeItem : CssValueItem
	{
		internal EnvTimeItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.EnvTime, valueToken)
		{
		}
	}
	internal class EnvDateTimeItem : CssValueItem
	{
		internal EnvDateTimeItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.EnvDateTime, valueToken)
		{
		}
	}
	internal class CounterItem : CssValueItem
	{
		private readonly string counterName;

		/// <summary>
		/// Re-tokenizes the value token's own text and takes the token reached after two MoveNext
		/// calls as the counter name. If the second MoveNext finds nothing, it throws
		/// CssParseException with the value token.
		/// </summary>
		internal CounterItem(ComponentValue2 token, ComponentValue2 valueToken) : base(token, ValueType.Counter, valueToken)
		{
			CssTokenizer tokenizer = new CssTokenizer(valueToken.wiq());
			tokenizer.wii(TokenFactory.alsv(TokenType.Ident));
			tokenizer.MoveNext();
			if (!tokenizer.MoveNext())
				throw new CssParseException(valueToken);
			this.counterName = tokenizer.__nd4735e3a265e16eee03f5971().wiq();
		}
		public string CounterName
		{
			get
			{
				return this.counterName;
			}
		}
	}
	internal partial class CompositeItem : CssValueItem
	{
		/// <summary>
		/// Appends in call order, and the indexer returns items in that same order.
		/// </summary>
		internal void Add(CssValueItem value)
		{
			this.values.Add(value);
		}
		public int Count
		{
			get
			{
				return this.values.Count;
			}
		}
		public CssValueItem this[int index]
		{
			get
			{
				return this.values[index];
			}
		}
		/// <summary>
		/// Writes Text through a format string, then each child's value-token text. The separator
		/// goes between children only, so three children give two separators and none trails.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat(PdfNamedAction.b("", 1), this.Text);
			for (int i = 0; i < this.values.Count; i++)
			{
				builder.Append(this.values[i].ValueToken.wiq());
				if (this.values.Count - 1 != i)
				{
					builder.Append(PdfNamedAction.b("", 1));
				}
			}
			return builder.ToString();
		}
	}
	/// <summary>
	/// Precondition: iterator.Current must be an identifier, or CssParseException is thrown before
	/// anything is read. On return the iterator rests on the ending comma or past the end, so the
	/// caller can continue with the next run. Any token type not handled below also throws. So does
	/// a run with no value tokens, which throws with the identifier token.
	/// </summary>
	private static CssValueItem Parse(IEnumerator<ComponentValue2> iterator)
	{
		if (iterator.Current.wit() != TokenType.Ident)
		{
			throw new CssParseException(iterator.Current);
		}
		ComponentValue2 token = iterator.Current;
		CssValueItem result = null;
		while (iterator.MoveNext() && iterator.Current.wit() != TokenType.Comma)
		{
			TokenType tokenType = iterator.Current.wit();
			CssValueItem contentValue;
			if (tokenType == TokenType.String)
			{
				contentValue = new StringItem(token, iterator.Current);
			}
			else if (tokenType == TokenType.Counter)
			{
				contentValue = new CounterItem(token, iterator.Current);
			}
			else
			{
				switch (tokenType)
				{
					case TokenType.FuncContent:
						contentValue = new ContentItem(token, iterator.Current);
						break;
					case TokenType.FuncContentBefore:
						contentValue = new ContentBeforeItem(token, iterator.Current);
						break;
					case TokenType.FuncContentAfter:
						contentValue = new ContentAfterItem(token, iterator.Current);
						break;
					case TokenType.FuncContentFirstLatter:
						contentValue = new FirstLetterItem(token, iterator.Current);
						break;
					case TokenType.FuncEnvUrl:
						contentValue = new EnvUrlItem(token, iterator.Current);
						break;
					case TokenType.FuncEnvDate:
						contentValue = new EnvDateItem(token, iterator.Current);
						break;
					case TokenType.FuncEnvTime:
						contentValue = new EnvTimeItem(token, iterator.Current);
						break;
					case TokenType.FuncEnvDateTime:
						contentValue = new EnvDateTimeItem(token, iterator.Current);
						break;
					default:
						throw new CssParseException(iterator.Current);
				}
			}
			// The first value is kept bare. On the second, it is wrapped in a CompositeItem built
			// from its own identifier token, and later values join that composite. For example,
			// identifier, String, Counter yields one CompositeItem holding a StringItem and a
			// CounterItem.
			if (result == null)
			{
				result = contentValue;
			}
			else
			{
				CompositeItem cssValues = result as CompositeItem;
				if (cssValues == null)
				{
					cssValues = new CompositeItem(result.Token);
					cssValues.Add(result);
					result = cssValues;
				}
				cssValues.Add(contentValue);
			}
		}
		if (result == null)
		{
			throw new CssParseException(token);
		}
		return result;
	}
	/// <summary>
	/// An empty list renders as the same string that separates items otherwise. A non-empty list
	/// joins each item's ToString with that separator, placing none after the last item.
	/// </summary>
	protected override string BuildText
	{
		get
		{
			StringBuilder builder = new StringBuilder();
			if (this.IsEmpty)
			{
				builder.Append(PdfNamedAction.b("", 5));
			}
			else
			{
				for (int i = 0; i < this.items.Count; i++)
				{
					builder.Append((object)this.items[i]);
					if (this.items.Count - 1 != i)
					{
						builder.Append(PdfNamedAction.b("", 5));
					}
				}
			}
			return builder.ToString();
		}
	}
	public bool IsEmpty
	{
		get
		{
			return this.items.Count == 0;
		}
	}
	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}
	public CssValueItem this[int index]
	{
		get
		{
			return this.items[index];
		}
	}
	/// <summary>
	/// Each read builds a new ContentList, so callers never share an instance.
	/// </summary>
	public static ContentList CreateEmpty
	{
		get
		{
			return new ContentList();
		}
	}
}
