/*
 * Turns a style source into a ReportDocument using a state machine driven by tokens. Each token
 * from a CssTokenizer is offered to a static table of ParserTransition entries, and the resulting
 * state picks a sub-parser for that rule; its output goes into one of the document's collections.
 * A ValueList source is walked recursively into the same document. An @import rule loads another
 * sheet through the IResourceSource, parses it with a fresh StyleSheetParser and merges its items,
 * footer tokens and selector holders back in. Tokens no transition accepts, and tokens carried by
 * UnexpectedTokenException, are recorded in the document footer while the parser skips ahead and
 * resets its state.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using System.IO;

/// <summary>
/// One instance holds one output document and one current state at a time, so a nested import is
/// parsed by a separate instance rather than by re-entering this one.
/// </summary>
internal class StyleSheetParser
{
    #region Ctors

    public StyleSheetParser(IResourceSource linkManager)
    {
        this.linkManager = linkManager;
    }

    #endregion

    #region Methods

    public ReportDocument Parse(StyleSource source)
    {
        // A new document is created on every call, so calling Parse again discards the reference
        // to the previous result held in the field, though the caller keeps the returned one.
        doc = new ReportDocument();
        ParseSource(source);
        return doc;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Exposes the state left by the last successful transition; a failed transition leaves it
    /// untouched.
    /// </summary>
    public ParserStateType State
    {
        get { return state; }
    }

    /// <summary>
    /// The table is built once on first access and shared by every instance through the static
    /// field. TryTransition takes the first entry that accepts the current state and token, so the
    /// order of these Add calls decides which entry wins when several could match.
    /// </summary>
    private static List<ParserTransition> Transitions
    {
        get
        {
            if(transitions == null)
            {
                transitions = new List<ParserTransition>();
                // From the neutral state, any token that can start a selector (class, type,
                // universal, attribute, id, pseudo or function) enters the selector-rule state;
                // the entries that follow map each at-keyword token to its own rule state.
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.SelectorRule, new TokenType[]
                {
                    TokenType.Class,
                    TokenType.Type,
                    TokenType.Universal,
                    TokenType.Attribute,
                    TokenType.Id,
                    TokenType.Pseudo,
                    TokenType.Function,
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.PageRule, new TokenType[]
                {
                    TokenType.Page
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.MediaRule, new TokenType[]
                {
                    TokenType.Media
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.KeyframesRule, new TokenType[]
                {
                    TokenType.Keyframes
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.CharsetRule, new TokenType[]
                {
                    TokenType.Charset
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.FontFaceRule, new TokenType[]
                {
                    TokenType.FontFaceRule
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.CounterStyleRule, new TokenType[]
                {
                    TokenType.CounterStyle
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.ImportRule, new TokenType[]
                {
                    TokenType.Import
                }));
                transitions.Add(new ParserTransition(ParserStateType.Undefined, ParserStateType.NamespaceRule, new TokenType[]
                {
                    TokenType.Namespace
                }));
                // A selector list ends at the opening brace, moving into the declaration state
                // that the SelectorRule case checks for after parsing the selectors.
                transitions.Add(new ParserTransition(ParserStateType.SelectorRule, ParserStateType.BeginDeclaration, new TokenType[]
                {
                    TokenType.LeftCurlyBracket
                }));
                // Only the EndDeclaration state uses a comment token to get back to the neutral
                // state.
                transitions.Add(new ParserTransition(ParserStateType.EndDeclaration, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.Comment
                }));
                // Entries with an empty token array, here and below, leave it to
                // ParserTransition.TryMove whether they can match; they sit after the more
                // specific entries for the same state, so those are tried first.
                transitions.Add(new ParserTransition(ParserStateType.SelectorRule, ParserStateType.Undefined, new TokenType[]
                {
                }));
                // Block-style rules (declarations, page, media, keyframes, font-face,
                // counter-style) return to the neutral state on a closing brace, while charset,
                // import and namespace return on a semicolon.
                transitions.Add(new ParserTransition(ParserStateType.BeginDeclaration, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.RigthCurlyBracket
                }));
                transitions.Add(new ParserTransition(ParserStateType.PageRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.RigthCurlyBracket
                }));
                transitions.Add(new ParserTransition(ParserStateType.MediaRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.RigthCurlyBracket
                }));
                transitions.Add(new ParserTransition(ParserStateType.KeyframesRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.RigthCurlyBracket
                }));
                transitions.Add(new ParserTransition(ParserStateType.CharsetRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.Semicolon
                }));
                transitions.Add(new ParserTransition(ParserStateType.FontFaceRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.RigthCurlyBracket
                }));
                transitions.Add(new ParserTransition(ParserStateType.CounterStyleRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.RigthCurlyBracket
                }));
                transitions.Add(new ParserTransition(ParserStateType.ImportRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.Semicolon
                }));
                transitions.Add(new ParserTransition(ParserStateType.NamespaceRule, ParserStateType.Undefined, new TokenType[]
                {
                    TokenType.Semicolon
                }));
                transitions.Add(new ParserTransition(ParserStateType.BeginDeclaration, ParserStateType.Undefined, new TokenType[]
                {
                }));
                transitions.Add(new ParserTransition(ParserStateType.ImportRule, ParserStateType.Undefined, new TokenType[]
                {
                }));
                // Added last, so CDO, CDC and comment tokens are only handled by this entry when
                // no earlier entry for the current state accepts them.
                transitions.Add(ParserTransition.ForTokens(new TokenType[]
                    {
                        TokenType.Cdo,
                        TokenType.Cdc,
                        TokenType.Comment
                    }));
            }

            return transitions;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Walks the shared table in order and applies the first move that TryMove reports as valid;
    /// the state changes only on success.
    /// </summary>
    private bool TryTransition(TokenType token)
    {
        ParserStateType nextState;
        foreach(ParserTransition transition in Transitions)
        {
            if(transition.TryMove(State, token, out nextState) == true)
            {
                state = nextState;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Like the overload for a token kind, but it also records a rejected token in the document
    /// footer, which makes the footer the list of tokens the parser could not place.
    /// </summary>
    private bool TryTransition(Token token)
    {
        bool moved = TryTransition(token.Kind);
        if(moved == false)
        {
            doc.GetFooter().Add(new TokenHandle(token));
        }

        return moved;
    }

    /// <summary>
    /// The state is reset on every call, including each nested item of a ValueList, so a rule left
    /// open at the end of one item cannot carry over into the next. For example, a list of two
    /// sheets gets two passes over a fresh tokenizer, both filling the same document.
    /// </summary>
    private void ParseSource(StyleSource source)
    {
        state = ParserStateType.Undefined;
        ValueList sources = source as ValueList;
        if(sources != null)
        {
            foreach(StyleSource item in sources)
            {
                ParseSource(item);
            }
        }
        else
        {
            Parse(new CssTokenizer(source));
        }
    }

    /// <summary>
    /// Main loop: each token first goes through the transition table, and only tokens that cause a
    /// move are dispatched on the new state to a sub-parser. A sub-parser is expected to consume
    /// its whole rule from the tokenizer, leaving the rule's terminating token as Current.
    /// </summary>
    private void Parse(CssTokenizer tokenizer)
    {
        // Puts the tokenizer into the rule-level grammar before the first token; the finally block
        // below restores the same mode after every dispatched rule.
        CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.Rules);
        // MoveNextToken is called with true here and in every case below.
        while(tokenizer.MoveNextToken(true) == true)
        {
            // ask state for new state...
            if(TryTransition(tokenizer.Current) == false)
            {
                // The token was already recorded in the footer by TryTransition. The tokenizer is
                // pointed at a closing brace, and TokenType.Undefined is then offered to the table
                // so the state can leave the rule it could not continue. The dispatch is skipped
                // for this token.
                tokenizer.MatchesAny(new TokenType[]
                    {
                        TokenType.RigthCurlyBracket
                        });
                TryTransition(TokenType.Undefined);
                continue;
            }

            switch(tokenizer.Current.Kind)
            {
                // Comments and HTML comment markers only drive the state table; no document
                // content is produced for them.
                case TokenType.Comment:
                case TokenType.BadComment:
                case TokenType.Cdo:
                case TokenType.Cdc:
                    #region
                    {
                    }
                    break;
                #endregion

                default:
                    #region
                    {
                        try
                        {
                            // The state is the one just entered, so, for example, an @import token
                            // has already moved Undefined to ImportRule and the ImportRule case
                            // starts with that token as Current.
                            switch(State)
                            {
                                case ParserStateType.ImportRule:
                                    #region
                                    {
                                        Token importToken = tokenizer.Current;
                                        // Narrows what the tokenizer reads to what an @import can
                                        // contain: a url or string, whitespace and the terminating
                                        // semicolon.
                                        CssGrammar.ReadTokens(tokenizer, new TokenType[]
                                            {
                                                TokenType.Url,
                                                TokenType.String,
                                                TokenType.S,
                                                TokenType.Semicolon
                                                });
                                        if(tokenizer.MoveNextToken(true) == false)
                                        {
                                            throw new UnexpectedTokenException(importToken);
                                        }

                                        TokenType kind = tokenizer.Current.Kind;
                                        // Both url(...) and quoted-string forms are accepted as
                                        // the import target; anything else is reported on that
                                        // token.
                                        if(kind != TokenType.String && kind != TokenType.Url)
                                        {
                                            throw new UnexpectedTokenException(tokenizer.Current);
                                        }

                                        Token urlToken = tokenizer.Current;
                                        string source;
                                        // The resolved location is written to source, which is
                                        // later passed to the resource source and to ImportSource.
                                        if(new UrlValueParser().Parse(urlToken, out source) == false)
                                        {
                                            throw new UnexpectedTokenException(tokenizer.Current);
                                        }

                                        // If the input ends right after the url, nothing is added
                                        // and no sheet is loaded.
                                        if(tokenizer.MoveNextToken(true) == true)
                                        {
                                            if(tokenizer.Current.Kind != TokenType.Semicolon)
                                            {
                                                throw new UnexpectedTokenException(tokenizer.Current);
                                            }

                                            // An @import is only allowed while every selector
                                            // already collected came from an imported sheet.
                                            // Holders merged in by an earlier import carry
                                            // SourceType.Import and pass, but one style rule from
                                            // this sheet makes a later @import fail on the import
                                            // token.
                                            foreach(SelectorHolder holder in doc.GetHeader())
                                            {
                                                if(holder.Selector().SourceToken.Origin.Source.Kind != StyleSource.SourceType.Import)
                                                {
                                                    throw new UnexpectedTokenException(importToken);
                                                }
                                            }

                                            // The directive is added to the items before the
                                            // resource source is checked and before loading, so it
                                            // stays in the document even when the imported sheet
                                            // cannot be read.
                                            CssDirective importRule = new ImportDirective(urlToken);
                                            doc.GetItems().Add(importRule);

                                            if(linkManager == null)
                                            {
                                                // Thrown outside the UnexpectedTokenException
                                                // handler below, so it ends the whole parse; the
                                                // finally block still restores the grammar.
                                                throw new InvalidOperationException();
                                            }

                                            // try to parse import
                                            try
                                            {
                                                // Bytes are decoded with the encoding that comes
                                                // with the payload. The text is wrapped in an
                                                // ImportSource that records the location, the
                                                // current source and the import token's origin, and
                                                // it is parsed by a fresh parser so this instance's
                                                // document and state are untouched.
                                                EncodedPayload cssSource = linkManager.Load(this, new TextEventArgs(source));
                                                using(MemoryStream buffer = new MemoryStream(cssSource.Data))
                                                {
                                                    StreamReader sr = new StreamReader(buffer, cssSource.TextEncoding);
                                                    string text = sr.ReadToEnd();
                                                    StyleSource importSource = new ImportSource(source, tokenizer.GetSource(), importToken.Origin, text);
                                                    StyleSheetParser cssParser = new StyleSheetParser(linkManager);
                                                    // Only items, footer tokens and selector holders of
                                                    // the imported sheet reach this document; see Merge.
                                                    Merge(cssParser.Parse(importSource));
                                                }
                                            }
                                            catch(Exception)
                                            {
                                            }
                                        }
                                    }
                                    // Any exception while loading, decoding or parsing the
                                    // imported sheet is caught and ignored, so parsing of the
                                    // current sheet continues after the @import.
                                    break;
                                #endregion

                                case ParserStateType.KeyframesRule:
                                    #region
                                    {
                                        Token keyframesToken = tokenizer.Current;
                                        // The keyframes parser consumes the whole block; a null
                                        // result is reported on the @keyframes token itself, not
                                        // on the token where parsing stopped.
                                        ContentNode keyframes = new KeyframesRuleParser(doc).ParseKeyframes(tokenizer);
                                        if(keyframes == null)
                                        {
                                            throw new UnexpectedTokenException(keyframesToken);
                                        }

                                        doc.GetLayout().Add(keyframes);
                                    }
                                    break;
                                #endregion

                                // The media rule parser returns the rules found inside the block,
                                // and they are appended to the items in order.
                                case ParserStateType.MediaRule:
                                    #region

                                    // get media query...
                                    doc.GetItems().AddRange(new RuleParser(doc).ParseRules(tokenizer));
                                    break;
                                #endregion

                                case ParserStateType.SelectorRule:
                                    #region
                                    {
                                        // A selector list such as "h1, h2" yields two selectors.
                                        // The tokenizer must then stand on the opening brace, so
                                        // the SelectorRule-to-BeginDeclaration move succeeds;
                                        // otherwise the current token is reported.
                                        IList<AttributeSequence> selectors = new SelectorParser2().ParseSelectorList(tokenizer);
                                        if(TryTransition(tokenizer.Current) == false)
                                        {
                                            throw new UnexpectedTokenException(tokenizer.Current);
                                        }

                                        // The declarations are parsed once and the same list is
                                        // handed to a new SelectorHolder for every selector. For
                                        // "h1, h2 { color: red }" the header gains two holders
                                        // that both point at that single list.
                                        IList<CssProperty> declarations = new ComplexSelectorParser(doc).ParseDeclarations(tokenizer);
                                        foreach(AttributeSequence selector in selectors)
                                        {
                                            SelectorHolder holder = new SelectorHolder(selector);
                                            holder.CompiledSelector().SetDeclarations(declarations);
                                            doc.GetHeader().Add(holder);
                                        }
                                    }
                                    break;
                                #endregion

                                // Declaration states do no work of their own here; their content
                                // is consumed inside the SelectorRule case.
                                case ParserStateType.BeginDeclaration:
                                case ParserStateType.EndDeclaration:
                                    #region
                                    {
                                    }
                                    break;
                                #endregion

                                // The page rule parser's result is added to the items without a
                                // null check.
                                case ParserStateType.PageRule:
                                    #region

                                    // get page parser...
                                    doc.GetItems().Add(new PageRuleParser(doc).ParsePageRule(tokenizer));
                                    break;
                                #endregion

                                case ParserStateType.CharsetRule:
                                    #region
                                    {
                                        Token encoding = tokenizer.Current;

                                        // A string matcher is added so the token after @charset
                                        // can be read as a string, which is required; its
                                        // normalized value is stored with SetTitle.
                                        tokenizer.AddMatcher(TokenPattern.GetPattern(TokenType.String));
                                        if(tokenizer.MoveNextToken(true) == false)
                                        {
                                            throw new UnexpectedTokenException(encoding);
                                        }

                                        if(tokenizer.Current.Kind != TokenType.String)
                                        {
                                            throw new UnexpectedTokenException(tokenizer.Current);
                                        }

                                        doc.SetTitle(tokenizer.Current.NormalizedValue);
                                        // Adding the semicolon matcher and advancing with MoveNext
                                        // lets the closing semicolon become Current, so the
                                        // transition after the switch can take CharsetRule back to
                                        // Undefined. The return value of MoveNext is not checked.
                                        tokenizer.AddMatcher(TokenPattern.GetPattern(TokenType.Semicolon));
                                        tokenizer.MoveNext();
                                    }
                                    break;
                                #endregion

                                case ParserStateType.FontFaceRule:
                                    #region
                                    {
                                        // parse font rule...
                                        IFontDescriptor fontRule = new RuleBlockParser(doc).ParseBlock(tokenizer);
                                        // The font descriptor from the block parser is added to
                                        // the extras without a null check.
                                        doc.GetExtras().Add(fontRule);
                                    }
                                    break;
                                #endregion

                                case ParserStateType.CounterStyleRule:
                                    #region
                                    {
                                        Token counter = tokenizer.Current;
                                        // A null counter style is reported on the @counter-style
                                        // token, so the error is tied to the start of the rule.
                                        CounterStyle2 counterRule = new CounterStyleParser().ParseCounterStyle(tokenizer);
                                        if(counterRule == null)
                                        {
                                            throw new UnexpectedTokenException(counter);
                                        }

                                        doc.GetTheme().Add(counterRule);
                                    }
                                    break;
                                #endregion

                                case ParserStateType.NamespaceRule:
                                    #region
                                    {
                                        string prefix = string.Empty;
                                        string uri;

                                        // Url, string and semicolon matchers are added and
                                        // comments are turned off before reading the parts of the
                                        // rule.
                                        tokenizer.AddMatcher(TokenPattern.GetPattern(TokenType.Url));
                                        tokenizer.AddMatcher(TokenPattern.GetPattern(TokenType.String));
                                        tokenizer.AddMatcher(TokenPattern.GetPattern(TokenType.Semicolon));
                                        tokenizer.SetIncludeComments(false);
                                        tokenizer.MoveNextToken(true);

                                        // The prefix is optional. For "@namespace svg 'x'" the
                                        // identifier gives prefix "svg" and the string gives uri
                                        // "x"; without an identifier the prefix stays the empty
                                        // string.
                                        if(tokenizer.Current.Kind == TokenType.Ident || tokenizer.Current.Kind == TokenType.Type)
                                        {
                                            prefix = tokenizer.Current.Value;
                                            tokenizer.MoveNextToken(true);
                                        }

                                        switch(tokenizer.Current.Kind)
                                        {
                                            #region
                                            case TokenType.Url:
                                                {
                                                    uri = new UrlValueParser().Parse(tokenizer.Current);
                                                }
                                                break;
                                            #endregion

                                            #region
                                            case TokenType.String:
                                                {
                                                    // Trim removes every leading and trailing single or
                                                    // double quote character, so both "'x'" and "x"
                                                    // yield x.
                                                    uri = tokenizer.Current.Value.Trim(new char[] { '\'', '"' });
                                                }
                                                break;
                                            #endregion

                                            default:
                                                throw new UnexpectedTokenException(tokenizer.Current);
                                        }

                                        // Namespaces are stored as prefix and uri pairs. A
                                        // prefix-less namespace is stored under the empty string.
                                        doc.GetStyle().Add(prefix, uri);
                                        // Steps past the uri, normally onto the semicolon, which
                                        // the transition after the switch uses to leave
                                        // NamespaceRule.
                                        tokenizer.MoveNextToken(true);
                                    }
                                    break;
                                    #endregion
                            }

                            // After a successful rule the current token, normally the closing
                            // brace or semicolon, should move the state back to neutral. If no
                            // entry accepts it, the token is put in the footer and the state stays
                            // as it is.
                            TryTransition(tokenizer.Current);
                        }
                        catch(UnexpectedTokenException ex)
                        {
                            // The error is reported and its token kept in the footer. Recovery
                            // depends on the state, and states not listed below are left
                            // unchanged.
                            StyleResolver.Report(ex);
                            doc.GetFooter().Add(new TokenHandle(ex.Token()));

                            switch(State)
                            {
                                case ParserStateType.ImportRule:
                                    // For a broken import the tokenizer is set up to read up to a
                                    // closing brace, semicolon or identifier; TokenType.Undefined
                                    // is then offered to the table to leave ImportRule.
                                    CssGrammar.ReadTokens(tokenizer, new TokenType[]
                                        {
                                            TokenType.RigthCurlyBracket,
                                            TokenType.Semicolon,
                                            TokenType.Ident
                                            });
                                    tokenizer.MatchesAny(new TokenType[]
                                        {
                                            TokenType.RigthCurlyBracket,
                                            TokenType.Semicolon
                                            });
                                    TryTransition(TokenType.Undefined);
                                    break;

                                case ParserStateType.KeyframesRule:
                                    // For broken keyframes the tokenizer is set up for the closing
                                    // brace, and a closing-brace move is applied, which the table
                                    // maps from KeyframesRule to Undefined.
                                    CssGrammar.ReadTokens(tokenizer, new TokenType[]
                                        {
                                            TokenType.RigthCurlyBracket
                                            });
                                    tokenizer.MatchesAny(new TokenType[]
                                        {
                                            TokenType.RigthCurlyBracket
                                            });
                                    TryTransition(TokenType.RigthCurlyBracket);
                                    break;

                                // BeginDeclaration is listed because a failure inside
                                // ParseDeclarations happens after the selector-to-declaration
                                // move; all four states skip to the closing brace before offering
                                // TokenType.Undefined.
                                case ParserStateType.SelectorRule:
                                case ParserStateType.PageRule:
                                case ParserStateType.BeginDeclaration:
                                case ParserStateType.EndDeclaration:
                                    CssGrammar.ReadTokens(tokenizer, new TokenType[]
                                        {
                                            TokenType.RigthCurlyBracket
                                            });
                                    tokenizer.MatchesAny(new TokenType[]
                                        {
                                            TokenType.RigthCurlyBracket
                                            });
                                    TryTransition(TokenType.Undefined);
                                    break;
                            }
                        }
                        finally
                        {
                            // restore
                            CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.Rules);
                        }
                    }
                    break;
                    #endregion
            }
        }
    }

    /// <summary>
    /// Appends the other document's items, footer tokens and selector holders after this document's
    /// own, keeping their order. Keyframes, font descriptors, counter styles, namespaces and the
    /// charset title of the other document are not copied.
    /// </summary>
    private void Merge(ReportDocument other)
    {
        foreach(CssDirective item in other.GetItems())
        {
            doc.GetItems().Add(item);
        }

        foreach(TokenHandle error in other.GetFooter())
        {
            doc.GetFooter().Add(error);
        }

        foreach(SelectorHolder holder in other.GetHeader())
        {
            doc.GetHeader().Add(holder);
        }
    }

    #region

    /// <summary>
    /// Set by Parse on every call and filled by the main loop; sub-parsers that receive it in their
    /// constructors work on the same document.
    /// </summary>
    private ReportDocument doc;

    // initial state is undefined...
    private ParserStateType state;

    /// <summary>
    /// Static cache behind the Transitions property, shared by all parser instances, including
    /// those created for imports.
    /// </summary>
    private static List<ParserTransition> transitions;

    /// <summary>
    /// Used only by the ImportRule case to fetch imported sheets, and passed on to each nested
    /// parser.
    /// </summary>
    private IResourceSource linkManager;

    #endregion

    #endregion
}
