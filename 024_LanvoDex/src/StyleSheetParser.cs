/*
 * Parses CSS source into a CssParent with a table-driven state machine. Each top-level token is
 * matched against a static list of transition rules, and the resulting state picks which
 * sub-parser consumes the at-rule or rule set. A final transition on the token that is left
 * current then moves the machine back out. The sheet being built and the state are instance fields
 * that Parse resets, so one instance builds one sheet at a time. Tokens that match no rule, and
 * the targets of CssParseException, are recorded on the sheet and parsing goes on. Import rules
 * fetch the referenced text through the IObjectSink, parse it with a fresh parser and merge the
 * result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class StyleSheetParser
{
    /// <summary>
    /// Sheet being filled. Parse replaces it on each call, and every case in ParseStream writes
    /// into it.
    /// </summary>
    private CssParent styleSheet;
    /// <summary>
    /// Current machine state. ParseSource sets it to Undefined, and after that only the
    /// TryTransition(TokenType) overload assigns it.
    /// </summary>
    private ParserStateType state;
    /// <summary>
    /// Built lazily on first use and shared by all instances.
    /// </summary>
    private static List<TransitionRule> transitions;
    /// <summary>
    /// Needed only by the import case. A null sink is accepted here, but the first import rule then
    /// throws InvalidOperationException.
    /// </summary>
    private IObjectSink objectSink;
    public StyleSheetParser(IObjectSink sink)
    {
        this.objectSink = sink;
    }

    /// <summary>
    /// Returns a new sheet on every call, filled from the source. Errors found in the CSS are
    /// recorded on the sheet rather than thrown, except what escapes ParseStream, such as the
    /// missing-sink InvalidOperationException.
    /// </summary>
    public CssParent Parse(sprἿ source)
    {
        styleSheet = new CssParent();
        this.ParseSource(source);
        return styleSheet;
    }

    public ParserStateType CurrentState
    {
        get
        {
            return state;
        }
    }

    /// <summary>
    /// TryTransition scans these rules in list order and takes the first match, so the order of the
    /// entries decides which rule wins when two could apply.
    /// </summary>
    private static List<TransitionRule> Transitions
    {
        get
        {
            if (transitions == null)
            {
                transitions = new List<TransitionRule>();
                // Every token type that can begin a selector enters SelectorRule from Undefined.
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.SelectorRule, TokenType.Class, TokenType.Type, TokenType.Universal, TokenType.Attribute, TokenType.Id, TokenType.Pseudo, TokenType.Function));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.PageRule, TokenType.Page));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.MediaRule, TokenType.Media));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.KeyframesRule, TokenType.Keyframes));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.CharsetRule, TokenType.Charset));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.FontFaceRule, TokenType.FontFaceRule));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.CounterStyleRule, TokenType.CounterStyle));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.ImportRule, TokenType.Import));
                transitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.NamespaceRule, TokenType.Namespace));
                // The SelectorRule case depends on this rule: after ParseSelectorList, it treats a
                // failed transition on the current token as a missing opening brace.
                transitions.Add(new TransitionRule(ParserStateType.SelectorRule, ParserStateType.BeginDeclaration, TokenType.LeftCurlyBracket));
                transitions.Add(new TransitionRule(ParserStateType.EndDeclaration, ParserStateType.Undefined, TokenType.Comment));
                transitions.Add(new TransitionRule(ParserStateType.SelectorRule, ParserStateType.Undefined));
                // Block-style rules return to Undefined on a closing brace, and statement-style
                // rules (charset, import, namespace) on a semicolon.
                transitions.Add(new TransitionRule(ParserStateType.BeginDeclaration, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
                transitions.Add(new TransitionRule(ParserStateType.PageRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
                transitions.Add(new TransitionRule(ParserStateType.MediaRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
                transitions.Add(new TransitionRule(ParserStateType.KeyframesRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
                transitions.Add(new TransitionRule(ParserStateType.CharsetRule, ParserStateType.Undefined, TokenType.Semicolon));
                transitions.Add(new TransitionRule(ParserStateType.FontFaceRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
                transitions.Add(new TransitionRule(ParserStateType.CounterStyleRule, ParserStateType.Undefined, TokenType.RigthCurlyBracket));
                transitions.Add(new TransitionRule(ParserStateType.ImportRule, ParserStateType.Undefined, TokenType.Semicolon));
                transitions.Add(new TransitionRule(ParserStateType.NamespaceRule, ParserStateType.Undefined, TokenType.Semicolon));
                transitions.Add(new TransitionRule(ParserStateType.BeginDeclaration, ParserStateType.Undefined));
                transitions.Add(new TransitionRule(ParserStateType.ImportRule, ParserStateType.Undefined));
                // Built from the same Cdo, Cdc and Comment types that ParseStream skips once their
                // transition succeeds.
                transitions.Add(TransitionRule.ᜀ(TokenType.Cdo, TokenType.Cdc, TokenType.Comment));
            }

            return transitions;
        }
    }

    /// <summary>
    /// Assigns the new state only on the first matching rule. On a miss the state is left unchanged
    /// and false is returned.
    /// </summary>
    private bool TryTransition(TokenType tokenType)
    {
        ParserStateType newState;
        bool result = false;

        foreach (TransitionRule rec in Transitions)
        {
            if (rec.ᜀ(CurrentState, tokenType, out newState))
            {
                state = newState;
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Same as the TokenType overload, but on a miss it also adds an entry built from the token to
    /// the sheet's ᜃ() collection, the same collection the CssParseException handler and Merge
    /// feed.
    /// </summary>
    private bool TryTransition(TokenReader token)
    {
        bool result = this.TryTransition(token.ᜅ());
        if (!result)
        {
            styleSheet.ᜃ().ᜀ(new sprề(token));
        }

        return result;
    }

    /// <summary>
    /// For a CssValueList, each child is parsed in turn into the same sheet, and each recursive
    /// call resets the state to Undefined, so no rule carries over between children.
    /// </summary>
    private void ParseSource(sprἿ source)
    {
        state = ParserStateType.Undefined;
        CssValueList containerNode = source as CssValueList;
        if (containerNode != null)
        {
            foreach (sprἿ node in containerNode)
            {
                this.ParseSource(node);
            }
        }
        else
        {
            // Any other source is tokenized and parsed directly.
            this.ParseStream(new TokenStream(source));
        }
    }

    private void ParseStream(TokenStream stream)
    {
        // Also run in the finally block after each token that reaches the switch.
        sprἎ.ReadRules(stream, sprἎ.Use.Rules);
        // A source whose first call to ᜁ(true) returns false produces an empty sheet.
        if (!stream.ᜁ(true))
        {
            return;
        }

        do
        {
            // The failed token has already been recorded by the TokenReader overload. This branch
            // and the skip below are outside the try, so the finally block does not run for them.
            if (!this.TryTransition(stream.ᜃ()))
            {
                stream.ᜀ(TokenType.RigthCurlyBracket);
                this.TryTransition(TokenType.Undefined);
                continue;
            }

            // Comment-like tokens are dropped only after their transition succeeded, so they never
            // reach the switch.
            TokenType currentType = stream.ᜃ().ᜅ();
            if (currentType == TokenType.Comment || currentType == TokenType.BadComment || currentType == TokenType.Cdo || currentType == TokenType.Cdc)
            {
                continue;
            }

            try
            {
                try
                {
                    // On entry to each case, the current token is the one that caused the
                    // transition, which is why several cases keep it for error reporting.
                    ParserStateType currentState = CurrentState;
                    switch (currentState)
                    {
                        case ParserStateType.ImportRule:
                            {
                                var currentToken = stream.ᜃ();
                                // The URL or string must be followed by a semicolon. If the stream
                                // ends right after the URL, the break skips adding the directive.
                                sprἎ.ExpectTokens(stream, TokenType.Url, TokenType.String, TokenType.S, TokenType.Semicolon);
                                if (!stream.ᜁ(true)) throw new CssParseException(currentToken);

                                TokenType valueType = stream.ᜃ().ᜅ();
                                if (valueType != TokenType.String && valueType != TokenType.Url)
                                {
                                    throw new CssParseException(stream.ᜃ());
                                }

                                var token = stream.ᜃ();
                                string referenceUri;
                                if (!new UrlValueParser().TryParse(token, out referenceUri))
                                {
                                    throw new CssParseException(stream.ᜃ());
                                }

                                if (!stream.ᜁ(true))
                                {
                                    break;
                                }

                                if (stream.ᜃ().ᜅ() != TokenType.Semicolon)
                                {
                                    throw new CssParseException(stream.ᜃ());
                                }

                                // Import rules must come before local rule sets. Any item already
                                // in the sheet whose source type is not Import raises the error at
                                // the import token, while items merged from imported sheets pass.
                                foreach (ItemType item in styleSheet.ᜂ())
                                {
                                    if (item.Parent.ᜆ().ᜂ().ᜂ().ᜀ() != sprἿ.SourceType.Import)
                                    {
                                        throw new CssParseException(currentToken);
                                    }
                                }

                                // The directive is added before the sink check, so it stays in the
                                // sheet even when the missing sink then throws.
                                var directive = new ImportDirective(token);
                                styleSheet.ᜁ().Add(directive);

                                // InvalidOperationException is not caught by the CssParseException
                                // handler below and propagates out of Parse. The finally block
                                // still runs first.
                                if (objectSink == null)
                                {
                                    throw new InvalidOperationException(PdfNamedAction.DecodeString("", 9));
                                }

                                try
                                {
                                    // The sink resolves the URI through a FontKey, and the
                                    // provider it returns supplies the stream bytes and the reader
                                    // setting used below.
                                    var stylesheetProvider = objectSink.ᜀ(this, new FontKey(referenceUri));
                                    using (var memory = new MemoryStream(stylesheetProvider.ᜁ()))
                                    {
                                        var reader = new StreamReader(memory, stylesheetProvider.ᜂ());
                                        var source = reader.ReadToEnd();
                                        var sourceObject = new StyleSheetSource(referenceUri, stream.ᜂ(), currentToken.ᜂ(), source);
                                        // A separate parser is needed because Parse would replace
                                        // this instance's styleSheet and reset its state. It
                                        // shares the same sink, so nested imports resolve the same
                                        // way.
                                        var parser = new StyleSheetParser(objectSink);
                                        var importedSheet = parser.Parse(sourceObject);
                                        this.Merge(importedSheet);
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                break;
                            }
                        case ParserStateType.KeyframesRule:
                            {
                                var token = stream.ᜃ();
                                // A null result is reported at the keyframes token itself.
                                var keyframes = new spr⃕(styleSheet).ᜀ(stream);
                                if (keyframes == null)
                                {
                                    throw new CssParseException(token);
                                }

                                styleSheet.ᜀ().ᜀ(keyframes);
                                break;
                            }
                        case ParserStateType.MediaRule:
                            {
                                // The collector may return several rules, and all of them are
                                // appended to the sheet's rule list.
                                styleSheet.ᜁ().AddRange(new MediaRuleCollector(styleSheet).ParseRules(stream));
                                break;
                            }
                        case ParserStateType.SelectorRule:
                            {
                                // After the list, the current token must move SelectorRule to
                                // BeginDeclaration through the brace rule.
                                var selectors = new DeclarationParser2().ParseSelectorList(stream);
                                if (!this.TryTransition(stream.ᜃ()))
                                {
                                    throw new CssParseException(stream.ᜃ());
                                }

                                // Declarations are parsed once and the same result is given to one
                                // item per selector. For example, a rule with two comma-separated
                                // selectors adds two items carrying these declarations.
                                var declarations = new DeclarationParser(styleSheet).ParseDeclarations(stream);
                                foreach (SelectorBase selector in selectors)
                                {
                                    var item = new ItemType(selector);
                                    item.Element.ᜀ(declarations);
                                    styleSheet.ᜂ().ᜀ(item);
                                }

                                break;
                            }
                        case ParserStateType.CharsetRule:
                            {
                                var token = stream.ᜃ();
                                // A String token is required after the keyword. Its value is
                                // stored on the sheet, and then the stream moves on past the
                                // semicolon pattern.
                                stream.ᜀ(TokenPattern.ForType(TokenType.String));
                                if (!stream.ᜁ(true))
                                {
                                    throw new CssParseException(token);
                                }

                                if (stream.ᜃ().ᜅ() != TokenType.String)
                                {
                                    throw new CssParseException(stream.ᜃ());
                                }

                                styleSheet.ᜀ(stream.ᜃ().ᜆ());
                                stream.ᜀ(TokenPattern.ForType(TokenType.Semicolon));
                                stream.MoveNext();
                                break;
                            }
                        case ParserStateType.FontFaceRule:
                            {
                                // Unlike keyframes and counter-style, the result is added without
                                // a null check.
                                var rule = new sprᮭ(styleSheet).ᜀ(stream);
                                styleSheet.ᜈ().Add(rule);
                                break;
                            }
                        case ParserStateType.PageRule:
                            {
                                styleSheet.ᜁ().Add(new PageRuleParser(styleSheet).ᜁ(stream));
                                break;
                            }
                        case ParserStateType.CounterStyleRule:
                            {
                                var token = stream.ᜃ();
                                var counterStyle = new CounterStyleParser().ParseCounterStyleRule(stream);
                                if (counterStyle == null)
                                {
                                    throw new CssParseException(token);
                                }

                                styleSheet.ᜄ().ᜀ(counterStyle);
                                break;
                            }
                        case ParserStateType.NamespaceRule:
                            {
                                // The prefix stays string.Empty when no Ident or Type token comes
                                // before the URI.
                                var prefix = string.Empty;
                                stream.ᜀ(TokenPattern.ForType(TokenType.Url));
                                stream.ᜀ(TokenPattern.ForType(TokenType.String));
                                stream.ᜀ(TokenPattern.ForType(TokenType.Semicolon));
                                stream.ᜀ(false);
                                stream.ᜁ(true);

                                TokenType prefixType = stream.ᜃ().ᜅ();
                                if (prefixType == TokenType.Ident || prefixType == TokenType.Type)
                                {
                                    prefix = stream.ᜃ().ᜄ();
                                    stream.ᜁ(true);
                                }

                                string namespaceUri;
                                switch (stream.ᜃ().ᜅ())
                                {
                                    case TokenType.Url:
                                        {
                                            namespaceUri = new UrlValueParser().Parse(stream.ᜃ());
                                        }
                                        break;
                                    case TokenType.String:
                                        {
                                            // Trim removes every leading and trailing quote
                                            // character of either kind. For example, a token
                                            // written as "abc" gives abc.
                                            namespaceUri = stream.ᜃ().ᜄ().Trim('\'', '"');
                                        }
                                        break;
                                    default:
                                        {
                                            throw new CssParseException(stream.ᜃ());
                                        }
                                }

                                styleSheet.ᜇ().ᜀ(prefix, namespaceUri);
                                stream.ᜁ(true);
                                break;
                            }
                        default:
                            break;
                    }

                    // Moves the machine back out with the token the case left current, for example
                    // from ImportRule to Undefined on the semicolon. A miss is recorded by this
                    // overload.
                    this.TryTransition(stream.ᜃ());
                }
                catch (CssParseException currentException)
                {
                    sprỚ.Rethrow(currentException);
                    // The exception's target token is recorded before recovery.
                    styleSheet.ᜃ().ᜀ(new sprề(currentException.Target));
                    var errorState = CurrentState;
                    switch (errorState)
                    {
                        // Each recovery advances the stream to a closing token and transitions, so
                        // parsing resumes at the next rule. States without a case here, such as
                        // MediaRule, NamespaceRule, CharsetRule, FontFaceRule and
                        // CounterStyleRule, keep their current state.
                        case ParserStateType.ImportRule:
                            {
                                sprἎ.ExpectTokens(stream, TokenType.RigthCurlyBracket, TokenType.Semicolon, TokenType.Ident);
                                stream.ᜀ(TokenType.RigthCurlyBracket, TokenType.Semicolon);
                                this.TryTransition(TokenType.Undefined);
                            }
                            break;
                        case ParserStateType.KeyframesRule:
                            {
                                sprἎ.ExpectTokens(stream, TokenType.RigthCurlyBracket);
                                stream.ᜀ(TokenType.RigthCurlyBracket);
                                // Uses the closing-brace token rather than Undefined, so it
                                // matches the KeyframesRule to Undefined rule in the table.
                                this.TryTransition(TokenType.RigthCurlyBracket);
                            }
                            break;
                        case ParserStateType.SelectorRule:
                        case ParserStateType.PageRule:
                        case ParserStateType.BeginDeclaration:
                        case ParserStateType.EndDeclaration:
                            {
                                sprἎ.ExpectTokens(stream, TokenType.RigthCurlyBracket);
                                stream.ᜀ(TokenType.RigthCurlyBracket);
                                this.TryTransition(TokenType.Undefined);
                            }
                            break;
                    }
                }
            }
            finally
            {
                sprἎ.ReadRules(stream, sprἎ.Use.Rules);
            }
        }
        while (stream.ᜁ(true));
    }

    /// <summary>
    /// Copies three collections from the imported sheet, in order: rules (including its import
    /// directives), recorded entries and items. Its keyframes, font-face, counter-style, namespace
    /// and charset data are not copied.
    /// </summary>
    private void Merge(CssParent other)
    {
        foreach (var rule in other.ᜁ())
        {
            styleSheet.ᜁ().Add(rule);
        }

        foreach (var error in other.ᜃ())
        {
            styleSheet.ᜃ().ᜀ(error);
        }

        // Items copied here keep their own source, so the import-order check in ParseStream can
        // tell them apart from this sheet's own rule sets.
        foreach (var item in other.ᜂ())
        {
            styleSheet.ᜂ().ᜀ(item);
        }
    }
}
