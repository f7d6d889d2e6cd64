/*
 * Turns a tree of CSS tokens into one IPropertyContext that collects rules, style rules,
 * keyframes, font faces, counter styles, namespaces, the charset and errors. A shared table of
 * state transitions, keyed by the current state and the next token's type, picks the kind of
 * at-rule or selector rule being read. ParseTokens then hands the stream to a builder or parser
 * for that rule and applies one more transition on the closing token. Errors are recorded in the
 * context and recovered from by skipping tokens. @import sheets are loaded through the
 * ResourceLoader, parsed recursively by a new parser and merged in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class CssStylesheetParser
{
	/// <summary>
	/// Result of the current Parse call; replaced with a new context on each call.
	/// </summary>
	private IPropertyContext context;

	/// <summary>
	/// Reset to Undefined at the start of each node in ParseNode, so a rule never carries state
	/// across token nodes.
	/// </summary>
	private ParserStateType currentState;

	/// <summary>
	/// Built once and shared by every parser instance.
	/// </summary>
	private static List<StateTransition> transitions;

	/// <summary>
	/// Also passed to nested parsers for imported sheets.
	/// </summary>
	private ResourceLoader resourceLoader;

	public ParserStateType State
	{
		get
		{
			return currentState;
		}
	}

	/// <summary>
	/// Entries are tried in list order and the first one whose TryApply succeeds wins, so an
	/// earlier entry takes precedence over a later one for the same state and token.
	/// </summary>
	private static List<StateTransition> Transitions
	{
		get
		{
			if (transitions == null)
			{
				transitions = new List<StateTransition>();
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.SelectorRule, TokenType.Class, TokenType.Type, TokenType.Universal, TokenType.Attribute, TokenType.Id, TokenType.Pseudo, TokenType.Function));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.PageRule, TokenType.Page));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.MediaRule, TokenType.Media));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.KeyframesRule, TokenType.Keyframes));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.CharsetRule, TokenType.Charset));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.FontFaceRule, TokenType.FontFaceRule));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.CounterStyleRule, TokenType.CounterStyle));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.ImportRule, TokenType.Import));
				transitions.Add(new StateTransition(ParserStateType.Undefined, ParserStateType.NamespaceRule, TokenType.Namespace));
				transitions.Add(new StateTransition(ParserStateType.SelectorRule, ParserStateType.BeginDeclaration, TokenType.LeftCurlyBracket));
				transitions.Add(new StateTransition(ParserStateType.EndDeclaration, ParserStateType.Undefined, TokenType.Comment));
				transitions.Add(new StateTransition(ParserStateType.SelectorRule, ParserStateType.Undefined));
				transitions.Add(new StateTransition(ParserStateType.BeginDeclaration, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				transitions.Add(new StateTransition(ParserStateType.PageRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				transitions.Add(new StateTransition(ParserStateType.MediaRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				transitions.Add(new StateTransition(ParserStateType.KeyframesRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				transitions.Add(new StateTransition(ParserStateType.CharsetRule, ParserStateType.Undefined, TokenType.Semicolon));
				transitions.Add(new StateTransition(ParserStateType.FontFaceRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				transitions.Add(new StateTransition(ParserStateType.CounterStyleRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
				transitions.Add(new StateTransition(ParserStateType.ImportRule, ParserStateType.Undefined, TokenType.Semicolon));
				transitions.Add(new StateTransition(ParserStateType.NamespaceRule, ParserStateType.Undefined, TokenType.Semicolon));
				transitions.Add(new StateTransition(ParserStateType.BeginDeclaration, ParserStateType.Undefined));
				transitions.Add(new StateTransition(ParserStateType.ImportRule, ParserStateType.Undefined));
				// Comment, Cdo and Cdc tokens get a matching transition here; ParseTokens then
				// skips them before any rule handling.
				transitions.Add(StateTransition.Ignore(TokenType.Cdo, TokenType.Cdc, TokenType.Comment));
			}
			return transitions;
		}
	}

	public CssStylesheetParser(ResourceLoader resourceLoader)
	{
		this.resourceLoader = resourceLoader;
	}

	/// <summary>
	/// Each call starts a fresh context, so results from an earlier call are not kept.
	/// </summary>
	public IPropertyContext Parse(TokenNode node)
	{
		context = new IPropertyContext();
		ParseNode(node);
		return context;
	}

	/// <summary>
	/// Returns false and leaves currentState unchanged when no entry accepts the token in the
	/// current state.
	/// </summary>
	private bool ApplyTransition(TokenType tokenType)
	{
		foreach (StateTransition item in Transitions)
		{
			if (item.TryApply(State, tokenType, out var nextState))
			{
				currentState = nextState;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same as the token-type overload, but an unmatched term is also recorded as a CssError in the
	/// context.
	/// </summary>
	private bool ApplyTransition(CssTerm term)
	{
		bool applied = ApplyTransition(term.Type());
		if (!applied)
		{
			context.Errors().Add(new CssError(term));
		}
		return applied;
	}

	/// <summary>
	/// Blocks are walked depth first; only leaf nodes are tokenized and parsed.
	/// </summary>
	private void ParseNode(TokenNode node)
	{
		currentState = ParserStateType.Undefined;
		TokenBlock block = node as TokenBlock;
		if (block != null)
		{
			foreach (TokenNode item in block)
			{
				ParseNode(item);
			}
		}
		else
		{
			ParseTokens(new TokenStream(node));
		}
	}

	private void ParseTokens(TokenStream tokens)
	{
		// Clears any recovery stops left over, so each node starts with rule-level recovery.
		TokenRecovery.Reset(tokens, TokenRecovery.Use.Rules);
		while (tokens.MoveNext(true))
		{
			// A token with no valid transition is logged as an error; everything up to the next
			// right curly bracket is skipped and the Undefined token is tried to leave the broken
			// rule.
			if (!ApplyTransition(tokens.CurrentTerm()))
			{
				tokens.SkipTo(TokenType.RigthCurlyBracket);
				ApplyTransition(TokenType.Undefined);
				continue;
			}
			TokenType tokenType = tokens.CurrentTerm().Type();
			// The transition has already been applied, so these tokens only need to be stepped
			// over.
			if (tokenType == TokenType.Comment || tokenType == TokenType.BadComment || tokenType == TokenType.Cdo || tokenType == TokenType.Cdc)
			{
				continue;
			}
			try
			{
				try
				{
					switch (State)
					{
					case ParserStateType.ImportRule:
					{
						CssTerm importTerm = tokens.CurrentTerm();
						// Limits error recovery to the import's value tokens and its semicolon.
						TokenRecovery.SetStops(tokens, TokenType.Url, TokenType.String, TokenType.S, TokenType.Semicolon);
						if (!tokens.MoveNext(true))
						{
							throw new CssParseException(importTerm);
						}
						TokenType valueType = tokens.CurrentTerm().Type();
						if (valueType != TokenType.String && valueType != TokenType.Url)
						{
							throw new CssParseException(tokens.CurrentTerm());
						}
						CssTerm urlTerm = tokens.CurrentTerm();
						string url;
						if (!new StringValueReader().TryRead(urlTerm, out url))
						{
							throw new CssParseException(tokens.CurrentTerm());
						}
						// If the stream ends right after the URL, nothing is recorded for this
						// import.
						if (tokens.MoveNext(true))
						{
							if (tokens.CurrentTerm().Type() != TokenType.Semicolon)
							{
								throw new CssParseException(tokens.CurrentTerm());
							}
							// @import must come before this sheet's own style rules; rules merged
							// in from earlier imports keep the Import source type and are allowed.
							foreach (StyleRule rule in context.StyleRules())
							{
								if (rule.Selector().FirstTerm().Location().Source().GetSourceType() != TokenNode.SourceType.Import)
								{
									throw new CssParseException(importTerm);
								}
							}
							context.Rules().Add(new ImportRule2(urlTerm));
							if (resourceLoader == null)
							{
								throw new InvalidOperationException(PdfNamedAction.DecryptString("ϠҀԠ֠آܠޠࠠ", 10));
							}
							try
							{
								EncodedText encodedText = resourceLoader.Load(this, new ResourceRequest(url));
								using MemoryStream stream = new MemoryStream(encodedText.Data);
								using StreamReader reader = new StreamReader(stream, encodedText.SourceEncoding);
								string content = reader.ReadToEnd();
								// The new source keeps the parent node and the @import location,
								// so the imported terms report Import as their source type.
								TokenNode source = new StyleSheetSource(url, tokens.Node(), importTerm.Location(), content);
								CssStylesheetParser parser = new CssStylesheetParser(resourceLoader);
								// Any failure while loading or parsing the imported sheet is
								// caught below, and the ImportRule2 added above stays in the
								// rules.
								Merge(parser.Parse(source));
							}
							catch (Exception)
							{
							}
						}
						break;
					}
					case ParserStateType.MediaRule:
						context.Rules().AddRange(new MediaRuleBuilder(context).Build(tokens));
						break;
					case ParserStateType.KeyframesRule:
					{
						CssTerm keyframesTerm = tokens.CurrentTerm();
						Keyframes2 keyframes = new KeyframesBuilder(context).Build(tokens);
						if (keyframes != null)
						{
							context.Keyframes().Add(keyframes);
						}
						else
						{
							throw new CssParseException(keyframesTerm);
						}
						break;
					}
					case ParserStateType.CharsetRule:
					{
						CssTerm charsetTerm = tokens.CurrentTerm();
						// For @charset "utf-8"; the string becomes the charset and the stream
						// moves onto the semicolon. The closing transition below then takes
						// CharsetRule back to Undefined.
						tokens.Expect(TokenMatcher.For(TokenType.String));
						if (!tokens.MoveNext(true))
						{
							throw new CssParseException(charsetTerm);
						}
						if (tokens.CurrentTerm().Type() != TokenType.String)
						{
							throw new CssParseException(tokens.CurrentTerm());
						}
						context.SetCharset(tokens.CurrentTerm().StringValue());
						tokens.Expect(TokenMatcher.For(TokenType.Semicolon));
						tokens.MoveNext();
						break;
					}
					case ParserStateType.FontFaceRule:
					{
						FontFace fontFace = new FontFaceBuilder(context).Build(tokens);
						context.FontFaces().Add(fontFace);
						break;
					}
					case ParserStateType.PageRule:
						context.Rules().Add(new PageRuleBuilder(context).Build(tokens));
						break;
					case ParserStateType.SelectorRule:
					{
						IList<Selector> selectors = new SelectorParser().Parse(tokens);
						// The selector parser stops on the next token, which must be the left
						// curly bracket that moves SelectorRule to BeginDeclaration.
						if (!ApplyTransition(tokens.CurrentTerm()))
						{
							throw new CssParseException(tokens.CurrentTerm());
						}
						IList<CssDeclarationSetter> declarations = new DeclarationParser(context).Parse(tokens);
						// Each selector gets its own StyleRule with the same declarations; "a, b {
						// color: red }" yields two rules, each holding the color declaration.
						foreach (Selector selector in selectors)
						{
							StyleRule rule = new StyleRule(selector);
							rule.Declarations().AddRange(declarations);
							context.StyleRules().Add(rule);
						}
						break;
					}
					case ParserStateType.CounterStyleRule:
					{
						CssTerm counterStyleTerm = tokens.CurrentTerm();
						CounterStyle2 counterStyle = new CounterStyleBuilder().Build(tokens);
						if (counterStyle != null)
						{
							context.CounterStyles().Add(counterStyle);
							break;
						}
						throw new CssParseException(counterStyleTerm);
					}
					case ParserStateType.NamespaceRule:
					{
						string prefix = string.Empty;
						tokens.Expect(TokenMatcher.For(TokenType.Url));
						tokens.Expect(TokenMatcher.For(TokenType.String));
						tokens.Expect(TokenMatcher.For(TokenType.Semicolon));
						tokens.SetState(false);
						tokens.MoveNext(true);
						// The prefix is optional: "@namespace svg 'x';" gives prefix "svg" and uri
						// "x", while "@namespace 'x';" leaves the prefix empty.
						if (tokens.CurrentTerm().Type() == TokenType.Ident || tokens.CurrentTerm().Type() == TokenType.Type)
						{
							prefix = tokens.CurrentTerm().Value();
							tokens.MoveNext(true);
						}
						string uri;
						if (tokens.CurrentTerm().Type() == TokenType.Url)
						{
							uri = new StringValueReader().Read(tokens.CurrentTerm());
						}
						else if (tokens.CurrentTerm().Type() == TokenType.String)
						{
							// String values are stored with their surrounding quotes trimmed;
							// url() values go through StringValueReader.
							uri = tokens.CurrentTerm().Value().Trim('\'', '"');
						}
						else
						{
							throw new CssParseException(tokens.CurrentTerm());
						}
						context.Namespaces().Add(prefix, uri);
						tokens.MoveNext(true);
						break;
					}
					}
					// Applies the rule's closing token, for example a semicolon or
					// RigthCurlyBracket, to return to Undefined; if it does not match, it is
					// recorded as an error.
					ApplyTransition(tokens.CurrentTerm());
				}
				catch (CssParseException ex)
				{
					ErrorLog.Write(ex);
					context.Errors().Add(new CssError(ex.Term()));
					// Recovery depends on the state at the time of the error: it skips to the end
					// of the statement or block and then leaves the rule.
					switch (State)
					{
					case ParserStateType.ImportRule:
						TokenRecovery.SetStops(tokens, TokenType.RigthCurlyBracket, TokenType.Semicolon, TokenType.Ident);
						tokens.SkipTo(TokenType.RigthCurlyBracket, TokenType.Semicolon);
						ApplyTransition(TokenType.Undefined);
						break;
					case ParserStateType.SelectorRule:
					case ParserStateType.PageRule:
					case ParserStateType.BeginDeclaration:
					case ParserStateType.EndDeclaration:
						TokenRecovery.SetStops(tokens, TokenType.RigthCurlyBracket);
						tokens.SkipTo(TokenType.RigthCurlyBracket);
						ApplyTransition(TokenType.Undefined);
						break;
					// Keyframes leave their state on the bracket itself, since KeyframesRule has a
					// RigthCurlyBracket transition.
					case ParserStateType.KeyframesRule:
						TokenRecovery.SetStops(tokens, TokenType.RigthCurlyBracket);
						tokens.SkipTo(TokenType.RigthCurlyBracket);
						ApplyTransition(TokenType.RigthCurlyBracket);
						break;
					// These states need no skipping here; the loop goes on from the current token.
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
				// Runs after every token, success or error, so stops set by one rule never affect
				// the next.
				TokenRecovery.Reset(tokens, TokenRecovery.Use.Rules);
			}
		}
	}

	/// <summary>
	/// Appends the other context's rules, style rules and errors after this context's own entries.
	/// </summary>
	private void Merge(IPropertyContext other)
	{
		foreach (CssRule item in other.Rules())
		{
			context.Rules().Add(item);
		}
		foreach (StyleRule item2 in other.StyleRules())
		{
			context.StyleRules().Add(item2);
		}
		foreach (CssError item3 in other.Errors())
		{
			context.Errors().Add(item3);
		}
	}
}
