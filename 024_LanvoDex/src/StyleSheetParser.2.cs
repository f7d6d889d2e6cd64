internal class StyleSheetParser
{
    /// <summary>
    /// Replaced by every Parse call and written by every parsing step; a ParseContext2 returned
    /// earlier is not touched by later calls.
    /// </summary>
    private ParseContext2 result;
    private ResourceResolver resolver;
    /// <summary>
    /// Current state of the rule machine; reset to Undefined for each leaf source and read as the
    /// from-state by TrySetState.
    /// </summary>
    private LanvoDex.General.Paper.Css.Parser.ParserStateType state;
    
    /// <summary>
    /// Shared by every instance; filled on first access to Transitions and never rebuilt.
    /// </summary>
    private static System.Collections.Generic.List<StateTransition> transitions;
    public StyleSheetParser(ResourceResolver resolver)
    {
        this.resolver = resolver;
    }

    /// <summary>
    /// All sources of a group write into the one result created here, so their rules and errors end
    /// up together in source order.
    /// </summary>
    public ParseContext2 Parse(CssError source)
    {
        result = new ParseContext2();
        ParseSource(source);
        return result;
    }
    /// <summary>
    /// Read by TrySetState as the state a transition must start from, and by both switches in
    /// ParseRules.
    /// </summary>
    public LanvoDex.General.Paper.Css.Parser.ParserStateType CurrentState { get { return state; } }

    /// <summary>
    /// Entries are tried in insertion order and the first match wins, so order decides between
    /// entries with the same from-state; for example, BeginDeclaration has a closing-brace entry
    /// before an entry with no tokens.
    /// </summary>
    private static System.Collections.Generic.List<StateTransition> Transitions
    {
        get
        {
            if (transitions == null)
            {
                transitions = new System.Collections.Generic.List<StateTransition>();
                // From Undefined, any token that can start a selector (class, type, universal,
                // attribute, id, pseudo, function) opens a SelectorRule; the entries after it map
                // each at-keyword token to its own rule state.
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.SelectorRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Class, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Type, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Universal, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Attribute, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Id, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Pseudo, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Function}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.PageRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Page}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.MediaRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Media}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.KeyframesRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Keyframes}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.CharsetRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Charset}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.FontFaceRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.FontFaceRule}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.CounterStyleRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.CounterStyle}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.ImportRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Import}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, LanvoDex.General.Paper.Css.Parser.ParserStateType.NamespaceRule, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Namespace}));
                // An opening brace after the selector list enters BeginDeclaration; this is the
                // transition the SelectorRule branch checks before reading declarations.
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.SelectorRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.BeginDeclaration, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.EndDeclaration, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Comment}));
                // Lists no tokens, so whether it ever matches depends on StateTransition.TryMatch.
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.SelectorRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            }));
                // A closing brace ends the declaration block; this is what the TryTransition after
                // the switch matches once BlockReader returns.
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.BeginDeclaration, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket}));
                // Block at-rules return to Undefined on a closing brace, while the statement
                // at-rules charset, import and namespace return on a semicolon.
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.PageRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.MediaRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.KeyframesRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.CharsetRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.FontFaceRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.CounterStyleRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.ImportRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.NamespaceRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon}));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.BeginDeclaration, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            }));
                transitions.Add(new StateTransition(LanvoDex.General.Paper.Css.Parser.ParserStateType.ImportRule, LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            }));
                // Built by StateTransition.Of for CDO, CDC and comment tokens; being last, it is
                // consulted only when no earlier entry matched.
                transitions.Add(StateTransition.Of(new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.Cdo, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Cdc, 
                            LanvoDex.General.Paper.Css.Parser.TokenType.Comment}));
            }
            return transitions;
        }
    }
    /// <summary>
    /// Scans Transitions in order; on the first match it sets state and returns true, and otherwise
    /// leaves state unchanged and returns false. The recovery calls in ParseRules ignore this
    /// result.
    /// </summary>
    private bool TrySetState(LanvoDex.General.Paper.Css.Parser.TokenType tokenType)
    {
        foreach (StateTransition transition in Transitions)
        {
            LanvoDex.General.Paper.Css.Parser.ParserStateType nextState;
            if (transition.TryMatch(CurrentState, tokenType, out nextState))
            {
                state = nextState;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// An unmatched token is recorded as a ParseError here without throwing; each caller decides
    /// whether to throw, skip or carry on.
    /// </summary>
    private bool TryTransition(ComponentValue2 token)
    {
        bool matched = TrySetState(token.Kind());
        if (!matched)
        {
            result.Errors().Add(new ParseError(token));
        }
        return matched;
    }

    /// <summary>
    /// Resetting per leaf keeps a rule left open in one source from carrying its state into the
    /// next; groups are walked depth-first.
    /// </summary>
    private void ParseSource(CssError source)
    {
        state = LanvoDex.General.Paper.Css.Parser.ParserStateType.Undefined;
        SourceGroup group = source as SourceGroup;
        if (group != null)
        {
            foreach (CssError child in group)
            {
                ParseSource(child);
            }
        }
        else
        {
            ParseRules(new TokenStream(source));
        }
    }
    private void ParseRules(TokenStream stream)
    {
        // Puts the stream into rule-level context; the finally block re-enters it after every rule
        // because sub-parsers and recovery code restrict it.
        ParseContext.Enter(stream, ParseContext.Use.Rules);
        // An empty source has no first token, so it adds nothing and records no error.
        if (!stream.Advance(true))
        {
            return;
        }
        do
        {
            // A token with no transition from the current state has already been logged as an
            // error; the stream skips to a closing brace and the state is reset before moving on.
            if (!TryTransition(stream.CurrentToken()))
            {
                stream.Expect(new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                            LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket});
                TrySetState(LanvoDex.General.Paper.Css.Parser.TokenType.Undefined);
                // continue inside a do-while jumps to the loop condition, so stream.Advance still
                // runs and the loop moves past the skipped token.
                continue;
            }
            LanvoDex.General.Paper.Css.Parser.TokenType tokenKind = stream.CurrentToken().Kind();
            // Comment, CDO and CDC tokens get past the table through the last entry and are
            // dropped here without reaching a rule parser.
            if (tokenKind == LanvoDex.General.Paper.Css.Parser.TokenType.Comment
                || tokenKind == LanvoDex.General.Paper.Css.Parser.TokenType.BadComment
                || tokenKind == LanvoDex.General.Paper.Css.Parser.TokenType.Cdo
                || tokenKind == LanvoDex.General.Paper.Css.Parser.TokenType.Cdc)
            {
                continue;
            }
            try
            {
                try
                {
                    // The state here is the one the rule's first token just entered, so it names
                    // the kind of rule to parse.
                    switch (CurrentState)
                    {
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.SelectorRule:
                        {
                            // The selector parser stops at the token after the list, which must
                            // move SelectorRule to BeginDeclaration; otherwise the rule fails at
                            // that token.
                            System.Collections.Generic.IList<ActionHelper> selectors = new SelectorParser().ParseSelectorList(stream);
                            if (!TryTransition(stream.CurrentToken()))
                            {
                                throw new TokenException(stream.CurrentToken());
                            }
                            System.Collections.Generic.IList<Declaration2> declarations = new BlockReader(result).ReadDeclarations(stream);
                            // One node per selector, each given the same declarations: "a, b {
                            // color: red }" yields two nodes, each holding the color declaration.
                            foreach (ActionHelper selector in selectors)
                            {
                                DeclarationNode node = new DeclarationNode(selector);
                                node.Declarations().AddRange(declarations);
                                result.Declarations().Add(node);
                            }
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.PageRule:
                        {
                            result.Rules().Add(new PageRuleParser(result).Parse(stream));
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.MediaRule:
                        {
                            // This branch can return several rules, and they are appended in the
                            // order returned.
                            result.Rules().AddRange(new ImportParser(result).Parse(stream));
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.ImportRule:
                        {
                            ComponentValue2 importToken = stream.CurrentToken();
                            // While the import is read, the stream is limited to url, string,
                            // whitespace and semicolon tokens.
                            ParseContext.Restrict(stream, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                                        LanvoDex.General.Paper.Css.Parser.TokenType.Url, 
                                        LanvoDex.General.Paper.Css.Parser.TokenType.String, 
                                        LanvoDex.General.Paper.Css.Parser.TokenType.S, 
                                        LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon});
                            // Nothing after the @import keyword puts the error on the keyword
                            // itself.
                            if (!stream.Advance(true))
                            {
                                throw new TokenException(importToken);
                            }
                            LanvoDex.General.Paper.Css.Parser.TokenType urlKind = stream.CurrentToken().Kind();
                            if (urlKind != LanvoDex.General.Paper.Css.Parser.TokenType.String
                                && urlKind != LanvoDex.General.Paper.Css.Parser.TokenType.Url)
                            {
                                throw new TokenException(stream.CurrentToken());
                            }
                            ComponentValue2 urlToken = stream.CurrentToken();
                            string url;
                            // The target must be a String or Url token that CssUrlParser accepts;
                            // otherwise the error points at that token.
                            if (!new CssUrlParser().TryParse(urlToken, out url))
                            {
                                throw new TokenException(stream.CurrentToken());
                            }
                            // If the stream ends right after the URL, the branch stops with no
                            // semicolon check, so no rule is added and nothing is fetched.
                            if (!stream.Advance(true))
                            {
                                break;
                            }
                            if (stream.CurrentToken().Kind() != LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon)
                            {
                                throw new TokenException(stream.CurrentToken());
                            }
                            // Every declaration node gathered so far must come from a source whose
                            // root is an import, so a selector rule written in this stylesheet
                            // before the @import rejects it, while nodes merged from earlier
                            // imports do not.
                            foreach (DeclarationNode existing in result.Declarations())
                            {
                                if (existing.Selector().Token().Source().Root().GetSourceType() != CssError.SourceType.Import)
                                {
                                    throw new TokenException(importToken);
                                }
                            }
                            // The rule is recorded before the fetch, so it stays in Rules even
                            // when resolving or parsing the target fails.
                            CssDirective importRule = new CharsetRule2(urlToken);
                            result.Rules().Add(importRule);
                            // InvalidOperationException is not a TokenException, so it leaves
                            // ParseRules and Parse; only the finally block runs on the way out.
                            if (resolver == null)
                            {
                                throw new System.InvalidOperationException();
                            }
                            // Any failure while resolving, decoding or parsing the imported text
                            // is swallowed: the rule stays, nothing is merged and no ParseError is
                            // added.
                            try
                            {
                                StyleStream content = resolver.Resolve(this, new ResourceRequest(url));
                                using (System.IO.MemoryStream memory = new System.IO.MemoryStream(content.GetBytes()))
                                {
                                    // The bytes are decoded with the encoding the resolved
                                    // StyleStream reports.
                                    System.IO.StreamReader reader = new System.IO.StreamReader(memory, content.GetEncoding());
                                    string text = reader.ReadToEnd();
                                    // The new source carries the URL, the stream's origin and the
                                    // source of the @import token.
                                    CssError importedSource = new StyleSource(url, stream.Origin(), importToken.Source(), text);
                                    // A separate instance with the same resolver, so its state and
                                    // result stay apart from this one and its own imports are
                                    // resolved the same way.
                                    StyleSheetParser importedParser = new StyleSheetParser(resolver);
                                    Merge(importedParser.Parse(importedSource));
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.KeyframesRule:
                        {
                            ComponentValue2 keyframesToken = stream.CurrentToken();
                            // A null result means the keyframes parser rejected the rule, and the
                            // error points at the @keyframes token.
                            ValueParser keyframes = new KeyframesRuleParser(result).ParseKeyframes(stream);
                            if (keyframes == null)
                            {
                                throw new TokenException(keyframesToken);
                            }
                            result.Keyframes().Add(keyframes);
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.CharsetRule:
                        {
                            ComponentValue2 charsetToken = stream.CurrentToken();
                            // The charset value must be a String token; its Value becomes the
                            // result's charset.
                            stream.Expect(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.String));
                            if (!stream.Advance(true))
                            {
                                throw new TokenException(charsetToken);
                            }
                            if (stream.CurrentToken().Kind() != LanvoDex.General.Paper.Css.Parser.TokenType.String)
                            {
                                throw new TokenException(stream.CurrentToken());
                            }
                            result.SetCharset(stream.CurrentToken().Value());
                            stream.Expect(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon));
                            // Moves onto the semicolon so that the TryTransition after the switch
                            // takes CharsetRule back to Undefined.
                            stream.MoveNext();
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.FontFaceRule:
                        {
                            // Whatever ParseBlock returns is added with no null check.
                            ComponentValue fontFace = new BlockParser(result).ParseBlock(stream);
                            result.FontFaces().Add(fontFace);
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.CounterStyleRule:
                        {
                            ComponentValue2 counterStyleToken = stream.CurrentToken();
                            // A null result rejects the rule, with the error on the @counter-style
                            // token.
                            ParameterList counterStyle = new MediaQueryParser().Parse(stream);
                            if (counterStyle == null)
                            {
                                throw new TokenException(counterStyleToken);
                            }
                            result.CounterStyles().Add(counterStyle);
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.NamespaceRule:
                        {
                            // Stays empty when no prefix is written, so a default namespace is
                            // stored under the empty string.
                            string prefix = string.Empty;
                            stream.Expect(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.Url));
                            stream.Expect(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.String));
                            stream.Expect(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon));
                            stream.Expect(false);
                            stream.Advance(true);
                            LanvoDex.General.Paper.Css.Parser.TokenType prefixKind = stream.CurrentToken().Kind();
                            // An optional Ident or Type token is the prefix: "@namespace svg
                            // url(x);" stores prefix svg, while without a prefix the first token
                            // must already be the URI.
                            if (prefixKind == LanvoDex.General.Paper.Css.Parser.TokenType.Ident
                                || prefixKind == LanvoDex.General.Paper.Css.Parser.TokenType.Type)
                            {
                                prefix = stream.CurrentToken().Text();
                                stream.Advance(true);
                            }
                            string uri;
                            if (stream.CurrentToken().Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.Url)
                            {
                                uri = new CssUrlParser().Parse(stream.CurrentToken());
                            }
                            else if (stream.CurrentToken().Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.String)
                            {
                                // Trim strips every quote character at both ends, so the text
                                // 'abc' becomes abc.
                                uri = stream.CurrentToken().Text().Trim(new char[] { '\'', '"' });
                            }
                            else
                            {
                                throw new TokenException(stream.CurrentToken());
                            }
                            result.Namespaces().Add(prefix, uri);
                            // Moves past the URI onto the token that the TryTransition below must
                            // match, a semicolon for this state.
                            stream.Advance(true);
                            break;
                        }
                    }
                    // Closes the rule with the token left current; a failure here only records a
                    // ParseError and starts no recovery.
                    TryTransition(stream.CurrentToken());
                }
                catch (TokenException exception)
                {
                    // The error is logged and recorded, and recovery depends on the state at the
                    // throw: the rule's own state, or BeginDeclaration when a selector's opening
                    // brace had already matched.
                    ErrorLog.Write(exception);
                    result.Errors().Add(new ParseError(exception.Token()));
                    switch (CurrentState)
                    {
                        // A broken import skips ahead to a closing brace or semicolon, with
                        // identifiers also allowed through the restriction.
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.ImportRule:
                        {
                            ParseContext.Restrict(stream, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                                        LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket, 
                                        LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon, 
                                        LanvoDex.General.Paper.Css.Parser.TokenType.Ident});
                            stream.Expect(new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                                        LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket, 
                                        LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon});
                            // Passes TokenType.Undefined as the token kind, so whether the state
                            // moves depends on which entry, if any, TryMatch accepts for it.
                            TrySetState(LanvoDex.General.Paper.Css.Parser.TokenType.Undefined);
                            break;
                        }
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.KeyframesRule:
                        {
                            ParseContext.Restrict(stream, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                                        LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket});
                            stream.Expect(new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                                        LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket});
                            // A closing brace from KeyframesRule matches the table entry that
                            // returns to Undefined.
                            TrySetState(LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket);
                            break;
                        }
                        // Media, charset, font-face, counter-style and namespace states have no
                        // recovery case, so their state stays and the next token is matched from
                        // it.
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.SelectorRule:
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.PageRule:
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.BeginDeclaration:
                        case LanvoDex.General.Paper.Css.Parser.ParserStateType.EndDeclaration:
                        {
                            ParseContext.Restrict(stream, new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                                        LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket});
                            stream.Expect(new LanvoDex.General.Paper.Css.Parser.TokenType[] {
                                        LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket});
                            TrySetState(LanvoDex.General.Paper.Css.Parser.TokenType.Undefined);
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Runs after success, after a handled TokenException, and when another exception
                // escapes, so every rule starts in rule-level context.
                ParseContext.Enter(stream, ParseContext.Use.Rules);
            }
        }
        while (stream.Advance(true));
    }
    /// <summary>
    /// Appends the imported rules, errors and declaration nodes after this result's own; keyframes,
    /// font faces, counter styles, namespaces and charset of the imported sheet are not copied.
    /// </summary>
    private void Merge(ParseContext2 other)
    {
        foreach (CssDirective rule in other.Rules())
        {
            result.Rules().Add(rule);
        }
        foreach (ParseError error in other.Errors())
        {
            result.Errors().Add(error);
        }
        foreach (DeclarationNode node in other.Declarations())
        {
            result.Declarations().Add(node);
        }
    }
}
