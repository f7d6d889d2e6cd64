/*
 * Builds a DocumentModel from a CSS source, or from a nested list of sources, by moving a
 * tokenizer through a small state machine. Parse creates a fresh model, and ParseSource walks
 * StyleSourceList entries recursively, handing each leaf source to ParseTokens. For every token,
 * ParseTokens asks the shared transition table for the next state. It then dispatches on that
 * state to a rule-specific reader that consumes tokens and adds results to the model. Unexpected
 * tokens become ParseError entries, and the tokenizer is skipped forward according to the state
 * that failed. Imported sheets are parsed by a child parser and merged back into the model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.General.Paper.Css.Parser;

internal class CssParser
{
    /// <summary>
    /// Model being filled by the current Parse call; every ParseTokens step and Merge write into
    /// it, and Parse replaces it on each call.
    /// </summary>
    private DocumentModel _styleSheet;
    /// <summary>
    /// Current state of the machine; only TryTransition changes it after ParseSource resets it, and
    /// the switch in ParseTokens reads it to pick a rule reader.
    /// </summary>
    private LanvoDex.General.Paper.Css.Parser.ParserStateType _state;
    /// <summary>
    /// Transition table shared by all instances, built on first access by StateTransitions.
    /// </summary>
    private static List<TransitionRule> _stateTransitions;
    private DocumentHost fileResolver;

    public CssParser(DocumentHost A_0)
    {
        this.fileResolver = A_0;
    }

    /// <summary>
    /// Starts a new model on each call, so results from an earlier call are never mixed into this
    /// one.
    /// </summary>
    public DocumentModel Parse(CssSource ext)
    {
        _styleSheet = new DocumentModel();

        this.ParseSource(ext);

        return _styleSheet;
    }

    public LanvoDex.General.Paper.Css.Parser.ParserStateType State
    {
        get
        {
            return this._state;
        }
    }

    /// <summary>
    /// Lazily fills the table in a fixed order; TryTransition takes the first rule that matches, so
    /// a rule placed earlier wins over a later one for the same state and token.
    /// </summary>
    private static List<TransitionRule> StateTransitions
    {
        get
        {
            if (CssParser._stateTransitions == null)
            {
                CssParser._stateTransitions = new List<TransitionRule>();

                // From the top level, any simple-selector token opens a style rule, and each
                // at-keyword token opens its own rule state.
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.SelectorRule,
                    new TokenType[] { TokenType.Class, TokenType.Type, TokenType.Universal, 
                        TokenType.Attribute, TokenType.Id, TokenType.Pseudo, TokenType.Function }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.PageRule,
                    new TokenType[] { TokenType.Page }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.MediaRule,
                    new TokenType[] { TokenType.Media }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.KeyframesRule,
                    new TokenType[] { TokenType.Keyframes }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.CharsetRule,
                    new TokenType[] { TokenType.Charset }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.FontFaceRule,
                    new TokenType[] { TokenType.FontFaceRule }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.CounterStyleRule,
                    new TokenType[] { TokenType.CounterStyle }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.ImportRule,
                    new TokenType[] { TokenType.Import }));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.Undefined, ParserStateType.NamespaceRule,
                    new TokenType[] { TokenType.Namespace }));

                // An opening brace after the selectors enters the declaration block; the
                // SelectorRule case depends on this to continue into DeclarationParser.
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.SelectorRule, ParserStateType.BeginDeclaration,
                    new TokenType[] { TokenType.LeftCurlyBracket }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.EndDeclaration, ParserStateType.Undefined,
                    new TokenType[] { TokenType.Comment }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.SelectorRule, ParserStateType.Undefined,
                    new TokenType[] { }));

                // A closing brace ends a block-shaped rule and returns to top level, while
                // charset, import and namespace rules end on a semicolon instead.
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.BeginDeclaration, ParserStateType.Undefined,
                    new TokenType[] { TokenType.RigthCurlyBracket }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.PageRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.RigthCurlyBracket }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.MediaRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.RigthCurlyBracket }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.KeyframesRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.RigthCurlyBracket }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.CharsetRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.Semicolon }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.FontFaceRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.RigthCurlyBracket }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.CounterStyleRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.RigthCurlyBracket }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.ImportRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.Semicolon }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.NamespaceRule, ParserStateType.Undefined,
                    new TokenType[] { TokenType.Semicolon }));

                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.BeginDeclaration, ParserStateType.Undefined, new TokenType[0]));
                CssParser._stateTransitions.Add(new TransitionRule(ParserStateType.ImportRule, ParserStateType.Undefined, new TokenType[0]));

                // Built with AnyState for comment, CDO and CDC tokens, so that ParseTokens can
                // accept and then skip them.
                CssParser._stateTransitions.Add(TransitionRule.AnyState(new TokenType[]{ TokenType.Cdo, TokenType.Cdc, TokenType.Comment }));
            }

            return CssParser._stateTransitions;
        }
    }

    /// <summary>
    /// Scans the table in list order and moves to the first matching rule's target state; on no
    /// match it returns false and leaves the state unchanged.
    /// </summary>
    private bool TryTransition(LanvoDex.General.Paper.Css.Parser.TokenType A_0)
    {
        foreach (var transition in CssParser.StateTransitions)
        {
            LanvoDex.General.Paper.Css.Parser.ParserStateType parserState;

            if (transition.TryMatch(this.State, A_0, out parserState))
            {
                this._state = parserState;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same lookup as the TokenType overload, but a failed match also records the token as a
    /// ParseError in the model.
    /// </summary>
    private bool TryTransition(CssToken A_0)
    {
        bool result = this.TryTransition(A_0.Type);

        if (!result)
        {
            _styleSheet.Config.Add(new ParseError(A_0));
        }

        return result;
    }

    /// <summary>
    /// Resets the state to Undefined for every source, so each nested or leaf source starts parsing
    /// at top level.
    /// </summary>
    private void ParseSource(CssSource A_0)
    {
        this._state = LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined;

        if (A_0 is StyleSourceList)
        {
            // internal CSS or link to CSS.
            var cssFile = A_0 as StyleSourceList;
            // Entries are parsed in list order into the same model, so rules from earlier sources
            // come first.
            foreach (CssSource rule in cssFile)
            {
                this.ParseSource(rule);
            }
            return;
        }

        // internal style element.
        this.ParseTokens(new CssTokenizer(A_0));
    }

    /// <summary>
    /// Main loop. Each pass looks at one token: it transitions the state, skips trivia, runs the
    /// reader for the new state, and then transitions again on the token the reader stopped at.
    /// </summary>
    private void ParseTokens(CssTokenizer A_0)
    {
        LanvoDex.General.Paper.Css.Parser.ParserStateType errorState;

        // Puts the tokenizer into rule-level matching before the first token is read; the finally
        // block restores this mode after every pass because the readers change the matchers.
        CssGrammar.ParseByUse(A_0, CssGrammar.Use.Rules);

        // Empty input yields no tokens, so the model stays empty.
        if (!A_0.MoveNextToken(true)) return;

        do
        {
            // An unacceptable token has already been logged by TryTransition; the tokenizer is
            // pushed toward a closing brace, and the continue jumps to the loop condition, which
            // reads the next token.
            if (!this.TryTransition(A_0.Current))
            {
                A_0.MatchesAny(new TokenType[] { TokenType.RigthCurlyBracket });
                this.TryTransition(TokenType.Undefined);
                continue;
            }

            // skip the comment and cdo/cdc tokens
            if (LanvoDex.General.Paper.Css.Parser.TokenType.Comment == A_0.Current.Type
                || LanvoDex.General.Paper.Css.Parser.TokenType.BadComment == A_0.Current.Type
                || LanvoDex.General.Paper.Css.Parser.TokenType.Cdo == A_0.Current.Type
                || LanvoDex.General.Paper.Css.Parser.TokenType.Cdc == A_0.Current.Type)
            {
                // Reached only after a successful transition, so comments and CDO/CDC change the
                // state through the table but produce nothing in the model.
                continue;
            }

            try
            {
                switch (this.State)
                {
                    // Handles @import: a URL or string, then a semicolon, then loads and parses
                    // the target sheet and merges its results into this model.
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.ImportRule:
                        {
                            var begin = A_0.Current;

                            // Limits the tokenizer to the tokens an import may contain, so the
                            // next token read is the URL or string (whitespace is matched too).
                            CssGrammar.ReadTokens(A_0, new TokenType[] { TokenType.Url, TokenType.String, TokenType.S, TokenType.Semicolon });

                            if (!A_0.MoveNextToken(true))
                            {
                                throw new CssUnexpectedTokenException(begin);
                            }

                            var tokenType = A_0.Current.Type;

                            if (tokenType != TokenType.String && tokenType != TokenType.Url)
                            {
                                throw new CssUnexpectedTokenException(A_0.Current);
                            }

                            var urlToken = A_0.Current;
                            string url;

                            if (!new UrlTokenMatcher().TryParse(urlToken, out url))
                            {
                                throw new CssUnexpectedTokenException(A_0.Current);
                            }

                            // When input ends right after the URL, the switch is left before the
                            // import is recorded.
                            if (!A_0.MoveNextToken(true))
                            {
                                break;
                            }

                            if (A_0.Current.Type != TokenType.Semicolon)
                            {
                                throw new CssUnexpectedTokenException(A_0.Current);
                            }

                            // imports must precede all other rules
                            foreach (Declaration rule in this._styleSheet.Metadata)
                            {
                                // Each style rule already in the model must come from an imported
                                // source; a local rule before this @import makes the import an
                                // error reported at the @import token.
                                if (rule.GetSelector().GetToken().Context.GetSource().GetSourceType() != CssSource.SourceType.Import)
                                {
                                    throw new CssUnexpectedTokenException(begin);
                                }
                            }

                            // The directive is recorded before the resolver check and the load, so
                            // it stays in the model even when loading fails.
                            this._styleSheet.Elements.Add(new ImportDirective(urlToken));

                            if (this.fileResolver == null)
                            {
                                throw new InvalidOperationException();
                            }

                            // Any exception while loading, decoding or parsing the imported sheet
                            // is caught here and dropped, so nothing from that file is merged and
                            // no ParseError is added for it.
                            try
                            {
                                ByteContent content = this.fileResolver.LoadResource(this, new FontSource(url));

                                using (var stream = new MemoryStream(content.GetData()))
                                using (var reader = new StreamReader(stream, content.GetEncoding()))
                                {
                                    var text = reader.ReadToEnd();
                                    // The imported text is wrapped with its URL, the current
                                    // source and the @import token's context, and a separate
                                    // CssParser parses it so this parser's state and model are not
                                    // disturbed.
                                    CssSource source = new DerivedImageSource(url, A_0.GetSource(), begin.Context, text);
                                    var parser = new CssParser(this.fileResolver);
                                    this.Merge(parser.Parse(source));
                                }
                            }
                            catch (Exception)
                            {
                            }

                            break;
                        }

                    // Handles @charset: requires a string token and stores its text as the model's
                    // title.
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.CharsetRule:
                        {
                            var charsetBegin = A_0.Current;

                            A_0.AddMatcher(TokenPattern.GetOrCreate(TokenType.String));

                            if (!A_0.MoveNextToken(true))
                            {
                                throw new CssUnexpectedTokenException(charsetBegin);
                            }

                            if (A_0.Current.Type != TokenType.String)
                            {
                                throw new CssUnexpectedTokenException(A_0.Current);
                            }

                            this._styleSheet.SetTitle(A_0.Current.Text);

                            // Reads the trailing semicolon with MoveNext, so the transition after
                            // the switch sees it and returns from CharsetRule to Undefined.
                            A_0.AddMatcher(TokenPattern.GetOrCreate(TokenType.Semicolon));
                            A_0.MoveNext();

                            break;
                        }

                    // Handles @namespace: an optional prefix, then a URL or a quoted string,
                    // registered on the model's options.
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.NamespaceRule:
                        {
                            var prefix = string.Empty;
                            string @namespace;

                            A_0.AddMatcher(TokenPattern.GetOrCreate(TokenType.Url));
                            A_0.AddMatcher(TokenPattern.GetOrCreate(TokenType.String));
                            A_0.AddMatcher(TokenPattern.GetOrCreate(TokenType.Semicolon));
                            // Comments are turned off so that the prefix and URL can be read as
                            // consecutive tokens.
                            A_0.SetIncludeComments(false);
                            A_0.MoveNextToken(true);

                            // An identifier or type token before the URL is taken as the prefix,
                            // for example x in @namespace x "abc";.
                            if (LanvoDex.General.Paper.Css.Parser.TokenType.Ident == A_0.Current.Type
                                || LanvoDex.General.Paper.Css.Parser.TokenType.Type == A_0.Current.Type)
                            {
                                prefix = A_0.Current.Value;

                                A_0.MoveNextToken(true);
                            }

                            if (A_0.Current.Type == TokenType.Url)
                            {
                                @namespace = new UrlTokenMatcher().Parse(A_0.Current);
                            }
                            else if (A_0.Current.Type == TokenType.String)
                            {
                                // Trim removes every leading and trailing quote character, so
                                // "abc" and 'abc' both give abc.
                                @namespace = A_0.Current.Value.Trim(new char[] { '\'', '"' });
                            }
                            else
                            {
                                throw new CssUnexpectedTokenException(A_0.Current);
                            }

                            this._styleSheet.Options.AddNamespace(prefix, @namespace);
                            // Steps to the token after the URL, normally the semicolon, which the
                            // transition after the switch uses to end NamespaceRule.
                            A_0.MoveNextToken(true);

                            break;
                        }

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.SelectorRule:

                        // Reads the whole selector list; the tokenizer is then left on the token
                        // after it, which must be the opening brace.
                        var selectors = new SelectorParser().ParseSelectors(A_0);

                        if (this.TryTransition(A_0.Current))
                        {
                            // Declarations are parsed once and then added to every selector's
                            // rule, so a, b { color: red } produces two Declaration entries with
                            // the same properties.
                            var declarations = new DeclarationParser(this._styleSheet).ParseDeclarations(A_0);

                            foreach (ActionFilterBase selector in selectors)
                            {
                                var rule = new Declaration(selector);
                                rule.GetProperties().AddRange(declarations);

                                this._styleSheet.Metadata.Add(rule);
                            }
                        }
                        else
                        {
                            throw new CssUnexpectedTokenException(A_0.Current);
                        }
                        break;

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.PageRule:
                        // The page reader consumes the whole @page block, and the resulting rule
                        // is added to the model's elements.
                        this._styleSheet.Elements.Add(new PageRuleParser(this._styleSheet)
                            .ParsePageRule(A_0));
                        break;

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.KeyframesRule:
                        {
                            var error = A_0.Current;

                            // A null result means the keyframes block could not be read; the error
                            // is reported at the token where the rule began.
                            var content = new KeyframesParser(_styleSheet).ParseKeyframes(A_0);

                            if (content != null)
                            {
                                this._styleSheet.Style.AddKeyframes(content);
                            }
                            else
                            {
                                throw new CssUnexpectedTokenException(error);
                            }
                            break;
                        }

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.MediaRule:

                        // The media block may yield several rules, and all of them are appended to
                        // the elements in order.
                        this._styleSheet.Elements.AddRange(new RuleListReader(this._styleSheet).ParseRules(A_0));

                        break; // MediaRule

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.CounterStyleRule:
                        var counterStyleSelectorError = A_0.Current;

                        // A null counter-style result is reported as an error at the token where
                        // the rule began.
                        var counter = new MediaQueryParser().ParseCounterStyle(A_0);

                        if (counter == null)
                        {
                            throw new CssUnexpectedTokenException(counterStyleSelectorError);
                        }

                        this._styleSheet.DefaultFonts.Add(counter);

                        break;// CounterStyleRule

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.FontFaceRule:
                        // The result is added without a null check.
                        var fontface = new FontFaceParser(this._styleSheet).ParseFontFace(A_0);

                        this._styleSheet.Annotations.Add(fontface);
                        break; // FontFaceRule

                    default:
                        break;
                }

                // Transitions on the token where the reader stopped, typically a closing brace or
                // semicolon, so the next pass starts at top level; if no rule matches, a
                // ParseError is recorded.
                this.TryTransition(A_0.Current);
            }
            catch (CssUnexpectedTokenException e)
            {
                // The exception goes to ResourceStyleResolver.RethrowIfEnabled before anything is
                // recorded; when that call returns, the offending token is logged and recovery
                // follows.
                ResourceStyleResolver.RethrowIfEnabled(e);
                _styleSheet.Config.Add(new ParseError(e.Token()));

                // Recovery depends on the state at the time of the throw; for example, a missing
                // brace after the selectors leaves the state at SelectorRule.
                errorState = this.State;

                switch (errorState)
                {
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.SelectorRule:
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.PageRule:
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.BeginDeclaration:
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.EndDeclaration:
                        // move to end of block
                        CssGrammar.ReadTokens(A_0, new TokenType[] { TokenType.RigthCurlyBracket });
                        // After skipping to the end of the block, a closing brace is consumed if
                        // one is present, and the table is asked for a transition on Undefined.
                        A_0.MatchesAny(new TokenType[] { TokenType.RigthCurlyBracket });
                        this.TryTransition(TokenType.Undefined);
                        break;

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.KeyframesRule:
                        // move to end of keyframe block
                        CssGrammar.ReadTokens(A_0, new TokenType[] { TokenType.RigthCurlyBracket });
                        A_0.MatchesAny(new TokenType[] { TokenType.RigthCurlyBracket });
                        // Transitions on a closing brace, the token that takes KeyframesRule back
                        // to Undefined in the table.
                        this.TryTransition(TokenType.RigthCurlyBracket);
                        break;

                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.ImportRule:
                        // move to end of rule
                        CssGrammar.ReadTokens(A_0, new TokenType[]
                        {
                            TokenType.RigthCurlyBracket
                            , TokenType.Semicolon
                            , TokenType.Ident
                        });

                        // Import errors stop at a semicolon, a closing brace or an identifier, and
                        // a closing brace or semicolon is then consumed before the transition.
                        A_0.MatchesAny(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                        this.TryTransition(TokenType.Undefined);
                        break;

                    // These states do no skipping here; the loop goes on from the current token.
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.MediaRule:
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.CharsetRule:
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.FontFaceRule:
                    case LanvoDex.General.Paper.Css.Parser.ParserStateType.CounterStyleRule:
                        break;

                }
            }
            finally
            {
                // Runs after each pass, including passes that threw or hit continue, so the next
                // token is always read with rule-level matchers.
                CssGrammar.ParseByUse(A_0, CssGrammar.Use.Rules);
            }
        }
        while (A_0.MoveNextToken(true));
    }

    /// <summary>
    /// Copies the elements, style rules and parse errors of a child model into this one, appending
    /// them after the entries already present.
    /// </summary>
    private void Merge(DocumentModel _styleSheet)
    {
        // Only these three collections are copied; keyframes, namespaces, counter styles, font
        // faces and the title set in the child model are not added here.
        foreach (CssRule descendent in _styleSheet.Elements)
        {
            this._styleSheet.Elements.Add(descendent);
        }

        foreach (Declaration rule in _styleSheet.Metadata)
        {
            this._styleSheet.Metadata.Add(rule);
        }

        foreach (ParseError lookUpError in _styleSheet.Config)
        {
            this._styleSheet.Config.Add(lookUpError);
        }
    }
}
