/*
 * Parses CSS sources into a StyleSheet by running a token-driven state machine over each source.
 * Parse creates a fresh sheet, and ParseSource walks nested token groups so that every leaf source
 * is parsed by ParseRules into that same sheet. ParseRules moves between states using the shared
 * Transitions table, then hands each at-rule or selector rule to a dedicated parser. It records
 * syntax errors and skips ahead to recover. An @import rule loads its target through the
 * ResourceLoader, parses it with a new StyleSheetParser and merges the result into the current
 * sheet.
 */
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.IO;

internal class StyleSheetParser
{
	/// <summary>
	/// Replaced on every Parse call, so an instance builds one sheet at a time and the nested
	/// parsers that handle imports need their own instances.
	/// </summary>
	private StyleSheet _stylesheet;

	private ParserStateType _state;

	/// <summary>
	/// Built lazily and static, so one table is shared by every parser instance, including the
	/// nested parsers created for imports.
	/// </summary>
	private static List<TransitionEntry> _transitions;

	private ResourceLoader _resourceLoader;

	public StyleSheetParser(ResourceLoader resourceLoader)
	{
		_resourceLoader = resourceLoader;
	}

	public StyleSheet Parse(CssSource source)
	{
		_stylesheet = new StyleSheet();
		ParseSource(source);
		return _stylesheet;
	}

	public ParserStateType State
	{
		get
		{
			return _state;
		}
	}

	/// <summary>
	/// TryTransition takes the first entry whose TryMatch succeeds, so an entry placed earlier wins
	/// over any later entry for the same state and token. For example, in SelectorRule a
	/// LeftCurlyBracket reaches the BeginDeclaration entry before the SelectorRule entry that lists
	/// no tokens.
	/// </summary>
	private static List<TransitionEntry> Transitions
	{
		get
		{
			if (_transitions == null)
			{
				_transitions = new List<TransitionEntry>();
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.SelectorRule, TokenType.Class, TokenType.Type, TokenType.Universal, TokenType.Attribute, TokenType.Id, TokenType.Pseudo, TokenType.Function));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.PageRule, TokenType.Page));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.MediaRule, TokenType.Media));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.KeyframesRule, TokenType.Keyframes));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.CharsetRule, TokenType.Charset));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.FontFaceRule, TokenType.FontFaceRule));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.CounterStyleRule, TokenType.CounterStyle));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.ImportRule, TokenType.Import));
				_transitions.Add(new TransitionEntry(ParserStateType.Undefined, ParserStateType.NamespaceRule, TokenType.Namespace));
				_transitions.Add(new TransitionEntry(ParserStateType.SelectorRule, ParserStateType.BeginDeclaration, TokenType.LeftCurlyBracket));
				_transitions.Add(new TransitionEntry(ParserStateType.EndDeclaration, ParserStateType.Undefined, TokenType.Comment));
				_transitions.Add(new TransitionEntry(ParserStateType.SelectorRule, ParserStateType.Undefined));
				_transitions.Add(new TransitionEntry(ParserStateType.BeginDeclaration, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				_transitions.Add(new TransitionEntry(ParserStateType.PageRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				_transitions.Add(new TransitionEntry(ParserStateType.MediaRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				_transitions.Add(new TransitionEntry(ParserStateType.KeyframesRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				_transitions.Add(new TransitionEntry(ParserStateType.CharsetRule, ParserStateType.Undefined, TokenType.Semicolon));
				_transitions.Add(new TransitionEntry(ParserStateType.FontFaceRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				_transitions.Add(new TransitionEntry(ParserStateType.CounterStyleRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				_transitions.Add(new TransitionEntry(ParserStateType.ImportRule, ParserStateType.Undefined, TokenType.Semicolon));
				_transitions.Add(new TransitionEntry(ParserStateType.NamespaceRule, ParserStateType.Undefined, TokenType.Semicolon));
				_transitions.Add(new TransitionEntry(ParserStateType.BeginDeclaration, ParserStateType.Undefined));
				_transitions.Add(new TransitionEntry(ParserStateType.ImportRule, ParserStateType.Undefined));
				_transitions.Add(TransitionEntry.Skip(TokenType.Cdo, TokenType.Cdc, TokenType.Comment));
			}
			return _transitions;
		}
	}

	/// <summary>
	/// Returns false and leaves the state unchanged when no entry matches the current state and
	/// token.
	/// </summary>
	private bool TryTransition(TokenType tokenType)
	{
		foreach (TransitionEntry entry in Transitions)
		{
			ParserStateType nextState;
			if (entry.TryMatch(State, tokenType, out nextState))
			{
				_state = nextState;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The same lookup as the TokenType overload, but a failed match also adds a ParseError for the
	/// node to the sheet.
	/// </summary>
	private bool TryTransition(BlockNode node)
	{
		bool result = TryTransition(node.GetTokenType());
		if (!result)
		{
			_stylesheet.Errors().Add(new ParseError(node));
		}
		return result;
	}

	/// <summary>
	/// The state is reset to Undefined on entry, so each leaf source starts at rule level, even if
	/// an earlier source ended inside a rule.
	/// </summary>
	private void ParseSource(CssSource source)
	{
		_state = ParserStateType.Undefined;
		TokenGroup group = source as TokenGroup;
		if (group == null)
		{
			ParseRules(new TokenStream(source));
			return;
		}
		foreach (CssSource child in group)
		{
			ParseSource(child);
		}
	}

	/// <summary>
	/// Each pass begins on a token that must move the state machine out of the current state. The
	/// state-specific parser then consumes the rule, and the transition at the end of the pass
	/// returns to rule level before tokens.Next advances.
	/// </summary>
	private void ParseRules(TokenStream tokens)
	{
		// Every rule starts in Rules recovery mode; the finally block restores it after any case
		// that widened it with ErrorRecovery.Allow.
		ErrorRecovery.Configure(tokens, ErrorRecovery.Use.Rules);
		if (!tokens.Next(true))
		{
			return;
		}
		do
		{
			// A token with no transition has already been logged as a ParseError, and parsing
			// resumes after the next right curly bracket. The continue jumps to the while
			// condition, which steps past that bracket.
			if (!TryTransition(tokens.Current()))
			{
				tokens.SkipTo(TokenType.RigthCurlyBracket);
				TryTransition(TokenType.Undefined);
				continue;
			}
			// These tokens have only passed through the Skip entry, so there is no rule to parse.
			if (TokenType.Comment == tokens.Current().GetTokenType()
				|| TokenType.BadComment == tokens.Current().GetTokenType()
				|| TokenType.Cdo == tokens.Current().GetTokenType()
				|| TokenType.Cdc == tokens.Current().GetTokenType())
			{
				continue;
			}
			try
			{
				try
				{
					switch (State)
					{
					case ParserStateType.SelectorRule:
					{
						// The selector parser stops on the token after the selector list, which
						// must transition from SelectorRule, normally a LeftCurlyBracket into
						// BeginDeclaration.
						IList<RuleItem> selectors = new SelectorParser().ParseSelectors(tokens);
						if (!TryTransition(tokens.Current()))
						{
							throw new CssSyntaxException(tokens.Current());
						}
						IList<PropertyContainer> properties = new CharsetParser(_stylesheet).Parse(tokens);
						// The declaration block is parsed once and its properties are added to
						// each selector. For "a, b { color: red }" this yields two
						// StyleDeclarations holding the same property items.
						foreach (RuleItem selector in selectors)
						{
							StyleDeclaration declaration = new StyleDeclaration(selector);
							declaration.Properties().AddRange(properties);
							_stylesheet.Declarations().Add(declaration);
						}
						break;
					}
					case ParserStateType.PageRule:
						_stylesheet.Rules().Add(new PageRuleParser(_stylesheet).Parse(tokens));
						break;
					case ParserStateType.MediaRule:
						_stylesheet.Rules().AddRange(new MediaQueryParser(_stylesheet).Parse(tokens));
						break;
					case ParserStateType.ImportRule:
					{
						BlockNode importNode = tokens.Current();
						ErrorRecovery.Allow(tokens, TokenType.Url, TokenType.String, TokenType.S, TokenType.Semicolon);
						if (!tokens.Next(true))
						{
							throw new CssSyntaxException(importNode);
						}
						TokenType tokenType = tokens.Current().GetTokenType();
						if (tokenType != TokenType.String && tokenType != TokenType.Url)
						{
							throw new CssSyntaxException(tokens.Current());
						}
						BlockNode urlNode = tokens.Current();
						string url;
						if (!new ValueReader2().TryReadUrl(urlNode, out url))
						{
							throw new CssSyntaxException(tokens.Current());
						}
						// At end of input after the URL, nothing is recorded for the import.
						if (tokens.Next(true))
						{
							if (tokens.Current().GetTokenType() != TokenType.Semicolon)
							{
								throw new CssSyntaxException(tokens.Current());
							}
							// An import is rejected once the sheet holds any declaration whose
							// first token comes from a non-import source, so @import must come
							// before ordinary rules.
							foreach (StyleDeclaration declaration in _stylesheet.Declarations())
							{
								if (declaration.Rule().FirstToken().Position().Source().GetSourceType() != CssSource.SourceType.Import)
								{
									throw new CssSyntaxException(importNode);
								}
							}
							_stylesheet.Rules().Add(new NamespaceRuleBuilder(urlNode));
							if (_resourceLoader == null)
							{
								throw new InvalidOperationException();
							}
							// Errors from loading, decoding or parsing the imported text are
							// caught and dropped, so a failed import adds nothing. Only the syntax
							// errors above are reported.
							try
							{
								ResourceContent content = _resourceLoader.Load(this, new ResourceRequest(url));
								using (MemoryStream stream = new MemoryStream(content.GetBytes()))
								{
									using (StreamReader reader = new StreamReader(stream, content.GetEncoding()))
									{
										string text = reader.ReadToEnd();
										// The imported input records the URL, the importing source
										// and the @import position, so its tokens report a source
										// of Import type. This lets declarations merged from it
										// pass the ordering check above.
										CssSource importedSource = new CssInput(url, tokens.Source(), importNode.Position(), text);
										StyleSheetParser importParser = new StyleSheetParser(_resourceLoader);
										Merge(importParser.Parse(importedSource));
									}
								}
							}
							catch (Exception)
							{
							}
						}
						break;
					}
					case ParserStateType.KeyframesRule:
					{
						BlockNode keyframesNode = tokens.Current();
						KeyframeSet keyframes = new KeyframesParser(_stylesheet).Parse(tokens);
						if (keyframes == null)
						{
							throw new CssSyntaxException(keyframesNode);
						}
						_stylesheet.Keyframes().Add(keyframes);
						break;
					}
					case ParserStateType.CharsetRule:
					{
						BlockNode charsetNode = tokens.Current();
						// Expect is called before each advance to mark the token type that must
						// follow: a string, then a semicolon.
						tokens.Expect(TokenMatcher.Of(TokenType.String));
						if (!tokens.Next(true))
						{
							throw new CssSyntaxException(charsetNode);
						}
						if (tokens.Current().GetTokenType() != TokenType.String)
						{
							throw new CssSyntaxException(tokens.Current());
						}
						_stylesheet.SetCharset(tokens.Current().StringValue());
						tokens.Expect(TokenMatcher.Of(TokenType.Semicolon));
						// The current token is then the expected semicolon, which the transition
						// below uses to leave CharsetRule.
						tokens.MoveNext();
						break;
					}
					case ParserStateType.FontFaceRule:
					{
						FontFaceDefinition fontFace = new FontFaceParser(_stylesheet).Parse(tokens);
						_stylesheet.FontFaces().Add(fontFace);
						break;
					}
					case ParserStateType.CounterStyleRule:
					{
						BlockNode counterStyleNode = tokens.Current();
						CounterStyleDef counterStyle = new CounterStyleParser().Parse(tokens);
						if (counterStyle == null)
						{
							throw new CssSyntaxException(counterStyleNode);
						}
						_stylesheet.CounterStyles().Add(counterStyle);
						break;
					}
					case ParserStateType.BeginDeclaration:
					case ParserStateType.EndDeclaration:
						break;
					case ParserStateType.NamespaceRule:
					{
						string prefix = string.Empty;
						tokens.Expect(TokenMatcher.Of(TokenType.Url));
						tokens.Expect(TokenMatcher.Of(TokenType.String));
						tokens.Expect(TokenMatcher.Of(TokenType.Semicolon));
						// An optional prefix (Ident or Type) may come first, followed by a URL or
						// a quoted string.
						tokens.Configure(false);
						tokens.Next(true);
						if (tokens.Current().GetTokenType() == TokenType.Ident || tokens.Current().GetTokenType() == TokenType.Type)
						{
							prefix = tokens.Current().Text();
							tokens.Next(true);
						}
						string uri;
						if (tokens.Current().GetTokenType() == TokenType.Url)
						{
							uri = new ValueReader2().ReadUrl(tokens.Current());
						}
						else if (tokens.Current().GetTokenType() == TokenType.String)
						{
							// Quote characters of either kind are trimmed from both ends, so "ns"
							// or 'ns' both give ns.
							uri = tokens.Current().Text().Trim('\'', '"');
						}
						else
						{
							throw new CssSyntaxException(tokens.Current());
						}
						// With no prefix, the namespace is stored under an empty-string prefix.
						_stylesheet.Namespaces().Add(prefix, uri);
						// The parser moves onto the token after the URI so that the transition
						// below can leave NamespaceRule on the semicolon.
						tokens.Next(true);
						break;
					}
					default:
						break;
					}
					// This returns to Undefined on the rule's closing token; a failure is added to
					// Errors by the BlockNode overload.
					TryTransition(tokens.Current());
				}
				catch (CssSyntaxException ex)
				{
					ErrorLog.Write(ex);
					_stylesheet.Errors().Add(new ParseError(ex.Node()));
					// Recovery depends on the state where the error occurred. Import skips to the
					// next right curly bracket or semicolon; selector, page and declaration states
					// skip to the next right curly bracket. For MediaRule, CharsetRule,
					// FontFaceRule and CounterStyleRule, nothing is skipped and the state is kept.
					switch (State)
					{
					case ParserStateType.ImportRule:
						ErrorRecovery.Allow(tokens, TokenType.RigthCurlyBracket, TokenType.Semicolon, TokenType.Ident);
						tokens.SkipTo(TokenType.RigthCurlyBracket, TokenType.Semicolon);
						TryTransition(TokenType.Undefined);
						break;
					case ParserStateType.SelectorRule:
					case ParserStateType.PageRule:
					case ParserStateType.BeginDeclaration:
					case ParserStateType.EndDeclaration:
						ErrorRecovery.Allow(tokens, TokenType.RigthCurlyBracket);
						tokens.SkipTo(TokenType.RigthCurlyBracket);
						TryTransition(TokenType.Undefined);
						break;
					case ParserStateType.KeyframesRule:
						ErrorRecovery.Allow(tokens, TokenType.RigthCurlyBracket);
						tokens.SkipTo(TokenType.RigthCurlyBracket);
						// After the skip, a RigthCurlyBracket closes KeyframesRule through its
						// table entry.
						TryTransition(TokenType.RigthCurlyBracket);
						break;
					case ParserStateType.MediaRule:
					case ParserStateType.CharsetRule:
					case ParserStateType.FontFaceRule:
					case ParserStateType.CounterStyleRule:
						break;
					}
				}
			}
			finally
			{
				ErrorRecovery.Configure(tokens, ErrorRecovery.Use.Rules);
			}
		}
		while (tokens.Next(true));
	}

	/// <summary>
	/// Only rules, errors and declarations are copied from the imported sheet, appended after the
	/// current sheet's entries; its keyframes, font faces, counter styles, namespaces and charset
	/// are not copied.
	/// </summary>
	private void Merge(StyleSheet imported)
	{
		foreach (StyleRule rule in imported.Rules())
		{
			_stylesheet.Rules().Add(rule);
		}
		foreach (ParseError error in imported.Errors())
		{
			_stylesheet.Errors().Add(error);
		}
		foreach (StyleDeclaration declaration in imported.Declarations())
		{
			_stylesheet.Declarations().Add(declaration);
		}
	}
}
