/*
 * Models the items of a CSS content-style property value. ParseValues reads an enumerator already
 * positioned on an identifier token. It wraps each following token up to a comma or the end in a
 * typed ContentItem that pairs that identifier with the value token, and folds two or more items
 * into one CompositeContentItem. The outer list keeps parsed items in rgp, exposes them by count
 * and index, and RenderText joins their ToString output with a shared separator string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This class use to store the css property content.
/// </summary>
partial class ContentValueList : ShorthandBase
{
	/// <summary>
	/// Base item: token is the group's leading identifier and functionToken is the value token,
	/// because each subclass passes (operater, kind, name) to this constructor.
	/// </summary>
	internal class ContentItem
	{
		private readonly ComponentValue token;
		private readonly ComponentValue functionToken;
		private readonly ValueType valueKind;

		internal ContentItem(ComponentValue token, ValueType valueKind, ComponentValue functionToken)
		{
			this.token = token;
			this.functionToken = functionToken;
			this.valueKind = valueKind;
		}

		/// <summary>
		/// Returns the identifier's text, not the value's; use GetFunctionToken for the value.
		/// </summary>
		public string GetText()
		{
			return token.wtn();
		}

		public ValueType GetValueKind()
		{
			return valueKind;
		}

		internal ComponentValue GetToken()
		{
			return token;
		}

		internal ComponentValue GetFunctionToken()
		{
			return functionToken;
		}

		public override string ToString()
		{
			return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), token.wtn(), GetFunctionToken().wtn());
		}
	}

	internal class StringContentItem : ContentItem
	{
		/// <summary>
		/// Caches the unquoted text so the trim runs at most once per item.
		/// </summary>
		private string trimmedValue;

		internal StringContentItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.String, name) { }
		public string GetValue()
		{
			// Trim removes every leading and trailing single or double quote, so a value token
			// text of "Chapter" in double quotes yields Chapter.
			if (trimmedValue == null)
				trimmedValue = GetFunctionToken().wtn().Trim(new char[] { '\'', '"' });
			return trimmedValue;
		}
	}
	internal class ContentKeywordItem : ContentItem
	{
		internal ContentKeywordItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.Content, name) { }
	}
	internal class ContentBeforeItem : ContentItem
	{
		internal ContentBeforeItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.ContentBefore, name) { }
	}
	internal class ContentAfterItem : ContentItem
	{
		internal ContentAfterItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.ContentAfter, name) { }
	}
	internal class FirstLetterContentItem : ContentItem
	{
		internal FirstLetterContentItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.ContentFirstLetter, name) { }
	}
	/// <summary>name of content inherit from environment variables.</summary>
	internal class EnvUrlItem : ContentItem
	{
		internal EnvUrlItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.EnvUrl, name) { }
	}
	internal class EnvDateItem : ContentItem
	{
		internal EnvDateItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.EnvDate, name) { }
	}
	internal class EnvTimeItem : ContentItem
	{
		internal EnvTimeItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.EnvTime, name) { }
	}
	internal class EnvDateTimeItem : ContentItem
	{
		internal EnvDateTimeItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.EnvDateTime, name) { }
	}
	internal class CounterItem : ContentItem
	{
		private readonly string counterName;

		/// <summary>
		/// Takes the counter name from the value token's own text rather than from the outer token
		/// stream.
		/// </summary>
		internal CounterItem(ComponentValue operater, ComponentValue name)
			: base(operater, ValueType.Counter, name)
		{
			TokenReader nameParser = new TokenReader(name.wtn());

			// With the Ident filter applied, the reader only steps over identifier tokens.
			nameParser.wtf(TokenFilters.amcx(TokenType.Ident));
			nameParser.MoveNext();

			// The first MoveNext result is not checked; only the second step must succeed, so the
			// name is the identifier reached on the second step, and text with fewer identifiers
			// throws CssParseException on the value token.
			if (!nameParser.MoveNext())
				throw new CssParseException(name);
			counterName = nameParser.__n4e07408562bedb8b60ce05c1().wtn();
		}
		public string GetCounterName()
		{
			return counterName;
		}
	}

	/// <summary>a contenation of other css content values</summary>
	internal partial class CompositeContentItem : ContentItem
	{
		/// <summary>
		/// Items are kept in parse order; ToString and GetItem rely on that order.
		/// </summary>
		private readonly List<ContentItem> items = new List<ContentItem>();

		internal void Add(ContentItem value)
		{
			items.Add(value);
		}

		public int GetCount()
		{
			return items.Count;
		}

		public ContentItem GetItem(int index)
		{
			return items[index];
		}

		/// <summary>
		/// Writes the identifier text, then each item's value text, with the same separator string
		/// before the first value and between values.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 17), GetText());

			for (int i = 0; i < items.Count; ++i)
			{
				builder.Append(items[i].GetFunctionToken().wtn());

				if (i != items.Count - 1)
					builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 17));
			}

			return builder.ToString();

		}
	}

	/// <summary>
	/// Compute the value to a concation value.
	/// </summary>
	/// <param name="tokenList">token list of value expression.</param>
	private static ContentItem ParseValues(IEnumerator<ComponentValue> tokenList)
	{
		// Precondition: the caller has already advanced the enumerator onto the identifier;
		// anything else throws before any item is built.
		if (tokenList.Current.wtq() != TokenType.Ident)
			throw new CssParseException(tokenList.Current);

		ComponentValue operater = tokenList.Current;
		ContentItem latestValue = null;
		CompositeContentItem cssValueConnector = null;
		ContentItem newValue = null;
		// Stopping at a comma leaves the enumerator on the comma, so the caller can resume with
		// the next group.
		while (tokenList.MoveNext())
		{
			if (tokenList.Current.wtq() == TokenType.Comma)
				break;

			// Each supported token type maps to exactly one item class; any other token rejects
			// the whole group.
			switch (tokenList.Current.wtq())
			{
				case TokenType.String:
					newValue = new StringContentItem(operater, tokenList.Current);
					break;
				case TokenType.Counter:
					newValue = new CounterItem(operater, tokenList.Current);
					break;
				case TokenType.FuncEnvUrl:
					newValue = new EnvUrlItem(operater, tokenList.Current);
					break;
				case TokenType.FuncEnvDate:
					newValue = new EnvDateItem(operater, tokenList.Current);
					break;
				case TokenType.FuncEnvTime:
					newValue = new EnvTimeItem(operater, tokenList.Current);
					break;
				case TokenType.FuncEnvDateTime:
					newValue = new EnvDateTimeItem(operater, tokenList.Current);
					break;
				case TokenType.FuncContent:
					newValue = new ContentKeywordItem(operater, tokenList.Current);
					break;
				case TokenType.FuncContentBefore:
					newValue = new ContentBeforeItem(operater, tokenList.Current);
					break;
				case TokenType.FuncContentAfter:
					newValue = new ContentAfterItem(operater, tokenList.Current);
					break;
				case TokenType.FuncContentFirstLatter:
					newValue = new FirstLetterContentItem(operater, tokenList.Current);
					break;
				default:
					throw new CssParseException(tokenList.Current);
			}

			// The first value is kept bare. It is wrapped only when a second value arrives, so a
			// one-value group is never a composite.
			if (latestValue == null)
			{
				latestValue = newValue;
				continue;
			}
			// From the third value on, latestValue is already the composite, so the cast succeeds
			// and no new wrapper is made. For example, an identifier then a string, a counter and
			// a date function gives one composite holding three items.
			cssValueConnector = latestValue as CompositeContentItem;
			if (cssValueConnector == null)
			{
				cssValueConnector = new CompositeContentItem(latestValue.GetToken());
				cssValueConnector.Add(latestValue);
				latestValue = cssValueConnector;
			}
			cssValueConnector.Add(newValue);
		}

		// An identifier followed directly by a comma or the end has no value and throws on the
		// identifier.
		if (latestValue == null)
			throw new CssParseException(operater);
		return latestValue;
	}

	/// <summary>
	/// An empty list renders as the separator string alone; otherwise items are written in order
	/// with that separator between them, never before the first.
	/// </summary>
	protected override string RenderText()
	{
		StringBuilder builder = new StringBuilder();

		if (IsEmpty())
		{
			builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
			return builder.ToString();
		}

		for (int i = 0; i < rgp.Count; ++i)
		{
			if( i != 0 )
				builder.Append( LanvoDex.Actions.PdfNamedAction.b("", 14) );

			builder.Append(rgp[i]);
		}
		return builder.ToString();
	}
	/// <summary>
	/// Test whether the list is empty.
	/// </summary>
	public bool IsEmpty()
	{
		return rgp.Count == 0;
	}

	/// <summary>
	/// Number of values.
	/// </summary>
	public int GetCount()
	{
		return rgp.Count;
	}

	public ContentItem GetItem(int index)
	{
		return rgp[index];
	}

	public static ContentValueList Create()
	{
		return new ContentValueList();
	}
}
