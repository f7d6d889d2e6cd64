using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Turns the tokens of a declaration block into Declaration objects, one for each property whose
/// name PropertyFactory recognises. Errors are collected on the parent instead of ending the block.
/// </summary>
internal class DeclarationParser {
	/// <summary>
	/// Owner handed to each created declaration, and the list that receives every ParseError
	/// recorded here.
	/// </summary>
	private CssParent parent;
	/// <summary>
	/// When true, Src tokens are skipped before the first declaration and again after each one.
	/// </summary>
	private bool skipSourceTokens;

	public DeclarationParser(CssParent parent)
		: this(parent, false)
	{
	}

	public DeclarationParser(CssParent parent, bool skipSourceTokens)
	{
		this.parent = parent;
		this.skipSourceTokens = skipSourceTokens;
	}

	/// <summary>
	/// Reads until a right curly bracket or the end of the stream, and leaves the bracket as the
	/// current token. Comment, bad comment, CDO, CDC and stray semicolon tokens between
	/// declarations are ignored.
	/// </summary>
	public IList<Declaration> ParseDeclarations(TokenStream stream)
	{
		ParseTracker.Mark(stream, ParseTracker.Use.Properties);
		if (skipSourceTokens)
		{
			stream.Skip(TokenPattern.ForType(TokenType.Src));
		}
		List<Declaration> list = new List<Declaration>();
		while (stream.MoveNext(true))
		{
			if (TokenType.RigthCurlyBracket == stream.Current().Type())
			{
				return list;
			}
			if (TokenType.Comment == stream.Current().Type()
				|| TokenType.BadComment == stream.Current().Type()
				|| TokenType.Cdo == stream.Current().Type()
				|| TokenType.Cdc == stream.Current().Type()
				|| TokenType.Semicolon == stream.Current().Type())
			{
				continue;
			}
			try
			{
				string text = stream.Current().Text();
				Vendor vendor;
				// The name is looked up without its vendor prefix, so prefixed and plain spellings
				// reach the same factory. The vendor value is not used here.
				VendorPrefixFilter.TryStripVendorPrefix(text, out vendor, out text);
				PropertyFactory factory = PropertyFactory.ForName(text);
				if (factory == null)
				{
					// An unknown property name goes through the same recovery in the catch block
					// as a syntax error.
					throw new CssParseException(stream.Current());
				}
				ParseTracker.Mark(stream, factory);
				// C# evaluates arguments left to right, so the name token is captured before
				// ParseValues moves the stream to the terminating semicolon or bracket.
				list.Add(factory.Create(stream.Current(), ParseValues(stream), parent));
				// A value ended by the block's closing bracket also ends the block.
				if (TokenType.RigthCurlyBracket == stream.Current().Type())
				{
					return list;
				}
			}
			catch (CssParseException e)
			{
				// When the failing token's text starts with a quote, the error is recorded against
				// the token that follows it.
				if (stream.Current().Text()[0] == '\'' || stream.Current().Text()[0] == '"')
				{
					stream.MoveNext(true);
					parent.Errors().Add(new ParseError(stream.Current()));
				}
				else
				{
					parent.Errors().Add(new ParseError(e.Token()));
				}
				// An opening brace starts a nested block. It is parsed with a throwaway CssParent,
				// so its declarations and errors are dropped and the stream ends on its closing
				// bracket. Otherwise tokens are skipped to the next semicolon or closing bracket,
				// and a bracket ends the whole block.
				if (stream.Current().Text()[0] == '{')
				{
					new DeclarationParser(new CssParent()).ParseDeclarations(stream);
				}
				else if (stream.Current().Type() != TokenType.Semicolon)
				{
					ParseTracker.MarkSkipped(stream, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
					stream.SkipTo(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
					if (TokenType.RigthCurlyBracket == stream.Current().Type())
					{
						return list;
					}
				}
			}
			finally
			{
				// Runs after both success and recovery, so tracking and Src skipping are back in
				// place before the next token is read.
				ParseTracker.Mark(stream, ParseTracker.Use.Properties);
				if (skipSourceTokens)
				{
					stream.Skip(TokenPattern.ForType(TokenType.Src));
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Expects the property name as the current token. The next significant token must be a colon,
	/// or CssParseException is thrown. Tokens after the colon are gathered up to a semicolon or
	/// right curly bracket, which is left as the current token and not included. An Invalid token
	/// throws. For example, "color: red;" yields just the red token.
	/// </summary>
	internal static IList<TokenReader> ParseValues(TokenStream stream)
	{
		if (stream.Check(TokenType.String) && !stream.Check(TokenType.BadString))
		{
			stream.Skip(TokenPattern.ForType(TokenType.BadString));
		}
		IList<TokenReader> list = new List<TokenReader>();
		if (!stream.MoveNext(true))
		{
			throw new CssParseException(stream.Current());
		}
		if (stream.Current().Type() != TokenType.Colon)
		{
			throw new CssParseException(stream.Current());
		}
		while (stream.MoveNext(true))
		{
			if (stream.Current().Type() == TokenType.Invalid)
			{
				throw new CssParseException(stream.Current());
			}
			if (stream.Current().Type() == TokenType.Semicolon || stream.Current().Type() == TokenType.RigthCurlyBracket)
			{
				return list;
			}
			list.Add(stream.Current());
		}
		// Reached only when the stream ends with no terminator. A trailing BadString is closed
		// with its own first character and retyped as String, so 'abc becomes 'abc'.
		if (list.Count > 0)
		{
			TokenReader last = list[list.Count - 1];
			if (last.Type() == TokenType.BadString)
			{
				last = new TokenReader(last.Text() + last.Text()[0], TokenType.String, last.Position());
				list[list.Count - 1] = last;
			}
		}
		return list;
	}
}
internal class NamedActionMatcher2 : PseudoClassSelectorBase
{
	public NamedActionMatcher2(TokenReader token)
		: base(token)
	{
	}

	internal override bool IsMatch(DisposableScope scope)
	{
		if (!scope.Origin().Name().Equals(LanvoDex.Actions.PdfNamedAction.DecodeString("", 3)))
		{
			return true;
		}
		return SelectorBase.HasAttribute(scope.Origin(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 3));
	}
}
internal class PreviousSiblingMatcher : NthSelectorBase
{
	public PreviousSiblingMatcher(TokenReader token, IList<TokenReader> arguments)
		: base(token, arguments)
	{
	}

	/// <summary>
	/// Delegates to the base nth test, using the type-based count in the backward direction.
	/// </summary>
	internal override bool MatchesPreviousSibling(DisposableScope scope)
	{
		return IsNthMatch(scope.Origin(), NthSelectorBase.NthType.Type, NthSelectorBase.Direction.Backward);
	}
}
internal class AttributeMatcher : PseudoClassSelectorBase
{
	public AttributeMatcher(TokenReader token)
		: base(token)
	{
	}

	/// <summary>
	/// Five tests must all pass, each against a string from PdfNamedAction.DecodeString. The
	/// element fails at the first test it misses, and the third test accepts either of two
	/// attribute values.
	/// </summary>
	internal override bool MatchesAttributeSelector(DisposableScope scope)
	{
		if (!scope.Origin().Name().Equals(LanvoDex.Actions.PdfNamedAction.DecodeString("", 0)))
		{
			return false;
		}
		if (!SelectorBase.HasAttribute(scope.Origin(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0)))
		{
			return false;
		}
		if (!SelectorBase.AttributeEquals(scope.Origin(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0))
			&& !SelectorBase.AttributeEquals(scope.Origin(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0)))
		{
			return false;
		}
		if (!SelectorBase.HasAttribute(scope.Origin(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0)))
		{
			return false;
		}
		return SelectorBase.AttributeEquals(scope.Origin(), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0), LanvoDex.Actions.PdfNamedAction.DecodeString("", 0));
	}
}
/// <summary>
/// Property whose value is an OriginValue. CreateEmpty hands the base class a blank instance, and
/// DefaultOrigin wraps OriginValue.Default().
/// </summary>
internal class TransformOriginProperty : TypedProperty<OriginValue>
{
	internal TransformOriginProperty(TokenReader name, IList<TokenReader> values)
		: base(PropertyType.TransformOrigin, name, values)
	{
	}

	internal TransformOriginProperty(OriginValue value)
		: base(PropertyType.TransformOrigin, value)
	{
	}

	private TransformOriginProperty()
	{
	}

	internal override OriginValue Header(IList<TokenReader> values)
	{
		// The raw token list is passed to OriginValue unchanged, so all validation happens there.
		return new OriginValue(values);
	}

	protected override TypedProperty<OriginValue> CreateEmpty()
	{
		return new TransformOriginProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TransformOriginProperty DefaultOrigin()
	{
		return new TransformOriginProperty(OriginValue.Default());
	}
}
internal class TabSizeProperty : TypedProperty<FlexBasisValue>
{
	internal TabSizeProperty(TokenReader name, IList<TokenReader> values)
		: base(PropertyType.TabSize, name, values)
	{
	}

	internal TabSizeProperty(FlexBasisValue value)
		: base(PropertyType.TabSize, value)
	{
	}

	private TabSizeProperty()
	{
	}

	internal override FlexBasisValue Header(IList<TokenReader> values)
	{
		// ValueParser2 separates any importance flag, which is stored before validation.
		// Validation can still throw afterwards.
		ValueParser2 parser = new ValueParser2(PropertyName(), values);
		parser.Parse();
		SetImportant(parser.IsImportant());
		CssLength result;
		if (!new LengthParser(true).TryParse(parser.Value(), out result))
		{
			throw new CssParseException(parser.Value());
		}
		// Negative lengths are rejected. A value of -2 throws, while 0 is accepted.
		if (result.Number() < 0f)
		{
			throw new CssParseException(parser.Value());
		}
		return new FlexBasisValue(parser.Value(), result);
	}

	protected override TypedProperty<FlexBasisValue> CreateEmpty()
	{
		return new TabSizeProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TabSizeProperty DefaultTabSize()
	{
		// The default is the unit-less number 8 with an empty source token.
		return new TabSizeProperty(new FlexBasisValue(TokenReader.Empty(), new CssLength(8f, CssUnitType.Number)));
	}
}
internal class PauseBeforeProperty : TypedProperty<FlexBasisValue>
{
	internal PauseBeforeProperty(TokenReader name, IList<TokenReader> values)
		: base(PropertyType.PauseBefore, name, values)
	{
	}

	private PauseBeforeProperty()
	{
	}

	internal PauseBeforeProperty(FlexBasisValue value)
		: base(PropertyType.PauseBefore, value)
	{
	}

	internal override FlexBasisValue Header(IList<TokenReader> values)
	{
		ValueParser2 parser = new ValueParser2(PropertyName(), values);
		CssLength result;
		// A value that LengthParser cannot read is reported through its own token in a
		// CssParseException.
		if (!new LengthParser(true).TryParse(parser.Value(), out result))
		{
			throw new CssParseException(parser.Value());
		}
		return new FlexBasisValue(parser.Value(), result);
	}

	protected override TypedProperty<FlexBasisValue> CreateEmpty()
	{
		return new PauseBeforeProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static PauseBeforeProperty DefaultPauseBefore()
	{
		// The default is the unit-less number 0 with an empty source token.
		return new PauseBeforeProperty(new FlexBasisValue(TokenReader.Empty(), new CssLength(0f, CssUnitType.Number)));
	}
}
