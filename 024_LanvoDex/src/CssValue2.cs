/*
 * Parses a CSS value made of comma-separated groups into a list of typed nodes, where each group
 * is an identifier followed by one or more value tokens. The constructor walks one enumerator over
 * the tokens and hands it to ParseElement for each group. ParseElement consumes a group up to its
 * comma and returns either a single node or a CompositeNode when the group holds several values.
 * Every node in a group shares the group's leading identifier as its Token, while Argument holds
 * the token that decided its kind. BuildText joins the top-level nodes back into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class CssValue2 : ValueBase
{
	/// <summary>
	/// Base for every parsed value: Token is the group's leading identifier, Kind records which
	/// subclass built it, and Argument is the value token itself.
	/// </summary>
	internal class ValueNode
	{
		private CssTokenReader token;

		private ValueType kind;

		private CssTokenReader argument;

		public string Text
		{
			get { return token.ᜄ(); }
		}

		internal CssTokenReader Token
		{
			get { return token; }
		}

		public ValueType Kind
		{
			get { return kind; }
		}

		internal CssTokenReader Argument
		{
			get { return argument; }
		}

		internal ValueNode(CssTokenReader name, ValueType kind, CssTokenReader argument)
		{
			this.token = name;
			this.argument = argument;
			this.kind = kind;
		}

		public override string ToString()
		{
			return string.Format(PdfNamedAction.b("", 12), token.ᜄ(), Argument.ᜄ());
		}
	}

	internal enum ValueType
	{
		String,
		Counter,
		Content,
		ContentBefore,
		ContentAfter,
		ContentFirstLetter,
		EnvUrl,
		EnvDate,
		EnvTime,
		EnvDateTime,
		/// <summary>
		/// Used only by CompositeNode, whose Argument is an empty reader rather than a real value
		/// token.
		/// </summary>
		Composite
	}

	internal class StringNode : ValueNode
	{
		private string unquotedText;

		public string UnquotedText
		{
			get
			{
				// Computed once and cached. Trim strips every leading and trailing quote of either
				// kind, so both 'a' and "'a'" give a.
				if (unquotedText == null)
				{
					unquotedText = Argument.ᜄ().Trim(new char[] { '\'', '"' });
				}
				return unquotedText;
			}
		}

		internal StringNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.String, argument)
		{
		}
	}

	internal class ContentNode : ValueNode
	{
		internal ContentNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.Content, argument)
		{
		}
	}

	internal class ContentBeforeNode : ValueNode
	{
		internal ContentBeforeNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.ContentBefore, argument)
		{
		}
	}

	internal class ContentAfterNode : ValueNode
	{
		internal ContentAfterNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.ContentAfter, argument)
		{
		}
	}

	internal class FirstLetterNode : ValueNode
	{
		internal FirstLetterNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.ContentFirstLetter, argument)
		{
		}
	}

	internal class EnvUrlNode : ValueNode
	{
		internal EnvUrlNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.EnvUrl, argument)
		{
		}
	}

	internal class EnvDateNode : ValueNode
	{
		internal EnvDateNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.EnvDate, argument)
		{
		}
	}

	internal class EnvTimeNode : ValueNode
	{
		internal EnvTimeNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.EnvTime, argument)
		{
		}
	}

	internal class EnvDateTimeNode : ValueNode
	{
		internal EnvDateTimeNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.EnvDateTime, argument)
		{
		}
	}

	internal class CounterNode : ValueNode
	{
		private string counterName;

		public string CounterName
		{
			get { return counterName; }
		}

		internal CounterNode(CssTokenReader name, CssTokenReader argument)
			: base(name, ValueType.Counter, argument)
		{
			// Re-tokenizes the argument's text with only an identifier matcher. The first token is
			// passed over and the second becomes the counter name, so if a second token can't be
			// reached the constructor throws ParseException.
			CssTokenizer reader = new CssTokenizer(argument.ᜄ());
			reader.AddMatcher(TokenMatcher.GetPattern(TokenType.Ident));
			reader.MoveNext();
			if (!reader.MoveNext())
			{
				throw new ParseException(argument);
			}
			counterName = reader.Current.ᜄ();
		}
	}

	internal class CompositeNode : ValueNode
	{
		private List<ValueNode> items = new List<ValueNode>();

		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Takes the token of the first node it wraps, so the composite reports the same leading
		/// identifier as its items.
		/// </summary>
		internal CompositeNode(CssTokenReader name)
			: base(name, ValueType.Composite, CssTokenReader.CreateEmpty())
		{
		}

		internal void AddItem(ValueNode item)
		{
			items.Add(item);
		}

		public ValueNode this[int index]
		{
			get { return items[index]; }
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			// Writes the leading identifier once, then each item's argument text, with the
			// separator between items but not after the last.
			builder.AppendFormat(PdfNamedAction.b("", 19), Text);
			for (int i = 0; i < items.Count; i++)
			{
				builder.Append(items[i].Argument.ᜄ());
				if (items.Count - 1 != i)
				{
					builder.Append(PdfNamedAction.b("", 19));
				}
			}
			return builder.ToString();
		}
	}

	private List<ValueNode> items = new List<ValueNode>();

	public bool IsEmpty
	{
		get { return items.Count == 0; }
	}

	internal CssValue2()
		: base(CssTokenReader.CreateEmpty())
	{
	}

	/// <summary>
	/// Reads tokens[0] first, so the list needs at least one token. The outer MoveNext puts the
	/// enumerator on a group's identifier, and ParseElement leaves it on the comma or past the end.
	/// The next outer MoveNext then steps over that comma.
	/// </summary>
	internal CssValue2(System.Collections.Generic.IList<CssTokenReader> tokens)
		: base(tokens[0])
	{
		IEnumerator<CssTokenReader> enumerator = tokens.GetEnumerator();
		while (enumerator.MoveNext())
		{
			items.Add(ParseElement(enumerator));
		}
	}

	/// <summary>
	/// Precondition: the enumerator sits on an identifier, else ParseException. Example: an
	/// identifier, a string, a counter and then a comma give a CompositeNode holding a StringNode
	/// and a CounterNode, with the enumerator left on the comma.
	/// </summary>
	private static ValueNode ParseElement(IEnumerator<CssTokenReader> tokens)
	{
		if (tokens.Current.Kind != TokenType.Ident)
		{
			throw new ParseException(tokens.Current);
		}
		CssTokenReader name = tokens.Current;
		ValueNode result = null;
		while (tokens.MoveNext())
		{
			if (tokens.Current.Kind == TokenType.Comma)
			{
				break;
			}
			TokenType type = tokens.Current.Kind;
			ValueNode node;
			switch (type)
			{
				case TokenType.String:
					node = new StringNode(name, tokens.Current);
					break;
				case TokenType.Counter:
					node = new CounterNode(name, tokens.Current);
					break;
				case TokenType.FuncContent:
					node = new ContentNode(name, tokens.Current);
					break;
				case TokenType.FuncContentBefore:
					node = new ContentBeforeNode(name, tokens.Current);
					break;
				case TokenType.FuncContentAfter:
					node = new ContentAfterNode(name, tokens.Current);
					break;
				case TokenType.FuncContentFirstLatter:
					node = new FirstLetterNode(name, tokens.Current);
					break;
				case TokenType.FuncEnvUrl:
					node = new EnvUrlNode(name, tokens.Current);
					break;
				case TokenType.FuncEnvDate:
					node = new EnvDateNode(name, tokens.Current);
					break;
				case TokenType.FuncEnvTime:
					node = new EnvTimeNode(name, tokens.Current);
					break;
				case TokenType.FuncEnvDateTime:
					node = new EnvDateTimeNode(name, tokens.Current);
					break;
				// Any other token kind, including a second identifier, fails the whole parse.
				default:
					throw new ParseException(tokens.Current);
			}
			// The first value stays a plain node. A second value wraps it in a CompositeNode, and
			// later values are appended to that same composite.
			if (result == null)
			{
				result = node;
			}
			else
			{
				CompositeNode composite = result as CompositeNode;
				if (composite == null)
				{
					composite = new CompositeNode(result.Token);
					composite.AddItem(result);
					result = composite;
				}
				composite.AddItem(node);
			}
		}
		// An identifier followed directly by a comma or the end of input has no value and is
		// rejected.
		if (result == null)
		{
			throw new ParseException(name);
		}
		return result;
	}

	protected override string BuildText()
	{
		StringBuilder builder = new StringBuilder();
		// An empty value writes the same string that otherwise separates nodes.
		if (IsEmpty)
		{
			builder.Append(PdfNamedAction.b("", 18));
		}
		else
		{
			for (int i = 0; i < items.Count; i++)
			{
				builder.Append(items[i]);
				if (items.Count - 1 != i)
				{
					builder.Append(PdfNamedAction.b("", 18));
				}
			}
		}
		return builder.ToString();
	}

	public int Count
	{
		get { return items.Count; }
	}

	public ValueNode this[int index]
	{
		get { return items[index]; }
	}

	/// <summary>
	/// Each access builds a new instance with no items, so the result is never shared between
	/// callers.
	/// </summary>
	public static CssValue2 Empty
	{
		get { return new CssValue2(); }
	}
}
